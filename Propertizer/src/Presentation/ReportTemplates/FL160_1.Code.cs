/*
 * Code-behind for a Form160 report page; its constructor builds the page's layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Propertizer.Presentation.ReportTemplates
{
    public partial class fl160_1 : Form160
    {
        public fl160_1()
        {
            this.InitializeComponent();
        }
    }
}
