/*
 * Holds the state behind an editable sort method field: the current Value, flags such as enabled,
 * read-only, locks and syntax error, the enter-key and delete commands, and observable lists of
 * standard and recent values. Two collection observer handles tie those lists to native value
 * collections. Derived classes supply AddCollectionValue and RemoveCollectionValue to put a native
 * value into, or take it out of, a given collection. Disposal runs in a fixed order: both
 * observers are unregistered and reset, SortMethodViewModelBase releases the model, and then the
 * recent and standard observer handles are disposed.
 */
namespace ManagedUI.Interop
{
	using System;
	using System.ComponentModel;
	using System.Windows.Input;
	using CNCSoftware.MVVM;
	using ManagedUI.Interop;
	using PriveRia.ViewModels;
	using std;
	
	
	/// <summary>
	/// The debugger shows the DebuggerDisplay string without quotes (nq), for example {ByTool}.
	/// </summary>
	[global::System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
	public abstract class EditableValueBase : global::ManagedUI.Interop.SortMethodViewModelBase, global::System.IDisposable
	{
		/// <summary>
		/// Private to this class; it guards ReleaseCollectionObservers against running a second
		/// time.
		/// </summary>
		private global::System.Boolean m_IsDisposed;
		private global::System.Windows.Input.ICommand m_EnterKeyCommand;
		private global::System.Windows.Input.ICommand m_DeleteCommand;
		private global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod _Value;
		private global::System.Collections.ObjectModel.ObservableCollection<global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod> _StandardValues;
		private global::System.Collections.ObjectModel.ObservableCollection<global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod> _RecentValues;
		/// <summary>
		/// Each handle's op_MemberSelection yields the native collection its observer watches,
		/// which is needed to unregister that observer.
		/// </summary>
		private readonly global::CollectionObserverHandle2 m_spStandardValuesObserver;
		private readonly global::CollectionObserverHandle2 m_spRecentValuesObserver;
		
		protected virtual global::System.String DebuggerDisplay
		{
		get
		{
			// Concatenating an enum uses its member name, so a Value of SortMethod.ByTool gives
			// "{ByTool}"; because Value is virtual, a derived override supplies the value shown.
			global::System.String strReturn = "{" + ((global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod)(this.Value)) + "}";
			
			global::System.GC.KeepAlive(this);
			return strReturn;
		}
		}
		
		/// <summary>
		/// Detaches the standard and recent value observers from the native collections
		/// </summary>
		private unsafe void ReleaseCollectionObservers()
		{
			// A second Dispose finds the observers already released and does nothing here.
			if (this.m_IsDisposed)
			{
				return;
			}
			
			// Each observer is unregistered with the collection pointer its handle currently holds
			// and only then reset; standard values are released before recent values.
			global::NativeMethods.UnregisterCollectionObserver(this.m_spStandardValuesObserver.op_MemberSelection());
			this.m_spStandardValuesObserver.reset();
			global::NativeMethods.UnregisterCollectionObserver(this.m_spRecentValuesObserver.op_MemberSelection());
			this.m_spRecentValuesObserver.reset();
			
			// The flag is set only on the first release.
			if (this.m_IsDisposed == false)
			{
				this.m_IsDisposed = true;
			}
		}
		
		/// <summary>
		/// Removes the associated unmanaged pointers and observers from memory
		/// </summary>
		/// <param name="disposing">whether or not the object is disposing</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
		{
			// Each step sits in the finally of the previous one, so the base model cleanup and
			// both handle disposals still run if releasing the observers throws; the handles are
			// disposed recent first, then standard.
			if (disposing)
			{
				try
				{
					this.ReleaseCollectionObservers();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						try
						{
							((global::System.IDisposable)m_spRecentValuesObserver).Dispose();
						}
						finally
						{
							((global::System.IDisposable)m_spStandardValuesObserver).Dispose();
						}
					}
				}
			}
			else
			{
				// On the finalizer path only the base call runs, and SortMethodViewModelBase
				// ignores a false argument, so the handles are left to their own finalizers.
				base.Dispose(false);
			}
		}
		
		/// <summary>
		/// Implemented by derived classes to add the native value spValue to the given collection.
		/// </summary>
		protected abstract unsafe void AddCollectionValue(global::System.Collections.ObjectModel.ObservableCollection<global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod> collection, global::std.SortMethodValue* spValue);
		
		/// <summary>
		/// Counterpart of AddCollectionValue that removes spValue from the given collection.
		/// </summary>
		protected abstract unsafe void RemoveCollectionValue(global::System.Collections.ObjectModel.ObservableCollection<global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod> collection, global::std.SortMethodValue* spValue);
		
		[Category("EditableValue")]
		[DisplayName("EnterKeyCommand")]
		public global::System.Windows.Input.ICommand EnterKeyCommand
		{
			// Returns the stored command, which is null after DestroyEnterKeyCommandProperty has
			// run.
			get
			{
				return this.m_EnterKeyCommand;
			}
		}
		
		/// <summary>
		/// Cleanup command when underlying model is destroyed 
		/// </summary>
		private void DestroyEnterKeyCommandProperty()
		{
			// Marks that a property destroyer is running, using the flag inherited from
			// SortMethodViewModelBase.
			this.m_InPropertyDestroyer = true;
			global::System.Windows.Input.ICommand commandOld = this.m_EnterKeyCommand;
			this.m_EnterKeyCommand = null;
			// Raised while the field is already null, so bound views read null before the old
			// command is disposed.
			this.RaisePropertyChanged("EnterKeyCommand");
			global::System.IDisposable disposable = (global::System.IDisposable)(commandOld as global::System.IDisposable);
			
			if (disposable != null)
			{
				disposable.Dispose();
			}
			
			global::System.GC.KeepAlive(this);
		}
		[Category("EditableValue")]
		[DisplayName("DeleteCommand")]
		public global::System.Windows.Input.ICommand DeleteCommand
		{
			get
			{
				return this.m_DeleteCommand;
			}
		}
		
		/// <summary>
		/// Virtual so that EditableSortMethodValue can replace it; that override does not use
		/// _Value.
		/// </summary>
		[Category("EditableValue")]
		public virtual global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod Value
		{
			get
			{
				return _Value;
			}
			
			// Plain field assignment with no PropertyChanged notification.
			set
			{
				_Value = value;
			}
		}
		
		/// <summary>
		/// The U1 marshalling attributes describe this bool as one byte at native boundaries; every
		/// flag below follows the same pattern.
		/// </summary>
		[Category("EditableValue")]
		public global::System.Boolean IsEnabled
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		[Category("EditableValue")]
		public global::System.Boolean IsReadOnly
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		[Category("EditableValue")]
		public global::System.Boolean IsHardLocked
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		[Category("EditableValue")]
		public global::System.Boolean IsSoftLocked
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		[Category("EditableValue")]
		public global::System.Boolean HasSyntaxError
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		[Category("EditableValue")]
		public global::System.Boolean HasValue
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		/// <summary>
		/// The setter swaps the whole collection without raising PropertyChanged, so views bound to
		/// the old instance keep showing it.
		/// </summary>
		[Category("EditableValue")]
		public global::System.Collections.ObjectModel.ObservableCollection<global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod> StandardValues
		{
			get
			{
				return this._StandardValues;
			}
			
			set
			{
				_StandardValues = value;
			}
		}
		
		[Category("EditableValue")]
		public global::System.Boolean UseRecentValues
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		[Category("EditableValue")]
		public global::System.Boolean CanRemoveRecentValues
		{
			[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get;
			[param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set;
		}
		
		/// <summary>
		/// Like StandardValues, it is replaced by reference without any change notification.
		/// </summary>
		[Category("EditableValue")]
		public global::System.Collections.ObjectModel.ObservableCollection<global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod> RecentValues
		{
			get
			{
				return this._RecentValues;
			}
			
			set
			{
				_RecentValues = value;
			}
		}
	}
}
