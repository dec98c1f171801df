/*
 * Checks the change-at-point dialog view model against a host modal built fresh for each test.
 * Each test turns on some of the seven change switches with ModelWithSwitchesOn, wraps the model
 * in a view model inside a using, and then checks one behaviour: the tri-state master switch, the
 * enum commands, coolant visibility, canned text, or disposal. Each test ends by releasing its own
 * reference to the model.
 */
using System;
using PriveRia.Interop;
using Xunit;

namespace ManagedUI.Tests
{
    public unsafe class ChangeAtPointModalTests
    {
        /// <summary>
        /// Turns on the first count switches in the order Switches lists them, so a count of 3 sets
        /// jump height, clearance and retract. The count must be from 0 to 7, or the loop runs past
        /// the array.
        /// </summary>
        private static IChangeAtPointModal* ModelWithSwitchesOn(int count)
        {
            IChangeAtPointModal* model = Host.CreateChangeAtPointModal();
            bool*[] switches = Switches(model);
            for (int i = 0; i < count; i++)
            {
                *switches[i] = true;
            }
            return model;
        }

        /// <summary>
        /// Holds the addresses of the seven bool fields in the host model and writes through them
        /// directly, so the view model sees host state it did not set itself. The order decides
        /// which switches ModelWithSwitchesOn turns on.
        /// </summary>
        private static bool*[] Switches(IChangeAtPointModal* model) => new[]
        {
            &model->ChangeJumpHeight, &model->ChangeClearance, &model->ChangeRetract, &model->ChangeDepth,
            &model->ChangeFeedRate, &model->ChangeDwell, &model->ChangeStop,
        };

        /// <summary>
        /// No switch on gives false, all seven on give true, and any mix, here three of seven,
        /// gives null for the indeterminate state.
        /// </summary>
        [Theory]
        [InlineData(0, false)]
        [InlineData(3, null)]
        [InlineData(7, true)]
        public void ChangeSettingsStateIsFalseWithNoneOn_NullWhenMixed_TrueWithAllOn(int on, bool? expected)
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(on);
            using var dialog = new ChangeAtPointModalViewModel(model);

            Assert.Equal(expected, dialog.ChangeSettingsState);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// Setting true turns all seven on when any were off, from zero or from three. When all
        /// seven were already on, every switch ends up off.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(3, true)]
        [InlineData(7, false)]
        public void SettingChangeSettingsStateTurnsAllSevenOnUnlessAllWereOn(int on, bool expected)
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(on);
            using var dialog = new ChangeAtPointModalViewModel(model);

            dialog.ChangeSettingsState = true;

            foreach (bool* value in Switches(model))
            {
                Assert.Equal(expected, *value);
            }
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// Switching one of the seven through its own editable value must raise PropertyChanged for
        /// ChangeSettingsState. The variable raised keeps only the last name that was raised. With
        /// one of seven on, the state then reads null.
        /// </summary>
        [Fact]
        public void ASwitchChangeReRaisesChangeSettingsState()
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(0);
            using var dialog = new ChangeAtPointModalViewModel(model);
            string raised = null;
            dialog.PropertyChanged += (sender, e) => raised = e.PropertyName;

            dialog.ChangeDwell.Value = true;

            Assert.Equal(nameof(ChangeAtPointModalViewModel.ChangeSettingsState), raised);
            Assert.Null(dialog.ChangeSettingsState);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// Each command parses its string as an enum member name and stores that member's integer
        /// in the host model. A name that is not a member throws ArgumentException and leaves
        /// ApplyTextAt at After.
        /// </summary>
        [Fact]
        public void EnumCommandsSetApplyTextAtAndInsertTextAsInTheHostModel_ANameThatIsNoMemberThrows()
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(0);
            using var dialog = new ChangeAtPointModalViewModel(model);

            dialog.EnumApplyTextAtCommand.Execute("After");
            dialog.EnumInsertTextAsCommand.Execute("Code");

            Assert.Equal((int)ChangeAtPointModalViewModel.NCLocation.After, model->ApplyTextAt);
            Assert.Equal((int)ChangeAtPointModalViewModel.TextType.Code, model->InsertTextAs);
            Assert.Throws<ArgumentException>(() => dialog.EnumApplyTextAtCommand.Execute("Later"));
            Assert.Equal(ChangeAtPointModalViewModel.NCLocation.After, dialog.ApplyTextAt);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// Coolant shows only when the machine is not mill-turn and the coolant comes from the
        /// post. Both flags are set on the host model before the view model is constructed.
        /// </summary>
        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        public void CoolantIsVisibleOnlyOffAMillTurnMachineWithCoolantFromThePost(bool millTurn, bool coolantFromPost, bool expected)
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(0);
            model->IsMillTurnMachine = millTurn;
            model->IsUsingCoolantFromPost = coolantFromPost;
            using var dialog = new ChangeAtPointModalViewModel(model);

            Assert.Equal(expected, dialog.IsCoolantVisible);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// Add puts the manual text M08 into the canned text list. Remove deletes the entry that
        /// the host list marks as selected, here index 0, so the list ends up empty.
        /// </summary>
        [Fact]
        public void CannedTextFollowsTheHostsAddAndRemove()
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(0);
            using var dialog = new ChangeAtPointModalViewModel(model);
            dialog.ManualText.Value = "M08";
            dialog.EnumInsertTextAsCommand.Execute("Code");

            dialog.AddCannedTextCommand.Execute(null);
            Assert.Equal(new[] { "M08" }, dialog.CannedText);

            model->CannedText->Selected = 0;
            dialog.RemoveCannedTextCommand.Execute(null);
            Assert.Empty(dialog.CannedText);
            Host.Release(&model->Proxy);
        }

        /// <summary>
        /// No using here, because disposing the modal content must dispose the dialog it holds.
        /// ChangeStop then reads null, and the model's count falls back to 1, the reference this
        /// test holds.
        /// </summary>
        [Fact]
        public void DisposingTheModalContentDisposesTheDialogAndReleasesItsModel()
        {
            IChangeAtPointModal* model = ModelWithSwitchesOn(0);
            var dialog = new ChangeAtPointModalViewModel(model);
            var modal = new ChangeAtPointModalContentViewModel { TypedContent = dialog };
            Assert.Same(dialog, modal.Content);

            modal.Dispose();

            Assert.Null(dialog.ChangeStop);
            Assert.Equal(1, model->Proxy.RefCount);
            Host.Release(&model->Proxy);
        }
    }
}
