using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.Grid;

namespace dissomaster
{
	partial class CaseView2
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

		// Layout: inputs on the left, results on the right (the classic theme moves the results
		// browser into a middle column), and the changed-settings panel that slides over the top.
		public TableLayoutPanel TlpTopLayout;
		public TabControl TabsInput, TabsResults;
		public TabPage TabChildren, TabResults;
		private TabPage mTabData, mTabSupportSettings, mTabTaxSettings, mTabTactics, mTabParties, mTabNotes;
		private TabPage mTabGdlCashFlow, mTabPropCashFlow, mTabTaxData, mTabHelp;
		public TableLayoutPanel TlpResults;
		public WebBrowser WebResults, WebGdlCashFlow, WebPropCashFlow, webTaxData, WebHelp;

		// Changed settings
		public Panel PnlChangedSettingsPanel;
		public TableLayoutPanel TlpChangedSettingsLayout;
		public FlowLayoutPanel FlpChangedSettingsList;
		public LinkLabel LnkChangedSettings, LnkCloseChangedSettings, LnkResetSettings, LnkSettings;

		// Case data and settings grids
		public GridControl DgrCaseData, DgrCsSettings, DgrSsSettings;
		public GridControl FedTaxSettingsGrid, StateTaxSettingsGrid, GenerelTaxSettingsGrid;
		public Panel PnlSupportSettings;
		public Label LblCsSettingsHeader, LblSsSettingsHeader;
		public TableLayoutPanel TlpTaxSettings;

		// Children
		public SplitContainer SplKidSettings;
		public TreeView TreKidsList;
		public Label LblNoChildSelected, LblKidAge, LblKidCcPeriod, LblTsSchedNcpTime, LblReleaseDependentExemptions;
		public TableLayoutPanel TlpKidSettings;
		public TextBox TxtKidName;
		public DateTimePicker DtpKidDob;
		public GroupBox GrpGdlCustodianSettings, GrpGdlHsCustodianSettings;
		public ComboBox CmbKidCustodian, CmbNcpTimeUnit, CmbTsSchedules, CmbKidCtc, CmbKidCcc, CmbKidEic;
		public RadioButton RadTsFixedPct, RadTsSchedule, RadTsSantaClaraOption;
		public FlowLayoutPanel FlpTsFixed, FlpTsSched;
		public WinNumericTextBox NumKidTsPct, NumTsUnits, NumHsKidFactor, NumHsKidChildCare;
		public LinkLabel LnkEditTsSchedules, LnkSelectScOption, LnkReleaseDependent;
		public CheckBox ChkHsKidDependentExemption;
		public Button BtnRemoveChild;

		// Tactics
		public TableLayoutPanel TlpTacticsTab, TlpT1Details, TlpSubtactics;
		public RadioButton RadTactic1, RadTactic2, RadTactic3, RadTactic4, RadTactic5, RadTactic6, RadTactic7, RadTactic8, RadTactic9;
		public RadioButton RadSubtacticA, RadSubtacticB, RadSubtacticC, RadSubtacticD, RadSubtacticE, RadSubtacticF;
		public FlowLayoutPanel FlpT2Details, FlpT3Details, FlpT4Details, FlpT5Details, FlpT6Details, FlpT7Details;
		public FlowLayoutPanel FlpStCDetails, FlpStDDetails, FlpStEDetails;
		public WinNumericTextBox NumT1DedPmtAmt, NumT1NondedPmtAmt, NumT2PmtAmt, NumT3PmtAmt;
		public WinNumericTextBox NumT4NsiPct, NumT5NsiPct, NumT6NsiPct, NumT7NsiPct;
		public WinNumericTextBox NumStCPmtAmt, NumStDPmtAmt, NumStEPmtAmt;
		public LinkLabel LnkT1DedPayer, LnkT1NondedPayer, LnkStCPayer, LnkStDPayer, LnkStEPayer, LnkDepExemptRelease;
		public Label LblSubtacticsHeader;

		// Parties
		public TableLayoutPanel TlpParties;
		public ComboBox CmbLegalRepType;
		public TextBox TxtAttyName, TxtAttyBarNo, TxtAttyFirmName, TxtAttyStreetAddress, TxtAttyAddressZip, TxtAttyPhone;
		public ComboBox CmbAttyAddressCity, CmbAttyAddressState;
		public LinkLabel LnkAttorneyFor;
		public TextBox TxtCaseNumber, TxtCourtName, TxtCourtBranch, TxtCourtStreetAddress, TxtCourtAddressZip;
		public TextBox TxtCourtMailStreetAddress, TxtCourtMailAddressZip;
		public ComboBox CmbCourtAddressCity, CmbCourtAddressState, CmbCourtCounty, CmbCourtMailAddressCity, CmbCourtMailAddressState;
		public Label PartiesP1Heading, PartiesP2Heading;
		public TextBox TxtP1Name, TxtP2Name;
		public LinkLabel LnkP1PetitionerOrRespondent, LnkP2PetitionerOrRespondent;

		// Notes
		public TextBox TxtNotes;

		#region helpers

		private static Label Caption(string text)
		{
			Label l = new Label();
			l.Text = text;
			l.AutoSize = true;
			l.Anchor = AnchorStyles.Left;
			return l;
		}

		private static Label Heading(string text)
		{
			Label l = Caption(text);
			l.Font = new Font(l.Font, FontStyle.Bold);
			l.Margin = new Padding(3, 10, 3, 3);
			return l;
		}

		/// <summary>A link that starts empty; the controller fills its text from the case.</summary>
		private static LinkLabel Link(string tag)
		{
			LinkLabel l = new LinkLabel();
			l.AutoSize = true;
			l.Anchor = AnchorStyles.Left;
			l.Tag = tag;
			return l;
		}

		/// <summary>A text box bound to the case property named by its dmid tag.</summary>
		private static TextBox Text(string tag)
		{
			TextBox t = new TextBox();
			t.Tag = tag;
			t.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			return t;
		}

		private static ComboBox Combo(string tag, ComboBoxStyle style, params object[] items)
		{
			ComboBox c = new ComboBox();
			c.Tag = tag;
			c.DropDownStyle = style;
			c.Items.AddRange(items);
			c.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			return c;
		}

		private static WinNumericTextBox Number(string tag)
		{
			WinNumericTextBox n = new WinNumericTextBox();
			n.Tag = tag;
			n.Width = 80;
			return n;
		}

		private static RadioButton Radio(string text)
		{
			RadioButton r = new RadioButton();
			r.Text = text;
			r.AutoSize = true;
			return r;
		}

		private static FlowLayoutPanel Flow(params Control[] controls)
		{
			FlowLayoutPanel f = new BufferedFlowLayoutPanel();
			f.AutoSize = true;
			f.WrapContents = false;
			f.Margin = new Padding(0);
			f.Controls.AddRange(controls);
			return f;
		}

		private static TableLayoutPanel Table(int columns)
		{
			TableLayoutPanel t = new BufferedTableLayoutPanel();
			t.ColumnCount = columns;
			t.AutoSize = true;
			t.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			return t;
		}

		/// <summary>A caption and its input on one row of a two-column table.</summary>
		private static void Row(TableLayoutPanel t, string caption, Control input)
		{
			t.Controls.Add(Caption(caption));
			t.Controls.Add(input);
		}

		/// <summary>A control that spans both columns of a two-column table.</summary>
		private static void Wide(TableLayoutPanel t, Control c)
		{
			t.Controls.Add(c);
			t.SetColumnSpan(c, 2);
		}

		private static TabPage Page(string text, params Control[] controls)
		{
			TabPage p = new TabPage(text);
			p.Controls.AddRange(controls);
			return p;
		}

		private static WebBrowser Browser()
		{
			WebBrowser b = new WebBrowser();
			b.Dock = DockStyle.Fill;
			b.AllowWebBrowserDrop = false;
			b.IsWebBrowserContextMenuEnabled = false;
			b.WebBrowserShortcutsEnabled = false;
			return b;
		}

		/// <summary>
		/// Stacks controls from the top of a container in the order given: top-docked controls
		/// are laid out from the last one added, so they are added in reverse.
		/// </summary>
		private static void Stack(Control container, params Control[] controls)
		{
			for (int i = controls.Length - 1; i >= 0; i--)
			{
				controls[i].Dock = DockStyle.Top;
				container.Controls.Add(controls[i]);
			}
		}

		#endregion

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();

			initResults();
			initChangedSettings();
			initData();
			initSupportSettings();
			initTaxSettings();
			initChildren();
			initTactics();
			initParties();

			TxtNotes = new TextBox();
			TxtNotes.Multiline = true;
			TxtNotes.AcceptsReturn = true;
			TxtNotes.ScrollBars = ScrollBars.Vertical;
			TxtNotes.Dock = DockStyle.Fill;
			mTabNotes = Page("Notes", TxtNotes);

			TabsInput = new TabControl();
			TabsInput.Dock = DockStyle.Fill;
			TabsInput.TabPages.AddRange(new TabPage[] { mTabData, mTabSupportSettings, mTabTaxSettings, TabChildren,
				mTabTactics, mTabParties, mTabNotes });

			// The input tabs hold the first cell; the results tabs flow into the next free one,
			// which is the third column when the classic theme puts the results browser in the
			// second.
			TlpTopLayout = new BufferedTableLayoutPanel();
			TlpTopLayout.Dock = DockStyle.Fill;
			TlpTopLayout.ColumnCount = 2;
			TlpTopLayout.RowCount = 1;
			TlpTopLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			TlpTopLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			TlpTopLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			TlpTopLayout.Controls.Add(TabsInput, 0, 0);
			TlpTopLayout.Controls.Add(TabsResults);

			this.Controls.Add(PnlChangedSettingsPanel);
			this.Controls.Add(TlpTopLayout);
			this.Name = "CaseView2";
			this.Size = new Size(1000, 620);
			this.ResumeLayout(false);
		}

		private void initResults()
		{
			WebResults = Browser();
			TlpResults = new BufferedTableLayoutPanel();
			TlpResults.Dock = DockStyle.Fill;
			TlpResults.ColumnCount = 1;
			TlpResults.RowCount = 1;
			TlpResults.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			TlpResults.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			TlpResults.Controls.Add(WebResults, 0, 0);
			TabResults = Page("Results", TlpResults);

			WebGdlCashFlow = Browser();
			mTabGdlCashFlow = Page("Cash Flow", WebGdlCashFlow);
			WebPropCashFlow = Browser();
			mTabPropCashFlow = Page("Proposed Cash Flow", WebPropCashFlow);
			webTaxData = Browser();
			mTabTaxData = Page("Tax Data", webTaxData);
			WebHelp = Browser();
			mTabHelp = Page("Help", WebHelp);

			TabsResults = new TabControl();
			TabsResults.Dock = DockStyle.Fill;
			TabsResults.TabPages.AddRange(new TabPage[] { TabResults, mTabGdlCashFlow, mTabPropCashFlow, mTabTaxData, mTabHelp });
		}

		private void initChangedSettings()
		{
			LnkResetSettings = Link(null);
			LnkResetSettings.Text = "Reset to shipped defaults";
			LnkCloseChangedSettings = Link(null);
			LnkCloseChangedSettings.Text = "Close";
			FlpChangedSettingsList = new BufferedFlowLayoutPanel();
			FlpChangedSettingsList.FlowDirection = FlowDirection.TopDown;
			FlpChangedSettingsList.WrapContents = false;
			FlpChangedSettingsList.AutoSize = true;

			TlpChangedSettingsLayout = Table(3);
			TlpChangedSettingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			TlpChangedSettingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			TlpChangedSettingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			TlpChangedSettingsLayout.Controls.Add(Heading("Settings changed from the defaults"), 0, 0);
			TlpChangedSettingsLayout.Controls.Add(LnkResetSettings, 1, 0);
			TlpChangedSettingsLayout.Controls.Add(LnkCloseChangedSettings, 2, 0);
			TlpChangedSettingsLayout.Controls.Add(FlpChangedSettingsList, 0, 1);
			TlpChangedSettingsLayout.SetColumnSpan(FlpChangedSettingsList, 3);

			PnlChangedSettingsPanel = new BufferedPanel();
			PnlChangedSettingsPanel.AutoSize = true;
			PnlChangedSettingsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			PnlChangedSettingsPanel.BorderStyle = BorderStyle.FixedSingle;
			PnlChangedSettingsPanel.BackColor = SystemColors.Info;
			PnlChangedSettingsPanel.Location = new Point(4, 24);
			PnlChangedSettingsPanel.Controls.Add(TlpChangedSettingsLayout);
			PnlChangedSettingsPanel.Visible = false;
		}

		private void initData()
		{
			DgrCaseData = new GridControl();
			DgrCaseData.Dock = DockStyle.Fill;
			LnkChangedSettings = Link(null);
			LnkChangedSettings.Dock = DockStyle.Bottom;
			mTabData = Page("Data", DgrCaseData, LnkChangedSettings);
		}

		private void initSupportSettings()
		{
			LnkSettings = Link(null);
			LblCsSettingsHeader = Heading("Child support");
			DgrCsSettings = new GridControl();
			LblSsSettingsHeader = Heading("Spousal support");
			DgrSsSettings = new GridControl();

			PnlSupportSettings = new BufferedPanel();
			PnlSupportSettings.Dock = DockStyle.Fill;
			PnlSupportSettings.AutoScroll = true;
			Stack(PnlSupportSettings, LnkSettings, LblCsSettingsHeader, DgrCsSettings, LblSsSettingsHeader, DgrSsSettings);
			mTabSupportSettings = Page("Support Settings", PnlSupportSettings);
		}

		private void initTaxSettings()
		{
			FedTaxSettingsGrid = new GridControl();
			StateTaxSettingsGrid = new GridControl();
			GenerelTaxSettingsGrid = new GridControl();

			TlpTaxSettings = new BufferedTableLayoutPanel();
			TlpTaxSettings.Dock = DockStyle.Fill;
			TlpTaxSettings.AutoScroll = true;
			TlpTaxSettings.ColumnCount = 1;
			TlpTaxSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			foreach (Control c in new Control[] { Heading("Federal"), FedTaxSettingsGrid, Heading("California"), StateTaxSettingsGrid,
				Heading("Taxability and deductibility of support"), GenerelTaxSettingsGrid })
			{
				if (c is GridControl)
				{
					c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				}
				TlpTaxSettings.Controls.Add(c);
			}
			mTabTaxSettings = Page("Tax Settings", TlpTaxSettings);
		}

		/// <summary>A caption of fixed width and its inputs, on one line.</summary>
		private static FlowLayoutPanel Field(string caption, params Control[] inputs)
		{
			Label l = Caption(caption);
			l.AutoSize = false;
			l.Width = 150;
			l.TextAlign = ContentAlignment.MiddleLeft;
			FlowLayoutPanel f = Flow(l);
			f.Controls.AddRange(inputs);
			return f;
		}

		/// <summary>Controls stacked top to bottom, sized to their content.</summary>
		private static FlowLayoutPanel Column(params Control[] controls)
		{
			FlowLayoutPanel f = Flow(controls);
			f.FlowDirection = FlowDirection.TopDown;
			return f;
		}

		private static GroupBox Group(string text, Control content)
		{
			GroupBox g = new GroupBox();
			g.Text = text;
			g.AutoSize = true;
			g.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			content.Location = new Point(6, 18);
			g.Controls.Add(content);
			return g;
		}

		private void initChildren()
		{
			TreKidsList = new TreeView();
			TreKidsList.Dock = DockStyle.Fill;
			TreKidsList.HideSelection = false;

			LblNoChildSelected = new Label();
			LblNoChildSelected.Text = "No child selected. Click [click to add child] to add one.";
			LblNoChildSelected.Dock = DockStyle.Top;
			LblNoChildSelected.Height = 40;

			TxtKidName = new TextBox();
			TxtKidName.Width = 200;
			DtpKidDob = new DateTimePicker();
			DtpKidDob.Format = DateTimePickerFormat.Short;
			DtpKidDob.Width = 110;
			LblKidAge = Caption("");

			// Custodian and time with the non-custodial parent of a guideline child. The three
			// mode radios share one parent so that checking one unchecks the others.
			CmbKidCustodian = Combo(null, ComboBoxStyle.DropDownList);
			CmbKidCustodian.Width = 150;
			RadTsFixedPct = Radio("Percent of time");
			RadTsSchedule = Radio("Schedule");
			RadTsSantaClaraOption = Radio("Santa Clara option");
			NumKidTsPct = Number(null);
			NumTsUnits = Number(null);
			CmbNcpTimeUnit = Combo(null, ComboBoxStyle.DropDownList, "Week", "Month", "Year");
			CmbNcpTimeUnit.Width = 70;
			FlpTsFixed = Flow(NumKidTsPct, Caption("%  or"), NumTsUnits, Caption("days per"), CmbNcpTimeUnit);
			FlpTsFixed.Margin = new Padding(20, 0, 0, 0);
			CmbTsSchedules = Combo(null, ComboBoxStyle.DropDownList);
			CmbTsSchedules.Width = 150;
			LblTsSchedNcpTime = Caption("");
			LnkEditTsSchedules = Link(null);
			LnkEditTsSchedules.Text = "Edit schedules...";
			FlpTsSched = Flow(CmbTsSchedules, LblTsSchedNcpTime, LnkEditTsSchedules);
			FlpTsSched.Margin = new Padding(20, 0, 0, 0);
			LnkSelectScOption = Link(null);
			LnkSelectScOption.Margin = new Padding(20, 0, 0, 0);
			GrpGdlCustodianSettings = Group("Guideline child", Column(Field("Custodial parent", CmbKidCustodian),
				Caption("Time with the non-custodial parent:"), RadTsFixedPct, FlpTsFixed, RadTsSchedule, FlpTsSched,
				RadTsSantaClaraOption, LnkSelectScOption));

			// Hardship child of one parent
			NumHsKidFactor = Number(null);
			NumHsKidChildCare = Number(null);
			LblKidCcPeriod = Caption("");
			ChkHsKidDependentExemption = new CheckBox();
			ChkHsKidDependentExemption.Text = "Parent claims the dependent exemption";
			ChkHsKidDependentExemption.AutoSize = true;
			GrpGdlHsCustodianSettings = Group("Hardship child", Column(Field("Hardship factor (0 to 1)", NumHsKidFactor),
				Field("Child care", NumHsKidChildCare, LblKidCcPeriod), ChkHsKidDependentExemption));

			// Credits: the controller maps index 0 to qualifies, 1 to automatic, 2 to excluded.
			object[] credit = { "Qualifies for credit", "Auto determine", "Exclude from credit" };
			CmbKidCtc = Combo(null, ComboBoxStyle.DropDownList, credit);
			CmbKidCcc = Combo(null, ComboBoxStyle.DropDownList, credit);
			CmbKidEic = Combo(null, ComboBoxStyle.DropDownList, credit);
			foreach (ComboBox c in new ComboBox[] { CmbKidCtc, CmbKidCcc, CmbKidEic })
			{
				c.Width = 170;
			}

			LblReleaseDependentExemptions = new Label();
			LblReleaseDependentExemptions.AutoSize = true;
			LblReleaseDependentExemptions.MaximumSize = new Size(330, 0);
			LnkReleaseDependent = Link(null);
			BtnRemoveChild = new Button();
			BtnRemoveChild.AutoSize = true;
			BtnRemoveChild.Text = "Remove";

			TlpKidSettings = new BufferedTableLayoutPanel();
			TlpKidSettings.Dock = DockStyle.Fill;
			TlpKidSettings.AutoScroll = true;
			TlpKidSettings.ColumnCount = 1;
			TlpKidSettings.Controls.AddRange(new Control[] { Field("Name", TxtKidName), Field("Date of birth", DtpKidDob, LblKidAge),
				GrpGdlCustodianSettings, GrpGdlHsCustodianSettings, Field("Child tax credit", CmbKidCtc),
				Field("Child care credit", CmbKidCcc), Field("Earned income credit", CmbKidEic),
				Flow(LblReleaseDependentExemptions, LnkReleaseDependent), BtnRemoveChild });

			SplKidSettings = new SplitContainer();
			SplKidSettings.Dock = DockStyle.Fill;
			SplKidSettings.Size = new Size(600, 500);
			SplKidSettings.SplitterDistance = 170;
			SplKidSettings.FixedPanel = FixedPanel.Panel1;
			SplKidSettings.Panel1.Controls.Add(TreKidsList);
			SplKidSettings.Panel2.Controls.Add(TlpKidSettings);
			SplKidSettings.Panel2.Controls.Add(LblNoChildSelected);
			TabChildren = Page("Children", SplKidSettings);
		}

		private void initTactics()
		{
			RadTactic1 = Radio("Tactic 1: fixed deductible and nondeductible payments");
			RadTactic2 = Radio("Tactic 2: net spendable income of party 1");
			RadTactic3 = Radio("Tactic 3: net spendable income of party 2");
			RadTactic4 = Radio("Tactic 4: percent of combined net spendable income to party 1");
			RadTactic5 = Radio("Tactic 5: percent of combined net spendable income to party 2");
			RadTactic6 = Radio("Tactic 6: percent of the increase over guideline to party 1");
			RadTactic7 = Radio("Tactic 7: percent of the increase over guideline to party 2");
			RadTactic8 = Radio("Tactic 8: guideline shares of the combined net spendable income");
			RadTactic9 = Radio("Tactic 9");

			// Family support payments and targets, bound through the controller's aliases.
			NumT1DedPmtAmt = Number("fsT1DeductiblePayment:Payment");
			LnkT1DedPayer = Link("fsT1DeductiblePayment:PayorNameOrRole");
			NumT1NondedPmtAmt = Number("fsT1NondeductiblePayment:Payment");
			LnkT1NondedPayer = Link("fsT1NondeductiblePayment:PayorNameOrRole");
			TlpT1Details = Table(4);
			TlpT1Details.Controls.AddRange(new Control[] { Caption("Deductible payment"), NumT1DedPmtAmt, Caption("paid by"), LnkT1DedPayer,
				Caption("Nondeductible payment"), NumT1NondedPmtAmt, Caption("paid by"), LnkT1NondedPayer });
			NumT2PmtAmt = Number("fsSettings:T2Nsi");
			FlpT2Details = Flow(Caption("Net spendable income of party 1"), NumT2PmtAmt);
			NumT3PmtAmt = Number("fsSettings:T3Nsi");
			FlpT3Details = Flow(Caption("Net spendable income of party 2"), NumT3PmtAmt);
			NumT4NsiPct = Number("fsSettings:T4PercentCombinedNsiToParty1");
			FlpT4Details = Flow(NumT4NsiPct, Caption("% of combined net spendable income"));
			NumT5NsiPct = Number("fsSettings:T5PercentCombinedNsiToParty2");
			FlpT5Details = Flow(NumT5NsiPct, Caption("% of combined net spendable income"));
			NumT6NsiPct = Number("fsSettings:T6PercentIncreaseOverGdlToParty1");
			FlpT6Details = Flow(NumT6NsiPct, Caption("% of the increase in combined net spendable income"));
			NumT7NsiPct = Number("fsSettings:T7PercentIncreaseOverGdlToParty2");
			FlpT7Details = Flow(NumT7NsiPct, Caption("% of the increase in combined net spendable income"));

			RadSubtacticA = Radio("a");
			RadSubtacticB = Radio("b");
			RadSubtacticC = Radio("c");
			RadSubtacticD = Radio("d");
			RadSubtacticE = Radio("e");
			RadSubtacticF = Radio("f");
			NumStCPmtAmt = Number("fsSubtacticCPayment:Payment");
			LnkStCPayer = Link("fsSubtacticCPayment:PayorNameOrRole");
			FlpStCDetails = Flow(Caption("Payment"), NumStCPmtAmt, Caption("paid by"), LnkStCPayer);
			NumStDPmtAmt = Number("fsSubtacticDPayment:Payment");
			LnkStDPayer = Link("fsSubtacticDPayment:PayorNameOrRole");
			FlpStDDetails = Flow(Caption("Payment"), NumStDPmtAmt, Caption("paid by"), LnkStDPayer);
			NumStEPmtAmt = Number("fsSubtacticEPayment:Payment");
			LnkStEPayer = Link("fsSubtacticEPayment:PayorNameOrRole");
			FlpStEDetails = Flow(Caption("Payment"), NumStEPmtAmt, Caption("paid by"), LnkStEPayer);
			TlpSubtactics = Table(1);
			TlpSubtactics.Controls.AddRange(new Control[] { Flow(RadSubtacticA, RadSubtacticB, RadSubtacticC, RadSubtacticD,
				RadSubtacticE, RadSubtacticF), FlpStCDetails, FlpStDDetails, FlpStEDetails });
			LblSubtacticsHeader = Heading("Subtactic");

			LnkDepExemptRelease = Link("case:FamilySupportSettings:ReleaseDependentExemptions");

			TlpTacticsTab = Table(1);
			TlpTacticsTab.Dock = DockStyle.Fill;
			TlpTacticsTab.AutoSize = false;
			TlpTacticsTab.AutoScroll = true;
			TlpTacticsTab.Controls.AddRange(new Control[] { Heading("Family support tactic"), RadTactic1, RadTactic2, RadTactic3,
				RadTactic4, RadTactic5, RadTactic6, RadTactic7, RadTactic8, RadTactic9, TlpT1Details, FlpT2Details, FlpT3Details,
				FlpT4Details, FlpT5Details, FlpT6Details, FlpT7Details, LblSubtacticsHeader, TlpSubtactics,
				Flow(Caption("Release dependent exemptions:"), LnkDepExemptRelease) });
			mTabTactics = Page("Tactics", TlpTacticsTab);
		}

		private void initParties()
		{
			CmbLegalRepType = Combo("case:LegalRepresentationType", ComboBoxStyle.DropDownList,
				"Attorney", "Self", "Mediator", "Prepared by", "None");
			TxtAttyName = Text("case:Attorney:Name");
			TxtAttyBarNo = Text("case:Attorney:BarNumber");
			TxtAttyFirmName = Text("case:Attorney:Agency");
			TxtAttyStreetAddress = Text("case:Attorney:Address:Street");
			CmbAttyAddressCity = Combo("case:Attorney:Address:City", ComboBoxStyle.DropDown);
			CmbAttyAddressState = Combo("case:Attorney:Address:State", ComboBoxStyle.DropDown);
			TxtAttyAddressZip = Text("case:Attorney:Address:Zip");
			TxtAttyPhone = Text("case:Attorney:Phone");
			LnkAttorneyFor = Link("case:PrimaryClientNameOrRole");

			TxtCaseNumber = Text("case:CaseNumber");
			TxtCourtName = Text("case:CourtInfo:AgencyName");
			TxtCourtBranch = Text("case:CourtInfo:AgencyBranch");
			TxtCourtStreetAddress = Text("case:CourtInfo:Address:Street");
			CmbCourtAddressCity = Combo("case:CourtInfo:Address:City", ComboBoxStyle.DropDown);
			CmbCourtAddressState = Combo("case:CourtInfo:Address:State", ComboBoxStyle.DropDown);
			TxtCourtAddressZip = Text("case:CourtInfo:Address:Zip");
			CmbCourtCounty = Combo("case:CourtInfo:County", ComboBoxStyle.DropDown);
			TxtCourtMailStreetAddress = Text("case:CourtInfo:MailingAddress:Street");
			CmbCourtMailAddressCity = Combo("case:CourtInfo:MailingAddress:City", ComboBoxStyle.DropDown);
			CmbCourtMailAddressState = Combo("case:CourtInfo:MailingAddress:State", ComboBoxStyle.DropDown);
			TxtCourtMailAddressZip = Text("case:CourtInfo:MailingAddress:Zip");

			PartiesP1Heading = Heading("Party 1 Information");
			TxtP1Name = Text("p1:Name");
			LnkP1PetitionerOrRespondent = Link("p1:Role");
			PartiesP2Heading = Heading("Party 2 Information");
			TxtP2Name = Text("p2:Name");
			LnkP2PetitionerOrRespondent = Link("p2:Role");

			TlpParties = Table(2);
			TlpParties.Dock = DockStyle.Fill;
			TlpParties.AutoSize = false;
			TlpParties.AutoScroll = true;
			TlpParties.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			TlpParties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			Wide(TlpParties, Heading("Prepared by"));
			Row(TlpParties, "Legal representation", CmbLegalRepType);
			Row(TlpParties, "Name", TxtAttyName);
			Row(TlpParties, "Bar number", TxtAttyBarNo);
			Row(TlpParties, "Firm", TxtAttyFirmName);
			Row(TlpParties, "Street address", TxtAttyStreetAddress);
			Row(TlpParties, "City", CmbAttyAddressCity);
			Row(TlpParties, "State", CmbAttyAddressState);
			Row(TlpParties, "Zip", TxtAttyAddressZip);
			Row(TlpParties, "Phone", TxtAttyPhone);
			Row(TlpParties, "Attorney for", LnkAttorneyFor);
			Wide(TlpParties, Heading("Court"));
			Row(TlpParties, "Case number", TxtCaseNumber);
			Row(TlpParties, "Court name", TxtCourtName);
			Row(TlpParties, "Branch", TxtCourtBranch);
			Row(TlpParties, "Street address", TxtCourtStreetAddress);
			Row(TlpParties, "City", CmbCourtAddressCity);
			Row(TlpParties, "State", CmbCourtAddressState);
			Row(TlpParties, "Zip", TxtCourtAddressZip);
			Row(TlpParties, "County", CmbCourtCounty);
			Row(TlpParties, "Mailing address", TxtCourtMailStreetAddress);
			Row(TlpParties, "City", CmbCourtMailAddressCity);
			Row(TlpParties, "State", CmbCourtMailAddressState);
			Row(TlpParties, "Zip", TxtCourtMailAddressZip);
			Wide(TlpParties, PartiesP1Heading);
			Row(TlpParties, "Name", TxtP1Name);
			Row(TlpParties, "Case role", LnkP1PetitionerOrRespondent);
			Wide(TlpParties, PartiesP2Heading);
			Row(TlpParties, "Name", TxtP2Name);
			Row(TlpParties, "Case role", LnkP2PetitionerOrRespondent);
			mTabParties = Page("Parties", TlpParties);
		}
	}
}
