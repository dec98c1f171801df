using System;

public sealed partial class NativeWrappingHandle : IDisposable
{
    private unsafe std.LayoutBlock41* pPtr;
    public unsafe std.NativeOperationReferenceData* GetWrapping() { std.NativeOperationReferenceData* ret = *(std.NativeOperationReferenceData**)pPtr; GC.KeepAlive(this); return ret; }
    public unsafe void reset() { Module1.gwn(pPtr); GC.KeepAlive(this); }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            jwl();
        }

        else
        {
            jwk();
        }
    }
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
    /// <summary>
    /// Allocates a 16-byte native block and builds the wrapping inside it from t.
    /// </summary>
    public unsafe NativeWrappingHandle(std.NativeOperationReferenceData* t)
    {
        std.LayoutBlock41* _ = (std.LayoutBlock41*)Module1.@new(16UL);
        // Stays true until construction succeeds, so the finally frees the raw block only on
        // failure.
        bool handleExceptionSafeConstructor = true;
        try
        {
            // If allocation returned null the pointer stays null and nothing is built.
            pPtr = _ == null ? null : Module1.ilg(_, t);
            handleExceptionSafeConstructor = false;
        }

        finally
        {
            if (handleExceptionSafeConstructor)
            {
                // Frees the block with the same 16-byte size it was allocated with.
                Module1.delete((void*)_, 16UL);
            }
        }
    }
}
