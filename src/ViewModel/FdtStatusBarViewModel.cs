/*
 * Drives the status bar of the device UI: communication state, data source, dataset state, device
 * health, user role and a marker for unsaved edits. Each public Update method either applies its
 * change directly when called on the dispatcher thread, or re-queues itself with BeginInvoke and
 * returns at once, so all bound properties change only on the UI thread. UpdateStatusBarInfo
 * derives the first set of values from the DtmInfo state machine and runs once in the constructor;
 * other callers push later changes through the individual Update methods. A subscription to the
 * edit context manager keeps the ChangesInDevice icon in step with the active context, and Dispose
 * removes it and clears every image and reference.
 */
namespace DTM5700IS.Ui.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Media;

    using uFdiDtm.DeviceUI.Model;

    using uDTMBase.Common;
    using uDTM.DataTypes;
    using uFdiDtm.DeviceUI.ViewModel;

    public class FdtStatusBarViewModel : ViewModelBase, IDisposable
    {
        #region Private_Data

        /// <summary>
        /// Source of the user level, state machine and dataset state; read by UpdateStatusBarInfo
        /// and by the "Datasetunlocked" branch of UpdateDataSourceState.
        /// </summary>
        private DtmInfo _DtmInfo;

        private Dispatcher _Dispatcher;

        private EditContextManager _EditContextManager;

        /// <summary>
        /// The context whose Changed event is hooked; OnEditContextChanged reads HasChanges from
        /// it.
        /// </summary>
        private EditContext _ActiveEditContext;

        private string _CommunicationStatus;

        private ImageSource _CommStatusIcon;

        private ImageSource _InstanceDataSetState;

        private ImageSource _DatasourceState;

        private string _DataSourceStatus;

        private string _DtmDatasetTooltip;

        private string _User;

        private ImageSource _DeviceHealth;

        private string _DeviceHealthTooltip;

        /// <summary>
        /// Starts collapsed, and the guard in the setter below keeps it that way until the status
        /// is Connected.
        /// </summary>
        private Visibility _CommunicationInProgress = Visibility.Collapsed;

        private ImageSource _ChangesInDevice;

        private ImageSource _DirectMode; 

        #endregion

        #region Public Properties

        public string CommunicationStatus
        {
            get
            {
                return _CommunicationStatus;
            }

            set
            {
                _CommunicationStatus = value;
                this.OnPropertyChanged("CommunicationStatus");
            }
        }

        public ImageSource CommStatusIcon
        {
            get
            {
                return _CommStatusIcon;
            }

            set
            {
                _CommStatusIcon = value;
                this.OnPropertyChanged("CommStatusIcon");
            }
        }

        public ImageSource InstanceDataSetState
        {
            get
            {
                return _InstanceDataSetState;
            }

            set
            {
                _InstanceDataSetState = value;
                this.OnPropertyChanged("InstanceDataSetState");
            }
        }

        public ImageSource DatasourceState
        {
            get
            {
                return _DatasourceState;
            }

            set
            {
                _DatasourceState = value;
                this.OnPropertyChanged("DatasourceState");
            }
        }

        public string DataSourceStatus
        {
            get
            {
                return _DataSourceStatus;
            }

            set
            {
                _DataSourceStatus = value;
                this.OnPropertyChanged("DataSourceStatus");
            }
        }

        public string DtmDataSetTooltip
        {
            get
            {
                return _DtmDatasetTooltip;
            }

            set
            {
                _DtmDatasetTooltip = value;
                this.OnPropertyChanged("DtmDataSetTooltip");
            }
        }

        public string User
        {
            get
            {
                return _User;
            }

            set
            {
                // The getter does not return what was set: "operator" is stored and read back as
                // "User Role: Operator", and an unknown level reads as "User Role: Administrator".
                string role = this.GetUserLevel(value);
                _User = string.Format("User Role: {0}", role);
                this.OnPropertyChanged("User");
            }
        }

        public ImageSource DeviceHealth
        {
            get
            {
                return _DeviceHealth;
            }

            set
            {
                _DeviceHealth = value;
                this.OnPropertyChanged("DeviceHealth");
            }
        }

        public string DeviceHealthTooltip
        {
            get
            {
                return _DeviceHealthTooltip;
            }

            set
            {
                _DeviceHealthTooltip = value;
                this.OnPropertyChanged("DeviceHealthTooltip");
            }
        }

		/// <summary>
		///  This property is to set to hide the communcation progress if device is disconnected.
		///  if user changes the toolsetting new diagnosis cycle.it collapse the progress icon till device diagnosis cycle is completed 
		/// </summary>
        public Visibility CommunicationInProgress
        {
            get
            {
                return _CommunicationInProgress;
            }

            set
            {
                // Writes are ignored unless the current status is Connected; for example, setting
                // Visible while on Standby leaves the field unchanged and raises no notification.
                if (_CommunicationStatus == CommunicationStatusConst.Connected)
                {
                    _CommunicationInProgress = value;
                    this.OnPropertyChanged("CommunicationInProgress");
                }
            }
        }

        public ImageSource ChangesInDevice
        {
            get
            {
                return _ChangesInDevice;
            }

            set
            {
                _ChangesInDevice = value;
                this.OnPropertyChanged("ChangesInDevice");
            }
        }

        public ImageSource DirectMode
        {
            get
            {
                return _DirectMode;
            }

            set
            {
                _DirectMode = value;
                this.OnPropertyChanged("DirectMode");
            }
        }
        #endregion

        public FdtStatusBarViewModel(DtmInfo dtmInfo, Dispatcher dispatcher, EditContextManager editContextManager)
        {
            _DtmInfo = dtmInfo;
            _Dispatcher = dispatcher;
            this._EditContextManager = editContextManager;
            // Runs before the manager subscription below, so the first refresh never touches edit
            // context state.
            UpdateStatusBarInfo();

            if (_EditContextManager != null)
            {
                // Subscribed once here, not in UpdateStatusBarInfo, which runs on every refresh;
                // Dispose removes this one subscription.
                this._EditContextManager.ActiveEditContextChanged += ActiveEditContextChanged;
            }
        }

        /// <summary>
        /// Recomputes user, communication, data source, dataset state and device health from
        /// _DtmInfo; the dispatcher checks inside each Update call make it callable from any
        /// thread.
        /// </summary>
        public void UpdateStatusBarInfo()
        {
            // The user role is set only when the whole chain down to FDTUserInformation is
            // present; otherwise User keeps its previous value.
            if (_DtmInfo != null && _DtmInfo.UserInfo != null && _DtmInfo.UserInfo.FDTUserInformation != null)
            {
                this.User = this._DtmInfo.UserInfo.FDTUserInformation.UserLevel.ToString();
            }

            // Every state except Passive and Connected, including the default branch, is shown as
            // disconnected with a dataset as data source.
            switch (_DtmInfo.StateMachine)
            {
                case DTMState.InitialCreation:    // Initial Creation
                case DTMState.NotActive:    // Not Active
                case DTMState.Active:    // Active
                case DTMState.ActiveInvalid:    // Active not executable
                case DTMState.Error:    // Error
                case DTMState.ErrorInfo:    // Error Info   
                    UpdateCommunicationStatus(CommunicationStatusConst.NotConnected);
                    UpdateDataSourceState("Dataset");
                    break;           
                // Passive sets only the Standby status; the data source keeps whatever value it
                // had before.
                case DTMState.Passive:    // Passive / Disconnected
                    UpdateCommunicationStatus(CommunicationStatusConst.Standby);
                    break;           
                case DTMState.Connected:
                    UpdateCommunicationStatus(CommunicationStatusConst.Connected);
                    UpdateDataSourceState("Device");
                    break;   
                default:
                    UpdateCommunicationStatus(CommunicationStatusConst.NotConnected);
                    UpdateDataSourceState("Dataset");
                    break;           
            }

            UpdateDtmDatasetState(_DtmInfo.DtmDataState);

            // Device health always restarts at Intermediate here; a concrete health value must
            // come from a later UpdateDeviceStatus call.
            UpdateDeviceStatus((int)DeviceHealthStatus.Intermediate);
        }

        /// <summary>
        /// Only moves the Changed subscription and records the new context; the ChangesInDevice
        /// icon is not refreshed until that context raises Changed.
        /// </summary>
        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            if (oldContext != null)
            {
                oldContext.Changed -= OnEditContextChanged;
            }

            if (newContext != null)
            {
                newContext.Changed += OnEditContextChanged;
            }

            _ActiveEditContext = newContext;
        }

        private void OnEditContextChanged()
        {
            // Also guards the re-queued call, since the active context may have been cleared
            // before the dispatcher ran it.
            if (_ActiveEditContext == null)
            {
                return;
            }

            // HasChanges is read on the UI thread each time, so the icon reflects the context's
            // state when the delegate runs, not when the event fired.
            if (_Dispatcher.CheckAccess())
            {
                ChangesInDevice = _ActiveEditContext.HasChanges ? new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/value is changed by user.ico")) : null;
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnEditContextChanged();
                }));
            }
        }

        public void UpdateCommunicationStatus(string status)
        {
            if (string.IsNullOrEmpty(status))
            {
                return;
            }

            if (_Dispatcher.CheckAccess())
            {
                // Collapsing is set before CommunicationStatus changes so the setter's guard still
                // sees the old value: going from Connected to Standby, the old status passes the
                // check and the indicator hides; after the assignment the guard would reject it.
                if (status != CommunicationStatusConst.Connected)
                {
                    CommunicationInProgress = Visibility.Collapsed;
                }

                // Only the displayed text is translated: NotConnected reads as "Disconnected",
                // while the icon lookup below still receives the raw NotConnected value.
                CommunicationStatus = status == CommunicationStatusConst.NotConnected ? CommunicationStatusConst.Disconnected : status;
                CommStatusIcon = this.GetCommStatusIcon(status);
            }
            else
            {
                // Re-enters this method on the UI thread; the caller returns before the status is
                // updated.
                _Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.UpdateCommunicationStatus(status);
                }));
            }
        }

        public void UpdateDtmDatasetState(string state)
        {
            if (_Dispatcher.CheckAccess())
            {
                // The warning icon is shown for every state except AllDataLoaded, including
                // unknown ones; the tooltip text comes from GetDtmDatasetString.
                InstanceDataSetState = state != DtmDataState.AllDataLoaded ? new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/DataSetUnequalDevice.ico")) : null;
                DtmDataSetTooltip = this.GetDtmDatasetString(state);
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateDtmDatasetState(state);
                }));
            }
        }

        public void UpdateDataSourceState(string datasourceState)
        {
            if (string.IsNullOrEmpty(datasourceState))
            {
                return;
            }

            if (_Dispatcher.CheckAccess())
            {
                // The raw string is assigned first; the "Datasetunlocked" branch overwrites it
                // with "Device" or "Dataset", and an unrecognised string is displayed as is while
                // the icon keeps its old value.
                this.DataSourceStatus = datasourceState;

                if (datasourceState.Equals("Dataset"))
                {
                    DatasourceState = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/database.ico"));
                }
                else if (datasourceState.Equals("Datasetlocked"))
                {
                    DatasourceState = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/Locked.ico"));
                }
                else if (datasourceState.Equals("Device"))
                {
                    DatasourceState = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device.ico"));
                }
                else if (datasourceState.Equals("Datasetunlocked"))
                {
                    // An unlocked dataset is displayed by connection: device icon and "Device"
                    // when the state machine is Connected, database icon and "Dataset" otherwise.
                    DatasourceState = _DtmInfo.StateMachine == DTMState.Connected ? new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device.ico")) : new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/database.ico"));
                    this.DataSourceStatus = _DtmInfo.StateMachine == DTMState.Connected ? "Device" : "Dataset";
                }
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.UpdateDataSourceState(datasourceState);
                }));
            }
        }

        /// <summary>
        /// Takes the health as an int so any DeviceHealthStatus value can be passed; values outside
        /// the listed cases fall to the default branch.
        /// </summary>
        public void UpdateDeviceStatus(int status)
        {
            if (_Dispatcher.CheckAccess())
            {
                switch (status)
                {
                    case (int)DeviceHealthStatus.Intermediate:
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device diagnosis passiv.ico"));
                        DeviceHealthTooltip = "Intermediate";
                        break;
                    case (int)DeviceHealthStatus.Failure:
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device failure.ico"));
                        DeviceHealthTooltip = DeviceHealthConst.Failure;
                        break;
                    case (int)DeviceHealthStatus.FunctionCheck:
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device under test.ico"));
                        DeviceHealthTooltip = "Function Check";
                        break;
                    case (int)DeviceHealthStatus.OutofSpecification:
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device off specification.ico"));
                        DeviceHealthTooltip = "Out of Specification";
                        break;
                    case (int)DeviceHealthStatus.MaintenanceRequired:
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device maintenance required.ico"));
                        DeviceHealthTooltip = "Maintenance Required";
                        break;
                    case (int)DeviceHealthStatus.Good:
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device ok.ico"));
                        DeviceHealthTooltip = DeviceHealthConst.Good;
                        break;
                    default:
                        // Same icon and tooltip as Intermediate, so an unrecognised health code
                        // looks like a pending diagnosis.
                        DeviceHealth = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/device diagnosis passiv.ico"));
                        DeviceHealthTooltip = "Intermediate";
                        break;
                }
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateDeviceStatus(status);
                }));
            }
        }

        /// <summary>
        /// Maps the raw, untranslated status to an icon; Standby and InvalidDevice share one icon,
        /// and Disconnected, Disturbed and unknown values get the disconnected icon.
        /// </summary>
        private ImageSource GetCommStatusIcon(string status)
        {
            switch (status)
            {
                case CommunicationStatusConst.Connected:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/Connected.ico"));
                case CommunicationStatusConst.NotConnected:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/Disconnected.ico"));
                case CommunicationStatusConst.Aborted:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/DisconnectedDisturbed.ico"));
                case CommunicationStatusConst.Standby:
                case CommunicationStatusConst.InvalidDevice:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/Standby.ico"));
                default:
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DTM5700IS.Ui;component/Resources/Disconnected.ico"));
            }
        }

        /// <summary>
        /// Matches lowercase state strings exactly; any other value, including null, yields
        /// "Initial Data".
        /// </summary>
        private string GetDtmDatasetString(string state)
        {
            switch (state)
            {
                case "default":
                    return "Initial Data";
                case "validModified":
                    return "Valid Modified";
                case "invalidModified":
                    return "Invalid Modified";
                case "allDataLoaded":
                    return "AllDataLoaded";
                case "zombie":
                    return "Zombie";
                default:
                    return "Initial Data";
            }
        }

        /// <summary>
        /// Case-sensitive: only "Administrator" is capitalised among the matched keys, and
        /// unmatched input, including null, also yields "Administrator".
        /// </summary>
        private string GetUserLevel(string value)
        {
            switch (value)
            {
                case "planningEngineer":
                    return "Planning Engineer";
                case "operator":
                    return "Operator";
                case "observer":
                    return "Observer";
                case "maintenance":
                    return "Maintenance";
                case "Administrator":
                    return "Administrator";
               default:
                    return "Administrator";
            }
        }

        #region Private Methods
       

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Unhooks the manager and the active context first so no further Changed callbacks reach
        /// this instance; after this no Update method may be called because _Dispatcher is cleared.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_EditContextManager != null)
                {
                    this._EditContextManager.ActiveEditContextChanged -= ActiveEditContextChanged;
                    this._EditContextManager = null;
                }

                if (_ActiveEditContext != null)
                {
                    _ActiveEditContext.Changed -= OnEditContextChanged;
                    _ActiveEditContext = null;
                }

                // Setting the images through their properties raises PropertyChanged, so bound
                // views drop the bitmaps as well.
                this.CommStatusIcon = null;
                this.ChangesInDevice = null;
                this.DirectMode = null;
                this.DeviceHealth = null;
                this.InstanceDataSetState = null;
                this.DatasourceState = null;

                this._DtmInfo = null;
                this._Dispatcher = null;
            }
        }

        #endregion
    }

    #region Status Bar String Const Classes

    /// <summary>
    /// Key strings compared against incoming status values; NotConnected is replaced by
    /// Disconnected for display, and only Connected enables the progress indicator.
    /// </summary>
    public class  CommunicationStatusConst
    {
        public const string Connected = "Connected";

        public const string  Disconnected = "Disconnected";

        public const string NotConnected = "NotConnected";

        public const string Disturbed = "Disturbed";

        public const string Standby = "Standby";

        public const string Aborted = "Aborted";

        public const string InvalidDevice = "InvalidDevice";
    }
    /// <summary>
    /// Only Failure and Good are used by UpdateDeviceStatus; the other health tooltips are written
    /// as inline strings.
    /// </summary>
    public class DeviceHealthConst
    {
        public const string Failure = "Failure";
        public const string Checkfunction = "Check function";
        public const string Outofspecification = "Out of specification";
        public const string Maintenancerequired = "Maintenance required";
        public const string Diagnosisactive = "Diagnosis active";
        public const string Good = "Good"; 
    }
    #endregion
}
