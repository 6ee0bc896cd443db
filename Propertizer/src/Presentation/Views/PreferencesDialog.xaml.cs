using System.Windows;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for PreferencesDialog.xaml
    /// </summary>
    public partial class PreferencesDialog : Window
    {
        public PreferencesDialog()
        {
            // Loads the XAML. DefaultDirectory and LaunchDirectoryDialog are null until this call.
            InitializeComponent();
        }
    }
}
