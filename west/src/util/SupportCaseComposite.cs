/*
 * Wraps a SupportCase so the case can be edited: nearly every property reads from or writes
 * straight to the wrapped case, so setting a value here changes the case itself. The constructor
 * builds one PartnerComposite for each partner of the primary relationship. It keeps them in a
 * Partner-keyed dictionary and in a two-slot array ordered Partner1, Partner2, which p1, p2,
 * Petitioner and Respondent all read. Child composites are made fresh on each access, while adding
 * and removing children goes to the relationships that own them. CaseReportComposite extends this
 * with a CaseModel, exposing calculated results, payor names and per-partner report composites
 * keyed by partner Id.
 */
using System;
using System.Collections.Generic;

using west;
using west.support;
using west.geopoli.ca;
using west.familysupport;
using west.support.timeshare;

using west.util;
using west.support.state;
using west.reports;

using LitJson;

namespace west.util {
	public class SupportCaseComposite : CompositeBase {
	    private bool mOverwriteKidsWhenIncreasingHsFactor = true;
	    public bool OverwriteKidsWhenIncreasingHsFactor {
	        get { return this.mOverwriteKidsWhenIncreasingHsFactor; }
	        set { this.mOverwriteKidsWhenIncreasingHsFactor = value; }
	    }
	    
	    // the underlying SupportCase object
        protected west.support.SupportCase mCase = null;
        /// <summary>
        /// TargetPeriod, DisplayPeriod and toggleDisplayPeriod all act on the same
        /// mCase.DisplayPeriod, so a change through one is visible through the others.
        /// </summary>
        public override TimePeriod TargetPeriod { 
            get { return mCase.DisplayPeriod; }
            set { mCase.DisplayPeriod = value; }
        }
        public void toggleDisplayPeriod() {
            this.mCase.toggleDisplayPeriod();
        }
        protected override bool RoundFiguresToDollar { get { return mCase.RoundFiguresToDollar; } }
        public west.support.SupportCase SupportCase { get { return mCase; } }
        
        protected PartnerComposite[] mPartners = null;
        /// <summary>
        /// Keyed by the Partner object itself, unlike the Id-keyed report dictionary in
        /// CaseReportComposite; PetitionerData, RespondentData and PrimaryClient look partners up
        /// here.
        /// </summary>
        protected Dictionary<Partner,PartnerComposite> mPartnerData = new Dictionary<Partner, PartnerComposite>();
        
        // constructor
        public SupportCaseComposite(SupportCase suppCase) {
            mCase = suppCase;
            // One composite per partner, built once and reused for the life of this object, so a
            // partner added to the relationship later gets no entry.
            foreach (Partner p in mCase.PrimaryRelationship.Partners) {
                mPartnerData[p] = new PartnerComposite(p, this);
            }
            // Fixes slot 0 as Partner1 and slot 1 as Partner2; both must have been among Partners
            // above, or the dictionary lookup throws KeyNotFoundException.
            mPartners = new PartnerComposite[] { mPartnerData[mCase.PrimaryRelationship.Partner1], mPartnerData[mCase.PrimaryRelationship.Partner2] };
        }
        
        public Dictionary<Partner, PartnerComposite> PartnerData { get { return mPartnerData; } }
        
        // all composites
        public PartnerComposite[] Partners { get { return this.mPartners; } }
        
        public Dictionary<string, ChildComposite> Children {
            get {
                // A new dictionary and new ChildComposite objects are built on every read, so an
                // earlier result does not reflect later adds or removes. Only the primary
                // relationship's ChildArray is included, keyed by Id, and a repeated Id keeps the
                // last child.
                Dictionary<string, ChildComposite> kids = new Dictionary<string, ChildComposite>();
                foreach (Child c in mCase.PrimaryRelationship.ChildArray) {
                    kids[c.Id] = new ChildComposite(c, this);
                }
                return kids;
            }
        }
        
        // operations on composites
        public Child AddGuidelineChild() { return AddGuidelineChild(p2.Partner); }
        public Child AddGuidelineChild(PartnerComposite parent) { return AddGuidelineChild(parent.Partner); }
        public Child AddGuidelineChild(Partner parent) {
            // Custodial time is read before AddChild runs. With at least one existing guideline
            // child, the new child copies the parent's time with custodial kids; otherwise it
            // takes ChildSettings.DefaultTimeWithCp. Reading it after AddChild would always see a
            // positive count and never use the default.
            decimal custodialTime = SupportCase.PrimaryRelationship.Children.Count > 0 ? SupportCase.GetCustodialTimeForCustodialKids(parent) : ChildSettings.DefaultTimeWithCp;
            Child k = SupportCase.PrimaryRelationship.AddChild();
            // The settings entry for the new child is cast to ChildSettings; any other settings
            // type there throws InvalidCastException.
            ChildSettings kidSettings = (ChildSettings)SupportCase.ChildSettings[k];
            kidSettings.Custodian = parent;
            kidSettings.CustodialTime = custodialTime;
            return k;
        }
        public Child AddHardshipChild(PartnerComposite parent) { return AddHardshipChild(parent.Partner); }
        public Child AddHardshipChild(Partner parent) {
            // let's just assume that people will mostly have one parent and the focused parent will have one kid
            Child k = parent.NewRelationship.AddChild();
            SupportCase.ChildSettings[k].Custodian = parent;
            return k;
        }
        public void RemoveChild(ChildComposite kid) { RemoveChild(kid.Child); }
        public void RemoveChild(Child kid) {
            // Removes through the child's own Parents relationship, so the same call works for
            // guideline and hardship children.
            west.PersonalRelationship pr = kid.Parents;
            pr.RemoveChild(kid);
        }
        public bool IsGuidelineChild(ChildComposite k) { return SupportCase.PrimaryRelationship.Children.ContainsKey(k.Id); }
        /// <summary>
        /// Any child whose Id is not in the primary relationship's Children counts as hardship,
        /// including an Id that matches no child at all.
        /// </summary>
        public bool IsHardshipChild(ChildComposite k) { return ! IsGuidelineChild(k); }
        
        /// <summary>
        /// IndexerName renames the indexer to Kids for reflection and other .NET languages; C#
        /// callers still write composite[id]. It looks up mCase.AllChildren rather than the primary
        /// relationship and returns a new ChildComposite each time.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Kids")]
        public ChildComposite this[string kidId] { get { return new ChildComposite(mCase.AllChildren[kidId], this); } }
        
        protected internal west.PersonalRelationship cpl { get { return mCase.PrimaryRelationship; } }
        
        /// <summary>
        /// Compares mCase.Petitioner with p1's partner using !=; whenever they differ, including
        /// when no petitioner is set, p2 is returned.
        /// </summary>
        public PartnerComposite Petitioner { get { return mCase.Petitioner != p1.Partner ? p2 : p1; } }
        /// <summary>
        /// The respondent is whichever partner the primary relationship pairs with the petitioner
        /// composite chosen above.
        /// </summary>
        public PartnerComposite Respondent { get { return GetSupportPartner(Petitioner); } }
        // legacy
        public PartnerComposite P { get { return Petitioner; } }
        public PartnerComposite R { get { return Respondent; } }
        public PartnerComposite p1 { get { return mPartners[0]; } }
        public PartnerComposite p2 { get { return mPartners[1]; } }
        
        public PartnerComposite GetSupportPartner( PartnerComposite p ) {
            // Finds the other partner through the relationship, then matches it to a composite by
            // Id rather than by reference; returns null when no composite has that Id.
            Partner supportPartner = mCase.PrimaryRelationship.GetMyPartner(p.Partner);
            foreach (PartnerComposite pp in Partners) {
                if (supportPartner.Id == pp.Partner.Id) return pp;
            }
            return null;
        }
        
        public PartnerComposite GetByNameOrRole(string nameOrRole) {
            // Case-insensitive match against each partner's NameOrRole as the case reports it. p1
            // is tried first, so if both partners share a name p1 wins, and no match gives null.
            if (String.Compare(nameOrRole, mCase.NameOrRole(p1.Partner),true) == 0) { return p1; }
            if (String.Compare(nameOrRole, mCase.NameOrRole(p2.Partner),true) == 0) { return p2; }
            return null;
        }
        
        public CourtInfo CourtInfo { get { return mCase.CourtInfo; } set { mCase.CourtInfo = value; } }
        public Attorney Attorney { get { return mCase.Attorney; } }
        public Attorney OpposingAttorney { get { return mCase.OpposingAttorney; } }
        
        /// <summary>
        /// Order is p1 then p2; GetByNameOrRole maps these strings back to partners, and
        /// PayorOptions reuses this list.
        /// </summary>
        public List<string> PartnerOptions { get { return new List<string>() { this.p1.NameOrRole, this.p2.NameOrRole }; } }

        //! @property Year
        [OptionsList("Years")]
        public int Year {
            get { return mCase.Year; }
            set { mCase.Year = value; }
        }
        /// <summary>
        /// Backs the OptionsList on Year; the Year setter itself does not check the value against
        /// it.
        /// </summary>
        public List<string> Years { get { return this.mCase.Years; } }
        
        //displayPeriod
        public TimePeriod DisplayPeriod {
            get { return this.mCase.DisplayPeriod; }
            set { this.mCase.DisplayPeriod = value; }
        }
        public string LcDisplayPeriod { get { return this.mCase.DisplayPeriod.ToString().ToLower(); } }
        
        
        // tracked settings
        [DmTrackSetting("Jurisdiction")]
        public west.tax.Jurisdiction Jurisdiction {
            get { return mCase.Jurisdiction; }
            set { mCase.Jurisdiction = value; }
        }

        public CustomPropertyManager<object> CustomSettings { get { return mCase.CustomSettings; } }
        
        public bool IncludeChildCare {
            get { return mCase.IncludeChildCare; }
            set { mCase.IncludeChildCare = value; }
        }
        
        public bool IncludeChildSupport {
            get { return mCase.IncludeChildSupport; }
            set { mCase.IncludeChildSupport = value; }
        }
        
        /// <summary>
        /// Amounts pass through display on read and normalize on write, both from CompositeBase, so
        /// each such getter and setter form a pair and should be changed together.
        /// </summary>
        public decimal UserDefinedChildSupportPayment {
            get { return this.display(mCase.UserDefinedChildSupportPayment); }
            set { mCase.UserDefinedChildSupportPayment = this.normalize(value); }
        }
        
        public Partner UserDefinedChildSupportPayer {
            get { return mCase.UserDefinedChildSupportPayer; }
            set { mCase.UserDefinedChildSupportPayer = value; }
        }
        
        /// <summary>
        /// Built fresh around this composite on each read.
        /// </summary>
        public UserCsPaymentComposite PrescribedCs { get { return new UserCsPaymentComposite(this); } }
        
        
        public bool IncludeSpousalSupport {
            get { return mCase.IncludeSpousalSupport; }
            set { mCase.IncludeSpousalSupport = value; }
        }        
        
        public decimal UserDefinedSpousalSupportPayment {
            get { return this.display(mCase.UserDefinedSpousalSupportPayment); }
            set { mCase.UserDefinedSpousalSupportPayment = this.normalize(value); }
        }
        
        public Partner UserDefinedSpousalSupportPayer {
            get { return mCase.UserDefinedSpousalSupportPayer; }
            set { mCase.UserDefinedSpousalSupportPayer = value; }
        }
        
        public UserSsPaymentComposite PrescribedSs { get { return new UserSsPaymentComposite(this); } }
        
        public decimal SsFloatAdjIterThreshold {
            get { return this.mCase.SsFloatAdjIterThreshold; }
            set { mCase.SsFloatAdjIterThreshold = value; }
        }
        
        [DmTrackSetting("Child Care Method")]
        public ChildCareMethod ChildCareMethod {
            get { return mCase.ChildCareMethod; }
            set { mCase.ChildCareMethod = value; }
        }        
        
        [DmTrackSetting("Child Support Method")]
        public ChildSupportMethod ChildSupportMethod {
            get { return mCase.ChildSupportMethod; }
            set { mCase.ChildSupportMethod = value; }
        }
        
        public ChildSupportLirAdjustment ChildSupportLirAdjustment {
            get { return mCase.ChildSupportLirAdjustment; }
            set { mCase.ChildSupportLirAdjustment = value; }
        }
        
        [DmTrackSetting("User-defined LIR")]
        public decimal LowIncomeThreshold {
            get { return this.display(mCase.CustomLIR); }
            set { mCase.CustomLIR = this.normalize(value); }
        }

        [DmTrackSetting("Use statutory LIR")]
        public bool UseCalculatedLir {
            get { return mCase.UseCalculatedLir; }
            set { mCase.UseCalculatedLir = value; }
        }
        
        [DmTrackSetting("Use adjusted guideline net income for child support formula")]
        public bool UseAdjustedGlnForCsFormula {
            get { return mCase.UseAdjustedGlnForCsFormula; }
            set { mCase.UseAdjustedGlnForCsFormula = value; }
        }

        [DmTrackSetting("Deduct child support from hardship deduction")]
        public bool DeductChildSupportFromHardship {
            get { return mCase.DeductChildSupportFromHardship; }
            set { mCase.DeductChildSupportFromHardship = value; }
        }
        
        
        [OptionsList("SpousalSupportMethods")]
        public string SpousalSupportMethod {
            get { return mCase.SpousalSupportMethod; }
            set { mCase.SpousalSupportMethod = value; }
        }
        
        public List<string> SpousalSupportMethods { get { return mCase.SpousalSupportMethods; } }
        
        [DmTrackSetting("SS adjustment")]
        public SSAdjustmentMethod SSAdjustmentMethod {
            get { return mCase.SSAdjustmentMethod; }
            set { mCase.SSAdjustmentMethod = value; }
        }
        
        [DmTrackSetting("Adjustment to spousal support for child support")]
        public SSCsAdjustment SSCsAdjustment {
            get { return mCase.SSCsAdjustment; }
            set { mCase.SSCsAdjustment = value; }
        }
        
        
        /// <summary>
        /// Shows the stored fraction as a percentage: a stored 0.4 reads as 40, and setting 40
        /// stores 0.4. The two multiples below use the same scaling.
        /// </summary>
        public decimal CustomSsHeMultiple {
            get { return mCase.CustomSsHeMultiple * 100; }
            set { mCase.CustomSsHeMultiple = value / 100; }
        }
        
        public decimal CustomSsLeMultiple {
            get { return mCase.CustomSsLeMultiple * 100; }
            set { mCase.CustomSsLeMultiple = value / 100; }
        }
        
        public decimal CustomSsMultiple {
            get { return mCase.CustomSsMultiple * 100; }
            set { mCase.CustomSsMultiple = value / 100; }
        }
        
        public SSCsAdjustment CustomSsCsAdjustment {
            get { return mCase.CustomSsCsAdjustment; }
            set { mCase.CustomSsCsAdjustment = value; }
        }
        
        [DmTrackSetting("Hardship Method")]
        public HardshipMethod HardshipMethod {
            get { return mCase.HardshipMethod; }
            set { mCase.HardshipMethod = value; }
        }
        
        /// <summary>
        /// Unlike the CustomSs multiples above, this value is passed through unscaled.
        /// </summary>
        [DmTrackSetting("Hardship Match Percentage")]
        public decimal HardshipMatchPercentage {
            get { return mCase.HardshipMatchPercentage; }
            set { mCase.HardshipMatchPercentage = value; }
        }
        
        // timeshareSchedules nav    
        public Dictionary<string, TimeshareSchedule> TimeshareSchedules { get { return mCase.TimeshareSchedules; } }
        /// <summary>
        /// Add and remove go straight to the case, which owns the schedules dictionary returned
        /// above.
        /// </summary>
        public TimeshareSchedule AddTimeshareSchedule() { return mCase.AddTimeshareSchedule(); }
        public void RemoveTimeshareSchedule(TimeshareSchedule sched) { mCase.RemoveTimeshareSchedule(sched); }
        
        
        // family support settings interface
        public FsSettingsComposite FamilySupportSettings { get { return new FsSettingsComposite(this); } }
        
        public bool IsRdp { get { return mCase.IsRdp; } set { mCase.IsRdp = value; } }
        
        
        
        // courtInfo nav
        public List<string> Counties {
            // Built from the Counties enum names on every read; the County setter takes any string
            // and does not check it against this list.
            get { return StringEnumerator<west.geopoli.ca.Counties>.ToList(); }
        }
        
        [OptionsList("Counties")]
        public string County {
            // Reads and writes go through mCase.CourtInfo, so a null CourtInfo throws
            // NullReferenceException here and in CaseNumber.
            get { return mCase.CourtInfo.County; }
            set { mCase.CourtInfo.County = value; }
        }
        
        
        // Petitioner and Respondent nav
        public Partner RawPetitioner { get { return this.mCase.Petitioner; } }
        public Partner RawRespondent { get { return this.mCase.Respondent; } }
        /// <summary>
        /// Direct dictionary lookups on the case's current petitioner and respondent. Unlike
        /// Petitioner above, they throw when that partner is unset (ArgumentNullException) or is
        /// not one of the two partners (KeyNotFoundException).
        /// </summary>
        public PartnerComposite PetitionerData { get { return this.mPartnerData[this.mCase.Petitioner]; } }
        public PartnerComposite RespondentData { get { return this.mPartnerData[this.mCase.Respondent]; } }
        public PartnerSettings P1Settings { get { return (PartnerSettings)this.mCase.P1Settings; } }
        public PartnerSettings P2Settings { get { return (PartnerSettings)this.mCase.P2Settings; } }
        
        public string CaseNumber {
            get { return mCase.CourtInfo.CaseNumber; }
            set { mCase.CourtInfo.CaseNumber = value; }
        }
        public string Notes {
            get { return mCase.Notes; }
            set { mCase.Notes = value; }
        }
        
        /// <summary>
        /// mPartnerData has no null key, so this returns null without a lookup when PrimaryClient
        /// is unset. The null check in PrimaryClientNameOrRole relies on that.
        /// </summary>
        public PartnerComposite PrimaryClient { get { return mCase.PrimaryClient == null ? null : mPartnerData[mCase.PrimaryClient]; } }

        // legal representation
        public LegalRepresentationType LegalRepresentationType { get { return mCase.LegalRepresentationType; } set { mCase.LegalRepresentationType = value; } }

        public Partner RawPrimaryClient {
            get { return mCase.PrimaryClient; }
            set { mCase.PrimaryClient = value; }
        }
        
        public List<string> PayorOptions { get { return this.PartnerOptions; } }        
        /// <summary>
        /// The getter gives null when no primary client is set. The setter resolves the string with
        /// GetByNameOrRole, so an unmatched name clears the primary client rather than leaving it
        /// unchanged.
        /// </summary>
        [OptionsList("PayorOptions")]
        public string PrimaryClientNameOrRole {
            get { return PrimaryClient == null ? null : PrimaryClient.NameOrRole; }
            set {
                PartnerComposite pc = this.GetByNameOrRole(value);
                this.RawPrimaryClient = (pc == null) ? null : pc.Partner;
            }
        }
        
        /// <summary>
        /// Returns midnight at the start of January 1 of the year after Year.
        /// </summary>
        public DateTime LastDayOfTaxYear { get { return new DateTime(this.Year+1,1,1); } }        
	} // SupportCaseComposite
	
	
	// a composite object used for import/export
    //    supports 2 Partners ('p1' and 'p2')
    public class CaseReportComposite : SupportCaseComposite {
        //! @property LicensingAttorney
        public Attorney LicensingAttorney { get { return CaseModel.LicensedAttorney; } }
        /// <summary>
        /// Source of the calculated results and calculators; its SupportCase is the one passed to
        /// the base class.
        /// </summary>
        private CaseModel mCaseModel;
        public CaseModel CaseModel { get { return mCaseModel; } }
        /// <summary>
        /// Created lazily by VariationReportSettings.
        /// </summary>
        private BonusReportSettings mVariationReportSettings;
        
        
        
        // 
        // report sections have both a 'Presumed' value, which is calculated using the default guideline year,
        // and a 'Basic' value, which is specific to the calendar year the case is set to.  These values can be different
        //
        // each of these sets has a 'payor' (the parent who pays the support), and a 'payorData' (which is the composite that
        // is the payor)
        
        // this group already has 'results area' composite
        private Dictionary<string, BasePartnerReportComposite> mPartnerComposite = new Dictionary<string, BasePartnerReportComposite>();
        
        /// <summary>
        /// Report flag held only on this object, not on the case; defaults to true.
        /// </summary>
        private bool mShowCourtFormHeader = true;
        
        public CaseReportComposite(CaseModel model) : base( model.SupportCase ) {
            this.mCaseModel = model;
            
            // initialize court results composites
            foreach (Partner p in this.mCaseModel.SupportCase.PrimaryRelationship.Partners) {
                // Keyed by partner Id, unlike the base class's Partner-keyed mPartnerData; every
                // payor lookup below depends on an entry existing for each partner.
                mPartnerComposite[p.Id] = new GdlPartnerReportComposite(p, this);
            }
        }
        
        // legacy compatabilty stuff
        public BasePartnerReportComposite P1ReportComposite { get { return this.mPartnerComposite[p1.Id]; } }
        public BasePartnerReportComposite P2ReportComposite { get { return this.mPartnerComposite[p2.Id]; } }
        
        // wrappers around the various calculations (for now).
        public IGdlSupportResults GdlResults { get { return mCaseModel.Results; } }
        public IGdlSupportResults OptResults { get { return mCaseModel.OptimizedResults; } }
        
        public GdlResultsReportComposite GdlResultsComposite { get { return new GdlResultsReportComposite(this); } }
        public IOptResultsReportComposite OptResultComposite {
            get { 
                // The T9 tactic selects the optimized-guideline composite; any other tactic gets
                // the family support results composite, built fresh on each read.
                if (mCase.FamilySupportSettings.Tactic == FamilySupportCalculator.Tactic.T9) {
                    return new OptGdlResultsComposite(this);
                } else {
                    return new FsResultsReportComposite(this);
                }
            } 
        }
        
        /// <summary>
        /// Falls back to a role when the name is null or empty; any partner other than the case's
        /// petitioner is labelled Respondent.
        /// </summary>
        protected string getNameOrRole(Partner p) { return (p.Name != null && p.Name != "") ? p.Name : (p == this.SupportCase.Petitioner ? "Petitioner" : "Respondent"); }
        public GdlSupportCalculatorBase GdlCalculator { get { return mCaseModel.GdlCalculator; } }
        /// <summary>
        /// Wraps the model's guideline calculator in a new OptimizingGuidelineCalculator on each
        /// read, so callers never share an instance.
        /// </summary>
        public GdlSupportCalculatorBase OptCalculator { get { return new OptimizingGuidelineCalculator(GdlCalculator); } }
        
        public Dictionary<string, BasePartnerReportComposite> PartnerComposites { get { return this.mPartnerComposite; } }
        /// <summary>
        /// Same Partner1, Partner2 order as the base Partners array.
        /// </summary>
        public BasePartnerReportComposite[] PartnerCompositeList { get { return new BasePartnerReportComposite[] { this.mPartnerComposite[SupportCase.PrimaryRelationship.Partner1.Id], this.mPartnerComposite[SupportCase.PrimaryRelationship.Partner2.Id]}; } }
        public ChildReportComposite[] ChildrenCompositeList {
            get { 
                List<ChildReportComposite> list = new List<ChildReportComposite>();
                foreach (Child k in SupportCase.PrimaryRelationship.ChildArray) {
                    list.Add(new ChildReportComposite(k, this));
                }
                return list.ToArray();
            }
        }
        
        public bool ShowCourtFormHeader {
            get { return this.mShowCourtFormHeader; }
            set { this.mShowCourtFormHeader = value; }
        }
        
        
        /// <summary>
        /// Same children and order as ChildrenCompositeList, but each entry is an
        /// OptChildReportComposite.
        /// </summary>
        public ChildReportComposite[] OptChildrenCompositeList {
            get { 
                List<ChildReportComposite> list = new List<ChildReportComposite>();
                foreach (Child k in SupportCase.PrimaryRelationship.ChildArray) {
                    list.Add(new OptChildReportComposite(k, this));
                }
                return list.ToArray();
            }
        }
        
        
        // presumed guidline child support amount
        public decimal PresumedDue { get { return this.display(this.GdlResults.NetPresumedChildSupport); } }
        /// <summary>
        /// Each result group from here on follows one pattern: the amount goes through display, and
        /// the payor comes from the results. A null payor yields an empty name and null data
        /// instead of a dictionary lookup.
        /// </summary>
        public decimal GdlRelativePresumedDue { get { return this.display(this.GdlResults.RelativeNetPresumedChildSupport); } }
        public west.Partner PresumedPayor { get { return this.GdlResults.PresumedCsPayor; } }
        public string PresumedPayorName { get { Partner p = this.PresumedPayor; return (p == null ? "" : this.getNameOrRole(p)); } }
        public BasePartnerReportComposite PresumedPayorData { get { Partner p = this.PresumedPayor; return (p == null ? null : this.mPartnerComposite[p.Id]); } }
    
        // basic guidlines child support amount
        public decimal BasicCsDue { get { return this.display(this.GdlResults.NetChildSupport); } }
        public decimal GdlRelativeBasicCsDue { get { return this.display(this.GdlResults.RelativeNetChildSupport); } }
        public west.Partner BasicCsPayor { get { return this.GdlResults.CsPayor; } }
        public string BasicCsPayorName { get { Partner p = this.BasicCsPayor; return (p == null ? "" : this.getNameOrRole(p)); } }
        public BasePartnerReportComposite BasicCsPayorData { get { Partner p = this.BasicCsPayor; return (p == null ? null : this.mPartnerComposite[p.Id]); } }
    
        // addons child support amount
        public decimal AddonsDue { get { return this.display(this.GdlResults.NetAddonSupport); } }
        public decimal GdlRelativeAddonsDue { get { return this.display(this.GdlResults.RelativeNetAddonSupport); } }
        public west.Partner AddonsPayor { get { return this.GdlResults.AddonPayor; } }
        public string AddonsPayorName { get { Partner p = this.AddonsPayor; return (p == null ? "" : this.getNameOrRole(p)); } }
        public BasePartnerReportComposite AddonsPayorData { get { Partner p = this.AddonsPayor; return (p == null ? null : this.mPartnerComposite[p.Id]); } }
        
        public decimal SpousalSupportDue { get { return this.display(this.GdlResults.NetSpousalSupport); } }
        public decimal GdlRelativeSpousalSupportDue { get { return this.display(this.GdlResults.RelativeNetSpousalSupport); } }
        public west.Partner SpousalSupportPayor { get { return this.GdlResults.SsPayor; } }
        public string SpousalSupportPayorName { get { Partner p = this.SpousalSupportPayor; return (p == null ? "" : this.getNameOrRole(p)); } }
        public BasePartnerReportComposite SpousalSupportPayorData { get { Partner p = this.SpousalSupportPayor; return (p == null ? null : this.mPartnerComposite[p.Id]); } }
        
        /// <summary>
        /// Reads mCaseModel.Results directly, the same object GdlResults returns, so the total and
        /// the other guideline figures come from one result set.
        /// </summary>
        public decimal TotalSupportDue { get { return this.display(this.mCaseModel.Results.NetTotalSupport); } }
        public west.Partner TotalSupportPayor { get { return this.mCaseModel.Results.TotalSupportPayor; } }
        public string TotalSupportPayorName { get { Partner p = this.TotalSupportPayor; return (p == null ? "" : this.getNameOrRole(p)); } }
        public BasePartnerReportComposite TotalSupportPayorData { get { Partner p = this.TotalSupportPayor; return (p == null ? null : this.mPartnerComposite[p.Id]); } }
        
        public BonusReportSettings VariationReportSettings {
            get { 
                // Created on first read for p1's partner and then cached; later reads return the
                // same object even if the partners change.
                if (mVariationReportSettings == null) 
                    mVariationReportSettings = new BonusReportSettings(p1.Partner);
                return mVariationReportSettings;
            }
        }
        
        // really obsolete ...
        public BasePartnerReportComposite PetitionerComposite { get { return mPartnerComposite[mCaseModel.SupportCase.Petitioner.Id]; }}
        /// <summary>
        /// Like PetitionerComposite above, this indexes by the case's respondent Id, so an unset
        /// petitioner or respondent throws NullReferenceException.
        /// </summary>
        public BasePartnerReportComposite RespondentComposite { get { return mPartnerComposite[mCaseModel.SupportCase.Respondent.Id]; }}
        
        /// <summary>
        /// Same entries as P1ReportComposite and P2ReportComposite, but reached through the model
        /// case's Partner1 and Partner2 rather than through p1 and p2.
        /// </summary>
        public BasePartnerReportComposite P1Composite { get { return mPartnerComposite[mCaseModel.SupportCase.PrimaryRelationship.Partner1.Id]; }}
        public BasePartnerReportComposite P2Composite { get { return mPartnerComposite[mCaseModel.SupportCase.PrimaryRelationship.Partner2.Id]; }}
    } // CaseReportComposite
}
