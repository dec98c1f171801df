using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using PriveRia.Interop;
using ManagedUI.Interop;
using std;

public sealed partial class NativeOwnedPointer : IDisposable
{
	private unsafe NativeFeatureSlot* pPtr;

	/// <summary>
	/// Allocates a 16-byte native slot and constructs it around block. If construction throws, the
	/// finally deletes the raw allocation so it does not leak. A null allocation leaves pPtr null.
	/// </summary>
	public unsafe NativeOwnedPointer(NativeBlock* block)
	{
		NativeFeatureSlot* slot = (NativeFeatureSlot*)NativeMethods.@new(NativeModule.BlockSize);
		bool constructed = false;
		NativeFeatureSlot* result;
		try
		{
			if (slot != null)
			{
				result = NativeMethods.ConstructCollectionStorage(slot, block);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				NativeMethods.delete(slot, NativeModule.BlockSize);
			}
		}
		pPtr = result;
		GC.KeepAlive(this);
	}

	public unsafe NativeBlock* GetPointer()
	{
		// This dereferences pPtr without a check, so it must not be called while pPtr is null.
		NativeBlock* result = *(NativeBlock**)pPtr;
		GC.KeepAlive(this);
		return result;
	}

	/// <summary>
	/// Builds a new slot around ptr, which may be null to clear the pointer, and returns this so
	/// calls can be chained. The previous slot held in pPtr is released.
	/// </summary>
	public unsafe NativeOwnedPointer op_Assign(NativeBlock* ptr)
	{
		NativeFeatureSlot* slot = (NativeFeatureSlot*)NativeMethods.@new(NativeModule.BlockSize);
		bool constructed = false;
		NativeFeatureSlot* result;
		try
		{
			if (slot != null)
			{
				result = NativeMethods.ConstructCollectionStorage(slot, ptr);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				NativeMethods.delete(slot, NativeModule.BlockSize);
			}
		}
		NativeModule.Destroy(pPtr);
		pPtr = result;
		GC.KeepAlive(this);
		return this;
	}

	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			DisposeNative();
			return;
		}
		FinalizeNative();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class NativeCollectionObserverPointer : IDisposable
{
	private unsafe NativeObserverHandle* pPtr;

	/// <summary>
	/// Same allocate, construct and delete-on-failure sequence as NativeOwnedPointer, applied to an
	/// observer handle.
	/// </summary>
	public unsafe NativeCollectionObserverPointer op_Assign(NativeCollectionModel* ptr)
	{
		NativeObserverHandle* handle = (NativeObserverHandle*)NativeMethods.@new(NativeModule.BlockSize);
		bool constructed = false;
		NativeObserverHandle* result;
		try
		{
			if (handle != null)
			{
				result = NativeMethods.ConstructObserverStorage(handle, ptr);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				NativeMethods.delete(handle, NativeModule.BlockSize);
			}
		}
		NativeModule.Destroy(pPtr);
		pPtr = result;
		GC.KeepAlive(this);
		return this;
	}

	public unsafe NativeCollectionModel* op_MemberSelection()
	{
		NativeCollectionModel* result = *(NativeCollectionModel**)pPtr;
		GC.KeepAlive(this);
		return result;
	}

	/// <summary>
	/// Hands ptr to the existing handle through ResetObserverStorage instead of allocating a new one.
	/// </summary>
	public unsafe void reset(NativeCollectionModel* ptr)
	{
		NativeMethods.ResetObserverStorage(pPtr, ptr);
		GC.KeepAlive(this);
	}

	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			DisposeNative();
			return;
		}
		FinalizeNative();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

namespace ManagedUI.Interop
{
	[DefaultMember("Item")]
	public class ToolpathCollisionFeatureCollection : ReadOnlyObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel>, IDisposable
	{
		public unsafe delegate CheckToolpathCollisionFeatureReferenceViewModel ProxyWrapping(IObservableModelProxy* proxy);

		private bool m_IsDisposed;

		private ProxyWrapping m_ProxyWrapping;

		private readonly NativeOwnedPointer m_spWrapping;

		private readonly NativeCollectionObserverPointer m_spCollectionObserver;

		public unsafe ToolpathCollisionFeatureCollection(ObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel> list)
			: base(list)
		{
			m_spWrapping = new NativeOwnedPointer(null);
			m_spCollectionObserver = new NativeCollectionObserverPointer().op_Assign(null);
		}

		/// <summary>
		/// Wraps the host's list of collision-check features: one view model for each, and an
		/// observer that keeps them in step with the list.
		/// </summary>
		public unsafe ToolpathCollisionFeatureCollection(NativeBlock* collection)
			: this(new ObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel>())
		{
			m_spWrapping.op_Assign(collection);
			m_ProxyWrapping = proxy => new CheckToolpathCollisionFeatureReferenceViewModel((ICheckToolpathCollisionFeatureReference*)proxy);
			m_spCollectionObserver.op_Assign((NativeCollectionModel*)NativeListItems.Follow(Items, collection, proxy => m_ProxyWrapping((IObservableModelProxy*)proxy)));
		}

		/// <summary>
		/// Order matters here. The wrapping pointer and delegate are cleared first, and the
		/// observer is passed to ReleaseObserverTarget while it is still set and only then nulled. The feature view
		/// models are disposed last, so none of them is disposed while native code can still reach
		/// the collection.
		/// </summary>
		private unsafe void ReleaseNativeResources()
		{
			// A second Dispose finds the handles already released and does nothing here.
			if (m_IsDisposed)
			{
				return;
			}
			m_spWrapping.op_Assign(null);
			m_ProxyWrapping = null;
			NativeMethods.ReleaseObserverTarget(m_spCollectionObserver.op_MemberSelection());
			m_spCollectionObserver.op_Assign(null);
			// The enumeration walks the wrapped list itself. Null entries are skipped by the
			// conditional call.
			using (IEnumerator<CheckToolpathCollisionFeatureReferenceViewModel> enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CheckToolpathCollisionFeatureReferenceViewModel current = enumerator.Current;
					current?.Dispose();
				}
			}
			// The flag stops FinalizeNative from running more than once when disposal is repeated.
			if (!m_IsDisposed)
			{
				FinalizeNative();
				m_IsDisposed = true;
			}
		}

		private void FinalizeNative()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// Nested finally blocks make sure the observer and the wrapping pointer are both
				// disposed, even if an earlier release step throws.
				try
				{
					ReleaseNativeResources();
				}
				finally
				{
					try
					{
						m_spCollectionObserver.Dispose();
					}
					finally
					{
						m_spWrapping.Dispose();
					}
				}
				return;
			}
			FinalizeNative();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}

namespace std
{
	/// <summary>
	/// Opaque 64-byte native value. Only its size and layout matter to managed code.
	/// </summary>
	[NativeCppClass]
	[UnsafeValueType]
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	public struct NativeBlock
	{
		private long m_Data;

		public static unsafe void ReleaseBlock(NativeBlock* block)
		{
			NativeMethods.ReleaseObject((NativeBlockBase*)block);
		}
	}
}
