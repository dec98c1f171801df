/*
 * Presents ChangeAtPointPropertyValueViewModel items as a read-only observable list backed by a
 * wrapping handle and a collection observer handle. Change notifications reach subscribers only
 * while the observer handle yields a non-null pointer. Dispose(true) runs DisposeManaged and then
 * disposes the observer handle and the wrapping handle, in that order.
 */
namespace ManagedUI.Interop;

using PriveRia.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[DefaultMember("Item")]
public partial class ChangeAtPointValueCollection : 
  ReadOnlyObservableCollection<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel>,
  IDisposable
{
  private bool m_IsDisposed;
  
  private ChangeAtPointValueCollection.ProxyWrapping m_ProxyWrapping;

  private readonly WrappingHandle m_spWrapping;
  
  private readonly CollectionObserverHandle m_spCollectionObserver;
  
  private unsafe void DisposeManaged()
  {
    // A second Dispose finds the handles already released and does nothing here.
    if (this.m_IsDisposed)
      return;
    // The wrapping is reset and the proxy delegate dropped before the observer is detached, so no
    // new items are built during teardown.
    this.m_spWrapping.reset();
    this.m_ProxyWrapping = (ProxyWrapping) null;
    // Detach uses the observer pointer read from the handle, so it has to run before reset.
    NativeModule.DetachCollectionObserver(this.m_spCollectionObserver.op_MemberSelection());
    this.m_spCollectionObserver.reset();
    // Each item is disposed after the observer is detached; null entries are skipped.
    foreach (ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel item in this.ObservableItems)
      item?.Dispose();
    if (this.m_IsDisposed)
      return;
    this.ReleaseNative();
    this.m_IsDisposed = true;
  }
  
  private void ReleaseNative()
  {
  }

  protected override unsafe void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
  {
    // With a null observer pointer the base method is skipped, so no CollectionChanged event is
    // raised.
    if (this.m_spCollectionObserver.GetWrappedPointer() == null)
      return;
    base.OnCollectionChanged(args);
  }

  /// <summary>
  /// Direct cast of Items, which throws InvalidCastException if the wrapped list is not an
  /// ObservableCollection.
  /// </summary>
  protected ObservableCollection<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel> ObservableItems => (ObservableCollection<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel>) this.Items;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (!disposing)
    {
      this.ReleaseNative();
      return;
    }
    try
    {
      this.DisposeManaged();
    }
    finally
    {
      // The inner finally disposes the wrapping handle even if disposing the observer handle
      // throws.
      try
      {
        this.m_spCollectionObserver.Dispose();
      }
      finally
      {
        this.m_spWrapping.Dispose();
      }
    }
  }
  
  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
    GC.KeepAlive(this);
  }

  /// <summary>
  /// Turns a native model proxy pointer into an item view model; m_ProxyWrapping holds one until
  /// DisposeManaged clears it.
  /// </summary>
  public unsafe delegate ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel ProxyWrapping(
    IObservableModelProxy* proxy);
}
