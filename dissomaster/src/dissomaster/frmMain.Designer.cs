using System;
using System.Drawing;
using System.Windows.Forms;

namespace dissomaster
{
	partial class frmMain
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// File
		public MenuItem MnuFile, MnuFileNew, MnuFileOpen, MnuFileClose, MnuFileSave, MnuFileSaveAs,
			MnuFileSaveAsDefault, mnuFileShare, MnuFilePrint, MnuFileStartPage, MnuFileExit;
		// Edit
		public MenuItem MnuEdit, MnuEditUndo, MnuEditRedo, MnuEditLir, MnuEditLirHigh, MnuEditLirLow;
		// View
		public MenuItem MnuView, MnuViewReportViewer, MnuToggleCashFlowHeader, MnuThemes, MnuThemeDefault, MnuThemeClassic,
			MnuFontSize, mMnuCleanUi;
		// Reports
		public MenuItem MnuReports, MnuReportsDissoMaster, MnuReportsFindings, MnuReportsFormal, MnuReportsTaxForms,
			MnuReportsSupportOrder, MnuReportsDetailedInputData, MnuReportsOvertime, MnuReportsOvertimePartner1,
			MnuReportsOvertimePartner2, MnuReportsBonus, MnuReportsBonusPartner1, MnuReportsBonusPartner2,
			MnuReportsTwoWayBonusAnnual, MnuReportsTwoWayBonusMpnthly, MnuReportsCaseNotes, MnuReportsProgramSettings,
			mnuReportsVariation, mnuIEworksheet;
		// Help
		public MenuItem MnuHelp, MnuHelpAbout;

		// Toolbar
		public ToolStrip MainToolStrip;
		public ToolStripButton TsbSaveCase, TsbUndo, TsbRedo, TsbPrint, TsbCsInclude, TsbRdp, TsbPeriod, TsbViewReports;
		public ToolStripSplitButton TsbClear, TsbSs;
		public ToolStripDropDownButton TsbSsMethod, TsbYear, TsbTheme;
		public ToolStripLabel TsbIncludeCs;
		public ToolStripMenuItem TsbClearToUserDefaultDataAndSettings, TsbClearToUserDefaultSettings,
			TsbClearToShippedDefaultDataAndSettings, TsbClearToShippedDefaultSettings, TsbIncludeSs,
			TsbFixedSharesSsAdjustment, TsbFloatingSharesSsAdjustment, TsbNoSsAdjustment, TsbSsMethodAlameda,
			TsbSsMethodKings, tsbSsMethodHumboldt, TsbSsMethodSantaClara, TsbSsMethodMarin, TsbSsMethodYolo,
			TsbSsMethodUserspecifiedFormula, TsbSsMethodUserspecifiedPayment, TsbThemeDefault, TsbThemeClassic;

		private MyControlLibrary.TabCtlEx mMainTabControl;
		private TabPage mStartPage;
		private StatusStrip mStatusStrip;
		private ToolStripStatusLabel mLicenseStatus;
		private ErrorProvider mErrorProvider;

		private static MenuItem Item(string text, EventHandler click, Shortcut shortcut = Shortcut.None, bool enabled = true)
		{
			MenuItem mi = new MenuItem(text, click, shortcut);
			mi.Enabled = enabled;
			return mi;
		}

		private static ToolStripMenuItem TsItem(string text)
		{
			return new ToolStripMenuItem(text);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();

			// menus: case commands are enabled by the active case's controller
			MnuFileNew = Item("&New", mnuFileNew_Click, Shortcut.CtrlN);
			MnuFileOpen = Item("&Open...", mnuFileOpen_Click, Shortcut.CtrlO);
			MnuFileClose = Item("&Close", null, Shortcut.CtrlW, false);
			MnuFileSave = Item("&Save", null, Shortcut.CtrlS, false);
			MnuFileSaveAs = Item("Save &As...", null, Shortcut.None, false);
			MnuFileSaveAsDefault = Item("Save As &Default", null, Shortcut.None, false);
			mnuFileShare = Item("E&mail", null, Shortcut.None, false);
			MnuFilePrint = Item("&Print", null, Shortcut.CtrlP, false);
			MnuFileStartPage = Item("Start &Page", mnuFileStartPage_Click);
			MnuFileExit = Item("E&xit", mnuFileExit_Click);
			MnuFile = new MenuItem("&File", new MenuItem[] { MnuFileNew, MnuFileOpen, new MenuItem("-"),
				MnuFileClose, MnuFileSave, MnuFileSaveAs, MnuFileSaveAsDefault, mnuFileShare, new MenuItem("-"),
				MnuFilePrint, new MenuItem("-"), MnuFileStartPage, MnuFileExit });

			MnuEditUndo = Item("&Undo", null, Shortcut.CtrlZ, false);
			MnuEditRedo = Item("&Redo", null, Shortcut.CtrlY, false);
			MnuEditLirHigh = Item("&Highest Allowed", null);
			MnuEditLirLow = Item("&Lowest Allowed", null);
			MnuEditLir = new MenuItem("Low-Income &Adjustment", new MenuItem[] { MnuEditLirHigh, MnuEditLirLow });
			MnuEditLir.Enabled = false;
			MnuEdit = new MenuItem("&Edit", new MenuItem[] { MnuEditUndo, MnuEditRedo, new MenuItem("-"), MnuEditLir });

			MnuViewReportViewer = Item("&Report Viewer", null, Shortcut.None, false);
			MnuToggleCashFlowHeader = Item("Cash Flow &Header", null);
			MnuThemeDefault = Item("&Default", MnuThemeDefault_Click);
			MnuThemeClassic = Item("&Classic", MnuThemeClassic_Click);
			MnuThemes = new MenuItem("&Themes", new MenuItem[] { MnuThemeDefault, MnuThemeClassic });
			MnuThemeDefault.Checked = DmApp.Global.Theme == DmApp.THEME_DEFAULT;
			MnuThemeClassic.Checked = DmApp.Global.Theme == DmApp.THEME_CLASSIC;
			MnuFontSize = new MenuItem("&Font Size", new MenuItem[] { Item("&Larger", mnuFontLarger_Click, Shortcut.CtrlShiftL),
				Item("&Smaller", mnuFontSmaller_Click, Shortcut.CtrlShiftS), Item("&Reset", mnuFontReset_Click) });
			mMnuCleanUi = Item("C&lean Screen", mnuCleanUi_Click);
			mMnuCleanUi.Checked = DmApp.Global.CleanUi;
			MnuView = new MenuItem("&View", new MenuItem[] { MnuViewReportViewer, MnuToggleCashFlowHeader, new MenuItem("-"),
				MnuThemes, MnuFontSize, mMnuCleanUi });

			MnuReportsDissoMaster = Item("&DissoMaster Report", null, Shortcut.None, false);
			MnuReportsFindings = Item("&Findings and Order", null, Shortcut.None, false);
			MnuReportsFormal = Item("F&ormal Report", null, Shortcut.None, false);
			MnuReportsTaxForms = Item("&Tax Forms", null, Shortcut.None, false);
			MnuReportsSupportOrder = Item("&Support Order", null, Shortcut.None, false);
			MnuReportsDetailedInputData = Item("Detailed &Input Data", null, Shortcut.None, false);
			MnuReportsOvertimePartner1 = Item("Partner 1", null);
			MnuReportsOvertimePartner2 = Item("Partner 2", null);
			MnuReportsOvertime = new MenuItem("Monthly O&vertime", new MenuItem[] { MnuReportsOvertimePartner1, MnuReportsOvertimePartner2 });
			MnuReportsBonusPartner1 = Item("Partner 1", null);
			MnuReportsBonusPartner2 = Item("Partner 2", null);
			MnuReportsBonus = new MenuItem("Yearly &Bonus", new MenuItem[] { MnuReportsBonusPartner1, MnuReportsBonusPartner2 });
			MnuReportsTwoWayBonusAnnual = Item("Two-Way Bonus (&Annual)", null, Shortcut.None, false);
			MnuReportsTwoWayBonusMpnthly = Item("Two-Way Bonus (&Monthly)", null, Shortcut.None, false);
			MnuReportsCaseNotes = Item("&Case Notes", null, Shortcut.None, false);
			MnuReportsProgramSettings = Item("&Program Settings", null, Shortcut.None, false);
			mnuReportsVariation = Item("&Variation", null, Shortcut.None, false);
			mnuIEworksheet = Item("Income and &Expense Worksheet", null, Shortcut.None, false);
			MnuReportsOvertime.Enabled = MnuReportsBonus.Enabled = false;
			MnuReports = new MenuItem("&Reports", new MenuItem[] { MnuReportsDissoMaster, MnuReportsFindings, MnuReportsFormal,
				MnuReportsTaxForms, MnuReportsSupportOrder, MnuReportsDetailedInputData, MnuReportsOvertime, MnuReportsBonus,
				MnuReportsTwoWayBonusAnnual, MnuReportsTwoWayBonusMpnthly, MnuReportsCaseNotes, MnuReportsProgramSettings,
				mnuReportsVariation, mnuIEworksheet });

			MnuHelpAbout = Item("&About", mnuHelpAbout_Click);
			MnuHelp = new MenuItem("&Help", new MenuItem[] { MnuHelpAbout });
			this.Menu = new MainMenu(new MenuItem[] { MnuFile, MnuEdit, MnuView, MnuReports, MnuHelp });

			// toolbar: like the case menus, enabled by the active case's controller (Save and the CS button stay enabled)
			TsbSaveCase = new ToolStripButton("Save");
			TsbUndo = new ToolStripButton("Undo");
			TsbRedo = new ToolStripButton("Redo");
			TsbPrint = new ToolStripButton("Print");
			TsbClearToUserDefaultDataAndSettings = TsItem("User Default Data and Settings");
			TsbClearToUserDefaultSettings = TsItem("User Default Settings");
			TsbClearToShippedDefaultDataAndSettings = TsItem("Shipped Default Data and Settings");
			TsbClearToShippedDefaultSettings = TsItem("Shipped Default Settings");
			TsbClear = new ToolStripSplitButton("Clear");
			TsbClear.DropDownItems.AddRange(new ToolStripItem[] { TsbClearToUserDefaultDataAndSettings, TsbClearToUserDefaultSettings,
				TsbClearToShippedDefaultDataAndSettings, TsbClearToShippedDefaultSettings });
			TsbIncludeCs = new ToolStripLabel("CS");
			TsbCsInclude = new ToolStripButton("", Properties.Resources.tsb_cs);
			TsbIncludeSs = TsItem("Include Spousal Support");
			TsbFixedSharesSsAdjustment = TsItem("Fixed shares");
			TsbFloatingSharesSsAdjustment = TsItem("Floating shares");
			TsbNoSsAdjustment = TsItem("No adjustment");
			TsbSs = new ToolStripSplitButton("SS", Properties.Resources.tsb_ss);
			TsbSs.DropDownItems.AddRange(new ToolStripItem[] { TsbIncludeSs, new ToolStripSeparator(), TsbFixedSharesSsAdjustment,
				TsbFloatingSharesSsAdjustment, TsbNoSsAdjustment });
			TsbSsMethodAlameda = TsItem("Alameda");
			TsbSsMethodKings = TsItem("Kings");
			tsbSsMethodHumboldt = TsItem("Humboldt");
			TsbSsMethodMarin = TsItem("Marin");
			TsbSsMethodSantaClara = TsItem("Santa Clara");
			TsbSsMethodYolo = TsItem("Yolo");
			TsbSsMethodUserspecifiedFormula = TsItem("User-specified Formula");
			TsbSsMethodUserspecifiedPayment = TsItem("User-specified Payment");
			TsbSsMethod = new ToolStripDropDownButton("SS Method");
			TsbSsMethod.DropDownItems.AddRange(new ToolStripItem[] { TsbSsMethodAlameda, TsbSsMethodKings, tsbSsMethodHumboldt,
				TsbSsMethodMarin, TsbSsMethodSantaClara, TsbSsMethodYolo, TsbSsMethodUserspecifiedFormula, TsbSsMethodUserspecifiedPayment });
			TsbYear = new ToolStripDropDownButton("Year");
			TsbRdp = new ToolStripButton("RDP");
			TsbPeriod = new ToolStripButton("Monthly");
			TsbViewReports = new ToolStripButton("Reports");
			TsbThemeDefault = TsItem("Default");
			TsbThemeDefault.Click += TsbThemeDefault_Click;
			TsbThemeClassic = TsItem("Classic");
			TsbThemeClassic.Click += TsbThemeClassic_Click;
			TsbTheme = new ToolStripDropDownButton("Theme");
			TsbTheme.DropDownItems.AddRange(new ToolStripItem[] { TsbThemeDefault, TsbThemeClassic });
			MainToolStrip = new ToolStrip();
			MainToolStrip.Items.AddRange(new ToolStripItem[] { TsbSaveCase, TsbUndo, TsbRedo, TsbPrint, new ToolStripSeparator(),
				TsbClear, new ToolStripSeparator(), TsbIncludeCs, TsbCsInclude, TsbSs, TsbSsMethod, TsbYear, TsbRdp, TsbPeriod,
				new ToolStripSeparator(), TsbViewReports, TsbTheme });
			foreach (ToolStripItem item in MainToolStrip.Items)
			{
				if (item != TsbTheme && item != TsbSaveCase && item != TsbCsInclude)
				{
					item.Enabled = false;
				}
			}

			// tab control with the start page
			mStartPage = new TabPage("Start Page");
			mStartPage.Name = "StartPage";
			mMainTabControl = new MyControlLibrary.TabCtlEx();
			mMainTabControl.Dock = DockStyle.Fill;
			mMainTabControl.TabPages.Add(mStartPage);
			mMainTabControl.SelectedIndexChanged += MainTabControl_SelectedIndexChanged;

			mLicenseStatus = new ToolStripStatusLabel();
			mStatusStrip = new StatusStrip();
			mStatusStrip.Items.Add(mLicenseStatus);
			mErrorProvider = new ErrorProvider(this.components);
			mErrorProvider.ContainerControl = this;

			this.Controls.Add(mMainTabControl);
			this.Controls.Add(MainToolStrip);
			this.Controls.Add(mStatusStrip);
			this.Icon = Properties.Resources.dm;
			this.ClientSize = new Size(1024, 720);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Name = "frmMain";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
