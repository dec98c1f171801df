/*
 * View model for one process-hole process. It exposes the operation list as an
 * OperationReferenceViewModelCollection, along with nine commands for focus tracking, editing,
 * reordering, adding and deleting operations. Each property has a matching destroyer that nulls
 * the field, raises PropertyChanged with the property name, then disposes the old value, so bound
 * views see the property go empty before its object is released. The destroyers run through the
 * base class's chain once registered with RegisterPropertyDestroyer. Dispose only records its own
 * flag and then passes control to the base, which releases the native process and its observer.
 */
using System;

using ManagedUI.Interop;

using System.Windows.Input;

namespace PriveRia.ViewModels
{
    public class ProcessHoleProcessViewModel : ProcessHoleProcessModel
    {
        /// <summary>
        /// Marked by Dispose(true).
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Owns the operation items; disposing it disposes each item view model and releases its
        /// native wrapping and observer.
        /// </summary>
        private OperationReferenceViewModelCollection m_Operations;
        /// <summary>
        /// Commands for the operations list; at teardown each is disposed only if it implements
        /// IDisposable.
        /// </summary>
        private ICommand m_OperationsListGotFocusCommand;
        private ICommand m_OperationsListLostFocusCommand;
        private ICommand m_EditSelectedOperationCommand;
        private ICommand m_MoveSelectedOperationsUpCommand;
        private ICommand m_MoveSelectedOperationsDownCommand;
        private ICommand m_MoveSelectedOperationsToTopCommand;
        private ICommand m_MoveSelectedOperationsToBottomCommand;
        private ICommand m_AddOperationCommand;
        private ICommand m_DeleteSelectedOperationsCommand;
        /// <summary>
        /// The try holds only the flag update, and base.Dispose sits in finally so the native
        /// process and observer are released after it. With disposing false the call goes straight
        /// to base.Dispose(false).
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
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
                try
                {
                }

                finally
                {
                    base.Dispose(false);
                }
            }
        }

        public OperationReferenceViewModelCollection Operations {
            get {
                return m_Operations;
            }
        }
        /// <summary>
        /// Sets the base class's m_InPropertyDestroyer flag, which stays true afterward because no
        /// destroyer clears it.
        /// </summary>
        private void DestroyOperationsProperty()
        {
            m_InPropertyDestroyer = true;
            OperationReferenceViewModelCollection temp = m_Operations;
            m_Operations = null;
            RaisePropertyChanged("Operations");
            // The collection is disposed only after listeners have seen null. A null field raises
            // the event and disposes nothing.
            if (temp != null) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("OperationsListGotFocusCommand")]
        public ICommand OperationsListGotFocusCommand {
            get {
                return m_OperationsListGotFocusCommand;
            }
        }
        /// <summary>
        /// Clears the focus-gained command, notifies, then disposes the command if it is
        /// IDisposable.
        /// </summary>
        private void DestroyOperationsListGotFocusCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_OperationsListGotFocusCommand;
            m_OperationsListGotFocusCommand = null;
            RaisePropertyChanged("OperationsListGotFocusCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("OperationsListLostFocusCommand")]
        public ICommand OperationsListLostFocusCommand {
            get {
                return m_OperationsListLostFocusCommand;
            }
        }
        /// <summary>
        /// The field is nulled before PropertyChanged, so handlers read null.
        /// </summary>
        private void DestroyOperationsListLostFocusCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_OperationsListLostFocusCommand;
            m_OperationsListLostFocusCommand = null;
            RaisePropertyChanged("OperationsListLostFocusCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("EditSelectedOperationCommand")]
        public ICommand EditSelectedOperationCommand {
            get {
                return m_EditSelectedOperationCommand;
            }
        }
        /// <summary>
        /// Takes the field into a local first, so the command can still be disposed after the field
        /// is cleared.
        /// </summary>
        private void DestroyEditSelectedOperationCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_EditSelectedOperationCommand;
            m_EditSelectedOperationCommand = null;
            RaisePropertyChanged("EditSelectedOperationCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("MoveSelectedOperationsUpCommand")]
        public ICommand MoveSelectedOperationsUpCommand {
            get {
                return m_MoveSelectedOperationsUpCommand;
            }
        }
        /// <summary>
        /// Subscribers run synchronously inside RaisePropertyChanged, before the old command is
        /// disposed.
        /// </summary>
        private void DestroyMoveSelectedOperationsUpCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_MoveSelectedOperationsUpCommand;
            m_MoveSelectedOperationsUpCommand = null;
            RaisePropertyChanged("MoveSelectedOperationsUpCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("MoveSelectedOperationsDownCommand")]
        public ICommand MoveSelectedOperationsDownCommand {
            get {
                return m_MoveSelectedOperationsDownCommand;
            }
        }
        /// <summary>
        /// The name passed to RaisePropertyChanged matches the property, so bindings on it refresh
        /// to null.
        /// </summary>
        private void DestroyMoveSelectedOperationsDownCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_MoveSelectedOperationsDownCommand;
            m_MoveSelectedOperationsDownCommand = null;
            RaisePropertyChanged("MoveSelectedOperationsDownCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("MoveSelectedOperationsToTopCommand")]
        public ICommand MoveSelectedOperationsToTopCommand {
            get {
                return m_MoveSelectedOperationsToTopCommand;
            }
        }
        /// <summary>
        /// Same null, notify, dispose-if-disposable order as the other command destroyers.
        /// </summary>
        private void DestroyMoveSelectedOperationsToTopCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_MoveSelectedOperationsToTopCommand;
            m_MoveSelectedOperationsToTopCommand = null;
            RaisePropertyChanged("MoveSelectedOperationsToTopCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("MoveSelectedOperationsToBottomCommand")]
        public ICommand MoveSelectedOperationsToBottomCommand {
            get {
                return m_MoveSelectedOperationsToBottomCommand;
            }
        }
        /// <summary>
        /// A command that does not implement IDisposable is dropped without further cleanup.
        /// </summary>
        private void DestroyMoveSelectedOperationsToBottomCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_MoveSelectedOperationsToBottomCommand;
            m_MoveSelectedOperationsToBottomCommand = null;
            RaisePropertyChanged("MoveSelectedOperationsToBottomCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("AddOperationCommand")]
        public ICommand AddOperationCommand {
            get {
                return m_AddOperationCommand;
            }
        }
        /// <summary>
        /// Clears the add command and notifies before disposing it, so no binding holds the
        /// released object.
        /// </summary>
        private void DestroyAddOperationCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_AddOperationCommand;
            m_AddOperationCommand = null;
            RaisePropertyChanged("AddOperationCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("DeleteSelectedOperationsCommand")]
        public ICommand DeleteSelectedOperationsCommand {
            get {
                return m_DeleteSelectedOperationsCommand;
            }
        }
        /// <summary>
        /// The field stays null after this runs, so later reads of the property return null.
        /// </summary>
        private void DestroyDeleteSelectedOperationsCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_DeleteSelectedOperationsCommand;
            m_DeleteSelectedOperationsCommand = null;
            RaisePropertyChanged("DeleteSelectedOperationsCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
    }
}
