using System.Windows;
using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// This user control is used to display the Process hole tools
    /// </summary>
    public partial class ToolsView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public ToolsView()
        {
            // The XAML holds only an empty Grid, so the tools view starts blank.
            this.InitializeComponent();
        }
    }
}
