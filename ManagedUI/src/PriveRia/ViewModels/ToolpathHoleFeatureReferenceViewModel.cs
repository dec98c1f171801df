/*
 * View model for a toolpath hole feature reference that keeps ChangedProperties and
 * ChangedPropertiesMap in step. OnChangedPropertiesCollectionChanged applies each add, remove,
 * replace or reset to the map, then sets IsChangedProperties to whether the map is non-empty and
 * announces the map again. Removing a parent property also removes the entries that depend on it.
 * The Destroy...Property methods clear a field, notify listeners and then dispose the old value.
 */
namespace PriveRia.ViewModels;

using ManagedUI.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Input;

public partial class ToolpathHoleFeatureReferenceViewModel : NativeBackedViewModel
{
  private bool m_IsDisposed;

  private ICommand m_DataGridCellGotFocusCommand;
  
  private ICommand m_DataGridCellLostFocusCommand;
  
  private EditableDoubleViewModel m_Diameter;
  
  private ChangeAtPointValueCollection m_ChangedProperties;
  
  private DragDropProcessor m_DragDrop;
  
  private bool m_IsChangedProperties;
  
  /// <summary>
  /// Keyed by property, with at most one entry for each ChangeAtPointProperty; the values are
  /// stored as object.
  /// </summary>
  private Dictionary<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty, object> m_ChangedPropertiesMap;
  
  [DisplayName("DataGridCellGotFocusCommand")]
  public ICommand DataGridCellGotFocusCommand => this.m_DataGridCellGotFocusCommand;

  private void DestroyDataGridCellGotFocusCommandProperty()
  {
    this.m_InPropertyDestroyer = true;
    // The old command is held in a local so it is disposed only after listeners have seen the
    // field become null.
    ICommand command = this.m_DataGridCellGotFocusCommand;
    this.m_DataGridCellGotFocusCommand = (ICommand) null;
    this.RaisePropertyChanged("DataGridCellGotFocusCommand");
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
    // Only commands that implement IDisposable are disposed.
    if (command is IDisposable disposable)
      disposable.Dispose();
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
  
  public ChangeAtPointValueCollection ChangedProperties => this.m_ChangedProperties;

  private void DestroyChangedPropertiesProperty()
  {
    this.m_InPropertyDestroyer = true;
    // The collection is disposed after the notification, so bindings let go of it before its items
    // and native handles are released.
    ChangeAtPointValueCollection viewModelBase = this.m_ChangedProperties;
    this.m_ChangedProperties = (ChangeAtPointValueCollection) null;
    this.RaisePropertyChanged("ChangedProperties");
    viewModelBase?.Dispose();
    GC.KeepAlive(this);
  }

  public bool IsChangedProperties
  {
    [return: MarshalAs(UnmanagedType.U1)] get => this.m_IsChangedProperties;
    [param: MarshalAs(UnmanagedType.U1)] set
    {
      // Setting the current value again returns early, so no PropertyChanged event is raised.
      if (value == this.m_IsChangedProperties)
        return;
      this.m_IsChangedProperties = value;
      this.RaisePropertyChanged("IsChangedProperties");
    }
  }

  public Dictionary<ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty, object> ChangedPropertiesMap
  {
    get => this.m_ChangedPropertiesMap;
    // The private setter notifies even when the same dictionary is assigned again.
    private set
    {
      this.m_ChangedPropertiesMap = value;
      this.RaisePropertyChanged("ChangedPropertiesMap");
    }
  }

  public DragDropProcessor DragDrop
  {
    get => this.m_DragDrop;
    // DragDrop raises no notification when it is set.
    set => this.m_DragDrop = value;
  }
  
  private void OnChangedPropertiesCollectionChanged(
    object sender,
    NotifyCollectionChangedEventArgs e)
  {
    // Move is not handled, so a reorder leaves the map as it was; the count update below still
    // runs.
    switch (e.Action)
    {
      case NotifyCollectionChangedAction.Add:
        foreach (ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel newItem in e.NewItems)
          this.AddChangedPropertyToDictionary(newItem.Value);
        break;
      case NotifyCollectionChangedAction.Remove:
        foreach (ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel oldItem in e.OldItems)
          this.RemoveChangedPropertyFromDictionary(oldItem.Value);
        break;
      case NotifyCollectionChangedAction.Replace:
        // For a replace, old values are removed before new ones are added, so swapping an item for
        // one with the same property leaves that key present.
        foreach (ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel oldItem in e.OldItems)
          this.RemoveChangedPropertyFromDictionary(oldItem.Value);
        foreach (ToolpathHoleFeatureReferenceViewModel.ChangeAtPointPropertyValueViewModel newItem in e.NewItems)
          this.AddChangedPropertyToDictionary(newItem.Value);
        break;
      case NotifyCollectionChangedAction.Reset:
        // Reset clears the whole map without looking at what is left in the collection.
        this.m_ChangedPropertiesMap.Clear();
        break;
    }
    // For example, removing the only changed item empties the map, so the count is 0 and
    // IsChangedProperties becomes false.
    this.IsChangedProperties = this.m_ChangedPropertiesMap.Count > 0;
    // The map is changed in place and not through its setter, so it is announced here by hand.
    this.RaisePropertyChanged("ChangedPropertiesMap");
  }
  
  private void RemoveChangedPropertyFromDictionary(
    ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty changedProperty)
  {
    // Dictionary.Remove on a missing key returns false and does nothing, so the key need not be
    // present.
    this.m_ChangedPropertiesMap.Remove(changedProperty);
    // Dependent keys go with their parent: removing Coolant also removes Flood, Mist and Tool,
    // removing ManualEntry also removes ApplyTextAt, InsertTextAs and ManualText, and removing
    // CannedText also removes NumberCommands.
    switch (changedProperty)
    {
      case ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.ManualEntry:
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.ApplyTextAt);
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.InsertTextAs);
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.ManualText);
        break;
      case ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.CannedText:
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.NumberCommands);
        break;
      case ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.Coolant:
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.Flood);
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.Mist);
        this.m_ChangedPropertiesMap.Remove(ToolpathHoleFeatureReferenceViewModel.ChangeAtPointProperty.Tool);
        break;
    }
    GC.KeepAlive(this);
  }

  /// <summary>
  /// base.Dispose is called from a finally block on both paths, so the base cleanup always runs.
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
        if (!this.m_IsDisposed)
          this.m_IsDisposed = true;
      }
      finally
      {
        base.Dispose(true);
      }
    }
  }

  public partial class ChangeAtPointPropertyValueViewModel : NativeViewModelBase2
  {
    /// <summary>
    /// Set on the first Dispose(true); later calls leave it as it is.
    /// </summary>
    private bool m_IsDisposed;

    /// <summary>
    /// The base Dispose runs from a finally block on both the finalizer and the explicit path.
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

  /// <summary>
  /// Values are numbered from 0 in declaration order, and each dependent property is listed right
  /// after the parent that RemoveChangedPropertyFromDictionary removes it with.
  /// </summary>
  public enum ChangeAtPointProperty
  {
    JumpHeight,
    Clearance,
    Retract,
    Depth,
    FeedRate,
    Dwell,
    Stop,
    ManualEntry,
    ApplyTextAt,
    InsertTextAs,
    ManualText,
    CannedText,
    NumberCommands,
    Coolant,
    Flood,
    Mist,
    Tool,
  }

  public enum PropertyState
  {
    Enabled,
    Disabled,
  }
  
  public enum StopSetting
  {
    On,
    Off,
  }
}
