using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using ManagedUI.Interop;
using MCCoreBase.Interop.Toolpath;

namespace PriveRia.Interop
{
    /// <summary>
    /// Base of the dialogs the host opens on one of its models (the change-at-point dialog and the
    /// collision-check panel): change notification, the host model and its observer, the destroyers
    /// each property setter registers, and the ordered teardown.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class ViewModelBase : IViewModelBase, IDisposable
    {
        private readonly NativeModelHandle m_spNativeModel;
        private readonly NativeModelObserverHandle m_spModelObserverImpl;
        private readonly List<Delegate> m_PropertyDestroyers = new List<Delegate>();
        private Action<ICommand> m_CommandDestroyer;
        private bool m_IsDisposed;

        protected unsafe ViewModelBase(IObservableModelProxy* model)
        {
            m_spNativeModel = new NativeModelHandle((NativeModel*)model);
            m_spModelObserverImpl = new NativeModelObserverHandle((NativeObserverCallback*)NativeModule.ObserveModel(model, RaisePropertyChanged));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public virtual bool HasErrors => false;

        public unsafe IObservableModelProxy* RawNativeModel => (IObservableModelProxy*)m_spNativeModel.GetPointer();

        public virtual IEnumerable GetErrors(string propertyName) => Array.Empty<object>();

        public virtual void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void RaiseErrorsChanged(string propertyName) => ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));

        /// <summary>
        /// Command setters are combined into one delegate, so a single call with null clears them all.
        /// </summary>
        protected void RegisterCommandDestroyer(Action<ICommand> setter) => m_CommandDestroyer += setter;

        protected void RegisterEditableBoolDestroyer(Action<EditableBoolViewModel> setter) => m_PropertyDestroyers.Add(setter);

        protected void RegisterEditableDoubleDestroyer(Action<EditableDoubleViewModel> setter) => m_PropertyDestroyers.Add(setter);

        protected void RegisterEditableStringDestroyer(Action<EditableStringViewModel> setter) => m_PropertyDestroyers.Add(setter);

        protected void RegisterCannedTextDestroyer(Action<CannedTextReferenceViewModelCollection> setter) => m_PropertyDestroyers.Add(setter);

        protected void RegisterCannedTextOptionsDestroyer(Action<CannedTextOptionReferenceViewModelCollection> setter) => m_PropertyDestroyers.Add(setter);

        protected void RegisterCoolantDestroyer(Action<CoolantReferenceViewModelCollection> setter) => m_PropertyDestroyers.Add(setter);

        protected void RegisterFeaturesDestroyer(Action<ToolpathCollisionFeatureCollection> setter) => m_PropertyDestroyers.Add(setter);

        /// <summary>
        /// Each destroyer sets its property to null, which raises the change and disposes the old
        /// value; only then are the observer and the host model let go, so a setter running here
        /// still reaches the model.
        /// </summary>
        private unsafe void DestroyProperties()
        {
            if (m_IsDisposed)
            {
                return;
            }
            m_CommandDestroyer?.Invoke(null);
            m_CommandDestroyer = null;
            foreach (Delegate destroyer in m_PropertyDestroyers)
            {
                destroyer.DynamicInvoke(new object[] { null });
            }
            m_spModelObserverImpl.reset(null);
            m_spNativeModel.reset();
            m_IsDisposed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DestroyProperties();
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
