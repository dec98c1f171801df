/*
 * Mirrors a host collection as a read-only observable list of ChangeAtPointPropertyValueViewModel
 * items. The constructor keeps the collection in a WrappingHandle and passes the inner list, the
 * collection and a factory to NativeListItems.Follow, whose observer goes into a
 * CollectionObserverHandle. Dispose(true) runs ReleaseNative, which drops the wrapping, the
 * factory and the observer and disposes every item, and then disposes both handles.
 */
using System;
using System.Collections.ObjectModel;
using PriveRia.Interop;

namespace ManagedUI.Interop
{
    public partial class ChangedPropertyList : ReadOnlyObservableCollection<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel>, IDisposable
    {
        private bool m_IsDisposed;
        private ProxyWrapping m_ProxyWrapping;
        private readonly WrappingHandle m_spWrapping;
        private readonly CollectionObserverHandle m_spCollectionObserver;

        /// <summary>
        /// Wraps the host feature's list of changed properties: one item for each, and an observer
        /// that keeps the items in step with the list.
        /// </summary>
        public unsafe ChangedPropertyList(NativeModelBase* collection)
            : base(new ObservableCollection<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel>())
        {
            m_spWrapping = new WrappingHandle((std.NativeWrapped*)collection);
            // The Follow callback below reads this field on each call, so it uses whatever factory
            // m_ProxyWrapping holds at that moment.
            m_ProxyWrapping = proxy => new ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel((NativeModel*)proxy);
            // Items is the ObservableCollection handed to the base constructor, so entries Follow
            // puts there are raised through this read-only view.
            m_spCollectionObserver = new CollectionObserverHandle().op_Assign((NativeCollectionObserver*)NativeListItems.Follow(Items, collection, proxy => m_ProxyWrapping((IObservableModelProxy*)proxy)));
        }

        private unsafe void ReleaseNative()
        {
            // A second Dispose finds the handles already released and does nothing here.
            if (m_IsDisposed)
            {
                return;
            }
            // op_Assign releases the old block and allocates a new one around null.
            m_spWrapping.op_Assign(null);
            m_ProxyWrapping = null;
            // The observer pointer is read before op_Assign(null) below replaces the block it sits
            // in.
            NativeModule.DetachCollectionObserver(m_spCollectionObserver.op_MemberSelection());
            m_spCollectionObserver.op_Assign(null);
            // Items are disposed only after the observer is detached and its handle reassigned.
            foreach (ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel item in this)
            {
                if (item != null)
                {
                    item.Dispose();
                }
            }
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// With disposing false nothing is released; with it true, the nested finally blocks
        /// dispose both handles even if ReleaseNative or the observer's Dispose throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseNative();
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
        }

        public unsafe delegate ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel ProxyWrapping(IObservableModelProxy* proxy);
    }
}
