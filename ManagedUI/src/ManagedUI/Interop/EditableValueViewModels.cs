using System;
using System.ComponentModel;

namespace ManagedUI.Interop
{
    /// <summary>
    /// A value of a host model that a screen edits in place: it reads and writes the value in the
    /// host model's memory and raises PropertyChanged("Value") when it changes it. Disposing it lets
    /// go of the host value and of its listeners.
    /// </summary>
    public abstract unsafe class EditableValueViewModel<T> : INotifyPropertyChanged, IDisposable where T : unmanaged, IEquatable<T>
    {
        private T* m_pValue;

        protected EditableValueViewModel(T* value)
        {
            m_pValue = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get
            {
                ObjectDisposedException.ThrowIf(m_pValue == null, this);
                return *m_pValue;
            }
            set
            {
                ObjectDisposedException.ThrowIf(m_pValue == null, this);
                if (!m_pValue->Equals(value))
                {
                    *m_pValue = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        public void Dispose()
        {
            m_pValue = null;
            PropertyChanged = null;
        }
    }

    public sealed unsafe class EditableBoolViewModel : EditableValueViewModel<bool>
    {
        public EditableBoolViewModel(bool* value) : base(value) { }
    }

    public sealed unsafe class EditableDoubleViewModel : EditableValueViewModel<double>
    {
        public EditableDoubleViewModel(double* value) : base(value) { }
    }

    /// <summary>
    /// A text of a host model (a buffer of Host.TextCapacity characters) that a screen edits in
    /// place, like the other editable values.
    /// </summary>
    public sealed unsafe class EditableStringViewModel : INotifyPropertyChanged, IDisposable
    {
        private char* m_pText;

        public EditableStringViewModel(char* text)
        {
            m_pText = text;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get
            {
                ObjectDisposedException.ThrowIf(m_pText == null, this);
                return Host.GetText(m_pText);
            }
            set
            {
                ObjectDisposedException.ThrowIf(m_pText == null, this);
                if (Host.GetText(m_pText) != value)
                {
                    Host.SetText(m_pText, value ?? string.Empty);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        public void Dispose()
        {
            m_pText = null;
            PropertyChanged = null;
        }
    }
}
