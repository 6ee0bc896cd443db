/*
 * Code-behind for the case settings window; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for CaseSettingsWindow.xaml
    /// </summary>
    public partial class CaseSettingsWindow : Window
    {
        public CaseSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
