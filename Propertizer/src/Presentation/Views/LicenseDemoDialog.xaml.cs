/*
 * Code-behind for the license dialog; its handler tells the buttons apart by their XAML Name.
 */
using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for LicenseDemoDialog.xaml
    /// </summary>
    public partial class LicenseDemoDialog : Window
    {
        public LicenseDemoDialog()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button senderButton = (Button)sender;
            // Any button whose name is not "Agree" or "Cancel" leaves DialogResult unset, so the
            // dialog stays open.
            switch (senderButton.Name)
            {
                case "Agree":
                    // Setting DialogResult closes the dialog and becomes the result of ShowDialog:
                    // true for Agree, false for Cancel.
                    this.DialogResult = true;
                    break;
                case "Cancel":
                    this.DialogResult = false;
                    break;
            }
        }
    }
}
