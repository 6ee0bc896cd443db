using System.Windows;
using Propertizer.Properties;

namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Chooses what the printed report holds: the Print* and Suppress* settings that ReportGenerator and the item
    /// detail pages read. OK keeps the choice (and saves it); Cancel puts the saved settings back.
    /// </summary>
    public partial class ReportSelectionWindow : Window
    {
        public ReportSelectionWindow()
        {
            InitializeComponent();
            DataContext = Settings.Default;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.Save();
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.Reload();
            DialogResult = false;
        }
    }
}
