/*
 * Supplies the case view's grid with small holder types and with Xceed Grid viewers and editors
 * for payment, enum, combo-box text and field-descriptor cells. The holders are row-creation
 * options, references to result rows, payer and amount pairs, and per-cell metadata. The two
 * combo-box editors store the edited cell in the control's Tag when activated and hook
 * SelectedItemChanged, so each pick is written to the cell at once. Deactivation clears Tag and
 * unhooks the handler, so the two calls must stay paired. The combo-box text viewers add the
 * drop-down button's width to their fitted width, so auto-sized columns leave room for the button.
 */
using System;
using System.Windows.Forms;
using Xceed.Grid;
using System.Drawing;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Xceed.Editors;

using west.forms;
using west.support.state.ca;

namespace dissomaster
{
    public partial class DmCaseViewController : DmControllerBase
    {
        #region Private parts
        private partial class RowCreationInfo
        {
            /// <summary>
            /// Passes straight through to mReplicateP1 with no checks and no change notification.
            /// </summary>
            public bool ReplicateP1
            {
                get
                {
                    return mReplicateP1;
                }
                set
                {
                    mReplicateP1 = value;
                }
            }
            
            internal enum AllowableValues
            {
                Text,
                Numeric,
                PositiveNumeric,
                NegativeNumberic,
            }

            internal enum IdContext
            {
                Case,
                Partner,
            }

        }

        private delegate void asyncResetCellStylesCaller();
        #endregion

    }

    internal class ResultsRows
    {
        public ResultsRows()
        {
        }
    }

    /// <summary>
    /// Keeps direct references to particular grid rows so they can be reached without searching the
    /// grid; each field stays null until assigned.
    /// </summary>
    internal class GdlResultsRows : ResultsRows
    {
        /// <summary>
        /// A TextRow, unlike the DataRow fields below it.
        /// </summary>
        internal Xceed.Grid.TextRow TotalHeader;

        #region Basic Rows

        internal DataRow PresumedCS;
        internal DataRow BasicCS;
        internal DataRow Addons;

        internal DataRow SS;
        #endregion

        public GdlResultsRows()
        {
        }
    }

    internal class Payment
    {
        /// <summary>
        /// The parameterless constructor keeps this default payer and an amount of zero; the
        /// two-argument constructor overwrites both.
        /// </summary>
        private string mPayer = "No one";
        private decimal mAmount;

        public Payment()
        {
        }

        public Payment(string p, decimal a)
        {
            mPayer = p;
            mAmount = a;
        }

        public string Payer
        {
            get
            {
                return mPayer;
            }
            set
            {
                mPayer = value;
            }
        }

        public decimal Amount
        {
            get
            {
                return mAmount;
            }
            set
            {
                mAmount = value;
            }
        }
    }

    #region Cell Meta (The metadata stored in the cell)
    /// <summary>
    /// The constructors chain, so the three-argument form sets Dmid, then the display format, then
    /// the edit format; formats not passed stay null.
    /// </summary>
    internal class DmCellMeta
    {
        private string mDmid;
        private string mDisplayFormat;
        private string mEditFormat;

        public DmCellMeta()
        {
        }

        public DmCellMeta(string dmid)
        {
            mDmid = dmid;
        }

        public DmCellMeta(string dmid, string displayFmt)
            : this(dmid)
        {
            mDisplayFormat = displayFmt;
        }

        public DmCellMeta(string dmid, string displayFmt, string editFmt)
            : this(dmid, displayFmt)
        {
            mEditFormat = editFmt;
        }

        public string Dmid
        {
            get { return mDmid; }
            set { mDmid = value; }
        }

        public string DisplayFormat
        {
            get { return mDisplayFormat; }
            set { mDisplayFormat = value; }
        }

        public string EditFormat
        {
            get { return mEditFormat; }
            set { mEditFormat = value; }
        }
    } 
    #endregion

    #region Cell Viewers and Editors

    /// <summary>
    /// Hosts a CellPaymentViewer and binds the cell to that control's "Value" property.
    /// </summary>
    internal class PaymentViewerManager : CellViewerManager
    {
        public PaymentViewerManager()
            : base(new CellPaymentViewer(), "Value")
        {
        }

        public CellPaymentViewer PaymentViewer
        {
            get
            {
                return (CellPaymentViewer)base.Control;
            }
        }

        protected override void SetControlValueCore(Cell cell)
        {
            object CellValue = cell.Value;
            // Only a UserPaymentComposite value is shown; null or a value of any other type clears
            // the viewer instead of raising a cast error.
            if (CellValue == null || ((object)cell == cell.NullValue) || (CellValue is west.util.UserPaymentComposite) == false)
                PaymentViewer.Value = null;
            else PaymentViewer.Value = (west.util.UserPaymentComposite)CellValue;
        }

        /// <summary>
        /// Fitted height ignores the cell's content and the auto-height mode and uses the viewer's
        /// preferred height, so each payment cell fits to the same size.
        /// </summary>
        protected override int GetFittedHeightCore(Cell cell, AutoHeightMode mode, int cellDisplayWidth, Graphics graphics, bool printing)
        {
            return PaymentViewer.PreferredSize.Height;
        }

        protected override int GetFittedWidthCore(Cell cell, AutoWidthMode mode, Graphics graphics, bool printing)
        {
            return PaymentViewer.PreferredSize.Width;
        }

        /// <summary>
        /// Bounds grow to at least the viewer's size but never shrink below the cell's client area;
        /// a 80x20 client area with a 120x18 viewer gives 120x20.
        /// </summary>
        protected override void CalculateControlBoundsCore(Cell cell, ref Rectangle bounds)
        {
            Rectangle clientrect = cell.ClientRectangle;
            bounds.Height = Math.Max(clientrect.Height, PaymentViewer.Height);
            bounds.Width = Math.Max(clientrect.Width, PaymentViewer.Width);
        }
    }

    internal class TextLinkViewer : Xceed.Grid.Viewers.TextViewer
    {
        public TextLinkViewer()
        { }
    }

    internal class CustomDateViewer : Xceed.Grid.Viewers.DateViewer
    {
        public CustomDateViewer()
        { }

        protected override int GetFittedWidthCore(Cell cell, AutoWidthMode mode, Graphics graphics, bool printing)
        {
            return base.GetFittedWidthCore(cell, mode, graphics, printing);
         }
    }    
    
    /// <summary>
    /// Widens text cells whose editor shows a drop-down on focus, so the measured width covers the
    /// button as well as the text.
    /// </summary>
    internal class CustomComboBoxTextViewer : Xceed.Grid.Viewers.TextViewer
    {
        public CustomComboBoxTextViewer()
        { }

        protected override int GetFittedWidthCore(Cell cell, AutoWidthMode mode, Graphics graphics, bool printing)
        {
            int ret = base.GetFittedWidthCore(cell, mode, graphics, printing);
            if (cell.CellEditorDisplayConditions == CellEditorDisplayConditions.CellHasFocusWithDropDown)
            {
                // For example, a base width of 60, a 17-pixel button and a right padding of 2 give
                // 79. The cast assumes the editor's template control is a WinComboBox.
                ret += ((WinComboBox)cell.CellEditorManager.TemplateControl).DropDownButton.Width + this.TextPadding.Right;
            }
            return ret;
        }
    }

    /// <summary>
    /// Shows values of type T through EnumUtil.ToString; values of any other type fall back to the
    /// base text formatting.
    /// </summary>
    internal class EnumTextViewer<T> : Xceed.Grid.Viewers.TextViewer
    {
        public EnumTextViewer()
        { }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo
            , GridElement gridElement)
        {
            if (value is T)
                return enumValToStr(value);
            return base.GetTextCore(value, formatInfo, gridElement);
        }

        protected override void SetControlValueCore(Cell cell)
        {
            if (cell.Value is T)
                this.Control.Text = enumValToStr(cell.Value);
            else base.SetControlValueCore(cell);
        }

        protected string enumValToStr(object val)
        {
            return west.util.EnumUtil.ToString(val);
        }

        protected override int GetFittedWidthCore(Cell cell, AutoWidthMode mode, Graphics graphics, bool printing)
        {
            int ret = base.GetFittedWidthCore(cell, mode, graphics, printing);
            if (cell.CellEditorDisplayConditions == CellEditorDisplayConditions.CellHasFocusWithDropDown)
            {
                // Measures the live editor control while one exists, otherwise the template.
                // Unlike CustomComboBoxTextViewer, no padding is added.
                Control cntrl = cell.CellEditorControl != null
                    ? cell.CellEditorControl
                    : cell.CellEditorManager.TemplateControl;
                if (cntrl != null)
                    ret += ((WinComboBox)cntrl).DropDownButton.Width;
            }
            return ret;
        }
    }

    internal class EnumComboBoxEditor<T> : Xceed.Grid.Editors.ComboBoxEditor
    {
        public EnumComboBoxEditor(Xceed.Editors.WinComboBox control)
            : base(control)
        {
        }

        /// <summary>
        /// Always parses the combo text as T, whatever returnDataType asks for.
        /// </summary>
        protected override object GetControlValueCore(Control control, Cell cell, Type returnDataType)
        {
            return west.util.EnumUtil.Parse(typeof(T), ((WinComboBox)control).Text);
        }

        protected override void SetControlValueCore(Control control, Cell cell)
        {
            if (cell.Value is T)
                control.Text = west.util.EnumUtil.ToString(cell.Value);
            else base.SetControlValueCore(control, cell);
        }

        protected override void ActivateControlCore(Control control, Cell cell)
        {
            base.ActivateControlCore(control, cell);
            // The cell is stored in Tag before the handler is hooked, so the handler can find the
            // cell it must update.
            control.Tag = cell;
            ((WinComboBox)control).SelectedItemChanged += new EventHandler(EnumComboBoxEditor_SelectedItemChanged);
        }

        void EnumComboBoxEditor_SelectedItemChanged(object sender, EventArgs e)
        {
            WinComboBox ctrl = sender as WinComboBox;
            // Writes the parsed selection into the cell as soon as it changes, without waiting for
            // the edit to end; with no cell in Tag the event is ignored.
            Cell cell = ctrl.Tag as Cell;
            if (cell != null)
                cell.Value = west.util.EnumUtil.Parse(typeof(T), ctrl.Text);
        }

        protected override void DeactivateControlCore(Control control, Cell cell)
        {
            // Tag is cleared before unhooking, so a late event finds no cell and changes nothing.
            // The new delegate removes the one added on activation because delegates with the same
            // target and method compare equal.
            control.Tag = null;
            ((WinComboBox)control).SelectedItemChanged -= new EventHandler(EnumComboBoxEditor_SelectedItemChanged);
            base.DeactivateControlCore(control, cell);
        }
    }

    /// <summary>
    /// Works like EnumComboBoxEditor but stores the combo text as a plain string without parsing
    /// it.
    /// </summary>
    internal class StringOptionsComboBoxEditor : Xceed.Grid.Editors.ComboBoxEditor
    {
        public StringOptionsComboBoxEditor(Xceed.Editors.WinComboBox control)
            : base(control)
        {
        }

        protected override void ActivateControlCore(Control control, Cell cell)
        {
            base.ActivateControlCore(control, cell);
            control.Tag = cell;
            ((WinComboBox)control).SelectedItemChanged += new EventHandler(StringOptionsComboBoxEditor_SelectedItemChanged);
        }

        void StringOptionsComboBoxEditor_SelectedItemChanged(object sender, EventArgs e)
        {
            WinComboBox ctrl = sender as WinComboBox;
            Cell cell = ctrl.Tag as Cell;
            if (cell != null)
                cell.Value = ctrl.Text;
        }

        protected override void DeactivateControlCore(Control control, Cell cell)
        {
            control.Tag = null;
            ((WinComboBox)control).SelectedItemChanged -= new EventHandler(StringOptionsComboBoxEditor_SelectedItemChanged);
            base.DeactivateControlCore(control, cell);
        }
    }

    /// <summary>
    /// Hosts a DmFieldDescriptor and binds the cell to its "Text" property.
    /// </summary>
    internal class DmFieldDecsriptorViewer : Xceed.Grid.Viewers.CellViewerManager
    {
        public DmFieldDecsriptorViewer(DmFieldDescriptor control)
            : base(control, "Text")
        {
            
        }

        protected override int GetFittedHeightCore(Cell cell, AutoHeightMode mode, int cellDisplayWidth, Graphics graphics, bool printing)
        {
            DmFieldDescriptor ctrl = cell.CellViewerManager.Control as DmFieldDescriptor;
            // The font is set before measuring so that line wrapping matches how the cell draws.
            // Width is fixed at cellDisplayWidth and height is left free, then the top and bottom
            // padding are added.
            ctrl.Font = cell.Font;
            return ctrl.GetPreferredSize(new Size(cellDisplayWidth, 0)).Height
                + this.TextPadding.Top + this.TextPadding.Bottom;
        }

        protected override void SetControlAppearanceCore(Cell cell)
        {
            // After the base applies the cell's appearance, the help text font is adjusted to
            // follow it.
            base.SetControlAppearanceCore(cell);
            ((DmFieldDescriptor)base.Control).AdjustHelpTextFont();
        }
    } 
    #endregion
}
