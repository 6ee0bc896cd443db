/*
 * Carries a partner's tax liability breakdown and the support amounts computed for one partner in
 * one relationship. TaxLiability fills its Social Security and Medicare fields from a
 * PayrollAndSETaxes value when one is assigned, and sums them into FICA and self-employment
 * totals. PartnerSupportResults keeps spousal and child support owed, plus a per-child result for
 * each child of the relationship, keyed by child Id. The per-child add-ons roll up into the total
 * owed. Clone copies the per-child map and its entries, so a copy's per-child figures can change
 * without touching the original's.
 */
using System;
using System.Collections.Generic;
using west.tax.us;

namespace west.support {
	[Serializable]
	public struct TaxLiability {
		public decimal ProratedTotal;
		public decimal ProratedFedIncomeTax;
		public decimal ProratedStateIncomeTax;
		public decimal TaxableIncomeRatio;
		public decimal StateTaxableIncomeRatio;
		public decimal SelfEmploymentTax;
		public decimal SocialSecurity;
		public decimal Medicare;
		public decimal MedicareFromSe;
		public decimal Casdi;
		public decimal AdditionalMedicare;
		public decimal MedicareFromNetInvestmentIncome;

		private PayrollAndSETaxes mPayrollTaxes;

		/// <summary>
		/// SelfEmploymentTax counts under Social Security and MedicareFromSe under Medicare. FICA
		/// therefore includes both self-employment parts that SelfEmploymentTaxes also reports.
		/// </summary>
		public decimal Fica {
			get { return TotalSocialSecurity + TotalMediare; }
		}

		public decimal SelfEmploymentTaxes {
			get { return SelfEmploymentTax + MedicareFromSe; }
		}

		public decimal TotalSocialSecurity {
			get { return SocialSecurity + SelfEmploymentTax; }
		}

		public decimal TotalMediare {
			get { return Medicare + MedicareFromSe + AdditionalMedicare + MedicareFromNetInvestmentIncome; }
		}

		public PayrollAndSETaxes PayrollTaxes {
			get { return mPayrollTaxes; }
			set {
				mPayrollTaxes = value;
				// Only the net investment income tax is scaled, and only by the ratio current at
				// assignment. TaxableIncomeRatio must therefore be set first: 1000 with a ratio of
				// 0.4 stores 400, and a later ratio change does not rescale it. The other parts
				// are copied unscaled.
				MedicareFromNetInvestmentIncome = value.UnearnedIncomeMedicareContributionTax * TaxableIncomeRatio;
				SocialSecurity = value.SocialSecurity;
				Medicare = value.MedicareDueToWages;
				MedicareFromSe = value.MedicareDueToSe;
				SelfEmploymentTax = value.SeTax;
				AdditionalMedicare = value.AdditionalMedicare;
			}
		}
	}

//
//  Support Results are used to transfer data between methods and classes
//  Methods that accept a supportResults object are expected to add their
//  contributions when necessary.  Methods that are just passed a supportResults
//  object for informational reasons are not expected to modify it.
//

	[Serializable]
	public class PartnerSupportResults : ICloneable {
		public PartnerSupportResults( Partner p, PersonalRelationship r ) {
			mPartner = p;
			mRelationship = r;
			// Creates one empty per-child entry for each child of the relationship, keyed by child
			// Id.
			foreach ( Child k in mRelationship.Children.Values ) {
				mPerChildResults[k.Id] = new PerChildSupportResults( k );
			}
		}

		public decimal SSOwed {
			get { return mSSOwed; }
			set { mSSOwed = value; }
		}

		public decimal CSOwed {
			get { return mCSOwed; }
			set { mCSOwed = value; }
		}

		public decimal CSAllocated {
			get { return mCSAllocated; }
			set { mCSAllocated = value; }
		}

		public decimal DeductibleSupportOwed {
			get { return SSOwed; }
			set { SSOwed = value; }
		}

		public decimal NondeductibleSupportOwed {
			get { return CSOwed; }
			set { CSOwed = value; }
		}

		public decimal TotalSupportOwed {
			get { return SSOwed + CSOwed + AddonSupportOwed; }
		}

		/// <summary>
		/// Only the partner-level figures are zeroed; per-child CsAllocated values are kept.
		/// </summary>
		public void ClearChildSupport() {
			mCSOwed = 0;
			mCSAllocated = 0;
		}

		public void ClearSpousalSupport() {
			mSSOwed = 0;
		}

		/// <summary>
		/// Afterwards AddonSupportOwed is 0, and ClearAddons has nothing to reset until entries are
		/// added again.
		/// </summary>
		public void ClearPerChildResults() {
			mPerChildResults.Clear();
		}

		public void ClearAddons() {
			foreach ( var pcr in mPerChildResults.Values ) {
				pcr.ClearAddonsOwed();
			}
		}

		public decimal AddonSupportOwed {
			get {
				decimal retval = 0;

				foreach ( var pcr in mPerChildResults.Values ) {
					retval += pcr.AddonsOwed;
				}
				return retval;
			}
		}

		public Dictionary<string, PerChildSupportResults> PerChildResults {
			get { return mPerChildResults; }
			set { mPerChildResults = value; }
		}

		//
		// member vars
		//
		private decimal mSSOwed;
		private decimal mCSOwed;
		private decimal mCSAllocated;
		private PersonalRelationship mRelationship;
		private Partner mPartner;
		protected Dictionary<string, PerChildSupportResults> mPerChildResults = new Dictionary<string, PerChildSupportResults>();

		#region ICloneable Members

		/// <summary>
		/// The partner and relationship are shared with the original, but each per-child result is
		/// cloned into a new dictionary.
		/// </summary>
		public object Clone() {
			var retval = (PartnerSupportResults) MemberwiseClone();
			retval.mPerChildResults = new Dictionary<string, PerChildSupportResults>();
			foreach ( var key in mPerChildResults.Keys ) {
				retval.mPerChildResults[key] = (PerChildSupportResults) mPerChildResults[key].Clone();
			}
			return retval;
		}

		#endregion
	}
}
