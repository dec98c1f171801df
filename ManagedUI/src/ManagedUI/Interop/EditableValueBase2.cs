/*
 * Abstract view model for an editable rotation-axis value that exposes the value, its state flags,
 * two commands, and lists of standard and recent values, all grouped under the EditableValue
 * category for property grids. Derived classes add and remove list entries from native value
 * pointers. Disposal first releases the target of each ValuesObserver field and resets its
 * storage. Next, NativeViewModelBase3 tears down the native model. Only after that are the
 * observer wrappers themselves disposed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using PriveRia.ViewModels;
using std;

namespace ManagedUI.Interop
{
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
	public abstract class EditableValueBase2 : NativeViewModelBase3, IDisposable
	{
		protected abstract unsafe void AddCollectionValue(ObservableCollection<ProcessHoleManagerViewModel.RotationAxis> collection, RotationAxisValue* spValue);

		protected abstract unsafe void RemoveCollectionValue(ObservableCollection<ProcessHoleManagerViewModel.RotationAxis> collection, RotationAxisValue* spValue);

		[Category("EditableValue")]
		[DisplayName("EnterKeyCommand")]
		public ICommand EnterKeyCommand
		{
			get
			{
				return this.m_EnterKeyCommand;
			}
		}

		/// <summary>
		/// Clears the field before notifying, so a binding that reads EnterKeyCommand in its
		/// handler already sees null. It disposes the old command only after the notification, so
		/// no binding is left holding a disposed command.
		/// </summary>
		private void DestroyEnterKeyCommandProperty()
		{
			this.m_InPropertyDestroyer = true;
			ICommand m_EnterKeyCommand = this.m_EnterKeyCommand;
			this.m_EnterKeyCommand = null;
			this.RaisePropertyChanged("EnterKeyCommand");
			IDisposable disposable = m_EnterKeyCommand as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			// Keeps this object reachable to the end of the method, so it cannot be collected
			// while the teardown is still running.
			GC.KeepAlive(this);
		}

		[DisplayName("DeleteCommand")]
		[Category("EditableValue")]
		public ICommand DeleteCommand
		{
			get
			{
				return this.m_DeleteCommand;
			}
		}

		/// <summary>
		/// Derived classes may override this, and EnumEditableValue does so with its own storage,
		/// so in that class m_Value is not what Value returns.
		/// </summary>
		[Category("EditableValue")]
		public virtual ProcessHoleManagerViewModel.RotationAxis Value
		{
			get
			{
				return this.m_Value;
			}
			set
			{
				this.m_Value = value;
			}
		}

		/// <summary>
		/// The U1 marshalling on these flags passes each bool across the native boundary as a
		/// single byte instead of the default four-byte form.
		/// </summary>
		[Category("EditableValue")]
		public bool IsEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public bool IsReadOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public bool IsHardLocked
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public bool IsSoftLocked
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public bool HasSyntaxError
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public bool HasValue
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public ObservableCollection<ProcessHoleManagerViewModel.RotationAxis> StandardValues
		{
			get
			{
				return this.m_StandardValues;
			}
			set
			{
				this.m_StandardValues = value;
			}
		}

		[Category("EditableValue")]
		public bool UseRecentValues
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public bool CanRemoveRecentValues
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		[Category("EditableValue")]
		public ObservableCollection<ProcessHoleManagerViewModel.RotationAxis> RecentValues
		{
			get
			{
				return this.m_RecentValues;
			}
			set
			{
				this.m_RecentValues = value;
			}
		}

		protected virtual string DebuggerDisplay
		{
			get
			{
				string text = "{" + this.Value + "}";
				GC.KeepAlive(this);
				return text;
			}
		}

		/// <summary>
		/// Reads each observer's handle through op_MemberSelection before calling reset, so the
		/// handle released is the one still held in storage.
		/// </summary>
		private unsafe void ReleaseValueObservers()
		{
			// A second Dispose finds the observers already released and does nothing here.
			if (this.m_IsDisposed)
			{
				return;
			}
			NativeMethods.ReleaseObserverTarget(this.m_spStandardValuesObserver.op_MemberSelection());
			this.m_spStandardValuesObserver.reset();
			NativeMethods.ReleaseObserverTarget(this.m_spRecentValuesObserver.op_MemberSelection());
			this.m_spRecentValuesObserver.reset();
			if (!this.m_IsDisposed)
			{
				this.m_IsDisposed = true;
			}
		}

		/// <summary>
		/// On the finalizer path only the base is told, and no native state of this class is
		/// touched. On explicit disposal each step sits in a finally, so later steps still run if
		/// an earlier one throws: the observer targets are released, the base destroys the native
		/// model, then the recent and standard observer wrappers are disposed.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(false);
				}
			}
			try
			{
				this.ReleaseValueObservers();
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
						this.m_spRecentValuesObserver.Dispose();
					}
					finally
					{
						try
						{
							this.m_spStandardValuesObserver.Dispose();
						}
						finally
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Private to this class; EnumEditableValue and NativeViewModelBase3 each keep their own
		/// flag of the same name.
		/// </summary>
		private bool m_IsDisposed;

		private ICommand m_EnterKeyCommand;

		private ICommand m_DeleteCommand;

		private ProcessHoleManagerViewModel.RotationAxis m_Value;

		private ObservableCollection<ProcessHoleManagerViewModel.RotationAxis> m_StandardValues;

		private ObservableCollection<ProcessHoleManagerViewModel.RotationAxis> m_RecentValues;

		private readonly ValuesObserver m_spStandardValuesObserver;

		private readonly ValuesObserver m_spRecentValuesObserver;
	}
}
