/*
 * Sets up the cells, rows and settings grids of the case view and sends what the user edits to the
 * case model. configureDataCell picks an editor and viewer for each value cell from the row's data
 * type and its option list. It tags the cell with a DmCellMeta holding the cell's dmid. Edits come
 * back through cell_ValueChanged and valueChanged to setProperty, which then leads to a full
 * calculate or only a results refresh. The two settings grids are built with change events
 * suspended, so that creating rows pushes no values into the case. sortCaseDataGrid numbers the
 * case tree rows in depth-first order.
 */
using System;
using System.Drawing;
using System.Reflection.Emit;
using System.Text;
using System.Windows.Forms;

using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Xceed.UI;

using NLog;

using west.support.state;
using west.tax.us;
using west.util;
using west.forms;

namespace dissomaster
{
    public partial class DmCaseViewController : DmControllerBase
    {
        #region Case data grid initialization and configuration
        /// <summary>
        /// Chooses the cell's editor and viewer by testing rowInfo.DataType in this order:
        /// FilingStatus, any enum, bool, String, DateTime, and anything else as numeric. The dmid
        /// is the key into getDmidOptions. At the end the meta goes into c.Tag, and every cell type
        /// gets cell_ValueChanged on EditLeft.
        /// </summary>
        private void configureDataCell(ref DataCell c, RowCreationInfo rowInfo, string dmid)
        {
            c.CanBeCurrent = true;
            // Created before the branches so the numeric branch can fill in its display and edit
            // formats before it is stored on the cell.
            DmCellMeta meta = new DmCellMeta(dmid);
            if (rowInfo.DataType == typeof(FilingStatus))
            {
                c.CellEditorManager = new TextEditor();
                TextLinkViewer textViewer = new TextLinkViewer();
                textViewer.TextPadding = new Margins(4, 4, textViewer.TextPadding.Top, textViewer.TextPadding.Bottom);
                c.CellViewerManager = textViewer;
                // Filing status is not typed in; the cell is read-only and reacts only to hover
                // and click through the fscell handlers.
                c.ReadOnly = true;
                c.MouseEnter += fscell_MouseEnter;
                c.MouseLeave += fscell_MouseLeave;
                c.Click += fscell_Click;
            }
            else if (rowInfo.DataType.IsEnum)
            {
                String[] dmidOptions = getDmidOptions(dmid);
                // Exactly two options make the enum a toggle between them. Any other count gets a
                // drop-down list.
                if (dmidOptions.Length == 2) /* True/False */
                {
                    Type t1 = typeof(ToggleEditor<>);
                    Type[] typeArgs1 = { rowInfo.DataType };
                    // The enum type is only known at run time from rowInfo.DataType, so the
                    // generic editor and viewer types are closed with MakeGenericType and built
                    // with Activator.
                    Type generic1 = t1.MakeGenericType(typeArgs1);
                    c.CellEditorManager = (CellEditorManager)Activator.CreateInstance(generic1);

                    Type t2 = typeof(ToggleViewer<>);
                    Type generic2 = t2.MakeGenericType(typeArgs1);
                    c.CellViewerManager = (CellViewerManager)Activator.CreateInstance(generic2);

                    c.ValueChanged += cell_ValueChanged;
                    c.MouseEnter += fscell_MouseEnter;
                    c.MouseLeave += fscell_MouseLeave;
                }
                else
                {
                    WinComboBox comboBox = new WinComboBox();
                    comboBox.AllowFreeText = false;
                    // The drop-down is sized to hold one more item than there are options; for
                    // example, 4 options give a height of 5 × ItemHeight.
                    comboBox.DropDownSize = new Size(comboBox.DropDownSize.Width, (dmidOptions.Length + 1) * comboBox.ItemHeight);
                    comboBox.DropDownResizable = false;
                    comboBox.IntegralHeight = true;

                    Type t1 = typeof(EnumComboBoxEditor<>);
                    Type[] typeArgs1 = { rowInfo.DataType };
                    Type editorType = t1.MakeGenericType(typeArgs1);
                    // The prepared combo box is passed to the editor's constructor. Its items are
                    // added below, after the editor and viewer are set.
                    c.CellEditorManager = (CellEditorManager)Activator.CreateInstance(editorType, new Object[] { comboBox });
                    Type t2 = typeof(EnumTextViewer<>);
                    Type viewerType = t2.MakeGenericType(typeArgs1);
                    c.CellViewerManager = (CellViewerManager)Activator.CreateInstance(viewerType);

                    foreach (String item in dmidOptions)
                    {
                        comboBox.Items.Add(new object[] { item });
                    }

                    c.ValueChanged += cell_ValueChanged;
                }
            }
            else if (rowInfo.DataType == typeof(bool))
            {
                c.CellEditorManager = new CustomBoolEditor();
                c.CellViewerManager = new CustomBoolViewer();

                c.ValueChanged += cell_ValueChanged;
                c.MouseEnter += fscell_MouseEnter;
                c.MouseLeave += fscell_MouseLeave;
            }
            else if (rowInfo.DataType == typeof(String))
            {
                String[] dmidOptions = getDmidOptions(dmid);
                // A null list or a single option falls through to a plain text editor. Two options
                // make a toggle and more make a fixed-choice combo box.
                if (dmidOptions != null && dmidOptions.Length > 1)
                {
                    if (dmidOptions.Length == 2) /* True/False */
                    {
                        // The toggle switches between the first and second option strings exactly
                        // as getDmidOptions returns them.
                        c.CellEditorManager = new ToggleEditor<String>(dmidOptions[0], dmidOptions[1]);
                        c.CellViewerManager = new ToggleViewer<String>(dmidOptions[0], dmidOptions[1]);

                        c.ValueChanged += cell_ValueChanged;
                        c.MouseEnter += fscell_MouseEnter;
                        c.MouseLeave += fscell_MouseLeave;
                    }
                    else
                    {
                        WinComboBox comboBox = new WinComboBox();
                        comboBox.AllowFreeText = false;
                        comboBox.DropDownSize = new Size(comboBox.DropDownSize.Width, (dmidOptions.Length + 1) * comboBox.ItemHeight);
                        comboBox.DropDownResizable = false;
                        comboBox.IntegralHeight = true;

                        c.CellEditorManager = new StringOptionsComboBoxEditor(comboBox);

                        CustomComboBoxTextViewer comboViewer = new CustomComboBoxTextViewer();
                        c.CellViewerManager = comboViewer;

                        foreach (String item in dmidOptions)
                        {
                            comboBox.Items.Add(new object[] { item });
                        }

                        c.ValueChanged += cell_ValueChanged;
                    }
                }
                else
                {
                    TextViewer textViewer = new TextViewer();
                    textViewer.TextPadding = new Margins(4, 4, textViewer.TextPadding.Top, textViewer.TextPadding.Bottom);
                    c.CellEditorManager = new TextEditor();
                    c.CellViewerManager = textViewer;
                }
            }
            else if (rowInfo.DataType == typeof(DateTime))
            {
                c.CellViewerManager = new CustomDateViewer();
                // The picker uses the short date format, and its "Value" property is what gets
                // edited.
                c.CellEditorManager = new CellEditorManager(
                  new DateTimePicker() { Format = DateTimePickerFormat.Short },
                  "Value", true, true);
            }
            else /* numeric type */
            {
                // Float input mode lets decimal fractions be typed. The four handlers add the
                // edit-format text, the link from control to cell, and the K shortcut.
                NumericEditor editor = new NumericEditor(false);
                editor.TemplateControl.InputMode = NumericInputModes.Float;
                editor.ActivatingControl += inlineCalculatorEditor_ActivatingControl;
                editor.DeactivatingControl += inlineCalculatorEditor_DeactivatingControl;
                editor.SettingControlValue += inlineCalculatorEditor_SettingControlValue;
                editor.QueryInputKey += numCellEditor_QueryInputKey;

                c.CellEditorManager = editor;
                c.CellViewerManager = new NumericViewer();

                // Defaults to "#,0" when the row gives no format; for example, 12345.6 is shown as
                // 12,346. The same string goes to the cell and to meta.DisplayFormat.
                meta.DisplayFormat = c.FormatSpecifier = rowInfo.FormatSpecifier != null ? rowInfo.FormatSpecifier : "#,0";
                meta.EditFormat = rowInfo.EditFormatSpecifier != null ? rowInfo.EditFormatSpecifier : "#,0";

                // Starts the cell at decimal zero rather than empty.
                c.Value = (decimal)0.0;
                // Only PositiveNumeric and NegativeNumberic rows get sign correction when leaving
                // edit. Other numeric rows accept either sign.
                if (rowInfo.Allowable == RowCreationInfo.AllowableValues.PositiveNumeric)
                {
                    c.LeavingEdit += positiveNumericCell_leavingEdit;
                }
                else if (rowInfo.Allowable == RowCreationInfo.AllowableValues.NegativeNumberic)
                {
                    c.LeavingEdit += negativeNumbericCell_leavingEdit;
                }

                // A validation error cancels the edit. On EditLeft, cell_editLeft clears the error
                // text before the shared cell_ValueChanged handler added below runs.
                c.ValidationError += cell_validation;
                c.EditLeft += cell_editLeft;
            }

            c.Tag = meta;
            c.EditLeft += cell_ValueChanged;
        }

        /// <summary>
        /// Typing K multiplies the value being edited by 1000, so 12 followed by K becomes 12000.
        /// </summary>
        void numCellEditor_QueryInputKey(object sender, QueryEditorInputKeyEventArgs e)
        {
            if (e.KeyData == Keys.K)
            {
                WinNumericTextBox nc = e.Cell.CellEditorControl as WinNumericTextBox;
                decimal oldval = Convert.ToDecimal(nc.Value);
                decimal newval = oldval * 1000m;
                nc.Value = newval;
            }
        }

        /// <summary>
        /// When the editor loads a value, replaces its raw text with the value formatted by the
        /// cell meta's EditFormat. Cells without a DmCellMeta tag or edit format keep the default
        /// text.
        /// </summary>
        void inlineCalculatorEditor_SettingControlValue(object sender, CellEditorEventArgs e)
        {
            var numeditcell = e.Control as WinNumericTextBox;
            if (e.Cell.Tag is DmCellMeta)
            {
                DmCellMeta meta = e.Cell.Tag as DmCellMeta;
                if (meta.EditFormat != null)
                {
                    // The inner Format builds a composite format from the edit format, where
                    // doubled braces give literal braces. An EditFormat of "#,0" gives "{0:#,0}",
                    // which turns 1500 into "1,500".
                    numeditcell.TextBoxArea.RawText = String.Format(String.Format("{{0:{0}}}", meta.EditFormat), numeditcell.Value);
                }
            }
        }

        void inlineCalculatorEditor_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
        }

        /// <summary>
        /// Stores the owning cell on the editor control so code that holds only the control can
        /// find the cell.
        /// </summary>
        void inlineCalculatorEditor_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var numeditcell = e.Control as WinNumericTextBox;
            numeditcell.Tag = e.Cell;
        }

        /// <summary>
        /// Copies payer and amount from the payment editor into the payment, then marks the case
        /// modified and recalculates.
        /// </summary>
        private void setUserPayment(UserPaymentComposite pmt, CellPaymentEditor pe)
        {
            pmt.Payor =  pe.Payer;
            pmt.Payment = pe.Amount;
            NotifyCaseModifiedAndCalculate();
        }

        /// <summary>
        /// Adds a two-column row: column 0 is the description with its help tooltip, and column 1
        /// is the editable value. Its dmid is "case:" plus the key, such as
        /// "case:IncludeChildSupport". EndEdit commits the new row to the grid.
        /// </summary>
        private DataRow addCaseSettingsRow(GridControl grid, String key, String description, RowCreationInfo rowInfo, String helpAnchor)
        {
            DataRow row = grid.DataRows.AddNew();
            row.Tag = new RowMeta(key, helpAnchor);
            ConfigureToolTipCell(row.Cells[0] as DataCell, key, description);
            DataCell c = row.Cells[1] as DataCell;
            configureDataCell(ref c, rowInfo, String.Format("case:{0}", key));
            row.EndEdit();
            return row;
        }

        internal void ConfigureToolTipCell(DataCell descrCell, String key, string description)
        {
            // Builds the resource name from the key, with colons turned into underscores;
            // "PrescribedCs:Payment" looks up "TT_PrescribedCs_Payment". ResourceManager.GetString
            // returns null when no such resource exists.
            var id = "TT_" + key.Replace(':', '_');
            var dscr = dissomaster.Properties.Resources.ResourceManager.GetString(id);
            DmFieldDescriptor c = new DmFieldDescriptor(dscr);
            descrCell.CellViewerManager = new DmFieldDecsriptorViewer(c);
            descrCell.Value = description;
            descrCell.CanBeCurrent = false;
            descrCell.FontChanged += descrCell_FontChanged;

            // Help text is clickable and hover-highlighted only when a resource string was found.
            // Otherwise the cell just shows its description.
            if (dscr != null && dscr != String.Empty)
            {
                // Clicking toggles the help text under the description, which changes the row
                // height. The grid's rectangles and the settings columns are then recomputed so
                // the layout matches.
                descrCell.Click += (object sender, EventArgs arg) =>
                    {
                        DataCell c1 = sender as DataCell;
                        if (c1.CellViewerManager is DmFieldDecsriptorViewer)
                        {
                            (c1.CellViewerManager.Control as DmFieldDescriptor).ToggleHelpText();
                            c1.ParentGrid.UpdateRectangles();
                            ResizeTaxSettingsGridColumns();
                        }
                    };
                descrCell.MouseEnter += descrCell_MouseEnter;
                descrCell.MouseLeave += descrCell_MouseLeave;
            }
        }

        /// <summary>
        /// Reuses an existing tree row for another input: updates the row key and description, then
        /// re-targets partner cells 3 and 4. Partner rows get prefixes "p1" and "p2" and others get
        /// "case"; for example, key "Wages" in cell 4 of a partner row becomes "p2:Wages".
        /// </summary>
        private void updateInputRowTags(TreeDataRow row, String key, string description, RowCreationInfo rowInfo)
        {
            (row.Tag as RowMeta).Key = key;
            row.Cells[2].Value = description;

            for (int i = 3; i <= 4; i++) /* partner 1 and 2 cells */
            {
                DataCell c = row.Cells[i] as DataCell;
                String prefix = rowInfo.Context == RowCreationInfo.IdContext.Partner ? String.Format("p{0}", i - 2) : "case";

                // i - 3 maps cells 3 and 4 to visibility flags 0 and 1. A hidden cell cannot
                // become current and loses its meta.
                if (!rowInfo.PartnerCellVisible[i - 3])
                {
                    c.CanBeCurrent = false;
                    c.Tag = null;
                }
                else
                {
                    c.CanBeCurrent = true;
                    String dmid = String.Format("{0}:{1}", prefix, key);
                    // An existing meta is kept and only its dmid changed, so formats already set
                    // on it stay.
                    if (c.Tag is DmCellMeta)
                    {
                        (c.Tag as DmCellMeta).Dmid = dmid;
                    }
                    else
                    {
                        c.Tag = new DmCellMeta(dmid);
                    }
                }
            }
        }

        /// <summary>
        /// Both this handler and cellValueChanged check ChangeEventsSuspended, so values set while
        /// grids are built or loaded are not written back.
        /// </summary>
        void cell_ValueChanged(object sender, EventArgs e)
        {
            if (!ChangeEventsSuspended)
            {
                cellValueChanged(sender as DataCell);
            }
        }

        private void cellValueChanged(DataCell c)
        {
            if (!ChangeEventsSuspended)
            {
                string dmid = (c.Tag as DmCellMeta).Dmid;
                valueChanged(dmid, c.Value);
            }
        }

        /// <summary>
        /// The generic overloads put the default in place of a null value before forwarding; undo
        /// is on unless it is turned off.
        /// </summary>
        private void valueChanged<T>(string dmid, Object value, T def)
        {
            valueChanged<T>(dmid, value, def, true);
        }

        private void valueChanged<T>(string dmid, Object value, T def, bool undoable)
        {
            valueChanged(dmid, value != null ? value : def, undoable);
        }

        private void valueChanged(string dmid, Object value)
        {
            valueChanged(dmid, value, true);
        }

        /// <summary>
        /// Writes one value into the case and decides the follow-up. A changed property that needs
        /// calculation runs calculate; any other change only refreshes the results views. When
        /// undoable is false, undo recording is suspended for the whole update.
        /// </summary>
        private void valueChanged(string dmid, Object value, bool undoable)
        {
            bool dirty = false;
            bool calcNeeded = false;

            if (!undoable)
            {
                SuspendUndo();
            }

            try
            {
                // Only these exact dmids, the prescribed-support checkboxes, just mark the case
                // modified without setting a property. Sub-keys such as
                // "case:PrescribedCs:Payment" still go through setProperty.
                if (dmid == "case:PrescribedCs" || dmid == "case:PrescribedSs") /* checkboxes */
                {
                    NotifyCaseModified();
                }
                else if (dmid != null)
                {
                    dirty = setProperty(dmid, value, out calcNeeded);
                }

                // When setProperty reports nothing changed, or for the checkbox dmids, no
                // calculation or view refresh follows.
                if (dirty)
                {
                    if (calcNeeded)
                    {
                        calculate();
                    }
                    else
                    {
                        UpdateResultsViews();
                    }
                }

            }
            finally
            {
                // In finally, so undo recording resumes even when setProperty or calculate throws.
                if (!undoable)
                {
                    ResumeUndo();
                }
            }
        }

        /// <summary>
        /// Runs the base completion first, then refreshes results and the report so they show the
        /// new calculation.
        /// </summary>
        protected override void onCalcComplete()
        {
            base.onCalcComplete();

            UpdateResultsViews();
            RefreshReportViewer();
        }

        private DataRow addCsSettingRow(String key, String description, RowCreationInfo rowInfo, String helpAnchor)
        {
            return addCaseSettingsRow(CsSettingsGrid, key, description, rowInfo, helpAnchor);
        }

        private DataRow addSsSettingRow(String key, String description, RowCreationInfo rowInfo, String helpAnchor)
        {
            return addCaseSettingsRow(SsSettingsGrid, key, description, rowInfo, helpAnchor);
        }

        private TreeDataRow addInputRow(String key, String description, RowCreationInfo rowInfo, String helpAnchor)
        {
            return addPartnersRow(CaseDataGrid, key, description, rowInfo, helpAnchor);
        }

        /// <summary>
        /// Appends an empty row to CaseDataGrid and returns it as a tree row.
        /// </summary>
        private TreeDataRow addInputRow(TreeDataRow row)
        {
            TreeDataRow r = CaseDataGrid.DataRows.AddNew() as TreeDataRow;
            return r;
        }

        private TreeDataRow addInputRow(String key, String description, RowCreationInfo rowInfo, String helpAnchor, TreeDataRow parentRow)
        {
            return addPartnersRow(CaseDataGrid, key, description, rowInfo, helpAnchor, parentRow);
        }

        private void negativeNumbericCell_leavingEdit(object sender, LeavingEditEventArgs e)
        {
            checkValue(sender as Cell, e, false);
        }

        private void positiveNumericCell_leavingEdit(object sender, LeavingEditEventArgs e)
        {
            checkValue(sender as Cell, e, true);
        }

        /// <summary>
        /// Corrects the sign instead of rejecting the value. With shouldBePositive, -250 becomes
        /// 250; for a negative-only cell, 40 becomes -40. Zero and values that are not int, decimal
        /// or double pass through unchanged.
        /// </summary>
        private void checkValue(Cell cell, LeavingEditEventArgs e, bool shouldBePositive)
        {
            String msg = String.Format("Value must be {0}.", shouldBePositive ? "positive" : "negative");
            Predicate<int> hasWrongSignInt = (int val) => { return shouldBePositive ? val < 0 : val > 0; };
            Predicate<decimal> hasWrongSignDecimal = (decimal val) => { return shouldBePositive ? val < 0.0m : val > 0.0m; };
            Predicate<Double> hasWrongSignDouble = (Double val) => { return shouldBePositive ? val < 0.0 : val > 0.0; };
            
            Object newVal = e.NewValue;
            if (newVal is int)
            {
                int intValue = (int)e.NewValue;
                if (hasWrongSignInt(intValue))
                {
                    e.NewValue = -intValue;
                }
            }
            else if (newVal is decimal)
            {
                decimal decimalValue = (decimal)e.NewValue;
                if (hasWrongSignDecimal(decimalValue))
                {
                    e.NewValue = -decimalValue;
                }
            }
            else if (newVal is double)
            {
                double doubleValue = (double)e.NewValue;
                if (hasWrongSignDouble(doubleValue))
                {
                    e.NewValue = -doubleValue;
                }
            }
        }
        
        private void cell_editLeft(object sender, EditLeftEventArgs e)
        {
            var cell = (Xceed.Grid.Cell)sender;
            cell.ErrorDescription = "";
        }

        /// <summary>
        /// Any validation error cancels the edit, so the cell keeps its earlier value.
        /// </summary>
        private void cell_validation(object sender, Xceed.Grid.CellValidationErrorEventArgs e)
        {
            e.CancelEdit = true;
        }
        #endregion

        #region Case data grid - customizing display
        /// <summary>
        /// Writes an ordering index into column 1 of every row, depth-first: each top-level row
        /// first, then its subtree. Rows that have a parent are numbered only while their parent's
        /// subtree is walked.
        /// </summary>
        private void sortCaseDataGrid()
        {
            int i = 0;
            foreach (TreeDataRow row in CaseDataGrid.DataRows)
            {
                if (row.ParentRow == null)
                {
                    row.Cells[1].Value = i;
                    i++;
                    i = sortTreeDataRowChildren(row, i);
                }
            }
        }
        
        /// <summary>
        /// Returns one past the next free index, which leaves gaps while keeping the order. Root A
        /// with leaf children B and C gives A=0, B=1, C=3, and the next root gets 6.
        /// </summary>
        private int sortTreeDataRowChildren(TreeDataRow row, int initIndex)
        {
            int i = initIndex;
            foreach (TreeDataRow r in row.Children)
            {
                r.Cells[1].Value = i;
                i++;
                i = sortTreeDataRowChildren(r, i);
            }
            return i + 1;
        }
        #endregion

        #region Events

        private void Grid_Paint(object sender, PaintEventArgs e)
        {
        }

        #endregion

        #region Grid initialization

        /// <summary>
        /// Builds the child support settings grid. Change events are suspended so that adding and
        /// setting up rows pushes nothing into the case, and BeginInit/EndInit bracket the layout
        /// work. The rows appear in the order they are added below.
        /// </summary>
        private void initCsSettingsGrid()
        {
            SuspendChangeEvents();

            RowCreationInfo boolInfo = new RowCreationInfo(typeof(bool));

            GridControl grid = CsSettingsGrid;
            grid.BeginInit();

            applyCommonGridProperties(grid);
            grid.DataRowTemplate = new DataRow();
            grid.GridLineColor = Color.LightGray;
            grid.CellEditorDisplayConditions = CellEditorDisplayConditions.CurrentCell;

            grid.DataRowTemplateStyles.Add(new VisualGridElementStyle());
            grid.DataRowTemplateStyles.Add(new VisualGridElementStyle());

            // Two row template styles in white and light blue.
            grid.DataRowTemplateStyles[0].BackColor = Color.White;
            grid.DataRowTemplateStyles[1].BackColor = Color.FromArgb(235, 248, 254);

            grid.SingleClickEdit = true;
            grid.FixedColumnSplitter.Visible = false;
            grid.DataRowTemplate.CanBeSelected = false;
            grid.DataRowTemplate.FitHeightToEditors = true;

            // Column 0 holds read-only descriptions. Column 1 is typed Object because its rows
            // hold bools, enums, strings and decimals.
            Xceed.Grid.Column c1 = new Xceed.Grid.Column("descr", typeof(string));
            grid.Columns.Add(c1);
            c1.ReadOnly = true;

            Column c2 = new Column("setting", typeof(Object));
            grid.Columns.Add(c2);
            c2.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            c2.VerticalAlignment = Xceed.Grid.VerticalAlignment.Top;
            
            addCsSettingRow("IncludeChildSupport", "Calculate child support", boolInfo, "");
            addCsSettingRow("ChildSupportMethod", "Child support calculation method", new RowCreationInfo(typeof(ChildSupportMethod)), "");
            // The payor and amount rows are kept in fields so other code can reach them after the
            // grid is built.
            mUserCsPayor = addCsSettingRow("PrescribedCs:PayorNameOrRole", "   User-specified CS payor", new RowCreationInfo(typeof(string)), "");
            // PositiveNumeric makes a negative amount typed here flip to positive when editing
            // ends.
            mUserCsAmount = addCsSettingRow("PrescribedCs:Payment", "   User-specified CS amount", new RowCreationInfo(typeof(decimal), RowCreationInfo.AllowableValues.PositiveNumeric), "");
            addCsSettingRow("ChildSupportLirAdjustment", "Fam Code 4055(b)(7) low income adjustment", new RowCreationInfo(typeof(ChildSupportLirAdjustment)), "");
            addCsSettingRow("HardshipMethod", "Hardship calculation method", new RowCreationInfo(typeof(HardshipMethod)), "");
            addCsSettingRow("ChildCareMethod", "Child care calculation method", new RowCreationInfo(typeof(ChildCareMethod)), "");            
            addCsSettingRow("UseCalculatedLir", "Use statutory low income threshold", boolInfo, "");
            addCsSettingRow("LowIncomeThreshold", "User-defined low income threshold", new RowCreationInfo(typeof(decimal)), "");

            // Sized after every row exists, so the row heights are final.
            ResizeCaseSettingsGrid(CsSettingsGrid);
            
            grid.EndInit();

            ResumeChangeEvents();
        }
        
        /// <summary>
        /// Builds the spousal support settings grid the same way as the child support grid, with
        /// events suspended and init bracketed. The custom formula rows are also gathered into
        /// mUserSsFormulaDetails.
        /// </summary>
        private void initSsSettingsGrid()
        {
            SuspendChangeEvents();

            RowCreationInfo boolInfo = new RowCreationInfo(typeof(bool));

            GridControl mGrid = SsSettingsGrid;
            mGrid.BeginInit();

            applyCommonGridProperties(mGrid);
            mGrid.DataRowTemplate = new DataRow();
            mGrid.GridLineColor = Color.LightGray;
            mGrid.CellEditorDisplayConditions = CellEditorDisplayConditions.CurrentCell;

            mGrid.DataRowTemplateStyles.Add(new VisualGridElementStyle());
            mGrid.DataRowTemplateStyles.Add(new VisualGridElementStyle());

            mGrid.DataRowTemplateStyles[0].BackColor = Color.White;
            mGrid.DataRowTemplateStyles[1].BackColor = Color.FromArgb(235, 248, 254);

            mGrid.SingleClickEdit = true;
            mGrid.FixedColumnSplitter.Visible = false;
            mGrid.DataRowTemplate.CanBeSelected = false;
            mGrid.DataRowTemplate.FitHeightToEditors = true;            

            Xceed.Grid.Column c1 = new Xceed.Grid.Column("descr", typeof(string));
            mGrid.Columns.Add(c1);
            c1.ReadOnly = true;

            Column c2 = new Column("setting", typeof(Object));
            mGrid.Columns.Add(c2);
            c2.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            c2.VerticalAlignment = Xceed.Grid.VerticalAlignment.Top;

            addSsSettingRow("IncludeSpousalSupport", "Calculate spousal support", boolInfo, "");
            // Created as a string row, so the option count from getDmidOptions decides between
            // toggle, combo box and free text.
            addSsSettingRow("SpousalSupportMethod", "Spousal support formula", new RowCreationInfo(typeof(string)), "");
            mUserSsPayor = addSsSettingRow("PrescribedSs:PayorNameOrRole", "       User-specified SS payor", new RowCreationInfo(typeof(string)), "");
            // Unlike the child support amount, this row has no sign correction.
            mUserSsAmount = addSsSettingRow("PrescribedSs:Payment", "       User-specified SS amount", new RowCreationInfo(typeof(decimal)), "");

            // One PositiveNumeric info object is shared by the three percentage rows of the custom
            // formula.
            RowCreationInfo decInfo = new RowCreationInfo(typeof(decimal), RowCreationInfo.AllowableValues.PositiveNumeric);
            mUserSsFormulaDetails.Add(addSsSettingRow("CustomSsHeMultiple", "       ADD: Percent of high earner's net:", decInfo, ""));
            mUserSsFormulaDetails.Add(addSsSettingRow("CustomSsCsAdjustment", "       ADJUST: CS payor's net for:", new RowCreationInfo(typeof(SSCsAdjustment)), ""));
            mUserSsFormulaDetails.Add(addSsSettingRow("CustomSsLeMultiple", "       SUBTRACT: Percent of low earner's net:", decInfo, ""));
            mUserSsFormulaDetails.Add(addSsSettingRow("CustomSsMultiple", "       MULTIPLY result by percentage:", decInfo, ""));
            addSsSettingRow("IsRdp", "Registered domestic partners", boolInfo, "");
            addSsSettingRow("SSAdjustmentMethod", "Spousal support adjustment method", new RowCreationInfo(typeof(SSAdjustmentMethod)), "");
            addSsSettingRow("SSCsAdjustment", "Adjustment to spousal support for child support", new RowCreationInfo(typeof(SSCsAdjustment)), "");

            ResizeCaseSettingsGrid(SsSettingsGrid);

            mGrid.EndInit();

            ResumeChangeEvents();
        }
        #endregion
    }
}
