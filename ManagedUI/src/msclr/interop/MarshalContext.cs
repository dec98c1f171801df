/*
 * Keeps unmanaged data alive for native calls: UnicodeStringHandle copies a string into unmanaged
 * memory and writes its address to the caller, and NativeBufferHandle deletes a native buffer.
 * marshal_context disposes each node in its list when it is itself disposed.
 */
namespace msclr.interop
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    internal unsafe class NativeBufferHandle : context_node_base, IDisposable
    {
        private sbyte* _ptr;

        private void ReleaseBuffer()
        {
            NativeMethods.Delete((void*)this._ptr);
        }

        /// <summary>
        /// The disposing flag is not consulted; the buffer is deleted on either path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            this.ReleaseBuffer();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal unsafe class UnicodeStringHandle : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// Copies the string as null-terminated UTF-16 into HGlobal memory and stores its address
        /// through _to_object; that pointer stays valid until Dispose frees it. A null string
        /// yields IntPtr.Zero, so the caller receives a null pointer and FreeString has nothing to
        /// free.
        /// </summary>
        public UnicodeStringHandle(char** _to_object, string _from_object)
        {
            this._ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)this._ip.ToPointer();
        }

        private void FreeString()
        {
            if (this._ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this._ip);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            this.FreeString();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void CleanUp()
        {
            // Disposes nodes in insertion order; entries that are not IDisposable are skipped, and
            // the list itself is left unchanged.
            foreach (object node in this._clean_up_list)
            {
                IDisposable disposable = node as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only explicit disposal frees the nodes.
            if (disposing)
            {
                this.CleanUp();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
