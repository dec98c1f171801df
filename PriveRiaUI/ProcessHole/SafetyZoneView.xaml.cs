using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// This user control is used to display the ProcessHoles safety zone
    /// </summary>
    public partial class SafetyZoneView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public SafetyZoneView()
        {
            // Loads the shape, axis combo box and the angle-step and tolerance evaluator boxes
            // declared in XAML.
            this.InitializeComponent();
        }
    }
}
