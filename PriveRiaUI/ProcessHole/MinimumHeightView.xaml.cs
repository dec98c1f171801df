using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// This user control is used to display the Minimum height of the process holes tool managers
    /// </summary>
    public partial class MinimumHeightView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public MinimumHeightView()
        {
            // InitializeComponent loads the XAML and assigns ClearancePlaneEvaluatorBox and
            // PartClearanceEvaluatorBox; those fields stay null until it runs.
            this.InitializeComponent();
        }
    }
}
