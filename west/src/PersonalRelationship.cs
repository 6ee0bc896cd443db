/*
 * Models a couple of two partners and the children they share, for tax and support calculations.
 * Children live in a dictionary keyed by Id, and every partner holds a PerChildExpenses entry for
 * each child, which AddChild creates and RemoveChild deletes. Child additions and removals raise
 * events, which a nestable disable counter can suppress; custom income changes raise their own
 * events whatever that counter says. The partner list must hold two entries before most members
 * are used, since the indexers and the tax-payer overrides read positions 0 and 1 directly.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using west.tax;
using System.Runtime.Serialization.Formatters.Binary;

namespace west
{
	/// <summary>
	/// A PersonalRelationship Object tracks two TaxPayers and their dependent Children.
	/// </summary>
	//-----------------------------------------------------------------------
	#region PersonalRelationship

	[Serializable]
	[DMSerialization(Ref = true)]
	public class PersonalRelationship : MfjTaxPayerBase, ICloneable, IEnumerable<Partner>
	{
		//-------------------------------------------------------------------
		#region Events

		public delegate void 	ChildChangedHandler(PersonalRelationship r, Child kid);
		/// <summary>
		/// Handlers are not serialized, so a deep Clone or any binary round trip yields a
		/// relationship with no subscribers.
		/// </summary>
		[field: NonSerialized]
		public event			ChildChangedHandler
			OnAddedChild;
		[field: NonSerialized]
		public event			ChildChangedHandler
			OnRemovedChild;

		/// <summary>
		/// Raised with a SupportRelationshipEventArgs whose Couple is this relationship; the custom
		/// property events pass the derived args that also carry the PropertyInfo, property and
		/// index.
		/// </summary>
		public delegate void 	SupportRelationshipEvent(SupportRelationshipEventArgs args);
		[field: NonSerialized]
		public event			SupportRelationshipEvent
			OnChangingChildren;
		[field: NonSerialized]
		public event			SupportRelationshipEvent
			OnChangedChildren;
		[field: NonSerialized]
		public event			SupportRelationshipEvent
			CustomPropertyAdded;
		[field: NonSerialized]
		public event			SupportRelationshipEvent
			CustomPropertyRemoved;

		#endregion
		//-------------------------------------------------------------------
		#region Serialization Members

		protected List<Partner> mPartners = new List<Partner>(2);

		/// <summary>
		/// Keyed by each child's Id, so adding a second child with an Id already present replaces
		/// the first.
		/// </summary>
		protected Dictionary<string, Child> mChildren = new Dictionary<string, Child>();

		protected RelationshipType mRelationshipType = RelationshipType.Separated;
		
		/// <summary>
		/// GenerateName receives the current children, so each new name can be chosen relative to
		/// the names already in use.
		/// </summary>
		protected ChildNameGeneratorBase mKidNameGenerator = new ChildNameGeneratorNumeric();

		protected CustomPropertyManager<decimal> mOtherTaxableIncomeManager =
			new CustomPropertyManager<decimal>("Other taxable income");
		
		protected CustomPropertyManager<decimal> mNonTaxableIncomeManager =
			new CustomPropertyManager<decimal>("Nontaxable income");

		#endregion
		//-------------------------------------------------------------------
		#region Nonserialized Members
		
		// this overrides the member in base class TaxPayer so that this
		// relationship can designate a primary payer of tax. Useful when people
		// are cohabbiting and are not married
		protected Partner mPrimaryTaxPayer = null;

		/// <summary>
		/// Counts outstanding DisableEvents calls; events fire only while it is zero, so nested
		/// disable/enable pairs work as a stack.
		/// </summary>
		int mEventsDisabled = 0;
		
		/// <summary>
		/// Set by fireChangingChildren and cleared by fireChangedChildren, so one
		/// OnChangingChildren and one OnChangedChildren bracket a change. The flag flips even while
		/// events are disabled.
		/// </summary>
		bool mChangingChildren = false;
		
		west.support.ISpousalSupportOrder mSpousalSupportOrder;
		
		#endregion
		//-------------------------------------------------------------------
		#region Tax functionality 

		//-----------------------------------------------------------------------

		protected void OnNonTaxableIncomeDetailsAdded
			(CustomPropertyManagerEventArgs<decimal> args)
		{
			// The new property gets the same description the manager was constructed with.
			args.Property.Description = "Nontaxable income";
			// The manager is found by reflection so subscribers get its PropertyInfo and can tell
			// which income list changed.
			fireCustomPropertyAdded(
				this.GetType().GetProperty("NonTaxableIncomeManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public),
				args.Property, args.Index);
		}

		//-----------------------------------------------------------------------

		protected void OnNonTaxableIncomeDetailsRemoved
			(CustomPropertyManagerEventArgs<decimal> args)
		{
			fireCustomPropertyRemoved(
				this.GetType().GetProperty("NonTaxableIncomeManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public),
				args.Property, args.Index);
		}

		//-----------------------------------------------------------------------

		protected void OnOtherTaxableIncomeDetailsAdded
			(CustomPropertyManagerEventArgs<decimal> args)
		{
			args.Property.Description = "Other taxable income";
			fireCustomPropertyAdded(
				this.GetType().GetProperty("OtherTaxableIncomeManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public),
				args.Property, args.Index);
		}

		//-----------------------------------------------------------------------

		protected void OnOtherTaxableIncomeDetailsRemoved
			(CustomPropertyManagerEventArgs<decimal> args)
		{
			fireCustomPropertyRemoved(
				this.GetType().GetProperty("OtherTaxableIncomeManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public),
				args.Property, args.Index);
		}

		#endregion
		//-----------------------------------------------------------------------
		#region Constructors
		
		public PersonalRelationship()
		{
			// Each of the two new partners is told about this relationship through Involve.
			Involve(new Partner(), new Partner());
		}

		public PersonalRelationship(Partner p1, Partner p2)
		{
			Involve(p1, p2);
		}

		#endregion
		//-----------------------------------------------------------------------
		#region Original Relationship Methods

		//-------------------------------------------------------------------

		public void Involve(Partner p1, Partner p2)
		{
			// Wraps the pair in an array so both overloads share one registration path.
			Involve(new Partner[] { p1, p2 });
		}

		//-------------------------------------------------------------------
		public void Involve(IList<Partner> partners)
		{
			// Earlier partners are dropped from the list only; this method does not call
			// RemoveRelationship on them.
			mPartners.Clear();
			// Exactly indexes 0 and 1 are read: a list with fewer than two entries throws, and any
			// beyond the second are ignored.
			for (int k = 0; k < 2; k++)
			{
				Partner p = partners[k];
				mPartners.Add(p);
				p.AddRelationship(this);
			}
		}

		public void Dissolve()
		{
			// Only the partners' side is undone; mPartners keeps both entries, so indexers and
			// Partner1/Partner2 still work after this call.
			foreach (Partner p in mPartners)
				p.RemoveRelationship(this);
		}

		//-------------------------------------------------------------------

		public Partner this[int whichParent]
		{
			get { return mPartners[whichParent]; }
		}

		//-------------------------------------------------------------------

		/// <summary>
		/// Gets the Partner whock has a given Id as returned by ObjId.Oid
		/// </summary>
		
		public Partner GetPartner(string partnerId)
		{
			// Linear scan over the partners comparing Id strings; returns null when neither
			// matches.
			foreach (Partner p in mPartners)
			{
				if (p.Id == partnerId)
					return p;
			}
			return null;
		}

		#endregion
		//-----------------------------------------------------------------------
		#region Children properties

		public ChildNameGeneratorBase ChildNameGenerator
		{
			get { return mKidNameGenerator; }
			set { mKidNameGenerator = value; }
		}

		#endregion
		//-------------------------------------------------------------------
        #region Partner methods

		public void SetAsSupportRelationship()
		{
			// Makes this relationship the SupportRelationship of both partners.
			foreach (Partner p in mPartners)
			{
				p.SupportRelationship = this;
			}
		}

		//-------------------------------------------------------------------

		public object Clone(bool doDeepCopy)
		{
			if (doDeepCopy)
			{
				// A deep copy serializes the whole object graph, partners and children included,
				// and reads it back, so every reachable object must be serializable.
				BinaryFormatter bf = new BinaryFormatter();
				MemoryStream ms = new MemoryStream();

				bf.Serialize(ms, this);
				ms.Flush();
				ms.Position = 0;

				return bf.Deserialize(ms);
			}
			else
			{
				// Shallow copy: the clone shares the same partner list, child dictionary and
				// income managers, so changes through either object show in both.
				return this.MemberwiseClone();
			}
		}

		//-------------------------------------------------------------------
		public object Clone()
		{
			return Clone(false);
		}
		
		#endregion
		//-----------------------------------------------------------------------
		#region Dependent related methods overrides

		[DMSerialization(Recurse = true, KeyIsOid = true)]
		public override Dictionary<string, Child> Children
		{ get { return mChildren; } }

		//-------------------------------------------------------------------
	
		public override Dictionary<string, Child> Dependents
		{
			get {
				// Merges each partner's dependents; when both list the same key, the entry from
				// the first partner is kept.
				Dictionary<string, Child> dependents = new Dictionary<string, Child>();
				foreach (Partner p in Partners)
				{
					foreach(KeyValuePair<string, Child> kvp in p.Dependents)
					{
						if (!dependents.ContainsKey(kvp.Key))
							dependents[kvp.Key] = kvp.Value;
					}
				}
				return dependents;
			}
		}

		#endregion
		//-------------------------------------------------------------------
		#region DQ and NTI overrides
		
		[DMSerialization(Recurse = true)]
		public CustomPropertyManager<decimal> OtherTaxableIncomeManager
		{ get { return mOtherTaxableIncomeManager; } }

		//-------------------------------------------------------------------

		[DMSerialization(Recurse = true)]
		public CustomPropertyManager<decimal> NonTaxableIncomeManager
		{ get { return mNonTaxableIncomeManager; } }

		#endregion
		//-------------------------------------------------------------------
		#region PersonalRelationship Tax Override Vars

		[DMSerialization(Recurse = true)]
		public List<Partner> Partners
		{ get { return mPartners; } }

		#endregion
		//-----------------------------------------------------------------------
		#region Child properties (renamed to fix overriden status)

		public Child[] ChildArray
		{
			get
			{
				// Copies the values into an array so sorting does not touch the dictionary; order
				// comes from Child's own comparison.
				Child[] sortedKids = new Child[mChildren.Count];
				mChildren.Values.CopyTo(sortedKids, 0);
				Array.Sort(sortedKids);
				return sortedKids;
			}
		}

		#endregion
		//-------------------------------------------------------------------
		#region Plain Properties

		[DMSerialization]
		public RelationshipType RelationshipType
		{
			get { return mRelationshipType; }
			set { mRelationshipType = value; }
		}

		//-------------------------------------------------------------------

		public Partner Partner1
		{
			get { return mPartners[0]; }
		}

		//-------------------------------------------------------------------

		public Partner Partner2
		{
			get { return mPartners[1]; }
		}

		//-------------------------------------------------------------------

		public west.support.ISpousalSupportOrder SpousalSupportOrder
		{
			get { return mSpousalSupportOrder; }
			set { mSpousalSupportOrder = value; }
		}

		//-------------------------------------------------------------------

		#endregion
		//===================================================================
		#region Child methods

		public void ClearChildren()
		{
			// Snapshot first, because RemoveChild removes from mChildren and enumerating the
			// dictionary while it changes would throw.
			List<Child> kidList = new List<Child>(mChildren.Values);

			foreach (Child k in kidList)
				RemoveChild(k);
		}

		//-------------------------------------------------------------------

		public void RemoveChild(Child kid)
		{
			foreach (Partner p in mPartners)
			{
				// Per-child expense entries are dropped from both partners before the child leaves
				// the dictionary.
				if (p.PerChildExpenses.ContainsKey(kid))
					p.PerChildExpenses.Remove(kid);
			}
			mChildren.Remove(kid.Id);

			// Fires even if the child was not present, and unlike AddChild raises no
			// changing/changed pair.
			fireRemovedChild(kid);
		}

		//-------------------------------------------------------------------

		/// <summary>
		/// Adds a new child and returns it.  This is more convenient than the
		/// AddChild(Child kid) method when you aren't already working with an
		/// instance of child and don't need to specify any of the new childs
		/// properties.
		/// </summary>
		
		public Child AddChild()
		{
			// The child is created with this relationship, then named and dated before AddChild
			// registers it.
			Child kid = new Child(this);
			Child[] existingKids = ChildArray;

			// The name is generated before the child joins mChildren, so the generator sees only
			// existing children.
			kid.Name = mKidNameGenerator.GenerateName(mChildren.Values);
			if (existingKids.Length > 0 )
			{
				// Finds the latest birth date, which is the youngest child.
				DateTime maxDate = existingKids[0].DateOfBirth;

				foreach( Child k in existingKids )
				{
					if (k.DateOfBirth > maxDate )
						maxDate = k.DateOfBirth;
				}

				// Next child is one year from the youngest child.  Unless child
				// is being added this year.
				DateTime dob = maxDate.AddMonths(12);
				// When twelve months after the youngest child's birth would lie in the future, the
				// new child is dated one day after the youngest instead.
				if (dob > DateTime.Today)
					dob = maxDate.AddDays(1.0);
				kid.DateOfBirth = dob;
			}
			else
			{
				// With no children yet, the first child is born ten years before the case's year
				// (this year, or the tax fallback year when no calculator serves this year), on
				// today's date, making the child ten years old.
				int year = TaxCalculator.TaxCalculatorIsRegistered(Jurisdiction.US, DateTime.Today.Year) ? DateTime.Today.Year : TaxCalculator.FallbackYear;
				kid.DateOfBirth = DateTime.Today.AddYears(year - 10 - DateTime.Today.Year);
			}
			AddChild(kid);
			return kid;
		}

		//-------------------------------------------------------------------

		public void AddChild(Child kid)
		{
			// Fires OnChangingChildren only if no change is already open; the matching
			// fireChangedChildren closes it below.
			fireChangingChildren();

			mChildren[kid.Id] = kid;
			// Links the child back to this relationship, matching the owner passed to the
			// constructor in AddChild().
			kid.Parents = this;
			foreach (Partner p in mPartners)
			{
				// Existing expense entries are kept, so adding a child that is already present
				// leaves its expenses intact.
				if (!p.PerChildExpenses.ContainsKey(kid))
					p.PerChildExpenses[kid] = new PerChildExpenses(kid);
			}
			fireAddedChild(kid);
			
			fireChangedChildren();
		}

		/// <summary>
		/// Both child helpers check EventsEnabled, so DisableEvents silences them.
		/// </summary>
		private void fireAddedChild(Child kid)
		{
			if (EventsEnabled && OnAddedChild != null)
				OnAddedChild(this, kid);
		}

		private void fireRemovedChild(Child kid)
		{
			if (EventsEnabled && OnRemovedChild != null)
				OnRemovedChild(this, kid);
		}

		private void fireEvent(SupportRelationshipEvent handler)
		{
			if (EventsEnabled && handler != null)
				handler(new SupportRelationshipEventArgs(this));
		}

		private void fireChangingChildren()
		{
			// Without this guard a second opening call would raise a second OnChangingChildren
			// before the first change closed.
			if (!mChangingChildren)
			{
				mChangingChildren = true;
				fireEvent(OnChangingChildren);
			}
		}

		private void fireChangedChildren()
		{
			if (mChangingChildren)
			{
				mChangingChildren = false;
				fireEvent(OnChangedChildren);
			}
		}

		protected void fireCustomPropertyAdded<T>(
			PropertyInfo PropertyInfo, CustomProperty<T> cp, int index)
		{
			// Does not check EventsEnabled, so these events fire even while child events are
			// disabled.
			if (null != CustomPropertyAdded)
			{
				CustomPropertyAdded(
					new SupportRelationshipCustomPropertyEventArgs<T>(
						this, PropertyInfo, cp, index));
			}
		}

		protected void fireCustomPropertyRemoved<T>(
			PropertyInfo PropertyInfo, CustomProperty<T> cp, int index)
		{
			if (null != CustomPropertyRemoved)
			{
				CustomPropertyRemoved(
					new SupportRelationshipCustomPropertyEventArgs<T>(
						this, PropertyInfo, cp, index));
			}
		}

		//-----------------------------------------------------------------------
		
		public ArrayList ActiveChildren
		{
			// Children whose Omit flag is set are left out; the rest come back unsorted, in
			// dictionary order.
			get {
				ArrayList children = new ArrayList();
				IEnumerator ie = mChildren.Values.GetEnumerator();
				
				while (ie.MoveNext())
				{
					Child kid = (Child) ie.Current;
					if (!kid.Omit) children.Add(kid);
				}

				return children;
			}
		}
		
		#endregion		
		//-----------------------------------------------------------------------
		#region Support helpers (that should be elsewhere???)
		
		public Partner GetPartnerByIndex(int which)
		{
			// Same as the indexer; throws if the index is outside 0..1.
			return mPartners[which];
		}
		
		//-------------------------------------------------------------------
		
		public Partner GetMyPartner(Partner p)
		{
			// This assumes that someone doesn't divorce and remarry same person
			if (p.Id == mPartners[0].Id)
				return mPartners[1];
			else if (p.Id == mPartners[1].Id)
				return mPartners[0];
			else
				return null;
		}

		/// <summary>
		/// Maps 0 to 1 and 1 to 0; any other value gives -1.
		/// </summary>
		public static int GetOtherPartnerIndex(int which)
		{
			switch (which)
			{
				case 1:
					return 0;
				case 0:
					return 1;
				default:
					return -1;
			}
		}

		#endregion
		//-----------------------------------------------------------------------
		#region Event Enabling/Disabling Methods

		public void DisableEvents()
		{
			mEventsDisabled++;
		}

		public void EnableEvents()
		{
			// Stops at zero, so extra EnableEvents calls cannot pre-enable against a later
			// DisableEvents.
			if (mEventsDisabled > 0)
				mEventsDisabled--;
		}

		public bool EventsEnabled
		{
			get { return mEventsDisabled <= 0; }
			// Setting true or false moves the counter one step rather than forcing a state: after
			// two DisableEvents, one set to true still leaves events off.
			set
			{
				if (value)
					EnableEvents();
				else
					DisableEvents();
			}
		}
		#endregion
		//-----------------------------------------------------------------------
		#region IEnumerable Interface Members

		IEnumerator<Partner> IEnumerable<Partner>.GetEnumerator()
		{
			// Enumerating the relationship walks the partner list in order.
			return mPartners.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return mPartners.GetEnumerator();
		}
		#endregion
		//-----------------------------------------------------------------------
		#region TaxPayer overrides
		override public ITaxPayer PrimaryPayer
		{
			get
			{
				// With no designated payer, the first partner is primary.
				if (null == mPrimaryTaxPayer)
					return mPartners[0];
				else
					return mPrimaryTaxPayer;
			}
			set
			{
				// A value that is not a Partner becomes null, which reverts the primary payer to
				// the first partner.
				mPrimaryTaxPayer = value as Partner;
			}
		}
		override public ITaxPayer TaxSpouse
		{
			get
			{
				// Whichever partner is not the primary payer; null if the primary payer's Id
				// matches neither partner.
				return this.GetMyPartner(PrimaryPayer as Partner);
			}
		}
		#endregion
	} // end class PersonalRelationship

	#endregion
	//-----------------------------------------------------------------------
} // end namespace west
