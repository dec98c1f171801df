/*
 * Disposal for the feature set handle: an explicit Dispose calls DisposeNative, and the finalizer
 * path calls FinalizeNative.
 */
#nullable enable

using System;

public sealed partial class NativeFeatureReferenceHandle : IDisposable {
	private unsafe std.NativeFeatureSet* pPtr;

	protected void Dispose(bool disposing) {
		if (disposing)
			this.DisposeNative();
		else
			FinalizeNative();
	}

	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
