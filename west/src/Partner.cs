using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using west.tax;
using west.util;
using west.support;

namespace west 
{
	/// <summary>
	/// This class should derive from some class like "Person", which will have basic info
	/// Only difference could be that "Person" has no financial/tax info (Wages, etc.), which is provided by
	/// "PersonDetails", which represents a Person's data for a specific year. Same goes for Child -> Child/ChildDetails.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{Name}")]
	[DMSerialization(Ref=true)]
	public class Partner : TaxPayerBase  
	{
		private Dictionary<string, PersonalRelationship> mRelationships = new Dictionary<string, PersonalRelationship>();
		private PersonalRelationship mNewRelationship;
		private PersonalRelationship mSupportRelationship;
		protected decimal mSpousalSupportOutReceived;
		protected decimal mRDPSupportOutReceived;
		protected decimal mSpousalSupportOutPaid;
		protected decimal mRDPSupportOutPaid;
		protected decimal mHardshipDeduction;
		protected decimal mSsDiscretionaryGdlDeduction;
		protected decimal mOtherGdlDeductions;
		protected DateTime mWageStartOfYear = new DateTime(DateTime.Now.Year,1,1);
		protected DateTime mWageYearToDate = DateTime.Now;
		protected double mMinimumWageHrsPerWeek = 40;
		protected string mAttorney = "";
		protected decimal mChildSupportOutPaid;
		protected decimal mChildSupportInOwed;
		protected decimal mChildSupportOutReceived;
		protected decimal mTanfReceived;
		protected decimal mNonQualMandatoryRetirementContributions;
		protected decimal mImputedIncomeForCs;
		protected MinimumWageOption mMinimumWageOption;
		protected IMinimumWageCalculator mMinWageCalculator;

		// These are used to add per-partner CustomProperties to the taxable
		// and non-taxable income lists.
		[NonSerialized]
		private PartnerEvent mCustomPropertyAdded = null;
		[NonSerialized]
		private PartnerEvent mCustomPropertyRemoved = null;
		public event PartnerEvent CustomPropertyAdded
		{
			add { mCustomPropertyAdded += value; }
			remove { mCustomPropertyAdded -= value; }
		}
		public event PartnerEvent CustomPropertyRemoved
		{
			add { mCustomPropertyRemoved += value; }
			remove { mCustomPropertyRemoved -= value; }
		}

		public Partner()
		: base()
		{
			connectEvents();
		}

		#region Relationship Management Methods

		public void AddRelationship(PersonalRelationship newRel)
		{
			// Keyed by relationship id, so re-adding a relationship with the same id replaces the
			// stored one, but the handlers below are still attached again.
			mRelationships[newRel.Id] = newRel;

			newRel.OnAddedChild += OnAddedChild;
			newRel.OnRemovedChild += OnRemovedChild;
			// Creates expense entries for children already in the relationship, since the event
			// only reports children added later.
			foreach (Child c in newRel.Children.Values)
				OnAddedChild(newRel, c);
		}

		public void RemoveRelationship(PersonalRelationship r)
		{
			if (mRelationships.ContainsKey(r.Id))
			{
				mRelationships.Remove(r.Id);
				r.OnAddedChild -= OnAddedChild;
				r.OnRemovedChild -= OnRemovedChild;
			}

			// Runs even when the relationship was not registered, so expense entries for its
			// children are dropped in either case.
			foreach (Child c in r.Children.Values)
				OnRemovedChild(r, c);
		}

		public Dictionary<string, PersonalRelationship> Relationships
		{ get { return mRelationships; } }

		#endregion

		#region Age
		public int Age
		{
			get
			{
				DateTime today = DateTime.Today;
				int age = today.Year - DateOfBirth.Year;
				// Subtracts one when this year's birthday has not yet come. For example, born
				// 2000-06-15 and today 2024-03-01 gives 24 - 1 = 23.
				if (today < DateOfBirth.AddYears(age)) age--;
				return age;
			}
		}
		public bool IsOver65 { get { return Age >= 65; } }
		#endregion

		#region constants and fields

		public void AddNewRelationship(PersonalRelationship newRel)
		{
			AddRelationship(newRel);
			mNewRelationship = newRel;
		}

		#region code to monitor income detail changes for both taxable and non-taxable incomes
		protected void connectEvents()
		{
		}

		public Partner SupportPartner
		{ get { return SupportRelationship.GetMyPartner(this); } }

		public PartnerSettings Settings { get; set; }

		#endregion

		public Partner GetPartner(string relationshipId)
		{
			if (mRelationships.ContainsKey(relationshipId))
				return mRelationships[relationshipId].GetMyPartner(this);
			return null;
		}

		public override Dictionary<string, west.Child> Children
		{
			get { 
				Dictionary<string, west.Child> allKids= new Dictionary<string, west.Child>();
				foreach (KeyValuePair<string, PersonalRelationship> p in mRelationships)
				{
					foreach (KeyValuePair<string, Child> k in p.Value.Children)
					{
						// Add throws on a duplicate key, so a child id that appears under two
						// relationships makes this getter throw instead of merging them.
						allKids.Add(k.Key, k.Value);
					}
				}
				return allKids;
			}
		}
		public override Dictionary<string, west.Child> Dependents
		{ get { return Children; } }
		public Dictionary<string, west.Child> GetChildren(PersonalRelationship rel)
		{
			if (mRelationships.ContainsKey(rel.Id))
				return mRelationships[rel.Id].Children;
			return null;
		}
		public Dictionary<string, west.Child> GetOtherChildren(PersonalRelationship exceptRel)
		{
			Dictionary<string, west.Child> allKids = new Dictionary<string, west.Child>();
			foreach (KeyValuePair<string, PersonalRelationship> p in mRelationships)
			{
				if (p.Value != exceptRel)
				{
					foreach (KeyValuePair<string, Child> k in p.Value.Children)
					{
						// Same rule as Children: a child id shared by two of the other
						// relationships throws here.
						allKids.Add(k.Key, k.Value);
					}
				}
			}
			return allKids;
		}

		public PersonalRelationship SupportRelationship 
		{
			get { return mSupportRelationship; }
			set { mSupportRelationship = value; }
		}
		public bool DomesticPartner
		{ get { return SupportRelationship != null && SupportRelationship.RelationshipType == RelationshipType.DomesticPartners; } }
		public decimal SpousalSupportInOwed { get
			{ return SpousalSupportOrder == null ? 0 : SpousalSupportOrder.PartnerResults[this.Id].SSOwed; 
			}
		}
		public decimal SpousalSupportInDue
		{ get
		{ return SpousalSupportOrder == null ? 0 : SpousalSupportOrder.PartnerResults[SupportPartner.Id].SSOwed; 
			}
		}
		private ISpousalSupportOrder SpousalSupportOrder { 
			get { return SupportRelationship == null ? null : SupportRelationship.SpousalSupportOrder; }
			set { if(SupportRelationship != null) SupportRelationship.SpousalSupportOrder = value; }
		}
		public decimal RDPSupportInOwed { get { return
			(mSupportRelationship == null || mSupportRelationship.RelationshipType != RelationshipType.DomesticPartners ? 0 : SpousalSupportInOwed); 
			}
		}
		public decimal MaritalSupportInOwed { get { return
			(mSupportRelationship == null || mSupportRelationship.RelationshipType == RelationshipType.DomesticPartners ? 0 : SpousalSupportInOwed); 
			}
		}
		public decimal RDPSupportInDue { get { return
			(mSupportRelationship == null || mSupportRelationship.RelationshipType != RelationshipType.DomesticPartners  ? 0 : SpousalSupportInDue); 
			}
		}
		public decimal MaritalSupportInDue { get { return
			(mSupportRelationship == null || mSupportRelationship.RelationshipType == RelationshipType.DomesticPartners ? 0 : SpousalSupportInDue); 
			}
		}
		override public decimal MaritalSupportReceived {
			// Derived totals: "Out" amounts are entered by hand for other cases, while "In"
			// amounts come from the spousal support order of this case. For example 200 out
			// received plus 300 in due gives 500.
			get { return MaritalSupportOutReceived + MaritalSupportInDue; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}
		override public decimal RDPSupportReceived {
			get { return RDPSupportOutReceived + RDPSupportInDue; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}
		override public decimal MaritalSupportPaid {
			get { return MaritalSupportOutPaid + MaritalSupportInOwed; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}
		override public decimal RDPSupportPaid {
			get { return RDPSupportOutPaid + RDPSupportInOwed; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}
		override public decimal AlimonyReceived {
			// Alimony adds the marital and RDP totals; because the In part lands in only one of
			// them, an order amount is never counted twice.
			get { return MaritalSupportReceived + RDPSupportReceived; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}
		override public decimal AlimonyPaid {
			get { return MaritalSupportPaid + RDPSupportPaid; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}

		[DMSerialization]
		public decimal HardshipDeduction
		{
			get { return mHardshipDeduction; }
			set { mHardshipDeduction = value; }
		}
		[DMSerialization]
		public decimal SsDiscretionaryGdlDeduction
		{
			get { return mSsDiscretionaryGdlDeduction; }
			set { mSsDiscretionaryGdlDeduction = value; }
		}
		[DMSerialization]
		public decimal OtherGdlDeductions
		{
			get { return mOtherGdlDeductions; }
			set { mOtherGdlDeductions = value; }
		}
		
		[DMSerialization]
		public decimal ChildSupportOutReceived
		{
			get { return mChildSupportOutReceived; }
			set { mChildSupportOutReceived = value; }
		}

		[DMSerialization]
		public decimal ChildSupportOutPaid
		{
			get { return mChildSupportOutPaid; }
			set { mChildSupportOutPaid = value; }
		}

		public decimal ChildSupportInOwed
		{
			get { return mChildSupportInOwed ; }
			set { mChildSupportInOwed = value; }
		}
		
		[DMSerialization]
		public decimal NonQualMandatoryRetirementContributions
		{
			get { return mNonQualMandatoryRetirementContributions; }
			set { mNonQualMandatoryRetirementContributions = value; }
		}

		[DMSerialization]
		public decimal ImputedIncomeForCs
		{
			get { return mImputedIncomeForCs; }
			set { mImputedIncomeForCs = value; }
		}

		[DMSerialization]
		public string Attorney
		{
			get { return mAttorney; }
			set { mAttorney = value; }
		}
		[DMSerialization]
		public override decimal Wages
		{
			get
			{
				if ((mMinimumWageOption != MinimumWageOption.None) && (mMinWageCalculator != null))
				{
					// Store the calculated minimum wage value in wages.
					return base.Wages = mMinWageCalculator.Calculate(this, mMinimumWageOption);
				}
				return base.Wages;
			}
			set { base.Wages = value; }
		}

		[DMSerialization]
		public MinimumWageOption MinimumWageOption
		{
			get { return mMinimumWageOption; }
			set { mMinimumWageOption = value; }
		}
		/// <summary>
		/// The Wage Start of Year date used for Minimum Wage calculations
		/// </summary>
		[DMSerialization]
		public DateTime WageStartOfYear
		{
			get { return mWageStartOfYear; }
			set { mWageStartOfYear = value; }
		}
		/// <summary>
		/// The Wage Year To Date (for today) used for Minimum Wage calculations
		/// </summary>
		[DMSerialization]
		public DateTime WageYearToDate
		{
			get { return mWageYearToDate; }
			set { mWageYearToDate = value; }
		}
		/// <summary>
		/// The Minimum Wage Hours Per Week used for Minimum Wage calculations
		/// </summary>
		[DMSerialization]
		public double MinimumWageHrsPerWeek
		{
			get { return mMinimumWageHrsPerWeek; }
			set { mMinimumWageHrsPerWeek = value; }
		}
		public IMinimumWageCalculator MinWageCalculator
		{
			get { return mMinWageCalculator; }
			set { mMinWageCalculator = value; }
		}

		[DMSerialization]
		public decimal TanfReceived
		{
			get { return mTanfReceived; }
			set { mTanfReceived = value; }
		}
		public override decimal UninsuredChildrenHealthExpenses
		{
			get
			{
				decimal total = 0;
				foreach (Child c in Children.Values)
					total += mPerChildExpenses[c].UninsHealthExpenses;
				return total;
			}
		}

		protected Dictionary<Child, PerChildExpenses> mPerChildExpenses = new Dictionary<Child, PerChildExpenses>();
		/// <summary>
		/// Returns a dictionary with each child's PerChildExpenses structure which contains
		/// per-child deductions/expenses like child care expenses, travel expenses, and health
		/// insurance information.
		/// 
		/// This is not called PerChildDeductions because various expense amounts will eventually
		/// impact this client's income, not just deductions. Nonetheless, some of these items
		/// will wind up counted inside getGuidelineDeductions(). 
		/// </summary>
		[DMSerialization(ChildDependant = true, Recurse = true)]
		public Dictionary<Child, PerChildExpenses> PerChildExpenses
		{
			get { return mPerChildExpenses; }
		}

		/// <summary>
		/// Returns the sum of other-per-child addon expenses paid by this client.
		/// </summary>
		public decimal AddonExpensesPaid
		{
			get
			{
				decimal total = 0;
				foreach (PerChildExpenses ce in mPerChildExpenses.Values)
					total += ce.TotalExpeses;
				return total;
			}
		}

		/// <summary>
		/// getGuidelineDeductions() sums up enough of the listed deductions to get at "adjusted parental income"
		/// as required by the DOR guideline calculator. The "includeAddons" parameter allows the caller to
		/// set whether to include report on add-ons like child care/travel/uninsured health insurance. Due to
		/// the split between this class and base classes, it's possible for other deductions to make their way
		/// in here eventually. As a result, where possible, deductions will make their way in here via this method
		/// and not some other method.
		/// </summary>
		public decimal getGuidelineDeductions(bool includeAddons)
		{
			decimal total = new decimal(0);
			// Adds up the deductions that produce adjusted parental income. Add-ons are left out
			// unless includeAddons is true.
			total +=
				SelfEmployedHealthInsuranceDeduction +
				HealthInsurancePreTaxWageDed +
				HealthInsuranceWageDed +
				RequiredUnionDues +
				MandatoryRetirementContributions +
				HardshipDeduction +
				OtherGdlDeductions +
				JobRelatedExpenses +
				MaritalSupportOutPaid +
				ChildSupportOutPaid +
				ExtraordinaryHealthExpenses +
				UninsuredCatastrophicLosses +
				NonQualMandatoryRetirementContributions +
				RDPSupportOutPaid +
				NondeductibleSpousalSupportPaid;
			if (includeAddons)
				total = total + GetAddOnsIn();
			return total;
		}

		public decimal GetAddOnsIn()
		{
			return ChildCarePaidIn + TravelExpenses + UninsHealthExpenses;
		}

		public override decimal GetChildCareExpenses(ITaxDependent child)
		{
			// Dependents that are not a Child contribute no child care expense.
			return (child is Child) ? GetChildCareExpenses(child as Child) : 0;
		}
		public decimal GetChildCareExpenses(Child child)
		{
			// Children with no expense entry, such as children of unrelated cases, count as 0
			// instead of throwing.
			if (!mPerChildExpenses.ContainsKey(child))
				return 0;
			return mPerChildExpenses[child].ChildCareExpenses;
		}
		public decimal GetTravelExpenses(Child child)
		{
			if (!mPerChildExpenses.ContainsKey(child))
				return 0;
			return mPerChildExpenses[child].TravelExpenses;
		}
		public decimal GetUninsHealthExpenses(Child child)
		{
			if (!mPerChildExpenses.ContainsKey(child))
				return 0;
			return mPerChildExpenses[child].UninsHealthExpenses;
		}

		protected delegate decimal ChildPropFunc(Child child);
		protected decimal forEachChild(ChildPropFunc childFunc)
		{
			decimal acc = 0;
			// Returns 0 when there is no support relationship or it has no children, so the add-on
			// totals below are safe to read with no case set up.
			if ((SupportRelationship == null) || (SupportRelationship.Children == null ) || (SupportRelationship.Children.Count == 0))
				return acc;
			// Only children of the support relationship count here, while AddonExpensesPaid sums
			// every child in every relationship.
			foreach (Child child in SupportRelationship.Children.Values )
				acc += childFunc(child);
			return acc;
		}

		public decimal ChildCarePaidIn
		{ get { return forEachChild(GetChildCareExpenses); } }
		public decimal TravelExpenses
		{ get { return forEachChild(GetTravelExpenses); } }
		public decimal UninsHealthExpenses
		{ get { return forEachChild(GetUninsHealthExpenses); } }

		[DMSerialization(Ref=true)]
		public PersonalRelationship NewRelationship
		{
			get { return mNewRelationship;  }
			set 
			{
				// An unknown relationship is registered through AddNewRelationship; that path does
				// not set a ChildNameGenerator. A relationship that is already known, or null, is
				// only stored, with the alpha name generator set when it is not null.
				if (value != null && !mRelationships.ContainsValue(value))
					this.AddNewRelationship(value);
				else
				{
					mNewRelationship = value;
					if (mNewRelationship != null)
						mNewRelationship.ChildNameGenerator = new ChildNameGeneratorAlpha();
				}
			}
		}

		override public decimal ChildCarePaid {
			// Combines child-care amounts from the support relationship's children with the amount
			// kept in HardshipChildCarePaid.
			get { return ChildCarePaidIn + ChildCarePaidOut; }
			set {} // no-op, but we define it to satisfy pattern used by serialization library
		}
		public decimal ChildCarePaidOut {
			get { return HardshipChildCarePaid; }
			set { HardshipChildCarePaid = value; }
		}
		#endregion

		#region Custom property event firers
		protected void fireCustomPropertyAdded<T>(PropertyInfo PropertyInfo, CustomProperty<T> cp, int index)
		{
			// Nothing is raised when no handler is attached; the delegate is not serialized, so
			// handlers must be attached again after deserialization.
			if (mCustomPropertyAdded != null)
				mCustomPropertyAdded(new PartnerCustomPropertyEventArgs<T>(this, PropertyInfo, cp, index));
		}
		protected void fireCustomPropertyRemoved<T>(PropertyInfo PropertyInfo, CustomProperty<T> cp, int index)
		{
			if (mCustomPropertyRemoved != null)
				mCustomPropertyRemoved(new PartnerCustomPropertyEventArgs<T>(this, PropertyInfo, cp, index));
		}
		#endregion
		#region Custom Income detail event handlers
		protected void OnNonTaxableIncomeDetailsAdded(CustomPropertyManagerEventArgs<decimal> args)
		{
		}
		protected void OnNonTaxableIncomeDetailsRemoved(CustomPropertyManagerEventArgs<decimal> args)
		{
		}
		protected void OnOtherTaxableIncomeDetailsAdded(CustomPropertyManagerEventArgs<decimal> args)
		{
		}
		protected void OnOtherTaxableIncomeDetailsRemoved(CustomPropertyManagerEventArgs<decimal> args)
		{
		}
		#endregion

		#region Child Management - these handle the conditions when kids are added/deleted to one of the
		// relationship objects belonging to this Partner.
		protected void OnAddedChild(PersonalRelationship r, Child kid)
		{
			// Replaces any existing entry, so re-adding a child resets its expenses to a fresh
			// PerChildExpenses.
			mPerChildExpenses[kid] = new PerChildExpenses(kid);
		}
		protected void OnRemovedChild(PersonalRelationship r, Child kid)
		{
			if (mPerChildExpenses.ContainsKey(kid))
				mPerChildExpenses.Remove(kid);
		}
		#endregion
		#region Custom Property Manager accessors
		override public CustomPropertyManager<decimal> NonTaxableIncomeManager
		{
			// Income managers belong to the support relationship, so they are null until one is
			// set.
			get { return (mSupportRelationship == null) ? null :  mSupportRelationship.NonTaxableIncomeManager; }
		}
		override public CustomPropertyManager<decimal> OtherTaxableIncomeManager
		{
			get { return (mSupportRelationship == null) ? null : mSupportRelationship.OtherTaxableIncomeManager; }
		}
		#endregion

		#region Events
		/// <summary>
		/// An event we use to broadcast to listeners that interested events occured that pertain to us,
		/// like our Addon expense properties changed.
		/// </summary>
		public delegate void PartnerEvent(EventArgs args);

		#endregion
	}

	/// <summary>
	/// An "event args" class that stores a Partner object so that we can pass it back to
	/// event handlers.
	/// </summary>
	public class PartnerEventArgs : EventArgs
	{
		private Partner mPartner;
		public PartnerEventArgs(Partner p)
		{
			mPartner = p;
		}
		/// <summary>
		/// Returns the Partner object passed into this "event args" structure.
		/// </summary>
		public Partner Partner { get { return mPartner; } }
	}

	/// <summary>
	/// An event args class which holds the Partner referred to by the Event Args, plus
	/// a CustomProperty.
	/// </summary>
	public class PartnerCustomPropertyEventArgs<T> : PartnerEventArgs
	{
		protected PropertyInfo mProperty;
		protected CustomProperty<T> mCp;
		protected int mIndex;

		public PartnerCustomPropertyEventArgs(Partner p, PropertyInfo field, 
			CustomProperty<T> cp, int index)
			: base(p)
		{
			mProperty = field;
			mCp = cp;
			mIndex = index;
		}

		public PropertyInfo PropertyInfo { get { return mProperty; } }
		public CustomProperty<T> Property { get { return mCp; } }
		public int Index { get { return mIndex; } }
	}
}
