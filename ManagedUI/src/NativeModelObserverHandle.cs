/*
 * Owns a native observer block: reset passes it a new callback pointer through ResetObserver, and
 * teardown goes to DisposeNative, or to FinalizeNative when only the finalizer runs.
 */
using System;

public sealed partial class NativeModelObserverHandle : IDisposable
{
    private unsafe std.NativeObserverData* pPtr;

    public unsafe void reset(ManagedUI.Interop.NativeObserverCallback* ptr)
    {
        NativeModule.ResetObserver(pPtr, ptr);
    }

    ~NativeModelObserverHandle()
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
