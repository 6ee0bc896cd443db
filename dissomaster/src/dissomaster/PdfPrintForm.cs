using System.Windows.Forms;

namespace dissomaster
{
    public partial class PdfPrintForm : Form
    {
    }
}
