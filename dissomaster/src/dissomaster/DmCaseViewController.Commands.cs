/*
 * Connects the case view's menus, toolbar buttons, keys and tab-control events to changes in the
 * case model, recalculation, reports, printing and closing. Most handlers first check IsActiveCase
 * and then call commit(), so any grid edit still in progress is ended before a value changes and
 * calculate() runs. The report tab, its ReportView and the ReportGenerator kept in
 * mReportGenerator are built lazily by OpenReportsView and torn down by CloseChildViews.
 * CloseCase, after an optional save prompt, closes the views and detaches this controller's
 * handlers from the shared main form and global preferences.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

using Xceed.Grid;
using Xceed.Editors;

using NLog;

using west;
using west.util;
using west.module;
using west.reports;
using west.support;
using west.support.state;
using west.forms;
using west.tax;
using west.tax.us;
using west.familysupport;

using MyControlLibrary;

namespace dissomaster
{
	public partial class DmCaseViewController : DmControllerBase
	{
		#region initialization and termination

		/// <summary>
		/// Flips inclusion and recalculates at once; the toolbar caller commits before calling
		/// this.
		/// </summary>
		public void ToggleCs() {
			IncludeCs = ! IncludeCs;
			calculate();
		}

		public void ToggleIncludeSS() {
			IncludeSs = ! IncludeSs;
			calculate();
		}

		#region Togglers
		/// <summary>
		/// PartnerTabsMode lives on DmApp.Global, so the flip affects every case, and both
		/// cash-flow browsers are reloaded and updated so they redraw in the new layout.
		/// </summary>
		private void MnuToggleCashFlowHeader_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				DmApp.Global.PartnerTabsMode = ! DmApp.Global.PartnerTabsMode;
				loadCashFlowBrowser();
				updateGdlCashFlowBrowser();
				loadPropCashFlowBrowser();
				updatePropCashFlowBrowser();
			}
		}

	
		/// <summary>
		/// The two LIR handlers set the child-support adjustment to Low or High, then notify and
		/// recalculate through NotifyCaseModifiedAndCalculate.
		/// </summary>
		private void MnuEditLirLow_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				mModel.SupportCase.ChildSupportLirAdjustment = ChildSupportLirAdjustment.Low;
				NotifyCaseModifiedAndCalculate();
			}
		}
		private void MnuEditLirHigh_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				mModel.SupportCase.ChildSupportLirAdjustment = ChildSupportLirAdjustment.High;
				NotifyCaseModifiedAndCalculate();
			}
		}


		/// <summary>
		/// Keys are handled only when this case is active and the app is not in report-view-only
		/// mode; otherwise Handled stays false and normal form key processing continues.
		/// </summary>
		private void mMainForm_KeyDown(object sender, KeyEventArgs e) {
			if (IsActiveCase && ! DmApp.Global.InReportViewOnlyMode)
			{
				e.Handled = processKey(e.KeyCode, e.Modifiers);
			}
			else
			{
				e.Handled = false;
			}
		}

		#endregion
		#region JURIS_TAX_MODULE
		/// <summary>
		/// The cast requires each LoadedModules entry to be a ModuleMeta or null. The model
		/// receives meta.Juris rather than the argument itself; when no module is found the model's
		/// jurisdiction is left unchanged, the debugger breaks if attached, and an error is logged.
		/// </summary>
		private void setJuris(CaseModel model, Jurisdiction juris) {
			ModuleMeta meta = (ModuleMeta)Modules.LoadedModules[juris];
			if (meta != null) {
				model.Jurisdiction = meta.Juris;
			}
			else {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				mLogger.Error("Module for {0} not found.", juris);
			}

		}
		#endregion
		private void MainTabControl_OnClosing(object sender, MyControlLibrary.CloseEventArgs e) {
		}

		/// <summary>
		/// Closing the case tab goes through CloseCase with a save prompt; if that returns false,
		/// e.Cancel keeps the tab open. Closing the report tab only removes the report view.
		/// </summary>
		private void MainTabControl_OnClose(object sender, MyControlLibrary.CloseEventArgs e) {
			TabPage tabPage = e.TargetPage;
			if (mCaseTab == tabPage)
			{
				if (! CloseCase(true))
				{
					e.Cancel = true;
				}
			}
			else if (mReportTab == tabPage)
			{
				CloseReports();
			}
		}
		/// <summary>
		/// Switching to the report tab refreshes the report so it reflects the case as it is now.
		/// </summary>
		private void MainTabControl_Selecting(object sender, TabControlCancelEventArgs e) {
			if (mReportTab != null && e.TabPage == mReportTab) {
				mReportView.RefreshReport();
			}
		}

		/// <summary>
		/// Each registered view sitting on a tab page still in the main tab control has that page
		/// removed; the report tab is handled afterwards by CloseChildViews.
		/// </summary>
		public override void CloseAllViews() {
			foreach (Control control in mViews.Keys) {
				ViewMeta meta = mViews[control];
				Control view = meta.View;
				if (view != null && view.Parent is TabPage) {
					TabPage tabpage = (view.Parent) as TabPage;
					if (tabpage != null && MainForm.MainTabControl.TabPages.Contains(tabpage)) {
						// Focus leaves the page first: Mono's tab control fails when the page it
						// removes holds the focus.
						MainForm.MainTabControl.Select();
						MainForm.MainTabControl.TabPages.Remove(tabpage);
					}
				}
			}
			CloseChildViews();
		}

		/// <summary>
		/// ReportTab is set to null so that the next OpenReportsView call builds a fresh tab, view
		/// and generator.
		/// </summary>
		public override void CloseChildViews() {
			if (ReportTab != null) {
				MainForm.MainTabControl.TabPages.Remove(ReportTab);
				((ReportView)ReportViewer).Dispose();
				ReportTab = null;
			}
		}
		#endregion


		/// <summary>
		/// Undo and redo both commit first, so a grid edit still open is ended before the history
		/// step is taken.
		/// </summary>
		private void TsbRedo_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				Redo();
			}
		}

		private void TsbUndo_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				Undo();
			}
		}
		private void mCaseView_Resize(object sender, EventArgs e) {
			SetChangedSettingsSize();
		}

		private void TsbPrint_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				PrintCase();
			}
		}

		private void MnuFilePrint_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				PrintCase();
			}
		}

		private void MnuFileClose_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				CloseCase(true);
			}
		}

		/// <summary>
		/// True only when a viewer exists and its tab is the selected one.
		/// </summary>
		public bool ReportViewerIsActive {
			get
			{
				return ReportViewer != null && MainForm.MainTabControl.SelectedTab == ReportTab;
			}
		}
		/// <summary>
		/// Asynchronous calculations are paused for the whole print and resumed in finally, even if
		/// report generation or the dialog throws.
		/// </summary>
		public void PrintCase() {
			try
			{
				DisableAsynchronousCalculations();
				commit();

				// With the report tab showing, the page already in the browser is printed.
				// Otherwise a DissoMasterScreen report is generated from the current model into a
				// file, using the "forms" folder under the startup path, and shown modally in a
				// PdfPrintForm that is disposed afterwards.
				if (ReportViewerIsActive)
				{
					// Only a loaded page prints (Mono's WebBrowser loads none).
					WebBrowser browser = ((ReportView)ReportViewer).Browser;
					// If the page has not finished loading, nothing prints and no message is
					// shown.
					if (browser.ReadyState == WebBrowserReadyState.Complete)
					{
						browser.ShowPrintDialog();
					}
				}
				else
				{
					ReportGenerator generator = new ReportGenerator(Model, CaseFilePath, System.IO.Path.Combine(Application.StartupPath, "forms"));
					string path = generator.GenerateReport(new string[] { ReportsKeys.DissoMasterScreen });
					PdfPrintForm printForm = new PdfPrintForm(path);
					printForm.Text = "Print DissoMaster Report";
					printForm.ShowDialog();
					printForm.Dispose();
				}
			}
			finally
			{
				EnableAsynchronousCalculations();
			}
		}

		#region collapse/expand

		#region Tax layout
		private void TlpTaxSettings_Resize(object sender, EventArgs e) {
			ResizeTaxSettingsGridColumns();
		}

		/// <summary>
		/// Ignored while change events are suspended. The link's Tag must hold a ChildComposite,
		/// whose User8332Release flag is flipped before notifying and recalculating.
		/// </summary>
		private void LnkReleaseDependent_Click(object sender, EventArgs e)
		{
			if (!ChangeEventsSuspended)
			{
				if (mCaseView.LnkReleaseDependent.Tag is ChildComposite)
				{
					ChildComposite childUser8332 = ((ChildComposite)mCaseView.LnkReleaseDependent.Tag);
					childUser8332.User8332Release = !(childUser8332.User8332Release);
					NotifyCaseModifiedAndCalculate();
				}
			}
		}

		#endregion
		#endregion

		#region Support settings

		private void Global_ThemeChanged(object sender, EventArgs args) {
			UpdateViewTheme();
		}

		/// <summary>
		/// Moves the results browser between a tab in the results tabs (default theme, two columns)
		/// and the middle column of the top layout (classic theme, three columns). The ColumnCount
		/// checks mean that repeated calls for the current theme do nothing.
		/// </summary>
		protected void UpdateViewTheme() {

			TableLayoutPanel tlpLayout = mCaseView.TlpTopLayout;
			if (DmApp.Global.Theme == DmApp.THEME_DEFAULT && tlpLayout.ColumnCount != 2)
			{
				// A control has a single parent, so the browser is removed from where it sits
				// before it is added to row 0, column 0 of the results table. Its tab page is then
				// reinserted first and selected.
				WebBrowser resultsBrowser = mCaseView.WebResults;
				resultsBrowser.Parent.Controls.Remove(resultsBrowser);
				tlpLayout.Controls.Remove(resultsBrowser);
				mCaseView.TlpResults.Controls.Add(resultsBrowser, 0, 0);
				mCaseView.TabsResults.TabPages.Insert(0, mCaseView.TabResults);
				mCaseView.TabsResults.SelectedIndex = 0;

				// RemoveAt(2) below needs at least three column styles, such as the three the
				// classic branch leaves.
				tlpLayout.ColumnCount = 2;
				// Classic's third column style goes; the other two are rewritten, so the styles
				// match the new column count.
				tlpLayout.ColumnStyles.RemoveAt(2);
				// Styles 0 and 1 are each set to 50%, and any that are missing are added, giving
				// two equal columns.
				for (int i = 0; i <= 1; i++)
				{
					if (tlpLayout.ColumnStyles.Count < i + 1)
					{
						tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
					}
					else
					{
						ColumnStyle style = tlpLayout.ColumnStyles[i];
						style.SizeType = SizeType.Percent;
						style.Width = 50;
					}
				}
			}
			else if (DmApp.Global.Theme == DmApp.THEME_CLASSIC && tlpLayout.ColumnCount != 3)
			{
				// The layout is hidden while columns and controls shift, and finally makes it
				// visible again even if a step throws.
				tlpLayout.Visible = false;
				try
				{
					tlpLayout.ColumnCount = 3;
					// Existing styles get 100/3 ≈ 33.33% each, while added ones get 33%, so all
					// three columns come out close to equal.
					for (int i = 0; i <= 2; i++)
					{
						if (tlpLayout.ColumnStyles.Count < i + 1)
						{
							tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
						}
						else
						{
							ColumnStyle style = tlpLayout.ColumnStyles[i];
							style.SizeType = SizeType.Percent;
							style.Width = 1f / 3f * 100f;
						}
					}

					WebBrowser resultsBrowser = mCaseView.WebResults;
					resultsBrowser.Parent.Controls.Remove(resultsBrowser);
					// The browser goes to column 1, row 0, the middle column, and its now empty
					// tab page is taken out of the results tabs.
					tlpLayout.Controls.Add(resultsBrowser, 1, 0);
					mCaseView.TabsResults.TabPages.Remove(mCaseView.TabResults);
				}
				finally
				{
					tlpLayout.Visible = true;
				}
			}
		}
		private void DmidNumValue_Leave(object sender, EventArgs e) {
			if (DidSkippedUndos)
			{
				ReplaceUndoPoint();
			}
		}
		#endregion

		#region menu Reports
		/// <summary>
		/// Each report menu handler opens the report viewer with one report key selected.
		/// </summary>
		private void MnuReportsTwoWayBonus_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.MonthlyTwoWayBonus);
			}
		}
		private void MnuReportsBonusIncome_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.P1MonthlyOvertime);
			}
		}
		private void MnuReportsTaxForms_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.TaxForms);
			}
		}
		private void MnuReportsFormal_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.FormalReport);
			}
		}
		private void MnuReportsFindings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.Findings);
			}
		}
		private void MnuReportsDissoMaster_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.DissoMasterScreen);
			}
		}
		/// <summary>
		/// A null key opens the viewer without choosing a report; if the viewer is already open,
		/// its current report stays.
		/// </summary>
		private void MnuViewReportViewer_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(null);
			}
		}
	#endregion

		private void TsbViewReports_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(null);
			}
		}
		/// <summary>
		/// Key-up runs the same shortcut processing, gated only by IsActiveCase and not by
		/// report-view-only mode.
		/// </summary>
		private void mCaseView_KeyUp(object sender, KeyEventArgs e) {
			if (IsActiveCase)
			{
				e.Handled = processKey(e.KeyCode, e.Modifiers);
			}
			else
			{
				e.Handled = false;
			}
		}
		private void mnuIEworksheet_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.IncomeExpensesWorksheet);
			}
		}
		/// <summary>
		/// Dispatches on the exact modifier value, returning true when a shortcut ran. Alt+Y
		/// toggles the year. Ctrl+B cycles the spousal-support adjustment method, where plain B
		/// only toggles it. Ctrl+1 to Ctrl+9 choose tactics T1 to T9, so Ctrl+3 gives Tactic.T3.
		/// Any other modifier mix, such as Ctrl+Shift, falls to the default branch.
		/// </summary>
		private bool processKey(Keys keyCode, Keys modifier) {
			bool processed = false;

			switch (modifier)
			{
				case Keys.Alt:
					switch (keyCode)
					{
						case Keys.Y:
							commit();
							toggleValue("case:Year");
							processed = true;
							break;
					}
					break;
				case Keys.Control:
					switch (keyCode)
					{
						case Keys.B:
							commit();
							cycleValue("case:SSAdjustmentMethod");
							processed = true;
							break;
						case Keys.E:
							commit();
							toggleValue("case:FamilySupportSettings:ReleaseDependentExemptions");
							processed = true;
							break;
						case Keys.F:
							commit();
							ShowReports(ReportsKeys.Findings);
							processed = true;
							break;
						case Keys.D:
							commit();
							ShowReports(ReportsKeys.DissoMasterScreen);
							processed = true;
							break;
						case Keys.D1:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T1);
							processed = true;
							break;
						case Keys.D2:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T2);
							processed = true;
							break;
						case Keys.D3:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T3);
							processed = true;
							break;
						case Keys.D4:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T4);
							processed = true;
							break;
						case Keys.D5:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T5);
							processed = true;
							break;
						case Keys.D6:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T6);
							processed = true;
							break;
						case Keys.D7:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T7);
							processed = true;
							break;
						case Keys.D8:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T8);
							processed = true;
							break;
						case Keys.D9:
							commit();
							changeTactic(FamilySupportCalculator.Tactic.T9);
							processed = true;
							break;
						case Keys.I:
							commit();
							ToggleDisplayPeriod();
							processed = true;
							break;
					}
					break;
				default:
					// Plain letter shortcuts are skipped while a text-like editor has focus, so
					// typing letters there is not taken over. These paths do not commit first.
					if (! isControlAlphaNumericEditor(mCaseView.FocusControl))
					{
						switch (keyCode)
						{
							case Keys.B:
								toggleValue("case:SSAdjustmentMethod");
								processed = true;
								break;
							case Keys.E:
								toggleValue("case:FamilySupportSettings:ReleaseDependentExemptions");
								processed = true;
								break;
							case Keys.F:
								ShowReports(ReportsKeys.Findings);
								processed = true;
								break;
						}
					}
					// F7 works whatever control has focus, under any modifier that reaches the
					// default branch.
					switch (keyCode)
					{
						case Keys.F7:
							commit();
							toggleValue("case:FamilySupportSettings:ReleaseDependentExemptions");
							processed = true;
							break;
					}
					break;
			}
			return processed;
		}

		/// <summary>
		/// A new generator is built for the current model and file path and given to the open
		/// viewer. It is also stored in mReportGenerator; nothing is done when no viewer exists.
		/// </summary>
		protected void UpdateReportViewer() {
			if (ReportViewer != null) {
				((ReportView)ReportViewer).ReportGenerator = mReportGenerator = new ReportGenerator(Model, CaseFilePath, System.IO.Path.Combine(Application.StartupPath, "forms"));
			}
		}
		/// <summary>
		/// The refresh happens only while the report tab is visible; a hidden tab is refreshed
		/// instead when it is selected.
		/// </summary>
		protected void RefreshReportViewer() {
			if (ReportViewer != null && ReportViewerIsActive) {
				((ReportView)ReportViewer).RefreshReport();
			}
		}

		public TabPage ReportTab {
			get { return mReportTab; }
			set { mReportTab = value; }
		}

		public TabPage CaseTab {
			get { return mCaseTab; }
			set { mCaseTab = value; }
		}

		/// <summary>
		/// Selecting the report tab also fires MainTabControl_Selecting, which refreshes the
		/// report.
		/// </summary>
		public void ShowReports(String initReportKey) {
			OpenReportsView(initReportKey);
			MainForm.MainTabControl.SelectedTab = ReportTab;
		}

		/// <summary>
		/// Update the report generator if is open.
		/// A report generator holds a case data in memory, so the case data
		/// should be updated after the data are changed. 
		/// </summary>
		protected override void UpdateReportGenerator() {
			// Only the generator's file path is updated here; its model is replaced by
			// UpdateReportViewer.
			if (mReportGenerator != null) {
				mReportGenerator.Filepath = mCaseFilePath;
			}
		}

		/// <summary>
		/// The first call builds the generator, view and tab, placing the tab right after the case
		/// tab, or last if the case tab is not in the control. Later calls switch to the given
		/// report, or leave the current one if the key is null. Asynchronous calculations are
		/// paused throughout and resumed in finally.
		/// </summary>
		public void OpenReportsView(String initReportKey) {
			try {
				DisableAsynchronousCalculations();
				commit();

				if (ReportTab == null) {
					mReportGenerator = new ReportGenerator(Model, CaseFilePath, System.IO.Path.Combine(Application.StartupPath, "forms"));
					ReportView v = new ReportView(mReportGenerator, initReportKey);
					ReportTab = new TabPage();
					ReportTab.Controls.Add(v);
					v.Dock = DockStyle.Fill;

					int index = MainForm.MainTabControl.TabPages.IndexOf(CaseTab);
					if (index >= 0)
					{
						MainForm.MainTabControl.TabPages.Insert(index + 1, ReportTab);
					}
					else
					{
						MainForm.MainTabControl.TabPages.Add(ReportTab);
					}
					v.Tag = ReportTab.Tag = this;
					ReportViewer = v;

				}
				else if (initReportKey != null) {
					((ReportView)ReportViewer).selectReport(initReportKey);
				}
			}
			finally {
				EnableAsynchronousCalculations();
			}
		}


		/// <summary>
		/// Numeric boxes count as non-alphanumeric so letter shortcuts stay live while they have
		/// focus. Other text boxes and combo boxes count as alphanumeric, and any other control,
		/// including null, returns false.
		/// </summary>
		private bool isControlAlphaNumericEditor(Control c) {
			if (c is NumericTextBoxArea)
			{
				return false;
			}
			else if (c is TextBoxBase || c is ComboBox)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Handlers hooked to the shared main-form menus and toolbar act only while this
		/// controller's case tab or report tab is selected.
		/// </summary>
		protected bool IsActiveCase {
			get {
				return MainForm.MainTabControl.SelectedTab == mCaseTab || ReportViewerIsActive;
			}
		}

		private void TsbClearToShippedDefaultSettings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				restoreShippedDefaultSettings();
			}
		}
		/// <summary>
		/// Clearing case data gives the report viewer a new generator; resetting only settings does
		/// not.
		/// </summary>
		private void TsbClearToShippedDefaultDataAndSettings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				clearToShippedDefaultCase();
				UpdateReportViewer();
			}
		}
		private void TsbClearToUserDefaultSettings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				restoreDefaultSettings();
			}
		}

		private void TsbClearToUserDefaultDataAndSettings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				clearToDefaultCase();
				UpdateReportViewer();
			}
		}
		private void TsbClear_ButtonClick(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				clearToDefaultCase();
				UpdateReportViewer();
			}
		}

		private void TsbCsInclude_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				ToggleCs();
			}
		}
		private void TsbPeriod_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				ToggleDisplayPeriod();
			}
		}

		/// <summary>
		/// Each override here runs the base change and then recalculates so results follow the new
		/// setting.
		/// </summary>
		public override void ToggleDisplayPeriod() {
			base.ToggleDisplayPeriod();
			calculate();
		}

		public override void SetFilingStatus(PartnerComposite p, FilingStatus fs) {
			base.SetFilingStatus(p, fs);
			calculate();
		}
		public override void SetFilingStatus(PartnerComposite p, FilingStatus fs, MfjType mfjType) {
			base.SetFilingStatus(p, fs, mfjType);
			calculate();
		}
		public override void SetStateFilingStatus(PartnerComposite p, FilingStatus fs) {
			base.SetStateFilingStatus(p, fs);
			calculate();
		}
		public override void SetStateFilingStatus(PartnerComposite p, FilingStatus fs, MfjType mfjType) {
			base.SetStateFilingStatus(p, fs, mfjType);
			calculate();
		}
		private void TsbRdp_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				ToggleRDP();
			}
		}

		public override void ToggleRDP() {
			base.ToggleRDP();
			calculate();
		}

		
		/// <summary>
		/// The drop-down is rebuilt from the case's years every time it opens: the current year is
		/// checked, and each new item's Click goes to tsbSetYear_Click.
		/// </summary>
		private void TsbYear_DropDownOpening(object sender, EventArgs e) {
			if (IsActiveCase) {
				ToolStripDropDownButton db = sender as ToolStripDropDownButton;

				String curYear = Year.ToString();

				db.DropDownItems.Clear();

				foreach (String year in Model.SupportCase.Years) {
					ToolStripMenuItem menuItem = new ToolStripMenuItem(year);
					menuItem.Checked = year == curYear;
					menuItem.Click += new EventHandler(tsbSetYear_Click);
					db.DropDownItems.Add(menuItem);
				}
			}
		}

		/// <summary>
		/// The item's text is parsed as the year. A non-numeric text throws and is caught, leaving
		/// the year unchanged; exceptions from setYear and calculate are caught the same way.
		/// </summary>
		private void tsbSetYear_Click(object sender, EventArgs e) {
			if (IsActiveCase) {
				commit();
				try {
					setYear(Int32.Parse((sender as ToolStripMenuItem).Text));
				}
				catch (Exception) {
				}
			}
		}

		private void setYear(int y) {
			Year = y;
			calculate();
		}

		private void TsbSs_DropDownOpening(object sender, EventArgs e) { }
		/// <summary>
		/// The model is updated and notified before recalculating, so the calculation sees the new
		/// method.
		/// </summary>
		private void SetSsAdjustmentMethod(SSAdjustmentMethod method) {
			mModel.SupportCase.SSAdjustmentMethod = method;
			NotifyCaseModified();
			calculate();
		}
		private void TsbNoSsAdjustment_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				SetSsAdjustmentMethod(SSAdjustmentMethod.None);
			}
		}
		private void TsbFixedSharesSsAdjustment_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				SetSsAdjustmentMethod(SSAdjustmentMethod.FixedShares);
			}
		}
		private void TsbFloatingSharesSsAdjustment_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				SetSsAdjustmentMethod(SSAdjustmentMethod.FloatingShares);
			}
		}
		/// <summary>
		/// Checks the item whose Text equals the current method name, so item texts must match the
		/// strings passed to setSsMethod. Because the foreach casts, every drop-down item must be a
		/// ToolStripMenuItem.
		/// </summary>
		private void TsbSsMethod_DropDownOpening(object sender, EventArgs e) {
			if (IsActiveCase) {
				String curMethod = SpousalSupportMethod;
				foreach (System.Windows.Forms.ToolStripMenuItem menuItem in ((ToolStripDropDownButton)sender).DropDownItems)
					menuItem.Checked = menuItem.Text == curMethod;
			}
		}

		private void TsbSsMethodMarin_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod("Marin");
			}
		}
		private void TsbSsMethodYolo_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod("Yolo");
			}
		}

		private void TsbSsMethodUserspecifiedPayment_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod(SS_METHOD_USER_PAYMENT);
			}
		}
		private void TsbSsMethodUserspecifiedFormula_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod(SS_METHOD_USER_FORMULA);
			}
		}
		private void TsbSsMethodSantaClara_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod("Santa Clara");
			}
		}
		private void TsbSsMethodKings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod("Kings");
			}
		}

		private void tsbSsMethodHumboldt_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod("Humboldt");
			}
		}

		private void TsbSsMethodAlameda_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				setSsMethod("Alameda");
			}
		}

		/// <summary>
		/// The method is stored by name, a literal such as "Marin" or one of the SS_METHOD_USER
		/// constants, and the case is recalculated.
		/// </summary>
		private void setSsMethod(string ssMethod) {
			SpousalSupportMethod = ssMethod;
			calculate();
		}

		private void TsbIncludeSs_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				ToggleIncludeSS();
			}
		}

		/// <summary>
		/// The split button's main click does the same as the Include SS menu item.
		/// </summary>
		private void TsbSs_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				ToggleIncludeSS();
			}
		}

		private void TsbSaveCase_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				SaveCase();
			}
		}
		private void MnuFileSaveAs_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				SaveCaseAs();
			}
		}
		private void MnuFileSave_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				commit();
				SaveCase();
			}
		}

		/// <summary>
		/// After the base commit, a grid cell still being edited has its row's edit ended, so a
		/// value being typed is finished before the command acts.
		/// </summary>
		public override void commit() {
			base.commit();
			if (CaseDataGrid.CurrentCell != null && CaseDataGrid.CurrentCell.IsBeingEdited) {
				CaseDataGrid.CurrentCell.ParentRow.EndEdit();
			}
		}

		public void CloseReports() {
			CloseChildViews();
		}
		/// <summary>
		/// With confirm, the case closes only if confirmSaveCase returns true; otherwise nothing
		/// changes and false is returned, which the tab close handler uses to cancel. Without
		/// confirm, it closes unconditionally.
		/// </summary>
		public bool CloseCase(bool confirm) {
			bool closeIt = false;

			if (confirm) {
				if (confirmSaveCase()) {
					closeIt = true;
					CloseAllViews();
				}
				else {
					closeIt = false;
				}
			}
			else {
				CloseAllViews();
				closeIt = true;
			}

			if (closeIt) {
				// The main form and DmApp.Global outlive this controller, so their handlers are
				// removed to stop them calling into a closed case. Removing through a new delegate
				// works because delegates compare equal by target and method.
				Application.Idle -= Application_Idle;
				mMainForm.KeyDown -= mMainForm_KeyDown;
				DmApp.Global.FontSizeChanged -= new DmApp.PreferenceChangeHandler(Preferences_FontSizeChanged);
				DmApp.Global.CleanUiChanged -= new DmApp.PreferenceChangeHandler(Preferences_CleanUiChanged);
				DmApp.Global.ThemeChanged -= Global_ThemeChanged;
				MainForm.MnuFileSave.Click -= this.MnuFileSave_Click;
				MainForm.MnuFileSaveAs.Click -= this.MnuFileSaveAs_Click;
				MainForm.MnuFilePrint.Click -= this.MnuFilePrint_Click;
				MainForm.mnuFileShare.Click -= this.mnuFileShare_Click;
				MainForm.MnuFileClose.Click -= this.MnuFileClose_Click;
				MainForm.MnuEditUndo.Click -= this.MnuEditUndo_Click;
				MainForm.MnuEditRedo.Click -= this.MnuEditRedo_Click;
				MainForm.MnuEditLirHigh.Click -= this.MnuEditLirHigh_Click;
				MainForm.MnuEditLirLow.Click -= this.MnuEditLirLow_Click;
				MainForm.MnuViewReportViewer.Click -= this.MnuViewReportViewer_Click;
				MainForm.MnuReportsDissoMaster.Click -= this.MnuReportsDissoMaster_Click;
				MainForm.MnuReportsFindings.Click -= this.MnuReportsFindings_Click;
				MainForm.MnuReportsFormal.Click -= this.MnuReportsFormal_Click;
				MainForm.MnuReportsTaxForms.Click -= this.MnuReportsTaxForms_Click;
				MainForm.MnuReportsSupportOrder.Click -= this.MnuReportsSupportOrder_Click;
				MainForm.MnuReportsDetailedInputData.Click -= this.MnuReportsDetailedInputData_Click;
				MainForm.MnuReportsOvertimePartner1.Click -= this.MnuReportsOvertimePartner1_Click;
				MainForm.MnuReportsOvertimePartner2.Click -= this.MnuReportsOvertimePartner2_Click;
				MainForm.MnuReportsBonusPartner1.Click -= this.MnuReportsBonusPartner1_Click;
				MainForm.MnuReportsBonusPartner2.Click -= this.MnuReportsBonusPartner2_Click;
				MainForm.MnuReportsTwoWayBonusAnnual.Click -= this.MnuReportsTwoWayBonusAnnual_Click;
				MainForm.MnuReportsTwoWayBonusMpnthly.Click -= this.MnuReportsTwoWayBonusMpnthly_Click;
				MainForm.MnuReportsCaseNotes.Click -= this.MnuReportsCaseNotes_Click;
				MainForm.MnuReportsProgramSettings.Click -= this.MnuReportsProgramSettings_Click;
				MainForm.mnuReportsVariation.Click -= this.mnuReportsVariation_Click;
				MainForm.mnuIEworksheet.Click -= this.mnuIEworksheet_Click;
				MainForm.MnuToggleCashFlowHeader.Click -= this.MnuToggleCashFlowHeader_Click;
				MainForm.TsbClear.ButtonClick -= new System.EventHandler(this.TsbClear_ButtonClick);
				MainForm.TsbSaveCase.Click -= new System.EventHandler(this.TsbSaveCase_Click);
				MainForm.TsbUndo.Click -= new System.EventHandler(this.TsbUndo_Click);
				MainForm.TsbRedo.Click -= new System.EventHandler(this.TsbRedo_Click);
				MainForm.TsbClearToUserDefaultDataAndSettings.Click -= new System.EventHandler(this.TsbClearToUserDefaultDataAndSettings_Click);
				MainForm.TsbClearToUserDefaultSettings.Click -= new System.EventHandler(this.TsbClearToUserDefaultSettings_Click);
				MainForm.TsbClearToShippedDefaultDataAndSettings.Click -= new System.EventHandler(this.TsbClearToShippedDefaultDataAndSettings_Click);
				MainForm.TsbClearToShippedDefaultSettings.Click -= new System.EventHandler(this.TsbClearToShippedDefaultSettings_Click);
				MainForm.TsbSs.ButtonClick -= new System.EventHandler(this.TsbSs_Click);
				MainForm.TsbSs.DropDownOpening -= new System.EventHandler(this.TsbSs_DropDownOpening);
				MainForm.TsbFloatingSharesSsAdjustment.Click -= new System.EventHandler(this.TsbFloatingSharesSsAdjustment_Click);
				MainForm.TsbFixedSharesSsAdjustment.Click -= new System.EventHandler(this.TsbFixedSharesSsAdjustment_Click);
				MainForm.TsbNoSsAdjustment.Click -= new System.EventHandler(this.TsbNoSsAdjustment_Click);
				MainForm.TsbIncludeSs.Click -= new System.EventHandler(this.TsbIncludeSs_Click);
				MainForm.TsbSsMethodAlameda.Click -= new System.EventHandler(this.TsbSsMethodAlameda_Click);
				MainForm.TsbSsMethod.DropDownOpening -= new System.EventHandler(this.TsbSsMethod_DropDownOpening);
				MainForm.TsbSsMethodKings.Click -= new System.EventHandler(this.TsbSsMethodKings_Click);
				MainForm.tsbSsMethodHumboldt.Click -= new System.EventHandler(this.tsbSsMethodHumboldt_Click);
				MainForm.TsbSsMethodSantaClara.Click -= new System.EventHandler(this.TsbSsMethodSantaClara_Click);
				MainForm.TsbSsMethodMarin.Click -= new System.EventHandler(this.TsbSsMethodMarin_Click);
				MainForm.TsbSsMethodYolo.Click -= new System.EventHandler(this.TsbSsMethodYolo_Click);
				MainForm.TsbSsMethodUserspecifiedFormula.Click -= new System.EventHandler(this.TsbSsMethodUserspecifiedFormula_Click);
				MainForm.TsbSsMethodUserspecifiedPayment.Click -= new System.EventHandler(this.TsbSsMethodUserspecifiedPayment_Click);
				MainForm.TsbYear.DropDownOpening -= new System.EventHandler(this.TsbYear_DropDownOpening);
				MainForm.TsbRdp.Click -= new System.EventHandler(this.TsbRdp_Click);
				MainForm.TsbPeriod.Click -= new System.EventHandler(this.TsbPeriod_Click);
				MainForm.TsbCsInclude.Click -= new System.EventHandler(this.TsbCsInclude_Click);
				MainForm.TsbViewReports.Click -= new System.EventHandler(this.TsbViewReports_Click);
				MainForm.TsbPrint.Click -= new System.EventHandler(this.TsbPrint_Click);
				MainForm.MainTabControl.Selecting -= new System.Windows.Forms.TabControlCancelEventHandler(this.MainTabControl_Selecting);
				MainForm.MainTabControl.OnClose -= new MyControlLibrary.TabCtlEx.OnHeaderCloseDelegate(this.MainTabControl_OnClose);
				MainForm.MainTabControl.OnClosing -= new MyControlLibrary.TabCtlEx.OnHeaderCloseDelegate(this.MainTabControl_OnClosing);
			}
			return closeIt;
		}

		/// <summary>
		/// Opens the report viewer on the program settings report.
		/// </summary>
		private void MnuReportsProgramSettings_Click(object sender, EventArgs e) {
			if (IsActiveCase)
			{
				ShowReports(ReportsKeys.ProgramSettings);
			}
		}
	}
}
