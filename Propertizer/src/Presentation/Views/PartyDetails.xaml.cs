/*
 * Code-behind for the party details user control; the constructor only loads its XAML layout.
 */
using Propertizer.Applications.ViewModels;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for PartyDetails.xaml
    /// </summary>
    public partial class PartyDetails : UserControl
    {
        public PartyDetails()
        {
            InitializeComponent();
        }
    }
}
