/*
 * Concrete view model for the process-hole manager dialog, adding two collections and four button
 * commands to the manager model. The constructor fills the fields from the native manager, then
 * registers one destroyer per property. At teardown the base model invokes them in that order, and
 * each one nulls its field, raises PropertyChanged, then disposes the old value. Its own Dispose
 * override only marks itself and hands off to the base.
 */
using System;

using CommunityToolkit.Mvvm.Input;
using ManagedUI.Interop;

using System.Windows.Input;

namespace PriveRia.ViewModels
{
    public class ProcessHoleManagerViewModel : ProcessHoleManagerModel, IDisposable
    {
        /// <summary>
        /// Marked on Dispose(true); the actual release is left to the base class.
        /// </summary>
        private bool m_IsDisposed;
        private ICommand m_OKCommand;
        private ICommand m_ApplyCommand;
        private ICommand m_CancelCommand;
        private ICommand m_HelpCommand;
        private ToolpathHoleFeatureCollection m_ToolpathFeatures;
        private ProcessHoleProcessCollection m_Processes;
        /// <summary>
        /// Opens the dialog on the host's manager: its features and processes, and the commands of
        /// its buttons. Each property registers its destroyer, so teardown clears them.
        /// </summary>
        public unsafe ProcessHoleManagerViewModel(IProcessHoleManager* model) : base(model)
        {
            // The collections are built from the manager's own feature and process pointers before
            // any destroyer is registered.
            InitializeToolpathFeatures(ref m_ToolpathFeatures, model->Features);
            InitializeProcesses(ref m_Processes, model->Processes);
            // Each lambda reads RawNativeModel when the command runs, not at construction, so it
            // passes whatever pointer the handle holds at that moment.
            m_OKCommand = new RelayCommand(() => Host.Ok(RawNativeModel));
            m_ApplyCommand = new RelayCommand(() => Host.Apply(RawNativeModel));
            m_CancelCommand = new RelayCommand(() => Host.Cancel(RawNativeModel));
            m_HelpCommand = new RelayCommand(() => Host.Help(RawNativeModel));
            // Registration order fixes teardown order: features, processes, then the OK, Apply,
            // Cancel and Help commands.
            RegisterPropertyDestroyer(DestroyToolpathFeaturesProperty);
            RegisterPropertyDestroyer(DestroyProcessesProperty);
            RegisterPropertyDestroyer(DestroyOKCommandProperty);
            RegisterPropertyDestroyer(DestroyApplyCommandProperty);
            RegisterPropertyDestroyer(DestroyCancelCommandProperty);
            RegisterPropertyDestroyer(DestroyHelpCommandProperty);
        }
        public ToolpathHoleFeatureCollection ToolpathFeatures {
            get {
                return m_ToolpathFeatures;
            }
        }
        /// <summary>
        /// The field is nulled and PropertyChanged raised before Dispose, so a handler that reads
        /// the property gets null rather than a disposed collection.
        /// </summary>
        private void DestroyToolpathFeaturesProperty()
        {
            m_InPropertyDestroyer = true;
            ToolpathHoleFeatureCollection temp = m_ToolpathFeatures;
            m_ToolpathFeatures = null;
            RaisePropertyChanged("ToolpathFeatures");
            // Nothing is disposed when the field was already null.
            temp?.Dispose();
            GC.KeepAlive(this);
        }
        public ProcessHoleProcessCollection Processes {
            get {
                return m_Processes;
            }
        }
        private void DestroyProcessesProperty()
        {
            m_InPropertyDestroyer = true;
            ProcessHoleProcessCollection temp = m_Processes;
            m_Processes = null;
            RaisePropertyChanged("Processes");
            temp?.Dispose();
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The base teardown sits in finally, so it runs whatever happens in the try. With
        /// disposing false the call is passed to the base unchanged.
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

        [System.ComponentModel.DisplayName("OKCommand")]
        public ICommand OKCommand {
            get {
                return m_OKCommand;
            }
        }
        /// <summary>
        /// The command is disposed only if it implements IDisposable; otherwise it is just dropped.
        /// </summary>
        private void DestroyOKCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_OKCommand;
            m_OKCommand = null;
            RaisePropertyChanged("OKCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("ApplyCommand")]
        public ICommand ApplyCommand {
            get {
                return m_ApplyCommand;
            }
        }
        /// <summary>
        /// Same order as the OK command: null the field, notify, then dispose the command if it is
        /// disposable.
        /// </summary>
        private void DestroyApplyCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_ApplyCommand;
            m_ApplyCommand = null;
            RaisePropertyChanged("ApplyCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("CancelCommand")]
        public ICommand CancelCommand {
            get {
                return m_CancelCommand;
            }
        }
        /// <summary>
        /// Takes the field into a local first, so the command can still be disposed after the field
        /// is cleared.
        /// </summary>
        private void DestroyCancelCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_CancelCommand;
            m_CancelCommand = null;
            RaisePropertyChanged("CancelCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
        [System.ComponentModel.DisplayName("HelpCommand")]
        public ICommand HelpCommand {
            get {
                return m_HelpCommand;
            }
        }
        /// <summary>
        /// Subscribers run during RaisePropertyChanged, before the old command is disposed.
        /// </summary>
        private void DestroyHelpCommandProperty()
        {
            m_InPropertyDestroyer = true;
            ICommand temp = m_HelpCommand;
            m_HelpCommand = null;
            RaisePropertyChanged("HelpCommand");
            if (temp is IDisposable) { ((IDisposable)temp).Dispose(); }
            GC.KeepAlive(this);
        }
    }
}
