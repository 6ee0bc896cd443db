/*
 * Connects the views of a support case to a CaseModel by reading and writing model properties
 * named by colon-separated id strings ("dmids"), such as "p1:Wages". Each id is resolved by
 * reflection: the first segment is looked up in mAliasMap and the following segments walk down
 * properties. The last segment names the property to get or set. After a property changes, a
 * static dependency table is walked to collect every other id whose shown value may have changed.
 * Those ids and their current formatted values go back to the view as JSON. The Model setter must
 * run before any id lookup or calculation, because it builds the composite and the aliases that
 * every lookup starts from. The class also runs calculations, either inline or on the model's
 * asynchronous path with completion marshalled back to the UI thread, saves cases to ".dm" files,
 * and keeps the two partners' filing statuses compatible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using LitJson;
using System.Reflection;
using Xceed.Grid;
using NLog;
using System.Text.RegularExpressions;
using System.Linq;
using Xceed.Grid.Editors;
using west.util;
using dissomaster;
using System.Web;
using west.support.state.ca;

using west.support;
using west.tax.us;
using west.tax;
using west.support.state;

namespace west.forms
{
    /// <summary>
    /// Base controller. Its virtual hooks (UpdateResultsViews, UpdateViewTitles,
    /// UpdateReportGenerator, UpdateRecentFiles, commit, CloseAllViews, CloseChildViews,
    /// updateJurisdictionUrl) are empty here, so view-specific behaviour comes only from subclasses
    /// that override them.
    /// </summary>
    public class DmControllerBase
    {
        /// <summary>
        /// One logger shared by all instances. Reflection and conversion failures in the public
        /// property methods are logged here and turned into false, null or "null" results instead
        /// of being thrown to the view.
        /// </summary>
        protected static Logger mLogger = LogManager.GetCurrentClassLogger();

        public static readonly string UNNAMED_CASE_NAME = "<newcase>";
        /// <summary>
        /// Used as the save dialog's default extension and filter, and appended by the CaseName
        /// setter when it rebuilds the path.
        /// </summary>
        protected static readonly string DM_FILE_EXTENSION = ".dm";
        protected static readonly string PREF_DEFAULT_CASE_DIR = "defaultCaseDirectory";

        /// <summary>
        /// Maps a property name, without its partner prefix, to the names whose shown values may
        /// change with it. getSideEffects prefixes plain names with the same "p1:" or "p2:" as the
        /// input. Names starting with "::" are passed through unprefixed as markers and are sent to
        /// the view with an empty value. Many entries point both ways (Addons to ChildCareAddons
        /// and back). The no-iterate list in getSideEffects is what stops the recursion from
        /// looping on these pairs.
        /// </summary>
        protected static Dictionary<string, string[]> PartnerPropertyDependencies;

        /// <summary>
        /// Used to marshal asynchronous calculation completion onto the UI thread and, in SaveCase,
        /// cast to frmMain to refresh the window title.
        /// </summary>
        protected Form mMainForm;

        /// <summary>
        /// Keyed by the view control, so adding the same control again replaces its metadata rather
        /// than registering it twice.
        /// </summary>
        protected Dictionary<Control, ViewMeta> mViews = new Dictionary<Control, ViewMeta>();

        protected class ViewMeta
        {
            public string ViewName;
            public Control View;
            public string PageFileName = "main.html";

            public ViewMeta(Control view, string viewName, string pageFileName)
            {
                View = view;
                ViewName = viewName;
                PageFileName = pageFileName;
            }
        }

        /// <summary>
        /// When true, getPropertyValueStr formats decimal properties with "#,0" (or their
        /// DmFormat). When false, decimals fall through to plain ToString with no grouping or
        /// rounding.
        /// </summary>
        protected bool mRoundResults = true;

        private Control mPrimaryView;

        // property descriptor info for all active properties
        protected Dictionary<string, object> mAliasMap = new Dictionary<string, object>();

        /// <summary>
        /// An empty path means the case has never been saved. SaveCase() then goes to SaveCaseAs,
        /// CaseName returns null and the save prompt shows "[new case]".
        /// </summary>
        protected string mCaseFilePath = "";
        protected IReportView mReportView;
        protected CaseModel mModel;
        protected bool mCalculateOnChange = false;

        /// <summary>
        /// Rebuilt by initSupportCase whenever a model is assigned or raises NewCase. The alias map
        /// entries point into this instance, so the two are always replaced together there.
        /// </summary>
        private SupportCaseComposite mCaseComposite = null;

        /// <summary>
        /// Chooses the path in calculate(): true hands the work to mModel.AsyncCalculate, false
        /// calculates inline and finishes at once.
        /// </summary>
        private bool mAsynchronousCalcualtions = true;
        /// <summary>
        /// Bound to onAsyncCalcComplete in the constructor. When completion arrives on a worker
        /// thread, Invoke re-enters that same method on the UI thread, where InvokeRequired is
        /// false and onCalcComplete runs.
        /// </summary>
        public DmControllerBase.AsyncCalcCompleted mAsyncCalcCompleted;

        /// <summary>
        /// Nesting counter for SuspendChangeEvents and ResumeChangeEvents. ChangeEventsSuspended is
        /// true while it is above zero. The property setters in this class do not read it.
        /// </summary>
        protected int mBlockChangeEvents = 0;

        private SaveFileDialog mSaveFileDlg = new SaveFileDialog();

        /// <summary>
        /// Remembers the SSAdjustmentMethod that was in use before the last switch to None, so a
        /// plain toggle can bring it back. getNextPropertyValue also writes the pre-step value
        /// here.
        /// </summary>
        protected SSAdjustmentMethod mPrevSsAdjMethod;

        /// <summary>
        /// Runs once, before the table is first used. Each assignment uses the indexer, so a key
        /// written twice keeps only its last array.
        /// </summary>
        static DmControllerBase()
        {
            PartnerPropertyDependencies = new Dictionary<string, string[]>();
            // Example: setting "p2:MinimumWageOption" yields "p2:Wages" and
            // "p2:EffectiveMinimumWage". Recursion then adds whatever those two names lead to.
            PartnerPropertyDependencies["MinimumWageOption"] = new string[] { "Wages", "EffectiveMinimumWage" };
            PartnerPropertyDependencies["MinimumWageHrsPerWeek"] = new string[] { "Wages" };
            // The "::CustodialChildrenCount" marker is sent with an empty value. The other two
            // names become ids for the same partner.
            PartnerPropertyDependencies["CustodialChildrenCount"] = new string[] { "::CustodialChildrenCount", "SuperExemptions", "TimeWithNcKids" };

            // Addons and its three parts point at each other. A change to any part therefore
            // reaches the total, and through recursion the sibling parts.
            PartnerPropertyDependencies["Addons"] = new string[] { "ChildCareAddons", "TravelAddons", "UninsuredHealthAddons" };
            PartnerPropertyDependencies["ChildCareAddons"] = new string[] { "Addons" };

            PartnerPropertyDependencies["TravelAddons"] = new string[] { "Addons" };

            PartnerPropertyDependencies["UninsuredHealthAddons"] = new string[] { "Addons" };

            // Links each expense total to its addon. getSideEffects also sends per-child expense
            // items back through these same keys.
            PartnerPropertyDependencies["ChildCareExpenses"] = new string[] { "ChildCareAddons" };

            PartnerPropertyDependencies["TravelExpenses"] = new string[] { "TravelAddons" };

            PartnerPropertyDependencies["UninsHealthExpenses"] = new string[] { "UninsuredHealthAddons" };

            PartnerPropertyDependencies["Name"] = new string[] { "NameOrRole" };

            // Time with the non-custodial children raises only a marker, not further partner ids.
            PartnerPropertyDependencies["TimeWithNcKids"] = new string[] { "::TimeWithNcp" };

            // All four filing-status inputs share one marker, so the view gets a single signal
            // whichever of them changed.
            PartnerPropertyDependencies["FilingStatus"] = new string[] { "::FilingStatus" };
            PartnerPropertyDependencies["StateFilingStatus"] = new string[] { "::FilingStatus" };
            PartnerPropertyDependencies["SplitFilingStatus"] = new string[] { "::FilingStatus" };
            PartnerPropertyDependencies["MfjType"] = new string[] { "::FilingStatus" };

            // Group entry: the total fans out to every component plus the
            // "::UpdateCustomProperties" marker, and each component below maps back to the total.
            // Example: "p1:RentalIncome" gives "p1:SuperOtherTaxableIncome". Recursion on that
            // total then adds all the other p1 components and the marker, but never any p2 id.
            PartnerPropertyDependencies["SuperOtherTaxableIncome"] = new string[] { 
                "MiscTaxableIncome", "::UpdateCustomProperties",
                "OtherTaxableIncome",
                "ShortTermCapitalGain",
                "LongTermCapitalGain",
                "OtherGains",
                "UnrecapturedSec1250Gain",
                "QualifiedDividends",
                "NonqualifiedDividends",
                "TaxableInterest",
                "PensionDistributions",
                "IraDistributions",
                "SocialSecurityBenefits",
                "UnemploymentCompensation",
                "OperatingLosses",
                "CaNetOperatingLoss",
                "RentalIncome",
                "RoyaltiesEtcIncome",
                "FarmIncome",
                "OrdinaryDividends" };

            PartnerPropertyDependencies["MiscTaxableIncome"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["OtherTaxableIncome"] = new string[] { "SuperOtherTaxableIncome" };
            // This keyed form applies only to a prefixed id such as
            // "p1:OtherTaxableIncomeManager". The bare "OtherTaxableIncomeManager" id is handled
            // by its own branch in getSideEffects.
            PartnerPropertyDependencies["OtherTaxableIncomeManager"] = new string[] { "SuperOtherTaxableIncome" };

            PartnerPropertyDependencies["ShortTermCapitalGain"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["LongTermCapitalGain"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["OtherGains"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["UnrecapturedSec1250Gain"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["QualifiedDividends"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["NonqualifiedDividends"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["OrdinaryDividends"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["TaxableInterest"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["PensionDistributions"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["IraDistributions"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["SocialSecurityBenefits"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["UnemploymentCompensation"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["OperatingLosses"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["CaNetOperatingLoss"] = new string[] { "SuperOtherTaxableIncome" };

            PartnerPropertyDependencies["RentalIncome"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["RoyaltiesEtcIncome"] = new string[] { "SuperOtherTaxableIncome" };
            PartnerPropertyDependencies["FarmIncome"] = new string[] { "SuperOtherTaxableIncome" };

            // MiscNonTaxableIncome appears twice in this array. The prefixing loop in
            // getSideEffects adds an id only if it is not already present, so it is reported once.
            PartnerPropertyDependencies["SuperNontaxableIncome"] = new string[] { 
                "MiscNonTaxableIncome", "::UpdateCustomProperties",
                "NonTaxableCombatPay",
                "MiscNonTaxableIncome",
                "TaxExemptInterest",
                "ImputedIncomeForCs" };

            PartnerPropertyDependencies["MiscNonTaxableIncome"] = new string[] { "SuperNontaxableIncome" };
            PartnerPropertyDependencies["NonTaxableCombatPay"] = new string[] { "SuperNontaxableIncome" };
            PartnerPropertyDependencies["MiscNonTaxableIncome"] = new string[] { "SuperNontaxableIncome" };
            PartnerPropertyDependencies["TaxExemptInterest"] = new string[] { "SuperNontaxableIncome" };
            PartnerPropertyDependencies["ImputedIncomeForCs"] = new string[] { "SuperNontaxableIncome" };
            PartnerPropertyDependencies["NonTaxableIncomeManager"] = new string[] { "SuperNontaxableIncome" };

            // Same two-way group pattern as the other-income entries, for the three health
            // insurance deductions.
            PartnerPropertyDependencies["SuperHealthInsurance"] = new string[] { 
                "SelfEmployedHealthInsuranceDeduction",
                "HealthInsurancePreTaxWageDed",
                "HealthInsuranceWageDed" };

            PartnerPropertyDependencies["SelfEmployedHealthInsuranceDeduction"] = new string[] { "SuperHealthInsurance" };
            PartnerPropertyDependencies["HealthInsurancePreTaxWageDed"] = new string[] { "SuperHealthInsurance" };
            PartnerPropertyDependencies["HealthInsuranceWageDed"] = new string[] { "SuperHealthInsurance" };

            // Itemized deduction group. The names are matched exactly, as spelled, against the
            // dmid segments.
            PartnerPropertyDependencies["SuperItemizedDeductions"] = new string[] { 
                "MedicalExpenses",
                "PropertyTax",
                "DeductibleInterestExpense",
                "CharitableContributions",
                "MiscellaneuosItemizedDeductions" };

            PartnerPropertyDependencies["MedicalExpenses"] = new string[] { "SuperItemizedDeductions" };
            PartnerPropertyDependencies["PropertyTax"] = new string[] { "SuperItemizedDeductions" };
            PartnerPropertyDependencies["DeductibleInterestExpense"] = new string[] { "SuperItemizedDeductions" };
            PartnerPropertyDependencies["CharitableContributions"] = new string[] { "SuperItemizedDeductions" };
            PartnerPropertyDependencies["MiscellaneuosItemizedDeductions"] = new string[] { "SuperItemizedDeductions" };

            // Two-member group for mandatory retirement contributions, paired back below.
            PartnerPropertyDependencies["SuperMandatoryRetirementContributions"] = new string[] { 
                "NonQualMandatoryRetirementContributions",
                "MandatoryRetirementContributions" };

            PartnerPropertyDependencies["NonQualMandatoryRetirementContributions"] = new string[] { "SuperMandatoryRetirementContributions" };
            PartnerPropertyDependencies["MandatoryRetirementContributions"] = new string[] { "SuperMandatoryRetirementContributions" };

            // Group for the remaining guideline deductions, each mapping back to the total.
            PartnerPropertyDependencies["SuperOtherGuidelineDeductions"] = new string[] { 
                "JobRelatedExpenses",
                "OtherGdlDeductions",
                "NondeductibleSpousalSupportPaid" };

            PartnerPropertyDependencies["JobRelatedExpenses"] = new string[] { "SuperOtherGuidelineDeductions" };
            PartnerPropertyDependencies["OtherGdlDeductions"] = new string[] { "SuperOtherGuidelineDeductions" };
            PartnerPropertyDependencies["NondeductibleSpousalSupportPaid"] = new string[] { "SuperOtherGuidelineDeductions" };

            // Alternative minimum tax inputs. Every listed name maps back to SuperAmtInfo just
            // below.
            PartnerPropertyDependencies["SuperAmtInfo"] = new string[] { 
                "AmtMortgageInterestAjustment",
                "AmtInvestmentInterestExpense",
                "AmtPost1986Depreciation",
                "AmtOtherAdjustments",
                "AmtExcerciseOfIso",
                "AmtPassiveActivities" ,
                "AmtEstatesAndTrusts",
                "AmtPrivateActivityBondInterest",
                "AmtResearchAndExperimentalCosts",
                "AmtNetOperatingLossDeduction"};
            PartnerPropertyDependencies["AmtMortgageInterestAjustment"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtInvestmentInterestExpense"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtPost1986Depreciation"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtOtherAdjustments"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtExcerciseOfIso"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtPassiveActivities"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtEstatesAndTrusts"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtPrivateActivityBondInterest"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtResearchAndExperimentalCosts"] = new string[] { "SuperAmtInfo" };
            PartnerPropertyDependencies["AmtNetOperatingLossDeduction"] = new string[] { "SuperAmtInfo" };

            // These names contain a colon, so after prefixing they become three-part ids such as
            // "p1:NewSpouse:Wages". getObjectProperty resolves such an id by reading the partner's
            // NewSpouse property and then targeting Wages on that object.
            PartnerPropertyDependencies["SuperNewSpouseIncome"] = new string[] { "NewSpouse:Wages", "NewSpouse:SelfEmployedIncome" };
            PartnerPropertyDependencies["NewSpouse:Wages"] = new string[] { "SuperNewSpouseIncome" };
            PartnerPropertyDependencies["NewSpouse:SelfEmployedIncome"] = new string[] { "SuperNewSpouseIncome" };

            // The hardship chain runs one way from HardshipDeduction: it raises only the marker
            // and does not point back to SuperHardshipDeduction.
            PartnerPropertyDependencies["CalculateHardshipDeduction"] = new string[] { "SuperHardshipDeduction", "::UpdateHardshipDeduction" };
            PartnerPropertyDependencies["SuperHardshipDeduction"] = new string[] { "UninsuredCatastrophicLosses", "ExtraordinaryHealthExpenses", "HardshipDeduction", "::UpdateHardshipDeduction" };
            PartnerPropertyDependencies["HardshipDeduction"] = new string[] { "::UpdateHardshipDeduction" };
            // Changing the hardship children factor refreshes the exemption display through two
            // markers and the exemption group.
            PartnerPropertyDependencies["HardshipChildrenFactor"] = new string[] { "::UpdateExemptions", "::HardshipChildren", "SuperExemptions" };

            PartnerPropertyDependencies["ExtraordinaryHealthExpenses"] = new string[] { "SuperHardshipDeduction" };
            PartnerPropertyDependencies["UninsuredCatastrophicLosses"] = new string[] { "SuperHardshipDeduction" };

            // Components written as "UserExemptions:X" resolve through the partner's
            // UserExemptions object to its X property. Unlike the income groups, each component
            // maps only to "::UpdateExemptions" and not back to SuperExemptions, so editing one
            // exemption does not list its siblings.
            PartnerPropertyDependencies["SuperExemptions"] = new string[] { 
                                                    "::UpdateExemptions",
                                                    "UserExemptions:Dependent",
                                                    "UserExemptions:Special",
                                                    "UserExemptions:Spouse",
                                                    "UserExemptions:Personal",
                                                    "DependentExemptions",
                                                    "SpecialExemptions",
                                                    "SpouseExemptions",
                                                    "PersonalExemptions",
                                                    "QualifiedCccKids",
                                                    "QualifiedCtcKids",
                                                    "QualifiedEicKids",
                                                    "UserExemptions:CccKids",
                                                    "UserExemptions:CtcKids",
                                                    "UserExemptions:EicKids" };

            PartnerPropertyDependencies["ExemptionCountMethod"] = new string[] { "::UpdateExemptions", "SuperExemptions" };

            PartnerPropertyDependencies["UserExemptions:Dependent"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["UserExemptions:Special"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["UserExemptions:Personal"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["UserExemptions:Spouse"] = new string[] { "::UpdateExemptions" };

            PartnerPropertyDependencies["DependentExemptions"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["SpecialExemptions"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["PersonalExemptions"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["SpouseExemptions"] = new string[] { "::UpdateExemptions" };

            PartnerPropertyDependencies["UserExemptions:CccKids"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["UserExemptions:CtcKids"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["UserExemptions:EicKids"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["QualifiedCccKids"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["QualifiedCtcKids"] = new string[] { "::UpdateExemptions" };
            PartnerPropertyDependencies["QualifiedEicKids"] = new string[] { "::UpdateExemptions" };
        }

        /// <summary>
        /// AddView calls the virtual UpdateViewTitles. In a subclass that override runs before the
        /// subclass constructor body has run. With a null model nothing is wired, and Model must be
        /// assigned before any id, save or calculate method is called, since they all dereference
        /// mModel.
        /// </summary>
        public DmControllerBase(CaseModel model, Control primaryView, Form mainForm)
        {
            mMainForm = mainForm;
            AddView(primaryView);
            mPrimaryView = primaryView;
            mAsyncCalcCompleted =
                new DmControllerBase.AsyncCalcCompleted(this.onAsyncCalcComplete);

            if (model != null)
            {
                Model = model;
            }
        }

        /// <summary>
        /// A new case replaces the SupportCase, so the composite and the alias targets must be
        /// rebuilt or lookups would keep resolving against the old case.
        /// </summary>
        private void mModel_NewCase()
        {
            initSupportCase();
        }

        public CaseModel Model
        {
            get { return mModel; }
            // Subscribes to the new model's NewCase event, then builds the composite and aliases
            // right away for the model's current case.
            set
            {
                mModel = value; 
                if (mModel != null)
                {
                    mModel.NewCase += mModel_NewCase;
                    initSupportCase();
                }
            }
        }

        public Control PrimaryView
        {
            get { return mPrimaryView; }
        }

        public void NotifyCaseModified()
        {
            NotifyCaseModified(true);
        }

        /// <summary>
        /// The flag is handed to the model, which records whether the change needs a new
        /// calculation. This method does not start one.
        /// </summary>
        public void NotifyCaseModified(bool recalc)
        {
            mModel.NotifyCaseModified(recalc);
        }

        /// <summary>
        /// Marks the case modified with a recalculation request, then runs calculate(), which may
        /// finish asynchronously.
        /// </summary>
        public void NotifyCaseModifiedAndCalculate()
        {
            NotifyCaseModified();
            calculate();
        }

        /// <summary>
        /// Marks the case modified without requesting a recalculation, then only refreshes the
        /// results views through the subclass hook.
        /// </summary>
        public void NotifyCaseModifiedUpdateResults()
        {
            NotifyCaseModified(false);
            UpdateResultsViews();
        }

        // override me... view specific
        protected virtual void UpdateResultsViews()
        {}

        public bool AsynchronousCalculations
        {
            get { return mAsynchronousCalcualtions; }
        }

        public void DisableAsynchronousCalculations()
        {
            mAsynchronousCalcualtions = false;
        }

        public void EnableAsynchronousCalculations()
        {
            mAsynchronousCalcualtions = true;
        }

        public bool ChangeEventsSuspended { get { return (mBlockChangeEvents > 0); } }

        public void SuspendChangeEvents()
        {
            mBlockChangeEvents++;
        }

        /// <summary>
        /// Clamped at zero so an extra Resume does not drive the count negative. Example: Suspend,
        /// Resume, Resume leaves 0, not -1, so one later Suspend suspends again.
        /// </summary>
        public void ResumeChangeEvents()
        {
            mBlockChangeEvents--;
            if (mBlockChangeEvents < 0)
            {
                mBlockChangeEvents = 0;
            }
        }

        /// <summary>
        /// Setting the report viewer refreshes titles, since the subclasses' title text may depend
        /// on it.
        /// </summary>
        public IReportView ReportViewer { get { return mReportView; } set { mReportView = value; UpdateViewTitles(); } }

        /// <summary>
        /// Requires mModel and its SupportCase to be set and the composite to expose at least two
        /// partners (indexes 0 and 1). Several keys share one object: "case" and "cm" both map to
        /// the composite, and "p1" and "p1Settings" both map to partner 0. "cpl" is the primary
        /// relationship of the raw SupportCase, not of the composite.
        /// </summary>
        protected void initSupportCase()
        {
            mCaseComposite = new SupportCaseComposite(mModel.SupportCase);

            mAliasMap["case"] = mCaseComposite;
            mAliasMap["cpl"] = mModel.SupportCase.PrimaryRelationship;
            mAliasMap["p1"] = mCaseComposite.Partners[0];
            mAliasMap["p2"] = mCaseComposite.Partners[1];
            mAliasMap["p1Settings"] = mCaseComposite.Partners[0];
            mAliasMap["p2Settings"] = mCaseComposite.Partners[1];
            mAliasMap["cm"] = mCaseComposite;
            mAliasMap["fsSettings"] = mCaseComposite.FamilySupportSettings;

            // Registering the payment objects under their own keys lets a dmid start directly at
            // one of them. Such ids do not begin with "fsSettings", so getSideEffects does not
            // give them the "::OptimizationSettings" marker.
            mAliasMap["fsT1DeductiblePayment"] = mCaseComposite.FamilySupportSettings.T1DeductiblePayment;
            mAliasMap["fsT1NondeductiblePayment"] = mCaseComposite.FamilySupportSettings.T1NondeductiblePayment;
            mAliasMap["fsSubtacticCPayment"] = mCaseComposite.FamilySupportSettings.SubtacticCPayment;
            mAliasMap["fsSubtacticDPayment"] = mCaseComposite.FamilySupportSettings.SubtacticDPayment;
            mAliasMap["fsSubtacticEPayment"] = mCaseComposite.FamilySupportSettings.SubtacticEPayment;
            mAliasMap["fsSubtacticEPayment"] = mCaseComposite.FamilySupportSettings.SubtacticEPayment;
            }

        /// <summary>
        /// Collects every id whose shown value may change when dmid changes. First, fixed branches
        /// and the dependency table give direct effects. Then each effect, with its [..] indexes
        /// stripped, is expanded by a recursive call. Any effect equal to dmid or already in
        /// noIterList is skipped. The child call gets noIterList plus this level's effects, so each
        /// level narrows what deeper levels may revisit. Duplicates are removed at the end.
        /// </summary>
        protected List<string> getSideEffects(string dmid, List<string> noIterList)
        {
            var effects = new List<string>();

            // Matches only ids that start exactly with "p1:" or "p2:". The property group keeps
            // everything after the first colon, including further colons, so "p1:NewSpouse:Wages"
            // gives the property "NewSpouse:Wages".
            var match = Regex.Match(dmid, @"^(?<partner>(?:p1|p2)):(?<property>.*)$");
            var seCheckChildren = true;

            if (match.Success)
            {
                // partner property
                var properties = new List<string>();
                var partnerProperty = match.Groups["property"].Value;
                var partner = match.Groups["partner"].Value;

                // For an addon total, every child's matching per-child expense is listed. Example:
                // partner p2, TravelAddons, children with ids 3 and 7 give
                // "p2:PerChildExpenses:Item[3]:TravelExpenses" and
                // "p2:PerChildExpenses:Item[7]:TravelExpenses".
                if ((match = Regex.Match(partnerProperty, @"^(?:ChildCareAddons|TravelAddons|UninsuredHealthAddons)$")).Success)
                {
                    var addonsProp = match.Value;
                    var expense = "";
                    if (addonsProp == "ChildCareAddons")
                    {
                        expense = "ChildCareExpenses";
                    }
                    else if (addonsProp == "TravelAddons")
                    {
                        expense = "TravelExpenses";
                    }
                    else if (addonsProp == "UninsuredHealthAddons")
                    {
                        expense = "UninsHealthExpenses";
                    }

                    foreach (Child child in mModel.SupportCase.PrimaryRelationship.ChildArray)
                    {
                        // The placeholders are not in argument order: {0} is the partner, {2} the
                        // child id in brackets and {1} the expense name at the end.
                        effects.Add(String.Format("{0}:PerChildExpenses:Item[{2}]:{1}", partner, expense, child.Id));
                    }

                    properties.AddRange(getPartnerSideEffects(addonsProp));
                }
                else if ((match = Regex.Match(partnerProperty, @"^PerChildExpenses:Item:(?<addon>(?:ChildCareExpenses|TravelExpenses|UninsHealthExpenses))$")).Success)
                {
                    var expenseProp = match.Groups["addon"].Value;
                    properties.AddRange(getPartnerSideEffects(expenseProp));
                }
                else if (partnerProperty == "CustodialChildrenCount")
                {
                    // Both partners' time-with-children values are listed whichever partner's
                    // count changed. The table then adds the changed partner's own dependents.
                    effects.Add("p1:TimeWithNcKids");
                    effects.Add("p2:TimeWithNcKids");

                    properties.AddRange(getPartnerSideEffects(partnerProperty));
                }
                else if (partnerProperty == "Role")
                {
                    // clears both partners' Name properties, so...
                    effects.Add("p1:Role");
                    // The table has no "Role" key, so only the two Role ids are returned.
                    // Recursion on the other partner's Role finds both already listed and stops.
                    effects.Add("p2:Role");
                    properties.AddRange(getPartnerSideEffects(partnerProperty));
                }
                else
                {
                    properties.AddRange(getPartnerSideEffects(partnerProperty));
                }

                // convert the propertie names to dmids
                foreach (var propName in properties)
                {
                    // Marker names keep their "::" form, and plain names get this partner's
                    // prefix. Example: for partner p1, "Addons" becomes "p1:Addons" while
                    // "::UpdateExemptions" stays as it is.
                    var propDmid = propName;
                    if (!propName.StartsWith("::"))
                    {
                        propDmid = String.Format("{0}:{1}", partner, propName);
                    }
                    if (!effects.Contains(propDmid))
                    {
                        effects.Add(propDmid);
                    }
                }
            }
            else if (Regex.IsMatch(dmid, @"case:Kids:(?:Custodian)"))
            {
                effects.Add("p1:CustodialChildrenCount");
                effects.Add("p2:CustodialChildrenCount");
            }
            else if (Regex.IsMatch(dmid, @"case:Kids:(?:TimeWithNcp|UserTimeWithNcp|NcpSantaClaraOption|DaysPerYearWithNcp|DaysPerMonthWithNcp|TimeWithNcpMode|TimeshareScheduleId)"))
            {
                effects.Add("::TimeWithNcp");
                effects.Add("p1:TimeWithNcKids");
                effects.Add("p2:TimeWithNcKids");
            }
            else if (Regex.IsMatch(dmid, @"case:Kids:(?:HardshipExemption|User8332Release)"))
            {
                effects.Add("::UpdateExemptions");
            }
            else if (dmid == "case:DisplayPeriod")
            {
                effects.Add("::RefreshAll");
            }
            else if (dmid == "case:IsRdp")
            {
                effects.Add("p1:NameOrRole");
                effects.Add("p2:NameOrRole");
            }
            else if (dmid.StartsWith("fsSettings"))
            {
                effects.Add("::OptimizationSettings");
            }
            else if (dmid == "OtherTaxableIncomeManager")
            {
                effects.Add("p1:SuperOtherTaxableIncome");
                effects.Add("p2:SuperOtherTaxableIncome");
                seCheckChildren = false;
            }
            else if (dmid == "NonTaxableIncomeManager")
            {
                effects.Add("p1:SuperNontaxableIncome");
                effects.Add("p2:SuperNontaxableIncome");
                seCheckChildren = false;
            }

            if (seCheckChildren)
            {
                var additionalEffects = new List<string>();
                var newList = new List<string>(noIterList);
                newList.AddRange(effects);
                foreach (var effect in effects)
                {
                    // Strips any bracketed index for the recursion key only. Example:
                    // "p1:PerChildExpenses:Item[3]:ChildCareExpenses" recurses as
                    // "p1:PerChildExpenses:Item:ChildCareExpenses", while the bracketed form stays
                    // in the result.
                    var strippedEffect = Regex.Replace(effect, @"\[[^\]]*\]", "");
                    if (strippedEffect != dmid && !noIterList.Contains(strippedEffect))
                    {
                        additionalEffects.AddRange(getSideEffects(strippedEffect, newList));
                    }
                }

                if (additionalEffects.Count > 0)
                {
                    effects.AddRange(additionalEffects);
                }
            }
            // Recursion can return the same id from several branches, for example the shared addon
            // total, so the combined list is de-duplicated before it is returned.
            return west.util.Collections.removeDuplicates(effects);
        }

        /// <summary>
        /// Joins the path names with ":" and leaves out any indexes. Example: names p1,
        /// PerChildExpenses, Item and ChildCareExpenses give
        /// "p1:PerChildExpenses:Item:ChildCareExpenses".
        /// </summary>
        protected List<string> getSideEffects(DmidDesciptor dmid, List<string> noIterList)
        {
            var dmidQuery = new StringBuilder();
            foreach (var dmidInfo in dmid.DmidInfoPath)
            {
                if (dmidQuery.Length > 0)
                {
                    dmidQuery.Append(":");
                }
                dmidQuery.Append(dmidInfo.Name);
                }
            return getSideEffects(dmidQuery.ToString(), noIterList);
        }

        /// <summary>
        /// Converts a stored annual amount to the case's display period, rounding to the dollar
        /// when the case asks for it. Custom property reads go through here.
        /// </summary>
        public double display(double annualValue)
        {
            return PeriodicFigures.display(annualValue, mModel.SupportCase.DisplayPeriod, mModel.SupportCase.RoundFiguresToDollar);
        }

        public decimal display(decimal annualValue)
        {
            return PeriodicFigures.display(annualValue, mModel.SupportCase.DisplayPeriod, mModel.SupportCase.RoundFiguresToDollar);
        }

        /// <summary>
        /// The reverse of display, without rounding. Custom property writes go through here, so the
        /// manager always stores annual amounts.
        /// </summary>
        public decimal normalize(decimal displayVal)
        {
            return PeriodicFigures.normalize(displayVal, mModel.SupportCase.DisplayPeriod);
        }

        /// <summary>
        /// Returns null when the id does not resolve to a target object. Otherwise returns the raw
        /// property value, which getPropertyValue sets to "" when the property does not exist.
        /// </summary>
        protected object getDmidValue(string id)
        {
            var item = DmidDesciptor.Parse(id);
            object value = null;

            var op = getObjectProperty(item);
            if (op != null)
            {
                // Get the value of the property the dmid references.
                value = getPropertyValue(op.TargetObject, item.Property.Name, item.Property.Index);
            }
            return value;
        }
        /// <summary>
        /// Same resolution as getDmidValue, but returns the formatted string, or "" when the id
        /// does not resolve.
        /// </summary>
        protected string getDmidValueStr(string id)
        {
            var item = DmidDesciptor.Parse(id);
            string value = "";

            var op = getObjectProperty(item);
            if (op != null)
            {
                // Get the value of the property the dmid references.
                value = getPropertyValueStr(op.TargetObject, item.Property.Name, item.Property.Index);
            }
            return value;
        }

        /// <summary>
        /// Attempts to set the property identified by the DMID to the supplied value.
        /// </summary>
        /// <param name="dmid">dmid of the property.</param>
        /// <param name="val">value to set the property to.</param>
        /// <param name="recalcNeeded">out parameter set to true if the property change required
        /// a legal calculation, false if no calculation is required with this property changed.</param>
        /// <returns>true if the value of the property was changed, false if no change was made.</returns>
        public bool setProperty(string dmid, object val, out bool recalcNeeded)
        {
            // Parse and resolve failures return false with no recalculation. Conversion exceptions
            // are caught and logged, not thrown.
            try
            {

                var item = DmidDesciptor.Parse(dmid);
                if (item != null)
                {
                    var op = getObjectProperty(item);

                    if (op != null)
                    {
                        bool retVal = setPropertyValue(op.TargetObject, item.Property.Name, val, item.Property.Index, out recalcNeeded);
                        return retVal;
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while setting property value: {0} {1}", e.Message, e.StackTrace);
            }
            recalcNeeded = false;
            return false;
        }

        /// <summary>
        /// Returns the JSON side-effect report, or the string "null" when the id does not resolve
        /// or setting throws. recalcRequired is true only when the value actually changed and the
        /// property asks for a calculation.
        /// </summary>
        public string setProperty(string dmid, string val)
        {
            string sideEffectsJson = "null";
            try
            {
                mLogger.Debug("Setting property {0} = {1}", dmid, val);

                var item = DmidDesciptor.Parse(dmid);
                if (item != null)
                {
                    var op = getObjectProperty(item);

                    if (op != null)
                    {
                        bool recalcNeeded = true;
                        bool retVal = setPropertyValue(op.TargetObject, item.Property.Name, val, item.Property.Index, out recalcNeeded);
                        // The result has the shape
                        // {"changed":..,"recalcRequired":..,"sideEffects":{id:value,...}}. The
                        // changed id is always among the listed ids.
                        sideEffectsJson = createInputSideEffectJson(item, retVal, retVal ? recalcNeeded : false);
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while setting property value: {0} {1}", e.Message, e.StackTrace);
            }
            return sideEffectsJson;
        }

        private bool setPropertyValue(object obj, string propertyName, object val, out bool recalc)
        {
            return setPropertyValue(obj, propertyName, val, null, out recalc);
        }

        /// <summary>
        /// Lets setPropertyValue turn a null input for a numeric property into 0.
        /// Convert.ChangeType(null, valueType) would otherwise throw.
        /// </summary>
        private static bool IsNumeric(Type o)
        {
            if ((o == typeof(int))
                    || (o == typeof(decimal))
                    || (o == typeof(double))
                    || (o == typeof(float))
                    || (o == typeof(long))
                    || (o == typeof(ulong))
                    || (o == typeof(ushort))
                    || (o == typeof(short))
                    || (o == typeof(byte))
                    || (o == typeof(sbyte))
                    || (o == typeof(uint)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes val to the named property, converting it to the property's type. Custom
        /// properties are always stored and reported as changed. Ordinary properties are set, and
        /// the case is marked modified, only when the converted value differs from the current one.
        /// recalc starts true and a PropertyMetaAttrib on the property may turn it off.
        /// </summary>
        private bool setPropertyValue(object tgtObj, string propertyName, object val, string idStr, out bool recalc)
        {
            PropertyInfo pi = tgtObj.GetType().GetProperty(propertyName);
            bool valChanged = false;
            recalc = true;
            Type propType = pi.PropertyType;

            // if it's a string type then set it directly, else convert it...
            object convertedVal = null;

            // Custom properties are held in a manager keyed by Guid, so idStr must be a Guid
            // string. The partner id comes from the target's exact type and stays null for other
            // targets. The amount is normalized from the display period to annual before it is
            // stored.
            if (pi.PropertyType == typeof(CustomPropertyManager<decimal>))
            {
                // this is a Custom Property. Need special help.
                Guid cpId = new Guid(idStr);
                CustomPropertyManager<decimal> cpMgr =
                    (CustomPropertyManager<decimal>)pi.GetValue(tgtObj, null);

                string partnerId = null;
                if (tgtObj.GetType() == typeof(PartnerComposite))
                {
                    partnerId = ((PartnerComposite)tgtObj).Partner.Id;
                }
                else if (tgtObj.GetType() == typeof(Partner))
                {
                    partnerId = ((Partner)tgtObj).Id;
                }

                cpMgr.setPropertyValue(partnerId, cpId, normalize((decimal)Convert.ChangeType(val, typeof(decimal))));

                NotifyCaseModified(recalc);
                valChanged = true;
            }
            else
            {
                // Accepts "yes"/"no" in any case, the same words getPropertyValueStr writes for
                // booleans, so shown values round-trip. Other strings such as "true" are left to
                // Convert.ChangeType.
                if (propType == typeof(bool))
                {
                    // Convert the specified value to the proper bool
                    string boolStr = val.ToString().ToLower();
                    if (boolStr == "yes")
                    {
                        val = true;
                    }
                    else if (boolStr == "no")
                    {
                        val = false;
                    }
                }

                if (propType.IsEnum)
                {
                    convertedVal = EnumUtil.Parse(pi, val.ToString());
                }
                else
                {
                    // The null-to-0 swap applies only to numeric property types. A null for any
                    // other type goes to Convert.ChangeType unchanged.
                    if (val == null && IsNumeric(pi.PropertyType))
                    {
                        val = 0;
                    }
                    convertedVal = Convert.ChangeType(val, pi.PropertyType);
                }

                var curVal = pi.GetValue(tgtObj, null);
                // The equality test compares the converted value, so "5" and 5 count as equal for
                // an int property, and no write or modified notification happens.
                if (curVal == null || !curVal.Equals(convertedVal))
                {
                    object[] index = null;
                    // Indexes for plain indexed properties must parse as int. A non-numeric index
                    // throws and is caught by the public caller.
                    if (idStr != null && idStr != "")
                    {
                        index = new object[] { int.Parse(idStr) };
                    }

                    pi.SetValue(tgtObj, convertedVal, index);
                    // Only the first PropertyMetaAttrib is read. Its Calculate flag decides
                    // whether this change needs a calculation.
                    object[] attribs = pi.GetCustomAttributes(typeof(PropertyMetaAttrib), true);

                    if (attribs != null && attribs.Length > 0)
                    {
                        recalc = ((PropertyMetaAttrib)attribs[0]).Calculate;
                    }

                    NotifyCaseModified(recalc);
                    valChanged = true;
                }
            }
            return valChanged;
        }

        /// <summary>
        /// Toggles the specified boolean value.
        /// </summary>
        /// <param name="srcId">DMID of the property to modify.</param>
        /// <returns>The new value of the property.</returns>
        public string toggleProperty(string srcId)
        {
            // Same JSON contract as setProperty(string, string), but the new value comes from
            // togglePropertyValue.
            string sideEffectsJson = "null";
            try
            {
                mLogger.Debug("Toggling property {0}", srcId);

                var item = DmidDesciptor.Parse(srcId);
                if (item != null)
                {
                    var op = getObjectProperty(item);
                    if (op != null)
                    {
                        bool recalcNeeded = true;
                        bool retVal = togglePropertyValue(op.TargetObject, item.Property.Name, item.Property.Index, out recalcNeeded);

                        sideEffectsJson = createInputSideEffectJson(item, retVal, retVal ? recalcNeeded : false);
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while setting property value: {0} {1}", e.Message, e.StackTrace);
            }
            return sideEffectsJson;
        }

        /// <summary>
        /// Toggles the value of the indicated property.  The new value does not get set, but is
        /// returned.
        /// </summary>
        /// <param name="srcId">DMID of the property to calculate the next value of.</param>
        /// <returns>next value of the property.</returns>
        public string getNextPropertyValue(string srcId)
        {
            // Returns the next value as a string without writing it, or the string "null" when
            // resolution or the step throws.
            string nextValue = "null";
            try
            {
                mLogger.Debug("Toggling property {0}", srcId);

                var item = DmidDesciptor.Parse(srcId);
                if (item != null)
                {
                    var op = getObjectProperty(item);
                    if (op != null)
                    {
                        nextValue = getNextPropertyValue(op.TargetObject, item.Property.Name, item.Property.Index).ToString();
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while setting property value: {0} {1}", e.Message, e.StackTrace);
            }
            return nextValue;
        }

        /// <summary>
        /// Computes the value a toggle would step to, without writing it. For SSAdjustmentMethod it
        /// does record the current method in mPrevSsAdjMethod. Option lists wrap: with options A,
        /// B, C and current value "c" (compared ignoring case) the result is "A". Unlike
        /// togglePropertyValue, Partner-typed properties have no case of their own here and go to
        /// the options branch.
        /// </summary>
        protected object getNextPropertyValue(object tgtObj, string propertyName, string idStr)
        {
            PropertyInfo pi = tgtObj.GetType().GetProperty(propertyName);
            Type propType = pi.PropertyType;

            object val = null;

            object curVal = pi.GetValue(tgtObj, null);
            if (pi.PropertyType == typeof(bool))
            {
                val = !(bool)curVal;
            }
            else if (pi.PropertyType == typeof(SSAdjustmentMethod))
            {
                mPrevSsAdjMethod = (SSAdjustmentMethod)curVal;
                val = EnumUtil.NextValue(pi, curVal);
            }
            else if (propType.IsEnum)
            {
                val = EnumUtil.NextValue(pi, curVal);
            }
            else
            {
                // options lists...
                string[] options = getPropertyOptions(tgtObj, pi);
                var curStrVal = curVal.ToString();
                // find the current index... and increment it.
                for (int idx = 0; idx < options.Length; idx++)
                {
                    if (curStrVal.Equals(options[idx], StringComparison.CurrentCultureIgnoreCase))
                    {
                        int newIdx = idx + 1;

                        if (newIdx >= options.Length)
                        {
                            newIdx = 0;
                        }
                        val = options[newIdx];
                        break;
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Toggle mode: an SSAdjustmentMethod property switches between None and the remembered
        /// method rather than stepping through all values.
        /// </summary>
        public bool togglePropertyValue(string srcId, out bool recalc)
        {
            return togglePropertyValue(srcId, out recalc, false);
        }

        /// <summary>
        /// Cyles through the possible values of an enumeration or options list.
        /// </summary>
        /// <param name="srcId"></param>
        /// <param name="recalc"></param>
        /// <returns></returns>
        public bool cyclePropertyValue(string srcId, out bool recalc)
        {
            return togglePropertyValue(srcId, out recalc, true); 
        }

        /// <summary>
        /// The string-id entry point for toggling. Resolution failures leave false and recalc
        /// false, and exceptions are logged.
        /// </summary>
        public bool togglePropertyValue(string srcId, out bool recalc, bool cycle)
        {
            bool retVal = false;
            recalc = false;
            try
            {
                mLogger.Debug("Toggling property {0}", srcId);

                var item = DmidDesciptor.Parse(srcId);
                if (item != null)
                {
                    var op = getObjectProperty(item);
                    if (op != null)
                    {
                        retVal = togglePropertyValue(op.TargetObject, item.Property.Name, item.Property.Index, out recalc, cycle);
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while setting property value: {0} {1}", e.Message, e.StackTrace);
            }
            return retVal;
        }

        protected bool cyclePropertyValue(object tgtObj, string propertyName, string idStr, out bool recalc)
        {
            return togglePropertyValue(tgtObj, propertyName, idStr, out recalc, true);
        }

        protected bool togglePropertyValue(object tgtObj, string propertyName, string idStr, out bool recalc)
        {
            return togglePropertyValue(tgtObj, propertyName, idStr, out recalc, false);
        }

        /// <summary>
        /// Advances a property to its next value and writes it. Booleans flip. Enums step through
        /// EnumUtil.NextValue. A Partner property becomes the other partner. Other types step
        /// through their options list and wrap from the last entry to the first. If the current
        /// value is not in the options list, val stays null. With cycle set, SSAdjustmentMethod
        /// steps through all of its values. Without it, SSAdjustmentMethod switches between
        /// None and the last method in use.
        /// </summary>
        protected bool togglePropertyValue(object tgtObj, string propertyName, string idStr, out bool recalc, bool cycle)
        {
            PropertyInfo pi = tgtObj.GetType().GetProperty(propertyName);
            bool valChanged = false;
            recalc = true;
            Type propType = pi.PropertyType;

            // if it's a string type then set it directly, else convert it...
            object val = null;

            object curVal = pi.GetValue(tgtObj, null);
            if (pi.PropertyType == typeof(bool))
            {
                val = !(bool)curVal;
            }
            else if (pi.PropertyType == typeof(SSAdjustmentMethod))
            {
                // Cycle mode steps through every enum value via getNextPropertyValue, which also
                // stores the current method in mPrevSsAdjMethod.
                if (cycle)
                {
                    val = getNextPropertyValue(tgtObj, propertyName, idStr);
                }
                else
                {
                    // Only "toggle" between off and the last toggled mPrevSsAdjMethod.
                    SSAdjustmentMethod curAdjMethod = (SSAdjustmentMethod)curVal;

                    // Toggle trace: FloatingShares goes to None and remembers FloatingShares. The
                    // next toggle restores FloatingShares. Starting from None with nothing
                    // remembered (None) gives FixedShares.
                    if (curAdjMethod == SSAdjustmentMethod.None)
                    {
                        // Any of these would work.
                        if (mPrevSsAdjMethod == SSAdjustmentMethod.None)
                        {
                            val = SSAdjustmentMethod.FixedShares;
                        }
                        else
                        {
                            val = mPrevSsAdjMethod;
                        }
                    }
                    else if (curAdjMethod == SSAdjustmentMethod.FloatingShares)
                    {
                        val = SSAdjustmentMethod.None;
                        mPrevSsAdjMethod = SSAdjustmentMethod.FloatingShares;
                    }
                    else if (curAdjMethod == SSAdjustmentMethod.FixedShares)
                    {
                        val = SSAdjustmentMethod.None;
                        mPrevSsAdjMethod = SSAdjustmentMethod.FixedShares;
                    }
                }
            }
            else if (pi.PropertyType == typeof(Partner))
            {
                // can't just use "=", since the instance types will be different.
                Partner curPartner = (Partner)curVal;
                val = curPartner.SupportPartner;
            }
            else if (propType.IsEnum)
            {
                val = EnumUtil.NextValue(pi, curVal);
            }
            else
            {
                // options lists...
                string[] options = getPropertyOptions(tgtObj, pi);
                var curStrVal = curVal.ToString();
                // find the current index... and increment it.
                for (int idx = 0; idx < options.Length; idx++)
                {
                    if (curStrVal.Equals(options[idx], StringComparison.CurrentCultureIgnoreCase))
                    {
                        int newIdx = idx + 1;

                        if (newIdx >= options.Length)
                        {
                            newIdx = 0;
                        }
                        val = options[newIdx];
                        break;
                    }
                }
            }

            // The write, index handling, attribute check and notify below follow the same rules as
            // in setPropertyValue. Option values are strings, so they are converted to the
            // property's type unless the property itself is a string.
            if (curVal == null || !curVal.Equals(val))
            {
                object[] index = null;
                if (idStr != null && idStr != "")
                {
                    index = new object[] { int.Parse(idStr) };
                }

                object convertedVal = val;

                if (pi.PropertyType != typeof(String))
                {
                    convertedVal = Convert.ChangeType(val, pi.PropertyType);
                }

                pi.SetValue(tgtObj, convertedVal, index);
                object[] attribs = pi.GetCustomAttributes(typeof(PropertyMetaAttrib), true);

                if (attribs != null && attribs.Length > 0)
                {
                    recalc = ((PropertyMetaAttrib)attribs[0]).Calculate;
                }

                NotifyCaseModified(recalc);
                valChanged = true;
            }
            return valChanged;
        }

        protected object getPropertyValue(object obj, string propertyName)
        {
            return getPropertyValue(obj, propertyName, null);
        }

        /// <summary>
        /// The overloads default to no index and to the value rather than the description of a
        /// custom property.
        /// </summary>
        protected object getPropertyValue(object obj, string propertyName, string index)
        {
            return getPropertyValue(obj, propertyName, index, false);
        }

        /// <summary>
        /// Returns "" (not null) when the named property does not exist. For a custom property the
        /// index selects the property in the manager, and the partner id comes from the target's
        /// type as in setPropertyValue. useCpDescr returns the property's description instead of
        /// its display-period value.
        /// </summary>
        protected object getPropertyValue(object tgtObj, string propertyName, string indexStr, bool useCpDescr)
        {
            object val = "";

            PropertyInfo pi = tgtObj.GetType().GetProperty(propertyName);
            if (pi != null)
            {
                if (pi.PropertyType == typeof(CustomPropertyManager<decimal>))
                {
                    CustomPropertyManager<decimal> cpMgr =
                        (CustomPropertyManager<decimal>)pi.GetValue(tgtObj, null);

                    CustomProperty<decimal> cp = cpMgr[indexStr];
                
                    string partnerId = null;
                    if (tgtObj.GetType() == typeof(PartnerComposite))
                    {
                        partnerId = ((PartnerComposite)tgtObj).Partner.Id;
                    }
                    else if (tgtObj.GetType() == typeof(Partner))
                    {
                        partnerId = ((Partner)tgtObj).Id;
                    }                    
                
                    if (useCpDescr)
                    {
                        val = cp.Description;
                    }
                    else
                    {
                        val = display(cp[partnerId]);
                    }
                }
                else
                {
                    // Enum properties are read without an index, even when the id carries one.
                    if (pi.PropertyType.IsEnum)
                    {
                        // special case... don't pass an index
                        val = pi.GetValue(tgtObj, null);
                    }
                    else
                    {
                        object[] index = null;
                        if (indexStr != null && indexStr != "")
                        {
                            index = new object[] { int.Parse(indexStr) };
                        }
                        val = pi.GetValue(tgtObj, index);
                    }
                }
            }
            return val;
        }

        protected string getPropertyValueStr(object obj, string propertyName)
        {
            return getPropertyValueStr(obj, propertyName, null);
        }

        protected string getPropertyValueStr(object obj, string propertyName, string index)
        {
            return getPropertyValueStr(obj, propertyName, index, false);
        }

        /// <summary>
        /// Formats the value for the page, with a DmFormat attribute overriding the defaults.
        /// Booleans become "Yes"/"No". Doubles use "#,0.#", so 1234.5678 shows as "1,234.6".
        /// Decimals use "#,0" when mRoundResults is set, so 1234.6 shows as "1,235". A custom
        /// property's type is its manager, so its displayed decimal falls through to plain
        /// ToString.
        /// </summary>
        protected string getPropertyValueStr(object tgtObj, string propertyName, string indexStr, bool useCpDescr)
        {
            object val = getPropertyValue(tgtObj, propertyName, indexStr, useCpDescr);

            // support @DmFormat attribute for xml pages.
            // Since this is for dmids only, let's just look it up directly.
            string dmidValue = "";
            if (val != null)
            {
                PropertyInfo pi = tgtObj.GetType().GetProperty(propertyName);
                DmFormatAttribute format = null;
                var attribs = pi.GetCustomAttributes(typeof(DmFormatAttribute), true);
                if (attribs.Length > 0)
                {
                    format = attribs[0] as DmFormatAttribute;
                }
                if (indexStr != null && indexStr != "")
                {
                    int index = int.Parse(indexStr);
                }

                if (val != null)
                {
                    if (pi.PropertyType == typeof(bool))
                    {
                        dmidValue = (bool)val ? "Yes" : "No";
                    }
                    else if (pi.PropertyType == typeof(double))
                    {
                        // "#,0.#" to kill floating point errors
                        string numberFormat = format != null ? format.Format : "#,0.#";
                        dmidValue = ((double)val).ToString(numberFormat);
                    }
                    else if (mRoundResults && pi.PropertyType == typeof(decimal))
                    {
                        string numberFormat = format != null ? format.Format : "#,0";
                        dmidValue = ((decimal)val).ToString(numberFormat);
                    }
                    else
                    {
                        dmidValue = val.ToString();
                    }
                }
                else
                {
                    dmidValue = "";
                }
            }

            return dmidValue;
        }

        /// <summary>
        /// Parses the id and resolves it as the descriptor overload does.
        /// </summary>
        internal ObjectProperty getObjectProperty(string srcId)
        {
            return getObjectProperty(DmidDesciptor.Parse(srcId));
        }

        /// <summary>
        /// Find the input/output DMID corresponding to this UI input property id.
        /// </summary>
        /// <param name="id">UI control id.</param>
        /// <returns>an ObjectProperty instance describing the DMID built from the
        /// supplied UI input property id.</returns>
        internal ObjectProperty getObjectProperty(DmidDesciptor id)
        {
            ObjectProperty op = null;
            object tgtObj = null;
            string propName = "";
            string propIndex = "";

            try
            {
                // The walk uses the first segment as an alias key, reads each middle segment as a
                // property of the current object, and stops at the last segment. That last segment
                // is only recorded as the property name, not read. Example: "p1:NewSpouse:Wages"
                // targets the object in p1's NewSpouse property, with the name "Wages". A
                // one-segment id sets only the name, leaves the target null and returns null.
                List<DmidDesciptor.DmidInfo> parts = new List<DmidDesciptor.DmidInfo>(id.DmidInfoPath);

                // if first char is a *, don't evaluate as property... comment it out.
                if (parts[0].Name[0] != '*')
                {
                    foreach (DmidDesciptor.DmidInfo item in parts)
                    {
                        string name = item.Name;

                        // A segment starting with '$' is replaced by the string stored under that
                        // key in the alias map before it is used.
                        if (name[0] == '$')
                        {
                            name = (string)mAliasMap[name];
                        }

                        // find last entry... get the property name, index if any, and the target object
                        if (item == parts[parts.Count - 1])
                        {
                            propName = name;
                            propIndex = item.Index;
                            break;
                        }

                        if (item == parts[0])
                        {
                            // A first segment that is not an alias key throws. The catch below
                            // logs it and returns null.
                            tgtObj = mAliasMap[name];
                        }
                        else
                        {
                            // start digging down the hierarchy to exercise the targetted object
                            PropertyInfo pi = tgtObj.GetType().GetProperty(name);

                            if (pi != null)
                            {
                                object[] index = null;

                                if (item.Index != null && item.Index != "")
                                {
                                    // For generic collection types the bracketed index is turned
                                    // into the element key. Child and Partner ids are looked up in
                                    // the case's AllChildren and AllPartners. A custom property
                                    // manager takes the raw string, and any other key type is
                                    // converted from the string.
                                    if (pi.ReflectedType.IsGenericType)
                                    {
                                        Type paramType = pi.ReflectedType.GetGenericArguments()[0];

                                        if (paramType == typeof(Child))
                                        {
                                            Child child = mModel.SupportCase.AllChildren[item.Index];
                                            index = new object[] { child };
                                        }
                                        else if (paramType == typeof(Partner))
                                        {
                                            Partner p = mModel.SupportCase.AllPartners[item.Index];
                                            index = new object[] { p };
                                        }
                                        else
                                        {
                                            if (tgtObj.GetType() == typeof(CustomPropertyManager<decimal>))
                                            {
                                                // Custom property
                                                index = new object[] { item.Index };
                                            }
                                            else
                                            {
                                                index = new object[] { Convert.ChangeType(item.Index, paramType) };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // list property?
                                        ParameterInfo[] indexParams = pi.GetIndexParameters();

                                        if (indexParams[0].ParameterType == typeof(string))
                                        {
                                            index = new object[] { item.Index };
                                        }
                                        else
                                        {
                                            // Otherwise assume it is an int.
                                            index = new object[] { int.Parse(item.Index) };
                                        }
                                    }
                                }
                                // A null value here makes the next segment's GetType throw. The
                                // catch then returns null for the whole id.
                                tgtObj = pi.GetValue(tgtObj, index);
                            }
                            else
                            {
                                mLogger.Error("Invalid descriptor {0}: cannot resolve {1}.", id.Descriptor, name);
                            }
                        }
                    }

                    // An ObjectProperty is built only for a non-null target. Callers decide what
                    // to do with a property name that does not exist on it.
                    if (tgtObj != null)
                    {
                        op = new ObjectProperty(tgtObj, propName);
                    }
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while getting property value: {0} {1}", e.Message, e.StackTrace);
                return null;
            }
            return op;
        }

        /// <summary>
        /// Returns the table's own array, not a copy, or an empty array for names with no entry.
        /// Callers only read it through AddRange.
        /// </summary>
        protected static string[] getPartnerSideEffects(string propName)
        {
            // need to return both partners param
            string[] idList = new string[] { };

            if (PartnerPropertyDependencies.ContainsKey(propName))
            {
                idList = PartnerPropertyDependencies[propName];
            }

            return idList;
        }

        /// <summary>
        /// Create a json object for a corresponding to the side effects of a property 
        /// setting change.
        /// 
        /// The side effects will include the modified property, if it has a side effect,
        /// the properties dependent on that property.  In addition, other properties that might be impacted
        /// by that property chain will be included.
        /// 
        /// Possible side effects are stored in the global PartnerPropertyDependencies, wher a map between dmid
        /// properties and their possible side-effects are stored.
        /// </summary>
        /// <param name="dmid">DmidDescriptor instance containing the modified property information.</param>
        /// <param name="changed">boolean property determines whether or not the result of the property set
        /// changed any values of the model (not just properties with a side-effect).</param>
        /// <returns>A JSON object string containing the results of the input side-effect.</returns>
        protected string createInputSideEffectJson(DmidDesciptor dmid, bool changed, bool recalc)
        {
            // The changed id is appended when the dependency walk did not already list it, so the
            // view always receives the input's own new value.
            var sideEffects = getSideEffects(dmid, new List<string>());

            if (!sideEffects.Contains(dmid.Descriptor))
            {
                sideEffects.Add(dmid.Descriptor);
            }

            return createInputSideEffectJson(sideEffects, changed, recalc);
        }

        protected string createInputSideEffectJson(string sideEffect, bool changed, bool recalc)
        {
            var sideEffects = new List<string>();
            sideEffects.Add(sideEffect);
            return createInputSideEffectJson(sideEffects, changed, recalc);
        }

        /// <summary>
        /// Ids starting with "::" are markers and get an empty value. Every other id gets its
        /// current formatted value, and ids that do not resolve are written with an empty string.
        /// </summary>
        protected string createInputSideEffectJson(List<string> sideEffects, bool changed, bool recalc)
        {
            JsonWriter jw = new JsonWriter();

            jw.WriteObjectStart();
            jw.WriteProperty("changed", changed);
            jw.WriteProperty("recalcRequired", recalc);
            jw.WritePropertyName("sideEffects");
            jw.WriteObjectStart();

            foreach (string id in sideEffects)
            {
                // side effects beginning with "::" are not actually dmids... it's simply a comment.
                string val = id.StartsWith("::") ? "" : getDmidValueStr(id);
                if (val != null)
                {
                    jw.WriteProperty(id, val);
                }
            }
            jw.WriteObjectEnd();
            jw.WriteObjectEnd();

            return jw.ToString();
        }

        /// <summary>
        /// Enums offer their names. Other properties need an OptionsListAttribute naming a
        /// List&lt;string&gt; property on the same target object. Any other property returns null,
        /// and togglePropertyValue's options branch then throws and is caught by its public caller.
        /// </summary>
        public string[] getPropertyOptions(object targetObj, PropertyInfo pi)
        {
            string[] options = null;
            if (pi.PropertyType.IsEnum)
            {
                options = EnumUtil.GetNames(pi);
            }
            else
            {
                object[] attribs = pi.GetCustomAttributes(typeof(OptionsListAttribute), true);
                if (attribs.Length > 0)
                {
                    OptionsListAttribute optsAttrib = (OptionsListAttribute)attribs[0];

                    // look up appropriate property, use as values
                    PropertyInfo valsPi = targetObj.GetType().GetProperty(optsAttrib.mOptionsListProp);
                    var list = (List<string>)valsPi.GetValue(targetObj, null);
                    options = list.ToArray();
                }
            }
            return options;
        }

        public string[] getDmidOptions(string dmid)
        {
            string[] options = null;

            var item = DmidDesciptor.Parse(dmid);

            // return object and property...
            ObjectProperty op = getObjectProperty(item);

            if (op != null)
            {
                options = getPropertyOptions(op.TargetObject, op.Property);
            }

            return options;
        }

        /// <summary>
        /// Takes a comma-separated id list, trims each id and drops empty entries, so "a,,b" yields
        /// two entries. The result has the shape
        /// {id:{"selected":..,"options":[..],"success":true}}, with success false for ids that do
        /// not resolve. The selected value is read without the id's index.
        /// </summary>
        public string getOptions(string idList)
        {
            StringBuilder optsJson = new StringBuilder();
            JsonWriter jsonWriter = new JsonWriter(optsJson);
            jsonWriter.PrettyPrint = true;

            jsonWriter.WriteObjectStart();

            try
            {
                foreach (var dmid in idList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string id = dmid.Trim();

                    jsonWriter.WritePropertyName(id);

                    // return object and property...

                    var item = DmidDesciptor.Parse(id);
                    ObjectProperty op = getObjectProperty(item);

                    jsonWriter.WriteObjectStart();
                    if (op != null)
                    {
                        string val = getPropertyValueStr(op.TargetObject, item.Property.Name);
                        jsonWriter.WriteProperty("selected", val);

                        jsonWriter.WritePropertyName("options");

                        var options = getPropertyOptions(op.TargetObject, op.Property);

                        try
                        {
                            jsonWriter.WriteArrayStart();
                            foreach (string opt in options)
                            {
                                jsonWriter.Write(opt);
                            }
                            jsonWriter.WriteArrayEnd();
                            jsonWriter.WriteProperty("success", true);
                        }
                        catch (Exception e)
                        {
                            mLogger.Error("Error converting results to JSON: {0}: {1}", e.Message, e.StackTrace);
                            throw;
                        }
                    }
                    else
                    {
                        jsonWriter.WriteProperty("success", false);
                    }

                    jsonWriter.WriteObjectEnd();
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Error converting results to JSON: {0}: {1}", e.Message, e.StackTrace);
                throw;
            }
            finally
            {
                // The root object is closed even when an error is rethrown, but the text is
                // returned only on success.
                jsonWriter.WriteObjectEnd();
            }
            return optsJson.ToString();
        }

        public virtual void AddView(Control htmlView)
        {
            AddView(htmlView, null, "main.html");
        }

        public virtual void AddView(Control htmlView, string htmlPageName)
        {
            AddView(htmlView, null, htmlPageName);            
        }

        /// <summary>
        /// A null view name is allowed. Titles are refreshed after every add so the new view is
        /// labelled at once.
        /// </summary>
        public virtual void AddView(Control htmlView, string viewName, string htmlPageName)
        {
            mViews[htmlView] = new ViewMeta(htmlView, viewName, htmlPageName);
            UpdateViewTitles();
        }

        public virtual void RemoveView(Control htmlView)
        {
            mViews.Remove(htmlView);
        }

        public virtual void CloseAllViews()
        {}

        public virtual void CloseChildViews()
        { }

        /// <summary>
        /// Asks to save only when the case changed since the last save and can be saved (not after
        /// the evaluation). The default button is Cancel. The method returns false when the user
        /// cancels or the chosen save fails, and true when there were no changes or the user chose
        /// No.
        /// </summary>
        protected bool confirmSaveCase()
        {
            bool retVal = true;
            if (Model.ModifiedSinceSave && !dissomaster.DmApp.Global.InReportViewOnlyMode)
            {
                string message = "Do you want to save " + getCaseFilenameOrNewCase() + "?";
                // The third button, Cancel, is the default, so pressing Enter does not save or
                // discard.
                DialogResult result = MessageBox.Show(message,
                    "Save file confirmation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button3);

                switch (result)
                {
                    case DialogResult.No:
                        // do nothing. Continue.
                        break;

                    case DialogResult.Yes:
                        retVal = SaveCase();
                        break;

                    case DialogResult.Cancel:
                        retVal = false;
                        break;

                    default:
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// commit runs first so a subclass can push pending edits into the model before it is
        /// written. With no stored path the user is asked for one.
        /// </summary>
        public virtual bool SaveCase()
        {
            string filepath = CaseFilePath;

            commit();

            if (filepath != null && filepath.Length > 0)
            {
                return SaveCase(filepath);
            }
            else
            {
                return SaveCaseAs();
            }
        }

        public bool SaveCase(string filename)
        {
            bool retVal = false;
            // In report-only mode nothing is written and the save reports failure.
            if (dissomaster.DmApp.Global.InReportViewOnlyMode)
            {
                // after the evaluation a case is looked at and reported, not written
                return false;
            }

            FileStream outFs = null;

            try
            {
                // FileMode.Create replaces any existing file of that name.
                outFs = new FileStream(filename, FileMode.Create, FileAccess.Write);

                CaseXmlWriter xmlWriter = new CaseXmlWriter(outFs);
                xmlWriter.WriteCase(Model.SupportCase);

                // CaseFilePath is assigned only after the case was written. Its setter also
                // refreshes the report generator and titles, and the modified flag is cleared so
                // confirmSaveCase stops asking.
                CaseFilePath = filename;
                retVal = true;

                Model.ModifiedSinceSave = false;
                UpdateViewTitles();

                ((dissomaster.frmMain)mMainForm).UpdateMainWindowTitle(this, null);

                UpdateRecentFiles(filename);
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while trying to save a case to {0}: {1}\n{2}", filename, e.Message, e.StackTrace);
                MessageBox.Show("Error saving file: " + e.Message);
                retVal = false;
            }
            finally
            {
                // The stream is closed on both success and failure.
                if (outFs != null)
                {
                    outFs.Close();
                }
            }
            return retVal;
        }

        protected virtual void UpdateRecentFiles(String filepath)
        {}

        /// <summary>
        /// Saves the current case to a filename specified by the user.
        /// </summary>
        /// <returns>true if the user saved the case, false if the user cancelled saving the case.</returns>
        public bool SaveCaseAs()
        {
            bool retVal = false;
            try
            {
                string curfilename = CaseName;
                if (curfilename != null && curfilename.Length > 0)
                {
                    mSaveFileDlg.FileName = curfilename;
                }
                else
                {
                    mSaveFileDlg.FileName = "";
                }

                mSaveFileDlg.DefaultExt = DM_FILE_EXTENSION;
                mSaveFileDlg.Filter = String.Format("DissoMaster files|*{0}|All files|*.*", DM_FILE_EXTENSION);
                if (mSaveFileDlg.ShowDialog() == DialogResult.OK)
                {
                    retVal = SaveCase(mSaveFileDlg.FileName);
                }
            }
            catch (Exception e)
            {
                retVal = false;
                MessageBox.Show("Error saving file: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retVal;
        }

        /// <summary>
        /// Unlike CaseName this keeps the extension, and it falls back to "[new case]" for an
        /// unsaved case.
        /// </summary>
        private string getCaseFilenameOrNewCase()
        {
            string filePath = CaseFilePath;
            string filename = "[new case]";
            if (filePath != null && filePath != "")
            {
                filename = Path.GetFileName(filePath);
            }

            return filename;
        }

        public virtual void UpdateViewTitles()
        {
        }

        /// <summary>
        /// Getter: the file name without its extension, or null for an unsaved case. Setter: keeps
        /// the directory and appends ".dm", so "C:\cases\a.dm" renamed to "b" becomes
        /// "C:\cases\b.dm". It writes the field directly, so unlike CaseFilePath it refreshes
        /// titles but does not call UpdateReportGenerator.
        /// </summary>
        public virtual string CaseName 
        {
            get
            {
                if (mCaseFilePath != null && mCaseFilePath != "")
                {
                    return Path.GetFileNameWithoutExtension(mCaseFilePath);
                }
                return null;
            }
            set
            {
                mCaseFilePath = Path.Combine(Path.GetDirectoryName(mCaseFilePath), value) + DM_FILE_EXTENSION;
                UpdateViewTitles();
            }
        }

        public virtual void commit()
        {
        }

        /// <summary>
        /// Every path change refreshes the report generator first and then the view titles.
        /// </summary>
        public string CaseFilePath
        {
            get { return mCaseFilePath; }
            set
            { 
                mCaseFilePath = value;
                UpdateReportGenerator();
                UpdateViewTitles();
            }
        }

        // Override me! child class specific
        protected virtual void UpdateReportGenerator()
        {}

        protected virtual void updateJurisdictionUrl()
        {}

        /// <summary>
        /// The getter reads the active module's default skin. The setter ignores its value here, so
        /// setTheme changes nothing unless a subclass overrides it.
        /// </summary>
        public virtual string CurrentTheme
        {
            get
            {
                return mModel.ActiveModule.DefaultSkin;
            }
            set
            {
            }
        }

        public void setTheme(string theme)
        {
            CurrentTheme = theme;
        }

        public string getTheme()
        {
            return CurrentTheme;
        }

        /// <summary>
        /// Resets only the settings part of the case from the shipped defaults.
        /// clearToShippedDefaultCase replaces the whole case instead.
        /// </summary>
        public virtual void restoreShippedDefaultSettings()
        {
            mModel.restoreSettings(CaseModel.DefaultCase);
        }

        public virtual void clearToShippedDefaultCase()
        {
            mModel.SetShippedDefaultCase();
        }

        /// <summary>
        /// Uses the effective default case, presumably any user default rather than the shipped
        /// one, for settings only. clearToDefaultCase replaces the whole case.
        /// </summary>
        public virtual void restoreDefaultSettings()
        {
            mModel.restoreSettings(CaseModel.EffectiveDefaultCase);
        }

        public virtual void clearToDefaultCase()
        {
            mModel.SetDefaultCase();
        }
        
        /// <summary>
        /// May be called on the calculation's thread. Invoke blocks that thread until
        /// onCalcComplete has run on the UI thread.
        /// </summary>
        public virtual void onAsyncCalcComplete()
        {
            if (mMainForm.InvokeRequired)
            {
                mMainForm.Invoke(mAsyncCalcCompleted);
            }
            else
            {
                onCalcComplete();
            }
        }

        /// <summary>
        /// Clears the model's needs-calculation flag and refreshes titles. Subclasses extend this
        /// to update their results.
        /// </summary>
        protected virtual void onCalcComplete()
        {
            mModel.ModifiedSinceCalculation = false;
            UpdateViewTitles();
        }

        /// <summary>
        /// Always returns "". In asynchronous mode it returns before the results exist, and
        /// completion arrives through onAsyncCalcComplete.
        /// </summary>
        public virtual string calculate()
        {
            if (AsynchronousCalculations)
            {
                mModel.AsyncCalculate(onAsyncCalcComplete);
            }
            else
            {
                mModel.Calculate();
                onCalcComplete();
            }

            return "";
        }

        /// <summary>
        /// Results are rounded and expressed in the case's current display period.
        /// </summary>
        public string getResultsAsJson()
        {
            SupportResultsToolkit toolkit = new SupportResultsToolkit();
            toolkit.Round = true;

            toolkit.TimePeriod = mModel.SupportCase.DisplayPeriod;
            return toolkit.toJson(mModel.SupportCase, mModel.Results, mModel.OptimizedResults);
        }

        /// <summary>
        /// Each of these setters writes straight to the SupportCase and then marks the case
        /// modified with a recalculation request.
        /// </summary>
        public virtual bool IncludeSs
        {
            get { return mModel.SupportCase.IncludeSpousalSupport; }
            set
            {
                mModel.SupportCase.IncludeSpousalSupport = value;
                NotifyCaseModified();
            }
        }

        public virtual bool IncludeCs
        {
            get { return mModel.SupportCase.IncludeChildSupport; }
            set
            {
                mModel.SupportCase.IncludeChildSupport = value;
                NotifyCaseModified();
            }
        }

        public virtual void ToggleRDP()
        {
            mModel.SupportCase.IsRdp = !mModel.SupportCase.IsRdp;
            NotifyCaseModified();
        }

        /// <summary>
        /// The getter converts the stored method to text through the calculator. The setter assigns
        /// the text to the SupportCase property as given.
        /// </summary>
        public virtual string SpousalSupportMethod
        {
            get { return GdlSupportCalculator.getSpousalSupportMethodAsString(mModel.SupportCase.SpousalSupportMethod); }
            set
            {
                mModel.SupportCase.SpousalSupportMethod = value;
                NotifyCaseModified();
            }
        }


        public virtual int Year
        {
            get { return mModel.SupportCase.Year; }
            set
            {
                mModel.SupportCase.Year = value;
                NotifyCaseModified();
            }
        }

        /// <summary>
        /// Monthly becomes Yearly and any other period becomes Monthly. The DisplayPeriod setter
        /// then marks the case modified.
        /// </summary>
        public virtual void ToggleDisplayPeriod()
        {
            DisplayPeriod = (DisplayPeriod == TimePeriod.Monthly ? TimePeriod.Yearly : TimePeriod.Monthly);
        }

        public virtual TimePeriod DisplayPeriod
        {
            get { return mModel.SupportCase.DisplayPeriod; }
            set
            {
                mModel.SupportCase.DisplayPeriod = value;
                NotifyCaseModified();
            }
        }

        /// <summary>
        /// Sets this partner's federal status, then adjusts the other partner to a compatible
        /// status before the change is reported.
        /// </summary>
        public virtual void SetFilingStatus(PartnerComposite p, FilingStatus fs)
        {
            p.RawFilingStatus = fs;
            setCompatiblePartnerFilingStatus(p);
            NotifyCaseModified();
        }

        public virtual void SetFilingStatus(PartnerComposite p, FilingStatus fs, MfjType mfjType)
        {
            p.RawFilingStatus = fs;
            p.MfjType = mfjType;
            setCompatiblePartnerFilingStatus(p);
            NotifyCaseModified();
        }

        /// <summary>
        /// Automatically sets SplitFilingStatus option if not set.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="fs"></param>
        public virtual void SetStateFilingStatus(PartnerComposite p, FilingStatus fs)
        {
            // Choosing a state status switches this partner to a separate state status, and
            // setCompatiblePartnerStateFilingStatus does the same for the other partner.
            p.SplitFilingStatus = true;
            p.RawStateFilingStatus = fs;
            setCompatiblePartnerStateFilingStatus(p);
            NotifyCaseModified();
        }

        /// <summary>
        /// Automatically sets SplitFilingStatus option if not set.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="fs"></param>
        /// <param name="mfjType"></param>
        public virtual void SetStateFilingStatus(PartnerComposite p, FilingStatus fs, MfjType mfjType)
        {
            p.SplitFilingStatus = true;
            p.RawStateFilingStatus = fs;
            p.StateMfjType = mfjType;
            setCompatiblePartnerStateFilingStatus(p);
            NotifyCaseModified();
        }

        /// <summary>
        /// Starts from the other partner's current status and MFJ type. TaxUtil adjusts them by ref
        /// against this partner's values, and the results are written back. This method does not
        /// mark the case modified, so its callers do.
        /// </summary>
        protected void setCompatiblePartnerFilingStatus(PartnerComposite p)
        {
            PartnerComposite op = p.SupportPartner;
            FilingStatus newFs = op.RawFilingStatus;
            MfjType newMfjType = op.MfjType;

            TaxUtil.GetCompatibleFilingStatus(p.RawFilingStatus, p.MfjType, ref newFs, ref newMfjType);

            op.RawFilingStatus = newFs;
            op.MfjType = newMfjType;
        }

        /// <summary>
        /// Mirrors setCompatiblePartnerFilingStatus for the state status. The other partner is
        /// forced to split first, so its state fields are the ones in use.
        /// </summary>
        protected void setCompatiblePartnerStateFilingStatus(PartnerComposite p)
        {
            PartnerComposite op = p.SupportPartner;

            // force the other partner state filing status to also be split
            op.SplitFilingStatus = true;

            FilingStatus newFs = op.RawStateFilingStatus;
            MfjType newMfjType = op.StateMfjType;

            TaxUtil.GetCompatibleFilingStatus(p.RawStateFilingStatus, p.StateMfjType, ref newFs, ref newMfjType);

            op.RawStateFilingStatus = newFs;
            op.StateMfjType = newMfjType;
        }

        /// <summary>
        /// Only this partner's split flag is cleared. The other partner keeps its own setting.
        /// </summary>
        public virtual void SetUseFedFilingStatus(PartnerComposite p)
        {
            p.SplitFilingStatus = false;
            NotifyCaseModified();
        }

        /// <summary>
        /// Assigning a composite here does not refresh the alias map, which keeps pointing into the
        /// composite initSupportCase built.
        /// </summary>
        public SupportCaseComposite CaseComposite {
            get { return mCaseComposite; }
            set { mCaseComposite = value; }
        }

        public static string CreatePartnerId(PropertyInfo pi)
        {
            return CreatePartnerId(null, pi);
        }

        public static string CreatePartnerId(PropertyInfo pi, int qualifier)
        {
            return CreatePartnerId(null, pi, qualifier);
        }

        /// <summary>
        /// Builds "gl:p{Id}:{PropertyName}". Example: partner Id "1" and property Wages give
        /// "gl:p1:Wages", and a null partner gives "gl:p:Wages".
        /// </summary>
        public static string CreatePartnerId(Partner p, PropertyInfo pi)
        {
            StringBuilder partnerId = new StringBuilder("gl", 64);
            if (p != null)
            {
                partnerId.AppendFormat(":p{0}", p.Id);
            }
            else
            {
                partnerId.Append(":p");
            }
            if (pi != null)
            {
                partnerId.AppendFormat(":{0}", pi.Name);
            }
            return partnerId.ToString();
        }
        /// <summary>
        /// Same as the two-argument form with "#" and the qualifier appended. Example:
        /// "gl:p1:Wages#2".
        /// </summary>
        public static string CreatePartnerId(Partner p, PropertyInfo pi, int qualifier)
        {
            StringBuilder partnerId = new StringBuilder("gl", 64);
            if (p != null)
            {
                partnerId.AppendFormat(":p{0}", p.Id);
            }
            else
            {
                partnerId.Append(":p");
            }
            if (pi != null)
            {
                partnerId.AppendFormat(":{0}", pi.Name);
            }
            partnerId.AppendFormat("#{0}", qualifier);
            return partnerId.ToString();
        }

        /// <summary>
        /// Parameterless callback type, used both for the model's asynchronous completion and for
        /// Invoke onto the UI thread.
        /// </summary>
        public delegate void AsyncCalcCompleted();
    }
}
