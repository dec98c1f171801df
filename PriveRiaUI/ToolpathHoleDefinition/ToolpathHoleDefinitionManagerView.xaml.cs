/*
 * Code-behind for a WPF user control laid out in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using CNCSoftware.Controls;

namespace PriveRia.UI.ToolpathHoleDefinition
{
    public partial class ToolpathHoleDefinitionManagerView : UserControl
    {
        public ToolpathHoleDefinitionManagerView()
        {
            // Applies the markup; the constructor does nothing else.
            InitializeComponent();
        }
    }
}
