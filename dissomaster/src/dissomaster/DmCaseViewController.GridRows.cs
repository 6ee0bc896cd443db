/*
 * Builds the Xceed grids of the case view: three two-party tax settings grids (federal, state and
 * general) and the tree-shaped case data input grid. Each builder suspends change events, opens
 * BeginInit, applies the shared error styling, defines a read-only descr column plus p1 and p2
 * value columns, adds one row per named property through addSettingsRow or addInputRow, then calls
 * EndInit and stripeGrid and resumes change events. Each row call pairs a name with a display
 * label, a RowCreationInfo giving value type, sign rule and format, and a table-of-contents group.
 * Several returned rows are kept in controller fields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Xceed.Grid;
using west;
using west.forms;
using west.tax;
using west.tax.us;


namespace dissomaster {
   /// <summary>
   /// Case view controller that embodies the behavior of the case view window. This includes
   /// the "top half" of the window which is all inputs, tax settings, and add-ons. This
   /// also includes the bottom half of the window though which is the results.
   /// <para>
   /// Inasmuch as the controller encompasses all logic from three different data types, this
   /// controller derives from DmControllerBase instead of DmModelControllerBase.
   /// </para>
   /// </summary>
   public partial class DmCaseViewController : DmControllerBase {

      #region Private Parts

      /// <summary>
      /// The federal tax settings grid
      /// </summary>
      /// <param name="g">the grid</param>
      private void initTaxSettingsGrid(GridControl g) {
         // Error colours and rollback behaviour come from applyCommonGridProperties, which the
         // case data grid also uses, so all four grids report bad input the same way.
         applyCommonGridProperties(g);

         // A plain DataRow template gives flat settings rows; the case data grid uses TreeDataRow
         // instead because its rows nest.
         g.DataRowTemplate = new DataRow( );
         g.GridLineColor = Color.LightGray;

         // Editors appear only while the mouse is over a cell, not in every cell at once; the case
         // data grid starts with None instead.
         g.CellEditorDisplayConditions = CellEditorDisplayConditions.MouseOverCell; // don't show all editors.,
         // Two template styles are added before the next lines index them: index 0 is the light
         // blue and index 1 is white, so the indexing relies on both being present first.
         g.DataRowTemplateStyles.Add(new VisualGridElementStyle( ));
         g.DataRowTemplateStyles.Add(new VisualGridElementStyle( ));
         g.DataRowTemplateStyles[0].BackColor = Color.FromArgb(235, 248, 254);
         g.DataRowTemplateStyles[1].BackColor = Color.White;
         // With single-click editing, one click on a value cell starts the edit.
         g.SingleClickEdit = true;
         g.FixedColumnSplitter.Visible = false; // no split. That'd be for fixed setting rows. This one likley no fixed rows.

         // Rows cannot be selected, and each row grows to the height its editor needs.
         g.DataRowTemplate.CanBeSelected = false;
         g.DataRowTemplate.FitHeightToEditors = true;

         // Setting columns. Left one over sized, so as to avoid scroll bar, but also cut off some of label burden on width of second column.
         Column c1 = new Column("descr", typeof(String));
         g.Columns.Add(c1);
         // Only the label column is read-only, so input goes only into the p1 and p2 value cells.
         c1.ReadOnly = true;

         // p1 and p2 are typed object so one column can hold booleans, enums and numbers on
         // different rows, each row created with its own RowCreationInfo type.
         Column c2 = new Column("p1", typeof(object));
         g.Columns.Add(c2);
         c2.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
         c2.VerticalAlignment = VerticalAlignment.Top;

         Column c3 = new Column("p2", typeof(object));
         g.Columns.Add(c3);
         c3.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
         c3.VerticalAlignment = VerticalAlignment.Top;

         // Column header: Should be set reasonably before attaching the data model... that way if in view designer,
         // you can see what it will look like at run-time.
         ColumnManagerRow labelRow = new ColumnManagerRow( );
         // The header row goes in FixedHeaderRows, and reordering, resizing and sorting are all
         // turned off, so the descr, p1, p2 layout cannot be rearranged from the header.
         g.FixedHeaderRows.Add(labelRow);
         labelRow.AllowColumnReorder = false;
         labelRow.AllowColumnResize = false;
         labelRow.AllowSort = false;

         labelRow.Cells[0].VerticalAlignment = Xceed.Grid.VerticalAlignment.Bottom;
         labelRow.Cells[0].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
         labelRow.Cells[0].Value = "Option";
         labelRow.Font = new Font(labelRow.Font, FontStyle.Bold);

         // Header cells 1 and 2 sit over p1 and p2 and get a DmCellMeta tag rather than a fixed
         // Value, unlike cell 0 with its literal "Option"; for i = 1 the tag text is
         // "p1:NameOrRole", for i = 2 it is "p2:NameOrRole".
         for (int i = 1; i <= 2; ++i ) {
            labelRow.Cells[i].Tag = new DmCellMeta(String.Format("p{0}:NameOrRole", i));
         }

      }


      /// <summary>
      /// Sets up the two-party federal tax settings grid
      /// </summary>
      private void initFedTaxSettingsGrid( ) {

         // Suspend and Resume bracket the whole build, with BeginInit/EndInit nested inside; the
         // pair is not in a try/finally, so the resume runs only if every step before it returns
         // normally.
         SuspendChangeEvents( );
         Xceed.Grid.GridControl g = mCaseView.FedTaxSettingsGrid;
         g.BeginInit( );
         // The shared columns and header are built before any row is added.
         initTaxSettingsGrid(g);

         // shortcut definitions
         RowCreationInfo boolInfo     = new RowCreationInfo(typeof(bool));
         RowCreationInfo decInfo      = new RowCreationInfo(typeof(decimal));

         // Rows need to be named (and typed). Named per data source property.
         addSettingsRow(g, "IncludeFederalTaxes", "Include federal taxes and credits", boolInfo, "TOC_Party_Info");

         // The DeductionMethod row is built from its own inline RowCreationInfo over the
         // DeductionMethod enum and kept in mTaxDeductionTypeRow.
         mTaxDeductionTypeRow = addSettingsRow(g, "DeductionMethod", "Deduction Method", new RowCreationInfo(typeof(DeductionMethod)), "TOC_Party_Info");

         // A second, separate DeductionMethod info is made so that ReplicateP1 is set only on the
         // info given to the MFS-in row and not on the one passed to the row above.
         RowCreationInfo deductionTypeInfo = new RowCreationInfo(typeof(DeductionMethod));
         deductionTypeInfo.ReplicateP1 = true;
         mMfsinTaxDeductionTypeRow = addSettingsRow(g, "MfsInDeductionOption", "MFS-in Deduction Method", deductionTypeInfo, "TOC_Party_Info");

         addSettingsRow(g, "IncludeCcdc", "Include Child Care Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeEic", "Include Earned Income Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeCtc", "Include Child Tax Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeSet", "Include self employment tax", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeSocialSecurity", "Include Social Security", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeMedicare", "Include Medicare", boolInfo, "TOC_Party_Info");
         // UseCustomNII and MedicareNIIBasis pair a switch with a decimal base; decInfo is built
         // without an AllowableValues argument, unlike the positive-only infos in the case data
         // grid.
         addSettingsRow(g, "UseCustomNII", "Use calculated net investment income tax base", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "MedicareNIIBasis", "User-specified annual NII tax base", decInfo, "TOC_Party_Info");

         // EndInit closes the batch opened by BeginInit, and stripeGrid is then called once the
         // full set of rows exists.
         g.EndInit( );
         stripeGrid(g);

         ResumeChangeEvents( );

      }


      /// <summary>
      /// Sets up the two-party state tax settings grid
      /// </summary>
      private void initStateTaxSettingsGrid( ) {

         SuspendChangeEvents( );
         Xceed.Grid.GridControl g = mCaseView.StateTaxSettingsGrid;
         g.BeginInit( );
         initTaxSettingsGrid(g);

         RowCreationInfo boolInfo     = new RowCreationInfo(typeof(bool));
         // dblInfo accepts only positive numbers and uses "#,0.##" for both display and editing,
         // so 1.5 shows as "1.5", 2 as "2" and 1234.5 as "1,234.5".
         RowCreationInfo dblInfo      = new RowCreationInfo(typeof(Double), RowCreationInfo.AllowableValues.PositiveNumeric);
         dblInfo.EditFormatSpecifier = dblInfo.FormatSpecifier = "#,0.##";

         // Rows need to be named.
         addSettingsRow(g, "IncludeStateTaxes", "Include state taxes and credits", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeDependentCredit", "Include Dependency Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeJchhCredit", "Include JCHH Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeRentCredit", "Include Renter's Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeCcCredit", "Include Child Care Credit", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeCasdi", "Include CASDI", boolInfo, "TOC_Party_Info");
         addSettingsRow(g, "IncludeMentalHealthTax", "Include 1% Mental Health Services Tax", boolInfo, "TOC_Party_Info");
         // Adjustment factor is the only non-boolean row in the state grid and the only one using
         // dblInfo.
         addSettingsRow(g, "StateTaxMultiplier", "Adjustment factor", dblInfo, "TOC_Party_Info");

         g.EndInit( );
         stripeGrid(g);

         ResumeChangeEvents( );

      }

      /// <summary>
      /// Setupts the general taxabitlity/deductibility options
      /// </summary>
      private void initGeneralTaxSettingsGrid( ) {

         SuspendChangeEvents( );
         Xceed.Grid.GridControl g = mCaseView.GenerelTaxSettingsGrid;
         g.BeginInit( );
         initTaxSettingsGrid(g);

         // One enum-typed info per mode is shared by the spousal support and domestic partner rows
         // of the same kind.
         RowCreationInfo deductibilityInfo   = new RowCreationInfo(typeof(DeductibilityMode));
         RowCreationInfo taxabilityInfo      = new RowCreationInfo(typeof(TaxabilityMode));

         addSettingsRow(g, "MaritalSupportReceivedIsTaxable",    "Spousal support taxability", taxabilityInfo, "TOC_Party_Info");
         addSettingsRow(g, "MaritalSupportPaidIsDeductible",     "Spousal support deductibility", deductibilityInfo, "TOC_Party_Info");
         addSettingsRow(g, "DpSupportReceivedIsTaxable",         "Registered domestic partner support taxability", taxabilityInfo, "TOC_Party_Info");
         addSettingsRow(g, "DpSupportPaidIsDeductible",          "Registered domestic partner support deductibility", deductibilityInfo, "TOC_Party_Info");

         g.EndInit( );
         stripeGrid(g);

         ResumeChangeEvents( );
      }

      /// <summary>
      /// Sets the error handling shared by all four grids here: invalid input is displayed and the
      /// edit can be rolled back interactively, drawn as red text on a white background.
      /// </summary>
      private void applyCommonGridProperties(Xceed.Grid.GridControl g) {
         g.ErrorBehaviors = Xceed.Grid.ErrorBehaviors.Display | Xceed.Grid.ErrorBehaviors.InteractiveRollback; // Data Error not invoked on string->int conversion. Doesn't appear to be 'DataError' though...
         g.ErrorForeColor = Color.Red;
         g.ErrorBackColor = Color.White;
      }

      /// <summary>
      /// Builds the case data grid, the main input tree: top-level rows per input area with
      /// indented child rows under them, each named by its first argument and holding values in the
      /// p1 and p2 columns.
      /// </summary>
      private void initCaseDataGrid( ) {

         // In theory this should facilitate faster drawing of the grid contents.
         SuspendChangeEvents( );
         CaseDataGrid.BeginInit( );

         applyCommonGridProperties(CaseDataGrid);

         // TreeDataRow lets rows nest; addInputRow takes an optional parent row as its last
         // argument, and rows given one are placed under it.
         CaseDataGrid.DataRowTemplate = new TreeDataRow( );
         CaseDataGrid.GridLineColor = Color.LightGray;
         // Editors are hidden in every cell here, unlike the settings grids, which show them on
         // mouse-over.
         CaseDataGrid.CellEditorDisplayConditions = CellEditorDisplayConditions.None; // "off" by default

         CaseDataGrid.SingleClickEdit = true;
         CaseDataGrid.FixedColumnSplitter.Visible = false; // no split. That'd be for fixed setting rows. This one likley no fixed rows.

         CaseDataGrid.DataRowTemplate.CanBeSelected = false;
         CaseDataGrid.DataRowTemplate.FitHeightToEditors = true;

         // Setting columns. Left one over sized, so as to avoid scroll bar, but also cut off some of label burden on width of second column.
         Column c0 = new Column("tree", typeof( object ));
         CaseDataGrid.Columns.Add(c0);
         c0.ReadOnly = true;
         c0.Width = 10;
         c0.MinWidth = 10;

         // The hidden index column is sorted ascending, so rows follow their index value rather
         // than their label text, and the user never sees it.
         Column cIndex = new Column("index", typeof(Int32));
         CaseDataGrid.Columns.Add(cIndex);
         cIndex.ReadOnly = true;
         cIndex.Visible = false;
         cIndex.CanBeSorted = true;
         cIndex.SortDirection = SortDirection.Ascending;

         Column c1 = new Column("descr", typeof(String));
         CaseDataGrid.Columns.Add(c1);
         c1.ReadOnly = true;

         Column c2 = new Column("p1", typeof(object));
         CaseDataGrid.Columns.Add(c2);
         c2.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
         c2.VerticalAlignment = VerticalAlignment.Top;

         Column c3 = new Column("p2", typeof(object));
         CaseDataGrid.Columns.Add(c3);
         c3.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
         c3.VerticalAlignment = VerticalAlignment.Top;

         // shortcut definitions
         RowCreationInfo strInfo                = new RowCreationInfo(typeof(String));
         RowCreationInfo boolInfo               = new RowCreationInfo(typeof(bool));
         // intInfo allows only positive integers and backs the children count and every exemption
         // count.
         RowCreationInfo intInfo                = new RowCreationInfo(typeof(Int32), RowCreationInfo.AllowableValues.PositiveNumeric);
         RowCreationInfo decInfo                = new RowCreationInfo(typeof(decimal));
         RowCreationInfo decPosInfo             = new RowCreationInfo(typeof(decimal), RowCreationInfo.AllowableValues.PositiveNumeric);
         RowCreationInfo decNegInfo             = new RowCreationInfo(typeof(decimal), RowCreationInfo.AllowableValues.NegativeNumberic);
         RowCreationInfo caseRoleInfo           = new RowCreationInfo(typeof(CaseRole));
         RowCreationInfo dblPosInfo             = new RowCreationInfo(typeof(Double), RowCreationInfo.AllowableValues.PositiveNumeric);
         // dblPosInfo shows up to two decimals and no thousands separator: 12.5 shows as "12.5",
         // 15.75 as "15.75" and 8 as "8".
         dblPosInfo.EditFormatSpecifier = "#0.##";
         dblPosInfo.FormatSpecifier = "#0.##";
         // Three decimals, so 0.125 shows as "0.125" rather than "0.13"; used for the hardship
         // factor.
         RowCreationInfo dbpPosInfo             = new RowCreationInfo(typeof(Double), RowCreationInfo.AllowableValues.PositiveNumeric);
         dbpPosInfo.EditFormatSpecifier = "#0.###";
         dbpPosInfo.FormatSpecifier = "#0.###";
         RowCreationInfo dtInfo                 = new RowCreationInfo(typeof(DateTime));

         // Create rows: [TOC group name value]  illustrative table of contents groupings -- useful as part of glossary/instructions
         TreeDataRow r;

         // Each r = addInputRow(...) creates a top-level row and keeps it as parent for the
         // indented rows that follow, until r is reassigned for the next group.
         r = addInputRow("NameOrRole", "Party info", strInfo, "TOC_Party_Info");
         addInputRow("Role",     "  Case role",     caseRoleInfo,  "TOC_Party_Info", r);
         addInputRow("Blind",    "  Blind",         boolInfo,      "TOC_Party_Info", r);
         addInputRow("DateOfBirth",      "  Date of birth",   dtInfo,        "TOC_Party_Info", r);
         addInputRow("NewSpouseBlind",   "  New spouse is blind",   boolInfo,      "TOC_Party_Info", r);
         addInputRow("NewSpouseDateOfBirth","  New spouse date of birth", dtInfo,  "TOC_Party_Info", r);
         addInputRow("LivedWithSpouse",  "  Lived w/ MFS spouse part of yr.",   boolInfo,      "TOC_Party_Info", r);

         addInputRow("CustodialChildrenCount",       "Number of children",           intInfo,        "TOC_Number_of_children");
         // p100Info edits a plain number but displays it with a percent sign: "\\%" in the C#
         // string becomes \% in the format, which .NET treats as a literal percent, so 25 shows as
         // "25%" instead of being multiplied by 100 to "2500%" as an unescaped % would.
         RowCreationInfo p100Info = new RowCreationInfo(typeof(double), RowCreationInfo.AllowableValues.PositiveNumeric);
         p100Info.EditFormatSpecifier = "#,0.##";
         p100Info.FormatSpecifier = "#,0.##\\%";
         mNcpRow = addInputRow("TimeWithNcKids", "% time with NCP",  p100Info, "TOC__time_with_NCP");
         // Both filing status rows are typed by the FilingStatus enum and kept in fields; the
         // state row is passed mFilingStatusRow as parent, making it a child of the federal one.
         mFilingStatusRow = addInputRow("AnnotatedFilingStatus", "Filing status", new RowCreationInfo(typeof(FilingStatus)), "TOC_Filing_status");
         mStateFilingStatusRow = addInputRow("AnnotatedStateFilingStatus", "  Ca. filing status", new RowCreationInfo(typeof(FilingStatus)),  "TOC_Filing_status", mFilingStatusRow);

         // mDependentCreditRows is emptied here, so each call to initCaseDataGrid starts it with
         // no rows; nothing in this method adds to it.
         mDependentCreditRows.Clear( );

         // The children exemptions row is kept in mDependentExemptionsRow, and AutoExemptionMode
         // sits as a boolean child beside the counts.
         r = addInputRow("SuperExemptions",                  "# federal exemptions",             intInfo,   "TOC__federal_exemptions");
         mDependentExemptionsRow = addInputRow("PartnerDependentExemptions",    "  Children exemptions",               intInfo,   "TOC__federal_exemptions", r);
         addInputRow("PersonalExemptions",           "  Personal exemptions",               intInfo,   "TOC__federal_exemptions", r);
         addInputRow("PartnerSpouseExemptions",      "  New spouse exemption",              intInfo,   "TOC__federal_exemptions", r);
         addInputRow("SpecialExemptions",            "  Other exemptions",                  intInfo,   "TOC__federal_exemptions", r);
         addInputRow("AutoExemptionMode",            "  Auto calculate exemptions",         boolInfo,  "TOC__federal_exemptions", r);

         // wageFractionInfo is used only for hours per week, shown with a thousands separator and
         // up to two decimals, so 37.5 shows as "37.5".
         RowCreationInfo wageFractionInfo = new RowCreationInfo(typeof(Double), RowCreationInfo.AllowableValues.PositiveNumeric);
         wageFractionInfo.EditFormatSpecifier = "#,0.##";
         wageFractionInfo.FormatSpecifier = "#,0.##";
         r = addInputRow("Wages",                    "Wages + salary",                   decPosInfo,"TOC_Wages__43__salary");
         addInputRow("MonthlyWages",                 "    Monthly",                          decPosInfo,"TOC_Wages__43__salary", r);
         addInputRow("AnnualWages",                  "    Annual",                           decPosInfo,"TOC_Wages__43__salary", r);
         // r1 and r2 are second-level rows that become parents in turn: Hours/Week sits under
         // Hourly, and the two date rows sit under Amount YTD, giving three levels under Wages +
         // salary.
         TreeDataRow r1 = addInputRow("WageHourlyRate",                "    Hourly",                           dblPosInfo,"TOC_Wages__43__salary", r);
         addInputRow("MinimumWageHrsPerWeek",        "        Hours/Week",                   wageFractionInfo,   "TOC_Wages__43__salary", r1);
         addInputRow("WeeklyWages",                  "    Weekly",                           decPosInfo,"TOC_Wages__43__salary", r);
         addInputRow("BiweeklyWages",                "    Bi-weekly",                        decPosInfo,"TOC_Wages__43__salary", r);
         addInputRow("SemimonthlyWages",             "    Semi-monthly",                     decPosInfo,"TOC_Wages__43__salary", r);
         TreeDataRow r2 = addInputRow("YearToDateWages",             "    Amount YTD",                       decPosInfo,"TOC_Wages__43__salary", r);
         addInputRow("WageRawYearToDate",            "        YTD",                          dtInfo,    "TOC_Wages__43__salary", r2);
         addInputRow("WageRawStartOfYear",           "        Start of year",                dtInfo,    "TOC_Wages__43__salary", r2);
         addInputRow("VoluntaryRetirement",          "401(k) employee contribution",        decPosInfo,"TOC_Payroll_deductions");
         addInputRow("SelfEmployedIncome",           "Self-employment income",           decInfo,   "TOC_Self_employment_income");
         r = addInputRow("SuperOtherTaxableIncome",           "Other taxable income",             decInfo,   "TOC_Other_taxable_income");

         // Schedule D amounts
         TreeDataRow r4 = addInputRow("TotalShortTermCapitalGain",     "  Short-term capital gains (Schedule D)",   decInfo,   "TOC_Other_taxable_income", r);
         addInputRow("ShortTermCapitalGain",         "    Total lines 1 through 4",          decInfo,      "TOC_Other_taxable_income", r4 );
         addInputRow("ShortTermK1Gain",              "    Partnerships, S corps, estates, trusts from K-1", decInfo,   "TOC_Other_taxable_income", r4);
         addInputRow("ShortTermLossCarryOver",       "    Capital loss carryover (enter as positive number)", decInfo,   "TOC_Other_taxable_income", r4);

         TreeDataRow r5 = addInputRow("TotalLongTermCapitalGain",     "  Long-term capital gains (Schedule D)",     decInfo,   "TOC_Other_taxable_income", r);
         addInputRow("LongTermCapitalGain",          "    Total lines 8 through 11",         decInfo,   "TOC_Other_taxable_income", r5);
         addInputRow("LongTermK1Gain",               "    Partnerships, S corps, estates, trusts from K-1",  decInfo,   "TOC_Other_taxable_income", r5);
         addInputRow("LongTermCapitalDistributions",  "    Capital gain distributions",       decInfo,   "TOC_Other_taxable_income", r5);
         addInputRow("LongTermLossCarryOver",        "    Capital loss carryover (enter as positive number)", decInfo,   "TOC_Other_taxable_income", r5);
         addInputRow("UnrecapturedSec1250Gain",      "    Unrecaptured Sec 1250 gain",decInfo,   "TOC_Other_taxable_income", r5);

         addInputRow("OtherGains",                   "  Other Gains (and losses) from Form 4797",          decInfo,   "TOC_Other_taxable_income", r);
         // r3 and r6 follow the same pattern: qualified dividends under ordinary dividends, and
         // the SE and NII portions under royalties.
         TreeDataRow r3 = addInputRow("OrdinaryDividends",             "  Ordinary dividends",               decPosInfo,"TOC_Other_taxable_income", r);
         addInputRow("QualifiedDividends",           "    Qualified dividends",              decPosInfo,"TOC_Other_taxable_income", r3);
         addInputRow("TaxableInterest",              "  Taxable interest received",      decPosInfo,"TOC_Other_taxable_income", r);
         addInputRow("SocialSecurityBenefits",       "  Social Security received",         decPosInfo,   "TOC_Other_taxable_income", r);
         addInputRow("UnemploymentCompensation",     "  Unemployment compensation",        decPosInfo,   "TOC_Other_taxable_income", r);
         addInputRow("OperatingLosses",              "  Operating losses",                 decPosInfo,   "TOC_Other_taxable_income", r);
         addInputRow("CaNetOperatingLoss",           "  Ca. operating loss adj",           decInfo,   "TOC_Other_taxable_income", r);
         TreeDataRow r6 = addInputRow("RoyaltiesEtcIncome",            "  Royalties, partnerships, S corporations, trusts, etc.", decInfo,   "TOC_Other_taxable_income", r);
         addInputRow("RoyaltiesEtcIncomeSEtaxable",  "    Portion subject to SE tax",        decInfo,   "TOC_Other_taxable_income", r6 );
         addInputRow("RoyaltiesEtcIncomePassive",    "    Portion subject to NII tax",       decInfo,   "TOC_Other_taxable_income", r6 );

         addInputRow("RentalIncome",                 "  Rental income",      decInfo,   "TOC_Other_taxable_income", r);
         addInputRow("MiscTaxableIncome",            "  Misc ordinary taxable income",     decInfo,    "TOC_Other_taxable_income", r);

         // Child rows may carry a TOC group different from their parent, as all three children
         // here do.
         r = addInputRow("SuperNontaxableIncome",          "Other nontaxable income",          decInfo,    "TOC_Other_nontaxable_income" );
         addInputRow("ImputedIncomeForCs",           "  Imputed income for CS",            decInfo,    "TOC_Significant_other_new", r );
         addInputRow("TaxExemptInterest",            "  Tax-exempt interest",              decInfo,    "TOC_Tax_exempt_interest", r );
         addInputRow("MiscNonTaxableIncome",         "  Depreciation and other",           decInfo,    "TOC_Dep_or_other_nontaxable", r );

         r = addInputRow("SuperNewSpouseIncome",          "New-spouse income",                decInfo,    "TOC_New_spouse_income");
         // New-spouse children use names with a NewSpouse: prefix ahead of the property name,
         // passed to addInputRow as they stand.
         addInputRow("NewSpouse:Wages",              "  Wages + salary",                   decInfo,    "TOC_New_spouse_income", r );
         addInputRow("NewSpouse:SelfEmployedIncome", "  Self-employment income",           decInfo,    "TOC_New_spouse_income", r );
         addInputRow("NewSpouse:MiscTaxableIncome",  "  Misc ordinary taxable income",     decInfo,    "TOC_New_spouse_income", r );
         addInputRow("NewSpouse:MaritalSupportOutPaid",      "  SS paid other marriage",           decPosInfo,   "TOC_New_spouse_income", r );
         addInputRow("NewSpouse:MandatoryRetirementContributions", "  Retirement contribution if ATI", decPosInfo,       "TOC_New_spouse_income", r);
         addInputRow("NewSpouse:RequiredUnionDues",  "  Required union dues",              decPosInfo,    "TOC_New_spouse_income", r );
         addInputRow("NewSpouse:JobRelatedExpenses", "  Necessary job-related expenses",    decPosInfo,    "TOC_New_spouse_income", r );

         r = addInputRow("TotalAdjustments",          "Adjustments to income",           decInfo,   "TOC_Adjustments_to_income_ATI");
         addInputRow("EducatorExpenses",             "  Educator expenses",                decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("BusinessExpenses",             "  Certain business expenses",        decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("HealthSavingsAccountDeduction","  Health savings account deduction",  decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("MovingExpenses",               "  Moving expenses",                  decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("SelfEmployedSep",              "  SEP IRA",                          decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("EarlyWithdrawalPenalty",       "  Early withdrawal penalty",         decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("IraDeduction",                 "  IRA deduction",                    decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("StudentLoanInterest",          "  Student loan interest expense",    decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("TuitionAndFees",               "  Tuition and fees expenses",        decInfo,"TOC_Adjustments_to_income_ATI", r );
         addInputRow("DomesticProductionDed",        "  Domestic production activities deduction", decInfo, "TOC_Adjustments_to_income_ATI", r );
         addInputRow("OtherAdjustmentsToIncome",     "  Other adjustments to income",      decInfo,   "TOC_Adjustments_to_income_ATI", r );
         // CaAdjustmentToAgi gets no parent, so it is a top-level row even though it shares the
         // adjustments TOC group.
         addInputRow("CaAdjustmentToAgi",            "Ca.-specific adjustments to income",decInfo, "TOC_Adjustments_to_income_ATI");

         addInputRow("MaritalSupportOutPaid",        "SS paid, other marriages",       decPosInfo,  "TOC_SS_paid_other_marriage");
         addInputRow("ChildSupportOutPaid",          "CS paid, other relationships",   decPosInfo,  "TOC_CS_paid_other");

         // Health insurance and itemized deductions use decPosInfo on parent and children, except
         // the Ca. itemized adjustment, which takes the unrestricted decInfo, and the enum-typed
         // state tax deduction option.
         r = addInputRow("SuperHealthInsurance",           "Health Insurance",                 decPosInfo,   "TOC_Health_insurance");
         addInputRow("SelfEmployedHealthInsuranceDeduction", "  Paid by party (less Premium Tax Credit)", decPosInfo, "TOC_Health_insurance", r);
         addInputRow("HealthInsurancePreTaxWageDed", "  Pre-tax wage deduction",     decPosInfo,   "TOC_Health_insurance", r);
         addInputRow("HealthInsuranceWageDed",       "  Wage deduction",             decPosInfo,   "TOC_Health_insurance", r);

         r = addInputRow("SuperItemizedDeductions",        "Itemized deductions",              decPosInfo,   "TOC_Itemized_deductions");
         addInputRow("MedicalExpenses",              "  Other medical expenses",           decPosInfo,   "TOC_Other_medical_expenses", r);
         addInputRow("PropertyTax",                  "  Property tax expenses",            decPosInfo,   "TOC_Prop_tax_expenses", r);
         addInputRow("DeductibleInterestExpense",    "  Deductible interest expense",      decPosInfo,   "TOC_Ded_interest_expense", r);
         addInputRow("CharitableContributions",      "  Charitable contribution",          decPosInfo,   "TOC_Contribution_deduction", r);
         addInputRow("MiscellaneuosItemizedDeductions","  Miscellaneous itemized",          decPosInfo,   "TOC_Miscellaneous_itemized", r);
         addInputRow("CaAdjustmentToItemizedDeductions","  Ca. itemized deduction adj",      decInfo,     "TOC_Ca_itemized_ded", r);
         addInputRow("StateSalesTaxDeductionOption", "  State tax deduction option", new RowCreationInfo(typeof(StateSalesTaxDeductionOption)),      "TOC_Sales_tax_deduction", r);
         addInputRow("CaStateSalesTaxPaid",          "  State sales tax paid",             decInfo,      "TOC_Miscellaneous_itemized", r);

         addInputRow("RequiredUnionDues",            "Required union dues",              decPosInfo,   "TOC_Required_union_dues");

         r = addInputRow("SuperMandatoryRetirementContributions",    "Mandatory retirement",             decPosInfo,   "TOC_Mandatory_retirement");
         addInputRow("MandatoryRetirementContributions", "  Qualified adjustment to income", decPosInfo,   "TOC_Mandatory_retirement", r);
         addInputRow("NonQualMandatoryRetirementContributions", "  Nonqualifying contributions",    decPosInfo,   "TOC_Mandatory_retirement", r);

         // The hardship parent is kept in mHardshipRow and passed directly as parent instead of r;
         // the factor child uses the three-decimal dbpPosInfo.
         mHardshipRow = addInputRow("SuperHardshipDeduction",          "Hardship deduction",               decInfo,   "TOC_Hardship_deduction");
         addInputRow("HardshipChildrenFactor",       "  Hardship factor",                  dbpPosInfo,    "TOC_Hardship_Factor", mHardshipRow);
         TreeDataRow r7 = addInputRow("HardshipDeduction",             "  $$$ for hardship kids",            decPosInfo,    "TOC_Money_hardship_kids", mHardshipRow);
         // The calculated maximum is a third-level row under the hardship kids amount and is
         // marked read-only after creation, so it is shown but not editable even though decPosInfo
         // rows elsewhere are.
         mMaxHardshipRow = addInputRow("HardshipDeductionCalc",          "    Calculated max deduction",         decPosInfo,      "TOC_Hardship_deduction", r7);
         mMaxHardshipRow.ReadOnly = true;
         addInputRow("ExtraordinaryHealthExpenses",  "  Extraordinary health expenses",    decPosInfo,    "TOC_Extraordinary_medical", mHardshipRow);
         addInputRow("UninsuredCatastrophicLosses",  "  Uninsured catastrophic losses",    decPosInfo,    "TOC_Uninsured_catastrophic", mHardshipRow);
         addInputRow("CalculateHardshipDeduction",   "  Use calculated hardship",          boolInfo,    "TOC_Use_Calc_Hardship", mHardshipRow);

         r =  addInputRow("SuperOtherGuidelineDeductions",      "Other guideline deductions",       decPosInfo,   "TOC_Other_guideline_deductions");
         addInputRow("JobRelatedExpenses",           "  Necessary job-related expenses",   decPosInfo,    "TOC_Other_guideline_deductions", r);
         addInputRow("OtherGdlDeductions",           "  Other discretionary deductions",   decPosInfo,    "TOC_Other_guideline_deductions", r);
         addInputRow("NondeductibleSpousalSupportPaid", "  Non-tax deduct. support, other relationship.",    decPosInfo,    "TOC_Other_guideline_deductions", r);
         addInputRow("SsDiscretionaryGdlDeduction",  "  SS-only deduction",                decPosInfo,    "TOC_Other_guideline_deductions", r);

         r = addInputRow("SuperAmtInfo",                        "AMT Info (IRS Form 6251)",         decInfo,     "TOC_AMT_Info");
         addInputRow("AmtMortgageInterestAjustment", "  Certain interest on home mortgage", decPosInfo, "TOC_AMT_Info", r);
         addInputRow("AmtInvestmentInterestExpense", "  Investment interest expense adjustment",  decInfo, "TOC_AMT_Info", r);
         addInputRow("AmtPost1986Depreciation"  ,    "  Post-1986 depreciation",           decInfo,     "TOC_AMT_Info", r );
         addInputRow("AmtOtherAdjustments"      ,    "  Adjusted gain or loss",            decInfo,     "TOC_AMT_Info", r );
         addInputRow("AmtExcerciseOfIso"        ,    "  Incentive stock options",          decPosInfo,     "TOC_AMT_Info", r );
         addInputRow("AmtPassiveActivities"     ,    "  Passive activities",               decInfo,     "TOC_AMT_Info", r );
         addInputRow("AmtEstatesAndTrusts"      ,    "  Estates and trusts. Sched K-1 (Form 1041)",    decInfo,     "TOC_AMT_Info", r );
         addInputRow("AmtPrivateActivityBondInterest", "  Tax-exempt interest from private activity bonds (post 8/7/1986)",    decPosInfo,   "TOC_AMT_Info", r );
         addInputRow("AmtResearchAndExperimentalCosts","  Research and experimental costs",    decInfo,   "TOC_AMT_Info", r );
         addInputRow("AmtForeignTaxCredit"      ,    "  Foreign tax credit",               decPosInfo,     "TOC_AMT_Info", r );
         // r8 nests the Ca. AMT loss adjustment under the AMT net operating loss row.
         TreeDataRow  r8 = addInputRow("AmtNetOperatingLossDeduction",   "  AMT net operating loss deduction", decPosInfo,     "TOC_AMT_Info", r );
         addInputRow("CaAmtNetOperatingLoss"    ,    "    Ca. AMT net operating loss adjustment",decPosInfo,     "TOC_AMT_Info", r8 );
         // CaAmtIncomeExclusion is the only row built with decNegInfo.
         addInputRow("CaAmtIncomeExclusion"     ,    "  Ca. AMT Income Exclusion",         decNegInfo,    "TOC_AMT_Info", r );

         // The three add-on children are kept in mCcAddonsRow, mTravelAddonsRow and
         // mUninsHealthAddonsRow.
         r = addInputRow("Addons",               "Child support add-ons",            decPosInfo,   "TOC_Child_support_add");
         mCcAddonsRow = addInputRow("ChildCareAddons",     "  Child care: kids this relationship",decPosInfo,    "TOC_Child_support_add", r);
         mTravelAddonsRow = addInputRow("TravelAddons",        "  Visits, school & travel expenses", decPosInfo,   "TOC_Child_support_add", r);
         mUninsHealthAddonsRow = addInputRow("UninsuredHealthAddons",  "  Uninsured health expenses",        decPosInfo,   "TOC_Child_support_add", r);

         addInputRow("ChildSupportOutReceived",      "TANF plus CS received",            decInfo,   "TOC_TANF_plus_CS_received");

         // Columns are resized while still inside BeginInit, after every row exists; EndInit then
         // closes the batch and stripeGrid runs on the complete tree before change events resume.
         ResizeCaseDataGridColumns( );
         CaseDataGrid.EndInit( );
         stripeGrid(CaseDataGrid);

         ResumeChangeEvents( );
      }

      #endregion


 }
}
