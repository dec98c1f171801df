/*
 * Base for a view model over one native process-hole process, built like the manager model. The
 * process sits in a handle with an observer handle beside it, and property and error events are
 * offered with synchronized subscription. Derived classes register destroyers and build operation
 * collections through InitializeCollection. On Dispose(true), DestroyNativeModel runs first; then
 * the observer handle and the process handle are disposed in nested finally blocks, so both are
 * reached even if an earlier step throws.
 */
using System;

using ComponentModel = System.ComponentModel;

namespace ManagedUI.Interop
{
    [ComponentModel::TypeConverterAttribute(typeof(ComponentModel::ExpandableObjectConverter))]
    public partial class ProcessHoleProcessModel : IViewModelBase, IDisposable
    {
        public static string IsInvalidPropertyName;
        public static string ErrorSeverity;
        public static string WarningSeverity;
        public static string InformationSeverity;
        /// <summary>
        /// Backing delegate for PropertyChanged; subscribers are combined into it.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler PropertyChanged_;
        private EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged_;
        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose an update to the delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                PropertyChanged_ = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(PropertyChanged_, value);
                GC.KeepAlive(this);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                PropertyChanged_ = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(PropertyChanged_, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Invokes a local copy, so a subscriber removed concurrently between the check and the
        /// call cannot lead to a call on null.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) { System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged_; if (handler != null) { handler(sender, args); } }
        public virtual void RaisePropertyChanged(string propertyName) { raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        public virtual event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                ErrorsChanged_ = (EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>)Delegate.Combine(ErrorsChanged_, value);
                GC.KeepAlive(this);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                ErrorsChanged_ = (EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>)Delegate.Remove(ErrorsChanged_, value);
                GC.KeepAlive(this);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_ErrorsChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs args) { EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> handler = ErrorsChanged_; if (handler != null) { handler(sender, args); } }

        /// <summary>
        /// Hidden from property grids; each read fetches the process pointer from the handle.
        /// </summary>
        [ComponentModel::Browsable(false)]
        public unsafe IProcessHoleProcess* RawNativeModel {
            get { IProcessHoleProcess* ret = m_spNativeModel.GetProcess(); GC.KeepAlive(this); return ret; }
        }
        /// <summary>
        /// With disposing false nothing is done here.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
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
                        ((IDisposable)m_spModelObserver).Dispose();
                    }

                    finally
                    {
                        ((IDisposable)m_spNativeModel).Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// KeepAlive holds the object reachable until Dispose(true) has returned.
        /// </summary>
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
        public void RaiseErrorsChanged(string propertyName) { raise_ErrorsChanged(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName)); }
        /// <summary>
        /// A destroyer equal to one already chained, with the same target and method, is ignored,
        /// so each runs once when the chain is invoked. New destroyers are appended in order.
        /// </summary>
        protected void RegisterPropertyDestroyer(Action destroyer) { if (m_PropertyDestroyer == null || Array.LastIndexOf(m_PropertyDestroyer.GetInvocationList(), (object)destroyer) == -1) { m_PropertyDestroyer = (Action)Delegate.Combine(m_PropertyDestroyer, destroyer); } GC.KeepAlive(this); }
        /// <summary>
        /// Holds the native process; it is disposed after the observer handle.
        /// </summary>
        protected readonly NativeProcessHandle m_spNativeModel;
        protected unsafe IObservableModelProxy* m_pModelProxy;
        /// <summary>
        /// Set by derived destroyer methods when they run.
        /// </summary>
        protected bool m_InPropertyDestroyer;
        private readonly NativeObserverHandle2 m_spModelObserver;
        private bool m_IsDisposed;
        /// <summary>
        /// Chain of registered destroyers.
        /// </summary>
        private Action m_PropertyDestroyer;

        /// <summary>
        /// Wraps the native collection pointer in a new collection and writes it into the caller's
        /// field through ref.
        /// </summary>
        protected unsafe void InitializeCollection(ref OperationReferenceViewModelCollection @field, IProcessHoleOperationReferenceCollection* collection)
        {
            @field = new OperationReferenceViewModelCollection((NativeOperationReferenceCollection*)collection);
        }
    }
}
