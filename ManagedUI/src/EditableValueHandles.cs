/*
 * Wraps native storage pointers for sort methods, linking methods, process models, model observers
 * and collection observers in disposable managed handles. Each class keeps one pointer field,
 * pPtr. Its accessors read the first pointer-sized slot of that storage as the native object, and
 * reset passes pPtr to a matching NativeMethods call. Explicit Dispose runs DestroyHandle and
 * suppresses the finalizer, while the finalizer runs FinalizeHandle instead. Every method that
 * touches pPtr ends with GC.KeepAlive(this), so the handle stays reachable and cannot be finalized
 * until the native read or call has returned.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


public sealed partial class SortMethodHandle : IDisposable
{
	/// <summary>
	/// Native storage whose first field is a pointer to the editable sort method; GetSortMethod and
	/// op_MemberSelection both read that field rather than the storage itself.
	/// </summary>
	private unsafe global::std.NativeSortMethodPointer* pPtr;
	
	public unsafe global::IProcessHoleManager.IEditableSortMethod* GetSortMethod()
	{
		// Casts the storage to a pointer-to-pointer and dereferences it once, so each call reads
		// the value currently held in the storage rather than a cached copy.
		global::IProcessHoleManager.IEditableSortMethod* element = *(global::IProcessHoleManager.IEditableSortMethod**)this.pPtr;
		// Without this, the object could become unreachable once pPtr is loaded, and the finalizer
		// could release the storage while it is still being read.
		GC.KeepAlive(this);
		return element;
	}
	
	/// <summary>
	/// Performs the same read as GetSortMethod, so both return the identical pointer.
	/// </summary>
	public unsafe global::IProcessHoleManager.IEditableSortMethod* op_MemberSelection()
	{
		global::IProcessHoleManager.IEditableSortMethod* element = *(global::IProcessHoleManager.IEditableSortMethod**)this.pPtr;
		GC.KeepAlive(this);
		return element;
	}
	
	public unsafe void reset()
	{
		// The reset work happens in native code; this method leaves the pPtr field itself
		// unchanged.
		global::NativeMethods.ResetSortMethodHandle(this.pPtr);
		GC.KeepAlive(this);
	}
	
	/// <summary>
	/// disposing is true when reached from Dispose() and false when reached from the finalizer,
	/// which selects DestroyHandle or FinalizeHandle respectively.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DestroyHandle();
		}
		else
		{
			this.FinalizeHandle();
		}
	}
	
	~SortMethodHandle()
	{
		this.Dispose(false);
	}
	
	public void Dispose()
	{
		this.Dispose(true);
		// Once explicit cleanup has run, the finalizer is suppressed, so FinalizeHandle does not
		// also run for the same storage.
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class ModelObserverHandle : IDisposable
{
	/// <summary>
	/// Observer storage with no accessor; it is only ever reset or disposed.
	/// </summary>
	private unsafe global::std.ModelObserverData* pPtr;
	
	public unsafe void reset()
	{
		global::NativeMethods.ResetModelObserverHandle(this.pPtr);
		GC.KeepAlive(this);
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DestroyHandle();
		}
		else
		{
			this.FinalizeHandle();
		}
	}
	
	~ModelObserverHandle()
	{
		this.Dispose(false);
	}
	
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class CollectionObserverHandle2 : IDisposable
{
	/// <summary>
	/// Native storage whose first field is the observed value collection; EditableValueBase reads
	/// it through op_MemberSelection to unregister the observer.
	/// </summary>
	private unsafe global::std.ValueCollectionObserverStorage* pPtr;
	
	public unsafe global::ManagedUI.Interop.NativeValueCollection* op_MemberSelection()
	{
		global::ManagedUI.Interop.NativeValueCollection* element = *(global::ManagedUI.Interop.NativeValueCollection**)this.pPtr;
		GC.KeepAlive(this);
		return element;
	}
	
	public unsafe void reset()
	{
		global::NativeMethods.ResetCollectionObserverHandle(this.pPtr);
		GC.KeepAlive(this);
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DestroyHandle();
		}
		else
		{
			this.FinalizeHandle();
		}
	}
	
	~CollectionObserverHandle2()
	{
		this.Dispose(false);
	}
	
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class LinkingMethodHandle : IDisposable
{
	/// <summary>
	/// Same layout as the sort method handle, but the first field points to an editable linking
	/// method, which LinkingMethodViewModelBase reads through GetLinkingMethod.
	/// </summary>
	private unsafe global::std.NativeLinkingMethodPointer* pPtr;
	
	public unsafe global::IProcessHoleManager.IEditableLinkingMethod* GetLinkingMethod()
	{
		global::IProcessHoleManager.IEditableLinkingMethod* element = *(global::IProcessHoleManager.IEditableLinkingMethod**)this.pPtr;
		GC.KeepAlive(this);
		return element;
	}
	
	public unsafe global::IProcessHoleManager.IEditableLinkingMethod* op_MemberSelection()
	{
		global::IProcessHoleManager.IEditableLinkingMethod* element = *(global::IProcessHoleManager.IEditableLinkingMethod**)this.pPtr;
		GC.KeepAlive(this);
		return element;
	}
	
	public unsafe void reset()
	{
		global::NativeMethods.ResetLinkingMethodHandle(this.pPtr);
		GC.KeepAlive(this);
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DestroyHandle();
		}
		else
		{
			this.FinalizeHandle();
		}
	}
	
	~LinkingMethodHandle()
	{
		this.Dispose(false);
	}
	
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class LinkingModelObserver : IDisposable
{
	/// <summary>
	/// Linking model observer storage; like the other observers, it only supports reset and
	/// disposal.
	/// </summary>
	private unsafe global::std.LinkingModelObserverStorage* pPtr;
	
	public unsafe void reset()
	{
		global::NativeMethods.ResetLinkingModelObserver(this.pPtr);
		GC.KeepAlive(this);
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DestroyHandle();
		}
		else
		{
			this.FinalizeHandle();
		}
	}
	
	~LinkingModelObserver()
	{
		this.Dispose(false);
	}
	
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class ProcessModelHandle : IDisposable
{
	/// <summary>
	/// Storage whose first field points to the native process model, which op_MemberSelection
	/// returns.
	/// </summary>
	private unsafe global::std.NativeProcessModelPointer* pPtr;
	
	public unsafe global::ManagedUI.Interop.NativeProcessModel* op_MemberSelection()
	{
		global::ManagedUI.Interop.NativeProcessModel* element = *(global::ManagedUI.Interop.NativeProcessModel**)this.pPtr;
		GC.KeepAlive(this);
		return element;
	}
	
	public unsafe void reset()
	{
		global::NativeMethods.ResetProcessModelHandle(this.pPtr);
		GC.KeepAlive(this);
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DestroyHandle();
		}
		else
		{
			this.FinalizeHandle();
		}
	}
	
	~ProcessModelHandle()
	{
		this.Dispose(false);
	}
	
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
