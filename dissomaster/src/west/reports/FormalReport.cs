/*
 * Builds a two-page formal support report into a DynamicPDF document from one case's data
 * composite. Page one lists each party's guideline income, expenses and taxes before support. Page
 * two compares guideline and proposed figures: combined cash flow, each party's cash flow, a
 * support summary and a comments block. Sections are stacked by placing each one at the previous
 * section's Bottom plus mDefaultVSpacing. init runs from the constructor and sets the column
 * widths, colours and spacing that the addSection calls read. What the proposed column holds
 * depends on the family support tactic, and getTacticProse turns that tactic into the sentence
 * used in the comments block.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
using west.familysupport;
using west.support;
using west.support.state;
using west.tax;
using west.tax.us;
using west.util;
using NLog;

#endregion

namespace west.reports
{
    /// <summary>
    /// Summary description for FormalReport.
    /// This class models the formal report
    /// </summary>
    class FormalReport : Report
    {
        /// <summary>
        /// The base constructor runs first and init runs after it, so any values the base gave
        /// these layout fields are replaced by the ones init sets.
        /// </summary>
        public FormalReport(CaseReportComposite data, string dmver, string caseFilepath) : base(data, dmver, caseFilepath)
        {
           init();
        }

        /// <summary>
        /// Sets the shared layout for most sections: a 351.36-point label column and two
        /// 94.32-point party columns, 540 points in all. The label column has no colour, the second
        /// column takes party 1's colour and the third takes party 2's, and that order matches the
        /// p1 and p2 cells in every row.
        /// </summary>
        private void init()
        {
            mDefaultVSpacing = 7f;
            mDefaultColWidths = new float[] { 351.36f, 94.32f, 94.32f };
            mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            mHeaderSectionFontSize = 9;
        }
//############################################################################
        public override void Generate(Document doc) 
        {
            // The base report's generation runs on the document before any page or section is
            // added here.
            base.Generate(doc);
            
            // The guideline results are read through the interface for the per-party composites of
            // page 1. Page 2 reads the same object again through its concrete type.
            west.util.IResultsReportComposite resultsComposite = mCaseData.GdlResultsComposite;
            // p1 and p2 feed every row on page one, and they also fill the guideline column of the
            // per-party cash flow sections on page two.
            var p1 = resultsComposite.P1Composite;
            var p2 = resultsComposite.P2Composite;
            
            //Page1 is the page of Form Report page one summary
            Page page1 = null;
            // The template's title carries the period text in parentheses, and the template is
            // begun as a document section before any page is added.
            Template formTemplate = createFormTemplate(String.Format("Formal Report ({0})", PeriodStr));
            doc.Sections.Begin(formTemplate);
            Table table;

            // addFirstPage returns the page and, through the out parameter, the header table drawn
            // on it. The first section starts below that table.
            page1 = addFirstPage(doc, "FORMAL REPORT", String.Format("{0}, {1}", mCaseData.Year, PeriodStr.ToUpper()), true, out table);
            // Running vertical position, in points, of the bottom of the header table.
            float vpos = table.Y + table.Height;

            //The first section is for children distribution
           var childdistinfo = new string[][]
                                 {
                                     new String[]{"Supported children of this relationship", p1.CustodialChildrenCount.ToString(), p2.CustodialChildrenCount.ToString()},
                                     new String[]{ string.Format("{0}'s visitation of children with {1}",p1.NameOrRole, p2.NameOrRole), p1.TimeWithNcKids.ToString("0.00")+"%", ""}, 
                                     new String[]{string.Format("{0}'s visitation of children with {1}",p2.NameOrRole, p1.NameOrRole), "", p2.TimeWithNcKids.ToString("0.00")+"%"} 
                                 };

            // childdistinfo rows have three cells each: label, party 1 value, party 2 value. Each
            // visitation row fills only the visiting party's column and leaves the other empty.
            // The "0.00" format turns 25 into "25.00%".
            Section section1;
            // The header cells wrap each party name in FONT markup so the names show in the same
            // colours as their columns.
            section1 = addSection(doc, page1, vpos + mDefaultVSpacing, 
                                 new Report.ColInfo(mDefaultColWidths,  new String[]{"Children", String.Format("<FONT Color='{1}'>{0}</FONT>", p1.NameOrRole, mDefaultP1Color), String.Format("<FONT Color='{1}'>{0}</FONT>", p2.NameOrRole, mDefaultP2Color)}, mDefaultColColors),
                                 childdistinfo);
            // New-spouse wages count only when that party's own filing status is married filing
            // jointly. Under any other status the row shows 0 for that party.
            var p1NewSpouseIncome = (mCaseData.P1Settings.FilingStatus == FilingStatus.MarriedFilingJoint) ? p1.NewSpouse.Wages : 0;
            var p2NewSpouseIncome = (mCaseData.P2Settings.FilingStatus == FilingStatus.MarriedFilingJoint) ? p2.NewSpouse.Wages : 0;

            //Guideline calcuation in the second section
            Section section2;
            // The party names in this header come from mCaseData.Partners[0] and [1], not from p1
            // and p2. Filing status is HTML-encoded because cells are parsed as markup, so
            // characters such as < or & in the text would otherwise be read as tags.
            section2 = addSection(doc, page1, section1.Bottom + mDefaultVSpacing,
                new Report.ColInfo(mDefaultColWidths, new []{String.Format("{0} Income", PeriodStr), String.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[0].NameOrRole, mDefaultP1Color), 
                    String.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[1].NameOrRole, mDefaultP2Color)}, mDefaultColColors),
                new []{
                    new []{"Filing status", HttpUtility.HtmlEncode(p1.AnnotatedFilingStatus), HttpUtility.HtmlEncode(p2.AnnotatedFilingStatus)},
                    new []{"Number exemptions", p1.SuperExemptions.ToString(), p2.SuperExemptions.ToString()},
                    new []{"Wage and salary income",  dollarFormat(p1.Wages), dollarFormat(p2.Wages)},
                    new []{"Self-employment income", dollarFormat(p1.SelfEmployedIncome), dollarFormat(p2.SelfEmployedIncome)},
                    new []{"Other federally taxable income",  dollarFormat(p1.SuperOtherTaxableIncome), dollarFormat(p2.SuperOtherTaxableIncome) },
                    new []{"Other non-taxable income",  dollarFormat(p1.SuperNontaxableIncome), dollarFormat(p2.SuperNontaxableIncome) },
                    new []{"TOTAL GUIDELINE INCOME",  dollarFormat(p1.GrossIncome), dollarFormat(p2.GrossIncome) }
                }
            );

            Section section3;
            // Each later section is placed on the Page of the one before it, at that section's
            // Bottom, so the sections follow one another down the page. No header text is passed
            // here.
            section3 = addSection(doc, section2.Page, section2.Bottom + mDefaultVSpacing,
                new Report.ColInfo(mDefaultColWidths, null, mDefaultColColors),
                new []{
                    new []{"TANF plus child support received from other relationships",  dollarFormat(p1.TanfReceived + p1.ChildSupportOutReceived), dollarFormat(p2.TanfReceived + p2.ChildSupportOutReceived)},
                    new []{"New-spouse income on joint return",  dollarFormat(p1NewSpouseIncome), dollarFormat(p2NewSpouseIncome)}
                }
            );

            Section section4 ;
            // This section has four columns. The first two are 300 and 51.36 points wide, which
            // adds up to the 351.36-point label column, so the party columns line up with the
            // other sections. The second column holds the T, G, B or B/G code that the page two
            // comments explain. "Adjustments to income" is TotalAdjustments minus
            // DeductibleSupportOutPaid, because deductible support has its own B row just below
            // it. The two <U> rows draw an underline above the total line.
            section4 = addSection(doc, section3.Page, section3.Bottom + mDefaultVSpacing,
                new Report.ColInfo(

                new float[]{300, 51.36f, 94.32f, 94.32f},
                new []{String.Format("{0} Expenses", PeriodStr), "Tax or Guideline Effect"}, new string[]{null, null, mDefaultP1Color, mDefaultP2Color}),

                new []{
                    new []{"Adjustments to income","T",  dollarFormat(p1.TotalAdjustments - p1.DeductibleSupportOutPaid), dollarFormat(p2.TotalAdjustments - p2.DeductibleSupportOutPaid)},
                    new []{"Deductible support paid to other relationships","B",  dollarFormat(p1.DeductibleSupportOutPaid), dollarFormat(p2.DeductibleSupportOutPaid)},
                    new []{"Non-deductible support paid to other relationships","G",  dollarFormat(p1.NondeductibleSupportOutPaid), dollarFormat(p2.NondeductibleSupportOutPaid)},
                new []{"Health Insurance","B",  dollarFormat(p1.HealthInsurance), dollarFormat(p2.HealthInsurance)},
                   new []{"Recurring other medical, dental, and drug expenses","T",  dollarFormat(p1.MedicalExpenses), dollarFormat(p2.MedicalExpenses)},
                   new []{"Recurring property taxes paid","T",  dollarFormat(p1.PropertyTax), dollarFormat(p2.PropertyTax)},
                   new []{"Recurring interest expense","T",  dollarFormat(p1.DeductibleInterestExpense), dollarFormat(p2.DeductibleInterestExpense)},
                   new []{"Recurring charitable contribution dedcutions","T",  dollarFormat(p1.CharitableContributions), dollarFormat(p2.CharitableContributions)},
                   new []{"Recurring miscellaneous expenses","T",  dollarFormat(p1.MiscellaneuosItemizedDeductions), dollarFormat(p2.MiscellaneuosItemizedDeductions)},
                   new []{"Union dues required for employment","B",  dollarFormat(p1.MandatoryUnionDues), dollarFormat(p2.MandatoryUnionDues)},
                   new []{"Mandatory retirement/pension contributions","B/G",  dollarFormat(p1.MandatoryRetirementContributions), dollarFormat(p2.MandatoryRetirementContributions)},
                   new []{"Hardship deductions","G",  dollarFormat(p1.UsedHardshipDeduction), dollarFormat(p2.UsedHardshipDeduction)},
                   new []{"Other guideline deductions","G",  String.Format("<U>{0}</U>", dollarFormat(p1.OtherGuidelineDeductions)), String.Format("<U>{0}</U>", dollarFormat(p2.OtherGuidelineDeductions))},
                   new []{"Child support add-on expenses, this relationship","B",  String.Format("<U>{0}</U>", dollarFormat(p1.Addons)), String.Format("<U>{0}</U>", dollarFormat(p2.Addons))},
                   new []{"Total guideline deductions, excluding taxes","", dollarFormat(p1.GuidelineDeductions), dollarFormat(p2.GuidelineDeductions)}
                }
            );


            Section section5;
            // Tax rows before support. Federal and state tax use the prorated unadjusted figures,
            // so on a joint return each party shows only its share.
            section5 = addSection(doc, section4.Page, section4.Bottom + mDefaultVSpacing,
                new Report.ColInfo(mDefaultColWidths, new string[]{String.Format("{0} Computations <I>(Before Support)</I>", PeriodStr)}, mDefaultColColors),
                new []{
                    new []{"Federal Income Tax <FONT PointSize='7'><I>(prorated in the case of MFJ)</I></FONT>", dollarFormat(p1.UnadjustedProratedFedIncomeTax), dollarFormat(p2.UnadjustedProratedFedIncomeTax)},
                    new []{"State Income Tax <FONT PointSize='7'><I>(prorated in the case of MFJ)</I></FONT>",  dollarFormat(p1.UnadjustedProratedStateIncomeTax), dollarFormat(p2.UnadjustedProratedStateIncomeTax)},
                    new []{"Social Security Tax (wages)",dollarFormat(p1.SocialSecurity), dollarFormat(p2.SocialSecurity)},
                    new []{"Social Security Tax (self-employment)",dollarFormat(p1.SelfEmploymentTax), dollarFormat(p2.SelfEmploymentTax)},
                    new []{"Medicare Tax (wages)",dollarFormat(p1.Medicare), dollarFormat(p2.Medicare)},
                    new []{"Medicare Tax (self-employment)",dollarFormat(p1.MedicareDueToSelfEmployment), dollarFormat(p2.MedicareDueToSelfEmployment)},
                    new []{"State Disability Insurance Tax",String.Format("<U>{0}</U>", dollarFormat(p1.Casdi)), String.Format("<U>{0}</U>", dollarFormat(p2.Casdi))},
                    new []{"TOTAL TAXES, INCLUDING CREDITS", dollarFormat(p1.UnadjustedProratedTotalTaxLiability), dollarFormat(p2.UnadjustedProratedTotalTaxLiability)}
                }
            );

            Section section6;
            // A single total row: guideline deductions including the taxes from the section above.
            section6 = addSection(doc, section5.Page, section5.Bottom + mDefaultVSpacing,
                new Report.ColInfo(mDefaultColWidths, null, mDefaultColColors),
                new []{
               new []{"TOTAL DEDUCTIONS, INCLUDING TAXES SHOWN ABOVE", dollarFormat(p1.TotalUnadjustedGuidelineDeductions), dollarFormat(p2.TotalUnadjustedGuidelineDeductions)}
                }
            );

            Section section7;
            // A single bold row with net guideline income before support (CsGni), which closes the
            // page one computation.
            section7 = addSection(doc, section6.Page, section6.Bottom + mDefaultVSpacing,
                new Report.ColInfo(mDefaultColWidths, null, mDefaultColColors),
                new []{
                    new []{"<b>NET GUIDELINE INCOME BEFORE SUPPORT<b>", dollarFormat(p1.CsGni), dollarFormat(p2.CsGni)}
                }
            );

            // The closing remark is drawn on section6's page, and its vertical position comes from
            // section7's Bottom.
            page1 = section6.Page;
            var commentMarkup = "<i><b>Comments on This Page Exclude Effects of Guideline Support.<b></i>";
            // The remark spans the page width minus the left and right margins. Its height starts
            // at 0 and is set on the next line.
            var commentArea = new FormattedTextArea(commentMarkup, 0, section7.Bottom + mDefaultVSpacing, page1.Dimensions.Width - page1.Dimensions.LeftMargin - page1.Dimensions.RightMargin, 0, new FormattedTextAreaStyle(mDefaultFontFamily, 10, false));
            // The height is measured from the formatted text, so the remark is neither clipped nor
            // padded.
            commentArea.Height = commentArea.GetRequiredHeight();
            page1.Elements.Add(commentArea);


//******************************************************************
//page2
            Table table2;
            Page page2;
            west.util.GdlResultsReportComposite gdComposite = mCaseData.GdlResultsComposite;
            // The proposed results fill the second value column in every page two section.
            IOptResultsReportComposite optComposite = mCaseData.OptResultComposite;
            // addPage starts the second page and returns its header table, and the first section
            // is placed below that table.
            page2 = addPage(doc, out table2);
            Section section8;
            // new string[3] leaves all three columns without colour, because these rows are
            // combined figures rather than one party's. The guideline percent change is fixed at
            // "0.00%" since guideline is the baseline. The proposed percent uses "0.#", so 12.34
            // prints "12.3%" and 12 prints "12%".
            section8 = addSection(doc, page2, (table2.Y +table2.Height + mDefaultVSpacing), 
                new Report.ColInfo(mDefaultColWidths,  new string[]{"Combined Cash Flow", "Guideline", "Proposed"}, new string[3]),
                new []{
                    new []{"Combined net spendable income", dollarFormat(gdComposite.CombinedNSI), dollarFormat(optComposite.CombinedNSI)}, 
                    new []{"Percent change", "0.00%", String.Format("{0:0.#}%", optComposite.PercentCombinedSavedNsiOverGuideline)}
                }
                );
           // vpos2 carries the running vertical position through the per-party loop and into the
           // support summary.
           float vpos2 = section8.Bottom + mDefaultVSpacing;

            // Runs twice, party 1 and then party 2. Each pass builds one cash flow section with
            // that party's guideline figures beside the matching proposed figures.
            for (int partnerIndex = 0; partnerIndex <= 1; partnerIndex++)
            {
                var partner = (partnerIndex == 0) ? p1 : p2;
                // The proposed per-party composite is chosen by the same index as the guideline
                // one, so both columns always describe the same party.
                var optPartner = (partnerIndex == 0) ? optComposite.P1Composite : optComposite.P2Composite;
                var color = (partnerIndex == 0) ? mDefaultP1Color : mDefaultP2Color;
                Section section9;
                // Each party section is added to page2 at vpos2. Both value columns take that
                // party's colour, since here they mean guideline versus proposed rather than party
                // 1 versus party 2.
                section9 = addSection(doc, page2, vpos2,
                    new Report.ColInfo(mDefaultColWidths,  new []{String.Format("{0}'s Cash Flow", partner.NameOrRole)}, new string[]{null, color, color}),
                    new []{
                    new []{"After-tax (cost) or benefit of payment",  dollarFormat(partner.PaymentCost), dollarFormat(optPartner.PaymentCost)}, 
                    new []{"Net spendable income after support",  dollarFormat(partner.Nsi), dollarFormat(optPartner.Nsi)}, 
                    new []{"Percent of combined net spendable income", pctFormat(partner.PercentOfCombinedSpendable), pctFormat(optPartner.PercentOfCombinedSpendable)}, 
                    new []{"Percent of saving over guidleline NSI",  pctFormat(partner.PercentSavedNsiOverGuideline), pctFormat(optPartner.PercentSavedNsiOverGuideline)},
                    new []{"Total taxes after credits (or party's share on joint return)",  dollarFormat(partner.ProratedTotalTaxLiability), dollarFormat(optPartner.ProratedTotalTaxLiability)},
                    new []{"Number of withholding allowances",partner.WithholdingAllowances.ToString(), optPartner.WithholdingAllowances.ToString()},
                    new []{"Net wage paycheck",  dollarFormat(partner.PaycheckNetPay), dollarFormat(optPartner.PaycheckNetPay)},
                    new []{"State marginal bracket",  pctFormat(partner.StateMarginalTaxBracket), pctFormat(optPartner.StateMarginalTaxBracket)},
                    new []{"Federal marginal bracket", pctFormat(partner.FederalMarginalTaxBracket), pctFormat(optPartner.FederalMarginalTaxBracket)}, 
                    new []{"Combined marginal bracket",  pctFormat(partner.CombinedMarginalTaxBracket), pctFormat(optPartner.CombinedMarginalTaxBracket)}
                    }
                );
                // Moves the position below the section just added, so the next party's section, or
                // the support summary, starts after it.
                vpos2 = section9.Bottom + mDefaultVSpacing;
            }
            // Most summary rows hold five cells that match the summary's five columns: label,
            // guideline amount, guideline payer text, proposed amount and proposed payer text. The
            // "Per Child" row holds only its label.
            var summarylines = new List<string[]>();
            // Under tactic T9 the proposed result is a guideline-style composite, so the proposed
            // columns get the same breakdown as the guideline ones. Any other tactic goes to the
            // else branch.
            if (mCaseData.FamilySupportSettings.Tactic == FamilySupportCalculator.Tactic.T9)
            {
                //Section 10, Support Computation
                OptGdlResultsComposite optGdlResultComposite = (OptGdlResultsComposite) optComposite;
                // presumed support
                summarylines.Add(new []{"Presumed child support",
                                       formatPaymentAmt(gdComposite.PresumedPayorData, gdComposite.NetPresumedChildSupport, gdComposite.CsIsValid),createPaidByStr(gdComposite.PresumedPayorData, gdComposite.NetPresumedChildSupport),
                                       formatPaymentAmt(optGdlResultComposite.PresumedPayorData, optGdlResultComposite.NetPresumedChildSupport, gdComposite.CsIsValid),createPaidByStr(optGdlResultComposite.PresumedPayorData, optGdlResultComposite.NetPresumedChildSupport)});
                // The leading spaces are kept by preserveWhiteSpace, which indents this line under
                // presumed child support.
                summarylines.Add(new []{"<p preserveWhiteSpace=\"true\">   Basic child support</p>",
                                       formatPaymentAmt(gdComposite.BasicCsPayorData, gdComposite.NetChildSupport, gdComposite.CsIsValid),createPaidByStr(gdComposite.BasicCsPayorData, gdComposite.NetChildSupport),
                                       formatPaymentAmt(optGdlResultComposite.BasicCsPayorData, optGdlResultComposite.NetChildSupport, gdComposite.CsIsValid),createPaidByStr(optGdlResultComposite.BasicCsPayorData, optGdlResultComposite.NetChildSupport)
                });
                summarylines.Add(new []{"<p preserveWhiteSpace=\"true\">   Addons</p>",
                                      formatPaymentAmt(gdComposite.AddonsPayorData, gdComposite.NetAddonSupport, gdComposite.CsIsValid),createPaidByStr(gdComposite.AddonsPayorData, gdComposite.NetAddonSupport),
                                      formatPaymentAmt(optGdlResultComposite.AddonsPayorData, optGdlResultComposite.NetAddonSupport, gdComposite.CsIsValid),createPaidByStr(optGdlResultComposite.AddonsPayorData, optGdlResultComposite.NetAddonSupport)
                });
                // The loop runs over the guideline children and reads the proposed child at the
                // same index. The proposed list must therefore be at least as long and in the same
                // order, or indexing throws IndexOutOfRangeException.
                for (int i = 0; i < gdComposite.ChildrenCompositeList.Length; i++)
                {
                    var gdChild = gdComposite.ChildrenCompositeList[i];
                    var optChild = optGdlResultComposite.ChildrenCompositeList[i];
                    // A blank spacer row, then a "Per Child" label row, are added before each
                    // child's line.
                    summarylines.Add(new []{"<p preserveWhiteSpace=\"true\"> </p>","","","",""});  
                    summarylines.Add(new []{"<p>Per Child</p>"});    
                    summarylines.Add(new []{"<p preserveWhiteSpace=\"true\">   " + gdChild.Name + "</p>",
                        formatPaymentAmt(gdChild.PresumedPayorData, gdChild.PresumedDue, gdComposite.CsIsValid),createPaidByStr(gdChild.PresumedPayorData, gdChild.PresumedDue),
                        formatPaymentAmt(optChild.PresumedPayorData, optChild.PresumedDue, gdComposite.CsIsValid),createPaidByStr(optChild.PresumedPayorData, optChild.PresumedDue)});
                }

                var adjustedNetsNote = "";
                // The adjusted-nets remark appears only when an adjustment method is set and
                // spousal support is not a user-specified payment.
                if (mCaseData.SSAdjustmentMethod != SSAdjustmentMethod.None && mCaseData.SpousalSupportMethod != "User-specified Payment")
                {
                    adjustedNetsNote =
                        "<p><font pointSize='8'><i>(Guideline support is based on adjusted nets)</i></font></p>";
                }

                // A spacer row separates the per-child block from spousal support.
                summarylines.Add(new[] { "<p preserveWhiteSpace=\"true\"> </p>", "", "", "", "" });
                // adjustedNetsNote is placed after the label paragraph, so the remark shows beneath
                // "Spousal support" in the same cell.
                summarylines.Add(new []{string.Format("<p>Spousal support ({0})</p>{1}",mCaseData.SpousalSupportMethod,adjustedNetsNote),
                    formatPaymentAmt(gdComposite.SsPayorData, gdComposite.NetSpousalSupport, gdComposite.SsIsValid),createPaidByStr(gdComposite.SsPayorData, gdComposite.NetSpousalSupport),
                    formatPaymentAmt(optGdlResultComposite.SsPayorData, optGdlResultComposite.NetSpousalSupport, optGdlResultComposite.SsIsValid),createPaidByStr(optGdlResultComposite.SsPayorData, optGdlResultComposite.NetSpousalSupport)});
                summarylines.Add(new[] { "<p preserveWhiteSpace=\"true\"> </p>", "", "", "", "" });
                // For both columns, the validity flag passed for the total is the spousal support
                // flag, not the child support flag.
                summarylines.Add(new []{"<p>TOTAL SUPPORT</p>",
                    formatPaymentAmt(gdComposite.TotalSupportPayorData, gdComposite.NetTotalSupport, gdComposite.SsIsValid),createPaidByStr(gdComposite.TotalSupportPayorData, gdComposite.NetTotalSupport),
                    formatPaymentAmt(optGdlResultComposite.TotalSupportPayorData, optGdlResultComposite.NetTotalSupport, optGdlResultComposite.SsIsValid),createPaidByStr(optGdlResultComposite.TotalSupportPayorData, optGdlResultComposite.NetTotalSupport)});
            }
            else
            {
                // With any tactic other than T9, the proposed composite is cast to
                // FsResultsReportComposite. The proposed columns then show nondeductible,
                // deductible and total support, and the basic, addon and per-child proposed cells
                // stay blank.
                FsResultsReportComposite fsResultComposite = (FsResultsReportComposite)optComposite;
                // presumed support
                summarylines.Add(new []{"Presumed child support/Nondeductible support",
                                       formatPaymentAmt(gdComposite.PresumedPayorData, gdComposite.NetPresumedChildSupport, gdComposite.CsIsValid),createPaidByStr(gdComposite.PresumedPayorData, gdComposite.NetPresumedChildSupport),
                                       formatPaymentAmt(fsResultComposite.NondeductiblePayorData, fsResultComposite.NetNondeductibleSupport),createPaidByStr(fsResultComposite.NondeductiblePayorData, fsResultComposite.NetNondeductibleSupport)});
                // Basic child support and addons exist only in the guideline breakdown, so the
                // proposed amount and payer cells are left empty.
                summarylines.Add(new []{"<p preserveWhiteSpace=\"true\">   Basic child support</p>",
                                       formatPaymentAmt(gdComposite.BasicCsPayorData, gdComposite.NetChildSupport, gdComposite.CsIsValid),createPaidByStr(gdComposite.BasicCsPayorData, gdComposite.NetChildSupport),
                    "", ""
                });
                summarylines.Add(new []{"<p preserveWhiteSpace=\"true\">   Addons</p>",
                                      formatPaymentAmt(gdComposite.AddonsPayorData, gdComposite.NetAddonSupport, gdComposite.CsIsValid),createPaidByStr(gdComposite.AddonsPayorData, gdComposite.NetAddonSupport),
                 "", ""
               });
                // The proposed children list is indexed with the guideline index here too, so it
                // must be at least as long as the guideline list.
                for (int i = 0; i < gdComposite.ChildrenCompositeList.Length; i++)
                {
                    var gdChild = gdComposite.ChildrenCompositeList[i];
                    var optChild = fsResultComposite.ChildrenCompositeList[i];
                    summarylines.Add(new []{"<p preserveWhiteSpace=\"true\"> </p>","", "","", ""});
                    summarylines.Add(new []{"<p>Per Child</p>"});
                    summarylines.Add(new []{"<p preserveWhiteSpace=\"true\">   " + gdChild.Name + "</p>",
                        formatPaymentAmt(gdChild.PresumedPayorData, gdChild.PresumedDue, gdComposite.CsIsValid),createPaidByStr(gdChild.PresumedPayorData, gdChild.PresumedDue),
                   "", ""});
                }
                var adjustedNetsNote = "";
                // In this branch the remark depends only on the adjustment method; the spousal
                // support method is not checked.
                if (mCaseData.SSAdjustmentMethod != SSAdjustmentMethod.None )
                {
                    adjustedNetsNote = "<p><font pointSize='8'><i>(Guideline support is based on adjusted nets)</i></font></p>";
                }

                summarylines.Add(new[] { "<p preserveWhiteSpace=\"true\"> </p>", "", "", "", "" });
                // The proposed column on this row shows deductible support, matching the row's
                // combined label.
                summarylines.Add(new []{string.Format("<p>Spousal support ({0})/Deductible support</p>{1}",mCaseData.SpousalSupportMethod,adjustedNetsNote),
                    formatPaymentAmt(gdComposite.SsPayorData, gdComposite.NetSpousalSupport, gdComposite.SsIsValid),createPaidByStr(gdComposite.SsPayorData, gdComposite.NetSpousalSupport),
                    formatPaymentAmt(fsResultComposite.DeductiblePayorData, fsResultComposite.NetDeductibleSupport),createPaidByStr(fsResultComposite.DeductiblePayorData, fsResultComposite.NetDeductibleSupport)});
                summarylines.Add(new[] { "<p preserveWhiteSpace=\"true\"> </p>", "", "", "", "" });
                summarylines.Add(new []{"<p>TOTAL SUPPORT</p>",
                    formatPaymentAmt(gdComposite.TotalSupportPayorData, gdComposite.NetTotalSupport, gdComposite.SsIsValid),createPaidByStr(gdComposite.TotalSupportPayorData, gdComposite.NetTotalSupport),
                    formatPaymentAmt(fsResultComposite.TotalSupportPayorData, fsResultComposite.NetTotalSupport),createPaidByStr(fsResultComposite.TotalSupportPayorData, fsResultComposite.NetTotalSupport)});
            }
                Section section10;
            // The column widths are 252, 43.2, 100.8, 43.2 and 100.8 points, 540 in all. The span
            // array {1, 2, 2} makes "Support Summary" cover the label column and each of the two
            // other headers cover an amount column and a payer column.
            section10 = addSection(doc, page2, vpos2,
                new Report.ColInfo(new[]{6 * 42f, 6 * 7.2f, 7 * 14.4f, 6 * 7.2f, 7 * 14.4f},  new []{"Support Summary", "Guideline Support", "Proposed Support"},
                null, new[]{1, 2, 2}), summarylines.ToArray());

            //note
            var sbNote = new StringBuilder();
            // This sentence explains the G, T and B codes shown in the second column of the page
            // one expenses section.
            sbNote.Append(
                "On Page 1, the lines marked G affect guideline directly, lines marked T affect taxes directly and guideline indirectly through changes in tax, lines marked B affect both guideline and taxes directly.");
            // The tactic text completes the sentence, for example "Proposed column stipulates
            // user-entered deductible and nondeductible support."
            sbNote.Append("<p spacingBefore=\"10\">Proposed column " + getTacticProse() + ".</p>");

            // Uses the same test as the suffix in getTacticProse: the primary relationship has
            // children and the proposed result releases at least one exemption. The partner and
            // count are read from optComposite, the same object as mCaseData.OptResultComposite.
            if (mCaseData.SupportCase.PrimaryRelationship.Children.Count > 0 &&
                mCaseData.OptResultComposite.OptimalExemptionReleases.Releases > 0)
            {
                sbNote.AppendFormat(
                    "<p spacingBefore=\"10\">Proposed column assumes that {0} releases {1} exemptions via IRS Form 8332.</p>",
                    mCaseData.SupportCase.NameOrRole(optComposite.OptimalExemptionReleases.Partner),
                    optComposite.OptimalExemptionReleases.Releases);
            }
            // For a registered domestic partner case with nonzero guideline spousal support, "
            // not" is inserted on its own for deductibility to the payer and for taxability to the
            // payee.
            if (mCaseData.IsRdp && gdComposite.NetSpousalSupport != 0)
            {
                sbNote.AppendFormat(
                   "<p spacingBefore=\"10\">For this Registered Domestic Partner case, the spousal support is{0} tax deductible to the payor, and is{1} taxable to the payee for Federal tax calculations.</p>",
                   (gdComposite.SsPayorData.DpSupportPaidIsDeductible == DeductibilityMode.Nondeductible)? " not" : "",
                   ( gdComposite.SsPayeeData.DpSupportReceivedIsTaxable == TaxabilityMode.Nontaxable)? " not" : "");
            }

            // Counts the settings that differ from CaseModel.DefaultCase. One change prints "1
            // Program setting has been changed"; three print "3 Program settings have been
            // changed".
            var changedSettings = mCaseData.CaseModel.getChangedSettings(CaseModel.DefaultCase);
            if (changedSettings.Count > 0)
            {
                sbNote.AppendFormat(
                   "<p spacingBefore=\"10\">{0} Program setting{1} been changed from the default values.<p>",changedSettings.Count, (changedSettings.Count > 1 ?  "s have" : " has"));
            }

            // The comments block is one column as wide as the three default columns together (540
            // points). It is placed below the support summary on that section's page and reuses
            // the section10 variable.
            section10 = addSection(doc, section10.Page, section10.Bottom + mDefaultVSpacing,
                new Report.ColInfo(new[] { mDefaultColWidths[0] + mDefaultColWidths[1] + mDefaultColWidths[2] },  new[] { "Comments" }, null),
                new[]{
                    new []{sbNote.ToString()}
                }
            );
        }

        /// <summary>
        /// Builds the sentence ending for the Proposed column note from the current family support
        /// tactic, using each tactic's stored target, such as an NSI amount or a percentage share.
        /// It then adds a remark on exemption transfers when the proposed result releases
        /// exemptions.
        /// </summary>
        protected string getTacticProse()
        {
            var rval = new StringBuilder();

            // The cases cover T1 through T9. Any other tactic value appends nothing here, leaving
            // only the possible exemption suffix.
            switch (mCaseData.FamilySupportSettings.Tactic)
            {
                case FamilySupportCalculator.Tactic.T1:
                    rval.Append("stipulates user-entered deductible and nondeductible support");
                    break;
                case FamilySupportCalculator.Tactic.T2:
                    // T2 and T3 name a fixed NSI amount for party 1 and party 2 respectively,
                    // formatted as dollars.
                    rval.Append("minimizes taxes, then sets " + mCaseData.P1Composite.NameOrRole + "'s net spendable income at " + dollarFormat(mCaseData.FamilySupportSettings.T2Nsi));
                    break;
                case FamilySupportCalculator.Tactic.T3:
                    rval.Append("minimizes taxes, then sets " + mCaseData.P2Composite.NameOrRole + "'s net spendable income at " + dollarFormat(mCaseData.FamilySupportSettings.T3Nsi));
                    break;
                case FamilySupportCalculator.Tactic.T4:
                    // T4 and T5 set a party's percentage share of combined NSI. T6 and T7, below,
                    // set a party's share of the combined tax savings.
                    rval.Append("minimizes taxes, then sets " + mCaseData.P1Composite.NameOrRole + "'s share of the combined net spendable income at " + pctFormat(mCaseData.FamilySupportSettings.T4PercentCombinedNsiToParty1));
                    break;
                case FamilySupportCalculator.Tactic.T5:
                    rval.Append("minimizes taxes, then sets " + mCaseData.P2Composite.NameOrRole + "'s share of the combined net spendable income at " + pctFormat(mCaseData.FamilySupportSettings.T5PercentCombinedNsiToParty2));
                    break;
                case FamilySupportCalculator.Tactic.T6:
                    rval.Append("minimizes taxes, then sets " + mCaseData.P1Composite.NameOrRole + "'s share of the combined total tax savings at " + pctFormat(mCaseData.FamilySupportSettings.T6PercentIncreaseOverGdlToParty1));
                    break;
                case FamilySupportCalculator.Tactic.T7:
                    rval.Append("minimizes taxes, then sets " + mCaseData.P2Composite.NameOrRole + "'s share of the combined total tax savings at " + pctFormat(mCaseData.FamilySupportSettings.T7PercentIncreaseOverGdlToParty2));
                    break;
                case FamilySupportCalculator.Tactic.T8:
                    rval.Append("minimizes taxes, then splits the increased net spendable income in the same proportion as the guideline allocation");
                    break;
                case FamilySupportCalculator.Tactic.T9:
                    // For T9 the wording depends only on whether a support adjustment method is
                    // set.
                    if (mCaseData.SSAdjustmentMethod == SSAdjustmentMethod.None)
                    {
                        rval.Append("uses the unadjusted guideline support as the proposed support");
                    }
                    else
                    {
                        rval.Append("uses the adjusted guideline support as the proposed support");
                    }
                    break;
            }


            // Same condition as the exemption release note in Generate, so this suffix appears
            // exactly when that note does.
            if (mCaseData.SupportCase.PrimaryRelationship.Children.Count > 0 &&
                mCaseData.OptResultComposite.OptimalExemptionReleases.Releases > 0)
            {
                rval.Append(" with tax-optimized dependent exemption transfers");
            }
            return rval.ToString();

        }
    }
}
