/*
 * Fills a two-section property listing form: a header with party names, case number and four
 * checkboxes, then one row per property item across six columns, first on the FRONT section and,
 * once that is full, on the BACK. PopulateItems builds text in the twelve FL161Field buffers
 * through BuildFieldString, then writes every buffer to the reader's fields. Layout state lives in
 * currentPage, which is only ever moved from FRONT to BACK, and in overflowItems, which gathers
 * items that fit in neither section. Leftover items go to a fresh FL161 that is filled and opened
 * the same way, so a long list can chain several continuation forms.
 */
using System.Linq;

namespace Propertizer.Applications.Helpers
{
    public class FL161 : FamilyLawFormBase
    {
        public const int MAX_FL161_ITEMS = 44;
        /// <summary>
        /// Each section and column pair needs an entry here, because BuildFieldString finds buffers
        /// with First, which throws when nothing matches, and only the first match is ever filled.
        /// </summary>
        System.Collections.Generic.List<FL161Field> fl161_fields = new System.Collections.Generic.List<FL161Field>()
        {
            new FL161Field( FL160_Section.FRONT, FL160Column.Description, "DescriptionOne" ),
            new FL161Field( FL160_Section.FRONT, FL160Column.FMV, "FMVOne" ),
            new FL161Field( FL160_Section.FRONT, FL160Column.DEBT, "DebtOne" ),
            new FL161Field( FL160_Section.FRONT, FL160Column.EQUITY, "EquityOne" ),
            new FL161Field( FL160_Section.FRONT, FL160Column.PETITIONER, "PetitionerOne" ),
            new FL161Field( FL160_Section.FRONT, FL160Column.RESPONDENT, "RespondentOne" ),
            
            new FL161Field( FL160_Section.BACK, FL160Column.Description, "DescriptionTwo" ),
            new FL161Field( FL160_Section.BACK, FL160Column.FMV, "FMVTwo" ),
            new FL161Field( FL160_Section.BACK, FL160Column.DEBT, "DebtTwo" ),
            new FL161Field( FL160_Section.BACK, FL160Column.EQUITY, "EquityTwo" ),
            new FL161Field( FL160_Section.BACK, FL160Column.PETITIONER, "PetitionerTwo" ),
            new FL161Field( FL160_Section.BACK, FL160Column.RESPONDENT, "RespondentTwo" )
        };

        FL160_Section currentPage = FL160_Section.FRONT;

        System.Collections.Generic.List<Domain.PropertyItem> overflowItems = new System.Collections.Generic.List<Domain.PropertyItem>();

        #region constructors
        public FL161()
        {
            // Loads the blank form itself, which AppendContinuationSheet relies on when it builds
            // a continuation sheet.
            Load(FamilyLawFormNumber.fl161_unlocked);
        }

        public FL161(PdfReader reader)
        {
            // Only keeps the given reader and does not call Load.
            this.reader = reader;
        }
        #endregion

        #region population
        internal void Populate()
        {
            PopulateHeader();

            PopulateItems(ItemsToPrint);

            // Checked after PopulateItems because BuildFieldString is what fills overflowItems.
            if (overflowItems.Count > 0)
            {
                AppendContinuationSheet();
            }
        }

        internal void Populate(System.Collections.Generic.List<Domain.PropertyItem> items)
        {
            PopulateHeader();

            PopulateItems(items);

            if (overflowItems.Count > 0)
            {
                AppendContinuationSheet();
            }
        }

        void AppendContinuationSheet()
        {
            // The new sheet starts on its FRONT section with an empty overflow list, and its own
            // Populate adds another sheet if these items overflow again.
            FL161 form = new FL161();

            form.Populate(overflowItems);

            form.Open();
        }

        void PopulateHeader()
        {
            System.Collections.Hashtable acroFields = reader.FieldsByName;

            PdfTXField tx = (PdfTXField)acroFields["PartyNames"];
            // For petitioner Smith, Ann and respondent Smith, Bob this gives "Smith, Ann and Bob";
            // a respondent named Jones, Bob gives "Smith, Ann and Jones, Bob".
            tx.Text = model.Petitioner.lastName + ", " + model.Petitioner.firstName + " and ";

            if (model.Respondent.lastName != model.Petitioner.lastName)
                tx.Text += model.Respondent.lastName + ", ";

            tx.Text += model.Respondent.firstName;

            tx = (PdfTXField)acroFields["CaseNumber"];
            tx.Text = model.caseInfo.caseNumber;

            PdfCheckBoxField ck = (PdfCheckBoxField)acroFields["PetionerCheckBox"];
            // Both role boxes are assigned, so at most one is checked, and a role that matches
            // neither leaves both clear.
            ck.Checked = model.caseInfo.caseRole == Domain.PartyRole.petitioner;

            ck = (PdfCheckBoxField)acroFields["RespondentCheckBox"];
            ck.Checked = model.caseInfo.caseRole == Domain.PartyRole.respondent;

            ck = (PdfCheckBoxField)acroFields["CommunityCheckBox"];
            ck.Checked = model.caseInfo.propertyType == Domain.PropertyDeclaration.CommunityProperty;

            ck = (PdfCheckBoxField)acroFields["SeparateCheckBox"];
            ck.Checked = model.caseInfo.propertyType == Domain.PropertyDeclaration.SeparateProperty;

        }

        void PopulateItems(System.Collections.Generic.List<Domain.PropertyItem> items)
        {
            foreach (Domain.PropertyItem item in items)
            {
                try
                {
                    // An item that throws KeyNotFoundException is skipped, and the loop moves on
                    // to the next item.
                    BuildFieldString(item);
                }
                catch (System.Collections.Generic.KeyNotFoundException) { }
            }

            foreach (FL161Field field in fl161_fields)
            {
                try
                {
                    // Writing starts only after every item is placed, because a buffer can gain
                    // lines from any item.
                    field.WriteValue(reader);
                }
                catch (System.Collections.Generic.KeyNotFoundException) { }
            }
        }

        void BuildFieldString(Domain.PropertyItem item)
        {
            Domain.Party Petitioner = model.Petitioner;
            Domain.Party Respondent = model.Respondent;

            FL161Field field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.Description);

            // The fit test runs before anything is appended. On FRONT a failure moves to the BACK
            // section, and on BACK it defers the item to a continuation sheet.
            if (!field.FitsInSection(item))
            {
                if (currentPage == FL160_Section.BACK)
                {
                    overflowItems.Add(item);
                    return;
                }

                currentPage = FL160_Section.BACK;

                field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.Description);
            }

            // Counts the newline matches in the name; a name with two line breaks passes 2 to each
            // Pad call below.
            int lineCnt = newLineRegEx.Matches(item.Name).Count;
            
            // The category lookup comes before any append, so an unknown category skips the whole
            // row, although the page switch above may already have happened.
            string name_number = System.Convert.ToInt32(FL160.CategoryToSectionMap[item.Category]) + " " + item.Name;

            field.AppendLine(name_number);

            field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.FMV);
            // For example, 12345 is written as "12,345".
            field.value.AppendLine(item.FMV.ToString("#,##0"));
            field.Pad(lineCnt);

            field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.DEBT);
            field.value.AppendLine(item.Debt.ToString("#,##0"));
            field.Pad(lineCnt);

            field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.EQUITY);
            field.value.AppendLine(item.Equity.ToString("#,##0"));
            field.Pad(lineCnt);

            field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.PETITIONER);
            field.value.AppendLine(item.getPreTaxEquity(Petitioner.Number).ToString("#,##0"));
            field.Pad(lineCnt);

            field = fl161_fields.First(p => p.section == currentPage && p.colum == FL160Column.RESPONDENT);
            field.value.AppendLine(item.getPreTaxEquity(Respondent.Number).ToString("#,##0"));
            field.Pad(lineCnt);
        }
        #endregion
    }
}
