/*
 * Base for view models backed by a native model: it keeps a handle to that model and a handle to
 * an observer, raises PropertyChanged and ErrorsChanged for bindings, and gathers per-property
 * destroy actions into one multicast delegate. Explicit disposal calls OnDestroy, then disposes
 * the observer handle, then the model handle. Each later step sits in a finally, so it still runs
 * if an earlier one throws.
 */
namespace ManagedUI.Interop
{
    using System;
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public unsafe partial class NativeViewModelBase : IViewModelBase, IDisposable
    {
        public static string IsInvalidPropertyName;

        public static string ErrorSeverity;

        public static string WarningSeverity;

        public static string InformationSeverity;

        protected readonly global::NativeModelHandle m_spNativeModel;

        protected global::IObservableModelProxy* m_pModelProxy;

        protected bool m_InPropertyDestroyer;

        private readonly global::NativeObserverHandle m_spModelObserver;

        private bool m_IsDisposed;

        private Action m_PropertyDestroyer;

        public virtual event PropertyChangedEventHandler PropertyChanged;

        public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Copying the event to a local means a subscriber removed between the null check and
            // the call cannot leave a null delegate to be invoked.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public virtual void RaisePropertyChanged(string propertyName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void raise_ErrorsChanged(object sender, DataErrorsChangedEventArgs args)
        {
            EventHandler<DataErrorsChangedEventArgs> handler = this.ErrorsChanged;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Hidden from property grids, which would otherwise list this raw pointer when
        /// ExpandableObjectConverter expands the object.
        /// </summary>
        [Browsable(false)]
        public global::IChangeAtPointModal* RawNativeModel
        {
            get
            {
                return this.m_spNativeModel.GetModel();
            }
        }

        protected void RegisterPropertyDestroyer(Action destroyer)
        {
            // Adds the action only if it is not already in the invocation list, compared by
            // delegate equality (same method and target). Registering the same destroyer twice
            // therefore leaves a single entry that runs once.
            if (this.m_PropertyDestroyer == null || Array.LastIndexOf(this.m_PropertyDestroyer.GetInvocationList(), destroyer) == -1)
            {
                this.m_PropertyDestroyer += destroyer;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released here.
            if (disposing)
            {
                try
                {
                    this.OnDestroy();
                }
                finally
                {
                    try
                    {
                        ((IDisposable)this.m_spModelObserver).Dispose();
                    }
                    finally
                    {
                        ((IDisposable)this.m_spNativeModel).Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void RaiseErrorsChanged(string propertyName)
        {
            this.raise_ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
