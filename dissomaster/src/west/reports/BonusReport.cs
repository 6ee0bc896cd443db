/*
 * Builds a PDF report that shows, for one partner, how each row of bonus or overtime income
 * changes child and spousal support. Generate lets the base class do its setup first, then opens a
 * section on a template titled by Title. It then runs addDataToDoc, which asks Calculator for the
 * rows and checks for cancellation before anything is drawn. After that it writes the first page
 * with its header and legend, fills a seven-column table, and moves any rows that do not fit onto
 * continuation pages. The period chosen at construction sets the title, the Overtime/Bonus wording
 * and, through the base class, how amounts are converted.
 */
using System;
using System.Collections.Generic;
using west.util;
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
using Fonts = ceTe.DynamicPDF.Font;
using System.Drawing;
using Color = ceTe.DynamicPDF.Color;

namespace west.reports
{
    class BonusReport : BonusReportBase
    {
        public BonusReport(CaseReportComposite data, String dmver, String caseFilepath,
            Partner tgtPartner, TimePeriod reportPeriod)
            : base(data, dmver, caseFilepath, tgtPartner, reportPeriod)
        {
            init();
        }

        /// <summary>
        /// Sets the layout defaults. The three column widths add up to 540pt (351.36 + 94.32 +
        /// 94.32): a description column, then a column tinted with the P1 colour and one tinted
        /// with the P2 colour.
        /// </summary>
        private void init()
        {
            this.mDefaultVSpacing = 7f;
            this.mDefaultColWidths = new float[] { 351.36f, 94.32f, 94.32f };
            this.mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };
            this.mHeaderSectionFontSize = 9f;
        }


        /// <summary>
        /// The base call must come first. The section template is begun next so that the pages
        /// added afterwards, including overflow pages, belong to a section built on the form
        /// template.
        /// </summary>
        public override void Generate(Document doc)
        {
                     base.Generate(doc);

            Template tmpl = createFormTemplate(Title);
            doc.Sections.Begin(tmpl);

            addDataToDoc(doc);
        }

        /// <summary>
        /// Monthly gives "&lt;name or role&gt; Monthly Overtime Wages Report" and any other period
        /// gives the Annual Bonus wording. The same string is used for the outline entry, the
        /// first-page title and every continuation title.
        /// </summary>
        protected virtual String Title
        {
            get
            {
                return base.mCaseData.SupportCase.NameOrRole(mTargetPartner) + " " +
                        (mReportPeriod == TimePeriod.Monthly ? "Monthly Overtime Wages Report" : "Annual Bonus Wages Report");
            }
        }

        /// <summary>
        /// Replaces the base class's name pattern with the full title.
        /// </summary>
        public override String ReportName
        {
            get
            {
                return Title;
            }
        }

        protected virtual String VariableText
        {
            get
            {
                if (mReportPeriod == TimePeriod.Monthly)
                    return "Overtime";
                return "Bonus";
            }
        }

        protected virtual String getCsText()
        {
            return "CS";
        }

        protected virtual String getSsText()
        {
            return "SS";
        }

        protected virtual String ChildSupport()
        {
            return "Child Support";
        }

        protected virtual String SpousalSupport()
        {
            return "Spousal Support";
        }

        /// <summary>
        /// Builds three centred 8pt paragraphs. The first explains the R marker; the next two
        /// explain the CS% and SS% columns, filling in the Overtime/Bonus word and the support
        /// names from the overridable helpers.
        /// </summary>
        protected virtual String GetLegendText()
        {
            return String.Format("<P Align='center' SpacingAfter='0'>" +
                       "<FONT PointSize='8'>\"R\" denotes that {0} is a recipient for the corresponding support</FONT>",
                       mCaseData.SupportCase.NameOrRole(mTargetPartner)) +

                   String.Format("<P Align='center' SpacingAfter='0'><FONT PointSize='8'>" +
                       "\"{0}%\" is the percentage of {1} paid as additional {2}</FONT>", getCsText(), VariableText, ChildSupport()) +
                       String.Format("<P Align='center' SpacingAfter='0'><FONT PointSize='8'>" +
                       "\"{0}%\" is the percentage of {1} paid as additional {2}</FONT>", getSsText(), VariableText, SpousalSupport());
        }

        /// <summary>
        /// Subtitle for the first page: the case year, a space, then the string form of the period.
        /// </summary>
        protected virtual String YearString()
        {
            return mCaseData.Year + " " + mReportPeriod;
        }

        private void addDataToDoc(Document doc)
        {
            Page page = null;
            Table hdr = null;

            String cs = getCsText();
            String ss = getSsText();
            // Adds the report's outline entry before any page exists, so the bookmark that
            // addFirstPage adds under mDocumentOutline has a place to go.
            mDocumentOutline.ChildOutlines.Add(Title);
            // Page 1

            List<BonusSupportDetails> details = Calculator.Calculate();
            // Calculate runs before any page is added, so when the worker is cancelled this method
            // returns without adding any pages.
            if (WorkerThread.CancellationPending)
            {
                return;
            }

            page = addFirstPage(doc, Title, YearString(), true, out hdr);

            // Legend Text
            String legendTxt = GetLegendText();
            // The legend starts two spacing units below the header, which is 14pt with the 7pt
            // default set in init.
            float yPos = hdr.Y + hdr.Height + 2 * mDefaultVSpacing;

            // The legend area has a fixed height of 50pt and a 12pt base style; the paragraphs
            // inside it set their own 8pt size.
            FormattedTextArea txt = new FormattedTextArea(legendTxt,
                page.Dimensions.LeftMargin, yPos, page.Dimensions.Body.Width, 50, new FormattedTextAreaStyle(mDefaultFontFamily, 12, false));
            page.Elements.Add(txt);

            // Table
            yPos = txt.Y + txt.Height + mDefaultVSpacing;
            // The table height runs from its top down to the footer, less one spacing unit. Rows
            // beyond that height become overflow rows.
            float theight = mFooterTop - yPos - mDefaultVSpacing;
            Table tbl = new Table(0, yPos, page.Dimensions.Body.Width, theight);
            // Seven columns making 522pt, which fits the body width. Each header cell sits above
            // one of them, so the header row has seven cells against seven data columns.
            tbl.Columns.Add(90);
            tbl.Columns.Add(54);
            tbl.Columns.Add(72);
            tbl.Columns.Add(54);
            tbl.Columns.Add(72);
            tbl.Columns.Add(90);
            tbl.Columns.Add(90);

            Row row = tbl.Rows.Add();
            // Header row: one bold, centred caption per column. The spousal support method name is
            // placed in front of the two SS captions.
            row.Cells.Add(mCaseData.SupportCase.NameOrRole(mTargetPartner) + "'s Gross " + VariableText, Fonts.TimesBold, 12.0F).Align = CellAlign.Center;
            row.Cells.Add(String.Format("Basic {0}%", cs), Fonts.TimesBold, 12.0F).Align = CellAlign.Center;
            row.Cells.Add(String.Format("Basic {0}", cs), Fonts.TimesBold, 12.0F).Align = CellAlign.Center;
            row.Cells.Add(mCaseData.SpousalSupportMethod + String.Format(" {0}%", ss), Fonts.TimesBold, 12.0F).Align = CellAlign.Center;
            row.Cells.Add(mCaseData.SpousalSupportMethod + String.Format(" {0}", ss), Fonts.TimesBold, 12.0F).Align = CellAlign.Center;
            Cell c = row.Cells.Add(String.Format("Total Basic {0}", cs), Fonts.TimesBold, 12.0F); c.Align = CellAlign.Center;
            Cell c1 = row.Cells.Add(String.Format("Total {0}", ss), Fonts.TimesBold, 12.0F); c1.Align = CellAlign.Center;
            c1.ColumnSpan = 1;

            foreach (var detail in details)
            {
                // Both percentages stay 0 when the bonus is zero, which also keeps
                // calculateDeltaPercentage from dividing by zero.
                decimal csPct = 0;
                decimal ssPct = 0;

                if (detail.Bonus != 0)
                {
                    csPct = calculateDeltaPercentage(detail.CsDelta, detail.Bonus);
                    ssPct = calculateDeltaPercentage(detail.SsDelta, detail.Bonus);
                }

                row = tbl.Rows.Add();
                // The bonus is formatted as given, not passed through display, so 12345.6 prints
                // as 12,346. The other columns show magnitudes only, because Math.Abs drops the
                // sign.
                row.Cells.Add(detail.Bonus.ToString("#,0"), Fonts.TimesBold, 12.0F).Align = CellAlign.Right;
                row.Cells.Add(Math.Abs(csPct).ToString("0.00"), Fonts.TimesBold, 12.0F).Align = CellAlign.Right;
                row.Cells.Add(display(Math.Abs(detail.CsDelta)), Fonts.TimesBold, 12.0F).Align = CellAlign.Right;
                row.Cells.Add(Math.Abs(ssPct).ToString("0.00"), Fonts.TimesBold, 12.0F).Align = CellAlign.Right;
                row.Cells.Add(display(Math.Abs(detail.SsDelta)), Fonts.TimesBold, 12.0F).Align = CellAlign.Right;

                // Each of the last two cells holds a borderless nested table, 90pt wide (72 + 18),
                // so the total can sit right-aligned with an R marker in the narrow column beside
                // it.
                Table childTable = new Table(0, 0, 90, 0);
                childTable.BorderWidth = 0f;
                childTable.Columns.Add(72);
                childTable.Columns.Add(18);
                childTable.Padding = 0;
                Row childRow = childTable.Rows.Add();

                childRow.Cells.Add(display(Math.Abs(detail.Cs)), Fonts.TimesBold, 12.0F).Align = CellAlign.Right;
                // R appears only when a payer is set and that payer is not the target partner,
                // meaning the target receives this support. When no payer is set, the cell is left
                // blank.
                childRow.Cells.Add(detail.CsPayer != null && detail.CsPayer.Id != mTargetPartner.Id ? "R" : "", Fonts.TimesBold, 12.0F).Align = CellAlign.Left;
                row.Cells.Add(childTable);

                Table sTable = new Table(0, 0, 90, 0);
                sTable.BorderWidth = 0f;
                sTable.Columns.Add(72);
                sTable.Columns.Add(18);
                sTable.Padding = 0;
                Row sRow = sTable.Rows.Add();

                sRow.Cells.Add(display(Math.Abs(detail.Ss)), Fonts.TimesBold, 12.0f).Align = CellAlign.Right;
                sRow.Cells.Add(detail.SsPayer != null && detail.SsPayer.Id != mTargetPartner.Id ? "R" : "", Fonts.TimesBold, 12.0F).Align = CellAlign.Left;
                row.Cells.Add(sTable);
            }

            page.Elements.Add(tbl);
            // GetOverflowRows returns the rows that did not fit, or null. Each pass puts one such
            // chunk on a new page and then asks that chunk for its own overflow, so the loop ends
            // once every row has been placed.
            for (Table overflowPageElement = tbl.GetOverflowRows(); overflowPageElement != null; overflowPageElement = overflowPageElement.GetOverflowRows())
            {
                Table header = null;
                Page newPage = addPage(doc, out header);

                yPos = header.Y + header.Height + mDefaultVSpacing;

                // Each continuation page gets a centred "<Title>, cont'd" line below its header.
                // The overflow table is then moved under that line and sized to stop one spacing
                // unit above the footer.
                TextArea title = new TextArea(Title + ", cont'd", page.Dimensions.LeftMargin, yPos, page.Dimensions.Body.Width, 10, Fonts.TimesBold);
                title.Align = TextAlign.Center;
                newPage.Elements.Add(title);

                overflowPageElement.Y = title.Y + title.Height + mDefaultVSpacing;
                overflowPageElement.Height = mFooterTop - overflowPageElement.Y - mDefaultVSpacing;

                newPage.Elements.Add(overflowPageElement);
            }
        }
    }
}
