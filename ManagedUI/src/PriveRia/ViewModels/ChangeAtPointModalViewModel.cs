/*
 * View model layered on NativeViewModelBase that exposes four commands and toggle-and-value pairs
 * for jump height, clearance, retract, depth, feed rate and dwell, plus a stop toggle. It also
 * exposes manual text, the canned-text and coolant collections, and a tri-state
 * ChangeSettingsState derived from the seven toggles. OnChangeSettingsValuePropertyChanged turns a
 * change to any toggle's Value into a ChangeSettingsState notification, and Unhook detaches it
 * before the base releases the native handles. Each Destroy method clears one field, notifies
 * bindings, and then disposes the old value.
 */
namespace PriveRia.ViewModels
{
    using QuameFen.MVVM;
    using ZalvoBex.ViewModels.Toolpath;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using msclr.interop;
    using ManagedUI.Interop;

    public partial class ChangeAtPointModalViewModel : global::ManagedUI.Interop.NativeViewModelBase
    {
        /// <summary>
        /// Values for ApplyTextAt, set by member name in OnEnumApplyTextAtCommand.
        /// </summary>
        public enum NCLocation
        {
            Before,
            With,
            After
        }

        /// <summary>
        /// Values for InsertTextAs, set by member name in OnEnumInsertTextAsCommand.
        /// </summary>
        public enum TextType
        {
            Comment,
            Code
        }

        private bool m_IsDisposed = false;

        private ICommand m_EnumApplyTextAtCommand;

        private ICommand m_EnumInsertTextAsCommand;

        private ICommand m_AddCannedTextCommand;

        private ICommand m_RemoveCannedTextCommand;

        private EditableBoolViewModel m_ChangeJumpHeight;

        private EditableDoubleViewModel m_JumpHeight;

        private EditableBoolViewModel m_ChangeClearance;

        private EditableDoubleViewModel m_Clearance;

        private EditableBoolViewModel m_ChangeRetract;

        private EditableDoubleViewModel m_Retract;

        private EditableBoolViewModel m_ChangeDepth;

        private EditableDoubleViewModel m_Depth;

        private EditableBoolViewModel m_ChangeFeedRate;

        private EditableDoubleViewModel m_FeedRate;

        private EditableBoolViewModel m_ChangeDwell;

        private EditableDoubleViewModel m_Dwell;

        private EditableBoolViewModel m_ChangeStop;

        private EditableStringViewModel m_ManualText;

        private CannedTextReferenceViewModelCollection m_CannedText;

        private CannedTextOptionReferenceViewModelCollection m_CannedTextOptions;

        private CoolantReferenceViewModelCollection m_Coolant;

        /// <summary>
        /// Overwritten on every read of ChangeSettingsState; the getter never uses a previous value
        /// from it.
        /// </summary>
        private bool? m_ChangeSettingsState;

        /// <summary>
        /// Element type is the NCLocation nested in CannedTextReferenceViewModel, a separate type
        /// from this class's NCLocation.
        /// </summary>
        IEnumerable<CannedTextReferenceViewModel.NCLocation> m_NCLocations;
    
        /// <summary>
        /// Detaches OnChangeSettingsValuePropertyChanged from all seven toggles so they no longer
        /// call back into this object; any toggle that is null is skipped.
        /// </summary>
        private void Unhook()
        {
            if (this.ChangeJumpHeight != null) this.ChangeJumpHeight.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
            if (this.ChangeClearance != null) this.ChangeClearance.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
            if (this.ChangeRetract != null) this.ChangeRetract.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
            if (this.ChangeDepth != null) this.ChangeDepth.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
            if (this.ChangeFeedRate != null) this.ChangeFeedRate.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
            if (this.ChangeDwell != null) this.ChangeDwell.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
            if (this.ChangeStop != null) this.ChangeStop.PropertyChanged -= this.OnChangeSettingsValuePropertyChanged;
        }

        #region Commands
        [global::System.ComponentModel.DisplayNameAttribute("EnumApplyTextAtCommand")]
        public ICommand EnumApplyTextAtCommand 
        { 
            get 
            { 
                return m_EnumApplyTextAtCommand; 
            } 
        }

        /// <summary>
        /// Clears the field before raising PropertyChanged, so a binding that re-reads
        /// EnumApplyTextAtCommand gets null rather than the object about to be disposed. The old
        /// value is then disposed if it implements IDisposable; a using on null does nothing, so
        /// any other value is simply dropped.
        /// </summary>
        void DestroyEnumApplyTextAtCommandProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_EnumApplyTextAtCommand;
            this.m_EnumApplyTextAtCommand = null;
            this.RaisePropertyChanged("EnumApplyTextAtCommand");
            using (d as IDisposable)
            {
            }
        }

        #endregion
        #region Commands
        [global::System.ComponentModel.DisplayNameAttribute("EnumInsertTextAsCommand")]
        public ICommand EnumInsertTextAsCommand 
        { 
            get 
            { 
                return m_EnumInsertTextAsCommand; 
            } 
        }

        /// <summary>
        /// Same clear, notify, then dispose order as DestroyEnumApplyTextAtCommandProperty.
        /// </summary>
        void DestroyEnumInsertTextAsCommandProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_EnumInsertTextAsCommand;
            this.m_EnumInsertTextAsCommand = null;
            this.RaisePropertyChanged("EnumInsertTextAsCommand");
            using (d as IDisposable)
            {
            }
        }

        #endregion
        #region Commands
        [global::System.ComponentModel.DisplayNameAttribute("AddCannedTextCommand")]
        public ICommand AddCannedTextCommand 
        { 
            get 
            { 
                return m_AddCannedTextCommand; 
            } 
        }

        /// <summary>
        /// Same order again: clear the field, notify AddCannedTextCommand, then dispose the old
        /// command.
        /// </summary>
        void DestroyAddCannedTextCommandProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_AddCannedTextCommand;
            this.m_AddCannedTextCommand = null;
            this.RaisePropertyChanged("AddCannedTextCommand");
            using (d as IDisposable)
            {
            }
        }

        #endregion
        #region Commands
        [global::System.ComponentModel.DisplayNameAttribute("RemoveCannedTextCommand")]
        public ICommand RemoveCannedTextCommand 
        { 
            get 
            { 
                return m_RemoveCannedTextCommand; 
            } 
        }

        /// <summary>
        /// Same order for RemoveCannedTextCommand.
        /// </summary>
        void DestroyRemoveCannedTextCommandProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_RemoveCannedTextCommand;
            this.m_RemoveCannedTextCommand = null;
            this.RaisePropertyChanged("RemoveCannedTextCommand");
            using (d as IDisposable)
            {
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Like the command destroyers, the field is nulled before the notification and disposed
        /// after it; every toggle and value destroyer below repeats this.
        /// </summary>
        void DestroyChangeJumpHeightProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeJumpHeight;
            this.m_ChangeJumpHeight = null;
            this.RaisePropertyChanged("ChangeJumpHeight");
            using (d as IDisposable)
            {
            }
        }

        void DestroyJumpHeightProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_JumpHeight;
            this.m_JumpHeight = null;
            this.RaisePropertyChanged("JumpHeight");
            using (d as IDisposable)
            {
            }
        }

        void DestroyChangeClearanceProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeClearance;
            this.m_ChangeClearance = null;
            this.RaisePropertyChanged("ChangeClearance");
            using (d as IDisposable)
            {
            }
        }

        void DestroyClearanceProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_Clearance;
            this.m_Clearance = null;
            this.RaisePropertyChanged("Clearance");
            using (d as IDisposable)
            {
            }
        }

        void DestroyChangeRetractProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeRetract;
            this.m_ChangeRetract = null;
            this.RaisePropertyChanged("ChangeRetract");
            using (d as IDisposable)
            {
            }
        }

        void DestroyRetractProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_Retract;
            this.m_Retract = null;
            this.RaisePropertyChanged("Retract");
            using (d as IDisposable)
            {
            }
        }

        void DestroyChangeDepthProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeDepth;
            this.m_ChangeDepth = null;
            this.RaisePropertyChanged("ChangeDepth");
            using (d as IDisposable)
            {
            }
        }

        void DestroyDepthProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_Depth;
            this.m_Depth = null;
            this.RaisePropertyChanged("Depth");
            using (d as IDisposable)
            {
            }
        }

        void DestroyChangeFeedRateProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeFeedRate;
            this.m_ChangeFeedRate = null;
            this.RaisePropertyChanged("ChangeFeedRate");
            using (d as IDisposable)
            {
            }
        }

        void DestroyFeedRateProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_FeedRate;
            this.m_FeedRate = null;
            this.RaisePropertyChanged("FeedRate");
            using (d as IDisposable)
            {
            }
        }

        void DestroyChangeDwellProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeDwell;
            this.m_ChangeDwell = null;
            this.RaisePropertyChanged("ChangeDwell");
            using (d as IDisposable)
            {
            }
        }

        void DestroyDwellProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_Dwell;
            this.m_Dwell = null;
            this.RaisePropertyChanged("Dwell");
            using (d as IDisposable)
            {
            }
        }

        /// <summary>
        /// ChangeStop is one of the seven toggles that ChangeSettingsState reads and Unhook
        /// detaches.
        /// </summary>
        void DestroyChangeStopProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ChangeStop;
            this.m_ChangeStop = null;
            this.RaisePropertyChanged("ChangeStop");
            using (d as IDisposable)
            {
            }
        }

        /// <summary>
        /// ManualText follows the same clear, notify, dispose order.
        /// </summary>
        void DestroyManualTextProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_ManualText;
            this.m_ManualText = null;
            this.RaisePropertyChanged("ManualText");
            using (d as IDisposable)
            {
            }
        }
        #endregion

        public CannedTextReferenceViewModelCollection CannedText
        {
            get
            {
                return m_CannedText;
            }
        }

        /// <summary>
        /// The collection destroyers use the same order; a collection is disposed only if it
        /// implements IDisposable.
        /// </summary>
        void DestroyCannedTextProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_CannedText;
            this.m_CannedText = null;
            this.RaisePropertyChanged("CannedText");
            using (d as IDisposable)
            {
            }
        }

        public CannedTextOptionReferenceViewModelCollection CannedTextOptions
        {
            get
            {
                return m_CannedTextOptions;
            }
        }

        void DestroyCannedTextOptionsProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_CannedTextOptions;
            this.m_CannedTextOptions = null;
            this.RaisePropertyChanged("CannedTextOptions");
            using (d as IDisposable)
            {
            }
        }

        public CoolantReferenceViewModelCollection Coolant
        {
            get
            {
                return m_Coolant;
            }
        }

        void DestroyCoolantProperty()
        {
            this.m_InPropertyDestroyer = true;
            var d = this.m_Coolant;
            this.m_Coolant = null;
            this.RaisePropertyChanged("Coolant");
            using (d as IDisposable)
            {
            }
        }
        
        /// <summary>
        /// Tri-state summary of the seven toggles, each Value read as false when null. If none is
        /// set, anyChanged stays false and the result is false; if all seven are true, the result
        /// is true. With three of seven true, anyChanged is true and allChanged false, so the
        /// result stays null. Every toggle must be non-null here, or reading setting.Value throws.
        /// </summary>
        public bool? ChangeSettingsState
        {
            get
            {
                this.m_ChangeSettingsState = null;
                bool anyChanged = false;
                bool allChanged = true;
                foreach (EditableBoolViewModel setting in new[] { this.ChangeJumpHeight, this.ChangeClearance, this.ChangeRetract, this.ChangeDepth, this.ChangeFeedRate, this.ChangeDwell, this.ChangeStop })
                {
                    bool isChanged = setting.Value.GetValueOrDefault();
                    anyChanged |= isChanged;
                    allChanged &= isChanged;
                }

                if (!anyChanged)
                {
                    this.m_ChangeSettingsState = false;
                }
                else if (allChanged)
                {
                    this.m_ChangeSettingsState = true;
                }

                return this.m_ChangeSettingsState;
            }
            set
            {
                // The assigned value is ignored, and the current state decides instead. True
                // clears all seven toggles, while false or mixed (null, read as false) sets all
                // seven, so repeated sets go from mixed to all on, then all off, then all on.
                bool isChanged = this.ChangeSettingsState.GetValueOrDefault(false);
                // If the toggles raise PropertyChanged for Value while hooked, each assignment
                // becomes a ChangeSettingsState notification, so one set may notify up to seven
                // times.
                this.ChangeJumpHeight.Value = !isChanged;
                this.ChangeClearance.Value = !isChanged;
                this.ChangeRetract.Value = !isChanged;
                this.ChangeDepth.Value = !isChanged;
                this.ChangeFeedRate.Value = !isChanged;
                this.ChangeDwell.Value = !isChanged;
                this.ChangeStop.Value = !isChanged;
            }
        }

        public IEnumerable<CannedTextReferenceViewModel.NCLocation> NCLocations
        {
            get
            {
                return this.m_NCLocations;
            }
        }


        /// <summary>
        /// True only when IsMillTurnMachine is false and IsUsingCoolantFromPost is true.
        /// </summary>
        public bool IsCoolantVisible
        {
            get
            {
                return !this.IsMillTurnMachine && this.IsUsingCoolantFromPost;
            }
        }


        /// <summary>
        /// Enum.Parse takes its type from NCLocation.Before, i.e. NCLocation. The command parameter
        /// must name a member exactly, such as "After", or be a numeric string such as "1" for
        /// With; other text throws ArgumentException and null throws ArgumentNullException.
        /// </summary>
        private void OnEnumApplyTextAtCommand(string value)
        {
            this.ApplyTextAt = (NCLocation)Enum.Parse(ChangeAtPointModalViewModel.NCLocation.Before.GetType(), value);
        }

        /// <summary>
        /// Parses the same way into TextType, so "Code" sets InsertTextAs to Code.
        /// </summary>
        private void OnEnumInsertTextAsCommand(string value)
        {
            this.InsertTextAs = (TextType)Enum.Parse(ChangeAtPointModalViewModel.TextType.Comment.GetType(), value);
        }


        /// <summary>
        /// Only a Value change re-raises ChangeSettingsState; notifications for other properties of
        /// the toggles are ignored.
        /// </summary>
        private void OnChangeSettingsValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                this.RaisePropertyChanged("ChangeSettingsState");
            }
        }


        /// <summary>
        /// Unhook runs first so the toggles stop calling back. base.Dispose(true) sits in finally,
        /// so the native handles are released even if Unhook throws. The finalizer path skips
        /// Unhook and passes false, which the base ignores.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Unhook();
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
    }    
}
