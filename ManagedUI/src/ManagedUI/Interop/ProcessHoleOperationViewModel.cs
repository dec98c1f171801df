/*
 * Exposes a hole operation from the host to WPF binding. The constructor keeps the operation in a
 * NativeOperationHandle and observes it through a ModelObserverHandle, with RaisePropertyChanged
 * as the callback. Subclasses register setters through the Register methods. On Dispose(true),
 * DestroyNativeModel calls those setters with null and resets the observer and the operation, and
 * then the handles are disposed. HasErrors is false and GetErrors yields nothing unless they are
 * overridden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ManagedUI.Interop
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class ProcessHoleOperationViewModel : INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
    {
        private PropertyChangedEventHandler m_PropertyChanged;
        private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChanged;
        protected readonly NativeOperationHandle m_spNativeModel;
        private readonly ModelObserverHandle m_spModelObserverImpl;
        private bool m_IsDisposed;
        private Action<ICommand> m_CommandDestroyer;
        /// <summary>
        /// Holds Action&lt;EditableDoubleViewModel&gt; and Action&lt;EditableBoolViewModel&gt;
        /// setters side by side, hence the Delegate element type.
        /// </summary>
        private readonly List<Delegate> m_PropertyDestroyers;

        protected unsafe ProcessHoleOperationViewModel(IProcessHoleOperationReference* model)
        {
            m_PropertyDestroyers = new List<Delegate>();
            m_spNativeModel = new NativeOperationHandle(model);
            m_spModelObserverImpl = new ModelObserverHandle((NativeModelObserver*)NativeModule.ObserveModel((IObservableModelProxy*)model, RaisePropertyChanged));
        }

        public virtual bool HasErrors => false;

        public virtual System.Collections.IEnumerable GetErrors(string propertyName) => Array.Empty<object>();

        /// <summary>
        /// Order matters here: commands and property setters are cleared with null while the
        /// operation is still alive, and only after that, with the observer let go, is the
        /// operation reset.
        /// </summary>
        private unsafe void DestroyNativeModel()
        {
            // A second Dispose finds it all released and does nothing here.
            if (m_IsDisposed)
            {
                return;
            }
            // Each setter combined by RegisterCommandDestroyer is called with null, in the order
            // it was registered, and then the field is dropped.
            Action<ICommand> commandDestroyer = m_CommandDestroyer;
            if (commandDestroyer != null)
            {
                commandDestroyer(null);
                m_CommandDestroyer = null;
            }
            foreach (Delegate destroyer in m_PropertyDestroyers)
            {
                // DynamicInvoke binds null to the single parameter of either setter type. If a
                // setter throws, the exception arrives wrapped in TargetInvocationException and
                // the later steps here are skipped, but Dispose still disposes both handles.
                destroyer.DynamicInvoke(new object[] { null });
            }
            m_spModelObserverImpl.reset(null);
            m_spNativeModel.reset();
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks this instance, so subscriptions made from different threads are
            // not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_PropertyChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_PropertyChanged -= value;
            }
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The local copy keeps a handler that another thread removes after the check from
            // turning the call into a null dereference.
            PropertyChangedEventHandler handler = m_PropertyChanged;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public virtual void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ErrorsChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ErrorsChanged -= value;
            }
        }

        protected virtual void OnErrorsChanged(object sender, DataErrorsChangedEventArgs args)
        {
            EventHandler<DataErrorsChangedEventArgs> handler = m_ErrorsChanged;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public unsafe IProcessHoleOperationReference* RawNativeModel
        {
            get
            {
                // Read from the handle on each access, not cached.
                return m_spNativeModel.GetOperation();
            }
        }

        protected void RegisterDoubleDestroyer(Action<EditableDoubleViewModel> setter)
        {
            // The setter is stored as given, and teardown calls each stored entry once with null.
            m_PropertyDestroyers.Add(setter);
        }

        protected void RegisterBoolDestroyer(Action<EditableBoolViewModel> setter)
        {
            m_PropertyDestroyers.Add(setter);
        }

        protected void RegisterCommandDestroyer(Action<ICommand> setter)
        {
            // Commands share one multicast delegate, so a setter registered twice runs twice.
            m_CommandDestroyer += setter;
        }

        /// <summary>
        /// Nested finally blocks make both handle disposals run even when DestroyNativeModel or the
        /// observer's Dispose throws; with disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyNativeModel();
                }
                finally
                {
                    try
                    {
                        m_spModelObserverImpl.Dispose();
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
        }

        public void RaiseErrorsChanged(string propertyName)
        {
            OnErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
