/*
 * Code-behind for the tax details user control; the constructor only loads its XAML-defined
 * layout.
 */
using Propertizer.Applications.ViewModels;
using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for TaxDetails.xaml
    /// </summary>
    public partial class TaxDetails : UserControl
    {
        public TaxDetails()
        {
            InitializeComponent();
        }
    }
}
