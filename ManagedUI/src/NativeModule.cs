using System;
using System.Runtime.InteropServices;
using ManagedUI.Interop;

/// <summary>
/// The interop layer's native primitives. A holder block is 16 bytes of native memory shaped like
/// a shared pointer: its first field is the target (a host model, list or observer) and its second
/// the function that releases that target. Construct writes the target, reset releases it and keeps
/// the block, and Destroy (a handle's dispose pair) releases the target and frees the block.
/// Observers are HostObservers in native memory whose Context is a GCHandle to the managed callback.
/// </summary>
public static unsafe class NativeModule
{
    internal const ulong BlockSize = 16;

    public static void* Allocate(ulong size) => NativeMemory.AllocZeroed((nuint)size);

    public static void Free(void* p, ulong size) => NativeMemory.Free(p);

    public static std.CollectionObserverData* ConstructCollectionObserver(std.CollectionObserverData* block, NativeCollectionObserver* ptr) => (std.CollectionObserverData*)ConstructObserver(block, ptr);

    public static void ResetCollectionObserver(std.CollectionObserverData* block, NativeCollectionObserver* ptr) => ResetObserver(block, ptr);

    public static void DetachCollectionObserver(NativeCollectionObserver* ptr) => Detach(ptr);

    public static std.WrappingData* ConstructWrapping(std.WrappingData* block, std.NativeWrapped* ptr) => (std.WrappingData*)ConstructShared(block, ptr);

    public static void ResetModelObserver(std.ModelObserverData* block, NativeModelObserver* ptr) => ResetObserver(block, ptr);

    public static void ResetObserver(std.NativeObserverData* block, NativeObserverCallback* ptr) => ResetObserver((void*)block, ptr);

    public static void ResetModel(std.NativeModelData* block) => Reset(block);

    public static void ResetOperation(std.OperationData* block) => Reset(block);

    /// <summary>
    /// Writes a host model or list into block, taking a reference to it.
    /// </summary>
    internal static void* ConstructShared(void* block, void* model)
    {
        if (model != null)
        {
            Host.AddRef((IObservableModelProxy*)model);
        }
        return Construct(block, model, &ReleaseShared);
    }

    internal static void* ConstructObserver(void* block, void* observer) => Construct(block, observer, &ReleaseObserver);

    /// <summary>
    /// A new holder block around a host model or list.
    /// </summary>
    internal static void* NewShared(void* model) => ConstructShared(Allocate(BlockSize), model);

    /// <summary>
    /// A new holder block around an observer, which it frees on release.
    /// </summary>
    internal static void* NewObserver(void* observer) => ConstructObserver(Allocate(BlockSize), observer);

    /// <summary>
    /// Releases the block's target and leaves the block empty.
    /// </summary>
    internal static void Reset(void* block)
    {
        if (block == null || ((void**)block)[0] == null)
        {
            return;
        }
        void* target = ((void**)block)[0];
        ((void**)block)[0] = null;
        ((delegate*<void*, void>)((void**)block)[1])(target);
    }

    /// <summary>
    /// Releases the block's observer and holds observer instead.
    /// </summary>
    internal static void ResetObserver(void* block, void* observer)
    {
        Reset(block);
        if (block != null)
        {
            ConstructObserver(block, observer);
        }
    }

    /// <summary>
    /// Releases the block's target and frees the block; null does nothing.
    /// </summary>
    internal static void Destroy(void* block)
    {
        Reset(block);
        Free(block, BlockSize);
    }

    /// <summary>
    /// Attaches a new observer to model that calls changed back on each change the host reports.
    /// </summary>
    internal static HostObserver* Observe(IObservableModelProxy* model, Action<HostChange, int, int> changed)
    {
        HostObserver* observer = (HostObserver*)Allocate((ulong)sizeof(HostObserver));
        observer->Changed = &Dispatch;
        observer->Context = GCHandle.ToIntPtr(GCHandle.Alloc(changed));
        Host.Attach(model, observer);
        return observer;
    }

    /// <summary>
    /// The model observer of a view model: any change of its host model refreshes all its properties.
    /// </summary>
    internal static HostObserver* ObserveModel(IObservableModelProxy* model, Action<string> raisePropertyChanged) => Observe(model, (change, index, other) => raisePropertyChanged(string.Empty));

    /// <summary>
    /// Stops the host from calling observer back; the holder that owns it still frees it.
    /// </summary>
    internal static void Detach(void* observer)
    {
        if (observer != null)
        {
            Host.Detach((HostObserver*)observer);
        }
    }

    private static void* Construct(void* block, void* target, delegate*<void*, void> release)
    {
        ((void**)block)[0] = target;
        ((void**)block)[1] = release;
        return block;
    }

    private static void ReleaseShared(void* model) => Host.Release((IObservableModelProxy*)model);

    private static void ReleaseObserver(void* observer)
    {
        Detach(observer);
        GCHandle.FromIntPtr(((HostObserver*)observer)->Context).Free();
        NativeMemory.Free(observer);
    }

    private static void Dispatch(HostObserver* observer, HostChange change, int index, int other) => ((Action<HostChange, int, int>)GCHandle.FromIntPtr(observer->Context).Target)(change, index, other);
}

/// <summary>
/// The native primitives under the names the handles, collections and view models call them by.
/// </summary>
public static unsafe class NativeMethods
{
    public static void* @new(ulong size) => NativeModule.Allocate(size);

    public static void delete(void* p, ulong size) => NativeModule.Free(p, size);

    public static void Delete(void* p) => NativeMemory.Free(p);

    public static void ReleaseObject(NativeObject* o) => Host.Release((IObservableModelProxy*)o);

    public static std.NativeCollectionStorage* ConstructCollectionStorage(std.NativeCollectionStorage* block, std.NativeCollectionTarget* target) => (std.NativeCollectionStorage*)NativeModule.ConstructShared(block, target);

    public static std.NativeObserverStorage* ConstructObserverStorage(std.NativeObserverStorage* block, NativeObserverTarget2* target) => (std.NativeObserverStorage*)NativeModule.ConstructObserver(block, target);

    public static void ResetObserverStorage(std.NativeObserverStorage* block, NativeObserverTarget2* target) => NativeModule.ResetObserver(block, target);

    public static void ReleaseObserverTarget(NativeObserverTarget2* target) => NativeModule.Detach(target);

    public static void ResetManagerStorage(std.NativeManagerStorage* block) => NativeModule.Reset(block);

    public static void ResetManagerObserverStorage(std.NativeManagerObserverStorage* block, NativeManagerObserverTarget* target) => NativeModule.ResetObserver(block, target);

    public static void ResetProcessStorage(std.NativeProcessStorage* block) => NativeModule.Reset(block);

    public static void ResetModelObserverStorage(std.NativeModelObserverStorage* block, NativeModelObserverTarget* target) => NativeModule.ResetObserver(block, target);

    public static std.NativeFeatureSlot* ConstructCollectionStorage(std.NativeFeatureSlot* block, std.NativeBlock* target) => (std.NativeFeatureSlot*)NativeModule.ConstructShared(block, target);

    public static std.NativeObserverHandle* ConstructObserverStorage(std.NativeObserverHandle* block, NativeCollectionModel* target) => (std.NativeObserverHandle*)NativeModule.ConstructObserver(block, target);

    public static void ResetObserverStorage(std.NativeObserverHandle* block, NativeCollectionModel* target) => NativeModule.ResetObserver(block, target);

    public static void ReleaseObserverTarget(NativeCollectionModel* target) => NativeModule.Detach(target);

    public static void ReleaseObject(std.NativeBlockBase* o) => Host.Release((IObservableModelProxy*)o);

    public static void ResetHoleFeature(std.NativeHoleReferenceHandle* block) => NativeModule.Reset(block);

    public static void ResetModelObserverStorage(std.NativeObserverData* block, NativeObserverTarget* target) => NativeModule.ResetObserver(block, target);

    public static void ResetCollisionFeature(std.NativeCollisionFeature* block) => NativeModule.Reset(block);

    public static void ResetFeatureSet(std.NativeFeatureSet* block, NativeFeatureData* target) => NativeModule.ResetObserver(block, target);
}
