/*
 * Code-behind for the item properties dialog; clicking OK accepts it.
 */
using System.Windows;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for ItemProperties.xaml
    /// </summary>
    public partial class ItemProperties : Window
    {
        public ItemProperties()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and makes that call return
        /// true.
        /// </summary>
        public void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
