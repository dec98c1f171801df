/*
 * Builds the managed view model of one host process on top of a native process object and its
 * operation list. ProcessHoleProcess owns two handles: one for the native process, and one for a
 * model observer that is given RaisePropertyChanged as its callback. Derived classes create their
 * collection and commands through private property setters. Each setter registers a destroyer that
 * disposal later calls with null, which breaks references back into the model. Disposal clears
 * every registered command and collection, resets the observer, resets the native process, and
 * then disposes both handles. ProcessHoleProcessViewModel adds the Operations collection and nine
 * commands that call Host with the raw native model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ManagedUI.Interop;
using PriveRia.Interop;


#pragma warning disable

public sealed partial class NativeProcessHandle : IDisposable
{
/// <summary>
/// Storage block owned by this handle. Its first 64-bit word is the process pointer.
/// </summary>
private unsafe std.NativeProcessStorage* pPtr;

public unsafe IProcessHoleProcess* GetProcessPointer()
{
// GetProcessPointer and op_MemberSelection read the same word and return the same pointer.
var result = ( IProcessHoleProcess* )( *(( long* )pPtr) );
GC.KeepAlive( this );
return result;
}

[SpecialName]
public unsafe IProcessHoleProcess* op_MemberSelection()
{
var result = ( IProcessHoleProcess* )( *(( long* )pPtr) );
GC.KeepAlive( this );
return result;
}

public unsafe void reset()
{
// Native reset of the held process. The storage block stays in place, so later reads still go
// through the same pPtr.
global::NativeMethods.ResetProcessStorage( pPtr );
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

public sealed partial class NativeModelObserverHandle2 : IDisposable
{
private unsafe std.NativeModelObserverStorage* pPtr;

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

public unsafe void reset(ManagedUI.Interop.NativeModelObserverTarget* ptr)
{
// Passes the new observer target to the native reset. DestroyNativeModel calls this with null.
global::NativeMethods.ResetModelObserverStorage( pPtr, ptr );
GC.KeepAlive( this );
}
}

namespace ManagedUI.Interop
{
[TypeConverter( typeof( ExpandableObjectConverter ) )]
public partial class ProcessHoleProcess : INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
{
/// <summary>
/// Backing C++ object.
/// </summary>
protected readonly global::NativeProcessHandle m_spNativeModel;

#region Private Fields

/// <summary>
/// Owns the observer created in the constructor. It is reset to null before the native process is
/// reset.
/// </summary>
private readonly global::NativeModelObserverHandle2 m_spModelObserverImpl;
/// <summary>
/// Makes DestroyNativeModel run only once. The field is private, so each derived class keeps its
/// own flag.
/// </summary>
private bool m_IsDisposed;

/// <summary>
/// Used to release handlers from commands with references inside this model to help break reference cycles.
/// </summary>
private Action<ICommand> m_CommandDestroyer;

/// <summary>
/// Used to release handlers from properties that take callers to avoid reference cycles.
/// </summary>
private readonly List<Delegate> m_PropertyDestroyers;

#endregion Private Fields

protected unsafe ProcessHoleProcess( global::IProcessHoleProcess* model )
{
// Created in the base constructor, which runs before any derived constructor whose property
// setters add entries to it.
m_PropertyDestroyers = new List<Delegate>();
// The handle takes the native process, and RawNativeModel reads the pointer back from it.
m_spNativeModel = new global::NativeProcessHandle( model );
// The model is observed through its proxy interface. RaisePropertyChanged is passed as the
// callback, so the observer can raise PropertyChanged on this object by property name.
m_spModelObserverImpl = new global::NativeModelObserverHandle2( ( NativeModelObserverTarget* )global::NativeModule.ObserveModel( ( global::IObservableModelProxy* )model, RaisePropertyChanged ) );
}

/// <summary>
/// This base never reports errors. Overrides can change both HasErrors and GetErrors.
/// </summary>
public virtual bool HasErrors => false;

public virtual System.Collections.IEnumerable GetErrors( string propertyName ) => Array.Empty<object>();

#region Public Events

public virtual event PropertyChangedEventHandler PropertyChanged;

public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

#endregion Public Events

#region Public Properties

/// <summary>
/// Returns internal raw native model pointer.
/// </summary>
public unsafe global::IProcessHoleProcess* RawNativeModel
{
get
{
// Read from the handle on every access rather than cached, so it reflects any reset of the handle.
var result = m_spNativeModel.GetProcessPointer();
GC.KeepAlive( this );
return result;
}
}

#endregion Public Properties

#region Protected Methods

protected void RegisterPropertyDestroyer( Action<OperationCollection> setter )
{
// Every non-null set of a collection property adds one entry, and DestroyNativeModel calls each
// entry with null.
m_PropertyDestroyers.Add( setter );
GC.KeepAlive( this );
}

/// <summary>
/// Method to register a command created in C# that may have been bound to a native caller with circular references back to this model.
/// </summary>
/// <param name="setter">Expected to be set to null.</param>
protected void RegisterCommandDestroyer( Action<ICommand> setter )
{
// Delegate.Combine with a null first argument returns setter alone. Later calls build a multicast
// delegate, so one Invoke(null) runs every registered setter in registration order.
m_CommandDestroyer = ( Action<ICommand> )Delegate.Combine( m_CommandDestroyer, setter );
GC.KeepAlive( this );
}

protected unsafe void SetCollection( Action<OperationCollection> setter, global::IProcessHoleOperationReferenceCollection* collection )
{
// A new OperationCollection is built over the native list and handed to the setter. The setter
// owns it from then on and disposes the collection it replaces.
setter( new OperationCollection( ( global::NativeOperationCollection* )collection ) );
GC.KeepAlive( this );
}

[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
{
if ( disposing )
{
// Each later step sits in a finally, so the observer and process handles are disposed even if
// clearing the properties throws.
try
{
DestroyNativeModel();
}
finally
{
try
{
m_spModelObserverImpl.Dispose();
}
finally
{
try
{
m_spNativeModel.Dispose();
}
finally
{
}
}
}
}
else
{
// Finalization path: only FinalizeNative runs here, and properties and handles are left alone.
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

/// <summary>
/// Raises ErrorsChange notification for given property.
/// </summary>
public void RaiseErrorsChanged( string propertyName )
{
// Goes through the virtual raise_ErrorsChanged, so a derived override sees every raise.
raise_ErrorsChanged( this, new DataErrorsChangedEventArgs( propertyName ) );
}

#endregion Public Methods

#region Private Methods

private unsafe void DestroyNativeModel()
{
// A second Dispose finds it all released and does nothing here.
if ( m_IsDisposed )
{
return;
}

// Each registered command setter runs with null. When none are registered, the null-conditional
// skips the call.
m_CommandDestroyer?.Invoke( null );
m_CommandDestroyer = null;

foreach ( Delegate action in m_PropertyDestroyers )
{
// DynamicInvoke is used because the list is typed as Delegate; each entry is called with a single
// null argument. A null set registers nothing, so the setters run here do not add to the list
// during the loop.
action.DynamicInvoke( new object[] { null } );
}

// The native process is reset only after managed references are dropped, so no setter touches it
// after release, and after the observer has let go of it, so no callback comes from a released
// process.
m_spModelObserverImpl.reset( null );
m_spNativeModel.reset();

if ( !m_IsDisposed )
{
m_IsDisposed = true;
}
}

private void FinalizeNative()
{
}

#endregion Private Methods

#region Protected Events

/// <summary>
/// Raises a "PropertyChanged" notification. The event is raised by calling RaisePropertyChanged
/// on a property defined in this class that declares the event as a dependant. Not intended to be called directly.
/// </summary>
[SpecialName]
protected virtual void raise_PropertyChanged( object sender, PropertyChangedEventArgs args )
{
// With no subscribers, nothing happens.
PropertyChanged?.Invoke( sender, args );
}

/// <summary>
/// Raises a "ErrorsChanged" notification. The event is raised by calling RaiseErrorsChanged
/// on a property defined in this class that declares the event as a dependant.  Not intended to be called directly.
/// </summary>
[SpecialName]
protected virtual void raise_ErrorsChanged( object sender, DataErrorsChangedEventArgs args )
{
ErrorsChanged?.Invoke( sender, args );
}

#endregion Protected Events

#region Public events raised for dependant properties
public virtual void RaisePropertyChanged(string propertyName)
{
// This is the method handed to the native observer in the constructor.
raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
}

#endregion
}
}

namespace PriveRia.Interop
{
    public class ProcessHoleProcessViewModel : ManagedUI.Interop.ProcessHoleProcess
    {
        #region Private Fields

        private bool m_IsDisposed;
        /// <summary>
        /// Property names passed to RaisePropertyChanged by the matching setters.
        /// </summary>
        private const string PropertyName_Operations = "Operations";
        private const string PropertyName_OperationsListGotFocusCommand = "OperationsListGotFocusCommand";
        private const string PropertyName_OperationsListLostFocusCommand = "OperationsListLostFocusCommand";
        private const string PropertyName_EditSelectedOperationCommand = "EditSelectedOperationCommand";
        private const string PropertyName_MoveSelectedOperationsUpCommand = "MoveSelectedOperationsUpCommand";
        private const string PropertyName_MoveSelectedOperationsDownCommand = "MoveSelectedOperationsDownCommand";
        private const string PropertyName_MoveSelectedOperationsToTopCommand = "MoveSelectedOperationsToTopCommand";
        private const string PropertyName_MoveSelectedOperationsToBottomCommand = "MoveSelectedOperationsToBottomCommand";
        private const string PropertyName_AddOperationCommand = "AddOperationCommand";
        private const string PropertyName_DeleteSelectedOperationsCommand = "DeleteSelectedOperationsCommand";

        #region Namespace PriveRia

        /// <summary>
        /// Owned collection. The Operations setter disposes the one it replaces.
        /// </summary>
        private ManagedUI.Interop.OperationCollection m_Operations;

        private ICommand m_OperationsListGotFocusCommand;

        private ICommand m_OperationsListLostFocusCommand;

        private ICommand m_EditSelectedOperationCommand;

        private ICommand m_MoveSelectedOperationsUpCommand;

        private ICommand m_MoveSelectedOperationsDownCommand;

        private ICommand m_MoveSelectedOperationsToTopCommand;

        private ICommand m_MoveSelectedOperationsToBottomCommand;

        private ICommand m_AddOperationCommand;

        private ICommand m_DeleteSelectedOperationsCommand;
        #endregion Namespace PriveRia

        #endregion Private Fields

        /// <summary>
        /// The editor of one host process: its operations, and the commands the host runs on its
        /// operation list and the selected operation.
        /// </summary>
        public unsafe ProcessHoleProcessViewModel( global::IProcessHoleProcess* model )
            : base( model )
        {
            // model->Operations is read once here. The lambda routes the new collection through
            // the Operations setter, so it is registered for disposal.
            SetCollection( operations => Operations = operations, model->Operations );
            // The lambda reads RawNativeModel when the command runs, not when it is created. It
            // passes the address of the proxy inside the operation list, with true for got focus
            // and false for lost focus.
            OperationsListGotFocusCommand = new RelayCommand( () => Host.NotifyFocus( &RawNativeModel->Operations->List.Proxy, true ) );
            OperationsListLostFocusCommand = new RelayCommand( () => Host.NotifyFocus( &RawNativeModel->Operations->List.Proxy, false ) );
            // The remaining commands pass the whole native process to Host. Which operations are
            // selected is decided on the Host side.
            EditSelectedOperationCommand = new RelayCommand( () => Host.EditSelectedOperation( RawNativeModel ) );
            MoveSelectedOperationsUpCommand = new RelayCommand( () => Host.MoveSelectedOperationsUp( RawNativeModel ) );
            MoveSelectedOperationsDownCommand = new RelayCommand( () => Host.MoveSelectedOperationsDown( RawNativeModel ) );
            MoveSelectedOperationsToTopCommand = new RelayCommand( () => Host.MoveSelectedOperationsToTop( RawNativeModel ) );
            MoveSelectedOperationsToBottomCommand = new RelayCommand( () => Host.MoveSelectedOperationsToBottom( RawNativeModel ) );
            AddOperationCommand = new RelayCommand( () => Host.AddOperation( RawNativeModel ) );
            DeleteSelectedOperationsCommand = new RelayCommand( () => Host.DeleteSelectedOperations( RawNativeModel ) );
        }

        #region Public Properties

        #region Namespace PriveRia

        public ManagedUI.Interop.OperationCollection Operations
        {
            get
            {
                return m_Operations;
            }

            private set
            {
                // Registration happens on every non-null set, even when the value equals the
                // current one. Example: setting A and then B registers two entries. At disposal,
                // the first sets null and disposes B, and the second finds null already there and
                // does nothing.
                if (value != null)
                    RegisterPropertyDestroyer( operations => Operations = operations );

                ManagedUI.Interop.OperationCollection old = m_Operations;
                if ( old != value )
                {
                    m_Operations = value;
                    // The change is raised before the old collection is disposed, so listeners
                    // switch to the new value first.
                    RaisePropertyChanged( PropertyName_Operations );

                    old?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        /// <summary>
        /// DisplayName drops the Command suffix. The ExpandableObjectConverter on the base type
        /// lets property grids expand this object and show these names.
        /// </summary>
        [DisplayName( "OperationsListGotFocus" )]
        public ICommand OperationsListGotFocusCommand
        {
            get
            {
                return m_OperationsListGotFocusCommand;
            }

            private set
            {
                // This setter is private and is only called in the constructor and with null at
                // disposal, so it registers one entry in the combined command destroyer.
                if (value != null)
                    RegisterCommandDestroyer( command => OperationsListGotFocusCommand = command );

                // On the null set at disposal, the change is raised and the old command is
                // disposed only if it implements IDisposable.
                ICommand old = m_OperationsListGotFocusCommand;
                if ( old != value )
                {
                    m_OperationsListGotFocusCommand = value;
                    RaisePropertyChanged( PropertyName_OperationsListGotFocusCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "OperationsListLostFocus" )]
        public ICommand OperationsListLostFocusCommand
        {
            get
            {
                return m_OperationsListLostFocusCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => OperationsListLostFocusCommand = command );

                ICommand old = m_OperationsListLostFocusCommand;
                if ( old != value )
                {
                    m_OperationsListLostFocusCommand = value;
                    RaisePropertyChanged( PropertyName_OperationsListLostFocusCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "EditSelectedOperation" )]
        public ICommand EditSelectedOperationCommand
        {
            get
            {
                return m_EditSelectedOperationCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => EditSelectedOperationCommand = command );

                ICommand old = m_EditSelectedOperationCommand;
                if ( old != value )
                {
                    m_EditSelectedOperationCommand = value;
                    RaisePropertyChanged( PropertyName_EditSelectedOperationCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "MoveSelectedOperationsUp" )]
        public ICommand MoveSelectedOperationsUpCommand
        {
            get
            {
                return m_MoveSelectedOperationsUpCommand;
            }

            private set
            {
                // Same set-once pattern: the constructor's RelayCommand is the only non-null
                // value, so disposal clears it with a single registered setter.
                if (value != null)
                    RegisterCommandDestroyer( command => MoveSelectedOperationsUpCommand = command );

                ICommand old = m_MoveSelectedOperationsUpCommand;
                if ( old != value )
                {
                    m_MoveSelectedOperationsUpCommand = value;
                    RaisePropertyChanged( PropertyName_MoveSelectedOperationsUpCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "MoveSelectedOperationsDown" )]
        public ICommand MoveSelectedOperationsDownCommand
        {
            get
            {
                return m_MoveSelectedOperationsDownCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => MoveSelectedOperationsDownCommand = command );

                ICommand old = m_MoveSelectedOperationsDownCommand;
                if ( old != value )
                {
                    m_MoveSelectedOperationsDownCommand = value;
                    RaisePropertyChanged( PropertyName_MoveSelectedOperationsDownCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "MoveSelectedOperationsToTop" )]
        public ICommand MoveSelectedOperationsToTopCommand
        {
            get
            {
                return m_MoveSelectedOperationsToTopCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => MoveSelectedOperationsToTopCommand = command );

                ICommand old = m_MoveSelectedOperationsToTopCommand;
                if ( old != value )
                {
                    m_MoveSelectedOperationsToTopCommand = value;
                    RaisePropertyChanged( PropertyName_MoveSelectedOperationsToTopCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "MoveSelectedOperationsToBottom" )]
        public ICommand MoveSelectedOperationsToBottomCommand
        {
            get
            {
                return m_MoveSelectedOperationsToBottomCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => MoveSelectedOperationsToBottomCommand = command );

                ICommand old = m_MoveSelectedOperationsToBottomCommand;
                if ( old != value )
                {
                    m_MoveSelectedOperationsToBottomCommand = value;
                    RaisePropertyChanged( PropertyName_MoveSelectedOperationsToBottomCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "AddOperation" )]
        public ICommand AddOperationCommand
        {
            get
            {
                return m_AddOperationCommand;
            }

            private set
            {
                // Same pattern as the other commands: one entry in the combined destroyer from the
                // constructor's assignment.
                if (value != null)
                    RegisterCommandDestroyer( command => AddOperationCommand = command );

                ICommand old = m_AddOperationCommand;
                if ( old != value )
                {
                    m_AddOperationCommand = value;
                    RaisePropertyChanged( PropertyName_AddOperationCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "DeleteSelectedOperations" )]
        public ICommand DeleteSelectedOperationsCommand
        {
            get
            {
                return m_DeleteSelectedOperationsCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => DeleteSelectedOperationsCommand = command );

                ICommand old = m_DeleteSelectedOperationsCommand;
                if ( old != value )
                {
                    m_DeleteSelectedOperationsCommand = value;
                    RaisePropertyChanged( PropertyName_DeleteSelectedOperationsCommand );

                    ( old as IDisposable )?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }
        #endregion Namespace PriveRia

        #endregion Public Properties

        #region Protected Methods

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
        {
            if ( disposing )
            {
                try
                {
                    // Derived cleanup runs first, then base.Dispose(true) in a finally, so the
                    // base clears properties and handles even if this step throws.
                    ReleaseManagedResources();
                }
                finally
                {
                    base.Dispose( true );
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanagedResources();
                }
                finally
                {
                    // The finalization path skips property clearing and lets the base run its
                    // finalization path.
                    base.Dispose( false );
                }
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void ReleaseManagedResources()
        {
            // Only marks this level as disposed; the base keeps its own flag.
            if ( !m_IsDisposed )
            {
                m_IsDisposed = true;
            }
        }

        private void ReleaseUnmanagedResources()
        {
        }
        #endregion Private Methods

    }
}

#pragma warning restore
