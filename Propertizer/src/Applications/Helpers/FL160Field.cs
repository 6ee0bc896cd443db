/*
 * Provides the column accumulators that the family law forms write into: each holds the text for
 * one PDF text field plus a count of the rows added through AppendLine. The form classes call
 * FitsInSection on one column before appending an entry, to see whether its row count plus the new
 * entry stays within the limit. They then append the entry column by column and finally call
 * WriteValue to copy the text into the form. Only AppendLine advances Lines; text appended
 * straight to value or through Pad adds lines to the output without counting them.
 */
using Propertizer.Applications.Helpers;
using Propertizer.Domain;

namespace Propertizer.Applications.Helpers {
    public class FamilyLawFieldBase {
        /// <summary>
        /// Matches a single line feed; counting its matches gives the lines a text takes beyond its
        /// first.
        /// </summary>
        protected System.Text.RegularExpressions.Regex newLineRegEx = new System.Text.RegularExpressions.Regex("\n");
        public FamilyLawFieldBase(string key) {
            this.value = new System.Text.StringBuilder();
            this.PDFTextFieldKey = key;
            this.Lines = 0; // initialize the lines in our field

        }

        public string PDFTextFieldKey { get;set; }
        public System.Text.StringBuilder value { get; set; }

        public int Lines { get; private set; }

        public void WriteValue(PdfReader reader) {
            System.Console.WriteLine(PDFTextFieldKey.ToString());
            PdfTXField pdf = (PdfTXField)reader.FieldsByName[PDFTextFieldKey];
            pdf.Text = this.value.ToString();
        }

        /// <summary>
        /// Called with the newline count of the entry's name, so a one-line value fills as many
        /// rows as the multi-line Description.
        /// </summary>
        internal void Pad(int length) {
            for(int i = 0; i < length; i++) {
                value.AppendLine(); // pad this shit out
            }
        }

        /// <summary>
        /// Example: "House\nGarage" has one newline, so Lines grows by 2.
        /// </summary>
        internal void AppendLine(string s) {
            this.value.AppendLine(s);
            var newLines = newLineRegEx.Matches(s).Count;
            this.Lines += (1 + newLines); // gotta have one because we just added a new line

            System.Console.WriteLine("Line Appended: {0} {1} lines total", s, this.Lines);
        }
    }

    public class FL161Field : FamilyLawFieldBase {
        public FL161Field(FL160_Section sec, FL160Column col, string key) : base(key) {
            section = sec;
            colum = col;

        }
        public FL160_Section section { get; set; }

        public FL160Column colum { get; set; }

        /// <summary>
        /// Example: with 10 lines used and a name holding one newline, 1 + 1 + 10 = 12 is compared
        /// with FL160.MaxLinesPerSection for this field's section; the limit is inclusive.
        /// </summary>
        internal bool FitsInSection(PropertyItem item) {
            var numberOfLines = this.newLineRegEx.Matches(item.Name).Count;

            var newItem = 1; // account for this entry

            var lineItems =  this.Lines;

            var linesToAdd = numberOfLines + newItem + lineItems;

            var fits = linesToAdd <= FL160.MaxLinesPerSection[this.section];

            System.Console.WriteLine("Property Number {0}: {1} {2} {3} {4} {5}", item.Number, numberOfLines, newItem, lineItems, linesToAdd, fits);

            return fits;
        }


    }
    public class FL142Field : FamilyLawFieldBase {
        public FL142Field(FL142_Section sec, FL142_Column col, string key) : base(key) {
            section = sec;
            colum = col;
        }

        public FL142_Section section { get; set; }

        public FL142_Column colum { get; set; }

        /// <summary>
        /// Example: a Meldetor entry with a one-line name, on a column at 40 of 42 lines, needs 0 +
        /// 2 + 40 = 42 and fits.
        /// </summary>
        internal bool FitsInSection(PropertyItem item) {
            var maxLinesPerSection = FL142.MaxLinesPerSection[this.section];
            var numberOfLines = this.newLineRegEx.Matches(item.Name).Count;
            var isMeldetorItem =  item.IsMeldetorItem;
            // A Meldetor entry prints two rows, community and separate, so it needs room for both.
            var allowedLines = isMeldetorItem ? 2 : 1;


            var linesToAdd = numberOfLines + allowedLines +  this.Lines;
            var fits = linesToAdd <= maxLinesPerSection;
            System.Console.WriteLine("{0}: {1} 1 {2} / {3}", this.section, numberOfLines, this.Lines, maxLinesPerSection);
            System.Console.WriteLine("linesToAdd: {0}", linesToAdd);
            System.Console.WriteLine("Fits: {0}", fits);
            System.Console.WriteLine("IsMeldetor: {0}", isMeldetorItem);
            return fits;
        }


    }

    class FL142_Continuation_Field : FamilyLawFieldBase {
        public FL142_Continuation_Field(FL142_Column col, string key) : base(key) {
            colum = col;
        }

        public FL142_Column colum { get; set; }

        /// <summary>
        /// Compares against the single sheet-wide limit
        /// FL142_Continuation.MAX_LINES_PER_142_CONTINUATION rather than a per-section table; for
        /// example, 44 lines used and a plain one-line entry need 0 + 1 + 44 = 45.
        /// </summary>
        internal bool FitsInSection(PropertyItem item) {
            var numberOfLines = this.newLineRegEx.Matches(item.Name).Count;
            // A Meldetor entry prints two rows, community and separate, so it needs room for both.
            var rowsForItem =  item.IsMeldetorItem ? 2 : 1;

            return (numberOfLines + rowsForItem + Lines) <= FL142_Continuation.MAX_LINES_PER_142_CONTINUATION;
        }
    }
}
