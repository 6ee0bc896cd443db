/*
 * Wraps one check box of a form read by PdfReader, passing Checked straight through to the
 * PdfSharpCore field.
 */
using SharpForms = PdfSharpCore.Pdf.AcroForms;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// A check box of a PdfReader form.
    /// </summary>
    public class PdfCheckBoxField
    {
        private readonly SharpForms.PdfCheckBoxField acroField;

        internal PdfCheckBoxField(SharpForms.PdfCheckBoxField acroField)
        {
            this.acroField = acroField;
        }

        public bool Checked
        {
            get { return acroField.Checked; }
            // Sets the field in the document itself, so WritePdf saves the new state.
            set { acroField.Checked = value; }
        }
    }
}
