/*
 * Builds the controller that binds one support case to its case view and to the main form's shared
 * menus and toolbar. The constructor picks the case to edit, wraps it in a CaseModel with the
 * global preferences and applies the default jurisdiction. It then attaches handlers to several
 * sources: application idle, global font, clean-UI and theme changes, main-form menus and toolbar
 * buttons, the grids, the embedded browsers, the model and the many input controls of the view.
 * The static constructor runs once per type and fills the toolbar images and the per-partner
 * exemption field keys. Sharing a case saves it first when needed and opens a mail window with the
 * case file attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using dissomaster.Properties;
using LitJson;
using MyControlLibrary;
using NLog;
using west;
using west.forms;
using west.reports;
using west.support;
using Xceed.Grid;

namespace dissomaster {
    public partial class DmCaseViewController : DmControllerBase {
        /// <summary>
        /// The 'new' modifier hides base-class members of the same name. References compiled in
        /// this class bind to these bounds, 0.0 to 1.0, while code in the base class keeps reading
        /// its own.
        /// </summary>
        protected new const double MaxHsFactor = 1.0;
        protected new const double MinHsFactor = 0.0;

        /// <summary>
        /// The static initializers run before the static constructor body, so these null values are
        /// replaced with resource images before any instance can read them. The plain and grayed
        /// pairs are held side by side, one of each per toolbar button.
        /// </summary>
        protected new static System.Drawing.Image ImgSs = null;
        protected new static System.Drawing.Image ImgSsGray = null;
        protected new static System.Drawing.Image ImgCs = null;
        protected new static System.Drawing.Image ImgCsGray = null;
        private CaseView2 mCaseView;
        private TabPage mReportTab;
        private TabPage mCaseTab;
        private string mCachedResultsJson;
        private Xceed.Grid.GridControl mCaseDataGrid;
        private TreeDataRow mNcpRow;
        private TreeDataRow mCcAddonsRow;
        private TreeDataRow mTravelAddonsRow;
        private TreeDataRow mUninsHealthAddonsRow;
        private TreeDataRow mDependentExemptionsRow;
        private TreeNode mInKids;
        private TreeNode mP1HsKids;
        private TreeNode mP2HsKids;
        private TreeNode mInKidAdd;
        private TreeNode mP1HsKidAdd;
        private TreeNode mP2HsKidAdd;
        private DataRow mUserCsPayor;
        private DataRow mUserCsAmount;
        private DataRow mUserSsPayor;
        private DataRow mUserSsAmount;
        private TreeDataRow mHardshipRow;
        private TreeDataRow mMaxHardshipRow;
        private TreeDataRow mFilingStatusRow;
        private TreeDataRow mStateFilingStatusRow;
        private DataRow mTaxDeductionTypeRow;
        private DataRow mMfsinTaxDeductionTypeRow;
        protected int mBlockUndo;
        protected int mSkippedUndos;

        private TsCalendarManager mTsCalendarManger;
        private SantaClaraSelectionDialog mScSelectionDialog;
        
        #region Static block

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used. Every
        /// controller therefore shares the same images and the same exemption key lists.
        /// </summary>
        static DmCaseViewController() {
            ImgSs = Resources.tsb_ss;
            ImgSsGray = Resources.tsb_ssGrayed;
            ImgCs = Resources.tsb_cs;
            ImgCsGray = Resources.tsb_csGrayed;

            // Each of the nine field names gets a partner prefix, so both lists end up with nine
            // entries. For example, "SuperExemptions" becomes "p1:SuperExemptions" in the first
            // list and "p2:SuperExemptions" in the second.
            foreach (String field
                in new[] {"SuperExemptions", "DependentExemptions", "PartnerDependentExemptions", "PersonalExemptions",
                    "SpouseExemptions", "PartnerSpouseExemptions", "QualifiedCccKids", "QualifiedCtcKids",
                    "QualifiedEicKids"}) {
                P1ExemptionFields.Add(String.Format("p1:{0}", field));
                P2ExemptionFields.Add(String.Format("p2:{0}", field));
            }
        }
        #endregion
        
        /// <summary>
        /// Passes a null case to the main constructor, so this form always opens a new case built
        /// from the effective default.
        /// </summary>
        public DmCaseViewController(TabPage caseTab,
            CaseView2 caseView,
            UserPreferences userPrefs,
            Form mainForm) : this(null, caseTab, caseView, userPrefs, mainForm) {
        }

        /// <summary>
        /// These instance initializers run before the main constructor body, even though they are
        /// declared between the constructors. A call through the chaining constructor reaches them
        /// by way of the main one, so the lists are never null when the handlers run.
        /// </summary>
        private GdlResultsRows mGdlRowCache = new GdlResultsRows();
        private List<TreeDataRow> mDependentCreditRows = new List<TreeDataRow>();
        /// <summary>
        /// Static lists hold one copy for the whole type. They are filled only by the static
        /// constructor, and every controller reads the same keys.
        /// </summary>
        private static List<String> P1ExemptionFields = new List<string>();
        private static List<String> P2ExemptionFields = new List<string>();
        
        private List<DataRow> mUserSsFormulaDetails = new List<DataRow>();
        /// <summary>
        /// Undo and redo keep their own lists of SupportCase objects for each controller, so
        /// history from one case view never mixes with another's.
        /// </summary>
        private List<SupportCase> mUndoList = new List<SupportCase>();
        private List<SupportCase> mRedoList = new List<SupportCase>();
        
        /// <summary>
        /// The base receives null as its first argument. The model is created further down from the
        /// case chosen here, after the base constructor has already run.
        /// </summary>
        public DmCaseViewController(SupportCase suppCase,
            TabPage caseTab,
            CaseView2 caseView,
            UserPreferences userPrefs,
            Form mainForm)
            : base(null, caseView, mainForm) {

            // With no case given, the controller works on a deep clone of the effective default
            // case, so edits to this case never change the shared default. A new case takes the
            // county chosen on the start page: its court county and the county's spousal support
            // method.
            if (suppCase == null)
            {
                suppCase = (SupportCase)CaseModel.EffectiveDefaultCase.Clone(doDeepCopy: true);
                // With no county chosen on the start page, the clone keeps the county and spousal
                // support method of the default case unchanged.
                if (DmApp.Global.County != null)
                {
                    suppCase.CourtInfo.County = DmApp.Global.County;
                    suppCase.SpousalSupportMethod = west.support.state.ca.GdlSupportCalculator.getSpousalSupportMethodAsString(DmApp.Global.County);
                }
            }
            
            Model = new CaseModel(suppCase, DmApp.Global.UserPrefs);
            // The default jurisdiction is applied right after the model is built, before any
            // handler is attached, so no change event from the attached handlers fires for this
            // setup.
            setJuris(Model, DmApp.Global.DefaultJuris);

            mCaseTab = caseTab;
            mCaseView = caseView;
            // With KeyPreview set, the main form gets key events before the focused control. This
            // is what lets the KeyDown handler attached below see keystrokes typed into any grid
            // or text box.
            mMainForm.KeyPreview = true;
            
            mCaseDataGrid = mCaseView.CaseDataGrid;
            // Application.Idle fires each time the message loop empties. While this handler stays
            // attached, the static event keeps the controller reachable.
            Application.Idle += Application_Idle;
            // The global object raises these preference events for every listener, so a font,
            // clean-UI or theme change reaches this controller whichever case is shown.
            DmApp.Global.FontSizeChanged += Preferences_FontSizeChanged;
            DmApp.Global.CleanUiChanged += Preferences_CleanUiChanged;
            DmApp.Global.ThemeChanged += Global_ThemeChanged;
            mCaseView.Load += mCaseView_Load;
            mMainForm.KeyDown += mMainForm_KeyDown;
            mCaseView.KeyUp += mCaseView_KeyUp;
            mCaseView.Resize += mCaseView_Resize;
            mCaseView.TabsInput.SelectedIndexChanged += TabsInput_SelectedIndexChanged;

            // File Menu event handlers.
            MainForm.MnuFileSave.Click += MnuFileSave_Click;
            // These menu items belong to the main form rather than to this view, so a click
            // reaches every controller that has subscribed to them.
            MainForm.MnuFileSaveAs.Click += MnuFileSaveAs_Click;
            MainForm.MnuFilePrint.Click += MnuFilePrint_Click;
            MainForm.mnuFileShare.Click += mnuFileShare_Click;
            // Edit menu handlers.
            MainForm.MnuEditUndo.Click += MnuEditUndo_Click;
            MainForm.MnuEditRedo.Click += MnuEditRedo_Click;
            MainForm.MnuEditLirHigh.Click += MnuEditLirHigh_Click;
            MainForm.MnuEditLirLow.Click += MnuEditLirLow_Click;
            // View Menu event handlers.
            MainForm.MnuViewReportViewer.Click += MnuViewReportViewer_Click;
            // Reports menu event handlers.
            MainForm.MnuFileClose.Click += MnuFileClose_Click;
            MainForm.MnuReportsDissoMaster.Click += MnuReportsDissoMaster_Click;
            MainForm.MnuReportsFindings.Click += MnuReportsFindings_Click;
            MainForm.MnuReportsFormal.Click += MnuReportsFormal_Click;
            MainForm.mnuIEworksheet.Click += mnuIEworksheet_Click;
            MainForm.MnuReportsTaxForms.Click += MnuReportsTaxForms_Click;
            MainForm.MnuReportsSupportOrder.Click += MnuReportsSupportOrder_Click;
            MainForm.MnuReportsDetailedInputData.Click += MnuReportsDetailedInputData_Click;
            MainForm.MnuReportsOvertimePartner1.Click += MnuReportsOvertimePartner1_Click;
            MainForm.MnuReportsOvertimePartner2.Click += MnuReportsOvertimePartner2_Click;
            MainForm.MnuReportsBonusPartner1.Click += MnuReportsBonusPartner1_Click;
            MainForm.MnuReportsBonusPartner2.Click += MnuReportsBonusPartner2_Click;
            MainForm.MnuReportsTwoWayBonusAnnual.Click += MnuReportsTwoWayBonusAnnual_Click;
            MainForm.MnuReportsTwoWayBonusMpnthly.Click += MnuReportsTwoWayBonusMpnthly_Click;
            MainForm.MnuReportsCaseNotes.Click += MnuReportsCaseNotes_Click;
            MainForm.MnuReportsProgramSettings.Click += MnuReportsProgramSettings_Click;
            MainForm.mnuReportsVariation.Click += mnuReportsVariation_Click;

            MainForm.MnuToggleCashFlowHeader.Click += MnuToggleCashFlowHeader_Click;
            // Toolbar event handlers.
            MainForm.TsbClear.ButtonClick += TsbClear_ButtonClick;
            // Like the menus, these toolbar buttons are main-form controls shared with any other
            // controller that attaches handlers to them.
            MainForm.TsbSaveCase.Click += TsbSaveCase_Click;
            MainForm.TsbUndo.Click += TsbUndo_Click;
            MainForm.TsbRedo.Click += TsbRedo_Click;
            MainForm.TsbClearToUserDefaultDataAndSettings.Click += TsbClearToUserDefaultDataAndSettings_Click;
            MainForm.TsbClearToUserDefaultSettings.Click += TsbClearToUserDefaultSettings_Click;
            MainForm.TsbClearToShippedDefaultDataAndSettings.Click += TsbClearToShippedDefaultDataAndSettings_Click;
            MainForm.TsbClearToShippedDefaultSettings.Click += TsbClearToShippedDefaultSettings_Click;
            // On a split button, ButtonClick fires only for the button face, not the arrow.
            // DropDownOpening runs just before the list appears, giving the handler a chance to
            // bring the items up to date first.
            MainForm.TsbSs.ButtonClick += TsbSs_Click;
            MainForm.TsbSs.DropDownOpening += TsbSs_DropDownOpening;
            MainForm.TsbFloatingSharesSsAdjustment.Click += TsbFloatingSharesSsAdjustment_Click;
            MainForm.TsbFixedSharesSsAdjustment.Click += TsbFixedSharesSsAdjustment_Click;
            MainForm.TsbNoSsAdjustment.Click += TsbNoSsAdjustment_Click;
            MainForm.TsbIncludeSs.Click += TsbIncludeSs_Click;
            MainForm.TsbSsMethodAlameda.Click += TsbSsMethodAlameda_Click;
            // The method drop-down is refreshed as it opens. Each county or user-specified choice
            // below has its own click handler.
            MainForm.TsbSsMethod.DropDownOpening += TsbSsMethod_DropDownOpening;
            MainForm.TsbSsMethodKings.Click += TsbSsMethodKings_Click;
            MainForm.tsbSsMethodHumboldt.Click += tsbSsMethodHumboldt_Click;
            MainForm.TsbSsMethodSantaClara.Click += TsbSsMethodSantaClara_Click;
            MainForm.TsbSsMethodMarin.Click += TsbSsMethodMarin_Click;
            MainForm.TsbSsMethodYolo.Click += TsbSsMethodYolo_Click;
            MainForm.TsbSsMethodUserspecifiedFormula.Click += TsbSsMethodUserspecifiedFormula_Click;
            MainForm.TsbSsMethodUserspecifiedPayment.Click += TsbSsMethodUserspecifiedPayment_Click;
            MainForm.TsbYear.DropDownOpening += TsbYear_DropDownOpening;
            MainForm.TsbRdp.Click += TsbRdp_Click;
            MainForm.TsbPeriod.Click += TsbPeriod_Click;
            MainForm.TsbCsInclude.Click += TsbCsInclude_Click;

            MainForm.TsbViewReports.Click += TsbViewReports_Click;
            MainForm.TsbPrint.Click += TsbPrint_Click;

            // Selecting can cancel a tab change before it happens. OnClosing and OnClose come from
            // the tab control's own close support.
            MainForm.MainTabControl.Selecting += MainTabControl_Selecting;
            MainForm.MainTabControl.OnClose += MainTabControl_OnClose;
            MainForm.MainTabControl.OnClosing += MainTabControl_OnClosing;
           
            // Grid events.
            CaseDataGrid.Resize += CaseDataGrid_Resize;
            // CurrentRowChanged follows the grid's selected row, so the handler reacts to moving
            // between input rows rather than to value edits.
            CaseDataGrid.CurrentRowChanged += CaseDataGrid_CurrentRowChanged;
            // Both settings grids share one resize handler. The grid that fired the event arrives
            // as the sender.
            CsSettingsGrid.Resize += CaseSettingsGrid_Resize;
            SsSettingsGrid.Resize += CaseSettingsGrid_Resize;
            // One paint handler serves the two settings grids and the three tax settings grids
            // alike.
            CsSettingsGrid.Paint += Grid_Paint;
            SsSettingsGrid.Paint += Grid_Paint;

            var fedGrid = mCaseView.FedTaxSettingsGrid;
            fedGrid.Paint += Grid_Paint;

            var stateGrid = mCaseView.StateTaxSettingsGrid;
            stateGrid.Paint += Grid_Paint;

            var genGrid = mCaseView.GenerelTaxSettingsGrid;
            genGrid.Paint += Grid_Paint;

            mCaseView.TlpTaxSettings.Resize += TlpTaxSettings_Resize;

            // Each embedded browser gets a completion handler because its document can only be
            // styled once loading has finished.
            mCaseView.WebResults.DocumentCompleted += ResultsBrowser_DocumentCompleted;
            mCaseView.WebGdlCashFlow.DocumentCompleted += WebGdlCashFlow_DocumentCompleted;
            mCaseView.WebPropCashFlow.DocumentCompleted += WebPropCashFlow_DocumentCompleted;
            mCaseView.webTaxData.DocumentCompleted += webTaxData_DocumentCompleted;

            // Model events
            mModel.CaseModified += mModel_CaseModified;
            mModel.NewCase += mModel_NewCase;
            // Notes
            mCaseView.TxtNotes.TextChanged += TxtNotes_TextChanged;
            // Changed Settings
            mCaseView.LnkChangedSettings.Click += LnkChangedSettings_Click;
            // Kids setting tab
            mCaseView.TreKidsList.AfterSelect += TreKidsList_AfterSelect;
            mCaseView.TreKidsList.BeforeSelect += TreKidsList_BeforeSelect;
            mCaseView.TreKidsList.NodeMouseClick += TreKidsList_NodeMouseClick;
            mCaseView.TxtKidName.TextChanged += TxtKidName_TextChanged;
            mCaseView.DtpKidDob.ValueChanged += DtpKidDob_ValueChanged;
            mCaseView.CmbKidCustodian.SelectedIndexChanged += CmbKidCustodian_SelectedIndexChanged;
            // On a focus change WinForms raises Leave, then Validating, then Validated. Setting
            // Cancel in Validating keeps focus in the field and skips Validated.
            mCaseView.NumHsKidFactor.Validating += NumHsKidFactor_Validating;
            mCaseView.NumHsKidFactor.Validated += NumHsKidFactor_Validated;
            mCaseView.NumHsKidFactor.ValueChanged += NumHsKidFactor_ValueChanged;
            mCaseView.NumHsKidFactor.Leave += NumHsKidFactor_Leave;
            mCaseView.NumHsKidFactor.FontChanged += winNumericText_FontChanged;
            mCaseView.NumHsKidChildCare.ValueChanged += NumHsKidChildCare_ValueChanged;
            mCaseView.NumHsKidChildCare.Leave += NumHsKidChildCare_Leave;
            mCaseView.NumHsKidChildCare.FontChanged += winNumericText_FontChanged;
            mCaseView.ChkHsKidDependentExemption.CheckedChanged += ChkHsKidDependentExemption_CheckedChanged;

            mCaseView.CmbKidCcc.SelectedIndexChanged += CmbKidCcc_SelectedIndexChanged;
            mCaseView.CmbKidCtc.SelectedIndexChanged += CmbKidCtc_SelectedIndexChanged;
            mCaseView.CmbKidEic.SelectedIndexChanged += CmbKidEic_SelectedIndexChanged;

            mCaseView.BtnRemoveChild.Click += BtnRemoveChild_Click;
            // Other parties setting tab
            mCaseView.NumTsUnits.ValueChanged += NumTsUnits_ValueChanged;
            mCaseView.NumTsUnits.FontChanged += winNumericText_FontChanged;
            mCaseView.CmbNcpTimeUnit.SelectedIndexChanged += CmbNcpTimeUnit_SelectedIndexChanged;
            mCaseView.NumKidTsPct.ValueChanged += NumKidTsPct_ValueChanged;
            mCaseView.NumKidTsPct.FontChanged += winNumericText_FontChanged;
            mCaseView.LnkReleaseDependent.Click += LnkReleaseDependent_Click;
            mCaseView.RadTsFixedPct.Click += RadTsFixedPct_Click;
            mCaseView.RadTsSantaClaraOption.Click += RadTsSantaClaraOption_Click;
            mCaseView.LnkSelectScOption.Click += LnkSelectScOption_Click;
            mCaseView.RadTsSchedule.Click += RadTsSched_Click;
            mCaseView.LnkEditTsSchedules.Click += LnkEditTsSchedules_Click;
            mCaseView.CmbTsSchedules.SelectedIndexChanged += CmbTsSchedules_SelectedIndexChanged;

            // Payor Settings
            mCaseView.CmbKidCustodian.Items.Add(CaseComposite.p1.NameOrRole);
            mCaseView.CmbKidCustodian.Items.Add(CaseComposite.p2.NameOrRole);
           // This link shares toggleDmidValue_Click with the adjustment payer links and the
           // attorney-for link below, so the clicked link arrives as sender.
           mCaseView.LnkDepExemptRelease.Click += toggleDmidValue_Click;

            // -- Tax dedution allocation
            mCaseView.RadTactic1.Click += RadTactic1_Click;
            mCaseView.RadTactic2.Click += RadTactic2_Click;
            mCaseView.RadTactic3.Click += RadTactic3_Click;
            mCaseView.RadTactic4.Click += RadTactic4_Click;
            mCaseView.RadTactic5.Click += RadTactic5_Click;
            mCaseView.RadTactic6.Click += RadTactic6_Click;
            mCaseView.RadTactic7.Click += RadTactic7_Click;
            mCaseView.RadTactic8.Click += RadTactic8_Click;
            mCaseView.RadTactic9.Click += RadTactic9_Click;
            mCaseView.RadSubtacticA.Click += RadSubtacticA_Click;
            mCaseView.RadSubtacticB.Click += RadSubtacticB_Click;
            mCaseView.RadSubtacticC.Click += RadSubtacticC_Click;
            mCaseView.RadSubtacticD.Click += RadSubtacticD_Click;
            mCaseView.RadSubtacticE.Click += RadSubtacticE_Click;
            mCaseView.RadSubtacticF.Click += RadSubtacticF_Click;

                        // -- Adjustments
            mCaseView.NumT1NondedPmtAmt.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT1DedPmtAmt.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT2PmtAmt.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT3PmtAmt.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT4NsiPct.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT5NsiPct.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT6NsiPct.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumT7NsiPct.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumStCPmtAmt.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumStDPmtAmt.ValueChanged += DmidNumValue_ValueChanged;
            mCaseView.NumStEPmtAmt.ValueChanged += DmidNumValue_ValueChanged;


            mCaseView.NumT1NondedPmtAmt.Leave += DmidNumValue_Leave;
            mCaseView.NumT1DedPmtAmt.Leave += DmidNumValue_Leave;
            mCaseView.NumT2PmtAmt.Leave += DmidNumValue_Leave;
            mCaseView.NumT3PmtAmt.Leave += DmidNumValue_Leave;
            mCaseView.NumT4NsiPct.Leave += DmidNumValue_Leave;
            mCaseView.NumT5NsiPct.Leave += DmidNumValue_Leave;
            mCaseView.NumT6NsiPct.Leave += DmidNumValue_Leave;
            mCaseView.NumT7NsiPct.Leave += DmidNumValue_Leave;
            mCaseView.NumStCPmtAmt.Leave += DmidNumValue_Leave;
            mCaseView.NumStDPmtAmt.Leave += DmidNumValue_Leave;
            mCaseView.NumStEPmtAmt.Leave += DmidNumValue_Leave;

            // Only the four percentage fields are validated. The payment amount fields have no
            // Validating handler.
            mCaseView.NumT4NsiPct.Validating += NumPercentage_Validating;
            mCaseView.NumT5NsiPct.Validating += NumPercentage_Validating;
            mCaseView.NumT6NsiPct.Validating += NumPercentage_Validating;
            mCaseView.NumT7NsiPct.Validating += NumPercentage_Validating;
            mCaseView.NumT4NsiPct.Validated += NumPercentage_Validated;
            mCaseView.NumT5NsiPct.Validated += NumPercentage_Validated;
            mCaseView.NumT6NsiPct.Validated += NumPercentage_Validated;
            mCaseView.NumT7NsiPct.Validated += NumPercentage_Validated;

            // Alongside the other numeric fields, these controls receive a font handler of their
            // own.
            mCaseView.NumTsUnits.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT1NondedPmtAmt.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT1DedPmtAmt.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT2PmtAmt.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT3PmtAmt.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT4NsiPct.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT5NsiPct.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT6NsiPct.FontChanged += winNumericText_FontChanged;
            mCaseView.NumT7NsiPct.FontChanged += winNumericText_FontChanged;
            mCaseView.NumStCPmtAmt.FontChanged += winNumericText_FontChanged;
            mCaseView.NumStDPmtAmt.FontChanged += winNumericText_FontChanged;
            mCaseView.NumStEPmtAmt.FontChanged += winNumericText_FontChanged;
            
            mCaseView.LnkT1DedPayer.Click += toggleDmidValue_Click;
            mCaseView.LnkT1NondedPayer.Click += toggleDmidValue_Click;
            mCaseView.LnkStCPayer.Click += toggleDmidValue_Click;
            mCaseView.LnkStDPayer.Click += toggleDmidValue_Click;
            mCaseView.LnkStEPayer.Click += toggleDmidValue_Click;

            // One TextChanged handler serves the attorney, court and party text fields and city
            // and state combos, so every keystroke in them is routed through the same code.
            mCaseView.TxtAttyName.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtAttyBarNo.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtAttyFirmName.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtAttyStreetAddress.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbAttyAddressCity.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbAttyAddressState.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtAttyAddressZip.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtAttyPhone.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbLegalRepType.SelectedIndexChanged += CmbLegalRepType_SelectedIndexChanged;
            mCaseView.TxtAttyBarNo.TextChanged += DmidTextValue_TextChanged;
            mCaseView.LnkAttorneyFor.Click += toggleDmidValue_Click;

            mCaseView.TxtCaseNumber.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtCourtName.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtCourtStreetAddress.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtCourtBranch.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbCourtAddressCity.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbCourtCounty.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbCourtAddressState.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtCourtAddressZip.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtCourtMailStreetAddress.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbCourtMailAddressCity.TextChanged += DmidTextValue_TextChanged;
            mCaseView.CmbCourtMailAddressState.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtCourtMailAddressZip.TextChanged += DmidTextValue_TextChanged;

            mCaseView.TxtP1Name.TextChanged += DmidTextValue_TextChanged;
            mCaseView.TxtP2Name.TextChanged += DmidTextValue_TextChanged;
            // Both partners' petitioner/respondent links share a single toggle handler,
            // distinguished by sender.
            mCaseView.LnkP1PetitionerOrRespondent.Click += toggleCaseRole_Click;
            mCaseView.LnkP2PetitionerOrRespondent.Click += toggleCaseRole_Click;
            mCaseView.LnkCloseChangedSettings.Click += LnkCloseChangedSettings_Click;
            // The reset link inside the changed-settings panel reuses the toolbar handler that
            // restores the shipped default settings.
            mCaseView.LnkResetSettings.Click += TsbClearToShippedDefaultSettings_Click;
        }

        /// <summary>
        /// The tax data page takes the case grid's current font size once it has finished loading.
        /// This keeps it in step with the grid after each navigation.
        /// </summary>
        void webTaxData_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            setResultsFontSize(mCaseView.webTaxData, CaseDataGrid.Font.SizeInPoints);
        }

        private void mnuFileShare_Click(object sender, EventArgs e) {
            // The share menu item is a main-form control, so the handler does nothing unless this
            // controller's case is the active one.
            if (!IsActiveCase) {
                return;
            }

            // The case is saved first when it has unsaved changes or has never been given a file
            // path. This way the attachment is the file as it now stands on disk.
            if (Model.ModifiedSinceSave || String.IsNullOrEmpty(CaseFilePath)) {
                SaveCase();
            }
            var msg = new StringBuilder();
            msg.AppendLine("Hello,");
            msg.AppendLine("");
            // AppendFormat adds no line terminator. The two AppendLine calls below end this
            // paragraph and then add a blank line after it.
            msg.AppendFormat(
                "Please find attached the DissoMaster case file for the {0} case. " +
                "This file can only be opened using DissoMaster. " +
                "If you do not already have a copy of DissoMaster and would like to purchase one, " +
                "please visit http://www.dmvendor.example/products/dissomaster.php.", CaseName);
            msg.AppendLine("");
            msg.AppendLine("");
            // The mail helper attaches the saved case file and opens a compose window with the
            // case name as subject and the text above as body.
            var mAPI = new SendFileTo.MAPI();
            mAPI.AddAttachment(CaseFilePath);
            mAPI.SendMailPopup(CaseName, msg.ToString());
        }

        protected ReportGenerator mReportGenerator;
    }
}
