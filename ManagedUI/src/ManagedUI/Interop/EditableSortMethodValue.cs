/*
 * Specialises the editable value for the sort method enum by adding a command slot for assigning a
 * value from text. OnAssignValueCommand parses the text into a SortMethod and stores it in Value.
 * Value is overridden here by an auto-property, so reads and writes through Value use this class's
 * own backing field instead of the base _Value. Dispose marks this level as disposed and then
 * always chains to the base cleanup.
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
	
	
	public abstract class EditableSortMethodValue : global::ManagedUI.Interop.EditableValueBase
	{
		/// <summary>
		/// Separate from the base class's private flag of the same name; it only records that this
		/// level has seen a disposing call.
		/// </summary>
		private global::System.Boolean m_IsDisposed;
		private global::System.Windows.Input.ICommand m_AssignValueCommand;
		
		/// <summary>
		/// Removes the associated unmanaged pointers and observers from memory
		/// </summary>
		/// <param name="disposing">whether or not the object is disposing</param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
		{
			// The finally block guarantees that the base chain, which releases the observers and
			// native handles, runs after this level's step.
			try
			{
				if (disposing)
				{
					if (this.m_IsDisposed == false)
					{
						this.m_IsDisposed = true;
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		
		/// <summary>
		/// Cleanup command when underlying model is destroyed 
		/// </summary>
		private void DestroyAssignValueCommandProperty()
		{
			// Protected flag inherited from SortMethodViewModelBase, set before the command is
			// cleared.
			this.m_InPropertyDestroyer = true;
			global::System.Windows.Input.ICommand commandOld = this.m_AssignValueCommand;
			this.m_AssignValueCommand = null;
			// Listeners learn that the command is null before the old command is disposed, so
			// bindings stop using it first.
			this.RaisePropertyChanged("AssignValueCommand");
			// The as cast yields null for commands that are not IDisposable, and those are simply
			// dropped.
			global::System.IDisposable disposable = (global::System.IDisposable)(commandOld as global::System.IDisposable);
			
			if (disposable != null)
			{
				disposable.Dispose();
			}
			
			global::System.GC.KeepAlive(this);
		}
		[Browsable(false)]
		[DisplayName("AssignValueCommand")]
		public global::System.Windows.Input.ICommand AssignValueCommand
		{
			get
			{
				return this.m_AssignValueCommand;
			}
		}
		
		public override global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod Value
		{
			get;
			set;
		}
		
		private void OnAssignValueCommand(global::System.String value)
		{
			// Enum.Parse needs the exact member name, compared case-sensitively, or a numeric
			// string: "ByTool" gives SortMethod.ByTool, an unknown name throws ArgumentException,
			// and null throws ArgumentNullException.
			this.Value = (global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod)((global::System.Enum)Enum.Parse(
				((global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod)global::PriveRia.ViewModels.ProcessHoleManagerViewModel.SortMethod.ByTool).GetType(), value));
			
			global::System.GC.KeepAlive(this);
		}
	}
}
