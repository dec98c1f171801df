// Stand-in for the host program's native core: the CAM program that owns the models and opens the
// view models of ManagedUI on them. It is not that program. It keeps its models as unmanaged
// structs in native memory, each beginning with an IObservableModelProxy header (so an
// IObservableModelProxy* and the typed pointer are the same address); the other fields are the
// plain values a view model shows and pointers to the model's lists. Host.cs builds them and runs
// the operations the commands call.

/// <summary>
/// Header of every host model and list: shared ownership and the observers to notify of changes.
/// </summary>
public unsafe struct IObservableModelProxy
{
    public int RefCount;
    /// <summary>The last focus notice the host got for this model.</summary>
    public bool HasFocus;
    public HostObserver* Observers;
    /// <summary>Releases what the model owns (its lists, or a list's items); null when it owns nothing.</summary>
    public delegate*<IObservableModelProxy*, void> ReleaseChildren;
}

public enum HostChange
{
    Inserted,
    Removed,
    Moved,
    Replaced,
    Reset,
    Property,
}

/// <summary>
/// An observer the host calls back on every change of the model it is attached to: the index of
/// an inserted, removed or replaced item, or the indexes a moved item goes from and to. Context is
/// the observer owner's own data.
/// </summary>
public unsafe struct HostObserver
{
    public delegate*<HostObserver*, HostChange, int, int, void> Changed;
    public nint Context;
    public IObservableModelProxy* Observed;
    public HostObserver* Next;
}

/// <summary>
/// An ordered list of host models, with the one the user selected (-1 for none).
/// </summary>
public unsafe struct HostList
{
    public IObservableModelProxy Proxy;
    public int Count;
    public int Capacity;
    public int Selected;
    public IObservableModelProxy** Items;
}

public struct IToolpathHoleFeatureReferenceCollection
{
    public HostList List;
}

public struct IProcessHoleProcessCollection
{
    public HostList List;
}

public struct IProcessHoleOperationReferenceCollection
{
    public HostList List;
}

/// <summary>
/// One entry of a canned text, canned text option or coolant list.
/// </summary>
public unsafe struct ITextReference
{
    public IObservableModelProxy Proxy;
    public fixed char Text[Host.TextCapacity];
}

/// <summary>
/// The change-at-point dialog's settings: seven change switches, six values, the manual text and
/// where and how it is inserted, the machine flags and the canned text, option and coolant lists.
/// </summary>
public unsafe struct IChangeAtPointModal
{
    public IObservableModelProxy Proxy;
    public bool ChangeJumpHeight;
    public bool ChangeClearance;
    public bool ChangeRetract;
    public bool ChangeDepth;
    public bool ChangeFeedRate;
    public bool ChangeDwell;
    public bool ChangeStop;
    public double JumpHeight;
    public double Clearance;
    public double Retract;
    public double Depth;
    public double FeedRate;
    public double Dwell;
    public fixed char ManualText[Host.TextCapacity];
    public int ApplyTextAt;
    public int InsertTextAs;
    public bool IsMillTurnMachine;
    public bool IsUsingCoolantFromPost;
    public HostList* CannedText;
    public HostList* CannedTextOptions;
    public HostList* Coolant;
}

/// <summary>
/// A hole feature: its diameter, the values it holds for each change-at-point property (numbers
/// for the first six, states as ints for the others, texts for the manual and canned text) and the
/// list of the properties changed at its point.
/// </summary>
public unsafe struct IToolpathHoleFeatureReference
{
    public IObservableModelProxy Proxy;
    public fixed char Name[Host.TextCapacity];
    public double Diameter;
    public fixed double Numbers[6];
    public fixed int States[17];
    public fixed char ManualText[Host.TextCapacity];
    public fixed char CannedText[Host.TextCapacity];
    public HostList* ChangedProperties;
}

/// <summary>
/// One property changed at a feature's point, by its number.
/// </summary>
public struct NativeModel
{
    public IObservableModelProxy Proxy;
    public int Property;
}

public unsafe struct IProcessHoleOperationReference
{
    public IObservableModelProxy Proxy;
    public fixed char Name[Host.TextCapacity];
    public bool IsEdited;
    public double Diameter;
    public double ZDepth;
}

public unsafe struct IProcessHoleProcess
{
    public IObservableModelProxy Proxy;
    public fixed char Name[Host.TextCapacity];
    public IProcessHoleOperationReferenceCollection* Operations;
}

/// <summary>
/// The process-hole manager: its features and processes, and what the dialog's buttons did.
/// </summary>
public unsafe struct IProcessHoleManager
{
    public IObservableModelProxy Proxy;
    public IToolpathHoleFeatureReferenceCollection* Features;
    public IProcessHoleProcessCollection* Processes;
    public int ApplyCount;
    public ManagerResult Result;
    public int HelpRequests;
}

public enum ManagerResult
{
    Open,
    Accepted,
    Cancelled,
}

public unsafe struct ICheckToolpathCollisionFeatureReference
{
    public IObservableModelProxy Proxy;
    public fixed char Name[Host.TextCapacity];
    public double Depth;
}

/// <summary>
/// The collision-check panel's settings, its features and the colours chosen for each result.
/// </summary>
public unsafe struct ICheckToolpathCollisionManager
{
    public IObservableModelProxy Proxy;
    public double HolderClearance;
    public double ToolProjection;
    public double DefaultToolProjection;
    public double ToolOpacity;
    public double PreviewOpacity;
    public bool DisplayTool;
    public bool DisplayHolder;
    public bool ShowReachable;
    public bool ShowUnreachableShoulder;
    public bool ShowUnreachableShank;
    public bool ShowUnreachableHolder;
    public int ReachableColor;
    public int UnreachableShoulderColor;
    public int UnreachableShankColor;
    public int UnreachableHolderColor;
    public HostList* Features;
}
