// Stand-in for the DTM framework that the frame application supplies: uFdiDtm.DeviceUI.ViewModel.
namespace uFdiDtm.DeviceUI.ViewModel
{
    using System.ComponentModel;
    using uFdiDtm.Common;

    /// <summary>
    /// Base of the view models: tells bindings of changed properties.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Header that identifies the device.
    /// </summary>
    public class DeviceIdentificationHeaderViewModel
    {
        public string DeviceName { get; set; }

        public string Description { get; set; }

        public string DeviceIcon { get; set; }

        public string ManufactureIcon { get; set; }

        public LicenseType LicenseType { get; set; }
    }

    /// <summary>
    /// View model of the host that shows the device pages.
    /// </summary>
    public class DeviceUiHostViewModel : ViewModelBase
    {
        /// <summary>
        /// Stores whether the progress view shows.
        /// </summary>
        private bool _IsShowProgressView;

        /// <summary>
        /// Gets or sets whether the progress view shows.
        /// </summary>
        public bool IsShowProgressView
        {
            get
            {
                return this._IsShowProgressView;
            }

            set
            {
                this._IsShowProgressView = value;
                this.OnPropertyChanged("IsShowProgressView");
            }
        }
    }
}
