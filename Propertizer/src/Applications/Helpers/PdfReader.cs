using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Sharp = PdfSharpCore.Pdf;
using SharpForms = PdfSharpCore.Pdf.AcroForms;
using SharpIO = PdfSharpCore.Pdf.IO;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// A fillable PDF form read from a stream (PdfSharpCore does the PDF work). Its text and check-box
    /// fields are found by name in FieldsByName; WritePdf (Propertizer.ExtensionMethods) writes the
    /// filled form.
    /// </summary>
    public class PdfReader
    {
        public PdfReader(Stream stream)
        {
            Document = SharpIO.PdfReader.Open(stream, SharpIO.PdfDocumentOpenMode.Modify);
            FieldsByName = new FieldTable();

            Sharp.PdfDocument document = Document;
            if (document.AcroForm == null)
                return;
            // Viewers draw the filled values themselves.
            document.AcroForm.Elements.SetBoolean(SharpForms.PdfAcroForm.Keys.NeedAppearances, true);
            AddFields(document.AcroForm.Fields);
        }

        /// <summary>
        /// Field name to PdfTXField or PdfCheckBoxField. Reading a name the form does not have throws
        /// KeyNotFoundException.
        /// </summary>
        public Hashtable FieldsByName { get; private set; }

        internal Sharp.PdfDocument Document { get; private set; }

        private void AddFields(SharpForms.PdfAcroField.PdfAcroFieldCollection fields)
        {
            for (int i = 0; i < fields.Elements.Count; i++)
            {
                SharpForms.PdfAcroField field = fields[i];
                if (field is SharpForms.PdfTextField)
                    FieldsByName[field.Name] = new PdfTXField((SharpForms.PdfTextField)field);
                else if (field is SharpForms.PdfCheckBoxField)
                    FieldsByName[field.Name] = new PdfCheckBoxField((SharpForms.PdfCheckBoxField)field);
                else if (field.HasKids)
                    AddFields(field.Fields);
            }
        }

        private class FieldTable : Hashtable
        {
            public override object this[object key]
            {
                get
                {
                    if (!ContainsKey(key))
                        throw new KeyNotFoundException("The form has no field named " + key + ".");
                    return base[key];
                }
                set { base[key] = value; }
            }
        }
    }
}
