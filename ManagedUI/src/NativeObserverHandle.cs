/*
 * Owns a pointer to native observer storage; reset hands it to a native reset call, and Dispose
 * uses DestroyHandle when called explicitly or FinalizeHandle otherwise.
 */
using System;

public sealed unsafe partial class NativeObserverHandle : IDisposable
{
    private ObserverStorage* pPtr;

    public void reset()
    {
        NativeMethods.ResetObserverPointer(this.pPtr);
    }

    protected void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.DestroyHandle();
        }
        else
        {
            this.FinalizeHandle();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
