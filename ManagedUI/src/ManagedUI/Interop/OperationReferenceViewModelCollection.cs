/*
 * Presents a native collection of operation references as a read-only observable list of
 * ProcessHoleOperationReferenceViewModel items, with one native handle for the wrapped collection
 * and one for its change observer. Teardown runs through Dispose(bool). ReleaseResources first
 * lets go of the wrapping, the wrapping delegate and the observer, then disposes every non-null
 * item. The two handles themselves are disposed afterward in finally blocks. Change notifications
 * reach listeners only while the observer handle still holds an observer.
 */
using System;

using PriveRia.ViewModels;

namespace ManagedUI.Interop
{
    [System.Reflection.DefaultMember("Item")]
    public partial class OperationReferenceViewModelCollection : System.Collections.ObjectModel.ReadOnlyObservableCollection<ProcessHoleOperationReferenceViewModel>, IDisposable
    {
        /// <summary>
        /// Set once ReleaseResources has finished, so later calls return early.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Turns a native proxy pointer into an item view model; set to null when resources are
        /// released.
        /// </summary>
        private ProxyWrapping m_ProxyWrapping;
        private readonly NativeWrappingHandle m_spWrapping;
        private readonly NativeCollectionObserverHandle m_spCollectionObserver;
        private unsafe void ReleaseResources()
        {
            // A second Dispose finds the handles already released and does nothing here.
            if (m_IsDisposed)
            {
                return;
            }
            m_spWrapping.reset();
            m_ProxyWrapping = null;
            // The observer target is released through the pointer the handle still holds, and only
            // then is the handle reset.
            NativeMethods.ReleaseObserverTarget(m_spCollectionObserver.op_MemberSelection());
            m_spCollectionObserver.reset();
            // Items are reached through the writable inner collection; null entries are skipped.
            foreach (ProcessHoleOperationReferenceViewModel item in ObservableItems)
            {
                if (item != null)
                {
                    ((IDisposable)item).Dispose();
                }
            }
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
            }
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Even if ReleaseResources throws, the finally blocks still dispose both handles,
                // the observer handle first.
                try
                {
                    ReleaseResources();
                }

                finally
                {
                    try
                    {
                        ((IDisposable)m_spCollectionObserver).Dispose();
                    }

                    finally
                    {
                        ((IDisposable)m_spWrapping).Dispose();
                    }
                }
            }
        }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
        protected override unsafe void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Once the observer handle no longer yields an observer, collection changes stop
            // reaching subscribers.
            if (m_spCollectionObserver.GetObserver() != null)
            {
                base.OnCollectionChanged(args);
            }
        }
        /// <summary>
        /// The cast holds because a ReadOnlyObservableCollection wraps an ObservableCollection, and
        /// Items returns that wrapped list.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<ProcessHoleOperationReferenceViewModel> ObservableItems {
            get { return (System.Collections.ObjectModel.ObservableCollection<ProcessHoleOperationReferenceViewModel>)(base.Items); }
        }
        public unsafe delegate ProcessHoleOperationReferenceViewModel ProxyWrapping(IObservableModelProxy* proxy);
    }
}
