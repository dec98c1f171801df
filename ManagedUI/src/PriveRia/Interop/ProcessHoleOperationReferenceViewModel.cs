/*
 * Builds the row view model for one native operation reference, adding two cell focus commands and
 * three editable values on top of the base operation view model. Each editable value wraps the
 * address of a member inside the native model. Each private setter registers a destroyer so that
 * disposal can set the property back to null. Disposal marks this level as disposed and then runs
 * the base disposal, even if the first step throws.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.Input;
using ManagedUI.Interop;


#pragma warning disable

namespace PriveRia.Interop
{
    public class ProcessHoleOperationReferenceViewModel : ProcessHoleOperationViewModel
    {

        #region Private Fields

        /// <summary>
        /// Disposal flag for this level only; the base classes keep their own.
        /// </summary>
        private bool m_IsDisposed;
        private const string PropertyName_DataGridCellGotFocusCommand = "DataGridCellGotFocusCommand";
        private const string PropertyName_DataGridCellLostFocusCommand = "DataGridCellLostFocusCommand";
        private const string PropertyName_Diameter = "Diameter";
        private const string PropertyName_IsEdited = "IsEdited";
        private const string PropertyName_ZDepth = "ZDepth";

        private System.Windows.Input.ICommand m_DataGridCellGotFocusCommand;

        private System.Windows.Input.ICommand m_DataGridCellLostFocusCommand;

        private EditableBoolViewModel m_IsEdited;

        private EditableDoubleViewModel m_Diameter;

        private EditableDoubleViewModel m_ZDepth;
        #endregion Private Fields

        /// <summary>
        /// The row of one host operation: its edited flag, diameter and Z depth, and the cell focus
        /// notices.
        /// </summary>
        public unsafe ProcessHoleOperationReferenceViewModel( IProcessHoleOperationReference* model )
            : base( model )
        {
            // RawNativeModel is read when a command runs and cast to the proxy interface, so Host
            // receives the same object as a proxy. True marks got focus and false marks lost
            // focus.
            DataGridCellGotFocusCommand = new RelayCommand( () => Host.NotifyFocus( ( IObservableModelProxy* )RawNativeModel, true ) );
            DataGridCellLostFocusCommand = new RelayCommand( () => Host.NotifyFocus( ( IObservableModelProxy* )RawNativeModel, false ) );
            // Each editable view model gets the address of a member inside the native model, so it
            // stays valid only as long as that model does.
            IsEdited = new EditableBoolViewModel( &model->IsEdited );
            Diameter = new EditableDoubleViewModel( &model->Diameter );
            ZDepth = new EditableDoubleViewModel( &model->ZDepth );
        }

        #region Public Properties

        [DisplayName( "DataGridCellGotFocus" )]
        public System.Windows.Input.ICommand DataGridCellGotFocusCommand
        {
            get
            {
                return m_DataGridCellGotFocusCommand;
            }

            private set
            {
                // Set once in the constructor and once with null at disposal, so this registers a
                // single command destroyer.
                if (value != null)
                    RegisterCommandDestroyer( command => DataGridCellGotFocusCommand = command );

                System.Windows.Input.ICommand old = m_DataGridCellGotFocusCommand;
                if ( old != value )
                {
                    m_DataGridCellGotFocusCommand = value;
                    RaisePropertyChanged( PropertyName_DataGridCellGotFocusCommand );

                    // The old command is disposed only if it implements IDisposable. A plain
                    // ICommand is just dropped.
                    if (old is IDisposable)
                    {
                        (( IDisposable )old).Dispose();
                    }
                }

                GC.KeepAlive( this );
            }
        }

        [DisplayName( "DataGridCellLostFocus" )]
        public System.Windows.Input.ICommand DataGridCellLostFocusCommand
        {
            get
            {
                return m_DataGridCellLostFocusCommand;
            }

            private set
            {
                if (value != null)
                    RegisterCommandDestroyer( command => DataGridCellLostFocusCommand = command );

                System.Windows.Input.ICommand old = m_DataGridCellLostFocusCommand;
                if ( old != value )
                {
                    m_DataGridCellLostFocusCommand = value;
                    RaisePropertyChanged( PropertyName_DataGridCellLostFocusCommand );

                    if (old is IDisposable)
                    {
                        (( IDisposable )old).Dispose();
                    }
                }

                GC.KeepAlive( this );
            }
        }

        public EditableBoolViewModel IsEdited
        {
            get
            {
                return m_IsEdited;
            }

            private set
            {
                // Registers with the bool-specific destroyer. A null set registers nothing.
                if (!(value is null))
                    RegisterBoolDestroyer( viewModel => IsEdited = viewModel );

                EditableBoolViewModel old = m_IsEdited;
                if ( old != value )
                {
                    m_IsEdited = value;
                    // The change is raised before the old value model is disposed, so listeners
                    // move to the new value first.
                    RaisePropertyChanged( PropertyName_IsEdited );

                    old?.Dispose();
                }

                GC.KeepAlive( this );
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
                // Diameter and ZDepth each add one entry through the double-specific destroyer,
                // from their single constructor assignment.
                if (!(value is null))
                    RegisterDoubleDestroyer( viewModel => Diameter = viewModel );

                EditableDoubleViewModel old = m_Diameter;
                if ( old != value )
                {
                    m_Diameter = value;
                    RaisePropertyChanged( PropertyName_Diameter );

                    old?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        public EditableDoubleViewModel ZDepth
        {
            get
            {
                return m_ZDepth;
            }

            private set
            {
                if (!(value is null))
                    RegisterDoubleDestroyer( viewModel => ZDepth = viewModel );

                EditableDoubleViewModel old = m_ZDepth;
                if ( old != value )
                {
                    m_ZDepth = value;
                    RaisePropertyChanged( PropertyName_ZDepth );

                    old?.Dispose();
                }

                GC.KeepAlive( this );
            }
        }

        #endregion Public Properties

        #region Protected Methods

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
        {
            if ( disposing )
            {
                try
                {
                    ReleaseManagedResources();
                }
                finally
                {
                    // base.Dispose(true) runs in a finally, so the base cleanup happens even if
                    // this level throws.
                    base.Dispose( true );
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanagedResources();
                }
                finally
                {
                    // The finalization path does nothing at this level and lets the base run its
                    // own.
                    base.Dispose( false );
                }
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void ReleaseManagedResources()
        {
            if ( !m_IsDisposed )
            {
                m_IsDisposed = true;
            }
        }

        private void ReleaseUnmanagedResources()
        {
        }

        #endregion Private Methods
    }
}

#pragma warning restore
