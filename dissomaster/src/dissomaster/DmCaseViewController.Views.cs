using System;
using System.IO;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.Grid;
using dissomaster.Controllers;
using west.familysupport;
using west.forms;
using west.support.state;
using west.util;

namespace dissomaster
{
	/// <summary>
	/// Pushes the case model into the case screen: the grids through the dmids their cells carry,
	/// the tactics tab, and the results JSON into the result pages once they have loaded.
	/// </summary>
	public partial class DmCaseViewController : DmControllerBase
	{
		#region Row descriptor

		/// <summary>
		/// What a grid row edits: the value type (it picks the cell editor and viewer), the allowed
		/// sign, the display and edit formats, whether the dmid is the partner's ("p1:", "p2:") or
		/// the case's, and which of the two partner cells are shown.
		/// </summary>
		private partial class RowCreationInfo
		{
			private bool mReplicateP1;

			public RowCreationInfo(Type dataType)
				: this(dataType, AllowableValues.Numeric)
			{
			}

			public RowCreationInfo(Type dataType, AllowableValues allowable)
			{
				DataType = dataType;
				Allowable = allowable;
				Context = IdContext.Partner;
				PartnerCellVisible = new bool[] { true, true };
			}

			internal Type DataType { get; private set; }

			internal AllowableValues Allowable { get; private set; }

			/// <summary>Display format of numeric cells; null gives "#,0".</summary>
			internal string FormatSpecifier { get; set; }

			/// <summary>Format of the number while it is edited; null gives "#,0".</summary>
			internal string EditFormatSpecifier { get; set; }

			internal IdContext Context { get; set; }

			/// <summary>Partner 1's and partner 2's cell: a hidden cell has no dmid.</summary>
			internal bool[] PartnerCellVisible { get; private set; }
		}

		#endregion

		#region Result pages

		private static readonly string SS_METHOD_USER_PAYMENT = "User-specified Payment";
		private static readonly string SS_METHOD_USER_FORMULA = "User-specified Formula";

		private static Uri uiPage(string page)
		{
			return new Uri(Path.Combine(Path.Combine(Application.StartupPath, "ui"), page));
		}

		private void loadPage(WebBrowser wb, string page, object scriptObject)
		{
			if (!wb.IsDisposed)
			{
				if (scriptObject != null)
				{
					wb.ObjectForScripting = scriptObject;
				}
				wb.Navigate(uiPage(page));
			}
		}

		/// <summary>
		/// Calls a script of a page that has finished loading. A page still loading gets the
		/// figures from its DocumentCompleted handler instead.
		/// </summary>
		private void invokePageScript(WebBrowser wb, string script, params object[] args)
		{
			if (mCachedResultsJson != null && !wb.IsDisposed && wb.ReadyState == WebBrowserReadyState.Complete && wb.Document != null)
			{
				wb.Document.InvokeScript(script, args);
			}
		}

		private void loadResultsBrowser()
		{
			loadPage(mCaseView.WebResults, "results.html", null);
		}

		private void loadCashFlowBrowser()
		{
			loadPage(mCaseView.WebGdlCashFlow, "cashflow.html", new CashFlowController());
		}

		private void loadPropCashFlowBrowser()
		{
			loadPage(mCaseView.WebPropCashFlow, "cashflow.html", new CashFlowController());
		}

		private void updateResultsBrowser()
		{
			invokePageScript(mCaseView.WebResults, "updateResults", mCachedResultsJson);
		}

		/// <summary>
		/// The guideline cash flow. The header mode shows the two parties side by side or one tab
		/// per party (View > Cash Flow Header).
		/// </summary>
		private void updateGdlCashFlowBrowser()
		{
			invokePageScript(mCaseView.WebGdlCashFlow, "updateCashFlow", mCachedResultsJson, "guideline", DmApp.Global.PartnerTabsMode);
		}

		/// <summary>
		/// The proposed cash flow: the family support (tactics) results.
		/// </summary>
		private void updatePropCashFlowBrowser()
		{
			invokePageScript(mCaseView.WebPropCashFlow, "updateCashFlow", mCachedResultsJson, "optimized", DmApp.Global.PartnerTabsMode);
		}

		/// <summary>
		/// Moves the help page to the section of the current grid row; null shows its top.
		/// </summary>
		private void updateHelpBrowser(string anchor)
		{
			WebBrowser wb = mCaseView.WebHelp;
			if (!wb.IsDisposed)
			{
				Uri help = uiPage("help.html");
				wb.Navigate(String.IsNullOrEmpty(anchor) ? help : new Uri(help, "#" + anchor));
			}
		}

		private void ResultsBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			setResultsFontSize(mCaseView.WebResults, CaseDataGrid.Font.SizeInPoints);
			updateResultsBrowser();
		}

		private void WebGdlCashFlow_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			setResultsFontSize(mCaseView.WebGdlCashFlow, CaseDataGrid.Font.SizeInPoints);
			updateGdlCashFlowBrowser();
		}

		private void WebPropCashFlow_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			setResultsFontSize(mCaseView.WebPropCashFlow, CaseDataGrid.Font.SizeInPoints);
			updatePropCashFlowBrowser();
		}

		/// <summary>
		/// Runs after every calculation: the results JSON is rebuilt once and handed to the pages,
		/// and the grid shows the figures the calculation changed.
		/// </summary>
		protected override void UpdateResultsViews()
		{
			if (mModel.Results == null)
			{
				return;
			}
			mCachedResultsJson = getResultsAsJson();
			updateResultsBrowser();
			updateGdlCashFlowBrowser();
			updatePropCashFlowBrowser();
			updateCaseDataGridData();
		}

		#endregion

		#region Grids from the model

		/// <summary>
		/// Writes the model's value into every cell of the row that carries a dmid. A cell being
		/// edited keeps what the user is typing.
		/// </summary>
		private void updateRowCells(CellRow row)
		{
			foreach (Cell cell in row.Cells)
			{
				DmCellMeta meta = cell.Tag as DmCellMeta;
				if (meta != null && meta.Dmid != null && !cell.IsBeingEdited)
				{
					try
					{
						cell.Value = getDmidValue(meta.Dmid);
					}
					catch (Exception e)
					{
						mLogger.Error("Cannot show {0}: {1}", meta.Dmid, e.Message);
					}
				}
			}
		}

		private void updateCaseDataGridData()
		{
			if (CaseDataGrid.Columns.Count == 0)
			{
				return;     // not built yet
			}
			SuspendChangeEvents();
			try
			{
				foreach (CellRow row in CaseDataGrid.DataRows)
				{
					updateRowCells(row);
				}
			}
			finally
			{
				ResumeChangeEvents();
			}
		}

		/// <summary>
		/// The support and tax settings grids, their party headers, and the rows that only apply to
		/// a user-specified support method.
		/// </summary>
		private void updateCaseSettingsGridData()
		{
			SuspendChangeEvents();
			try
			{
				foreach (GridControl grid in new GridControl[] { CsSettingsGrid, SsSettingsGrid, mCaseView.FedTaxSettingsGrid,
					mCaseView.StateTaxSettingsGrid, mCaseView.GenerelTaxSettingsGrid })
				{
					foreach (Row row in grid.FixedHeaderRows)
					{
						if (row is CellRow)
						{
							updateRowCells((CellRow)row);
						}
					}
					foreach (CellRow row in grid.DataRows)
					{
						updateRowCells(row);
					}
				}

				mUserCsPayor.Visible = mUserCsAmount.Visible = CaseComposite.ChildSupportMethod == ChildSupportMethod.User;
				string ssMethod = CaseComposite.SpousalSupportMethod;
				mUserSsPayor.Visible = mUserSsAmount.Visible = ssMethod == SS_METHOD_USER_PAYMENT;
				foreach (DataRow row in mUserSsFormulaDetails)
				{
					row.Visible = ssMethod == SS_METHOD_USER_FORMULA;
				}
			}
			finally
			{
				ResumeChangeEvents();
			}
			ResizeCaseSettingsGrid(CsSettingsGrid);
			ResizeCaseSettingsGrid(SsSettingsGrid);
			stripeGrid(CsSettingsGrid);
			stripeGrid(SsSettingsGrid);
			ResizeTaxSettingsGridColumns();
		}

		/// <summary>
		/// The counts of children that qualify for the child tax, child care and earned income
		/// credits are the user's to enter only while exemptions are user-specified; in automatic
		/// mode the calculation counts them, so their rows are taken out.
		/// </summary>
		private void updateDependentCreditRows()
		{
			bool userExemptions = !CaseComposite.p1.AutoExemptionMode;
			if (userExemptions && mDependentCreditRows.Count == 0)
			{
				SuspendChangeEvents();
				RowCreationInfo intInfo = new RowCreationInfo(typeof(Int32), RowCreationInfo.AllowableValues.PositiveNumeric);
				mDependentCreditRows.Add(addInputRow("QualifiedCtcKids", "    Child tax credit children", intInfo, "TOC__federal_exemptions", mDependentExemptionsRow));
				mDependentCreditRows.Add(addInputRow("QualifiedCccKids", "    Child care credit children", intInfo, "TOC__federal_exemptions", mDependentExemptionsRow));
				mDependentCreditRows.Add(addInputRow("QualifiedEicKids", "    Earned income credit children", intInfo, "TOC__federal_exemptions", mDependentExemptionsRow));
				ResumeChangeEvents();
			}
			else if (!userExemptions && mDependentCreditRows.Count > 0)
			{
				foreach (TreeDataRow row in mDependentCreditRows)
				{
					mDependentExemptionsRow.RemoveChild(row);
					row.Remove();
				}
				mDependentCreditRows.Clear();
			}
		}

		#endregion

		#region Titles

		/// <summary>
		/// The case tab shows the case file's name, starred while the case has unsaved changes;
		/// the report view shows the same with " reports".
		/// </summary>
		public override void UpdateViewTitles()
		{
			if (mCaseTab == null || mModel == null)
			{
				return;     // still being constructed
			}
			string title = (mModel.ModifiedSinceSave ? "*" : "") + (CaseName ?? "[new case]");
			if (mCaseTab.Text != title)
			{
				mCaseTab.Text = title;
				MainForm.UpdateMainWindowTitle(this, EventArgs.Empty);
			}
			if (mReportView != null)
			{
				mReportView.SetViewTitle(title + " reports");
			}
		}

		#endregion

		#region Tactics

		/// <summary>
		/// Checks the case's tactic and subtactic, shows the details that belong to them and fills
		/// the payments and targets from the family support settings.
		/// </summary>
		private void updateTacticsSettings()
		{
			SuspendChangeEvents();
			try
			{
				FsSettingsComposite fs = CaseComposite.FamilySupportSettings;
				RadioButton[] tactics = { mCaseView.RadTactic1, mCaseView.RadTactic2, mCaseView.RadTactic3, mCaseView.RadTactic4,
					mCaseView.RadTactic5, mCaseView.RadTactic6, mCaseView.RadTactic7, mCaseView.RadTactic8, mCaseView.RadTactic9 };
				Panel[] tacticDetails = { mCaseView.TlpT1Details, mCaseView.FlpT2Details, mCaseView.FlpT3Details, mCaseView.FlpT4Details,
					mCaseView.FlpT5Details, mCaseView.FlpT6Details, mCaseView.FlpT7Details, null, null };
				int tactic = (int)fs.Tactic;
				tactics[tactic].Checked = true;
				updateTacticsDetailsView(tacticDetails[tactic]);

				// Tactics 1 and 9 have no subtactic.
				SubtacticsVisible = fs.Tactic != FamilySupportCalculator.Tactic.T1 && fs.Tactic != FamilySupportCalculator.Tactic.T9;
				RadioButton[] subtactics = { mCaseView.RadSubtacticA, mCaseView.RadSubtacticB, mCaseView.RadSubtacticC,
					mCaseView.RadSubtacticD, mCaseView.RadSubtacticE, mCaseView.RadSubtacticF };
				Panel[] subtacticDetails = { null, null, mCaseView.FlpStCDetails, mCaseView.FlpStDDetails, mCaseView.FlpStEDetails, null };
				int subtactic = (int)fs.Subtactic;
				subtactics[subtactic].Checked = true;
				updateSubtacticsDetailsView(subtacticDetails[subtactic]);

				foreach (WinNumericTextBox num in new WinNumericTextBox[] { mCaseView.NumT1DedPmtAmt, mCaseView.NumT1NondedPmtAmt,
					mCaseView.NumT2PmtAmt, mCaseView.NumT3PmtAmt, mCaseView.NumT4NsiPct, mCaseView.NumT5NsiPct, mCaseView.NumT6NsiPct,
					mCaseView.NumT7NsiPct, mCaseView.NumStCPmtAmt, mCaseView.NumStDPmtAmt, mCaseView.NumStEPmtAmt })
				{
					if (!num.ContainsFocus)
					{
						num.Value = getDmidValue((string)num.Tag);
					}
				}
				foreach (LinkLabel link in new LinkLabel[] { mCaseView.LnkT1DedPayer, mCaseView.LnkT1NondedPayer, mCaseView.LnkStCPayer,
					mCaseView.LnkStDPayer, mCaseView.LnkStEPayer, mCaseView.LnkDepExemptRelease })
				{
					link.Text = getDmidValueStr((string)link.Tag);
				}
			}
			finally
			{
				ResumeChangeEvents();
			}
		}

		#endregion
	}
}
