using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for Address.xaml
    /// </summary>
    public partial class Address : UserControl
    {
        public Address()
        {
            // Loads the XAML. This control has no further code-behind logic.
            InitializeComponent();
        }
    }
}
