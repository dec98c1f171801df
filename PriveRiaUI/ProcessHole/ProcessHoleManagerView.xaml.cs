using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// This user control is used to display the Process holes tool managers
    /// </summary>
    public partial class ProcessHoleManagerView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public ProcessHoleManagerView()
        {
            // The XAML holds only an empty Grid, so this view shows nothing until content is
            // added.
            this.InitializeComponent();
        }
    }

}
