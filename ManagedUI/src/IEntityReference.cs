/*
 * Gives a native C++ class an eight-byte sequential managed layout through one private field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size=8)]
[NativeCppClass]
[CLSCompliant(false)]
public struct IEntityReference
{
  private long m_ptr;
}
