/*
 * Renders the case's free-text notes as a PDF section. The first page gets the full header and a
 * text area that reaches down to the footer. Any text that does not fit is carried onto further
 * pages until no overflow remains.
 */
using System;
using System.Linq;
using west.util;
using ceTe.DynamicPDF.PageElements;
using ceTe.DynamicPDF;

namespace west.reports
{
    class CaseNotesReport : DissomasterReportBase
    {
        public CaseNotesReport(CaseReportComposite data, String dmver, String caseFilepath)
            : base(data, dmver, caseFilepath)
        {
            init();
        }

        private void init()
        {
            // Uses a single full-width 540pt column and a larger vertical spacing of 18pt.
            this.mDefaultVSpacing = 18f;
            this.mDefaultColWidths = new float[] { 540f };
            this.mDefaultColColors = new string[] { null };
            this.mHeaderSectionFontSize = 9f;
        }

        public override void Generate(Document doc)
        {
                     base.Generate(doc);

            Template tmpl = createFormTemplate("DissoMaster Case Notes");
            doc.Sections.Begin(tmpl);

            Page page = null;
            Table hdr = null;

            page = addFirstPage(doc, "DISSOMASTER CASE NOTES", null, true, out hdr);
            Page curpage = page;

            float y = hdr.Y + hdr.Height + mDefaultVSpacing;
            FormattedTextArea text = new FormattedTextArea(mCaseData.Notes,
                    0f, y, 540f, mFooterTop - y - mDefaultVSpacing, new FormattedTextAreaStyle(FontFamily.Times, 10, true));
            curpage.Elements.Add(text);

            // Each continuation area is sized to its remaining text or to the space above the
            // footer, whichever is smaller. The header returned by addPage is used only to find
            // the starting y.
            text = text.GetOverflowFormattedTextArea();
            for (; text != null; text = text.GetOverflowFormattedTextArea())
            {
                Table junkHdr = null;
                curpage = addPage(doc, out junkHdr);
                y = junkHdr.Y + junkHdr.Height + mDefaultVSpacing;
                text.Y = y;
                text.Height = Math.Min(text.GetRequiredHeight(), mFooterTop - y - mDefaultVSpacing);
                curpage.Elements.Add(text);
            }

        }

    }
}
