/*
 * Lays out a one-page PDF report as three side-by-side tables: case inputs for both parties,
 * guideline and proposed support results, and cash flow, followed by a list of case settings that
 * differ from the default case. Generate pushes the report period into the case data and runs the
 * base generation. It then opens a section and adds the first page, whose header table fixes where
 * the three tables start. Rows come from helpers that either return label-plus-two-values string
 * arrays for addToTable or write support rows straight into a table. addSettingsChanges runs last
 * and appends to the cash-flow table until that table overflows.
 */
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
using Path = System.IO.Path;
using Stream = System.IO.Stream;
using File = System.IO.File;
using west.tax.us;
using west.support.state;
using west;
using west.familysupport;
using west.support;
using west.util;

namespace west.reports
{
    /// <summary>
    /// Renders one case for one time period; the two constructors differ only in whether the period
    /// is supplied or left at Monthly.
    /// </summary>
    internal class DissoMasterScreenReport: DissomasterReportBase
    {
        /// <summary>
        /// Used in the template title and the header subtitle, and copied into
        /// mCaseData.TargetPeriod at the start of Generate.
        /// </summary>
        private TimePeriod mReportPeriod = TimePeriod.Monthly;
        /// <summary>
        /// Keeps the Monthly default for the report period.
        /// </summary>
        public DissoMasterScreenReport(CaseReportComposite data, string dmver, string caseFilepath): base(data, dmver, caseFilepath)
        {
            init();
        }
        public DissoMasterScreenReport(CaseReportComposite data, string dmver, string caseFilepath, TimePeriod reportPeriod): base(data, dmver, caseFilepath)
        {
            this.mReportPeriod = reportPeriod;
            init();
        }

        /// <summary>
        /// Sets the base layout defaults: a 351.36 label column plus two 94.32 value columns, 540
        /// points in all. The label column has no colour, and the two value columns take the party
        /// 1 and party 2 colours.
        /// </summary>
        private void init()
        {
            this.mDefaultVSpacing = 7;
            this.mDefaultColWidths = new float[]{
                351.36f,
                94.32f,
                94.32f
            };
            this.mDefaultColColors = new string[]{ null, mDefaultP1Color, mDefaultP2Color};     
            this.mHeaderSectionFontSize = 9f;
        }
        /// <summary>
        /// Each inner array becomes one row, and each of its strings becomes one cell. Column 0
        /// keeps the table's default alignment, and every later column is right-aligned so the
        /// party amounts line up. An empty outer array adds no rows, and a shorter inner array
        /// gives a row with fewer cells.
        /// </summary>
        void addToTable(ceTe.DynamicPDF.PageElements.Table tbl, string[][] data)
        {
            Row row = null;
            Cell cell;
            int iCol;
            string cellText;
            foreach (string[] rowData in data)
            {
                row = tbl.Rows.Add();
                for (iCol = 0; iCol < rowData.Length; ++iCol)
                {
                    cellText = rowData[iCol];
                    cell = row.Cells.Add(cellText);
                    if (iCol > 0)
                    {
                        cell.Align = CellAlign.Right;
                    }
                }
            }
        }
		public override void Generate(Document doc) {
			// Set before base.Generate runs, so the base step already has the chosen period on the
			// case data.
			mCaseData.TargetPeriod = mReportPeriod;
            base.Generate(doc);
			

			Template tmpl = createFormTemplate($"DissoMaster Report ({mReportPeriod})");
			doc.Sections.Begin(tmpl);
			Page page = null;
            Table headerTable = null;
			// The header table comes back through the out parameter, and its position and height
			// decide where the three tables below start.
			page = addFirstPage(doc, "DISSOMASTER REPORT", $"{mCaseData.Year}, {mReportPeriod}", true, out headerTable);
			page.Dimensions.LeftMargin = 18f;
			page.Dimensions.RightMargin = 18f;
            // The tables start one spacing below the header table. Their height reaches to one
            // spacing above the footer, and rows beyond that overflow.
            float top = headerTable.Y + headerTable.Height + mDefaultVSpacing;
            float height = this.mFooterTop - top - this.mDefaultVSpacing;

            Row row;
            Cell cell;

			// The x positions leave a 6.48-point gap between tables: input runs 0 to 223.2,
			// guideline 229.68 to 344.88, and cash flow 351.36 to 581.76.
			Table inputTable = new Table(0, top, 223.2f, height);
			Table gdlTable = new Table(229.68f, top, 115.2f, height);
			Table cfTable = new Table(351.36f, top, 230.4f, height);

            foreach (Table tbl in new Table[]{inputTable, gdlTable, cfTable})
            {
				
                // turn off Dynamic's default border
                tbl.BorderWidth = 0;
                tbl.FontSize = 10f;
            }

            // The three input columns add up to 223.2, the full width of the input table.
            inputTable.Columns.Add(122.4f);
            inputTable.Columns.Add(50.4f);
            inputTable.Columns.Add(50.4f);


            // The two guideline columns add up to 115.2, the full width of the guideline table.
            gdlTable.Columns.Add(54f);
            gdlTable.Columns.Add(61.2f);
           

            // The cash-flow columns add up to 223.92, which is less than the table's 230.4 width.
            cfTable.Columns.Add(111.6f);
            cfTable.Columns.Add(56.16f);
            cfTable.Columns.Add(56.16f);
           

            // Header row: a bold blue "Input Data" label, then one right-aligned name cell for
            // each party.
            row = inputTable.Rows.Add();
            row.Font = Font.HelveticaBold;
            row.TextColor = RgbColor.Blue;
            row.Align = CellAlign.Center;
            row.Cells.Add("Input Data");
            TextArea ta;
			// 3. add the petitioner and respondent entries
            foreach(string s in new string[]{mCaseData.p1.NameOrRole, mCaseData.p2.NameOrRole })
			{
                // The text area starts at the full table width and the header row's height. Its
                // height is then set to the required height, measured at that full width, and only
                // after that is its width narrowed to the value column width minus 2 (50.4 - 2 =
                // 48.4).
                ta = new TextArea(s,0,0,inputTable.Width, row.ActualRowHeight, row.Font, inputTable.FontSize, TextAlign.Right, row.TextColor);
                ta.Height = ta.GetRequiredHeight();
                ta.Width = inputTable.Columns[1].Width - 2;
                row.Cells.Add(ta);

            }

            // The input lines follow directly under the name header, one row per case field.
            addToTable(inputTable, this.makeInputLines());
            var data = mCaseData;

            // gdl table

			
            row = gdlTable.Rows.Add();

			// The guideline block opens with a title spanning both columns that carries the case
			// year.
			cell = row.Cells.Add($"Guideline ({mCaseData.Year})");
            cell.Align = CellAlign.Center;
            cell.ColumnSpan = 2;
            cell.TextColor = RgbColor.Blue;
            cell.Font = Font.HelveticaBold;

			row = gdlTable.Rows.Add();
            // When SSAdjustmentMethod is None the heading reads "(unadjusted)"; for any other
            // method it reads "(adjusted)".
            string val = "Nets "+ (data.SSAdjustmentMethod == SSAdjustmentMethod.None ? "(unadjusted)" : " (adjusted)");

            cell = row.Cells.Add(val, 2);
            cell.ColumnSpan = 2;
            cell.TextColor = RgbColor.Blue;
            cell.Font = Font.HelveticaBold;

            // One row per party gives the SsGni amount, and the Total row below adds the two
            // values before formatting.
            row = gdlTable.Rows.Add();
            row.Cells.Add(data.p1.NameOrRole);
            row.Cells.Add(
                Report.format(this.mCaseData.P1ReportComposite.SsGni))
                .Align = CellAlign.Right;

            row = gdlTable.Rows.Add();
            row.Cells.Add(data.p2.NameOrRole);
            row.Cells.Add(
                Report.format(this.mCaseData.P2ReportComposite.SsGni))
                .Align = CellAlign.Right;

            row = gdlTable.Rows.Add();

             row.Cells.Add("Total");
            row.Cells.Add(
                Report.format(
                    this.mCaseData.P1ReportComposite.SsGni +
                    this.mCaseData.P2ReportComposite.SsGni))
                .Align = CellAlign.Right;
            row = gdlTable.Rows.Add();

            cell = row.Cells.Add("Support", 2);
            cell.ColumnSpan = 2;
            cell.TextColor = RgbColor.Blue;
            cell.Font = Font.HelveticaBold;

            // Writes the guideline child and spousal support rows, the payor rows and the totals
            // from the guideline results.
            addSupportRows(gdlTable, mCaseData.GdlResultsComposite);

            row = gdlTable.Rows.Add();
            // Substring(1) drops the first character of the enum name, so T1 prints as
            // "1". The subtactic is appended for every tactic except T1 and T9.
            cell = row.Cells.Add($"Proposed, tactic {data.FamilySupportSettings.Tactic.ToString().Substring(1)}" +
				$"{(data.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T1 && data.FamilySupportSettings.Tactic != FamilySupportCalculator.Tactic.T9  ? $"({data.FamilySupportSettings.Subtactic})" : "")}", 2);
            cell.ColumnSpan = 2;
            cell.TextColor = RgbColor.Blue;
            cell.Font = Font.HelveticaBold;


            // Writes the proposed block under the tactic heading; which layout it uses depends on
            // the tactic.
            addProposedRows(gdlTable);

            row = cfTable.Rows.Add();
            row.TextColor = RgbColor.Blue;
            row.Font = Font.HelveticaBold;
            row.Cells.Add("Cash Flow Analysis");
            TextArea ta2;
            // 3. add the petitioner and respondent entries
            foreach (string name in new string[] { data.p1.NameOrRole, data.p2.NameOrRole })
            {
                // The name cells are sized from the input table's width, font size and column 1
                // width (48.4 after the minus 2), not from the cash-flow table's own columns.
                ta2 = new TextArea(name, 0, 0, inputTable.Width, row.ActualRowHeight, row.Font, inputTable.FontSize, TextAlign.Right, row.TextColor);
                ta2.Height = ta2.GetRequiredHeight();
                ta2.Width = inputTable.Columns[1].Width - 2;
                row.Cells.Add(ta2);
            }


            // A bold blue "Guideline" label row sits above the guideline cash-flow lines, and a
            // matching "Proposed" row sits above the proposed lines.
            var extraRows1 = cfTable.Rows.Add();
            extraRows1.TextColor = RgbColor.Blue;
            extraRows1.Font = Font.HelveticaBold;
            extraRows1.Cells.Add("Guideline", 2);
            addToTable(cfTable, this.makeGdlCashflowLines());

            var extraRows2 = cfTable.Rows.Add();
            extraRows2.TextColor = RgbColor.Blue;
            extraRows2.Font = Font.HelveticaBold;
            extraRows2.Cells.Add("Proposed", 2);
            addToTable(cfTable, this.makeFsCashflowLines());

            // All three tables go on the same page, so rows beyond the height computed above fall
            // into overflow rather than onto a new page.
            page.Elements.Add(inputTable);
            page.Elements.Add(gdlTable);
            page.Elements.Add(cfTable);

            // Called after all other cash-flow rows are in place, because its overflow check has
            // to count every row already in that table.
            this.addSettingsChanges(cfTable);
        }

        /// <summary>
        /// Compares the case model with CaseModel.DefaultCase. With no changes it writes one blue
        /// "Default Case Settings" title. Otherwise the title is red and counts the changes: 1
        /// gives "1 Setting Changed", 3 gives "3 Settings Changed". One 7-point row spanning two
        /// columns follows for each change.
        /// </summary>
        void addSettingsChanges(Table cashFlowTable)
        {
            Cell cell;
            string title = "Default Case Settings";

            var changes = mCaseData.CaseModel.getChangedSettings(CaseModel.DefaultCase);
            RgbColor color = RgbColor.Blue;
            if (changes.Count > 0)
            {
                title = $"{changes.Count} Setting{(changes.Count > 1 ? "s" : "")} Changed";
                color = RgbColor.Red;
            }

            cell = cashFlowTable.Rows.Add().Cells.Add(title);
            cell.Align = CellAlign.Center;
            cell.ColumnSpan = 2;
            cell.TextColor = color;
            
            // Changes are written in list order, and the loop stops early at the first row that
            // makes the table overflow.
            for (int iLine = 0; iLine < changes.Count; ++iLine)
            {
                var tup = changes[iLine];

                object val = tup.Value;
                // Boolean values print as Yes or No; any other value is written through string
                // interpolation.
                if (val is bool)
                {
                    val = (bool)val ? "Yes" : "No";
                }
                // A change whose context is "case" prints as "Description: value". Any other
                // context is prefixed with the context and a comma, for example "ctx, Description:
                // Yes".
                string text =  $"{(tup.Context == "case" ? "" : (tup.Context + ", "))}{tup.Description}: {val}";
                cell = cashFlowTable.Rows.Add().Cells.Add(text);
                cell.Align = CellAlign.Left;
                cell.ColumnSpan = 2;
                cell.FontSize = 7f;
                // The overflow check runs after each added row, so the row that triggered it is
                // the one just added.
                Table overflow = cashFlowTable.GetOverflowRows();
                if (overflow != null)
                {
                    // Worked example: with 10 changes and the overflow hit at iLine 4, leftOver is
                    // 10 - 4 + 1 = 7.
                    int leftOver = changes.Count - iLine + 1;
                    // The row before the one just added is rewritten into the "N more changes..."
                    // notice, the cell just added is blanked, and no further changes are written.
                    int iRow = cashFlowTable.Rows.Count - 2;
                    cashFlowTable.Rows[iRow].Cells[0].Text = $"{leftOver} more change{(leftOver > 1 ? "s" : "")}...";
                    cell.Text = "";
                    return;
                }
            }
        }
           

        /// <summary>
        /// Takes either guideline results or the T9 optimised results. The explicit cast throws
        /// InvalidCastException if results is not a GdlResultsReportComposite. The child block
        /// appears only when the case has children. The spousal and Total rows always appear, and
        /// the savings and release rows are added only for OptGdlResultsComposite.
        /// </summary>
        void addSupportRows(Table table, west.util.IResultsReportComposite results)
        {
            var gdlResults = (GdlResultsReportComposite)results;

            Row row;

            if (mCaseData.Children.Count > 0) {

                // The child support lines take up 4 rows
                row = table.Rows.Add();
                // All four child-support rows are created before any values are known. The first
                // row gets cells only when CS is valid and a payor exists, so otherwise it stays
                // an empty row.
                Row csRow = table.Rows.Add();
                Row csNetCsRow = table.Rows.Add();
				Row addonsRow = table.Rows.Add();

                csRow.Cells.Add("Presumed");
                // The label says "User CS" when the child support method is User and "Basic CS"
                // for any other method; the leading space indents it under Presumed.
                csNetCsRow.Cells.Add(mCaseData.ChildSupportMethod ==  ChildSupportMethod.User ? " User CS" : " Basic CS");
                addonsRow.Cells.Add(" Add-ons");

                if (mCaseData.IncludeChildSupport)
                {
                    if (gdlResults.CsIsValid)
                    {
			            if (gdlResults.CsPayor != null) {
                            row.Cells.Add("CS Payor");
				            row.Cells.Add(gdlResults.Case.NameOrRole(gdlResults.CsPayor)).Align = CellAlign.Right;
			            };

                        // Presumed, net CS and add-ons are each formatted with Report.format and
                        // right-aligned.
                        csRow.Cells.Add(Report.format(gdlResults.RelativeNetPresumedChildSupport)).Align = CellAlign.Right;
                        csNetCsRow.Cells.Add(Report.format(gdlResults.RelativeNetChildSupport)).Align = CellAlign.Right;
                        addonsRow.Cells.Add(Report.format(gdlResults.RelativeNetAddonSupport)).Align = CellAlign.Right;

                        // The " Per Kid" header is followed by one indented row per child, each
                        // holding that child's presumed support.
                        table.Rows.Add().Cells.Add(" Per Kid");
                        Row cRow;
                        foreach(var child in gdlResults.ChildrenCompositeList)
                        {
                            cRow = table.Rows.Add();
                            cRow.Cells.Add("  " + child.Name);
                            cRow.Cells.Add(Report.format(gdlResults.GetRelativePresumedChildSupportForChild(child.Child))).Align = CellAlign.Right;
                        }

                    } else
                    {
                        // Invalid CS results show "undefined" in 8-point text; when child support
                        // is not included the three rows show "blocked" instead.
                        csRow.Cells.Add("undefined", base.mDefaultFont, 8f).Align = CellAlign.Right;
                        csNetCsRow.Cells.Add("undefined", base.mDefaultFont, 8f).Align = CellAlign.Right;
                        addonsRow.Cells.Add("undefined", base.mDefaultFont, 8f).Align = CellAlign.Right;

                    }
                } else
                {
                    csRow.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
                    csNetCsRow.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
                    addonsRow.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
                }
			};

            {
                row = table.Rows.Add();
				Row extraRows;

                if (mCaseData.IncludeSpousalSupport) {
                    // The label is the spousal support method's name followed by " SS".
                    row.Cells.Add($"{this.mCaseData.SpousalSupportMethod} SS");
                    if (gdlResults.SsIsValid)
                    {
                        row.Cells.Add(Report.format(gdlResults.RelativeNetSpousalSupport)).Align = CellAlign.Right;
                        // The payor row is added whenever SS is valid, but it is only filled when
                        // SsPayor is non-null.
                        extraRows = table.Rows.Add();
                        if (gdlResults.SsPayor != null)
                        {
                            extraRows.Cells.Add("SS Payor");
                            extraRows.Cells.Add(gdlResults.Case.NameOrRole(gdlResults.SsPayor)).Align = CellAlign.Right;
                        }
                    } else
                    {
                        row.Cells.Add("undefined", base.mDefaultFont, 8f).Align = CellAlign.Right;
                    }
                } else
                {
                    row.Cells.Add("Spousal support");
                    row.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
                }

                row = table.Rows.Add();
                row.Cells.Add("Total");
                // Total shows a value only when spousal support is included, or the case has
                // children with child support included. It then also needs both CsIsValid and
                // SsIsValid, and it adds spousal support to presumed child support (not net child
                // support).
                if (mCaseData.IncludeSpousalSupport || ((mCaseData.Children.Count > 0) && mCaseData.IncludeChildSupport))
                {
                    if (gdlResults.CsIsValid && gdlResults.SsIsValid)
                    {
                        row.Cells.Add(Report.format(gdlResults.RelativeNetSpousalSupport + gdlResults.RelativeNetPresumedChildSupport)).Align = CellAlign.Right;
                    } else
                    {
                        row.Cells.Add("undefined", base.mDefaultFont, 8f).Align = CellAlign.Right;
                    }
                } else
                {
					row.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
				}

				// Only the optimised result type gets the savings and release rows. Savings use
				// the "#,0" pattern, so 12345.6 prints as "12,346".
				if (results is OptGdlResultsComposite) {
					var optGdl = (OptGdlResultsComposite)results;
					
				    extraRows = table.Rows.Add();
					extraRows.Cells.Add("Combined Savings");
					extraRows.Cells.Add($"{optGdl.CombinedNsiSavings:#,0}").Align = CellAlign.Right;
					
					var opt = optGdl.OptimalExemptionReleases;
					extraRows = table.Rows.Add();
					// Releases show "blocked" when dependent-exemption releases are switched off.
					// Zero releases give one "No releases" cell spanning both columns; otherwise
					// the receiving partner's name is shown with the count.
					if (!mCaseData.FamilySupportSettings.ReleaseDependentExemptions) {
						extraRows.Cells.Add("Releases");
						extraRows.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
					} else if (opt.Releases == 0) {
						Cell cell = extraRows.Cells.Add("No releases");
						cell.ColumnSpan = 2;
					} else {
						// The receiving partner's display name is found by indexing
						// PartnerComposites with the support partner's Id.
						extraRows.Cells.Add($"Total releases to {mCaseData.PartnerComposites[opt.Partner.SupportPartner.Id].NameOrRole}");
						extraRows.Cells.Add($"{opt.Releases}").Align = CellAlign.Right;
					}
				};
            }
        }

		private void addProposedRows(Table table) {
            // Under T9 the proposed block reuses the guideline layout with the optimised
            // results. Every other tactic expects an FsResultsReportComposite, and the cast on the
            // next branch throws InvalidCastException if it gets anything else.
            if (mCaseData.FamilySupportSettings.Tactic == FamilySupportCalculator.Tactic.T9) {
                addSupportRows(table, mCaseData.OptResultComposite);
            } else {
				// Proposed family-support layout: nondeductible and deductible amounts, their sum
				// as Total, then combined NSI savings formatted through Report.format rather than
				// the "#,0" pattern used in addSupportRows.
				var fs = (FsResultsReportComposite)mCaseData.OptResultComposite;

				var row = table.Rows.Add();
				row.Cells.Add("Nondeductible");
				row.Cells.Add(Report.format(fs.RelativeNetNondeductibleSupport)).Align = CellAlign.Right;

				row = table.Rows.Add();
				row.Cells.Add("Deductible");
				row.Cells.Add(Report.format( fs.RelativeNetDeductibleSupport)).Align = CellAlign.Right;

				row = table.Rows.Add();
				row.Cells.Add("Total");
				row.Cells.Add(Report.format(fs.RelativeNetNondeductibleSupport +fs.RelativeNetDeductibleSupport)).Align = CellAlign.Right;

				row = table.Rows.Add();
				row.Cells.Add("Combined Savings");
				row.Cells.Add(Report.format(fs.CombinedNsiSavings)).Align = CellAlign.Right;
				
				// The release row follows the same three cases as the optimised guideline branch:
				// blocked, "No releases", or partner name and count.
				var opt = fs.OptimalExemptionReleases;
				row = table.Rows.Add();
				if (!mCaseData.FamilySupportSettings.ReleaseDependentExemptions) {
					row.Cells.Add("Releases");
					row.Cells.Add("blocked", base.mDefaultFont, 8f).Align = CellAlign.Right;
				} else if (opt.Releases == 0) {
					Cell cell = row.Cells.Add("No releases");
					cell.ColumnSpan = 2;
				} else {
					row.Cells.Add($"Total releases to {mCaseData.PartnerComposites[opt.Partner.SupportPartner.Id].NameOrRole}");
					row.Cells.Add($"{opt.Releases}").Align = CellAlign.Right;
				};
			}
		}

		
		/// <summary>
		/// Each line pairs a label with a case property name, and DataLineGenerator fills in the
		/// two party values. The exemption format, with its "*" suffixes, is passed only to the
		/// exemptions line. The hardship line is built by hand so that a "*" can be appended after
		/// the formatted amount.
		/// </summary>
		private string[][] makeInputLines() {
            
            var format = new DataLineFormat();
            // A "*" after the exemption count marks a party whose exemptions are counted by the
            // User (override) method.
            format.P1Suffix = this.mCaseData.P1Settings.ExemptionCountMethod == ExemptionCountMethod.User ? "*": "";
            format.P2Suffix = this.mCaseData.P2Settings.ExemptionCountMethod == ExemptionCountMethod.User ? "*": "";
            // The hardship "*" marks each party whose settings have CalculateHardshipDeduction
            // switched on.
            string hp1Suffix = this.mCaseData.P1Settings.CalculateHardshipDeduction ? "*" : "";
            string hp2Suffix = this.mCaseData.P2Settings.CalculateHardshipDeduction ? "*" : "";

            var lg = new DataLineGenerator(mCaseData);
            // Dollar signs are turned off so the amounts fit the narrow value columns.
            lg.DollarSign = false;

             // Array order is the row order on the page, and labels with leading spaces print as
             // indented sub-items of the line above.
             return new string[][]{
                lg.MakeLine("Number of children", "CustodialChildrenCount"),
                lg.MakeLine("% time with NCP", "TimeWithNcKids", new DataLineFormat("%")),
                lg.MakeLine("Filing status", "AnnotatedFilingStatus"),
                lg.MakeLine("# Federal exemptions", "SuperExemptions", format),
                lg.MakeLine("Wages + salary", "Wages"),
                lg.MakeLine("401(k) employee contribution", "VoluntaryRetirement"),
                lg.MakeLine("Self-employment income", "SelfEmployedIncome"),
                lg.MakeLine("Other taxable income", "SuperOtherTaxableIncome"),
                lg.MakeLine("TANF plus CS received", "ChildSupportOutReceived"),
                lg.MakeLine("Other nontaxable income", "SuperNontaxableIncome"),
                lg.MakeLine("New-spouse income", "SuperNewSpouseIncome"),
                lg.MakeLine("   Wages + salary", "NewSpouseWages"),
                lg.MakeLine("   Self-employment income", "NewSpouseSelfEmployedIncome"),
                lg.MakeLine("   SS paid other marriage", "NewSpouseMaritalSupportOutPaid"),
                lg.MakeLine("   Retirement contrib if ATI", "NewSpouseMandatoryRetirementContributions"),
                lg.MakeLine("   Required union dues", "NewSpouseRequiredUnionDues"),
                lg.MakeLine("   Nec job-related exp.", "NewSpouseJobRelatedExpenses"),
                lg.MakeLine("Adj. to income (ATI)", "TotalAdjustments"),
                lg.MakeLine("SS paid other marriage", "MaritalSupportOutPaid"),
                lg.MakeLine("CS paid other relationship", "ChildSupportOutPaid"),
                lg.MakeLine("Health insurance", "SuperHealthInsurance"),
                lg.MakeLine("Itemized deductions", "SuperItemizedDeductions"),
                lg.MakeLine("   Other medical expenses", "MedicalExpenses"),
                lg.MakeLine("   Property tax expenses", "PropertyTax"),
                lg.MakeLine("   Ded. interest expense", "DeductibleInterestExpense"),
                lg.MakeLine("   Charitable contribution", "CharitableContributions"),
                lg.MakeLine("   Miscellaneous itemized", "MiscellaneuosItemizedDeductions"),
                lg.MakeLine("Required union dues", "RequiredUnionDues"),
                lg.MakeLine("Mandatory retirement", "SuperMandatoryRetirementContributions"),
                new string[]{"Hardship deduction",
                    Report.format(this.mCaseData.P1ReportComposite.UsedHardshipDeduction)+ hp1Suffix,
                    Report.format(this.mCaseData.P2ReportComposite.UsedHardshipDeduction) + hp2Suffix},
                lg.MakeLine("Other gdl. deductions", "SuperOtherGuidelineDeductions"),
                lg.MakeLine("AMT info (IRS Form 6251)", "SuperAmtInfo"),
                lg.MakeLine("Child support add-ons", "Addons"),
            };
        }

        /// <summary>
        /// Guideline cash-flow lines come from a generator built with only the case data; the
        /// percentage line uses a "%" format.
        /// </summary>
        string[][] makeGdlCashflowLines()
        {
            var lg = new DataLineGenerator(mCaseData);
            lg.DollarSign = false;

            return new string[][]{
                lg.MakeLine("Payment (cost)/benefit", "PaymentCost"),
                lg.MakeLine("Net spendable income", "Nsi"),
                lg.MakeLine("% combined spendable", "PercentOfCombinedSpendable", new DataLineFormat("%")),
                lg.MakeLine("Total taxes", "TotalTaxesDue"),
                lg.MakeLine("# withholding allowances", "WithholdingAllowances"),
                lg.MakeLine("Net wage paycheck/mo", "PaycheckNetPay"),
            };
        }
        /// <summary>
        /// Proposed cash-flow lines use a generator built with a second argument of true. They add
        /// two lines the guideline list lacks: the NSI change from guideline and the percentage of
        /// savings over guideline.
        /// </summary>
        string[][] makeFsCashflowLines()
        {
            var lg = new DataLineGenerator(mCaseData, true);
            lg.DollarSign = false;
            return new string[][]{
                lg.MakeLine("Payment (cost)/benefit", "PaymentCost"),
                lg.MakeLine("Net spendable income", "Nsi"),
                lg.MakeLine("NSI change from gdl", "NsiChangeFromGdl"),
                lg.MakeLine("% combined spendable", "PercentOfCombinedSpendable", new DataLineFormat("%")),
                lg.MakeLine("% of saving over gdl", "PercentSavedNsiOverGuideline", new DataLineFormat("%")),
                lg.MakeLine("Total taxes", "TotalTaxesDue"),
                lg.MakeLine("# withholding allowances", "WithholdingAllowances"),
                lg.MakeLine("Net wage paycheck/mo", "PaycheckNetPay"),
            };
        }
    }
}
