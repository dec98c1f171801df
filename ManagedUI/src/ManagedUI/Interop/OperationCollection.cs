/*
 * Wraps native collection and observer storage in disposable handles, and exposes the host's
 * operation list as a read-only observable collection of row view models. Each handle owns one
 * native storage block. The block is allocated with NativeMethods.@new, built by a native
 * construct call and swapped in by op_Assign, and its target is read back by dereferencing its
 * first 64-bit word. OperationCollection holds two such handles: one for the wrapped native
 * collection and one for the observer that NativeListItems.Follow returns for the inner item list.
 * Disposing it releases both targets, disposes every row, and then disposes the two handles.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


#pragma warning disable

public sealed partial class NativeCollectionHandle : IDisposable
{
/// <summary>
/// Storage block owned by this handle. It is null only when the native allocation in the
/// constructor or op_Assign returned null.
/// </summary>
private unsafe std.NativeCollectionStorage* pPtr;

public unsafe std.NativeCollectionTarget* GetCollectionPointer()
{
// Reads the first 64-bit word of the storage block and treats it as the target pointer, so pPtr
// must not be null here.
var result = ( std.NativeCollectionTarget* )( *(( long* )pPtr) );
// Keeps this handle reachable until the pointer has been read, so the garbage collector cannot
// collect it in the middle of the call.
GC.KeepAlive( this );
return result;
}

[SpecialName]
public unsafe NativeCollectionHandle op_Assign(std.NativeCollectionTarget* ptr)
{
// The replacement storage is built in a fresh block before the old one is destroyed. If
// construction throws, the handle still holds its previous storage.
std.NativeCollectionStorage* memory = ( std.NativeCollectionStorage* )global::NativeMethods.@new( global::NativeModule.BlockSize );
bool constructed = false;
std.NativeCollectionStorage* storage;
try
{
// A failed allocation is not treated as an error: the handle simply ends up holding a null storage
// pointer.
if ( (memory == null) )
{
storage = null;
constructed = true;
}
else
{
storage = global::NativeMethods.ConstructCollectionStorage( memory, ptr );
constructed = true;
}
}
finally
{
// Only a throw from ConstructCollectionStorage leaves constructed false. The block is then freed,
// and the exception carries on to the caller.
if (!constructed)
{
global::NativeMethods.delete( memory, global::NativeModule.BlockSize );
}
}
// The previous storage is released.
global::NativeModule.Destroy( pPtr );
pPtr = storage;

GC.KeepAlive( this );
// Returns the handle itself, so a handle can be created and assigned in one expression, as the
// OperationCollection constructor does.
return this;
}

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
if ( disposing )
{
DisposeNative();
}
else
{
FinalizeNative();
}
}

public void Dispose()
{
Dispose( true );
GC.SuppressFinalize( this );
GC.KeepAlive( this );
}

public unsafe NativeCollectionHandle(std.NativeCollectionTarget* t)
{
std.NativeCollectionStorage* memory = ( std.NativeCollectionStorage* )global::NativeMethods.@new( global::NativeModule.BlockSize );
bool constructed = false;
std.NativeCollectionStorage* storage;
try
{
if ( (memory == null) )
{
storage = null;
constructed = true;
}
else
{
storage = global::NativeMethods.ConstructCollectionStorage( memory, t );
constructed = true;
}
}
finally
{
if (!constructed)
{
global::NativeMethods.delete( memory, global::NativeModule.BlockSize );
}
}
pPtr = storage;

GC.KeepAlive( this );
}
}

public sealed partial class NativeCollectionObserverHandle : IDisposable
{
private unsafe std.NativeObserverStorage* pPtr;

[SpecialName]
public unsafe NativeCollectionObserverHandle op_Assign(ManagedUI.Interop.NativeObserverTarget2* ptr)
{
std.NativeObserverStorage* memory = ( std.NativeObserverStorage* )global::NativeMethods.@new( global::NativeModule.BlockSize );
bool constructed = false;
std.NativeObserverStorage* storage;
try
{
if ( (memory == null) )
{
storage = null;
constructed = true;
}
else
{
storage = global::NativeMethods.ConstructObserverStorage( memory, ptr );
constructed = true;
}
}
finally
{
if (!constructed)
{
global::NativeMethods.delete( memory, global::NativeModule.BlockSize );
}
}
global::NativeModule.Destroy( pPtr );
pPtr = storage;

GC.KeepAlive( this );
return this;
}

[SpecialName]
public unsafe ManagedUI.Interop.NativeObserverTarget2* op_MemberSelection()
{
// Same read as GetCollectionPointer: the first 64-bit word of the storage block is the observer
// target.
var result = ( ManagedUI.Interop.NativeObserverTarget2* )( *(( long* )pPtr) );
GC.KeepAlive( this );
return result;
}

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
if ( disposing )
{
DisposeNative();
}
else
{
FinalizeNative();
}
}

public void Dispose()
{
Dispose( true );
GC.SuppressFinalize( this );
GC.KeepAlive( this );
}

public unsafe void reset(ManagedUI.Interop.NativeObserverTarget2* ptr)
{
// Hands the current storage and the new target to the native reset. Unlike op_Assign, it keeps the
// same storage block in pPtr.
global::NativeMethods.ResetObserverStorage( pPtr, ptr );
GC.KeepAlive( this );
}
}

namespace ManagedUI.Interop
{
[DefaultMember( "Item" )]
public partial class OperationCollection : ReadOnlyObservableCollection<PriveRia.Interop.ProcessHoleOperationReferenceViewModel>, IDisposable
{
#region Private Fields

private bool m_IsDisposed;
private ProxyWrapping m_ProxyWrapping;
/// <summary>
/// Owns the native collection this list wraps. Its target is replaced with null when native
/// resources are released.
/// </summary>
private readonly global::NativeCollectionHandle m_spWrapping;
/// <summary>
/// Owns the observer returned by NativeListItems.Follow. Its target is released before the rows are
/// disposed.
/// </summary>
private readonly global::NativeCollectionObserverHandle m_spCollectionObserver;

#endregion Private Fields

/// <summary>
/// Wraps the host process's operation list: one row for each operation, and an observer that keeps
/// the rows in step with the list.
/// </summary>
public unsafe OperationCollection( global::NativeOperationCollection* collection )
: base( new ObservableCollection<PriveRia.Interop.ProcessHoleOperationReferenceViewModel>() )
{
m_spWrapping = new global::NativeCollectionHandle( ( std.NativeCollectionTarget* )collection );
// Turns each native proxy into a row view model by casting it to the operation reference type.
m_ProxyWrapping = proxy => new PriveRia.Interop.ProcessHoleOperationReferenceViewModel( ( global::IProcessHoleOperationReference* )proxy );
// Items is the inner ObservableCollection passed to the base constructor, so the follower works on
// the writable list while callers see only the read-only wrapper. The factory lambda reads
// m_ProxyWrapping each time it runs, not when the lambda is built.
m_spCollectionObserver = new global::NativeCollectionObserverHandle().op_Assign( ( NativeObserverTarget2* )NativeListItems.Follow( Items, collection, proxy => m_ProxyWrapping( ( global::IObservableModelProxy* )proxy ) ) );
}

#region Protected Methods

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected virtual unsafe void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
if ( disposing )
{
// Nested try/finally blocks make each later step run even if an earlier one throws: release first,
// then the observer handle, then the collection handle.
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
try
{
m_spWrapping.Dispose();
}
finally
{
}
}
}
}
else
{
FinalizeNative();
}
}

#endregion Protected Methods

#region Public Methods

public void Dispose()
{
Dispose( true );
GC.SuppressFinalize( this );

GC.KeepAlive( this );
}

#endregion Public Methods

#region Private Methods

private unsafe void ReleaseNativeResources()
{
// A second Dispose finds the handles already released and does nothing here.
if ( m_IsDisposed )
{
return;
}

// Assigning null builds a new storage for a null target and destroys the old one, so the handle
// stays usable but holds no collection.
m_spWrapping.op_Assign( null );
m_ProxyWrapping = null;

// The observer's current target is read and passed to the native release before the handle's
// storage is replaced with one for a null target.
global::NativeMethods.ReleaseObserverTarget( m_spCollectionObserver.op_MemberSelection() );
m_spCollectionObserver.op_Assign( null );

foreach ( PriveRia.Interop.ProcessHoleOperationReferenceViewModel element in this )
{
// Rows are disposed but left in the list. Null entries are skipped.
element?.Dispose();
}

if ( !m_IsDisposed )
{
FinalizeNative();

m_IsDisposed = true;
}
}

private void FinalizeNative()
{
}

#endregion Private Methods

/// <summary>
/// Signature of the factory that turns a native proxy into a row view model.
/// </summary>
public unsafe delegate PriveRia.Interop.ProcessHoleOperationReferenceViewModel ProxyWrapping(global::IObservableModelProxy* proxy);
}
}

public sealed partial class NativeManagerHandle : IDisposable
{
private unsafe std.NativeManagerStorage* pPtr;

public unsafe IProcessHoleManager* GetManagerPointer()
{
// The manager pointer is the first 64-bit word of the storage, and op_MemberSelection below reads
// the same value.
var result = ( IProcessHoleManager* )( *(( long* )pPtr) );
GC.KeepAlive( this );
return result;
}

[SpecialName]
public unsafe IProcessHoleManager* op_MemberSelection()
{
var result = ( IProcessHoleManager* )( *(( long* )pPtr) );
GC.KeepAlive( this );
return result;
}

public unsafe void reset()
{
global::NativeMethods.ResetManagerStorage( pPtr );
GC.KeepAlive( this );
}

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
if ( disposing )
{
DisposeNative();
}
else
{
FinalizeNative();
}
}

public void Dispose()
{
Dispose( true );
GC.SuppressFinalize( this );
GC.KeepAlive( this );
}
}

public sealed partial class NativeManagerObserverHandle : IDisposable
{
private unsafe std.NativeManagerObserverStorage* pPtr;

public unsafe void reset(ManagedUI.Interop.NativeManagerObserverTarget* ptr)
{
// Passes the current storage and the new target to the native reset, keeping the storage block
// itself.
global::NativeMethods.ResetManagerObserverStorage( pPtr, ptr );
GC.KeepAlive( this );
}

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
if ( disposing )
{
DisposeNative();
}
else
{
FinalizeNative();
}
}

public void Dispose()
{
Dispose( true );
GC.SuppressFinalize( this );
GC.KeepAlive( this );
}
}

#pragma warning restore
