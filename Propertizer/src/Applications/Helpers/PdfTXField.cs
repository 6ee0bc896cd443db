using SharpForms = PdfSharpCore.Pdf.AcroForms;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// A text acroField of a PdfReader form. Text may hold several lines.
    /// </summary>
    public class PdfTXField
    {
        private readonly SharpForms.PdfTextField acroField;

        internal PdfTXField(SharpForms.PdfTextField acroField)
        {
            this.acroField = acroField;
        }

        public string Text
        {
            get { return acroField.Text; }
            set { acroField.Text = value ?? string.Empty; }
        }
    }
}
