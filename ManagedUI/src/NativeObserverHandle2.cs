/*
 * Owns native storage for a model observer. reset clears it natively, and Dispose(bool) calls
 * DisposeNative when disposing and FinalizeNative when not.
 */
using System;

public sealed partial class NativeObserverHandle2 : IDisposable
{
    private unsafe std.NativeModelObserverStorage* pPtr;
    public unsafe void reset() { NativeMethods.ResetModelObserverStorage(pPtr); GC.KeepAlive(this); }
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
