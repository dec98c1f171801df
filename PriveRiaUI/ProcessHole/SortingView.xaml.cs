using System.Windows.Controls;

namespace PriveRia.UI.ProcessHole
{
    /// <summary>
    /// Interaction logic for SortingView.xaml
    /// </summary>
    public partial class SortingView : UserControl
    {
        /// <summary>
        /// The UserControl Constructor
        /// </summary>
        public SortingView()
        {
            // The XAML holds only an empty Grid, so the sorting view starts blank.
            this.InitializeComponent();
        }
    }
}
