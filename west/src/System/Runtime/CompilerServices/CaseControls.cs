/*
 * Declares the ExtensionAttribute type, which the C# compiler uses to mark extension methods;
 * having it here lets those methods compile where the framework lacks the type. It also supplies
 * static support-calculation helpers. SupportUtility turns a Partner's income, deductions and tax
 * packages into guideline figures: gross income, deductions, and a TaxLiability whose federal and
 * state shares are prorated by the partner's portion of joint taxable income.
 * GetFedTaxRelationship and GetStateTaxRelationship choose the relationship a ratio uses, and they
 * return null unless the matching filing status is married filing jointly, so the ratio helpers
 * should only run under that status. CalculateOptimizedSupport clones the case and passes it to
 * one of two calculators.
 */
using System;
using System.Collections.Generic;
using west.tax;
using west.tax.us;
using west.tax.state;
using west.familysupport;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class |
           AttributeTargets.Method |
           AttributeTargets.Assembly)]
    public sealed class ExtensionAttribute : Attribute
    {
    }
}
namespace west.support.util
{
    public class SupportUtility
    {
        /// <summary>
        /// Comparison for sorting children by date of birth; null children sort before any non-null
        /// child, and two nulls compare equal.
        /// </summary>
        public static int CompareChildrenByDob(Child a, Child b)
        {
            if (null == a)
            {
                return null == b ? 0 : -1;
            }
            else if (null == b)
                return 1;
            else
                return a.DateOfBirth.CompareTo(b.DateOfBirth);
        }

        /// <summary>
        /// Sums the hardship values of children from every relationship of p except the case's
        /// primary one. Each such child must have an entry in suppCase.ChildSettings, or the
        /// dictionary lookup throws. Example: two other relationships with one child each, hardship
        /// values 100 and 250, give 350.
        /// </summary>
        public static double CalculateHardshipValue(Partner p, SupportCase suppCase)
        {
            double totalHardship = 0.0;
            foreach (PersonalRelationship otherRelationship in
                      p.Relationships.Values)
            {
                if (otherRelationship == suppCase.PrimaryRelationship)
                    continue;
                foreach (Child nonSupportChild in
                         otherRelationship.Children.Values)
                {
                    totalHardship += suppCase.ChildSettings[nonSupportChild].HardshipValue;
                }
            }
            return totalHardship;
        }
        // The purpose of this method is to compute gross income for p without
        // including support money that we might or might not want to be
        // taxed.
        public static decimal ComputeGuidelineGrossIncome(Partner p, IPartnerSettings pSettings)
        {
            // Example: gross income of 60,000 with 6,000 of spousal support due in gives 54,000
            // before the new-partner adjustment.
            decimal income = p.GrossIncome - p.SpousalSupportInDue;
            // Exclude spousal support from income.  Note that the spousal is already
            // excluded from 2 income for tax purposes.  This is for the case where they are not
            // filing jointly. With filing jointly, taxes are computed using another entity's income.
            if (null != p.NewRelationship)
            {
                // The new partner's non-taxable miscellaneous income is added only when neither
                // IsMfjIn nor IsMfsIn is set.
                if (false == (pSettings.IsMfjIn || pSettings.IsMfsIn))
                {
                    income += p.NewRelationship.GetMyPartner(p).MiscNonTaxableIncome;
                }
            }
            return income;
        }

        /// <summary>
        /// Compute taxes that are due as per guidelines and that depend
        /// on the relationship for this case.
        /// </summary>
        public static TaxLiability ComputeGuidelineTaxLiability(Partner p, IPartnerSettings pSettings,
                                 MasterTaxPackage masterPackage)
        {
            TaxLiability tl = new TaxLiability();
            decimal tax = 0;
            // Ratios start at 1, so unless a married-filing-jointly status replaces them, p bears
            // the whole federal and state package amounts.
            tl.TaxableIncomeRatio = 1;
            tl.StateTaxableIncomeRatio = 1;
            if (pSettings.IncludesAnyFedTaxes)
            {
                if (pSettings.FilingStatus == FilingStatus.MarriedFilingJoint)
                {
                    tl.TaxableIncomeRatio = ComputeTaxableIncomeRatio(p, pSettings);
                }
                var usTaxPackage = masterPackage.UsTaxPackage as UsTaxPackage;
                if (pSettings.IncludeFederalTaxes)
                {
                    // Federal income tax is prorated: an IncomeTaxDue of 10,000 with a ratio of
                    // 0.6 stores and adds 6,000.
                    tax += tl.ProratedFedIncomeTax = usTaxPackage.IncomeTaxDue * tl.TaxableIncomeRatio;
                }

                // Payroll taxes are chosen whenever any federal taxes are included, even if
                // IncludeFederalTaxes is false. The spouse's figures apply when IsMfjIn is set and
                // p is the support relationship's Partner2, matched by Id.
                tl.PayrollTaxes = (pSettings.IsMfjIn && p.Id == p.SupportRelationship.Partner2.Id) ?
                    usTaxPackage.SpousePayrollSeTaxes : usTaxPackage.PayrollSeTaxes;
                tax += tl.Fica;
            }
            if (pSettings.IncludesAnyStateTaxes)
            {
                if (pSettings.EffectiveStateFilingStatus == FilingStatus.MarriedFilingJoint)
                {
                    tl.StateTaxableIncomeRatio = ComputeStateTaxableIncomeRatio(p, pSettings);
                }
                var stateTaxPackage = masterPackage.StateTaxPackage as StateTaxPackage;

                if (pSettings.IncludeStateTaxes)
                {
                    tax += tl.ProratedStateIncomeTax = stateTaxPackage.IncomeTaxDue * tl.StateTaxableIncomeRatio;
                    // Here Partner2 is matched with == rather than by Id. Spouse wage taxes and
                    // CASDI apply only when IsStateMfjIn is set and p is that partner.
                    if ((pSettings.IsStateMfjIn && p == p.SupportRelationship.Partner2))
                    {
                        tax += stateTaxPackage.SpouseWageTaxes;
                        tl.Casdi = stateTaxPackage.SpouseCasdiOwed;
                    }
                    else
                    {
                        tax += stateTaxPackage.PrimaryWageTaxes;
                        tl.Casdi = stateTaxPackage.CasdiOwed;
                    }
                }
            }
            tl.ProratedTotal = tax;
            return tl;
        }

        public static decimal ComputeTaxableIncomeRatio(Partner p, IPartnerSettings pSettings)
        {
            // GetFedTaxRelationship returns null unless FilingStatus is MarriedFilingJoint, so
            // call this only under that status; otherwise GetMyPartner is invoked on null.
            return ComputeTaxableIncomeRatio(p, GetFedTaxRelationship(p, pSettings).GetMyPartner(p), pSettings);
        }

        public static decimal ComputeStateTaxableIncomeRatio(Partner p, IPartnerSettings pSettings)
        {
            // The same precondition applies with EffectiveStateFilingStatus: the state
            // relationship is null unless that status is MarriedFilingJoint.
            return ComputeTaxableIncomeRatio(p, GetStateTaxRelationship(p, pSettings).GetMyPartner(p), pSettings);
        }

        public static decimal ComputeTaxableIncomeRatio(Partner p, Partner otherp,
                               IPartnerSettings pSettings)
        {
            decimal ratio = 1;
            if (FilingStatus.MarriedFilingJoint == pSettings.FilingStatus ||
                FilingStatus.MarriedFilingJoint == pSettings.EffectiveStateFilingStatus)
            {
                // Spousal support in counts as taxable income unless MfjType is In.
                bool includeSsIn = pSettings.MfjType != MfjType.In;
                decimal incomeA = ComputeGrossTaxableNonSupportIncome(p, includeSsIn);
                decimal incomeB = ComputeGrossTaxableNonSupportIncome(otherp, includeSsIn);
                decimal totalTaxableIncome = incomeA + incomeB;

                if (totalTaxableIncome > 0)
                {
                    // Example: incomes of 30,000 and 10,000 give 0.75. A zero or negative own
                    // income gives 0, and so does a combined total of zero or less. A status that
                    // is not MFJ for either federal or state leaves the ratio at 1.
                    ratio = incomeA > 0 ? (incomeA / totalTaxableIncome) : 0;
                }
                else
                    ratio = 0;
            }
            return ratio;
        }

        public static decimal ComputeGrossTaxableNonSupportIncome(Partner p, bool includeSsIn)
        {
            // Sums the taxable non-support sources and subtracts operating losses, so the result
            // can be negative.
            decimal income = p.Wages +
                      p.SelfEmployedIncome +
                      p.OtherTaxableIncome +
                      p.ShortTermCapitalGain +
                      p.LongTermCapitalGain +
                      p.NonqualifiedDividends +
                      p.TaxableInterest +
                      p.SocialSecurityBenefits +
                      p.UnemploymentCompensation +
                      p.RentalIncome +
                      p.RoyaltiesEtcIncome - p.OperatingLosses;
            if (includeSsIn)
            {
                income += p.SpousalSupportInDue;
            }
            return income;
        }

        public static decimal ComputeGuidelineDeductions(SupportCase suppCase, Partner p)
        {
            return ComputeGuidelineDeductions(p, suppCase.ChildSettings, suppCase.ChildCareMethod);
        }

        public static decimal ComputeGuidelineDeductions(Partner p,
                                Dictionary<Child, IChildSettings> kidSettings,
                                west.support.state.ChildCareMethod ccMethod)
        {
            decimal deductions =
                p.SelfEmployedHealthInsuranceDeduction +
                p.HealthInsurancePreTaxWageDed +
                p.HealthInsuranceWageDed + p.RequiredUnionDues +
                p.MandatoryRetirementContributions +
                p.OtherGdlDeductions +
                p.JobRelatedExpenses +
                p.MaritalSupportOutPaid +
                p.ChildSupportOutPaid +
                p.ExtraordinaryHealthExpenses +
                p.UninsuredCatastrophicLosses +
                p.NonQualMandatoryRetirementContributions +
                p.RDPSupportOutPaid +
                p.NondeductibleSpousalSupportPaid;

            // Add-on child expenses count only under the CpDeduction child-care method, and only
            // for children whose custodian in kidSettings has p's Id. Every child of p's support
            // relationship must have an entry in kidSettings.
            if (kidSettings != null && ccMethod == west.support.state.ChildCareMethod.CpDeduction)
            {
                foreach (Child c in p.SupportRelationship.Children.Values)
                {
                    if (kidSettings[c].Custodian.Id == p.Id)
                    {
                        deductions += c.GetAddonExpensesPaid(p);
                    }
                }
            }
            return deductions;
        }

        /// <summary>
        /// Gets the PersonalRelationship through which Federal taxes are being paid.
        /// </summary>
        public static PersonalRelationship GetFedTaxRelationship(Partner p,
                                          IPartnerSettings settings)
        {
            PersonalRelationship taxRel = null;
            if (FilingStatus.MarriedFilingJoint == settings.FilingStatus)
            {
                // MfjType In selects the support relationship and any other MfjType selects the
                // new relationship; statuses other than MFJ return null.
                if (MfjType.In == settings.MfjType)
                {
                    taxRel = p.SupportRelationship;
                }
                else
                {
                    taxRel = p.NewRelationship;
                }
            }
            return taxRel;
        }

        public static PersonalRelationship GetStateTaxRelationship
                                           (Partner p,
                                            IPartnerSettings settings)
        {
            PersonalRelationship taxRel = null;
            if (FilingStatus.MarriedFilingJoint == settings.EffectiveStateFilingStatus)
            {
                // The state lookup reads the same MfjType as the federal one; only the filing
                // status it tests is different.
                if (MfjType.In == settings.MfjType)
                {
                    taxRel = p.SupportRelationship;
                }
                else
                {
                    taxRel = p.NewRelationship;
                }
            }
            return taxRel;
        }

        public static IGdlSupportResults CalculateOptimizedSupport(SupportCase suppCase,
                                     west.support.state.GdlSupportCalculatorBase gdlCalculator,
                                     IGdlSupportResults gdlResults)
        {
            return CalculateOptimizedSupport(suppCase, gdlCalculator, gdlResults, null);
        }

        public static IGdlSupportResults CalculateOptimizedSupport(SupportCase suppCase,
                                              west.support.state.GdlSupportCalculatorBase gdlCalculator,
                                              IGdlSupportResults gdlResults,
                                              FsTracer tracer)
        {
            // Both calculators receive the clone made by Clone(true), never suppCase itself.
            SupportCase scFixed = (SupportCase)suppCase.Clone(true);
            if (FamilySupportCalculator.Tactic.T9 == scFixed.FamilySupportSettings.Tactic)
            {
                // The T9 tactic uses the optimizing calculator, which ignores both gdlResults and
                // tracer.
                return new OptimizingGuidelineCalculator(gdlCalculator).
                            CalculateSupportResults(scFixed);
            }
            else
            {
                return new FamilySupportCalculator(scFixed) { Tracer = tracer }.Calculate(scFixed, gdlResults);
            }
        }

    }
}
