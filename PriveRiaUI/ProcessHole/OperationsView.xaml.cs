using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// This user control is used to display the process holes operations
    /// </summary>
    public partial class OperationsView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public OperationsView()
        {
            // Builds the library text box, process combo box and operations grid from XAML;
            // nothing is populated here.
            this.InitializeComponent();
        }
    }
}
