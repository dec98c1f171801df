// Does the host's part: builds stand-in host models, opens each view model on them as the host
// would, runs its jobs, prints what the view models and the host models hold, and disposes them.
using System;
using System.Linq;
using ManagedUI.Interop;
using PriveRia.Interop;
using PriveRia.ViewModels;
using static PriveRia.Interop.ToolpathHoleFeatureReferenceViewModel;

/// <summary>
/// Each demo creates its host model with one reference, the demo's own. It wraps the model in a
/// view model and drives it through commands and properties, sometimes changing the host lists
/// directly. It prints both sides, disposes the view model and drops the demo's reference last.
/// </summary>
internal static unsafe class Program
{
    private static void Main()
    {
        ChangeAtPointDialog();
        FeatureRow();
        ProcessEditor();
        CollisionPanel();
        ManagerDialog();
    }

    private static void ChangeAtPointDialog()
    {
        Console.WriteLine("== Change-at-point dialog");
        IChangeAtPointModal* model = Host.CreateChangeAtPointModal();
        // The chained assignment turns on three of the seven change switches. The other four stay
        // false from the zeroed allocation, so the switches disagree when the dialog opens.
        model->ChangeJumpHeight = model->ChangeDepth = model->ChangeStop = true;
        model->IsUsingCoolantFromPost = true;
        // Host.Add hands the list the reference CreateText returned, so the list, not the demo,
        // releases this text item.
        Host.Add(model->Coolant, Host.CreateText("Flood On"));
        var modal = new ChangeAtPointModalContentViewModel { TypedContent = new ChangeAtPointModalViewModel(model) };
        var dialog = modal.TypedContent;
        Console.WriteLine($"ChangeSettingsState: {State(dialog.ChangeSettingsState)}");
        dialog.ChangeSettingsState = true;
        // After the view model's ChangeSettingsState is set to true, the seven host switches are
        // printed to show what reached the host model.
        Console.WriteLine($"after a click: {State(dialog.ChangeSettingsState)}; host switches: {model->ChangeJumpHeight} {model->ChangeClearance} {model->ChangeRetract} {model->ChangeDepth} {model->ChangeFeedRate} {model->ChangeDwell} {model->ChangeStop}");
        dialog.EnumApplyTextAtCommand.Execute("After");
        Console.WriteLine($"ApplyTextAt: {dialog.ApplyTextAt} (host {model->ApplyTextAt})");
        // If the command throws an ArgumentException for this argument, its message is printed and
        // the demo goes on.
        try
        {
            dialog.EnumInsertTextAsCommand.Execute("Macro");
        }
        catch (ArgumentException error)
        {
            Console.WriteLine($"EnumInsertTextAs(\"Macro\"): {error.Message}");
        }
        dialog.ManualText.Value = "M08";
        dialog.AddCannedTextCommand.Execute(null);
        Console.WriteLine($"CannedText: {string.Join(", ", dialog.CannedText)}; Coolant: {string.Join(", ", dialog.Coolant)}; NCLocations: {string.Join(", ", dialog.NCLocations)}");
        Console.WriteLine($"IsCoolantVisible: {dialog.IsCoolantVisible}");
        modal.Dispose();
        // The count is read after Dispose and before the demo's own Release, so any reference the
        // view models still hold shows up above the demo's one.
        Console.WriteLine($"closed; host model references left: {model->Proxy.RefCount}");
        // When the count reaches zero, Release clears every attached observer's pointer, releases
        // the three lists and their text items, then frees the model.
        Host.Release(&model->Proxy);
    }

    private static void FeatureRow()
    {
        Console.WriteLine("== Hole-feature row");
        IToolpathHoleFeatureReference* feature = Host.CreateFeature("Hole 1", 8.5);
        // The enum value, cast to int, picks the slot. Numbers has six slots and States seventeen,
        // so these properties must fall inside those ranges.
        feature->Numbers[(int)ChangeAtPointProperty.JumpHeight] = 2.5;
        feature->States[(int)ChangeAtPointProperty.Flood] = 1;
        foreach (var property in new[] { ChangeAtPointProperty.JumpHeight, ChangeAtPointProperty.Coolant, ChangeAtPointProperty.Flood, ChangeAtPointProperty.Mist })
        {
            // Each changed property is a bare model holding only the enum value. Adding it gives
            // the list the reference from CreateChangedProperty.
            Host.Add(feature->ChangedProperties, Host.CreateChangedProperty((int)property));
        }
        var row = new ToolpathHoleFeatureReferenceViewModel(feature);
        Console.WriteLine($"Diameter {row.Diameter.Value}; map: {Map(row)}");
        // Index 1 is Coolant, the second of the four added. The host notifies observers of the
        // removal before it releases the item, so the printed map shows how the row reacted.
        Host.RemoveAt(feature->ChangedProperties, 1);
        Console.WriteLine($"host removed Coolant; map: {Map(row)}; IsChangedProperties: {row.IsChangedProperties}");
        row.Dispose();
        Host.Release(&feature->Proxy);
    }

    private static void ProcessEditor()
    {
        Console.WriteLine("== Hole-process editor");
        IProcessHoleProcess* process = Host.CreateProcess("Drill and tap");
        HostList* operations = &process->Operations->List;
        // CreateOperation returns the typed pointer. Its Proxy header sits at the same address and
        // is what the list stores.
        Host.Add(operations, &Host.CreateOperation("Spot drill", 10, -1)->Proxy);
        Host.Add(operations, &Host.CreateOperation("Drill", 6.8, -20)->Proxy);
        Host.Add(operations, &Host.CreateOperation("Tap", 8, -18)->Proxy);
        var editor = new ProcessHoleProcessViewModel(process);
        Console.WriteLine($"operations: {Operations(editor)}");
        operations->Selected = 2;
        editor.MoveSelectedOperationsToTopCommand.Execute(null);
        Console.WriteLine($"last moved to the top: {Operations(editor)}");
        // After the move, index 1 holds Spot drill. RemoveAt clears the selection to -1 because
        // the selected item is the one removed.
        operations->Selected = 1;
        editor.DeleteSelectedOperationsCommand.Execute(null);
        Console.WriteLine($"second deleted: {Operations(editor)}");
        editor.AddOperationCommand.Execute(null);
        Console.WriteLine($"one added: {Operations(editor)}");
        editor.Operations[0].Diameter.Value = 8.2;
        // Items holds header pointers, so the cast back to the operation struct is valid only
        // because Proxy is its first field.
        Console.WriteLine($"first row's Diameter set to 8.2: host {((IProcessHoleOperationReference*)operations->Items[0])->Diameter}");
        editor.Dispose();
        Host.Release(&process->Proxy);
    }

    private static void CollisionPanel()
    {
        Console.WriteLine("== Collision-check panel");
        // CreateCollisionManager(30) sets both ToolProjection and DefaultToolProjection to 30,
        // which is the value ResetProjection later restores.
        ICheckToolpathCollisionManager* model = Host.CreateCollisionManager(30);
        model->HolderClearance = 2;
        model->ToolOpacity = 0.5;
        model->PreviewOpacity = 0.8;
        model->DisplayTool = true;
        foreach (var (name, depth) in new[] { ("Hole 1", 12.0), ("Hole 2", 25.0), ("Hole 3", 18.0) })
        {
            Host.Add(model->Features, &Host.CreateCollisionFeature(name, depth)->Proxy);
        }
        var panel = new CheckToolpathCollisionManagerViewModel(model);
        Console.WriteLine($"HolderClearance {panel.HolderClearance.Value}, ToolProjection {panel.ToolProjection.Value}, ToolOpacity {panel.ToolOpacity.Value}, PreviewOpacity {panel.PreviewOpacity.Value}, DisplayTool {panel.DisplayTool.Value}, ShowReachable {panel.ShowReachable.Value}; features: {Features(panel)}");
        panel.ToolOpacity.Value = 0.25;
        panel.ShowReachable.Value = true;
        Console.WriteLine($"host ToolOpacity {model->ToolOpacity}, ShowReachable {model->ShowReachable}");
        model->Features->Selected = 0;
        panel.DeleteCommand.Execute(null);
        panel.OptimizeProjectionCommand.Execute(null);
        Console.WriteLine($"first deleted: {Features(panel)}; optimized ToolProjection {panel.ToolProjection.Value}");
        panel.ResetProjectionCommand.Execute(null);
        // ReachableColor starts at 0, which is not in the palette. IndexOf gives -1, so the next
        // index is 0 and the first palette entry is stored. X6 prints it as six hex digits.
        panel.SelectReachableColorCommand.Execute(null);
        Console.WriteLine($"reset ToolProjection {panel.ToolProjection.Value}; reachable colour #{model->ReachableColor:X6}");
        panel.Dispose();
        Host.Release(&model->Proxy);
    }

    private static void ManagerDialog()
    {
        Console.WriteLine("== Process-hole manager");
        IProcessHoleManager* manager = Host.CreateManager();
        Host.Add(&manager->Features->List, &Host.CreateFeature("Hole 1", 6.8)->Proxy);
        Host.Add(&manager->Features->List, &Host.CreateFeature("Hole 2", 8.5)->Proxy);
        Host.Add(&manager->Processes->List, &Host.CreateProcess("Drill and tap")->Proxy);
        var dialog = new ProcessHoleManagerViewModel(manager);
        Console.WriteLine($"features: {string.Join(", ", dialog.ToolpathFeatures.Select(f => f.Diameter.Value))}; processes: {string.Join(", ", dialog.Processes.Select(p => Host.GetText(p.RawNativeModel->Name)))}");
        dialog.ApplyCommand.Execute(null);
        dialog.OKCommand.Execute(null);
        Console.WriteLine($"host: applied {manager->ApplyCount} times, result {manager->Result}");
        dialog.Dispose();
        // The manager is still alive after Dispose because the demo holds its reference. Cancel
        // sets Result to Cancelled and leaves ApplyCount unchanged.
        dialog = new ProcessHoleManagerViewModel(manager);
        dialog.CancelCommand.Execute(null);
        Console.WriteLine($"opened again and cancelled: result {manager->Result}");
        dialog.Dispose();
        Host.Release(&manager->Proxy);
    }

    /// <summary>
    /// A null state means the view model reports no single value; it prints as "mixed".
    /// </summary>
    private static string State(bool? state) => state?.ToString() ?? "mixed";

    private static string Map(ToolpathHoleFeatureReferenceViewModel row) => string.Join(", ", row.ChangedPropertiesMap.Select(entry => $"{entry.Key}={entry.Value}"));

    private static string Operations(ProcessHoleProcessViewModel editor)
    {
        // The host list is read directly, so the view model's rows and the host's order print side
        // by side, and any row the view model failed to move, drop or add shows as a mismatch.
        HostList* operations = &editor.RawNativeModel->Operations->List;
        var host = Enumerable.Range(0, operations->Count).Select(i => Host.GetText(((IProcessHoleOperationReference*)operations->Items[i])->Name));
        return $"{string.Join(", ", editor.Operations.Select(row => Host.GetText(row.RawNativeModel->Name)))} (host: {string.Join(", ", host)})";
    }

    private static string Features(CheckToolpathCollisionManagerViewModel panel) => string.Join(", ", panel.Features.Select(feature => Host.GetText(feature.RawNativeModel->Name)));
}
