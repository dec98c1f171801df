/*
 * View model for a process hole operation reference with two data-grid focus commands and editable
 * IsEdited, Diameter and ZDepth values. Each Destroy...Property method tears down one property in
 * the same order: it sets m_InPropertyDestroyer, clears the field, raises PropertyChanged, and
 * only then disposes the old value. Dispose marks the instance disposed and always passes on to
 * the base Dispose.
 */
namespace PriveRia.ViewModels;

using ManagedUI.Interop;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Input;

public partial class ProcessHoleOperationReferenceViewModel : ProcessHoleOperationViewModelBase
{
  private bool m_IsDisposed;
  
  private ICommand m_DataGridCellGotFocusCommand;
  
  private ICommand m_DataGridCellLostFocusCommand;
  
  private EditableBoolViewModel m_IsEdited;
  
  private EditableDoubleViewModel m_Diameter;
  
  private EditableDoubleViewModel m_ZDepth;
  
  [DisplayName("DataGridCellGotFocusCommand")]
  public ICommand DataGridCellGotFocusCommand => this.m_DataGridCellGotFocusCommand;

  private void DestroyDataGridCellGotFocusCommandProperty()
  {
    this.m_InPropertyDestroyer = true;
    // The old command is held in a local so it can be disposed after bindings have seen the field
    // set to null.
    ICommand command = this.m_DataGridCellGotFocusCommand;
    this.m_DataGridCellGotFocusCommand = (ICommand) null;
    // Listeners are told first, so a binding that reads the property back gets null and not an
    // object about to be disposed.
    this.RaisePropertyChanged("DataGridCellGotFocusCommand");
    // ICommand need not be disposable, so only commands that implement IDisposable are disposed.
    if (command is IDisposable disposable)
      disposable.Dispose();
    GC.KeepAlive(this);
  }
  
  [DisplayName("DataGridCellLostFocusCommand")]
  public ICommand DataGridCellLostFocusCommand => this.m_DataGridCellLostFocusCommand;

  private void DestroyDataGridCellLostFocusCommandProperty()
  {
    this.m_InPropertyDestroyer = true;
    ICommand command = this.m_DataGridCellLostFocusCommand;
    this.m_DataGridCellLostFocusCommand = (ICommand) null;
    this.RaisePropertyChanged("DataGridCellLostFocusCommand");
    if (command is IDisposable disposable)
      disposable.Dispose();
    GC.KeepAlive(this);
  }
  
  private void DestroyIsEditedProperty()
  {
    this.m_InPropertyDestroyer = true;
    EditableBoolViewModel viewModelBase = this.m_IsEdited;
    this.m_IsEdited = (EditableBoolViewModel) null;
    this.RaisePropertyChanged("IsEdited");
    // A null field just skips disposal; the notification is raised anyway.
    viewModelBase?.Dispose();
    GC.KeepAlive(this);
  }
  
  private void DestroyDiameterProperty()
  {
    this.m_InPropertyDestroyer = true;
    EditableDoubleViewModel viewModelBase = this.m_Diameter;
    this.m_Diameter = (EditableDoubleViewModel) null;
    this.RaisePropertyChanged("Diameter");
    viewModelBase?.Dispose();
    GC.KeepAlive(this);
  }
  
  private void DestroyZDepthProperty()
  {
    this.m_InPropertyDestroyer = true;
    EditableDoubleViewModel viewModelBase = this.m_ZDepth;
    this.m_ZDepth = (EditableDoubleViewModel) null;
    this.RaisePropertyChanged("ZDepth");
    viewModelBase?.Dispose();
    GC.KeepAlive(this);
  }
  
  /// <summary>
  /// Both branches call base.Dispose from a finally block, so the base cleanup runs even if this
  /// class's own step throws.
  /// </summary>
  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (!disposing)
    {
      try
      {
      }
      finally
      {
        base.Dispose(false);
      }
    }
    else
    {
      try
      {
        // A repeated Dispose(true) finds the flag already set and leaves it unchanged; the base is
        // still called each time.
        if (!this.m_IsDisposed)
          this.m_IsDisposed = true;
      }
      finally
      {
        base.Dispose(true);
      }
    }
  }
}
