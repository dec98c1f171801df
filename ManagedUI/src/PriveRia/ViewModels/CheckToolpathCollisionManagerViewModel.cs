/*
 * Top-level view model for checking toolpath collisions. It holds nine commands, a collection of
 * feature references, and editable settings for clearance, projection, tool and holder display,
 * opacities, and the visibility and color of reachable and unreachable areas. Commands and the
 * feature collection are read through plain getters. The work that is shown here is teardown.
 * Dispose(true) destroys each command and each property through its own method, which clears the
 * field, tells bindings the property changed, and then disposes the old value. Only after that
 * does the base Dispose run.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using ManagedUI.Interop;

namespace PriveRia.ViewModels
{
    /// <summary>
    /// Uses m_InPropertyDestroyer and RaisePropertyChanged, both inherited from its base.
    /// </summary>
    public class CheckToolpathCollisionManagerViewModel : ViewModelBase
    {
        protected override void Dispose(bool disposing)
        {
            // The try/finally makes base.Dispose run even if one of the destroy calls throws. In
            // that case m_IsDisposed stays false, and a later Dispose repeats all the destroy
            // calls.
            try
            {
                if (disposing)
                {
                    // This check makes a second Dispose call a no-op for this class's own state.
                    // The first call tears down every command and property through its Destroy
                    // method.
                    if (!m_IsDisposed)
                    {
                        // Commands are destroyed first, then the properties starting with
                        // Features. Each call raises its own PropertyChanged, so listeners receive
                        // 24 notifications, one per member, in this order.
                        DestroyFeaturesListGotFocusCommandProperty();
                        DestroyFeaturesListLostFocusCommandProperty();
                        DestroyDeleteCommandProperty();
                        DestroyOptimizeProjectionCommandProperty();
                        DestroyResetProjectionCommandProperty();
                        DestroySelectReachableColorCommandProperty();
                        DestroySelectUnreachableShoulderColorCommandProperty();
                        DestroySelectUnreachableShankColorCommandProperty();
                        DestroySelectUnreachableHolderColorCommandProperty();
                        DestroyFeaturesProperty();
                        DestroyHolderClearanceProperty();
                        DestroyToolProjectionProperty();
                        DestroyDisplayToolProperty();
                        DestroyDisplayHolderProperty();
                        DestroyToolOpacityProperty();
                        DestroyShowReachableProperty();
                        DestroyShowUnreachableShoulderProperty();
                        DestroyShowUnreachableShankProperty();
                        DestroyShowUnreachableHolderProperty();
                        DestroyPreviewOpacityProperty();
                        DestroyReachableColorProperty();
                        DestroyUnreachableShoulderColorProperty();
                        DestroyUnreachableShankColorProperty();
                        DestroyUnreachableHolderColorProperty();
                        // Reached only after all 24 destroy calls have returned without throwing.
                        m_IsDisposed = true;
                    }
                }
            }
            finally
            {
                // Receives the same disposing value. On the finalizer path this is the only call
                // with any effect, because the destroy calls sit behind the disposing check.
                base.Dispose(disposing);
            }
        }

        #region ICommand


        /// <summary>
        /// DisplayName sets the label that property grids and similar UIs show. Here it matches the
        /// property name.
        /// </summary>
        [DisplayName("FeaturesListGotFocusCommand")]
        public ICommand FeaturesListGotFocusCommand
        {
            // Returns whatever command is stored, which is null once the matching destroy method
            // has run.
            get
            {
                return m_FeaturesListGotFocusCommand;
            }
        }

        /// <summary>
        /// Every command destroyer follows this sequence: mark the teardown flag, clear the field,
        /// notify, then dispose the old command if it is disposable.
        /// </summary>
        private void DestroyFeaturesListGotFocusCommandProperty()
        {
            // Set before the notification so handlers and overrides can tell the change comes from
            // teardown. Nothing in this class sets it back to false.
            m_InPropertyDestroyer = true;
            var oldValue = m_FeaturesListGotFocusCommand;
            // The field is cleared before the event. A binding that reads the property while
            // handling the event therefore gets null, not the command being destroyed.
            m_FeaturesListGotFocusCommand = null;
            RaisePropertyChanged("FeaturesListGotFocusCommand");
            // ICommand does not extend IDisposable, so only commands whose concrete type
            // implements it are disposed. Others are simply dropped.
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                // Disposal comes after the notification, so handlers still see the old command in
                // an undisposed state.
                asDisposable.Dispose();
            }
            // Keeps this view model reachable until teardown of this member is complete.
            GC.KeepAlive(this);
        }
        [DisplayName("FeaturesListLostFocusCommand")]
        public ICommand FeaturesListLostFocusCommand
        {
            get
            {
                return m_FeaturesListLostFocusCommand;
            }
        }

        private void DestroyFeaturesListLostFocusCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_FeaturesListLostFocusCommand;
            m_FeaturesListLostFocusCommand = null;
            RaisePropertyChanged("FeaturesListLostFocusCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Like the other command getters, this returns null after teardown, so a bound control
        /// ends up with no command.
        /// </summary>
        [DisplayName("DeleteCommand")]
        public ICommand DeleteCommand
        {
            get
            {
                return m_DeleteCommand;
            }
        }

        /// <summary>
        /// Same clear, notify and dispose sequence as the got-focus destroyer, applied to the
        /// delete command.
        /// </summary>
        private void DestroyDeleteCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_DeleteCommand;
            m_DeleteCommand = null;
            RaisePropertyChanged("DeleteCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        [DisplayName("OptimizeProjectionCommand")]
        public ICommand OptimizeProjectionCommand
        {
            get
            {
                return m_OptimizeProjectionCommand;
            }
        }

        /// <summary>
        /// Destroys the projection-optimizing command. The order among the command destroyers only
        /// affects the order of the notifications.
        /// </summary>
        private void DestroyOptimizeProjectionCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_OptimizeProjectionCommand;
            m_OptimizeProjectionCommand = null;
            RaisePropertyChanged("OptimizeProjectionCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        [DisplayName("ResetProjectionCommand")]
        public ICommand ResetProjectionCommand
        {
            get
            {
                return m_ResetProjectionCommand;
            }
        }

        private void DestroyResetProjectionCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ResetProjectionCommand;
            m_ResetProjectionCommand = null;
            RaisePropertyChanged("ResetProjectionCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        [DisplayName("SelectReachableColorCommand")]
        public ICommand SelectReachableColorCommand
        {
            get
            {
                return m_SelectReachableColorCommand;
            }
        }

        private void DestroySelectReachableColorCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_SelectReachableColorCommand;
            m_SelectReachableColorCommand = null;
            RaisePropertyChanged("SelectReachableColorCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        [DisplayName("SelectUnreachableShoulderColorCommand")]
        public ICommand SelectUnreachableShoulderColorCommand
        {
            get
            {
                return m_SelectUnreachableShoulderColorCommand;
            }
        }

        private void DestroySelectUnreachableShoulderColorCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_SelectUnreachableShoulderColorCommand;
            m_SelectUnreachableShoulderColorCommand = null;
            RaisePropertyChanged("SelectUnreachableShoulderColorCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        [DisplayName("SelectUnreachableShankColorCommand")]
        public ICommand SelectUnreachableShankColorCommand
        {
            get
            {
                return m_SelectUnreachableShankColorCommand;
            }
        }

        private void DestroySelectUnreachableShankColorCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_SelectUnreachableShankColorCommand;
            m_SelectUnreachableShankColorCommand = null;
            RaisePropertyChanged("SelectUnreachableShankColorCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        [DisplayName("SelectUnreachableHolderColorCommand")]
        public ICommand SelectUnreachableHolderColorCommand
        {
            get
            {
                return m_SelectUnreachableHolderColorCommand;
            }
        }

        private void DestroySelectUnreachableHolderColorCommandProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_SelectUnreachableHolderColorCommand;
            m_SelectUnreachableHolderColorCommand = null;
            RaisePropertyChanged("SelectUnreachableHolderColorCommand");
            var asDisposable = oldValue as IDisposable;

            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
            GC.KeepAlive(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returned without a null check. After DestroyFeaturesProperty it is null, so anything
        /// bound to it has to tolerate a missing collection.
        /// </summary>
        public FeatureReferenceCollection Features
        {
            get
            {
                return m_Features;
            }
        }

        /// <summary>
        /// Property destroyers call Dispose directly instead of casting to IDisposable, because
        /// each field type has its own Dispose method. The null check skips fields that were never
        /// set.
        /// </summary>
        private void DestroyFeaturesProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_Features;
            m_Features = null;
            RaisePropertyChanged
                ("Features");
            if (oldValue != null)
            {
                // Disposing the collection detaches its native observer and disposes each feature
                // view model in it.
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Double-valued setting torn down with the same clear, notify and dispose sequence.
        /// </summary>
        private void DestroyHolderClearanceProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_HolderClearance;
            m_HolderClearance = null;
            RaisePropertyChanged("HolderClearance");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyToolProjectionProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ToolProjection;
            m_ToolProjection = null;
            RaisePropertyChanged("ToolProjection");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Bool-valued display toggle. Bindings see it become null before its view model is
        /// disposed.
        /// </summary>
        private void DestroyDisplayToolProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_DisplayTool;
            m_DisplayTool = null;
            RaisePropertyChanged
                ("DisplayTool");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyDisplayHolderProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_DisplayHolder;
            m_DisplayHolder = null;
            RaisePropertyChanged
                ("DisplayHolder");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Opacity is held as an editable double, like the clearance and projection settings.
        /// </summary>
        private void DestroyToolOpacityProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ToolOpacity;
            m_ToolOpacity = null;
            RaisePropertyChanged("ToolOpacity");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The four Show toggles are destroyed in the same order they are declared.
        /// </summary>
        private void DestroyShowReachableProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ShowReachable;
            m_ShowReachable = null;
            RaisePropertyChanged
                ("ShowReachable");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyShowUnreachableShoulderProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ShowUnreachableShoulder;
            m_ShowUnreachableShoulder = null;
            RaisePropertyChanged
                ("ShowUnreachableShoulder");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyShowUnreachableShankProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ShowUnreachableShank;
            m_ShowUnreachableShank = null;
            RaisePropertyChanged
                ("ShowUnreachableShank");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyShowUnreachableHolderProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ShowUnreachableHolder;
            m_ShowUnreachableHolder = null;
            RaisePropertyChanged
                ("ShowUnreachableHolder");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Preview opacity is the last double setting to be torn down, just before the colors.
        /// </summary>
        private void DestroyPreviewOpacityProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_PreviewOpacity;
            m_PreviewOpacity = null;
            RaisePropertyChanged("PreviewOpacity");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Color settings are destroyed last, after every toggle and numeric setting.
        /// </summary>
        private void DestroyReachableColorProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_ReachableColor;
            m_ReachableColor = null;
            RaisePropertyChanged("ReachableColor");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyUnreachableShoulderColorProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_UnreachableShoulderColor;
            m_UnreachableShoulderColor = null;
            RaisePropertyChanged("UnreachableShoulderColor");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        private void DestroyUnreachableShankColorProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_UnreachableShankColor;
            m_UnreachableShankColor = null;
            RaisePropertyChanged("UnreachableShankColor");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Final destroy call in Dispose. Once it returns, Dispose sets m_IsDisposed.
        /// </summary>
        private void DestroyUnreachableHolderColorProperty()
        {
            m_InPropertyDestroyer = true;
            var oldValue = m_UnreachableHolderColor;
            m_UnreachableHolderColor = null;
            RaisePropertyChanged("UnreachableHolderColor");
            if (oldValue != null)
            {
                oldValue.Dispose();
            }
            GC.KeepAlive(this);
        }
        #endregion


        #region Private field

        /// <summary>
        /// Guards the destroy sequence in Dispose(bool). It is separate from any disposed flag the
        /// base class keeps.
        /// </summary>
        private bool m_IsDisposed;

        #endregion
        #region Command fields

        /// <summary>
        /// These fields may hold any ICommand implementation. Teardown disposes only the ones that
        /// are disposable.
        /// </summary>
        private ICommand m_FeaturesListGotFocusCommand;
        private ICommand m_FeaturesListLostFocusCommand;
        private ICommand m_DeleteCommand;
        private ICommand m_OptimizeProjectionCommand;
        private ICommand m_ResetProjectionCommand;
        private ICommand m_SelectReachableColorCommand;
        private ICommand m_SelectUnreachableShoulderColorCommand;
        private ICommand m_SelectUnreachableShankColorCommand;
        private ICommand m_SelectUnreachableHolderColorCommand;

        #endregion
        #region Property fields

        /// <summary>
        /// Owned by this view model and disposed in DestroyFeaturesProperty.
        /// </summary>
        private FeatureReferenceCollection                m_Features;
        /// <summary>
        /// Editable numeric settings for holder clearance and tool projection. Opacity uses the
        /// same type further down.
        /// </summary>
        private EditableDoubleViewModel                   m_HolderClearance;
        private EditableDoubleViewModel                   m_ToolProjection;
        /// <summary>
        /// Editable bool settings for showing the tool and the holder.
        /// </summary>
        private EditableBoolViewModel                     m_DisplayTool;
        private EditableBoolViewModel                     m_DisplayHolder;
        private EditableDoubleViewModel                   m_ToolOpacity;
        private EditableBoolViewModel                     m_ShowReachable;
        private EditableBoolViewModel                     m_ShowUnreachableShoulder;
        private EditableBoolViewModel                     m_ShowUnreachableShank;
        private EditableBoolViewModel                     m_ShowUnreachableHolder;
        private EditableDoubleViewModel                   m_PreviewOpacity;
        /// <summary>
        /// Editable color settings for the reachable area and for the three unreachable ones.
        /// </summary>
        private EditableColorViewModel                    m_ReachableColor;
        private EditableColorViewModel                    m_UnreachableShoulderColor;
        private EditableColorViewModel                    m_UnreachableShankColor;
        private EditableColorViewModel                    m_UnreachableHolderColor;

        #endregion
    }
}
