/*
 * Owns one native block that wraps a pointer. The constructor and op_Assign both build blocks
 * through CreateData. op_Assign builds the new block first, so a throw there leaves the current
 * block in place, and only then destroys the old one. GetPointer reads the wrapped pointer from
 * the block's first slot.
 */
using System;

public sealed partial class WrappingHandle : IDisposable
{
    private unsafe std.WrappingData* pPtr;

    public unsafe WrappingHandle(std.NativeWrapped* t)
    {
        pPtr = CreateData(t);
    }

    public unsafe std.NativeWrapped* GetPointer()
    {
        return *(std.NativeWrapped**)pPtr;
    }

    /// <summary>
    /// Every assignment allocates a new block and puts it in pPtr, even when the argument is null;
    /// the old block is released.
    /// </summary>
    public unsafe WrappingHandle op_Assign(std.NativeWrapped* ptr)
    {
        std.WrappingData* data = CreateData(ptr);
        NativeModule.Destroy(pPtr);
        pPtr = data;
        return this;
    }

    private static unsafe std.WrappingData* CreateData(std.NativeWrapped* ptr)
    {
        std.WrappingData* data = (std.WrappingData*)NativeModule.Allocate(NativeModule.BlockSize);
        // This is false only if ConstructWrapping throws, and then the finally frees the block
        // before the exception leaves; a null allocation yields null with nothing freed.
        bool constructed = false;
        std.WrappingData* result;
        try
        {
            result = data != null ? NativeModule.ConstructWrapping(data, ptr) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                NativeModule.Free(data, NativeModule.BlockSize);
            }
        }
        return result;
    }

    ~WrappingHandle()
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
