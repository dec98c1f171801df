/*
 * Checks the process hole manager dialog view model over a host manager that holds two features
 * and one process. The tests cover the dialog commands, the feature and process lists, and
 * disposal. Each test keeps one reference to the manager and releases it last.
 */
using System.Linq;
using PriveRia.ViewModels;
using Xunit;

namespace ManagedUI.Tests
{
    public unsafe class ProcessHoleManagerTests
    {
        /// <summary>
        /// Adds two features with 6.8 and 8.5 to the features list and one process named Drill and
        /// tap to the processes list.
        /// </summary>
        private static IProcessHoleManager* ManagerModel()
        {
            IProcessHoleManager* manager = Host.CreateManager();
            Host.Add(&manager->Features->List, &Host.CreateFeature("Hole 1", 6.8)->Proxy);
            Host.Add(&manager->Features->List, &Host.CreateFeature("Hole 2", 8.5)->Proxy);
            Host.Add(&manager->Processes->List, &Host.CreateProcess("Drill and tap")->Proxy);
            return manager;
        }

        /// <summary>
        /// Apply adds one to the apply count and leaves the result Open. OK and Cancel each
        /// overwrite the result, so the order of the calls decides which result is checked. Help
        /// adds one help request.
        /// </summary>
        [Fact]
        public void OkApplyCancelAndHelpReachTheHostsOperations()
        {
            IProcessHoleManager* manager = ManagerModel();
            using var dialog = new ProcessHoleManagerViewModel(manager);

            dialog.ApplyCommand.Execute(null);
            Assert.Equal(1, manager->ApplyCount);
            Assert.Equal(ManagerResult.Open, manager->Result);
            dialog.OKCommand.Execute(null);
            Assert.Equal(ManagerResult.Accepted, manager->Result);
            dialog.CancelCommand.Execute(null);
            Assert.Equal(ManagerResult.Cancelled, manager->Result);
            dialog.HelpCommand.Execute(null);
            Assert.Equal(1, manager->HelpRequests);
            Host.Release(&manager->Proxy);
        }

        /// <summary>
        /// The process list must follow the host list. A process added on the host side after
        /// construction appears without rebuilding the view model.
        /// </summary>
        [Fact]
        public void TheListsHoldTheHostsFeaturesAndProcesses()
        {
            IProcessHoleManager* manager = ManagerModel();
            using var dialog = new ProcessHoleManagerViewModel(manager);

            Assert.Equal(new[] { 6.8, 8.5 }, dialog.ToolpathFeatures.Select(feature => feature.Diameter.Value));
            Assert.Equal(new[] { "Drill and tap" }, dialog.Processes.Select(process => Host.GetText(process.RawNativeModel->Name)));

            Host.Add(&manager->Processes->List, &Host.CreateProcess("Ream")->Proxy);
            Assert.Equal(2, dialog.Processes.Count);
            Host.Release(&manager->Proxy);
        }

        /// <summary>
        /// After Dispose the commands and lists read null. The feature row taken before disposal
        /// has lost its Diameter, so the rows were disposed too. The counts of 1 and the missing
        /// observer show the dialog let go of the manager and both lists.
        /// </summary>
        [Fact]
        public void DisposingTheDialogClearsItsCommandsAndDisposesItsLists()
        {
            IProcessHoleManager* manager = ManagerModel();
            var dialog = new ProcessHoleManagerViewModel(manager);
            var feature = dialog.ToolpathFeatures[0];

            dialog.Dispose();

            Assert.Null(dialog.OKCommand);
            Assert.Null(dialog.HelpCommand);
            Assert.Null(dialog.ToolpathFeatures);
            Assert.Null(dialog.Processes);
            Assert.Null(feature.Diameter);
            Assert.Equal(1, manager->Proxy.RefCount);
            Assert.Equal(1, manager->Features->List.Proxy.RefCount);
            Assert.True(manager->Processes->List.Proxy.Observers == null);
            Host.Release(&manager->Proxy);
        }
    }
}
