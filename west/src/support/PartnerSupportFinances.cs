/*
 * Holds one partner's inputs and results for a support computation: incomes, amounts owed and due,
 * hardship deduction figures, tax liability, paycheck and tax package. Two values are derived
 * rather than stored. UsedGuidelineDeduction adds the used static and hardship deductions.
 * AllowedHardshipDeduction chooses between the maximum and the user's capped figure. Clone gives a
 * shallow copy.
 */
using System;
using west;

namespace west.support
{
	/// <summary>
	/// Provides a convenient way to transfer state between the computation code,
	/// persistence code, and the application model. 
	/// </summary>
	[System.Serializable()]
	public class PartnerSupportFinances : IPartnerFinances, ICloneable
	{
		private Partner mPartner;
		
		private decimal mGni;
		private decimal mSsGni;
		private decimal mCsGni;

		private decimal mCsOwed;
		private decimal mCsDue;
		private decimal mSsOwed;
		private decimal mSsDue;

		private decimal mHardshipDeduction;
		private decimal mMaxHardshipDeduction;
		
		private decimal mUsedHardshipDeduction;
		private decimal mUsedStaticGuidelineDeduction;

		private double mHardshipValue;

		private TaxLiability mTaxLiability = new TaxLiability();
		private Paycheck mPaycheck = new Paycheck();
		/// <summary>
		/// No package is created here, so TaxPackage stays null until a caller sets it.
		/// </summary>
		private west.tax.MasterTaxPackage mTaxPackage;
		
		/// <summary>
		/// By default calculate hardship based on the users determined hardship
		/// value or simply defer back to defaults.
		/// </summary>
		private bool mUseCalculatedHardship = true;

		public PartnerSupportFinances(Partner p) 
		{
			mPartner = p;
			// Both ratios start at 1 for every new record. Assigning a new TaxLiability through
			// the setter drops these starting values.
			mTaxLiability.TaxableIncomeRatio = new Decimal(1);
			mTaxLiability.StateTaxableIncomeRatio = new Decimal(1);
		}

		public Partner Partner {
			get { return mPartner; }
			set { mPartner = value; }
		}

		public decimal Gni {
			get { return mGni; }
			set { mGni = value; }
		}

		public decimal SsGni {
			get { return mSsGni; }
			set { mSsGni = value; }
		}

		public decimal CsGni {
			get { return mCsGni; }
			set { mCsGni = value; }
		}

		public decimal CsOwed {
			get { return mCsOwed; }
			set { mCsOwed = value; }
		}

		public decimal CsDue {
			get { return mCsDue; }
			set { mCsDue = value; }
		}
		
		public decimal SsOwed {
			get { return mSsOwed; }
			set { mSsOwed = value; }
		}

		public decimal SsDue {
			get { return mSsDue; }
			set { mSsDue = value; }
		}

		public TaxLiability TaxLiability {
			get { return mTaxLiability; }
			set { mTaxLiability = value; }
		}

		public Paycheck Paycheck {
			get { return mPaycheck; }
			set { mPaycheck = value; }
		}

		public decimal HardshipDeduction {
			get { return mHardshipDeduction; }
			set { mHardshipDeduction = value; }
		}
		
		public double HardshipValue {
			get { return mHardshipValue; }
			set { mHardshipValue = value; } 
		}

		public decimal MaxHardshipDeduction {
			get { return mMaxHardshipDeduction; }
			set { mMaxHardshipDeduction = value; }
		}

		public decimal UsedHardshipDeduction {
			get { return mUsedHardshipDeduction; }
			set { mUsedHardshipDeduction = value; }
		}
		
		public decimal UsedStaticGuidelineDeduction {
			get { return mUsedStaticGuidelineDeduction; }
			set { mUsedStaticGuidelineDeduction = value; }
		}

		public west.tax.MasterTaxPackage TaxPackage {
			get { return mTaxPackage; }
			set { mTaxPackage = value; }
		}
		
		/// <summary>
		/// By default calculate hardship based on the users determined hardship
		/// value or simply defer back to defaults.
		/// </summary>
		public bool UseCalculatedHardship {
			get { return mUseCalculatedHardship; }
			set { mUseCalculatedHardship = value; }
		}
		
		public decimal UsedGuidelineDeduction {
			// For example, a used static deduction of 300 plus a used hardship deduction of 200
			// gives 500.
			get { return mUsedStaticGuidelineDeduction + mUsedHardshipDeduction; }
		}

		public decimal AllowedHardshipDeduction
		{
			get {
				// With calculated hardship on, the maximum is allowed outright. Otherwise the
				// user's figure is capped: with a maximum of 400, a figure of 250 gives 250 and a
				// figure of 600 gives 400.
				if(UseCalculatedHardship) {
					return MaxHardshipDeduction;
				}
				return Math.Min(MaxHardshipDeduction, HardshipDeduction);
			}
		}

		public object Clone()
		{
			// MemberwiseClone copies fields only. The clone shares the same Partner, TaxLiability,
			// Paycheck and tax package objects, so changes made to them show through both copies.
			return this.MemberwiseClone();	
		}
	}
	

	
}
