/*
 * Base class for PDF reports built with DynamicPDF. It holds the case data, layout constants and
 * partner colors, and provides helpers that derived reports call while building pages. Pages come
 * from addFirstPage, which adds a full court-form header or a short title header, and from
 * addPage, which adds a continuation header or an empty one; both count pages. addSection places a
 * header table and a data table, moves to a new page when the section does not fit above the
 * footer, and carries overflow rows onto further pages. createFormTemplate builds the footer, and
 * the static formatting and payment helpers produce colored cell text.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.IO;

using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
using ceTe.DynamicPDF.Imaging;

using NLog;

namespace west.reports
{
    internal class Report
    {
        /// <summary>
        /// Shared by every instance and assigned once, in the static constructor.
        /// </summary>
        protected static NLog.Logger mLogger;

        /// <summary>
        /// Raised only through OnRunning; when no handler is attached, raising is skipped.
        /// </summary>
        public event ReportRunningHandler ReporRunning;

        protected BackgroundWorker mWorkerThread = null;
        /// <summary>
        /// Filled by init with one entry per column of mDefaultColWidths: null for the first and
        /// last columns, so they keep the default text color, and the P1 and P2 colors for the two
        /// middle columns.
        /// </summary>
        protected String[] mDefaultColColors;

        /// <summary>
        /// Prints at most two decimals followed by a percent sign: 12.5 becomes "12.5%" and 3
        /// becomes "3%".
        /// </summary>
        protected string mTimeShareFormatSpecefier = "{0:0.##}%";
        protected float mDefBorderWidth = 1f;
        /// <summary>
        /// Gap in points between a page's header table and the first content below it after
        /// addSection breaks to a new page.
        /// </summary>
        protected float mDefaultVSpacing = 10f;

        /// <summary>
        /// HTML-style hex colors inserted into FONT tags; the payment helpers pick P1 or P2 by
        /// comparing the payor's Id with Partner1's Id.
        /// </summary>
        protected string mDefaultP1Color = "#FF0000";
        protected string mDefaultP2Color = "#0000FF";

        /// <summary>
        /// The four widths add up to the 540-point content width used by the headers and rules: 235
        /// + 83.16 + 83.16 + 138.68 = 540.
        /// </summary>
        protected float[] mDefaultColWidths = new float[] { 235f, 83.16f, 83.16f, 138.68f };

        protected float mHeaderSectionFontSize = 10f;
        protected FontFamily mDefaultFontFamily = FontFamily.Helvetica;
        protected Font mDefaultFont = Font.Helvetica;

        protected float mDataFontSize = 9f;

        /// <summary>
        /// Y of the footer rule. addSection lets data reach no lower than mFooterTop - 2 -
        /// mReserveredBottomSpace, which is 682 with the defaults.
        /// </summary>
        protected float mFooterTop = 684f;
        protected float mFooterHeight = 18f;

        /// <summary>
        /// Incremented once for each page created by addFirstPage or addPage.
        /// </summary>
        private int mReportPageCount;

        /// <summary>
        /// Set by Generate from the document's first outline; addFirstPage adds bookmarks only
        /// while this is non-null.
        /// </summary>
        protected ceTe.DynamicPDF.Outline mDocumentOutline = null;

        /// <summary>
        /// Subtracted from the usable page bottom in addSection, so a derived report can raise it
        /// to keep space free above the footer.
        /// </summary>
        protected float mReserveredBottomSpace = 0f;

        /// <summary>
        /// Printed after the product name in the footer block built by createFormTemplate.
        /// </summary>
        protected string mDmVersion = "";

        protected ceTe.DynamicPDF.Imaging.ImageData mFooterImg;

        /// <summary>
        /// Only the file-name part of this path appears in the footer.
        /// </summary>
        protected string mCaseFilepath = "";

        /// <summary>
        /// Source of every case value printed; only the three-argument constructor sets it, so
        /// members that read it need that constructor or a derived class to set it first.
        /// </summary>
        protected west.util.CaseReportComposite mCaseData;

        /*---------------------------------------------------------------------------*/
        static Report()
        {
            // The static constructor runs once, before the type is first used, so the logger and
            // the library license are in place before any document is built.
            mLogger = NLog.LogManager.GetCurrentClassLogger();
            // Registers the license with the PDF library once, ahead of any Document work.
            Document.AddLicense("DYNAMICPDF_LICENSE_KEY");
        }

        /// <summary>
        /// Standard event-raising pattern; derived reports call it to signal that work is under
        /// way.
        /// </summary>
        protected virtual void OnRunning(ReportRunningEventArgs e)
        {
            if (ReporRunning != null)
                ReporRunning(this, e);
        }

        /*---------------------------------------------------------------------------*/
        public Report()
        {
        }

        /// <summary>
        /// Stores the case data, version text and case path, then calls init to load the footer
        /// image and the default column colors.
        /// </summary>
        public Report(west.util.CaseReportComposite data, string dmver, string caseFilepath)
        {
            mCaseData = data;
            mDmVersion = dmver;
            mCaseFilepath = caseFilepath;
            init();
        }

        private void init()
        {
            // Decodes the embedded bitmap resource once per report; createFormTemplate draws it at
            // the left of the footer.
            mFooterImg = new BitmapImageData(dissomaster.Properties.Resources.calnera_footer);
            // A null entry means createDataTable leaves that column uncolored.
            mDefaultColColors = new string[] { null, mDefaultP1Color, mDefaultP2Color, null };
        }

        /// <summary>
        /// Virtual so that each derived report can supply its own name.
        /// </summary>
        public virtual string ReportName
        {
            get { return "Reports"; }
        }

        public BackgroundWorker WorkerThread { get { return mWorkerThread; } set { mWorkerThread = value; } }

        protected int ReportPageCount { get { return mReportPageCount; } set { mReportPageCount = value; } }

        /// <summary>
        /// Shortcut to the first partner of the case data; throws if mCaseData was never set.
        /// </summary>
        protected west.util.PartnerComposite P1
        {
            get { return mCaseData.p1; }
        }

        protected west.util.PartnerComposite P2
        {
            get { return mCaseData.p2; }
        }

        /// <summary>
        /// Text of the case's target period, produced by its ToString.
        /// </summary>
        public String PeriodStr
        {
            get { return mCaseData.TargetPeriod.ToString(); }
        }

        /*---------------------------------------------------------------------------*/
        public virtual void Generate(Document doc)
        {
            // Only the first outline is used. When the document has none, mDocumentOutline keeps
            // its previous value, so bookmarks appear only if an outline existed. Overrides must
            // run this before they add their first page.
            if (doc.Outlines.Count > 0)
                mDocumentOutline = doc.Outlines[0];
        }

        /// <summary>
        /// Builds a reusable template of form boxes: two columns of 349.2 + 190.8 = 540 points and
        /// three fixed-height rows. The court-use cell spans two rows, so the second row holds only
        /// one cell.
        /// </summary>
        protected virtual Template createCourtFormsTemplate()
        {
            Template template = new Template();

            Table table = new Table(0, 0, 540, 300);
            table.Columns.Add(349.2f);
            table.Columns.Add(190.8f);

            Row row = table.Rows.Add(86.4f);
            Row row2 = table.Rows.Add(43.2f);
            Row row3 = table.Rows.Add(32.4f);

            Cell cell = row.Cells.Add("ATTORNEY, AGENCY, OR PARTY WITHOUT ATTORNEY (NAME AND ADDRESS):    TELEPHONE NO:", Font.TimesRoman, 5);
            cell.Align = CellAlign.Left;
            cell.VAlign = CellVAlign.Top;

            cell = row.Cells.Add("FOR COURT USE ONLY", Font.TimesItalic, 8, 1, 2);
            cell.Align = CellAlign.Center;
            cell.VAlign = CellVAlign.Top;

            cell = row2.Cells.Add("Petioner/Plaintiff", Font.TimesRoman, 6);

            // Sized to the 349.2-point first column and the 32.4-point row height so that the
            // centered two-line title fills that box.
            cell = row3.Cells.Add(new FormattedTextArea("<P Align='center' SpacingAfter='0'><FONT PointSize='11'>FINDINGS AND REBUTTALS (MONTHLY)</FONT>" +
                                                        "<P Align='center' SpacingBefore='0'><FONT PointSize='9'><I>Figures Exclude Effect of Current Spousal Support<I>", 0, 0, 349.2f, 32.4f,
                                                        new FormattedTextAreaStyle(mDefaultFontFamily, 12f, false)));

            // The case-number label is always printed; the number itself is appended, centered and
            // bold, only when it is non-empty.
            StringBuilder caseNumBuilder = new StringBuilder("<Font PointSize='5'>CASE NUMBER:</FONT>");
            string caseNum = mCaseData.CaseNumber;
            if (caseNum != null && caseNum != "")
            {
                caseNumBuilder.Append("<P Align='center'>");
                caseNumBuilder.Append(string.Format("<B>{0}</B>", caseNum));
            }

            FormattedTextArea textArea = new FormattedTextArea(caseNumBuilder.ToString(), 0, 0, table.Columns[1].Width, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, false));
            // Grows the area to fit its content so that a long case number is not clipped.
            textArea.Height = textArea.GetRequiredHeight();

            cell = row3.Cells.Add(textArea);

            template.Elements.Add(table);

            return template;
        }

        /// <summary>
        /// The width is table3's first column in addCourtFormHeader minus the padding on both
        /// sides: 213.84 - 2 × 4 = 205.84 points. For non-attorneys an empty area of the same size
        /// is returned, so the row still gets its cell.
        /// </summary>
        protected FormattedTextArea getAttorneyRoleText(float padding)
        {
            if (mCaseData.LegalRepresentationType != west.support.LegalRepresentationType.Attorney)
            {
                return new FormattedTextArea("", 0, 0, 213.84f - (2 * padding), 10f,
                    mDefaultFontFamily, 10f, false);
            }
            else
            {
                return new FormattedTextArea(string.Format("<FONT PointSize='5'>ATTORNEY FOR:</FONT> <B>{0}</B>",
                  mCaseData.PrimaryClient.NameOrRole),
                  0f, 0f, 213.84f - (2 * padding), 10f, mDefaultFontFamily, 10f, false);
            }
        }

        /// <summary>
        /// Supplies the label printed before "(NAME AND ADDRESS)" in the attorney box of both
        /// court-form headers.
        /// </summary>
        protected string getAgentRole()
        {
            // A non-attorney preparer prints as "PREPARED BY"; any other value falls back to the
            // generic form label.
            switch (mCaseData.LegalRepresentationType)
            {
                case west.support.LegalRepresentationType.Attorney: return "ATTORNEY";
                case west.support.LegalRepresentationType.Mediator: return "MEDIATOR";
                case west.support.LegalRepresentationType.PreparedBy: return "PREPARED BY";
                case west.support.LegalRepresentationType.Self: return "PARTY WITHOUT ATTORNEY";
                default: return "ATTORNEY, AGENCY, OR PARTY WITHOUT ATTORNEY";
            }
        }

        /// <summary>
        /// Builds the full court-form header: two columns, 348.84 and 191.52 points. Row 1 holds
        /// the attorney block, and the court-use cell there spans rows 1 to 3. Row 2 holds the
        /// court address and row 3 the party names and child count, each with one cell. Row 4 holds
        /// the title and the case number. The table is added to pg and returned so that callers can
        /// place content below its Y + Height.
        /// </summary>
        protected virtual Table addCourtFormHeader(Page pg, string title, string subtitle)
        {
            west.util.BasePartnerReportComposite petitioner = mCaseData.PetitionerComposite;
            float padding = 4f;
            float col1Width = headerCol1Width;
            Table table = new Table(0, 0, 540f, 300);
            table.Padding = padding;
            table.Columns.Add(col1Width);
            table.Columns.Add(headerCol2Width);

            Row row = table.Rows.Add();
            Row row2 = table.Rows.Add();
            Row row3 = table.Rows.Add();
            Row row4 = table.Rows.Add();

            // Only a starting height; table2 is resized to its content once its cells are filled.
            float attorneyAreaHeight = 66.24f;
            Table table2 = new Table(0, 0, 348.48f, attorneyAreaHeight);
            table2.Padding = padding;
            table2.Columns.Add(269.28f);
            table2.Columns.Add(79.2f);
            table2.BorderWidth = 0;

            StringBuilder addr = new StringBuilder();
            var attorney = mCaseData.Attorney;
            // Joined with a single space, so an empty name or surname leaves a stray space.
            var fullname = attorney.Name + " " + attorney.Surname;
            var agency = attorney.Agency;
            var street = attorney.Address.Street;
            var street2 = attorney.Address.Street2;
            var city = attorney.Address.City;
            var state = attorney.Address.State;
            var zip = attorney.Address.Zip;
            var phone = attorney.Phone;
            var bar = attorney.BarNumber;

            // The comma appears only when both city and state are present: city "Springfield",
            // state "", zip "12345" prints "Springfield  12345", while state "IL" prints
            // "Springfield, IL 12345".
            var cityStateComma = string.IsNullOrEmpty(city) || string.IsNullOrEmpty(state) ? "" : ",";

            // Values are HTML-encoded because the text is parsed as formatted-text markup, where
            // characters such as & or < would otherwise be read as tags.
            addr.AppendFormat("<P><B>{0}</B></P>", System.Web.HttpUtility.HtmlEncode(fullname));
            addr.AppendFormat("<P><B>{0}</B></P>", System.Web.HttpUtility.HtmlEncode(agency));
            addr.AppendFormat("<P><B>{0}</B></P>", System.Web.HttpUtility.HtmlEncode(street));
            // The second street line is written only when present, which avoids a blank paragraph.
            if (street2 != null && street2 != "") addr.AppendFormat("<P><B>{0}</B></P>", System.Web.HttpUtility.HtmlEncode(street2));
            addr.AppendFormat("<P><B>{0}{1} {2} {3}</B></P>", System.Web.HttpUtility.HtmlEncode(city), cityStateComma, System.Web.HttpUtility.HtmlEncode(state), System.Web.HttpUtility.HtmlEncode(zip));

            Row row5 = table2.Rows.Add();
            string role = getAgentRole();
            FormattedTextArea fta = new FormattedTextArea(string.Format("<FONT PointSize='5'>{0} <I>(NAME AND ADDRESS)</I>:</FONT>{1}",
              role, addr.ToString()),
              0f, 0f, 269.28f - (2 * padding), attorneyAreaHeight, mDefaultFontFamily, 10f, false);
            fta.Height = fta.GetRequiredHeight();
            row5.Cells.Add(fta);
            row5.Cells.Add(new FormattedTextArea(string.Format("<FONT PointSize='5'>TELEPHONE NO:</FONT><P><B>{0}</B>",
              phone), 0f, 0f, 79.2f - (2 * padding), attorneyAreaHeight, mDefaultFontFamily, 10f, false));
            // table2's final height sets where table3 starts and how tall the area group is.
            table2.Height = table2.GetRequiredHeight();

            //top of next table must be lower than the attorney table by a little or it's lines get hacked off. :(
            Table table3 = new Table(0, table2.Height + 1, 348.48f, 10f); ;

            table3.Padding = padding;
            table3.Columns.Add(213.84f);
            table3.Columns.Add(134.64f);
            table3.BorderWidth = 0;
            Row row6 = table3.Rows.Add();
            row6.Cells.Add(getAttorneyRoleText(padding));
            // The bar-number cell and the height recompute apply only to attorneys; otherwise
            // table3 keeps its initial 10-point height.
            if (mCaseData.LegalRepresentationType == west.support.LegalRepresentationType.Attorney)
            {
                row6.Cells.Add(new FormattedTextArea(string.Format("<FONT PointSize='5'>BAR NUMBER:</FONT> <B>{0}</B>", bar),
                  0f, 0f, 213.84f - (2 * padding), 10f,
                  mDefaultFontFamily, 10f, false));
                table3.Height = table3.GetRequiredHeight();
            }

            // Stacks the attorney table and the role table in one cell; its height is both tables
            // plus the 1-point gap used for table3's Y.
            AreaGroup ag1 = new AreaGroup(348.48f, table2.Height + table3.Height + 1);
            ag1.Add(table2);
            ag1.Add(table3);

            Cell cell = row.Cells.Add(ag1);
            // Zero padding, so the spacing inside the nested tables comes only from their own
            // padding.
            cell.Padding = 0f;

            cell = row.Cells.Add("FOR COURT USE ONLY", Font.TimesItalic, 8, 1, 3);
            cell.Align = CellAlign.Center;
            cell.VAlign = CellVAlign.Top;

            //Court Info
            Table table4 = new Table(0, 0, 348.48f, 43.2f);
            table4.Columns.Add(60f);
            // The second column takes the remainder of the width: 348.48 - 60 = 288.48 points.
            table4.Columns.Add(table4.Width - table4.Columns[0].Width);
            table4.BorderWidth = 0;
            table4.Padding = 1;

            Row row8 = table4.Rows.Add();
            // The county line spans both columns of the court table.
            row8.Cells.Add(string.Format("Superior Court Of The State of California, County of {0}",
              mCaseData.CourtInfo.County), mDefaultFont, 8f).ColumnSpan = 2;

            Row row9 = table4.Rows.Add();
            Cell cell9 = row9.Cells.Add("STREET ADDRESS:", mDefaultFont, 5f);
            cell9.Align = CellAlign.Right;
            Cell cell20 = row9.Cells.Add(string.Format("{0} {1}", mCaseData.CourtInfo.Address.Street, mCaseData.CourtInfo.Address.Street2),
              mDefaultFont, 5f);
            cell20.Align = CellAlign.Left;

            Row row10 = table4.Rows.Add();
            Cell cell10 = row10.Cells.Add("MAILING ADDRESS:", mDefaultFont, 5f);
            cell10.Align = CellAlign.Right;
            Cell cell21 = row10.Cells.Add(string.Format("{0} {1}", mCaseData.CourtInfo.Address.Street, mCaseData.CourtInfo.Address.Street2),
              mDefaultFont, 5f);
            cell21.Align = CellAlign.Left;

            Row row11 = table4.Rows.Add();
            Cell cell11 = row11.Cells.Add("CITY AND ZIP CODE:", mDefaultFont, 5f);
            cell11.Align = CellAlign.Right;
            Cell cell22 = row11.Cells.Add(string.Format("{0} {1}", mCaseData.CourtInfo.Address.City, mCaseData.CourtInfo.Address.Zip),
              mDefaultFont, 5f);
            cell22.Align = CellAlign.Left;

            Row row12 = table4.Rows.Add();
            Cell cell12 = row12.Cells.Add("BRANCH NAME:", mDefaultFont, 5f);
            cell12.Align = CellAlign.Right;
            Cell cell13 = row12.Cells.Add(mCaseData.CourtInfo.AgencyBranch, mDefaultFont, 5f);
            cell13.Align = CellAlign.Left;

            row2.Cells.Add(table4);

            float party_table_height = 43.2f;
            Table table5 = new Table(0, 0, 348.48f, party_table_height);
            table5.Padding = 1;
            table5.Columns.Add(83.04f);
            table5.Columns.Add(265.44f);
            table5.BorderWidth = 0;

            Row row13 = table5.Rows.Add();
            Cell cell14 = row13.Cells.Add("PETITIONER:", Font.TimesRoman, 5f);
            cell14.VAlign = CellVAlign.Middle;
            row13.Cells.Add(string.Format("{0}", petitioner.NameOrRole),
              Font.TimesBold, 10f);

            Row row14 = table5.Rows.Add();
            Cell cell15 = row14.Cells.Add("RESPONDENT:", Font.TimesRoman, 5f);
            cell15.VAlign = CellVAlign.Middle;
            row14.Cells.Add(string.Format("{0}", mCaseData.RespondentData.NameOrRole),
              Font.TimesBold, 10f);

            Row row15 = table5.Rows.Add();
            Cell cell16 = row15.Cells.Add("NUMBER OF MINOR CHILDREN:", Font.TimesRoman, 5f);
            cell16.VAlign = CellVAlign.Middle;
            // The count is the size of the children collection, so a case with none prints 0.
            row15.Cells.Add(string.Format("{0}", mCaseData.Children.Count),
              Font.TimesBold, 10f);
            // Fits table5 to its three rows before it is nested in row 3.
            table5.Height = table5.GetRequiredHeight();

            Cell cell17 = row3.Cells.Add(table5);
            cell17.Padding = 3;

            StringBuilder titleBuilder = new StringBuilder();

            // The title is parsed as markup; a smaller 8-point subtitle paragraph follows only
            // when the subtitle is non-empty.
            titleBuilder.AppendFormat("<P Align='center'>{0}", title);
            if (subtitle != null && subtitle != "")
                titleBuilder.AppendFormat("<P Align='center'><Font PointSize='8'>{0}</FONT>", subtitle);

            FormattedTextArea ta = new FormattedTextArea(titleBuilder.ToString(), 0f, 0f, col1Width, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, false));
            ta.Height = ta.GetRequiredHeight();

            cell = row4.Cells.Add(ta);

            StringBuilder caseNumBuilder = new StringBuilder("<Font PointSize='5'>CASE NUMBER:</FONT>");
            string caseNum = mCaseData.CaseNumber;
            if (caseNum != null && caseNum != "")
            {
                caseNumBuilder.Append("<P Align='center'>");
                caseNumBuilder.Append(string.Format("<B>{0}</B>", caseNum));
            }

            FormattedTextArea ta1 = new FormattedTextArea(caseNumBuilder.ToString(), 0f, 0f, 191.52f, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, false));
            ta.Height = ta.GetRequiredHeight();

            cell = row4.Cells.Add(ta1);

            // Sizes the outer table to its content; callers use Y + Height to place what follows.
            table.Height = table.GetRequiredHeight();

            table.Width = table.GetRequiredWidth();

            pg.Elements.Add(table);

            return table;
        }

        /// <summary>
        /// Variant of the court-form header with 288- and 252-point columns. Row 1 holds the
        /// attorney block and row 4 holds the title and case number. Rows 2 and 3 get no cells
        /// here, and the role row shows no bar number.
        /// </summary>
        protected virtual Table addDissomasterCourtFormHeader(Page pg, string title, string subtitle)
        {
            float padding = 4f;
            float col1Width = 288f;
            Table table = new Table(0, 0, 540f, 300);
            table.Padding = padding;
            table.Columns.Add(col1Width);
            table.Columns.Add(252f);

            Row row = table.Rows.Add();
            Row row2 = table.Rows.Add();
            Row row3 = table.Rows.Add();
            Row row4 = table.Rows.Add();

            float attorneyAreaHeight = 66.24f;
            Table table2 = new Table(0, 0, 288f, attorneyAreaHeight);
            table2.Padding = padding;
            table2.Columns.Add(216f);
            table2.Columns.Add(72f);
            table2.BorderWidth = 0;

            StringBuilder addr = new StringBuilder();
            var attorney = mCaseData.Attorney;
            var fullname = attorney.Name + " " + attorney.Surname;
            var agency = attorney.Agency;
            var street = attorney.Address.Street;
            var street2 = attorney.Address.Street2;
            var city = attorney.Address.City;
            var state = attorney.Address.State;
            var zip = attorney.Address.Zip;
            var phone = attorney.Phone;
            var petpros = mCaseData.PrimaryClient.NameOrRole;

            // Same comma rule as in addCourtFormHeader: the comma appears only when both city and
            // state are non-empty.
            var cityStateComma = string.IsNullOrEmpty(city) || string.IsNullOrEmpty(state) ? "" : ",";

            addr.AppendFormat("<P><B>{0}</B></P>", fullname);
            addr.AppendFormat("<P><B>{0}</B></P>", agency);
            addr.AppendFormat("<P><B>{0}</B></P>", street);
            if (street2 != null && street2 != "") addr.AppendFormat("<P><B>{0}</B></P>", street2);
            addr.AppendFormat("<P><B>{0}{1} {2} {3}</B></P>", city, cityStateComma, state, zip);

            Row row5 = table2.Rows.Add();
            string role = getAgentRole();
            FormattedTextArea fta = new FormattedTextArea(string.Format("<FONT PointSize='5'>{0} <I>(NAME AND ADDRESS)</I>:</FONT>{1}",
              role, addr.ToString()),
              0f, 0f, 216f - (2 * padding), attorneyAreaHeight, mDefaultFontFamily, 10f, false);
            fta.Height = fta.GetRequiredHeight();
            row5.Cells.Add(fta);
            row5.Cells.Add(new FormattedTextArea(string.Format("<FONT PointSize='5'>TELEPHONE NO:</FONT><P><B>{0}</B>",
              phone), 0f, 0f, 72f - (2 * padding), attorneyAreaHeight, mDefaultFontFamily, 10f, false));
            table2.Height = table2.GetRequiredHeight();

            //top of next table must be lower than the attorney table by a little or it's lines get hacked off. :(
            Table table3 = new Table(0, table2.Height + 1, 288f, 10f); ;

            table3.Padding = padding;
            table3.Columns.Add(216f);
            table3.BorderWidth = 0;
            Row row6 = table3.Rows.Add();
            row6.Cells.Add(getAttorneyRoleText(padding));
            // Always resized here, because table3 holds only the role text.
            table3.Height = table3.GetRequiredHeight();

            AreaGroup ag1 = new AreaGroup(288f, table2.Height + table3.Height + 1);
            ag1.Add(table2);
            ag1.Add(table3);

            Cell cell = row.Cells.Add(ag1);
            cell.Padding = 0f;

            StringBuilder titleBuilder = new StringBuilder();

            titleBuilder.AppendFormat("<P Align='center'>{0}", title);
            if (subtitle != null && subtitle != "")
                titleBuilder.AppendFormat("<P Align='center'><Font PointSize='8'>{0}</FONT>", subtitle);

            FormattedTextArea ta = new FormattedTextArea(titleBuilder.ToString(), 0f, 0f, col1Width, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, (false)));
            ta.Height = ta.GetRequiredHeight();

            cell = row4.Cells.Add(ta);

            StringBuilder caseNumBuilder = new StringBuilder("<Font PointSize='5'>CASE NUMBER:</FONT>");
            string caseNum = mCaseData.CaseNumber;
            if (caseNum != null && caseNum != "")
            {
                caseNumBuilder.Append("<P Align='center'>");
                caseNumBuilder.Append(string.Format("<B>{0}</B>", caseNum));
            }

            FormattedTextArea ta1 = new FormattedTextArea(caseNumBuilder.ToString(), 0f, 0f, 252f, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, false));
            ta.Height = ta.GetRequiredHeight();

            cell = row4.Cells.Add(ta1);

            table.Height = table.GetRequiredHeight();

            table.Width = table.GetRequiredWidth();

            pg.Elements.Add(table);

            return table;
        }

        /// <summary>
        /// Title-only header, 348.84 + 191.52 = 540.36 points wide and borderless, with a rule
        /// drawn along its bottom edge.
        /// </summary>
        protected virtual Table addShortHeader(Page pg, string title, string subtitle)
        {
            Table table = new Table(0, 0, headerCol1Width + headerCol2Width, 300);
            table.BorderWidth = 0;
            table.Align = TextAlign.Center;
            table.Padding = 4;

            Row row = table.Rows.Add();
            // One column as wide as the whole table, so the single title cell spans the full
            // width.
            table.Columns.Add(table.Width);

            StringBuilder titleBuilder = new StringBuilder();

            titleBuilder.AppendFormat("<P Align='center'>{0}", title);
            if (subtitle != null && subtitle != "")
                titleBuilder.AppendFormat("<P Align='center'><Font PointSize='8'>{0}</FONT>", subtitle);

            FormattedTextArea ta = new FormattedTextArea(titleBuilder.ToString(), 0f, 0f, table.Width, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, false));
            ta.Height = ta.GetRequiredHeight();

            row.Cells.Add(ta);

            table.Height = table.GetRequiredHeight();
            table.Width = table.GetRequiredWidth();

            // Uses the height computed just above, so it must follow GetRequiredHeight; the line
            // sits exactly at the table's bottom.
            Line line = new Line(0, table.Y + table.Height, table.Width, table.Y + table.Height, mDefBorderWidth);
            pg.Elements.Add(line);

            pg.Elements.Add(table);

            return table;
        }

        /// <summary>
        /// Fixed column widths shared by the court-form, short and continuation headers.
        /// </summary>
        protected float headerCol1Width
        {
            get
            {
                return 348.84f;
            }
        }
        protected float headerCol2Width
        {
            get
            {
                return 191.52f;
            }
        }
        /// <summary>
        /// One-row header for pages after the first: the petitioner and respondent names sit beside
        /// the case number. Names are built from Name and Surname rather than NameOrRole.
        /// </summary>
        protected virtual Table addContinuationHeader(Page pg)
        {
            west.util.BasePartnerReportComposite petitioner = mCaseData.PetitionerComposite;
            float padding = 4f;
            Table table = new Table(0, 0, 540f, 300);
            table.Padding = padding;
            table.Columns.Add(headerCol1Width);
            table.Columns.Add(headerCol2Width);

            Row row = table.Rows.Add();

            float party_table_height = 43.2f;
            Table table5 = new Table(0, 0, 348.48f, party_table_height);
            table5.Padding = 1;
            table5.Columns.Add(83.04f);
            table5.Columns.Add(265.44f);
            table5.BorderWidth = 0;

            Row row2 = table5.Rows.Add();
            Cell cell = row2.Cells.Add("PETITIONER:", Font.TimesRoman, 5f);
            cell.VAlign = CellVAlign.Middle;
            row2.Cells.Add(string.Format("{0} {1}", petitioner.Name, petitioner.Surname),
              Font.TimesBold, 10f);

            Row row3 = table5.Rows.Add();
            Cell cell2 = row3.Cells.Add("RESPONDENT:", Font.TimesRoman, 5f);
            cell2.VAlign = CellVAlign.Middle;
            row3.Cells.Add(string.Format("{0} {1}", mCaseData.RespondentData.Name, mCaseData.RespondentData.Surname),
              Font.TimesBold, 10f);
            table5.Height = table5.GetRequiredHeight();

            Cell cell3 = row.Cells.Add(table5);
            cell3.Padding = 3;

            StringBuilder caseNumBuilder = new StringBuilder("<Font PointSize='5'>CASE NUMBER:</FONT>");
            string caseNum = mCaseData.CaseNumber;
            if (caseNum != null && caseNum != "")
            {
                caseNumBuilder.Append("<P Align='center'>");
                caseNumBuilder.Append(string.Format("<B>{0}</B>", caseNum));
            }

            // Sized to the second header column, so the case number lines up with its position on
            // the first page.
            FormattedTextArea ta = new FormattedTextArea(caseNumBuilder.ToString(), 0f, 0f, table.Columns[1].Width, 32.4f,
                                                          new FormattedTextAreaStyle(mDefaultFontFamily, 11f, false));
            ta.Height = ta.GetRequiredHeight();

            row.Cells.Add(ta);

            table.Height = table.GetRequiredHeight();

            table.Width = table.GetRequiredWidth();

            pg.Elements.Add(table);

            return table;
        }

        /// <summary>
        /// Zero-size table, so callers of addPage compute the next Y as 0 + 0 + spacing, at the top
        /// of the page.
        /// </summary>
        protected virtual Table emptyHeader()
        {
            return new Table(0, 0, 0, 0);
        }

        /// <summary>
        /// Builds a one-row table of bold titles. The title index i and the column index j advance
        /// separately, and a title with span n uses n columns. With widths {100,50,50,80}, titles
        /// {"A","B",null} and spans {1,2,1}: "A" is 100 wide at j=0; "B" spans columns 1 and 2 for
        /// a width of 100, and j becomes 3; the null title skips column 3.
        /// </summary>
        protected virtual Table createSectionHeaderTable(float top, ColInfo colInfo)
        {
            Table table = createTable(colInfo.Widths);

            table.Y = top;

            table.BorderWidth = 0;
            table.Padding = 0;

            Row row = table.Rows.Add();

            for (int i = 0, j = 0; i < colInfo.Titles.Length; i++)
            {
                // A spans array that is missing, or shorter than titles, makes the remaining
                // titles single-column.
                bool hasSpan = colInfo.mSpans != null && i < colInfo.mSpans.Length && colInfo.mSpans[i] > 1;
                int colSpan = hasSpan ? colInfo.mSpans[i] : 1;

                String title = colInfo.Titles[i];
                // A null title adds no cell but still advances j, so later titles stay aligned
                // with their columns.
                if (title == null)
                {
                    j += hasSpan ? colInfo.mSpans[i] : 1;
                    continue;
                }

                float width = colInfo.Widths[j];

                // calculate the width of the spanned cell
                if (hasSpan)
                {
                    for (int k = j + 1; k < j + colInfo.mSpans[i]; ++k)
                        width += colInfo.Widths[k];
                }

                FormattedTextArea fta = new FormattedTextArea(String.Format("<B>{0}</B>", colInfo.Titles[i]),
                  0f, 0f, width, 1f, mDefaultFontFamily, mHeaderSectionFontSize, false);
                // The height of 1 is a placeholder; the area is resized to its wrapped text.
                fta.Height = fta.GetRequiredHeight();
                Cell cell = row.Cells.Add(fta);

                // add the span
                if (hasSpan)
                    cell.ColumnSpan = colSpan;

                j += hasSpan ? colInfo.mSpans[i] : 1;
            }

            table.Height = table.GetRequiredHeight();
            table.Width = table.GetRequiredWidth();

            return table;
        }

        /// <summary>
        /// Adds one row per inner array and one formatted-text cell per string, each at its
        /// column's width. Colors are indexed by data column, and a missing or null color leaves
        /// the text plain. Each row may have no more entries than Widths.
        /// </summary>
        protected virtual Table createDataTable(float top, ColInfo colInfo, String[][] data)
        {
            Table table = createTable(colInfo.Widths);

            table.Y = top;

            table.BorderWidth = 0;
            table.Padding = 0;

            foreach (String[] dataCols in data)
            {
                Row row = table.Rows.Add();

                for (int i = 0; i < dataCols.Length; ++i)
                {
                    String s = dataCols[i];
                    if (colInfo.Colors != null)
                    {
                        String color = i < colInfo.Colors.Length ? colInfo.Colors[i] : null;
                        if (color != null)
                            s = string.Format("<FONT Color='{0}'>{1}</FONT>", color, s);
                    }
                    // Starts 1 point high and is grown to the height the text needs, so wrapped
                    // text is not cut off.
                    FormattedTextArea fta = new FormattedTextArea(s, 0f, 0f, colInfo.Widths[i], 1f, mDefaultFontFamily, mDataFontSize, false);
                    fta.Height = fta.GetRequiredHeight();
                    Cell cell = row.Cells.Add(fta);
                }
            }

            table.Height = table.GetRequiredHeight();
            table.Width = table.GetRequiredWidth();

            return table;
        }

        /// <summary>
        /// Keeps a section together on one page when it fits on an empty one.
        /// </summary>
        protected virtual Section addSection(Document doc, Page pg, float top, ColInfo colInfo, String[][] data)
        {
            return addSection(doc, pg, top, colInfo, data, false);
        }
        /// <summary>
        /// Places an optional header and the data starting at top on pg. Without allowSpanPages, a
        /// section whose full data table would end below the usable bottom moves whole to a new
        /// continuation page. In both modes, rows that still do not fit overflow onto further
        /// pages. The returned Section names the last page used.
        /// </summary>
        protected virtual Section addSection(Document doc, Page pg, float top, ColInfo colInfo, String[][] data, bool allowSpanPages)
        {
            float headerTopSpace = 1f;
            float headerBottomSpace = 3f;

            Section s = new Section();
            s.NewPage = false;
            s.Page = pg;

            float nextY = top;

            if (colInfo.Titles != null)
            {
                s.Header = createSectionHeaderTable(top, colInfo);
                // Data starts 5 points below the header: 1 + 3 + a border width of 1. A header at
                // Y 100 with height 12 puts the data at 117.
                nextY = s.Header.Y + s.Header.Height + headerTopSpace + headerBottomSpace + mDefBorderWidth;
            }

            Table dataRows = s.Data = createDataTable(nextY, colInfo, data);

            // With the defaults this is 684 - 2 - 0 = 682.
            float pageBottom = mFooterTop - 2;
            pageBottom -= mReserveredBottomSpace;

            // Compares the full, uncapped data height, because s.Bottom reads the height
            // createDataTable computed.
            if (!allowSpanPages && s.Bottom > pageBottom)
            {
                ceTe.DynamicPDF.PageElements.Table hdrTable = null;

                s.Page = addPage(doc, out hdrTable);
                s.NewPage = true;

                // On the new page, top resets to just below the continuation header, and the
                // section header moves there with it.
                nextY = top = hdrTable.Y + hdrTable.Height + mDefaultVSpacing;

                if (s.Header != null)
                {
                    s.Header.Y = top;
                    nextY = s.Header.Y + s.Header.Height + headerTopSpace + headerBottomSpace + mDefBorderWidth;
                }

                dataRows.Y = nextY;
            }

            if (s.Header != null)
            {
                s.Page.Elements.Add(s.Header);

                // The rule sits 1 point below the header, above the data, which starts 5 points
                // below it.
                float lineY = s.Header.Y + s.Header.Height + headerTopSpace;
                s.Page.Elements.Add(new Line(0, lineY, 540f, lineY, mDefBorderWidth));
            }
            // Caps the height at the space left above pageBottom; rows beyond it are returned by
            // GetOverflowRows. Data at Y 600 needing 150 points gets a height of 82, and the rest
            // overflows.
            dataRows.Height = Math.Min(dataRows.GetRequiredHeight(), pageBottom - dataRows.Y);
            s.Page.Elements.Add(dataRows);

            // Null when every row fit, which ends the loop.
            dataRows = dataRows.GetOverflowRows();

            while (dataRows != null)
            {
                ceTe.DynamicPDF.PageElements.Table hdrTable = null;

                // Overflow pages repeat only the continuation header, not the section's column
                // titles.
                s.Page = addPage(doc, out hdrTable);
                s.NewPage = true;

                dataRows.Y = hdrTable.Y + hdrTable.Height + mDefaultVSpacing;
                // Each overflow page is filled down to pageBottom until no rows remain.
                dataRows.Height = pageBottom - dataRows.Y;
                s.Page.Elements.Add(dataRows);

                dataRows = dataRows.GetOverflowRows();
            }

            return s;
        }

        /// <summary>
        /// Letter size with 36pt margins and a 54pt bottom margin. Every added page increments
        /// mReportPageCount.
        /// </summary>
        protected virtual Page addFirstPage(Document doc, string title, string subtitle, bool addBookmark, out ceTe.DynamicPDF.PageElements.Table hdr)
        {
            Page page = new Page(PageSize.Letter, 36);
            page.Dimensions.BottomMargin = 54f;
            // Added to the document before the header is built; the header is then placed on this
            // page.
            doc.Pages.Add(page);

            // The court-form header is used when the case asks for it, otherwise the short title
            // header; hdr lets callers start content below it.
            hdr = (mCaseData.ShowCourtFormHeader) ? addCourtFormHeader(page, title, subtitle) : addShortHeader(page, title, subtitle);

            // A bookmark labeled with the title, at the page origin and under the first outline;
            // it is skipped when Generate found no outline.
            if (addBookmark && mDocumentOutline != null)
                page.Elements.Add(new ceTe.DynamicPDF.PageElements.Bookmark(title, 0f, 0f, mDocumentOutline));

            mReportPageCount++;

            return page;
        }

        /// <summary>
        /// Builds later pages with the same size and margins as addFirstPage but without a
        /// bookmark; addSection calls this for every page break.
        /// </summary>
        protected virtual Page addPage(Document doc, out ceTe.DynamicPDF.PageElements.Table hdr)
        {
            Page page = new Page(PageSize.Letter, 36);
            page.Dimensions.BottomMargin = 54f;
            doc.Pages.Add(page);

            // The empty header keeps the hdr.Y + hdr.Height arithmetic valid when no court-form
            // header is shown.
            hdr = (mCaseData.ShowCourtFormHeader) ? addContinuationHeader(page) : emptyHeader();

            mReportPageCount++;

            return page;
        }

        /// <summary>
        /// Builds a footer template starting at mFooterTop. It holds a full-width rule and centered
        /// footer text above the licensing attorney line. At the right it places a "Page x of y"
        /// label, the build time and the case file name. The footer image goes at the left, and the
        /// product version block starts 46 points in.
        /// </summary>
        protected virtual Template createFormTemplate(string footerTxt)
        {
            ceTe.DynamicPDF.Template template = new ceTe.DynamicPDF.Template();
            float padding = 4f;

            Line line = new Line(0, mFooterTop, 540f, mFooterTop, mDefBorderWidth);
            template.Elements.Add(line);

            //footer
            string fullname = "";
            west.Attorney attorney = mCaseData.LicensingAttorney;
            // Name and Agency are joined with ", " only when both are present: Name "A" with
            // Agency "B" gives "A, B"; Agency alone gives "B".
            if (attorney.Name != null)
            {
                fullname += attorney.Name;
            }
            if (attorney.Agency != null)
            {
                if (fullname != null && fullname.Length > 0)
                    fullname += ", ";
                fullname += attorney.Agency;
            }

            // Both values are HTML-encoded because the text is parsed as formatted-text markup.
            FormattedTextArea fta = new FormattedTextArea(string.Format("<P Align='center'><B>{0}</B></P>" +
                                                                        "<P Align='center'><FONT PointSize='10'><B>{1}</B></FONT></P>", System.Web.HttpUtility.HtmlEncode(footerTxt), System.Web.HttpUtility.HtmlEncode(fullname)),
                                                                        0f, mFooterTop + padding, 540f, 36f, mDefaultFontFamily, 11f, false);

            template.Elements.Add(fta);

            // %%CP%% and %%TP%% are DynamicPDF tokens for the current page number and the total
            // page count, filled in at output; the label is right-aligned at the same top as the
            // footer text.
            PageNumberingLabel pgNum = new PageNumberingLabel("Page %%CP%% of %%TP%%", 0f, mFooterTop + padding, 540f, 9f, Font.TimesRoman, 8f, TextAlign.Right);
            template.Elements.Add(pgNum);

            // The time is read once, when the template is built, so every page shows the same
            // stamp; it sits 0.5 points below the page-number label.
            FormattedTextArea fta2 = new FormattedTextArea(string.Format("<P Align='right'><FONT PointSize='8'>{0}</FONT></P>",
              DateTime.Now.ToString("M/d/yyyy h:mm tt")),
              0f, pgNum.Y + pgNum.Height + 0.5f, 540f, 10f, mDefaultFontFamily, 11f, false);

            template.Elements.Add(fta2);

            // File name without its directory, placed 12 points below the label so it falls under
            // the timestamp; an empty path prints nothing.
            fta2 = new FormattedTextArea(string.Format("<P Align='right'><FONT PointSize='8'>{0}</FONT></P>",
              Path.GetFileName(mCaseFilepath)),
              0f, pgNum.Y + pgNum.Height + 12, 540f, 10f, mDefaultFontFamily, 11f, false);

            template.Elements.Add(fta2);

            // init sets the image; when it is absent, the footer is drawn without it.
            if (mFooterImg != null)
            {
                template.Elements.Add(new ceTe.DynamicPDF.PageElements.Image(mFooterImg, 0, mFooterTop + padding, 1.0f));
            }

            fta = new FormattedTextArea(string.Format("<P>(Rev. January 1, 2009)</P>" +
                                                      "<P>DissoMaster<FONT PointSize='4'><SUP Displacement='2'>TM</SUP></FONT> {0}</P>", mDmVersion),
                                                      46f, mFooterTop + padding, 270f, 36f, mDefaultFontFamily, 6f, false);
            template.Elements.Add(fta);

            return template;
        }

        /// <summary>
        /// Thousands separators and no decimals, with negatives in parentheses: 1234.6 gives
        /// "1,235" and -1234 gives "(1,234)".
        /// </summary>
        internal static string format(decimal d)
        {
            return String.Format("{0:#,0;(#,0)}", d);
        }

        /// <summary>
        /// The dollar sign is a literal outside the format item, so -50 gives "$(50)" and 1500
        /// gives "$1,500".
        /// </summary>
        internal static string dollarFormat(decimal d)
        {
            return String.Format("${0:#,0;(#,0)}", d);
        }

        /// <summary>
        /// The value is already a percentage, not a fraction: 12.5 gives "12.50%".
        /// </summary>
        internal static string pctFormat(double d)
        {
            return String.Format("{0:0.00}%", d);
        }

        /// <summary>
        /// Decimal overload with the same two-decimal pattern: 7 gives "7.00%".
        /// </summary>
        internal static string pctFormat(decimal d)
        {
            return String.Format("{0:0.00}%", d);
        }

        internal static string boolFormat(bool b)
        {
            return b ? "Yes" : "No";
        }

        /// <summary>
        /// Width 0 makes the next overload sum the column widths; the height of 1 is a placeholder
        /// that callers grow later.
        /// </summary>
        protected ceTe.DynamicPDF.PageElements.Table createTable(float[] cols)
        {
            return createTable(0f, 0f, 0f, 1f, cols);
        }

        protected ceTe.DynamicPDF.PageElements.Table createTable(float x, float y, float w, float h, float[] cols)
        {
            return createTable(x, y, w, h, cols, 0, cols.Length);
        }

        /// <summary>
        /// count acts as an end index: the loops stop at index count, so firstCol 1 with count 3
        /// adds cols[1] and cols[2]. When w is 0, the table width becomes the sum of exactly the
        /// columns added.
        /// </summary>
        protected ceTe.DynamicPDF.PageElements.Table createTable(float x, float y, float w, float h, float[] cols, int firstCol, int count)
        {
            if (w == 0f)
                for (int i = firstCol; i < count && i < cols.Length; i++)
                    w += cols[i];
            
            ceTe.DynamicPDF.PageElements.Table table = new Table(x, y, w, h);

            for (int i = firstCol; i < count && i < cols.Length; i++)
                table.Columns.Add(cols[i]);

            return table;
        }

        protected string createPaymentStr(west.util.BasePartnerReportComposite payor, decimal amt)
        {
            return createPaymentStr(payor, amt, true);
        }

        /// <summary>
        /// An invalid value returns "Undefined" first; a null payor or a zero amount gives "No
        /// payment"; otherwise the text reads "&lt;name&gt; pays $&lt;amount&gt;" in the payor's
        /// color.
        /// </summary>
        protected string createPaymentStr(west.util.BasePartnerReportComposite payor, decimal amt, bool valid)
        {
            if (valid == false)
                return "Undefined";

            if (payor == null || amt == 0)
                return "No payment";

            // The P1 color is used when the payor is Partner1 of the case's primary relationship;
            // any other payor gets the P2 color.
            String colorStr = (payor.Id == payor.Case.PrimaryRelationship.Partner1.Id) ? mDefaultP1Color : mDefaultP2Color;
            return string.Format("<FONT Color='{2}'>{0} pays {1}</FONT>", payor.NameOrRole, dollarFormat(amt), colorStr);
        }

        /// <summary>
        /// Same payor and color rules as createPaymentStr, but with no payment it returns an empty
        /// string so the cell stays blank.
        /// </summary>
        protected string createPaidByStr(west.util.BasePartnerReportComposite payor, decimal amt)
        {
            if (payor == null || amt == 0)
                return "";

            String colorStr = (payor.Id == payor.Case.PrimaryRelationship.Partner1.Id) ? mDefaultP1Color : mDefaultP2Color;
            return string.Format("<FONT Color='{1}'>paid by {0}</FONT>", payor.NameOrRole, colorStr);
        }

        protected string formatPaymentAmt(west.util.BasePartnerReportComposite payor, decimal amt)
        {
            return formatPaymentAmt(payor, amt, true);
        }

        /// <summary>
        /// Invalid gives "Undefined"; no payor or a zero amount gives an uncolored "$0"; otherwise
        /// the dollar amount is colored for the payor, e.g. red "$500" when Partner1 pays.
        /// </summary>
        protected string formatPaymentAmt(west.util.BasePartnerReportComposite payor, decimal amt, bool valid)
        {
            if (valid == false)
                return "Undefined";

            if (payor == null || amt == 0)
                return dollarFormat(0);

            String colorStr = (payor.Id == payor.Case.PrimaryRelationship.Partner1.Id) ? mDefaultP1Color : mDefaultP2Color;
            return string.Format("<FONT Color='{1}'>{0}</FONT>", dollarFormat(amt), colorStr);
        }

        /// <summary>
        /// Column layout shared by createSectionHeaderTable and createDataTable. Widths is needed
        /// by both; titles, colors and spans may be null to mean none. Titles and spans are indexed
        /// by title, and colors by data column.
        /// </summary>
        protected class ColInfo
        {
            public String[] mTitles = null;
            public float[] mWidths = null;
            public String[] mColors = null;
            public int[] mSpans = null;

            public ColInfo()
            {
            }

            public ColInfo(float[] widths)
            {
                mWidths = widths;
            }

            public ColInfo(float[] widths, String[] titles)
            {
                mTitles = titles;
                mWidths = widths;
            }

            public ColInfo(float[] widths, String[] titles, String[] colors)
            {
                mTitles = titles;
                mWidths = widths;
                mColors = colors;
            }

            public ColInfo(float[] widths, String[] titles, String[] colors, int[] spans)
            {
                mTitles = titles;
                mWidths = widths;
                mColors = colors;
                mSpans = spans;
            }

            public String[] Titles { get { return mTitles; } }
            public float[] Widths { get { return mWidths; } }
            public String[] Colors { get { return mColors; } }
            public int[] Spans { get { return mSpans; } }
        }

        /// <summary>
        /// Result of addSection. Page and NewPage describe the last page the section reached, and
        /// Data holds the first data table placed; Bottom is that table's Y plus its height.
        /// </summary>
        protected struct Section
        {
            public ceTe.DynamicPDF.PageElements.Table Header;
            public ceTe.DynamicPDF.PageElements.Table Data;
            public Page Page;
            public bool NewPage;

            public float Bottom
            {
                get
                {
                    return Data.Y + Data.Height;
                }
            }
        }
    }
}
