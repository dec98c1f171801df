/*
 * Owns a native block that holds a hole operation pointer. GetOperation and op_MemberSelection
 * read it from the block's first slot, reset passes the block to ResetOperation, and teardown goes
 * to DisposeNative or FinalizeNative.
 */
using System;

public sealed partial class NativeOperationHandle : IDisposable
{
    private unsafe std.OperationData* pPtr;

    public unsafe IProcessHoleOperationReference* GetOperation()
    {
        return *(IProcessHoleOperationReference**)pPtr;
    }

    public unsafe IProcessHoleOperationReference* op_MemberSelection()
    {
        return *(IProcessHoleOperationReference**)pPtr;
    }

    public unsafe void reset()
    {
        NativeModule.ResetOperation(pPtr);
    }

    ~NativeOperationHandle()
    {
        Dispose(false);
    }

    protected void Dispose(bool disposing)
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

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
