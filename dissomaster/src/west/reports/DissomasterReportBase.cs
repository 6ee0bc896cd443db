/*
 * Provides the page setup and data-line formatting shared by the DissoMaster PDF reports.
 * addFirstPage creates a Letter page, picks either the court-form or the short header, optionally
 * bookmarks the page, and counts it. DataLineGenerator turns a property name into a three-cell row
 * made of a label plus the P1 and P2 values. It reads the property by reflection from either the
 * guideline or the proposed results and formats the value according to its type. DataLineFormat
 * adds indentation, prefixes and suffixes to that row.
 */
using System;
using System.Linq;
using System.Text;
using west.util;
using ceTe.DynamicPDF;
using ceTe.DynamicPDF.PageElements;
using Fonts = ceTe.DynamicPDF.Font;
using System.Reflection;
using System.Drawing;
using Color = ceTe.DynamicPDF.Color;

namespace west.reports
{
    class DissomasterReportBase : Report
    {
        public DissomasterReportBase(CaseReportComposite data, String dmver, String caseFilepath)
            : base(data, dmver, caseFilepath)
        {
        }

        override protected Page addFirstPage(Document doc, String title, String subtitle,
            bool addBookmark, out Table hdr)
        {
            // Letter size with 36pt margins; the bottom margin is then widened to 54pt.
            Page page = new Page(PageSize.Letter, 36f);
            page.Dimensions.BottomMargin = 54f;
            doc.Pages.Add(page);

            // The chosen header is returned through hdr so callers can place content starting at
            // hdr.Y + hdr.Height.
            hdr = (mCaseData.ShowCourtFormHeader)
                   ? addDissomasterCourtFormHeader(page, title, subtitle)
                   : addShortHeader(page, title, subtitle);

            // A bookmark is added only when requested and when an outline exists; it points at the
            // page's top-left corner.
            if (addBookmark && mDocumentOutline != null)
            {
                page.Elements.Add(new Bookmark(title, 0f, 0f, mDocumentOutline));
            }

            // The count goes up for every first page, whether or not it is bookmarked.
            ReportPageCount += 1;

            return page;
        }

        /// <summary>
        /// Holds a fixed prefix, suffix and indent applied to both partner values. It also holds
        /// settable per-partner suffixes, which are appended after the shared suffix.
        /// </summary>
        protected class DataLineFormat
        {
            private String mPrefix;
            private String mSuffix;
            private int mIndent;

            private String mP1Suffix;
            private String mP2Suffix;

            public DataLineFormat() { }
            public DataLineFormat(String suffix)
            {
                mSuffix = suffix;
            }
            public DataLineFormat(String prefix, String suffix)
            {
                mPrefix = prefix;
                mSuffix = suffix;
            }
            public DataLineFormat(int indent)
            {
                mIndent = indent;
            }
            public DataLineFormat(String prefix, String suffix, int indent)
            {
                mPrefix = prefix;
                mSuffix = suffix;
                mIndent = indent;
            }

            public String Prefix { get { return mPrefix; } }
            public String Suffix { get { return mSuffix; } }
            public int Indent { get { return mIndent; } }

            public String P1Suffix { get { return mP1Suffix; } set { mP1Suffix = value; } }
            public String P2Suffix { get { return mP2Suffix; } set { mP2Suffix = value; } }
        }

        /// <summary>
        /// Produces table rows from the case's result composites. When constructed for proposed
        /// results it reads OptResultComposite; otherwise it reads GdlResultsComposite.
        /// </summary>
        protected class DataLineGenerator
        {
            private CaseReportComposite mData;
            private bool mProposed;
            private bool mRowHeaderPreserveWs = false;
            /// <summary>
            /// Dollar formatting is on by default and takes precedence over any DmFormat attribute
            /// on the property.
            /// </summary>
            private bool mDollarSign = true;

            public DataLineGenerator(CaseReportComposite data)
            {
                mData = data;
            }
            public DataLineGenerator(CaseReportComposite data, bool forProposed)
            {
                mData = data;
                mProposed = forProposed;
            }

            public bool DollarSign
            {
                get { return mDollarSign; }
                set { mDollarSign = value; }
            }

            public bool RowHeaderPreserveWs
            {
                get { return mRowHeaderPreserveWs; }
                set { mRowHeaderPreserveWs = value; }
            }

            public String[] MakeLine(String description, String propName)
            {
                return MakeLine(description, propName, null);
            }
            /// <summary>
            /// Returns the array {label, P1 value, P2 value}. Each indent level adds three spaces,
            /// so Indent 2 puts six spaces before the label. When RowHeaderPreserveWs is set, the
            /// label is wrapped in a PreserveWhiteSpace paragraph so those spaces are kept.
            /// </summary>
            public String[] MakeLine(String description, String propName, DataLineFormat fmt)
            {
                String[] data = new String[3];

                StringBuilder sb = new StringBuilder();
                if (mRowHeaderPreserveWs)
                {
                    sb.Append("<p PreserveWhiteSpace=\"true\">");
                }
                if (fmt != null)
                {
                    for (int i = 0; i < fmt.Indent; i++)
                    {
                        sb.Append("   ");
                    }
                }
                sb.Append(description);
                if (mRowHeaderPreserveWs)
                {
                    sb.Append("</p>");
                }
                data[0] = sb.ToString();

                IResultsReportComposite rptdata = (mProposed ? mData.OptResultComposite : mData.GdlResultsComposite);

                for (int i = 0; i <= 1; i++)
                {
                    BasePartnerReportComposite p =
                        (i == 0 ? rptdata.P1Composite : rptdata.P2Composite);
                    // The property is looked up on each composite's runtime type, so propName may
                    // name a property that only a subclass declares.
                    System.Reflection.PropertyInfo pi = p.GetType().GetProperty(propName);
                    Object val;
                    // An unknown propName leaves pi null, so GetValue throws
                    // NullReferenceException. The exception is logged, and that partner's cell
                    // stays null.
                    try
                    {
                        val = pi.GetValue(p, null);
                    }
                    catch (NullReferenceException err)
                    {
                        mLogger.Error("Error proccessing {0}: {1}", propName, err.ToString());
                        continue;
                    }
                    StringBuilder sb2 = new StringBuilder();
                    Object[] attribs = pi.GetCustomAttributes(typeof(DmFormatAttribute), true);
                    // Decimals use the dollar format when DollarSign is set, otherwise the first
                    // DmFormat attribute's format string, otherwise Report.format. Bools print yes
                    // or no, and dates use the short date pattern.
                    if (pi.PropertyType == typeof(decimal))
                    {
                        if (mDollarSign)
                        {
                            sb2.Append(Report.dollarFormat((decimal)val));
                        }
                        else if (attribs.Length > 0)
                        {
                            String fmtstr = (attribs[0] as DmFormatAttribute).Format;
                            sb2.Append(((decimal)val).ToString(fmtstr));
                        }
                        else
                        {
                            sb2.Append(Report.format((decimal)val));
                        }
                    }
                    else if (pi.PropertyType == typeof(bool))
                    {
                        sb2.Append(((bool)val) ? "yes" : "no");
                    }
                    else if (pi.PropertyType == typeof(DateTime))
                    {
                        sb2.Append(((DateTime)val).ToString("d"));
                    }
                    else
                    {
                        sb2.Append(val.ToString());
                    }

                    // For example, a formatted value of 12.5 with Prefix "~", Suffix "%" and
                    // P1Suffix "*" becomes "~12.5%*" in the P1 cell.
                    if (fmt != null)
                    {
                        if (fmt.Prefix != null)
                        {
                            sb2.Insert(0, fmt.Prefix);
                        }
                        if (fmt.Suffix != null)
                        {
                            sb2.Append(fmt.Suffix);
                        }
                        String s = (i == 0 ? fmt.P1Suffix : fmt.P2Suffix);
                        if (s != null)
                        {
                            sb2.Append(s);
                        }
                    }

                    data[i + 1] = sb2.ToString();
                }

                return data;
            }
        }
    }
}
