/*
 * Holds the add-on and allocated child support amounts for one child. PartnerSupportResults sums
 * the AddonsOwed values across children. Clone is a shallow copy that shares the Child.
 */
using System;

namespace west.support {
	//
	// Members describing details associated with a particular child. Such as support
	// obligations associated with the child, etc.
	//
	[Serializable]
	public class PerChildSupportResults : ICloneable {
		/// <summary>
		/// Leaves Child null until it is set.
		/// </summary>
		public PerChildSupportResults() {
		}

		public PerChildSupportResults( Child k ) {
			mChild = k;
		}

		public decimal AddonsOwed {
			get { return mAddonsOwed; }
			set { mAddonsOwed = value; }
		}

		public decimal CsAllocated {
			get { return mCsAllocated; }
			set { mCsAllocated = value; }
		}

		public Child Child {
			get { return mChild; }
			set { mChild = value; }
		}

		/// <summary>
		/// Resets both amounts to zero but keeps the Child reference.
		/// </summary>
		public void Clear() {
			ClearAddonsOwed();
			ClearCsAllocated();
		}

		public void ClearAddonsOwed() {
			mAddonsOwed = 0;
		}

		public void ClearCsAllocated() {
			mCsAllocated = 0;
		}

		#region ICloneable Members

		public object Clone() {
			return MemberwiseClone();
		}

		#endregion

		protected decimal mAddonsOwed;
		protected decimal mCsAllocated;
		private Child mChild;
	}
}
