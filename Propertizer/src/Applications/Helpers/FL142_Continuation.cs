/*
 * Fills a continuation sheet of the FL142 form with property entries, one text block per column,
 * and chains more sheets for entries that do not fit. For each entry, a builder first asks the
 * Description column whether the entry still fits under MAX_LINES_PER_142_CONTINUATION. An entry
 * that fits gets a line in every column, padded so all columns stay on the same row; the rest move
 * from items to overflowItems. After the columns are written to the PDF fields, the footer totals
 * sum only the entries kept on this sheet. Any overflow goes to a new sheet that runs the same
 * steps.
 */
using System.Collections.Generic;
using System.Linq;
using Propertizer.Domain;
using System;

namespace Propertizer.Applications.Helpers {

    class FL142_Continuation: FamilyLawFormBase {
        /// <summary>
        /// Limit on Description rows for one sheet; FL142_Continuation_Field.FitsInSection compares
        /// the column's counted lines plus the new entry against it, and the limit is inclusive.
        /// </summary>
        public const int MAX_LINES_PER_142_CONTINUATION = 46;

        /// <summary>
        /// One accumulator per column, each keyed by the PDF field it fills; only the Description
        /// entry's line count decides whether an entry fits.
        /// </summary>
        List<FL142_Continuation_Field> fl142_continuation_fields = new List<FL142_Continuation_Field>() {
            new FL142_Continuation_Field(FL142_Column.Category, "Category"),
            new FL142_Continuation_Field(FL142_Column.Description, "Description"),
            new FL142_Continuation_Field(FL142_Column.Separate, "Separate"),
            new FL142_Continuation_Field(FL142_Column.Date, "Date"),
            new FL142_Continuation_Field(FL142_Column.FMV, "FMV"),
            new FL142_Continuation_Field(FL142_Column.Debt, "Debt"),
        };

        /// <summary>
        /// Entries printed on this sheet; PopulateItems replaces it and the builders drop entries
        /// that move on, so the footer totals cover only what this sheet shows.
        /// </summary>
        private List<PropertyItem> items = new List<PropertyItem>();
        /// <summary>
        /// Entries that did not fit, in the order they were rejected; they become the input of the
        /// next sheet.
        /// </summary>
        private List<PropertyItem> overflowItems = new List<PropertyItem>();

        public FL142_Continuation() {
            Load(FamilyLawFormNumber.fl142_continuation);
        }

        /// <summary>
        /// Uses a reader the caller supplies instead of loading the blank form.
        /// </summary>
        public FL142_Continuation(PdfReader reader) {
            this.reader = reader;
        }

        /// <summary>
        /// Fills the sheet from ItemsToPrint; the footer must come after PopulateItems because that
        /// call sets and trims items.
        /// </summary>
        internal void Populate() {
            PopulateItems(ItemsToPrint);
            PopulateFooter();

            if (overflowItems.Count > 0) {
                AppendContinuationSheet();
            }
        }

        internal void Populate(List<PropertyItem> items) {
            PopulateItems(items);
            PopulateFooter();

            if (overflowItems.Count > 0) {
                AppendContinuationSheet();
            }
        }

        /// <summary>
        /// The new sheet starts with empty columns, so the overflow gets a full page; if it
        /// overflows too, that sheet appends its own sheet in turn.
        /// </summary>
        private void AppendContinuationSheet() {
            FL142_Continuation continuation = new FL142_Continuation();
            continuation.Populate(overflowItems);
            continuation.Open();
        }

        private void PopulateFooter() {
            var fields = this.reader.FieldsByName;
            var totalFMVField = (PdfTXField)fields["TotalFMV"];
            // Example: kept entries with FMV 1200 and 3500 give the text "4,700".
            totalFMVField.Text = items.Sum(p => p.FMV).ToString("#,##0");
            var totalDebtField = (PdfTXField)fields["TotalDebt"];
            totalDebtField.Text = items.Sum(p => p.Debt).ToString("#,##0");
        }

        private void PopulateItems(List<PropertyItem> items) {
            // Keeps a copy, so removing an entry that moves on leaves the caller's list whole.
            this.items = items.ToList();
            // Loops over a copy because the builders remove entries from items, and removing from
            // the list being enumerated would throw.
            foreach(var item in this.items.ToList()) {
                // A missing key stops the rest of this entry, and the loop carries on with the
                // next one.
                try {
                    if(item.IsMeldetorItem) {
                        BuildMeldetorValue(item);
                    } else {
                        BuildFieldValues(item);
                    }
                } catch(KeyNotFoundException) {
                    // means we hit a null item, just ignore.
                }

            }
            // Copies each column's accumulated text into its PDF field once all entries are built.
            foreach(var field in fl142_continuation_fields) {
                try {
                    field.WriteValue(this.reader);
                } catch(KeyNotFoundException) {
                    // means we hit a null item, just ignore.
                }
            }
        }


        /// <summary>
        /// A Meldetor entry takes two rows: the community share first, then the separate share, each
        /// with its own value and debt.
        /// </summary>
        private void BuildMeldetorValue(PropertyItem item) {

            // Counts the newline characters in the name, that is, the extra lines it takes past
            // the first; the other columns pad by this count to stay level with Description.
            var linesToPrint = newLineRegEx.Matches(item.Name).Count;
            var  fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Description);
            // Checked before anything is appended, so a rejected entry adds nothing to any column.
            if(!fl142_field.FitsInSection(item)) {
                System.Console.WriteLine("Sending " + item.Name + " to overflow.");
                overflowItems.Add(item);
                items.Remove(item);
                return;
            }

            // the order of these matters so the lines stay in sync

            /* Description */
            fl142_field.AppendLine(item.Name);

            /* Separate */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Separate);
            // The community row has no separate-property marker, only a blank line.
            fl142_field.value.AppendLine();
            fl142_field.Pad(linesToPrint);

            /* Date */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Date);
            fl142_field.value.AppendLine(item.DateAcquired);
            fl142_field.Pad(linesToPrint);

            /* Category */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Category);
            // Writes the number of the section the category maps to in FL142.CategoryToSectionMap,
            // not the category name.
            fl142_field.value.AppendLine(Convert.ToInt32(FL142.CategoryToSectionMap[item.Category]).ToString());
            fl142_field.Pad(linesToPrint);

            if(item.isLiability == false) {

                fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.FMV);
                fl142_field.value.AppendLine(item.MeldetorProperty.CommunityFMV.ToString("#,##0"));
                fl142_field.Pad(linesToPrint);

             } else {
                // A liability's community row leaves the FMV column blank, but the column still
                // needs a line to stay aligned with the separate row below.
                fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.FMV);
                fl142_field.value.AppendLine();
                fl142_field.Pad(linesToPrint);
             }
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Debt);
            // The community debt is written for assets and liabilities alike.
            fl142_field.value.AppendLine(item.MeldetorProperty.CommunityDebt.ToString("#,##0"));
            fl142_field.Pad(linesToPrint);

            /* ------------------ Split into two different things ------------ */

            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Description);

            /* Description */
            fl142_field.AppendLine(item.Name);

            /* Separate */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Separate);
            // The separate row marks the owning party by its role character, read from
            // model.partyInfo at the index of the enum value; community entries leave it blank.
            fl142_field.value.AppendLine(
                item.SeparateProperty == SeparatePropertyItemDeclaration.Community ? "" : model.partyInfo[(int)item.SeparateProperty].RoleAsChar);
            fl142_field.Pad(linesToPrint);

            /* Date */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Date);
            fl142_field.value.AppendLine(item.DateAcquired);
            fl142_field.Pad(linesToPrint);


            /* FMV */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.FMV);
            fl142_field.value.AppendLine(item.MeldetorProperty.SeparateFMV.ToString("#,##0"));
            fl142_field.Pad(linesToPrint);

            /* Debt */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Debt);
            fl142_field.value.AppendLine(item.MeldetorProperty.SeparateDebt.ToString("#,##0"));
            fl142_field.Pad(linesToPrint);

            /* Category */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Category);
            fl142_field.value.AppendLine(Convert.ToInt32(FL142.CategoryToSectionMap[item.Category]).ToString());
            fl142_field.Pad(linesToPrint);
        }

        private void BuildFieldValues(PropertyItem item) {

            /* if this entry can't fit on the rest of this section we're going to send it to overflow*/
            var linesToPrint = newLineRegEx.Matches(item.Name).Count;
            var fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Description);
            // Example: with 44 Description lines used, a name holding one newline needs 1 + 1 + 44
            // = 46 and still fits; two newlines would send it to overflow.
            if(!fl142_field.FitsInSection(item)) {
                overflowItems.Add(item);
                // Dropping the entry from items keeps its FMV and debt out of this sheet's footer
                // totals.
                items.Remove(item);
                return;
            }

            /* the order of these matters so the lines stay in sync */

            /* Description */
            fl142_field.AppendLine(item.Name);

            /* Separate */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Separate);
            fl142_field.value.AppendLine(
                item.SeparateProperty == SeparatePropertyItemDeclaration.Community ? "" : model.partyInfo[(int)item.SeparateProperty].RoleAsChar);
            // Example: for a name split over two lines, linesToPrint is 1, so one blank line
            // follows the marker, matching the two lines Description took.
            fl142_field.Pad(linesToPrint);

            /* Date */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Date);
            fl142_field.value.AppendLine(item.DateAcquired);
            fl142_field.Pad(linesToPrint);

            /* FMV */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.FMV);
            fl142_field.value.AppendLine(item.FMV.ToString("#,##0"));
            fl142_field.Pad(linesToPrint);

            /* Debt */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Debt);
            fl142_field.value.AppendLine(item.Debt.ToString("#,##0"));
            fl142_field.Pad(linesToPrint);

            /* Category */
            fl142_field = fl142_continuation_fields.First(p => p.colum == FL142_Column.Category);
            fl142_field.value.AppendLine(Convert.ToInt32(FL142.CategoryToSectionMap[item.Category]).ToString());
            fl142_field.Pad(linesToPrint);
        }
    }
}
