/*
 * Holds a native model observer storage block; reset passes it to NativeModule, and Dispose picks
 * the managed or native release path.
 */
using std;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public sealed partial class ProcessHoleModelObserverHandle : IDisposable
{
  private unsafe ProcessHoleModelObserverStorage* pPtr;

  public unsafe void reset()
  {
    // GC.KeepAlive after the call keeps the handle from being finalized while native code is still
    // using pPtr.
    NativeModule.ResetModelObserverHolder(this.pPtr);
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
