using System;
using System.Xml.Serialization;

using west.tax;
using west.util;

namespace west
{
	[Serializable]
	[DMSerialization(Ref=true)]
	public class Child : ObjId, ITaxDependent, IComparable
	{
		protected string mName = null;
		/// <summary>
		/// Copies the shared default, which is January 1st ten years before the year the type was
		/// first used.
		/// </summary>
		protected DateTime mDateOfBirth = new DateTime(sDefaultDateOfBirth.Ticks);
		protected bool mReleaseTaxExemption = false;
		protected static DateTime sDefaultDateOfBirth = new DateTime(DateTime.Now.Year-10, 1, 1);

		protected PersonalRelationship mParents = null;
		protected bool mOmit = false;

		public Child() : base() { }

		public Child(PersonalRelationship parents) : base() 
		{
			mParents = parents;
		}

		/// <summary>Child's first name.</summary>
		[PropertyMetaAttrib(ShortDescription = "First name of child.", Calculate = false)]
		[DMSerialization()]
		public string Name
		{
			get { return mName; }
			set { mName = value;}
		}

		/// <summary>
		///   <para>Child's date of birth.</para>
		/// </summary>
		[DMSerialization()]
		public DateTime DateOfBirth
		{
			get { return mDateOfBirth; }
			set
			{ 
				DateTime minDOB = new DateTime(1950, 1, 1);
				// Out-of-range dates are ignored without any error, and the previous date of birth
				// is kept. Both bounds are exclusive.
				DateTime maxDOB = DateTime.Today.AddYears(1);	// so that you can enter babies early
				if (minDOB < value && value < maxDOB)
				{
					mDateOfBirth = value;
				}
			}
		}


		public bool ReleaseTaxExemption
		{
			get { return mReleaseTaxExemption; }
			set { mReleaseTaxExemption = value; }
		}


		public PersonalRelationship Parents
		{
			get { return mParents; }
			set
			{
				mParents = value;
			}
		}


		public bool Omit
		{
			get { return mOmit; }
			set { mOmit = value; }
		}

		/// <summary>
		/// Sums what each parent pays for this child. This relies on Parents being set and being
		/// enumerable as Partner objects.
		/// </summary>
		public decimal ChildCareExpenses
		{
			get
			{
				decimal rv = new decimal(0);
				foreach(Partner p in Parents){
					rv += p.GetChildCareExpenses(this);
				}
				return rv;
			}
		}

		public decimal TravelExpenses
		{
			get
			{
				decimal rv = new decimal(0);
				foreach(Partner p in Parents){
					rv += p.GetTravelExpenses(this);
				}
				return rv;
			}
		}

		public decimal UninsHealthExpenses
		{
			get
			{
				decimal rv = new decimal(0);
				foreach(Partner p in Parents){
					rv += p.GetUninsHealthExpenses(this);
				}
				return rv;
			}
		}

		public decimal GetAddonExpensesPaid(Partner parent){
			if (! parent.PerChildExpenses.ContainsKey(this)){
				return new decimal(0);
			}
			return parent.PerChildExpenses[this].TotalExpeses;
		}


		public int GetAgeAsOf(DateTime date){
			// e.g.
			// 		dob is 10/2002
			//		date is 03/2003
			// currage = 2003 - 2002 - 1 = 0
			// doyDelta = 63 - 276 = -213, so 0
			// dob is 3/2002
			//		date is 5/2003
			// currage = 2003 - 2002 - 1 = 0
			// doyDelta is positive, so 1
			int currAge = date.Year - mDateOfBirth.Year - 1;
			// The day-of-year difference ignores leap years. For example, a birth on Mar 1 in a
			// leap year is day 61, while the same date in a later non-leap year is day 60, so the
			// age can come out one year low on the birthday itself.
			int doyDelta = date.DayOfYear-mDateOfBirth.DayOfYear;
			if (doyDelta < 0){
				return currAge;
			} else {
				return currAge + 1;
			}
		}

		public bool IsParent(ITaxPayer payer){
			Partner other = (Partner)payer;
			return (mParents.Partner1.Id == other.Id || mParents.Partner2.Id == other.Id);
		}

		/// <summary>
		/// Sorts oldest first, with ties broken by name. A null name sorts before any other name
		/// when the dates of birth are equal.
		/// </summary>
		public int CompareTo(object obj) {
			if (obj is Child) {
				Child temp = (Child)obj;
				int result = mDateOfBirth.CompareTo(temp.DateOfBirth);
				if (result == 0) {  // DOB is the same, compare names
					return string.Compare(mName, temp.Name);
				}
				else  {  // DOBs are different
					return result;
				}
			}         
			throw new ArgumentException("object is not a Child");
		}
	}
}
