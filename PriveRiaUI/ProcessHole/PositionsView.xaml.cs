using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// This user control is used to display the process features : holes and slots
    /// </summary>
    public partial class PositionsView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public PositionsView()
        {
            // Loads the XAML that creates FeaturesDataGrid; the grid starts empty until something
            // supplies rows.
            this.InitializeComponent();
        }
    }
}
