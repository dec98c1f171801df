/*
 * Holds a native block whose first slot is the process hole operation interface pointer.
 * GetWrappedPointer and op_MemberSelection both read that slot, and reset passes the block to
 * NativeModule. Dispose(true) runs DisposeManaged and Dispose(false) runs ReleaseNative.
 */
using std;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public sealed partial class ProcessHoleOperationHandle : IDisposable
{
  private unsafe OperationData* pPtr;

  public unsafe IProcessHoleOperationReference* GetWrappedPointer()
  {
    // The interface pointer is stored at offset zero of the block that pPtr points to.
    IProcessHoleOperationReference* operationReferencePtr = *(IProcessHoleOperationReference**) this.pPtr;
    GC.KeepAlive(this);
    return operationReferencePtr;
  }

  [SpecialName]
  public unsafe IProcessHoleOperationReference* op_MemberSelection()
  {
    IProcessHoleOperationReference* operationReferencePtr = *(IProcessHoleOperationReference**) this.pPtr;
    GC.KeepAlive(this);
    return operationReferencePtr;
  }

  public unsafe void reset()
  {
    // GC.KeepAlive keeps the handle alive until the native reset has returned.
    NativeModule.ResetProcessHoleOperationHolder(this.pPtr);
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
