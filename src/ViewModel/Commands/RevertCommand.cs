/*
 * Discards the active edit context's pending changes through a WPF command. The constructor
 * subscribes to the manager's ActiveEditContextChanged; each switch moves the Changed subscription
 * to the new context and raises CanExecuteChanged on the dispatcher thread. Execute turns on the
 * host's progress view, calls BeginRevert and leaves EndRevert and hiding the view to the
 * completion callback. Dispose must run to undo both subscriptions, since the manager keeps this
 * instance reachable through its event.
 */
namespace DTM5700IS.Ui.ViewModel.Commands
{
    using System;
    using System.Windows.Input;
    using System.Windows.Threading;

    using uFdiDtm.DeviceUI.Model;

    using uDTM.Common;
    using uFdiDtm.DeviceUI.ViewModel;



    internal class RevertCommand : ICommand, IDisposable
    {
        #region constructor
        public RevertCommand(Dispatcher dispatcher, EditContextManager editContextManager, ILogger _Log)
        {
            this.editContextManager = editContextManager;
            // The manager must not be null, since it is dereferenced here.
            this.editContextManager.ActiveEditContextChanged += ActiveEditContextChanged;
            this.dispatcher = dispatcher;
            this._Log = _Log;
        }
        #endregion

        #region Eventhandler
        /// <summary>
        /// Runs each time the manager switches contexts; old is unhooked before new is hooked so
        /// only the current context can trigger a CanExecute refresh.
        /// </summary>
        private void ActiveEditContextChanged(EditContext oldContext, EditContext newContext)
        {
            _Log.Info("RevertCommand (+) ActiveEditContextChanged");
            if (oldContext != null)
            {
                oldContext.Changed -= EditContextChanged;
            }

            if (newContext != null)
            {
                newContext.Changed += EditContextChanged;
            }

            // This field is the only state CanExecute and Execute consult, so it must be updated
            // before listeners are notified below.
            _activeEditContext = newContext;

            // A switch can change the answer of CanExecute without any edit, for example from a
            // context with changes to null, so listeners are informed here.
            RaiseCanExecuteChanged();

            _Log.Info("RevertCommand (-) ActiveEditContextChanged");

        }

        /// <summary>
        /// Any edit in the active context may add or remove pending changes, so the whole
        /// CanExecute answer is requeried.
        /// </summary>
        private void EditContextChanged()
        {
            RaiseCanExecuteChanged();
        }
        #endregion

        #region Private Methods
        private void RaiseCanExecuteChanged()
        {
            // Checked twice: once to avoid a dispatcher call with no listeners, and again on the
            // UI thread because handlers can unsubscribe in between.
            if (CanExecuteChanged != null)
            {
                // Dispatcher.Invoke blocks the raising thread until the UI thread has notified all
                // CanExecuteChanged handlers.
                dispatcher.Invoke(
                    new System.Action(
                        () =>
                        {
                            if (CanExecuteChanged != null)
                            {
                                CanExecuteChanged(this, new EventArgs());
                            }
                        }));
            }
        }
        #endregion

        #region ICommand
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // False when no context is active or the context has nothing to revert, which keeps
            // bound buttons disabled.
            return _activeEditContext != null && _activeEditContext.HasChanges;
        }

        public void Execute(object parameter)
        {
            _Log.Info("RevertCommand (+) Execute");

            if (_activeEditContext == null)
            {
                _Log.Error("RevertCommand::Execute:not able to load editContext manager.EditContextManager is null");
                return;
            }

            // Captured locally so EndRevert and the progress flag target the context this call
            // started with.
            EditContext editContext = _activeEditContext;

            // The progress view stays shown until either the callback's finally block or the catch
            // below hides it.
            editContext.DeviceUiHostViewModel.IsShowProgressView = true;            

            try
            {
                // The completion callback uses the context that Execute started with, even if the
                // active context changed or the command was disposed in between.
                editContext.BeginRevert(asyncResult =>
                {
                    try
                    {
                        editContext.EndRevert(asyncResult);
                    }
                    catch (Exception ex)
                    {
                        _Log.Exception("RevertCommand::Execute:not able to load editContext manager.EditContextManager is null {ex.Message}", ex);
                    }
                    finally
                    {
                        editContext.DeviceUiHostViewModel.IsShowProgressView = false;
                    }
                }, null);
            }
            catch (Exception ex)
            {
                _Log.Error( string.Format("RevertCommand::Execute:EditContext's BeginRevert is failed \n {0}",ex.ToString()));
                // BeginRevert failed before scheduling any callback, so the view is hidden here or
                // it would stay visible.
                editContext.DeviceUiHostViewModel.IsShowProgressView = false;
            }

            _Log.Info("RevertCommand (-) Execute");
        }
        #endregion

        #region Private Fields

        private EditContextManager editContextManager;

        private Dispatcher dispatcher;

        private EditContext _activeEditContext;

        private ILogger _Log;

        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the managed branch does work; after it both fields are null, so a second Dispose
        /// call finds nothing left to unhook.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (editContextManager != null)
                {
                    editContextManager.ActiveEditContextChanged -= ActiveEditContextChanged;
                    editContextManager = null;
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
