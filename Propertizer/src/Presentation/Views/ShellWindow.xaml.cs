using System.Windows;

namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// The main window: menus, toolbar, the property item grid with its totals, and the status bar, all bound to
    /// ShellViewModel.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
