/*
 * Code-behind for the About window; the button click handler closes it.
 */
using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
