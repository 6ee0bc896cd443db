/*
 * Base for filling a family law PDF form that is stored as an embedded resource. A subclass calls
 * Load with a form number to read the matching PDF into reader. It overrides Populate to fill
 * fields from the shared model's non-excluded items, then calls Open to write the result to a
 * temporary file and launch it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using System.Collections;
using System.Text.RegularExpressions;

using Propertizer.Domain;
using Propertizer.ExtensionMethods;
using System.Reflection;

namespace Propertizer.Applications.Helpers
{
    public class FamilyLawFormBase
    {
        #region Constants
        /// <summary>
        /// The C# literal is a backslash followed by n, which the regex engine reads as the newline
        /// escape. newLineRegEx therefore matches real line breaks.
        /// </summary>
        public const string NEWLINE = "\\n";
        #endregion

        #region Private Member(s)...

        private string filePath;

        #endregion

        #region Public Member(s)...

        protected PdfReader reader;
        protected FamilyLawFormNumber PDFnumber;

        #endregion

        #region Protected Member(s)...

        /// <summary>
        /// Every form reads the same singleton model.
        /// </summary>
        protected PropertizerModel model = PropertizerModel.Instance;
        protected Regex newLineRegEx = new Regex(NEWLINE);

        #endregion

        public FamilyLawFormBase() { }

        #region Properties...

        internal PdfReader Reader { get; set; }

        /// <summary>
        /// Builds a fresh list on each access, keeping only items not excluded from the settlement.
        /// </summary>
        protected List<PropertyItem> ItemsToPrint
        {
            get
            {
                return this.model.items.Where(p => p.IsExcludedFromSettlement == false).ToList();
            }
        }

        #endregion

        #region Private Methods...

        /// <summary>
        /// The resource name is the enum member's name, so each FamilyLawFormNumber needs a
        /// byte-array resource of that name. When the out-of-memory path is taken, the error is
        /// shown and reader is left unassigned.
        /// </summary>
        protected void Load(FamilyLawFormNumber number)
        {
            try
            {
                PDFnumber = number;
                var rm = new System.Resources.ResourceManager("Propertizer.Properties.Resources",
                                          GetType().Assembly);
                var resourcePDF = (byte[])rm.GetObject(number.ToString());
                var stream = new MemoryStream(resourcePDF);
                this.reader = new PdfReader(stream);                
            }
            catch (System.InsufficientMemoryException ime)
            {
                ShowError("Insufficient memory to generate report, please close some applications and try again. Details: " + ime.Message);
            }
        }

        /// <summary>
        /// Load must have set reader first. The file is closed before Process.Start so the PDF is
        /// fully written when the viewer opens it.
        /// </summary>
        public void Open()
        {
            try
            {
                // Appending ".pdf" yields a new path beside the temp file, so the system's PDF
                // handler opens it.
                this.filePath = Path.GetTempFileName() + ".pdf";
                var fs = new FileStream(filePath, FileMode.Create);
                this.reader.WritePdf(fs);
                fs.Close();
                Process.Start(filePath);
            }
            catch (IOException ioe)
            {
                ShowError(ioe.Message);
            }
        }

        /// <summary>
        /// A method of its own, so the WPF message box is loaded only when an error is shown; the form
        /// filling itself needs no WPF.
        /// </summary>
        private static void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Hook for subclasses; the base fills nothing.
        /// </summary>
        public virtual void Populate()
        {
        }

        /// <summary>
        /// Writes each field's own name into its text, showing where every field sits on the form.
        /// Each entry must be a PdfTXField, or the cast yields null.
        /// </summary>
        protected void PopulateFormWithAcroFormdNames()
        {
            //REPORT ACROFORM FIELD NAMES
            foreach (DictionaryEntry de in this.reader.FieldsByName)
            {
                (de.Value as PdfTXField).Text = de.Key.ToString();
            }
        }

        #endregion
    }
}
