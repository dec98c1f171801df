/*
 * Owns a native block that holds a model pointer. GetPointer and op_MemberSelection both read that
 * pointer from the block's first slot, and reset passes the block to ResetModel.
 */
using System;

public sealed partial class NativeModelHandle : IDisposable
{
    private unsafe std.NativeModelData* pPtr;

    public unsafe NativeModel* GetPointer()
    {
        return *(NativeModel**)pPtr;
    }

    public unsafe NativeModel* op_MemberSelection()
    {
        return *(NativeModel**)pPtr;
    }

    public unsafe void reset()
    {
        NativeModule.ResetModel(pPtr);
    }

    ~NativeModelHandle()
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
        // SuppressFinalize keeps FinalizeNative from running after DisposeNative.
        GC.SuppressFinalize(this);
    }
}
