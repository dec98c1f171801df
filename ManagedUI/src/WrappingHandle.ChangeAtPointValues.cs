/*
 * Owns a native block that holds a wrapping pointer. The constructor allocates the block and
 * builds the holder in it, reset passes it to NativeModule, and Dispose chooses between the
 * managed and native release paths.
 */
using std;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public sealed partial class WrappingHandle : IDisposable
{
  private unsafe WrappingData* pPtr;

  public unsafe NativeWrapping* GetWrappedPointer()
  {
    NativeWrapping* wrapping = *(NativeWrapping**) this.pPtr;
    GC.KeepAlive(this);
    return wrapping;
  }

  public unsafe void reset()
  {
    NativeModule.ResetWrappingHolder(this.pPtr);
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
  
  public unsafe WrappingHandle(NativeWrapping* t)
  {
    // The block is BlockSize bytes, and the same size is passed back when it is freed.
    WrappingData* block = (WrappingData*) NativeModule.@new(NativeModule.BlockSize);
    bool constructed = false;
    WrappingData* result;
    try
    {
      // A null allocation leaves pPtr null without throwing, so the handle exists but holds no
      // block.
      if (block != null)
      {
        result = NativeModule.ConstructWrappingHolder((void*) block, t);
        constructed = true;
      }
      else
      {
        result = null;
        constructed = true;
      }
    }
    finally
    {
      // If ConstructWrappingHolder throws, constructed is still false and the block is freed
      // before the exception moves on.
      if (!constructed)
        NativeModule.delete((void*) block, NativeModule.BlockSize);
    }
    this.pPtr = result;
  }
}
