/*
 * Wraps a native block whose first slot holds the collection observer pointer. GetWrappedPointer
 * and op_MemberSelection both read that slot, and reset passes the block to NativeModule.
 * Dispose(true) runs DisposeManaged and Dispose(false) runs ReleaseNative. GC.KeepAlive keeps the
 * handle reachable until each pointer read or native call has returned.
 */
using ManagedUI.Interop;
using std;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public sealed partial class CollectionObserverHandle : IDisposable
{
  private unsafe CollectionObserverData* pPtr;

  public unsafe NativeCollectionObserver* GetWrappedPointer()
  {
    // The observer pointer is stored at offset zero of the block that pPtr points to.
    NativeCollectionObserver* observer = *(NativeCollectionObserver**) this.pPtr;
    GC.KeepAlive(this);
    return observer;
  }

  [SpecialName]
  public unsafe NativeCollectionObserver* op_MemberSelection()
  {
    NativeCollectionObserver* observer = *(NativeCollectionObserver**) this.pPtr;
    GC.KeepAlive(this);
    return observer;
  }

  public unsafe void reset()
  {
    NativeModule.ResetCollectionObserverHolder(this.pPtr);
    GC.KeepAlive(this);
  }
  
  [HandleProcessCorruptedStateExceptions]
  protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.DisposeManaged();
    }
    else
    {
      this.ReleaseNative();
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
    GC.KeepAlive(this);
  }
}
