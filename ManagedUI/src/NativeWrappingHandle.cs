/*
 * Owns native storage for an operation-reference collection, built in a block the constructor
 * allocates itself. GetWrapping reads the stored pointer, and Dispose(bool) picks the native
 * dispose or finalize path.
 */
using System;

public sealed partial class NativeWrappingHandle : IDisposable
{
    private unsafe std.NativeCollectionStorage* pPtr;
    public unsafe std.NativeOperationReferenceData* GetWrapping() { std.NativeOperationReferenceData* ret = *(std.NativeOperationReferenceData**)pPtr; GC.KeepAlive(this); return ret; }
    public unsafe void reset() { NativeMethods.ResetCollectionStorage(pPtr); GC.KeepAlive(this); }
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
    /// <summary>
    /// Allocates NativeModule.BlockSize bytes and constructs the storage in place over t; a null
    /// block leaves pPtr null. If construction throws, the flag is still true in finally and the
    /// block is freed with the same size. On success the block stays owned through pPtr.
    /// </summary>
    public unsafe NativeWrappingHandle(std.NativeOperationReferenceData* t)
    {
        std.NativeCollectionStorage* block = (std.NativeCollectionStorage*)NativeMethods.@new(NativeModule.BlockSize);
        bool handleExceptionSafeConstructor = true;
        try
        {
            pPtr = block == null ? null : NativeMethods.ConstructCollectionStorage(block, t);
            handleExceptionSafeConstructor = false;
        }

        finally
        {
            if (handleExceptionSafeConstructor)
            {
                NativeMethods.delete((void*)block, NativeModule.BlockSize);
            }
        }
    }
}
