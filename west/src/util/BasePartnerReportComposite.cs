/*
 * Builds per-partner report values from a case's support results. BasePartnerReportComposite
 * derives the shared totals, net spendable income (NSI) figures and marginal tax brackets from
 * abstract accessors. Each subclass binds those accessors to a different result set: the guideline
 * results, the optimized guideline results, or the family support results. Every property reads
 * live through CaseComposite on each access, and nothing is cached. The optimized and family
 * support variants compare NSI against the guideline result for the partner with the same Id in
 * CaseComposite.SupportCase.
 */
using System;

using west.support;
using west.tax;
using west.tax.us;

namespace west.util {
    /// <summary>
    /// Shared layer over the report subclasses. Concrete members combine the abstract tax and
    /// deduction accessors, so a subclass only supplies the raw sources and the totals stay
    /// consistent across all three.
    /// </summary>
    public abstract class BasePartnerReportComposite : PartnerComposite {
        public BasePartnerReportComposite(Partner p, CaseReportComposite caseData) : base(p, caseData) { }

        // Common properties with one internal source
        public abstract ISupportResults Results { get; }
        /// <summary>
        /// The cast relies on mCaseData holding the CaseReportComposite passed to the constructor.
        /// </summary>
        public      CaseReportComposite CaseComposite { get { return (CaseReportComposite)mCaseData; } }
        public override TimePeriod      TargetPeriod  { get { return ((CaseReportComposite)mCaseData).TargetPeriod; } }
        public abstract IPartnerFinances Psf { get; }

        // Other common properties
        public    decimal MaxHardshipDeduction     { get { return display(CaseComposite.GdlResultsComposite.Finances.PartnerFinances[Partner.Id].MaxHardshipDeduction); } }
        /// <summary>
        /// CustodialTime is treated as a fraction, so 0.3 custodial gives 0.7 here.
        /// </summary>
        public    decimal NonCustodialTime         { get { return 1.0m-CustodialTime; } }
        /// <summary>
        /// Sums the partner's three health insurance deductions (wage, self-employed and pre-tax
        /// wage) before passing the total through display.
        /// </summary>
        public    decimal HealthInsurance          { get { return display(mPartner.HealthInsuranceWageDed + mPartner.SelfEmployedHealthInsuranceDeduction + mPartner.HealthInsurancePreTaxWageDed); } }
        public abstract decimal CsGni              { get; }
        public abstract decimal SsGni              { get; }
        public abstract decimal DeductionsTotal    { get; }
        public abstract decimal CsAllocated        { get; }
        public abstract decimal FederalIncomeTax   { get; }
        public abstract decimal UnadjustedProratedFedIncomeTax  { get; }
        public abstract decimal UnadjustedProratedStateIncomeTax { get; }
        public abstract decimal SelfEmploymentTax  { get; }
        public abstract decimal UnadjustedProratedTotalTaxLiability { get; }
        public abstract decimal ProratedFedIncomeTax { get; }
        public abstract decimal ProratedStateIncomeTax { get; }
        public abstract decimal ProratedTotalTaxLiability { get; }
        public abstract decimal Fica               { get; }
        public abstract decimal SocialSecurity     { get; }
        public abstract decimal Medicare           { get; }
        public abstract decimal MedicareDueToSelfEmployment { get; }
        public abstract decimal Casdi              { get; }
        public    decimal TotalSupportPaidOut      { get { return MaritalSupportOutPaid + ChildSupportOutPaid; } }
        public abstract decimal UsedHardshipKidsDeduction  { get; }
        /// <summary>
        /// Adds the subclass's prorated tax liability to its guideline deductions, so the total
        /// follows whichever result set the subclass reads.
        /// </summary>
        public    decimal TotalGuidelineDeductions { get { return GuidelineDeductions + ProratedTotalTaxLiability; } }
        /// <summary>
        /// Same sum using the unadjusted tax liability; in the family support view the two are
        /// equal.
        /// </summary>
        public    decimal TotalUnadjustedGuidelineDeductions { get { return GuidelineDeductions + UnadjustedProratedTotalTaxLiability; } }
        public    decimal HardshipOtherDeductions  { get { return ExtraordinaryHealthExpenses + UninsuredCatastrophicLosses;  } }
        /// <summary>
        /// Hardship total is the kids' portion from the subclass plus extraordinary health expenses
        /// and uninsured catastrophic losses.
        /// </summary>
        public    decimal UsedHardshipDeduction    { get { return UsedHardshipKidsDeduction + HardshipOtherDeductions; } }
        public    decimal OtherGuidelineDeductions { get { return display(mPartner.OtherGdlDeductions + mPartner.JobRelatedExpenses + mPartner.NondeductibleSpousalSupportPaid); } }
        public abstract decimal GuidelineDeductions          {  get;  }
        public    decimal SelfEmploymentTaxes      { get { return SelfEmploymentTax + MedicareDueToSelfEmployment; } }
        /// <summary>
        /// The payment cost is negated, so a cost of 500 is reported as -500.
        /// </summary>
        public    decimal PaymentCost              { get { return display( - Results.GetPaymentCost(mPartner)); } }
        public    decimal Nsi                      { get { return display(RawNsi); } }
        /// <summary>
        /// Unformatted NSI is kept separately so that differences and percentages are computed
        /// before display is applied.
        /// </summary>
        public    decimal RawNsi                   { get { return Results.GetNsi(mPartner, Settings); } }
        public abstract decimal NsiChangeFromGdl   { get; }
        public abstract decimal RawNsiChangeFromGdl   { get; }
        public abstract double  PercentSavedNsiOverGuideline { get; }
        /// <summary>
        /// Scales the returned share to a percent rounded to one decimal, so 0.4237 gives 42.4. It
        /// uses both partners' settings from Case, which each subclass chooses.
        /// </summary>
        public    double  PercentOfCombinedSpendable { get { return (double)Math.Round(100 * Results.GetPercentOfCombinedSpendable(mPartner, Case.P1Settings, Case.P2Settings), 1); } }
        public    decimal TotalTaxesDue            { get { return display(Psf.TaxLiability.ProratedTotal); } }
        public    int     WithholdingAllowances    { get { return Psf.Paycheck.FedWhDetails.WithholdingAllowanceCount; } }
        public    decimal PaycheckNetPay           { get { return Psf.Paycheck.NetPay; } }
        /// <summary>
        /// The rate is scaled to a percent, or gives 0 when federal taxes are excluded from the
        /// settings; the state bracket below follows the same rule.
        /// </summary>
        public    virtual decimal FederalMarginalTaxBracket { get { return Settings.IncludeFederalTaxes ? 100 * Psf.TaxPackage.UsTaxPackage.IncomeTaxBracket.Rate : 0; } }
        public    virtual decimal StateMarginalTaxBracket { get { return Settings.IncludeStateTaxes ? 100 * Psf.TaxPackage.StateTaxPackage.IncomeTaxBracket.Rate : 0; } }
        /// <summary>
        /// Combines the rates as F + S - F*S so the overlap is not counted twice; for 22 and 9.3
        /// this gives 31.3 - 2.046 = 29.254.
        /// </summary>
        public    virtual decimal CombinedMarginalTaxBracket { get { return FederalMarginalTaxBracket + StateMarginalTaxBracket - 100 * (FederalMarginalTaxBracket / 100 * (StateMarginalTaxBracket / 100)); } }
    }

    /// <summary>
    /// Report view over the plain guideline results. This is the baseline that the other views are
    /// measured against.
    /// </summary>
    public class GdlPartnerReportComposite : BasePartnerReportComposite {
        public GdlPartnerReportComposite(Partner p, CaseReportComposite caseData) : base(p, caseData) { }

        /// <summary>
        /// Points Results at the guideline results in CaseComposite, so most of the values below
        /// come from it unless a subclass repoints them.
        /// </summary>
        public    override  ISupportResults Results { get { return CaseComposite.GdlResults; } }
        protected virtual   IGdlSupportResults GdlResults { get { return (IGdlSupportResults)Results; } }
        public    override  SupportCase Case { get { return mCaseData.SupportCase; } }

        /// <summary>
        /// Builds a new composite for the other partner in the primary relationship on every
        /// access, sharing the same CaseComposite.
        /// </summary>
        public    override  PartnerComposite SupportPartner { get { return new GdlPartnerReportComposite(Case.PrimaryRelationship.GetMyPartner(mPartner), CaseComposite); } }
        public    override  PartnerComposite NewSpouse       { get { return new GdlPartnerReportComposite(mPartner.NewRelationship.GetMyPartner(mPartner), CaseComposite); } }

        public    override IPartnerFinances Psf { get { return ((IGdlSupportResults)Results).Finances.PartnerFinances[mPartner.Id]; } }
        protected PartnerSupportFinances GdlPsf { get { return (PartnerSupportFinances)Psf; } }

        // Child Support Calculations
        public    override decimal CsGni              { get { return display(GdlResults.UnadjustedFinances.PartnerFinances[mPartner.Id].CsGni); } }
        public    override decimal SsGni              { get { return display(GdlResults.GuidelineFinances.PartnerFinances[mPartner.Id].SsGni); } }

        public    override decimal DeductionsTotal    { get { return display((GdlResults.Finances.PartnerFinances[mPartner.Id].TaxPackage.UsTaxPackage as UsTaxPackage).DeductionsTotal); } }
        /// <summary>
        /// Casts Results to the child support result interface to read the amount allocated to this
        /// partner.
        /// </summary>
        public    override decimal CsAllocated        { get { return display(((support.state.IChildSupportResult)Results).PartnerResults[mPartner.Id].CSAllocated); } }

        public    override decimal FederalIncomeTax   { get { return display(GdlPsf.TaxPackage.UsTaxPackage.IncomeTaxDue); } }
        public    override decimal UnadjustedProratedFedIncomeTax  { get { return display(GdlResults.UnadjustedFinances.PartnerFinances[mPartner.Id].TaxLiability.ProratedFedIncomeTax); } }
        public    override decimal UnadjustedProratedStateIncomeTax { get { return display(GdlResults.UnadjustedFinances.PartnerFinances[mPartner.Id].TaxLiability.ProratedStateIncomeTax); } }
        public    override decimal SelfEmploymentTax  { get { return display(GdlPsf.TaxLiability.SelfEmploymentTax); } }
        public    override decimal UnadjustedProratedTotalTaxLiability { get { return display(GdlResults.UnadjustedFinances.PartnerFinances[mPartner.Id].TaxLiability.ProratedTotal); } }
        public    override decimal ProratedFedIncomeTax { get { return display(GdlPsf.TaxLiability.ProratedFedIncomeTax); } }
        public    override decimal ProratedStateIncomeTax { get { return display(GdlPsf.TaxLiability.ProratedStateIncomeTax); } }
        /// <summary>
        /// Uses the prorated total through TotalTaxesDue, which reads Psf; the family support view
        /// does the same.
        /// </summary>
        public    override decimal ProratedTotalTaxLiability { get { return TotalTaxesDue; } }
        public    override decimal Fica               { get { return display(GdlPsf.TaxLiability.Fica); } }
        public    override decimal SocialSecurity     { get { return display(GdlPsf.TaxLiability.SocialSecurity); } }
        public    override decimal Medicare           { get { return display(GdlPsf.TaxLiability.Medicare); } }
        public    override decimal MedicareDueToSelfEmployment { get { return display(GdlPsf.TaxLiability.MedicareFromSe); } }
        public    override decimal Casdi              { get { return display(GdlPsf.TaxLiability.Casdi); } }

        public    override decimal UsedHardshipKidsDeduction  { get { return display(GdlPsf.UsedHardshipDeduction); } }
        public    override decimal GuidelineDeductions          {  get { return display(GdlPsf.UsedGuidelineDeduction); } }
        /// <summary>
        /// Zero, because this view is the guideline baseline that the other views are compared
        /// with.
        /// </summary>
        public    override decimal NsiChangeFromGdl  { get { return 0; } }
        public    override decimal RawNsiChangeFromGdl  { get { return 0; } }
        public    override double  PercentSavedNsiOverGuideline { get { return 0; } }
    }

    /// <summary>
    /// Guideline view over the optimized results. Case is the best case found by the optimizer,
    /// while the NSI comparison looks up the same partner in the original SupportCase.
    /// </summary>
    public class OptGdlPartnerReportComposite : GdlPartnerReportComposite {
        public OptGdlPartnerReportComposite(Partner p, CaseReportComposite caseData) : base(p, caseData) { }
        public    override SupportCase Case                  { get { return GdlResults.BestCase; } }
        public    override ISupportResults Results          { get { return CaseComposite.OptResults; } }
        /// <summary>
        /// Declared without override, so it hides the base GdlResults. Code in this class sees
        /// OptimizedGuidelineResults, while inherited members such as CsGni still call the base
        /// property, which casts the same OptResults to IGdlSupportResults.
        /// </summary>
        protected              OptimizedGuidelineResults GdlResults  { get { return (OptimizedGuidelineResults)Results; } }
        /// <summary>
        /// Finances come from the nested Results of the optimized result, not from the top-level
        /// object.
        /// </summary>
        public    override IPartnerFinances Psf              { get { return ((OptimizedGuidelineResults)Results).Results.Finances.PartnerFinances[mPartner.Id]; } }
        /// <summary>
        /// Difference of the displayed values; RawNsiChangeFromGdl below uses the unformatted
        /// values instead.
        /// </summary>
        public    override decimal NsiChangeFromGdl          { get { return Nsi - GdlNsi; } }

        /// <summary>
        /// Finds the partner with the same Id in the original case's primary relationship, because
        /// mPartner may belong to the optimized best case.
        /// </summary>
        protected Partner GdlPartner    { get { return CaseComposite.SupportCase.PrimaryRelationship.GetPartner(mPartner.Id); } }
        /// <summary>
        /// The other partner in that original relationship.
        /// </summary>
        protected Partner GdlMyPartner    { get { return CaseComposite.SupportCase.PrimaryRelationship.GetMyPartner(GdlPartner); } }
        /// <summary>
        /// Builds a new composite for the other partner from the original-case Partner object, so
        /// its own GdlPartner lookup by Id resolves the same way.
        /// </summary>
        protected OptGdlPartnerReportComposite MyPartner  { get { return new OptGdlPartnerReportComposite(GdlMyPartner, CaseComposite); } }
        protected PartnerSettings GdlSettings { get { return (PartnerSettings)CaseComposite.SupportCase.PartnerSettings[GdlPartner]; } }
        /// <summary>
        /// Guideline NSI for the matching original partner, read with that partner's settings from
        /// the original case.
        /// </summary>
        protected decimal RawGdlNsi { get { return CaseComposite.GdlResults.GetNsi(GdlPartner, GdlSettings); } }
        protected decimal  GdlNsi { get { return display(RawGdlNsi); } }

        public    override decimal RawNsiChangeFromGdl  {
            get {
                return RawNsi-RawGdlNsi;
            }
        }
        /// <summary>
        /// This partner's share of the combined NSI gain over guideline, as a percent rounded to
        /// one decimal. With a gain of 300 here and 100 for the other partner, it gives 75.0. A
        /// combined gain below 1 returns 0, which also avoids dividing by zero.
        /// </summary>
        public    override double  PercentSavedNsiOverGuideline {
            get {
                var my = MyPartner;
                var combinedImprovement = RawNsiChangeFromGdl + my.RawNsiChangeFromGdl;
                return (double)(combinedImprovement < 1 ? 0 : Math.Round(RawNsiChangeFromGdl / combinedImprovement * 100, 1));
            }
        }
    }

    /// <summary>
    /// Report view over the family support results. Its NSI is compared against the guideline
    /// results held in CaseComposite.
    /// </summary>
    public class FsPartnerReportComposite : BasePartnerReportComposite {
        public FsPartnerReportComposite(Partner p, CaseReportComposite caseData) : base(p, caseData) { }

        /// <summary>
        /// The case is the optimized support case held by the family support results.
        /// </summary>
        public    override SupportCase Case                { get { return FsResults.OptimizedSupportCase; } }
        public    override ISupportResults Results { get { return CaseComposite.OptResults; } }
        protected virtual    familysupport.FamilySupportResults FsResults { get { return (familysupport.FamilySupportResults)Results; } }

        public    override PartnerComposite SupportPartner  { get { return new FsPartnerReportComposite(Case.PrimaryRelationship.GetMyPartner(mPartner), CaseComposite); } }
        public    override PartnerComposite NewSpouse       { get { return new FsPartnerReportComposite(mPartner.NewRelationship.GetMyPartner(mPartner), CaseComposite); } }

        public    override IPartnerFinances Psf              { get { return ((familysupport.FamilySupportResults)Results).Finances.PartnerFinances[mPartner.Id]; } }
        protected              familysupport.FsPartnerFinances FsPsf  { get { return (familysupport.FsPartnerFinances)Psf; } }

        // Child Support Calculations
        public    override decimal CsGni              { get { return display(FsResults.GetGni(mPartner)); } }
        public    override decimal SsGni              { get { return CsGni; } }

        public    override decimal DeductionsTotal    { get { return display((FsResults.Finances.PartnerFinances[mPartner.Id].TaxPackage.UsTaxPackage as UsTaxPackage).DeductionsTotal); } }
        public    override decimal CsAllocated        { get { return display(((support.state.IChildSupportResult)Results).PartnerResults[mPartner.Id].CSAllocated); } }

        public    override decimal FederalIncomeTax   { get { return display(FsPsf.TaxPackage.UsTaxPackage.IncomeTaxDue); } }
        /// <summary>
        /// Only one tax computation exists here, so the unadjusted tax values equal the prorated
        /// ones.
        /// </summary>
        public    override decimal UnadjustedProratedFedIncomeTax   { get { return ProratedFedIncomeTax; } }
        public    override decimal UnadjustedProratedStateIncomeTax  { get { return ProratedStateIncomeTax; } }
        public    override decimal SelfEmploymentTax   { get { return display(FsPsf.TaxLiability.SelfEmploymentTax); } }
        public    override decimal UnadjustedProratedTotalTaxLiability { get { return ProratedTotalTaxLiability; } }
        public    override decimal ProratedFedIncomeTax { get { return display(FsPsf.TaxLiability.ProratedFedIncomeTax); } }
        public    override decimal ProratedStateIncomeTax { get { return display(FsPsf.TaxLiability.ProratedStateIncomeTax); } }
        public    override decimal ProratedTotalTaxLiability { get { return TotalTaxesDue; } }
        public    override decimal Fica               { get { return display(FsPsf.TaxLiability.Fica); } }
        public    override decimal SocialSecurity     { get { return display(FsPsf.TaxLiability.SocialSecurity); } }
        public    override decimal Medicare           { get { return display(FsPsf.TaxLiability.Medicare); } }
        public    override decimal MedicareDueToSelfEmployment { get { return display(FsPsf.TaxLiability.MedicareFromSe); } }
        public    override decimal Casdi              { get { return display(FsPsf.TaxLiability.Casdi); } }

        public    override decimal UsedHardshipKidsDeduction  { get { return display(FsPsf.UsedHardshipDeduction); } }
        public    override decimal GuidelineDeductions          {  get { return display(FsPsf.UsedGuidelineDeduction); } }
        public    override decimal NsiChangeFromGdl          { get { return Nsi - GdlNsi; } }
        /// <summary>
        /// Looks up the same Partner Id in the original case, as the optimized guideline view does,
        /// so the baseline NSI comes from guideline results.
        /// </summary>
        protected Partner GdlPartner    { get { return CaseComposite.SupportCase.PrimaryRelationship.GetPartner(mPartner.Id); } }
        protected PartnerSettings GdlSettings { get { return (PartnerSettings)CaseComposite.SupportCase.PartnerSettings[GdlPartner]; } }
        protected decimal RawGdlNsi { get { return CaseComposite.GdlResults.GetNsi(GdlPartner, GdlSettings); } }
        protected decimal  GdlNsi { get { return display(RawGdlNsi); } }

        public    override decimal RawNsiChangeFromGdl  {
            get {
                return RawNsi-RawGdlNsi;
            }
        }
        public    override double  PercentSavedNsiOverGuideline {
            get {
                // Reads the other partner's existing composite from
                // CaseComposite.PartnerComposites by its Id, unlike the optimized view, which
                // builds a new composite.
                var other = CaseComposite.PartnerComposites[mPartner.SupportPartner.Id];
                var combinedImprovement = RawNsiChangeFromGdl + other.RawNsiChangeFromGdl;
                // Same share formula as the optimized view: a combined gain below 1 gives 0,
                // otherwise this partner's gain over the combined gain times 100, rounded to one
                // decimal.
                return (double)(combinedImprovement < 1 ? 0 : Math.Round(RawNsiChangeFromGdl / combinedImprovement * 100, 1));
            }
        }
    }
}
