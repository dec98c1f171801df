/*
 * Guarded disposal for the modal content base. The disposing path runs the release once, tracked
 * by m_IsDisposed. Both paths reach the base Dispose through finally, even when the release
 * throws.
 */
namespace ManagedUI.Interop;
using global::System;

public partial class TypedModalContentBase {
	private bool m_IsDisposed;

	private void ReleaseManagedResources() {
		if (!m_IsDisposed) {
			ReleaseUnmanagedResources();
			m_IsDisposed = true;
		}
	}

	private void ReleaseUnmanagedResources() {
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			try {
				ReleaseManagedResources();
			} finally {
				base.Dispose(true);
			}
		} else {
			try {
				ReleaseUnmanagedResources();
			} finally {
				base.Dispose(false);
			}
		}
	}
}
