/*
 * Adapts a support case's parents and children for editing: ChildManagerParent exposes one
 * partner's custodial children, timeshare, hardship children and add-on expenses, and
 * ChildManagerKid exposes one child's settings. Both read and write the settings dictionaries held
 * by the ChildManager's case (mCm.mSuppCase), so a change made through one wrapper is seen by
 * every other. Any step that adds or removes children is bracketed by fireChildrenChangingEvent
 * and then fireChildrenChangedEvent on the ChildManager. Timeshare is stored as a fraction from 0
 * to 1 and shown here as a percentage from 0 to 100.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using west.tax;
using west.support.state;
using west.support.timeshare;
using west.support.util;

namespace west.support
{
	/// <summary>
	/// Holds no children of its own; every query walks the case's primary relationship or the
	/// partner's relationships again, so results always reflect the current case.
	/// </summary>
	public class ChildManagerParent
	{
		private Partner mParent;
		private PartnerSettings mSettings;
		private ChildManager mCm;
		private PersonalRelationship mPrimaryRelationship;
		/// <summary>
		/// Taken from the case, not copied; a child in the primary relationship with no entry here
		/// makes the Dictionary indexer throw KeyNotFoundException.
		/// </summary>
		private Dictionary<Child, IChildSettings> mKidsSettings;

		public ChildManagerParent(Partner p, ChildManager cm)
		{
			mParent = p;
			mCm = cm;
			mSettings = (PartnerSettings)mCm.mSuppCase.PartnerSettings[mParent];
			mPrimaryRelationship = mCm.mSuppCase.PrimaryRelationship;
			mKidsSettings = mCm.mSuppCase.ChildSettings;
		}

		public Partner Parent
		{
			get { return mParent; }
		}

		/// <summary>
		///   <para>Return the name for a parent: either the partner's name or its role,
		///   i.e. "Petitioner" or "Respondent".</para>
		/// </summary>
		public string NameOrRole
		{
			get
			{
				// A null or empty name falls back to the partner's role in the case.
				if (mParent.Name != null && mParent.Name != string.Empty)
				{
					return mParent.Name;
				}
				CaseRole r = mCm.mSuppCase.GetRole(mParent);
				return west.util.Text.Capitalize(r.ToString());
			}
		}

		/// <summary>
		/// The getter builds a new list on each call; the setter does nothing when the count is
		/// unchanged, so no change events fire.
		/// </summary>
		public int CustodialChildrenCount
		{
			get { return CustodialChildren.Count; }
			set
			{
				if (value != this.CustodialChildrenCount)
				{
					this.SetCustodialChildren(value);
				}
			}
		}
		public decimal TimeWithNcKids
		{
			get { return this.GetCustodialTimeForNcKids(); }
			set { this.SetCustodialTimeForNcKids(value); }
		}


		public List<Child> CustodialChildren
		{
			get { return this.GetCustodialChildren(); }
		}
		

		/// <summary>
		/// Custody is matched by partner Id, so a different Partner object with the same Id still
		/// counts as this parent.
		/// </summary>
		public List<Child> GetCustodialChildren()
		{
			List<Child> rv = new List<Child>();
			IChildSettings setting;
			foreach(Child kid in mPrimaryRelationship.Children.Values)
			{
				setting = mKidsSettings[kid];
				if (setting.Custodian.Id == mParent.Id)
				{
					rv.Add(kid);
				}
			}
			return rv;
		}

		/// <summary>
		///   <para>Set the number of children in this parent's custody.</para>
		/// </summary>
		public void SetCustodialChildren(int newCount)
		{
			// Growing adds new children to the primary relationship and makes this parent their
			// custodian; shrinking drops the oldest of this parent's children only.
			int oldCount = this.CustodialChildrenCount;
			// if the new count is smaller, remove the oldest kids
			if ( oldCount > newCount )
			{
				ClearOldestCustodialChildren(oldCount - newCount);
			}
			else if (newCount > oldCount)
			{
				int childrenToAdd = newCount-oldCount;
				mCm.fireChildrenChangingEvent();
				for (int i=0; i<childrenToAdd; i++)
				{
					Child newKid = mPrimaryRelationship.AddChild();
					mKidsSettings[newKid].Custodian = mParent;
				}
				mCm.fireChildrenChangedEvent();
			}
		}

		public void ClearOldestCustodialChildren(int countToRemove)
		{
			List<Child> currKids = this.CustodialChildren;
			// With 3 children and countToRemove 5, endCount is 0 and all three go; a zero or
			// negative countToRemove leaves endCount at or above the count, so nothing happens.
			int endCount = Math.Max(0, currKids.Count-countToRemove);
			if (endCount < currKids.Count)
			{
				// After sorting by date of birth, the queue yields the oldest first. Those children
				// are removed until endCount remain.
				currKids.Sort(SupportUtility.CompareChildrenByDob);
				Queue<Child> kidsQ = new Queue<Child>(currKids);
				mCm.fireChildrenChangingEvent();
				while(kidsQ.Count > endCount)
				{
					Child kid = kidsQ.Dequeue();
					this.mPrimaryRelationship.RemoveChild(kid);
				}
				mCm.fireChildrenChangedEvent();
			}
		}
	
		public void ClearCustodialChildren()
		{
			List<Child> currKids = this.CustodialChildren;
			if (currKids.Count > 0)
			{
				mCm.fireChildrenChangingEvent();
				// Loops over a newly built list, so removing children from the relationship does
				// not alter the collection being enumerated.
				foreach(Child kid in GetCustodialChildren())
				{
					this.mPrimaryRelationship.RemoveChild(kid);
				}
				mCm.fireChildrenChangedEvent();
			}
		}

		/// <summary>
		/// Averages TimeWithNcp over the children not in this parent's custody and not omitted, and
		/// scales it to a percentage.
		/// </summary>
		public decimal GetCustodialTimeForNcKids()
		{
			decimal rv = new decimal(0,0,0,false,2);
			int kidsCount = 0;
			if (mPrimaryRelationship.Children == null || mPrimaryRelationship.Children.Count == 0)
			{
				return new decimal(0,0,0,false,1);
			}
			IChildSettings kidSettings;
			foreach(Child kid in mPrimaryRelationship.Children.Values)
			{
				kidSettings = mKidsSettings[kid];
				// The custodian is compared by reference here, not by Id as in
				// GetCustodialChildren.
				if (!kid.Omit && kidSettings.Custodian != mParent)
				{
					rv = rv+(kidSettings.TimeWithNcp);
					kidsCount++;
				}
			}
			if (kidsCount > 0)
			{
				// Two such children at 0.2 and 0.3 give 0.5 / 2 = 0.25, times 100.0 = 25.000.
				return ((rv/kidsCount)*(new decimal(1000,0,0,false,1)));
			}
			else
			{
				return new decimal(0,0,0,false,2);
			}
		}

		/// <summary>
		///   <para>Set it from a percentage in the 0-100 range.</para>
		/// </summary>
		public void SetCustodialTimeForNcKids(decimal pct)
		{
			if (mPrimaryRelationship.Children == null || mPrimaryRelationship.Children.Count == 0)
			{
				return;
			}
			IChildSettings kidSettings;
			foreach(Child kid in mPrimaryRelationship.Children.Values)
			{
				kidSettings = mKidsSettings[kid];
				// Omitted children are also updated here, though the getter leaves them out of the
				// average; an input of 25 stores 0.25.
				if (kidSettings.Custodian != mParent)
				{
					// from 0-100
					kidSettings.TimeWithNcp = (pct/(new decimal(1000,0,0,false,1)));
				}
			}
		}

		public double HardshipChildrenFactor
		{
			get { return SupportUtility.CalculateHardshipValue(mParent, mCm.mSuppCase); }
			set
			{
				// Lowering the value clears the children of every relationship but the primary one
				// and rebuilds from zero; raising it keeps the existing ones and adds only the
				// difference.
				double newValue = value;
				double oldValue = HardshipChildrenFactor;
				if (newValue != oldValue)
				{
					mCm.fireChildrenChangingEvent();
					double currentTotal = oldValue;
					if (newValue < oldValue)
					{
						foreach(PersonalRelationship pr in mParent.Relationships.Values)
						{
							if (pr != mCm.mSuppCase.PrimaryRelationship)
							{
								pr.ClearChildren();
							}
						}
						currentTotal = 0d;
					}
					// Each added child carries a hardship value of 1 or the fractional remainder:
					// going from 1.0 to 2.5 adds one child at 1 and then one at 0.5.
					while (currentTotal < newValue)
					{
						// we add a kid whether it's a full kid or not
						Child newKid = mParent.NewRelationship.AddChild();
						ChildSettings childSettings = (ChildSettings)mCm.mSuppCase.ChildSettings[newKid];
						childSettings.Custodian = mParent;
						if (newValue-currentTotal >= 1d)
						{
							childSettings.HardshipValue = 1d;
							currentTotal+=1;
						}
						else
						{
							childSettings.HardshipValue = (newValue-currentTotal);
							currentTotal = newValue;
						}
					}
					mCm.fireChildrenChangedEvent();
				}
			}
		}

		public decimal Addons
		{
			get { return mParent.GetAddOnsIn(); }
			set 
			{
				// Splits the amount evenly over the support relationship's children as child care
				// and sets their travel and uninsured health expenses to zero; 300 over 3 children
				// stores 100 each. With no children nothing is stored.
				Dictionary<string, Child> kids = mParent.SupportRelationship.Children;
				if (kids != null && kids.Count > 0)
				{
					PerChildExpenses childExpenses;
					foreach(Child kid in kids.Values)
					{
						childExpenses = mParent.PerChildExpenses[kid];
						childExpenses.ChildCareExpenses = value/kids.Count;
						childExpenses.TravelExpenses = new decimal(0);
						childExpenses.UninsHealthExpenses = new decimal(0);
					}
				}
			}
		}

		/// <summary>
		/// Like Addons, but writes only the child care share and leaves the other expense kinds as
		/// they are.
		/// </summary>
		public decimal ChildCareAddons
		{
			get { return mParent.ChildCarePaidIn; }
			set { 
				Dictionary<string, Child> kids = mParent.SupportRelationship.Children;
				if (kids != null && kids.Count > 0)
				{
					PerChildExpenses childExpenses;
					foreach(Child kid in kids.Values)
					{
						childExpenses = mParent.PerChildExpenses[kid];
						childExpenses.ChildCareExpenses = value/kids.Count;
					}
				}
			}
		}

		/// <summary>
		/// Splits the amount evenly as travel expenses only; with no children nothing is stored.
		/// </summary>
		public decimal TravelAddons
		{
			get { return mParent.TravelExpenses; }
			set { 
				Dictionary<string, Child> kids = mParent.SupportRelationship.Children;
				if (kids != null && kids.Count > 0)
				{
					PerChildExpenses childExpenses;
					foreach(Child kid in kids.Values)
					{
						childExpenses = mParent.PerChildExpenses[kid];
						childExpenses.TravelExpenses = value/kids.Count;
					}
				}
			}
		}

		/// <summary>
		/// Splits the amount evenly as uninsured health expenses only; with no children nothing is
		/// stored.
		/// </summary>
		public decimal UninsuredHealthAddons
		{
			get { return mParent.UninsHealthExpenses; }
			set { 
				Dictionary<string, Child> kids = mParent.SupportRelationship.Children;
				if (kids != null && kids.Count > 0)
				{
					PerChildExpenses childExpenses;
					foreach(Child kid in kids.Values)
					{
						childExpenses = mParent.PerChildExpenses[kid];
						childExpenses.UninsHealthExpenses = value/kids.Count;
					}
				}
			}
		}

		public Dictionary<Child, PerChildExpenses> PerChildExpenses
		{
			get{ return mParent.PerChildExpenses; }
		}

		/// <summary>
		/// For each support relationship child, gives CustodialTime when this parent (by Id) is
		/// custodian, otherwise TimeWithNcp; an empty dictionary when there are no children.
		/// </summary>
		public Dictionary<Child, decimal> PerChildTimeShare
		{
			get
			{
				Dictionary<Child, decimal> rv = new Dictionary<Child, decimal>();
				Dictionary<string, Child> kids = mParent.SupportRelationship.Children;
				if (kids != null && kids.Count > 0)
				{
					ChildSettings childSettings;
					foreach(Child kid in kids.Values)
					{
						childSettings = mCm.mSuppCase.ChildSettings[kid] as ChildSettings;
						if (childSettings.Custodian.Id == mParent.Id)
						{
							rv[kid] = childSettings.CustodialTime;
						} 
						else 
						 {
							rv[kid] = childSettings.TimeWithNcp;
						 }
					}
				}
				return rv;
			}
		}
	}

	/// <summary>
	/// Wraps one child and its ChildSettings from the case; the settings object is fetched once in
	/// the constructor and edited in place.
	/// </summary>
	public class ChildManagerKid
	{
		private Child mKid;
		private ChildSettings mSettings;
		private ChildManager mCm;

		public ChildManagerKid(Child kid, ChildManager cm)
		{
			mKid = kid;
			mCm = cm;
			mSettings = (ChildSettings)mCm.mSuppCase.ChildSettings[mKid];
		}

		public decimal TimeWithNcp
		{
			// A stored 0.25 reads as 25.000.
			get { return (mSettings.TimeWithNcp*(new decimal(1000,0,0,false,1))); }
			set
			{
				decimal val = value/(new decimal(1000,0,0,false,1));
				// A share above half makes the other partner the custodian: setting 60 stores 0.6
				// as CustodialTime and flips the custodian, while setting exactly 50 stores 0.5 as
				// TimeWithNcp.
				if (val > new decimal(5,0,0,false,1))
				{
					mSettings.CustodialTime = val;
					mSettings.Custodian = mCm.mSuppCase.PrimaryRelationship.GetMyPartner(mSettings.Custodian);
				}
				else
				{
					mSettings.TimeWithNcp = val;
				}
			}
		}
		
		public TimeUnit NcpTimeUnit
		{
			get { return mSettings.NcpTimeUnit; }
			set { mSettings.NcpTimeUnit = value; }
		}

		public TimeUnit NcpPeriodUnit
		{
			get { return mSettings.NcpPeriodUnit; }
			set { mSettings.NcpPeriodUnit = value; }
		}

		public SantaClaraTimeshareOption NcpSantaClaraOption
		{
			get { return mSettings.NcpSantaClaraOption; }
			set { mSettings.NcpSantaClaraOption = value; }
		}


		public string Name
		{
			get { return mKid.Name; }
			set { mKid.Name = value; }
		}
		public string IsoDateOfBirth
		{
			// Round-trips the date of birth as an XML date-time string in local time.
			get { return XmlConvert.ToString(mKid.DateOfBirth, XmlDateTimeSerializationMode.Local); }
			set { mKid.DateOfBirth = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Local); }
		}
		public string DateOfBirth
		{
			get { return mKid.DateOfBirth.ToString("MMMM d, yyyy"); }
			// Parsing follows the current culture and throws FormatException on text it cannot
			// read.
			set { mKid.DateOfBirth = DateTime.Parse(value); }
		}

		public Child Child
		{
			get { return mKid; }
		}

		public List<String> CustodianOptions
		{
			get
			{
				List<String> custodianOptions = new List<string>();
				custodianOptions.Add("Petitioner");
				custodianOptions.Add("Respondent");
				return custodianOptions;
			}
		}
		
		[OptionsList("CustodianOptions")]
		public string Custodian
		{
			get
			{
				// Any custodian other than the petitioner's partner reads as "p2".
				if (mSettings.Custodian.Id == mCm.Petitioner.Parent.Id)
				{
					return "p1";
				} else {
					return "p2";
				}
			}
			set
			{
				// Only "p1" or "Petitioner" in any case selects the petitioner; every other value,
				// null included, makes the respondent the custodian.
				if (value == "p1" || String.Compare(value, "Petitioner", true) == 0)
				{
					mSettings.Custodian = mCm.Petitioner.Parent;
				} 
				else 
				{
					mSettings.Custodian = mCm.Respondent.Parent;
				}
			}
		}

		public CreditQualificationMode EnableChildCareCredit
		{
			get{ return mSettings.EnableChildCareCredit; }
			set { mSettings.EnableChildCareCredit = value; }
		}

		public CreditQualificationMode EnableChildTaxCredit
		{
			get { return mSettings.EnableChildTaxCredit; }
			set { mSettings.EnableChildTaxCredit = value; }
		}

		public CreditQualificationMode EnableEarnedIncomeCredit
		{
			get { return mSettings.EnableEarnedIncomeCredit; }
			set { mSettings.EnableEarnedIncomeCredit = value; }
		}

		
		public ThreeWayOption User8332Release
		{
			get { return mSettings.User8332Release; }
			set
			{
				mSettings.User8332Release = value;
			}
		}

		public double HsValue
		{
			get { return mSettings.HardshipValue; }
			set 
			{
				mSettings.HardshipValue = value;
			}
		}

		/// <summary>
		/// The partner whose NewRelationship holds this child, or null when the child belongs to
		/// neither primary partner's new relationship.
		/// </summary>
		public Partner HsParent
		{
			get
			{
				PersonalRelationship currRel = mKid.Parents;
				PersonalRelationship primRel = mCm.mSuppCase.PrimaryRelationship;
				if (currRel == (primRel.Partner1.NewRelationship))
				{
					return primRel.Partner1;
				}
				if (currRel == (primRel.Partner2.NewRelationship))
				{
					return primRel.Partner2;
				}
				return null;
			}
		}

		public decimal HsChildCareExpenses
		{
			get
			{
				Partner parent = this.HsParent;
				if (parent != null)
				{
					// When HsParent is null the getter gives 0 and the setter does nothing.
					return parent.PerChildExpenses[mKid].ChildCareExpenses;
				}
				return new decimal(0);
			}
			set
			{
				Partner parent = this.HsParent;
				if (parent != null)
				{
					parent.PerChildExpenses[mKid].ChildCareExpenses = value;
				}
			}
		}

		public bool HsDependentExemption
		{
			get
			{
				Partner parent = HsParent;
				// True only when this child's custodian is its hardship parent.
				return (parent != null && mSettings.Custodian.Id == parent.Id);
			}
			set
			{
				Partner parent = HsParent;
				if (parent != null)
				{
					// False hands custody to the other partner of the child's own relationship.
					mSettings.Custodian = (value ? parent : mKid.Parents.GetMyPartner(parent));
				}
			}
		}
	}
}
