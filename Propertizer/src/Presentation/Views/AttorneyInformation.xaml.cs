/*
 * Code-behind for the attorney information user control; the constructor loads its XAML-defined
 * layout through InitializeComponent.
 */
using Propertizer.Applications.ViewModels;
using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for AttorneyInformation.xaml
    /// </summary>
    public partial class AttorneyInformation : UserControl
    {
        public AttorneyInformation()
        {
            InitializeComponent();
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
