/*
 * Presents two partners' settings as one married-filing-jointly household to the federal, state
 * and support calculations. The constructor forces both partners' filing status to
 * MarriedFilingJoint and merges their exemptions into an MfjExemptions. Almost every option is
 * read from the primary partner alone. The spouse's settings are read for partner lookup, custody
 * and exemption questions, and the NII basis. Most setters are empty, so assigning through this
 * object leaves both partners unchanged; ExemptionCountMethod and UseDomesticPartnerRules write
 * the primary only, and IncludeCasdi writes both.
 */
using west.tax.us;
using west.support;
using west.tax.state;

namespace west.tax
{
    public class MfjTaxSettings : IPartnerSettings, IUsTaxSettings, IStateTaxSettings, ISupportSettings, ITaxSettings
    {
        public MfjTaxSettings(IPartnerSettings primarySettings, IPartnerSettings spouseSettings)
        {
            // This writes through to the caller's partner objects, so they stay MarriedFilingJoint
            // even after this object is discarded.
            primarySettings.FilingStatus = spouseSettings.FilingStatus = us.FilingStatus.MarriedFilingJoint;
            mPrimarySettings = primarySettings;
            mSpouseSettings = spouseSettings;
            // Built once, from the exemption objects the partners hold now.
            mExemptions = new MfjExemptions(mPrimarySettings.UserExemptions, mSpouseSettings.UserExemptions);
        }

        public IPartnerSettings PrimarySettings
        {
            get
            {
                return mPrimarySettings;
            }
        }

        public IPartnerSettings SpouseSettings
        {
            get
            {
                return mSpouseSettings;
            }
        }

        public IPartnerSettings GetPartnerSettings(Partner p)
        {
            // Matches on Id rather than on reference, and checks the primary first. A partner that
            // is neither yields null, which callers must handle.
            if (p.Id == mPrimarySettings.Partner.Id) {
                return mPrimarySettings;
            } else if (p.Id == mSpouseSettings.Partner.Id) {
                return mSpouseSettings;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Wherever a single partner is expected, the primary partner stands for the household.
        /// </summary>
        public Partner Partner { get { return this.PrimaryPartner; } }

        public Partner PrimaryPartner
        {
            get
            {
                return mPrimarySettings.Partner;
            }
        }

        public Partner Spouse
        {
            get
            {
                return mSpouseSettings.Partner;
            }
        }

        public bool IncludeStateTaxes
        {
            get
            {
                return mPrimarySettings.IncludeStateTaxes;
            }
            // The setter discards the value; to change the option, change it on the primary
            // partner's settings.
            set
            {
            }
        }

        public bool ItemizeStateTaxes
        {
            get
            {
                return mPrimarySettings.ItemizeStateTaxes;
            }
        }

        public bool CalculateHardshipDeduction
        {
            get
            {
                return mPrimarySettings.CalculateHardshipDeduction;
            }
            set
            {
            }
        }

        public bool IncludesAnyFedTaxes
        {
            get
            {
                // True if any one federal component is on. For example, with federal income tax
                // off but Medicare on, this is true, and so IncludesAnyTaxes is true too.
                return (IncludeFederalTaxes || IncludeSocialSecurity || IncludeMedicare || IncludeSet);
            }
        }

        public bool IncludesAnyStateTaxes
        {
            get
            {
                // CASDI counts as a state tax here even when IncludeStateTaxes is false.
                return (IncludeStateTaxes || IncludeCasdi);
            }
        }

        public bool IncludesAnyTaxes
        {
            get
            {
                return (IncludesAnyFedTaxes || IncludesAnyStateTaxes);
            }
        }

        public FilingStatus FilingStatus
        {
            get
            {
                return mPrimarySettings.FilingStatus;
            }
            // The filing status is fixed by the constructor, so assignments here are dropped.
            set
            {
            }
        }

        public bool IncludeFederalTaxes
        {
            get
            {
                return mPrimarySettings.IncludeFederalTaxes;
            }
            set
            {
            }
        }

        public bool IncludeSocialSecurity
        {
            get
            {
                return mPrimarySettings.IncludeSocialSecurity;
            }
            set
            {
            }
        }

        public bool IncludeSet
        {
            get
            {
                return mPrimarySettings.IncludeSet;
            }
            set
            {
            }
        }

        public bool IncludeMedicare
        {
            get
            {
                return mPrimarySettings.IncludeMedicare;
            }
            set
            {
            }
        }

        public bool IncludeCcdc
        {
            get
            {
                return mPrimarySettings.IncludeCcdc;
            }
            set
            {
            }
        }

        public bool IncludeCtc
        {
            get
            {
                return mPrimarySettings.IncludeCtc;
            }
            set
            {
            }
        }

        public bool IncludeEic
        {
            get
            {
                return mPrimarySettings.IncludeEic;
            }
            set
            {
            }
        }

        public bool IncludeAeic
        {
            get
            {
                return mPrimarySettings.IncludeAeic;
            }
            set
            {
            }
        }

        public bool IncludeNonTaxableCombatPayForEic
        {
            get
            {
                return mPrimarySettings.IncludeNonTaxableCombatPayForEic;
            }
            set
            {
            }
        }

        public DeductionMethod DeductionMethod
        {
            get
            {
                return mPrimarySettings.DeductionMethod;
            }
            set
            {
            }
        }

        public DeductionMethod EffectiveDeductionMethod
        {
            get
            {
                // There is no separate effective rule for the joint case; this is simply the
                // primary's DeductionMethod.
                return this.DeductionMethod;
            }
        }

        public DeductibilityMode DpSupportPaidIsDeductible
        {
            get
            {
                return mPrimarySettings.DpSupportPaidIsDeductible;
            }
            set
            {
            }
        }

        public TaxabilityMode DpSupportReceivedIsTaxable
        {
            get
            {
                return mPrimarySettings.DpSupportReceivedIsTaxable;
            }
            set
            {
            }
        }

        public DeductibilityMode MaritalSupportPaidIsDeductible
        {
            get
            {
                return mPrimarySettings.MaritalSupportPaidIsDeductible;
            }
            set
            {
            }
        }

        public TaxabilityMode MaritalSupportReceivedIsTaxable
        {
            get
            {
                return mPrimarySettings.MaritalSupportReceivedIsTaxable;
            }
            set
            {
            }
        }

        public Exemptions UserExemptions
        {
            get
            {
                // Returns the merged MfjExemptions built in the constructor, not either partner's
                // own exemptions.
                return mExemptions;
            }
        }

        public ExemptionCountMethod ExemptionCountMethod
        {
            get
            {
                return mPrimarySettings.ExemptionCountMethod;
            }

            set
            {
                // Unlike most setters here, this one writes through, but only to the primary; the
                // spouse keeps its own method.
                mPrimarySettings.ExemptionCountMethod = value;
            }
        }

        public DeductionOption MfsInDeductionOption
        {
            get
            {
                return mPrimarySettings.MfsInDeductionOption;
            }
            set
            {
            }
        }

        public StateSalesTaxDeductionOption StateSalesTaxDeductionOption
        {
            get
            {
                return mPrimarySettings.StateSalesTaxDeductionOption;
            }
            set
            {
            }
        }

        public MfjType MfjType
        {
            get
            {
                return mPrimarySettings.MfjType;
            }
            set
            {
            }
        }

        // bool's returned assume that this MfjTaxSettings is the one that's filing as MFJ; partner settings this is deriving
        // from should always be set accordingly.
        public bool IsMfjOut { get { return mPrimarySettings.IsMfjOut; } }

        public bool IsMfjIn { get { return mPrimarySettings.IsMfjIn; } }

        public bool IsMfsOut { get { return mPrimarySettings.IsMfsOut; } }

        public bool IsMfsIn { get { return mPrimarySettings.IsMfsIn; } }

        public bool IsMfj { get { return this.PrimarySettings.IsMfj; } }

        /// <summary>
        /// Fixed at false, whatever either partner's settings say.
        /// </summary>
        public bool TaxPartnerIsMfsIn { get { return false; } }

        public FilingStatus StateFilingStatus
        {
            get
            {
                return mPrimarySettings.StateFilingStatus;
            }
            set
            {
            }
        }

        public MfjType StateMfjType
        {
            get
            {
                return mPrimarySettings.StateMfjType;
            }
            set
            {
            }
        }

        public bool SplitFilingStatus
        {
            get
            {
                return mPrimarySettings.SplitFilingStatus;
            }
        }

        public bool IsStateMfjOut { get { return mPrimarySettings.IsStateMfjOut; } }

        public bool IsStateMfjIn { get { return mPrimarySettings.IsStateMfjIn; } }

        public bool IsStateMfj { get { return mPrimarySettings.IsStateMfj; } }

        public bool IsStateMfsOut { get { return mPrimarySettings.IsStateMfsOut; } }

        public FilingStatus EffectiveStateFilingStatus
        {
            get
            {
                return mPrimarySettings.EffectiveStateFilingStatus;
            }
        }

        public bool IsStateFilingAsMarried
        {
            get
            {
                return mPrimarySettings.IsStateFilingAsMarried;
            }
        }

        public bool IsStateFilingAsRemarried
        {
            get
            {
                return mPrimarySettings.IsStateFilingAsRemarried;
            }
        }

        public decimal CustomNiiBasis
        {
            get
            {
                // This is the value here that is summed over both partners; for example, 1,000 and
                // 250 give 1,250.
                return mPrimarySettings.CustomNiiBasis + mSpouseSettings.CustomNiiBasis;
            }
        }

        public bool IncludeCasdi
        {
            get
            {
                return mPrimarySettings.IncludeCasdi;
            }
            set
            {
                // Writes both partners so they stay in step, while the getter still reads only the
                // primary.
                mPrimarySettings.IncludeCasdi = mSpouseSettings.IncludeCasdi = value;
            }
        }

        public bool IncludeDependentCredit { get { return this.mPrimarySettings.IncludeDependentCredit; } }

        public bool IncludeJchhCredit { get { return this.mPrimarySettings.IncludeJchhCredit; } }

        public bool IncludeRentCredit { get { return this.mPrimarySettings.IncludeRentCredit; } }

        public bool IncludeCcCredit { get { return this.mPrimarySettings.IncludeCcCredit; } }

        public bool IncludeMentalHealthTax { get { return this.mPrimarySettings.IncludeMentalHealthTax; } }

        /// <summary>
        /// Taken from the primary unchanged; the spouse's multiplier plays no part.
        /// </summary>
        public double StateTaxMultiplier { get { return this.mPrimarySettings.StateTaxMultiplier; } }

        /// <summary>
        /// The object serves as its own federal settings, so federal code sees the same
        /// primary-based values.
        /// </summary>
        public IUsTaxSettings FederalTaxSettings { get { return this; } }

        public decimal GetCustodialTime()
        {
            // Without a dependent, this returns a fixed 100 regardless of either partner's
            // settings.
            return 100;
        }

        public decimal GetCustodialTime(ITaxDependent k)
        {
            // The primary is asked first, so a dependent of both partners gets the primary's
            // figure. A dependent of neither gets 0.
            if (k.IsParent(this.PrimaryPartner)) {
                return this.mPrimarySettings.GetCustodialTime(k);
            } else if (k.IsParent(this.Spouse)) {
                return this.mSpouseSettings.GetCustodialTime(k);
            }

            return 0;
        }

        public bool IsCustodianOf(ITaxDependent k)
        {
            // True if either partner is the custodian; ReceivesExemption below applies the same
            // either-partner rule.
            return this.mPrimarySettings.IsCustodianOf(k) || this.mSpouseSettings.IsCustodianOf(k);
        }

        public bool ReceivesExemption(ITaxDependent k)
        {
            return this.mPrimarySettings.ReceivesExemption(k) || this.mSpouseSettings.ReceivesExemption(k);
        }

        public bool IsFilingAsMarried { get { return true; } } // assume that since this class exists, it is
        														// to support the actual filings of married folks!

        public bool UseDomesticPartnerRules
        {
            get
            {
                return mPrimarySettings.UseDomesticPartnerRules;
            }
            set
            {
                // Writes the primary only. The spouse's own setting is left as it is, and the
                // getter also reads the primary.
                mPrimarySettings.UseDomesticPartnerRules = value;
            }
        }

        public bool UseCalculatedNII { get { return mPrimarySettings.UseCalculatedNII; } }

        /// <summary>
        /// Both partner references must be non-null, because the constructor sets the filing status
        /// on each one before storing it.
        /// </summary>
        private IPartnerSettings mPrimarySettings;
        private IPartnerSettings mSpouseSettings;
        private MfjExemptions mExemptions;
    }
}
