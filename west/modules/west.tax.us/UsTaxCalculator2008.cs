using System;
using System.Collections.Generic;
using west.support;

namespace west.tax.us
{
    /// <summary>
    /// Federal income, payroll and self-employment taxes for 2008. The state calculator, when
    /// there is one, runs once federal AGI is known: its income tax and CASDI are then itemized
    /// on Schedule A.
    /// </summary>
    [TaxCalculator(Jurisdiction.US, 2008)]
    public class UsTaxCalculator2008 : USTaxCalculatorBase
    {
        /// <summary>
        /// One instance is shared by every calculator of this class and is handed out by both
        /// TaxDataClass and Data, so all of them read the same figures.
        /// </summary>
        private static readonly UsTaxData2008 D = new UsTaxData2008();

        /// <summary>
        /// The year goes to the base class. CreateTaxPackage later gives the package both mYear and
        /// the fixed 2008, so a case of another year still gets 2008 rules.
        /// </summary>
        public UsTaxCalculator2008(MasterTaxPackage tp, ITaxPayer payer, ITaxSettings settings,
                                   Dictionary<Child, IChildSettings> childSettings,
                                   TaxCalculator stateTaxCalculator, int year)
            : base(Jurisdiction.US, tp, payer, settings, childSettings, stateTaxCalculator, year)
        {
        }

        /// <summary>
        /// The figures of the year, listed by TaxCalculator.LoadedTaxDataAsJson.
        /// </summary>
        public static UsTaxData2008 TaxDataClass { get { return D; } }

        public UsTaxData2008 Data { get { return D; } }

        public override TaxPackage CreateTaxPackage()
        {
            // Each call builds a new, empty package. Calculate installs it on the master package,
            // replacing whatever an earlier run left there.
            return new UsTaxPackage2008(mYear, 2008);
        }

        public override MasterTaxPackage Calculate()
        {
            // The settings must implement IUsTaxSettings; any other settings object makes this
            // cast throw InvalidCastException.
            IUsTaxSettings s = (IUsTaxSettings)mSettings;
            FilingStatus fs = s.FilingStatus;
            UsTaxPackage2008 tp = (UsTaxPackage2008)CreateTaxPackage();
            tp.FilingStatus = fs;
            tp.IncludeIncomeTax = s.IncludeFederalTaxes;
            mMasterTp.UsTaxPackage = tp;

            // A joint payer is a couple; any other payer is one person.
            bool joint = mPayer.PrimaryPayer != mPayer;
            // For a couple, the primary and spouse are figured separately for payroll and
            // self-employment tax, while the Form 1040 lines use the combined payer.
            ITaxPayer primary = joint ? mPayer.PrimaryPayer : mPayer;
            ITaxPayer spouse = joint ? mPayer.TaxSpouse : null;

            decimal halfSeTax = payrollAndSeTaxes(primary, tp.PayrollSeTaxes, tp.ScheduleSE, s);
            if (spouse != null)
                halfSeTax += payrollAndSeTaxes(spouse, tp.SpousePayrollSeTaxes, tp.SpouseScheduleSE, s);

            Form1040 f = tp.Form1040;
            f.Used = s.IncludeFederalTaxes;
            income(f, fs, s, halfSeTax);
            // Must run before any credit, since it sets the qualifying children and the counts
            // that the credits read.
            countDependents(tp, s, fs);
            itemizedExceptStateTaxes(tp.ScheduleA, f["37"]);

            // The state return starts from federal AGI; its tax is a federal itemized deduction.
            if (mStateTaxCalculator != null)
                mStateTaxCalculator.Calculate();

            deductionAndTaxableIncome(tp, f, fs, s, joint);
            f["44"] = tax(f["43"], preferentialIncome(f), fs, tp);
            f["46"] = f["44"];

            // The whole half self-employment tax is taken from the primary and none from the
            // spouse; only the sum is used.
            decimal earned = earnedIncome(primary, halfSeTax, false);
            if (spouse != null)
                earned += earnedIncome(spouse, 0M, false);

            f["48"] = s.IncludeCcdc ? careCredit(tp, fs, f, primary, spouse, halfSeTax) : 0M;
            decimal ctcBeforeLimit = s.IncludeCtc ? childTaxCredit(tp, fs, f) : 0M;
            // Credits total. Only the care credit and child tax credit are counted here.
            f["55"] = f["48"] + f["52"];
            f["56"] = NotLessThanZero(f["46"] - f["55"]);
            f["57"] = tp.PayrollSeTaxes.SelfEmploymentTaxes + tp.SpousePayrollSeTaxes.SelfEmploymentTaxes;
            // Total tax: income tax after credits plus both people's self-employment taxes.
            f["61"] = f["56"] + f["57"];

            f["64a"] = (s.IncludeEic && fs != FilingStatus.MarriedFilingSeparate)
                ? earnedIncomeCredit(tp, fs, f, s, primary, spouse, halfSeTax) : 0M;
            // The refundable credit is tried only when the tax limit left part of the child tax
            // credit unused.
            f["66"] = ctcBeforeLimit > f["52"] ? additionalChildTaxCredit(tp, f, ctcBeforeLimit, earned) : 0M;

            if (s.IncludeAeic && fs != FilingStatus.MarriedFilingSeparate && tp.EffectiveEicCount > 0)
            {
                // Each worker's advance credit is figured on that worker's own wages, then summed.
                tp.AdvanceEic = advanceEic(primary.TaxableWages, fs);
                if (spouse != null)
                    tp.AdvanceEic += advanceEic(spouse.TaxableWages, fs);
            }
            return mMasterTp;
        }

        /// <summary>
        /// Ages are taken at the end of the case's year: a case of a year without calculators is
        /// figured with this year's rules, but its people are as old as in their own year.
        /// </summary>
        private DateTime AgeDate
        {
            get
            {
                // For a couple the primary partner's settings hold the support case; for one
                // person the settings are used directly. A null result from either cast falls
                // through to the tax year's last day.
                MfjTaxSettings mfj = mSettings as MfjTaxSettings;
                PartnerSettings ps = (mfj != null ? mfj.PrimarySettings : mSettings) as PartnerSettings;
                return (ps != null && ps.SupportCase != null) ? new DateTime(ps.SupportCase.Year, 12, 31) : LastDayOfTaxYear;
            }
        }

        //-----------------------------------------------------------------------
        // Payroll and self-employment taxes of one person

        private decimal payrollAndSeTaxes(ITaxPayer p, PayrollAndSETaxes pt, ScheduleSE se, IUsTaxSettings s)
        {
            // Social security applies only up to the wage base. For example, wages of 120,000 give
            // 0.062 × 102,000 = 6,324; Medicare takes 0.0145 × 120,000 = 1,740 on all wages.
            decimal wages = p.PayrollTaxableWages;
            pt.SocialSecurity = s.IncludeSocialSecurity ? D.SocialSecurityRate * Math.Min(wages, D.SocialSecurityWageBase) : 0M;
            pt.MedicareDueToWages = s.IncludeMedicare ? D.MedicareRate * wages : 0M;

            decimal profit = p.SelfEmployedIncome + p.FarmIncome + p.RoyaltiesEtcIncomeSEtaxable;
            pt.SetBasis = profit;
            se["3"] = profit;
            // Only 92.35% of profit is taxed: a profit of 10,000 gives earnings of 9,235.
            decimal earnings = profit * D.SeEarningsFactor;
            // Below 400 of earnings, or when the tax is switched off, the schedule stays unused
            // and no half-tax deduction is returned.
            if (earnings < D.SeMinimumEarnings || !s.IncludeSet)
                return 0M;

            se.Used = true;
            se["4"] = earnings;
            se["7"] = D.SocialSecurityWageBase;
            se["8a"] = wages;
            // Wages already taxed use up the wage base. With wages of 100,000, only 2,000 is left,
            // so 9,235 of earnings gives 0.124 × 2,000 = 248 plus Medicare of 0.029 × 9,235 =
            // 267.82.
            se["9"] = NotLessThanZero(se["7"] - se["8a"]);
            se["10"] = D.SeSocialSecurityRate * Math.Min(se["4"], se["9"]);
            se["11"] = D.SeMedicareRate * se["4"];
            se["12"] = se["10"] + se["11"];
            se["13"] = se["12"] / 2M;
            pt.SeTax = se["10"];
            pt.MedicareDueToSe = se["11"];
            return se["13"];
        }

        //-----------------------------------------------------------------------
        // Form 1040 lines 7 to 37

        private void income(Form1040 f, FilingStatus fs, IUsTaxSettings s, decimal halfSeTax)
        {
            // Income lines use the combined payer, so a couple's items appear once, as joint
            // figures.
            ITaxPayer p = mPayer;
            f["7"] = p.TaxableWages;
            f["8a"] = p.TaxableInterest;
            f["8b"] = p.TaxExemptInterest;
            f["9a"] = p.OrdinaryDividends;
            f["9b"] = p.QualifiedDividends;
            f["10"] = p.TaxableRefunds;
            f["11"] = p.CalculateTaxableSpousalSupportIncome(s);
            f["12"] = p.SelfEmployedIncome;
            decimal capital = shortTermGain() + longTermGain();
            decimal lossLimit = fs == FilingStatus.MarriedFilingSeparate ? D.CapitalLossLimitMfs : D.CapitalLossLimit;
            // Gains pass in full, but a net loss is allowed only down to -3,000 (-1,500 separate):
            // a net loss of 5,000 enters as -3,000.
            f["13"] = Math.Max(capital, -lossLimit);
            f["14"] = p.OtherGains;
            f["15b"] = p.IraDistributions;
            f["16b"] = p.PensionDistributions;
            f["17"] = p.RentalIncome + p.RoyaltiesEtcIncome;
            f["18"] = p.FarmIncome;
            f["19"] = p.UnemploymentCompensation;
            f["20a"] = p.SocialSecurityBenefits;
            f["21"] = p.OtherTaxableIncome;

            f["23"] = p.EducatorExpenses;
            f["24"] = p.BusinessExpenses;
            f["25"] = p.HealthSavingsAccountDeduction;
            f["26"] = p.MovingExpenses;
            f["27"] = halfSeTax;
            f["28"] = p.SelfEmployedSep;
            f["29"] = p.SelfEmployedHealthInsuranceDeduction;
            f["30"] = p.EarlyWithdrawalPenalty;
            f["31a"] = p.CalculateSupportPaid(s);
            f["32"] = p.IraDeduction;
            f["33"] = p.StudentLoanInterest;
            f["34"] = p.TuitionAndFees;
            f["35"] = p.DomesticProductionDed;

            // Income other than social security benefits, which are taxed by a worksheet that
            // needs this sum first.
            decimal otherIncome = f["7"] + f["8a"] + f["9a"] + f["10"] + f["11"] + f["12"] + f["13"] + f["14"]
                + f["15b"] + f["16b"] + f["17"] + f["18"] + f["19"] + f["21"];
            decimal adjustmentsForBenefits = f["23"] + f["24"] + f["25"] + f["26"] + f["27"] + f["28"] + f["29"]
                + f["30"] + f["31a"] + f["32"] + p.OtherAdjustmentsToIncome;
            f["20b"] = taxableSocialSecurity(f["20a"], otherIncome, adjustmentsForBenefits, fs);
            f["22"] = otherIncome + f["20b"];
            f["36"] = adjustmentsForBenefits + f["33"] + f["34"] + f["35"];
            // AGI. It may be negative; the medical and miscellaneous floors treat a negative AGI
            // as zero.
            f["37"] = f["22"] - f["36"];
        }

        private decimal shortTermGain()
        {
            return mPayer.ShortTermCapitalGain + mPayer.ShortTermK1Gain - mPayer.ShortTermLossCarryOver;
        }

        private decimal longTermGain()
        {
            // Capital gain distributions count as long-term. This sum also caps the preferential
            // gain in the tax.
            return mPayer.LongTermCapitalGain + mPayer.LongTermK1Gain + mPayer.LongTermCapitalDistributions
                - mPayer.LongTermLossCarryOver;
        }

        /// <summary>
        /// Social Security Benefits Worksheet (Form 1040, line 20b).
        /// </summary>
        private decimal taxableSocialSecurity(decimal benefits, decimal otherIncome, decimal adjustments, FilingStatus fs)
        {
            // Zero or negative benefits are never taxed.
            if (benefits <= 0M)
                return 0M;
            decimal half = benefits / 2M;
            // Half the benefits plus other income and tax-exempt interest, less the adjustments
            // the worksheet allows.
            decimal income = half + otherIncome + mPayer.TaxExemptInterest - adjustments;
            // A separate filer who lived with the spouse has a base and step of zero, so the first
            // tier is zero and 85% of the whole income (capped) is taxed.
            bool separateTogether = fs == FilingStatus.MarriedFilingSeparate && mPayer.LivedWithSpouse;
            bool mfj = fs == FilingStatus.MarriedFilingJoint;
            decimal baseAmount = separateTogether ? 0M : (mfj ? D.SocialSecurityBaseMfj : D.SocialSecurityBase);
            decimal step = separateTogether ? 0M : (mfj ? D.SocialSecurityAdjustedBaseStepMfj : D.SocialSecurityAdjustedBaseStep);
            decimal over = income - baseAmount;
            if (over <= 0M)
                return 0M;
            decimal overAdjusted = NotLessThanZero(over - step);
            // Worked example, single: benefits 20,000, other income 30,000. That gives income
            // 40,000 and over 15,000. The first tier is min(10,000, 4,500) = 4,500, plus 0.85 ×
            // 6,000 = 5,100, for 9,600, under the cap of 17,000.
            decimal firstTier = Math.Min(half, Math.Min(over, step) / 2M);
            return Math.Min(firstTier + overAdjusted * .85M, benefits * .85M);
        }

        //-----------------------------------------------------------------------
        // Dependents and exemptions

        private void countDependents(UsTaxPackage2008 tp, IUsTaxSettings s, FilingStatus fs)
        {
            foreach (Child c in mPayer.Dependents.Values)
            {
                // Ages are taken at AgeDate; a negative age means a child not yet born by then,
                // who is skipped like an omitted one.
                int age = c.GetAgeAsOf(AgeDate);
                if (c.Omit || age < 0)
                    continue;
                // Per-child settings are optional; a child without them (or a null dictionary)
                // uses Auto for every credit.
                IChildSettings cs = null;
                if (mChildSettings != null)
                    mChildSettings.TryGetValue(c, out cs);

                bool claimed = mSettings.ReceivesExemption(c);
                bool custodian = mSettings.IsCustodianOf(c);
                DependentQualifications d = tp.AddDependent(c.Id);
                // A dependent must be claimed and under 19. A custodian who does not claim the
                // child is marked as releasing the exemption.
                d.Dependent = claimed && age < D.QualifyingChildAge;
                d.ExemptionRelease = custodian && !claimed;
                // Each credit can be forced on or off per child. On Auto, the child tax credit
                // needs a dependent under 17, the earned income credit a custodial child under 19,
                // and the care credit a custodial child under 13.
                d.Ctc = qualifies(cs == null ? CreditQualificationMode.Auto : cs.EnableChildTaxCredit,
                                  d.Dependent && age < D.ChildTaxCreditAge);
                d.Eic = qualifies(cs == null ? CreditQualificationMode.Auto : cs.EnableEarnedIncomeCredit,
                                  custodian && age < D.QualifyingChildAge);
                d.Ccdc = qualifies(cs == null ? CreditQualificationMode.Auto : cs.EnableChildCareCredit,
                                   custodian && age < D.CareCreditChildAge);
            }

            Exemptions ue = s.UserExemptions;
            // Defaults: one personal exemption, plus a spouse only on a joint return, kept for any
            // method that does not replace them.
            int personal = 1;
            int spouse = fs == FilingStatus.MarriedFilingJoint ? 1 : 0;
            int special = 0;
            switch (s.ExemptionCountMethod)
            {
                // User mode takes every count from the user, including overrides for the dependent
                // and credit counts.
                case ExemptionCountMethod.User:
                    personal = ue.Personal;
                    spouse = ue.Spouse;
                    special = ue.Special;
                    tp.DependentCountOverride = ue.Dependent;
                    tp.CtcCountOverride = ue.CtcKids;
                    tp.EicCountOverride = ue.EicKids;
                    tp.CccCountOverride = ue.CccKids;
                    break;
                // Personal, spouse and special counts come from the user, while dependents still
                // come from the per-child test above.
                case ExemptionCountMethod.AutomaticForDependents:
                    personal = ue.Personal;
                    spouse = ue.Spouse;
                    special = ue.Special;
                    break;
                case ExemptionCountMethod.None:
                    // No dependent is claimed, so none takes the child tax credit either.
                    tp.DependentCountOverride = 0;
                    tp.CtcCountOverride = 0;
                    break;
            }
            tp.PersonalExemptions = personal;
            tp.SpouseExemptions = spouse;
            tp.SpecialExemptions = special;
            // Read after the overrides are set, so it reflects them.
            tp.DependentExemptions = tp.EffectiveDependentCount;
            tp.Form1040.Line("6d").Value = personal + spouse + special + tp.DependentExemptions;
        }

        private static bool qualifies(CreditQualificationMode mode, bool automatic)
        {
            switch (mode)
            {
                case CreditQualificationMode.Qualify:
                    return true;
                case CreditQualificationMode.Exclude:
                    return false;
                default:
                    return automatic;
            }
        }

        //-----------------------------------------------------------------------
        // Schedule A, standard deduction, exemptions, taxable income

        private void itemizedExceptStateTaxes(ScheduleA a, decimal agi)
        {
            ITaxPayer p = mPayer;
            a["1"] = p.MedicalExpenses;
            a["2"] = agi;
            // With AGI of 60,000 the medical floor is 4,500, so expenses of 6,000 leave 1,500.
            a["3"] = D.MedicalFloor * NotLessThanZero(agi);
            a["4"] = NotLessThanZero(a["1"] - a["3"]);
            a["6"] = p.PropertyTax;
            a["10"] = p.DeductibleInterestExpense;
            a["15"] = a["10"] + a["11"] + a["12"] + a["13"] + a["14"];
            a["16"] = p.CharitableContributions;
            a["19"] = a["16"] + a["17"] + a["18"];
            a["21"] = p.RequiredUnionDues + p.JobRelatedExpenses;
            a["23"] = p.MiscellaneuosItemizedDeductions;
            a["24"] = a["21"] + a["22"] + a["23"];
            a["25"] = agi;
            // The 2% floor works like the medical one: AGI 60,000 removes the first 1,200 of
            // miscellaneous deductions.
            a["26"] = D.MiscellaneousFloor * NotLessThanZero(agi);
            a["27"] = NotLessThanZero(a["24"] - a["26"]);
        }

        private void deductionAndTaxableIncome(UsTaxPackage2008 tp, Form1040 f, FilingStatus fs, IUsTaxSettings s, bool joint)
        {
            ScheduleA a = tp.ScheduleA;
            decimal agi = f["37"];

            // Line 5: state income taxes (with CASDI) or general sales taxes, whichever applies.
            TaxPackage st = mStateTaxCalculator != null ? mMasterTp.StateTaxPackage : null;
            // State income and wage taxes count only with a state calculator and when the settings
            // ask to itemize them; otherwise they are zero.
            decimal incomeTaxes = (st != null && s.ItemizeStateTaxes) ? st.IncomeTaxDue + st.WageTaxes : 0M;
            decimal salesTaxes = mPayer.CaStateSalesTaxPaid;
            // Automatic picks sales taxes only when they are strictly larger, so a tie goes to
            // income taxes.
            bool useSales = s.StateSalesTaxDeductionOption == StateSalesTaxDeductionOption.Sales
                || (s.StateSalesTaxDeductionOption == StateSalesTaxDeductionOption.Automatic && salesTaxes > incomeTaxes);
            a["5a"] = incomeTaxes;
            a["5b"] = salesTaxes;
            a["5"] = useSales ? salesTaxes : incomeTaxes;
            a["9"] = a["5"] + a["6"] + a["7"] + a["8"];
            decimal total = a["4"] + a["9"] + a["15"] + a["19"] + a["20"] + a["27"] + a["28"];

            // Overall limitation (Itemized Deductions Worksheet).
            decimal start = fs == FilingStatus.MarriedFilingSeparate ? D.ItemizedLimitStartMfs : D.ItemizedLimitStart;
            decimal limited = total - (a["4"] + a["14"] + a["20"]);
            decimal reduction = 0M;
            if (agi > start && limited > 0M)
                reduction = Math.Min(D.ItemizedLimitMaximum * limited, D.ItemizedLimitRate * (agi - start)) * D.ItemizedLimitShare;
            a["29"] = total - reduction;

            // Standard deduction with the additions for age, blindness and real estate taxes.
            int boxes = seniorOrBlind(mPayer.PrimaryPayer);
            if (joint)
                boxes += seniorOrBlind(mPayer.TaxSpouse);
            f.Line("39a").Value = boxes;
            // The married addition also covers a surviving spouse.
            bool married = fs == FilingStatus.MarriedFilingJoint || fs == FilingStatus.MarriedFilingSeparate
                || fs == FilingStatus.SurvivingSpouse;
            // Example: a single filer aged 65 with 800 of property tax gets 5,450 + 1,350 + 500 =
            // 7,300.
            decimal standard = D.Get(D.StandardDeduction, fs)
                + boxes * (married ? D.AdditionalStandardDeductionMarried : D.AdditionalStandardDeductionUnmarried)
                + Math.Min(mPayer.PropertyTax, fs == FilingStatus.MarriedFilingJoint ? D.RealEstateTaxStandardDeductionMfj : D.RealEstateTaxStandardDeduction);

            bool itemize;
            switch (s.EffectiveDeductionMethod)
            {
                case DeductionMethod.Itemized:
                    itemize = true;
                    break;
                case DeductionMethod.Standard:
                    itemize = false;
                    break;
                default:
                    // Automatic itemizes only when Schedule A is strictly larger; a tie takes the
                    // standard deduction.
                    itemize = a["29"] > standard;
                    break;
            }
            a.Used = itemize;
            // Flags a forced itemizing below the standard deduction.
            a.Line("30").Value = itemize && a["29"] < standard;
            f["40"] = itemize ? a["29"] : standard;
            tp.DeductionsTotal = f["40"];
            f["41"] = agi - f["40"];

            // Deduction for Exemptions Worksheet.
            decimal exemptions = D.ExemptionAmount * (int)f.Line("6d").Value;
            decimal over = agi - D.Get(D.ExemptionPhaseOutStart, fs);
            if (over > 0M)
            {
                decimal step = fs == FilingStatus.MarriedFilingSeparate ? D.ExemptionPhaseOutStepMfs : D.ExemptionPhaseOutStep;
                // Each step or part of one costs 2%, at most 100%, and only one third of that
                // applies. Example: single, AGI 170,000, two exemptions of 3,500. That is 10,050
                // over, ceiling(4.02) = 5 steps = 10%, so 7,000 × 10% / 3 ≈ 233.33 is removed.
                decimal share = Math.Min(1M, Math.Ceiling(over / step) * D.ExemptionPhaseOutRate);
                exemptions -= exemptions * share * D.ExemptionPhaseOutShare;
            }
            f["42"] = exemptions;
            f["43"] = NotLessThanZero(f["41"] - f["42"]);
        }

        private int seniorOrBlind(ITaxPayer p)
        {
            // A missing spouse adds no boxes.
            if (p == null)
                return 0;
            return (p.GetAgeAsOf(AgeDate) >= D.SeniorAge ? 1 : 0) + (p.Blind ? 1 : 0);
        }

        //-----------------------------------------------------------------------
        // Tax

        /// <summary>
        /// Qualified dividends plus net capital gain (the smaller of the long-term gain and the
        /// total gain), taxed at the capital gain rates.
        /// </summary>
        private decimal preferentialIncome(Form1040 f)
        {
            decimal netGain = Math.Min(longTermGain(), f["13"]);
            return f["9b"] + NotLessThanZero(netGain);
        }

        /// <summary>
        /// Tax from the rate schedule; with preferential income, by the Qualified Dividends and
        /// Capital Gain Tax Worksheet: that income sits on top of the ordinary income and each
        /// bracket taxes its part at the bracket's capital gain rate, unless the schedule alone
        /// gives less.
        /// </summary>
        private decimal tax(decimal taxable, decimal preferential, FilingStatus fs, UsTaxPackage2008 tp)
        {
            // The bracket of the full taxable income is recorded on the package before any capital
            // gain split.
            TaxRateSchedule rs = D.GetRateSchedule(fs);
            Bracket bracket;
            decimal regular = rs.getTax(taxable, out bracket);
            tp.IncomeTaxBracket = bracket;
            // Preferential income cannot exceed taxable income; with none, the schedule tax
            // stands.
            preferential = Math.Min(preferential, taxable);
            if (preferential <= 0M)
                return regular;

            decimal ordinary = taxable - preferential;
            Bracket ignored;
            decimal result = rs.getTax(ordinary, out ignored);
            Bracket[] b = rs.Brackets;
            // Each bracket taxes the part of the preferential income lying between its threshold
            // and the next one, at its capital gain rate. Single, taxable 40,000, preferential
            // 10,000: ordinary 30,000; 2,550 up to 32,550 at 0%, and 7,450 at 15% = 1,117.50,
            // added to the tax on 30,000.
            for (int i = 0; i < b.Length; i++)
            {
                decimal lo = Math.Max(b[i].IncomeThreshold, ordinary);
                decimal hi = i + 1 < b.Length ? Math.Min(b[i + 1].IncomeThreshold, taxable) : taxable;
                if (hi > lo)
                    result += (hi - lo) * b[i].LongTermCapitalGainsRate;
            }
            return Math.Min(result, regular);
        }

        //-----------------------------------------------------------------------
        // Credits

        private decimal earnedIncome(ITaxPayer p, decimal halfSeTax, bool withCombatPay)
        {
            // The half self-employment tax passed in is subtracted, so the result can be negative;
            // callers floor it where needed.
            decimal e = p.TaxableWages + p.SelfEmployedIncome + p.FarmIncome + p.RoyaltiesEtcIncomeSEtaxable - halfSeTax;
            if (withCombatPay)
                e += p.NonTaxableCombatPay;
            return e;
        }

        /// <summary>
        /// Form 2441: qualified care expenses of the qualifying children, limited by the earned
        /// income of each spouse, times a rate that falls from 35% to 20% as AGI rises.
        /// </summary>
        private decimal careCredit(UsTaxPackage2008 tp, FilingStatus fs, Form1040 f, ITaxPayer primary, ITaxPayer spouse, decimal halfSeTax)
        {
            int n = tp.EffectiveCccCount;
            // No qualifying children, or a separate filer living with the spouse, gives no credit
            // and leaves Form 2441 unused.
            if (n <= 0 || (fs == FilingStatus.MarriedFilingSeparate && mPayer.LivedWithSpouse))
                return 0M;
            Form2441 c = tp.Form2441;
            c.Used = true;
            c.Line("2").Value = n;
            decimal expenses = 0M;
            // With an overridden count there are no per-child amounts to add, so the payer's total
            // care paid is used.
            if (tp.OverridingCccCount)
            {
                expenses = mPayer.ChildCarePaid;
            }
            else
            {
                foreach (Child k in mPayer.Dependents.Values)
                    if (tp.QualifiedCcdcChildIds.Contains(k.Id))
                        expenses += mPayer.GetChildCareExpenses(k);
            }
            c["2c"] = expenses;
            c["3"] = Math.Min(expenses, n >= 2 ? D.CareExpenseLimitTwo : D.CareExpenseLimitOne);
            decimal spouseHalfSe = spouse != null ? tp.SpouseScheduleSE["13"] : 0M;
            c["4"] = NotLessThanZero(earnedIncome(primary, halfSeTax - spouseHalfSe, false));
            c["5"] = spouse != null ? NotLessThanZero(earnedIncome(spouse, spouseHalfSe, false)) : c["4"];
            c["6"] = Math.Min(c["3"], Math.Min(c["4"], c["5"]));
            c["7"] = f["37"];
            decimal rate = D.CareCreditMaxRate;
            // The rate drops one point per 2,000 of AGI or part over 15,000. AGI 20,500 is 5,500
            // over, ceiling 2.75 = 3, giving 32%; from 43,001 it stays at 20%.
            if (c["7"] > D.CareCreditRateStart)
                rate -= .01M * Math.Ceiling((c["7"] - D.CareCreditRateStart) / D.CareCreditRateStep);
            c["8"] = Math.Max(rate, D.CareCreditMinRate);
            c["9"] = c["6"] * c["8"];
            c["10"] = f["46"];
            c["11"] = Math.Min(c["9"], c["10"]);
            return c["11"];
        }

        /// <summary>
        /// Child Tax Credit Worksheet; sets Form 1040 line 52 and returns the credit before the
        /// tax limit (Form 8812, line 1).
        /// </summary>
        private decimal childTaxCredit(UsTaxPackage2008 tp, FilingStatus fs, Form1040 f)
        {
            int n = tp.EffectiveCtcCount;
            if (n <= 0)
                return 0M;
            ChildTaxCreditWorksheet w = tp.ChildTaxCreditWorksheet;
            w.Used = true;
            w.Line("1n").Value = n;
            w["1"] = n * D.ChildTaxCredit;
            w["2"] = f["37"];
            w["3"] = D.Get(D.ChildTaxCreditPhaseOutStart, fs);
            // The excess over the start is rounded up to whole thousands. MFJ AGI 112,300 is 2,300
            // over, which becomes 3,000 and costs 150, so two children get 2,000 − 150 = 1,850.
            w["4"] = w["2"] > w["3"]
                ? Math.Ceiling((w["2"] - w["3"]) / D.ChildTaxCreditPhaseOutStep) * D.ChildTaxCreditPhaseOutStep : 0M;
            w["5"] = w["4"] / D.ChildTaxCreditPhaseOutStep * D.ChildTaxCreditPhaseOutAmount;
            w["6"] = NotLessThanZero(w["1"] - w["5"]);
            w["7"] = f["46"];
            w["8"] = f["48"];
            // The tax left after the care credit limits the credit.
            w["9"] = NotLessThanZero(w["7"] - w["8"]);
            w["10"] = Math.Min(w["6"], w["9"]);
            f["52"] = w["10"];
            return w["6"];
        }

        /// <summary>
        /// Form 8812: the unused child tax credit is refunded up to 15% of earned income over
        /// $8,500, or, with three or more children, up to the social security and Medicare taxes
        /// paid less the earned income credit if that is more.
        /// </summary>
        private decimal additionalChildTaxCredit(UsTaxPackage2008 tp, Form1040 f, decimal credit, decimal earned)
        {
            Form8812 a = tp.Form8812;
            a["1"] = credit;
            a["2"] = f["52"];
            // The part of the credit the tax could not absorb; only this can be refunded.
            a["3"] = a["1"] - a["2"];
            a["4a"] = earned;
            // Example: earned income 20,000 is 11,500 over the floor, giving 0.15 × 11,500 =
            // 1,725.
            a["5"] = NotLessThanZero(earned - D.AdditionalChildTaxCreditFloor);
            a["6"] = D.AdditionalChildTaxCreditRate * a["5"];
            decimal refundable = a["6"];
            if (tp.EffectiveCtcCount >= 3)
            {
                // With three or more children, both people's wage taxes plus half the
                // self-employment tax, less the earned income credit, replace the 15% figure when
                // larger.
                a["7"] = tp.PayrollSeTaxes.WageTaxes + tp.SpousePayrollSeTaxes.WageTaxes;
                a["8"] = f["27"];
                a["9"] = a["7"] + a["8"];
                a["10"] = f["64a"];
                a["11"] = NotLessThanZero(a["9"] - a["10"]);
                a["12"] = Math.Max(a["6"], a["11"]);
                refundable = a["12"];
            }
            a["13"] = Math.Min(a["3"], refundable);
            // The form is used only when some refund results.
            a.Used = a["13"] > 0M;
            return a["13"];
        }

        /// <summary>
        /// Earned income credit: the credit for earned income, or for AGI when that is smaller
        /// once AGI reaches the phase-out, rounded to whole dollars.
        /// </summary>
        private decimal earnedIncomeCredit(UsTaxPackage2008 tp, FilingStatus fs, Form1040 f, IUsTaxSettings s,
                                           ITaxPayer primary, ITaxPayer spouse, decimal halfSeTax)
        {
            // Three or more children use the two-child formula, the last in the table.
            int n = Math.Min(tp.EffectiveEicCount, D.EarnedIncomeCredit.Length - 1);
            EicWorksheet w = tp.EicWorksheet;
            w.Line("n").Value = n;
            w["II"] = mPayer.TaxableInterest + mPayer.TaxExemptInterest + mPayer.OrdinaryDividends
                + NotLessThanZero(f["13"]) + NotLessThanZero(f["17"]);
            // Interest, tax-exempt interest, dividends and positive capital and rental-royalty
            // income above 2,950 end the credit.
            if (w["II"] > D.EicInvestmentIncomeLimit)
                return 0M;
            // Without a qualifying child, the taxpayer or the spouse must be aged 25 to 64.
            if (n == 0 && !ofAgeWithoutChild(primary) && !ofAgeWithoutChild(spouse))
                return 0M;

            w["1"] = earnedIncome(primary, halfSeTax, s.IncludeNonTaxableCombatPayForEic);
            if (spouse != null)
                w["1"] = w["1"] + earnedIncome(spouse, 0M, s.IncludeNonTaxableCombatPayForEic);
            EarnedIncomeCreditFormula formula = D.EarnedIncomeCredit[n];
            // The credit on earned income, floored at zero.
            w["2"] = NotLessThanZero(formula.GetCredit(w["1"], fs));
            w["3"] = f["37"];
            // Below the AGI phase-out start the AGI credit is not figured and the earned income
            // credit stands alone.
            w["5"] = w["3"] >= formula.StartPhaseOut(fs) ? NotLessThanZero(formula.GetCredit(w["3"], fs)) : w["2"];
            // The smaller credit, rounded to whole dollars with halves rounded up.
            w["6"] = Math.Round(Math.Min(w["2"], w["5"]), MidpointRounding.AwayFromZero);
            w.Used = w["6"] > 0M;
            return w["6"];
        }

        private bool ofAgeWithoutChild(ITaxPayer p)
        {
            if (p == null)
                return false;
            int age = p.GetAgeAsOf(AgeDate);
            return age >= D.EicMinimumAgeWithoutChild && age <= D.EicMaximumAgeWithoutChild;
        }

        /// <summary>
        /// Advance earned income credit for a worker with a qualifying child: 60% of the one-child
        /// credit on the worker's wages, paid with the wages.
        /// </summary>
        private decimal advanceEic(decimal wages, FilingStatus fs)
        {
            // Always uses the one-child formula, whatever the number of children, and rounds to
            // whole dollars.
            return Math.Round(D.AdvanceEicShare * NotLessThanZero(D.EarnedIncomeCredit[1].GetCredit(wages, fs)), MidpointRounding.AwayFromZero);
        }

        //-----------------------------------------------------------------------
        // Withholding

        /// <summary>
        /// The W-4 allowance count whose percentage method withholding, less the advance earned
        /// income credit, comes closest to the year's income tax (monthlyIncomeTax carries the
        /// year's tax, as the callers pass it). Amounts returned are monthly, except
        /// WithholdingAllowance, the year's deduction for the allowances.
        /// </summary>
        public override WithholdingDetails CalculateOptimalWithholding(Partner p, ITaxSettings pSettings, decimal monthlyIncomeTax, TaxPackage fedTaxPkg)
        {
            IUsTaxSettings s = (IUsTaxSettings)pSettings;
            UsTaxPackage usPkg = fedTaxPkg as UsTaxPackage;
            // Only joint filers use the married table; every other status uses the single one.
            TaxRateSchedule table = s.FilingStatus == FilingStatus.MarriedFilingJoint ? D.WithholdingMarried : D.WithholdingSingle;
            decimal wages = p.TaxableWages;
            // The yearly tax is turned into a monthly target; withholding below is monthly too.
            decimal target = monthlyIncomeTax / 12M;
            decimal aeic = 0M;
            // The advance credit offsets withholding only under the same conditions Calculate
            // uses, taken monthly.
            if (s.IncludeAeic && s.FilingStatus != FilingStatus.MarriedFilingSeparate && usPkg != null && usPkg.EffectiveEicCount > 0)
                aeic = advanceEic(wages, s.FilingStatus) / 12M;

            WithholdingDetails best = null;
            decimal bestGap = 0M;
            for (int allowances = 0; ; allowances++)
            {
                // Each allowance removes 3,500 of wages from the yearly amount the table is
                // applied to.
                decimal subject = NotLessThanZero(wages - allowances * D.WithholdingAllowance);
                Bracket ignored;
                decimal withholding = table.getTax(subject, out ignored) / 12M;
                decimal gap = Math.Abs(withholding - aeic - target);
                // Only a strictly smaller gap replaces the best, so on a tie the smaller allowance
                // count is kept.
                if (best == null || gap < bestGap)
                {
                    best = new WithholdingDetails();
                    best.WithholdingAllowanceCount = allowances;
                    best.WithholdingAllowance = allowances * D.WithholdingAllowance;
                    best.Withholding = withholding;
                    best.Aeic = aeic;
                    // The monthly shortfall left after withholding net of the advance credit; zero
                    // when withholding covers the target.
                    best.EstimatedTaxes = NotLessThanZero(target - (withholding - aeic));
                    bestGap = gap;
                }
                // Withholding falls as allowances rise, so past the closest count the gap grows.
                else if (gap > bestGap)
                    break;
                // Once no wages are left to withhold on, more allowances cannot change anything.
                if (subject <= 0M)
                    break;
            }
            return best;
        }
    }
}
