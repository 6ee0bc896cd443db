/*
 * Code-behind for a second Form142 report page; its constructor builds the layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Propertizer.Presentation.ReportTemplates
{
    public partial class fl142_2 : Form142
    {
        public fl142_2()
        {
            this.InitializeComponent();
        }
    }
}
