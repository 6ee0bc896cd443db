/*
 * Computes tax packages for the partners of a support case's primary relationship and stores them
 * by partner. Calculate resets the partners' entries, may run a state-based pro forma pass, then
 * runs the main pass with the case's own settings. Both passes go through the dictionary overload
 * of calculateTaxes, which builds either one joint package shared by all partners or one per
 * partner, recursing for pro forma returns. The three-argument overload creates the California and
 * US calculators and runs them. ComputePaycheck and CalculateOptimalWithholding build the same
 * calculators against a package supplied by the caller.
 */
using System.Collections.Generic;
using west.tax;
using west.tax.state;
using west.tax.us;

namespace west.support.util
{
    public class MasterTaxCalculator
    {
        protected SupportCase mSupportCase;
        
        /// <summary>
        /// Persists between Calculate calls; only the primary relationship's partners are reset at
        /// its start, and an entry can remain null when that partner's settings include no taxes.
        /// </summary>
        protected Dictionary<Partner, MasterTaxPackage> mResults = new Dictionary<Partner, MasterTaxPackage>();

        public MasterTaxCalculator()
            : this(new SupportCase())
        {
        }
        public MasterTaxCalculator(SupportCase suppCase)
        {
            mSupportCase = suppCase;
        }

        public SupportCase SupportCase
        {
            get 
            { 
                return mSupportCase;
            }
            set
            {
                mSupportCase = value;
            }
        }

        public Dictionary<Partner, MasterTaxPackage> Calculate()
        {
            PartnerSettings p1Settings = (PartnerSettings)mSupportCase.P1Settings;
            PartnerSettings p2Settings = (PartnerSettings)mSupportCase.P2Settings;

            foreach (Partner p in mSupportCase.PrimaryRelationship.Partners)
            {
                mResults[p] = null;
            }

            //for a state MFJ with split filing status, compute the pro forma first
            //and keep it for both partners
            if (p1Settings.IncludeStateTaxes || p2Settings.IncludeStateTaxes)
            {
                // The pro forma pass uses clones whose federal status is replaced by the state
                // status, with split filing off and state taxes forced on for partner 1. Partner
                // 1's federal result then moves to the pro forma slot, and partner 2 gets a deep
                // copy, so the two packages share no objects.
                if (p1Settings.IsSplitFilingStatus && p1Settings.IsStateMfjIn)
                {

                    Dictionary<string, PartnerSettings> proFormaSettings = new Dictionary<string, PartnerSettings>();
                    proFormaSettings[p1Settings.Partner.Id] = createRdpProFormaSettingsClone(p1Settings);
                    proFormaSettings[p2Settings.Partner.Id] = createRdpProFormaSettingsClone(p2Settings);
                    proFormaSettings[p1Settings.Partner.Id].IncludeStateTaxes = true;
                    this.calculateTaxes(proFormaSettings);
                    mResults[mSupportCase.PrimaryRelationship.Partner1].FedTaxPackageToRdpProForma();
                    mResults[mSupportCase.PrimaryRelationship.Partner2] = (MasterTaxPackage)mResults[mSupportCase.PrimaryRelationship.Partner1].Clone(true);
                }
            }

            // The main pass uses the case's own settings and starts from the stored packages,
            // which hold the pro forma result when that pass ran.
            Dictionary<string, PartnerSettings> overrides = new Dictionary<string, PartnerSettings>();
            overrides[p1Settings.Partner.Id] = p1Settings;
            overrides[p2Settings.Partner.Id] = p2Settings;
            this.calculateTaxes (overrides);
            return mResults;
        }


        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a partner that no Calculate call
        /// has entered.
        /// </summary>
        public MasterTaxPackage TaxPackageForParter(Partner p)
        {
            return mResults[p];
        }

        /// <summary>
        /// A partner missing from the dictionary falls back to the case's settings, and a partner
        /// mapped to null is skipped in the per-partner path. The nested pro forma call relies on
        /// this to leave out the support partner.
        /// </summary>
        protected void calculateTaxes(Dictionary<string, PartnerSettings> partnerSettings)
        {
            Partner p1 = mSupportCase.PrimaryRelationship.Partner1;
            Partner p2 = mSupportCase.PrimaryRelationship.Partner2;

            PartnerSettings p1Settings = partnerSettings.ContainsKey(p1.Id) ?
                partnerSettings[p1.Id] : (PartnerSettings)mSupportCase.P1Settings;
            PartnerSettings p2Settings = partnerSettings.ContainsKey(p2.Id) ? 
                partnerSettings[p2.Id] : (PartnerSettings)mSupportCase.P2Settings;

            // Joint filing of the In type: one package is computed for the relationship and the
            // same object is stored for every partner, so a change through one entry shows through
            // all.
            if (p1Settings != null && p1Settings.IsMfjIn)
            {
                MasterTaxPackage mtp = this.calculateTaxes(
                        mSupportCase.PrimaryRelationship,
                        new MfjTaxSettings(p1Settings, p2Settings),
                        mResults.ContainsKey(p1) ? mResults[p1] : null
                        );

                foreach (Partner p in mSupportCase.PrimaryRelationship.Partners)
                {
                    mResults[p] = mtp;
                }
            }
            else
            {
                foreach (Partner p in mSupportCase.PrimaryRelationship.Partners)
                {
                    ITaxPayer taxPayer = null;
                    IPartnerSettings pSettings = partnerSettings.ContainsKey(p.Id) ?
                        partnerSettings[p.Id] : mSupportCase.PartnerSettings[p];
                    if (pSettings != null)
                    {
                        // A state-only pro forma is computed when the state status differs from
                        // the federal one, except for a state MFJ of the In type. The pro forma
                        // clones have split filing turned off, so the nested call never reaches
                        // this block again.
                        if (pSettings.IncludeStateTaxes && pSettings.SplitFilingStatus &&
                            pSettings.EffectiveStateFilingStatus != pSettings.FilingStatus)
                        {
                            if (pSettings.EffectiveStateFilingStatus != FilingStatus.MarriedFilingJoint ||
                                pSettings.StateMfjType != MfjType.In)
                            {
                                if (pSettings.EffectiveStateFilingStatus == FilingStatus.MarriedFilingJoint)
                                {
                                    // State MFJ of the Out type: the partner files jointly with
                                    // the new relationship's other partner, both set to MFJ Out,
                                    // and the support partner is mapped to null so the nested pass
                                    // skips them. That pass writes mResults[p], whose federal part
                                    // is then moved to the pro forma slot.
                                    taxPayer = p.NewRelationship;
                                    p.NewRelationship.PrimaryPayer = p;

                                    //create an Out-type MFJ return for the new spouse
                                    Partner spouse = p.NewRelationship.GetMyPartner(p);
                                    PartnerSettings rdpSettings = new PartnerSettings(spouse, mSupportCase);
                                    rdpSettings.FilingStatus = rdpSettings.StateFilingStatus = FilingStatus.MarriedFilingJoint;
                                    rdpSettings.MfjType = rdpSettings.StateMfjType = MfjType.Out;

                                    //create an alternative MFJ for this partner
                                    PartnerSettings altSettings = createRdpProFormaSettingsClone((PartnerSettings)pSettings);
                                    altSettings.MfjType = altSettings.StateMfjType = MfjType.Out;

                                    Dictionary<string, PartnerSettings> proFormaSettings =
                                        new Dictionary<string, PartnerSettings>();
                                    proFormaSettings[p.Id] = altSettings;
                                    proFormaSettings[spouse.Id] = createRdpProFormaSettingsClone(rdpSettings);
                                    proFormaSettings[p.SupportRelationship.GetMyPartner(p).Id] = null;

                                    this.calculateTaxes(proFormaSettings);
                                    mResults[p].FedTaxPackageToRdpProForma();
                                }
                                else
                                {
                                    // Any other state status is computed for the partner alone,
                                    // with the tax spouse cleared, and its federal part is
                                    // likewise moved to the pro forma slot.
                                    p.TaxSpouse = null;
                                    taxPayer = p;
                                    mResults[p] = this.calculateTaxes(
                                        taxPayer,
                                        createRdpProFormaSettingsClone((PartnerSettings)pSettings),
                                        mResults[p]
                                        );
                                    mResults[p].FedTaxPackageToRdpProForma();
                                }
                            }
                        }

                        // Federal MFJ on this path means a joint return with the new relationship;
                        // the other partner's settings carry no personal exemptions and are
                        // wrapped with this partner's into MfjTaxSettings.
                        if (pSettings.FilingStatus == FilingStatus.MarriedFilingJoint)
                        {
                            taxPayer = p.NewRelationship;
                            p.NewRelationship.PrimaryPayer = p;
                            PartnerSettings ps = new PartnerSettings(p.NewRelationship.GetMyPartner(p), mSupportCase);
                            ps.UserExemptions.Personal = 0;
                            ps.FilingStatus = FilingStatus.MarriedFilingJoint;
                            pSettings = new MfjTaxSettings(pSettings, ps);
                        }
                        else 
                        {
                            // With MFS In on either side, partner 2 takes partner 1's deduction
                            // option and the tax spouse is the support partner; otherwise the tax
                            // spouse is the new relationship's other partner.
                            if (p1Settings.IsMfsIn || p2Settings.IsMfsIn)
                            {
                                p2Settings.MfsInDeductionOption = p1Settings.MfsInDeductionOption;
                                p.TaxSpouse = p.SupportPartner;
                            }
                            else
                            {
                                p.TaxSpouse = p.NewRelationship.GetMyPartner(p);
                            }
                            taxPayer = p;
                        }
                        // The stored package, including any pro forma result just moved into it,
                        // is the starting package.
                        mResults[p] = this.calculateTaxes(
                            taxPayer,
                            pSettings,
                            mResults.ContainsKey(p) ? mResults[p] : null
                        );
                    }
                }
            }
        }

        protected virtual MasterTaxPackage calculateTaxes(ITaxPayer taxPayer, IPartnerSettings settings)
        {
            return calculateTaxes(taxPayer, settings, null);
        }

        /// <summary>
        /// Returns the given package unchanged, possibly null, when the settings include no taxes.
        /// The state calculator is handed to the US calculator instead of being run here, so
        /// usTc.Calculate produces the whole result, and UseDomesticPartnerRules is set before that
        /// call.
        /// </summary>
        protected virtual MasterTaxPackage calculateTaxes(ITaxPayer taxPayer, IPartnerSettings settings, MasterTaxPackage masterTp)
        {
            if (settings.IncludesAnyTaxes)
            {
                if (masterTp == null)
                    masterTp = new MasterTaxPackage();
                //eg CA
                TaxCalculator stateTc = null;
                if (settings.IncludesAnyStateTaxes)
                {
                    stateTc = StateTaxCalculator.CreateTaxCalculator(Jurisdiction.CA, masterTp, taxPayer, settings, mSupportCase.ChildSettings, mSupportCase.Year);
                }
                //helper method to return us calc based on payer's filing status
                TaxCalculator usTc = USTaxCalculatorBase.CreateTaxCalculator(masterTp, taxPayer, settings, mSupportCase.ChildSettings, stateTc, mSupportCase.Year);
                settings.UseDomesticPartnerRules = mSupportCase.PrimaryRelationship.RelationshipType == RelationshipType.DomesticPartners;
                masterTp = usTc.Calculate();
            }
            return masterTp;
        }

        /// <summary>
        /// A partner filing MFS federally with a state status of MFJ gets a clone that files MFJ
        /// with split filing off.
        /// </summary>
        protected virtual PartnerSettings createRdpProFormaSettingsClone(PartnerSettings ps)
        {
            PartnerSettings clone = (PartnerSettings)ps.Clone();
            clone.SplitFilingStatus = false;
            clone.FilingStatus = clone.StateFilingStatus;
            return clone;
        }

        /// <summary>
        /// Monthly amounts are annual figures divided by 12; wages of 60,000 give 5,000. Payroll
        /// taxes and CASDI come from the package's spouse slots when the partner files MFJ In as
        /// partner 2 of the support relationship.
        /// </summary>
        public Paycheck ComputePaycheck(Partner p, decimal targetAnnualFedIncomeTax, decimal targetAnnualStateIncomeTax, MasterTaxPackage masterTaxPkg)
        {
            Paycheck retVal = new Paycheck();
            PartnerSettings pSettings = (PartnerSettings)mSupportCase.PartnerSettings[p];
            TaxCalculator stateTc = null;
            if (pSettings.IncludeStateTaxes)
            {
                stateTc = StateTaxCalculator.CreateTaxCalculator(Jurisdiction.CA, masterTaxPkg, p, pSettings, mSupportCase.ChildSettings, mSupportCase.Year);
            }

            TaxCalculator taxCalc = USTaxCalculatorBase.CreateTaxCalculator(masterTaxPkg, p, pSettings, mSupportCase.ChildSettings, stateTc, mSupportCase.Year);

            retVal.MonthlyWages = p.Wages / 12.0M;

            if (pSettings.IncludeFederalTaxes)
            {
                retVal.FedWhDetails = ((USTaxCalculatorBase)taxCalc).CalculateOptimalWithholding(
                    p,
                    pSettings,
                    targetAnnualFedIncomeTax,
                    masterTaxPkg.UsTaxPackage
                );

                UsTaxPackage usPkg = (UsTaxPackage)masterTaxPkg.UsTaxPackage;
                PayrollAndSETaxes payrollTaxes = pSettings.IsMfjIn && p.Id == p.SupportRelationship.Partner2.Id ?
                                 usPkg.SpousePayrollSeTaxes : usPkg.PayrollSeTaxes;

                if (pSettings.IncludeSocialSecurity)
                    retVal.Fica = payrollTaxes.SocialSecurity / 12.0M;
                if (pSettings.IncludeMedicare)
                    retVal.Medicare = payrollTaxes.MedicareDueToWages / 12.0M;

            }
            if (pSettings.IncludeStateTaxes)
            {
                StateTaxPackage stPkg = (StateTaxPackage)masterTaxPkg.StateTaxPackage;
                // Reads the allowance count from the federal withholding details, which are set
                // only by the federal block above.
                retVal.StateWhDetails = ((StateTaxCalculator)stateTc).CalculateWithholding(
                    p,
                    pSettings,
                    targetAnnualStateIncomeTax,
                    retVal.FedWhDetails.WithholdingAllowanceCount,
                    stPkg);
                if (pSettings.IncludeCasdi)
                    retVal.Casdi = (pSettings.IsMfjIn && p.Id == p.SupportRelationship.Partner2.Id ?
                        stPkg.SpouseCasdiOwed : stPkg.CasdiOwed) / 12.0M;
            }
            return retVal;
        }

        /// <summary>
        /// Builds the same calculators as ComputePaycheck but returns only the federal withholding
        /// details.
        /// </summary>
        public WithholdingDetails CalculateOptimalWithholding(Partner p, decimal monthlyIncomeTax, MasterTaxPackage masterTaxPkg)
        {
            PartnerSettings pSettings = (PartnerSettings)mSupportCase.PartnerSettings[p];
            TaxCalculator stateTc = null;
            if (pSettings.IncludeStateTaxes)
            {
                stateTc = StateTaxCalculator.CreateTaxCalculator(Jurisdiction.CA, masterTaxPkg, p, pSettings, mSupportCase.ChildSettings, mSupportCase.Year);
            }

            TaxCalculator taxCalc = USTaxCalculatorBase.CreateTaxCalculator(masterTaxPkg, p, pSettings, mSupportCase.ChildSettings, stateTc, mSupportCase.Year);

            return ((USTaxCalculatorBase)taxCalc).CalculateOptimalWithholding(p,
                pSettings, monthlyIncomeTax, masterTaxPkg.UsTaxPackage);
        }
    }
}
