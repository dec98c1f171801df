/*
 * Wraps native storage that holds an IChangeAtPointModal pointer: GetModel and op_MemberSelection
 * both read that pointer back, reset passes the storage to a native reset, and Dispose calls
 * DestroyHandle when explicit or FinalizeHandle otherwise.
 */
using System;
using System.Runtime.CompilerServices;

public sealed unsafe partial class NativeModelHandle : IDisposable
{
    private std.ModelPointerStorage* pPtr;

    public IChangeAtPointModal* GetModel()
    {
        // Reads the start of the storage as an IChangeAtPointModal pointer and returns it; pPtr
        // must point at live storage.
        return *(IChangeAtPointModal**)this.pPtr;
    }

    [SpecialName]
    public IChangeAtPointModal* op_MemberSelection()
    {
        return *(IChangeAtPointModal**)this.pPtr;
    }

    public void reset()
    {
        NativeMethods.ResetModelPointer(this.pPtr);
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
