using System;

namespace ManagedUI.Interop {
  /// <summary>
  /// Screen model that releases its resources through the base dispose pattern; both cleanup steps
  /// run only when disposed explicitly.
  /// </summary>
  public class EntityReferenceViewModel : ScreenViewModel, IDisposable {

    private bool m_IsDisposed = false;

    /// <summary>
    /// Dispose of unmanaged resources here - no managed object references
    /// </summary>
    private void CleanupUnmanagedResources() {
      // The flag makes repeated Dispose calls do the cleanup at most once.
      if(m_IsDisposed == false) {
        m_IsDisposed = true;

      }
    }
    /// <summary>
    /// Safely dispose of managed object references here
    /// </summary>
    private void CleanupManagedResources() {

    }

    /// <summary>
    /// Cleanup memory upon being garbage collected.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions] // handle AccessViolationException errors that may be caused by reading already disposed memory 
    protected override void Dispose(bool bDisposing) {

      // True only from an explicit Dispose call, when other managed objects are still reachable.
      if(bDisposing) {
        try {
          CleanupUnmanagedResources();
          CleanupManagedResources();
        }
        finally {
          // Runs even if cleanup throws, so the base class always releases its own state.
          base.Dispose(true);
        }
      }
      else {
        // Finalizer path: referenced objects may already be collected, so only the base class is
        // released here.
        try {
          // Skip CleanupUnmanagedResources(); to prevent errors attempting to remove event objects/delegates that have already been garbage collected by .NET (the error indicates memory has already been disposed and/or is being used by something else) (Access Violation)
          // Skip CleanupManagedResources(); - Can't touch here.  It doesn't exist anymore.
        }
        finally {
          base.Dispose(false);
        }
      }

    }


  }
}
