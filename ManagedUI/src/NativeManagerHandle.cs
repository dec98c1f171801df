/*
 * Owns native storage that holds a process-hole manager pointer. The getters read that pointer,
 * reset clears the storage through a native call, and Dispose(bool) selects the dispose or
 * finalize path.
 */
using System;

public sealed partial class NativeManagerHandle : IDisposable
{
    private unsafe std.NativeManagerStorage* pPtr;
    /// <summary>
    /// GetManager and op_MemberSelection return the same pointer, read from the start of the
    /// storage.
    /// </summary>
    public unsafe IProcessHoleManager* GetManager() { IProcessHoleManager* ret = *(IProcessHoleManager**)pPtr; GC.KeepAlive(this); return ret; }
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe IProcessHoleManager* op_MemberSelection() { IProcessHoleManager* ret = *(IProcessHoleManager**)pPtr; GC.KeepAlive(this); return ret; }
    public unsafe void reset() { NativeMethods.ResetManagerStorage(pPtr); GC.KeepAlive(this); }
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
