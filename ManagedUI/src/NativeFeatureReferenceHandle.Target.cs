/*
 * Resets the native feature set from the given native feature data.
 */
#nullable enable

public sealed unsafe partial class NativeFeatureReferenceHandle {
	public void reset(ManagedUI.Interop.NativeFeatureData* ptr) => NativeMethods.ResetFeatureSet(pPtr, ptr);

}
