/*
 * Base view model over a native editable sort method, shared by the editable sort value classes.
 * It offers property and error change events whose handlers live in private delegates, the raw
 * native model through its SortMethodHandle, and a set of property destroyer callbacks.
 * EditableValueBase overrides Dispose(bool) and calls this one with true after releasing its
 * collection observers. Here ReleaseModel runs first, then the model observer handle is disposed,
 * and the native model handle comes last; with false, nothing happens at this level.
 */
namespace ManagedUI.Interop
{
	using System;
	using System.ComponentModel;
	using CNCSoftware.MVVM;
	using ManagedUI.Interop;
	using PriveRia.ViewModels;
	using std;
	
	
	[global::System.ComponentModel.TypeConverterAttribute(typeof(global::System.ComponentModel.ExpandableObjectConverter))]
	public partial class SortMethodViewModelBase : IViewModelBase, global::System.IDisposable
	{
		public static global::System.String IsInvalidPropertyName;
		public static global::System.String ErrorSeverity;
		public static global::System.String WarningSeverity;
		public static global::System.String InformationSeverity;
		
		private global::System.ComponentModel.PropertyChangedEventHandler m_PropertyChanged;
		private global::System.EventHandler<global::System.ComponentModel.DataErrorsChangedEventArgs> m_ErrorsChanged;
		/// <summary>
		/// Owns the native sort method storage; RawNativeModel dereferences it, and it is the last
		/// object disposed.
		/// </summary>
		protected readonly global::SortMethodHandle m_spNativeModel;
		protected unsafe global::IObservableModelProxy* m_pModelProxy;
		/// <summary>
		/// Set to true by DestroyEnterKeyCommandProperty and DestroyAssignValueCommandProperty in
		/// derived classes; nothing here resets it.
		/// </summary>
		protected global::System.Boolean m_InPropertyDestroyer;
		/// <summary>
		/// Model observer handle, disposed between ReleaseModel and the native model handle.
		/// </summary>
		private readonly global::ModelObserverHandle m_spModelObserver;
		private global::System.Boolean m_IsDisposed;
		/// <summary>
		/// Combined destroyer callbacks, each present at most once.
		/// </summary>
		private global::System.Action m_PropertyDestroyer;
		
		public virtual event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized takes a lock on the instance, so concurrent subscriptions do not
			// overwrite each other's combined delegate.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_PropertyChanged += value;
				global::System.GC.KeepAlive(this);
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_PropertyChanged -= value;
				global::System.GC.KeepAlive(this);
			}
		}
		
		protected virtual void raise_PropertyChanged(global::System.Object sender, global::System.ComponentModel.PropertyChangedEventArgs args)
		{
			// The local snapshot keeps the null check and the invocation on the same delegate even
			// if a handler is removed in between.
			global::System.ComponentModel.PropertyChangedEventHandler handler = this.m_PropertyChanged;
			
			if (handler != null)
			{
				handler.Invoke(sender, args);
			}
		}
		
		public virtual void RaisePropertyChanged(global::System.String propertyName)
		{
			// Wraps the name in event args with this as the sender.
			this.raise_PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		
		public virtual global::System.Boolean HasErrors
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
		}
		
		public virtual event global::System.EventHandler<global::System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_ErrorsChanged += value;
				global::System.GC.KeepAlive(this);
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_ErrorsChanged -= value;
				global::System.GC.KeepAlive(this);
			}
		}
		
		protected virtual void raise_ErrorsChanged(global::System.Object sender, global::System.ComponentModel.DataErrorsChangedEventArgs args)
		{
			global::System.EventHandler<global::System.ComponentModel.DataErrorsChangedEventArgs> handler = this.m_ErrorsChanged;
			
			if (handler != null)
			{
				handler.Invoke(sender, args);
			}
		}
		
		public void RaiseErrorsChanged(global::System.String propertyName)
		{
			// Wraps the name in DataErrorsChangedEventArgs, again with this as the sender.
			this.raise_ErrorsChanged(this, new global::System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
		}
		
		public global::System.Boolean IsInvalid
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
		}
		
		[Browsable(false)]
		public unsafe global::IProcessHoleManager.IEditableSortMethod* RawNativeModel
		{
			get
			{
				// Goes through GetSortMethod, which reads the first field of the handle's storage.
				global::IProcessHoleManager.IEditableSortMethod* nativeModel = this.m_spNativeModel.GetSortMethod();
				global::System.GC.KeepAlive(this);
				return nativeModel;
			}
		}
		
		protected void RegisterPropertyDestroyer(global::System.Action destroyer)
		{
			// A null delegate means nothing is registered yet; otherwise LastIndexOf returns -1
			// only when no equal delegate (same target and method) is present, so registering one
			// destroyer twice adds it once.
			if (this.m_PropertyDestroyer == null || global::System.Array.LastIndexOf(this.m_PropertyDestroyer.GetInvocationList(), destroyer) == -1)
			{
				this.m_PropertyDestroyer += destroyer;
			}
			
			global::System.GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Removes the associated unmanaged pointers and observers from memory
		/// </summary>
		/// <param name="disposing">whether or not the object is disposing</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
		{
			// Reached with true from EditableValueBase once its collection observers are released;
			// the finally chain disposes the model observer and then the native handle even if
			// ReleaseModel throws.
			if (disposing)
			{
				try
				{
					this.ReleaseModel();
				}
				finally
				{
					try
					{
						((global::System.IDisposable)this.m_spModelObserver).Dispose();
					}
					finally
					{
						((global::System.IDisposable)this.m_spNativeModel).Dispose();
					}
				}
			}
		}
		
		public void Dispose()
		{
			// Runs the whole override chain with true, then suppresses finalization.
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
			global::System.GC.KeepAlive(this);
		}
	}
}
