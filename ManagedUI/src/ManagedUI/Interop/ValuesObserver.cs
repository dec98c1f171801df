/*
 * Managed owner of a pointer to native observer storage. op_MemberSelection reads the value handle
 * stored first in that storage, and reset clears the storage through NativeMethods. Dispose calls
 * DisposeNative on explicit disposal and FinalizeNative otherwise.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ManagedUI.Interop
{
	public sealed partial class ValuesObserver : IDisposable
	{
		[SpecialName]
		public unsafe NativeValueHandle* op_MemberSelection()
		{
			// Reads the first pointer-sized field of the storage as the handle. The KeepAlive
			// after it keeps this object reachable, so it cannot be collected during the read.
			NativeValueHandle* ptr = *(NativeValueHandle**)this.pPtr;
			GC.KeepAlive(this);
			return ptr;
		}

		public unsafe void reset()
		{
			NativeMethods.ResetObserverStorage(this.pPtr);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DisposeNative();
			}
			else
			{
				this.FinalizeNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		private unsafe std.ValuesObserverStorage* pPtr;
	}
}
