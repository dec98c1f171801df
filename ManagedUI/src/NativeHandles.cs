/*
 * Managed wrappers that each own one pointer to native handle storage and give typed access to the
 * object it refers to. Getters read the first pointer-sized slot of that storage as the target.
 * reset asks the native side to clear the handle. Dispose hands the storage to DestroyPointer, and
 * the finalizer hands it to FinalizePointer. Every call that uses the pointer ends with
 * GC.KeepAlive, so the wrapper cannot be finalized, and its storage freed, while the call still
 * needs it. Only NativeHandle shows a constructor, which allocates and builds its storage
 * natively.
 */
using System;

public sealed unsafe partial class NativeHandle : IDisposable
{
    /// <summary>
    /// Native storage whose first slot holds the target pointer. It is null when the constructor's
    /// allocation returned null.
    /// </summary>
    private std.NativeStoragePointer* pPtr;

    public NativeHandle(std.NativeStorage* storage)
    {
        // Requests NativeModule.BlockSize bytes from the native allocator. A null result does not
        // throw; it leads to a null handle instead.
        std.NativeStoragePointer* block = (std.NativeStoragePointer*)NativeMethods.@new(NativeModule.BlockSize);
        // Stays false only if ConstructHandle throws, and that is what makes the finally block
        // free the block.
        bool constructed = false;
        std.NativeStoragePointer* handle;

        try
        {
            if (block != null)
            {
                handle = NativeMethods.ConstructHandle(block, storage);
            }
            else
            {
                handle = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // Frees the block with the same size it was allocated with, so a throwing
                // ConstructHandle does not leak it.
                NativeMethods.delete(block, NativeModule.BlockSize);
            }
        }
        // Assigned only after the try block completes normally.
        pPtr = handle;
    }

    public std.NativeStorage* GetTarget()
    {
        // Treats the storage as a pointer to the target pointer and returns the value in its first
        // slot.
        std.NativeStorage* target = *(std.NativeStorage**)pPtr;
        GC.KeepAlive(this);
        return target;
    }

    public void reset()
    {
        // Native call that clears this handle's storage. FeatureReferenceCollection calls it
        // during teardown, before the wrapper is disposed.
        NativeMethods.ResetHandle(pPtr);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// true comes from Dispose and routes to DestroyPointer. false comes from the finalizer and
    /// routes to FinalizePointer.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            DestroyPointer();
        }
        else
        {
            FinalizePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Suppressing finalization after DestroyPointer keeps FinalizePointer from also running
        // for the same storage.
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    ~NativeHandle()
    {
        Dispose(false);
    }
}

public sealed unsafe partial class NativeCollectionObserver : IDisposable
{
    private std.NativeCollectionObserverStorage* pPtr;

    public ManagedUI.Interop.NativeCollectionItem* GetItem()
    {
        // Same slot read as the other handle types, typed as a collection item.
        ManagedUI.Interop.NativeCollectionItem* item = *(ManagedUI.Interop.NativeCollectionItem**)pPtr;
        GC.KeepAlive(this);
        return item;
    }

    public ManagedUI.Interop.NativeCollectionItem* op_MemberSelection()
    {
        // Returns exactly what GetItem returns. FeatureReferenceCollection uses this form when
        // detaching the observer.
        ManagedUI.Interop.NativeCollectionItem* item = *(ManagedUI.Interop.NativeCollectionItem**)pPtr;
        GC.KeepAlive(this);
        return item;
    }

    public void reset()
    {
        NativeMethods.ResetCollectionObserver(pPtr);
        GC.KeepAlive(this);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            DestroyPointer();
        }
        else
        {
            FinalizePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    ~NativeCollectionObserver()
    {
        Dispose(false);
    }
}

public sealed unsafe partial class NativeModelHandle2 : IDisposable
{
    private std.NativeHoleReferenceHandle* pPtr;

    public IToolpathHoleFeatureReference* GetTarget()
    {
        IToolpathHoleFeatureReference* target = *(IToolpathHoleFeatureReference**)pPtr;
        GC.KeepAlive(this);
        return target;
    }

    public IToolpathHoleFeatureReference* op_MemberSelection()
    {
        // Same read as GetTarget under the member-selection name.
        IToolpathHoleFeatureReference* target = *(IToolpathHoleFeatureReference**)pPtr;
        GC.KeepAlive(this);
        return target;
    }

    public void reset()
    {
        NativeMethods.ResetModelHandle(pPtr);
        GC.KeepAlive(this);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            DestroyPointer();
        }
        else
        {
            FinalizePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    ~NativeModelHandle2()
    {
        Dispose(false);
    }
}

public sealed unsafe partial class NativeModelObserverHandle : IDisposable
{
    /// <summary>
    /// This handle offers only reset and disposal; nothing here reads its target.
    /// </summary>
    private std.NativeObserverData* pPtr;

    public void reset()
    {
        NativeMethods.ResetModelObserver(pPtr);
        GC.KeepAlive(this);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            DestroyPointer();
        }
        else
        {
            FinalizePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    ~NativeModelObserverHandle()
    {
        Dispose(false);
    }
}

public sealed unsafe partial class NativeNodeHandle : IDisposable
{
    private std.NativeModelData* pPtr;

    public NativeModel* GetTarget()
    {
        // Typed read of the stored native model pointer, the same as op_MemberSelection.
        NativeModel* target = *(NativeModel**)pPtr;
        GC.KeepAlive(this);
        return target;
    }

    public NativeModel* op_MemberSelection()
    {
        NativeModel* target = *(NativeModel**)pPtr;
        GC.KeepAlive(this);
        return target;
    }

    public void reset()
    {
        NativeMethods.ResetNodeHandle(pPtr);
        GC.KeepAlive(this);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            DestroyPointer();
        }
        else
        {
            FinalizePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    ~NativeNodeHandle()
    {
        Dispose(false);
    }
}

public sealed unsafe partial class NativeNotifierHandle : IDisposable
{
    /// <summary>
    /// Like the observer handle, this one exposes only reset and disposal.
    /// </summary>
    private std.NativeNotifierStorage* pPtr;

    public void reset()
    {
        NativeMethods.ResetNotifierHandle(pPtr);
        GC.KeepAlive(this);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            DestroyPointer();
        }
        else
        {
            FinalizePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    ~NativeNotifierHandle()
    {
        Dispose(false);
    }
}
