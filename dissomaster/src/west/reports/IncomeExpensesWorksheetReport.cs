/*
 * Builds the income and expense worksheet PDF for two parties. Generate runs the base setup,
 * begins a document section on a form template, and adds a first page with a header table. It then
 * stacks the numbered sections one below another, each at the previous section's Bottom plus the
 * spacing set in init. Each party's figures come from P1 and P2 and mostly go through
 * dollarFormat. Filing status, exemption counts, child counts and time percentages are shown as
 * text or numbers instead. The section numbers follow the form, and some numbers are skipped.
 */
using System.Drawing;
using System.Linq;
using System.Web;
using ceTe.DynamicPDF.PageElements;

namespace west.reports
{
    /// <summary>
    /// Lays out each party's income, tax, deduction, child and expense figures as a court
    /// worksheet, one row per line item with a column for each party.
    /// </summary>
    class IncomeExpensesWorksheetReport : Report
    {
        /// <summary>
        /// The constructor hands the case data, version string and file path to the base, then
        /// calls init, so the layout values are set before Generate can run.
        /// </summary>
        public IncomeExpensesWorksheetReport(west.util.CaseReportComposite data, string dmver, string caseFilepath)
            : base(data, dmver, caseFilepath)
        {
            // init runs after the base constructor has finished, so the spacing, widths, colors
            // and heading size set there are the values every addSection call in Generate reads.
            init();
        }

        /// <summary>
        /// Three columns: label 351.36 plus two party columns of 94.32 each, 540 points in all, so
        /// a one-column section can span Sum() of these widths.
        /// </summary>
        private void init()
        {
            // Seven points of space go between the header table and section 1, and between each
            // pair of sections. For example, a section whose Bottom is 300 puts the next section
            // at 307.
            mDefaultVSpacing = 7f;
            // Every section except section 4 reuses this array. Sections 1 and 3 give the party
            // names as second and third header texts. Sections 5, 6, 7 and 10 give only one header
            // text with the same three widths, while their rows still fill all three columns.
            mDefaultColWidths = new float[] { 351.36f, 94.32f, 94.32f };
            // The label column gets no color; the party columns take the same colors as the party
            // names in the headers, so each figure lines up visually with its party.
            mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            // This report and the program settings report both use 9 points here.
            mHeaderSectionFontSize = 9f;
        }

        // REPORT GENERATOR *********************************************************************************

        public override void Generate(ceTe.DynamicPDF.Document doc)
        {
            // The base setup has to run before the template and the first page are added, because
            // both read state that this call prepares.
            base.Generate(doc);

            // Add the form template to the top of the document.
            ceTe.DynamicPDF.Template baseTemplate = base.createFormTemplate(string.Format("Income and Expense Declaration Worksheet ({0})", PeriodStr));
            // Beginning the section with the template puts the form header on every page that is
            // added to this section afterwards.
            doc.Sections.Begin(baseTemplate);

            // page holds the first page and is passed to sections 1 through 10. Sections 16, 18
            // and 19 are given the Page of the section before them instead, so each follows onto
            // whichever page that section reached. Section 4 has no rows and one column of the
            // summed 540 point width, so only its heading is printed.
            ceTe.DynamicPDF.Page page;
            // The table is read only once, for its Y and Height; addFirstPage fills it through the
            // out parameter.
            Table table;
            // dy holds only the Y where section 1 starts; every later section takes its Y from the
            // Bottom of the section above it.
            float dy;

            // The table comes back through the out parameter so the first section can be placed
            // directly below it, at its Y plus its Height.
            page = addFirstPage(doc, "Income and Expense Declaration Worksheet", string.Format("{0}, {1}", mCaseData.Year, PeriodStr.ToUpper()), true, out table);
            // For example, a header table at Y 100 with Height 60 gives dy 160, and section 1 then
            // starts at 167. Section 1 opens with a row that has only a label cell, which heads
            // the four wage rows indented beneath it.
            dy = table.Y + table.Height;

            // Party names are put into the FONT markup without encoding, unlike the filing status
            // values further down.
            string p1Header = string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[0].NameOrRole, mDefaultP1Color);
            // Both headers are built once and reused in sections 1 and 3. In section 6, line a
            // adds three values per party; for example, dividends of 100, taxable interest of 50
            // and tax-exempt interest of 25 show as 175. In section 16, line a puts the count from
            // P2.CustodialSupportChildren in the first party's column and P1's count in the
            // second, matching the label about children with the other parent. Line b rounds
            // TimeWithNcKids with N0, so 33.6 shows as 34%.
            string p2Header = string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[1].NameOrRole, mDefaultP2Color);

            // Section 1
            Section s1 = addSection(doc, page, dy + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] {"1. Employment", p1Header, p2Header }, mDefaultColColors),
                new string[][] {
                    new string[] { "<p indent=10>h. I get paid (gross, before taxes)</p>" },
                    new string[] { "<p indent=20>per year</p>", dollarFormat(P1.AnnualWages), dollarFormat(P2.AnnualWages) },
                    new string[] { "<p indent=20>per month</p>", dollarFormat(P1.MonthlyWages), dollarFormat(P2.MonthlyWages) },
                    new string[] { "<p indent=20>per week</p>", dollarFormat(P1.WeeklyWages), dollarFormat(P2.WeeklyWages) },
                    new string[] { "<p indent=20>per hour</p>", dollarFormat(P1.WageHourlyRate), dollarFormat(P2.WageHourlyRate) }
                }); // Section1

            // Section 3
            Section s3 = addSection(doc, page, s1.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths,
                    new string[] { "3. Tax Information", p1Header, p2Header },
                    mDefaultColColors),
                    new string[][] {
                        new string[] { "<p indent=10>b. Filing status</p>", HttpUtility.HtmlEncode(P1.AnnotatedFilingStatus), HttpUtility.HtmlEncode(P2.AnnotatedFilingStatus) },
                        new string[] { "<p indent=10>d. Number of exemptions</p>", P1.SuperExemptions.ToString(), P2.SuperExemptions.ToString() }
                    }); // Section3

            // Section 4
            Section s4 = addSection(doc, page, s3.Bottom + mDefaultVSpacing, new ColInfo(new float[] { mDefaultColWidths.Sum() }, new string[] {
                    "4. Other party's income (For other party's gross monthly income, please see line 1h above.)" }, mDefaultColColors),
                    new string[][] { }); // Section4

            // Section 5
            Section s5 = addSection(doc, page, s4.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] { "5. Income" }, mDefaultColColors),
                    new string[][] {
                new string[] { "<p indent=10>a. Salary or wages (gross, before taxes)</p>", dollarFormat(P1.AnnualWages), dollarFormat(P2.AnnualWages) },
                new string[] { "<p indent=10>e. Spousal Support (a) this marriage</p>", dollarFormat(P1.MaritalSupportOutReceived), dollarFormat(P2.MaritalSupportOutReceived) },
                new string[] { "<p indent=10>f. Partner Support (a) this marriage</p>", dollarFormat(P1.RDPSupportReceived), dollarFormat(P2.RDPSupportReceived) },
                new string[] { "<p indent=10>h. Social Security income (not SSI)</p>", dollarFormat(P1.SocialSecurityBenefits), dollarFormat(P2.SocialSecurityBenefits) },
                new string[] { "<p indent=10>h. Unenployment compensation</p>", dollarFormat(P1.UnemploymentCompensation), dollarFormat(P2.UnemploymentCompensation) }
                    }); //Section5

            // Section 6
            Section s6 = addSection(doc, page, s5.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] { "6. Investment Income" }, mDefaultColColors),
                    new string[][] {
                new string[] { "<p indent=10>a. Dividends/Interest</p>", dollarFormat(P1.OrdinaryDividends + P1.TaxableInterest + P1.TaxExemptInterest), dollarFormat(P2.OrdinaryDividends + P2.TaxableInterest + P2.TaxExemptInterest) },
                new string[] { "<p indent=10>e. Rental property income</p>", dollarFormat(P1.RentalIncome), dollarFormat(P2.RentalIncome) }
                    }); //Section6

            // Section 7
            Section s7 = addSection(doc, page, s6.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths,
                    new string[] { string.Format("7. Income from self-employment, after business expenses for all businesses ({0})", mCaseData.DisplayPeriod) }, mDefaultColColors),
                    new string[][] {
                new string[] { "<p indent=10>a. Self-employment</p>", dollarFormat(P1.SelfEmployedIncome), dollarFormat(P2.SelfEmployedIncome) },
                    }); //Section7

            // Section 10
            Section s10 = addSection(doc, page, s7.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths,
                    new string[] { "10. Deductions" }, mDefaultColColors),
                    new string[][] {
                        new string[] { "<p indent=10>a. Required union dues</p>", dollarFormat(P1.RequiredUnionDues), dollarFormat(P2.RequiredUnionDues) },
new string[] { "<p indent=10>b. Required retirement payments</p>", dollarFormat(P1.MandatoryRetirementContributions), dollarFormat(P2.MandatoryRetirementContributions) },
new string[] { "<p indent=10>c. Medical, etc., and other HI premiums</p>", dollarFormat(P1.HealthInsuranceWageDed), dollarFormat(P2.HealthInsuranceWageDed) },
new string[] { "<p indent=10>d. Child support for children from other relationships</p>", dollarFormat(P1.ChildSupportOutPaid), dollarFormat(P2.ChildSupportOutPaid) },
new string[] { "<p indent=10>e. Spousal support paid by court order from a different marriage</p>", dollarFormat(P1.MaritalSupportOutPaid), dollarFormat(P2.MaritalSupportOutPaid) },
new string[] { "<p indent=10>f. Necessary job-related expenses</p>", dollarFormat(P1.JobRelatedExpenses), dollarFormat(P2.JobRelatedExpenses) }
                    }); //Section10

            // Section #16
            Section s16 = addSection(doc, s10.Page, s10.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths,
                    new string[] { "16. Number of children" }, mDefaultColColors),
                    new string[][] {
                        new string[] {
                            "<p indent=10>a. Number of children under age 18 with the other parent in this case</p>",
                            P2.CustodialSupportChildren.Count.ToString(),
                            P1.CustodialSupportChildren.Count.ToString()
                        },
                        new string[] {
                            "<p indent=10>b. Percentage of time spent with parent</p>",
                            string.Format("{0}%", P1.TimeWithNcKids.ToString("N0")),
                            string.Format("{0}%", P2.TimeWithNcKids.ToString("N0"))
                        }
                    }); // Section16

            // Section 18
            Section s18 = addSection(doc, s16.Page, s16.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths, 
                    new string[] { "18. Additional expenses" }, mDefaultColColors),
                    new string[][] {
                        new string[] {
                            "<p indent=10>a. Child care so I can work or get job training</p>",
                            dollarFormat(P1.ChildCareAddons),
                            dollarFormat(P2.ChildCareAddons)
                        },
                        new string[] {
                            "<p indent=10>b. Children's health care not covered by insurance</p>",
                            dollarFormat(P1.UninsuredHealthAddons),
                            dollarFormat(P2.UninsuredHealthAddons)
                        },
                        new string[] {
                            "<p indent=10>c. Travel expenses for visitation</p>",
                            dollarFormat(P1.TravelAddons),
                            dollarFormat(P2.TravelAddons)
                        }

                    }); // Section18

            // Section 19
            Section s19 = addSection(doc, s18.Page, s18.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths,
                    new string[] { "19. Special Hardships" }, mDefaultColColors),
                    new string[][] {
                        new string[] {
                            "<p indent=10>a. Extraordinary health expenses</p>",
                            dollarFormat(P1.ExtraordinaryHealthExpenses),
                            dollarFormat(P2.ExtraordinaryHealthExpenses)
                        },
                        new string[] {
                            "<p indent=10>b. Major losses not covered by insurance</p>",
                            dollarFormat(P1.UninsuredCatastrophicLosses),
                            dollarFormat(P2.UninsuredCatastrophicLosses)
                        }

                    }); // Section19
        } // END OF Report Generation
    } // END OF Report
}
