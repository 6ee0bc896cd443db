using System.Windows;

namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// The first-start dialog. ApplicationController.RunFirstUse shows it over a LicenseViewModel; a DialogResult of
    /// true lets the program go on.
    /// </summary>
    public partial class FirstUse : Window
    {
        public FirstUse()
        {
            InitializeComponent();
        }
    }
}
