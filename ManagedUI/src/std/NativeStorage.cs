/*
 * Declares a fixed 64-byte native storage block, with a static helper that passes its address to
 * the native release routine.
 */
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public unsafe struct NativeStorage
    {
        private long m_Value;

        public static void ReleaseNative(NativeStorage* storage)
        {
            NativeMethods.ReleaseObject((NativeObject*)storage);
        }
    }
}
