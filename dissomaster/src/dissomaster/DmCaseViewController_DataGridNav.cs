/*
 * Applies a chosen font size across the case view's grids, panels, notes box and embedded browser
 * pages. Handles edits to the selected child, each of which writes the control's value into the
 * ChildComposite kept in that control's Tag and then asks for a recalculation. Keeps a bounded
 * list of undo and redo snapshots of the case; numeric spinners suspend undo while their value
 * changes and replace the last snapshot when focus leaves, so a run of value changes ends up as
 * one undo step. On load it sets up the browsers and grids, records the baseline undo point,
 * applies fonts, then calculates and refreshes. Builds data-grid and settings-grid rows whose
 * editable cells are keyed as "p1:key", "p2:key" or "case:key".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using west;
using west.forms;
using west.tax;
using west.util;
using west.support;
using dissomaster.Properties;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace dissomaster {
   public partial class DmCaseViewController : DmControllerBase {

      #region font size

      /// <summary>
      /// Each panel is changed between SuspendLayout and ResumeLayout, with ResumeLayout in a
      /// finally so layout is restored even if a font change throws. Grid columns are resized after
      /// their fonts change because column widths depend on text size.
      /// </summary>
      private void changeFontSize(float fontSize) {
         changeFontSize(CaseDataGrid, fontSize);
         ResizeCaseDataGridColumns();

         try {
            mCaseView.PnlSupportSettings.SuspendLayout();
            changeFontSize(CsSettingsGrid, fontSize);
            ResizeCaseSettingsGrid(CsSettingsGrid);
            changeFontSize(SsSettingsGrid, fontSize);
            ResizeCaseSettingsGrid(SsSettingsGrid);
            changeFontSize(new Control[] { mCaseView.LblCsSettingsHeader, mCaseView.LblSsSettingsHeader }, fontSize);
         } finally {
            mCaseView.PnlSupportSettings.ResumeLayout();
         }
         try {
            mCaseView.TlpTaxSettings.SuspendLayout();
            changeFontSize(mCaseView.TlpTaxSettings.Controls, fontSize);
            ResizeTaxSettingsGridColumns();
         } finally {
            mCaseView.TlpTaxSettings.ResumeLayout();
         }

         try {
            mCaseView.SplKidSettings.SuspendLayout();
            changeFontSize(mCaseView.SplKidSettings.Panel1.Controls, fontSize);
            // Only the second kid-settings panel recurses into nested controls; every other panel
            // here changes its direct children only.
            changeFontSize(mCaseView.SplKidSettings.Panel2.Controls, fontSize, true);
         } finally {
            mCaseView.SplKidSettings.ResumeLayout();
         }

         try {
            mCaseView.TlpTacticsTab.SuspendLayout();
            changeFontSize(mCaseView.TlpTacticsTab.Controls, fontSize);
         } finally {
            mCaseView.TlpTacticsTab.ResumeLayout();
         }

         try {
            mCaseView.TlpParties.SuspendLayout();
            changeFontSize(mCaseView.TlpParties.Controls, fontSize);
         } finally {
            mCaseView.TlpParties.ResumeLayout();
         }

         changeFontSize(mCaseView.TxtNotes, fontSize);

         // The browser pages take the size the case grid ended up with, read back from its Font,
         // rather than the requested value.
         setResultsFontSize(CaseDataGrid.Font.SizeInPoints);
      }

      private void setResultsFontSize(float fontSize) {
         setResultsFontSize(mCaseView.WebResults, fontSize);
         setResultsFontSize(mCaseView.WebGdlCashFlow, fontSize);
         setResultsFontSize(mCaseView.WebPropCashFlow, fontSize);
         setResultsFontSize(mCaseView.webTaxData, fontSize);
      }

      /// <summary>
      /// The page script is called only once the document has fully loaded; earlier calls are
      /// skipped silently. The size is sent as a point string, so 10.5 becomes "10.5pt" and 12
      /// becomes "12pt".
      /// </summary>
      private void setResultsFontSize(WebBrowser wb, float fontSize) {
         if (wb.ReadyState == WebBrowserReadyState.Complete) {
            wb.Document.InvokeScript("setPageFontSize", new object[] { string.Format("{0:0.##}pt", fontSize) });
         }
      }

      /// <summary>
      /// The IList overload lets a Control.ControlCollection be passed directly; the foreach casts
      /// each item to Control.
      /// </summary>
      private void changeFontSize(IList ctrlArray, float fontSize) {
         changeFontSize(ctrlArray, fontSize, false);
      }

      private void changeFontSize(IList ctrlArray, float fontSize, bool recurse) {
         foreach (Control ctrl in ctrlArray) {
            changeFontSize(ctrl, fontSize, recurse);
         }
      }

      private void changeFontSize(Control[] ctrlArray, float fontSize) {
         changeFontSize(ctrlArray, fontSize, false);
      }

      private void changeFontSize(Control[] ctrlArray, float fontSize, bool recurse) {
         foreach (Control ctrl in ctrlArray) {
            changeFontSize(ctrl, fontSize, recurse);
         }
      }

      private void changeFontSize(Control ctrl, float fontSize) {
         changeFontSize(ctrl, fontSize, false);
      }

      /// <summary>
      /// A new Font with the same family and style replaces the old one. For an Xceed grid the data
      /// rows, fixed header rows and their cells are updated too, and the grid is never recursed
      /// into as child controls. Other controls recurse into their children only when recurse is
      /// true.
      /// </summary>
      private void changeFontSize(Control ctrl, float fontSize, bool recurse) {
         ctrl.Font = new Font(ctrl.Font.FontFamily, fontSize, ctrl.Font.Style);

         if (ctrl is GridControl) {
            try {
               GridControl grid = ctrl as GridControl;

               if (grid.DataRows != null) {
                  foreach (CellRow row in grid.DataRows) {
                     changeFontSize(row, fontSize);

                     foreach (Cell cell in row.Cells) {
                        changeFontSize(cell, fontSize);
                     }
                  }
               }
               if (grid.FixedHeaderRows != null) {
                  foreach (CellRow row in grid.FixedHeaderRows) {
                     changeFontSize(row, fontSize);

                     foreach (Cell cell in row.Cells) {
                        changeFontSize(cell, fontSize);
                     }
                  }
               }
            } catch (Exception) {
               // eat any blocked-font errors as this mechanism is imperfect.
            }
         } else if (recurse) {
            changeFontSize(ctrl.Controls, fontSize, recurse);
         }
      }

      /// <summary>
      /// Elements with an ambient font inherit from their parent, so only elements with their own
      /// font are changed; ambient ones follow the grid's new font.
      /// </summary>
      private void changeFontSize(GridElement ge, float fontSize) {
         if (!ge.IsFontAmbient) {
            ge.Font = new Font(ge.Font.FontFamily, fontSize, ge.Font.Style);
         }
      }

      #endregion font size

      #region algorithm responses

      /// <summary>
      /// The button's Tag holds the selected child; if the Tag is not a ChildComposite the click
      /// does nothing.
      /// </summary>
      private void BtnRemoveChild_Click(object sender, EventArgs e) {
         if (mCaseView.BtnRemoveChild.Tag is ChildComposite) {
            CaseComposite.RemoveChild(mCaseView.BtnRemoveChild.Tag as ChildComposite);
            NotifyCaseModifiedAndCalculate();
         }
      }

      #region child properties

      private void TreKidsList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
         // After the evaluation the tree only selects children; its add nodes add none.
         if (DmApp.Global.InReportViewOnlyMode) {
            return;
         }
         // The three add nodes are matched by reference. Each adds a guideline child, or a
         // hardship child for p1 or p2, recalculates, then selects the new child's node. Clicks on
         // any other node do nothing here.
         if (e.Node == mInKidAdd) {
            Child kid = CaseComposite.AddGuidelineChild();
            NotifyCaseModifiedAndCalculate();
            SelectTreKidsChildNode(kid);
         } else if (e.Node == mP1HsKidAdd) {
            Child kid = CaseComposite.AddHardshipChild(CaseComposite.p1);
            NotifyCaseModifiedAndCalculate();
            SelectTreKidsChildNode(kid);
         } else if (e.Node == mP2HsKidAdd) {
            Child kid = CaseComposite.AddHardshipChild(CaseComposite.p2);
            NotifyCaseModifiedAndCalculate();
            SelectTreKidsChildNode(kid);
         }

      }

      /// <summary>
      /// The ChangeEventsSuspended guard keeps programmatic control updates from being written back
      /// into the child. The Tag check skips the edit when no child is bound to the control.
      /// </summary>
      private void CmbKidEic_SelectedIndexChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.CmbKidEic.Tag is ChildComposite) {
            (mCaseView.CmbKidEic.Tag as ChildComposite).EnableEarnedIncomeCredit = convertIndexToCreditQualMode(mCaseView.CmbKidEic.SelectedIndex);
            NotifyCaseModifiedAndCalculate();
         }
      }

      private void CmbKidCtc_SelectedIndexChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.CmbKidCtc.Tag is ChildComposite) {
            (mCaseView.CmbKidCtc.Tag as ChildComposite).EnableChildTaxCredit = convertIndexToCreditQualMode(mCaseView.CmbKidCtc.SelectedIndex);
            NotifyCaseModifiedAndCalculate();
         }
      }

      private void CmbKidCcc_SelectedIndexChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.CmbKidCcc.Tag is ChildComposite) {
            (mCaseView.CmbKidCcc.Tag as ChildComposite).EnableChildCareCredit = convertIndexToCreditQualMode(mCaseView.CmbKidCcc.SelectedIndex);
            NotifyCaseModifiedAndCalculate();
         }
      }

      /// <summary>
      /// The checkbox state maps directly onto the child's hardship exemption flag.
      /// </summary>
      private void ChkHsKidDependentExemption_CheckedChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.ChkHsKidDependentExemption.Tag is ChildComposite) {
            (mCaseView.ChkHsKidDependentExemption.Tag as ChildComposite).HardshipExemption = mCaseView.ChkHsKidDependentExemption.Checked;
            NotifyCaseModifiedAndCalculate();
         }
      }

      /// <summary>
      /// Undo is suspended around the write, so the many ValueChanged events of a spin or a typed
      /// number add at most one undo point. That point holds the state before the first change;
      /// later points reached while suspended only count as skipped until Leave.
      /// </summary>
      private void NumHsKidChildCare_ValueChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.NumHsKidChildCare.Tag is ChildComposite) {
            SuspendUndo();
            try {
               // The spinner's decimal goes through double before being stored as decimal again,
               // so its precision passes through double.
               double val = (double)mCaseView.NumHsKidChildCare.Value;
               (mCaseView.NumHsKidChildCare.Tag as ChildComposite).HsChildCareExpenses = Convert.ToDecimal(val);
               NotifyCaseModifiedAndCalculate();
            } finally {
               ResumeUndo();
            }
         }
      }

      /// <summary>
      /// If any undo points were skipped during the edit, the last undo entry is replaced with the
      /// current case, turning the whole edit into one undo step.
      /// </summary>
      private void NumHsKidChildCare_Leave(object sender, EventArgs e) {
         if (DidSkippedUndos) {
            ReplaceUndoPoint();
         }
      }

      /// <summary>
      /// Works the same way as the child-care spinner: undo is suspended around the write and the
      /// last point is replaced on Leave.
      /// </summary>
      private void NumHsKidFactor_ValueChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.NumHsKidFactor.Tag is ChildComposite) {
            SuspendUndo();
            try {
               (mCaseView.NumHsKidFactor.Tag as ChildComposite).HardshipValue = (double)mCaseView.NumHsKidFactor.Value;
               NotifyCaseModifiedAndCalculate();
            } finally {
               ResumeUndo();
            }
         }
      }

      private void NumHsKidFactor_Leave(object sender, EventArgs e) {
         if (DidSkippedUndos) {
            ReplaceUndoPoint();
         }
      }

      /// <summary>
      /// Clears the error set by Validating once the value has passed validation.
      /// </summary>
      private void NumHsKidFactor_Validated(object sender, EventArgs e) {
         MainForm.MainErrorProvider.SetError(mCaseView.NumHsKidFactor, "");
      }

      /// <summary>
      /// A value outside MinHsFactor..MaxHsFactor, inclusive, cancels validation, which keeps focus
      /// in the spinner and shows the range message.
      /// </summary>
      private void NumHsKidFactor_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
         if ((double)mCaseView.NumHsKidFactor.Value > MaxHsFactor || (double)mCaseView.NumHsKidFactor.Value < MinHsFactor) {
            e.Cancel = true;
            MainForm.MainErrorProvider.SetError(mCaseView.NumHsKidFactor, string.Format("The hardship value must be between {0} and {1}, inclusive.", MinHsFactor, MaxHsFactor));
         }

      }

      private void CmbKidCustodian_SelectedIndexChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.CmbKidCustodian.Tag is ChildComposite) {
            // child, unknown 0, p1 1, p2 2 
            // parent unknown 0, p1 1, p2 2, jp 3
            (mCaseView.CmbKidCustodian.Tag as ChildComposite).RawCustodian = convertIndexToParent(mCaseView.CmbKidCustodian.SelectedIndex).Partner;
            NotifyCaseModifiedAndCalculate();
         }
      }

      /// <summary>
      /// The picker's date is stored as the child's raw date of birth, followed by a recalculation.
      /// </summary>
      private void DtpKidDob_ValueChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && mCaseView.DtpKidDob.Tag is ChildComposite) {
            (mCaseView.DtpKidDob.Tag as ChildComposite).RawDateOfBirth = mCaseView.DtpKidDob.Value;
            NotifyCaseModifiedAndCalculate();
         }
      }

      /// <summary>
      /// A name change goes through NotifyCaseModifiedUpdateResults instead of
      /// NotifyCaseModifiedAndCalculate, so it updates the results without recalculating.
      /// </summary>
      private void TxtKidName_TextChanged(object sender, EventArgs e) {
         if (!ChangeEventsSuspended && ((TextBox)sender).Tag is ChildComposite) {
            (mCaseView.TxtKidName.Tag as ChildComposite).Name = mCaseView.TxtKidName.Text;
            NotifyCaseModifiedUpdateResults();
         }
      }

      #endregion child properties

      #endregion algorithm responses

      #region algorithm integration

      private void mModel_CaseModified() {
         calculate();  // this goes first as refresh may cause it to be called again
         refreshCaseView();
         // The snapshot is taken after the refresh so it holds the recalculated case; while undo
         // is suspended this only counts a skip.
         AddUndoPoint();
         UpdateViewTitles();
      }

      #endregion algorithm integration

      #region undo/redo mechanics

      /// <summary>
      /// This is a nesting counter, so each SuspendUndo needs a matching ResumeUndo. A point is
      /// added before the counter rises only when none have been skipped since the last stored
      /// point, so a burst of edits records the pre-edit state once.
      /// </summary>
      private void SuspendUndo() {
         if (!DidSkippedUndos) {
            AddUndoPoint();
         }
         mBlockUndo += 1;
      }

      private bool UndoSuspended {
         get {
            return mBlockUndo > 0;
         }
      }

      /// <summary>
      /// The counter is clamped at zero so an unmatched ResumeUndo cannot drive it negative, which
      /// would leave a later SuspendUndo with no effect.
      /// </summary>
      private void ResumeUndo() {
         mBlockUndo -= 1;
         if (mBlockUndo < 0) mBlockUndo = 0;
      }

      /// <summary>
      /// True when AddUndoPoint or ReplaceUndoPoint ran while undo was suspended and no point has
      /// been stored since.
      /// </summary>
      private bool DidSkippedUndos {
         get {
            return mSkippedUndos > 0;
         }
      }

      private void AddUndoPoint() {
         AddUndoPoint(true);
      }

      /// <summary>
      /// When MaxUndo snapshots are held, the oldest is dropped before a Clone(true) of the current
      /// case is appended; with MaxUndo 3, [A,B,C] plus D gives [B,C,D]. Normal edits clear the
      /// redo list, while Redo passes false to keep it. While suspended, only the skip counter
      /// rises.
      /// </summary>
      private void AddUndoPoint(bool clearRedo) {
         if (!UndoSuspended) {
            if (mUndoList.Count >= MaxUndo)
               mUndoList.Remove(mUndoList[0]);
            mUndoList.Add((SupportCase)mModel.SupportCase.Clone(true));
            if (clearRedo) {
               ClearRedoList();
            }

            mSkippedUndos = 0;
         } else {
            mSkippedUndos += 1;
         }
      }

      private void ReplaceUndoPoint() {
         ReplaceUndoPoint(true);
      }

      /// <summary>
      /// The last snapshot is swapped for the current case. With an empty list nothing is stored
      /// and the skip counter is left unchanged.
      /// </summary>
      private void ReplaceUndoPoint(bool clearRedo) {
         if (!UndoSuspended) {
            if (mUndoList.Count > 0) {
               mUndoList.RemoveAt(mUndoList.Count - 1);
               mUndoList.Add((SupportCase)mModel.SupportCase.Clone(true));
               if (clearRedo) {
                  ClearRedoList();
               }

               mSkippedUndos = 0;
            }

         } else {
            mSkippedUndos += 1;
         }
      }

      private void ClearRedoList() {
         mRedoList.Clear();
      }

      /// <summary>
      /// The redo list is capped at MaxUndo the same way, dropping the oldest entry first.
      /// </summary>
      private void AddRedoPoint(SupportCase suppCase) {
         if (mRedoList.Count >= MaxUndo)
            mRedoList.Remove(mRedoList[0]);
         mRedoList.Add(suppCase);
      }

      /// <summary>
      /// The last undo entry is always the current state, so at least two are needed. With [A,B,C],
      /// C moves to the redo list, the list becomes [A,B], and the model gets a clone of B so later
      /// edits don't alter the stored B.
      /// </summary>
      private void Undo() {
         if (mUndoList.Count > 1) {
            SupportCase previousState = mUndoList[mUndoList.Count - 2];  // replacement should be one fewer than the end
            SupportCase newRedo = mUndoList[mUndoList.Count - 1];    // save this for the redo list
            mUndoList.RemoveAt(mUndoList.Count - 1);
            mModel.SupportCase = (SupportCase)previousState.Clone(true);
            UpdateReportViewer();

            AddRedoPoint(newRedo);
         }
      }

      /// <summary>
      /// The newest redo snapshot becomes the model's case without cloning. AddUndoPoint(false)
      /// then records the model's case as an undo point and keeps the remaining redo entries.
      /// </summary>
      private void Redo() {
         if (mRedoList.Count > 0) {
            SupportCase newRedo = mRedoList[mRedoList.Count - 1];
            mRedoList.RemoveAt(mRedoList.Count - 1);

            mModel.SupportCase = newRedo;
            UpdateReportViewer();

            // save as undo point
            AddUndoPoint(false);
         }
      }

      #endregion undo/redo mechanics

      #region grid formatting

      private void CaseDataGrid_Resize(object sender, EventArgs e) {
         ResizeCaseDataGridColumns();
      }

      /// <summary>
      /// One handler serves both settings grids; the sender tells which grid to resize.
      /// </summary>
      private void CaseSettingsGrid_Resize(object sender, EventArgs e) {
         GridControl grid = (GridControl)sender;
         ResizeCaseSettingsGrid(grid);
      }

      #endregion grid formatting

      #region state properties

      private GridControl CaseDataGrid {
         get {
            return mCaseDataGrid;
         }
      }

      private GridControl CsSettingsGrid {
         get {
            return mCaseView.CsSettingsGrid;
         }
      }

      private GridControl SsSettingsGrid {
         get {
            return mCaseView.SsSettingsGrid;
         }
      }

      #endregion state properties

      #region View loads: Results, Data, Settings

      /// <summary>
      /// The baseline undo point is recorded after every grid is built and before fonts and
      /// calculation run. If applying the saved font size throws, the global font size is reset
      /// instead, so the view still loads.
      /// </summary>
      private void mCaseView_Load(object sender, EventArgs e) {
         // since this take a while to finish, we hide it first
         mCaseView.PnlChangedSettingsPanel.Hide();

         loadResultsBrowser();
         loadTaxDataBrowser();
         loadCashFlowBrowser();
         loadPropCashFlowBrowser();
         initCaseDataGrid();
         initCsSettingsGrid();
         initSsSettingsGrid();
         initFedTaxSettingsGrid();
         initStateTaxSettingsGrid();
         initGeneralTaxSettingsGrid();

         // establish baseline undo/redo
         AddUndoPoint();
         loadNotes();
         UpdateViewTheme();

         try {
            changeFontSize(DmApp.Global.FontSize);
         } catch (Exception) {
            DmApp.Global.ResetFontSize();
         }

         updateUiCleanliness();

         // with the view and data initialized, put focus into declarative mode
         calculate();
         refreshCaseView();

         updateHelpBrowser(null);
      }

      private void loadTaxDataBrowser() {
         string taxDataPath = Application.StartupPath + @"\ui\taxData.htm";
         // Navigation is skipped if the browser has already been disposed.
         if (!mCaseView.webTaxData.IsDisposed) {
            mCaseView.webTaxData.Navigate(taxDataPath);
            // The handler is attached after Navigate and runs on each DocumentCompleted of this
            // browser, passing the loaded tax data as JSON to the page's LoadTaxData script.
            mCaseView.webTaxData.DocumentCompleted += delegate(Object obj, WebBrowserDocumentCompletedEventArgs ev) {
               mCaseView.webTaxData.Document.InvokeScript("LoadTaxData", new object[] { TaxCalculator.LoadedTaxDataAsJson });
            };
         }
      }

      private void loadNotes() {
         mCaseView.TxtNotes.Text = Model.SupportCase.Notes;
      }

      /// <summary>
      /// The dependent-credit and children rows are updated before the grid data, settings,
      /// tactics, parties, changed-settings and notes views are refreshed.
      /// </summary>
      private void refreshCaseView() {
         updateDependentCreditRows();
         updateChildrenRows();

         updateCaseDataGridData();
         updateCaseSettingsGridData();
         updateTacticsSettings();
         updatePartiesData();
         updateChangedSettingsView();
         updateNotesTab();
      }

      /// <summary>
      /// Only visible rows are counted, in sorted order starting at one, so the 1st, 3rd and so on
      /// get the light stripe and the 2nd, 4th and so on are white. Hidden rows don't break the
      /// alternation.
      /// </summary>
      private void stripeGrid(GridControl grid) {
         int rowCount = 0;
         Color stripe = Color.FromArgb(235, 248, 254);
         Color nonstripe = Color.White;

         foreach (DataRow row in grid.GetSortedDataRows(true)) {
            if (row.Visible) {
               row.BackColor = (++rowCount % 2 == 0) ? nonstripe : stripe;
            }
         }
      }

      #endregion View loads: Results, Data, Settings

      #region Case Data Grid

      /// <summary>
      /// Expanding or collapsing changes which rows are visible, so the grid is restriped and its
      /// columns resized.
      /// </summary>
      private void row_CollapseOrExpand(object sender, EventArgs e) {
         TreeDataRow row = sender as TreeDataRow;
         if (row != null) {
            stripeGrid(row.GridControl);
            ResizeCaseDataGridColumns();
         }
      }

      private TreeDataRow addPartnersRow(GridControl grid, string key, string description, RowCreationInfo rowInfo, string helpAnchor) {
         return addPartnersRow(grid, key, description, rowInfo, helpAnchor, null);
      }

      /// <summary>
      /// Cell 2 holds the description and cells 3 and 4 hold the two partners' values. A key "a:b"
      /// looks up resource "TT_a_b". The descriptor viewer is always attached, but help handlers
      /// are attached only when that text is non-empty.
      /// </summary>
      private TreeDataRow addPartnersRow(GridControl grid, string key, string description, RowCreationInfo rowInfo, string helpAnchor, TreeDataRow parentRow) {
         TreeDataRow row = (TreeDataRow)grid.DataRows.AddNew();
         row.Tag = new RowMeta(key, helpAnchor);
         row.Expanded += new EventHandler(row_CollapseOrExpand);
         row.Collapsed += new EventHandler(row_CollapseOrExpand);

         DataCell descrCell = row.Cells[2] as DataCell;
         string rcKey = "TT_" + key.Replace(':', '_');   // note keys can't be compound
         
         string toolTip = Resources.ResourceManager.GetString(rcKey);

         // if we've got help, define a view for the field (so we can display hint text when clicked)
         DmFieldDescriptor descriptor = new DmFieldDescriptor(toolTip);
         descrCell.CellViewerManager = new DmFieldDecsriptorViewer(descriptor);

         descrCell.Value = description;
         descrCell.CanBeCurrent = false;
         descrCell.FontChanged += new EventHandler(descrCell_FontChanged);

         if (toolTip != null && toolTip != string.Empty) {
            // cells without tooltips are not to be touched (they never got a handler in the first place)
            descrCell.Click += new EventHandler(descrCell_Click);
            descrCell.MouseEnter += new EventHandler(descrCell_MouseEnter);
            descrCell.MouseLeave += new EventHandler(descrCell_MouseLeave);
         }

         for (int i = 3; i <= 4; ++i) {
            DataCell cell = row.Cells[i] as DataCell;
            // Hidden partner cells can't become current and have a null Tag, so nothing is bound
            // to them.
            if (!rowInfo.PartnerCellVisible[i - 3]) {
               cell.CanBeCurrent = false;
               cell.Tag = null;
            } else {
               string cellContextStr;
               if (rowInfo.Context == RowCreationInfo.IdContext.Partner) {
                  // Cell 3 maps to p1 and cell 4 to p2, unless ReplicateP1 makes cell 4 use p1
                  // too; for key "k" this gives "p1:k" and "p2:k", or "p1:k" twice.
                  cellContextStr = string.Format("p{0}", (i == 4 && rowInfo.ReplicateP1) ? 1 : (i - 2));
               } else {
                  cellContextStr = "case";
               }

               configureDataCell(ref cell, rowInfo, string.Format("{0}:{1}", cellContextStr, key));
            }
         }

         // The new row is committed before its image is updated and before it is attached under
         // parentRow.
         row.EndEdit();

         row.UpdateImage();

         if (parentRow != null) {
            parentRow.AddChild(row);
         }

         return row;
      }

      /// <summary>
      /// Keeps the descriptor control's font matching its cell, so font size changes reach the help
      /// text.
      /// </summary>
      void descrCell_FontChanged(object sender, EventArgs e) {
         DataCell cell = sender as DataCell;
         DmFieldDescriptor descriptor = cell.CellViewerManager.Control as DmFieldDescriptor;
         descriptor.Font = cell.Font;
      }

      void descrCell_MouseLeave(object sender, EventArgs e) {
         MainForm.Cursor = Cursors.Arrow;
      }

      void descrCell_MouseEnter(object sender, EventArgs e) {
         MainForm.Cursor = Cursors.Help;
      }

      /// <summary>
      /// Toggling the help text changes the cell's height, so the grid's rectangles are recomputed
      /// and its columns resized.
      /// </summary>
      void descrCell_Click(object sender, EventArgs e) {
         DataCell cell = sender as DataCell;
         if (cell.CellViewerManager is DmFieldDecsriptorViewer) {
            ((DmFieldDescriptor)cell.CellViewerManager.Control).ToggleHelpText();
            // follow with a row resize action to account for the added text
            cell.ParentGrid.UpdateRectangles();
            ResizeCaseDataGridColumns();
         }
      }

      #endregion Case Data Grid

      #region Case Settings Grid

      /// <summary>
      /// Cell 0 is the description and cells 1 and 2 are the partners, so the cell index is the
      /// partner number: "p1:key", then "p2:key", or "p1:key" again when ReplicateP1 is set.
      /// </summary>
      private DataRow addSettingsRow(GridControl grid, string key, string description, RowCreationInfo rowInfo, string helpAnchor) {
         DataRow row = grid.DataRows.AddNew();
         row.Tag = new RowMeta(key, helpAnchor);

         ConfigureToolTipCell(row.Cells[0] as DataCell, key, description);

         for (int i = 1; i <= 2; ++i) {
            DataCell cell = row.Cells[i] as DataCell;
            // Hidden partner cells can't become current and get a null Tag, as in the data grid
            // rows.
            if (!rowInfo.PartnerCellVisible[i - 1]) {
               cell.CanBeCurrent = false;
               cell.Tag = null;
            } else {
               string cellContextStr;
               if (rowInfo.Context == RowCreationInfo.IdContext.Partner) {
                  cellContextStr = string.Format("p{0}", (i == 2 && rowInfo.ReplicateP1) ? 1 : i);
               } else {
                  cellContextStr = "case";
               }
               configureDataCell(ref cell, rowInfo, string.Format("{0}:{1}", cellContextStr, key));               
            }
         }

         row.EndEdit();   // this applies an edit handler (so we must call end edit!)

         return row;
      }

      #endregion Case Settings Grid
   }
}
