using System;

namespace west.support
{
	public class ChildFinances : ICloneable
	{
		private Child mChild;
		protected decimal mChildSupportDue = new decimal(0);
		protected Partner mChildSupportPayor = null;
		protected decimal mAddonsDue = new decimal(0);
		protected Partner mAddonsPayor = null;

		public ChildFinances(Child kid)
		{
			mChild = kid;
		}

		protected Child Child
		{
			get{ return mChild; }
			set { mChild = value; }
		}

		public decimal ChildSupportDue
		{
			get { return mChildSupportDue; }
			set { mChildSupportDue = value; }
		}

		public Partner AddonsPayor
		{
			get { return mAddonsPayor; }
			set { mAddonsPayor = value; }
		}

		public Partner ChildSupportPayor
		{
			get { return mChildSupportPayor; }
			set { mChildSupportPayor = value; }
		}

		public decimal AddonsDue
		{
			get { return mAddonsDue; }
			set { mAddonsDue = value; }
		}
		#region ICloneable Members

		/// <summary>
		/// The shallow copy shares the Child and payer Partner references with the original.
		/// </summary>
		public object Clone()
		{
			// for now, we don't have to do a deep clone, since there 
			// no references from these object to other objects, or any other 
			// thing we need to worry about.
			return MemberwiseClone();
		}

		#endregion
	}
}
