/*
 * Base view model over a process hole operation handle, with hand-written property-change and
 * error-change notification. The add and remove accessors update private delegate fields under the
 * instance lock, and the raise methods copy a field to a local before invoking it.
 * RegisterPropertyDestroyer gathers cleanup actions into one multicast delegate. Dispose(true)
 * runs DisposeManaged and then disposes the model observer handle and the operation handle.
 */
namespace ManagedUI.Interop;

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[TypeConverter(typeof(ExpandableObjectConverter))]
public partial class ProcessHoleOperationViewModelBase : IViewModelBase, IDisposable
{
  public static string IsInvalidPropertyName;
  
  public static string ErrorSeverity;
  
  public static string WarningSeverity;
  
  public static string InformationSeverity;
  
  private PropertyChangedEventHandler m_PropertyChangedHandler;
  
  private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChangedHandler;
  
  protected readonly ProcessHoleOperationHandle m_spNativeModel;
  
  protected unsafe IObservableModelProxy* m_pModelProxy;
  
  /// <summary>
  /// ProcessHoleOperationReferenceViewModel sets this flag to true at the start of each of its
  /// Destroy...Property methods, before raising PropertyChanged.
  /// </summary>
  protected bool m_InPropertyDestroyer;
  
  private readonly ProcessHoleModelObserverHandle m_spModelObserver;
  
  private bool m_IsDisposed;
  
  /// <summary>
  /// Multicast delegate built by RegisterPropertyDestroyer, in which each registered action appears
  /// only once.
  /// </summary>
  private Action m_PropertyDestroyer;

  public virtual event PropertyChangedEventHandler PropertyChanged
  {
    // Synchronized locks on the instance, so add and remove from several threads do not overwrite
    // each other.
    [MethodImpl(MethodImplOptions.Synchronized)]
    add
    {
      m_PropertyChangedHandler = (PropertyChangedEventHandler) Delegate.Combine((Delegate) m_PropertyChangedHandler, (Delegate) value);
      GC.KeepAlive(this);
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove
    {
      m_PropertyChangedHandler = (PropertyChangedEventHandler) Delegate.Remove((Delegate) m_PropertyChangedHandler, (Delegate) value);
      GC.KeepAlive(this);
    }
  }
  
  [SpecialName]
  protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs args)
  {
    // A single read of the field keeps the check and the invocation on the same delegate, even if
    // a handler is removed concurrently.
    PropertyChangedEventHandler eventHandler = m_PropertyChangedHandler;
    
    if (eventHandler == null)
      return;
    
    eventHandler(sender, args);
  }
  
  public virtual void RaisePropertyChanged(string propertyName) => 
    raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

  public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add
    {
      m_ErrorsChangedHandler = (EventHandler<DataErrorsChangedEventArgs>) Delegate.Combine((Delegate) m_ErrorsChangedHandler, (Delegate) value);
      GC.KeepAlive(this);
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove
    {
      m_ErrorsChangedHandler = (EventHandler<DataErrorsChangedEventArgs>) Delegate.Remove((Delegate) m_ErrorsChangedHandler, (Delegate) value);
      GC.KeepAlive(this);
    }
  }
  
  [SpecialName]
  protected virtual void raise_ErrorsChanged(object sender, DataErrorsChangedEventArgs args)
  {
    EventHandler<DataErrorsChangedEventArgs> eventHandler = m_ErrorsChangedHandler;
    
    if (eventHandler == null)
      return;
    
    eventHandler(sender, args);
  }

  [Browsable(false)]
  public unsafe IProcessHoleOperationReference* RawNativeModel
  {
    get
    {
      // Reads the interface pointer stored at the start of the handle's native block.
      IProcessHoleOperationReference* operationReferencePtr = this.m_spNativeModel.GetWrappedPointer();
      GC.KeepAlive(this);
      return operationReferencePtr;
    }
  }
  
  protected void RegisterPropertyDestroyer(Action destroyer)
  {
    // Delegate equality compares target and method, so registering A, A, B gives the invocation
    // list A, B. The null test covers the first registration, when there is no list to search.
    if (this.m_PropertyDestroyer == null || Array.LastIndexOf<Delegate>(this.m_PropertyDestroyer.GetInvocationList(), (Delegate) destroyer) == -1)
      this.m_PropertyDestroyer = (Action) Delegate.Combine((Delegate) this.m_PropertyDestroyer, (Delegate) destroyer);
    GC.KeepAlive(this);
  }
  
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    // On the finalizer path the handles are not touched, since they may already have been
    // finalized.
    if (!disposing)
      return;
    try
    {
      this.DisposeManaged();
    }
    finally
    {
      // Each handle is disposed even if the step before it throws, the observer before the
      // operation.
      try
      {
        this.m_spModelObserver.Dispose();
      }
      finally
      {
        this.m_spNativeModel.Dispose();
      }
    }
  }
  
  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
    GC.KeepAlive(this);
  }

  public void RaiseErrorsChanged(string propertyName) => 
    raise_ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
}
