using System;
using System.ComponentModel;

using ManagedUI.Interop;

namespace PriveRia.Interop;

public partial class ChangeAtPointModalViewModel
{
    public enum NCLocation
    {
        Before,
        With,
        After
    }

    public enum TextType
    {
        Comment,
        Code
    }

    /// <summary>
    /// Passess a enum string and sets the ApplyTextAt property
    /// </summary>
    /// <param name="value">String name for an enum</param>    
    private void OnEnumApplyTextAtCommand(
        string value)
    {
        // Enum.Parse is case-sensitive here and throws ArgumentException when the command
        // parameter names no NCLocation member.
        ApplyTextAt = (NCLocation)Enum.Parse(typeof(NCLocation), value);

        GC.KeepAlive(this);
    }

    private void OnEnumInsertTextAsCommand(
        string value)
    {
        InsertTextAs = (TextType)Enum.Parse(typeof(TextType), value);

        GC.KeepAlive(this);
    }

    private void OnChangeSettingsValuePropertyChanged(
        object sender, PropertyChangedEventArgs e)
    {
        // Only Value changes affect the three-state toggle, so other edits to a setting raise
        // nothing.
        if (e.PropertyName == nameof(EditableBoolViewModel.Value))
        {
            RaisePropertyChanged(nameof(ChangeSettingsState));
        }
    }
}
