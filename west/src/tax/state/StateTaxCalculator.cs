using System.Collections.Generic;
using west.support;
using west.support.util;

namespace west.tax.state
{
	//-----------------------------------------------------------------------
	/// <summary>
	/// Summary description for StateTaxCalculator.
	/// </summary>

	public abstract class StateTaxCalculator : TaxCalculator
	{
		//-----------------------------------------------------------------------

		public StateTaxCalculator(Jurisdiction juris, MasterTaxPackage tp,
								  ITaxPayer payer, ITaxSettings settings,
								  Dictionary<Child, IChildSettings> childSettings, 
								  int year)
			: base(juris, tp, payer, settings, childSettings, null, year)
		{
		}

		//-----------------------------------------------------------------------

		public static TaxCalculator CreateTaxCalculator(
			Jurisdiction state, MasterTaxPackage tp,
			ITaxPayer payer, ITaxSettings settings, Dictionary<Child, IChildSettings> childSettings, int year)
		{
			// State calculators never receive a state calculator of their own.
			return TaxCalculator.CreateTaxCalculator(
				state, tp, payer, settings, childSettings, /* state tax calc*/ null, year);
		}

		//-----------------------------------------------------------------------

		public abstract WithholdingDetails CalculateOptimalWithholding(Partner p,
			ITaxSettings pSettings, decimal monthlyIncomeTax, TaxPackage caTaxPkg);

		//-----------------------------------------------------------------------

		public abstract WithholdingDetails CalculateWithholding(Partner p,
			ITaxSettings pSettings, decimal monthlyTaxes, int allowances, TaxPackage caTaxPkg);

		//-----------------------------------------------------------------------


		public abstract override MasterTaxPackage Calculate();

		//-----------------------------------------------------------------------

		protected override void calculatePayerLiabilites(
			ref Dictionary<string, decimal> payerLibality)
		{
			IStateTaxSettings settings = (IStateTaxSettings) mSettings;
			// Only joint filers are split between two partners; any other status assigns the whole
			// liability to the payer itself.
			if ((settings.EffectiveStateFilingStatus ==
				west.tax.us.FilingStatus.MarriedFilingJoint))
			{
				// Each spouse's entry is the ratio from ComputeTaxableIncomeRatio times the joint
				// liability; with ratios 0.6 and 0.4 on 1000, the entries are 600 and 400.
				mMasterTp.StateTaxPackage.PayerLiability[((ObjId) mPayer.PrimaryPayer).Id] =
					calculatePayerLiability(
						mPayer.PrimaryPayer, mPayer.TaxSpouse,
						((MfjTaxSettings) mSettings).PrimarySettings);

				mMasterTp.StateTaxPackage.PayerLiability[((ObjId) mPayer.TaxSpouse).Id] =
					calculatePayerLiability(
						mPayer.TaxSpouse, mPayer.PrimaryPayer,
						((MfjTaxSettings) mSettings).SpouseSettings);
			}
			else
			{
				// Requires mPayer itself to be an ObjId; the cast throws otherwise.
				mMasterTp.StateTaxPackage.PayerLiability[((ObjId) mPayer).Id] =
					mMasterTp.StateTaxPackage.TaxLiability;
			}
		}

		/// <summary>
		/// Calculate the tax liability of the given payer. Note: This method
        /// assumed that the first TaxPayer passed is passed to the class that
        /// inherits this one in the constructor
		/// </summary>
		/// <param name="p">
		/// The "primary" payer whose liability is being calculated.
		/// </param>
		/// <param name="otherp">
		/// The "second" payer - typically the spouse in the an MFJ return.
		/// </param>
		/// <param name="settings">
		/// The settings under which a calculation is being made.
		/// </param>

		protected decimal calculatePayerLiability(ITaxPayer p, ITaxPayer otherp, ITaxSettings settings)
		{
			// Requires both payers to be Partner and settings to be PartnerSettings; the casts
			// throw otherwise.
			return
				SupportUtility
			.ComputeTaxableIncomeRatio(
				(Partner) p, (Partner) otherp, (PartnerSettings) settings)
				*  mMasterTp.StateTaxPackage.TaxLiability;
		}
	} // end class StateTaxCalculator
	//-----------------------------------------------------------------------
} // end namespace west.tax.state
