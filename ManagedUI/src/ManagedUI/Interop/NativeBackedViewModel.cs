/*
 * Base view model for objects backed by a native hole feature reference. It holds a handle to the
 * native model, a handle to a model observer and a raw proxy pointer, and it raises
 * property-change and error-change notifications on request. Derived classes register teardown
 * actions through RegisterPropertyDestroyer and set m_InPropertyDestroyer while tearing down their
 * properties. Dispose runs DestroyViewModel and then disposes the observer handle and the model
 * handle. Each step is guarded so the later ones still run if an earlier one throws.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ManagedUI.Interop
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public unsafe partial class NativeBackedViewModel : IViewModelBase, IDisposable
    {
        #region Static fields

        /// <summary>
        /// Shared name and severity strings, assigned outside this class.
        /// </summary>
        public static string IsInvalidPropertyName;
        public static string ErrorSeverity;
        public static string WarningSeverity;
        public static string InformationSeverity;

        #endregion
        #region Fields

        private PropertyChangedEventHandler m_PropertyChanged;
        private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChanged;
        protected readonly NativeModelHandle2 m_spNativeModel;
        protected IObservableModelProxy* m_pModelProxy;
        /// <summary>
        /// Derived destroy methods set this before raising their teardown notifications.
        /// </summary>
        protected bool m_InPropertyDestroyer;
        private readonly NativeModelObserverHandle m_spModelObserver;
        private bool m_IsDisposed;
        /// <summary>
        /// Multicast list of teardown actions. RegisterPropertyDestroyer keeps each delegate in it
        /// at most once.
        /// </summary>
        private Action m_PropertyDestroyer;

        #endregion

        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized takes a lock on this instance, so concurrent add and remove calls
            // cannot lose a subscriber.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_PropertyChanged += value;
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_PropertyChanged -= value;
                GC.KeepAlive(this);
            }
        }

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Copying the handler first means a subscriber removed on another thread cannot leave
            // a null delegate between the check and the call.
            var handler = m_PropertyChanged;

            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public virtual void RaisePropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ErrorsChanged += value;
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ErrorsChanged -= value;
                GC.KeepAlive(this);
            }
        }

        protected virtual void raise_ErrorsChanged(object sender, DataErrorsChangedEventArgs args)
        {
            var handler = m_ErrorsChanged;

            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Hidden from property grids, since the value is a raw native pointer.
        /// </summary>
        [Browsable(false)]
        public IToolpathHoleFeatureReference* RawNativeModel
        {
            get
            {
                IToolpathHoleFeatureReference* model = m_spNativeModel.GetTarget();
                // Keeps the wrapper reachable until the pointer has been read, so the finalizer
                // cannot release the handle in the middle of the read.
                GC.KeepAlive(this);
                return model;
            }
        }

        protected void RegisterPropertyDestroyer(Action destroyer)
        {
            // Delegate equality compares target and method. For example, two calls passing the
            // same instance method leave one entry in the invocation list. A null list always
            // accepts the first destroyer.
            if (m_PropertyDestroyer == null ||
                Array.LastIndexOf(m_PropertyDestroyer.GetInvocationList(), destroyer) == -1)
            {
                m_PropertyDestroyer += destroyer;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// With false, as on the finalizer path, nothing is released here. The two handle objects
        /// finalize on their own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyViewModel();
                }
                finally
                {
                    try
                    {
                        m_spModelObserver.Dispose();
                    }
                    finally
                    {
                        m_spNativeModel.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        ~NativeBackedViewModel()
        {
            Dispose(false);
        }

        public void RaiseErrorsChanged(string propertyName)
        {
            raise_ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        protected void InitializeCollection(ref ChangeAtPointValueCollection field, NativeCollectionBase* collection)
        {
            // The native pointer is reinterpreted as a collection object and wrapped in a new
            // instance. Any value already in field is overwritten, not disposed.
            field = new ChangeAtPointValueCollection((NativeCollectionObject*)collection);
        }
    }
}
