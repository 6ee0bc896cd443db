/*
 * Counts exemptions and credit-qualifying children for one filer, starting with one personal
 * exemption. The + operator adds two instances field by field, for example to combine filers.
 */
using System;
using west;

namespace west.tax.us
{
	[System.Serializable()]
	[DMSerialization(NamePrefix="exemptions")]
	public class Exemptions
	{
		private int mPersonal = 1;
		private int mSpecial;
		private int mSpouse;
		private int mDependent;
		private int mCccKids;
		private int mCtcKids;
		private int mEicKids;
		public Exemptions(){}

		[DMSerialization()]
		public virtual int Personal {
			get { return mPersonal; }
			set { mPersonal = value; }
		}
		
		[DMSerialization()]
		public virtual int Special {
			get { return mSpecial; }
			set { mSpecial = value; }
		}
		[DMSerialization()]
		public virtual int Spouse {
			get { return mSpouse; }
			set { mSpouse = value; }
		}
		[DMSerialization()]
		public virtual int Dependent {
			get { return mDependent; }
			set { mDependent = value; }
		}
		
		[DMSerialization()]
		public virtual int CccKids {
			get { return mCccKids; }
			set { mCccKids = value; }
		}
		[DMSerialization()]
		public virtual int CtcKids {
			get { return mCtcKids; }
			set { mCtcKids = value; }
		}
		[DMSerialization()]
		public virtual int EicKids {
			get { return mEicKids; }
			set { mEicKids = value; }
		}
		
		/// <summary>
		/// Only the personal, special, spouse and dependent counts make up the total; the three
		/// child counts are left out. Virtual getters are used here, so a subclass override changes
		/// the total.
		/// </summary>
		public virtual int Total {
			get { return Personal + Special + Spouse + Dependent ; }
		}
		
		/// <summary>
		/// Adds the backing fields directly, bypassing any overridden getters, and always returns a
		/// plain Exemptions. For example, two new instances sum to two personal exemptions. A null
		/// operand throws NullReferenceException.
		/// </summary>
		public static Exemptions operator + (Exemptions l, Exemptions r){
			return new Exemptions() {
				mPersonal = l.mPersonal + r.mPersonal,
				mSpecial = l.mSpecial + r.mSpecial,
				mSpouse = l.mSpouse + r.mSpouse,
				mDependent = l.mDependent + r.mDependent,
				mCccKids = l.mCccKids + r.mCccKids,
				mCtcKids = l.mCtcKids + r.mCtcKids,
				mEicKids = l.mEicKids + r.mEicKids
			};
		}
	}

}
