/*
 * Checks the reference counting of the native handle wrappers and the order in which a view
 * model's disposal tears things down. A handle adds one host reference when it is built, which is
 * why the count reads 2 right after construction. The tests check that reset, assigning null and
 * Dispose each give that reference back exactly once.
 */
using ManagedUI.Interop;
using PriveRia.Interop;
using Xunit;

namespace ManagedUI.Tests
{
    public unsafe class HandleLifetimeTests
    {
        /// <summary>
        /// reset releases the operation but leaves the handle itself in place. The two Dispose
        /// calls after it must leave the count at 1, the test's own reference.
        /// </summary>
        [Fact]
        public void ResetReleasesTheTargetAndKeepsTheBlock_DisposeFreesItOnce()
        {
            IProcessHoleOperationReference* operation = Host.CreateOperation("Drill", 6.8, -20);
            var handle = new NativeOperationHandle(operation);
            Assert.Equal(2, operation->Proxy.RefCount);

            handle.reset();
            Assert.Equal(1, operation->Proxy.RefCount);
            Assert.True(handle.GetOperation() == null);

            handle.Dispose();
            handle.Dispose();
            Assert.Equal(1, operation->Proxy.RefCount);
            Host.Release(&operation->Proxy);
        }

        /// <summary>
        /// A handle disposed while it still holds its process must release it, bringing the count
        /// back to the test's single reference.
        /// </summary>
        [Fact]
        public void DisposeOfAHandleStillHoldingItsTargetReleasesIt()
        {
            IProcessHoleProcess* process = Host.CreateProcess("Drill");
            var handle = new NativeProcessHandle(process);

            handle.Dispose();

            Assert.Equal(1, process->Proxy.RefCount);
            Host.Release(&process->Proxy);
        }

        /// <summary>
        /// Assigning null through op_Assign must release the list the handle held, not just
        /// overwrite the pointer. The cast lets the handle store the host list as its wrapped type.
        /// </summary>
        [Fact]
        public void AssigningNullReleasesTheOldBlockInsteadOfLeakingIt()
        {
            HostList* list = Host.CreateList();
            var handle = new WrappingHandle((std.NativeWrapped*)list);
            Assert.Equal(2, list->Proxy.RefCount);

            handle.op_Assign(null);

            Assert.Equal(1, list->Proxy.RefCount);
            Assert.True(handle.GetPointer() == null);
            handle.Dispose();
            Host.Release(&list->Proxy);
        }

        /// <summary>
        /// The handler records the model's state when PropertyChanged fires for JumpHeight during
        /// Dispose. A count of 2 and a live observer show the property is torn down while the view
        /// model still holds and observes the model. Afterwards the old editable value throws
        /// ObjectDisposedException, and the second Dispose must not throw.
        /// </summary>
        [Fact]
        public void ViewModelDisposeRunsItsDestroyersBeforeItLetsGoOfObserverAndModel()
        {
            IChangeAtPointModal* model = Host.CreateChangeAtPointModal();
            var dialog = new ChangeAtPointModalViewModel(model);
            EditableDoubleViewModel jumpHeight = dialog.JumpHeight;
            int referencesDuringDestroyer = 0;
            bool observedDuringDestroyer = false;
            dialog.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ChangeAtPointModalViewModel.JumpHeight))
                {
                    referencesDuringDestroyer = model->Proxy.RefCount;
                    observedDuringDestroyer = model->Proxy.Observers != null;
                }
            };

            dialog.Dispose();

            Assert.Equal(2, referencesDuringDestroyer);
            Assert.True(observedDuringDestroyer);
            Assert.Null(dialog.JumpHeight);
            Assert.Throws<System.ObjectDisposedException>(() => jumpHeight.Value);
            Assert.Equal(1, model->Proxy.RefCount);
            Assert.True(model->Proxy.Observers == null);
            dialog.Dispose();
            Host.Release(&model->Proxy);
        }
    }
}
