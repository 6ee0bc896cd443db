using System.Windows;

namespace Propertizer.Presentation.ReportTemplates
{
    /// <summary>
    /// Interaction logic for FL161_2.xaml
    /// </summary>
    public partial class fl161_2 : Form161
    {
        public fl161_2()
        {
            // InitializeComponent builds the page from its XAML; the named elements stay null
            // until it runs.
            this.InitializeComponent();
        }
    }
}
