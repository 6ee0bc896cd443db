/*
 * Pairs a partner with a release count, starting with no partner and zero releases.
 */
using west;

namespace west.support
{
	public class ExemptionReleases
	{
		private Partner mPartner;
		protected int mReleases;

		public ExemptionReleases()
		{
		}

		public Partner Partner {
			get { return mPartner; }
			set { mPartner = value; }
		}

		public int Releases {
			get { return mReleases; }
			set { mReleases = value; }
		}
	}
}
