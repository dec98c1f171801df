/*
 * Owns native storage for a collection observer through pPtr. It exposes the stored observer
 * pointer and a native reset, and Dispose(true) runs the native dispose path while Dispose(false)
 * runs the finalize path.
 */
using System;

public sealed partial class NativeCollectionObserverHandle : IDisposable
{
    private unsafe std.NativeObserverStorage* pPtr;
    /// <summary>
    /// Both accessors read the first pointer in the storage, so they return the same observer.
    /// </summary>
    public unsafe ManagedUI.Interop.my* GetObserver() { ManagedUI.Interop.my* ret = *(ManagedUI.Interop.my**)pPtr; GC.KeepAlive(this); return ret; }
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe ManagedUI.Interop.my* op_MemberSelection() { ManagedUI.Interop.my* ret = *(ManagedUI.Interop.my**)pPtr; GC.KeepAlive(this); return ret; }
    public unsafe void reset() { NativeMethods.ResetObserverStorage(pPtr); GC.KeepAlive(this); }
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
