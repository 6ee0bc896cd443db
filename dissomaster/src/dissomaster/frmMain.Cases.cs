using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using west;
using west.support;

namespace dissomaster
{
	/// <summary>
	/// The case tabs of the main window: each opened case gets a tab holding its case screen and
	/// the controller that drives it.
	/// </summary>
	public partial class frmMain
	{
		private void initCaseTabs()
		{
			loadUserDefaultCase();
			MnuFileSaveAsDefault.Click += MnuFileSaveAsDefault_Click;
			FormClosing += frmMain_FormClosing;
			initCaseCommandsReset();
		}

		/// <summary>
		/// The case commands that a case's controller names and enables go back to how the window
		/// starts them once the last case tab is gone.
		/// </summary>
		private void initCaseCommandsReset()
		{
			List<Action> reset = new List<Action>();
			List<MenuItem> menus = new List<MenuItem> { MnuFileClose, MnuFileSave, MnuFileSaveAs, MnuFileSaveAsDefault,
				mnuFileShare, MnuFilePrint, MnuEditUndo, MnuEditRedo, MnuEditLir, MnuViewReportViewer,
				MnuReportsOvertimePartner1, MnuReportsOvertimePartner2, MnuReportsBonusPartner1, MnuReportsBonusPartner2 };
			menus.AddRange(MnuReports.MenuItems.Cast<MenuItem>());
			foreach (MenuItem mi in menus)
			{
				string text = mi.Text;
				bool enabled = mi.Enabled;
				reset.Add(() => { mi.Text = text; mi.Enabled = enabled; });
			}
			foreach (ToolStripItem ti in MainToolStrip.Items)
			{
				string text = ti.Text;
				bool enabled = ti.Enabled;
				Image image = ti.Image;
				reset.Add(() => { ti.Text = text; ti.Enabled = enabled; ti.Image = image; });
			}
			mMainTabControl.ControlRemoved += delegate
			{
				if (!mMainTabControl.TabPages.Cast<TabPage>().Any(p => p.Tag is DmCaseViewController))
				{
					reset.ForEach(a => a());
				}
			};
		}

		/// <summary>
		/// A new case (null) starts from the user's default case; an opened one keeps its file
		/// path, so Save writes it back there.
		/// </summary>
		private void openCaseTab(SupportCase suppCase, string filename)
		{
			TabPage caseTab = new TabPage();
			CaseView2 caseView = new CaseView2();
			caseView.Dock = DockStyle.Fill;
			caseTab.Controls.Add(caseView);
			DmCaseViewController controller = new DmCaseViewController(suppCase, caseTab, caseView, DmApp.Global.UserPrefs, this);
			if (filename != null)
			{
				controller.CaseFilePath = filename;
			}
			caseTab.Tag = controller;
			if (DmApp.Global.InReportViewOnlyMode)
			{
				makeViewOnly(caseView);
			}
			controller.UpdateViewTitles();
			mMainTabControl.TabPages.Add(caseTab);
			mMainTabControl.SelectedTab = caseTab;
		}

		/// <summary>
		/// After the evaluation a case can be looked at and reported, but its inputs take no edit.
		/// </summary>
		private static void makeViewOnly(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is TextBoxBase) ((TextBoxBase)c).ReadOnly = true;
				else if (c is Xceed.Grid.GridControl) ((Xceed.Grid.GridControl)c).ReadOnly = true;
				else if (c is ButtonBase || c is ListControl || c is DateTimePicker || c is LinkLabel) c.Enabled = false;
				else makeViewOnly(c);
			}
		}

		/// <summary>
		/// The controller of the case whose tab (or report tab) is showing, or null.
		/// </summary>
		public DmCaseViewController ActiveCaseController
		{
			get { return mMainTabControl.SelectedTab == null ? null : mMainTabControl.SelectedTab.Tag as DmCaseViewController; }
		}

		#region user default case

		private const string PREF_DEFAULT_CASE = "defaultCase";

		/// <summary>
		/// The case saved as the user's default (kept in the preferences as case XML) is what new
		/// cases and "clear to user default" start from.
		/// </summary>
		private void loadUserDefaultCase()
		{
			string xml = DmApp.Global.UserPrefs.Get<string>(PREF_DEFAULT_CASE, null);
			if (xml != null)
			{
				try
				{
					using (Stream s = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
					{
						CaseModel.UserDefaultCase = new CaseReader().Read(s);
					}
				}
				catch (Exception)
				{
					// an unreadable default leaves the shipped default in force
				}
			}
		}

		private void MnuFileSaveAsDefault_Click(object sender, EventArgs e)
		{
			DmCaseViewController controller = ActiveCaseController;
			if (controller != null && !DmApp.Global.InReportViewOnlyMode)
			{
				controller.commit();
				SupportCase defaultCase = (SupportCase)controller.Model.SupportCase.Clone(true);
				using (MemoryStream s = new MemoryStream())
				{
					new CaseXmlWriter(s).WriteCase(defaultCase);
					DmApp.Global.UserPrefs[PREF_DEFAULT_CASE] = Encoding.UTF8.GetString(s.ToArray());
				}
				DmApp.Global.SavePreferences();
				CaseModel.UserDefaultCase = defaultCase;
			}
		}

		#endregion

		/// <summary>
		/// Each open case is closed as its tab's close button closes it, so a changed case asks to
		/// be saved; cancelling that keeps the program open.
		/// </summary>
		private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			foreach (TabPage page in new List<TabPage>(mMainTabControl.TabPages.Cast<TabPage>()))
			{
				DmCaseViewController controller = page.Tag as DmCaseViewController;
				if (controller != null && controller.CaseTab == page && !controller.CloseCase(true))
				{
					e.Cancel = true;
					return;
				}
			}
		}
	}
}
