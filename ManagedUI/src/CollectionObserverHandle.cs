/*
 * Owns one native block that holds a collection observer pointer. op_Assign builds the replacement
 * block before it destroys the current one and then swaps it in. op_MemberSelection reads the
 * pointer stored at the start of the block. Dispose hands teardown to DisposeNative, and the
 * finalizer hands it to FinalizeNative.
 */
using System;

public sealed partial class CollectionObserverHandle : IDisposable
{
    private unsafe std.CollectionObserverData* pPtr;

    /// <summary>
    /// Every call allocates a new 16-byte block and replaces pPtr with it, releasing the old block,
    /// as WrappingHandle.op_Assign does.
    /// </summary>
    public unsafe CollectionObserverHandle op_Assign(ManagedUI.Interop.NativeCollectionObserver* ptr)
    {
        std.CollectionObserverData* data = (std.CollectionObserverData*)NativeModule.Allocate(NativeModule.BlockSize);
        // This stays false only if ConstructCollectionObserver throws, and then the finally frees
        // the block; a null allocation leaves result null with nothing to free.
        bool constructed = false;
        std.CollectionObserverData* result;
        try
        {
            result = data != null ? NativeModule.ConstructCollectionObserver(data, ptr) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                NativeModule.Free(data, NativeModule.BlockSize);
            }
        }
        // The old block goes only after the new one is built, so a throw above leaves pPtr
        // untouched.
        NativeModule.Destroy(pPtr);
        pPtr = result;
        return this;
    }

    public unsafe ManagedUI.Interop.NativeCollectionObserver* op_MemberSelection()
    {
        return *(ManagedUI.Interop.NativeCollectionObserver**)pPtr;
    }

    ~CollectionObserverHandle()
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

    public unsafe void reset(ManagedUI.Interop.NativeCollectionObserver* ptr)
    {
        NativeModule.ResetCollectionObserver(pPtr, ptr);
    }
}
