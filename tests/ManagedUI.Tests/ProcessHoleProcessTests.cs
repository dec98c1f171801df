/*
 * Checks the process editor view model over a host process whose operations list ProcessWith
 * fills. The tests cover the move, delete, add and edit commands, writes from a row to its host
 * operation, and disposal. The commands act on the host list's Selected index, which each test
 * sets directly on the host list, and the editor's Operations must show the host's resulting
 * order. Each test releases its reference to the process at the end.
 */
using System;
using System.Linq;
using PriveRia.Interop;
using Xunit;

namespace ManagedUI.Tests
{
    public unsafe class ProcessHoleProcessTests
    {
        /// <summary>
        /// Turns each name into an operation with 6.8 and -20 and appends them in order, so A, B, C
        /// give the rows A, B, C.
        /// </summary>
        private static IProcessHoleProcess* ProcessWith(params string[] names)
        {
            IProcessHoleProcess* process = Host.CreateProcess("Drill and tap");
            foreach (string name in names)
            {
                Host.Add(&process->Operations->List, &Host.CreateOperation(name, 6.8, -20)->Proxy);
            }
            return process;
        }

        /// <summary>
        /// Reads each row's name back from its host model, so the order checked is the editor's row
        /// order.
        /// </summary>
        private static string[] Names(ProcessHoleProcessViewModel editor) => editor.Operations.Select(row => Host.GetText(row.RawNativeModel->Name)).ToArray();

        /// <summary>
        /// Starting from A,B,C: up moves index 1 to 0, giving B,A,C. Down moves index 1 to 2,
        /// giving A,C,B. Top moves C to the front. Bottom moves A to the end.
        /// </summary>
        [Theory]
        [InlineData(nameof(ProcessHoleProcessViewModel.MoveSelectedOperationsUpCommand), 1, "B,A,C")]
        [InlineData(nameof(ProcessHoleProcessViewModel.MoveSelectedOperationsDownCommand), 1, "A,C,B")]
        [InlineData(nameof(ProcessHoleProcessViewModel.MoveSelectedOperationsToTopCommand), 2, "C,A,B")]
        [InlineData(nameof(ProcessHoleProcessViewModel.MoveSelectedOperationsToBottomCommand), 0, "B,C,A")]
        public void EachMoveCommandShowsTheHostsNewOrder(string command, int selected, string expected)
        {
            IProcessHoleProcess* process = ProcessWith("A", "B", "C");
            using var editor = new ProcessHoleProcessViewModel(process);
            // Selection is set on the host list after the editor is built. The command is then
            // looked up by property name through reflection, so one test covers all four moves.
            process->Operations->List.Selected = selected;

            ((System.Windows.Input.ICommand)typeof(ProcessHoleProcessViewModel).GetProperty(command).GetValue(editor)).Execute(null);

            Assert.Equal(expected.Split(','), Names(editor));
            Host.Release(&process->Proxy);
        }

        /// <summary>
        /// The test takes the middle row before deleting it so it can check that row afterwards.
        /// Its Diameter reading null shows the removed row was disposed.
        /// </summary>
        [Fact]
        public void DeleteRemovesTheSelectedRowAndDisposesIt()
        {
            IProcessHoleProcess* process = ProcessWith("A", "B", "C");
            using var editor = new ProcessHoleProcessViewModel(process);
            ProcessHoleOperationReferenceViewModel removed = editor.Operations[1];
            process->Operations->List.Selected = 1;

            editor.DeleteSelectedOperationsCommand.Execute(null);

            Assert.Equal(new[] { "A", "C" }, Names(editor));
            Assert.Null(removed.Diameter);
            Host.Release(&process->Proxy);
        }

        /// <summary>
        /// With one existing row, Add appends a new operation named Operation 2.
        /// </summary>
        [Fact]
        public void AddAppendsARow()
        {
            IProcessHoleProcess* process = ProcessWith("A");
            using var editor = new ProcessHoleProcessViewModel(process);

            editor.AddOperationCommand.Execute(null);

            Assert.Equal(new[] { "A", "Operation 2" }, Names(editor));
            Host.Release(&process->Proxy);
        }

        /// <summary>
        /// Editable values on a row write straight through to that row's host operation.
        /// EditSelectedOperation marks the selected row as edited, and clearing IsEdited on the row
        /// writes false back to the host.
        /// </summary>
        [Fact]
        public void ARowsValuesWriteToTheHostModel_EditSelectedMarksItEdited()
        {
            IProcessHoleProcess* process = ProcessWith("A");
            using var editor = new ProcessHoleProcessViewModel(process);
            ProcessHoleOperationReferenceViewModel row = editor.Operations[0];

            row.Diameter.Value = 8.2;
            row.ZDepth.Value = -12;
            Assert.Equal(8.2, row.RawNativeModel->Diameter);
            Assert.Equal(-12, row.RawNativeModel->ZDepth);

            process->Operations->List.Selected = 0;
            editor.EditSelectedOperationCommand.Execute(null);
            Assert.True(row.IsEdited.Value);
            row.IsEdited.Value = false;
            Assert.False(row.RawNativeModel->IsEdited);
            Host.Release(&process->Proxy);
        }

        /// <summary>
        /// The Operations collection is disposed again after the editor has already disposed it.
        /// Counts of 1 on the process, the operation and the list, and no observer left on the
        /// list, show the editor's references were given back without a second release.
        /// </summary>
        [Fact]
        public void DisposingTheEditorReleasesItsRowsAndNativeModel()
        {
            IProcessHoleProcess* process = ProcessWith("A");
            IProcessHoleOperationReference* operation = (IProcessHoleOperationReference*)process->Operations->List.Items[0];
            var editor = new ProcessHoleProcessViewModel(process);
            ProcessHoleOperationReferenceViewModel row = editor.Operations[0];
            ManagedUI.Interop.OperationCollection operations = editor.Operations;

            editor.Dispose();
            operations.Dispose();

            Assert.Null(editor.Operations);
            Assert.Null(row.Diameter);
            Assert.Equal(1, process->Proxy.RefCount);
            Assert.Equal(1, operation->Proxy.RefCount);
            Assert.Equal(1, process->Operations->List.Proxy.RefCount);
            Assert.True(process->Operations->List.Proxy.Observers == null);
            Host.Release(&process->Proxy);
        }
    }
}
