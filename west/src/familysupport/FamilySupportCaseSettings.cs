/*
 * Holds the settings chosen for a family support calculation on one support case: the tactic and
 * subtactic, the targets used by the numbered tactics, and payments used by subtactics. FsSettings
 * builds all five FsPayment objects from the same case. Each therefore starts with partner 1 of
 * the case's primary relationship as payor and a payment of zero. Only properties marked
 * DMSerialization are flagged for the attribute-driven persistence.
 */
using System;

using west;
using west.support;
using west.tax.us;

namespace west.familysupport
{
	[System.Serializable()]
	[DMSerialization()]
	public class FsPayment
	{
		private decimal mPayment;

		private Partner mPayor;
		private support.SupportCase mSupportCase;

		/// <summary>
		/// The case and its PrimaryRelationship must be non-null. The case is kept so that roles
		/// and partners can be translated later.
		/// </summary>
		public FsPayment(support.SupportCase suppCase)
		{
			mSupportCase = suppCase;
			mPayor = suppCase.PrimaryRelationship.Partner1;
		}

		[DMSerialization()]
		public decimal Payment {
			get { return mPayment; }
			set { mPayment = value; }
		}

		[DMSerialization()]
		public Partner Partner {
			get { return mPayor; }
			set {mPayor = value; }
		}

		/// <summary>
		/// Payor and Partner read and write the same field. Only Partner carries the serialization
		/// attribute, so the payor is stored once under that name.
		/// </summary>
		public Partner Payor {
			get { return mPayor; }
			set { mPayor = value; }
		}

		/// <summary>
		/// Converts through the support case in both directions. Setting a role replaces the payor
		/// with whatever partner the case returns for that role.
		/// </summary>
		public CaseRole PartnerRole {
			get { return mSupportCase.GetRole(mPayor); }
			set { mPayor = mSupportCase.GetPartner(value); }
		}

		/// <summary>
		/// Gives the payment from p's side: positive for the payor, negative for anyone else. For
		/// example, with 500 paid by partner 1, the result is 500 for partner 1 and -500 for
		/// partner 2. The comparison is by reference, so a different Partner object is treated as
		/// not the payor.
		/// </summary>
		public decimal GetRelativePayment(Partner p)
		{
			if(!object.ReferenceEquals(p, mPayor)) {
				return mPayment * -1;
			}
			return mPayment;
		}
	}

	[System.Serializable()]
	[DMSerialization()]
	public class FsSettings
	{
		/// <summary>
		/// New settings start on tactic T9 with subtactic f until the user or stored data changes
		/// them.
		/// </summary>
		private west.familysupport.FamilySupportCalculator.Tactic mTactic = west.familysupport.FamilySupportCalculator.Tactic.T9;
		private west.familysupport.FamilySupportCalculator.Subtactic mSubtactic = west.familysupport.FamilySupportCalculator.Subtactic.f;

		private FsPayment mT1DeductiblePayment;
		private FsPayment mT1NondeductiblePayment;
		
		private decimal mT2Nsi;
		private decimal mT3Nsi;
		
		private decimal mT4PercentCombinedNsiToParty1;
		private decimal mT5PercentCombinedNsiToParty2;
		
		private decimal mT6PercentIncreaseOverGdlToParty1;
		private decimal mT7PercentIncreaseOverGdlToParty2;

		private FsPayment mSubtacticCPayment;
		private FsPayment mSubtacticDPayment;
		private FsPayment mSubtacticEPayment;
		
		/// <summary>
		/// Dependent exemptions are released unless this is turned off.
		/// </summary>
		private bool mReleaseDependentExemptions = true;
		protected support.SupportCase mSupportCase;
		
		public FsSettings(support.SupportCase suppCase)
		{
			mSupportCase = suppCase;
			// Every payment object is created here, so the getters return null only if a setter
			// later assigns null.
			mT1DeductiblePayment = new FsPayment(suppCase);
			mT1NondeductiblePayment = new FsPayment(suppCase);
			mSubtacticCPayment = new FsPayment(suppCase);
			mSubtacticDPayment = new FsPayment(suppCase);
			mSubtacticEPayment = new FsPayment(suppCase);
		}


		[DMSerialization()]
		public FamilySupportCalculator.Tactic Tactic {
			get { return mTactic; }
			set { mTactic = value; }
		}

		[DMSerialization()]
		public FamilySupportCalculator.Subtactic Subtactic {
			get { return mSubtactic; }
			set { mSubtactic = value; }
		}

		[DMSerialization()]
		public FsPayment T1DeductiblePayment {
			get { return mT1DeductiblePayment; }
			set { mT1DeductiblePayment = value; }
		}
		
		[DMSerialization()]
		public FsPayment T1NondeductiblePayment {
			get { return mT1NondeductiblePayment; }
			set { mT1NondeductiblePayment = value; }
		}
		
		[DMSerialization()]
		public decimal T2Nsi {
			get { return mT2Nsi; }
			set { mT2Nsi = value; }
		}
		
		[DMSerialization()]
		public decimal T3Nsi {
			get { return mT3Nsi;	}
			set { mT3Nsi = value; }
		}
		
		[DMSerialization()]
		public decimal T4PercentCombinedNsiToParty1 {
			get { return mT4PercentCombinedNsiToParty1; }
			set { mT4PercentCombinedNsiToParty1 = value; }
		}
		
		[DMSerialization()]
		public decimal T5PercentCombinedNsiToParty2 {
			get { return mT5PercentCombinedNsiToParty2; }
			set { mT5PercentCombinedNsiToParty2 = value; }
		}
		
		[DMSerialization()]
		public decimal T6PercentIncreaseOverGdlToParty1 {
			get { return mT6PercentIncreaseOverGdlToParty1; }
			set { mT6PercentIncreaseOverGdlToParty1 = value; }
		}
		
		[DMSerialization()]
		public decimal T7PercentIncreaseOverGdlToParty2 {
			get { return mT7PercentIncreaseOverGdlToParty2; }
			set { mT7PercentIncreaseOverGdlToParty2 = value; }
		}

		[DMSerialization()]
		public FsPayment SubtacticCPayment {
			get { return mSubtacticCPayment; }
			set { mSubtacticCPayment = value; }
		}

		[DMSerialization()]
		public FsPayment SubtacticDPayment {
			get { return mSubtacticDPayment; }
			set { mSubtacticDPayment = value; }
		}

		[DMSerialization()]
		public FsPayment SubtacticEPayment {
			get { return mSubtacticEPayment; }
			set { mSubtacticEPayment = value; }
		}

		[DMSerialization()]
		public bool ReleaseDependentExemptions {
			get { return mReleaseDependentExemptions; }
			set { mReleaseDependentExemptions = value; }
		}
	}
}
