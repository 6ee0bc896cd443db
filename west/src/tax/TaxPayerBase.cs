/*
 * Holds one taxpayer's amounts for income, adjustments, wage deductions, California items and AMT
 * items as decimal fields behind virtual properties. Most of those properties are tagged
 * [DMSerialization]. Totals are derived on each read and never cached. Wage bases, capital gain
 * totals, gross income and net investment income are plain sums of the leaf properties, so a
 * subclass that overrides a leaf changes every total built on it. Above-the-line adjustments are
 * found by reflection: getATIfields collects the properties marked [ATI] on the runtime type, and
 * TotalAdjustments and clearATI read or zero them through their accessors. Other taxable and
 * nontaxable income add custom per-payer values only when a subclass supplies a property manager,
 * and the two spousal support methods take an IUsTaxSettings that decides which support amounts
 * count.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using west.tax.us;
using System.Reflection;

namespace west.tax
{
    /// <summary>
    /// Abstract base for a taxpayer: a subclass must supply Children, Dependents and
    /// GetChildCareExpenses, and may override any virtual amount or the two custom property
    /// managers.
    /// </summary>
    [Serializable]
    public abstract class TaxPayerBase : Person, ITaxPayer
    {
        #region Variables
        /// <summary>
        /// Backs TaxSpouse; nothing else in this class assigns it, so it stays null until a caller
        /// sets a spouse through that property.
        /// </summary>
        protected ITaxPayer mTaxSpouse;

        // Income
        protected decimal mWages;

        protected decimal mTaxableInterest;
        protected decimal mTaxExemptInterest;

        protected decimal mNonqualifiedDividends;
        protected decimal mQualifiedDividends;

        protected decimal mOrdinaryDividends;

        protected decimal mTaxableRefunds;

        protected decimal mAlimonyReceived;

        protected decimal mSelfEmployedIncome;

        protected decimal mOperatingLosses;

        protected decimal mShortTermCapitalGain;
        protected decimal mLongTermCapitalGain;
        protected decimal mOtherGains;

        protected decimal mIraDistributions;
        protected decimal mPensionDistributions;

        protected decimal mRentalIncome;
        protected decimal mRoyaltiesEtcIncome;
        protected decimal mRoyaltiesEtcIncomeSEtaxable;
        protected decimal mRoyaltiesEtcIncomePassive;

        protected decimal mFarmIncome;
        protected decimal mUnemploymentCompenstation;
        protected decimal mSocialSecurityBenefits;

        protected decimal mShortTermLossCarryOver;
        protected decimal mLongTermLossCarryOver;

        protected decimal mShortTermK1Gain;
        protected decimal mLongTermK1Gain;

        protected decimal mLongTermCapitalDistributions;

        /// <summary>
        /// Starts true, so a new taxpayer counts as living with the spouse until LivedWithSpouse is
        /// set to false.
        /// </summary>
        protected bool mLivedWithSpouse = true;

        protected decimal mHeathCareIndividualResponsibilityTax;

        protected decimal mMiscTaxableIncome;
        protected decimal mUnrecapturedSec1250Gain;

        // Untaxable income
        protected decimal mOtherAdjustmentsToIncome;

        protected decimal mNonTaxableCombatPay;

        protected decimal mMiscNonTaxableIncome;

        // Deductions
        // ATI
        protected decimal mEducatorExpenses;

        protected decimal mBusinessExpenses;

        protected decimal mIraDeduction;

        protected decimal mStudentLoanInterest;

        protected decimal mTuitionAndFees;        // 8917

        protected decimal mDomesticProductionDed;
        protected decimal mHealthSavingsAccountDeduction;

        // 3903
        protected decimal mMovingExpenses;          // Federal

        protected decimal mSelfEmployedHealthInsuranceDeduction;
        protected decimal mSelfEmployedSep;

        protected decimal mEarlyWithdrawalPenalty;

        protected decimal mAlimonyPaid;

        protected decimal mHardshipDependentChildrenCount;
        protected decimal mHardshipChildCarePaid;
        protected decimal mRDPSupportReceived;
        protected decimal mRDPSupportOutReceived;

        protected decimal mRDPSupportPaid;
        protected decimal mRDPSupportOutPaid;

        protected decimal mMaritalSupportPaid;
        protected decimal mMaritalSupportOutPaid;

        protected decimal mMaritalSupportReceived;
        protected decimal mMaritalSupportOutReceived;

        protected decimal mHealthInsuranceWageDed;
        /// <summary>
        /// Only this pre-tax health insurance field feeds PreTaxWageDeductions, and through it
        /// every wage base below; mHealthInsuranceWageDed above does not.
        /// </summary>
        protected decimal mHealthInsurancePreTaxWageDed;

        /// <summary>
        /// Private, unlike the fields around it, so subclasses reach these two amounts only through
        /// VoluntaryRetirement and OtherPreTaxDeductions, which TaxableWages subtracts.
        /// </summary>
        private decimal mVoluntaryRetirement;
        private decimal mOtherPreTaxDeductions;

        /// <summary>
        /// These three back the employee expense kinds listed above TaxableWages; no wage base in
        /// this class subtracts any of them.
        /// </summary>
        protected decimal mRequiredUnionDues;
        protected decimal mMandatoryRetirementContributions;

        protected decimal mJobRelatedExpenses;

        protected decimal mExtraordinaryHealthExpenses;
        protected decimal mUninsuredCatastrophicLosses;

        protected decimal mPropertyTax;

        protected decimal mMedicalExpenses;

        protected decimal mDeductibleInterestExpense;

        protected decimal mCharitableContributions;

        protected decimal mMiscellaneuosItemizedDeductions;

        protected decimal mChildCarePaid;

        // California
        // 540 Schedule CA



        // California deductions that are added back
        protected decimal mCaAdjustmentToAgi;
        protected decimal mCaAdjustmentToItemizedDeductions;

        // California deductions
        protected decimal mCaStateSalesTaxPaid;

        // California Alternative Minimum Tax
        protected decimal mCaNetOperatingLoss;
        protected decimal mCaAmtNetOperatingLoss;
        protected decimal mCaAmtIncomeExclusion;

        protected decimal mNondeductibleSpousalSupportPaid;

        // 540.1 Schedule G-1
        protected decimal mAmtMortgageInterestAjustment;
        protected decimal mAmtInvestmentInterestExpense;

        protected decimal mAmtPost1986Depreciation;
        protected decimal mAmtOtherAdjustments;
        protected decimal mAmtExcerciseOfIso;
        protected decimal mAmtPassiveActivities;
        protected decimal mAmtEstatesAndTrusts;
        protected decimal mAmtPrivateActivityBondInterest;

        protected decimal mAmtResearchAndExperimentalCosts;

        protected decimal mAmtNetOperatingLossDeduction;        // (Negative) "Do not include a net operating loss deduction arising in 1986"

        protected decimal mAmtForeignTaxCredit;
        #endregion

        /// <summary>
        /// Does no work: every amount starts at its default of zero, and LivedWithSpouse starts
        /// true from its field initializer.
        /// </summary>
        public TaxPayerBase()
        {
        }

        public abstract Dictionary<String, Child> Children { get; }

        public abstract Dictionary<String, Child> Dependents { get; }

        #region ITaxPayer variables
        /// <summary>
        /// Returns this object and ignores any assignment, so a lone taxpayer is its own primary
        /// payer unless a subclass overrides both accessors.
        /// </summary>
        public virtual ITaxPayer PrimaryPayer { get { return this; } set { } }

        public ITaxPayer TaxSpouse
        {
            get { return mTaxSpouse; }
            set { mTaxSpouse = value; }
        }

        /// <summary>
        /// Gross wages before any pre-tax deduction; TaxableWages, SdiWages, PayrollTaxableWages,
        /// EarnedIncome and GrossNonsupportTaxableIncome all start from this value through the
        /// virtual getter.
        /// </summary>
        [DMSerialization()]
        public virtual decimal Wages
        {
            get { return mWages; }
            set { mWages = value; }
        }

        // (Some) Employee Business Expenses are available to itemize and do not reduce wages
        //   Employee Expenses Eligiblity Requirements:
        //     1. A mandatory deduction for retirement contributions,
        //     2. Union dues, or
        //     3. Job-related expenses.
        public virtual decimal TaxableWages
        {
            // Subtracts the pre-tax health insurance deduction, voluntary retirement and other
            // pre-tax deductions: wages 50000, pre-tax health 2000, voluntary retirement 3000 and
            // other 1000 give 44000. Nothing clamps the result, so deductions larger than wages
            // give a negative figure.
            get { return Wages - PreTaxWageDeductions - VoluntaryRetirement - OtherPreTaxDeductions; }
        }

        // SDI & the following: include voluntary retirement.
        public virtual decimal SdiWages
        {
            // Removes only PreTaxWageDeductions and keeps voluntary retirement and other pre-tax
            // deductions in the base, so the 50000 example above gives 48000 here.
            get { return Wages - PreTaxWageDeductions; }
        }

        // The Employed Entity, not the individual employee, determines FUTA, SUTA, SDI and PIT.
        public virtual decimal PayrollTaxableWages
        {
            // Same formula as SdiWages but computed on its own, so both give 48000 in that
            // example, and an override of one does not change the other.
            get { return Wages - PreTaxWageDeductions; }
        }

        public virtual decimal PreTaxWageDeductions
        {
            // Only the pre-tax health insurance amount counts; the property is virtual, so a
            // subclass can add items and TaxableWages, SdiWages and PayrollTaxableWages all
            // follow.
            get { return (mHealthInsurancePreTaxWageDed); }
        }
        #endregion

        #region Taxes on Income
        [DMSerialization()]
        public virtual decimal TaxableInterest
        {
            get { return mTaxableInterest; }
            set { mTaxableInterest = value; }
        }

        [DMSerialization()]
        public virtual decimal TaxExemptInterest
        {
            get { return mTaxExemptInterest; }
            set { mTaxExemptInterest = value; }
        }

        [DMSerialization()]
        public virtual decimal NonqualifiedDividends
        {
            get { return mNonqualifiedDividends; }
            set { mNonqualifiedDividends = value; }
        }
        [DMSerialization()]
        public virtual decimal QualifiedDividends
        {
            get { return mQualifiedDividends; }
            set { mQualifiedDividends = value; }
        }

        public virtual decimal OrdinaryDividends
        {
            // Reads the two dividend fields directly instead of the virtual getters, so overriding
            // QualifiedDividends or NonqualifiedDividends does not change this total; 300
            // qualified and 200 nonqualified give 500.
            get { return mQualifiedDividends + mNonqualifiedDividends; }
        }

        [DMSerialization()]
        /// <summary>
        /// Refund is usually taxable if 1) It was deducted the previous tax year, 2) it actually decreased your tax,
        /// and also 3) It did not trigger the Alternative Minimum Tax!
        /// </summary>
        public virtual decimal TaxableRefunds
        {
            get { return mTaxableRefunds; }
            set { mTaxableRefunds = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// Only pre-2019 taxes: Alimony must be includable (taxable from the recipient) and deductible
        /// </summary>
        public virtual decimal AlimonyReceived
        {
            get { return mAlimonyReceived; }
            set { mAlimonyReceived = value; }
        }

        [DMSerialization()]
        public virtual decimal MaritalSupportReceived
        {
            get { return mAlimonyReceived; }
            set { mAlimonyReceived = value; }
        }
        [DMSerialization()]
        public virtual decimal MaritalSupportOutReceived
        {
            // Backed by mMaritalSupportOutReceived, which CalculateTaxableSpousalSupportIncome
            // uses when IsMfjIn is set.
            get { return mMaritalSupportOutReceived; }
            set { mMaritalSupportOutReceived = value; }
        }

        [DMSerialization()]
        public virtual decimal SelfEmployedIncome
        {
            get { return mSelfEmployedIncome; }
            set { mSelfEmployedIncome = value; }
        }

        [DMSerialization()]
        public virtual decimal OperatingLosses
        {
            get { return mOperatingLosses; }
            set { mOperatingLosses = value; }
        }

        [DMSerialization()]
        public virtual decimal ShortTermCapitalGain
        {
            get { return mShortTermCapitalGain; }
            set { mShortTermCapitalGain = value; }
        }

        [DMSerialization()]
        public virtual decimal LongTermCapitalGain
        {
            get { return mLongTermCapitalGain; }
            set { mLongTermCapitalGain = value; }
        }

        [DMSerialization()]
        public virtual decimal ShortTermK1Gain
        {
            get { return mShortTermK1Gain; }
            set { mShortTermK1Gain = value; }
        }

        [DMSerialization()]
        public virtual decimal ShortTermLossCarryOver
        {
            get { return mShortTermLossCarryOver; }
            set { mShortTermLossCarryOver = value; }
        }

        [DMSerialization()]
        public virtual decimal LongTermK1Gain
        {
            get { return mLongTermK1Gain; }
            set { mLongTermK1Gain = value; }
        }

        [DMSerialization()]
        public virtual decimal LongTermCapitalDistributions
        {
            get { return mLongTermCapitalDistributions; }
            set { mLongTermCapitalDistributions = value; }
        }

        [DMSerialization()]
        public virtual decimal LongTermLossCarryOver
        {
            get { return mLongTermLossCarryOver; }
            set { mLongTermLossCarryOver = value; }
        }

        public decimal TotalLongTermCapitalGain
        {
            // The carryover is held as a positive amount and subtracted: long-term gain 10000, K-1
            // gain 2000, capital distributions 500 and carryover 3000 give 9500. Not virtual, and
            // the result goes negative when the carryover exceeds the gains.
            get { return LongTermCapitalGain + LongTermK1Gain + LongTermCapitalDistributions - LongTermLossCarryOver; }
        }

        public decimal TotalShortTermCapitalGain
        {
            // Same pattern without distributions: short-term gain 4000, K-1 gain 1000 and
            // carryover 6000 give -1000.
            get { return ShortTermCapitalGain + ShortTermK1Gain - ShortTermLossCarryOver;}
        }

        [DMSerialization()]
        public virtual decimal OtherGains
        {
            get { return mOtherGains; }
            set { mOtherGains = value; }
        }

        [DMSerialization()]
        public virtual decimal IraDistributions
        {
            get { return mIraDistributions; }
            set { mIraDistributions = value; }
        }
        [DMSerialization()]
        public virtual decimal PensionDistributions
        {
            get { return mPensionDistributions; }
            set { mPensionDistributions = value; }
        }

        [DMSerialization()]
        public virtual decimal RentalIncome
        {
            get { return mRentalIncome; }
            set { mRentalIncome = value; }
        }

        /// <summary>
        /// Write-only: a value set here goes into RoyaltiesEtcIncome through its virtual setter,
        /// and there is no getter to read it back under this name.
        /// </summary>
        public virtual decimal RoyaltiesEtcIncomeSEnonTaxable
        {
            set { RoyaltiesEtcIncome = value; }
        }

        [DMSerialization()]
        public virtual decimal RoyaltiesEtcIncome
        {
            get { return mRoyaltiesEtcIncome; }
            set { mRoyaltiesEtcIncome = value; }
        }

        [DMSerialization()]
        public virtual decimal RoyaltiesEtcIncomeSEtaxable
        {
            get { return mRoyaltiesEtcIncomeSEtaxable; }
            set { mRoyaltiesEtcIncomeSEtaxable = value; }
        }

        /// <summary>
        /// Feeds NetInvestmentIncome only, while RoyaltiesEtcIncome is the royalty amount the gross
        /// income totals add.
        /// </summary>
        [DMSerialization()]
        public virtual decimal RoyaltiesEtcIncomePassive
        {
            get { return mRoyaltiesEtcIncomePassive; }
            set { mRoyaltiesEtcIncomePassive = value; }
        }

        [DMSerialization()]
        public virtual decimal FarmIncome
        {
            get { return mFarmIncome; }
            set { mFarmIncome = value; }
        }
        [DMSerialization()]
        public virtual decimal UnemploymentCompensation
        {
            get { return mUnemploymentCompenstation; }
            set { mUnemploymentCompenstation = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// "CA: no longer been subject to state taxation and do not have to be reported"
        /// </summary>
        public virtual decimal SocialSecurityBenefits
        {
            get { return mSocialSecurityBenefits; }
            set { mSocialSecurityBenefits = value; }
        }



        /// <summary>
        /// Base value of OtherTaxableIncome, to which any custom taxable items from
        /// OtherTaxableIncomeManager are added.
        /// </summary>
        [DMSerialization()]
        public virtual decimal MiscTaxableIncome
        {
            get { return mMiscTaxableIncome; }
            set { mMiscTaxableIncome = value; }
        }

        public virtual decimal OtherTaxableIncome
        {
            // Recomputed on every read through the virtual calculateTotalOtherTaxableIncome, so a
            // subclass can change how other taxable income is totalled.
            get { return calculateTotalOtherTaxableIncome(); }
        }

        /// <summary>
        /// Returns null and discards assignments, so in this class OtherTaxableIncome equals
        /// MiscTaxableIncome; a subclass overrides this to add custom income items.
        /// </summary>
        public virtual CustomPropertyManager<decimal> OtherTaxableIncomeManager { get { return null; } set { } }

        [DMSerialization()]
        public virtual decimal UnrecapturedSec1250Gain
        {
            get { return mUnrecapturedSec1250Gain; }
            set { mUnrecapturedSec1250Gain = value;}
        }

        [DMSerialization()]
        public virtual decimal MedicalExpenses
        {
            get { return mMedicalExpenses; }
            set { mMedicalExpenses = value; }
        }

        [DMSerialization()]
        public virtual decimal PropertyTax
        {
            get { return mPropertyTax; }
            set { mPropertyTax = value; }
        }

        [DMSerialization()]
        public virtual decimal NonTaxableCombatPay
        {
            get { return mNonTaxableCombatPay; }
            set { mNonTaxableCombatPay = value; }
        }

        /// <summary>
        /// Base value of NonTaxableIncome, to which any custom nontaxable items from
        /// NonTaxableIncomeManager are added.
        /// </summary>
        [DMSerialization()]
        public virtual decimal MiscNonTaxableIncome
        {
            get { return mMiscNonTaxableIncome; }
            set { mMiscNonTaxableIncome = value; }
        }

        public virtual decimal NonTaxableIncome
        {
            get { return calculateTotalNonTaxableIncome(); }
        }

        /// <summary>
        /// Returns null and discards assignments, so in this class NonTaxableIncome equals
        /// MiscNonTaxableIncome until a subclass supplies a manager.
        /// </summary>
        public virtual CustomPropertyManager<decimal> NonTaxableIncomeManager { get { return null; } set { } }
        #endregion
        #region Above the line deductions (ATI). Including non-itemized deductions. Before AGI, ie. not itemized or considered in standard/itemized subtraction from AGI.
        /// <summary>
        /// Sums every property marked [ATI] on the runtime type, so a subclass adds an adjustment
        /// just by tagging a decimal property. For example, educator expenses of 250 and an IRA
        /// deduction of 6000, with every other tagged amount zero, give 6250. Untagged amounts,
        /// such as SelfEmployedHealthInsuranceDeduction and the support paid properties, are not in
        /// this sum.
        /// </summary>
        public decimal TotalAdjustments
        {
            get
            {
                decimal AdjustmentsTotal = 0.0m;
                foreach (PropertyInfo pi in getATIfields())
                {
                    // The cast unboxes the value, so an [ATI] property of any type other than
                    // decimal throws InvalidCastException here.
                    AdjustmentsTotal += (decimal)pi.GetValue(this, null);

                }
                return AdjustmentsTotal;
            }
        }

        /// <summary>
        /// Sets each [ATI] property to zero through its setter and leaves every other amount
        /// untouched; any subclass override of those setters runs for each one.
        /// </summary>
        public void clearATI()
        {
            foreach (PropertyInfo pi in getATIfields())
            {
                // The boxed value must be a decimal to match the property type; 0m gives that,
                // whereas a plain 0 would box an int that SetValue rejects.
                pi.SetValue(this, 0m, null);

            }
        }

        /// <summary>
        /// Builds a fresh list on each call by scanning the public properties of GetType(), not of
        /// TaxPayerBase, so each TotalAdjustments or clearATI call repeats the scan; the list order
        /// has no effect on the sum.
        /// </summary>
        private List<PropertyInfo> getATIfields()
        {
            List<PropertyInfo> ATIfields = new List<PropertyInfo>();
            PropertyInfo[] props = GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                Object[] attrs = prop.GetCustomAttributes(typeof(ATI), false);
                if (attrs.Length > 0)
                {

                    ATIfields.Add(prop);
                }
            }
            return ATIfields;
        }

        /// <summary>
        /// The [ATI] tag is what puts this amount into TotalAdjustments and lets clearATI reset it;
        /// removing the tag drops it from both.
        /// </summary>
        [DMSerialization()]
        [ATI]
        public virtual decimal EducatorExpenses
        {
            get { return mEducatorExpenses; }
            set { mEducatorExpenses = value; }
        }


        [DMSerialization()]
        [ATI]
        public virtual decimal BusinessExpenses
        {
            get { return mBusinessExpenses; }
            set { mBusinessExpenses = value; }
        }

        [ATI]
        [DMSerialization()]
        public virtual decimal IraDeduction
        {
            get { return mIraDeduction; }
            set { mIraDeduction = value; }
        }

        [ATI]
        [DMSerialization()]
        public virtual decimal StudentLoanInterest
        {
            get { return mStudentLoanInterest; }
            set { mStudentLoanInterest = value; }
        }

        [ATI]
        [DMSerialization()]
        public virtual decimal TuitionAndFees
        {
            get { return mTuitionAndFees; }
            set { mTuitionAndFees = value; }
        }

        [DMSerialization()]
        [ATI]
        public virtual decimal DomesticProductionDed
        {
            get { return mDomesticProductionDed; }
            set { mDomesticProductionDed = value; }
        }

        [ATI]
        [DMSerialization()]
        public virtual decimal HealthSavingsAccountDeduction
        {
            get { return mHealthSavingsAccountDeduction; }
            set { mHealthSavingsAccountDeduction = value; }
        }



        [ATI]
        [DMSerialization()]
        public virtual decimal MovingExpenses
        {
            get { return mMovingExpenses; }
            set { mMovingExpenses = value; }
        }


        /// <summary>
        /// Has no [ATI] tag, so unlike SelfEmployedSep below it is neither summed by
        /// TotalAdjustments nor zeroed by clearATI.
        /// </summary>
        [DMSerialization()]
        public virtual decimal SelfEmployedHealthInsuranceDeduction
        {
            get { return mSelfEmployedHealthInsuranceDeduction; }
            set { mSelfEmployedHealthInsuranceDeduction = value; }
        }
        [DMSerialization()]
        [ATI]
        public virtual decimal SelfEmployedSep
        {
            get { return mSelfEmployedSep; }
            set { mSelfEmployedSep = value; }
        }

        [DMSerialization()]
        [ATI]
        public virtual decimal EarlyWithdrawalPenalty
        {
            get { return mEarlyWithdrawalPenalty; }
            set { mEarlyWithdrawalPenalty = value; }
        }


        /// <summary>
        /// CalculateSupportPaid does not read this amount; it uses MaritalSupportPaid or
        /// MaritalSupportOutPaid instead.
        /// </summary>
        [DMSerialization()]
        /// <summary>
        /// Only pre-2019 taxes: Alimony must be includable (taxable from the recipient) and deductible
        /// </summary>
        public virtual decimal AlimonyPaid
        {
            get { return mAlimonyPaid; }
            set { mAlimonyPaid = value; }
        }

        /// <summary>
        /// CalculateSupportPaid picks this amount when marital support paid is Deductible and
        /// IsMfjIn is false; MaritalSupportOutPaid below is used when IsMfjIn is true.
        /// </summary>
        [DMSerialization()]
        public virtual decimal MaritalSupportPaid
        {
            get { return mMaritalSupportPaid; }
            set { mMaritalSupportPaid = value; }
        }


        [DMSerialization()]
        public virtual decimal MaritalSupportOutPaid
        {
            get { return mMaritalSupportOutPaid; }
            set { mMaritalSupportOutPaid = value; }
        }

        [DMSerialization()]
        public virtual decimal HardshipDependentChildrenCount
        {
            get { return mHardshipDependentChildrenCount; }
            set { mHardshipDependentChildrenCount = value; }
        }

        /// <summary>
        /// The RDP amounts mirror the marital ones: both spousal support methods choose the plain
        /// or Out variant of each by the settings' IsMfjIn flag.
        /// </summary>
        [DMSerialization()]
        public virtual decimal RDPSupportReceived
        {
            get { return mRDPSupportReceived; }
            set { mRDPSupportReceived = value; }
        }
        [DMSerialization()]
        public virtual decimal RDPSupportOutReceived
        {
            get { return mRDPSupportOutReceived; }
            set { mRDPSupportOutReceived = value; }
        }

        [DMSerialization()]
        public virtual decimal RDPSupportPaid
        {
            get { return mRDPSupportPaid; }
            set { mRDPSupportPaid = value; }
        }
        [DMSerialization()]
        public virtual decimal RDPSupportOutPaid
        {
            get { return mRDPSupportOutPaid; }
            set { mRDPSupportOutPaid = value; }
        }
        #endregion

        #region Wages Deductions
        [DMSerialization()]
        public virtual decimal HealthInsuranceWageDed
        {
            get { return mHealthInsuranceWageDed; }
            set { mHealthInsuranceWageDed = value; }
        }

        [DMSerialization()]
        public virtual decimal HealthInsurancePreTaxWageDed
        {
            get { return mHealthInsurancePreTaxWageDed; }
            set { mHealthInsurancePreTaxWageDed = value; }
        }

        /// <summary>
        /// Subtracted in TaxableWages but left in SdiWages and PayrollTaxableWages.
        /// </summary>
        [DMSerialization()]
        public virtual decimal VoluntaryRetirement
        {
            get { return mVoluntaryRetirement; }
            set { mVoluntaryRetirement = value; }
        }

        /// <summary>
        /// Treated like VoluntaryRetirement: removed from TaxableWages only.
        /// </summary>
        [DMSerialization()]
        public virtual decimal OtherPreTaxDeductions
        {
            get { return mOtherPreTaxDeductions; }
            set { mOtherPreTaxDeductions = value; }
        }






        [DMSerialization()]
        public virtual decimal RequiredUnionDues
        {
            get { return mRequiredUnionDues; }
            set { mRequiredUnionDues = value; }
        }

        [DMSerialization()]
        public virtual decimal MandatoryRetirementContributions
        {
            get { return mMandatoryRetirementContributions; }
            set { mMandatoryRetirementContributions = value; }
        }

        [DMSerialization()]
        public virtual decimal JobRelatedExpenses
        {
            get { return mJobRelatedExpenses; }
            set { mJobRelatedExpenses = value; }
        }
        #endregion
        #region Other Adjustments

        [DMSerialization()]
        public virtual decimal ExtraordinaryHealthExpenses
        {
            get { return mExtraordinaryHealthExpenses; }
            set { mExtraordinaryHealthExpenses = value; }
        }
        [DMSerialization()]
        public virtual decimal UninsuredCatastrophicLosses
        {
            get { return mUninsuredCatastrophicLosses; }
            set { mUninsuredCatastrophicLosses = value; }
        }

        /// <summary>
        /// Tagged [ATI] although it sits outside the deductions region, so it counts in
        /// TotalAdjustments and is zeroed by clearATI.
        /// </summary>
        [ATI]
        [DMSerialization()]
        public virtual decimal OtherAdjustmentsToIncome
        {
            get { return mOtherAdjustmentsToIncome; }
            set { mOtherAdjustmentsToIncome = value; }
        }
        #endregion

        #region Add-backs 100k--> Itemized deductions
        /// <summary>
        /// Amounts in this region are stored and serialized only; no total in this class adds them
        /// together.
        /// </summary>
        [DMSerialization()]
        public virtual decimal DeductibleInterestExpense
        {
            get { return mDeductibleInterestExpense; }
            set { mDeductibleInterestExpense = value; }
        }

        [DMSerialization()]
        public virtual decimal CharitableContributions
        {
            get { return mCharitableContributions; }
            set { mCharitableContributions = value; }
        }

        [DMSerialization()]
        public virtual decimal MiscellaneuosItemizedDeductions
        {
            get { return mMiscellaneuosItemizedDeductions; }
            set { mMiscellaneuosItemizedDeductions = value; }
        }

        [DMSerialization()]
        public virtual decimal ChildCarePaid
        {
            get { return mChildCarePaid; }
            set { mChildCarePaid = value; }
        }

        [DMSerialization()]
        public virtual decimal HardshipChildCarePaid
        {
            get { return mHardshipChildCarePaid; }
            set { mHardshipChildCarePaid = value; }
        }


        #endregion
        #region California Stuff

        // 540 Schedule CA

        [DMSerialization()]
        /// <summary>
        /// * To be "CA Adjusted" means one of a list of addbacks/subtractions to the corresponding
        /// federal value should be set here.
        /// </summary>
        public virtual decimal CaAdjustmentToAgi
        {
            get { return mCaAdjustmentToAgi; }
            set { mCaAdjustmentToAgi = value; }
        }

        [DMSerialization()]
        public virtual decimal CaAdjustmentToItemizedDeductions
        {
            get { return mCaAdjustmentToItemizedDeductions; }
            set { mCaAdjustmentToItemizedDeductions = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// 540 Schedule C "Prior Year Sales Tax" addbacks
        /// </summary>
        public virtual decimal CaStateSalesTaxPaid
        {
            get { return mCaStateSalesTaxPaid; }
            set { mCaStateSalesTaxPaid = value; }
        }

        [DMSerialization()]
        public virtual decimal CaNetOperatingLoss
        {
            get { return mCaNetOperatingLoss; }
            set { mCaNetOperatingLoss = value; }
        }
        [DMSerialization()]
        /// <summary>
        /// Line 27a/Column B "Adjustments to AMTI: Net Operating Loss" is positive with brackets..
        /// So in our math it would be an ADDBACK TO THE AMT.
        /// </summary>
        public virtual decimal CaAmtNetOperatingLoss
        {
            get { return mCaAmtNetOperatingLoss; }
            set { mCaAmtNetOperatingLoss = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// 540.Schedule CA attachments with individual income exclusions with capital gains
        /// connected to Line 1 (interest), 2 (ord dividends), 6 (cap gain).
        /// </summary>
        public virtual decimal CaAmtIncomeExclusion
        {
            get { return mCaAmtIncomeExclusion; }
            set { mCaAmtIncomeExclusion = value; }
        }


        [DMSerialization()]
        public virtual decimal NondeductibleSpousalSupportPaid
        {
            get { return mNondeductibleSpousalSupportPaid; }
            set { mNondeductibleSpousalSupportPaid = value; }
        }



        [DMSerialization()]
        /// <summary>
        /// 540 AMT "Schedule G-1" MORTGAGE INTEREST  
        /// </summary>
        public virtual decimal AmtMortgageInterestAjustment
        {
            get { return mAmtMortgageInterestAjustment; }
            set { mAmtMortgageInterestAjustment = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// California Amt Schedule G-1 Adjustment: Investment interest expense (difference).
        /// </summary>
        public virtual decimal AmtInvestmentInterestExpense
        {
            get { return mAmtInvestmentInterestExpense; }
            set { mAmtInvestmentInterestExpense = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// Positive or negative AMT value
        /// </summary>
        public virtual decimal AmtPost1986Depreciation
        {
            get { return mAmtPost1986Depreciation; }
            set { mAmtPost1986Depreciation = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// Positive or negative AMT value
        /// </summary>
        public virtual decimal AmtOtherAdjustments
        {
            get { return mAmtOtherAdjustments; }
            set { mAmtOtherAdjustments = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// Positive or negative figure
        /// </summary>
        public virtual decimal AmtExcerciseOfIso
        {
            get { return mAmtExcerciseOfIso; }
            set { mAmtExcerciseOfIso = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// Positive or negative value
        /// </summary>
        public virtual decimal AmtPassiveActivities
        {
            get { return mAmtPassiveActivities; }
            set { mAmtPassiveActivities = value; }
        }


        [DMSerialization()]
        /// <summary>
        /// Positive or negative figure
        /// </summary>
        public virtual decimal AmtEstatesAndTrusts
        {
            get { return mAmtEstatesAndTrusts; }
            set { mAmtEstatesAndTrusts = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// Positive or negative figure
        /// </summary>
        public virtual decimal AmtPrivateActivityBondInterest
        {
            get { return mAmtPrivateActivityBondInterest; }
            set { mAmtPrivateActivityBondInterest = value; }
        }

        [DMSerialization()]
        public virtual decimal AmtResearchAndExperimentalCosts
        {
            get { return mAmtResearchAndExperimentalCosts; }
            set { mAmtResearchAndExperimentalCosts = value; }
        }

        [DMSerialization()]
        /// <summary>
        /// (Negative) "Do not include a net operating loss deduction arising in 1986"
        /// </summary>
        public virtual decimal AmtNetOperatingLossDeduction
        {
            get { return mAmtNetOperatingLossDeduction; }
            set { mAmtNetOperatingLossDeduction = value; }
        }
        [DMSerialization()]
        public virtual decimal AmtForeignTaxCredit
        {
            get { return mAmtForeignTaxCredit; }
            set { mAmtForeignTaxCredit = value; }
        }
        #endregion


        [DMSerialization()]
        public virtual bool LivedWithSpouse
        {
            get { return mLivedWithSpouse; }
            set { mLivedWithSpouse = value; }
        }

        /// <summary>
        /// True when any capital gain input is nonzero, including K-1 gains, unrecaptured section
        /// 1250 gain, the carryovers and capital distributions; OtherGains is not checked. A
        /// long-term carryover of 3000 with every gain at zero still gives true.
        /// </summary>
        public bool hasGain
        {
            get { return (ShortTermCapitalGain != 0 ||
                          LongTermCapitalGain != 0 ||
                          ShortTermK1Gain != 0 || 
                          UnrecapturedSec1250Gain != 0 ||
                          LongTermK1Gain != 0 ||
                          ShortTermLossCarryOver != 0 ||
                          LongTermLossCarryOver != 0 || 
                        LongTermCapitalDistributions !=0);}
        }
        
        /// <summary>
        /// Form 8960 calculation line 13 "Net investment income". 
        /// </summary>
        public decimal NetInvestmentIncome
        {
            get
            {
                // Uses the raw ShortTermCapitalGain and LongTermCapitalGain rather than the Total
                // properties, so K-1 gains, capital distributions and carryovers do not enter;
                // passive royalties count but RoyaltiesEtcIncome does not. For example IRA 1000,
                // interest 200, ordinary dividends 500 and long-term gain 3000 give 4700.
                return IraDistributions +
                       PensionDistributions +

                       ShortTermCapitalGain +
                       LongTermCapitalGain +
                       OtherGains +

                       RentalIncome + 
                       RoyaltiesEtcIncomePassive + 

                       OrdinaryDividends +
                       TaxableInterest;
            }
        }

        [DMSerialization()]
        public virtual decimal HeathCareIndividualResponsibilityTax
        {
            get { return mHeathCareIndividualResponsibilityTax; }
            set { mHeathCareIndividualResponsibilityTax = value; }
        }

        /// <summary>
        /// Starts from MiscTaxableIncome and, when a manager exists, adds each custom property's
        /// value for this object's Id; with the null manager of this class the loop never runs, so
        /// a MiscTaxableIncome of 400 gives 400.
        /// </summary>
        protected virtual decimal calculateTotalOtherTaxableIncome()
        {
            decimal otherTaxableIncomeTot = MiscTaxableIncome;

            if (OtherTaxableIncomeManager != null)
                foreach (CustomProperty<decimal> oti in OtherTaxableIncomeManager.Properties)
                {
                    // Reads the value stored under this object's Id, so only this payer's entry
                    // for the custom item is added.
                    otherTaxableIncomeTot += oti.GetValue(Id);
                }

            return otherTaxableIncomeTot;
        }

        /// <summary>
        /// Mirrors calculateTotalOtherTaxableIncome for nontaxable items, reading each custom value
        /// through the indexer keyed by Id instead of GetValue.
        /// </summary>
        protected virtual decimal calculateTotalNonTaxableIncome()
        {
            decimal nonTaxableIncomeTot = MiscNonTaxableIncome;

            if (NonTaxableIncomeManager != null)
                foreach (CustomProperty<decimal> nti in NonTaxableIncomeManager.Properties)
                {
                    nonTaxableIncomeTot += nti[Id];
                }

            return nonTaxableIncomeTot;
        }
        /// <summary>
        /// Calculates the child care expenses for a specific child. This calculation should take into account the child care expenses of all of the payers (in the case of a couple).
        /// </summary>
        /// <returns>The child care expenses.</returns>
        /// <param name="child">Child.</param>
        public abstract decimal GetChildCareExpenses(ITaxDependent child);

        /// <summary>
        /// Zero in this class; a subclass overrides it to report a real figure.
        /// </summary>
        public virtual decimal UninsuredChildrenHealthExpenses
        {
            get { return 0.0m; }
        }

        /// <summary>
        /// Adds the taxable and nontaxable non-support totals; alimony received is added on top
        /// only in GrossIncome.
        /// </summary>
        public virtual decimal GrossNonSupportIncome
        {
            get { return GrossNonsupportTaxableIncome + GrossNonsupportNontaxableIncome; }
        }

        /// <summary>
        /// For example taxable non-support income of 60000, nontaxable income of 2000 and alimony
        /// received of 10000 give 72000.
        /// </summary>
        public virtual decimal GrossIncome { get { return GrossNonSupportIncome + AlimonyReceived; } }

        /// <summary>
        /// Subtracts only Wages from GrossIncome, so nontaxable income and alimony stay in the
        /// result: with the figures above and wages of 50000 it gives 22000.
        /// </summary>
        public virtual decimal GrossNonWageTaxableIncome { get { return GrossIncome - Wages; } }

        public virtual decimal GrossNonsupportTaxableIncome
        {
            get
            {
                // Adds wages, self-employment income, other taxable income, each capital gain
                // input except the carryovers, both dividend parts, interest, Social Security,
                // unemployment, rental income and royalties, then subtracts OperatingLosses. IRA
                // and pension distributions, farm income, taxable refunds, and passive or
                // SE-taxable royalties are not included. The two dividend parts are read through
                // their getters, not through OrdinaryDividends.
                return OtherGains + Wages + SelfEmployedIncome + OtherTaxableIncome + ShortTermCapitalGain + ShortTermK1Gain + LongTermK1Gain + LongTermCapitalGain + LongTermCapitalDistributions + NonqualifiedDividends + QualifiedDividends + TaxableInterest + SocialSecurityBenefits + UnemploymentCompensation + RentalIncome + RoyaltiesEtcIncome - OperatingLosses;

            }
        }

        /// <summary>
        /// Equals GrossNonsupportTaxableIncome minus wages; unlike GrossNonWageTaxableIncome, it
        /// leaves out nontaxable income and alimony.
        /// </summary>
        public virtual decimal GrossNonsupportNonwageTaxableIncome { get { return GrossNonsupportTaxableIncome - Wages; } }

        /// <summary>
        /// Tax-exempt interest plus NonTaxableIncome, which holds MiscNonTaxableIncome and any
        /// custom nontaxable items; NonTaxableCombatPay is not added here.
        /// </summary>
        public virtual decimal GrossNonsupportNontaxableIncome { get { return TaxExemptInterest + this.NonTaxableIncome; } }

        /// <summary>
        /// Uses wages before pre-tax deductions, so wages of 50000 and self-employment income of
        /// 8000 give 58000 whatever the pre-tax deductions are.
        /// </summary>
        public virtual decimal EarnedIncome { get { return Wages + SelfEmployedIncome; } }


        /// <summary>
        /// Calculates the taxable portion of spousal support received.
        /// </summary>
        public virtual decimal CalculateTaxableSpousalSupportIncome(IUsTaxSettings settings)
        {
            // Starts at zero, so when neither support kind is marked Taxable in the settings
            // the taxable support received is 0.
            decimal taxableSupportReceived = 0;

            // Only the Taxable enum value counts; every other TaxabilityMode value leaves
            // this kind of support out of income.
            if (settings.MaritalSupportReceivedIsTaxable == TaxabilityMode.Taxable)
                taxableSupportReceived += settings.IsMfjIn ? MaritalSupportOutReceived : MaritalSupportReceived;

            // RDP support is added independently of marital support. With both modes Taxable,
            // IsMfjIn false, 12000 marital support and 3000 RDP support received, the result is
            // 15000; with only the marital mode Taxable, it is 12000.
            if (settings.DpSupportReceivedIsTaxable == TaxabilityMode.Taxable)
                taxableSupportReceived += settings.IsMfjIn ? RDPSupportOutReceived : RDPSupportReceived;

            return taxableSupportReceived;
        }

        /// <summary>
        /// Calculates the tax deductible portion of spousal support paid.
        /// </summary>
        public virtual decimal CalculateSupportPaid(IUsTaxSettings settings)
        {
            // Starts at zero, so when neither mode is Deductible the method returns 0 regardless
            // of the amounts paid.
            decimal deductibleSupportPaid = 0;

            // Only the Deductible enum value counts, and IsMfjIn picks MaritalSupportOutPaid over
            // MaritalSupportPaid, so with IsMfjIn true a MaritalSupportPaid of 9000 adds nothing.
            if (settings.MaritalSupportPaidIsDeductible == DeductibilityMode.Deductible)
                deductibleSupportPaid += settings.IsMfjIn ? MaritalSupportOutPaid : MaritalSupportPaid;

            // RDP support is added on the same terms: with both modes Deductible, IsMfjIn true,
            // MaritalSupportOutPaid 4000 and RDPSupportOutPaid 1000, the result is 5000.
            if (settings.DpSupportPaidIsDeductible == DeductibilityMode.Deductible)
                deductibleSupportPaid += settings.IsMfjIn ? RDPSupportOutPaid : RDPSupportPaid;

            return deductibleSupportPaid;
        }

    }
}
