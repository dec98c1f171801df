/*
 * Owns native storage for a manager observer. reset clears it through a native call, and
 * Dispose(bool) routes to DisposeNative when disposing and to FinalizeNative otherwise.
 */
using System;

public sealed partial class NativeManagerObserverHandle : IDisposable
{
    private unsafe std.NativeManagerObserverStorage* pPtr;
    public unsafe void reset() { NativeMethods.ResetManagerObserverStorage(pPtr); GC.KeepAlive(this); }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeNative();
        }

        else
        {
            FinalizeNative();
        }
    }
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
}
