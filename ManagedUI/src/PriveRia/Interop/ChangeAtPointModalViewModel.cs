/*
 * View model behind the change-at-point dialog, wrapping a native IChangeAtPointModal pointer. The
 * constructor builds all commands and edit models over fields of that native model and reads the
 * canned text list. It attaches the switch handler last, once every switch exists. ApplyTextAt and
 * InsertTextAs read and write native integers directly. Command handlers turn enum names into
 * values, and the canned text commands call the host and then rebuild the list.
 */
using System;
using System.ComponentModel;

using CommunityToolkit.Mvvm.Input;
using ManagedUI.Interop;
using MCCoreBase.Interop.Toolpath;

namespace PriveRia.Interop;

public partial class ChangeAtPointModalViewModel
{
    /// <summary>
    /// Cast to and from the native ApplyTextAt integer, so Before, With and After map to 0, 1 and
    /// 2; reordering the members changes what is written.
    /// </summary>
    public enum NCLocation
    {
        Before,
        With,
        After
    }

    /// <summary>
    /// Comment is 0 and Code is 1 in the native InsertTextAs integer.
    /// </summary>
    public enum TextType
    {
        Comment,
        Code
    }

    /// <summary>
    /// The dialog over the host's change-at-point model: the change switches, their values and the
    /// manual text edited in place, the host's canned text, option and coolant lists, and the
    /// commands. A change of any switch re-raises ChangeSettingsState.
    /// </summary>
    public unsafe ChangeAtPointModalViewModel(IChangeAtPointModal* model)
        : base((IObservableModelProxy*)model)
    {
        EnumApplyTextAtCommand = new RelayCommand<string>(OnEnumApplyTextAtCommand);
        EnumInsertTextAsCommand = new RelayCommand<string>(OnEnumInsertTextAsCommand);
        AddCannedTextCommand = new RelayCommand(() =>
        {
            // The host changes the native list; ReadCannedText then replaces the managed
            // collection so the view shows the result.
            Host.AddCannedText(Model);
            ReadCannedText();
        });
        RemoveCannedTextCommand = new RelayCommand(() =>
        {
            Host.RemoveCannedText(Model);
            ReadCannedText();
        });
        ChangeJumpHeight = new EditableBoolViewModel(&model->ChangeJumpHeight);
        JumpHeight = new EditableDoubleViewModel(&model->JumpHeight);
        ChangeClearance = new EditableBoolViewModel(&model->ChangeClearance);
        Clearance = new EditableDoubleViewModel(&model->Clearance);
        ChangeRetract = new EditableBoolViewModel(&model->ChangeRetract);
        Retract = new EditableDoubleViewModel(&model->Retract);
        ChangeDepth = new EditableBoolViewModel(&model->ChangeDepth);
        Depth = new EditableDoubleViewModel(&model->Depth);
        ChangeFeedRate = new EditableBoolViewModel(&model->ChangeFeedRate);
        FeedRate = new EditableDoubleViewModel(&model->FeedRate);
        ChangeDwell = new EditableBoolViewModel(&model->ChangeDwell);
        Dwell = new EditableDoubleViewModel(&model->Dwell);
        ChangeStop = new EditableBoolViewModel(&model->ChangeStop);
        ManualText = new EditableStringViewModel(model->ManualText);
        ReadCannedText();
        CannedTextOptions = new CannedTextOptionReferenceViewModelCollection(model->CannedTextOptions);
        Coolant = new CoolantReferenceViewModelCollection(model->Coolant);
        // The values come from the NCLocation nested in CannedTextReferenceViewModel.
        m_NCLocations = Enum.GetValues<CannedTextReferenceViewModel.NCLocation>();
        // Attached only after all seven switches exist; DetachChangeSettingsHandlers removes the
        // same handler on Dispose.
        foreach (EditableBoolViewModel setting in new[] { m_ChangeJumpHeight, m_ChangeClearance, m_ChangeRetract, m_ChangeDepth, m_ChangeFeedRate, m_ChangeDwell, m_ChangeStop })
        {
            setting.PropertyChanged += OnChangeSettingsValuePropertyChanged;
        }
    }

    public unsafe NCLocation ApplyTextAt
    {
        // No range check: an integer outside 0 to 2 casts to an unnamed NCLocation value.
        get => (NCLocation)Model->ApplyTextAt;
        set
        {
            // Written to native memory before notifying, so bindings that re-read the getter see
            // the new value.
            Model->ApplyTextAt = (int)value;
            RaisePropertyChanged(nameof(ApplyTextAt));
        }
    }

    public unsafe TextType InsertTextAs
    {
        get => (TextType)Model->InsertTextAs;
        set
        {
            Model->InsertTextAs = (int)value;
            RaisePropertyChanged(nameof(InsertTextAs));
        }
    }

    public unsafe bool IsMillTurnMachine => Model->IsMillTurnMachine;

    public unsafe bool IsUsingCoolantFromPost => Model->IsUsingCoolantFromPost;

    /// <summary>
    /// Reinterprets the base's raw native pointer as the change-at-point interface.
    /// </summary>
    private unsafe IChangeAtPointModal* Model => (IChangeAtPointModal*)RawNativeModel;

    /// <summary>
    /// Shows the host's canned text list as it is now; the setter disposes the list shown before.
    /// </summary>
    private unsafe void ReadCannedText() => CannedText = new CannedTextReferenceViewModelCollection(Model->CannedText);

    /// <summary>
    /// Passess a enum string and sets the ApplyTextAt property
    /// </summary>
    /// <param name="value">String name for an enum</param>    
    private void OnEnumApplyTextAtCommand(
        string value)
    {
        // Enum.Parse is case-sensitive here. It throws ArgumentException for a name that is not a
        // member, and ArgumentNullException for a null parameter. Example: "With" sets ApplyTextAt
        // to With, which writes 1 natively.
        ApplyTextAt = (NCLocation)Enum.Parse(typeof(NCLocation), value);

        GC.KeepAlive(this);
    }

    private void OnEnumInsertTextAsCommand(
        string value)
    {
        // Same parsing rules as for ApplyTextAt; for example, "Code" writes 1 to the native
        // InsertTextAs.
        InsertTextAs = (TextType)Enum.Parse(typeof(TextType), value);

        GC.KeepAlive(this);
    }

    private void OnChangeSettingsValuePropertyChanged(
        object sender, PropertyChangedEventArgs e)
    {
        // Only Value changes count; any other property change on a switch is ignored.
        if (e.PropertyName == nameof(EditableBoolViewModel.Value))
        {
            RaisePropertyChanged(nameof(ChangeSettingsState));
        }
    }
}
