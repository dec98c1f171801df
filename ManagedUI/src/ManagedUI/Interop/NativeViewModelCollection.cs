using System;
using System.Collections.ObjectModel;
using PriveRia.Interop;

namespace ManagedUI.Interop
{
    /// <summary>
    /// A read-only list of the view models of a host list's items, written like OperationCollection:
    /// it holds the host list and an observer that keeps the items in step with it. Disposing it
    /// detaches the observer first, then disposes the items, then lets go of the list.
    /// </summary>
    public abstract unsafe class NativeViewModelCollection<T> : ReadOnlyObservableCollection<T>, IDisposable where T : class, IDisposable
    {
        private readonly NativeCollectionHandle m_spWrapping;
        private readonly NativeCollectionObserverHandle m_spCollectionObserver;
        private bool m_IsDisposed;

        protected NativeViewModelCollection(HostList* list, Func<IntPtr, T> wrap)
            : base(new ObservableCollection<T>())
        {
            m_spWrapping = new NativeCollectionHandle((std.NativeCollectionTarget*)list);
            m_spCollectionObserver = new NativeCollectionObserverHandle().op_Assign((NativeObserverTarget2*)NativeListItems.Follow(Items, list, wrap));
        }

        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            m_IsDisposed = true;
            NativeMethods.ReleaseObserverTarget(m_spCollectionObserver.op_MemberSelection());
            foreach (T item in this)
            {
                item?.Dispose();
            }
            m_spCollectionObserver.Dispose();
            m_spWrapping.Dispose();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The process-hole manager's hole features.
    /// </summary>
    public sealed unsafe class ToolpathHoleFeatureCollection : NativeViewModelCollection<ToolpathHoleFeatureReferenceViewModel>
    {
        public ToolpathHoleFeatureCollection(NativeToolpathHoleFeatureCollection* collection)
            : base((HostList*)collection, proxy => new ToolpathHoleFeatureReferenceViewModel((IToolpathHoleFeatureReference*)proxy))
        {
        }
    }

    /// <summary>
    /// The process-hole manager's processes.
    /// </summary>
    public sealed unsafe class ProcessHoleProcessCollection : NativeViewModelCollection<ProcessHoleProcessViewModel>
    {
        public ProcessHoleProcessCollection(NativeProcessHoleProcessCollection* collection)
            : base((HostList*)collection, proxy => new ProcessHoleProcessViewModel((IProcessHoleProcess*)proxy))
        {
        }
    }
}
