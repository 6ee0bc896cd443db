using System;
using System.Globalization;
using LitJson;
using west;
using west.familysupport;
using west.support;
using west.support.state;
using west.support.state.ca;
using west.util;
using Xunit;

namespace west.Tests
{
  public class GuidelineTests
  {
    /// <summary>
    /// A 2008 case with the given yearly wages. Taxes are left out, so each partner's net
    /// disposable income is the wage and the figures can be worked out by hand.
    /// </summary>
    static SupportCase UntaxedCase(decimal p1Wages, decimal p2Wages)
    {
      var sc = new SupportCase(2008);
      sc.P1.Wages = p1Wages;
      sc.P2.Wages = p2Wages;
      ((PartnerSettings)sc.P1Settings).DisableAllTaxes();
      ((PartnerSettings)sc.P2Settings).DisableAllTaxes();
      return sc;
    }

    static double Number(JsonData d)
    {
      return double.Parse(d.ToJson(), CultureInfo.InvariantCulture);
    }

    static void Children(SupportCase sc, Partner custodian, int count, decimal timeWithNcp)
    {
      sc.SetCustodialChildren(custodian, count);
      foreach (Child k in sc.PrimaryRelationship.ChildArray)
        sc.ChildSettings[k].TimeWithNcp = timeWithNcp;
    }

    [Fact]
    public void ChildSupportFollowsTheGuidelineFormula()
    {
      // P1 nets 8,000 a month and has the two children 20% of the time; P2 nets 3,000.
      //   HN = 8,000, TN = 11,000, H% = 0.20
      //   K  = (1 + 0.20) x (0.12 + 800/11,000) = 1.2 x 0.1927272... = 0.2312727...
      //   CS for one child = K x (8,000 - 0.20 x 11,000) = 0.2312727 x 5,800 = 1,341.3818 a month
      //   two children: x 1.6 = 2,146.2109 a month = 25,754.53 a year, paid by P1 (positive)
      //   allocation: youngest 1,341.3818 (16,096.58 a year), older 0.6 x 1,341.3818 (9,657.95)
      var sc = UntaxedCase(96000m, 36000m);
      sc.IncludeSpousalSupport = false;
      Children(sc, sc.P2, 2, 0.20m);

      IGdlSupportResults r = new GdlSupportCalculator().CalculateSupportResults(sc);

      Assert.Equal(25754.53m, Math.Round(r.NetChildSupport, 2));
      Assert.Equal(sc.P1.Id, r.CsPayor.Id);
      Assert.Equal(r.NetChildSupport, r.NetPresumedChildSupport);
      Child[] oldestFirst = sc.PrimaryRelationship.ChildArray;
      Assert.Equal(16096.58m, Math.Round(r.Finances.ChildFinances[oldestFirst[1].Id].ChildSupportDue, 2));
      Assert.Equal(9657.95m, Math.Round(r.Finances.ChildFinances[oldestFirst[0].Id].ChildSupportDue, 2));
      Assert.Equal(SsCalcStatus.Disabled, r.SpousalSupportCalcStatus);
      Assert.False(r.QualifiesForLirAdjustment);
    }

    [Fact]
    public void LowIncomeObligorGetsTheAdjustmentTheCaseAsksFor()
    {
      // P1 nets 900 a month, below the 1,000 threshold; P2 has no income and the child.
      //   K = (1 + 0) x 0.25, CS = 0.25 x 900 = 225 a month (2,700 a year)
      //   the adjustment may take off up to 225 x (1,000 - 900) / 1,000 = 22.50 a month,
      //   so the lowest allowed is 202.50 a month (2,430 a year)
      var sc = UntaxedCase(10800m, 0m);
      sc.IncludeSpousalSupport = false;
      Children(sc, sc.P2, 1, 0m);
      sc.ChildSupportLirAdjustment = ChildSupportLirAdjustment.Low;

      IGdlSupportResults r = new GdlSupportCalculator().CalculateSupportResults(sc);

      Assert.True(r.QualifiesForLirAdjustment);
      Assert.Equal(12000m, r.LirThreshold);
      Assert.Equal(2430m, r.NetPresumedChildSupport);
      Assert.Equal(new[] { 2430m, 2700m }, r.ChildSupportLowIncomeRange);
      Assert.Equal(ChildSupportLirAdjustment.Low, r.EffectiveCsLowIncomeRange);
      Assert.Equal(2430m, r.NetChildSupport);
    }

    [Fact]
    public void CountySpousalSupportFormula()
    {
      // Santa Clara: 40% of the higher earner's net less 50% of the lower earner's net:
      //   0.40 x 120,000 - 0.50 x 36,000 = 30,000 a year, paid by P1.
      // A case that names its county gets that county's formula.
      Assert.Equal("Santa Clara", GdlSupportCalculator.getSpousalSupportMethodAsString("Los Angeles"));
      var sc = UntaxedCase(120000m, 36000m);
      sc.SpousalSupportMethod = "Los Angeles";

      IGdlSupportResults r = new GdlSupportCalculator().CalculateSupportResults(sc);

      Assert.Equal(30000m, r.NetSpousalSupport);
      Assert.Equal(sc.P1.Id, r.SsPayor.Id);
      Assert.Equal(SsCalcStatus.GuidelineAdjusted, r.SpousalSupportCalcStatus);
      // The spousal support moves net spendable income from P1 to P2.
      Assert.Equal(90000m, r.GetNsi(sc.P1, sc.P1Settings));
      Assert.Equal(66000m, r.GetNsi(sc.P2, sc.P2Settings));
      // The case's relationship is left without the order once the calculation is done.
      Assert.Null(sc.PrimaryRelationship.SpousalSupportOrder);
    }

    [Fact]
    public void CaseModelCalculatesThroughTheModuleAndTheResultsFeedTheOptimizers()
    {
      var model = new CaseModel();
      Assert.EndsWith("west.support.state.ca.dll", model.ActiveModule.ModulePath);
      SupportCase sc = model.SupportCase;   // one child with P2, who files as head of household
      sc.P1.Wages = 96000m;
      sc.P2.Wages = 36000m;

      model.Calculate();

      IGdlSupportResults r = model.Results;
      Assert.True(r.NetChildSupport > 0);
      Assert.Equal(sc.P1.Id, r.CsPayor.Id);
      Assert.True(r.NetSpousalSupport > 0);
      Assert.Equal(sc.P1.Id, r.SsPayor.Id);
      // The taxes see the spousal support: deducting it lowers P1's federal tax.
      string p1 = sc.P1.Id, p2 = sc.P2.Id;
      Assert.True(r.AdjustedFinances.PartnerFinances[p1].TaxLiability.ProratedFedIncomeTax
                  < r.PresupportFinances.PartnerFinances[p1].TaxLiability.ProratedFedIncomeTax);
      // Fixed shares: the Santa Clara formula once more on the net incomes after the tax effects of
      // the unadjusted support, P1's net reduced by the share of it the child support takes.
      IGdlSupportFinances u = r.UnadjustedFinances;
      decimal p1Net = u.PartnerFinances[p1].SsGni * (1 - r.NetChildSupport / u.PartnerFinances[p1].CsGni);
      Assert.Equal(0.4m * p1Net - 0.5m * u.PartnerFinances[p2].SsGni, r.NetSpousalSupport, 6);
      // The default tactic runs the optimizing guideline calculator on the module.
      Assert.IsType<OptimizedGuidelineResults>(model.OptimizedResults);

      // Tactic 8 shares the combined net spendable income as the guideline results do.
      sc.FamilySupportSettings.Tactic = FamilySupportCalculator.Tactic.T8;
      FamilySupportResults fs = new FamilySupportCalculator(sc, r).Calculate();
      // Built on the case alone, the calculator takes the guideline results from the case's module.
      Assert.Equal(fs.NetDeductibleSupport, new FamilySupportCalculator(sc).Calculate().NetDeductibleSupport);
      decimal gdlShare = r.GetNsi(sc.P1, sc.P1Settings) / r.GetCombinedNsi(sc.P1Settings, sc.P2Settings);
      Assert.Equal((double)gdlShare, (double)(fs.GetNsi(sc.P1) / fs.CombinedNsi), 4);
      // Subtactic c: the high earner pays at least the C amount, here above the best deductible payment.
      sc.FamilySupportSettings.Subtactic = FamilySupportCalculator.Subtactic.c;
      sc.FamilySupportSettings.SubtacticCPayment.Partner = sc.P1;
      sc.FamilySupportSettings.SubtacticCPayment.Payment = 40000m;
      Assert.Equal(40000m, new FamilySupportCalculator(sc, r).Calculate().NetDeductibleSupport);
      // Subtactic e: a target no payment reaches (under 50 cents counts as none) still ends the search.
      sc.FamilySupportSettings.Subtactic = FamilySupportCalculator.Subtactic.e;
      sc.FamilySupportSettings.SubtacticEPayment.Partner = sc.P1;
      sc.FamilySupportSettings.SubtacticEPayment.Payment = 0.3m;
      Assert.True(System.Threading.Tasks.Task.Run(() => new FamilySupportCalculator(sc, r).Calculate()).Wait(TimeSpan.FromSeconds(60)));

      JsonData json = JsonMapper.ToObject(new SupportResultsToolkit().toJson(sc, r, model.OptimizedResults));
      JsonData gdl = json["guideline"]["guideline"]["results"];
      Assert.Equal((double)r.NetChildSupport, Number(gdl["childsupport"]), 2);
      Assert.Equal((double)r.NetSpousalSupport, Number(gdl["spousalsupport"]), 2);
      Assert.True((bool)json["optimized"]["optimized"]);
    }
  }
}
