using System;
using System.ComponentModel;
using ManagedUI.Interop;

namespace PriveRia.Interop
{
    /// <summary>
    /// One feature of the collision-check panel's list, over the host's feature: it holds the
    /// feature and an observer that tells the row when the host changes it.
    /// </summary>
    public class CheckToolpathCollisionFeatureReferenceViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly CheckToolpathCollisionFeatureHandle m_spNativeModel;
        private readonly NativeFeatureReferenceHandle m_spModelObserverImpl;

        public unsafe CheckToolpathCollisionFeatureReferenceViewModel(ICheckToolpathCollisionFeatureReference* model)
        {
            m_spNativeModel = new CheckToolpathCollisionFeatureHandle(model);
            m_spModelObserverImpl = new NativeFeatureReferenceHandle((NativeFeatureData*)NativeModule.ObserveModel((IObservableModelProxy*)model, RaisePropertyChanged));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public unsafe ICheckToolpathCollisionFeatureReference* RawNativeModel => m_spNativeModel.GetFeature();

        /// <summary>
        /// The observer goes first, so the host does not call back while the feature is let go.
        /// </summary>
        public void Dispose()
        {
            m_spModelObserverImpl.Dispose();
            m_spNativeModel.Dispose();
            GC.SuppressFinalize(this);
        }

        private void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
