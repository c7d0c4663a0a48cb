/*
 * Shows an About panel for a device package. The constructor reads the package instance info from
 * the UI connector and deserializes it into PackageInfo. It then picks a theme resource dictionary
 * and resolves icon paths under the DTM's AppData Package folder, and only after that loads the
 * XAML and fills its text blocks. The view is its own DataContext, so bindings read
 * IdentificationHeader and DeviceInfoIcon from this instance. Most IDeviceUIView members do
 * nothing; the cancel handler raises Close, and Dispose drops the image, the DMS handler and the
 * held references.
 */
namespace DTM5700IS.Ui.View
{
    using DTM5700IS.Ui.ViewModel;
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using uDTM.Common;
    using uDTM.Core2;
    using uDTMBase.Common;
    using uFdiDtm.Common;
    using uFdiDtm.Common.Utility;
    using uFdiDtm.DeviceUI;
    using uFdiDtm.DeviceUI.ViewModel;

    /// <summary>
    /// Interaction logic for AboutView.xaml.
    /// </summary>
    public partial class AboutView : UserControl, IDeviceUIView
    {
        /// <summary>
        /// Gets or sets identification header.
        /// </summary>
        public DeviceIdentificationHeaderViewModel IdentificationHeader
        {
            get
            {
                return _IdentificationHeader;
            }

            set
            {
                _IdentificationHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets the device info icon.
        /// </summary>
        public string DeviceInfoIcon
        {
            get
            {
                return _DeviceInfoIcon;
            }

            set
            {
                // Assigned in the constructor before InitializeComponent, so it already holds its
                // path when the XAML is loaded.
                _DeviceInfoIcon = value;
            }
        }

        #region Variables

        #region Private

        /// <summary>
        /// Stores the variable name for DeviceIdentificationHeaderViewModel.
        /// </summary>
        private DeviceIdentificationHeaderViewModel _IdentificationHeader;

        /// <summary>
        /// Stores the variable name for IUDtmUIConnector.
        /// </summary>
        protected IUDtmUIConnector2 _UDTMUIConnector;
        private string _InvokeId = string.Empty;

        /// <summary>
        /// Stores the variable name for ManufacturerLogo.
        /// </summary>
        private string _ManufacturerLogo;

        /// <summary>
        /// Stores the variable name for DeviceLogo.
        /// </summary>
        private string _DeviceLogo;

        /// <summary>
        /// Stores the variable name for DeviceInfoIcon.
        /// </summary>
        private string _DeviceInfoIcon;

        /// <summary>
        /// Stores the variable name for UiDmsHandler.
        /// </summary>
        private UiDmsHandler _UiDmsHandler;

        /// <summary>
        /// Stores the variable name for Log.
        /// </summary>
        private ILogger _Log;

        /// <summary>
        /// Stores the variable name for DTMInfo.
        /// </summary>
        private DtmInfo _DtmInfo;

        /// <summary>
        /// Stores the close event handler.
        /// </summary>
        private CloseEventDelegate _OnClose;
        #endregion
        #endregion

        #region Event

        /// <summary>
        /// Close EventHandler.
        /// </summary>
        public event CloseEventDelegate Close
        {
            add
            {
                // Handlers are combined into _OnClose, which OnCancel invokes and Dispose clears.
                this._OnClose += value;
            }

            remove
            {
                // Removing a handler that was never added leaves _OnClose unchanged.
                this._OnClose -= value;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the AboutView class.
        /// </summary>
        /// <param name="log">log.</param>
        /// <param name="dtmInfo">dtmInfo.</param>
        /// <param name="dtmUIConnector">dtmUIConnector.</param>
        public AboutView(ILogger log, DtmInfo dtmInfo, IUDtmUIConnector2 dtmUIConnector)
        {
            // Both fields are stored first so that the early-return paths below can log through
            // _Log.
            this._DtmInfo = dtmInfo;
            this._Log = log;
            // The connector returns the package instance info as a serialized string. An empty
            // result ends construction before InitializeComponent, so neither the theme nor the
            // named controls are set up.
            string packageInstanceInfo = dtmUIConnector.GetPackageInstanceInfo();
            if (string.IsNullOrEmpty(packageInstanceInfo))
            {
                this._Log.Error("DeviceUiHost::BeginLoadDeviceUI:Failed to initialize the view, PackageInstanceInfo is null or invalid");
                return;
            }

            // The string is deserialized as a PackageInfo data contract, and a null result is
            // handled like missing input.
            var packageInfo = DataContractSerializer<PackageInfo>.Deserialize(packageInstanceInfo, null);
            if (packageInfo == null)
            {
                this._Log.Error("DeviceUiHost::BeginLoadDeviceUI:Failed to initialize the view, unbale to deserialize PackageInstanceInfo");
                return;
            }

            // Any exception from theme loading, icon lookup, InitializeComponent or field filling
            // is logged and swallowed, so the control can be left partly built.
            try
            {
                // set theme
                string[] downloadedPacakges;
                string downloadedPackage = string.Empty;
                ResourceDictionary res = new ResourceDictionary();
                // The Theme folder is looked up beside the executing assembly, not in the current
                // working directory.
                string appRootPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (Directory.Exists(Path.Combine(appRootPath, "Theme")))
                {
                    // GetFiles is not recursive, so only files placed directly inside Theme are
                    // considered.
                    downloadedPacakges = Directory.GetFiles(Path.Combine(appRootPath, @"Theme\"));
                    // Unlike the empty-folder and missing-folder branches, this branch merges a
                    // dictionary without clearing Resources first.
                    if (downloadedPacakges.Count() != 0)
                    {
                        // Only the first file ending exactly in ".xaml" is merged; the comparison
                        // is case-sensitive. Without one, the standard theme is merged.
                        downloadedPackage = downloadedPacakges.Where((package) => Path.GetExtension(package).Equals(".xaml")).FirstOrDefault();
                        if (!string.IsNullOrEmpty(downloadedPackage))
                        {
                            // The full file path is used as an absolute URI. A file that is not a
                            // valid resource dictionary throws and lands in the catch below.
                            this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(downloadedPackage, UriKind.Absolute) });
                        }
                        else
                        {
                            this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/DTM5700IS.Ui;Component/Theme/StandardTheme.xaml") });
                        }
                    }
                    else
                    {
                        // Resources defined on the control so far are removed before the standard
                        // theme from the DTM5700IS.Ui assembly is merged.
                        this.Resources.Clear();
                        this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/DTM5700IS.Ui;Component/Theme/StandardTheme.xaml") });
                    }
                }
                else
                {
                    // This is the same fallback, used when no Theme folder exists at all.
                    this.Resources.Clear();
                    this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/DTM5700IS.Ui;Component/Theme/StandardTheme.xaml") });
                }

                // Binding to the view itself lets the XAML reach DeviceInfoIcon and
                // IdentificationHeader directly.
                this.DataContext = this;

                // Assign device icon for about-window
                string packageRoot = Path.Combine(_DtmInfo.AppDataPath, "Package");
                // A PNG is preferred over a JPG. If neither file exists, DeviceInfoIcon stays
                // null.
                if (File.Exists(Path.Combine(packageRoot, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.png")))
                {
                    this.DeviceInfoIcon = Path.Combine(packageRoot, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.png");
                }
                else if (System.IO.File.Exists(Path.Combine(packageRoot, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.jpg")))
                {
                    this.DeviceInfoIcon = Path.Combine(packageRoot, packageInfo.CatalogItem.PackageId + "\\\\Resources\\\\Device.jpg");
                }

                // This must precede OnLoadDeviceDetail, which writes to the controls created here.
                InitializeComponent();
                OnLoadDeviceDetail(dtmInfo, packageInfo);
            }
            catch (Exception ex)
            {
                _Log.Exception("AboutView::Error in loading Theme File: {ex.Message} ", ex);
            }
        }

        /// <summary>
        /// Method to set the device page values.
        /// </summary>
        /// <param name="dtmInfo">dtmInfo.</param>
        /// <param name="packageInfo">packageInfo.</param>
        private void OnLoadDeviceDetail(DtmInfo dtmInfo, PackageInfo packageInfo)
        {
            // Entry and exit are logged as a (+)/(-) pair, so a missing exit line in the log shows
            // where loading stopped.
            this._Log.Info("AboutView (+) OnLoadDeviceDetail");
            this.tb_DeviceName.Text = dtmInfo.Name;
            this.tb_Vendor.Text = dtmInfo.VendorName;
            // The same Date fills both the device and DTM date fields, and VendorName likewise
            // fills both vendor fields.
            this.tb_Date.Text = dtmInfo.Date.ToString("yyyy-MM-dd");
            this.tb_DeviceVersion.Text = dtmInfo.Version.ToString();
            this.tb_DtmVendorName.Text = dtmInfo.VendorName;
            this.tb_DtmDate.Text = dtmInfo.Date.ToString("yyyy-MM-dd");
            // The DTM and FDT version texts are fixed strings, not read from dtmInfo or the
            // package.
            this.tb_DtmVersion.Text = "1.0.0";
            this.tb_FdtVersion.Text = "1.2";

            if (dtmInfo != null)
            {
                // A new header object replaces any earlier one each time this runs.
                this.IdentificationHeader = new DeviceIdentificationHeaderViewModel()
                {
                    DeviceName = dtmInfo.Name,
                    Description = dtmInfo.Descriptor
                };

                // packagePath ends in a separator, so the format strings below join it straight to
                // the PackageId without Path.Combine.
                string packagePath = Path.Combine(this._DtmInfo.AppDataPath, "Package\\");
                // Only a .ico file is checked for the device icon; without one, DeviceIcon is left
                // unset here.
                if (File.Exists(string.Format("{0}{1}\\Resources\\Device.ico", packagePath, packageInfo.CatalogItem.PackageId)))
                {
                    this.IdentificationHeader.DeviceIcon = string.Format("{0}{1}\\Resources\\Device.ico", packagePath, packageInfo.CatalogItem.PackageId);
                }

                // The manufacturer icon prefers PNG over JPG and is left unset when neither file
                // exists.
                if (File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.png", packagePath, packageInfo.CatalogItem.PackageId)))
                {
                    this.IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.png", packagePath, packageInfo.CatalogItem.PackageId);
                }
                else if (File.Exists(string.Format("{0}{1}\\Resources\\Manufacturer.jpg", packagePath, packageInfo.CatalogItem.PackageId)))
                {
                    this.IdentificationHeader.ManufactureIcon = string.Format("{0}{1}\\Resources\\Manufacturer.jpg", packagePath, packageInfo.CatalogItem.PackageId);
                }

                // The license type is copied only when instance info is present.
                if (packageInfo != null && packageInfo.InstanceInfo != null)
                {
                    this.IdentificationHeader.LicenseType = packageInfo.InstanceInfo.LicenseType;
                }

                // The trial notice is shown when license data is missing or the license is Trial.
                // Otherwise its visibility is left as the XAML defines it.
                if ((packageInfo == null) || (packageInfo.InstanceInfo == null) || (packageInfo.InstanceInfo.LicenseType == LicenseType.Trial))
                {
                    this.TrailLicenseStack.Visibility = Visibility.Visible;
                }
            }

            this._Log.Info("AboutView (-) OnLoadDeviceDetail");
        }
        #region IDeviceUIView Methods

        /// <summary>
        /// Initialize method.
        /// </summary>
        /// <returns>bool.</returns>
        public bool Initialize()
        {
            // There is nothing to prepare, so this always reports success.
            return true;
        }

        /// <summary>
        /// OnOnlineStateChanged method.
        /// </summary>
        /// <param name="state">state.</param>
        public void OnOnlineStateChanged(bool state)
        {
        }

        /// <summary>
        /// Refresh method.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// PrepareToRelease method.
        /// </summary>
        /// <returns>bool.</returns>
        public bool PrepareToRelease()
        {
            // There is no pending work to finish, so release is always allowed.
            return true;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Managed cleanup runs first, then SuppressFinalize, following the standard dispose
            // pattern.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="isDisposable">isDisposable.</param>
        protected void Dispose(bool isDisposable)
        {
            // When isDisposable is false, nothing is released.
            if (isDisposable)
            {
                if (this.Img_Device != null)
                {
                    if (this.Img_Device.Source != null)
                    {
                        // The image is detached from the control before the field is nulled.
                        this.Img_Device.Source = null;
                    }

                    this.Img_Device = null;
                }

                if (this._UiDmsHandler != null)
                {
                    // The handler is disposed and then nulled, so a second Dispose call skips it.
                    this._UiDmsHandler.Dispose();
                    this._UiDmsHandler = null;
                }

                this._IdentificationHeader = null;
                this._UDTMUIConnector = null;
                this._DtmInfo = null;
                // Nulling _OnClose drops every Close subscriber, so a cancel after disposal raises
                // nothing.
                this._OnClose = null;
                this._Log = null;
            }
        }

        /// <summary>
        /// OnCancel method.
        /// </summary>
        /// <param name="sender">The sender parameter.</param>
        /// <param name="e">The RoutedEventArgs parameter.</param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // Close is raised only when at least one handler is attached; with none, cancel does
            // nothing.
            if (this._OnClose != null)
            {
                this._OnClose.Invoke();
            }
        }
        #endregion
    }
}
