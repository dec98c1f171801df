// The lifetime half of each handle: the constructor that takes its target (a host model, which it
// shares, or an observer, which it owns) and the dispose pair, which frees the native block once.
// Both halves of a pair do the same: the block holds only native memory and a GCHandle, so the
// finalizer path may free it too.

public sealed unsafe partial class CheckToolpathCollisionFeatureHandle
{
    /// <summary>
    /// Takes its own reference on feature through Host.AddRef (skipped when feature is null) and
    /// stores it in a new zeroed 16-byte block with ReleaseShared as the release function, so the
    /// caller's reference stays the caller's to release.
    /// </summary>
    public CheckToolpathCollisionFeatureHandle(ICheckToolpathCollisionFeatureReference* feature)
    {
        pPtr = (std.NativeCollisionFeature*)NativeModule.NewShared(feature);
    }

    /// <summary>
    /// Destroy clears the block's target, calls its release function, then frees the block; nulling
    /// pPtr afterwards turns any later call into Destroy(null), where Reset returns early and
    /// freeing null does nothing.
    /// </summary>
    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    /// <summary>
    /// Shares DisposeNative, so whichever of dispose or finalize runs first frees the block and the
    /// other finds pPtr null.
    /// </summary>
    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeFeatureReferenceHandle
{
    /// <summary>
    /// Owns observer without a reference count: on destroy, ReleaseObserver detaches it, frees the
    /// GCHandle in its Context and frees its memory, so observer must be a HostObserver made by
    /// NativeModule.Observe and must not be freed anywhere else.
    /// </summary>
    public NativeFeatureReferenceHandle(ManagedUI.Interop.NativeFeatureData* observer)
    {
        pPtr = (std.NativeFeatureSet*)NativeModule.NewObserver(observer);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class CollectionObserverHandle
{
    private void DisposeNative()
    {
        // A block whose target is already null, as after a reset, is only freed; its release
        // function is not called.
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class WrappingHandle
{
    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class ModelObserverHandle
{
    /// <summary>
    /// Same ownership as the other observer handles: this block frees the observer and the
    /// callback's GCHandle when destroyed.
    /// </summary>
    public ModelObserverHandle(ManagedUI.Interop.NativeModelObserver* observer)
    {
        pPtr = (std.ModelObserverData*)NativeModule.NewObserver(observer);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeModelObserverHandle
{
    public NativeModelObserverHandle(ManagedUI.Interop.NativeObserverCallback* observer)
    {
        pPtr = (std.NativeObserverData*)NativeModule.NewObserver(observer);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeModelHandle
{
    /// <summary>
    /// One Host.AddRef here is matched by one Host.Release on destroy; a model whose count is 1
    /// goes to 2 and back to 1.
    /// </summary>
    public NativeModelHandle(NativeModel* model)
    {
        pPtr = (std.NativeModelData*)NativeModule.NewShared(model);
    }

    private void DisposeNative()
    {
        // If the block was emptied by an earlier reset, Reset sees a null target, so the model is
        // not released a second time.
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeOperationHandle
{
    /// <summary>
    /// Shares operation like the other host models: it is referenced on construction and released
    /// once when the block is destroyed.
    /// </summary>
    public NativeOperationHandle(IProcessHoleOperationReference* operation)
    {
        pPtr = (std.OperationData*)NativeModule.NewShared(operation);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeHoleFeatureHandle
{
    /// <summary>
    /// A null feature is stored as is with no AddRef; Reset later sees the null target and skips
    /// the release.
    /// </summary>
    public NativeHoleFeatureHandle(IToolpathHoleFeatureReference* feature)
    {
        pPtr = (std.NativeHoleReferenceHandle*)NativeModule.NewShared(feature);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeModelObserverPointer
{
    /// <summary>
    /// The cast target type only names the pointer; NewObserver writes it into the block unchanged.
    /// </summary>
    public NativeModelObserverPointer(ManagedUI.Interop.NativeObserverTarget* observer)
    {
        pPtr = (std.NativeObserverData*)NativeModule.NewObserver(observer);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeOwnedPointer
{
    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeCollectionObserverPointer
{
    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeCollectionHandle
{
    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeCollectionObserverHandle
{
    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeManagerHandle
{
    /// <summary>
    /// The manager gains a reference that lives until this block is destroyed or reset.
    /// </summary>
    public NativeManagerHandle(IProcessHoleManager* manager)
    {
        pPtr = (std.NativeManagerStorage*)NativeModule.NewShared(manager);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeManagerObserverHandle
{
    /// <summary>
    /// Destroying this block detaches the observer before its GCHandle and memory are freed, so the
    /// host stops calling back first.
    /// </summary>
    public NativeManagerObserverHandle(ManagedUI.Interop.NativeManagerObserverTarget* observer)
    {
        pPtr = (std.NativeManagerObserverStorage*)NativeModule.NewObserver(observer);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeProcessHandle
{
    /// <summary>
    /// The process is held by reference like the manager and released through ReleaseShared.
    /// </summary>
    public NativeProcessHandle(IProcessHoleProcess* process)
    {
        pPtr = (std.NativeProcessStorage*)NativeModule.NewShared(process);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}

public sealed unsafe partial class NativeModelObserverHandle2
{
    /// <summary>
    /// The observer is owned by this block from here on; disposing or finalizing frees it through
    /// ReleaseObserver.
    /// </summary>
    public NativeModelObserverHandle2(ManagedUI.Interop.NativeModelObserverTarget* observer)
    {
        pPtr = (std.NativeModelObserverStorage*)NativeModule.NewObserver(observer);
    }

    private void DisposeNative()
    {
        NativeModule.Destroy(pPtr);
        pPtr = null;
    }

    private void FinalizeNative() => DisposeNative();
}
