/*
 * Turns the active edit context's unsaved changes into a WPF command that commits them. The
 * constructor subscribes to the manager's ActiveEditContextChanged, and each switch moves the
 * Changed subscription from the old context to the new one, so CanExecute is always judged against
 * the current context. Execute shows the host's progress view, starts BeginCommit and relies on
 * the callback to finish the commit and hide the view. Dispose removes both subscriptions.
 */
namespace DTM5700IS.Ui.ViewModel.Commands
{
    using System;
    using System.Windows.Input;
    using System.Windows.Threading;

    using uFdiDtm.DeviceUI.Model;

    using uDTM.Common;
    using uFdiDtm.DeviceUI.ViewModel;

    internal class ApplyCommand : ICommand, IDisposable
    {
        private EditContextManager editContextManager;

        private Dispatcher dispatcher;

        /// <summary>
        /// Holds the context that CanExecute and Execute read; only ActiveEditContextChanged sets
        /// it, and Dispose clears it.
        /// </summary>
        private EditContext _activeEditContext;

        private ILogger _Log;

        /// <summary>
        /// Subscribes to the manager immediately, so the instance stays referenced by the manager
        /// until Dispose is called; a null manager throws here.
        /// </summary>
        public ApplyCommand(Dispatcher dispatcher, EditContextManager editContextManager, ILogger _Log)
        {
            this.editContextManager = editContextManager;
            this.editContextManager.ActiveEditContextChanged += ActiveEditContextChanged;
            this.dispatcher = dispatcher;
            this._Log = _Log;
        }

        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {

            _Log.Info("ApplyCommand (+) ActiveEditContextChanged");
            // Unhooking the old context first keeps only one context's Changed event driving this
            // command; otherwise edits in an inactive context would still raise CanExecuteChanged.
            if (oldContext != null)
            {
                oldContext.Changed -= EditContextChanged;
            }

            if (newContext != null)
            {
                newContext.Changed += EditContextChanged;
            }

            _activeEditContext = newContext;

            // Switching contexts alone can flip CanExecute, for example from a context with
            // changes to null, so listeners are told even though no edit occurred.
            RaiseCanExecuteChanged();

            _Log.Info("ApplyCommand (+) CanExecute");
        }

        #region ICommand

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // A null context or one with no pending changes both give false, so the command is
            // disabled until at least one edit exists.
            return _activeEditContext != null && _activeEditContext.HasChanges;
        }

        private void EditContextChanged()
        {
            RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged()
        {
            // The outer check skips the dispatcher round trip when nobody listens; the inner one
            // repeats it because handlers may be removed before the delegate runs.
            if (CanExecuteChanged != null)
            {
                // Invoke is synchronous, so a Changed event raised on a worker thread blocks until
                // the UI thread has run the handlers.
                this.dispatcher.Invoke(new Action(() =>
                {
                    if (CanExecuteChanged != null)
                    {
                        CanExecuteChanged(this, new EventArgs());
                    }
                }));
            }
        }

        public void Execute(object parameter)
        {
            _Log.Info("ApplyCommand (+) Execute");

            if (_activeEditContext == null)
            {
                _Log.Error("ApplyCommand::Execute:not able to load editContext manager.EditContextManager is null");
                return;
            }

            // The local copy is what the callback closes over, so a later context switch or
            // Dispose does not redirect EndCommit.
            EditContext editContext = _activeEditContext;

            editContext.DeviceUiHostViewModel.IsShowProgressView = true;

            try
            {
                // The callback may run on another thread, so it uses the context that Execute
                // started with, even if the active context changes or the command is disposed.
                editContext.BeginCommit(
                    asyncResult =>
                    {
                        try
                        {
                            editContext.EndCommit(asyncResult);
                        }
                        catch (Exception ex)
                        {
                            _Log.Exception("ApplyCommand::Execute:not able to load editContext manager.EditContextManager is null {ex.Message}",ex);
                        }
                        finally
                        {
                            // Runs whether EndCommit succeeds or throws, so the progress view is
                            // never left shown after the callback ends.
                            editContext.DeviceUiHostViewModel.IsShowProgressView = false;
                        }
                    }, null);
            }
            catch (Exception ex)
            {
                _Log.Error( string.Format("ApplyCommand::Execute:EditContext's BeginCommit is failed \n {0}",ex.ToString()));
                // If BeginCommit throws, no callback will arrive, so the progress view is hidden
                // here instead.
                editContext.DeviceUiHostViewModel.IsShowProgressView = false;
            }

            _Log.Info("ApplyCommand (-)  Execute");
        }
        #endregion
        #region Dispose
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (editContextManager != null)
                {
                    this.editContextManager.ActiveEditContextChanged -= ActiveEditContextChanged;
                    this.editContextManager = null;
                }

                if (_activeEditContext != null)
                {
                    _activeEditContext.Changed -= EditContextChanged;
                    _activeEditContext = null;
                }
            }
        }
        #endregion
    }
}
