/*
 * Popup that closes itself when OK or Cancel is clicked and focuses its name text box whenever it
 * opens.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace PriveRia.UI.ProcessHole
{
    public partial class ProcessNamePopup : Popup
    {
        public ProcessNamePopup()
        {
            this.InitializeComponent();
            // Both buttons share this one handler, so closing here does not tell OK from Cancel.
            void OnButtonClickEvent(object sender, RoutedEventArgs e) => this.IsOpen = false;
            this.OKButton.Click += OnButtonClickEvent;
            this.CancelButton.Click += OnButtonClickEvent;
            this.Opened += (object sender, System.EventArgs e) =>
            {
                this.NameTextBox.Focus();
            };
        }
    }
}
