/*
 * Owns a native model observer block. reset hands it a new observer pointer, and Dispose or the
 * finalizer pass teardown to DisposeNative or FinalizeNative.
 */
using System;

public sealed partial class ModelObserverHandle : IDisposable
{
    private unsafe std.ModelObserverData* pPtr;

    ~ModelObserverHandle()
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

    public unsafe void reset(ManagedUI.Interop.NativeModelObserver* ptr)
    {
        NativeModule.ResetModelObserver(pPtr, ptr);
    }
}
