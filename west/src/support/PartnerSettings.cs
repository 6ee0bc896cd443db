/*
 * Holds one partner's tax and support calculation switches and filing choices, and derives answers
 * from them for the federal, state and support settings interfaces it implements. Construction
 * links the partner and these settings to each other. The optional support case is where the
 * custody, exemption and custodial-children queries read their data. Those queries, apart from
 * GetCustodialTime, need the support case to be set before use. State filing status and MFJ type
 * follow the federal values unless SplitFilingStatus is on. Clone makes a shallow copy by default,
 * or a deep copy through a binary serialization round trip.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using west.tax;
using west.tax.us;
using west.tax.state;
using west.support;
using west.reports;

namespace west.support {
	[Serializable]
	[DMSerialization]
	public class PartnerSettings : IPartnerSettings, IUsTaxSettings, IStateTaxSettings, ISupportSettings, ITaxSettings, ICloneable {
		/// <summary>
		/// Creates a fresh Partner, which the next constructor then links back to these settings.
		/// </summary>
		public PartnerSettings() : this( new Partner() ) {
		}

		/// <summary>
		/// Sets the partner's Settings to this object, so the two reference each other. Bonus and
		/// overtime report settings get separate instances, so changing one leaves the other
		/// unchanged.
		/// </summary>
		public PartnerSettings( Partner p ) {
			mPartner = p;
			p.Settings = this;
			BonusReportSettings = new BonusReportSettings();
			OvertimeReportSettings = new BonusReportSettings();
		}

		/// <summary>
		/// Runs the partner-only constructor first, then attaches the support case that custody and
		/// exemption lookups read from.
		/// </summary>
		public PartnerSettings( Partner p, SupportCase suppCase ) : this( p ) {
			mSupportCase = suppCase;
		}

		private SupportCase mSupportCase;
		public SupportCase SupportCase {
			get { return mSupportCase; }
			set { mSupportCase = value; }
		}

		private bool mUseDomesticPartnerRules;
		[DmTrackSetting( "Registered Domestic Partner" )]
		public bool UseDomesticPartnerRules {
			get { return mUseDomesticPartnerRules; }
			set { mUseDomesticPartnerRules = value; }
		}

		//
		// federal and state taxes
		//
		private bool mIncludeFederalTaxes = true;
		[DmTrackSetting( "Include Federal Taxes" )]
		[DMSerialization]
		public bool IncludeFederalTaxes {
			get { return mIncludeFederalTaxes; }
			set { mIncludeFederalTaxes = value; }
		}

		/// <summary>
		/// This is an alias over the same field as IncludeSocialSecurity, so setting either one
		/// changes both.
		/// </summary>
		public bool IncludeFica {
			get { return mIncludeSocialSecurity; }
			set { mIncludeSocialSecurity = value; }
		}

		private bool mIncludeSocialSecurity = true;
		[DMSerialization]
		[DmTrackSetting( "Include Social Security" )]
		public bool IncludeSocialSecurity {
			get { return mIncludeSocialSecurity; }
			set { mIncludeSocialSecurity = value; }
		}

		private bool mIncludeSet = true;
		[DmTrackSetting( "Include Self-employment Taxes" )]
		[DMSerialization]
		public bool IncludeSet {
			get { return mIncludeSet; }
			set { mIncludeSet = value; }
		}

		private bool mIncludeMedicare = true;
		[DmTrackSetting( "Include Medicare" )]
		[DMSerialization]
		public bool IncludeMedicare {
			get { return mIncludeMedicare; }
			set { mIncludeMedicare = value; }
		}

		private decimal mMedicareNIIBasis = 0.0M;
		[DMSerialization]
		public decimal CustomNiiBasis {
			get { return mMedicareNIIBasis; }
			// Only a changed value switches the calculated NII basis off. Assigning the current
			// value again, such as 0 onto the default of 0, leaves UseCalculatedNII as it was.
			// Turning UseCalculatedNII back on later keeps the stored basis.
			set {
				if ( value != mMedicareNIIBasis ) {
					mMedicareNIIBasis = value;
					UseCalculatedNII = false;
				}
			}
		}

		/// <summary>
		/// Defaults to true, so the calculated basis is used until CustomNiiBasis is given a
		/// different value or this is cleared.
		/// </summary>
		private bool mUseCalculatedNII = true;
		[DMSerialization]
		[DmTrackSetting( "Use Calculated NII Tax Basis" )]
		public bool UseCalculatedNII {
			get { return mUseCalculatedNII; }
			set { mUseCalculatedNII = value; }
		}

		/// <summary>
		/// This is a write-only inverse of UseCalculatedNII: setting true stores false there.
		/// Unlike CustomNiiBasis, it does not touch the stored basis.
		/// </summary>
		public bool UseCustomNII {
			set { mUseCalculatedNII = !value; }
		}

		private bool mIncludeStateTaxes = true;
		[DMSerialization]
		[DmTrackSetting( "Include State Taxes" )]
		public bool IncludeStateTaxes {
			get { return mIncludeStateTaxes; }
			set { mIncludeStateTaxes = value; }
		}

		/// <summary>
		/// Read-only mirror of IncludeStateTaxes; it has no field of its own.
		/// </summary>
		public bool ItemizeStateTaxes {
			get { return mIncludeStateTaxes; }
		}

		public bool IncludesAnyFedTaxes {
			get { return IncludeFederalTaxes || IncludeSocialSecurity || IncludeMedicare || IncludeSet; }
		}

		/// <summary>
		/// CASDI counts as a state tax here. With state income taxes off but CASDI on, this is
		/// still true.
		/// </summary>
		public bool IncludesAnyStateTaxes {
			get { return ( IncludeStateTaxes || IncludeCasdi ); }
		}

		public bool IncludesAnyTaxes {
			get { return ( IncludesAnyFedTaxes || IncludesAnyStateTaxes ); }
		}

		/// <summary>
		/// Turns off every flag that IncludesAnyTaxes checks, so that property reads false
		/// afterwards. Credit flags such as IncludeCtc, IncludeEic or IncludeCcCredit keep their
		/// values.
		/// </summary>
		public void DisableAllTaxes() {
			IncludeFederalTaxes = IncludeSocialSecurity = IncludeMedicare = IncludeSet = IncludeSet = IncludeStateTaxes = IncludeCasdi = false;
		}

		private bool mIncludeCcdc = true;
		[DMSerialization]
		[DmTrackSetting( "Include Child Care Credit" )]
		public bool IncludeCcdc {
			get { return mIncludeCcdc; }
			set { mIncludeCcdc = value; }
		}

		private bool mIncludeCtc = true;
		[DmTrackSetting( "Include Child Tax Credit" )]
		[DMSerialization]
		public bool IncludeCtc {
			get { return mIncludeCtc; }
			set { mIncludeCtc = value; }
		}

		private bool mIncludeEic = true;
		[DMSerialization]
		[DmTrackSetting( "Include Earned Income Credit" )]
		public bool IncludeEic {
			get { return mIncludeEic; }
			set { mIncludeEic = value; }
		}

		private bool mIncludeAeic = true;
		[DmTrackSetting( "Include AEIC" )]
		[DMSerialization]
		public bool IncludeAeic {
			get { return mIncludeAeic; }
			set { mIncludeAeic = value; }
		}

		private bool mIncludeNonTaxableCombatPayForEic;
		[DMSerialization]
		public bool IncludeNonTaxableCombatPayForEic {
			get { return false; }
			set { mIncludeNonTaxableCombatPayForEic = value; }
		}

		/// <summary>
		/// Only this setting starts explicitly at Nondeductible. The other three support
		/// deductibility and taxability settings start at their enum's zero value.
		/// </summary>
		private DeductibilityMode mDpSupportPaidIsDeductible = DeductibilityMode.Nondeductible;
		[DmTrackSetting( "Domestic Partner Support Paid Is Deductible" )]
		[DMSerialization]
		public DeductibilityMode DpSupportPaidIsDeductible {
			get { return mDpSupportPaidIsDeductible; }
			set { mDpSupportPaidIsDeductible = value; }
		}

		private TaxabilityMode mDpSupportReceivedIsTaxable;
		[DmTrackSetting( "Domestic Partner Support Received Is Taxable" )]
		[DMSerialization]
		public TaxabilityMode DpSupportReceivedIsTaxable {
			get { return mDpSupportReceivedIsTaxable; }
			set { mDpSupportReceivedIsTaxable = value; }
		}

		private DeductibilityMode mMaritalSupportPaidIsDeductible;
		[DmTrackSetting( "Marital Support Paid Is Deductible" )]
		[DMSerialization]
		public DeductibilityMode MaritalSupportPaidIsDeductible {
			get { return mMaritalSupportPaidIsDeductible; }
			set { mMaritalSupportPaidIsDeductible = value; }
		}

		private TaxabilityMode mMaritalSupportReceivedIsTaxable;
		[DmTrackSetting( "Marital Support Received Is Taxable" )]
		[DMSerialization]
		public TaxabilityMode MaritalSupportReceivedIsTaxable {
			get { return mMaritalSupportReceivedIsTaxable; }
			set { mMaritalSupportReceivedIsTaxable = value; }
		}

		//
		// less common federal stuff
		//
		private FilingStatus mFilingStatus;
		[DMSerialization]
		public FilingStatus FilingStatus {
			get { return mFilingStatus; }
			set { mFilingStatus = value; }
		}

		/// <summary>
		/// Only the two married statuses count; any other status gives false whatever MfjType
		/// holds.
		/// </summary>
		public bool IsFilingAsMarried {
			get { return FilingStatus == FilingStatus.MarriedFilingSeparate || FilingStatus == FilingStatus.MarriedFilingJoint; }
		}

		/// <summary>
		/// This and the following three checks each pair one married status with MfjType. MfjType
		/// has no effect on them unless FilingStatus is that married status.
		/// </summary>
		public bool IsMfjOut {
			get {
				return FilingStatus == FilingStatus.MarriedFilingJoint
				       && MfjType == MfjType.Out;
			}
		}

		public bool IsMfjIn {
			get {
				return FilingStatus == FilingStatus.MarriedFilingJoint
				       && MfjType == MfjType.In;
			}
		}

		public bool IsMfsOut {
			get {
				return FilingStatus == FilingStatus.MarriedFilingSeparate
				       && MfjType == MfjType.Out;
			}
		}

		public bool IsMfsIn {
			get {
				return FilingStatus == FilingStatus.MarriedFilingSeparate
				       && MfjType == MfjType.In;
			}
		}

		public bool IsMfj {
			get { return IsMfjIn || IsMfjOut; }
		}

		/// <summary>
		/// Reads the tax spouse's own settings from the support case's map. The result is false
		/// when there is no tax spouse or the spouse has no entry there. When a tax spouse exists,
		/// the support case must be set.
		/// </summary>
		public bool TaxPartnerIsMfsIn {
			get {
				return mPartner.TaxSpouse != null &&
				       mSupportCase.PartnerSettings.ContainsKey( mPartner.TaxSpouse as Partner ) &&
				       mSupportCase.PartnerSettings[mPartner.TaxSpouse as Partner].IsMfsIn;
			}
		}

		/// <summary>
		/// When this partner is MFS with MfjType In, or files head of household while the tax
		/// spouse is MFS-In, the MFS-In deduction option replaces DeductionMethod. The option is
		/// converted by name with Enum.Parse, so each DeductionOption name used must also exist in
		/// DeductionMethod, or the parse throws ArgumentException. For example, the default
		/// Itemized maps to the DeductionMethod member of the same name.
		/// </summary>
		public DeductionMethod EffectiveDeductionMethod {
			get {
				if ( IsMfsIn || ( FilingStatus == FilingStatus.HeadOfHousehold && TaxPartnerIsMfsIn ) )
					return (DeductionMethod) Enum.Parse( typeof( DeductionMethod ), MfsInDeductionOption.ToString() );
				else {
					return DeductionMethod;
				}
			}
		}

		private DeductionMethod mDeductionMethod = DeductionMethod.Automatic;
		[DMSerialization]
		[DmTrackSetting( "Tax Deduction Option" )]
		public DeductionMethod DeductionMethod {
			get { return mDeductionMethod; }
			set { mDeductionMethod = value; }
		}

		private MfjType mMfjType;
		[DMSerialization]
		public MfjType MfjType {
			get { return mMfjType; }
			set { mMfjType = value; }
		}

		/// <summary>
		/// Starts as an empty Exemptions object. DMSerialization is told to recurse into it rather
		/// than treat it as one value.
		/// </summary>
		private Exemptions mUserExemptions = new Exemptions();
		[DMSerialization( Recurse = true )]
		public Exemptions UserExemptions {
			get { return mUserExemptions; }
			set { mUserExemptions = value; }
		}

		/// <summary>
		/// Defaults to Itemized. It is only consulted through EffectiveDeductionMethod.
		/// </summary>
		private DeductionOption mMfsInDeductionOption = DeductionOption.Itemized;
		[DMSerialization]
		[DmTrackSetting( "MFS-In Deduction Option" )]
		public DeductionOption MfsInDeductionOption {
			get { return mMfsInDeductionOption; }
			set { mMfsInDeductionOption = value; }
		}

		private StateSalesTaxDeductionOption mStateSalesTaxDeductionOption;
		[DMSerialization]
		public StateSalesTaxDeductionOption StateSalesTaxDeductionOption {
			get { return mStateSalesTaxDeductionOption; }
			set { mStateSalesTaxDeductionOption = value; }
		}

		private ExemptionCountMethod mExemptionCountMethod = ExemptionCountMethod.Automatic;
		[DMSerialization]
		public ExemptionCountMethod ExemptionCountMethod {
			get { return mExemptionCountMethod; }
			set { mExemptionCountMethod = value; }
		}

		//
		// less common state stuff
		//
		protected FilingStatus mStateFilingStatus;
		[DMSerialization]
		public FilingStatus StateFilingStatus {
			get { return mStateFilingStatus; }
			set { mStateFilingStatus = value; }
		}

		/// <summary>
		/// With SplitFilingStatus off, the federal FilingStatus is returned and StateFilingStatus
		/// is ignored even if it holds a different value.
		/// </summary>
		public FilingStatus EffectiveStateFilingStatus {
			get {
				return !SplitFilingStatus ? FilingStatus : mStateFilingStatus;
			}
		}

		private MfjType mStateMfjType;
		[DMSerialization]
		public MfjType StateMfjType {
			get { return mStateMfjType; }
			set { mStateMfjType = value; }
		}

		/// <summary>
		/// Uses the same fallback for MFJ type: the federal MfjType is used unless the status is
		/// split.
		/// </summary>
		public MfjType EffectiveStateMfjType {
			get {
				return !SplitFilingStatus ? mMfjType : mStateMfjType;
			}
		}

		protected bool mSplitFilingStatus;
		[DMSerialization]
		public bool SplitFilingStatus {
			get { return mSplitFilingStatus; }
			set { mSplitFilingStatus = value; }
		}

		/// <summary>
		/// True only when splitting is on and the state choice really differs. For example, split
		/// on with federal MarriedFilingJoint and state MarriedFilingSeparate gives true. Split on
		/// with identical status and MFJ type gives false, as does any state choice with split off.
		/// </summary>
		public bool IsSplitFilingStatus {
			get {
				return ( SplitFilingStatus &&
				         ( EffectiveStateFilingStatus != FilingStatus
				           || StateMfjType != MfjType )
				);
			}
		}

		public bool IsStateFilingAsMarried {
			get { return EffectiveStateFilingStatus == tax.us.FilingStatus.MarriedFilingSeparate || EffectiveStateFilingStatus == tax.us.FilingStatus.MarriedFilingJoint; }
		}

		/// <summary>
		/// State-married with MFJ type Out. With split off, this tracks the federal status and
		/// MfjType.
		/// </summary>
		public bool IsStateFilingAsRemarried {
			get { return IsStateFilingAsMarried && EffectiveStateMfjType == MfjType.Out; }
		}

		/// <summary>
		/// The state MFJ and MFS checks mirror the federal ones but read the effective state status
		/// and MFJ type. Without a split they therefore agree with IsMfjOut, IsMfjIn, IsMfsOut and
		/// IsMfsIn.
		/// </summary>
		public bool IsStateMfjOut {
			get {
				return EffectiveStateFilingStatus == tax.us.FilingStatus.MarriedFilingJoint
				       && EffectiveStateMfjType == MfjType.Out;
			}
		}

		public bool IsStateMfjIn {
			get {
				return EffectiveStateFilingStatus == tax.us.FilingStatus.MarriedFilingJoint
				       && EffectiveStateMfjType == MfjType.In;
			}
		}

		public bool IsStateMfj {
			get { return IsStateMfjIn || IsStateMfjOut; }
		}

		public bool IsStateMfsOut {
			get {
				return EffectiveStateFilingStatus == tax.us.FilingStatus.MarriedFilingSeparate
				       && EffectiveStateMfjType == MfjType.Out;
			}
		}

		public bool IsStateMfsIn {
			get {
				return EffectiveStateFilingStatus == tax.us.FilingStatus.MarriedFilingSeparate
				       && EffectiveStateMfjType == MfjType.In;
			}
		}

		protected bool mIncludeCasdi = true;
		[DmTrackSetting( "Include CASDI" )]
		[DMSerialization]
		public bool IncludeCasdi {
			get { return mIncludeCasdi; }
			set { mIncludeCasdi = value; }
		}

		protected bool mIncludeDependentCredit = true;

		[DmTrackSetting( "Include Dependent Credit" )]
		[DMSerialization]
		public bool IncludeDependentCredit {
			get { return mIncludeDependentCredit; }
			set { mIncludeDependentCredit = value; }
		}

		protected bool mIncludeJchhCredit = true;
		[DMSerialization]
		[DmTrackSetting( "Include JCHH Credit" )]
		public bool IncludeJchhCredit {
			get { return mIncludeJchhCredit; }
			set { mIncludeJchhCredit = value; }
		}

		protected bool mIncludeRentCredit = true;
		[DMSerialization]
		[DmTrackSetting( "Include Rent Credit" )]
		public bool IncludeRentCredit {
			get { return mIncludeRentCredit; }
			set { mIncludeRentCredit = value; }
		}

		protected bool mIncludeCcCredit = true;
		[DmTrackSetting( "Include Child Care Credit" )]
		[DMSerialization]
		public bool IncludeCcCredit {
			get { return mIncludeCcCredit; }
			set { mIncludeCcCredit = value; }
		}

		/// <summary>
		/// Defaults to 1.0. This is a double, unlike the decimal amounts elsewhere, so callers
		/// multiplying decimals by it need an explicit conversion.
		/// </summary>
		protected double mAdjustmentFactor = 1.0;
		[DmTrackSetting( "State Tax Multiplier" )]
		[DMSerialization]
		public double StateTaxMultiplier {
			get { return mAdjustmentFactor; }
			set { mAdjustmentFactor = value; }
		}

		//
		// TaxSettings
		//
		public IUsTaxSettings FederalTaxSettings {
			// Returns this same object viewed as IUsTaxSettings, so changes made through it change
			// these settings.
			get { return this; }
		}

		// IUsTaxSettings
		protected IUsTaxSettings mUsTaxSettings;

		//
		// Additional tax settings
		//
		protected bool mIncludeMentalHealthTax = true;
		[DMSerialization]
		[DmTrackSetting( "Include Mental Health Tax" )]
		public bool IncludeMentalHealthTax {
			get { return mIncludeMentalHealthTax; }
			set { mIncludeMentalHealthTax = value; }
		}
		private bool mCalculateHardshipDeduction = true;
		[DMSerialization]
		public bool CalculateHardshipDeduction {
			get { return mCalculateHardshipDeduction; }
			set { mCalculateHardshipDeduction = value; }
		}

		//
		// ISupportSettings
		//
		public decimal GetCustodialTime() {
			// Without a support case, the partner counts as having full custodial time, 1.0;
			// otherwise the case computes the value.
			return mSupportCase != null
				? mSupportCase.GetCustodialTime(mPartner)
				: 1.0M;
		}

		/// <summary>
		/// The stored CustodialTime belongs to the child's custodian, matched by Id, so the other
		/// partner gets the complement. For example, 0.7 for the custodian gives 0.3 here. The
		/// dependent is looked up after casting to Child, so with a support case set it must be a
		/// Child that has settings in the case.
		/// </summary>
		public decimal GetCustodialTime( ITaxDependent k ) {
			decimal retval = 1.0M;
			if ( mSupportCase != null ) {
				var child = k as Child;
				var settings = mSupportCase.ChildSettings[child];
				if ( settings.Custodian.Id == mPartner.Id )
					retval = settings.CustodialTime;
				else
					retval = 1.0M - settings.CustodialTime;
			}

			return retval;
		}

		//
		// tax settings end
		//

		public bool IsCustodianOf( ITaxDependent k ) {
			// Any dependent that is not a Child gives false without touching the support case. For
			// a Child, the case must be set and hold its settings. The match is by partner Id
			// rather than by reference.
			bool retval = false;
			if ( k is Child ) {
				var settings = (ChildSettings) mSupportCase.ChildSettings[k as Child];
				retval = settings.Custodian.Id == mPartner.Id;
			}
			else
				retval = false;
			return retval;
		}

		public bool ReceivesExemption( ITaxDependent k ) {
			// Counts MFJ-In status toward exemptions by default.
			return ReceivesExemption( k, true );
		}

		/// <summary>
		/// The checks run in order and the first match wins. A child missing from this partner's
		/// Children never counts. A child of the partner's new relationship counts only when
		/// User8332Release is Yes, or, with HardshipExemption set, only when it is not Yes. An
		/// MFJ-In partner gets every remaining child when includeMfjInExemptions is true. Otherwise
		/// the custodian gets the exemption unless the release is Yes, and the other partner gets
		/// it only when the release is Yes.
		/// </summary>
		public bool ReceivesExemption( ITaxDependent k, bool includeMfjInExemptions ) {
			bool retval = false;
			if ( k is Child ) {
				var child = k as Child;
				var settings = (ChildSettings) mSupportCase.ChildSettings[child];
				if ( !mPartner.Children.ContainsKey( child.Id ) ) {
					retval = false;
				}
				else if ( Partner.NewRelationship != null && child.Parents.Id == Partner.NewRelationship.Id ) {
					if ( settings.HardshipExemption )
						retval = settings.User8332Release != ThreeWayOption.Yes;
					else
						retval = settings.User8332Release == ThreeWayOption.Yes;
				}
				else if ( includeMfjInExemptions && mSupportCase.PartnerSettings.ContainsKey( mPartner ) && ( (PartnerSettings) mSupportCase.PartnerSettings[mPartner] ).IsMfjIn )
					retval = true;
				else if ( settings.Custodian.Id == mPartner.Id )
					retval = settings.User8332Release != ThreeWayOption.Yes;
				else
					retval = settings.User8332Release == ThreeWayOption.Yes;

			}
			else
				retval = false;

			return retval;
		}

		//
		// Other data
		//
		private Partner mPartner;
		public Partner Partner {
			get { return mPartner; }
			set { mPartner = value; }
		}

		/// <summary>
		/// Reads and writes go straight to the support case, so it must be set. The setter ignores
		/// negative values without any error.
		/// </summary>
		public int CustodialChildrenCount {
			get { return mSupportCase.GetCustodialSupportChildren( Partner ).Count; }
			set {
				if ( value >= 0 )
					mSupportCase.SetCustodialChildren( Partner, value );
			}
		}

		/// <summary>
		/// Kept in the support case rather than in a field here, so a shallow clone sees the same
		/// value as the original.
		/// </summary>
		public decimal TimeWithNcKids {
			get { return mSupportCase.GetCustodialTimeForNcKids( Partner ); }
			set { mSupportCase.SetCustodialTimeForNcKids( Partner, value ); }
		}

		/// <summary>
		/// The deep path writes everything reachable from this object, including the partner and
		/// support case, through a BinaryFormatter into memory and reads it back. Every reachable
		/// type must therefore be serializable, or Serialize throws. The stream is rewound to
		/// position 0 so Deserialize reads from the start. The shallow path shares the partner,
		/// support case, exemptions and report settings with the original.
		/// </summary>
		public object Clone( bool doDeepCopy ) {
			if ( doDeepCopy ) {
				var formatter = new BinaryFormatter();
				var memStream = new MemoryStream();
				formatter.Serialize( memStream, this );
				memStream.Flush();
				memStream.Position = 0;
				return formatter.Deserialize( memStream );
			}
			return MemberwiseClone();
		}

		[DMSerialization( Recurse = true )]
		public BonusReportSettings BonusReportSettings { get; set; }

		[DMSerialization( Recurse = true )]
		public BonusReportSettings OvertimeReportSettings { get; set; }

		/// <summary>
		/// The ICloneable form always makes the shallow copy.
		/// </summary>
		public object Clone() {
			return Clone( false );
		}
	}
}
