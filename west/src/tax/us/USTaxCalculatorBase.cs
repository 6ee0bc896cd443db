/*
 * Abstract base for US tax calculators. It fixes the jurisdiction to US when creating a calculator
 * and splits the state tax liability among payers, leaving Calculate and withholding to
 * subclasses.
 */
using System.Collections.Generic;
using west.support;
using west.support.util;

namespace west.tax.us
{
  public abstract class USTaxCalculatorBase : TaxCalculator
  {
      public USTaxCalculatorBase(Jurisdiction juris,
                             MasterTaxPackage tp, 
                             ITaxPayer payer, 
                             ITaxSettings settings, 
                             Dictionary<Child, IChildSettings> childSettings, 
                             TaxCalculator stateTaxCalculator, 
                             int year)
      : base(juris, tp, payer, settings, childSettings, stateTaxCalculator, year) 
    {
    }
      /// <summary>
      /// Hides the base factory of the same name and forwards to it with Jurisdiction.US, so
      /// callers need not pass a jurisdiction.
      /// </summary>
      public static new TaxCalculator CreateTaxCalculator(MasterTaxPackage tp,
                             ITaxPayer payer,
                             ITaxSettings settings,
                             Dictionary<Child, IChildSettings> childSettings,
                             TaxCalculator stateTaxCalculator,
                             int year)
    {
      return TaxCalculator.CreateTaxCalculator(Jurisdiction.US, tp, payer, settings, childSettings, stateTaxCalculator, year);
    }
  
    public abstract override MasterTaxPackage Calculate ();

    public abstract WithholdingDetails CalculateOptimalWithholding(Partner p, ITaxSettings pSettings, decimal monthlyIncomeTax, TaxPackage fedTaxPkg);

    protected override void calculatePayerLiabilites (ref Dictionary<string, decimal> payerLibality)
    {
      IUsTaxSettings s = (IUsTaxSettings) mSettings;
      // On a joint return each spouse gets a share of the single state liability. The settings
      // object must then be an MfjTaxSettings, or the casts below throw.
      if (s.FilingStatus == FilingStatus.MarriedFilingJoint)
      {
        mMasterTp.StateTaxPackage.PayerLiability[((ObjId)mPayer.PrimaryPayer).Id] = 
                  calculatePayerLiability(mPayer.PrimaryPayer, mPayer.TaxSpouse, ((MfjTaxSettings)mSettings).PrimarySettings);
        mMasterTp.StateTaxPackage.PayerLiability[((ObjId)mPayer.TaxSpouse).Id] = 
                  calculatePayerLiability(mPayer.TaxSpouse, mPayer.PrimaryPayer, ((MfjTaxSettings)mSettings).SpouseSettings);
      }
      else
      {
        // Any other filing status assigns the full state liability to the payer itself, keyed by
        // its id.
        mMasterTp.StateTaxPackage.PayerLiability[((ObjId)mPayer).Id] = mMasterTp.StateTaxPackage.TaxLiability;
      }
    }

    /// <summary>
    /// The share is the taxable income ratio of p against otherp times the state liability, so a
    /// ratio of 0.6 on a 1000 liability gives 600.
    /// </summary>
    protected decimal calculatePayerLiability(ITaxPayer p, ITaxPayer otherp, ITaxSettings settings)
    {
      return west.support.util.SupportUtility.ComputeTaxableIncomeRatio((Partner)p, (Partner)otherp, (west.support.PartnerSettings)settings) * mMasterTp.StateTaxPackage.TaxLiability;
    }
  }
}
