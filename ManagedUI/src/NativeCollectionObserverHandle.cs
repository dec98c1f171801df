using System;

public sealed partial class NativeCollectionObserverHandle : IDisposable
{
    private unsafe std.LayoutBlock17* pPtr;
    /// <summary>
    /// Returns null once the observer has been reset, and OnCollectionChanged relies on this.
    /// </summary>
    public unsafe ManagedUI.Interop.my* GetObserver() { ManagedUI.Interop.my* ret = *(ManagedUI.Interop.my**)pPtr; GC.KeepAlive(this); return ret; }
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe ManagedUI.Interop.my* op_MemberSelection() { ManagedUI.Interop.my* ret = *(ManagedUI.Interop.my**)pPtr; GC.KeepAlive(this); return ret; }
    public unsafe void reset() { Module1.gwp(pPtr); GC.KeepAlive(this); }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            jwn();
        }

        else
        {
            jwm();
        }
    }
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
}
