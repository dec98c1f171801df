/*
 * Base for a view model over a native process-hole manager. It keeps the manager in a handle and
 * registers an observer whose callback is RaisePropertyChanged, so native changes surface as
 * PropertyChanged. It also offers property and error events with synchronized subscription.
 * Derived classes build their collection fields through the Initialize helpers and register
 * destroyer callbacks for their properties. On Dispose(true), DestroyNativeModel runs the
 * destroyers while the manager is still held and then resets the observer and the manager; both
 * handles are disposed afterward even if an earlier step throws.
 */
using System;

using ComponentModel = System.ComponentModel;

namespace ManagedUI.Interop
{
    [ComponentModel::TypeConverterAttribute(typeof(ComponentModel::ExpandableObjectConverter))]
    public partial class ProcessHoleManagerModel : IViewModelBase, IDisposable
    {
        public static string IsInvalidPropertyName;
        public static string ErrorSeverity;
        public static string WarningSeverity;
        public static string InformationSeverity;
        /// <summary>
        /// Backing delegate for PropertyChanged; each subscriber is combined into it.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler PropertyChanged_;
        private EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged_;
        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // an update to the delegate.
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
        /// Invokes a local copy of the delegate, so a subscriber removed on another thread after
        /// the null check cannot lead to a call on null.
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
        public void RaiseErrorsChanged(string propertyName) { raise_ErrorsChanged(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName)); }
        /// <summary>
        /// Hidden from property grids; each read fetches the manager pointer from the handle.
        /// </summary>
        [ComponentModel::Browsable(false)]
        public unsafe IProcessHoleManager* RawNativeModel {
            get { IProcessHoleManager* ret = m_spNativeModel.GetManagerPointer(); GC.KeepAlive(this); return ret; }
        }
        /// <summary>
        /// Adds the destroyer only if no equal delegate is already in the invocation list;
        /// delegates are equal when they share target and method. For example, registering
        /// DestroyProcessesProperty twice for the same view model leaves a single entry, so it runs
        /// once at teardown. Entries run in registration order.
        /// </summary>
        protected void RegisterPropertyDestroyer(Action destroyer) { if (m_PropertyDestroyer == null || Array.LastIndexOf(m_PropertyDestroyer.GetInvocationList(), (object)destroyer) == -1) { m_PropertyDestroyer = (Action)Delegate.Combine(m_PropertyDestroyer, destroyer); } GC.KeepAlive(this); }
        /// <summary>
        /// Holds the native manager; it is reset during teardown and disposed last.
        /// </summary>
        protected readonly NativeManagerHandle m_spNativeModel;
        /// <summary>
        /// The same native object as the manager, seen as an observable proxy; set to null at
        /// teardown.
        /// </summary>
        protected unsafe IObservableModelProxy* m_pModelProxy;
        /// <summary>
        /// Set by derived destroyer methods as they run.
        /// </summary>
        protected bool m_InPropertyDestroyer;
        private readonly NativeManagerObserverHandle m_spModelObserver;
        private bool m_IsDisposed;
        /// <summary>
        /// Multicast chain of destroyers, invoked once by DestroyNativeModel and then dropped.
        /// </summary>
        private Action m_PropertyDestroyer;

        /// <summary>
        /// The model pointer serves both as the held manager and, reinterpreted, as the proxy the
        /// observer watches. RaisePropertyChanged is passed as the observer's callback.
        /// </summary>
        protected unsafe ProcessHoleManagerModel(IProcessHoleManager* model)
        {
            m_spNativeModel = new NativeManagerHandle(model);
            m_pModelProxy = (IObservableModelProxy*)model;
            m_spModelObserver = new NativeManagerObserverHandle((NativeManagerObserverTarget*)NativeModule.ObserveModel(m_pModelProxy, RaisePropertyChanged));
        }
        public virtual bool HasErrors => false;
        public virtual System.Collections.IEnumerable GetErrors(string propertyName) => Array.Empty<object>();
        /// <summary>
        /// Runs the registered destroyers while the model is still held, then lets go of the
        /// observer and the model.
        /// </summary>
        private unsafe void DestroyNativeModel()
        {
            // A second call returns early, so the destroyers never run twice.
            if (m_IsDisposed)
            {
                return;
            }
            // Destroyers run first, while the observer and the model are still held.
            m_PropertyDestroyer?.Invoke();
            m_PropertyDestroyer = null;
            // The observer is let go before the model it watches.
            m_spModelObserver.reset(null);
            m_spNativeModel.reset();
            m_pModelProxy = null;
            m_IsDisposed = true;
        }

        /// <summary>
        /// Builds the collection over the given native pointer and writes it into the caller's
        /// field through ref, so derived classes fill their own private fields.
        /// </summary>
        protected unsafe void InitializeToolpathFeatures(ref ToolpathHoleFeatureCollection @field, IToolpathHoleFeatureReferenceCollection* collection)
        {
            @field = new ToolpathHoleFeatureCollection((NativeToolpathHoleFeatureCollection*)collection);
        }

        protected unsafe void InitializeProcesses(ref ProcessHoleProcessCollection @field, IProcessHoleProcessCollection* collection)
        {
            @field = new ProcessHoleProcessCollection((NativeProcessHoleProcessCollection*)collection);
        }

        /// <summary>
        /// The handles are disposed in nested finally blocks, so the model handle is still disposed
        /// if DestroyNativeModel or the observer disposal throws. With disposing false nothing is
        /// released here.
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
                        m_spModelObserver.Dispose();
                    }

                    finally
                    {
                        m_spNativeModel.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// KeepAlive keeps this object reachable until disposal has finished, and SuppressFinalize
        /// skips finalization afterward.
        /// </summary>
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
    }
}
