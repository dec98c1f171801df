// The interop layer's own native types, used only through pointers. A holder block (a 16-byte
// shared pointer: the target, then the function that releases it) and an observer (the host's
// HostObserver) have their layouts in NativeModule; every name below stands for one of the two,
// or for the host list or value a holder points at.

namespace std
{
    public struct CollectionObserverData { }
    public struct WrappingData { }
    public struct NativeWrapped { }
    public struct NativeCollectionStorage { }
    public struct NativeCollectionTarget { }
    public struct NativeObserverStorage { }
    public struct NativeManagerStorage { }
    public struct NativeManagerObserverStorage { }
    public struct NativeProcessStorage { }
    public struct NativeModelObserverStorage { }
    public struct NativeModelData { }
    public struct NativeObserverData { }
    public struct OperationData { }
    public struct ModelObserverData { }
    public struct NativeFeatureSet { }
    public struct NativeCollisionFeature { }
    public struct NativeFeatureSlot { }
    public struct NativeObserverHandle { }
    public struct NativeHoleReferenceHandle { }
    public struct NativeBlockBase { }
}

namespace ManagedUI.Interop
{
    public struct NativeCollectionObserver { }
    public struct NativeObserverTarget2 { }
    public struct NativeManagerObserverTarget { }
    public struct NativeModelObserver { }
    public struct NativeModelObserverTarget { }
    public struct NativeObserverCallback { }
    public struct NativeFeatureData { }
    public struct NativeCollectionModel { }
    public struct NativeObserverTarget { }
    public struct NativeCollectionSource { }
    public struct NativeModelBase { }
    public struct NativeToolpathHoleFeatureCollection { }
    public struct NativeProcessHoleProcessCollection { }
}

public struct NativeOperationCollection { }
public struct NativeObject { }
