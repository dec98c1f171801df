/*
 * Exposes a read-only observable list of collision feature-reference view models on top of native
 * state: a native handle, a native collection observer, and a delegate that turns a native proxy
 * pointer into a view model. Change notifications reach listeners only while the observer still
 * reads back an item. Disposal runs one teardown pass and then disposes the handle objects. The
 * teardown pass drops the handles, detaches the observer from its native item and disposes each
 * view model in the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriveRia.ViewModels;

namespace ManagedUI.Interop
{
    public unsafe partial class FeatureReferenceCollection : ReadOnlyObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel>, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Set only at the end of a full teardown pass. If that pass throws partway, the flag stays
        /// false.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Converter from a native proxy pointer to a view model. Cleared during teardown.
        /// </summary>
        private ProxyWrapping m_ProxyWrapping;
        /// <summary>
        /// Owned by this collection. It is reset during teardown, and the wrapper object itself is
        /// disposed last in Dispose(bool).
        /// </summary>
        private readonly NativeHandle m_spWrapping;
        private readonly NativeCollectionObserver m_spCollectionObserver;

        #endregion

        private void DestroyCollection()
        {
            // A second Dispose finds the handles already released and does nothing here.
            if (m_IsDisposed)
            {
                return;
            }
            m_spWrapping.reset();
            m_ProxyWrapping = null;
            // Detaching reads the item through the observer, so it must happen before the observer
            // is reset on the next line.
            NativeMethods.DetachObserver(m_spCollectionObserver.op_MemberSelection());
            m_spCollectionObserver.reset();

            // Items are disposed only after the observer has been detached. Items that do not
            // implement IDisposable are left as they are.
            foreach (CheckToolpathCollisionFeatureReferenceViewModel item in ObservableItems)
            {
                var asDisposable = item as IDisposable;

                if (asDisposable != null)
                {
                    asDisposable.Dispose();
                }
            }

            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // Change events are forwarded only while the observer reads back a non-null item
            // pointer. Otherwise the change is silently dropped.
            if (m_spCollectionObserver.GetItem() != null)
            {
                base.OnCollectionChanged(args);
            }
        }

        protected ObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel> ObservableItems
        {
            get
            {
                // The cast holds because ReadOnlyObservableCollection always wraps an
                // ObservableCollection, and Items returns that wrapped list.
                return (ObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel>)Items;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The nested finally blocks release the observer and then the handle, even if the
                // teardown pass throws.
                try
                {
                    DestroyCollection();
                }
                finally
                {
                    try
                    {
                        m_spCollectionObserver.Dispose();
                    }
                    finally
                    {
                        m_spWrapping.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // Keeps this object reachable until Dispose returns, so its finalizer cannot start
            // while teardown is still running.
            GC.KeepAlive(this);
        }

        ~FeatureReferenceCollection()
        {
            // Passing false does nothing in this class. The handle objects run their own
            // finalizers.
            Dispose(false);
        }

        /// <summary>
        /// Signature for turning a native proxy pointer into a view model. The instance kept in
        /// m_ProxyWrapping is dropped at teardown.
        /// </summary>
        public delegate CheckToolpathCollisionFeatureReferenceViewModel ProxyWrapping(IObservableModelProxy* proxy);
    }
}
