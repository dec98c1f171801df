/*
 * Gives managed callers the native collision feature reference stored at the start of the handle's
 * native object, and resets that object through NativeMethods.
 */
#nullable enable

using System.Runtime.CompilerServices;

public sealed unsafe partial class CheckToolpathCollisionFeatureHandle {
	public ICheckToolpathCollisionFeatureReference* GetFeature() => (ICheckToolpathCollisionFeatureReference*)*(long*)pPtr;

	[SpecialName]
	public ICheckToolpathCollisionFeatureReference* op_MemberSelection() => (ICheckToolpathCollisionFeatureReference*)*(long*)pPtr;

	public void reset() => NativeMethods.ResetCollisionFeature(pPtr);

}
