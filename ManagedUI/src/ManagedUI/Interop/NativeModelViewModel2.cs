/*
 * Exposes one host model to WPF binding as a view model. The constructor puts the model in a
 * NativeModelHandle and observes it with RaisePropertyChanged as the callback, so the property
 * names the observer passes come out as PropertyChanged on this object. Teardown runs through
 * Dispose(true): DestroyNativeModel calls the command destroyer and each property destroyer with
 * null, lets go of the observer and resets the model, and then both handles are disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ManagedUI.Interop
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class NativeModelViewModel2 : INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
    {
        private PropertyChangedEventHandler m_PropertyChanged;
        private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChanged;
        protected readonly NativeModelHandle m_spNativeModel;
        private readonly NativeModelObserverHandle m_spModelObserverImpl;
        private bool m_IsDisposed;
        private Action<ICommand> m_CommandDestroyer;
        /// <summary>
        /// These delegates have differing parameter types, which is why teardown invokes them
        /// late-bound.
        /// </summary>
        private readonly List<Delegate> m_PropertyDestroyers;

        protected unsafe NativeModelViewModel2(NativeModel* model)
        {
            m_PropertyDestroyers = new List<Delegate>();
            m_spNativeModel = new NativeModelHandle(model);
            m_spModelObserverImpl = new NativeModelObserverHandle((NativeObserverCallback*)NativeModule.ObserveModel((IObservableModelProxy*)model, RaisePropertyChanged));
        }

        /// <summary>
        /// Returns an empty sequence for any property name, null included, unless a subclass
        /// overrides it.
        /// </summary>
        public virtual System.Collections.IEnumerable GetErrors(string propertyName) => Array.Empty<object>();

        private unsafe void DestroyNativeModel()
        {
            // A second Dispose finds it all released and does nothing here.
            if (m_IsDisposed)
            {
                return;
            }
            Action<ICommand> commandDestroyer = m_CommandDestroyer;
            if (commandDestroyer != null)
            {
                // Every setter combined into the delegate is called with null before the field is
                // dropped.
                commandDestroyer(null);
                m_CommandDestroyer = null;
            }
            foreach (Delegate destroyer in m_PropertyDestroyers)
            {
                // DynamicInvoke passes null as the single argument whatever the delegate's
                // parameter type. An exception from a destroyer comes back wrapped in
                // TargetInvocationException and skips the rest of this method, though Dispose
                // still disposes both handles.
                destroyer.DynamicInvoke(new object[] { null });
            }
            // The observer lets go first, so no change arrives from a released model. Resetting the
            // handle releases the model it owns, but the handle object itself stays until Dispose
            // below.
            m_spModelObserverImpl.reset(null);
            m_spNativeModel.reset();
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // don't lose each other's handlers.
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
            // Copying to a local means a handler removed on another thread after the null check
            // can't make the call throw.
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

        public virtual bool HasErrors { get; }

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

        public void RaiseErrorsChanged(string propertyName)
        {
            OnErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reads the model pointer from the handle at each access rather than caching it.
        /// </summary>
        public unsafe NativeModel* RawNativeModel
        {
            get
            {
                return m_spNativeModel.GetPointer();
            }
        }

        /// <summary>
        /// The nested finally blocks make both handle disposals run even when an earlier step
        /// throws; with disposing false nothing is released here.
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
    }
}
