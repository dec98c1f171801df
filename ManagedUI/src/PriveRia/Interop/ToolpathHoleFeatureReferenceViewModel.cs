/*
 * Shows one hole feature from the host as a bindable row. The constructor sets up two focus
 * commands, the diameter editor and the ChangedPropertyList, and fills ChangedPropertiesMap from
 * the list's current items. It then follows the list's CollectionChanged, so the map and the
 * IsChangedProperties flag keep step with the list. Each setter for an owned value registers
 * itself with the base and disposes the value it replaces.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ManagedUI.Interop;

namespace PriveRia.Interop
{
    public partial class ToolpathHoleFeatureReferenceViewModel : NativeModelViewModel
    {
        private bool m_IsDisposed;
        private ICommand m_DataGridCellGotFocusCommand;
        private ICommand m_DataGridCellLostFocusCommand;
        private EditableDoubleViewModel m_Diameter;
        private ChangedPropertyList m_ChangedProperties;
        private DragDropProcessor m_DragDrop;
        private bool m_IsChangedProperties;
        /// <summary>
        /// Keyed by property; each value is boxed as whatever type AddChangedPropertyToDictionary
        /// picks for that key.
        /// </summary>
        private Dictionary<ChangeAtPointProperty, object> m_ChangedPropertiesMap;

        /// <summary>
        /// The row of one host feature: its diameter, the properties changed at its point with the
        /// map of their values, and the cell focus notices.
        /// </summary>
        public unsafe ToolpathHoleFeatureReferenceViewModel(IToolpathHoleFeatureReference* model)
            : base(model)
        {
            // RawNativeModel is read when the command runs, not here, and is passed to
            // Host.NotifyFocus with true for gaining focus and false for losing it.
            DataGridCellGotFocusCommand = new RelayCommand(() => Host.NotifyFocus((IObservableModelProxy*)RawNativeModel, true));
            DataGridCellLostFocusCommand = new RelayCommand(() => Host.NotifyFocus((IObservableModelProxy*)RawNativeModel, false));
            Diameter = new EditableDoubleViewModel(&model->Diameter);
            // Created before the list so the loop below can fill it from the items already
            // present.
            ChangedPropertiesMap = new Dictionary<ChangeAtPointProperty, object>();
            // ChangedProperties is assigned only inside this callback, and both the loop and the
            // subscription below read it.
            InvokeCollectionSetter(properties => ChangedProperties = properties, (NativeCollectionSource*)model->ChangedProperties);
            foreach (ChangeAtPointPropertyValueViewModel item in ChangedProperties)
            {
                AddChangedPropertyToDictionary(item.Value);
            }
            // The flag is set from this first fill. The handler attached next keeps the flag and
            // the map current for later changes, so each item already present enters the map only
            // once.
            IsChangedProperties = m_ChangedPropertiesMap.Count > 0;
            ((INotifyCollectionChanged)ChangedProperties).CollectionChanged += OnChangedPropertiesCollectionChanged;
        }

        [DisplayName("DataGridCellGotFocus")]
        public ICommand DataGridCellGotFocusCommand
        {
            get
            {
                return m_DataGridCellGotFocusCommand;
            }
            private set
            {
                if (value != null)
                {
                    // Each non-null assignment registers another destroyer; when called with null,
                    // that destroyer runs this setter again and disposes whatever command is held
                    // then.
                    RegisterCommandDestroyer(command => DataGridCellGotFocusCommand = command);
                }
                ICommand oldCommand = m_DataGridCellGotFocusCommand;
                if (oldCommand != value)
                {
                    m_DataGridCellGotFocusCommand = value;
                    // The change notice goes out before the old command is disposed, so handlers
                    // see the new command while the old one is still usable.
                    RaisePropertyChanged("DataGridCellGotFocusCommand");
                    IDisposable disposable = oldCommand as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        [DisplayName("DataGridCellLostFocus")]
        public ICommand DataGridCellLostFocusCommand
        {
            get
            {
                return m_DataGridCellLostFocusCommand;
            }
            private set
            {
                if (value != null)
                {
                    // Same order as the got-focus setter: register, swap, notify, then dispose the
                    // old command.
                    RegisterCommandDestroyer(command => DataGridCellLostFocusCommand = command);
                }
                ICommand oldCommand = m_DataGridCellLostFocusCommand;
                if (oldCommand != value)
                {
                    m_DataGridCellLostFocusCommand = value;
                    RaisePropertyChanged("DataGridCellLostFocusCommand");
                    IDisposable disposable = oldCommand as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        public EditableDoubleViewModel Diameter
        {
            get
            {
                return m_Diameter;
            }
            private set
            {
                // The object casts force a reference comparison and bypass any == operator
                // EditableDoubleViewModel might define.
                if ((object)value != null)
                {
                    RegisterDoubleDestroyer(diameter => Diameter = diameter);
                }
                EditableDoubleViewModel oldDiameter = m_Diameter;
                if ((object)oldDiameter != (object)value)
                {
                    m_Diameter = value;
                    RaisePropertyChanged("Diameter");
                    if ((object)oldDiameter != null)
                    {
                        oldDiameter.Dispose();
                    }
                }
            }
        }

        public ChangedPropertyList ChangedProperties
        {
            get
            {
                return m_ChangedProperties;
            }
            private set
            {
                if (value != null)
                {
                    // A replaced list is disposed after the notice, which releases its native
                    // handles and disposes its items.
                    RegisterValueDestroyer(properties => ChangedProperties = properties);
                }
                ChangedPropertyList oldProperties = m_ChangedProperties;
                if (oldProperties != value)
                {
                    m_ChangedProperties = value;
                    RaisePropertyChanged("ChangedProperties");
                    if (oldProperties != null)
                    {
                        oldProperties.Dispose();
                    }
                }
            }
        }

        public bool IsChangedProperties
        {
            get
            {
                return m_IsChangedProperties;
            }
            set
            {
                // Raises the event only on a real change, so recounting after each collection
                // change stays quiet when the answer is the same.
                if (value != m_IsChangedProperties)
                {
                    m_IsChangedProperties = value;
                    RaisePropertyChanged("IsChangedProperties");
                }
            }
        }

        public Dictionary<ChangeAtPointProperty, object> ChangedPropertiesMap
        {
            get
            {
                return m_ChangedPropertiesMap;
            }
            private set
            {
                // Unlike the other setters, this one raises the event even when the same
                // dictionary is assigned again.
                m_ChangedPropertiesMap = value;
                RaisePropertyChanged("ChangedPropertiesMap");
            }
        }

        public DragDropProcessor DragDrop
        {
            get
            {
                return m_DragDrop;
            }
            set
            {
                // A plain field with no change notification, so bindings don't see a new
                // processor.
                m_DragDrop = value;
            }
        }

        private void OnChangedPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Add and Remove touch only the affected keys. Replace removes the old items'
                    // keys and then adds the new ones, so an item swapped for one with the same
                    // property keeps its key with the fresh value.
                    foreach (ChangeAtPointPropertyValueViewModel item in e.NewItems)
                    {
                        AddChangedPropertyToDictionary(item.Value);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ChangeAtPointPropertyValueViewModel item in e.OldItems)
                    {
                        RemoveChangedPropertyFromDictionary(item.Value);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (ChangeAtPointPropertyValueViewModel item in e.OldItems)
                    {
                        RemoveChangedPropertyFromDictionary(item.Value);
                    }
                    foreach (ChangeAtPointPropertyValueViewModel item in e.NewItems)
                    {
                        AddChangedPropertyToDictionary(item.Value);
                    }
                    break;
                // Reset empties the map without reading the list again. Move matches no case and
                // leaves the map as it is.
                case NotifyCollectionChangedAction.Reset:
                    m_ChangedPropertiesMap.Clear();
                    break;
            }
            IsChangedProperties = m_ChangedPropertiesMap.Count > 0;
            // Raised by hand because the dictionary was changed in place and its reference is
            // unchanged.
            RaisePropertyChanged("ChangedPropertiesMap");
        }

        private void RemoveChangedPropertyFromDictionary(ChangeAtPointProperty changedProperty)
        {
            // Removing a parent property also drops its dependent keys: taking Coolant out, for
            // example, removes Coolant, Flood, Mist and Tool, four keys in all. Dictionary.Remove
            // ignores keys that are missing.
            m_ChangedPropertiesMap.Remove(changedProperty);
            switch (changedProperty)
            {
                case ChangeAtPointProperty.ManualEntry:
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.ApplyTextAt);
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.InsertTextAs);
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.ManualText);
                    break;
                case ChangeAtPointProperty.CannedText:
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.NumberCommands);
                    break;
                case ChangeAtPointProperty.Coolant:
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.Flood);
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.Mist);
                    m_ChangedPropertiesMap.Remove(ChangeAtPointProperty.Tool);
                    break;
            }
        }

        /// <summary>
        /// Puts the key with the value the host feature holds for it: a number for the first six, the
        /// text for the manual and canned text, an int for the coolant kinds and the matching enum for
        /// the other states. A key already there takes the new value.
        /// </summary>
        private unsafe void AddChangedPropertyToDictionary(ChangeAtPointProperty changedProperty)
        {
            IToolpathHoleFeatureReference* feature = RawNativeModel;
            // The state is read for every key, and Numbers only for keys 0 to 5, so both arrays
            // are indexed by the enum's numeric value.
            int state = feature->States[(int)changedProperty];
            // Example: Stop is 6, so a state of 1 stores StopSetting.Off. Coolant is 13 and
            // matches none of the named cases, so a state of 0 stores PropertyState.Enabled. Flood
            // keeps the raw int.
            m_ChangedPropertiesMap[changedProperty] = changedProperty switch
            {
                <= ChangeAtPointProperty.Dwell => feature->Numbers[(int)changedProperty],
                ChangeAtPointProperty.Stop => (StopSetting)state,
                ChangeAtPointProperty.ApplyTextAt => (ChangeAtPointModalViewModel.NCLocation)state,
                ChangeAtPointProperty.InsertTextAs => (ChangeAtPointModalViewModel.TextType)state,
                ChangeAtPointProperty.ManualText => Host.GetText(feature->ManualText),
                ChangeAtPointProperty.CannedText => Host.GetText(feature->CannedText),
                ChangeAtPointProperty.Flood or ChangeAtPointProperty.Mist or ChangeAtPointProperty.Tool => state,
                _ => (PropertyState)state,
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Marks this level disposed, and then base.Dispose(true) runs the base teardown in
                // the finally; a call with false goes straight to the base.
                try
                {
                    if (!m_IsDisposed)
                    {
                        m_IsDisposed = true;
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        public partial class ChangeAtPointPropertyValueViewModel : NativeModelViewModel2
        {
            public unsafe ChangeAtPointPropertyValueViewModel(NativeModel* model)
                : base(model)
            {
            }

            /// <summary>
            /// The property its host model names.
            /// </summary>
            public unsafe ChangeAtPointProperty Value => (ChangeAtPointProperty)RawNativeModel->Property;

            /// <summary>
            /// Forwards both cases unchanged to NativeModelViewModel2.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The numbers index the feature's States array and, up to Dwell, its Numbers array, and
        /// Dwell also bounds the numeric case in AddChangedPropertyToDictionary. Renumbering
        /// therefore changes which host slot each key reads.
        /// </summary>
        public enum ChangeAtPointProperty
        {
            JumpHeight = 0,
            Clearance = 1,
            Retract = 2,
            Depth = 3,
            FeedRate = 4,
            Dwell = 5,
            Stop = 6,
            ManualEntry = 7,
            ApplyTextAt = 8,
            InsertTextAs = 9,
            ManualText = 10,
            CannedText = 11,
            NumberCommands = 12,
            Coolant = 13,
            Flood = 14,
            Mist = 15,
            Tool = 16,
        }

        /// <summary>
        /// AddChangedPropertyToDictionary casts raw host states to this enum and to StopSetting, so
        /// the numbers, not the names, decide the meaning.
        /// </summary>
        public enum PropertyState
        {
            Enabled = 0,
            Disabled = 1,
        }

        public enum StopSetting
        {
            On = 0,
            Off = 1,
        }
    }
}
