/*
 * Builds a PDF grid of child or spousal support across pairs of bonus or overtime amounts.
 * Generate runs the base setup, starts a section and adds one top-level outline, then addDataToDoc
 * runs the two-way calculation once and shares its results with every table. For each included
 * support type a change table is added, then a totals table, each on a new page with its own
 * bookmark under that outline. The p2 amounts run down the rows and the p1 amounts run across the
 * columns. A table too wide or too long for its page continues on extra pages, with column
 * overflow written before row overflow.
 */
using System;
using System.Collections.Generic;
using west.util;
using west.support;
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
namespace west.reports
{
    /// <summary>
    /// Grid of child or spousal support across pairs of bonus or overtime amounts: rows follow p2's
    /// amount, columns follow p1's.
    /// </summary>
    class TwoWayBonusReport : BonusReportBase
    {
        /// <summary>
        /// Chooses which fields of each detail are read: CS reads the Cs fields and titles the
        /// table "Child", SS reads the Ss fields and uses the spousal support method in the title.
        /// </summary>
        private enum SupportType
        {
            CS,
            SS
        }
        /// <summary>
        /// Delta reads the *Delta value and payer and titles the table "Change in"; Total reads the
        /// plain value and payer and titles it "Total".
        /// </summary>
        private enum ResultMode
        {
            Total,
            Delta
        }
        /// <summary>
        /// Set in Generate before any table is built, because every table's bookmark is attached to
        /// it.
        /// </summary>
        private Outline mReportOutline;


        public TwoWayBonusReport(CaseReportComposite data, string dmver, string caseFilepath, west.TimePeriod reportPeriod)
            : base(data, dmver, caseFilepath, data.p1.Partner, reportPeriod)
        {
            this.init();
        }

        private void init()
        {
            this.mDefaultVSpacing = 7F;
            this.mDefaultColWidths = new float[] { 351.36F, 94.32F, 94.32F };
            this.mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color };

            this.mHeaderSectionFontSize = 9;
        }

        /// <summary>
        /// The order matters: the base setup comes first, then the template section and the
        /// outline, and the tables come last because their bookmarks need mReportOutline.
        /// </summary>
        public override void Generate(ceTe.DynamicPDF.Document doc)
        {
            base.Generate(doc);
            Template tmpl = createFormTemplate(Title);
            doc.Sections.Begin(tmpl);

            this.mReportOutline = this.mDocumentOutline.ChildOutlines.Add(Title);

            this.addDataToDoc(doc);
        }
        public override String ReportName { get {return this.Title;} }

        private string Title
        {
            get
            {
                // A Monthly period gives the overtime title and any other period gives the bonus
                // title; the same string names the template, the outline and ReportName.
                return (mReportPeriod == TimePeriod.Monthly) ? "Two-way Monthly Overtime Wages Report" : "Two-way Annual Bonus Wages Report";
            }
        }

        private void addDataToDoc(Document doc)
        {
            // The full calculation runs before the cancellation check, so a cancelled worker still
            // waits for it, but no tables are added.
            List<TwoWayBonusSupportDetails> details = this.Calculator.CalculateTwoWay();
            if (this.WorkerThread != null && this.WorkerThread.CancellationPending)
                return;
            // Each included support type gets a change table followed by a totals table.
            if (this.mCaseData.IncludeChildSupport)
            {
                this.addTable(doc, details, SupportType.CS, ResultMode.Delta);
                this.addTable(doc, details, SupportType.CS, ResultMode.Total);                
            }
            if (this.mCaseData.IncludeSpousalSupport)
            {
                this.addTable(doc, details, SupportType.SS, ResultMode.Delta);
                this.addTable(doc, details, SupportType.SS, ResultMode.Total);
            }
        }

        /// <summary>
        /// Builds one complete table on a new page; it is called up to four times, so only the
        /// first call can get the full first-page header.
        /// </summary>
        private void addTable(Document doc, List<TwoWayBonusSupportDetails> details, SupportType supportType, ResultMode resultMode)
        {
            Page pg = null;
            Table tbl = null;
            if (this.ReportPageCount == 0)
                pg = this.addFirstPage(doc, this.Title, mCaseData.Year.ToString() + " " + mReportPeriod.ToString(), true, out tbl);
            else
                pg = this.addPage(doc, out tbl);

            // Example: Delta with CS gives "Change in Child Support"; Total with SS gives "Total "
            // plus the spousal method plus " Spousal Support".
            string tableTitle = String.Format("{0} {1} Support", (resultMode == ResultMode.Delta ? "Change in" : "Total"), (supportType == SupportType.CS ? "Child" : this.mCaseData.SpousalSupportMethod + " Spousal"));

            pg.Elements.Add(new Bookmark(tableTitle, 0F, 0F, this.mReportOutline));

            // Double spacing leaves room between the page header and the two-line title.
            float top = tbl.Y + tbl.Height + this.mDefaultVSpacing + this.mDefaultVSpacing;

            FormattedTextArea ta1 = this.addTableTitle(pg, top, tableTitle);

            float curY = ta1.Y + ta1.Height + this.mDefaultVSpacing;

            // The table gets all the space down to the footer, and anything beyond it becomes
            // overflow.
            float height = this.mFooterTop - curY - this.mDefaultVSpacing;
            tbl = new Table(0f, curY, pg.Dimensions.Body.Width, height);
            // Both header rows and the p2 amount column repeat on overflow pages.
            tbl.RepeatColumnHeaderCount = 2;
            tbl.RepeatRowHeaderCount = 1;
            // Assumes every entry has the same p1 amount list as the first one, and that details
            // is not empty, otherwise this throws.
            TwoWayBonusSupportDetails first = details[0];

            // A 90-point column holds p2's amounts, then each p1 amount gets 54 points; eight
            // amounts take 90 + 432 = 522 points.
            tbl.Columns.Add(90F);
            for (int i = 0; i < first.P1BonusDetailList.Count; i++)
            {
                tbl.Columns.Add(54F);
            }

            //  it's all a matter of perspective now, so just present
            // it this way so that it's all on one scree
            string firstLine = String.Format("{0}'s Gross {1} Wages", "{0}", BonusOrOvertimeString);
            Row r = tbl.Rows.Add();
            // firstLine keeps a literal "{0}" after the first format, so this second format puts
            // in p2's name; the same template is reused for p1 below.
            Cell c = r.Cells.Add(String.Format(firstLine, this.mCaseData.p2.NameOrRole), Font.TimesBold, 12f);
            c.Align = CellAlign.Right;
            // Spanning two rows lets p2's label fill the corner above the p2 amount column, so the
            // second header row starts in the first amount column.
            c.RowSpan = 2;
            Cell c2 = r.Cells.Add(String.Format(firstLine, mCaseData.p1.NameOrRole), Font.TimesBold, 12f);
            c2.Align = CellAlign.Right;
            // The header span is capped at the columns visible on this page, so it doesn't run
            // past the page edge.
            c2.ColumnSpan = Math.Min(first.P1BonusDetailList.Count, tbl.GetVisibleColumnCount() - 1);

            // Second header row, holding the p1 amounts that head each value column.
            Row r2 = tbl.Rows.Add();
            foreach (BonusSupportDetails bsd in first.P1BonusDetailList)
            {
                r2.Cells.Add(bsd.Bonus.ToString("#,0")).Align = CellAlign.Center;
            }

            // One row per p2 amount; its cells follow that entry's own p1 list in order.
            foreach (TwoWayBonusSupportDetails twb in details)
            {
                Row r3 = tbl.Rows.Add();
                r3.Cells.Add(twb.P2Bonus.ToString("#,0")).Align = CellAlign.Center;
                foreach (BonusSupportDetails bsd in twb.P1BonusDetailList)
                {
                    // With no payer the value stays black Helvetica.
                    decimal val = 0M;
                    RgbColor valColor = RgbColor.Black;
                    Font valFont = Font.Helvetica;
                    Partner resultsPayer = null;
                    if (supportType == SupportType.CS)
                    {
                        val = (resultMode == ResultMode.Delta) ? bsd.CsDelta : bsd.Cs;
                        resultsPayer = (resultMode == ResultMode.Delta) ? bsd.CsDeltaPayer : bsd.CsPayer;
                    }
                    else
                    {
                        val = (resultMode == ResultMode.Delta) ? bsd.SsDelta : bsd.Ss;
                        resultsPayer = (resultMode == ResultMode.Delta) ? bsd.SsDeltaPayer : bsd.SsPayer;
                    }
                    // Blue marks a cost to p1, red italic a cost to p2, and black with no payer;
                    // the sign is dropped because the color already shows direction.
                    if (resultsPayer != null)
                    {
                        if (resultsPayer.Id == mCaseData.p1.Id)
                        {
                            valColor = RgbColor.Blue;
                        }
                        else
                        {
                            valColor = RgbColor.Red;
                            valFont = Font.HelveticaOblique;
                        }
                    }
                    // Font is set to TimesBold here and then replaced by valFont right after.
                    Cell cell = r3.Cells.Add(this.display(Math.Abs(val)), Font.TimesBold, 12f);
                    cell.Align = CellAlign.Right;
                    cell.TextColor = valColor;
                    cell.Font = valFont;
                }
            }
            pg.Elements.Add(tbl);


            // Each pass prints every column overflow, then moves on to the rows that still remain.
            ceTe.DynamicPDF.PageElements.Table tmpTbl = tbl;
            // The loop runs at least once so overflow is always checked. It ends when no rows
            // remain, and each pass handles the column overflow of the rows handed back by the
            // pass before.
            do
            {
                tmpTbl = this.writeOverflow(doc, pg, tmpTbl, tableTitle);
            }
            while (tmpTbl != null);
        }

        /// <summary>
        /// Adds a centred title and a one-line color legend naming each partner. The area keeps its
        /// fixed 30-point height, and callers place the table directly below it.
        /// </summary>
        protected FormattedTextArea addTableTitle(Page pg, float top, string tableTitleText)
        {
            String titleText = "<P Align='center' SpacingAfter='0'><FONT PointSize='12'>" + tableTitleText + "</FONT></P>" +
                "<P Align='center' SpacingAfter='0'><FONT PointSize='8'><FONT Color=\"#0000FF\">Blue is a cost to " + mCaseData.p1.NameOrRole + ".</FONT> <FONT Color=\"#FF0000\"><I>Red italic is a cost to " + mCaseData.p2.NameOrRole + "</I></FONT></P>";

            FormattedTextArea result = new FormattedTextArea(
                titleText,
                pg.Dimensions.LeftMargin,
                top,
                pg.Dimensions.Body.Width,
                30f,
                new FormattedTextAreaStyle(this.mDefaultFontFamily, 12f, false));
            pg.Elements.Add(result);
            return result;
        }


        /// <summary>
        /// Each page of columns that did not fit gets its own continuation page, following the
        /// chain until none are left. It then returns the rows that did not fit, already placed on
        /// a new page, so the caller can handle their column overflow on the next pass.
        /// </summary>
        protected ceTe.DynamicPDF.PageElements.Table writeOverflow(ceTe.DynamicPDF.Document doc, Page origPg, ceTe.DynamicPDF.PageElements.Table tbl, string tableTitle)
        {
            //  check columns first
            for (ceTe.DynamicPDF.PageElements.Table overflowCols = tbl.GetOverflowColumns(); overflowCols != null; overflowCols = overflowCols.GetOverflowColumns())
            {
                addContinuationTablePage(doc, origPg, overflowCols, tableTitle);
            }

            tbl = tbl.GetOverflowRows();
            if (tbl != null)
            {
                this.addContinuationTablePage(doc, origPg, tbl, tableTitle);
            }
            return tbl;
        }


        /// <summary>
        /// Adds a page with the standard header, the table title marked "cont'd" and the overflow
        /// table below it, sized down to the footer.
        /// </summary>
        protected void addContinuationTablePage(ceTe.DynamicPDF.Document doc, Page origPg, ceTe.DynamicPDF.PageElements.Table overflow, string tableTitleText)
        {
            ceTe.DynamicPDF.PageElements.Table hdr = null;
            Page pg = addPage(doc, out hdr);

            // Double spacing matches the gap above the title on the table's first page.
            float top = hdr.Y + hdr.Height + 2 * this.mDefaultVSpacing;
            FormattedTextArea ta1 = this.addTableTitle(pg, top, tableTitleText + ", cont'd");

            // The overflow table is moved and resized for this page, because it still holds the
            // position and height it had on the page it came from.
            overflow.Y = ta1.Y + ta1.Height + this.mDefaultVSpacing;
            overflow.Height = this.mFooterTop - overflow.Y - this.mDefaultVSpacing;

            pg.Elements.Add(overflow);
        }
    }

}
