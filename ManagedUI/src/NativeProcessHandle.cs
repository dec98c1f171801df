/*
 * Owns native storage that holds a process-hole process pointer. The getters read that pointer,
 * reset clears the storage natively, and Dispose(bool) selects the dispose or finalize path.
 */
using System;

public sealed partial class NativeProcessHandle : IDisposable
{
    private unsafe std.NativeProcessStorage* pPtr;
    /// <summary>
    /// GetProcess and op_MemberSelection return the same pointer, read from the start of the
    /// storage.
    /// </summary>
    public unsafe IProcessHoleProcess* GetProcess() { IProcessHoleProcess* ret = *(IProcessHoleProcess**)pPtr; GC.KeepAlive(this); return ret; }
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe IProcessHoleProcess* op_MemberSelection() { IProcessHoleProcess* ret = *(IProcessHoleProcess**)pPtr; GC.KeepAlive(this); return ret; }
    public unsafe void reset() { NativeMethods.ResetProcessStorage(pPtr); GC.KeepAlive(this); }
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
