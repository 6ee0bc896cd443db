using System.Windows;
using System.Windows.Documents;

namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Shows the report bundle that PrintController.PrintPreview built; the viewer can print it too.
    /// </summary>
    public partial class PrintPreviewWindow : Window
    {
        public PrintPreviewWindow(FixedDocument document)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Viewer.Document = document;
        }
    }
}
