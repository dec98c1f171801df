/*
 * Mirrors a native C++ type as eight opaque bytes; the private field exposes no members to managed
 * code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct _Fnv1a_hasher
    {
      private Int64 m_Reserved1;
    }
}
