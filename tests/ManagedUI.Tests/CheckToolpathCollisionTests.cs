/*
 * Checks the toolpath collision panel view model over a host collision manager that PanelModel
 * builds. The tests cover settings written through editable values, deleting the selected feature,
 * the projection commands, colour selection, and releasing the feature list. Each test holds one
 * reference to the host model and releases it at the end.
 */
using System.Linq;
using PriveRia.Interop;
using Xunit;

namespace ManagedUI.Tests
{
    public unsafe class CheckToolpathCollisionTests
    {
        /// <summary>
        /// Creates the manager with 30, the value that ResetProjection later restores, sets holder
        /// clearance 2, and adds two features named Hole 1 and Hole 2 with 12 and 25.
        /// </summary>
        private static ICheckToolpathCollisionManager* PanelModel()
        {
            ICheckToolpathCollisionManager* model = Host.CreateCollisionManager(30);
            model->HolderClearance = 2;
            Host.Add(model->Features, &Host.CreateCollisionFeature("Hole 1", 12)->Proxy);
            Host.Add(model->Features, &Host.CreateCollisionFeature("Hole 2", 25)->Proxy);
            return model;
        }

        [Fact]
        public void ASettingWrittenThroughItsEditableValueLandsInTheHostModel()
        {
            ICheckToolpathCollisionManager* model = PanelModel();
            using var panel = new CheckToolpathCollisionManagerViewModel(model);

            panel.ToolOpacity.Value = 0.25;
            panel.ShowUnreachableShank.Value = true;

            Assert.Equal(0.25, model->ToolOpacity);
            Assert.True(model->ShowUnreachableShank);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// The test takes its own extra reference to the first feature so it can still read that
        /// feature after the panel drops it. A count of 1 with no observers shows the panel
        /// released its reference to the removed feature and stopped observing it.
        /// </summary>
        [Fact]
        public void DeleteRemovesTheSelectedFeatureAndDisposesIt()
        {
            ICheckToolpathCollisionManager* model = PanelModel();
            ICheckToolpathCollisionFeatureReference* first = (ICheckToolpathCollisionFeatureReference*)model->Features->Items[0];
            Host.AddRef(&first->Proxy);
            using var panel = new CheckToolpathCollisionManagerViewModel(model);
            model->Features->Selected = 0;

            panel.DeleteCommand.Execute(null);

            Assert.Equal(new[] { "Hole 2" }, panel.Features.Select(feature => Host.GetText(feature.RawNativeModel->Name)));
            Assert.Equal(1, first->Proxy.RefCount);
            Assert.True(first->Proxy.Observers == null);
            Host.Release(&first->Proxy);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// OptimizeProjection must set the tool projection to 27 and raise PropertyChanged with an
        /// empty name, which by the INotifyPropertyChanged convention means all properties changed.
        /// ResetProjection then restores the 30 the manager was created with.
        /// </summary>
        [Fact]
        public void OptimizeAndResetProjectionShowInToolProjection()
        {
            ICheckToolpathCollisionManager* model = PanelModel();
            using var panel = new CheckToolpathCollisionManagerViewModel(model);
            string raised = null;
            panel.PropertyChanged += (sender, e) => raised = e.PropertyName;

            panel.OptimizeProjectionCommand.Execute(null);
            Assert.Equal(27, panel.ToolProjection.Value);
            Assert.Equal(string.Empty, raised);

            panel.ResetProjectionCommand.Execute(null);
            Assert.Equal(30, panel.ToolProjection.Value);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// Features is disposed a second time after the panel has already disposed it. A list count
        /// of 1 with no observers shows the second dispose released nothing more.
        /// </summary>
        [Fact]
        public void ClosingThePanelReleasesTheHostsFeatureListOnce()
        {
            ICheckToolpathCollisionManager* model = PanelModel();
            var panel = new CheckToolpathCollisionManagerViewModel(model);
            ManagedUI.Interop.ToolpathCollisionFeatureCollection features = panel.Features;

            panel.Dispose();
            features.Dispose();

            Assert.Equal(1, model->Features->Proxy.RefCount);
            Assert.True(model->Features->Proxy.Observers == null);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// A feature collection built over a managed list has no host list to release, and its
        /// Dispose must still finish without throwing.
        /// </summary>
        [Fact]
        public void AFeatureListBuiltOverAManagedListDisposes()
        {
            var features = new ManagedUI.Interop.ToolpathCollisionFeatureCollection(new System.Collections.ObjectModel.ObservableCollection<CheckToolpathCollisionFeatureReferenceViewModel>());

            features.Dispose();
        }

        /// <summary>
        /// Running one select-colour command must write a nonzero colour only into that command's
        /// field, so ReachableColor stays 0.
        /// </summary>
        [Fact]
        public void ASelectColorCommandRecordsTheHostsChoice()
        {
            ICheckToolpathCollisionManager* model = PanelModel();
            using var panel = new CheckToolpathCollisionManagerViewModel(model);

            panel.SelectUnreachableHolderColorCommand.Execute(null);

            Assert.NotEqual(0, model->UnreachableHolderColor);
            Assert.Equal(0, model->ReachableColor);
            Host.Release(&model->Proxy);
        }
    }
}
