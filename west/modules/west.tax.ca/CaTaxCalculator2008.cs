using System;
using System.Collections.Generic;
using west.support;
using west.tax.state;
using west.tax.state.ca;
using west.tax.us;

namespace west.tax.ca
{
    /// <summary>
    /// California income tax and CASDI for 2008. The federal calculator runs this one once
    /// federal AGI and exemptions are known, and reads the federal return from the master tax
    /// package (the pro forma joint return, when the state return is joint and the federal one
    /// is not).
    /// </summary>
    [TaxCalculator(Jurisdiction.CA, 2008)]
    public class CaTaxCalculator2008 : StateTaxCalculator
    {
        private static readonly CaTaxData2008 D = new CaTaxData2008();

        public CaTaxCalculator2008(MasterTaxPackage tp, ITaxPayer payer, ITaxSettings settings,
                                   Dictionary<Child, IChildSettings> childSettings, int year)
            : base(Jurisdiction.CA, tp, payer, settings, childSettings, year)
        {
        }

        /// <summary>
        /// The figures of the year, listed by TaxCalculator.LoadedTaxDataAsJson.
        /// </summary>
        public static CaTaxData2008 TaxDataClass { get { return D; } }

        public CaTaxData2008 Data { get { return D; } }

        public override TaxPackage CreateTaxPackage()
        {
            return new CaTaxPackage2008(mYear, 2008);
        }

        public override MasterTaxPackage Calculate()
        {
            IStateTaxSettings s = (IStateTaxSettings)mSettings;
            bool includeIncomeTax = s.FederalTaxSettings.IncludeStateTaxes;
            FilingStatus fs = s.EffectiveStateFilingStatus;
            CaTaxPackage2008 tp = (CaTaxPackage2008)CreateTaxPackage();
            tp.FilingStatus = fs;
            tp.IncludeIncomeTax = includeIncomeTax;
            tp.Multiplier = s.StateTaxMultiplier;
            mMasterTp.StateTaxPackage = tp;
            Form540 f = tp.Form540;
            f.Used = includeIncomeTax;

            bool joint = mPayer.PrimaryPayer != mPayer;
            ITaxPayer primary = joint ? mPayer.PrimaryPayer : mPayer;
            ITaxPayer spouse = joint ? mPayer.TaxSpouse : null;
            bool proForma = fs == FilingStatus.MarriedFilingJoint && mMasterTp.RdpProFormaFedTaxPackage != null;
            UsTaxPackage fed = (UsTaxPackage)(proForma ? mMasterTp.RdpProFormaFedTaxPackage : mMasterTp.UsTaxPackage);

            // A joint state return figured from the pro forma federal one gives each partner a
            // package of his own; Partner2's CASDI goes where a joint return keeps the spouse's.
            Partner alone = joint ? null : mPayer as Partner;
            bool asSpouse = proForma && s.IsStateMfjIn && alone != null && alone.SupportRelationship != null
                && alone == alone.SupportRelationship.Partner2;
            decimal own = s.IncludeCasdi ? sdi(primary) : 0M;
            f["SDI"] = tp.CasdiOwed = asSpouse ? 0M : own;
            f["SDIs"] = tp.SpouseCasdiOwed = asSpouse ? own : ((s.IncludeCasdi && spouse != null) ? sdi(spouse) : 0M);

            // Income: federal AGI without the social security benefits and unemployment
            // compensation California does not tax, with the health savings account deduction
            // added back.
            f["13"] = fed.getTaxFigure("AGI");
            f["14"] = fed.getTaxFigure("TaxableSocialSecurity") + fed.getTaxFigure("UnemploymentCompensation");
            f["15"] = f["13"] - f["14"];
            f["16"] = fed.getTaxFigure("HealthSavingsAccountDeduction") + mPayer.CaAdjustmentToAgi;
            f["17"] = f["15"] + f["16"];

            // Deduction: federal itemized deductions without state income or sales taxes, less
            // the California limitation, or the standard deduction.
            decimal overStart = f["13"] - D.Get(D.PhaseOutStart, fs);
            decimal itemized = fed.getTaxFigure("ItemizedExceptStateTaxes") + mPayer.CaAdjustmentToItemizedDeductions;
            decimal limited = itemized - fed.getTaxFigure("ItemizedNotLimited");
            if (overStart > 0M && limited > 0M)
                itemized -= Math.Min(D.ItemizedLimitMaximum * limited, D.ItemizedLimitRate * overStart);
            f["18i"] = itemized;
            f["18s"] = D.Get(D.StandardDeduction, fs);
            switch (s.FederalTaxSettings.EffectiveDeductionMethod)
            {
                case DeductionMethod.Itemized:
                    f["18"] = f["18i"];
                    break;
                case DeductionMethod.Standard:
                    f["18"] = f["18s"];
                    break;
                default:
                    f["18"] = Math.Max(f["18i"], f["18s"]);
                    break;
            }
            f["19"] = NotLessThanZero(f["17"] - f["18"]);

            Bracket bracket;
            f["31"] = D.GetRateSchedule(fs).getTax(f["19"], out bracket);
            tp.IncomeTaxBracket = bracket;

            exemptionCredits(f, fed, fs, primary, spouse, overStart);
            f["35"] = NotLessThanZero(f["31"] - f["32"]);
            f["62"] = s.IncludeMentalHealthTax ? D.MentalHealthTaxRate * NotLessThanZero(f["19"] - D.MentalHealthTaxStart) : 0M;
            f["64"] = f["35"] + f["62"];

            // The base class splits a joint liability by the joint settings of both partners.
            if (fs != FilingStatus.MarriedFilingJoint || mSettings is MfjTaxSettings)
            {
                Dictionary<string, decimal> liability = tp.PayerLiability;
                calculatePayerLiabilites(ref liability);
            }
            return mMasterTp;
        }

        private decimal sdi(ITaxPayer p)
        {
            return D.SdiRate * Math.Min(p.SdiWages, D.SdiWageLimit);
        }

        /// <summary>
        /// Exemption credits: the personal ones as on the federal return, one more for each
        /// spouse who is blind or 65 or older, and one for each federal dependent; above the
        /// threshold each credit falls by $6 per step, none below zero.
        /// </summary>
        private void exemptionCredits(Form540 f, UsTaxPackage fed, FilingStatus fs, ITaxPayer primary, ITaxPayer spouse, decimal overStart)
        {
            int personal = fed.PersonalExemptions + fed.SpouseExemptions;
            int blind = (primary.Blind ? 1 : 0) + (spouse != null && spouse.Blind ? 1 : 0);
            int senior = senior65(primary) + senior65(spouse);
            int dependents = fed.DependentExemptions;
            f.Line("7n").Value = personal;
            f["7"] = personal * D.PersonalCredit;
            f.Line("8n").Value = blind;
            f["8"] = blind * D.BlindCredit;
            f.Line("9n").Value = senior;
            f["9"] = senior * D.SeniorCredit;
            f.Line("10n").Value = dependents;
            f["10"] = dependents * D.DependentCredit;
            f["11"] = f["7"] + f["8"] + f["9"] + f["10"];

            decimal cut = 0M;
            if (overStart > 0M)
            {
                decimal step = fs == FilingStatus.MarriedFilingSeparate ? D.PhaseOutStepMfs : D.PhaseOutStep;
                cut = Math.Ceiling(overStart / step) * D.PhaseOutPerCredit;
            }
            decimal own = NotLessThanZero(f["7"] + f["8"] + f["9"] - cut * (personal + blind + senior));
            decimal deps = NotLessThanZero(f["10"] - cut * dependents);
            f["32"] = own + deps;
        }

        private int senior65(ITaxPayer p)
        {
            return (p != null && p.GetAgeAsOf(AgeDate) >= D.SeniorAge) ? 1 : 0;
        }

        /// <summary>
        /// Ages are taken at the end of the case's year: a case of a year without calculators is
        /// figured with this year's rules, but its people are as old as in their own year.
        /// </summary>
        private DateTime AgeDate
        {
            get
            {
                MfjTaxSettings mfj = mSettings as MfjTaxSettings;
                PartnerSettings ps = (mfj != null ? mfj.PrimarySettings : mSettings) as PartnerSettings;
                return (ps != null && ps.SupportCase != null) ? new DateTime(ps.SupportCase.Year, 12, 31) : LastDayOfTaxYear;
            }
        }

        //-----------------------------------------------------------------------
        // Withholding (Method B, annual)

        /// <summary>
        /// Withholding for the given allowances: wages less the standard deduction of the
        /// withholding category, taxed by the rate table of the filing status, less the exemption
        /// allowance credit of each allowance. Amounts returned are monthly, except
        /// WithholdingAllowance, the year's credit for the allowances; monthlyTaxes carries the
        /// year's tax, as the callers pass it.
        /// </summary>
        public override WithholdingDetails CalculateWithholding(Partner p, ITaxSettings pSettings, decimal monthlyTaxes, int allowances, TaxPackage caTaxPkg)
        {
            IStateTaxSettings s = (IStateTaxSettings)pSettings;
            decimal annual = annualWithholding(p.TaxableWages, s.EffectiveStateFilingStatus, allowances);
            WithholdingDetails wd = new WithholdingDetails();
            wd.WithholdingAllowanceCount = allowances;
            wd.WithholdingAllowance = allowances * D.WithholdingAllowanceCredit;
            wd.Withholding = annual / 12M;
            wd.EstimatedTaxes = NotLessThanZero(monthlyTaxes - annual) / 12M;
            return wd;
        }

        /// <summary>
        /// The allowance count whose withholding comes closest to the year's state income tax.
        /// </summary>
        public override WithholdingDetails CalculateOptimalWithholding(Partner p, ITaxSettings pSettings, decimal monthlyIncomeTax, TaxPackage caTaxPkg)
        {
            WithholdingDetails best = null;
            for (int allowances = 0; ; allowances++)
            {
                WithholdingDetails wd = CalculateWithholding(p, pSettings, monthlyIncomeTax, allowances, caTaxPkg);
                if (best != null && Math.Abs(wd.Withholding * 12M - monthlyIncomeTax) >= Math.Abs(best.Withholding * 12M - monthlyIncomeTax))
                    break;
                best = wd;
                if (wd.Withholding <= 0M)
                    break;
            }
            return best;
        }

        private decimal annualWithholding(decimal wages, FilingStatus fs, int allowances)
        {
            WitholdingCategory category = withholdingCategory(fs, allowances);
            decimal deduction = (category == WitholdingCategory.Single || category == WitholdingCategory.Married1)
                ? D.WithholdingStandardDeductionLow : D.WithholdingStandardDeductionHigh;
            decimal taxable = NotLessThanZero(wages - deduction);
            Bracket ignored;
            decimal tax = D.GetRateSchedule(fs).getTax(taxable, out ignored)
                + D.MentalHealthTaxRate * NotLessThanZero(taxable - D.MentalHealthTaxStart);
            return NotLessThanZero(tax - allowances * D.WithholdingAllowanceCredit);
        }

        private static WitholdingCategory withholdingCategory(FilingStatus fs, int allowances)
        {
            switch (fs)
            {
                case FilingStatus.MarriedFilingJoint:
                case FilingStatus.SurvivingSpouse:
                    return allowances <= 1 ? WitholdingCategory.Married1 : WitholdingCategory.Married2;
                case FilingStatus.HeadOfHousehold:
                    return WitholdingCategory.HeadOfHousehold;
                default:
                    return WitholdingCategory.Single;
            }
        }
    }
}
