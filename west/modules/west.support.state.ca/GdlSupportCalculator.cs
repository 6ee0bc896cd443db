using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using NLog;
using west.support.util;
using west.util;

namespace west.support.state.ca
{
    /// <summary>
    /// California statewide uniform guideline child support (Family Code 4055, in the text in
    /// force through 2012: the K fractions of 4055(b)(3), the $1,000 low-income threshold) with
    /// the hardship deduction (4070-4071), add-ons (4061, 4062) and temporary spousal support by
    /// county formula.
    /// 
    /// The work is done in yearly amounts; the formula's income bands are monthly and are applied
    /// to a twelfth of the yearly figures. Each partner's taxes come from the tax modules through
    /// MasterTaxCalculator, with these results set as the relationship's spousal support order so
    /// the taxes see the spousal support.
    /// 
    /// Stages (GlCalcStage): PreSupport has the taxes without support; Unadjusted has spousal
    /// support by the formula on those net incomes, and the taxes with it; Adjusted has spousal
    /// support recomputed on the net incomes that follow from its tax effects (once for fixed
    /// shares, until it settles for floating shares); Final adds the add-ons and the paychecks.
    /// Child support is figured on the unadjusted net incomes, or on the adjusted ones when the
    /// case says so.
    /// </summary>
    public class GdlSupportCalculator : GdlSupportCalculatorBase
    {
        private static Logger sLog = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// FC 4055(b)(4): the amount for one child is multiplied by these for 1 to 10 children.
        /// </summary>
        private static readonly decimal[] sChildMultipliers = { 1m, 1.6m, 2m, 2.3m, 2.5m, 2.625m, 2.75m, 2.813m, 2.844m, 2.86m };

        /// <summary>
        /// FC 4055(b)(7): a low-income adjustment may be made when the obligor's net disposable
        /// income is below $1,000 a month (yearly here).
        /// </summary>
        private const decimal sStatutoryLirThreshold = 12000m;

        /// <summary>
        /// Temporary spousal support shares: the part of the higher earner's net income (after the
        /// child support adjustment) less the part of the lower earner's net income. 40% less 50%
        /// is Santa Clara's published schedule; the other counties' own schedules are not recorded
        /// here, so they use the same shares.
        /// </summary>
        private static readonly Dictionary<SpousalSupportMethod, decimal[]> sCountyShares = new Dictionary<SpousalSupportMethod, decimal[]>
        {
            { SpousalSupportMethod.SantaClara, new decimal[] { 0.40m, 0.50m } },
            { SpousalSupportMethod.Alameda, new decimal[] { 0.40m, 0.50m } },
            { SpousalSupportMethod.Kings, new decimal[] { 0.40m, 0.50m } },
            { SpousalSupportMethod.Humboldt, new decimal[] { 0.40m, 0.50m } },
            { SpousalSupportMethod.Marin, new decimal[] { 0.40m, 0.50m } },
            { SpousalSupportMethod.Yolo, new decimal[] { 0.40m, 0.50m } },
        };

        /// <summary>
        /// Bounds on the loops that settle the hardship deduction and the floating spousal support
        /// adjustment; both converge in a few passes.
        /// </summary>
        private const int sMaxPasses = 50;

        public GdlSupportCalculator()
        {
        }

        #region Spousal support methods

        public override List<string> SpousalSupportMethods
        {
            get { return StringEnumerator<SpousalSupportMethod>.ToList(); }
        }

        /// <summary>
        /// The spousal support method used in each county: the counties with a formula of their
        /// own use it, the others the Santa Clara formula. County names are those of west's county
        /// list.
        /// </summary>
        public static Dictionary<string, SpousalSupportMethod> CountySsMap
        {
            get
            {
                var map = new Dictionary<string, SpousalSupportMethod>(StringComparer.OrdinalIgnoreCase);
                Type counties = typeof(SupportCase).Assembly.GetType("west.geopoli.ca.Counties");
                foreach (FieldInfo fi in counties.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    string county = attr.Length > 0 ? ((DescriptionAttribute)attr[0]).Description : fi.Name;
                    SpousalSupportMethod method;
                    if (!Enum.TryParse(fi.Name, out method) || !sCountyShares.ContainsKey(method))
                        method = SpousalSupportMethod.SantaClara;
                    map[county] = method;
                }
                return map;
            }
        }

        /// <summary>
        /// The method a case's spousal support method text names: a method's text or name, a
        /// SupportTax code, or a county (the county's method). Returns false for other text.
        /// </summary>
        private static bool tryGetMethod(string text, out SpousalSupportMethod method)
        {
            method = SpousalSupportMethod.SantaClara;
            if (String.IsNullOrEmpty(text))
                return false;
            try
            {
                method = StringEnumerator<SpousalSupportMethod>.Parse(text);
                return true;
            }
            catch (InvalidCastException)
            {
            }
            Dictionary<string, SpousalSupportMethod> map = CountySsMap;
            if (map.ContainsKey(text))
            {
                method = map[text];
                return true;
            }
            return false;
        }

        /// <summary>
        /// The display text of the method a case's stored text names; text that names no method
        /// comes back as it is.
        /// </summary>
        public static string getSpousalSupportMethodAsString(string method)
        {
            SpousalSupportMethod m;
            if (tryGetMethod(method, out m))
                return StringEnumerator<SpousalSupportMethod>.ToString(m);
            return method;
        }

        #endregion

        public override IGdlSupportResults CalculateSupportResults(SupportCase suppCase)
        {
            ICaseSettings settings = suppCase;
            PersonalRelationship rel = suppCase.PrimaryRelationship;
            GdlSupportResults results = new GdlSupportResults(suppCase.Year, rel);

            ISpousalSupportOrder priorOrder = rel.SpousalSupportOrder;
            try
            {
                rel.SpousalSupportOrder = results;

                // Taxes and net incomes without support
                Stage pre = computeStage(suppCase, results);
                ChildSupportFigures csPre = computeChildSupport(suppCase, pre);
                record(results, pre, csPre);
                results.TakeSnapshot(GlCalcStage.PreSupport);

                // Spousal support on those net incomes, and the taxes that follow from it
                setSpousalSupport(suppCase, results, pre, csPre);
                Stage unadjusted = computeStage(suppCase, results);
                ChildSupportFigures csUnadjusted = computeChildSupport(suppCase, unadjusted);
                record(results, unadjusted, csUnadjusted);
                results.TakeSnapshot(GlCalcStage.Unadjusted);

                // Spousal support on the net incomes after its tax effects
                Stage adjusted = unadjusted;
                ChildSupportFigures csAdjusted = csUnadjusted;
                if (results.SsPayor != null && isFormula(settings) && settings.SSAdjustmentMethod != SSAdjustmentMethod.None)
                {
                    int passes = settings.SSAdjustmentMethod == SSAdjustmentMethod.FixedShares ? 1 : sMaxPasses;
                    for (int pass = 0; pass < passes; pass++)
                    {
                        decimal before = results.GetNetSpousalSupportRelativeTo(rel.Partner1);
                        setSpousalSupport(suppCase, results, adjusted, csAdjusted);
                        adjusted = computeStage(suppCase, results);
                        if (settings.UseAdjustedGlnForCsFormula)
                            csAdjusted = computeChildSupport(suppCase, adjusted);
                        else
                            applyHardship(adjusted, csUnadjusted.HardshipMax);
                        decimal after = results.GetNetSpousalSupportRelativeTo(rel.Partner1);
                        if (Math.Abs(after - before) <= settings.SsFloatAdjIterThreshold)
                            break;
                    }
                    results.SsIsAdjustedValue = true;
                    if (results.SsPayor != null)
                        results.SsStatus = SsCalcStatus.GuidelineAdjusted;
                }
                record(results, adjusted, csAdjusted);
                results.TakeSnapshot(GlCalcStage.Adjusted);

                // Add-ons and paychecks
                computeAddons(suppCase, results, adjusted, csAdjusted);
                computePaychecks(suppCase, adjusted);
                results.TakeSnapshot(GlCalcStage.Final);
            }
            finally
            {
                rel.SpousalSupportOrder = priorOrder;
            }

            FireCalculatedEvent(results);
            return results;
        }

        #region Net incomes

        /// <summary>
        /// The finances of one stage, with each partner's net income before the hardship
        /// deduction (gross income less taxes and the guideline deductions).
        /// </summary>
        private class Stage
        {
            public SupportFinancesBase Finances;
            public Dictionary<string, decimal> NetBeforeHardship = new Dictionary<string, decimal>();
        }

        /// <summary>
        /// Computes both partners' taxes with the spousal support now in the results, and their
        /// guideline net incomes without a hardship deduction.
        /// </summary>
        private Stage computeStage(SupportCase suppCase, GdlSupportResults results)
        {
            PersonalRelationship rel = suppCase.PrimaryRelationship;
            Dictionary<Partner, tax.MasterTaxPackage> packages = new MasterTaxCalculator(suppCase).Calculate();

            Stage stage = new Stage();
            stage.Finances = new SupportFinancesBase(rel);
            foreach (Partner p in rel.Partners)
            {
                IPartnerSettings ps = suppCase.PartnerSettings[p];
                PartnerSupportFinances f = stage.Finances.PartnerFinances[p.Id];
                f.TaxPackage = packages[p];
                f.TaxLiability = SupportUtility.ComputeGuidelineTaxLiability(p, ps, f.TaxPackage);
                f.UsedStaticGuidelineDeduction = SupportUtility.ComputeGuidelineDeductions(suppCase, p);
                f.HardshipValue = SupportUtility.CalculateHardshipValue(p, suppCase);
                f.HardshipDeduction = p.HardshipDeduction;
                f.UseCalculatedHardship = ps.CalculateHardshipDeduction;
                f.SsOwed = results.PartnerResults[p.Id].SSOwed;
                f.SsDue = results.PartnerResults[rel.GetMyPartner(p).Id].SSOwed;

                stage.NetBeforeHardship[p.Id] = SupportUtility.ComputeGuidelineGrossIncome(p, ps)
                    - f.TaxLiability.ProratedTotal - f.UsedStaticGuidelineDeduction;
            }
            applyHardship(stage, null);
            return stage;
        }

        /// <summary>
        /// Sets the hardship deduction ceilings (null for none) and the net incomes that follow:
        /// Gni is the guideline net income, CsGni adds income imputed for child support and the
        /// spousal support received (less that paid), SsGni takes off the discretionary spousal
        /// support deduction. The deduction used is the allowed one, kept between 0 and the net
        /// income.
        /// </summary>
        private void applyHardship(Stage stage, Dictionary<string, decimal> maxima)
        {
            foreach (PartnerSupportFinances f in stage.Finances.PartnerFinances.Values)
            {
                Partner p = f.Partner;
                decimal net = stage.NetBeforeHardship[p.Id];
                f.MaxHardshipDeduction = maxima != null && maxima.ContainsKey(p.Id) ? maxima[p.Id] : 0;
                decimal used = f.AllowedHardshipDeduction;
                if (net <= 0)
                    used = 0;
                else if (used > net)
                    used = net;
                f.UsedHardshipDeduction = used;

                f.Gni = net - used;
                f.CsGni = f.Gni + p.ImputedIncomeForCs - f.SsOwed + f.SsDue;
                f.SsGni = f.Gni - p.SsDiscretionaryGdlDeduction;
            }
        }

        #endregion

        #region Child support

        /// <summary>
        /// Child support on a stage's net incomes, with the hardship deductions it implies: the
        /// deduction for a partner's other children is matched to this order's child support, so
        /// the two are settled together.
        /// </summary>
        private ChildSupportFigures computeChildSupport(SupportCase suppCase, Stage stage)
        {
            bool anyHardship = false;
            foreach (PartnerSupportFinances f in stage.Finances.PartnerFinances.Values)
                anyHardship |= f.HardshipValue > 0;

            Dictionary<string, decimal> maxima = null;
            ChildSupportFigures cs = null;
            for (int pass = 0; pass < sMaxPasses; pass++)
            {
                applyHardship(stage, maxima);
                cs = guidelineChildSupport(suppCase, stage.Finances);
                cs.HardshipMax = maxima;
                if (!anyHardship)
                    break;
                Dictionary<string, decimal> next = hardshipMaxima(suppCase, stage.Finances, cs);
                bool settled = maxima != null;
                if (settled)
                {
                    foreach (string id in next.Keys)
                        settled &= Math.Abs(next[id] - maxima[id]) < 0.01m;
                }
                if (settled)
                    break;
                maxima = next;
            }
            return cs;
        }

        /// <summary>
        /// The children the order is for: the primary relationship's children not omitted, the
        /// youngest first.
        /// </summary>
        private static List<Child> orderChildren(SupportCase suppCase)
        {
            List<Child> kids = new List<Child>();
            foreach (Child k in suppCase.PrimaryRelationship.ChildArray)
            {
                if (!k.Omit)
                    kids.Add(k);
            }
            kids.Reverse();
            return kids;
        }

        /// <summary>
        /// K's fraction for a monthly total net disposable income, FC 4055(b)(3).
        /// </summary>
        private static decimal kFraction(decimal tn)
        {
            if (tn <= 800m) return 0.20m + tn / 16000m;
            if (tn <= 6666m) return 0.25m;
            if (tn <= 10000m) return 0.10m + 1000m / tn;
            return 0.12m + 800m / tn;
        }

        private static decimal childMultiplier(int count)
        {
            if (count <= 0) return 0;
            return sChildMultipliers[Math.Min(count, sChildMultipliers.Length) - 1];
        }

        /// <summary>
        /// Splits an amount among the children, youngest first: the youngest gets the amount for
        /// one child, the next the difference between the amounts for two children and one, and
        /// so on (FC 4055(b)(8)).
        /// </summary>
        private static Dictionary<string, decimal> allocate(List<Child> kids, decimal amount)
        {
            Dictionary<string, decimal> perChild = new Dictionary<string, decimal>();
            decimal total = childMultiplier(kids.Count);
            for (int i = 0; i < kids.Count; i++)
            {
                perChild[kids[i].Id] = total == 0 ? 0 : amount * (childMultiplier(i + 1) - childMultiplier(i)) / total;
            }
            return perChild;
        }

        /// <summary>
        /// CS = K[HN - (H%)(TN)] for one child, times the multiplier for the number of children;
        /// positive is paid by the higher earner, negative by the lower. Then the low-income
        /// adjustment and, for a user-specified child support, the user's amount.
        /// </summary>
        private ChildSupportFigures guidelineChildSupport(SupportCase suppCase, SupportFinancesBase fin)
        {
            ICaseSettings settings = suppCase;
            ChildSupportFigures cs = new ChildSupportFigures();
            cs.StatutoryLirThreshold = sStatutoryLirThreshold;
            cs.LirThreshold = settings.UseCalculatedLir ? sStatutoryLirThreshold : settings.CustomLIR;

            List<Child> kids = orderChildren(suppCase);
            if (!settings.IncludeChildSupport || kids.Count == 0)
                return cs;

            foreach (Child k in kids)
            {
                IChildSettings ks = settings.ChildSettings[k];
                if (ks.Custodian == null || ks.TimeWithNcp < 0 || ks.TimeWithNcp > 1)
                {
                    cs.Status = CsStatus.Invalid;
                    return cs;
                }
            }

            Partner he = fin.EffectiveHiCsEarner;
            Partner le = fin.EffectiveLoCsEarner;
            decimal hn = fin.PartnerFinances[he.Id].CsGni / 12;
            decimal tn = fin.CsGni / 12;
            decimal hPct = 0;
            foreach (Child k in kids)
                hPct += suppCase.GetTimeShare(he, k);
            hPct /= kids.Count;

            decimal yearly = 0;
            if (tn > 0)
            {
                decimal k = (hPct <= 0.5m ? 1 + hPct : 2 - hPct) * kFraction(tn);
                yearly = 12 * k * (hn - hPct * tn) * childMultiplier(kids.Count);
            }
            if (yearly > 0)
                cs.PresumedPayor = he;
            else if (yearly < 0)
                cs.PresumedPayor = le;
            cs.Presumed = Math.Abs(yearly);

            cs.Payor = cs.PresumedPayor;
            cs.Amount = cs.Presumed;
            if (cs.Payor != null && cs.LirThreshold > 0)
            {
                decimal obligorNet = fin.PartnerFinances[cs.Payor.Id].CsGni;
                if (obligorNet < cs.LirThreshold)
                {
                    decimal reduction = Math.Min(cs.Presumed, cs.Presumed * (cs.LirThreshold - obligorNet) / cs.LirThreshold);
                    cs.QualifiesForLir = true;
                    cs.LirRange = new decimal[] { cs.Presumed - reduction, cs.Presumed };
                    cs.EffectiveLir = settings.ChildSupportLirAdjustment;
                    if (cs.EffectiveLir == ChildSupportLirAdjustment.Low)
                        cs.Amount = cs.LirRange[0];
                    else if (cs.EffectiveLir == ChildSupportLirAdjustment.High)
                        cs.Amount = cs.LirRange[1];
                }
            }

            if (settings.ChildSupportMethod == ChildSupportMethod.User)
            {
                cs.Payor = settings.UserDefinedChildSupportPayer;
                cs.Amount = settings.UserDefinedChildSupportPayment;
                if (cs.Amount < 0)
                {
                    cs.Payor = suppCase.PrimaryRelationship.GetMyPartner(cs.Payor);
                    cs.Amount = -cs.Amount;
                }
            }
            if (cs.Amount == 0)
                cs.Payor = null;
            cs.PerChild = allocate(kids, cs.Amount);
            return cs;
        }

        /// <summary>
        /// The hardship deduction ceiling for each partner's other children (FC 4071(b)): as much
        /// per child as this order's child support per child, by the case's hardship method, for
        /// the partner's hardship value (a count of children that may be fractional).
        /// </summary>
        private Dictionary<string, decimal> hardshipMaxima(SupportCase suppCase, SupportFinancesBase fin, ChildSupportFigures cs)
        {
            ICaseSettings settings = suppCase;
            List<Child> kids = orderChildren(suppCase);
            Dictionary<string, decimal> maxima = new Dictionary<string, decimal>();
            foreach (PartnerSupportFinances f in fin.PartnerFinances.Values)
            {
                decimal units = (decimal)f.HardshipValue;
                decimal max = 0;
                if (units > 0 && kids.Count > 0)
                {
                    switch (settings.HardshipMethod)
                    {
                        case HardshipMethod.MatchCs:
                            max = units * cs.Amount / kids.Count;
                            break;
                        case HardshipMethod.MatchPercentOfCs:
                            max = units * cs.Amount / kids.Count * settings.HardshipMatchPercentage / 100;
                            break;
                        case HardshipMethod.MatchCsAllocated:
                            // The allocation to this order's children, youngest first; units
                            // beyond them take the oldest child's share.
                            decimal left = units;
                            for (int i = 0; left > 0; i++)
                            {
                                decimal share = cs.PerChild[kids[Math.Min(i, kids.Count - 1)].Id];
                                max += Math.Min(left, 1) * share;
                                left -= 1;
                            }
                            break;
                        default:
                            max = units * cs.Presumed / kids.Count;
                            break;
                    }
                    if (settings.DeductChildSupportFromHardship)
                        max = Math.Max(0, max - f.Partner.ChildSupportOutReceived);
                }
                maxima[f.Partner.Id] = max;
            }
            return maxima;
        }

        #endregion

        #region Spousal support

        private static SpousalSupportMethod methodOf(ICaseSettings settings)
        {
            SpousalSupportMethod method;
            if (!tryGetMethod(settings.SpousalSupportMethod, out method))
            {
                sLog.Warn("Unknown spousal support method {0}; using Santa Clara.", settings.SpousalSupportMethod);
                method = SpousalSupportMethod.SantaClara;
            }
            return method;
        }

        private static bool isFormula(ICaseSettings settings)
        {
            return methodOf(settings) != SpousalSupportMethod.UserPayment;
        }

        /// <summary>
        /// Sets the spousal support from a stage's net incomes: the user's payment, or the formula
        /// part of the higher earner's net less part of the lower earner's, with the child support
        /// payor's net adjusted for the child support by the case's adjustment.
        /// </summary>
        private void setSpousalSupport(SupportCase suppCase, GdlSupportResults results, Stage stage, ChildSupportFigures cs)
        {
            ICaseSettings settings = suppCase;
            results.ClearSpousalSupport();
            if (!settings.IncludeSpousalSupport)
            {
                results.SsStatus = SsCalcStatus.Disabled;
                return;
            }

            SpousalSupportMethod method = methodOf(settings);
            if (method == SpousalSupportMethod.UserPayment)
            {
                results.SetSpousalSupportPayment(settings.UserDefinedSpousalSupportPayer, settings.UserDefinedSpousalSupportPayment);
                results.SsStatus = SsCalcStatus.User;
                return;
            }
            if (cs.Status == CsStatus.Invalid)
            {
                results.SsStatus = SsCalcStatus.InvalidCs;
                return;
            }

            decimal hePart, lePart, multiple;
            SSCsAdjustment csAdjustment;
            if (method == SpousalSupportMethod.UserFormula)
            {
                hePart = settings.CustomSsHeMultiple;
                lePart = settings.CustomSsLeMultiple;
                multiple = settings.CustomSsMultiple;
                csAdjustment = settings.CustomSsCsAdjustment;
            }
            else
            {
                hePart = sCountyShares[method][0];
                lePart = sCountyShares[method][1];
                multiple = 1;
                csAdjustment = settings.SSCsAdjustment;
            }

            SupportFinancesBase fin = stage.Finances;
            Partner he = fin.EffectiveHiSsEarner;
            Partner le = fin.EffectiveLoSsEarner;
            if (settings.PartnerSettings[le].IsStateFilingAsRemarried)
            {
                results.SsStatus = SsCalcStatus.IneligibleRemarried;
                return;
            }

            decimal heNet = fin.PartnerFinances[he.Id].SsGni - childSupportAdjustment(fin, cs, he, csAdjustment);
            decimal leNet = fin.PartnerFinances[le.Id].SsGni - childSupportAdjustment(fin, cs, le, csAdjustment);
            decimal ss = multiple * (hePart * heNet - lePart * leNet);
            if (ss <= 0)
            {
                results.SsStatus = SsCalcStatus.IneligibleGniDiff;
                return;
            }
            results.SetSpousalSupportPayment(he, ss);
            results.SsStatus = SsCalcStatus.GuidelineUnadjusted;
        }

        /// <summary>
        /// What the child support payor's net income is reduced by before the spousal support
        /// formula: nothing, the share of the net income the child support takes (as a share of
        /// the child support net income), the presumed child support, or the child support
        /// ordered. A partner who pays no child support is not adjusted.
        /// </summary>
        private static decimal childSupportAdjustment(SupportFinancesBase fin, ChildSupportFigures cs, Partner p, SSCsAdjustment adjustment)
        {
            if (cs.Payor == null || cs.Payor.Id != p.Id)
                return 0;
            PartnerSupportFinances f = fin.PartnerFinances[p.Id];
            switch (adjustment)
            {
                case SSCsAdjustment.PercentAlloc:
                    return f.CsGni > 0 ? f.SsGni * cs.Amount / f.CsGni : cs.Amount;
                case SSCsAdjustment.AmountAlloc:
                    return cs.Presumed;
                case SSCsAdjustment.ActualCS:
                    return cs.Amount;
                default:
                    return 0;
            }
        }

        #endregion

        #region Add-ons, paychecks, recording

        /// <summary>
        /// Each child's add-ons (child care, travel, uninsured health care) are shared between the
        /// parents, half each or in proportion to their net incomes after the child support
        /// (FC 4061(b)); what a parent pays beyond its share is owed to it by the other. Under the
        /// custodial parent deduction the add-ons are a guideline deduction instead.
        /// </summary>
        private void computeAddons(SupportCase suppCase, GdlSupportResults results, Stage stage, ChildSupportFigures cs)
        {
            ICaseSettings settings = suppCase;
            results.ClearAddons();
            if (!settings.IncludeChildSupport || !settings.IncludeChildCare || settings.ChildCareMethod == ChildCareMethod.CpDeduction)
                return;

            Partner p1 = suppCase.PrimaryRelationship.Partner1;
            Partner p2 = suppCase.PrimaryRelationship.Partner2;
            decimal p1Share = 0.5m;
            if (settings.ChildCareMethod != ChildCareMethod.Allocate50_50)
            {
                decimal n1 = stage.Finances.PartnerFinances[p1.Id].CsGni;
                decimal n2 = stage.Finances.PartnerFinances[p2.Id].CsGni;
                if (settings.ChildCareMethod != ChildCareMethod.AllocateBefore && cs.Payor != null)
                {
                    decimal transfer = cs.Payor.Id == p1.Id ? cs.Amount : -cs.Amount;
                    n1 -= transfer;
                    n2 += transfer;
                }
                n1 = Math.Max(0, n1);
                n2 = Math.Max(0, n2);
                if (n1 + n2 > 0)
                    p1Share = n1 / (n1 + n2);
            }

            foreach (Child k in orderChildren(suppCase))
            {
                decimal paid1 = k.GetAddonExpensesPaid(p1);
                decimal paid2 = k.GetAddonExpensesPaid(p2);
                decimal p1Owes = p1Share * (paid1 + paid2) - paid1;
                if (p1Owes > 0)
                    results.SetAddon(k, p1, p1Owes);
                else if (p1Owes < 0)
                    results.SetAddon(k, p2, -p1Owes);
            }
        }

        /// <summary>
        /// Paychecks (withholding for the guideline taxes) for partners whose taxes are included.
        /// </summary>
        private void computePaychecks(SupportCase suppCase, Stage stage)
        {
            MasterTaxCalculator taxCalc = new MasterTaxCalculator(suppCase);
            foreach (PartnerSupportFinances f in stage.Finances.PartnerFinances.Values)
            {
                IPartnerSettings ps = suppCase.PartnerSettings[f.Partner];
                if (f.TaxPackage != null && (ps.IncludeFederalTaxes || ps.IncludeStateTaxes))
                {
                    f.Paycheck = taxCalc.ComputePaycheck(f.Partner, f.TaxLiability.ProratedFedIncomeTax,
                        f.TaxLiability.ProratedStateIncomeTax, f.TaxPackage);
                }
            }
        }

        private static void record(GdlSupportResults results, Stage stage, ChildSupportFigures cs)
        {
            results.SetFinances(stage.Finances);
            results.SetChildSupport(cs);
        }

        #endregion
    }

    /// <summary>
    /// Child support figures of one stage. Amounts are yearly.
    /// </summary>
    internal class ChildSupportFigures
    {
        public CsStatus Status = CsStatus.Valid;
        public Partner PresumedPayor;
        public decimal Presumed;
        public Partner Payor;
        public decimal Amount;
        public Dictionary<string, decimal> PerChild = new Dictionary<string, decimal>();
        public decimal StatutoryLirThreshold;
        public decimal LirThreshold;
        public bool QualifiesForLir;
        public decimal[] LirRange = new decimal[] { 0, 0 };
        public ChildSupportLirAdjustment EffectiveLir = ChildSupportLirAdjustment.None;
        public Dictionary<string, decimal> HardshipMax;
    }
}
