/*
 * Checks the hole feature row view model, which keeps ChangedProperties and ChangedPropertiesMap
 * in step with the host feature's list of changed properties. The map pairs each changed property
 * with the value the host feature holds for it, taken from Numbers, States or ManualText depending
 * on the property. Where the property has its own enum, the value is typed as that enum. Tests
 * change the host list with Add, RemoveAt, Replace and Clear after the row is built, then check
 * that the map follows, that removing a parent drops its dependants, and that disposal and focus
 * notices reach the host.
 */
using System.Linq;
using PriveRia.Interop;
using Xunit;
using static PriveRia.Interop.ToolpathHoleFeatureReferenceViewModel;

namespace ManagedUI.Tests
{
    public unsafe class ToolpathHoleFeatureTests
    {
        /// <summary>
        /// Creates a feature named Hole 1 with 6.8 and adds the given properties to its changed
        /// list in the order given, each stored as the property's integer value.
        /// </summary>
        private static IToolpathHoleFeatureReference* FeatureWith(params ChangeAtPointProperty[] properties)
        {
            IToolpathHoleFeatureReference* feature = Host.CreateFeature("Hole 1", 6.8);
            foreach (ChangeAtPointProperty property in properties)
            {
                Host.Add(feature->ChangedProperties, Host.CreateChangedProperty((int)property));
            }
            return feature;
        }

        /// <summary>
        /// The values go into the host feature's arrays, indexed by the property's integer, before
        /// the row is built. Each map entry must come back typed: JumpHeight as the double 2.5,
        /// Stop, ManualEntry, ApplyTextAt and InsertTextAs as their enums, ManualText as a string,
        /// and Flood as the plain integer 1.
        /// </summary>
        [Fact]
        public void TheMapHoldsTheValueTheHostFeatureHoldsForEachChangedProperty()
        {
            IToolpathHoleFeatureReference* feature = FeatureWith(ChangeAtPointProperty.JumpHeight, ChangeAtPointProperty.Stop,
                ChangeAtPointProperty.ManualEntry, ChangeAtPointProperty.ApplyTextAt, ChangeAtPointProperty.InsertTextAs,
                ChangeAtPointProperty.ManualText, ChangeAtPointProperty.Flood);
            feature->Numbers[(int)ChangeAtPointProperty.JumpHeight] = 2.5;
            feature->States[(int)ChangeAtPointProperty.Stop] = (int)StopSetting.Off;
            feature->States[(int)ChangeAtPointProperty.ManualEntry] = (int)PropertyState.Disabled;
            feature->States[(int)ChangeAtPointProperty.ApplyTextAt] = (int)ChangeAtPointModalViewModel.NCLocation.With;
            feature->States[(int)ChangeAtPointProperty.InsertTextAs] = (int)ChangeAtPointModalViewModel.TextType.Code;
            feature->States[(int)ChangeAtPointProperty.Flood] = 1;
            Host.SetText(feature->ManualText, "M08");

            using var row = new ToolpathHoleFeatureReferenceViewModel(feature);

            Assert.Equal(2.5, row.ChangedPropertiesMap[ChangeAtPointProperty.JumpHeight]);
            Assert.Equal(StopSetting.Off, row.ChangedPropertiesMap[ChangeAtPointProperty.Stop]);
            Assert.Equal(PropertyState.Disabled, row.ChangedPropertiesMap[ChangeAtPointProperty.ManualEntry]);
            Assert.Equal(ChangeAtPointModalViewModel.NCLocation.With, row.ChangedPropertiesMap[ChangeAtPointProperty.ApplyTextAt]);
            Assert.Equal(ChangeAtPointModalViewModel.TextType.Code, row.ChangedPropertiesMap[ChangeAtPointProperty.InsertTextAs]);
            Assert.Equal("M08", row.ChangedPropertiesMap[ChangeAtPointProperty.ManualText]);
            Assert.Equal(1, row.ChangedPropertiesMap[ChangeAtPointProperty.Flood]);
            Assert.Equal(6.8, row.Diameter.Value);
            Host.Release(&feature->Proxy);
        }

        /// <summary>
        /// Traced: the list starts with JumpHeight. Adding Depth gives JumpHeight, Depth in host
        /// order. RemoveAt 0 leaves Depth, and Replace at 0 swaps in Dwell. Only Clear empties both
        /// the list and the map and turns IsChangedProperties false.
        /// </summary>
        [Fact]
        public void AddRemoveReplaceAndResetOnTheHostListKeepTheMapInStep()
        {
            IToolpathHoleFeatureReference* feature = FeatureWith(ChangeAtPointProperty.JumpHeight);
            using var row = new ToolpathHoleFeatureReferenceViewModel(feature);
            Assert.True(row.IsChangedProperties);

            Host.Add(feature->ChangedProperties, Host.CreateChangedProperty((int)ChangeAtPointProperty.Depth));
            Assert.Equal(new[] { ChangeAtPointProperty.JumpHeight, ChangeAtPointProperty.Depth }, row.ChangedProperties.Select(item => item.Value));
            Assert.Equal(new[] { ChangeAtPointProperty.JumpHeight, ChangeAtPointProperty.Depth }, row.ChangedPropertiesMap.Keys);

            Host.RemoveAt(feature->ChangedProperties, 0);
            Assert.Equal(new[] { ChangeAtPointProperty.Depth }, row.ChangedPropertiesMap.Keys);

            Host.Replace(feature->ChangedProperties, 0, Host.CreateChangedProperty((int)ChangeAtPointProperty.Dwell));
            Assert.Equal(new[] { ChangeAtPointProperty.Dwell }, row.ChangedPropertiesMap.Keys);
            Assert.True(row.IsChangedProperties);

            Host.Clear(feature->ChangedProperties);
            Assert.Empty(row.ChangedProperties);
            Assert.Empty(row.ChangedPropertiesMap);
            Assert.False(row.IsChangedProperties);
            Host.Release(&feature->Proxy);
        }

        /// <summary>
        /// Each parent comes first, with its dependants after it and JumpHeight last. Removing
        /// index 0, the parent, must also drop its dependants from the map, leaving only
        /// JumpHeight.
        /// </summary>
        [Theory]
        [InlineData(ChangeAtPointProperty.ManualEntry, new[] { ChangeAtPointProperty.ApplyTextAt, ChangeAtPointProperty.InsertTextAs, ChangeAtPointProperty.ManualText })]
        [InlineData(ChangeAtPointProperty.CannedText, new[] { ChangeAtPointProperty.NumberCommands })]
        [InlineData(ChangeAtPointProperty.Coolant, new[] { ChangeAtPointProperty.Flood, ChangeAtPointProperty.Mist, ChangeAtPointProperty.Tool })]
        public void RemovingAParentAlsoDropsItsDependants(ChangeAtPointProperty parent, ChangeAtPointProperty[] dependants)
        {
            IToolpathHoleFeatureReference* feature = FeatureWith(dependants.Prepend(parent).Append(ChangeAtPointProperty.JumpHeight).ToArray());
            using var row = new ToolpathHoleFeatureReferenceViewModel(feature);

            Host.RemoveAt(feature->ChangedProperties, 0);

            Assert.Equal(new[] { ChangeAtPointProperty.JumpHeight }, row.ChangedPropertiesMap.Keys);
            Host.Release(&feature->Proxy);
        }

        /// <summary>
        /// Removing Coolant also drops Flood from the map, but the host list still holds Flood at
        /// index 0. Removing it next finds no key in the map and must leave JumpHeight and
        /// IsChangedProperties as they were.
        /// </summary>
        [Fact]
        public void RemovingAKeyThatIsAbsentChangesNothing()
        {
            IToolpathHoleFeatureReference* feature = FeatureWith(ChangeAtPointProperty.Coolant, ChangeAtPointProperty.Flood, ChangeAtPointProperty.JumpHeight);
            using var row = new ToolpathHoleFeatureReferenceViewModel(feature);
            Host.RemoveAt(feature->ChangedProperties, 0);

            Host.RemoveAt(feature->ChangedProperties, 0);

            Assert.Equal(new[] { ChangeAtPointProperty.JumpHeight }, row.ChangedPropertiesMap.Keys);
            Assert.True(row.IsChangedProperties);
            Host.Release(&feature->Proxy);
        }

        /// <summary>
        /// The changed property list is disposed again after the row has already disposed it. The
        /// host list's count staying at 1 shows the second dispose released nothing.
        /// </summary>
        [Fact]
        public void DisposingTheChangedPropertyListAgainReleasesNothingMore()
        {
            IToolpathHoleFeatureReference* feature = FeatureWith(ChangeAtPointProperty.JumpHeight);
            var row = new ToolpathHoleFeatureReferenceViewModel(feature);
            ManagedUI.Interop.ChangedPropertyList list = row.ChangedProperties;
            row.Dispose();

            list.Dispose();

            Assert.Equal(1, feature->ChangedProperties->Proxy.RefCount);
            Host.Release(&feature->Proxy);
        }

        /// <summary>
        /// The got-focus and lost-focus commands take no argument and must set and then clear the
        /// host feature's focus flag.
        /// </summary>
        [Fact]
        public void CellFocusCommandsRunTheHostsFocusNotices()
        {
            IToolpathHoleFeatureReference* feature = FeatureWith();
            using var row = new ToolpathHoleFeatureReferenceViewModel(feature);

            row.DataGridCellGotFocusCommand.Execute(null);
            Assert.True(feature->Proxy.HasFocus);
            row.DataGridCellLostFocusCommand.Execute(null);
            Assert.False(feature->Proxy.HasFocus);
            Host.Release(&feature->Proxy);
        }
    }
}
