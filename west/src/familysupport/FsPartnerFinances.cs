/*
 * Extends each partner's support finances with family support fields. It also groups one such
 * record per partner of a relationship, keyed by partner id. FamilySupportFinances derives
 * combined net income and total or guideline tax from those per-partner records.
 */
using System.Collections.Generic;
using west;
using west.support;
using west.support.util;
using west.tax;

namespace west.familysupport
{
	public class FsPartnerFinances : west.support.PartnerSupportFinances
	{
		decimal mUsedGuidelineDeduction;
		WithholdingDetails mWithholdingDetails = new WithholdingDetails();
		public FsPartnerFinances(Partner p) : base(p)
		{}


		public decimal NetIncome {
			// Gross income minus the prorated tax total. For example, 5000 gross with 1200
			// prorated tax gives 3800.
			get { return Partner.GrossIncome - TaxLiability.ProratedTotal; }
		}
		
		/// <summary>
		/// Hides the base class's computed property of the same name. Through an FsPartnerFinances
		/// reference this stored value is read, while code holding a PartnerSupportFinances
		/// reference still gets the base sum.
		/// </summary>
		public decimal UsedGuidelineDeduction {
			get { return mUsedGuidelineDeduction; }
			set { mUsedGuidelineDeduction = value; }
		}

		public west.tax.WithholdingDetails WithholdingDetails {
			get { return mWithholdingDetails; }
			set { mWithholdingDetails = value; }
		}
	}


	public class FamilySupportFinances
	{
		PersonalRelationship mRelationship;
		Dictionary<string, FsPartnerFinances> mPartnerFinances = new Dictionary<string, FsPartnerFinances>();

		public FamilySupportFinances(PersonalRelationship personalRelationship)
		{
			mRelationship = personalRelationship;
			// One entry is made per partner present at construction. P1Finances, P2Finances and
			// CombinedNetIncome throw KeyNotFoundException if a partner's id is not among these
			// keys.
			foreach( Partner p in mRelationship.Partners ) {
				PartnerFinances[p.Id] = new FsPartnerFinances(p);
			}
		}


		public Dictionary<string, FsPartnerFinances> PartnerFinances {
			get { return mPartnerFinances; }
			set { mPartnerFinances = value; }
		}
		
		public FsPartnerFinances P1Finances {
			get { return mPartnerFinances[mRelationship.Partner1.Id]; }
		}
		
		public FsPartnerFinances P2Finances {
			get { return mPartnerFinances[mRelationship.Partner2.Id]; }
		}
		
		public decimal CombinedNetIncome {
			get {
				return 
					PartnerFinances[mRelationship.Partner1.Id].NetIncome
					+ PartnerFinances[mRelationship.Partner2.Id].NetIncome;
			}
		}
		
		public decimal TotalTaxLiability {
			get {
				decimal total = 0m;
				foreach( FsPartnerFinances pf in mPartnerFinances.Values ) {
					// Sums over every entry in the dictionary, not only partners 1 and 2.
					total += pf.TaxPackage.TaxLiability;
				}
				return total;
			}
		}

		public decimal GetPartialTaxLiability(Dictionary<Partner, IPartnerSettings> partnerSettings)
		{
			decimal total = 0m;
			foreach(FsPartnerFinances pf in mPartnerFinances.Values) {
				// Settings are looked up by the Partner object itself. Each value must be a
				// PartnerSettings, or the cast throws InvalidCastException.
				support.TaxLiability tx = SupportUtility.ComputeGuidelineTaxLiability(pf.Partner, (PartnerSettings)partnerSettings[pf.Partner], pf.TaxPackage);
				total += tx.ProratedTotal;
			}
			return total;		
		}
	}
}
