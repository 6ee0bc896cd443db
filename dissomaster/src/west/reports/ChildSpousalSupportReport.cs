/*
 * Renders the child and spousal support order as a PDF, from guideline results or, when built as
 * proposed, from the optimised results. Generate lets the base report set up first. It then adds a
 * first page with a title and a signature block pinned above the footer. Income, tax and deduction
 * sections follow, each placed at the previous section's bottom on the page that section ended on.
 * Depending on the proposed flag and the tactic, the report ends with either a guideline support
 * order and a per-child breakdown, or a family-support listing of nondeductible and deductible
 * payments.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace west.reports {
    /// <summary>
    /// The two constructors differ only in whether the proposed view is requested, and both run
    /// init after the base constructor has finished.
    /// </summary>
    class ChildSpousalSupportReport : Report {
        /// <summary>
        /// False selects guideline results. Only the four-argument constructor sets it, and
        /// Generate reads it to pick data sources, title text and which closing sections appear.
        /// </summary>
        bool mProposed = false;
        public ChildSpousalSupportReport(west.util.CaseReportComposite data, string dmver, string caseFilepath) : base(data, dmver, caseFilepath) {
            init();
        }
        public ChildSpousalSupportReport(west.util.CaseReportComposite data, string dmver, string caseFilepath, bool proposed) : base(data, dmver, caseFilepath) {
            mProposed = proposed;
            init();
        }
        /// <summary>
        /// Overrides base layout defaults before Generate runs. The three default columns sum to
        /// 540 points (351.36 + 94.32 + 94.32), the same total width as the other tables here. The
        /// label column gets no colour, while the two amount columns take each partner's colour.
        /// </summary>
        void init() {
            mDefaultVSpacing = 7;
            mDefaultColWidths = new float[] { 351.36f, 94.32f, 94.32f };
            mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            mHeaderSectionFontSize = 9f;
        }
        public override void Generate(ceTe.DynamicPDF.Document doc) {
            base.Generate(doc);

            // Chooses which result set feeds the whole report: the optimised proposal when
            // mProposed is true, otherwise the guideline results. Both p1 and p2 come from this
            // choice.
            west.util.IResultsReportComposite results = mProposed ? mCaseData.OptResultComposite : (west.util.IResultsReportComposite)mCaseData.GdlResultsComposite;
            // Every row below puts p1's value in the column headed by Partners[0] and p2's value
            // in the column headed by Partners[1].
            west.util.BasePartnerReportComposite p1 = results.P1Composite;
            west.util.BasePartnerReportComposite p2 = results.P2Composite;

            // The subtactic is appended only when a real tactic is chosen. With T9, or for
            // a non-proposed report, it stays empty so the title shows no stray suffix.
            string proposedTacticStr = mProposed ? (mCaseData.FamilySupportSettings.Tactic == west.familysupport.FamilySupportCalculator.Tactic.T9 ? "" : (mCaseData.FamilySupportSettings.Subtactic).ToString()) : "";
            // Starts with ", " so it can be appended straight after the period in the title. The
            // tactic text and the subtactic join with no separator, and the whole suffix is
            // upper-cased along with the rest of the title.
            string proposedStr = mProposed ? String.Format(", Proposed - Tactic {0}{1}", west.EnumHelper.GetStringValue(mCaseData.FamilySupportSettings.Tactic), proposedTacticStr) : "";

            ceTe.DynamicPDF.Template formTemplate = createFormTemplate("Child and Spousal Support Order");
            doc.Sections.Begin(formTemplate);
            ceTe.DynamicPDF.Page page1 = null;
            ceTe.DynamicPDF.PageElements.Table headerTable = null;
            // addFirstPage hands back the header table it drew, so the first data section can
            // start just below it.
            page1 = addFirstPage(doc, String.Format("CHILD AND SPOUSAL SUPPORT ORDER ({0}, {1}{2})", mCaseData.Year.ToString(), PeriodStr.ToUpper(), proposedStr.ToUpper()), null, true, out headerTable);

            float nextY = headerTable.Y + headerTable.Height;

            // Signature block with two 234-point columns for label and date. It is built in full
            // before placement because its height is needed to pin it above the footer.
            ceTe.DynamicPDF.PageElements.Table judgeAttyTable = new ceTe.DynamicPDF.PageElements.Table(0, 0, 540, 0);
            judgeAttyTable.BorderWidth = 0;
            judgeAttyTable.Padding = 0;
            judgeAttyTable.Columns.Add(234);
            judgeAttyTable.Columns.Add(234);
            ceTe.DynamicPDF.PageElements.Row judgeRow = judgeAttyTable.Rows.Add();
            ceTe.DynamicPDF.PageElements.FormattedTextArea judge = new ceTe.DynamicPDF.PageElements.FormattedTextArea("<P>Judicial Officer:_________________________________</P><P></P>", 0, 0, 234, 0, mDefaultFontFamily, 9, true);
            // The empty second paragraph adds height below the judge line. The date cell reuses
            // that height so both cells in the row match.
            judge.Height = judge.GetRequiredHeight();
            judgeRow.Cells.Add(judge);
            judgeRow.Cells.Add(new ceTe.DynamicPDF.PageElements.FormattedTextArea("Date:_________________", 0, 0, 234, judge.Height, mDefaultFontFamily, 9, true));
            ceTe.DynamicPDF.PageElements.Row approved = judgeAttyTable.Rows.Add();
            ceTe.DynamicPDF.PageElements.FormattedTextArea approvedTxt = new ceTe.DynamicPDF.PageElements.FormattedTextArea("<I>Approved as Conforming to Court Order</I>", 0, 0, 234, 0, mDefaultFontFamily, 7, true);
            approvedTxt.Height = approvedTxt.GetRequiredHeight();
            approved.Cells.Add(approvedTxt).ColumnSpan = 2;
            // Each attorney line gets its own row, with a date cell sized to the measured height
            // of its label.
            foreach (string lineText in new string[] { "Attorney for Child Support Obligor:_______________________________", "Attorney for Spousal Support Obligor:____________________________" }) {
                ceTe.DynamicPDF.PageElements.Row attyRow = judgeAttyTable.Rows.Add();
                ceTe.DynamicPDF.PageElements.FormattedTextArea line = new ceTe.DynamicPDF.PageElements.FormattedTextArea(lineText, 0, 0, 234, 0, mDefaultFontFamily, 7, true);
                line.Height = line.GetRequiredHeight();
                attyRow.Cells.Add(line);
                attyRow.Cells.Add(new ceTe.DynamicPDF.PageElements.FormattedTextArea("Date:________________________", 0, 0, 234, line.Height, mDefaultFontFamily, 7, true));
            }

            // Measured only after all rows exist. The block's bottom sits 2 points above
            // mFooterTop, and its height plus 4 points goes into mReserveredBottomSpace before any
            // data section is added.
            judgeAttyTable.Height = judgeAttyTable.GetRequiredHeight();
            judgeAttyTable.Y = mFooterTop - judgeAttyTable.Height - 2;
            mReserveredBottomSpace = judgeAttyTable.Height + 4;
            page1.Elements.Add(judgeAttyTable);

            // The first data section starts one default spacing below the header table. The two
            // partner headings are wrapped in FONT tags with the same colours as their columns.
            Section section = addSection(doc, page1, nextY + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] {
                    String.Format("{0} Income", PeriodStr),
                    String.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[0].NameOrRole, mDefaultP1Color),
                    String.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[1].NameOrRole, mDefaultP2Color)
                    }, mDefaultColColors),
                new string[][] {
                    new string[] { "Gross Income", dollarFormat(p1.GrossIncome), dollarFormat(p2.GrossIncome) },
                    new string[] { "Net disposable income used to calculate child support", dollarFormat(p1.CsGni), dollarFormat(p2.CsGni) },
                    new string[] { "Net disposable income used to calculate spousal support", dollarFormat(p1.SsGni), dollarFormat(p2.SsGni) }
                });

            // Chains to the Page and Bottom reported by the previous section, so the next section
            // follows wherever that one ended. Filing status text is HTML-encoded because cells
            // are rendered as tagged formatted text; the other cells here are counts or
            // dollarFormat output.
            Section taxListSection = addSection(
                doc,
                section.Page,
                section.Bottom + mDefaultVSpacing,
                new ColInfo(mDefaultColWidths, new string[] { String.Format("{0} Taxes <FONT PointSize='7'><I>(not including effects of spousal support)</I></FONT>", PeriodStr) }, mDefaultColColors),
                new string[][] {
                    new string[] { "Filing status", HttpUtility.HtmlEncode(p1.AnnotatedFilingStatus),HttpUtility.HtmlEncode( p2.AnnotatedFilingStatus)},
                    new string[] { "State filing status", HttpUtility.HtmlEncode(p1.AnnotatedStateFilingStatus),HttpUtility.HtmlEncode( p2.AnnotatedStateFilingStatus)},
                    new string[] {"Number of exemptions", p1.SuperExemptions.ToString(), p2.SuperExemptions.ToString()},
                    new string[] {"Federal income tax <FONT PointSize='7'><I>(prorated in the case of MFJ)</I></FONT>", dollarFormat(p1.UnadjustedProratedFedIncomeTax), dollarFormat(p2.UnadjustedProratedFedIncomeTax)},
                    new string[] {"State income tax <FONT PointSize='7'><I>(prorated in the case of MFJ)</I></FONT>", dollarFormat(p1.UnadjustedProratedStateIncomeTax), dollarFormat(p2.UnadjustedProratedStateIncomeTax)},
                    new string[] { "Social Security Tax (wages)", dollarFormat(p1.SocialSecurity), dollarFormat(p2.SocialSecurity) },
                    new string[] { "Social Security Tax (self-employment)", dollarFormat(p1.SelfEmploymentTax), dollarFormat(p2.SelfEmploymentTax) },
                    new string[] { "Medicare Tax (wages)", dollarFormat(p1.Medicare), dollarFormat(p2.Medicare) },
                    new string[] { "Medicare Tax (self-employment)", dollarFormat(p1.MedicareDueToSelfEmployment), dollarFormat(p2.MedicareDueToSelfEmployment) },
                    new string[] { "State Disability Insurance tax", String.Format("<U>{0}</U>", dollarFormat(p1.Casdi)), String.Format("<U>{0}</U>", dollarFormat(p2.Casdi)) },
                    new string[] { "TOTAL TAXES, INCLUDING CREDITS", dollarFormat(p1.UnadjustedProratedTotalTaxLiability), dollarFormat(p2.UnadjustedProratedTotalTaxLiability) }
                });

            // The total adds GuidelineDeductions to the tax total from the section above. For
            // example, 800 of guideline deductions plus 1,200 of taxes prints as 2,000. As in the
            // tax list, the row just before the total is underlined in both amount columns.
            Section guidelineDeductionsSection = addSection(
                doc,
                taxListSection.Page,
                taxListSection.Bottom + mDefaultVSpacing,
                new ColInfo(mDefaultColWidths, new string[] { String.Format("Other {0} Deductions", PeriodStr) }, mDefaultColColors),
                new string[][] {
                    new string[] { "Mandatory union dues", dollarFormat(p1.MandatoryUnionDues), dollarFormat(p2.MandatoryUnionDues) },
                    new string[] { "Mandatory retirement", dollarFormat(p1.SuperMandatoryRetirementContributions), dollarFormat(p2.SuperMandatoryRetirementContributions) },
                    new string[] { "Health insurance", dollarFormat(p1.HealthInsurance), dollarFormat(p2.HealthInsurance) },
                    new string[] { "Child and spousal support paid to other relationships", dollarFormat(p1.TotalSupportPaidOut), dollarFormat(p2.TotalSupportPaidOut) },
                    new string[] { "Hardship deduction for other supported children", dollarFormat(p1.UsedHardshipKidsDeduction), dollarFormat(p2.UsedHardshipKidsDeduction) },
                    new string[] { "Other hardship deductions", dollarFormat(p1.HardshipOtherDeductions), dollarFormat(p2.HardshipOtherDeductions) },
                    new string[] { "Other guideline deductions", String.Format("<U>{0}</U>", dollarFormat(p1.OtherGuidelineDeductions)), String.Format("<U>{0}</U>", dollarFormat(p2.OtherGuidelineDeductions)) },
                    new string[] { "TOTAL DEDUCTIONS, INCLUDING TAXES SHOWN ABOVE", dollarFormat(p1.GuidelineDeductions + p1.UnadjustedProratedTotalTaxLiability), dollarFormat(p2.GuidelineDeductions + p2.UnadjustedProratedTotalTaxLiability) }
                });

            // page1 now tracks the page the deductions section ended on, so tables added later
            // with page1.Elements.Add land on that page.
            page1 = guidelineDeductionsSection.Page;

            // The guideline layout is used for every non-proposed report and for proposed T9. Any
            // other proposed tactic skips this block and falls through to the family-support
            // listing.
            if (!mProposed || mCaseData.FamilySupportSettings.Tactic == west.familysupport.FamilySupportCalculator.Tactic.T9) {
                Section unadjustedSupportSection = addSection(
                    doc,
                    guidelineDeductionsSection.Page,
                    guidelineDeductionsSection.Bottom + mDefaultVSpacing,
                    new ColInfo(mDefaultColWidths, new string[] { String.Format("{0} Support Order", PeriodStr) }, mDefaultColColors),
                    new string[][] {
                        new string[] { "Amount allocated for support of children of this relationship", dollarFormat(p1.CsAllocated), dollarFormat(p2.CsAllocated) },
                        new string[] { "Average timeshare for all children of this relationship", String.Format(mTimeShareFormatSpecefier, p1.CustodialTime), String.Format(mTimeShareFormatSpecefier, p2.CustodialTime) }
                    });

                // For proposed T9 the optimised result is read as a guideline result, so the same
                // fields as in the non-proposed path are available.
                west.util.GdlResultsReportComposite gdlResults = mProposed ? (west.util.GdlResultsReportComposite)mCaseData.OptResultComposite : mCaseData.GdlResultsComposite;

                // Built with createDataTable and added to the page by hand rather than through
                // addSection. Its columns are label, amount and payer, and they also sum to 540
                // (351.36 + 51.44 + 137.2). Each amount call here also receives
                // gdlResults.CsIsValid. The spousal row label depends on SpousalSupportMethod
                // being exactly "User-specified"; any other value prints as temporary spousal
                // support.
                ceTe.DynamicPDF.PageElements.Table supportListingTable = createDataTable(
                    unadjustedSupportSection.Bottom + mDefaultVSpacing,
                    new ColInfo(new float[] { 351.36f, 51.44f, 137.2f }),
                    new string[][] {
                        new string[] { "Child support", formatPaymentAmt(gdlResults.BasicCsPayorData, gdlResults.NetChildSupport, gdlResults.CsIsValid), createPaidByStr(gdlResults.BasicCsPayorData, gdlResults.NetChildSupport) },
                        new string[] { "Add-on payment", formatPaymentAmt(gdlResults.AddonsPayorData, gdlResults.NetAddonSupport, gdlResults.CsIsValid), createPaidByStr(gdlResults.AddonsPayorData, gdlResults.NetAddonSupport) },
                        new string[] { mCaseData.SpousalSupportMethod == "User-specified" ? "User-entered Spousal Support" : "Temporary Spousal Support", String.Format("<U>{0}</U>", formatPaymentAmt(gdlResults.SsPayorData, gdlResults.NetSpousalSupport, gdlResults.CsIsValid)), String.Format("<U>{0}</U>", createPaidByStr(gdlResults.SsPayorData, gdlResults.NetSpousalSupport)) },
                        new string[] { "TOTAL SUPPORT", formatPaymentAmt(gdlResults.TotalSupportPayorData, gdlResults.NetTotalSupport, gdlResults.CsIsValid), createPaidByStr(gdlResults.TotalSupportPayorData, gdlResults.NetTotalSupport) }
                    });
                // The table goes on the page the support section ended on, at a Y taken from that
                // section's bottom.
                page1 = unadjustedSupportSection.Page;
                page1.Elements.Add(supportListingTable);


                // Per-child amounts are right-aligned, while the payer text keeps its spaces and
                // is indented 8 points.
                string renderStrPost = @"<P Align='right'>{0}</P>";
                string renderStr = @"<P PreserveWhiteSpace='true' Indent='8'>{0}</P>";

                List<string[]> data = new List<string[]>();

                // Per-child rows come from the case-level child lists (optimised or guideline),
                // not from the results chosen at the top.
                var unadjKids = mProposed ? mCaseData.OptChildrenCompositeList : mCaseData.ChildrenCompositeList;
                // One row of seven cells per child: the name, then an amount and payer pair for
                // basic support, add-ons and presumed support. The validity flag still comes from
                // gdlResults rather than from the child.
                foreach (var kidComp in unadjKids) {
                    data.Add(new string[] {
                        kidComp.Name,
                        String.Format(renderStrPost, formatPaymentAmt(kidComp.CsPayorData, kidComp.CsDue, gdlResults.CsIsValid)),
                        String.Format(renderStr, createPaidByStr(kidComp.CsPayorData, kidComp.CsDue)),
                        String.Format(renderStrPost, formatPaymentAmt(kidComp.AddonsPayorData, kidComp.AddonsDue, gdlResults.CsIsValid)),
                        String.Format(renderStr, createPaidByStr(kidComp.AddonsPayorData, kidComp.AddonsDue)),
                        String.Format(renderStrPost, formatPaymentAmt(kidComp.PresumedPayorData, kidComp.PresumedDue, gdlResults.CsIsValid)),
                        String.Format(renderStr, createPaidByStr(kidComp.PresumedPayorData, kidComp.PresumedDue))
                    });
                }

                // The seven columns again total 540 (168 + 3 × (46 + 78)). The span array {1, 2,
                // 2, 2} makes each of the three amount headings cover its amount column and its
                // payer column.
                addSection(
                    doc,
                    page1,
                    supportListingTable.Y + supportListingTable.Height + mDefaultVSpacing,
                    new ColInfo(new float[] { 168f, 46f, 78f, 46f, 78f, 46f, 78f }, new string[] { String.Format("{0} Child Support Order Per Child", PeriodStr), "<P Align='center'>Basic CS</P>", "<P Align='center'>Add-Ons</P>", "<P Align='center'>Presumed CS</P>" }, null, new int[] { 1, 2, 2, 2 }),
                    data.ToArray()
                );
                // Ends Generate here, so the family-support section below is never drawn for
                // guideline output.
                return;
            }

            // In the family-support layout the support order section keeps only the timeshare row;
            // the allocated-support row shown in the guideline layout is left out.
            Section supportTransferSection = addSection(
                doc,
                guidelineDeductionsSection.Page,
                guidelineDeductionsSection.Bottom + mDefaultVSpacing,
                new ColInfo(mDefaultColWidths, new string[] { String.Format("{0} Support Order", PeriodStr) }, mDefaultColColors),
                new string[][] {
                    new string[] { "Average timeshare for all children of this relationship", String.Format(mTimeShareFormatSpecefier, p1.CustodialTime), String.Format("{0:0.#}%", p2.CustodialTime) }
                }
            );

            // Reached only for a proposed report with a tactic other than T9, where the
            // optimised result is treated as a family-support result.
            west.util.FsResultsReportComposite fsResults = (west.util.FsResultsReportComposite)mCaseData.OptResultComposite;

            // The columns again total 540 (351.36 + 31.44 + 157.2). These formatPaymentAmt calls
            // pass no validity flag, unlike the calls in the guideline table.
            ceTe.DynamicPDF.PageElements.Table fsListingTable = createDataTable(
                supportTransferSection.Bottom + mDefaultVSpacing,
                new ColInfo(new float[] { 351.36f, 31.44f, 157.2f }),
                new string[][] {
                    new string[] { "Nondeductible payment", formatPaymentAmt(fsResults.NondeductiblePayorData, fsResults.NetNondeductibleSupport), createPaidByStr(fsResults.NondeductiblePayorData, fsResults.NetNondeductibleSupport) },
                    new string[] { "Deductible payment", formatPaymentAmt(fsResults.DeductiblePayorData, fsResults.NetDeductibleSupport), createPaidByStr(fsResults.DeductiblePayorData, fsResults.NetDeductibleSupport) },
                    new string[] { "TOTAL SUPPORT", formatPaymentAmt(fsResults.TotalSupportPayorData, fsResults.NetTotalSupport), createPaidByStr(fsResults.TotalSupportPayorData, fsResults.NetTotalSupport) }
                });
            // Added to page1, which still holds the page the deductions section ended on.
            page1.Elements.Add(fsListingTable);
        }
    }
}
