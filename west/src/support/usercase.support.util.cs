/*
 * Holds the support-calculation finance inputs for one two-partner relationship, with one finance
 * entry per partner and per child, keyed by their Id and built once by the constructor. The
 * combined figures add partner 1's and partner 2's values. The earner properties compare the two
 * partners on a chosen income and fall back to a fixed order on a tie. The finance lookups then
 * use that result to fetch the matching partner entry. Copies come either from serialization,
 * member-by-member copying, or a copy of both dictionaries with each entry cloned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using west.familysupport;

namespace west.support
{
	////////////////////////////////////////////////////////////////////////////////////////
	/// SupportFinancesBase
	////

	[Serializable]
	public class SupportFinancesBase : IGdlSupportFinances, ICloneable
	{
		////////////////////////////////////////////////////////////////////////////////////////
		/// Properties
		////

		/// <summary>
		/// The partner relationship
		/// </summary>
		protected PersonalRelationship mRelationship;

		/// <summary>
		/// Gross income, deduction, and adjustment information for each partner in the relationship
		/// </summary>
		protected Dictionary<string,PartnerSupportFinances> mPartnerFinances = new Dictionary<string,PartnerSupportFinances>();
		public Dictionary<string,PartnerSupportFinances> PartnerFinances { get { return mPartnerFinances; } }

		/// <summary>
		/// Financial information for each child in the relationship
		/// </summary>
		protected Dictionary<string,ChildFinances> mChildFinances = new Dictionary<string,ChildFinances>();
		public Dictionary<string,ChildFinances> ChildFinances { get { return mChildFinances; } }

		////////////////////////////////////////////////////////////////////////////////////////
		/// Initialization
		////

		/// <summary>
		/// Initialize this container of GDL inputs.
		/// </summary>
		/// <param name="personalRelationship">The relationship whose partners and children get finance entries.</param>
		public SupportFinancesBase(PersonalRelationship personalRelationship)
		{
			mRelationship = personalRelationship;
			// Entries are assigned through the indexer, so a repeated Id keeps only the last entry
			// for it instead of throwing.
			foreach( Partner p in mRelationship.Partners ) { PartnerFinances[p.Id] = new PartnerSupportFinances(p); }
			foreach( Child c in mRelationship.Children.Values ) { ChildFinances[c.Id] = new ChildFinances(c); }
		}

		////////////////////////////////////////////////////////////////////////////////////////
		/// IGdlSupportFinances implementation
		////

		public PartnerSupportFinances P1Finances
		{
			// The dictionary indexer throws KeyNotFoundException if partner 1's Id was not among
			// the partners enumerated in the constructor.
			get { return mPartnerFinances[mRelationship.Partner1.Id]; }
		}

		public PartnerSupportFinances P2Finances
		{
			get { return mPartnerFinances[mRelationship.Partner2.Id]; }
		}

		public PersonalRelationship Relationship
		{
			get { return mRelationship; }
		}

		public decimal Gni
		{
			// A plain sum of both partners; the same pattern gives CsGni, SsGni and HardshipValue.
			get { return P1Finances.Gni + P2Finances.Gni; }
		}

		public decimal CsGni
		{
			get { return P1Finances.CsGni + P2Finances.CsGni; }
		}

		public decimal SsGni
		{
			get { return P1Finances.SsGni + P2Finances.SsGni; }
		}

		public double HardshipValue
		{
			get {
				return P1Finances.HardshipValue + P2Finances.HardshipValue;
			}
		}

		public virtual decimal Nsi
		{
			// The base value is just the combined Gni.
			get { return Gni; }
		}

		public Partner calcHiEarner( decimal p1Income, decimal p2Income )
		{
			// On a tie neither partner is higher, so null is returned; for example 40000 against
			// 40000 gives null, and 50000 against 30000 gives Partner1.
			if( p1Income == p2Income ) return null;
			return (p1Income > p2Income) ? mRelationship.Partner1 : mRelationship.Partner2;
		}

		public Partner calcLoEarner( decimal p1Income, decimal p2Income )
		{
			Partner hi = calcHiEarner(p1Income, p2Income);
			// The low earner is the other partner of the high one, so a tie yields null here too.
			return (hi == null) ? null : mRelationship.GetMyPartner(hi);
		}

		public Partner HiEarner
		{
			// Ranks on each partner's SsGni plus CsGni; for example P1 at 20000 + 10000 and P2 at
			// 25000 + 0 makes Partner1 the high earner.
			get { return calcHiEarner( P1Finances.SsGni + P1Finances.CsGni, P2Finances.SsGni + P2Finances.CsGni ); }
		}

		public Partner LoEarner
		{
			get { return calcLoEarner( P1Finances.SsGni + P1Finances.CsGni, P2Finances.SsGni + P2Finances.CsGni ); }
		}

		public Partner HiCsEarner
		{
			get { return calcHiEarner( P1Finances.CsGni, P2Finances.CsGni ); }
		}

		public Partner LoCsEarner
		{
			get { return calcLoEarner( P1Finances.CsGni, P2Finances.CsGni ); }
		}

		public Partner HiSsEarner
		{
			get { return calcHiEarner( P1Finances.SsGni, P2Finances.SsGni ); }
		}

		public Partner LoSsEarner
		{
			get { return calcLoEarner( P1Finances.SsGni, P2Finances.SsGni ); }
		}

		////////////////////////////////////////

		public Partner EffectiveHiEarner
		{
			// When incomes tie, Partner1 is treated as the high earner and the matching Lo
			// property below picks Partner2, so the pair is never the same partner.
			get { var hi = HiEarner; return (hi==null)?mRelationship.Partner1:hi; }
		}

		public Partner EffectiveLoEarner
		{
			get { var lo = LoEarner; return (lo==null)?mRelationship.Partner2:lo; }
		}

		public Partner EffectiveHiCsEarner
		{
			get { var hi = HiCsEarner; return (hi==null)?mRelationship.Partner1:hi; }
		}

		public Partner EffectiveLoCsEarner
		{
			get { var lo = LoCsEarner; return (lo==null)?mRelationship.Partner2:lo; }
		}

		public Partner EffectiveHiSsEarner
		{
			get { var hi = HiSsEarner; return (hi==null)?mRelationship.Partner1:hi; }
		}

		public Partner EffectiveLoSsEarner
		{
			get { var lo = LoSsEarner; return (lo==null)?mRelationship.Partner2:lo; }
		}

		////////////////////////////////////////

		public PartnerSupportFinances HiEarnerFinances
		{
			// Never null because it goes through the Effective property, but it still throws if
			// that partner's Id has no entry.
			get { return PartnerFinances[EffectiveHiEarner.Id]; }
		}

		public PartnerSupportFinances LoEarnerFinances
		{
			get { return PartnerFinances[EffectiveLoEarner.Id]; }
		}

		public PartnerSupportFinances HiCsEarnerFinances
		{
			get { return PartnerFinances[EffectiveHiCsEarner.Id]; }
		}

		public PartnerSupportFinances LoCsEarnerFinances
		{
			get { return PartnerFinances[EffectiveLoCsEarner.Id]; }
		}

		public PartnerSupportFinances HiSsEarnerFinances
		{
			get { return PartnerFinances[EffectiveHiSsEarner.Id]; }
		}

		public PartnerSupportFinances LoSsEarnerFinances
		{
			get { return PartnerFinances[EffectiveLoSsEarner.Id]; }
		}

		////////////////////////////////////////////////////////////////////////////////////////
		/// Cloneable
		////

		public object Clone(bool doDeepCopy)
		{
			// Serializing the whole graph copies everything reachable, including the relationship;
			// every reachable object must be serializable or BinaryFormatter throws.
			if( doDeepCopy )
			{
				// Use serialization to create a deep copy
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				MemoryStream memoryStream = new MemoryStream();
				binaryFormatter.Serialize( memoryStream, this );
				memoryStream.Flush();
				// Rewinds the stream so Deserialize reads from the start of what was just written.
				memoryStream.Position = 0;

				return binaryFormatter.Deserialize(memoryStream); 
			}
			else
			{
				// A shallow copy shares both dictionaries and the relationship with this instance.
				return MemberwiseClone();
			}
		}

		public virtual object Clone()
		{
			// Create our own deep copy of the inner structures
			SupportFinancesBase newGdlInputs = (SupportFinancesBase) MemberwiseClone();
			// MemberwiseClone left the copy pointing at the original dictionaries, so new ones are
			// made before filling them; the relationship itself stays shared.
			newGdlInputs.mPartnerFinances = new Dictionary<string,PartnerSupportFinances>();
			foreach( string key in mPartnerFinances.Keys )
				newGdlInputs.mPartnerFinances[key] = (PartnerSupportFinances) mPartnerFinances[key].Clone();
			newGdlInputs.mChildFinances = new Dictionary<string,ChildFinances>();
			foreach( string key in mChildFinances.Keys )
				newGdlInputs.mChildFinances[key] = (ChildFinances) mChildFinances[key].Clone();
			return newGdlInputs;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////////////
}
