// Stand-in for the DTM framework that the frame application supplies: uFdiDtm.DeviceUI.
namespace uFdiDtm.DeviceUI
{
    using System;

    /// <summary>
    /// Handler of a view's Close event.
    /// </summary>
    public delegate void CloseEventDelegate();

    /// <summary>
    /// A page of the device user interface, as the frame hosts it.
    /// </summary>
    public interface IDeviceUIView : IDisposable
    {
        /// <summary>
        /// Raised when the view asks to be closed.
        /// </summary>
        event CloseEventDelegate Close;

        /// <summary>
        /// Prepares the view; false when it cannot be shown.
        /// </summary>
        bool Initialize();

        /// <summary>
        /// Tells the view that the device went online or offline.
        /// </summary>
        void OnOnlineStateChanged(bool state);

        /// <summary>
        /// Asks the view to show its values anew.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Asks the view whether it may be released.
        /// </summary>
        bool PrepareToRelease();
    }

    /// <summary>
    /// Handler of the data management service of a view. The stand-in holds nothing to release.
    /// </summary>
    public class UiDmsHandler : IDisposable
    {
        /// <summary>
        /// Releases the handler.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
