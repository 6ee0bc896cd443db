/*
 * Builds the program settings PDF for a case. Generate runs the base setup, begins a section on a
 * "Program Settings" form template and adds a first page with a header table. It then stacks five
 * sections, each at the previous section's Bottom plus the spacing from init. The child support
 * and spousal support sections show case-wide values in two columns, a 351.36 label and a 188.64
 * value column that together fill the 540 point width. The three tax sections use a single
 * DataLineGenerator to build one row per setting, with a value column for each party.
 */
using System.Drawing;
using ceTe.DynamicPDF.PageElements;
using west.util;
using west.support.state;

namespace west.reports
{
    /// <summary>
    /// Summary of the case's calculation settings: child support and spousal support options, then
    /// the tax switches for each party.
    /// </summary>
    class ProgramSettingsReport : DissomasterReportBase
    {
        /// <summary>
        /// The base constructor receives the case data, version string and path; init then sets the
        /// layout values that Generate reads.
        /// </summary>
        public ProgramSettingsReport(west.util.CaseReportComposite data, string dmver, string caseFilepath)
            : base(data, dmver, caseFilepath) {
            // init runs after the base constructor, so the spacing, widths, colors and heading
            // size set there are the ones used by every addSection call below.
            init();
        }

        /// <summary>
        /// Same layout as the worksheet: a 351.36 label column plus two 94.32 party columns, 540 in
        /// total.
        /// </summary>
        private void init()
        {
            // Seven points of space go below the header table and between sections. For example, a
            // section ending at Y 412 puts the next one at 419.
            mDefaultVSpacing = 7f;
            // Only sections 3 to 5 use these three widths. Sections 1 and 2 pass their own two
            // widths, 351.36 and 188.64, so the value column covers the space both party columns
            // take here.
            mDefaultColWidths = new float[] { 351.36f, 94.32f, 94.32f };
            // Sections 1 and 2 pass null in place of this array; only the three tax sections,
            // which have a column per party, use these colors.
            mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            // This is the same 9 point heading size the income and expense worksheet uses.
            mHeaderSectionFontSize = 9f;
        }

        // REPORT GENERATOR *********************************************************************************

        public override void Generate(ceTe.DynamicPDF.Document doc)
        {
            // The base Generate must run first; the composites read below come from case data the
            // base holds.
            base.Generate(doc);

            // Add the form template to the top of the document.
            ceTe.DynamicPDF.Template baseTemplate = createFormTemplate("Program Settings");
            // Pages added after this point carry the "Program Settings" form template.
            doc.Sections.Begin(baseTemplate);

            // All five sections are passed this first page. None of them takes the previous
            // section's Page, as the worksheet does from section 16 on.
            ceTe.DynamicPDF.Page page;
            // The table is read only once, for its Y and Height, after addFirstPage fills it
            // through the out parameter.
            Table table;
            // For example, a header table at Y 90 with Height 70 gives dy 160, and section 1 then
            // starts at 167.
            float dy;

            // Sections start below the header table returned by addFirstPage.
            page = addFirstPage(doc, "PROGRAM SETTINGS", "Case Specific", true, out table);
            // In sections 1 and 2, flags go through boolFormat and enum settings through
            // StringEnumerator<T>.ToString. LowIncomeThreshold uses plain ToString with no dollar
            // formatting, and SpousalSupportMethod is placed as it is. Sections 3 to 5 pass an
            // extra true argument to addSection, which sections 1 and 2 leave out.
            dy = table.Y + table.Height;

            // RowHeaderPreserveWs keeps leading whitespace in row labels, so any indentation in a
            // label survives into the PDF.
            DataLineGenerator gen = new DataLineGenerator(mCaseData);
            // One generator serves sections 3, 4 and 5. Setting the flag here, before the first
            // MakeLine call, gives every generated row the same setting. The party header strings
            // in those sections are rebuilt inline each time, with the same FONT markup as the
            // worksheet.
            gen.RowHeaderPreserveWs = true;

            // Section header
            Section s1 = addSection(doc, page, dy + mDefaultVSpacing, new ColInfo(new float[] { 351.36f, 188.64f }, new string[] { "Child Support" }, null),
                new[]
                {
                    new[] {
                        "Include guideline child support",
                        boolFormat(mCaseData.IncludeChildSupport)
                    },
                    new[] {
                        "Fam Code 4055(b)(7) low income adjustment",
                        StringEnumerator<ChildSupportLirAdjustment>.ToString(mCaseData.ChildSupportLirAdjustment)
                    },
                    new[] {
                        "Computation method",
                        StringEnumerator<ChildSupportMethod>.ToString(mCaseData.ChildSupportMethod)
                    },
                    new[] {
                        "Hardship computation method",
                        StringEnumerator<HardshipMethod>.ToString(mCaseData.HardshipMethod)
                    },
                    new[] {
                        "Child care computation method",
                        StringEnumerator<ChildCareMethod>.ToString(mCaseData.ChildCareMethod)
                    },
                    new[] {
                        "Use statutory low income threshold",
                        boolFormat(mCaseData.UseCalculatedLir)
                    },
                    new[] {
                        "User-defined low income threshold",
                        mCaseData.LowIncomeThreshold.ToString()
                    }
                });
            // End Section 1

            // Section Header
            Section s2 = addSection(doc, page, s1.Bottom + mDefaultVSpacing, new ColInfo(new float[] { 351.36f, 188.64f }, new string[] { "Spousal Support" }, null), 
                new string[][] 
                {
                    new string[] {
                        "Include guideline spousal support",
                        boolFormat(mCaseData.IncludeSpousalSupport)
                    },
                    new string[] {
                        "Computation method",
                        mCaseData.SpousalSupportMethod
                    },
                    new string[] {
                        "Method to adjust nets for tax consequences of guideline spousal support",
                        StringEnumerator<SSAdjustmentMethod>.ToString(mCaseData.SSAdjustmentMethod)
                    },
                    new string[] {
                        "Registered domestic partners",
                        boolFormat(mCaseData.IsRdp)
                    },
                    new string[] {
                        "Adjustment to spousal support for child support",
                        StringEnumerator<SSCsAdjustment>.ToString(mCaseData.SSCsAdjustment)
                    }
                });
            // End Section 2

            // Section Header
            Section s3 = addSection(doc, page, s2.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] { "Federal Income Taxes", string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[0].NameOrRole, mDefaultP1Color), string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[1].NameOrRole, mDefaultP2Color) },
                    mDefaultColColors),
                    new string[][]
                    {
                        gen.MakeLine("Include federal income tax", "IncludeFederalTaxes"),
                        gen.MakeLine("Include self-employment tax", "IncludeSet"),
                        gen.MakeLine("Include Social Security", "IncludeSocialSecurity"),
                        gen.MakeLine("Include Medicare", "IncludeMedicare"),
                        gen.MakeLine("Include Earned Income Credit", "IncludeEic"),
                        gen.MakeLine("Include Advanced Earned Income Credit", "IncludeAeic"),
                        gen.MakeLine("Include Child Tax Credit", "IncludeCtc"),
                        gen.MakeLine("Use calculated net investment income tax base", "UseCustomNII"),
                        gen.MakeLine("User-specified annual NII tax base", "MedicareNIIBasis")
                    }, true);

            // End Section 3

            // Section Header
            Section s4 = addSection(doc, page, s3.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] { "State Income Taxes", string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[0].NameOrRole, mDefaultP1Color), string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[1].NameOrRole, mDefaultP2Color) },
                    mDefaultColColors),
                    new string[][] {
                        gen.MakeLine("Include state income tax", "IncludeStateTaxes"),
                        gen.MakeLine("Include CASDI", "IncludeCasdi"),
                        gen.MakeLine("Include Dependency Credit", "IncludeDependentCredit"),
                        gen.MakeLine("Include JCHH Credit", "IncludeJchhCredit"),
                        gen.MakeLine("Include Renter's Credit", "IncludeRentCredit"),
                        gen.MakeLine("Include Child Care Credit", "IncludeCcdc"),
                        gen.MakeLine("Adjustment factor", "StateTaxMultiplier")
                    }, true);
            // End Section 4

            // Section Header
            Section s5 = addSection(doc, page, s4.Bottom + mDefaultVSpacing, new ColInfo(mDefaultColWidths, new string[] { "General Taxes", string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[0].NameOrRole, mDefaultP1Color), string.Format("<FONT Color='{1}'>{0}</FONT>", mCaseData.Partners[1].NameOrRole, mDefaultP2Color) },
                    mDefaultColColors),
                    new string[][] {
                        gen.MakeLine("Spousal support is taxable", "MaritalSupportReceivedIsTaxable"),
                        gen.MakeLine("Spousal support is deductible", "MaritalSupportPaidIsDeductible"),
                        gen.MakeLine("Registered domestic partner support is taxable", "DpSupportReceivedIsTaxable"),
                        gen.MakeLine("Registered domestic partner support is deductible", "DpSupportPaidIsDeductible")
                    }, true);
        }
    }
}
