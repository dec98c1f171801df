/*
 * Modal content base whose untyped Content is whatever TypedContent holds, so subclasses supply
 * the typed view model.
 */
using System;
using System.ComponentModel;

namespace ManagedUI.Interop;

public abstract partial class TypedModalContentBase
    : ModalContentBaseViewModel,
    IDisposable
{
    public override INotifyPropertyChanged Content => TypedContent;

    public virtual PriveRia.Interop.ChangeAtPointModalViewModel TypedContent { get; set; }
}
