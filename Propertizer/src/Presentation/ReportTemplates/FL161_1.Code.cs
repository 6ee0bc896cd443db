/*
 * Code-behind for a Form161 report page; its constructor builds the page.
 */
using System.Windows;

namespace Propertizer.Presentation.ReportTemplates
{
    public partial class fl161_1 : Form161
    {
        public fl161_1()
        {
            this.InitializeComponent();
        }
    }
}
