/*
 * Holds one child's three expense amounts, marked for DMSerialization, together with the child
 * they belong to, and offers their sum as a read-only total.
 */
using System;

namespace west {
	[Serializable]
	[DMSerialization]
	public class PerChildExpenses {
		public PerChildExpenses( Child k ) {
			mChild = k;
		}

		[DMSerialization]
		public Child Child {
			get { return mChild; }
			set { mChild = value; }
		}

		[DMSerialization]
		public decimal ChildCareExpenses {
			get { return mChildCareExpenses; }
			set { mChildCareExpenses = value; }
		}

		[DMSerialization]
		public decimal TravelExpenses {
			get { return mTravelExpenses; }
			set { mTravelExpenses = value; }
		}

		[DMSerialization]
		public decimal UninsHealthExpenses {
			get { return mUninsHealthExpenses; }
			set { mUninsHealthExpenses = value; }
		}

		/// <summary>
		/// This has no backing field and no DMSerialization attribute, so it is recomputed on every
		/// read. For example, 300 + 50 + 25 gives 375.
		/// </summary>
		public decimal TotalExpeses {
			get { return mChildCareExpenses + mTravelExpenses + mUninsHealthExpenses; }
		}

		protected Child mChild;
		protected decimal mChildCareExpenses;
		protected decimal mTravelExpenses;
		protected decimal mUninsHealthExpenses;
	}
}
