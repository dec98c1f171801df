using System.Windows.Controls;

namespace PriveRia.UI.CheckToolpathCollision
{
    /// <summary>
    /// This user control is used to display the "Check Toolpath Collision" tool managers
    /// </summary>
    public partial class CheckToolpathCollisionManagerView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public CheckToolpathCollisionManagerView()
        {
            // Creates the features grid, both clearance evaluator boxes and the two opacity
            // sliders declared in XAML.
            this.InitializeComponent();
        }
    }
}
