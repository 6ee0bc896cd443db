/*
 * Read-only view of one taxpayer's tax inputs, all as decimals: wage, investment, support and
 * other income; adjustments and itemizable expenses; children and dependents; and California and
 * Amt amounts. Apart from PrimaryPayer, every property is get-only, so implementations supply
 * derived totals such as GrossIncome and EarnedIncome. A payer reaches its spouse through
 * TaxSpouse and a primary payer through PrimaryPayer. Two methods compute spousal support figures
 * from federal settings, so their results can depend on the settings passed.
 */
using System;
using System.Collections.Generic;
using west.tax.us;

namespace west.tax
{
    public interface ITaxPayer
    {
        /// <summary>
        /// PrimaryPayer is the only settable member here; TaxSpouse is read-only, so the spouse
        /// link comes from the implementation.
        /// </summary>
        ITaxPayer PrimaryPayer { get; set; }
        ITaxPayer TaxSpouse { get; }
        /// <summary>
        /// Age is computed against the date the caller passes rather than stored, and comes back as
        /// a short.
        /// </summary>
        short GetAgeAsOf(DateTime date);
        bool Blind { get; }
        decimal Wages { get; }
        decimal SdiWages { get; }
        decimal TaxableWages { get; }
        decimal PayrollTaxableWages { get; }
        decimal PreTaxWageDeductions { get; }

        decimal TaxableInterest { get; }
        decimal TaxExemptInterest { get; }

        decimal OrdinaryDividends { get; }
        decimal NonqualifiedDividends { get; }
        decimal QualifiedDividends { get; }
        decimal TaxableRefunds { get; }
        decimal AlimonyReceived { get; }
        decimal MaritalSupportReceived { get; }
        decimal MaritalSupportOutReceived { get; }
        decimal RDPSupportReceived { get; }
        decimal RDPSupportOutReceived { get; }
        decimal SelfEmployedIncome { get; }
        decimal OperatingLosses { get; }
        decimal ShortTermCapitalGain { get; }
        decimal LongTermCapitalGain { get; }
        decimal OtherGains { get; }
        decimal IraDistributions { get; }
        decimal PensionDistributions { get; }

        decimal RentalIncome { get; }
        decimal RoyaltiesEtcIncome { get; }
        decimal RoyaltiesEtcIncomeSEtaxable { get; }
        decimal RoyaltiesEtcIncomePassive { get; }
        decimal ShortTermK1Gain { get; }
        decimal ShortTermLossCarryOver { get; }
        decimal LongTermK1Gain { get; }
        decimal LongTermLossCarryOver { get; }
        decimal LongTermCapitalDistributions { get; }
        bool hasGain { get; }

        decimal FarmIncome { get; }
        decimal UnemploymentCompensation { get; }
        decimal SocialSecurityBenefits { get; }
        decimal OtherTaxableIncome { get; }
        decimal NetInvestmentIncome { get; }

        // Deductions
        decimal EducatorExpenses { get; }
        decimal BusinessExpenses { get; }
        decimal IraDeduction { get; }
        decimal StudentLoanInterest { get; }
        decimal TuitionAndFees { get; }
        decimal HealthSavingsAccountDeduction { get; }
        decimal MovingExpenses { get; }
        decimal SelfEmployedHealthInsuranceDeduction { get; }
        decimal SelfEmployedSep { get; }
        decimal EarlyWithdrawalPenalty { get; }
        decimal DomesticProductionDed { get; }
        decimal AlimonyPaid { get; }
        decimal MaritalSupportPaid { get; }
        decimal MaritalSupportOutPaid { get; }
        decimal RDPSupportPaid { get; }
        decimal RDPSupportOutPaid { get; }
        decimal HealthInsuranceWageDed { get; }
        decimal HealthInsurancePreTaxWageDed { get; }
        decimal RequiredUnionDues { get; }
        decimal MandatoryRetirementContributions { get; }
        decimal JobRelatedExpenses { get; }
        decimal ExtraordinaryHealthExpenses { get; }
        decimal UninsuredCatastrophicLosses { get; }
        decimal UnrecapturedSec1250Gain { get; }
        decimal OtherAdjustmentsToIncome { get; }
        
        /// <summary>
        /// Combat pay is kept apart from other nontaxable income, and IUsTaxSettings has its own
        /// IncludeNonTaxableCombatPayForEic flag for it.
        /// </summary>
        decimal NonTaxableCombatPay {get;}

        decimal NonTaxableIncome { get; }

        // < deductibles >

        decimal MedicalExpenses { get; }
        decimal PropertyTax { get; }
        decimal DeductibleInterestExpense { get; }
        decimal CharitableContributions { get; }
        decimal MiscellaneuosItemizedDeductions { get; }
        decimal ChildCarePaid { get; }
        decimal HardshipChildCarePaid { get; }

        /// <summary>
        /// Declared as decimal even though it holds a count, so the type allows fractional values.
        /// </summary>
        decimal HardshipDependentChildrenCount { get; }
        /// <summary>
        /// Children and Dependents are separate collections, each mapping a string key to a Child.
        /// </summary>
        Dictionary<string, Child> Children { get; }
        Dictionary<string, Child> Dependents { get; }
        decimal UninsuredChildrenHealthExpenses { get; }
        /// <summary>
        /// Gives child-care cost for one dependent and takes ITaxDependent rather than Child,
        /// unlike the ChildCarePaid and HardshipChildCarePaid totals.
        /// </summary>
        decimal GetChildCareExpenses(ITaxDependent child);

        decimal GrossNonsupportTaxableIncome { get; }
        decimal GrossNonWageTaxableIncome { get; }
        decimal GrossNonSupportIncome { get; }
        decimal GrossIncome { get; }
        decimal NondeductibleSpousalSupportPaid { get; }
        bool LivedWithSpouse { get; }

        decimal EarnedIncome { get; }

        /// <summary>
        /// Ca-prefixed members carry California-specific amounts, and the Amt-prefixed group below
        /// carries Amt adjustments.
        /// </summary>
        decimal CaAdjustmentToAgi { get; }
        decimal CaAdjustmentToItemizedDeductions { get; }
        decimal CaStateSalesTaxPaid { get; }
        decimal CaNetOperatingLoss { get; }
        decimal CaAmtNetOperatingLoss { get; }
        decimal CaAmtIncomeExclusion { get; }
        decimal AmtMortgageInterestAjustment { get; }
        decimal AmtInvestmentInterestExpense { get; }
        decimal AmtPost1986Depreciation { get; }
        decimal AmtOtherAdjustments { get; }
        decimal AmtExcerciseOfIso { get; }
        decimal AmtPassiveActivities { get; }
        decimal AmtEstatesAndTrusts { get; }
        decimal AmtPrivateActivityBondInterest { get; }
        decimal AmtResearchAndExperimentalCosts { get; }
        decimal AmtNetOperatingLossDeduction { get; }
        decimal AmtForeignTaxCredit { get; }
        decimal HeathCareIndividualResponsibilityTax { get; }

        /// <summary>
        /// Both methods take the federal settings, which hold the deductibility and taxability
        /// modes for marital and domestic-partner support, so the same payer can give different
        /// results under different settings.
        /// </summary>
        decimal CalculateTaxableSpousalSupportIncome(IUsTaxSettings settings);
        decimal CalculateSupportPaid(IUsTaxSettings settings);
    }
}
