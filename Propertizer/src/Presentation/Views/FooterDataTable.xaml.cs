using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for FooterDataTable.xaml
    /// </summary>
    public partial class FooterDataTable : UserControl
    {
        public FooterDataTable()
        {
            // Loads the XAML. This view has no code-behind logic of its own.
            InitializeComponent();
        }
    }
}
