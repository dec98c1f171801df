/*
 * WPF user control with no logic beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CNCSoftware.Controls;
using System.Windows.Controls.Primitives;

namespace PriveRia.UI.ProcessHole
{
    public partial class LinkingMethodView : UserControl
    {
        public LinkingMethodView()
        {
            // Creates the visual tree declared in the paired markup.
            InitializeComponent();
        }
    }
}
