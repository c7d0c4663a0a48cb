/*
 * Hosts the About page and the status bar in one WPF window, with the setup a frame application
 * would give them. Both views share one logger and one DtmInfo, and the status bar also gets the
 * EditContextManager. That manager's active context is then given one pending edit. Closing runs
 * through the About view: its Close event closes the window, PrepareToRelease can cancel closing,
 * and both views are disposed once the window has closed.
 */
namespace DTM5700IS.Ui.Example
{
    using DTM5700IS.Ui.View;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using uDTM.Common;
    using uDTM.Core2;
    using uDTM.DataTypes;
    using uDTMBase.Common;
    using uFdiDtm.Common;
    using uFdiDtm.DeviceUI.Model;
    using uFdiDtm.DeviceUI.ViewModel;

    /// <summary>
    /// Does the frame application's part: loads the About page and the status bar into one window.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Main method.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            ILogger log = new TraceLogger();
            DtmInfo dtmInfo = new DtmInfo
            {
                Name = "DTM5700IS",
                VendorName = "Vendor",
                Descriptor = "Device DTM",
                AppDataPath = AppDomain.CurrentDomain.BaseDirectory,
                Version = "1.0.0",
                Date = DateTime.Today,
                StateMachine = DTMState.Connected,
                DtmDataState = DtmDataState.AllDataLoaded,
                UserInfo = new UserInfo { FDTUserInformation = new FdtUserInformation { UserLevel = "operator" } }
            };
            PackageInfo packageInfo = new PackageInfo
            {
                CatalogItem = new CatalogItem { PackageId = "DTM5700IS" },
                InstanceInfo = new InstanceInfo { LicenseType = LicenseType.Trial }
            };
            EditContextManager editContextManager = new EditContextManager();
            EditContext editContext = new EditContext(new DeviceUiHostViewModel());

            AboutView aboutView = new AboutView(log, dtmInfo, new UDtmUIConnector(packageInfo));
            FdtStatusBarView statusBarView = new FdtStatusBarView(log, dtmInfo, editContextManager);
            DockPanel panel = new DockPanel();
            // The status bar is docked at the bottom and added first, so the About view, as the
            // last child, fills the rest of the panel under DockPanel's default LastChildFill.
            DockPanel.SetDock(statusBarView, Dock.Bottom);
            panel.Children.Add(statusBarView);
            panel.Children.Add(aboutView);
            Window window = new Window { Title = dtmInfo.Name, Content = panel, Width = 640, Height = 480 };
            aboutView.Initialize();
            aboutView.Close += window.Close;
            // When PrepareToRelease returns false, closing is cancelled and the window stays open.
            window.Closing += (sender, e) => e.Cancel = !aboutView.PrepareToRelease();
            window.Closed += (sender, e) =>
            {
                aboutView.Dispose();
                statusBarView.Dispose();
            };

            // As a device page would: its context becomes active and gets one pending edit.
            editContextManager.ActiveEditContext = editContext;
            // SetValue stores the edit under the context's lock and raises Changed on this thread.
            // HasChanges then stays true until a commit or revert clears the pending edits.
            editContext.SetValue("Tag", "TT-100");
            // The enum is cast to int. Good is the first member of DeviceHealthStatus, so the
            // value passed is 0.
            statusBarView.ViewModel.UpdateDeviceStatus((int)DeviceHealthStatus.Good);
            // Run shows the window and blocks until it closes, which needs the STA thread set on
            // Main.
            application.Run(window);
        }
    }
}
