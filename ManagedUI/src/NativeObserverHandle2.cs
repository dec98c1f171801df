using System;

public sealed partial class NativeObserverHandle2 : IDisposable
{
    /// <summary>
    /// Native observer block, released through reset or Dispose.
    /// </summary>
    private unsafe std.LayoutBlock34* pPtr;
    public unsafe void reset() { Module1.gwl(pPtr); GC.KeepAlive(this); }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            jwc();
        }

        else
        {
            jwb();
        }
    }
    /// <summary>
    /// Suppressing finalization stops the observer from being released twice.
    /// </summary>
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
}
