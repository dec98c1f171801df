using std;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public sealed partial class WrappingHandle : IDisposable
{
  private unsafe WrappingData* pPtr;

  public unsafe NativeWrapping* GetWrappedPointer()
  {
    // Reads the first pointer-sized field of the holder block; pPtr must be non-null, which the
    // constructor does not guarantee.
    NativeWrapping* wrapping = *(NativeWrapping**) this.pPtr;
    GC.KeepAlive((object) this);
    return wrapping;
  }

  public unsafe void reset()
  {
    NativeModule.ResetWrappingHolder(this.pPtr);
    GC.KeepAlive((object) this);
  }
  
  [HandleProcessCorruptedStateExceptions]
  protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    // A true argument runs managed cleanup; false releases only the native holder.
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
    GC.SuppressFinalize((object) this);
    GC.KeepAlive((object) this);
  }
  
  public unsafe WrappingHandle(NativeWrapping* t)
  {
    // Sixteen bytes are allocated for the holder; if construction throws, the finally frees them
    // so the block does not leak.
    WrappingData* ptr1 = (WrappingData*) NativeModule.@new(16UL);
    bool flag = false;
    WrappingData* ptr2;
    try
    {
      if (ptr1 != null)
      {
        ptr2 = NativeModule.ConstructWrappingHolder((void*) ptr1, t);
        flag = true;
      }
      else
      {
        // A failed allocation leaves pPtr null rather than throwing.
        ptr2 = null;
        flag = true;
      }
    }
    finally
    {
      if (!flag)
        NativeModule.delete((void*) ptr1, 16UL);
    }
    this.pPtr = ptr2;
  }
}
