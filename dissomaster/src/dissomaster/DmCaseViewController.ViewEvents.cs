/*
 * Connects the case view and the main form to the case model. updateUiState reads the active case
 * and the global settings and pushes them into menu and toolbar captions, enabled flags, check
 * marks and images. The event handlers go the other way: each reads a control's Tag and writes
 * into the model. A string Tag goes to valueChanged or toggleValue. A ChildComposite Tag is
 * written directly and followed by NotifyCaseModifiedAndCalculate. Most handlers do nothing while
 * ChangeEventsSuspended is true, and updateScSelectionDialog sets that flag while it syncs the
 * dialog radios, so controls can be set from code without feeding back into the model. The
 * changed-settings panel is rebuilt from the model's diff against CaseModel.DefaultCase and slides
 * in and out on request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Web;
using System.Windows.Forms;

using LitJson;
using NLog;
using west.familysupport;
using west.forms;
using west.support;
using west.support.state.ca;
using west.support.timeshare;
using west.util;

namespace dissomaster
{
    public partial class DmCaseViewController : DmControllerBase
    {
        #region Case View Stuff

        /// <summary>
        /// Pushes the current case state into the shared main form's menus and toolbar. Only the
        /// tab tooltip is set for every case; everything else runs only when this controller holds
        /// the active case. Save, edit and input controls follow the editable flag, while close,
        /// share, print, period, reports and themes stay enabled even in report-view-only mode.
        /// </summary>
        internal void updateUiState()
        {
            // Runs before the IsActiveCase check, so an inactive case's tab still gets its tooltip
            // updated.
            mCaseTab.ToolTipText = CaseName;

            if (IsActiveCase)
            {
                // After the evaluation a case can be looked at and reported, not edited or saved.
                bool editable = !DmApp.Global.InReportViewOnlyMode;
                // File Menu should not show case file name if CaseName is DefaultCase. 
                string caseFilenameOrNewCase = CaseFilenameOrNewCase;

                // Each caption embeds the case file name or new-case text, and '&' marks the
                // WinForms mnemonic letter, so "&Close" underlines C.
                MainForm.MnuFileClose.Enabled = true;
                MainForm.MnuFileClose.Text = "&Close " + caseFilenameOrNewCase;
                // The chained assignment gives the menu item and the toolbar button the same
                // enabled value, so they cannot disagree.
                MainForm.MnuFileSave.Enabled = MainForm.TsbSaveCase.Enabled = editable;
                MainForm.MnuFileSave.Text = "&Save " + caseFilenameOrNewCase;
                MainForm.MnuFileSaveAs.Enabled = editable;
                MainForm.MnuFileSaveAs.Text = "Save " + caseFilenameOrNewCase + " &As...";
                MainForm.MnuFileSaveAsDefault.Enabled = editable;
                MainForm.MnuFileSaveAsDefault.Text = "Save " + caseFilenameOrNewCase + " As &Default";

                // Sharing by email stays enabled in view-only mode, unlike the save items above.
                MainForm.mnuFileShare.Enabled = true;
                MainForm.mnuFileShare.Text = "E&mail " + caseFilenameOrNewCase;

                // Reports menu
                string p1Name = CaseComposite.p1.NameOrRole;
                // The partner captions on the bonus and overtime report menus come from
                // NameOrRole, so they follow renames whenever this method runs again.
                string p2Name = CaseComposite.p2.NameOrRole;

                MainForm.MnuReportsBonusPartner1.Text = p1Name;
                MainForm.MnuReportsBonusPartner2.Text = p2Name;
                MainForm.MnuReportsOvertimePartner1.Text = p1Name;
                MainForm.MnuReportsOvertimePartner2.Text = p2Name;

                // TsbClear and TsbCsInclude share one enabled value through chained assignment.
                MainForm.TsbClear.Enabled = MainForm.TsbCsInclude.Enabled = editable;

                MainForm.TsbIncludeCs.Enabled = true;
                MainForm.TsbSs.Enabled = editable;
                MainForm.TsbPrint.Enabled = true;

                MainForm.TsbSsMethod.Enabled = editable;
                // The method button's caption is the case's current SpousalSupportMethod string,
                // refreshed on each update.
                MainForm.TsbSsMethod.Text = SpousalSupportMethod;

                MainForm.TsbRdp.Enabled = editable;

                MainForm.TsbYear.Enabled = editable;
                MainForm.TsbYear.Text = Year.ToString();

                MainForm.TsbPeriod.Enabled = true;
                MainForm.TsbPeriod.Text = DisplayPeriod.ToString();
                MainForm.TsbViewReports.Enabled = true;
                MainForm.TsbTheme.Enabled = true;

                // Undo needs more than one entry in mUndoList, while redo needs at least one entry
                // in mRedoList. With one undo entry the undo controls stay disabled; with two they
                // enable. Both also require editable.
                MainForm.MnuEditUndo.Enabled = MainForm.TsbUndo.Enabled = editable && mUndoList.Count > 1;
                MainForm.MnuEditRedo.Enabled = MainForm.TsbRedo.Enabled = editable && mRedoList.Count > 0;

                MainForm.MnuEditLir.Enabled = editable;

                // Only the text colour marks whether the case IsRdp; the button's enabled state
                // was already set from editable above.
                if (Model.SupportCase.IsRdp)
                {
                    MainForm.TsbRdp.ForeColor = Color.Blue;
                }
                else
                {
                    MainForm.TsbRdp.ForeColor = SystemColors.GrayText;
                }

                MainForm.TsbIncludeSs.Checked = mModel.SupportCase.IncludeSpousalSupport;

                // The adjustment enum is turned into its display string and compared
                // case-insensitively with each menu caption. The matching item is checked and the
                // other two are cleared; if no caption matches, all three end up unchecked.
                String ssAdjustment = EnumUtil.ToString(mModel.SupportCase.SSAdjustmentMethod);

                var mnus = new ToolStripMenuItem[] { MainForm.TsbFixedSharesSsAdjustment, MainForm.TsbFloatingSharesSsAdjustment, MainForm.TsbNoSsAdjustment };

                foreach (var c in mnus)
                {
                    c.Checked = c.Text.Equals(ssAdjustment, StringComparison.CurrentCultureIgnoreCase);
                }

                // Images are compared by reference and assigned only when the choice actually
                // differs from what the button already shows.
                Image img = Model.SupportCase.IncludeSpousalSupport ? ImgSs : ImgSsGray;
                if (MainForm.TsbSs.Image != img)
                {
                    MainForm.TsbSs.Image = img;
                }

                img = Model.SupportCase.IncludeChildSupport ? ImgCs : ImgCsGray;
                if (MainForm.TsbCsInclude.Image != img)
                {
                    MainForm.TsbCsInclude.Image = img;
                }

                // MnuReports is a classic MenuItem menu rather than a ToolStrip item, so its
                // children are walked through MenuItems and each one is enabled.
                foreach (MenuItem mi in MainForm.MnuReports.MenuItems)
                {
                    mi.Enabled = true;
                }

                MainForm.MnuViewReportViewer.Enabled = true;
                MainForm.MnuThemes.Enabled = true;
                // Each theme item is checked by comparing the global theme with its constant; a
                // theme equal to neither constant leaves both unchecked.
                MainForm.MnuThemeClassic.Checked = DmApp.Global.Theme == DmApp.THEME_CLASSIC;
                MainForm.MnuThemeDefault.Checked = DmApp.Global.Theme == DmApp.THEME_DEFAULT;
                MainForm.MnuFilePrint.Enabled = true;

                // The print caption depends on whether the report viewer is the active view at the
                // time of this update.
                if (ReportViewerIsActive)
                {
                    MainForm.MnuFilePrint.Text = "&Print Current Report";
                }
                else
                {
                    MainForm.MnuFilePrint.Text = "&Print DissoMaster Report";
                }
            }
        }
        #endregion

        #region Undo stuff

        /// <summary>
        /// Reads and writes the global application setting, so a change made through any controller
        /// applies to every case.
        /// </summary>
        protected int MaxUndo
        {
            get { return DmApp.Global.MaxUndo; }
            set { DmApp.Global.MaxUndo = value; }
        }

        /// <summary>
        /// Does nothing when this case is not active. commit() runs before Redo(), matching the
        /// order used by MnuEditUndo_Click.
        /// </summary>
        private void MnuEditRedo_Click(object sender, EventArgs e)
        {
            if (IsActiveCase)
            {
                // On save, flush commit text box.
                commit();
                Redo();
            }
        }

        /// <summary>
        /// Casts the base class's mMainForm on each access; if it is not a frmMain, the cast throws
        /// InvalidCastException.
        /// </summary>
        protected frmMain MainForm
        {
            get { return (frmMain)mMainForm; }
        }
        #endregion region

        #region overrides

        /// <summary>
        /// The theme is stored per jurisdiction. The preferences section is keyed by the active
        /// module's Juris string, and a missing "theme" entry falls back to the module's
        /// DefaultSkin.
        /// </summary>
        public override string CurrentTheme
        {
            get
            {
                return DmApp.Global.UserPrefs.Section(Model.ActiveModule.Juris.ToString()).Get("theme", Model.ActiveModule.DefaultSkin);

            }

            // Only names listed in the active module's Themes are stored, and only then is
            // updateJurisdictionUrl called. An unknown name is logged as an error, and neither the
            // preference nor the browser changes.
            set
            {
                // Check theme name with all existing theme names in module.
                if (mModel.ActiveModule.Themes.Contains(value))
                {
                    // set theme value
                    if (Model.ActiveModule.Themes.Contains(value))
                    {
                        DmApp.Global.UserPrefs.Section(Model.ActiveModule.Juris.ToString())["theme"] = value;
                    }
                    // update browser url to theme 
                    updateJurisdictionUrl();
                }
                else
                {
                    mLogger.Error("Trying to set theme ({0}) that does not exist", value);
                }
            }
        }
        #endregion

        #region Model and undo/redo list management

        /// <summary>
        /// Calculates before refreshing, so the refreshed case view shows results for the new case
        /// rather than the previous ones.
        /// </summary>
        private void mModel_NewCase()
        {
            calculate();
            refreshCaseView();
        }

        /// <summary>
        /// Same guard and order as MnuEditRedo_Click: nothing happens without an active case, and
        /// commit() precedes Undo().
        /// </summary>
        private void MnuEditUndo_Click(object sender, EventArgs e)
        {
            if (IsActiveCase)
            {
                // On save, flush commit text box.
                commit();
                Undo();
            }
        }

        private void TxtNotes_TextChanged(object sender, EventArgs e)
        {
            // Writes the notes into the model on every text change without calling
            // NotifyCaseModifiedAndCalculate, so editing notes does not trigger a recalculation.
            Model.SupportCase.Notes = ((TextBox)sender).Text;
        }
        #endregion
        /// <summary>
        /// Updates the help browser only when the new current row carries a RowMeta tag with a
        /// non-null HelpAnchor. Rows without one leave the help page as it was.
        /// </summary>
        private void CaseDataGrid_CurrentRowChanged(object sender, EventArgs e)
        {
            Xceed.Grid.GridControl gc = (sender as Xceed.Grid.GridControl);
            Xceed.Grid.Row r = gc.CurrentRow;

            if (r.Tag is RowMeta)
            {
                RowMeta rmeta = (r.Tag as RowMeta);
                if (rmeta.HelpAnchor != null)
                {
                    updateHelpBrowser(rmeta.HelpAnchor);
                }
            }
        }

        private void LnkCloseChangedSettings_Click(object sender, EventArgs e)
        {
            HideChangedSettingsPanel();
        }

        private void LnkChangedSettings_Click(object sender, EventArgs e)
        {
            ToggleChangedSettingsPanel();
        }

        /// <summary>
        /// The visibility of the inner FlpChangedSettingsList decides the direction, while Show and
        /// Hide animate the outer PnlChangedSettingsPanel.
        /// </summary>
        protected void ToggleChangedSettingsPanel()
        {
            if (mCaseView.FlpChangedSettingsList.Visible)
            {
                HideChangedSettingsPanel();
            }
            else
            {
                ShowChangedSettingsPanel();
            }
        }
             
        /// <summary>
        /// Caps the changed-settings layout when the panel is taller than the case view. For
        /// example, with a 600-pixel client area and a 700-pixel panel, the height is capped at 550
        /// and the list scrolls. Otherwise MaximumSize becomes (0, 0), which WinForms treats as no
        /// limit, and scrolling is turned off. A width of 0 never limits the width.
        /// </summary>
        protected void SetChangedSettingsSize()
        {
            
            if (mCaseView.PnlChangedSettingsPanel.Height > mCaseView.ClientSize.Height)
            {
                mCaseView.TlpChangedSettingsLayout.MaximumSize = new Size(0, mCaseView.ClientSize.Height - 50);
                mCaseView.FlpChangedSettingsList.AutoScroll = true;
            }
            else
            {
                mCaseView.TlpChangedSettingsLayout.MaximumSize = new Size(0, 0);
                mCaseView.FlpChangedSettingsList.AutoScroll = false;
            }
        }

        /// <summary>
        /// Size is fixed before BringToFront and the slide, so the animation runs with the final
        /// capped height and the panel is not hidden behind sibling controls.
        /// </summary>
        protected void ShowChangedSettingsPanel()
        {
            Panel p = mCaseView.PnlChangedSettingsPanel;
            SetChangedSettingsSize();
            p.BringToFront();
            Animation.SlideDown(p, 300);
        }

        protected void HideChangedSettingsPanel()
        {
            // Uses the same 300 value as ShowChangedSettingsPanel, so showing and hiding are
            // symmetric.
            Animation.SlideUp(mCaseView.PnlChangedSettingsPanel, 300);
        }

        private void updateNotesTab()
        {
            // Copies the model's notes into the text box, the reverse direction of
            // TxtNotes_TextChanged.
            mCaseView.TxtNotes.Text = CaseComposite.Notes;
        }

        private void updateChangedSettingsView()
        {
            updateChangedSettingsView(mCaseView.FlpChangedSettingsList);
        }

        /// <summary>
        /// Rebuilds the list from scratch between SuspendLayout and ResumeLayout, so the flow panel
        /// lays out once instead of once per added label. Changes are measured against
        /// CaseModel.DefaultCase.
        /// </summary>
        private void updateChangedSettingsView(FlowLayoutPanel f)
        {

            f.SuspendLayout();
            f.Controls.Clear();

            List<west.support.TrackedSettingChange> changes = Model.getChangedSettings(CaseModel.DefaultCase);

            if (changes.Count > 0)
            {
                // Both links share one caption built with a plural suffix: 1 change gives "1
                // setting changed" and 3 give "3 settings changed". Only LnkSettings is recoloured
                // to dark red.
                mCaseView.LnkSettings.Text = mCaseView.LnkChangedSettings.Text = String.Format("{0} setting{1} changed", changes.Count, changes.Count > 1 ? "s" : "");
                mCaseView.LnkSettings.LinkColor = mCaseView.LnkSettings.VisitedLinkColor = mCaseView.LnkSettings.ActiveLinkColor = Color.DarkRed;

            }
            else
            {
                // With no changes the caption reads "Default settings", and the link colour is
                // black when CleanUi is set and blue otherwise.
                mCaseView.LnkSettings.Text = mCaseView.LnkChangedSettings.Text = "Default settings";
                mCaseView.LnkSettings.LinkColor = mCaseView.LnkSettings.VisitedLinkColor = mCaseView.LnkSettings.ActiveLinkColor = DmApp.Global.CleanUi ? Color.Black : Color.Blue;
            }



            // Groups the changes by their Context string, so each context's header appears once
            // with its entries under it, even when the changes arrive interleaved.
            Dictionary<string, List<west.support.TrackedSettingChange>> changesByContext = new Dictionary<string, List<west.support.TrackedSettingChange>>();
            foreach (var change in changes)
            {
                List<west.support.TrackedSettingChange> l = null;
                string c = change.Context;

                // The first change for a context creates its list; later changes for that context
                // are appended to the same list.
                if (!changesByContext.ContainsKey(c))
                {
                    l = new List<west.support.TrackedSettingChange>();
                    changesByContext[c] = l;
                }
                else
                {
                    l = changesByContext[c];
                }
                l.Add(change);

            }

            foreach (string context in changesByContext.Keys)
            {

                Label contextLabel = new Label();
                contextLabel.Text = context;
                // Derives a bold font from the label's current font for the context header,
                // keeping its family and size.
                contextLabel.Font = new Font(contextLabel.Font, FontStyle.Bold);
                contextLabel.AutoSize = true;
                f.Controls.Add(contextLabel);

                List<west.support.TrackedSettingChange> l = changesByContext[context];
                foreach (var change in l)
                {

                    Label lab = new Label();
                    // Booleans are shown as Yes or No and enums through EnumUtil.ToString;
                    // anything else goes through string.Format's default formatting. A line reads
                    // like "<description> = Yes (default is No)".
                    object value = change.Value;
                    if (value is Boolean)
                        value = ((Boolean)value) ? "Yes" : "No";
                    else if (value is Enum)
                        value = EnumUtil.ToString(value);

                    // The default value is converted with the same rules as the current value, so
                    // both sides of the line read alike.
                    object defValue = change.Default;
                    if (defValue is Boolean)
                        defValue = ((Boolean)defValue) ? "Yes" : "No";
                    else if (defValue is Enum)
                        defValue = EnumUtil.ToString(defValue);

                    lab.Text = string.Format("{0} = {1} (default is {2})", change.Description, value, defValue);
                    // The 10-pixel left margin indents each entry under its bold context header;
                    // the other margins are kept.
                    lab.Margin = new Padding(10, lab.Margin.Top, lab.Margin.Right, lab.Margin.Bottom);
                    lab.AutoSize = true;
                    f.Controls.Add(lab);
                }
            }
            f.ResumeLayout();

        }
        #region Event Handlers
        /// <summary>
        /// Keeps the numeric box's height in step with its font. The new height is the font height
        /// plus the top and bottom text padding, so a 15-pixel font with padding 2 and 2 gives 19.
        /// The width is kept.
        /// </summary>
        private void winNumericText_FontChanged(object sender, EventArgs e)
        {
            Xceed.Editors.WinNumericTextBox textBox = sender as Xceed.Editors.WinNumericTextBox;

            Xceed.UI.Margins textPadding = textBox.TextPadding;
            textBox.ClientSize = new Size(textBox.ClientSize.Width, textBox.Font.Height + textPadding.Top + textPadding.Bottom);
        }

        /// <summary>
        /// The control's Tag holds the setting id as a string. Clicks are ignored while change
        /// events are suspended, when the sender is not a Control, or when the Tag is not a string.
        /// </summary>
        private void toggleCaseRole_Click(object sender, EventArgs e)
        {
            Control c = sender as Control;

            //isChanging comes from legacy calculator mode
            if (ChangeEventsSuspended == false && c != null && c.Tag is String)
            {
                toggleValue(c.Tag as String);
            }
        }

        /// <summary>
        /// The selected index is cast straight to LegalRepresentationType, so the combo items must
        /// be in the same order as the enum's numeric values. With no selection, the index is -1,
        /// and that value is cast.
        /// </summary>
        private void CmbLegalRepType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox c = (sender as ComboBox);
            if (ChangeEventsSuspended == false && c.Tag is String)
            {
                valueChanged(c.Tag as String, (west.support.LegalRepresentationType)c.SelectedIndex);
            }
        }

        /// <summary>
        /// Passes the raw control text with its string Tag id to valueChanged, under the same
        /// guards as toggleCaseRole_Click.
        /// </summary>
        private void DmidTextValue_TextChanged(object sender, EventArgs e)
        {
            Control c = sender as Control;
            //Control has tag attribute. mark control if it is set programmatically
            //prevent change event being fired
            if (ChangeEventsSuspended == false && c != null && c.Tag is String)
            {
                valueChanged(c.Tag as String, c.Text);
            }
        }

        /// <summary>
        /// The dialog is created on the first click only, and its radio handlers are attached then,
        /// so later clicks reuse it without subscribing twice. The radios are synced to the current
        /// child before the modal ShowDialog call.
        /// </summary>
        private void LnkSelectScOption_Click(object sender, EventArgs e)
        {
            if (mScSelectionDialog == null)
            {
                mScSelectionDialog = new SantaClaraSelectionDialog();
                mScSelectionDialog.RadScNone.Click += new System.EventHandler(RadScNone_Click);
                mScSelectionDialog.RadScA.Click += new System.EventHandler(RadScA_Click);
                mScSelectionDialog.RadScB.Click += new System.EventHandler(RadScB_Click);
                mScSelectionDialog.RadScC.Click += new System.EventHandler(RadScC_Click);
                mScSelectionDialog.RadScD.Click += new System.EventHandler(RadScD_Click);
                mScSelectionDialog.RadScE.Click += new System.EventHandler(RadScE_Click);
                mScSelectionDialog.RadScF.Click += new System.EventHandler(RadScF_Click);
                mScSelectionDialog.RadScG.Click += new System.EventHandler(RadScG_Click);
                mScSelectionDialog.RadScG2.Click += new System.EventHandler(RadScG2_Click);
                mScSelectionDialog.RadScH.Click += new System.EventHandler(RadScH_Click);
                mScSelectionDialog.RadScI.Click += new System.EventHandler(RadScI_Click);
                mScSelectionDialog.RadScJ.Click += new System.EventHandler(RadScJ_Click);
                mScSelectionDialog.RadScK.Click += new System.EventHandler(RadScK_Click);
                mScSelectionDialog.RadScL.Click += new System.EventHandler(RadScL_Click);
                mScSelectionDialog.RadScM.Click += new System.EventHandler(RadScM_Click);
                mScSelectionDialog.RadScN.Click += new System.EventHandler(RadScN_Click);
                mScSelectionDialog.RadScO.Click += new System.EventHandler(RadScO_Click);
                mScSelectionDialog.RadScP.Click += new System.EventHandler(RadScP_Click);
                mScSelectionDialog.RadScQ.Click += new System.EventHandler(RadScQ_Click);
                mScSelectionDialog.RadScR.Click += new System.EventHandler(RadScR_Click);
                mScSelectionDialog.RadScS.Click += new System.EventHandler(RadScS_Click);
                mScSelectionDialog.RadScT.Click += new System.EventHandler(RadScT_Click);
                mScSelectionDialog.RadScU.Click += new System.EventHandler(RadScU_Click);
                mScSelectionDialog.RadScV.Click += new System.EventHandler(RadScV_Click);
                mScSelectionDialog.RadScW.Click += new System.EventHandler(RadScW_Click);
            }
            updateScSelectionDialog();
            mScSelectionDialog.ShowDialog();
        }

        /// <summary>
        /// Change events are suspended while the radios are checked from the model, so handlers
        /// that test ChangeEventsSuspended do not write those values back. The child is the one
        /// stored in RadTsSantaClaraOption's Tag; if that Tag is not a ChildComposite, or the
        /// option has no matching case, the radios keep their previous state.
        /// </summary>
        protected void updateScSelectionDialog()
        {
            SuspendChangeEvents();

            if (mCaseView.RadTsSantaClaraOption.Tag is ChildComposite)
            {
                ChildComposite child = (ChildComposite)mCaseView.RadTsSantaClaraOption.Tag;
                switch (child.NcpSantaClaraOption)
                {
                    case SantaClaraTimeshareOption.A:
                        mScSelectionDialog.RadScA.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.B:
                        mScSelectionDialog.RadScB.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.C:
                        mScSelectionDialog.RadScC.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.D:
                        mScSelectionDialog.RadScD.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.E:
                        mScSelectionDialog.RadScE.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.F:
                        mScSelectionDialog.RadScF.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.G:
                        mScSelectionDialog.RadScG.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.G2:
                        mScSelectionDialog.RadScG2.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.H:
                        mScSelectionDialog.RadScH.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.I:
                        mScSelectionDialog.RadScI.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.J:
                        mScSelectionDialog.RadScJ.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.K:
                        mScSelectionDialog.RadScK.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.L:
                        mScSelectionDialog.RadScL.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.M:
                        mScSelectionDialog.RadScM.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.N:
                        mScSelectionDialog.RadScN.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.O:
                        mScSelectionDialog.RadScO.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.P:
                        mScSelectionDialog.RadScP.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.Q:
                        mScSelectionDialog.RadScQ.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.R:
                        mScSelectionDialog.RadScR.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.S:
                        mScSelectionDialog.RadScS.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.T:
                        mScSelectionDialog.RadScT.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.U:
                        mScSelectionDialog.RadScU.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.V:
                        mScSelectionDialog.RadScV.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.W:
                        mScSelectionDialog.RadScW.Checked = true;
                        break;
                    case SantaClaraTimeshareOption.None:
                        mScSelectionDialog.RadScNone.Checked = true;
                        break;
                    default:
                        break;
                }
            }
            ResumeChangeEvents();
        }
        /// <summary>
        /// Each of these handlers maps one dialog radio to one option value. Adding an option means
        /// adding a radio, its handler, its wiring in LnkSelectScOption_Click and its case in
        /// updateScSelectionDialog.
        /// </summary>
        private void RadScNone_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.None);
        }

        private void RadScW_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.W);
        }

        private void RadScV_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.V);
        }

        private void RadScU_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.U);
        }

        private void RadScT_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.T);
        }

        private void RadScS_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.S);
        }

        private void RadScR_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.R);
        }

        private void RadScQ_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.Q);
        }

        private void RadScP_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.P);
        }

        private void RadScO_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.O);
        }

        private void RadScN_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.N);
        }

        private void RadScM_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.M);
        }

        private void RadScL_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.L);
        }

        private void RadScK_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.K);
        }

        private void RadScJ_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.J);
        }

        private void RadScI_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.I);
        }

        private void RadScH_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.H);
        }

        private void RadScG2_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.G2);
        }

        private void RadScG_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.G);
        }

        private void RadScF_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.F);
        }

        private void RadScE_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.E);
        }

        private void RadScD_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.D);
        }

        private void RadScC_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.C);
        }

        private void RadScB_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.B);
        }

        private void RadScA_Click(object sender, EventArgs e)
        {
            RadScOpt_Click(SantaClaraTimeshareOption.A);
        }

        /// <summary>
        /// The option is written to the child held in RadTsSantaClaraOption's Tag, not to the
        /// sender, because the dialog radios carry no child of their own.
        /// </summary>
        private void RadScOpt_Click(SantaClaraTimeshareOption opt)
        {
            if (ChangeEventsSuspended == false && mCaseView.RadTsSantaClaraOption.Tag is ChildComposite)
            {
                ((ChildComposite)mCaseView.RadTsSantaClaraOption.Tag).NcpSantaClaraOption = opt;
                // Choosing the option recalculates, as the mode radios and the numeric inputs below do.
                NotifyCaseModifiedAndCalculate();
            }
        }


        /// <summary>
        /// Each mode radio carries its own ChildComposite in Tag, and clicking it sets that child's
        /// TimeWithNcpMode before the case is marked modified and recalculated.
        /// </summary>
        private void RadTsSantaClaraOption_Click(object sender, EventArgs e)
        {
            Control rad = sender as Control;
            if (ChangeEventsSuspended == false && rad.Tag is ChildComposite)
            {
                ((ChildComposite)rad.Tag).TimeWithNcpMode = TimeWithNcpMode.SantaClaraOption;
                NotifyCaseModifiedAndCalculate();
            }
        }
        /// <summary>
        /// Same pattern as RadTsSantaClaraOption_Click, selecting Schedule mode.
        /// </summary>
        private void RadTsSched_Click(object sender, EventArgs e)
        {
            Control rad = sender as Control;
            if (ChangeEventsSuspended == false && rad.Tag is ChildComposite)
            {
                ((ChildComposite)rad.Tag).TimeWithNcpMode = TimeWithNcpMode.Schedule;
                NotifyCaseModifiedAndCalculate();
            }
        }
        /// <summary>
        /// Same pattern, selecting the User mode.
        /// </summary>
        private void RadTsFixedPct_Click(object sender, EventArgs e)
        {
            Control rad = sender as Control;
            if (ChangeEventsSuspended == false && rad.Tag is ChildComposite)
            {
                ((ChildComposite)rad.Tag).TimeWithNcpMode = TimeWithNcpMode.User;
                NotifyCaseModifiedAndCalculate();
            }
        }
        /// <summary>
        /// An empty box stores 0. Any other value goes through ToString and decimal.Parse, so 35.5
        /// is stored as 35.5M.
        /// </summary>
        private void NumKidTsPct_ValueChanged(object sender, EventArgs e)
        {
            Xceed.Editors.WinNumericTextBox num = (Xceed.Editors.WinNumericTextBox)sender;
            if (ChangeEventsSuspended == false && num.Tag is ChildComposite)
            {
                ((ChildComposite)num.Tag).TimeWithNcp = num.Value != null ? decimal.Parse(num.Value.ToString()) : 0.0M;
                NotifyCaseModifiedAndCalculate();
            }
        }
        /// <summary>
        /// Same conversion as NumKidTsPct_ValueChanged: an empty box stores 0 days per current time
        /// unit.
        /// </summary>
        private void NumTsUnits_ValueChanged(object sender, EventArgs e)
        {
            Xceed.Editors.WinNumericTextBox num = (Xceed.Editors.WinNumericTextBox)sender;
            if (ChangeEventsSuspended == false && num.Tag is ChildComposite)
            {
                ((ChildComposite)num.Tag).DaysPerCurrentTimeUnit = num.Value != null ? decimal.Parse(num.Value.ToString()) : 0.0M;
                NotifyCaseModifiedAndCalculate();
            }
        }

        /// <summary>
        /// Stores the selected item's text, not its index, so the model keeps the unit name exactly
        /// as the combo displays it.
        /// </summary>
        private void CmbNcpTimeUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cmb = (ComboBox)sender;
            if (ChangeEventsSuspended == false && cmb.Tag is ChildComposite)
            {
                ((ChildComposite)cmb.Tag).NcpPeriodUnitStr = cmb.SelectedItem.ToString();
                NotifyCaseModifiedAndCalculate();
            }
        }
        /// <summary>
        /// Toggles the setting named by the LinkLabel's string Tag. This handler does not check
        /// ChangeEventsSuspended.
        /// </summary>
        private void toggleDmidValue_Click(object sender, EventArgs e)
        {
            LinkLabel l = sender as LinkLabel;

            if (l != null && l.Tag is String)
            {
                toggleValue((string)l.Tag);
            }
        }

        /// <summary>
        /// togglePropertyValue reports through its out parameter whether the change affects
        /// results, and calculate() runs only in that case. Unlike the timeshare handlers, this
        /// path does not call NotifyCaseModifiedAndCalculate.
        /// </summary>
        private void toggleValue(string dmid)
        {
            bool recalcNeeded = false;
            togglePropertyValue(dmid, out recalcNeeded);
            if (recalcNeeded)
            {
                calculate();//cause a recalc
            }
        }
        /// <summary>
        /// Same pattern as toggleValue, with cyclePropertyValue deciding whether a recalculation is
        /// needed.
        /// </summary>
        private void cycleValue(string dmid)
        {
            bool recalcNeeded = false;
            cyclePropertyValue(dmid, out recalcNeeded);

            if (recalcNeeded)
            {
                calculate();//cause a recalc
            }
        }
        /// <summary>
        /// Passes the box's raw Value with the string Tag id to valueChanged with decimal as its
        /// type argument; the 0M and false arguments are passed through as given.
        /// </summary>
        private void DmidNumValue_ValueChanged(object sender, EventArgs e)
        {
            if (ChangeEventsSuspended == false)
            {
                Xceed.Editors.WinNumericTextBox num = sender as Xceed.Editors.WinNumericTextBox;
                if (num != null && num.Tag is String)
                {
                    valueChanged<decimal>((string)num.Tag, num.Value, 0M, false);
                }
            }
        }

        private void NumPercentage_Validated(object sender, EventArgs e)
        {
            // An empty string clears the error icon that NumPercentage_Validating set once the
            // value passes.
            MainForm.MainErrorProvider.SetError((Control)sender, "");
        }
        private void NumPercentage_Validating(object sender, CancelEventArgs e)
        {
            var control = (sender as Xceed.Editors.WinNumericTextBox);
            if (Convert.ToDouble(control.Value) > 100 || Convert.ToDouble(control.Value) < 0)
            {
                e.Cancel = true;
                MainForm.MainErrorProvider.SetError((Control)sender, "The value must be between 0 and 100, inclusive.");
            }
        }

        /// <summary>
        /// Writes the subtactic into the case's family support settings and recalculates. Unlike
        /// the timeshare handlers, it applies whether or not change events are suspended.
        /// </summary>
        protected void changeSubactic(FamilySupportCalculator.Subtactic t)
        {
            CaseComposite.FamilySupportSettings.Subtactic = t;
            NotifyCaseModifiedAndCalculate();
        }

        /// <summary>
        /// Each subtactic radio maps to one enum member and goes through changeSubactic.
        /// </summary>
        private void RadSubtacticF_Click(object sender, EventArgs e)
        {
            changeSubactic(FamilySupportCalculator.Subtactic.f);
        }

        private void RadSubtacticE_Click(object sender, EventArgs e)
        {
            changeSubactic(FamilySupportCalculator.Subtactic.e);
        }

        private void RadSubtacticD_Click(object sender, EventArgs e)
        {
            changeSubactic(FamilySupportCalculator.Subtactic.d);
        }

        private void RadSubtacticC_Click(object sender, EventArgs e)
        {
            changeSubactic(FamilySupportCalculator.Subtactic.c);
        }

        private void RadSubtacticB_Click(object sender, EventArgs e)
        {
            changeSubactic(FamilySupportCalculator.Subtactic.b);
        }

        private void RadSubtacticA_Click(object sender, EventArgs e)
        {
            changeSubactic(FamilySupportCalculator.Subtactic.a);
        }


        /// <summary>
        /// Same pattern as changeSubactic for the tactic setting, again without a
        /// ChangeEventsSuspended check.
        /// </summary>
        protected void changeTactic(FamilySupportCalculator.Tactic t)
        {
            CaseComposite.FamilySupportSettings.Tactic = t;
            NotifyCaseModifiedAndCalculate();
        }

        /// <summary>
        /// Each tactic radio maps to one Tactic member and goes through changeTactic.
        /// </summary>
        private void RadTactic9_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T9);
        }

        private void RadTactic8_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T8);
        }

        private void RadTactic7_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T7);
        }

        private void RadTactic6_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T6);
        }

        private void RadTactic5_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T5);
        }

        private void RadTactic4_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T4);
        }

        private void RadTactic3_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T3);
        }

        private void RadTactic2_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T2);
        }

        private void RadTactic1_Click(object sender, EventArgs e)
        {
            changeTactic(FamilySupportCalculator.Tactic.T1);
        }

        #endregion
        /// <summary>
        /// Builds a new array of the three tax settings grids on every access, so callers can loop
        /// over them together; changing the array does not affect the view.
        /// </summary>
        private Xceed.Grid.GridControl[] TaxSettingsGridControls
        {
            get { return new Xceed.Grid.GridControl[] { mCaseView.FedTaxSettingsGrid, mCaseView.StateTaxSettingsGrid, mCaseView.GenerelTaxSettingsGrid }; }
        }
    }
}
