/*
 * Displays a grid cell whose value is one of two values of type T as a link label showing one of
 * two texts. GetTextCore and SetControlValueCore both map the cell value to text: a value equal to
 * the first value shows the first text, and any other non-null value shows the second. Each time
 * the control is styled, its font, colors and alignment are copied from the cell's normal display
 * style, and the link colors depend on DmApp.Global.CleanUi. CustomBoolViewer fixes the pair to
 * true and false, shown as Yes and No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid;
using Xceed.Grid.Viewers;
using Xceed.UI;

using west.util;

namespace dissomaster {
    public class ToggleViewer<T> : CellViewerManager
    {
        /// <summary>
        /// Chains to the two-value constructor to create the LinkLabel, then replaces the values
        /// with the first two keys from StringEnumerator&lt;T&gt;.GetKeys() and uses their short
        /// strings as texts. GetKeys must return at least two keys, or indexing throws.
        /// </summary>
        public ToggleViewer() : this(default(T), default(T))
        {
            T[] keys = west.util.StringEnumerator<T>.GetKeys();
            this.mValue1 = keys[0];
            this.mValue2 = keys[1];
            this.mText1 = StringEnumerator<T>.ToShortString(this.mValue1);
            this.mText2 = StringEnumerator<T>.ToShortString(this.mValue2);
        }
        /// <summary>
        /// Only mValue1 is ever compared. Any value not equal to it gets mText2.
        /// </summary>
        protected T mValue1 = default(T);
        protected T mValue2 = default(T);
        /// <summary>
        /// Every constructor replaces these placeholder texts.
        /// </summary>
        string mText1 = "[not specified]";

        string mText2 = "[not specified]";

        /// <summary>
        /// Each text is the ToString() of its value.
        /// </summary>
        public ToggleViewer(T value1, T value2)
            : base(new LinkLabel(), "Text")
        {
            this.mValue1 = value1;
            this.mValue2 = value2;
            this.mText1 = value1.ToString();
            this.mText2 = value2.ToString();
        }

        /// <summary>
        /// The texts are given by the caller and need not match the values' ToString().
        /// </summary>
        public ToggleViewer(T value1, T value2, string text1, string text2)
            : base(new LinkLabel(), "Text")
        {
            this.mValue1 = value1;
            this.mValue2 = value2;
            this.mText1 = text1;
            this.mText2 = text2;
        }

        protected override ImageArea DefaultImageArea
        {
            get
            {
                return ImageArea.Left;
            }
        }

        protected override Margins DefaultImagePadding
        {
            get
            {
                return new Margins(2);
            }
        }

        protected override Margins DefaultTextPadding
        {
            get
            {
                return new Margins(2);
            }
        }

        /// <summary>
        /// Shrinks the control one pixel inside the cell on every side. For example, a 100x20
        /// rectangle at (0,0) becomes 98x18 at (1,1).
        /// </summary>
        protected override void CalculateControlBoundsCore(Cell cell, ref Rectangle bounds)
        {
            bounds.Inflate(-1, -1);
        }

        protected override void SetControlAppearanceCore(Cell cell)
        {
            ToggleViewer<T>.CommonSetControlAppearance(base.Control as LinkLabel, cell);
        }

        /// <summary>
        /// Static so that it can be called without a viewer instance. A null control, which
        /// includes a Control that is not a LinkLabel after the as-cast, throws
        /// ArgumentNullException.
        /// </summary>
        internal static void CommonSetControlAppearance(LinkLabel control, Cell cell)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            StatelessVisualGridElementStyle displayVisualStyle = cell.GetDisplayVisualStyle(VisualGridElementState.Normal);
            // An underlined cell font always underlines the link. Otherwise CleanUi underlines
            // only on hover, and without CleanUi the system default applies.
            if (displayVisualStyle.Font.Underline)
            {
                control.LinkBehavior = LinkBehavior.AlwaysUnderline;
            }
            else
            {
                control.LinkBehavior = DmApp.Global.CleanUi ? LinkBehavior.HoverUnderline : LinkBehavior.SystemDefault;
            }
            control.Font = displayVisualStyle.Font;
            Color backColor = displayVisualStyle.BackColor;
            // Windows Forms controls throw when given a transparent back color they do not
            // support. The fallback retries with the same color at full alpha.
            try
            {
                control.BackColor = backColor;
            }
            catch
            {
                control.BackColor = System.Drawing.Color.FromArgb(255, backColor);
            }
            Color foreColor = displayVisualStyle.ForeColor;
            // Under CleanUi all three link colors follow the cell's fore color. Otherwise they are
            // blue. If setting fails, the fore color is applied at full alpha instead.
            try
            {
                control.VisitedLinkColor = control.ActiveLinkColor = control.LinkColor = DmApp.Global.CleanUi ? foreColor : System.Drawing.Color.Blue;
            }
            catch
            {
                control.ForeColor = System.Drawing.Color.FromArgb(255, foreColor);
            }
            // MiddleCenter stays in effect for any alignment the switch does not match.
            ContentAlignment textAlign = ContentAlignment.MiddleCenter;
            // Justify counts as center on both axes. For example, Right with Bottom gives
            // BottomRight.
            switch (displayVisualStyle.HorizontalAlignment)
            {
                case Xceed.Grid.HorizontalAlignment.Center:
                case Xceed.Grid.HorizontalAlignment.Justify:
                    {
                        VerticalAlignment verticalAlignment = displayVisualStyle.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case VerticalAlignment.Center:
                            case VerticalAlignment.Justify:
                                textAlign = ContentAlignment.MiddleCenter;
                                break;
                            case VerticalAlignment.Bottom:
                                textAlign = ContentAlignment.BottomCenter;
                                break;
                            case VerticalAlignment.Top:
                                textAlign = ContentAlignment.TopCenter;
                                break;
                        }
                        break;
                    }
                case Xceed.Grid.HorizontalAlignment.Left:
                    {
                        VerticalAlignment verticalAlignment = displayVisualStyle.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case VerticalAlignment.Center:
                            case VerticalAlignment.Justify:
                                textAlign = ContentAlignment.MiddleLeft;
                                break;
                            case VerticalAlignment.Bottom:
                                textAlign = ContentAlignment.BottomLeft;
                                break;
                            case VerticalAlignment.Top:
                                textAlign = ContentAlignment.TopLeft;
                                break;
                        }
                        break;
                    }
                case Xceed.Grid.HorizontalAlignment.Right:
                    {
                        VerticalAlignment verticalAlignment = displayVisualStyle.VerticalAlignment;
                        switch (verticalAlignment)
                        {
                            case VerticalAlignment.Center:
                            case VerticalAlignment.Justify:
                                textAlign = ContentAlignment.MiddleRight;
                                break;
                            case VerticalAlignment.Bottom:
                                textAlign = ContentAlignment.BottomRight;
                                break;
                            case VerticalAlignment.Top:
                                textAlign = ContentAlignment.TopRight;
                                break;
                        }
                        break;
                    }
            }
            control.TextAlign = textAlign;
        }

        /// <summary>
        /// A null value gives empty text. Boxed values are compared with Equals, so in
        /// CustomBoolViewer true gives "Yes", and false or any non-bool object gives "No".
        /// </summary>
        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (!value.Equals(this.mValue1))
            return mText2;
            return mText1;
        }

        protected override void SetControlValueCore(Cell cell)
        {
            T val;
            // A null value, or one that is not a T, falls back to default(T). For bool that is
            // false, so the label shows "No", whereas GetTextCore returns empty text for null.
            if (cell.Value != null && cell.Value is T)
            {
                val = (T)cell.Value;
            }
            else
            {
                val = default(T);
            }
            ((LinkLabel)base.Control).Text = this.GetValueText(val);
        }

        private string GetValueText(T val)
        {
            // The static object.Equals call also handles a null val without throwing.
            if (!Equals(val, this.mValue1)) return mText2;
            return mText1;
        }

        /// <summary>
        /// The width is the measured text plus the left and right text padding. A null cell value
        /// adds no text width, so with the Margins(2) padding the result is just 4.
        /// </summary>
        protected override int GetFittedWidthCore(Cell cell, Xceed.Grid.AutoWidthMode mode, Graphics graphics, bool printing)
        {
            int num = 0;
            if (cell.Value != null)
            {
                string valueText = this.GetValueText(cell.Value is T ? (T)cell.Value : default(T));
                num = graphics.MeasureString(valueText, cell.Font).ToSize().Width;
            }
            return num + base.TextPadding.Left + base.TextPadding.Right;
        }
    }

    /// <summary>
    /// A yes/no toggle for bool cells: true shows "Yes" and everything else shows "No".
    /// </summary>
    public class CustomBoolViewer : ToggleViewer<bool>
    {
        public CustomBoolViewer() : base(true, false, "Yes", "No") { }

    }
}
