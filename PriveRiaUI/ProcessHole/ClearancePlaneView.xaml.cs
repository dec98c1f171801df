/*
 * Code-behind for a WPF user control whose content lives in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CNCSoftware.Controls;
using System.Windows.Controls.Primitives;

namespace PriveRia.UI.ProcessHole
{
    public partial class ClearancePlaneView : UserControl
    {
        public ClearancePlaneView()
        {
            // Builds the XAML-declared visual tree, so named elements exist afterwards.
            InitializeComponent();
        }
    }
}
