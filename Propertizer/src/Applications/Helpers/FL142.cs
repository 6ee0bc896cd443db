/*
 * Fills a PDF family law form that lists property items as rows under asset and debt sections,
 * with a header, totals and, when needed, continuation sheets. The constructor first estimates how
 * many lines each section needs and loads either a plain template or one with continuation sheets.
 * Populate then writes the header and gathers each item's text into per-column buffers, setting
 * aside items that do not fit. It writes those buffers to the form and hands the set-aside items
 * to FL142_Continuation. Last, it fills the totals. The overflow list and the estimated sheet
 * count are state shared between these steps.
 */
namespace Propertizer.Applications.Helpers
{
    using Propertizer.Domain;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Each instance keeps adding text to the buffers in fl142_fields and items to overflowItems as
    /// it fills the form, so one instance serves one fill.
    /// </summary>
    public class FL142 : FamilyLawFormBase
    {
        /// <summary>
        /// Set only by getFLFormToLoad when some section is estimated to overflow, and read by
        /// PopulateFooter; it stays 0 when nothing overflows.
        /// </summary>
        private int numberOfContinuationSheetsToPrint = 0;

        /// <summary>
        /// Maps each (section, column) pair to the name of the PDF text field it fills, and each
        /// FL142Field also collects that column's text until PopulateItems writes it. Asset
        /// sections have five columns. The debt sections from STUDENT_LOAN down have no FMV entry,
        /// so a First lookup for their FMV column would throw. Lookups use First, so each (section,
        /// column) pair should appear only once here.
        /// </summary>
        List<FL142Field> fl142_fields = new List<FL142Field>()
        {
            new FL142Field(FL142_Section.REAL_ESTATE, FL142_Column.Description, "FillText273a"),
            new FL142Field(FL142_Section.REAL_ESTATE, FL142_Column.Separate, "FillText250"),
            new FL142Field(FL142_Section.REAL_ESTATE, FL142_Column.Date, "FillText251"),
            new FL142Field(FL142_Section.REAL_ESTATE, FL142_Column.FMV, "FillText252"),
            new FL142Field(FL142_Section.REAL_ESTATE, FL142_Column.Debt, "FillText253"),
            new FL142Field(FL142_Section.HOUSEHOLD, FL142_Column.Description, "FillText273b"),
            new FL142Field(FL142_Section.HOUSEHOLD, FL142_Column.Separate, "FillText254"),
            new FL142Field(FL142_Section.HOUSEHOLD, FL142_Column.Date, "FillText255"),
            new FL142Field(FL142_Section.HOUSEHOLD, FL142_Column.FMV, "FillText256"),
            new FL142Field(FL142_Section.HOUSEHOLD, FL142_Column.Debt, "FillText257"),
            new FL142Field(FL142_Section.JEWELRY, FL142_Column.Description, "FillText273c"),
            new FL142Field(FL142_Section.JEWELRY, FL142_Column.Separate, "FillText258"),
            new FL142Field(FL142_Section.JEWELRY, FL142_Column.Date, "FillText259"),
            new FL142Field(FL142_Section.JEWELRY, FL142_Column.FMV, "FillText260"),
            new FL142Field(FL142_Section.JEWELRY, FL142_Column.Debt, "FillText261"),
            new FL142Field(FL142_Section.VEHICLES, FL142_Column.Description, "FillText400a"),
            new FL142Field(FL142_Section.VEHICLES, FL142_Column.Separate, "FillText236"),
            new FL142Field(FL142_Section.VEHICLES, FL142_Column.Date, "FillText235"),
            new FL142Field(FL142_Section.VEHICLES, FL142_Column.FMV, "FillText234"),
            new FL142Field(FL142_Section.VEHICLES, FL142_Column.Debt, "FillText233"),
            new FL142Field(FL142_Section.SAVINGS, FL142_Column.Description, "FillText400b"),
            new FL142Field(FL142_Section.SAVINGS, FL142_Column.Separate, "FillText232"),
            new FL142Field(FL142_Section.SAVINGS, FL142_Column.Date, "FillText231"),
            new FL142Field(FL142_Section.SAVINGS, FL142_Column.FMV, "FillText230"),
            new FL142Field(FL142_Section.SAVINGS, FL142_Column.Debt, "FillText229"),
            new FL142Field(FL142_Section.CHEKING, FL142_Column.Description, "FillText400c"),
            new FL142Field(FL142_Section.CHEKING, FL142_Column.Separate, "FillText228"),
            new FL142Field(FL142_Section.CHEKING, FL142_Column.Date, "FillText227"),
            new FL142Field(FL142_Section.CHEKING, FL142_Column.FMV, "FillText226"),
            new FL142Field(FL142_Section.CHEKING, FL142_Column.Debt, "FillText225"),
            new FL142Field(FL142_Section.CREDIT_UNION, FL142_Column.Description, "FillText400d"),
            new FL142Field(FL142_Section.CREDIT_UNION, FL142_Column.Separate, "FillText224"),
            new FL142Field(FL142_Section.CREDIT_UNION, FL142_Column.Date, "FillText223"),
            new FL142Field(FL142_Section.CREDIT_UNION, FL142_Column.FMV, "FillText222"),
            new FL142Field(FL142_Section.CREDIT_UNION, FL142_Column.Debt, "FillText221"),
            new FL142Field(FL142_Section.CASH, FL142_Column.Description, "FillText400e"),
            new FL142Field(FL142_Section.CASH, FL142_Column.Separate, "FillText220"),
            new FL142Field(FL142_Section.CASH, FL142_Column.Date, "FillText219"),
            new FL142Field(FL142_Section.CASH, FL142_Column.FMV, "FillText218"),
            new FL142Field(FL142_Section.CASH, FL142_Column.Debt, "FillText217"),
            new FL142Field(FL142_Section.TAX_REFUND, FL142_Column.Description, "FillText400f"),
            new FL142Field(FL142_Section.TAX_REFUND, FL142_Column.Separate, "FillText216"),
            new FL142Field(FL142_Section.TAX_REFUND, FL142_Column.Date, "FillText215"),
            new FL142Field(FL142_Section.TAX_REFUND, FL142_Column.FMV, "FillText214"),
            new FL142Field(FL142_Section.TAX_REFUND, FL142_Column.Debt, "FillText213"),
            new FL142Field(FL142_Section.LIFE_INSURANCE, FL142_Column.Description, "FillText400g"),
            new FL142Field(FL142_Section.LIFE_INSURANCE, FL142_Column.Separate, "FillText212"),
            new FL142Field(FL142_Section.LIFE_INSURANCE, FL142_Column.Date, "FillText211"),
            new FL142Field(FL142_Section.LIFE_INSURANCE, FL142_Column.FMV, "FillText210"),
            new FL142Field(FL142_Section.LIFE_INSURANCE, FL142_Column.Debt, "FillText209"),
            new FL142Field(FL142_Section.STOCKS, FL142_Column.Description, "FillText400h"),
            new FL142Field(FL142_Section.STOCKS, FL142_Column.Separate, "FillText180"),
            new FL142Field(FL142_Section.STOCKS, FL142_Column.Date, "FillText179"),
            new FL142Field(FL142_Section.STOCKS, FL142_Column.FMV, "FillText178"),
            new FL142Field(FL142_Section.STOCKS, FL142_Column.Debt, "FillText177"),
            new FL142Field(FL142_Section.RETIREMENT, FL142_Column.Description, "FillText400i"),
            new FL142Field(FL142_Section.RETIREMENT, FL142_Column.Separate, "FillText176"),
            new FL142Field(FL142_Section.RETIREMENT, FL142_Column.Date, "FillText175"),
            new FL142Field(FL142_Section.RETIREMENT, FL142_Column.FMV, "FillText174"),
            new FL142Field(FL142_Section.RETIREMENT, FL142_Column.Debt, "FillText173"),
            new FL142Field(FL142_Section.PROFIT_SHARING, FL142_Column.Description, "FillText400J"),
            new FL142Field(FL142_Section.PROFIT_SHARING, FL142_Column.Separate, "FillText172"),
            new FL142Field(FL142_Section.PROFIT_SHARING, FL142_Column.Date, "FillText171"),
            new FL142Field(FL142_Section.PROFIT_SHARING, FL142_Column.FMV, "FillText170"),
            new FL142Field(FL142_Section.PROFIT_SHARING, FL142_Column.Debt, "FillText169"),
            new FL142Field(FL142_Section.RECEIVABLE, FL142_Column.Description, "FillText400k"),
            new FL142Field(FL142_Section.RECEIVABLE, FL142_Column.Separate, "FillText168"),
            new FL142Field(FL142_Section.RECEIVABLE, FL142_Column.Date, "FillText167"),
            new FL142Field(FL142_Section.RECEIVABLE, FL142_Column.FMV, "FillText166"),
            new FL142Field(FL142_Section.RECEIVABLE, FL142_Column.Debt, "FillText165"),
            new FL142Field(FL142_Section.PARTNERSHIPS, FL142_Column.Description, "FillText400l"),
            new FL142Field(FL142_Section.PARTNERSHIPS, FL142_Column.Separate, "FillText164"),
            new FL142Field(FL142_Section.PARTNERSHIPS, FL142_Column.Date, "FillText163"),
            new FL142Field(FL142_Section.PARTNERSHIPS, FL142_Column.FMV, "FillText162"),
            new FL142Field(FL142_Section.PARTNERSHIPS, FL142_Column.Debt, "FillText161"),
            new FL142Field(FL142_Section.OTHER_ASSETS, FL142_Column.Description, "FillText400n"),
            new FL142Field(FL142_Section.OTHER_ASSETS, FL142_Column.Separate, "FillText160"),
            new FL142Field(FL142_Section.OTHER_ASSETS, FL142_Column.Date, "FillText159"),
            new FL142Field(FL142_Section.OTHER_ASSETS, FL142_Column.FMV, "FillText158"),
            new FL142Field(FL142_Section.OTHER_ASSETS, FL142_Column.Debt, "FillText157"),
            new FL142Field(FL142_Section.STUDENT_LOAN, FL142_Column.Description, "FillText114e"),
            new FL142Field(FL142_Section.STUDENT_LOAN, FL142_Column.Separate, "FillText98"),
            new FL142Field(FL142_Section.STUDENT_LOAN, FL142_Column.Date, "FillText100"),
            new FL142Field(FL142_Section.STUDENT_LOAN, FL142_Column.Debt, "FillText99"),
            new FL142Field(FL142_Section.TAX_LIABILITY, FL142_Column.Description, "FillText114d"),
            new FL142Field(FL142_Section.TAX_LIABILITY, FL142_Column.Separate, "FillText101"),
            new FL142Field(FL142_Section.TAX_LIABILITY, FL142_Column.Date, "FillText103"),
            new FL142Field(FL142_Section.TAX_LIABILITY, FL142_Column.Debt, "FillText102"),
            new FL142Field(FL142_Section.SUPPORT_ARREARAGES, FL142_Column.Description, "FillText114c"),
            new FL142Field(FL142_Section.SUPPORT_ARREARAGES, FL142_Column.Separate, "FillText104"),
            new FL142Field(FL142_Section.SUPPORT_ARREARAGES, FL142_Column.Date, "FillText106"),
            new FL142Field(FL142_Section.SUPPORT_ARREARAGES, FL142_Column.Debt, "FillText105"),
            new FL142Field(FL142_Section.LOANS_UNSECURED, FL142_Column.Description, "FillText114b"),
            new FL142Field(FL142_Section.LOANS_UNSECURED, FL142_Column.Separate, "FillText107"),
            new FL142Field(FL142_Section.LOANS_UNSECURED, FL142_Column.Date, "FillText109"),
            new FL142Field(FL142_Section.LOANS_UNSECURED, FL142_Column.Debt, "FillText108"),
            new FL142Field(FL142_Section.CREDIT_CARDS, FL142_Column.Description, "FillText114a"),
            new FL142Field(FL142_Section.CREDIT_CARDS, FL142_Column.Separate, "FillText110"),
            new FL142Field(FL142_Section.CREDIT_CARDS, FL142_Column.Date, "FillText112"),
            new FL142Field(FL142_Section.CREDIT_CARDS, FL142_Column.Debt, "FillText111"),
            new FL142Field(FL142_Section.OTHER_DEBTS, FL142_Column.Description, "FillText114"),
            new FL142Field(FL142_Section.OTHER_DEBTS, FL142_Column.Separate, "FillText113"),
            new FL142Field(FL142_Section.OTHER_DEBTS, FL142_Column.Date, "FillText115"),
            new FL142Field(FL142_Section.OTHER_DEBTS, FL142_Column.Debt, "FillText120"),
        };


        /// <summary>
        /// Line capacity of each section on the main form, which getFLFormToLoad compares its
        /// estimate against. Every section that CategoryToSectionMap can yield has an entry, so the
        /// lookup there finds its key.
        /// </summary>
        internal static Dictionary<FL142_Section, int> MaxLinesPerSection = new Dictionary<FL142_Section, int>()
        {
            { FL142_Section.REAL_ESTATE, 12 },
            { FL142_Section.HOUSEHOLD, 8 },
            { FL142_Section.JEWELRY, 1 },
            { FL142_Section.VEHICLES, 6 },
            { FL142_Section.SAVINGS, 5 },
            { FL142_Section.CHEKING, 6 },
            { FL142_Section.CREDIT_UNION, 6 },
            { FL142_Section.CASH, 3 },
            { FL142_Section.TAX_REFUND, 3 },
            { FL142_Section.LIFE_INSURANCE, 3 },
            { FL142_Section.STOCKS, 5 },
            { FL142_Section.RETIREMENT, 4 },
            { FL142_Section.PROFIT_SHARING, 4 },
            { FL142_Section.RECEIVABLE, 4 },
            { FL142_Section.PARTNERSHIPS, 4 },
            { FL142_Section.OTHER_ASSETS, 9 },
            { FL142_Section.STUDENT_LOAN, 1 },
            { FL142_Section.TAX_LIABILITY, 2 },
            { FL142_Section.SUPPORT_ARREARAGES, 2 },
            { FL142_Section.LOANS_UNSECURED, 2 },
            { FL142_Section.CREDIT_CARDS, 5 },
            { FL142_Section.OTHER_DEBTS, 12},
        };

        /// <summary>
        /// Equipment and items of no category share OTHER_ASSETS; every other category has its own
        /// section.
        /// </summary>
        internal static Dictionary<CategoryEnum, FL142_Section> CategoryToSectionMap = new Dictionary<CategoryEnum, FL142_Section>()
        {
            { CategoryEnum.REALESTATE, FL142_Section.REAL_ESTATE },
            { CategoryEnum.HOUSEHOLD, FL142_Section.HOUSEHOLD },
            { CategoryEnum.JEWELRY, FL142_Section.JEWELRY },
            { CategoryEnum.VEHICLES, FL142_Section.VEHICLES },
            { CategoryEnum.CHECKING, FL142_Section.CHEKING },
            { CategoryEnum.SAVINGS, FL142_Section.SAVINGS },
            { CategoryEnum.CREDIT_UNION, FL142_Section.CREDIT_UNION },
            { CategoryEnum.CASH, FL142_Section.CASH },
            { CategoryEnum.LIFE_INSURANCE, FL142_Section.LIFE_INSURANCE },
            { CategoryEnum.EQUIPMENT, FL142_Section.OTHER_ASSETS},
            { CategoryEnum.STOCKS, FL142_Section.STOCKS},
            { CategoryEnum.RETIREMENT, FL142_Section.RETIREMENT},
            { CategoryEnum.RECEIVABLE, FL142_Section.RECEIVABLE},
            { CategoryEnum.PARTNERSHIPS, FL142_Section.PARTNERSHIPS},
            { CategoryEnum.OTHER_ASSETS, FL142_Section.OTHER_ASSETS},
            { CategoryEnum.STUDENT_LOAN, FL142_Section.STUDENT_LOAN},
            { CategoryEnum.TAX_LIABILITY, FL142_Section.TAX_LIABILITY},
            { CategoryEnum.SUPPORT_ARREARAGES, FL142_Section.SUPPORT_ARREARAGES},
            { CategoryEnum.LOANS_UNSECURED, FL142_Section.LOANS_UNSECURED},
            { CategoryEnum.CREDIT_CARDS, FL142_Section.CREDIT_CARDS},
            { CategoryEnum.PROFIT_SHARING, FL142_Section.PROFIT_SHARING},
            { CategoryEnum.TAX_REFUND, FL142_Section.TAX_REFUND},
            { CategoryEnum.OTHER_DEBTS, FL142_Section.OTHER_DEBTS},
            { CategoryEnum.NO_CATEGORY, FL142_Section.OTHER_ASSETS}
        };

        /// <summary>
        /// Items that did not fit their section, kept in the order they were met. The two builders
        /// fill this list, AppendContinuationSheet prints it and PopulateFooter sums it.
        /// </summary>
        List<PropertyItem> overflowItems = new List<PropertyItem>();


        /// <summary>
        /// The template choice rests on ItemsToPrint as it stands when this body runs; with no
        /// items, no section overflows and the plain template is loaded.
        /// </summary>
        public FL142()
        {
            // getFLFormToLoad must run before Load, because it decides which template Load
            // receives and also sets the sheet count that PopulateFooter prints later.
            this.Load(this.getFLFormToLoad());
        }

        /// <summary>
        /// Estimates line use per section and returns the template to load; as a side effect it
        /// sets numberOfContinuationSheetsToPrint when any section overflows.
        /// </summary>
        private FamilyLawFormNumber getFLFormToLoad()
        {
            // Only sections that receive at least one item get a key here.
            Dictionary<FL142_Section, int> lines_used = new Dictionary<FL142_Section, int>();

            foreach (PropertyItem item in this.ItemsToPrint)
            {
                // One line for the name (two for a Meldetor item's community and separate rows, as
                // FitsInSection counts), plus one for each newLineRegEx match.
                int lines_consumed = item.IsMeldetorItem ? 2 : 1;
                // Each newLineRegEx match in the name adds a line, so a plain item whose name has
                // two matches counts as 3 lines and a Meldetor item with the same name counts as
                // 4.
                lines_consumed += newLineRegEx.Matches(item.Name).Count;

                // An item whose Category has no entry in CategoryToSectionMap throws
                // KeyNotFoundException on the first lookup, before lines_used changes, and is left
                // out of the estimate.
                try
                {
                    if (lines_used.ContainsKey(CategoryToSectionMap[item.Category]))
                    {
                        lines_used[CategoryToSectionMap[item.Category]] += lines_consumed;
                    }
                    else
                    {
                        lines_used.Add(CategoryToSectionMap[item.Category], lines_consumed);
                    }
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }
            }

            int overflowLines = 0;

            // Only each section's excess counts, and spare room in one section does not offset
            // another. With 15 real-estate lines (limit 12) and 5 household lines (limit 8),
            // overflowLines is 3, not 0.
            foreach (var entry in lines_used)
            {
                int difference = entry.Value - FL142.MaxLinesPerSection[entry.Key];
                if (difference > 0)
                {
                    overflowLines += difference;
                }
            }

            // No section over its limit means no continuation sheets, and
            // numberOfContinuationSheetsToPrint keeps its initial 0.
            if (overflowLines == 0)
            {
                return FamilyLawFormNumber.fl142_unlocked;
            }

            // Rounded up: 1 to 46 overflow lines give 1 sheet, 47 to 92 give 2.
            this.numberOfContinuationSheetsToPrint = (int)Math.Ceiling((double)overflowLines / FL142_Continuation.MAX_LINES_PER_142_CONTINUATION);
            return FamilyLawFormNumber.fl142_with_continuation;
        }


        public override void Populate()
        {
            this.PopulateHeader();
            this.PopulateItems();
            this.PopulateFooter();
        }

        private void PopulateHeader()
        {
            var formFields = reader.FieldsByName;

            // FillText264 gets PartyOne's name when AttorneyForPartyOne is true and PartyTwo's
            // otherwise. The address line is built as city, a comma and space, state, a space,
            // then zip.
            Propertizer.Domain.Attorney attorney = this.model.attorney;

            ((PdfTXField)formFields["FillText271"]).Text = attorney.AttorneyAddress.phone;

            ((PdfTXField)formFields["FillText272"]).Text = attorney.Firstname + " " + this.model.attorney.Surname;

            ((PdfTXField)formFields["FillText270"]).Text = attorney.AttorneyAddress.street1;
            ((PdfTXField)formFields["FillText268"]).Text = attorney.AttorneyAddress.street2;

            ((PdfTXField)formFields["FillText266"]).Text = attorney.AttorneyAddress.city + ", " + attorney.AttorneyAddress.state + " " + attorney.AttorneyAddress.zip;

            ((PdfTXField)formFields["FillText264"]).Text = attorney.AttorneyForPartyOne ? model.PartyOne.FullName : model.PartyTwo.FullName;

            ((PdfTXField)formFields["FillText274"]).Text = model.County;

            ((PdfTXField)formFields["FillText262"]).Text = model.caseInfo.caseNumber;


            // Each box is ticked only for its own role, so a caseRole that is neither petitioner
            // nor respondent leaves both boxes unticked.
            PdfCheckBoxField petitioner = (PdfCheckBoxField)formFields["CheckBox123"];
            petitioner.Checked = (model.caseInfo.caseRole == PartyRole.petitioner ? true : false);

            PdfCheckBoxField respondent = (PdfCheckBoxField)formFields["CheckBox124"];
            respondent.Checked = (model.caseInfo.caseRole == PartyRole.respondent ? true : false);

            ((PdfTXField)formFields["FillText263"]).Text = model.Petitioner.FullName;

            ((PdfTXField)formFields["FillText273"]).Text = model.Respondent.FullName;
        }

        /// <summary>
        /// Builds every item's text first, then writes all buffers to the form, then adds
        /// continuation pages for anything that did not fit. The writes come after the whole loop
        /// because each field holds the text of every item in its section.
        /// </summary>
        private void PopulateItems()
        {
            // Items are placed in ItemsToPrint order, so earlier items claim section space first
            // and the later ones are the ones sent to overflow.
            foreach (PropertyItem item in this.ItemsToPrint)
            {
                // A KeyNotFoundException from the CategoryToSectionMap lookup inside a builder
                // drops the item before any column is written, and the item is not added to
                // overflow either.
                try
                {
                    // A Meldetor item is printed as two rows, community then separate, so it goes
                    // through its own builder.
                    if (item.IsMeldetorItem)
                    {
                        this.BuildMeldetorValue(item);
                        continue;
                    }
                    this.BuildFieldValues(item);
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }
            }

            foreach (FL142Field field in this.fl142_fields)
            {
                try
                {
                    // A field whose write throws KeyNotFoundException is skipped, and the
                    // remaining fields are still written.
                    field.WriteValue(this.reader);
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }
            }

            // Continuation pages follow overflowItems as decided by FitsInSection while building,
            // not the line estimate that chose the template.
            if (this.overflowItems.Count > 0)
            {
                this.AppendContinuationSheet();
            }
        }

        /// <summary>
        /// Passes this form's reader and the overflow items, in the order they were set aside, to
        /// FL142_Continuation.
        /// </summary>
        private void AppendContinuationSheet()
        {
            FL142_Continuation continuationBuilder = new FL142_Continuation(reader);
            continuationBuilder.Populate(this.overflowItems);
        }

        /// <summary>
        /// Writes a Meldetor item as two rows in its section. The first row has the community FMV
        /// and debt and a blank owner cell; the second has the separate FMV and debt and the owner
        /// letter. Both rows repeat the name and acquisition date. The fit check is made once,
        /// before either row, so the item is never split between the form and the overflow.
        /// </summary>
        private void BuildMeldetorValue(PropertyItem item)
        {
            // Extra lines the name takes beyond its first, passed to Pad so the other columns stay
            // level with a description that spans more than one line.
            int lines_consumed = newLineRegEx.Matches(item.Name).Count;

            // Every lookup below filters on the section for item.Category. A category missing from
            // CategoryToSectionMap throws KeyNotFoundException here, before anything is appended.
            FL142Field temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Description);

            // Only the description field is asked whether the item fits. If it does not, the
            // method returns before any column is touched, so the columns keep the same rows.
            if (!temp_field.FitsInSection(item))
            {
                Console.WriteLine("Sending " + item.Name + " to overflow.");
                this.overflowItems.Add(item);
                return;
            }

            temp_field.AppendLine(item.Name);

            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Separate);
            // The community row's owner cell is an empty line, so this column still gets one line
            // for this row like the others.
            temp_field.value.AppendLine();
            temp_field.Pad(lines_consumed);

            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Date);
            temp_field.value.AppendLine(item.DateAcquired);
            temp_field.Pad(lines_consumed);

            // Liability items skip the FMV column, the one column the debt sections lack in
            // fl142_fields.
            if (!item.isLiability)
            {
                temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.FMV);
                // "#,##0" rounds to whole units and groups thousands, so 1234567.6 prints as
                // 1,234,568 under a culture that groups with commas.
                temp_field.value.AppendLine(item.MeldetorProperty.CommunityFMV.ToString("#,##0"));
                temp_field.Pad(lines_consumed);
            }


            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Debt);
            temp_field.value.AppendLine(item.MeldetorProperty.CommunityDebt.ToString("#,##0"));
            temp_field.Pad(lines_consumed);


            // The second row starts here; the name is written again so that each row carries its
            // own description.
            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Description);

            temp_field.AppendLine(item.Name);


            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Separate);
            // Community items leave the owner column blank, as in BuildFieldValues.
            temp_field.value.AppendLine(item.SeparateProperty == SeparatePropertyItemDeclaration.Community ? "" : model.partyInfo[(int)item.SeparateProperty].RoleAsChar);
            temp_field.Pad(lines_consumed);

            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Date);
            temp_field.value.AppendLine(item.DateAcquired);
            temp_field.Pad(lines_consumed);

            if (!item.isLiability)
            {
                temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.FMV);
                temp_field.value.AppendLine(item.MeldetorProperty.SeparateFMV.ToString("#,##0"));
                temp_field.Pad(lines_consumed);
            }


            temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Debt);
            temp_field.value.AppendLine(item.MeldetorProperty.SeparateDebt.ToString("#,##0"));
            temp_field.Pad(lines_consumed);

        }


        /// <summary>
        /// Writes an ordinary item as a single row across its section's columns, after the same
        /// description-field fit check that BuildMeldetorValue uses.
        /// </summary>
        private void BuildFieldValues(PropertyItem item)
        {
             int lines_consumed = newLineRegEx.Matches(item.Name).Count;

             FL142Field temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Description);

             if (!temp_field.FitsInSection(item))
             {
                 Console.WriteLine("Sending " + item.Name + " to overflow.");
                 this.overflowItems.Add(item);
                 return;
             }

             temp_field.AppendLine(item.Name);


             temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Separate);
             // The numeric value of SeparateProperty indexes model.partyInfo directly, so any
             // value other than Community must be a valid index there.
             temp_field.value.AppendLine(item.SeparateProperty == SeparatePropertyItemDeclaration.Community ? "" : model.partyInfo[(int)item.SeparateProperty].RoleAsChar);
             temp_field.Pad(lines_consumed);

             temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Date);
             temp_field.value.AppendLine(item.DateAcquired);
             temp_field.Pad(lines_consumed);

             // For a liability only Debt gets a value, so its row fills Description, Separate,
             // Date and Debt and leaves FMV untouched.
             if (!item.isLiability)
             {
                 temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.FMV);
                 temp_field.value.AppendLine(item.FMV.ToString("#,##0"));
                 temp_field.Pad(lines_consumed);
             }
              

             temp_field = this.fl142_fields.First(p => p.section == FL142.CategoryToSectionMap[item.Category] && p.colum == FL142_Column.Debt);
             // Debt is printed even when it is zero, as "0", so every row written here has a debt
             // entry.
             temp_field.value.AppendLine(item.Debt.ToString("#,##0"));
             temp_field.Pad(lines_consumed);

        }

        /// <summary>
        /// Fills the totals, the continuation box and the signature block. It must run after
        /// PopulateItems, since the overflow figures and the checkbox read overflowItems. The date
        /// uses local time in the current culture's short format. The name is the petitioner's when
        /// caseRole is petitioner and the respondent's for any other role.
        /// </summary>
        private void PopulateFooter()
        {
            // Asset totals cover items that are not liabilities, summing both their FMV and their
            // Debt, while debt totals cover liabilities only. The all-item sums run over
            // ItemsToPrint and so include the overflow items that the overflow sums also count.
            // For example, assets worth 100 on the form and 50 in overflow give 50 in FillText154
            // and 150 in FillText152.
            var formFields = reader.FieldsByName;

            ((PdfTXField)formFields["FillText154"]).Text = this.overflowItems.Where(p => !p.isLiability).Sum(p => p.FMV).ToString("#,##0");
            ((PdfTXField)formFields["FillText153"]).Text = this.overflowItems.Where(p => !p.isLiability).Sum(p => p.Debt).ToString("#,##0");

            ((PdfTXField)formFields["FillText152"]).Text = this.ItemsToPrint.Where(p => !p.isLiability).Sum(p => p.FMV).ToString("#,##0");
            ((PdfTXField)formFields["FillText151"]).Text = this.ItemsToPrint.Where(p => !p.isLiability).Sum(p => p.Debt).ToString("#,##0");

            ((PdfTXField)formFields["FillText117"]).Text = this.overflowItems.Where(p => p.isLiability).Sum(p => p.Debt).ToString("#,##0");

            ((PdfTXField)formFields["FillText119"]).Text = this.ItemsToPrint.Where(p => p.isLiability).Sum(p => p.Debt).ToString("#,##0");

            // The sheet count printed here comes from the estimate made at construction, while
            // this branch depends on what PopulateItems actually sent to overflow.
            if (this.overflowItems.Count > 0)
            {
                PdfCheckBoxField continuation_checkbox = (PdfCheckBoxField)formFields["CheckBox125"];
                ((PdfTXField)formFields["Specify_number"]).Text = this.numberOfContinuationSheetsToPrint.ToString();
                continuation_checkbox.Checked = true;
            }



            ((PdfTXField)formFields["FillText24"]).Text = DateTime.Now.ToShortDateString();
            ((PdfTXField)formFields["FillText24a"]).Text = this.model.caseInfo.caseRole == PartyRole.petitioner ? model.Petitioner.FullName : model.Respondent.FullName;
        }
    }
}
