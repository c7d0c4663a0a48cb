namespace DTM5700IS.Ui.View
{
    using DTM5700IS.Ui.ViewModel;
    using DTM5700IS.Ui.ViewModel.Commands;
    using System;
    using System.Windows.Controls;
    using uDTM.Common;
    using uDTMBase.Common;
    using uFdiDtm.DeviceUI.Model;

    /// <summary>
    /// Interaction logic for FdtStatusBarView.xaml.
    /// </summary>
    public partial class FdtStatusBarView : UserControl, IDisposable
    {
        /// <summary>
        /// Stores the variable name for FdtStatusBarViewModel.
        /// </summary>
        private FdtStatusBarViewModel _ViewModel;

        /// <summary>
        /// Stores the variable name for ApplyCommand.
        /// </summary>
        private ApplyCommand _ApplyCommand;

        /// <summary>
        /// Stores the variable name for RevertCommand.
        /// </summary>
        private RevertCommand _RevertCommand;

        /// <summary>
        /// Initializes a new instance of the FdtStatusBarView class.
        /// </summary>
        /// <param name="log">log.</param>
        /// <param name="dtmInfo">dtmInfo.</param>
        /// <param name="editContextManager">editContextManager.</param>
        public FdtStatusBarView(ILogger log, DtmInfo dtmInfo, EditContextManager editContextManager)
        {
            InitializeComponent();
            this._ViewModel = new FdtStatusBarViewModel(dtmInfo, this.Dispatcher, editContextManager);
            this.DataContext = this._ViewModel;
            this._ApplyCommand = new ApplyCommand(this.Dispatcher, editContextManager, log);
            this._RevertCommand = new RevertCommand(this.Dispatcher, editContextManager, log);
            this.btn_Apply.Command = this._ApplyCommand;
            this.btn_Revert.Command = this._RevertCommand;
        }

        /// <summary>
        /// Gets the view model, whose Update methods the frame calls.
        /// </summary>
        public FdtStatusBarViewModel ViewModel
        {
            get
            {
                return _ViewModel;
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            this._ViewModel.Dispose();
            this._ApplyCommand.Dispose();
            this._RevertCommand.Dispose();
        }
    }
}
