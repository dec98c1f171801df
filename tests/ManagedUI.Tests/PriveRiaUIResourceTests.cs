/*
 * Checks that one tooltip property of the change-at-point view reads its text from the shipped
 * resources.
 */
using PriveRia.UI.ToolpathHoleDefinition;
using Xunit;

namespace ManagedUI.Tests
{
    public class PriveRiaUIResourceTests
    {
        [Fact]
        public void ToolTipResolvesFromTheShippedResources()
        {
            Assert.Equal("At the end of the target operation, before any generated motion.", ChangeAtPointModalViewToolTips.AfterRadioButton_ToolTip);
        }
    }
}
