/*
 * Builds a printable WPF FixedDocument of property reports and court form pages, and can write it
 * to a temporary XPS file. CreateReport reads user settings to pick the sections, in the order
 * summary, item detail pages, Meldetor worksheets, the FL142 set and the FL160 set. Each form page
 * goes through ProcessForm, which records it in forms, runs the handler registered for its type in
 * formHandlers and appends its page. Section grids are filled one row at a time until a page runs
 * out of room. The leftover items wait in the shared overFlowItems list, and continuation pages
 * are added and filled from that list until it is empty. Once all continuation pages exist, totals
 * across the main and continuation pages are written back onto earlier pages.
 */
using Propertizer.Domain;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace Propertizer.Presentation.ReportTemplates
{
    /// <summary>
    /// Between the steps of one CreateReport run, an instance keeps the growing document, the list
    /// of processed forms and the items still waiting for a continuation page.
    /// </summary>
    public class ReportGenerator
    {
        /// <summary>
        /// Passed to ItemDetailReport when the item detail pages are built; the constructor sets it
        /// from its optional argument.
        /// </summary>
        public bool RotateLandscapePages { get; set; }
        /// <summary>
        /// Writes whatever FixedReportDocument holds at the time, so CreateReport should run first
        /// or the document has no pages. Returns the path of a new .xps file in the temp folder, or
        /// an empty string after showing the exception text in an error box.
        /// </summary>
        internal string ToXpsFile()
        {
            try
            {
                // GetTempFileName makes a unique name in the temp folder and ChangeExtension swaps
                // its ending to .xps, so the file written here has a different path from the one
                // GetTempFileName created.
                string xpsFile = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".xps");
                using (XpsDocument xpsDocument = new XpsDocument(xpsFile, FileAccess.ReadWrite))
                {
                    XpsDocumentWriter xw = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
                    xw.Write(this.FixedReportDocument);
                    // Returning inside the using block still disposes the XpsDocument first, which
                    // closes the package before the caller receives the path.
                    return xpsFile;
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether opening the file or writing pages, is shown here instead of
                // being thrown, so callers must check for the empty string.
                MessageBox.Show(ex.ToString(), "Reporting Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return string.Empty;
            }

        }




        /// <summary>
        /// Standard numeric format with group separators and two decimals; under an en-US culture
        /// 1234.5 prints as 1,234.50, and the current culture decides the separators.
        /// </summary>
        private const string NUMBER_FORMAT = "N2";

        /// <summary>
        /// Maps each concrete form type to the method that fills it; PopulateFields looks handlers
        /// up here by the form's runtime type. The field is static, yet every constructor replaces
        /// it with delegates bound to the new instance.
        /// </summary>
        private static Dictionary<Type, FamilyLawFormDelegate> formHandlers;


        private FixedDocument mFixedDocument;
        /// <summary>
        /// Created on first read, so reading it never yields null; CreateReport and ToXpsFile both
        /// reach the document through this property.
        /// </summary>
        protected FixedDocument FixedReportDocument
        {
            get
            {
                if (mFixedDocument == null)
                    mFixedDocument = new FixedDocument();
                return mFixedDocument;
            }
            set { mFixedDocument = value; }
        }
        protected bool printInRotatedLandscapeMode;

        /// <summary>
        /// Every form page handled in the current run, in processing order. The totals methods find
        /// the main pages and the continuation pages here by exact runtime type.
        /// </summary>
        public List<FamilyLawFormBase> forms = new List<FamilyLawFormBase>();
        /// <summary>
        /// Items that did not fit on the page being filled. PopulateGridWithItems adds to it, and
        /// each continuation handler takes a copy and empties it, so the continuation loops stop
        /// once a page takes all remaining items.
        /// </summary>
        private List<PropertyItem> overFlowItems = new List<PropertyItem>();

        /// <summary>
        /// The handler table has to be in place before any form is processed, since PopulateFields
        /// indexes it directly and a type not listed raises KeyNotFoundException.
        /// </summary>
        public ReportGenerator(bool rotateLandscapePages = false)
        {
            formHandlers = new Dictionary<Type, FamilyLawFormDelegate>()
            {
                { typeof(fl142_1), this.PopulateFl142_1 },
                { typeof(fl142_2), this.PopulateFl142_2 },
                { typeof(fl142_3), this.PopulateFl142_3 },
                { typeof(fl142_4), this.PopulateFl142_4 },
                { typeof(fl142_cont), this.PopulateFl142_cont },
                { typeof(fl160_1), this.PopulateFl160_1 },
                { typeof(fl160_2), this.PopulateFl160_2 },
                { typeof(fl160_3), this.PopulateFl160_3 },
                { typeof(fl160_4), this.PopulateFl160_4 },
                { typeof(fl161_1), this.PopulateFl161_1 },
                { typeof(fl161_2), this.PopulateFl161_2 }
            };
            this.RotateLandscapePages = rotateLandscapePages;
        }

        

        public static IList<PropertyItem> GetItems(bool suppressIgnored = true)
        {
            // Reads the items from the shared PropertizerModel instance and filters them as the
            // overload below does.
            return GetItems(PropertizerModel.Instance.items, suppressIgnored);
        }

        /// <summary>
        /// With suppressIgnored true, items flagged IsExcludedFromSettlement are dropped; with
        /// false, every item is kept. Either way a new list is returned, so callers can change it
        /// without touching the source.
        /// </summary>
        public static IList<PropertyItem> GetItems( IEnumerable<PropertyItem> items, bool suppressIgnored = true)
        {
            return suppressIgnored
                ? items.Where(item => !item.IsExcludedFromSettlement).ToList()
                : items.ToList<PropertyItem>();
        }

        
        /// <summary>
        /// Clears forms and overFlowItems so totals and leftovers from an earlier run do not carry
        /// over. The document's pages are not reset, so a second call on the same instance adds its
        /// pages after those of the first call.
        /// </summary>
        public FixedDocument CreateReport()
        {
            this.forms.Clear();
            this.overFlowItems.Clear();

            // The summary page is added only when item printing is also on, because PrintSummary
            // is checked inside this block.
            if (Properties.Settings.Default.PrintPropertyItems)
            {
                if (Properties.Settings.Default.PrintSummary)
                {
                    SummaryReport summary = SummaryReport.Create();
                    this.FixedReportDocument.Pages.Add(summary.PageContent);
                }

                if (Properties.Settings.Default.PrintItemDetailReport)
                {
                    ItemDetailReport itemDetailReport = new ItemDetailReport(this.RotateLandscapePages);
                    // ItemDetailReport builds its own pages, and each one's PageContent is
                    // appended in the order it gives them.
                    foreach (ItemDetailReportPage p in itemDetailReport.Pages)
                    {
                        this.FixedReportDocument.Pages.Add(p.PageContent);
                    }
                }
            }

            if (Properties.Settings.Default.PrintAttachedMeldetorWorksheets)
            {
                // GetItems() already drops excluded items, so only included Meldetor items get a
                // worksheet, one page per item, in model order.
                var meldetorItems = GetItems().Where(x => x.IsMeldetorItem);
                foreach (PropertyItem item in meldetorItems)
                {
                    // Every worksheet is created with FamilyLawFormBase.PORTRAIT, whatever
                    // RotateLandscapePages is set to.
                    MeldetorReport r = MeldetorReport.Create(item, FamilyLawFormBase.PORTRAIT);
                    this.FixedReportDocument.Pages.Add(r.PageContent);
                }
            }

           

            // FL142 runs before FL160. CreateFormFL142 returns only once overFlowItems is empty,
            // so FL160 starts with no leftover items.
            if (Properties.Settings.Default.PrintFL142)
            {
                CreateFormFL142();
            }

            if (Properties.Settings.Default.PrintFL160)
            {
                CreateFormFL160();
            }

            return FixedReportDocument;
        }




        /// <summary>
        /// Adds the four FL160 pages, then as many FL161 continuation pages as the leftover items
        /// need. When at least one continuation page was added, it then writes the continuation
        /// totals back onto the main pages.
        /// </summary>
        private void CreateFormFL160()
        {
            List<FamilyLawFormBase> formFL160List = new List<FamilyLawFormBase>
            {
                new fl160_1(),
                new fl160_2(),
                new fl160_3(),
                new fl160_4()
            };

            // All four main pages are added even when a section has no items.
            foreach (FamilyLawFormBase form in formFL160List)
            {
                ProcessForm(form);
            }

            // Each pass adds an fl161_1 page and, only if items are still left, an fl161_2 page.
            // For example, leftovers that need three pages produce fl161_1, fl161_2, fl161_1, and
            // every fl161_1 repeats the case header.
            bool continuationAdded = false;
            while (overFlowItems.Count > 0)
            {
                continuationAdded = true;
                AppendContinuation(FamilyLawFormNumber.FL160);
                // Checked again because the fl161_1 page just added may have taken every remaining
                // item.
                if (overFlowItems.Count > 0)
                {
                    AppendContinuation(FamilyLawFormNumber.FL161);
                }
            }

            // Without continuation pages, the total grids on fl160_2 and fl160_3 are left as they
            // are, and the continuation mark hidden in PopulateFl160_3 stays hidden.
            if (continuationAdded)
            {
                this.PopulateForm160ContinuationTotals();
            }
        }

        /// <summary>
        /// Adds the four FL142 pages, then fl142_cont pages until no items remain, and then writes
        /// the totals whether or not any continuation page was needed.
        /// </summary>
        private void CreateFormFL142()
        {
            List<FamilyLawFormBase> formFL142List = new List<FamilyLawFormBase>
            {
                new fl142_1(),
                new fl142_2(),
                new fl142_3(),
                new fl142_4()
            };

            foreach (FamilyLawFormBase form in formFL142List)
            {
                ProcessForm(form);
            }

            // Each fl142_cont page takes every pending item and hands back the ones that do not
            // fit, so each pass shortens the list by the items placed on that page.
            while (overFlowItems.Count > 0)
            {
                AppendContinuation(FamilyLawFormNumber.FL142);
            }

            PrintFL142Totals();
        }

        /// <summary>
        /// The form is recorded before its handler runs, and its page is appended only after the
        /// handler has filled it, so pages appear in the document in processing order.
        /// </summary>
        private void ProcessForm(FamilyLawFormBase form)
        {
            forms.Add(form);
            PopulateFields(form);
            FixedReportDocument.Pages.Add(form.PageContent);
        }

        /// <summary>
        /// Maps a form number to a continuation page type: FL142 to fl142_cont, FL160 to fl161_1
        /// and FL161 to fl161_2. Any other value leaves type null when it is passed to
        /// CreateNewForm.
        /// </summary>
        private void AppendContinuation(FamilyLawFormNumber number)
        {
            Type type = null;
            if (number == FamilyLawFormNumber.FL142)
            {
                type = typeof(fl142_cont);
            }
            else if (number == FamilyLawFormNumber.FL160)
            {
                type = typeof(fl161_1);
            }
            else if (number == FamilyLawFormNumber.FL161)
            {
                type = typeof(fl161_2);
            }

            // Inside ProcessForm, the new form's handler consumes overFlowItems.
            FamilyLawFormBase form = FamilyLawFormBase.CreateNewForm(type);
            ProcessForm(form);
        }

        /// <summary>
        /// This runs after the continuation loop, so the continuation sums and the page count
        /// include every fl142_cont page. Only when such a page was added does it overwrite the
        /// blank page count and unchecked mark set in PopulateFl142_3 and PopulateFl142_4.
        /// </summary>
        private void PrintFL142Totals()
        {
            // A deferred query over forms, evaluated afresh by each Sum and Count below.
            var continuationPages = forms.Where(x => x.GetType() == typeof(fl142_cont));

            // First() throws if a main page is absent; these lookups depend on CreateFormFL142
            // having processed all four pages before this call.
            var f1 = forms.Where(x => x.GetType() == typeof(fl142_1)).First() as fl142_1;
            var f2 = forms.Where(x => x.GetType() == typeof(fl142_2)).First() as fl142_2;
            var f3 = forms.Where(x => x.GetType() == typeof(fl142_3)).First() as fl142_3;
            var f4 = forms.Where(x => x.GetType() == typeof(fl142_4)).First() as fl142_4;

            // Sums over every continuation page. For example, main pages with FMV totals of
            // 100,000, 20,000 and 5,000, plus two continuation pages at 3,000 and 2,000, give
            // totalContFmv 5,000 and totalFmv 130,000.
            decimal totalContFmv = continuationPages.Sum(x => x.TotalFMV);
            decimal totalContDebt = continuationPages.Sum(x => x.TotalAssetLiability);

            // fl142_4 is left out of the FMV and asset-liability totals; its debts are counted
            // separately below through TotalDebtOnly.
            decimal totalFmv = totalContFmv + f1.TotalFMV + f2.TotalFMV + f3.TotalFMV;
            decimal totalDebt = totalContDebt + f1.TotalAssetLiability + f2.TotalAssetLiability + f3.TotalAssetLiability;

            // The debt-only total combines just the continuation pages and fl142_4.
            decimal contDebtsTotal = continuationPages.Sum(x => x.TotalDebtOnly);
            decimal f4TotalDebtsOnly = f4.TotalDebtOnly;
            decimal totalDebtsOnly = contDebtsTotal + f4TotalDebtsOnly;


            f4.appendTextToTextBlock("LblTotalDebtsFromCont", contDebtsTotal.ToString(NUMBER_FORMAT), false);
            f4.appendTextToTextBlock("LblTotalDebts", totalDebtsOnly.ToString(NUMBER_FORMAT), false);
            f4.appendTextToTextBlock("LblDate", DateTime.Now.ToShortDateString(), false);
            f4.appendTextToTextBlock("LblNameOfFiler", PropertizerModel.Instance.caseInfo.Client, false);
            if (containsContinuation(typeof(fl142_cont)))
            {
                f4.setImageVisibility("ContPagesCheckMarkImage", true);
                // The count covers every fl142_cont page in forms, for example 2 when two
                // continuation pages were added.
                f4.appendTextToTextBlock("LblNumberOfContPages", continuationPages.Count().ToString(), true);
            }

            // fl142_3 receives both the continuation subtotals and the grand totals for FMV and
            // asset liability.
            f3.appendTextToTextBlock("LblTotalContFmv", totalContFmv.ToString(NUMBER_FORMAT), false);
            f3.appendTextToTextBlock("LblTotalContDebt", totalContDebt.ToString(NUMBER_FORMAT), false);
            f3.appendTextToTextBlock("LblTotalFmv", totalFmv.ToString(NUMBER_FORMAT), false);
            f3.appendTextToTextBlock("LblTotalDebt", totalDebt.ToString(NUMBER_FORMAT), false);
        }

        /// <summary>
        /// True when forms holds at least one form whose runtime type equals t exactly; subclasses
        /// of t do not count.
        /// </summary>
        private bool containsContinuation(Type t)
        {
            return forms.Where(x => x.GetType() == t).Count() > 0;
        }

        /// <summary>
        /// Returns the page of the first form of type t. If there is none, First throws and the
        /// last processed form's page is returned instead; with forms empty, Last throws as well
        /// and that exception propagates.
        /// </summary>
        private PageContent RetrievePageContentForForm(Type t)
        {
            try
            {
                return forms.Where(x => x.GetType() == t).First().PageContent;
            }
            catch (Exception)
            {
                return forms.Last().PageContent;
            }

        }

        private void PopulateFields(FamilyLawFormBase form)
        {
            // Dispatch uses the exact runtime type, so a subclass of a registered form type has no
            // handler.
            formHandlers[form.GetType()](form);
        }

        

        /// <summary>
        /// Copies the pending items and empties the shared list before filling the grid; items that
        /// do not fit here are added back by PopulateGridWithItems for the next continuation page.
        /// Without the Clear, the same items would stay pending and the loop in CreateFormFL160
        /// would not end.
        /// </summary>
        private void PopulateFl161_1(FamilyLawFormBase form)
        {
            var passOnItems = this.overFlowItems.ToList<PropertyItem>();
            this.overFlowItems.Clear();

            PropertizerModel instance = PropertizerModel.Instance;
            // fl161_1 repeats the party names, case number and check images of fl160_1; fl161_2
            // carries only items.
            form.appendTextToTextBlock("tbPetitionerName", instance.Petitioner.FullName, true);
            form.appendTextToTextBlock("tbRespondentName", instance.Respondent.FullName, true);
            form.appendTextToTextBlock("tbOtherPartyName", instance.OtherParty, true);
            form.appendTextToTextBlock("lblCaseNumber", instance.caseInfo.caseNumber, true);
            form.setImageVisibility("imgPetitioners", instance.caseInfo.PetitionerIsClient);
            form.setImageVisibility("imgRespondents", !instance.caseInfo.PetitionerIsClient);
            form.setImageVisibility("imgCommunityDeclaration", instance.caseInfo.CommunityPropertyDeclared);
            form.setImageVisibility("imgSeparateDeclaration", instance.caseInfo.SeparatePropertyDeclared);

            // MainGrid is the single item grid on continuation pages. It receives overflow from
            // any section, debts included, laid out by fl160_1_2TextBlockForRow.
            var grid = this.RetrieveGridFromForm(form, "MainGrid");
            this.PopulateGridWithItems(form, grid, passOnItems);
        }

        private void PopulateFl161_2(FamilyLawFormBase form)
        {
            var passOnItems = this.overFlowItems.ToList<PropertyItem>();
            this.overFlowItems.Clear();

            var grid = this.RetrieveGridFromForm(form, "MainGrid");
            this.PopulateGridWithItems(form, grid, passOnItems);
        }

        /// <summary>
        /// Fills the attorney, court and party header, then the first six asset sections, each in
        /// the grid named after its category, such as REALESTATEGrid.
        /// </summary>
        private void PopulateFl160_1(FamilyLawFormBase form)
        {
            PropertizerModel instance = PropertizerModel.Instance;
            form.appendTextToTextBlock("tbStateBarNumber", instance.attorney.StateBarNumber, true);
            form.appendTextToTextBlock("tbAttorneyName", instance.attorney.FullName, true);
            form.appendTextToTextBlock("tbFirmName", instance.attorney.FirmName, true);
            form.appendTextToTextBlock("tbStreetAddress", instance.attorney.AttorneyAddress.Street, true);
            form.appendTextToTextBlock("tbAttorneyCity", instance.attorney.AttorneyAddress.city, true);
            form.appendTextToTextBlock("tbAttorneyState", instance.attorney.AttorneyAddress.state, true);
            form.appendTextToTextBlock("tbAttorneyZip", instance.attorney.AttorneyAddress.zip, true);
            form.appendTextToTextBlock("tbAttorneyPhone", instance.attorney.AttorneyAddress.phone, true);
            form.appendTextToTextBlock("tbAttorneyEmail", instance.attorney.EmailAddress, true);
            form.appendTextToTextBlock("tbAttorneyFax", instance.attorney.AttorneyAddress.fax, true);
            form.appendTextToTextBlock("tbAttorneyFor", instance.AttorneyForText, true);

            form.appendTextToTextBlock("tbCountyName", instance.County, true);
            form.appendTextToTextBlock("tbCourtStreetAddress", instance.caseInfo.caseContactInfo.Street, true);
            form.appendTextToTextBlock("tbCourtCityZip", instance.caseInfo.caseContactInfo.CityAndZip, true);
            form.appendTextToTextBlock("tbCourtBranchName", instance.caseInfo.branchName, true);
            form.appendTextToTextBlock("tbPetitionerName", instance.Petitioner.FullName, true);
           
            form.appendTextToTextBlock("tbRespondentName", instance.Respondent.FullName, true);
            form.appendTextToTextBlock("tbOtherPartyName", instance.OtherParty, true);
            form.appendTextToTextBlock("lblCaseNumber", instance.caseInfo.caseNumber, true);


            // Exactly one of the petitioner and respondent images is shown, chosen by
            // PetitionerIsClient.
            form.setImageVisibility("imgPetitioners", instance.caseInfo.PetitionerIsClient);
            form.setImageVisibility("imgRespondents", !instance.caseInfo.PetitionerIsClient);
            form.setImageVisibility("imgCommunityDeclaration", instance.caseInfo.CommunityPropertyDeclared);
            form.setImageVisibility("imgSeparateDeclaration", instance.caseInfo.SeparatePropertyDeclared);


            this.PopulateSectionUsingGrid(form,CategoryEnum.REALESTATE);
            this.PopulateSectionUsingGrid(form,CategoryEnum.HOUSEHOLD);
            this.PopulateSectionUsingGrid(form,CategoryEnum.JEWELRY);

            this.PopulateSectionUsingGrid(form,CategoryEnum.VEHICLES);
            this.PopulateSectionUsingGrid(form,CategoryEnum.SAVINGS);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CHECKING);

        }

        /// <summary>
        /// Continues the asset sections after fl160_1; OTHER_ASSETS comes last and also gathers
        /// equipment and uncategorized assets.
        /// </summary>
        private void PopulateFl160_2(FamilyLawFormBase form)
        {
            this.PopulateSectionUsingGrid(form, CategoryEnum.CREDIT_UNION);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CASH);
            this.PopulateSectionUsingGrid(form, CategoryEnum.TAX_REFUND);
            this.PopulateSectionUsingGrid(form, CategoryEnum.LIFE_INSURANCE);
            this.PopulateSectionUsingGrid(form, CategoryEnum.STOCKS);
            this.PopulateSectionUsingGrid(form, CategoryEnum.RETIREMENT);
            this.PopulateSectionUsingGrid(form, CategoryEnum.PROFIT_SHARING);
            this.PopulateSectionUsingGrid(form, CategoryEnum.RECEIVABLE);
            this.PopulateSectionUsingGrid(form, CategoryEnum.PARTNERSHIPS);
            // go for uncategorized assets
            this.PopulateSectionUsingGrid(form, CategoryEnum.OTHER_ASSETS);
        }

        /// <summary>
        /// Fills the debt sections, the client name and the date. The continuation mark starts
        /// hidden and is shown only by PopulateForm160ContinuationTotals.
        /// </summary>
        private void PopulateFl160_3(FamilyLawFormBase form)
        {
            this.PopulateSectionUsingGrid(form, CategoryEnum.STUDENT_LOAN);
            this.PopulateSectionUsingGrid(form, CategoryEnum.TAX_LIABILITY);
            this.PopulateSectionUsingGrid(form, CategoryEnum.SUPPORT_ARREARAGES);
            this.PopulateSectionUsingGrid(form, CategoryEnum.LOANS_UNSECURED);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CREDIT_CARDS);
            this.PopulateSectionUsingGrid(form, CategoryEnum.OTHER_DEBTS);
            form.appendTextToTextBlock("lblName", PropertizerModel.Instance.caseInfo.Client, false);
            form.appendTextToTextBlock("lblDate", DateTime.Now.ToShortDateString(), true);
            form.setImageVisibility("imgContinuationAttached", false);

        }

        /// <summary>
        /// Registered so that PopulateFields finds a handler; no fields on this page are filled.
        /// </summary>
        private void PopulateFl160_4(FamilyLawFormBase form)
        {
            // empty form
        }

        /// <summary>
        /// Runs only after CreateFormFL160 has added at least one FL161 page. It sums each total
        /// over the fl161_1 and fl161_2 pages, adds the main-page totals, and writes both the
        /// continuation subtotal and the grand total as single rows into grids on fl160_2 and
        /// fl160_3.
        /// </summary>
        private void PopulateForm160ContinuationTotals()
        {
            // Materialized once because it is summed several times below.
            var continuationPages = forms.Where(x => x.GetType() == typeof(fl161_1) || x.GetType() == typeof(fl161_2)).ToList();

            var f1 = forms.Where(x => x.GetType() == typeof(fl160_1)).First() as fl160_1;
            var f2 = forms.Where(x => x.GetType() == typeof(fl160_2)).First() as fl160_2;
            var f3 = forms.Where(x => x.GetType() == typeof(fl160_3)).First() as fl160_3;

            decimal totalFmvFrom161 = continuationPages.Sum(x => x.TotalFMV);
            decimal totalDebtFrom161 = continuationPages.Sum(x => x.TotalAssetLiability);
            decimal totalEquityFrom161 = continuationPages.Sum(x => x.TotalEquity);
            decimal totalPetitionerFrom161 = continuationPages.Sum(x => x.TotalPetitioner);
            decimal totalRespondentFrom161 = continuationPages.Sum(x => x.TotalRespondent);

            // The asset totals add fl160_1 and fl160_2, and totalDebt also adds fl160_3's
            // TotalAssetLiability. Example: continuation FMV of 4,000, with fl160_1 at 50,000 and
            // fl160_2 at 6,000, gives totalFmv 60,000.
            decimal totalFmv = totalFmvFrom161 + f1.TotalFMV + f2.TotalFMV;
            decimal totalDebt = totalDebtFrom161 + f1.TotalAssetLiability + f2.TotalAssetLiability + f3.TotalAssetLiability;
            decimal totalEquity = totalEquityFrom161 + f1.TotalEquity + f2.TotalEquity;
            decimal totalPetitioner = totalPetitionerFrom161 + f1.TotalPetitioner + f2.TotalPetitioner;
            decimal totalRespondent = totalRespondentFrom161 + f1.TotalRespondent + f2.TotalRespondent;

            decimal totalDeducAssets161 = continuationPages.Sum(x => x.TotalDebtOnly);
            decimal totalDeducAssetsPetitioner161 = continuationPages.Sum(x => x.TotalPetitionerDebt);
            decimal totalDeducAssetsRespondent161 = continuationPages.Sum(x => x.TotalRespondentDebt);

            // These three are grand debt totals: the continuation sums plus fl160_3's own debt,
            // petitioner and respondent amounts.
            decimal otherDebtsFromCont = totalDeducAssets161 + f3.TotalDebtOnly;
            decimal otherDebtsPetititionerFromCont = totalDeducAssetsPetitioner161 + f3.TotalPetitionerDebt;
            decimal otherDebtsRespondentFromCont = totalDeducAssetsRespondent161 + f3.TotalRespondentDebt;


            // Each target grid is emptied of children and row definitions first, so text from
            // earlier writes does not stay. With no row definitions left, WPF treats the grid as a
            // single row, and row 0 places the text there.
            var assetsFromContGrid = this.RetrieveGridFromForm(f2, "AssetsFromContinuationGrid");
            this.EmptyGrid(assetsFromContGrid);

            // Columns 2 to 6 match the FMV, debt, equity, petitioner and respondent columns of
            // fl160_1_2TextBlockForRow.
            this.AddTextToGrid(assetsFromContGrid, 0, 2, totalFmvFrom161.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(assetsFromContGrid, 0, 3, totalDebtFrom161.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(assetsFromContGrid, 0, 4, totalEquityFrom161.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(assetsFromContGrid, 0, 5, totalPetitionerFrom161.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(assetsFromContGrid, 0, 6, totalRespondentFrom161.ToString(NUMBER_FORMAT));

            // Same columns as the continuation subtotal row above, now holding the grand totals.
            var totalAssetsGrid = this.RetrieveGridFromForm(f2, "TotalAssetsGrid");
            this.EmptyGrid(totalAssetsGrid);
            this.AddTextToGrid(totalAssetsGrid, 0, 2, totalFmv.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(totalAssetsGrid, 0, 3, totalDebt.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(totalAssetsGrid, 0, 4, totalEquity.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(totalAssetsGrid, 0, 5, totalPetitioner.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(totalAssetsGrid, 0, 6, totalRespondent.ToString(NUMBER_FORMAT));

            var otherDebtsFromContGrid = this.RetrieveGridFromForm(f3, "OtherDebtsFromContGrid");
            this.EmptyGrid(otherDebtsFromContGrid);
            // Columns 2 to 4 match the debt, petitioner and respondent columns of
            // fl160_3TextBlockForRow.
            this.AddTextToGrid(otherDebtsFromContGrid, 0, 2, totalDeducAssets161.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(otherDebtsFromContGrid, 0, 3, totalDeducAssetsPetitioner161.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(otherDebtsFromContGrid, 0, 4, totalDeducAssetsRespondent161.ToString(NUMBER_FORMAT));

            var totalDebtsGrid = this.RetrieveGridFromForm(f3, "TotalDebtsGrid");
            this.EmptyGrid(totalDebtsGrid);
            this.AddTextToGrid(totalDebtsGrid, 0, 2, otherDebtsFromCont.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(totalDebtsGrid, 0, 3, otherDebtsPetititionerFromCont.ToString(NUMBER_FORMAT));
            this.AddTextToGrid(totalDebtsGrid, 0, 4, otherDebtsRespondentFromCont.ToString(NUMBER_FORMAT));
            // Shows the continuation mark that PopulateFl160_3 hid.
            f3.setImageVisibility("imgContinuationAttached", true);
        }

        /// <summary>
        /// Removes every child and row definition but keeps the column definitions, which the
        /// column indexes passed to AddTextToGrid depend on.
        /// </summary>
        private void EmptyGrid(Grid grid)
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
        }

        /// <summary>
        /// Uses the same hand-off as PopulateFl161_1: copy, clear, then fill, with items that do
        /// not fit returned to overFlowItems for the next fl142_cont page. The page's FMV and debt
        /// totals are written after its grid is filled.
        /// </summary>
        private void PopulateFl142_cont(FamilyLawFormBase form)
        {
            var passedOnItems = this.overFlowItems.ToList<PropertyItem>();
            this.overFlowItems.Clear();

            var gr = this.RetrieveGridFromForm(form, "MainGrid");
            this.PopulateGridWithItems(form, gr, passedOnItems);

            form.appendTextToTextBlock("LblTotalFmv", form.TotalFMV.ToString(NUMBER_FORMAT), false);
            form.appendTextToTextBlock("LblTotalDebt", form.TotalDebt.ToString(NUMBER_FORMAT), false);
        }

        /// <summary>
        /// Fills the debt sections; their grids use the four-column layout of
        /// fl142_4TextBlockForRow, which shows the debt amount and has no FMV column.
        /// </summary>
        private void PopulateFl142_4(FamilyLawFormBase form)
        {
            this.PopulateSectionUsingGrid(form, CategoryEnum.STUDENT_LOAN);
            this.PopulateSectionUsingGrid(form, CategoryEnum.TAX_LIABILITY);
            this.PopulateSectionUsingGrid(form, CategoryEnum.SUPPORT_ARREARAGES);
            this.PopulateSectionUsingGrid(form, CategoryEnum.LOANS_UNSECURED);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CREDIT_CARDS);
            this.PopulateSectionUsingGrid(form, CategoryEnum.OTHER_DEBTS);
            form.appendTextToTextBlock("LblDate", DateTime.Now.ToShortDateString(), false);
            form.appendTextToTextBlock("LblNameOfFiler", PropertizerModel.Instance.caseInfo.Client, false);
            form.setImageVisibility("ContPagesCheckMarkImage", false);
            form.appendTextToTextBlock("LblNumberOfContPages", "", true);
        }

        /// <summary>
        /// Fills the last asset sections, with OTHER_ASSETS also gathering equipment and
        /// uncategorized assets.
        /// </summary>
        private void PopulateFl142_3(FamilyLawFormBase form)
        {
            form.setImageVisibility("ContPagesCheckMarkImage", false);
            this.PopulateSectionUsingGrid(form, CategoryEnum.STOCKS);
            this.PopulateSectionUsingGrid(form, CategoryEnum.RETIREMENT);
            this.PopulateSectionUsingGrid(form, CategoryEnum.PROFIT_SHARING);
            this.PopulateSectionUsingGrid(form, CategoryEnum.RECEIVABLE);
            this.PopulateSectionUsingGrid(form, CategoryEnum.PARTNERSHIPS);
            //remaining assets
            this.PopulateSectionUsingGrid(form, CategoryEnum.OTHER_ASSETS);
        }

        /// <summary>
        /// Covers vehicles through life insurance; any section that overflows sends its remaining
        /// items to the fl142_cont pages.
        /// </summary>
        private void PopulateFl142_2(FamilyLawFormBase form)
        {
            this.PopulateSectionUsingGrid(form, CategoryEnum.VEHICLES);
            this.PopulateSectionUsingGrid(form, CategoryEnum.SAVINGS);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CHECKING);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CREDIT_UNION);
            this.PopulateSectionUsingGrid(form, CategoryEnum.CASH);
            this.PopulateSectionUsingGrid(form, CategoryEnum.TAX_REFUND);
            this.PopulateSectionUsingGrid(form, CategoryEnum.LIFE_INSURANCE);
        }

        /// <summary>
        /// Fills the header and the first three asset sections. Only one of the two party check
        /// images is visible, chosen by PetitionerIsClient.
        /// </summary>
        private void PopulateFl142_1(FamilyLawFormBase form)
        {
            PropertizerModel instance = PropertizerModel.Instance;
            form.appendTextToTextBlock("attorneyTxt", instance.attorney.AttorneyNameAndAddress, true);
            form.appendTextToTextBlock("telephoneTxt", instance.attorney.AttorneyAddress.phone, true);
            form.appendTextToTextBlock("countyTxt", instance.County, true);
            form.appendTextToTextBlock("attorneyForTxtBx", instance.AttorneyForText, true);
            form.appendTextToTextBlock("petitionerTxt", instance.Petitioner.FullName, true);
            form.appendTextToTextBlock("respondentTxt", instance.Respondent.FullName, true);

            form.setImageVisibility("PetitionerCheckImage", instance.caseInfo.PetitionerIsClient);
            form.setImageVisibility("respondentCheckImage", !instance.caseInfo.PetitionerIsClient);

            form.appendTextToTextBlock("caseNumberTxt", instance.caseInfo.caseNumber, true);

            this.PopulateSectionUsingGrid(form, CategoryEnum.REALESTATE);
            this.PopulateSectionUsingGrid(form, CategoryEnum.HOUSEHOLD);
            this.PopulateSectionUsingGrid(form, CategoryEnum.JEWELRY);
        }

        /// <summary>
        /// Places a right-aligned, vertically centred text block in the given cell;
        /// PopulateForm160ContinuationTotals uses it for the single total rows.
        /// </summary>
        private void AddTextToGrid(Grid g, int row, int col, string text)
        {
            TextBlock textBlock = new TextBlock
            {
                Text = text,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };

            Grid.SetColumn(textBlock, col);
            Grid.SetRow(textBlock, row);
            g.Children.Add(textBlock);
        }

        private Grid RetrieveGridFromForm(FamilyLawFormBase form, CategoryEnum categoryEnum)
        {
            // Grid names are the enum member name followed by Grid, so CategoryEnum.CREDIT_CARDS
            // looks up CREDIT_CARDSGrid.
            return this.RetrieveGridFromForm(form, categoryEnum.ToString() + "Grid");
        }

        /// <summary>
        /// Looks the element up by field name through GetElementFromForm. If no such field exists
        /// or it is not a Grid, the name is written to the console, Debugger.Break is called and
        /// null is returned.
        /// </summary>
        private Grid RetrieveGridFromForm(FamilyLawFormBase form, string gridKey)
        {
            Grid grid = this.GetElementFromForm(form, gridKey) as Grid;
            if (grid == null)
            {
                Console.WriteLine("Enum not found: {0}", gridKey);
                Debugger.Break();
            }
            return grid;
        }

        private void PopulateSectionUsingGrid(FamilyLawFormBase form, CategoryEnum categoryEnum)
        {
            // Retrieve the grid based on caterory Enum.
            Grid grid = this.RetrieveGridFromForm(form, categoryEnum);
            // Each call reads the model again through GetItems, so excluded items never reach a
            // grid.
            var items = GetItems();

            // ToList makes a separate list, so the extra OTHER_ASSETS or OTHER_DEBTS items can be
            // appended to it.
            List<PropertyItem> itemsForGrid = items.Where(x => x.Category == categoryEnum).ToList<PropertyItem>();
            // Equipment and uncategorized items have no grid of their own. Equipment and
            // uncategorized assets land in OTHER_ASSETS and uncategorized debts in OTHER_DEBTS after
            // the items explicitly in that category.
            if (categoryEnum == CategoryEnum.OTHER_ASSETS)
            {
                itemsForGrid.AddRange(items.Where(x => x.Category == CategoryEnum.EQUIPMENT || x.IsUncategorized && x.IsAsset));
            }
            else if (categoryEnum == CategoryEnum.OTHER_DEBTS)
            {
                itemsForGrid.AddRange(items.Where(x => x.IsUncategorized && x.IsDebt));
            }

            // Overflow from this section goes into the shared overFlowItems, and later sections on
            // the same page are still filled.
            this.PopulateGridWithItems(form, grid, itemsForGrid);
        }

        /// <summary>
        /// Adds one row per item and lays the page out after each row. When GridHasResized reports
        /// a change, the new row and its children are taken back out, and that item and every later
        /// one in items not yet in form.ItemsOnPage go to overFlowItems. For example, with five
        /// items and room for two, items one and two stay on the page and items three to five are
        /// queued.
        /// </summary>
        private void PopulateGridWithItems(FamilyLawFormBase form, Grid grid, IEnumerable<PropertyItem> items)
        {

            foreach (PropertyItem item in items.ToList<PropertyItem>())
            {
                // The new row goes after any rows the grid already has, so its index is the
                // current row count.
                int index = grid.RowDefinitions.Count;

                //create row
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // populate the new row created with the 
                for (int i = 0; i < grid.ColumnDefinitions.Count; i++)
                {
                    // One cell is requested per column definition, so the grid's column count must
                    // stay within what the form's row builder handles, or it throws
                    // InvalidOperationException.
                    UIElement uie = this.getTextBlockForRow(index, i, form, item);
                    grid.Children.Add(uie);
                }
                // The size check below depends on this layout pass having run with the new row in
                // place.
                form.LayoutPage();

                // check of grid has grown
                if (FamilyLawFormBase.GridHasResized(grid))
                {
                    //empty new row
                    FamilyLawFormBase.RemoveRowFromGrid(grid, index, 1);
                    //empty row children
                    FamilyLawFormBase.RemoveChildrenFromGrid(grid, index, 1);

                    // prep overFlowItems for transfer to new page
                    this.overFlowItems.AddRange(items.Where(x => !form.ItemsOnPage.Contains(x)));
                    // move onto next page
                    return;
                }
                else
                {
                    // Recording the item marks it as placed, which keeps it out of the overflow
                    // filter above if a later row on this page does not fit.
                    form.ItemsOnPage.Add(item);
                    continue;
                }
                
            }
            
            
        }
        /// <param name="row">row in a grid whicch the textBlock will occupy</param>
        /// <param name="col">column in the grid which the text block will occupy</param>
        /// <param name="form">the form which contauns the grid to add text</param>
        /// <param name="item">property to retrieve the descriptive details from</param>
        private UIElement fl142_4TextBlockForRow(int row, int col, FamilyLawFormBase form, PropertyItem item)
        {
            // Four columns for fl142_4 debt rows: name, separate-property mark, debt and date
            // acquired; any other column index throws.
            switch (col)
            {
                case 0:
                    TextBlock block0 = new TextBlock
                    {
                        Text = item.Name,
                        TextWrapping = TextWrapping.Wrap
                    };
                    Grid.SetColumn(block0, col);
                    Grid.SetRow(block0, row);
                    return block0;

                case 1:
                    TextBlock block1 = this.createSepartePropertyText(item);

                    Grid.SetColumn(block1, col);
                    Grid.SetRow(block1, row);

                    return block1;

                case 2:
                    TextBlock block2 = new TextBlock
                    {
                        Text = item.Debt.ToString(NUMBER_FORMAT), TextAlignment = TextAlignment.Right
                    };
                    Grid.SetColumn(block2, col);
                    Grid.SetRow(block2, row);

                    return block2;

                case 3:
                    TextBlock block3 = new TextBlock { Text = item.DateAcquired };
                    Grid.SetColumn(block3, col);
                    Grid.SetRow(block3, row);

                    return block3;

                default:
                    throw new InvalidOperationException();
            }
        }

        private TextBlock createSepartePropertyText(PropertyItem item)
        {
            // The centred mark comes from SeperatePropertyMark and is shared by both FL142
            // layouts.
            return new TextBlock
                {
                    Text = this.SeperatePropertyMark(item),
                    TextAlignment = TextAlignment.Center 
                };
        }

        private UIElement fl142_xTextBlockForRow(int row, int col, FamilyLawFormBase form, PropertyItem item)
        {
            // Five columns for fl142_1, fl142_2, fl142_3 and fl142_cont: name, separate-property
            // mark, date acquired, FMV and debt. fl142_cont uses this layout for every overflowed
            // item, including debts from fl142_4.
            switch (col)
            {
                case 0:
                    TextBlock block0 = new TextBlock
                    {
                        Text = item.Name,
                        TextWrapping = TextWrapping.Wrap
                    };

                    Grid.SetColumn(block0, 0);
                    Grid.SetRow(block0, row);

                    return block0;

                case 1:

                    TextBlock block1 = createSepartePropertyText(item);
                    Grid.SetColumn(block1, 1);
                    Grid.SetRow(block1, row);

                    return block1;

                case 2:
                    TextBlock block2 = new TextBlock { Text = item.DateAcquired };

                    Grid.SetColumn(block2, 2);
                    Grid.SetRow(block2, row);
                    return block2;

                case 3:
                    TextBlock block3 = new TextBlock
                    {
                        Text = item.FMV.ToString(NUMBER_FORMAT), TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block3, 3);
                    Grid.SetRow(block3, row);

                    return block3;

                case 4:

                    TextBlock block4 = new TextBlock
                    {
                        Text = item.Debt.ToString(NUMBER_FORMAT), TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block4, 4);
                    Grid.SetRow(block4, row);

                    return block4;

                default:
                    throw new InvalidOperationException();
            }
        }

        private UIElement fl160_1_2TextBlockForRow(int row, int col, FamilyLawFormBase form, PropertyItem item)
        {
            // Seven columns for fl160_1, fl160_2 and both FL161 continuation pages: name, date
            // acquired, FMV, debt, equity, then the petitioner's and the respondent's pre-tax
            // equity from getPreTaxEquity.
            switch (col)
            {
                case 0:
                    TextBlock block0 = new TextBlock
                    {
                        Text = item.Name,
                        TextWrapping = TextWrapping.Wrap
                    };

                    Grid.SetColumn(block0, col);
                    Grid.SetRow(block0, row);

                    return block0;

                case 1:

                    TextBlock block1 = new TextBlock { Text = item.DateAcquired };
                    Grid.SetColumn(block1, col);
                    Grid.SetRow(block1, row);

                    return block1;

                case 2:
                    TextBlock block2 = new TextBlock
                    {
                        Text = item.FMV.ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block2, col);
                    Grid.SetRow(block2, row);

                    return block2;

                case 3:

                    TextBlock block3 = new TextBlock
                    {
                        Text = item.Debt.ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block3, col);
                    Grid.SetRow(block3, row);

                    return block3;

                case 4:
                    TextBlock block4 = new TextBlock
                    {
                        Text = item.Equity.ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block4, col);
                    Grid.SetRow(block4, row);

                    return block4;

                case 5:
                    TextBlock block5 = new TextBlock
                    {
                        Text = item.getPreTaxEquity(PartyRole.petitioner).ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block5, col);
                    Grid.SetRow(block5, row);

                    return block5;

                case 6:
                    TextBlock block6 = new TextBlock
                    {
                        Text = item.getPreTaxEquity(PartyRole.respondent).ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block6, col);
                    Grid.SetRow(block6, row);

                    return block6;

                default:
                    throw new InvalidOperationException();
            }
        }

        private UIElement fl160_3TextBlockForRow(int row, int col, FamilyLawFormBase form, PropertyItem item)
        {
            // Five columns for fl160_3 debt rows: name, date acquired, debt, then petitioner and
            // respondent pre-tax equity.
            switch (col)
            {
                case 0:
                    TextBlock block0 = new TextBlock
                    {
                        Text = item.Name,
                        TextWrapping = TextWrapping.Wrap
                    };

                    Grid.SetColumn(block0, col);
                    Grid.SetRow(block0, row);

                    return block0;

                case 1:
                    TextBlock block1 = new TextBlock { Text = item.DateAcquired };
                    Grid.SetColumn(block1, col);
                    Grid.SetRow(block1, row);
                    return block1;

                case 2:

                    TextBlock block2 = new TextBlock
                    {
                        Text = item.Debt.ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block2, col);
                    Grid.SetRow(block2, row);

                    return block2;

                case 3:

                    TextBlock block3 = new TextBlock
                    {
                        Text = item.getPreTaxEquity(PartyRole.petitioner).ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block3, col);
                    Grid.SetRow(block3, row);

                    return block3;

                case 4:
                    TextBlock block4 = new TextBlock
                    {
                        Text = item.getPreTaxEquity(PartyRole.respondent).ToString(NUMBER_FORMAT),
                        TextAlignment = TextAlignment.Right
                    };

                    Grid.SetColumn(block4, col);
                    Grid.SetRow(block4, row);

                    return block4;

                default:
                    throw new InvalidOperationException();
            }
        }


        private UIElement getTextBlockForRow(int row, int col, FamilyLawFormBase form, PropertyItem item)
        {
            // Chooses the cell builder by exact form type. fl160_4 and any unlisted type throw, so
            // only the listed forms can hold grids filled by PopulateGridWithItems.
            Type formType = form.GetType();
            if (formType == typeof(fl142_4))
            {
                return this.fl142_4TextBlockForRow(row, col, form, item);
            }
            else if (formType == typeof(fl142_1) || formType == typeof(fl142_2) || formType == typeof(fl142_3) || formType == typeof(fl142_cont))
            {
                return this.fl142_xTextBlockForRow(row, col, form, item);
            }
            else if (formType == typeof(fl160_1) || formType == typeof(fl160_2) || formType == typeof(fl161_1) || formType == typeof(fl161_2))
            {
                return this.fl160_1_2TextBlockForRow(row, col, form, item);
            }
            else if (formType == typeof(fl160_3))
            {
                return this.fl160_3TextBlockForRow(row, col, form, item);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        private void RemoveRowsFromGrid(Grid grid, int index, int count)
        {
            // Children are gathered first and removed after the row definitions, so grid.Children
            // is not changed while it is being enumerated.
            List<UIElement> list = new List<UIElement>();
            for (int row = index; row < index + count; row++)
            {
                foreach (UIElement element in grid.Children)
                {
                    if (Grid.GetRow(element) == row)
                    {
                        list.Add(element);
                    }
                }
            }

            grid.RowDefinitions.RemoveRange(index, count);

            foreach (UIElement element in list)
            {
                grid.Children.Remove(element);
            }
        }

        /// <summary>
        /// The Meldetor mark takes precedence over any separate-property declaration. PartyOne and
        /// PartyTwo map to P or R depending on which party is petitioner. Anything else prints
        /// blank.
        /// </summary>
        public string SeperatePropertyMark(PropertyItem item)
        {
            // For example, a PartyTwo item prints R when party one is the petitioner and P when
            // party one is not.
            if (item.IsMeldetorItem)
                return "X";
            else if (item.SeparateProperty == SeparatePropertyItemDeclaration.PartyOne)
                return PropertizerModel.Instance.PartyOneIsPetitioner ? "P" : "R";
            else if (item.SeparateProperty == SeparatePropertyItemDeclaration.PartyTwo)
                return PropertizerModel.Instance.PartyOneIsPetitioner ? "R" : "P";
            else
                return string.Empty;
        }

        public object GetElementFromForm(FamilyLawFormBase form, string key)
        {
            // Reads a named field from the form by reflection through getField; returns null when
            // no field matches, otherwise the field's current value, whatever its type.
            object o = null;

            FieldInfo fi = form.getField(key);
            if (fi != null)
                o = fi.GetValue(form);

            return o;
        }


    }
}
