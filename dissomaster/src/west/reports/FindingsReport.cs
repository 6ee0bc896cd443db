/*
 * Builds the findings-and-rebuttals pages of a PDF case report from the case's guideline results
 * for the two parents. Generate first runs the base report, opens a section from a form template,
 * and adds a first page whose header table sets where content starts. It then stacks a chain of
 * tables: income and filing data, allocation, combined and per-child support, taxes, other
 * deductions and totals. Each table is placed on the page and just below the bottom of the table
 * before it, so the order of the addSection calls is the order on the page.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace west.reports
{
    /// <summary>
    /// Report page listing each parent's income, deductions, taxes and the child support results
    /// side by side, with one column per parent and a label column.
    /// </summary>
    class FindingsReport : Report
    {
        /// <summary>
        /// Passes the case data, the version string and the case file path unchanged to the base
        /// Report, which holds them for Generate to use.
        /// </summary>
        public FindingsReport(west.util.CaseReportComposite data, string dmver, string caseFilepath)
            : base(data, dmver, caseFilepath)
        { }

        public override void Generate(ceTe.DynamicPDF.Document doc)
        {
            // Runs the shared report setup on the same document before this page adds its own
            // template and section.
            base.Generate(doc);

            // Parent 1 fills the second column and parent 2 the third column of every two-parent
            // row below.
            var p1 = mCaseData.GdlResultsComposite.P1Composite;
            var p2 = mCaseData.GdlResultsComposite.P2Composite;

            var tmpl = createFormTemplate(string.Format("Findings and Rebuttals ({0})", PeriodStr));
            // The template is opened as a new document section, so the pages added below use this
            // report's title.
            doc.Sections.Begin(tmpl);

            var page = addFirstPage(doc, string.Format("FINDINGS AND REBUTTALS ({0}, {1})", mCaseData.Year, PeriodStr.ToUpper()),
                                       "<I>Figures Exclude Effects of Current Spousal Support</I>",
                                       true,
                                       out ceTe.DynamicPDF.PageElements.Table headerTable);

            // Content starts right under the header table, for example a table at Y 72 with Height
            // 40 gives an offset of 112, before the default spacing is added.
            var vOffset = headerTable.Y + headerTable.Height;

            // First table, with the parent names as colored column headers; the filing status
            // texts are HTML-encoded because cells are read as markup, so a character such as & or
            // < in a status shows as text.
            Section s = addSection(doc, page, vOffset + mDefaultVSpacing,
                                   new ColInfo(mDefaultColWidths,
                                               new string[] {string.Format("{0} Income", PeriodStr),
                                                             string.Format("<FONT Color='{1}'>{0}</FONT>", p1.NameOrRole, mDefaultP1Color),
                                                             string.Format("<FONT Color='{1}'>{0}</FONT>", p2.NameOrRole, mDefaultP2Color)
                                               },
                                               mDefaultColColors),
                                   new string[][] 
                                   { 
                                       new string[] {"Gross Income", dollarFormat(p1.GrossIncome + p1.ImputedIncomeForCs), dollarFormat(p2.GrossIncome + p2.ImputedIncomeForCs)},
                                       new string[] {"Net Disposable Income Used to Calculate Child Support", dollarFormat(p1.CsGni), dollarFormat(p2.CsGni)},
                                       new string[] {"Filing Status", HttpUtility.HtmlEncode(p1.AnnotatedFilingStatus), HttpUtility.HtmlEncode(p2.AnnotatedFilingStatus)},
                                       new string[] {"State Filing Status", HttpUtility.HtmlEncode(p1.AnnotatedStateFilingStatus), HttpUtility.HtmlEncode(p2.AnnotatedStateFilingStatus)},
                                       new string[] {"Number of Exemptions", p1.SuperExemptions.ToString(), p2.SuperExemptions.ToString()},
                                       new string[] {"Total Guideline Deductions", dollarFormat(p1.TotalUnadjustedGuidelineDeductions), dollarFormat(p2.TotalUnadjustedGuidelineDeductions)},
                                   });

            // Each later table takes the Page and Bottom of the one before it, so removing or
            // reordering a section moves every table after it.
            Section allocationSection = addSection(doc, s.Page, s.Bottom + mDefaultVSpacing,
                                 new ColInfo(mDefaultColWidths,
                                             new string[] {"Allocation"},
                                             mDefaultColColors),
                                 new string[][] 
                                   { 
                                       new string[] {"Amount allocated for child support", dollarFormat(p1.CsAllocated), dollarFormat(p2.CsAllocated)},
                                   });

            // The header has four entries, with null in the third slot, because the second header
            // cell is widened over both custodial time columns just below.
            Section combinedChildrenSection = addSection(doc, allocationSection.Page, allocationSection.Bottom + mDefaultVSpacing,
                                 new ColInfo(mDefaultColWidths,
                                             new string[] {"All Children Combined", "Custodial Time", null, "Presumed Child Support"},
                                             mDefaultColColors),
                                 new string[][] 
                                   { 
                                       new string[] {"Average for All Children", string.Format(mTimeShareFormatSpecefier, p1.CustodialTime), 
                                                                                 string.Format(mTimeShareFormatSpecefier, p2.CustodialTime), 
                                                                                 createPaymentStr(mCaseData.PresumedPayorData, mCaseData.PresumedDue,
                                                                                                  mCaseData.GdlResults.ChildSupportStatus == support.state.CsStatus.Valid)},
                                   });

            // Header cell 1 holds "Custodial Time"; spanning it over two columns puts it above
            // both parents' time shares and leaves the null entry without its own cell.
            ceTe.DynamicPDF.PageElements.Cell hdrCell = combinedChildrenSection.Header.Rows[0].Cells[1];
            hdrCell.ColumnSpan = 2;
            hdrCell.Align = ceTe.DynamicPDF.CellAlign.Center;

            // Three row lists are filled in one pass over the children, one list per per-child
            // table, so every table lists the children in the same order.
            var aggData = new List<string[]>();
            var basicData = new List<string[]>();
            var addonsData = new List<string[]>();

            foreach (var child in mCaseData.ChildrenCompositeList)
            {
                // The time-share strings are formatted once per child and reused in all three rows
                // for that child.
                var t1 = string.Format(mTimeShareFormatSpecefier, child.TimeWithP1);
                var t2 = string.Format(mTimeShareFormatSpecefier, child.TimeWithP2);

                // Presumed support row: the child's presumed payor and amount due.
                aggData.Add(new string[] { child.Name, t1, t2, createPaymentStr(child.PresumedPayorData,
                                                                                child.PresumedDue,
                                                                                mCaseData.GdlResults.ChildSupportStatus == support.state.CsStatus.Valid) });

                // Basic support row: the child's basic support payor and amount due.
                basicData.Add(new string[] { child.Name, t1, t2, createPaymentStr(child.CsPayorData, child.CsDue,
                                                                          mCaseData.GdlResults.ChildSupportStatus == support.state.CsStatus.Valid) });

                // Add-on row: the child's add-on payor and amount due.
                addonsData.Add(new string[] { child.Name, t1, t2, createPaymentStr(child.AddonsPayorData, child.AddonsDue,
                                                                            mCaseData.GdlResults.ChildSupportStatus == support.state.CsStatus.Valid) });
            }

            // The per-child tables use empty strings for the two time columns in their headers, so
            // only the label and the support heading show text.
            Section allChildren = addSection(doc, combinedChildrenSection.Page, combinedChildrenSection.Bottom + mDefaultVSpacing,
                                 new ColInfo(mDefaultColWidths,
                                             new string[] { "Per Child", "", "", "Presumed Child Support" },
                                             mDefaultColColors),
                                             aggData.ToArray());


            // Basic support per child, placed directly after the presumed support table.
            Section base1 = addSection(doc, allChildren.Page, allChildren.Bottom + mDefaultVSpacing,
                                       new ColInfo(mDefaultColWidths,
                                                   new string[] { "Per Child", "", "", "Basic Child Support" },
                                                   mDefaultColColors),
                                                   basicData.ToArray());

            // Add-ons per child, the last of the three tables built from the loop's row lists.
            Section addons = addSection(doc, base1.Page, base1.Bottom + mDefaultVSpacing,
                                       new ColInfo(mDefaultColWidths,
                                                   new string[] { "Per Child", "", "", "Child Support Add-Ons" },
                                                   mDefaultColColors),
                                                   addonsData.ToArray());

            // Tax table; the header adds a small italic note in markup that spousal support
            // effects are left out, matching the first page's subtitle.
            Section s2 = addSection(doc, addons.Page, addons.Bottom + mDefaultVSpacing,
                                        new ColInfo(mDefaultColWidths,
                                                    new string[] {string.Format("{0} Taxes <FONT PointSize='7'><I>(not including effects of spousal support)</I></FONT>",
                                                                  PeriodStr)},
                                                    mDefaultColColors),
                                        new string[][] 
                                        {
                                            new string[] {"Federal Income Tax <FONT PointSize='7'><I>(prorated in the case of MFJ)</I></FONT>", dollarFormat(p1.UnadjustedProratedFedIncomeTax), dollarFormat(p2.UnadjustedProratedFedIncomeTax)},
                                            new string[] {"State Income Tax <FONT PointSize='7'><I>(prorated in the case of MFJ)</I></FONT>", dollarFormat(p1.UnadjustedProratedStateIncomeTax), dollarFormat(p2.UnadjustedProratedStateIncomeTax)},
                                            new string[] {"Social Security Tax (wages)", dollarFormat(p1.SocialSecurity), dollarFormat(p2.SocialSecurity)},
                                            new string[] {"Social Security Tax (self-employment)", dollarFormat(p1.SelfEmploymentTax), dollarFormat(p2.SelfEmploymentTax)},
                                            new string[] {"Medicare Tax (wages)", dollarFormat(p1.Medicare), dollarFormat(p2.Medicare)},
                                            new string[] {"Medicare Tax (self-employment)", dollarFormat(p1.MedicareDueToSelfEmployment), dollarFormat(p2.MedicareDueToSelfEmployment)},
                                            new string[] {"State Disability Insurance Tax", dollarFormat(p1.Casdi), dollarFormat(p2.Casdi)},
                                        });

            // Other deductions table, one row per deduction kind for each parent.
            Section s3 = addSection(doc, s2.Page, s2.Bottom + mDefaultVSpacing,
                                       new ColInfo(mDefaultColWidths,
                                                   new string[] { string.Format("Other {0} Deductions", PeriodStr) },
                                                   mDefaultColColors),
                                       new string[][] 
                                        {
                                            new string[] {"Mandatory Union Dues", dollarFormat(p1.MandatoryUnionDues), dollarFormat(p2.MandatoryUnionDues)},
                                            new string[] {"Mandatory Retirement", dollarFormat(p1.SuperMandatoryRetirementContributions), dollarFormat(p2.SuperMandatoryRetirementContributions)},
                                            new string[] {"Health Insurance", dollarFormat(p1.HealthInsurance), dollarFormat(p2.HealthInsurance)},
                                            new string[] {"Child and Spousal Support Paid to Other Relationships", dollarFormat(p1.TotalSupportPaidOut), dollarFormat(p2.TotalSupportPaidOut)},
                                            new string[] {"Hardship Deduction", dollarFormat(p1.UsedHardshipDeduction), dollarFormat(p2.UsedHardshipDeduction)},
                                            new string[] {"Other Guideline Deductions", dollarFormat(p1.SuperOtherGuidelineDeductions), dollarFormat(p2.SuperOtherGuidelineDeductions)},
                                        });

            // Totals table, ending the page; its third row is computed here rather than read from
            // the results.
            Section s4 = addSection(doc, s3.Page, s3.Bottom + mDefaultVSpacing,
                                    new ColInfo(mDefaultColWidths,
                                                new string[] {string.Format("{0} Totals", PeriodStr)},
                                                mDefaultColColors),
                                    new string[][]
                                        {
                                            new string[] {"Total Taxes", dollarFormat(p1.UnadjustedProratedTotalTaxLiability), dollarFormat(p2.UnadjustedProratedTotalTaxLiability)},
                                            new string[] {"Total Other Deductions", dollarFormat(p1.GuidelineDeductions), dollarFormat(p2.GuidelineDeductions)},
                                            new string[] {"Total Taxes and Other Deductions", dollarFormat(p1.UnadjustedProratedTotalTaxLiability + p1.GuidelineDeductions),
                                                                                              dollarFormat(p2.UnadjustedProratedTotalTaxLiability + p2.GuidelineDeductions)},
                                        });

        }
    }
}
