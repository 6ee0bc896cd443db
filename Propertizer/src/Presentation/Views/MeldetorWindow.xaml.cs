using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for MeldetorWindow.xaml
    /// </summary>
    public partial class MeldetorWindow : Window
    {
        public MeldetorWindow()
        {
            // Loads the XAML. The Attach and Detach fields are null until this call.
            InitializeComponent();
        }
    }
}
