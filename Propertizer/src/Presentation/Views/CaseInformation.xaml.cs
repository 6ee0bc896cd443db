/*
 * Code-behind for the case information user control; the constructor only loads its XAML layout.
 */
using Propertizer.Applications.ViewModels;
using System.Windows;
using System.Windows.Controls;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for CaseInformation.xaml
    /// </summary>
    public partial class CaseInformation : UserControl
    {
        public CaseInformation()
        {
            InitializeComponent();
        }
    }
}
