/*
 * Code-behind for a Form142 report page; its constructor builds the page.
 */
using System.Windows.Controls;

namespace Propertizer.Presentation.ReportTemplates
{
    public partial class fl142_1 : Form142
    {
        public fl142_1()
        {
            this.InitializeComponent();
        }
    }
}
