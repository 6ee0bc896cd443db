/*
 * Builds a PDF report of a case's detailed inputs on a page template titled with the case year and
 * target period. Generate first runs the base class setup, then adds the first page, whose header
 * table marks where the content begins. Below it goes a children table with per-parent add-on
 * expenses and time with the non-custodial parent. Under that, addSection lays out a three-column
 * parents' table. Vertical placement is chained: each table's Y plus its height, plus the default
 * spacing, sets the start of the next, so the tables must be built in this order.
 */
using System;
using ceTe.DynamicPDF;
using west.util;
using ceTe.DynamicPDF.PageElements;
using System.Web;

namespace west.reports
{
    /// <summary>
    /// Report listing the detailed input data of a support case.
    /// </summary>
    internal class DetailedInputReport : DissomasterReportBase
    {
        /// <summary>
        /// Constructor that takes in the data object as the container of data.
        /// </summary>
        public DetailedInputReport(CaseReportComposite data, string dmver, string caseFilepath)
            : base(data, dmver, caseFilepath)
        {
            // This runs after the base constructor, so the defaults assigned in init take
            // precedence over any the base sets there. Generate reads them, so they must be in
            // place before Generate is called.
            init();
        }

        /// <summary>
        /// Sets the layout defaults that Generate passes into the children table header and the
        /// parents' section column info.
        /// </summary>
        private void init()
        {
            // Defaults
            mDefaultVSpacing = 7;
            // One label column plus one column per party: 351.36 + 94.32 + 94.32 = 540, the same
            // overall width given to the children table.
            mDefaultColWidths = new float[] { 351.36F, 94.32F, 94.32F };
            // The label column gets null and so no color entry, while the two party columns take
            // the same P1/P2 colors used in the FONT markup of the parents' section header.
            mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            // Applied to all three header rows of the children table.
            mHeaderSectionFontSize = 9;
        }

        /// <summary>
        /// Generate the report content and send to the specified Document object.
        /// </summary>
        /// <param name="doc">
        /// Normally this will be a new Document object that already has its page size defined.
        /// </param>
        public override void Generate(Document doc)
        {
            // Must run before mCaseData is read below, because the base setup prepares the data
            // this method formats.
            base.Generate(doc);	// perform any base class functionality needed, especially setting up modified data

            // The two partner composites supply the party names over the add-on columns, the
            // per-child expense lookups and the hand-built rows of the parents' section that
            // DataLineGenerator does not produce.
            CaseReportComposite caseComp = mCaseData;
            BasePartnerReportComposite p1Comp = caseComp.P1Composite;
            BasePartnerReportComposite p2Comp = caseComp.P2Composite;

            // Create the template for all pages.
            Template formTemplate = createFormTemplate(String.Format("DissoMaster Detailed Input Data ({0}, {1})", caseComp.Year, caseComp.TargetPeriod));

            // Apply the template.
            doc.Sections.Begin(formTemplate);

            //****************FIRST SECTION

            Page pg = null;
            // Filled through the out parameter of addFirstPage with the page's header table, whose
            // bottom edge (Y + Height) is where stacking of later tables starts.
            Table t = null;

            // Create the (first) Page object, then add its table to it. After adding the table
            // you can get the table's Y position and get the height for calculating where the 
            // next table will be placed vertically, if added to the same page.
            pg = addFirstPage(doc, "DISSOMASTER DETAILED INPUT DATA",
                                        String.Format("{0}, {1}", caseComp.Year, caseComp.TargetPeriod),
                                        true, out t);
            // store the Y pos of the table (i.e. start of row 0 or column 0) and the table's height
            float fY1 = t.Y + t.Height;

            // Used for the parents' data rows; row headers preserve their leading whitespace.
            DataLineGenerator dl = new DataLineGenerator(mCaseData);
            // Every MakeLine row pairs a label with a property name, and indented labels keep
            // their leading spaces. The hand-built rows below supply their three strings directly.
            // The two loss rows wrap indented labels in a PreserveWhiteSpace paragraph to get the
            // same effect, and the filing-status values are HTML-encoded because cell text is read
            // as markup, as the FONT tags in the section header show. Losses print as
            // "$({0:#,0})", so 12345 becomes "$(12,345)".
            dl.RowHeaderPreserveWs = true;

            // create table data section for the children's detailed expense/time info
            #region Children Section
            // SECTION: create table data section for the detailed children's expense/time input values

            Table childExpenseTable = new Table(0, fY1 + mDefaultVSpacing, 540, 0);
            // A thin light-grey grid separates the many narrow numeric columns.
            childExpenseTable.BorderWidth = 1;
            childExpenseTable.BorderColor = RgbColor.LightGrey;
            // Eleven columns are added in total. Each data row adds eleven cells, and the header
            // cells plus their spans must also cover exactly eleven. The widths sum to 531.36
            // within the table's 540.
            childExpenseTable.Columns.Add(47.52F);	// child name
            childExpenseTable.Columns.Add(50.4F);		// child DOB
            childExpenseTable.Columns.Add(57.6F);		// child's custodian name
            // Columns 4 through 6 hold partner 1's add-ons and columns 7 through 9 hold partner
            // 2's, matching the cell order used in the loop below.
            childExpenseTable.Columns.Add(36);				// child care expense p1
            childExpenseTable.Columns.Add(36);				// travel time expenses p1
            childExpenseTable.Columns.Add(36);				// uninsured healthcare expenses p1
            childExpenseTable.Columns.Add(36);				// child care expense p2
            childExpenseTable.Columns.Add(36);				// travel time expenses p2
            childExpenseTable.Columns.Add(36);				// uninsured healthcare expenses p2
            // Wide enough for the "days per Year" text built in the loop.
            childExpenseTable.Columns.Add(123.84F);				// Time unit (number of days or %)
            childExpenseTable.Columns.Add(36);				// Time value (numeric)

            // All three header rows are created before any cells are added, so the row spans
            // declared in the first row have rows beneath them to extend into.
            Row expHeaderRow1 = childExpenseTable.Rows.Add();
            Row expHeaderRow2 = childExpenseTable.Rows.Add();
            Row expHeaderRow3 = childExpenseTable.Rows.Add();
            // Each header row is styled on its own with bold, centered text at the configured
            // header size.
            expHeaderRow1.Font = Font.TimesBold;
            expHeaderRow1.FontSize = mHeaderSectionFontSize;
            expHeaderRow1.Align = CellAlign.Center;
            expHeaderRow2.Font = Font.TimesBold;
            expHeaderRow2.FontSize = mHeaderSectionFontSize;
            expHeaderRow2.Align = CellAlign.Center;
            expHeaderRow3.Font = Font.TimesBold;
            expHeaderRow3.FontSize = mHeaderSectionFontSize;
            expHeaderRow3.Align = CellAlign.Center;
            // Spans 2 columns and 2 rows, so the second row adds nothing for columns 1-2 and the
            // third row supplies Name and DOB under it.
            expHeaderRow1.Cells.Add("CHILD", 2, 2);
            // Spans 1 column and all 3 header rows, so neither later header row adds a cell for
            // column 3.
            expHeaderRow1.Cells.Add("CUSTODIAL PARENT", 1, 3);
            // Covers the six add-on columns 4-9 in the first row only; the second row splits them
            // by party. Running total: 2 + 1 + 6 = 9 columns.
            expHeaderRow1.Cells.Add("CHILD SUPPORT ADD-ONS", 6);
            // Covers columns 10-11 for two rows, completing 2 + 1 + 6 + 2 = 11. Its two sub-labels
            // come from the third row.
            expHeaderRow1.Cells.Add("TIME WITH NON-CUSTODIAL PARENT", 2, 2);
            // Spans partner 1's three add-on columns, 4-6. The second row needs only these two
            // cells because every other column is covered by a span from the first row.
            expHeaderRow2.Cells.Add(p1Comp.NameOrRole, 3);
            // Spans columns 7-9 for partner 2.
            expHeaderRow2.Cells.Add(p2Comp.NameOrRole, 3);
            // The third row holds 2 + 6 + 2 = 10 cells, one for every column except 3, which the
            // custodial-parent cell already fills.
            expHeaderRow3.Cells.Add("Name");
            expHeaderRow3.Cells.Add("DOB");
            expHeaderRow3.Cells.Add("Child Care");
            expHeaderRow3.Cells.Add("Visits, etc");
            expHeaderRow3.Cells.Add("Unins. Health");
            expHeaderRow3.Cells.Add("Child Care");
            expHeaderRow3.Cells.Add("Visits, etc");
            expHeaderRow3.Cells.Add("Unins. Health");
            // Labels column 10, whose data cells show a days-per-year figure.
            expHeaderRow3.Cells.Add("Time Unit per Period");
            expHeaderRow3.Cells.Add("%");

            // for each child, add a row to the child table section;
            var p1PceLookup = p1Comp.PerChildExpenses;
            // Both lookups are indexed by child Id below with no presence check, so they are
            // expected to hold an entry for every child in ChildrenCompositeList.
            var p2PceLookup = p2Comp.PerChildExpenses;
            // Adds one data row per child in list order. With no children, only the three header
            // rows are drawn.
            foreach (var cc in mCaseData.ChildrenCompositeList)
            {
                // *** Additional data for each child
                Row childExpenseRow = childExpenseTable.Rows.Add();
                // Matches the header font size of 9 set in init.
                childExpenseRow.FontSize = 9;
                // Cells go in the same order as the columns: name, DOB, custodian, three partner 1
                // amounts, three partner 2 amounts, time unit, percentage.
                childExpenseRow.Cells.Add(cc.Name);
                childExpenseRow.Cells.Add(cc.DateOfBirth).Align = CellAlign.Center;
                childExpenseRow.Cells.Add(cc.CustodianName);
                // Partner 1's per-child expense entry feeds columns 4-6, under the header cell
                // bearing partner 1's name.
                var _childP1Pce = p1PceLookup[cc.Id];
                // Amounts are passed through dollarFormat and right-aligned so the figures line up
                // in the narrow 36-point columns.
                childExpenseRow.Cells.Add(dollarFormat(_childP1Pce.ChildCareExpenses)).Align = CellAlign.Right;
                childExpenseRow.Cells.Add(dollarFormat(_childP1Pce.TravelExpenses)).Align = CellAlign.Right;
                childExpenseRow.Cells.Add(dollarFormat(_childP1Pce.UninsHealthExpenses)).Align = CellAlign.Right;
                // Partner 2's entry is fetched the same way and fills columns 7-9.
                var _childP2Pce = p2PceLookup[cc.Id];
                childExpenseRow.Cells.Add(dollarFormat(_childP2Pce.ChildCareExpenses)).Align = CellAlign.Right;
                childExpenseRow.Cells.Add(dollarFormat(_childP2Pce.TravelExpenses)).Align = CellAlign.Right;
                childExpenseRow.Cells.Add(dollarFormat(_childP2Pce.UninsHealthExpenses)).Align = CellAlign.Right;
                // One decimal place, so a value of 73 prints as "73.0 days per Year".
                childExpenseRow.Cells.Add(String.Format(@"{0:0.0} days per Year", cc.DaysPerYearWithNcp)).Align = CellAlign.Center;
                // Prints the percentage without a sign, since the "%" header carries the unit, so
                // 20 becomes "20.0".
                childExpenseRow.Cells.Add(cc.TimeWithNcp.ToString(@"0.0")).Align = CellAlign.Right;
            }
            // The table was constructed with a height of 0. Sizing it to its rows here gives the
            // real height that the next start position depends on.
            childExpenseTable.Height = childExpenseTable.GetRequiredHeight();
            // The whole table goes onto the first page as one element. The next start Y is its
            // bottom plus 7 points, and the addSection call adds another mDefaultVSpacing, so the
            // parents' section begins 14 points below this table.
            pg.Elements.Add(childExpenseTable);

            // Set start Y position for next table, since we're putting multiple tables on this page.
            fY1 = childExpenseTable.Y + childExpenseTable.Height + mDefaultVSpacing;



            // *** Child table done, update position and add tables for the party (household) info ***

            #endregion Children Section

            // SECTION: create table data section for the detailed household/parent financial input values


             addSection(doc, pg, fY1 + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] { "Parents' Data",
                                                        String.Format("<FONT Color='{1}'>{0}</FONT>",
                                                          mCaseData.Partners[0].NameOrRole, mDefaultP1Color),
                                                        String.Format("<FONT Color='{1}'>{0}</FONT>",
                                                          mCaseData.Partners[1].NameOrRole, mDefaultP2Color)
                                                      }, mDefaultColColors),
                    new string[][]
                    { 
                      dl.MakeLine(@"Party Info", @"NameOrRole"),
                      dl.MakeLine(@"   Blind", @"Blind"),
                      dl.MakeLine(@"   Date of birth", @"DateOfBirth"),
                      dl.MakeLine(@"   New spouse is blind", @"NewSpouseBlind"),
                      dl.MakeLine(@"   New spouse date of birth", @"NewSpouseDateOfBirth"),
                      dl.MakeLine(@"   Lived with MFS spouse for part of the year", @"LivedWithSpouse"),
                      dl.MakeLine(@"Number of children", @"NumberOfChildren"),
                      new string[] { "Percentage time with non-custodial parent",
                        p1Comp.TimeWithNcKids + "%",
                        p2Comp.TimeWithNcKids + "%" },
                      new string[] { @"Filing status", 
                        HttpUtility.HtmlEncode(p1Comp.AnnotatedFilingStatus),
                        HttpUtility.HtmlEncode(p2Comp.AnnotatedFilingStatus) },
                      new string[] { @"State filing status", 
                        HttpUtility.HtmlEncode(p1Comp.AnnotatedStateFilingStatus),
                        HttpUtility.HtmlEncode(p2Comp.AnnotatedStateFilingStatus) },
                      dl.MakeLine(@"Number of federal exemptions", @"SuperExemptions"),
                      dl.MakeLine(@"   Dependent exemptions", @"PartnerDependentExemptions"),
                      dl.MakeLine(@"   Personal exemptions", @"PersonalExemptions"),
                      dl.MakeLine(@"   Spouse exemptions", @"PartnerSpouseExemptions"),
                      dl.MakeLine(@"   Other exemptions", @"SpecialExemptions"),
                      dl.MakeLine(@"Wages & salary", @"Wages"),
                      dl.MakeLine(@"401(k) emp. contribution", @"VoluntaryRetirement"),
                      dl.MakeLine(@"Self-employment income", @"SelfEmploymentIncome"),
                      dl.MakeLine(@"Other taxable income", @"SuperOtherTaxableIncome"),
                      dl.MakeLine(@"   Short-term capital gains", @"TotalShortTermCapitalGain"),
                      dl.MakeLine(@"     Total lines 1 through 4", @"ShortTermCapitalGain"),
                      dl.MakeLine(@"     Partnerships, S corps, estates, trusts from K-1", @"ShortTermK1Gain"),
                      dl.MakeLine(@"     Capital loss carryover", @"ShortTermLossCarryOver"),
                      dl.MakeLine(@"   Long-term capital gains", @"TotalLongTermCapitalGain"),
                      dl.MakeLine(@"     Total lines 8 through 11", @"LongTermCapitalGain"),
                      dl.MakeLine(@"     Partnerships, S corps, estates, trusts from K-1", @"LongTermK1Gain"),
                      dl.MakeLine(@"     Capital gain distributions", @"LongTermCapitalDistributions"),
                      dl.MakeLine(@"     Capital loss carryover", @"LongTermLossCarryOver"),
                      dl.MakeLine(@"   Unrecaptured sec 1250 gain", @"UnrecapturedSec1250Gain"),
                      dl.MakeLine(@"   Qualified dividends", @"QualifiedDividends"),
                      dl.MakeLine(@"   Nonqualified dividends", @"NonqualifiedDividends"),
                      dl.MakeLine(@"   Taxable interest received", @"TaxableInterest"),
                      dl.MakeLine(@"   Social Security received", @"SocialSecurityBenefits"),
                      dl.MakeLine(@"   Unemployment compensation", @"UnemploymentCompensation"),
                      new string[] { @"<p PreserveWhiteSpace=""true"">   Operating losses</p>", 
                        String.Format(@"$({0:#,0})", p1Comp.OperatingLosses), 
                        String.Format(@"$({0:#,0})", p2Comp.OperatingLosses) },
                      dl.MakeLine(@"      CA operating loss adj.", @"CaNetOperatingLoss"),
                      dl.MakeLine(@"   Royalty income", @"RoyaltiesEtcIncome"),
                      dl.MakeLine(@"     Portion subject to SE tax", @"RoyaltiesEtcIncomeSEtaxable"),
                      dl.MakeLine(@"     Portion subject to NIIT", @"RoyaltiesEtcIncomePassive"),
                      dl.MakeLine(@"   Rental income", @"RentalIncome"),
                      dl.MakeLine(@"   Misc taxable income", @"MiscTaxableIncome"),
                      dl.MakeLine(@"TANF plus CS received", @"ChildSupportOutReceived"),
                      dl.MakeLine(@"Other nontaxable income", @"SuperNontaxableIncome"),
                      dl.MakeLine(@"   Imputed income for CS", @"ImputedIncomeForCs"),
                      dl.MakeLine(@"   Tax-exempt interest", @"TaxExemptInterest"),
                      dl.MakeLine(@"   Depreciation and other nontaxable income", @"MiscNonTaxableIncome"),
                      dl.MakeLine(@"New-spouse income", @"SuperNewSpouseIncome"),
                      dl.MakeLine(@"   Wages + salary", @"NewSpouseWages"),
                      dl.MakeLine(@"   Self-employed income", @"NewSpouseSelfEmployedIncome"),
                      dl.MakeLine(@"   Misc ordinary taxable income", @"NewSpouseMiscTaxableIncome"),
                      dl.MakeLine(@"   SS paid, other marriages", @"NewSpouseMaritalSupportOutPaid"),
                      dl.MakeLine(@"   Retirement contribution if ATI", @"NewSpouseMandatoryRetirementContributions"),
                      dl.MakeLine(@"   Required union dues", @"NewSpouseRequiredUnionDues"),
                      dl.MakeLine(@"   Necessary job-related expenses", @"NewSpouseJobRelatedExpenses"),
                      dl.MakeLine(@"Adjustments to income", @"TotalAdjustments"),
                      dl.MakeLine(@"  Educator expenses", @"EducatorExpenses"),
                      dl.MakeLine(@"  Certain business expenses", @"BusinessExpenses"),
                      dl.MakeLine(@"  Health savings account deduction", @"HealthSavingsAccountDeduction"),
                      dl.MakeLine(@"  Moving expenses", @"MovingExpenses"),
                      dl.MakeLine(@"  SEP IRA", @"SelfEmployedSep"),
                      dl.MakeLine(@"  IRA deduction", @"IraDeduction"),
                      dl.MakeLine(@"  Student loan interest", @"StudentLoanInterest"),
                      dl.MakeLine(@"  Tuition and fees", @"TuitionAndFees"),
                      dl.MakeLine(@"  Domestic production activities deduction", @"DomesticProductionDed"),
                      dl.MakeLine(@"  Other adjustments to income", @"OtherAdjustmentsToIncome"),
                      dl.MakeLine(@"CA-specific adjustments to income", @"CaAdjustmentToAgi"),
                      dl.MakeLine(@"SS paid, other marriages", @"MaritalSupportOutPaid"),
                      dl.MakeLine(@"CS paid, other relationships", @"ChildSupportOutPaid"),
                      dl.MakeLine(@"Health Insurance", @"SuperHealthInsurance"),
                      dl.MakeLine(@"   Health insurance paid by party", @"SelfEmployedHealthInsuranceDeduction"),
                      dl.MakeLine(@"   Health insurance wage pre-tax ded", @"HealthInsurancePreTaxWageDed"),
                      dl.MakeLine(@"   Health insurance wage deduction", @"HealthInsuranceWageDed"),
                      dl.MakeLine(@"Itemized deductions", @"SuperItemizedDeductions"),
                      dl.MakeLine(@"   Other medical expenses", @"MedicalExpenses"),
                      dl.MakeLine(@"   Property taxes", @"PropertyTax"),
                      dl.MakeLine(@"   Deductible interest expense", @"DeductibleInterestExpense"),
                      dl.MakeLine(@"   Charitable contributions", @"CharitableContributions"),
                      dl.MakeLine(@"   Miscellaneous itemized expenses", @"MiscellaneuosItemizedDeductions"),
                      dl.MakeLine(@"   CA adjustment to itemized deductions", @"CaAdjustmentToItemizedDeductions"),
                      dl.MakeLine(@"   State tax deduction option", @"StateSalesTaxDeductionOption"),
                      dl.MakeLine(@"      State sales tax paid", @"CaStateSalesTaxPaid"),
                      dl.MakeLine(@"Required union dues", @"RequiredUnionDues"),
                      dl.MakeLine(@"Mandatory retirement contributions", @"SuperMandatoryRetirementContributions"),
                      dl.MakeLine(@"   Qualified adjustments to income", @"MandatoryRetirementContributions"),
                      dl.MakeLine(@"   Nonqualifying contributions", @"NonQualMandatoryRetirementContributions"),
                      dl.MakeLine(@"Hardship deduction", @"UsedHardshipDeduction"),
                      dl.MakeLine(@"   Hardship factor", @"HardshipChildrenFactor"),
                      dl.MakeLine(@"   $$$ for hardship children", @"HardshipDeduction"),
                      dl.MakeLine(@"   Extraordinary health expenses", @"ExtraordinaryHealthExpenses"),
                      dl.MakeLine(@"   Uninsured catastrophic losses", @"UninsuredCatastrophicLosses"),
                      dl.MakeLine(@"   Auto calculate hardship", @"CalculateHardshipDeduction"),
                      dl.MakeLine(@"Other guideline deductions", @"SuperOtherGuidelineDeductions"),
                      dl.MakeLine(@"   Necessary job-related expenses", @"JobRelatedExpenses"),
                      dl.MakeLine(@"   Other discretionary deductions", @"OtherGdlDeductions"),
                      dl.MakeLine(@"   Non-tax deduct. support, other relationship", @"NondeductibleSpousalSupportPaid"),
                      dl.MakeLine(@"AMT info (IRS Form 6251)", @"SuperAmtInfo"),
                      dl.MakeLine(@"   Certain interest on home mortgage", @"AmtMortgageInterestAjustment"),
                      dl.MakeLine(@"   Investment interest expense adjustment", @"AmtInvestmentInterestExpense"),
                      dl.MakeLine(@"   Post-1986 depreciation", @"AmtPost1986Depreciation"),
                      dl.MakeLine(@"   Adjusted gain or loss", @"AmtOtherAdjustments"),
                      dl.MakeLine(@"   Incentive stock options", @"AmtExcerciseOfIso"),
                      dl.MakeLine(@"   Passive activities", @"AmtPassiveActivities"),
                      dl.MakeLine(@"   Estates and trusts", @"AmtEstatesAndTrusts"),
                      dl.MakeLine(@"   Tax-exempt interest from private activity bond (post 8/7/1986)", @"AmtPrivateActivityBondInterest"),
                      dl.MakeLine(@"   Research and experimental costs", @"AmtResearchAndExperimentalCosts"),
                      new string[] { @"<p PreserveWhiteSpace=""true"">   AMT operating loss deduction</p>", 
                        String.Format(@"$({0:#,0})", p1Comp.AmtNetOperatingLossDeduction), 
                        String.Format(@"$({0:#,0})", p2Comp.AmtNetOperatingLossDeduction) },
                      dl.MakeLine(@"      Calif. AMT net operating loss adjustment", @"CaAmtNetOperatingLoss"),
                      dl.MakeLine(@"Child support add-ons", @"Addons"),
                      dl.MakeLine(@"   Child care, kids this relationship", @"ChildCareAddons"),
                      dl.MakeLine(@"   Visits, school, & travel expenses", @"TravelAddons"),
                      dl.MakeLine(@"   Uninsured health expenses", @"UninsuredHealthAddons"),
                    }, true);

        }
    } // class
} // namespace
