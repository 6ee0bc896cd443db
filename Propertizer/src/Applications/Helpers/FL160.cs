/*
 * Fills a family law property declaration PDF from the model's property items. The constructor
 * first counts how many lines each form section would need and loads either the plain form or the
 * one with continuation sheets. Populate then writes the header, the item rows and the footer
 * totals, in that order. Item rows are built up in memory in fl160_fields, grouped by section and
 * column, before any text reaches the PDF. Items that do not fit their section are collected in
 * overflowItems, passed on to FL161 and totalled in the overflow footer fields. Nothing here
 * clears the field values or overflowItems, so each instance fills one form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Propertizer.Domain;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Members used below but not declared here, such as reader, model, ItemsToPrint, newLineRegEx
    /// and Load, are inherited from FamilyLawFormBase.
    /// </summary>
    public class FL160 : FamilyLawFormBase
    {
        /// <summary>
        /// Holds one entry for each of the 12 item sections and each of their 6 columns, 72 in all;
        /// FRONT and BACK have none. BuildFieldValues finds entries with First on section and
        /// column, so each pair must appear exactly once. A missing pair throws
        /// InvalidOperationException, which is not caught. With a duplicate pair, only the first
        /// entry would receive values.
        /// </summary>
        private List<FL161Field> fl160_fields = new List<FL161Field>
        {
            new FL161Field(FL160_Section.REAL_ESTATE, FL160Column.Description, "FillText42"),
            new FL161Field(FL160_Section.REAL_ESTATE, FL160Column.FMV, "FillText43"),
            new FL161Field(FL160_Section.REAL_ESTATE, FL160Column.DEBT, "FillText41"),
            new FL161Field(FL160_Section.REAL_ESTATE, FL160Column.EQUITY, "FillText40"),
            new FL161Field(FL160_Section.REAL_ESTATE, FL160Column.PETITIONER, "FillText39"),
            new FL161Field(FL160_Section.REAL_ESTATE, FL160Column.RESPONDENT, "FillText38"),
            new FL161Field(FL160_Section.HOUSEHOLD, FL160Column.Description, "FillText88"),
            new FL161Field(FL160_Section.HOUSEHOLD, FL160Column.FMV, "FillText89"),
            new FL161Field(FL160_Section.HOUSEHOLD, FL160Column.DEBT, "FillText90"),
            new FL161Field(FL160_Section.HOUSEHOLD, FL160Column.EQUITY, "FillText91"),
            new FL161Field(FL160_Section.HOUSEHOLD, FL160Column.PETITIONER, "FillText92"),
            new FL161Field(FL160_Section.HOUSEHOLD, FL160Column.RESPONDENT, "FillText93"),
            new FL161Field(FL160_Section.JEWELRY, FL160Column.Description, "FillText124"),
            new FL161Field(FL160_Section.JEWELRY, FL160Column.FMV, "FillText125"),
            new FL161Field(FL160_Section.JEWELRY, FL160Column.DEBT, "FillText127"),
            new FL161Field(FL160_Section.JEWELRY, FL160Column.EQUITY, "FillText128"),
            new FL161Field(FL160_Section.JEWELRY, FL160Column.PETITIONER, "FillText129"),
            new FL161Field(FL160_Section.JEWELRY, FL160Column.RESPONDENT, "FillText130"),
            new FL161Field(FL160_Section.VEHICLES, FL160Column.Description, "FillText155"),
            new FL161Field(FL160_Section.VEHICLES, FL160Column.FMV, "FillText156"),
            new FL161Field(FL160_Section.VEHICLES, FL160Column.DEBT, "FillText157"),
            new FL161Field(FL160_Section.VEHICLES, FL160Column.EQUITY, "FillText158"),
            new FL161Field(FL160_Section.VEHICLES, FL160Column.PETITIONER, "FillText159"),
            new FL161Field(FL160_Section.VEHICLES, FL160Column.RESPONDENT, "FillText160"),
            new FL161Field(FL160_Section.BANKING, FL160Column.Description, "FillText209"),
            new FL161Field(FL160_Section.BANKING, FL160Column.FMV, "FillText210"),
            new FL161Field(FL160_Section.BANKING, FL160Column.DEBT, "FillText211"),
            new FL161Field(FL160_Section.BANKING, FL160Column.EQUITY, "FillText212"),
            new FL161Field(FL160_Section.BANKING, FL160Column.PETITIONER, "FillText213"),
            new FL161Field(FL160_Section.BANKING, FL160Column.RESPONDENT, "FillText214"),
            new FL161Field(FL160_Section.LIFE_INSURANCE, FL160Column.Description, "FillText233"),
            new FL161Field(FL160_Section.LIFE_INSURANCE, FL160Column.FMV, "FillText234"),
            new FL161Field(FL160_Section.LIFE_INSURANCE, FL160Column.DEBT, "FillText235"),
            new FL161Field(FL160_Section.LIFE_INSURANCE, FL160Column.EQUITY, "FillText236"),
            new FL161Field(FL160_Section.LIFE_INSURANCE, FL160Column.PETITIONER, "FillText237"),
            new FL161Field(FL160_Section.LIFE_INSURANCE, FL160Column.RESPONDENT, "FillText238"),
            new FL161Field(FL160_Section.EQUIPMENT, FL160Column.Description, "FillText257"),
            new FL161Field(FL160_Section.EQUIPMENT, FL160Column.FMV, "FillText258"),
            new FL161Field(FL160_Section.EQUIPMENT, FL160Column.DEBT, "FillText259"),
            new FL161Field(FL160_Section.EQUIPMENT, FL160Column.EQUITY, "FillText260"),
            new FL161Field(FL160_Section.EQUIPMENT, FL160Column.PETITIONER, "FillText261"),
            new FL161Field(FL160_Section.EQUIPMENT, FL160Column.RESPONDENT, "FillText262"),
            new FL161Field(FL160_Section.STOCKS, FL160Column.Description, "FillText281"),
            new FL161Field(FL160_Section.STOCKS, FL160Column.FMV, "FillText282"),
            new FL161Field(FL160_Section.STOCKS, FL160Column.DEBT, "FillText283"),
            new FL161Field(FL160_Section.STOCKS, FL160Column.EQUITY, "FillText284"),
            new FL161Field(FL160_Section.STOCKS, FL160Column.PETITIONER, "FillText285"),
            new FL161Field(FL160_Section.STOCKS, FL160Column.RESPONDENT, "FillText286"),
            new FL161Field(FL160_Section.RETIREMENT, FL160Column.Description, "FillText311"),
            new FL161Field(FL160_Section.RETIREMENT, FL160Column.FMV, "FillText312"),
            new FL161Field(FL160_Section.RETIREMENT, FL160Column.DEBT, "FillText313"),
            new FL161Field(FL160_Section.RETIREMENT, FL160Column.EQUITY, "FillText314"),
            new FL161Field(FL160_Section.RETIREMENT, FL160Column.PETITIONER, "FillText315"),
            new FL161Field(FL160_Section.RETIREMENT, FL160Column.RESPONDENT, "FillText316"),
            new FL161Field(FL160_Section.RECEIVABLE, FL160Column.Description, "FillText341"),
            new FL161Field(FL160_Section.RECEIVABLE, FL160Column.FMV, "FillText342"),
            new FL161Field(FL160_Section.RECEIVABLE, FL160Column.DEBT, "FillText343"),
            new FL161Field(FL160_Section.RECEIVABLE, FL160Column.EQUITY, "FillText344"),
            new FL161Field(FL160_Section.RECEIVABLE, FL160Column.PETITIONER, "FillText345"),
            new FL161Field(FL160_Section.RECEIVABLE, FL160Column.RESPONDENT, "FillText346"),
            new FL161Field(FL160_Section.PARTNERSHIPS, FL160Column.Description, "FillText371"),
            new FL161Field(FL160_Section.PARTNERSHIPS, FL160Column.FMV, "FillText372"),
            new FL161Field(FL160_Section.PARTNERSHIPS, FL160Column.DEBT, "FillText373"),
            new FL161Field(FL160_Section.PARTNERSHIPS, FL160Column.EQUITY, "FillText374"),
            new FL161Field(FL160_Section.PARTNERSHIPS, FL160Column.PETITIONER, "FillText375"),
            new FL161Field(FL160_Section.PARTNERSHIPS, FL160Column.RESPONDENT, "FillText376"),
            new FL161Field(FL160_Section.OTHER_ASSETS, FL160Column.Description, "FillText383"),
            new FL161Field(FL160_Section.OTHER_ASSETS, FL160Column.FMV, "FillText384"),
            new FL161Field(FL160_Section.OTHER_ASSETS, FL160Column.DEBT, "FillText385"),
            new FL161Field(FL160_Section.OTHER_ASSETS, FL160Column.EQUITY, "FillText386"),
            new FL161Field(FL160_Section.OTHER_ASSETS, FL160Column.PETITIONER, "FillText387"),
            new FL161Field(FL160_Section.OTHER_ASSETS, FL160Column.RESPONDENT, "FillText388")
        };

        /// <summary>
        /// Items that BuildFieldValues rejects because they do not fit their section. They are
        /// written by FL161 and are the only items summed into the overflow footer fields.
        /// </summary>
        private List<PropertyItem> overflowItems = new List<PropertyItem>();
        /// <summary>
        /// Set in getFLFormToLoad to the overflow line count divided by 44 and rounded up. For
        /// example, 50 overflow lines give 2 sheets; with no overflow it stays 0.
        /// </summary>
        private int numberOfContinuationSheetsToPrint;

        /// <summary>
        /// Line capacity of each section. FRONT and BACK are 11 * 4 = 44, the same per-sheet figure
        /// getFLFormToLoad divides by. No category maps to FRONT or BACK, so they never appear in
        /// the counts taken there.
        /// </summary>
        internal static Dictionary<FL160_Section, int> MaxLinesPerSection = new Dictionary<FL160_Section, int>
        {
            {FL160_Section.REAL_ESTATE, 7 },
            {FL160_Section.HOUSEHOLD, 4 },
            {FL160_Section.JEWELRY, 2 },
            {FL160_Section.VEHICLES, 5 },
            {FL160_Section.BANKING, 3 },
            {FL160_Section.LIFE_INSURANCE, 1 },
            {FL160_Section.EQUIPMENT, 1 },
            {FL160_Section.STOCKS, 1 },
            {FL160_Section.RETIREMENT, 2 },
            {FL160_Section.RECEIVABLE, 1 },
            {FL160_Section.PARTNERSHIPS, 1 },
            {FL160_Section.OTHER_ASSETS, 5 },
            {FL160_Section.FRONT, 11 * 4},
            {FL160_Section.BACK, 11 * 4}
        };

        /// <summary>
        /// Checking, savings, credit union and cash all share BANKING, so their lines add up
        /// against its 3-line capacity. Profit-sharing, tax refunds and debts have no section of
        /// their own on the form: they go to retirement and to "Other assets and debts".
        /// </summary>
        internal static Dictionary<CategoryEnum, FL160_Section> CategoryToSectionMap = new Dictionary<CategoryEnum, FL160_Section>
        {
            { CategoryEnum.REALESTATE, FL160_Section.REAL_ESTATE },
            { CategoryEnum.HOUSEHOLD, FL160_Section.HOUSEHOLD },
            { CategoryEnum.JEWELRY, FL160_Section.JEWELRY },
            { CategoryEnum.VEHICLES, FL160_Section.VEHICLES },
            { CategoryEnum.CHECKING, FL160_Section.BANKING },
            { CategoryEnum.SAVINGS, FL160_Section.BANKING },
            { CategoryEnum.CREDIT_UNION, FL160_Section.BANKING },
            { CategoryEnum.CASH, FL160_Section.BANKING },
            { CategoryEnum.LIFE_INSURANCE, FL160_Section.LIFE_INSURANCE },
            { CategoryEnum.EQUIPMENT, FL160_Section.EQUIPMENT },
            { CategoryEnum.STOCKS, FL160_Section.STOCKS },
            { CategoryEnum.RETIREMENT, FL160_Section.RETIREMENT },
            { CategoryEnum.PROFIT_SHARING, FL160_Section.RETIREMENT },
            { CategoryEnum.RECEIVABLE, FL160_Section.RECEIVABLE },
            { CategoryEnum.PARTNERSHIPS, FL160_Section.PARTNERSHIPS },
            { CategoryEnum.OTHER_ASSETS, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.NO_CATEGORY, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.TAX_REFUND, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.STUDENT_LOAN, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.TAX_LIABILITY, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.SUPPORT_ARREARAGES, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.LOANS_UNSECURED, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.CREDIT_CARDS, FL160_Section.OTHER_ASSETS },
            { CategoryEnum.OTHER_DEBTS, FL160_Section.OTHER_ASSETS },
        };

        /// <summary>
        /// Choosing the template during construction means ItemsToPrint must already be available
        /// once the base constructor has run, and Load must finish before Populate is called.
        /// </summary>
        public FL160() 
        { 
            this.Load(getFLFormToLoad());
        }

        /// <summary>
        /// Estimates each section's line count by giving every item one line plus one per newline
        /// match in its name. It then sums only the positive excess over each section's capacity,
        /// so spare room in one section never offsets overflow in another. For example, two
        /// one-line checking items and one savings item whose name has one break give BANKING 1 + 1
        /// + 2 = 4 lines. Against a capacity of 3 that is 1 overflow line, which needs ceil(1/44) =
        /// 1 sheet and selects fl160_fl161_unlocked.
        /// </summary>
        private FamilyLawFormNumber getFLFormToLoad()
        {
            var sectionLineCount = new Dictionary<FL160_Section, int>();
            foreach (var item in ItemsToPrint)
            {
                //Expected number of inputs
                int expectedCount = 1;

                //Names may contain multiple lines (marked with br's:"\r\n")
                expectedCount += newLineRegEx.Matches(item.Name).Count;

                // An item whose category is not in CategoryToSectionMap raises
                // KeyNotFoundException from the map indexer. That exception is swallowed, so the
                // item adds nothing to any section's count.
                try
                {
                    // Count lines in form sections.
                    // Breakdown: Section:Count
                    // REAL_ESTATE: 7
                    // HOUSEHOLD: 4
                    // JEWELRY: 2
                    // VEHICLES: 5
                    // BANKING: 3
                    // LIFE_INSURANCE: 1
                    // EQUIPMENT: 1
                    // RETIREMENT: 2
                    // STOCKS: 1
                    // RECEIVABLE: 1
                    // PARTNERSHIPS: 1
                    // OTHER_ASSETS: 5
                    // FRONT: 44
                    // BACK: 44
                    if (sectionLineCount.ContainsKey(CategoryToSectionMap[item.Category]))
                        sectionLineCount[CategoryToSectionMap[item.Category]] += expectedCount;
                    else
                        sectionLineCount.Add(CategoryToSectionMap[item.Category], expectedCount);

                }
                catch (KeyNotFoundException)
                { }
            }

            //Calculate number of continuation sheets needed.
            int numOverFlowLines = 0;

            foreach (var section in sectionLineCount)
            {
                // Every key in sectionLineCount comes from a CategoryToSectionMap value, and all
                // of those are keys of MaxLinesPerSection, so this lookup finds its entry.
                int excess = section.Value - MaxLinesPerSection[section.Key];
                if (excess > 0)
                    numOverFlowLines += excess;
            }

            // When no section exceeds its capacity, the plain form is loaded and
            // numberOfContinuationSheetsToPrint stays 0.
            if (numOverFlowLines == 0)
                return FamilyLawFormNumber.fl160_unlocked;

            // The cast to double avoids integer division; for example, 45 lines give 45/44 = 1.02,
            // which rounds up to 2 sheets.
            numberOfContinuationSheetsToPrint =(int)Math.Ceiling((double)numOverFlowLines/44);
            return FamilyLawFormNumber.fl160_fl161_unlocked;
        }
         
        /// <summary>
        /// The order matters: PopulateItems fills overflowItems, and PopulateFooter reads it for
        /// the overflow totals. Running the footer first would write zero for all five of those
        /// fields.
        /// </summary>
        public override void Populate()
        {
            PopulateHeader();
            PopulateItems();
            PopulateFooter();
        }

        /// <summary>
        /// Looks up each named field in reader.FieldsByName and casts it to a text or checkbox
        /// field. Unlike PopulateItems, this method catches no exception, so any failure here stops
        /// Populate before the items and footer are written.
        /// </summary>
        void PopulateHeader()
        {
            var fields = reader.FieldsByName;

            var attorney = model.attorney;

            PdfTXField field = (PdfTXField)fields["FillTxt390"];
            field.Text = attorney.Firstname + " " + attorney.Surname + " " + attorney.StateBarNumber; /*attorney name and barnumber*/
            
            field = (PdfTXField)fields["FillTxt388"];
            field.Text = attorney.AttorneyAddress.state + ", " + attorney.AttorneyAddress.street2; /*attorney state, attorney suite*/
            
            field = (PdfTXField)fields["FillTxt387"];
            field.Text = attorney.AttorneyAddress.city + ", " + attorney.AttorneyAddress.state + " " + attorney.AttorneyAddress.zip; /*attorney city, state, zip*/
  
            field = (PdfTXField)fields["FillTxt386"];
            field.Text = attorney.AttorneyAddress.phone; /*atttorney phone number*/

            field = (PdfTXField)fields["FillTxt385"];
            field.Text = attorney.AttorneyAddress.fax; /*atttorney fax*/

            field = (PdfTXField)fields["FillTxt384"];
            field.Text = attorney.EmailAddress; /*attorney email address*/

            field = (PdfTXField)fields["FillTxt383"];
            // The client is chosen as PartyOne or PartyTwo by AttorneyForPartyOne, not by the
            // petitioner or respondent role.
            field.Text = (attorney.AttorneyForPartyOne)
                         ? model.PartyOne.FullName 
                         : model.PartyTwo.FullName;  /*attorney's client*/

            field = (PdfTXField)fields["FillTxt382"];
            field.Text = model.County; //county name

            field = (PdfTXField)fields["FillTxt381"];
            field.Text = model.caseInfo.caseContactInfo.street1; //case's court address

            field = (PdfTXField)fields["FillTxt380"];
            field.Text = model.caseInfo.caseContactInfo.street1; //case's court mailing address

            field = (PdfTXField)fields["FillTxt379"];
            field.Text = model.caseInfo.caseContactInfo.city + ", " + model.caseInfo.caseContactInfo.state + " " + model.caseInfo.caseContactInfo.zip; //case's court city, state, zip

            field = (PdfTXField)fields["FillTxt378"];
            field.Text = model.caseInfo.branchName; //case's court branch

            //Petitioner and Respondent
            field = (PdfTXField)fields["FillTxt391"];
            // The petitioner and respondent names come from model.Petitioner and model.Respondent,
            // whichever party holds each role.
            field.Text = model.Petitioner.FullName;

            field = (PdfTXField)fields["FillTxt377"];
            field.Text = model.Respondent.FullName;

            //Check Box Header
            PdfCheckBoxField cbPetitioner = (PdfCheckBoxField)fields["CheckBox5"];
            // Each role checkbox is checked only for an exact match, so a caseRole that is neither
            // value leaves both boxes unchecked. The two property-type boxes below work the same
            // way.
            cbPetitioner.Checked = model.caseInfo.caseRole == PartyRole.petitioner;

            PdfCheckBoxField cbRespondent = (PdfCheckBoxField)fields["CheckBox6"];
            cbRespondent.Checked = model.caseInfo.caseRole == PartyRole.respondent;

            PdfCheckBoxField cbCommunityProperty = (PdfCheckBoxField)fields["CheckBox7"];
            cbCommunityProperty.Checked = model.caseInfo.propertyType == PropertyDeclaration.CommunityProperty;

            PdfCheckBoxField cbSeparateProperty = (PdfCheckBoxField)fields["CheckBox8"];
            cbSeparateProperty.Checked = model.caseInfo.propertyType == PropertyDeclaration.SeparateProperty;

            field = (PdfTXField)fields["FillTxt376"];
            field.Text = model.caseInfo.caseNumber; //CASE NUMBER

            field = (PdfTXField)fields["FillText585"];
            // ToShortDateString formats the current local date in the current culture's short date
            // pattern.
            field.Text = DateTime.Now.ToShortDateString(); //Date

            field = (PdfTXField)fields["FillText775"];
            // Any caseRole other than petitioner names the respondent here, unlike the checkboxes,
            // which stay unchecked for other roles.
            field.Text = (model.caseInfo.caseRole == PartyRole.petitioner) ? model.Petitioner.FullName : model.Respondent.FullName; //Declarant name
        }

        /// <summary>
        /// Works in two passes: every item is first appended into the in-memory column values, and
        /// then each field is written to the PDF once. An item with an unmapped category throws
        /// KeyNotFoundException in BuildFieldValues and is dropped, with no row and no overflow
        /// entry. It still counts in the grand totals written by PopulateFooter.
        /// </summary>
        void PopulateItems()
        {
            foreach (var item in ItemsToPrint)
            {
                try
                {
                    BuildFieldValues(item);
                }
                catch (KeyNotFoundException)
                { }
            }

            foreach (var field in fl160_fields)
            {
                try
                {
                    // A KeyNotFoundException raised while writing one field is swallowed, so the
                    // remaining fields are still written.
                    field.WriteValue(reader);
                }
                catch (KeyNotFoundException)
                { }

            }

            // The continuation sheet is added only when at least one item overflowed, however many
            // sheets getFLFormToLoad counted.
            if (overflowItems.Count > 0)
                AppendContinuationSheet();

        }

        /// <summary>
        /// Checks the continuation box on this form and hands every overflow item to FL161, which
        /// shares this form's reader.
        /// </summary>
        private void AppendContinuationSheet()
        {
            var fields = reader.FieldsByName;
            PdfCheckBoxField cbContinuationPage = (PdfCheckBoxField)fields["CheckBox10"];
            cbContinuationPage.Checked = true;

            var fl161 = new FL161(reader);
            fl161.Populate(overflowItems);
        }

        /// <summary>
        /// Adds one item as a row across the six columns of its section. The fit test is made once,
        /// on the Description field; a rejected item goes whole to overflowItems, and none of its
        /// columns are touched, which keeps the columns' rows aligned. Each numeric column gets one
        /// value line, then Pad with the name's extra line count. For example, a name with two line
        /// breaks gives NumberOfLines 2 for each of the five numeric columns.
        /// </summary>
        private void BuildFieldValues(PropertyItem item)
        {
            Party Pet = model.Petitioner;
            Party Resp = model.Respondent;

            // This counts only the extra lines a name adds, without the +1 that getFLFormToLoad
            // gives each item.
            int NumberOfLines = newLineRegEx.Matches(item.Name).Count;
             
            // CategoryToSectionMap throws KeyNotFoundException for an unmapped category, and
            // PopulateItems catches it. First throws InvalidOperationException if fl160_fields
            // lacks the pair.
            var fl160Field = fl160_fields.First(p => p.section == CategoryToSectionMap[item.Category] && p.colum == FL160Column.Description);
            if (!fl160Field.FitsInSection(item))
            {
                Console.WriteLine("Sending " + item.Name + " to overflow.");
                // Returning here skips the numeric columns, so an overflowed item appears only on
                // the continuation sheet and in the overflow totals.
                overflowItems.Add(item);
                return;
            }

            // The name goes through the field's own AppendLine, while the numeric columns below
            // append to their value directly and are then padded.
            fl160Field.AppendLine(item.Name);

            fl160Field = fl160_fields.First(p => p.section == CategoryToSectionMap[item.Category] && p.colum == FL160Column.FMV);
            // The "#,##0" format rounds to a whole number and groups thousands. For example,
            // 1234567.8 shows as 1,234,568 under a culture using commas.
            fl160Field.value.AppendLine(item.FMV.ToString("#,##0"));
            fl160Field.Pad(NumberOfLines);

            fl160Field = fl160_fields.First(p => p.section == CategoryToSectionMap[item.Category] && p.colum == FL160Column.DEBT);
            fl160Field.value.AppendLine(item.Debt.ToString("#,##0"));
            fl160Field.Pad(NumberOfLines);

            fl160Field = fl160_fields.First(p => p.section == CategoryToSectionMap[item.Category] && p.colum == FL160Column.EQUITY);
            fl160Field.value.AppendLine(item.Equity.ToString("#,##0"));
            fl160Field.Pad(NumberOfLines);

            fl160Field = fl160_fields.First(p => p.section == CategoryToSectionMap[item.Category] && p.colum == FL160Column.PETITIONER);
            // The petitioner and respondent columns hold each party's pre-tax equity share, found
            // by that party's Number.
            fl160Field.value.AppendLine(item.getPreTaxEquity(Pet.Number).ToString("#,##0"));
            fl160Field.Pad(NumberOfLines);

            fl160Field = fl160_fields.First(p => p.section == CategoryToSectionMap[item.Category] && p.colum == FL160Column.RESPONDENT);
            fl160Field.value.AppendLine(item.getPreTaxEquity(Resp.Number).ToString("#,##0"));
            fl160Field.Pad(NumberOfLines);


        }

        /// <summary>
        /// The grand totals cover every item in ItemsToPrint, whether it was printed here,
        /// overflowed, or dropped for an unmapped category. The overflow fields sum only
        /// overflowItems. Sum over an empty list is 0, so with no overflow those fields read "0".
        /// </summary>
        void PopulateFooter()
        {
            var fields = reader.FieldsByName;

            PdfTXField field = (PdfTXField)fields["FillText780"];
            field.Text = ItemsToPrint.Sum(p => p.FMV).ToString("#,##0"); /* Grand Total FMV */

            field = (PdfTXField)fields["FillText779"];
            field.Text = ItemsToPrint.Sum(p => p.Debt).ToString("#,##0"); /* Grand Total less encumberances and liens */

            field = (PdfTXField)fields["FillText778"];
            field.Text = ItemsToPrint.Sum(p => p.Equity).ToString("#,##0"); /* Grand Total Equity */

            field = (PdfTXField)fields["FillText777"];
            // These are the grand totals of the petitioner's and respondent's pre-tax equity
            // shares, matching the two party columns of the item rows.
            field.Text = ItemsToPrint.Sum(p => p.getPreTaxEquity(model.Petitioner.Number)).ToString("#,##0");

            field = (PdfTXField)fields["FillText776"];
            field.Text = ItemsToPrint.Sum(p => p.getPreTaxEquity(model.Respondent.Number)).ToString("#,##0");

            //OVERFLOW FIELDS:
            field = (PdfTXField)fields["FillText414"];
            // These overflow totals use the same column order as the grand totals: FMV, debt,
            // equity, then the petitioner's and respondent's shares.
            field.Text = overflowItems.Sum(p => p.FMV).ToString("#,##0");

            field = (PdfTXField)fields["FillText415"];
            field.Text = overflowItems.Sum(p => p.Debt).ToString("#,##0");

            field = (PdfTXField)fields["FillText416"];
            field.Text = overflowItems.Sum(p => p.Equity).ToString("#,##0");

            field = (PdfTXField)fields["FillText417"];
            field.Text = overflowItems.Sum(p => p.getPreTaxEquity(model.Petitioner.Number)).ToString("#,##0");

            field = (PdfTXField)fields["FillText418"];
            field.Text = overflowItems.Sum(p => p.getPreTaxEquity(model.Respondent.Number)).ToString("#,##0");
        }
    }
}
