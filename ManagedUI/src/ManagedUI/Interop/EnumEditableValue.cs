/*
 * Editable value for an enumerated rotation axis whose OnAssignValueCommand sets Value by parsing
 * text against the type of the current Value. Disposal sets its own flag and then always hands on
 * to EditableValueBase2, on both the explicit and the finalizer path.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows.Input;
using PriveRia.ViewModels;

namespace ManagedUI.Interop
{
	public partial class EnumEditableValue : EditableValueBase2
	{
		[Browsable(false)]
		[DisplayName("AssignValueCommand")]
		public ICommand AssignValueCommand
		{
			get
			{
				return this.m_AssignValueCommand;
			}
		}

		private void DestroyAssignValueCommandProperty()
		{
			this.m_InPropertyDestroyer = true;
			ICommand m_AssignValueCommand = this.m_AssignValueCommand;
			this.m_AssignValueCommand = null;
			this.RaisePropertyChanged("AssignValueCommand");
			IDisposable disposable = m_AssignValueCommand as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			GC.KeepAlive(this);
		}

		public override ProcessHoleManagerViewModel.RotationAxis Value { get; set; }

		/// <summary>
		/// Enum.Parse accepts member names and numeric strings, so "1" gives the member whose value
		/// is 1. An unknown name throws ArgumentException and null throws ArgumentNullException,
		/// and in both cases Value is left unchanged.
		/// </summary>
		private void OnAssignValueCommand(string value)
		{
			this.Value = (ProcessHoleManagerViewModel.RotationAxis)Enum.Parse(this.Value.GetType(), value);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The return inside the try still runs base.Dispose(true) through the finally.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (!this.m_IsDisposed)
					{
						this.m_IsDisposed = true;
					}
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			try
			{
			}
			finally
			{
				base.Dispose(false);
			}
		}

		private bool m_IsDisposed;

		private ICommand m_AssignValueCommand;
	}
}
