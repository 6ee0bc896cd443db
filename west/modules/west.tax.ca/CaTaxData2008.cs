using System.Collections.Generic;
using west.tax.us;

namespace west.tax.ca
{
    /// <summary>
    /// California figures for tax year 2008 (FTB "2008 California Tax Rates and Exemptions", the
    /// 2008 Form 540 instructions, EDD's 2008 SDI rate and wage limit, and the withholding
    /// schedules' Method B). Amounts keyed by filing status use the FilingStatus names as keys; a
    /// surviving spouse shares the joint figures.
    /// </summary>
    public class CaTaxData2008
    {
        // Schedules X, Y and Z.
        public Dictionary<string, TaxRateSchedule> RateSchedules = byStatus(
            schedule(7168M, 16994M, 26821M, 37233M, 47055M),
            schedule(14336M, 33988M, 53642M, 74466M, 94110M),
            schedule(7168M, 16994M, 26821M, 37233M, 47055M),
            schedule(14345M, 33989M, 43814M, 54225M, 64050M));

        public Dictionary<string, decimal> StandardDeduction = byStatus(3692M, 7384M, 3692M, 7384M);

        // Exemption credits; above the threshold each credit falls by $6 for each $2,500
        // ($1,250 MFS) or part of it (the joint personal credit, two credits, by $12).
        public decimal PersonalCredit = 99M;
        public decimal SeniorCredit = 99M;
        public decimal BlindCredit = 99M;
        public decimal DependentCredit = 309M;
        public int SeniorAge = 65;
        public Dictionary<string, decimal> PhaseOutStart = byStatus(163187M, 326379M, 163187M, 244785M);
        public decimal PhaseOutStep = 2500M;
        public decimal PhaseOutStepMfs = 1250M;
        public decimal PhaseOutPerCredit = 6M;

        // Itemized deductions fall by 6% of federal AGI over the same thresholds, at most 80% of
        // the deductions it applies to.
        public decimal ItemizedLimitRate = .06M;
        public decimal ItemizedLimitMaximum = .80M;

        // Mental Health Services Tax.
        public decimal MentalHealthTaxRate = .01M;
        public decimal MentalHealthTaxStart = 1000000M;

        // State Disability Insurance.
        public decimal SdiRate = .008M;
        public decimal SdiWageLimit = 86698M;

        // Withholding, Method B: standard deduction by category (single or married with 0 or 1
        // allowance, married with 2 or more or head of household), the tax rate table, and the
        // exemption allowance credit per allowance.
        public decimal WithholdingStandardDeductionLow = 3692M;
        public decimal WithholdingStandardDeductionHigh = 7384M;
        public decimal WithholdingAllowanceCredit = 99M;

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

        private static TaxRateSchedule schedule(decimal at2, decimal at4, decimal at6, decimal at8, decimal at93)
        {
            return new TaxRateSchedule(new Bracket[] {
                new Bracket(0M, .01M),
                new Bracket(at2, .02M),
                new Bracket(at4, .04M),
                new Bracket(at6, .06M),
                new Bracket(at8, .08M),
                new Bracket(at93, .093M),
            });
        }
    }
}
