/*
 * Presents a married couple filing jointly as a single ITaxPayer, so calculators written for one
 * filer can run on the joint return. A subclass supplies the two members through PrimaryPayer and
 * TaxSpouse, plus the Children and Dependents maps. Every combined amount reads both members at
 * call time rather than storing totals, so later changes to either member show up on the next
 * read. Most amounts are the plain sum of the two, age and blindness come from the primary member
 * alone, and living together and custody are answered as true without consulting either member.
 */
using System;
using System.Collections.Generic;
using west.tax;
using west.tax.us;


namespace west.tax
{
    [Serializable()]
    public abstract class MfjTaxPayerBase : ObjId, ITaxPayer
    {
        /// <summary>
        /// Source of the age and blindness this class reports, and the first term of every summed
        /// amount; it must be non-null before any member here is read, or the read throws
        /// NullReferenceException.
        /// </summary>
        public abstract ITaxPayer PrimaryPayer { get; set; }

        /// <summary>
        /// Second term of every summed amount; only a getter is declared here, so how the spouse is
        /// set or derived is up to the subclass, and it too must be non-null before amounts are
        /// read.
        /// </summary>
        public abstract ITaxPayer TaxSpouse { get; }

        /// <summary>
        /// Age comes from the primary member only, so an age test on the joint filer ignores the
        /// spouse's age entirely.
        /// </summary>
        public short GetAgeAsOf(DateTime date)
        {
            return PrimaryPayer.GetAgeAsOf(date);
        }

        /// <summary>
        /// Reflects only the primary member, so a blind spouse with a sighted primary member reads
        /// as false here.
        /// </summary>
        public bool Blind
        {
            get { return PrimaryPayer.Blind; }
        }

        /// <summary>
        /// Signature for a getter that pulls one decimal from a taxpayer, so a caller can combine
        /// an amount that has no summing property below.
        /// </summary>
        public delegate decimal TaxPayerGetterDelegate(ITaxPayer tp);

        /// <summary>
        /// Applies the getter once to each member and adds the results. For example, tp =&gt;
        /// tp.Wages with primary wages of 50000 and spouse wages of 30000 returns 80000, the same
        /// as the Wages property.
        /// </summary>
        public decimal getCombinedProperty(TaxPayerGetterDelegate getter)
        {
            return getter(this.PrimaryPayer) + getter(this.TaxSpouse);
        }

        /// <summary>
        /// The same child is passed to both members and their results are added, so an expense both
        /// members report for that child is counted twice.
        /// </summary>
        public decimal GetChildCareExpenses(ITaxDependent child)
        {
            return PrimaryPayer.GetChildCareExpenses(child) + TaxSpouse.GetChildCareExpenses(child);
        }
        /// <summary>
        /// From here on, each summing property reads the matching property from both members and
        /// adds them, with no rounding, capping or netting. A negative value from one member
        /// offsets the other's: -2000 and 500 give -1500.
        /// </summary>
        public decimal Wages { get { return PrimaryPayer.Wages + TaxSpouse.Wages; } }
        public decimal TaxableWages { get { return PrimaryPayer.TaxableWages + TaxSpouse.TaxableWages; } }
        public decimal SdiWages { get { return PrimaryPayer.SdiWages + TaxSpouse.SdiWages; } }
        /// <summary>
        /// Wage bases are summed across members here, so any per-person cap a caller applies has to
        /// use each member's own value, not this joint sum.
        /// </summary>
        public decimal PayrollTaxableWages { get { return PrimaryPayer.PayrollTaxableWages + TaxSpouse.PayrollTaxableWages; } }
        public decimal PreTaxWageDeductions { get { return PrimaryPayer.PreTaxWageDeductions + TaxSpouse.PreTaxWageDeductions; } }
        public decimal TaxableInterest { get { return PrimaryPayer.TaxableInterest + TaxSpouse.TaxableInterest; } }
        public decimal TaxExemptInterest { get { return PrimaryPayer.TaxExemptInterest + TaxSpouse.TaxExemptInterest; } }
        public decimal NonqualifiedDividends { get { return PrimaryPayer.NonqualifiedDividends + TaxSpouse.NonqualifiedDividends; } }
        public decimal QualifiedDividends { get { return PrimaryPayer.QualifiedDividends + TaxSpouse.QualifiedDividends; } }
        public decimal OrdinaryDividends { get { return PrimaryPayer.OrdinaryDividends + TaxSpouse.OrdinaryDividends; } }
        public decimal TaxableRefunds { get { return PrimaryPayer.TaxableRefunds + TaxSpouse.TaxableRefunds; } }
        public decimal AlimonyReceived { get { return PrimaryPayer.AlimonyReceived + TaxSpouse.AlimonyReceived; } }
        public decimal MaritalSupportReceived { get { return PrimaryPayer.MaritalSupportReceived + TaxSpouse.MaritalSupportReceived; } }
        public decimal MaritalSupportOutReceived { get { return PrimaryPayer.MaritalSupportOutReceived + TaxSpouse.MaritalSupportOutReceived; } }
        public decimal SelfEmployedIncome { get { return PrimaryPayer.SelfEmployedIncome + TaxSpouse.SelfEmployedIncome; } }
        public decimal OperatingLosses { get { return PrimaryPayer.OperatingLosses + TaxSpouse.OperatingLosses; } }
        public decimal OtherGains { get { return PrimaryPayer.OtherGains + TaxSpouse.OtherGains; } }
        public decimal IraDistributions { get { return PrimaryPayer.IraDistributions + TaxSpouse.IraDistributions; } }
        public decimal PensionDistributions { get { return PrimaryPayer.PensionDistributions + TaxSpouse.PensionDistributions; } }
        public decimal FarmIncome { get { return PrimaryPayer.FarmIncome + TaxSpouse.FarmIncome; } }
        public decimal UnemploymentCompensation { get { return PrimaryPayer.UnemploymentCompensation + TaxSpouse.UnemploymentCompensation; } }
        public decimal SocialSecurityBenefits { get { return PrimaryPayer.SocialSecurityBenefits + TaxSpouse.SocialSecurityBenefits; } }
        public decimal OtherTaxableIncome { get { return PrimaryPayer.OtherTaxableIncome + TaxSpouse.OtherTaxableIncome; } }
        public decimal NonTaxableIncome { get { return PrimaryPayer.NonTaxableIncome + TaxSpouse.NonTaxableIncome; } }
        public decimal NonTaxableCombatPay { get { return PrimaryPayer.NonTaxableCombatPay + TaxSpouse.NonTaxableCombatPay; } }
        public decimal EducatorExpenses { get { return PrimaryPayer.EducatorExpenses + TaxSpouse.EducatorExpenses; } }
        public decimal BusinessExpenses { get { return PrimaryPayer.BusinessExpenses + TaxSpouse.BusinessExpenses; } }
        public decimal IraDeduction { get { return PrimaryPayer.IraDeduction + TaxSpouse.IraDeduction; } }
        public decimal StudentLoanInterest { get { return PrimaryPayer.StudentLoanInterest + TaxSpouse.StudentLoanInterest; } }
        public decimal TuitionAndFees { get { return PrimaryPayer.TuitionAndFees + TaxSpouse.TuitionAndFees; } }
        public decimal HealthSavingsAccountDeduction { get { return PrimaryPayer.HealthSavingsAccountDeduction + TaxSpouse.HealthSavingsAccountDeduction; } }
        public decimal MovingExpenses { get { return PrimaryPayer.MovingExpenses + TaxSpouse.MovingExpenses; } }
        public decimal SelfEmployedHealthInsuranceDeduction { get { return PrimaryPayer.SelfEmployedHealthInsuranceDeduction + TaxSpouse.SelfEmployedHealthInsuranceDeduction; } }
        public decimal SelfEmployedSep { get { return PrimaryPayer.SelfEmployedSep + TaxSpouse.SelfEmployedSep; } }
        public decimal EarlyWithdrawalPenalty { get { return PrimaryPayer.EarlyWithdrawalPenalty + TaxSpouse.EarlyWithdrawalPenalty; } }
        public decimal AlimonyPaid { get { return PrimaryPayer.AlimonyPaid + TaxSpouse.AlimonyPaid; } }
        public decimal MaritalSupportPaid { get { return PrimaryPayer.MaritalSupportPaid + TaxSpouse.MaritalSupportPaid; } }
        public decimal MaritalSupportOutPaid { get { return PrimaryPayer.MaritalSupportOutPaid + TaxSpouse.MaritalSupportOutPaid; } }
        /// <summary>
        /// Short-term and long-term gains are each added within their own term, so the two holding
        /// periods stay separate in the joint figures.
        /// </summary>
        public decimal ShortTermCapitalGain { get { return PrimaryPayer.ShortTermCapitalGain + TaxSpouse.ShortTermCapitalGain; } }
        public decimal LongTermCapitalGain { get { return PrimaryPayer.LongTermCapitalGain + TaxSpouse.LongTermCapitalGain; } }
        public decimal RDPSupportReceived { get { return PrimaryPayer.RDPSupportReceived + TaxSpouse.RDPSupportReceived; } }
        public decimal RDPSupportOutReceived { get { return PrimaryPayer.RDPSupportOutReceived + TaxSpouse.RDPSupportOutReceived; } }
        public decimal RDPSupportPaid { get { return PrimaryPayer.RDPSupportPaid + TaxSpouse.RDPSupportPaid; } }
        public decimal RDPSupportOutPaid { get { return PrimaryPayer.RDPSupportOutPaid + TaxSpouse.RDPSupportOutPaid; } }
        public decimal HealthInsuranceWageDed { get { return PrimaryPayer.HealthInsuranceWageDed + TaxSpouse.HealthInsuranceWageDed; } }
        public decimal HealthInsurancePreTaxWageDed { get { return PrimaryPayer.HealthInsurancePreTaxWageDed + TaxSpouse.HealthInsurancePreTaxWageDed; } }
        public decimal RequiredUnionDues { get { return PrimaryPayer.RequiredUnionDues + TaxSpouse.RequiredUnionDues; } }
        public decimal MandatoryRetirementContributions { get { return PrimaryPayer.MandatoryRetirementContributions + TaxSpouse.MandatoryRetirementContributions; } }
        public decimal JobRelatedExpenses { get { return PrimaryPayer.JobRelatedExpenses + TaxSpouse.JobRelatedExpenses; } }
        public decimal ExtraordinaryHealthExpenses { get { return PrimaryPayer.ExtraordinaryHealthExpenses + TaxSpouse.ExtraordinaryHealthExpenses; } }
        public decimal UninsuredCatastrophicLosses { get { return PrimaryPayer.UninsuredCatastrophicLosses + TaxSpouse.UninsuredCatastrophicLosses; } }
        public decimal RentalIncome { get { return PrimaryPayer.RentalIncome + TaxSpouse.RentalIncome; } }
        public decimal RoyaltiesEtcIncome { get { return PrimaryPayer.RoyaltiesEtcIncome + TaxSpouse.RoyaltiesEtcIncome; } }
        public decimal RoyaltiesEtcIncomeSEtaxable { get { return PrimaryPayer.RoyaltiesEtcIncomeSEtaxable + TaxSpouse.RoyaltiesEtcIncomeSEtaxable; } }
        public decimal RoyaltiesEtcIncomePassive { get { return PrimaryPayer.RoyaltiesEtcIncomePassive + TaxSpouse.RoyaltiesEtcIncomePassive; } }
        public decimal UnrecapturedSec1250Gain { get { return PrimaryPayer.UnrecapturedSec1250Gain + TaxSpouse.UnrecapturedSec1250Gain; } }
        public decimal MedicalExpenses { get { return PrimaryPayer.MedicalExpenses + TaxSpouse.MedicalExpenses; } }
        public decimal PropertyTax { get { return PrimaryPayer.PropertyTax + TaxSpouse.PropertyTax; } }
        public decimal NetInvestmentIncome { get { return PrimaryPayer.NetInvestmentIncome + TaxSpouse.NetInvestmentIncome; } }
        public decimal DomesticProductionDed { get { return PrimaryPayer.DomesticProductionDed + TaxSpouse.DomesticProductionDed; } }
        public decimal OtherAdjustmentsToIncome { get { return PrimaryPayer.OtherAdjustmentsToIncome + TaxSpouse.OtherAdjustmentsToIncome; } }
        public decimal DeductibleInterestExpense { get { return PrimaryPayer.DeductibleInterestExpense + TaxSpouse.DeductibleInterestExpense; } }
        public decimal CharitableContributions { get { return PrimaryPayer.CharitableContributions + TaxSpouse.CharitableContributions; } }
        public decimal MiscellaneuosItemizedDeductions { get { return PrimaryPayer.MiscellaneuosItemizedDeductions + TaxSpouse.MiscellaneuosItemizedDeductions; } }
        public decimal ChildCarePaid { get { return PrimaryPayer.ChildCarePaid + TaxSpouse.ChildCarePaid; } }
        public decimal CaAdjustmentToAgi { get { return PrimaryPayer.CaAdjustmentToAgi + TaxSpouse.CaAdjustmentToAgi; } }
        public decimal CaAdjustmentToItemizedDeductions { get { return PrimaryPayer.CaAdjustmentToItemizedDeductions + TaxSpouse.CaAdjustmentToItemizedDeductions; } }
        public decimal CaStateSalesTaxPaid { get { return PrimaryPayer.CaStateSalesTaxPaid + TaxSpouse.CaStateSalesTaxPaid; } }
        public decimal CaNetOperatingLoss { get { return PrimaryPayer.CaNetOperatingLoss + TaxSpouse.CaNetOperatingLoss; } }
        public decimal CaAmtNetOperatingLoss { get { return PrimaryPayer.CaAmtNetOperatingLoss + TaxSpouse.CaAmtNetOperatingLoss; } }
        public decimal CaAmtIncomeExclusion { get { return PrimaryPayer.CaAmtIncomeExclusion + TaxSpouse.CaAmtIncomeExclusion; } }
        public decimal AmtMortgageInterestAjustment { get { return PrimaryPayer.AmtMortgageInterestAjustment + TaxSpouse.AmtMortgageInterestAjustment; } }
        public decimal AmtInvestmentInterestExpense { get { return PrimaryPayer.AmtInvestmentInterestExpense + TaxSpouse.AmtInvestmentInterestExpense; } }
        public decimal AmtPost1986Depreciation { get { return PrimaryPayer.AmtPost1986Depreciation + TaxSpouse.AmtPost1986Depreciation; } }
        public decimal AmtOtherAdjustments { get { return PrimaryPayer.AmtOtherAdjustments + TaxSpouse.AmtOtherAdjustments; } }
        public decimal AmtExcerciseOfIso { get { return PrimaryPayer.AmtExcerciseOfIso + TaxSpouse.AmtExcerciseOfIso; } }
        public decimal AmtPassiveActivities { get { return PrimaryPayer.AmtPassiveActivities + TaxSpouse.AmtPassiveActivities; } }
        public decimal AmtEstatesAndTrusts { get { return PrimaryPayer.AmtEstatesAndTrusts + TaxSpouse.AmtEstatesAndTrusts; } }
        public decimal AmtPrivateActivityBondInterest { get { return PrimaryPayer.AmtPrivateActivityBondInterest + TaxSpouse.AmtPrivateActivityBondInterest; } }
        public decimal AmtResearchAndExperimentalCosts { get { return PrimaryPayer.AmtResearchAndExperimentalCosts + TaxSpouse.AmtResearchAndExperimentalCosts; } }
        public decimal AmtNetOperatingLossDeduction { get { return PrimaryPayer.AmtNetOperatingLossDeduction + TaxSpouse.AmtNetOperatingLossDeduction; } }
        public decimal AmtForeignTaxCredit { get { return PrimaryPayer.AmtForeignTaxCredit + TaxSpouse.AmtForeignTaxCredit; } }
        /// <summary>
        /// The gross-income totals are sums of each member's own totals, not recomputed from the
        /// summed components above, so whatever each member counts in its gross figure carries
        /// through unchanged.
        /// </summary>
        public decimal GrossIncome { get { return PrimaryPayer.GrossIncome + TaxSpouse.GrossIncome; } }
        public decimal GrossNonSupportIncome { get { return PrimaryPayer.GrossNonSupportIncome + TaxSpouse.GrossNonSupportIncome; } }
        public decimal GrossNonsupportTaxableIncome { get { return PrimaryPayer.GrossNonsupportTaxableIncome + TaxSpouse.GrossNonsupportTaxableIncome; } }
        public decimal GrossNonWageTaxableIncome { get { return PrimaryPayer.GrossNonWageTaxableIncome + TaxSpouse.GrossNonWageTaxableIncome; } }

        /// <summary>
        /// Fixed to true for the joint filer; neither member is consulted.
        /// </summary>
        public bool LivedWithSpouse { get { return true; } }

        public decimal HardshipChildCarePaid { get { return PrimaryPayer.HardshipChildCarePaid + TaxSpouse.HardshipChildCarePaid; } }
        /// <summary>
        /// Though named as a count, it is a decimal sum of both members' values, e.g. 2 + 1 = 3.
        /// </summary>
        public decimal HardshipDependentChildrenCount { get { return PrimaryPayer.HardshipDependentChildrenCount + TaxSpouse.HardshipDependentChildrenCount; } }
        /// <summary>
        /// Returns true for any child, including null, without asking either member, so custody
        /// checks on the joint filer always pass.
        /// </summary>
        public bool IsCustodianOf(ITaxDependent child)
        {
            return true;
        }

        /// <summary>
        /// Children and Dependents are left to the subclass rather than merged here, so whether the
        /// two members' maps are combined, and how duplicate keys are handled, depends on that
        /// implementation.
        /// </summary>
        public abstract System.Collections.Generic.Dictionary<string, Child> Children { get; }

        public abstract System.Collections.Generic.Dictionary<string, Child> Dependents { get; }

        /// <summary>
        /// This sum is virtual, as are EarnedIncome, NondeductibleSpousalSupportPaid and
        /// HeathCareIndividualResponsibilityTax, so a subclass may replace the straight addition
        /// with its own rule; most other sums cannot be overridden.
        /// </summary>
        public virtual decimal UninsuredChildrenHealthExpenses { get { return PrimaryPayer.UninsuredChildrenHealthExpenses + TaxSpouse.UninsuredChildrenHealthExpenses; } }

        public virtual decimal EarnedIncome { get { return PrimaryPayer.EarnedIncome + TaxSpouse.EarnedIncome; } }

        public virtual decimal NondeductibleSpousalSupportPaid { get { return PrimaryPayer.NondeductibleSpousalSupportPaid + TaxSpouse.NondeductibleSpousalSupportPaid; } }

        /// <summary>
        /// Combined with OR rather than addition: true when either member reports a gain.
        /// </summary>
        public bool hasGain { get { return PrimaryPayer.hasGain || TaxSpouse.hasGain; } }
        /// <summary>
        /// Carryovers are summed like current amounts, so each member's carried figure counts in
        /// full toward the joint figure.
        /// </summary>
        public decimal ShortTermK1Gain { get { return PrimaryPayer.ShortTermK1Gain + TaxSpouse.ShortTermK1Gain; } }
        public decimal ShortTermLossCarryOver { get { return PrimaryPayer.ShortTermLossCarryOver + TaxSpouse.ShortTermLossCarryOver; } }
        public decimal LongTermK1Gain { get { return PrimaryPayer.LongTermK1Gain + TaxSpouse.LongTermK1Gain; } }
        public decimal LongTermCapitalDistributions { get { return PrimaryPayer.LongTermCapitalDistributions + TaxSpouse.LongTermCapitalDistributions; } }
        public decimal LongTermLossCarryOver { get { return PrimaryPayer.LongTermLossCarryOver + TaxSpouse.LongTermLossCarryOver; } }
        public virtual decimal HeathCareIndividualResponsibilityTax { get { return PrimaryPayer.HeathCareIndividualResponsibilityTax + TaxSpouse.HeathCareIndividualResponsibilityTax; } }

        /// <summary>
        /// Passes the same settings to each member and adds the two results. The calculation runs
        /// once per member on that member's own inputs, not once on combined inputs.
        /// </summary>
        public decimal CalculateTaxableSpousalSupportIncome(west.tax.us.IUsTaxSettings settings)
        {
            return this.PrimaryPayer.CalculateTaxableSpousalSupportIncome(settings) + this.TaxSpouse.CalculateTaxableSpousalSupportIncome(settings);
        }

        /// <summary>
        /// Follows the same pattern as the support-income sum: each member computes support paid
        /// under the shared settings, and the two results are added.
        /// </summary>
        public decimal CalculateSupportPaid(west.tax.us.IUsTaxSettings settings)
        {
            return PrimaryPayer.CalculateSupportPaid(settings) + TaxSpouse.CalculateSupportPaid(settings);
        }

    }
}
