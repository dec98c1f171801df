using System;
using System.ComponentModel;

namespace ManagedUI.Interop
{
    /// <summary>
    /// What every view model over a host model offers a screen: change notification and the
    /// model's errors.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged, INotifyDataErrorInfo
    {
    }

    /// <summary>
    /// The content of a modal dialog the host shows: the view model its view binds to.
    /// </summary>
    public abstract class ModalContentBaseViewModel : IDisposable
    {
        public virtual INotifyPropertyChanged Content => null;

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A view model of a whole screen.
    /// </summary>
    public abstract class ScreenViewModel : IDisposable
    {
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The drag-and-drop handler a feature row hands to its grid.
    /// </summary>
    public class DragDropProcessor
    {
    }
}
