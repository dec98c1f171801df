// Stand-in for the host program's native core (see HostModels.cs): it builds models and lists in
// native memory, shares them by reference count, calls their observers back, and runs the
// operations the view models' commands call. Where the real program would ask the user, it
// decides by a fixed rule:
// - OptimizeProjection sets the tool projection to the deepest feature's depth plus the holder
//   clearance; ResetProjection sets it back to the default the model was built with.
// - Selecting a colour takes the next colour of a fixed palette.
// - AddCannedText appends the manual text, in parentheses when it is inserted as a comment.
using System;
using System.Runtime.InteropServices;

public static unsafe class Host
{
    public const int TextCapacity = 128;

    private static readonly int[] Palette = { 0xFF0000, 0xFFA500, 0xFFFF00, 0x00FF00, 0x0000FF };

    public static T* Create<T>(delegate*<IObservableModelProxy*, void> releaseChildren = null) where T : unmanaged
    {
        T* model = (T*)NativeMemory.AllocZeroed((nuint)sizeof(T));
        ((IObservableModelProxy*)model)->RefCount = 1;
        ((IObservableModelProxy*)model)->ReleaseChildren = releaseChildren;
        return model;
    }

    public static HostList* CreateList()
    {
        HostList* list = Create<HostList>(&ReleaseItems);
        list->Selected = -1;
        return list;
    }

    public static void AddRef(IObservableModelProxy* model) => model->RefCount++;

    /// <summary>
    /// Drops one reference; the last one detaches the remaining observers, releases what the model
    /// owns and frees it.
    /// </summary>
    public static void Release(IObservableModelProxy* model)
    {
        if (model == null || --model->RefCount > 0)
        {
            return;
        }
        for (HostObserver* observer = model->Observers; observer != null; observer = observer->Next)
        {
            observer->Observed = null;
        }
        if (model->ReleaseChildren != null)
        {
            model->ReleaseChildren(model);
        }
        NativeMemory.Free(model);
    }

    public static void Attach(IObservableModelProxy* model, HostObserver* observer)
    {
        observer->Observed = model;
        observer->Next = model->Observers;
        model->Observers = observer;
    }

    public static void Detach(HostObserver* observer)
    {
        if (observer->Observed == null)
        {
            return;
        }
        HostObserver** link = &observer->Observed->Observers;
        while (*link != null && *link != observer)
        {
            link = &(*link)->Next;
        }
        if (*link != null)
        {
            *link = observer->Next;
        }
        observer->Observed = null;
        observer->Next = null;
    }

    public static void Notify(IObservableModelProxy* model, HostChange change, int index = 0, int other = 0)
    {
        for (HostObserver* observer = model->Observers; observer != null;)
        {
            HostObserver* next = observer->Next;
            observer->Changed(observer, change, index, other);
            observer = next;
        }
    }

    public static string GetText(char* text) => new string(text);

    public static void SetText(char* text, string value)
    {
        int length = Math.Min(value.Length, TextCapacity - 1);
        value.AsSpan(0, length).CopyTo(new Span<char>(text, TextCapacity));
        text[length] = '\0';
    }

    #region Lists

    /// <summary>
    /// Puts item into the list at index; the list takes over the caller's reference.
    /// </summary>
    public static void Insert(HostList* list, int index, IObservableModelProxy* item)
    {
        if (list->Count == list->Capacity)
        {
            list->Capacity = Math.Max(4, list->Capacity * 2);
            list->Items = (IObservableModelProxy**)NativeMemory.Realloc(list->Items, (nuint)(list->Capacity * sizeof(IObservableModelProxy*)));
        }
        for (int i = list->Count; i > index; i--)
        {
            list->Items[i] = list->Items[i - 1];
        }
        list->Items[index] = item;
        list->Count++;
        if (list->Selected >= index)
        {
            list->Selected++;
        }
        Notify(&list->Proxy, HostChange.Inserted, index);
    }

    public static void Add(HostList* list, IObservableModelProxy* item) => Insert(list, list->Count, item);

    public static void RemoveAt(HostList* list, int index)
    {
        IObservableModelProxy* item = list->Items[index];
        for (int i = index; i < list->Count - 1; i++)
        {
            list->Items[i] = list->Items[i + 1];
        }
        list->Count--;
        list->Selected = list->Selected == index ? -1 : list->Selected > index ? list->Selected - 1 : list->Selected;
        Notify(&list->Proxy, HostChange.Removed, index);
        Release(item);
    }

    public static void Replace(HostList* list, int index, IObservableModelProxy* item)
    {
        IObservableModelProxy* old = list->Items[index];
        list->Items[index] = item;
        Notify(&list->Proxy, HostChange.Replaced, index);
        Release(old);
    }

    public static void Move(HostList* list, int from, int to)
    {
        IObservableModelProxy* item = list->Items[from];
        for (int i = from; i != to; i += Math.Sign(to - from))
        {
            list->Items[i] = list->Items[i + Math.Sign(to - from)];
        }
        list->Items[to] = item;
        if (list->Selected == from)
        {
            list->Selected = to;
        }
        Notify(&list->Proxy, HostChange.Moved, from, to);
    }

    public static void Clear(HostList* list)
    {
        int count = list->Count;
        list->Count = 0;
        list->Selected = -1;
        Notify(&list->Proxy, HostChange.Reset);
        for (int i = 0; i < count; i++)
        {
            Release(list->Items[i]);
        }
    }

    /// <summary>
    /// Moves the selected item to index, kept inside the list; nothing happens without a selection.
    /// </summary>
    public static void MoveSelected(HostList* list, int index)
    {
        int to = Math.Clamp(index, 0, list->Count - 1);
        if (list->Selected >= 0 && list->Selected != to)
        {
            Move(list, list->Selected, to);
        }
    }

    public static void DeleteSelected(HostList* list)
    {
        if (list->Selected >= 0)
        {
            RemoveAt(list, list->Selected);
        }
    }

    private static void ReleaseItems(IObservableModelProxy* model)
    {
        HostList* list = (HostList*)model;
        for (int i = 0; i < list->Count; i++)
        {
            Release(list->Items[i]);
        }
        NativeMemory.Free(list->Items);
    }

    #endregion

    #region Models

    public static IObservableModelProxy* CreateText(string text)
    {
        ITextReference* item = Create<ITextReference>();
        SetText(item->Text, text);
        return &item->Proxy;
    }

    public static IChangeAtPointModal* CreateChangeAtPointModal()
    {
        IChangeAtPointModal* modal = Create<IChangeAtPointModal>(&ReleaseChangeAtPointModal);
        modal->CannedText = CreateList();
        modal->CannedTextOptions = CreateList();
        modal->Coolant = CreateList();
        return modal;
    }

    public static IToolpathHoleFeatureReference* CreateFeature(string name, double diameter)
    {
        IToolpathHoleFeatureReference* feature = Create<IToolpathHoleFeatureReference>(&ReleaseFeature);
        SetText(feature->Name, name);
        feature->Diameter = diameter;
        feature->ChangedProperties = CreateList();
        return feature;
    }

    public static IObservableModelProxy* CreateChangedProperty(int property)
    {
        NativeModel* item = Create<NativeModel>();
        item->Property = property;
        return &item->Proxy;
    }

    public static IProcessHoleOperationReference* CreateOperation(string name, double diameter, double zDepth)
    {
        IProcessHoleOperationReference* operation = Create<IProcessHoleOperationReference>();
        SetText(operation->Name, name);
        operation->Diameter = diameter;
        operation->ZDepth = zDepth;
        return operation;
    }

    public static IProcessHoleProcess* CreateProcess(string name)
    {
        IProcessHoleProcess* process = Create<IProcessHoleProcess>(&ReleaseProcess);
        SetText(process->Name, name);
        process->Operations = (IProcessHoleOperationReferenceCollection*)CreateList();
        return process;
    }

    public static IProcessHoleManager* CreateManager()
    {
        IProcessHoleManager* manager = Create<IProcessHoleManager>(&ReleaseManager);
        manager->Features = (IToolpathHoleFeatureReferenceCollection*)CreateList();
        manager->Processes = (IProcessHoleProcessCollection*)CreateList();
        return manager;
    }

    public static ICheckToolpathCollisionFeatureReference* CreateCollisionFeature(string name, double depth)
    {
        ICheckToolpathCollisionFeatureReference* feature = Create<ICheckToolpathCollisionFeatureReference>();
        SetText(feature->Name, name);
        feature->Depth = depth;
        return feature;
    }

    public static ICheckToolpathCollisionManager* CreateCollisionManager(double toolProjection)
    {
        ICheckToolpathCollisionManager* manager = Create<ICheckToolpathCollisionManager>(&ReleaseCollisionManager);
        manager->ToolProjection = manager->DefaultToolProjection = toolProjection;
        manager->Features = CreateList();
        return manager;
    }

    private static void ReleaseChangeAtPointModal(IObservableModelProxy* model)
    {
        IChangeAtPointModal* modal = (IChangeAtPointModal*)model;
        Release(&modal->CannedText->Proxy);
        Release(&modal->CannedTextOptions->Proxy);
        Release(&modal->Coolant->Proxy);
    }

    private static void ReleaseFeature(IObservableModelProxy* model) => Release(&((IToolpathHoleFeatureReference*)model)->ChangedProperties->Proxy);

    private static void ReleaseProcess(IObservableModelProxy* model) => Release(&((IProcessHoleProcess*)model)->Operations->List.Proxy);

    private static void ReleaseManager(IObservableModelProxy* model)
    {
        IProcessHoleManager* manager = (IProcessHoleManager*)model;
        Release(&manager->Features->List.Proxy);
        Release(&manager->Processes->List.Proxy);
    }

    private static void ReleaseCollisionManager(IObservableModelProxy* model) => Release(&((ICheckToolpathCollisionManager*)model)->Features->Proxy);

    #endregion

    #region Operations the commands call

    /// <summary>
    /// A control bound to model got (true) or lost (false) the keyboard focus.
    /// </summary>
    public static void NotifyFocus(IObservableModelProxy* model, bool hasFocus)
    {
        model->HasFocus = hasFocus;
        Notify(model, HostChange.Property);
    }

    public static void AddCannedText(IChangeAtPointModal* modal)
    {
        string text = GetText(modal->ManualText);
        Add(modal->CannedText, CreateText(modal->InsertTextAs == 0 ? $"({text})" : text));
    }

    public static void RemoveCannedText(IChangeAtPointModal* modal) => DeleteSelected(modal->CannedText);

    public static void EditSelectedOperation(IProcessHoleProcess* process)
    {
        HostList* operations = &process->Operations->List;
        if (operations->Selected >= 0)
        {
            IObservableModelProxy* operation = operations->Items[operations->Selected];
            ((IProcessHoleOperationReference*)operation)->IsEdited = true;
            Notify(operation, HostChange.Property);
        }
    }

    public static void MoveSelectedOperationsUp(IProcessHoleProcess* process) => MoveSelected(&process->Operations->List, process->Operations->List.Selected - 1);

    public static void MoveSelectedOperationsDown(IProcessHoleProcess* process) => MoveSelected(&process->Operations->List, process->Operations->List.Selected + 1);

    public static void MoveSelectedOperationsToTop(IProcessHoleProcess* process) => MoveSelected(&process->Operations->List, 0);

    public static void MoveSelectedOperationsToBottom(IProcessHoleProcess* process) => MoveSelected(&process->Operations->List, process->Operations->List.Count - 1);

    public static void AddOperation(IProcessHoleProcess* process)
    {
        HostList* operations = &process->Operations->List;
        Add(operations, &CreateOperation($"Operation {operations->Count + 1}", 0, 0)->Proxy);
    }

    public static void DeleteSelectedOperations(IProcessHoleProcess* process) => DeleteSelected(&process->Operations->List);

    public static void OptimizeProjection(ICheckToolpathCollisionManager* manager)
    {
        double deepest = 0;
        for (int i = 0; i < manager->Features->Count; i++)
        {
            deepest = Math.Max(deepest, ((ICheckToolpathCollisionFeatureReference*)manager->Features->Items[i])->Depth);
        }
        manager->ToolProjection = deepest + manager->HolderClearance;
        Notify(&manager->Proxy, HostChange.Property);
    }

    public static void ResetProjection(ICheckToolpathCollisionManager* manager)
    {
        manager->ToolProjection = manager->DefaultToolProjection;
        Notify(&manager->Proxy, HostChange.Property);
    }

    public static void SelectColor(ICheckToolpathCollisionManager* manager, int* color)
    {
        *color = Palette[(Array.IndexOf(Palette, *color) + 1) % Palette.Length];
        Notify(&manager->Proxy, HostChange.Property);
    }

    public static void Apply(IProcessHoleManager* manager)
    {
        manager->ApplyCount++;
        Notify(&manager->Proxy, HostChange.Property);
    }

    public static void Ok(IProcessHoleManager* manager)
    {
        manager->ApplyCount++;
        manager->Result = ManagerResult.Accepted;
        Notify(&manager->Proxy, HostChange.Property);
    }

    public static void Cancel(IProcessHoleManager* manager)
    {
        manager->Result = ManagerResult.Cancelled;
        Notify(&manager->Proxy, HostChange.Property);
    }

    public static void Help(IProcessHoleManager* manager)
    {
        manager->HelpRequests++;
        Notify(&manager->Proxy, HostChange.Property);
    }

    #endregion
}
