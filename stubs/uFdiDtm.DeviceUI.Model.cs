// Stand-in for the DTM framework that the frame application supplies: uFdiDtm.DeviceUI.Model.
namespace uFdiDtm.DeviceUI.Model
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using uFdiDtm.DeviceUI.ViewModel;

    /// <summary>
    /// Handler of a change of the active edit context.
    /// </summary>
    public delegate void ActiveEditContextChangedDelegate(EditContext oldContext, EditContext newContext);

    /// <summary>
    /// Handler of a change of an edit context's pending edits.
    /// </summary>
    public delegate void EditContextChangedDelegate();

    /// <summary>
    /// Knows which edit context is active.
    /// </summary>
    public class EditContextManager
    {
        /// <summary>
        /// Stores the active edit context.
        /// </summary>
        private EditContext _ActiveEditContext;

        /// <summary>
        /// Raised when another edit context becomes active.
        /// </summary>
        public event ActiveEditContextChangedDelegate ActiveEditContextChanged;

        /// <summary>
        /// Gets or sets the active edit context.
        /// </summary>
        public EditContext ActiveEditContext
        {
            get
            {
                return this._ActiveEditContext;
            }

            set
            {
                EditContext oldContext = this._ActiveEditContext;
                if (oldContext == value)
                {
                    return;
                }

                this._ActiveEditContext = value;
                ActiveEditContextChangedDelegate handler = this.ActiveEditContextChanged;
                if (handler != null)
                {
                    handler(oldContext, value);
                }
            }
        }
    }

    /// <summary>
    /// Values of a device page and the edits pending on them.
    /// </summary>
    public class EditContext
    {
        /// <summary>
        /// Guards the values and the pending edits.
        /// </summary>
        private readonly object _Lock = new object();

        /// <summary>
        /// Stores the committed values.
        /// </summary>
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        /// <summary>
        /// Stores the pending edits.
        /// </summary>
        private readonly Dictionary<string, object> _PendingEdits = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the EditContext class.
        /// </summary>
        public EditContext(DeviceUiHostViewModel deviceUiHostViewModel)
        {
            this.DeviceUiHostViewModel = deviceUiHostViewModel;
        }

        /// <summary>
        /// Raised whenever HasChanges may have changed.
        /// </summary>
        public event EditContextChangedDelegate Changed;

        /// <summary>
        /// Gets the host that shows this context's page.
        /// </summary>
        public DeviceUiHostViewModel DeviceUiHostViewModel { get; private set; }

        /// <summary>
        /// Gets whether edits are pending.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                lock (this._Lock)
                {
                    return this._PendingEdits.Count != 0;
                }
            }
        }

        /// <summary>
        /// Records a pending edit of the named value.
        /// </summary>
        public void SetValue(string name, object value)
        {
            lock (this._Lock)
            {
                this._PendingEdits[name] = value;
            }

            this.OnChanged();
        }

        /// <summary>
        /// Starts writing the pending edits into the values.
        /// </summary>
        public IAsyncResult BeginCommit(AsyncCallback callback, object state)
        {
            return this.Begin(
                () =>
                {
                    foreach (KeyValuePair<string, object> edit in this._PendingEdits)
                    {
                        this._Values[edit.Key] = edit.Value;
                    }

                    this._PendingEdits.Clear();
                },
                callback,
                state);
        }

        /// <summary>
        /// Ends a commit; rethrows what made it fail.
        /// </summary>
        public void EndCommit(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Starts dropping the pending edits.
        /// </summary>
        public IAsyncResult BeginRevert(AsyncCallback callback, object state)
        {
            return this.Begin(() => this._PendingEdits.Clear(), callback, state);
        }

        /// <summary>
        /// Ends a revert; rethrows what made it fail.
        /// </summary>
        public void EndRevert(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Runs the work on the pool under the lock, raises Changed, then calls the callback.
        /// </summary>
        private IAsyncResult Begin(Action work, AsyncCallback callback, object state)
        {
            Task task = Task.Factory.StartNew(
                _ =>
                {
                    lock (this._Lock)
                    {
                        work();
                    }

                    this.OnChanged();
                },
                state);
            if (callback != null)
            {
                task.ContinueWith(done => callback(done));
            }

            return task;
        }

        /// <summary>
        /// Raises Changed.
        /// </summary>
        private void OnChanged()
        {
            EditContextChangedDelegate handler = this.Changed;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
