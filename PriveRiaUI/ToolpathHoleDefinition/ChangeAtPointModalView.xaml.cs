/*
 * Code-behind for a user control; its constructor only loads the XAML-defined layout and adds no
 * other logic.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace PriveRia.UI.ToolpathHoleDefinition {
    /// <summary>
    /// Interaction logic for ChangeAtPointModalView.xaml
    /// </summary>
    public partial class ChangeAtPointModalView : UserControl
    {
        public ChangeAtPointModalView() {
            InitializeComponent();
        }
    }
}
