/*
 * On an explicit Dispose, disposes the typed change-at-point content along with the modal. The
 * finalizer path leaves that content alone and only runs the base.
 */
namespace PriveRia.Interop;
using System;
using ManagedUI.Interop;

public partial class ChangeAtPointModalContentViewModel : TypedModalContentBase {
	private ChangeAtPointModalViewModel? m_TypedContent;

	private void DisposeTypedContent() {
		m_TypedContent?.Dispose();
		GC.KeepAlive(this);
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			try {
				DisposeTypedContent();
			} finally {
				base.Dispose(true);
			}
		} else {
			base.Dispose(false);
		}
	}
}
