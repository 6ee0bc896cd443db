using System.Collections.Generic;

namespace west.tax.us
{
    /// <summary>
    /// Federal figures for tax year 2008 (Rev. Proc. 2007-66, the 2008 Form 1040 instructions,
    /// Pub. 15 (Circular E), Pub. 596 and Pub. 972). Amounts keyed by filing status use the
    /// FilingStatus names as keys; a surviving spouse shares the joint figures.
    /// </summary>
    public class UsTaxData2008
    {
        // Exemptions: $3,500 each; above the threshold 2% per $2,500 ($1,250 MFS) or part of it,
        // of which only one third applies in 2008.
        public decimal ExemptionAmount = 3500M;
        public Dictionary<string, decimal> ExemptionPhaseOutStart = byStatus(159950M, 239950M, 119975M, 199950M);
        public decimal ExemptionPhaseOutStep = 2500M;
        public decimal ExemptionPhaseOutStepMfs = 1250M;
        public decimal ExemptionPhaseOutRate = .02M;
        public decimal ExemptionPhaseOutShare = 1M / 3M;

        // Standard deduction, its additions for age 65 or blindness, and the 2008 addition for
        // real estate taxes paid by those who do not itemize.
        public Dictionary<string, decimal> StandardDeduction = byStatus(5450M, 10900M, 5450M, 8000M);
        public decimal AdditionalStandardDeductionMarried = 1050M;
        public decimal AdditionalStandardDeductionUnmarried = 1350M;
        public decimal RealEstateTaxStandardDeduction = 500M;
        public decimal RealEstateTaxStandardDeductionMfj = 1000M;

        // Schedule A floors and the overall limitation (3% of AGI over the threshold, at most 80%
        // of the deductions it applies to, of which one third applies in 2008).
        public decimal MedicalFloor = .075M;
        public decimal MiscellaneousFloor = .02M;
        public decimal ItemizedLimitStart = 159950M;
        public decimal ItemizedLimitStartMfs = 79975M;
        public decimal ItemizedLimitRate = .03M;
        public decimal ItemizedLimitMaximum = .80M;
        public decimal ItemizedLimitShare = 1M / 3M;

        // Tax rate schedules X, Y-1, Y-2 and Z; the capital gain rate of a bracket applies to
        // qualified dividends and net capital gain falling in it.
        public Dictionary<string, TaxRateSchedule> RateSchedules = byStatus(
            schedule(8025M, 32550M, 78850M, 164550M, 357700M),
            schedule(16050M, 65100M, 131450M, 200300M, 357700M),
            schedule(8025M, 32550M, 65725M, 100150M, 178850M),
            schedule(11450M, 43650M, 112650M, 182400M, 357700M));

        public decimal CapitalLossLimit = 3000M;
        public decimal CapitalLossLimitMfs = 1500M;

        // Taxable social security benefits worksheet.
        public decimal SocialSecurityBase = 25000M;
        public decimal SocialSecurityBaseMfj = 32000M;
        public decimal SocialSecurityAdjustedBaseStep = 9000M;
        public decimal SocialSecurityAdjustedBaseStepMfj = 12000M;

        // Child tax credit, phase-out of $50 per $1,000 or part of it, and the refundable part.
        public decimal ChildTaxCredit = 1000M;
        public Dictionary<string, decimal> ChildTaxCreditPhaseOutStart = byStatus(75000M, 110000M, 55000M, 75000M);
        public decimal ChildTaxCreditPhaseOutStep = 1000M;
        public decimal ChildTaxCreditPhaseOutAmount = 50M;
        public decimal AdditionalChildTaxCreditFloor = 8500M;
        public decimal AdditionalChildTaxCreditRate = .15M;

        // Child and dependent care credit.
        public decimal CareExpenseLimitOne = 3000M;
        public decimal CareExpenseLimitTwo = 6000M;
        public decimal CareCreditMaxRate = .35M;
        public decimal CareCreditMinRate = .20M;
        public decimal CareCreditRateStart = 15000M;
        public decimal CareCreditRateStep = 2000M;
        public int CareCreditChildAge = 13;

        // Earned income credit for no, one, and two or more qualifying children; the caps are the
        // incomes at which the credit is fully phased out.
        public EarnedIncomeCreditFormula[] EarnedIncomeCredit = new EarnedIncomeCreditFormula[] {
            eic(438M, .0765M, .0765M, 12880M, 15880M),
            eic(2917M, .34M, .1598M, 33995M, 36995M),
            eic(4824M, .40M, .2106M, 38646M, 41646M),
        };
        public decimal EicInvestmentIncomeLimit = 2950M;
        public int EicMinimumAgeWithoutChild = 25;
        public int EicMaximumAgeWithoutChild = 64;
        public decimal AdvanceEicShare = .60M;

        public int ChildTaxCreditAge = 17;
        public int QualifyingChildAge = 19;
        public int SeniorAge = 65;

        // Payroll and self-employment taxes.
        public decimal SocialSecurityWageBase = 102000M;
        public decimal SocialSecurityRate = .062M;
        public decimal MedicareRate = .0145M;
        public decimal SeEarningsFactor = .9235M;
        public decimal SeSocialSecurityRate = .124M;
        public decimal SeMedicareRate = .029M;
        public decimal SeMinimumEarnings = 400M;

        // Percentage method withholding (Pub. 15, annual payroll period), on wages less
        // allowances.
        public decimal WithholdingAllowance = 3500M;
        public TaxRateSchedule WithholdingSingle = withholding(
            0M, 2650M, 10300M, 33960M, 79725M, 166500M, 359650M);
        public TaxRateSchedule WithholdingMarried = withholding(
            0M, 8000M, 23550M, 72150M, 137850M, 207700M, 365100M);

        public TaxRateSchedule GetRateSchedule(FilingStatus fs)
        {
            return RateSchedules[fs.ToString()];
        }

        public decimal Get(Dictionary<string, decimal> figures, FilingStatus fs)
        {
            return figures[fs.ToString()];
        }

        private static Dictionary<string, T> byStatus<T>(T single, T joint, T separate, T head)
        {
            Dictionary<string, T> d = new Dictionary<string, T>();
            d[FilingStatus.Single.ToString()] = single;
            d[FilingStatus.MarriedFilingJoint.ToString()] = joint;
            d[FilingStatus.MarriedFilingSeparate.ToString()] = separate;
            d[FilingStatus.HeadOfHousehold.ToString()] = head;
            d[FilingStatus.SurvivingSpouse.ToString()] = joint;
            return d;
        }

        private static TaxRateSchedule schedule(decimal at15, decimal at25, decimal at28, decimal at33, decimal at35)
        {
            return new TaxRateSchedule(new Bracket[] {
                new Bracket(0M, .10M, 0M),
                new Bracket(at15, .15M, 0M),
                new Bracket(at25, .25M, .15M),
                new Bracket(at28, .28M, .15M),
                new Bracket(at33, .33M, .15M),
                new Bracket(at35, .35M, .15M),
            });
        }

        private static TaxRateSchedule withholding(params decimal[] starts)
        {
            decimal[] rates = { 0M, .10M, .15M, .25M, .28M, .33M, .35M };
            Bracket[] b = new Bracket[starts.Length];
            for (int i = 0; i < starts.Length; i++)
                b[i] = new Bracket(starts[i], rates[i]);
            return new TaxRateSchedule(b);
        }

        private static EarnedIncomeCreditFormula eic(decimal max, decimal inRate, decimal outRate, decimal capUnmarried, decimal capMarried)
        {
            EarnedIncomeCreditFormula f = new EarnedIncomeCreditFormula();
            f.MaxCredit = max;
            f.PhaseInRate = inRate;
            f.PhaseOutRate = outRate;
            f.EarnedIncomeCap[MaritalStatus.Unmarried] = capUnmarried;
            f.EarnedIncomeCap[MaritalStatus.Married] = capMarried;
            return f;
        }
    }
}
