/*
 * Reserves eight bytes matching a native C++ class, usable only within its assembly.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
internal struct IEntityReferenceCollection
{
  private long m_Reserved1;
}
