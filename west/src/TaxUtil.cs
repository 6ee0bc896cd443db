/*
 * Maps one partner's filing status to a status the other partner may use alongside it. Statuses
 * are wrapped in FsComposite, whose equality and hash ignore MfjType unless the status is married,
 * so an unmarried status matches whatever MfjType it carries. The static constructor fills FsPairs
 * with one CompatibleFsPairs for each listed status of the first partner.
 * GetCompatibleFilingStatus looks up p1's status there, keeps p2's status if that entry's list
 * contains it, and otherwise replaces it with the entry's default.
 */
using System;
using System.Collections.Generic;
using west.support;

namespace west
{
    using west.tax.us;

    public class TaxUtil
    {
        private class FsComposite : IComparable, IEquatable<FsComposite>
        {
            private FilingStatus mFilingStatus;
            private MfjType mMfjType;

            public FsComposite() { }
            public FsComposite(FilingStatus fs)
            {
                mFilingStatus = fs;
            }

            public FsComposite(FilingStatus fs, MfjType mfjType)
            {
                mFilingStatus = fs;
                mMfjType = mfjType;
            }

            public FilingStatus FilingStatus
            {
                get { return mFilingStatus; }
                set { mFilingStatus = value; }
            }

            public MfjType MfjType
            {
                get { return mMfjType; }
                set { mMfjType = value; }
            }

            public bool IsMarried
            {
                get
                {
                    return mFilingStatus == FilingStatus.MarriedFilingJoint ||
                           mFilingStatus == FilingStatus.MarriedFilingSeparate;
                }
            }

            public static bool operator ==(FsComposite l, FsComposite r)
            {
                return l.Equals(r);
            }

            public static bool operator !=(FsComposite l, FsComposite r)
            {
                return !l.Equals(r);
            }

            #region IComparable Members

            /// <summary>
            /// Gives no real ordering: 0 for an equal FsComposite and 1 for anything else.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is FsComposite)
                {
                    return this.Equals(obj) ? 0 : 1;
                }
                return 1;
            }

            #endregion

            public override bool Equals(object obj)
            {
                return (obj is FsComposite) && this.Equals((FsComposite)obj);
            }

            /// <summary>
            /// Mirrors Equals: MfjType feeds the hash only for married statuses, so equal values
            /// always hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return
                    IsMarried ? (mFilingStatus.GetHashCode()) ^ (mMfjType.GetHashCode()) : mFilingStatus.GetHashCode();
            }

            #region IEquatable<FsComposite> Members

            /// <summary>
            /// Example: two head-of-household values with different MfjType are equal, while two
            /// married-filing-jointly values are equal only if their MfjType matches.
            /// </summary>
            public bool Equals(FsComposite other)
            {
                if (mFilingStatus == other.mFilingStatus)
                {
                    return IsMarried ? mMfjType == other.mMfjType : true;
                }
                else
                {
                    return false;
                }
            }

            #endregion
        }

        /// <summary>
        /// For one status of the first partner, holds the statuses the second partner may keep and
        /// the default that replaces any other status.
        /// </summary>
        private class CompatibleFsPairs
        {
            private FsComposite mTargetFs = new FsComposite();
            private List<FsComposite> mFsList = new List<FsComposite>();
            private FsComposite mDefaultFs = new FsComposite();
            public CompatibleFsPairs(FsComposite tgtFs, FsComposite defFs, params FsComposite[] fsList)
            {
                mTargetFs = tgtFs;
                mDefaultFs = defFs;
                mFsList.AddRange(fsList);
            }

            public FsComposite Check(FilingStatus fs, MfjType mfjType)
            {
                return Check(new FsComposite(fs, mfjType));
            }

            public FsComposite Check(FsComposite testFs)
            {
                // List.Contains uses FsComposite's Equals, so an unmarried test status matches
                // regardless of its MfjType.
                return mFsList.Contains(testFs) ? testFs : mDefaultFs;
            }
        }

        /// <summary>
        /// FsSingle, FsMfjIn and FsMfsIn carry the default enum value for each field their
        /// constructor does not set.
        /// </summary>
        private static FsComposite FsSingle = new FsComposite();
        private static FsComposite FsHoh = new FsComposite(FilingStatus.HeadOfHousehold);
        private static FsComposite FsMfjIn = new FsComposite(FilingStatus.MarriedFilingJoint);
        private static FsComposite FsMfsIn = new FsComposite(FilingStatus.MarriedFilingSeparate);
        private static FsComposite FsMfjOut = new FsComposite(FilingStatus.MarriedFilingJoint, MfjType.Out);
        private static FsComposite FsMfsOut = new FsComposite(FilingStatus.MarriedFilingSeparate, MfjType.Out);

        private static Dictionary<FsComposite, CompatibleFsPairs> FsPairs = new Dictionary<FsComposite, CompatibleFsPairs>();

        static TaxUtil()
        {
            // Each entry gives its key, then the same status, then the default for incompatible
            // statuses, then the allowed statuses. FsMfjIn allows only itself.
            FsPairs[FsSingle] = new CompatibleFsPairs(
                                                      FsSingle, FsHoh,
                                                      FsSingle, FsHoh, FsMfjOut, FsMfsOut);

            FsPairs[FsHoh] = new CompatibleFsPairs(FsHoh, FsHoh,
                                                   FsSingle, FsHoh, FsMfsIn, FsMfsOut, FsMfjOut);

            FsPairs[FsMfjIn] = new CompatibleFsPairs(FsMfjIn, FsMfjIn,
                                                     FsMfjIn);

            FsPairs[FsMfjOut] = new CompatibleFsPairs(FsMfjOut, FsHoh,
                                                      FsSingle, FsHoh, FsMfjOut, FsMfsOut);

            FsPairs[FsMfsIn] = new CompatibleFsPairs(FsMfsIn, FsHoh,
                                                     FsHoh, FsMfsIn);

            FsPairs[FsMfsOut] = new CompatibleFsPairs(FsMfsOut, FsHoh,
                                                      FsSingle, FsHoh, FsMfjOut, FsMfsOut);
        }
        
        /// <summary>
        /// p2Fs and p2MfjStatus will be modified.
        /// </summary>
        public static void GetCompatibleFilingStatus(FilingStatus p1Fs,
                                                     MfjType p1MfjStatus,
                                                     ref FilingStatus p2Fs,
                                                     ref MfjType p2MfjStatus)
        {
            // Determine filing status of p1.
            FsComposite p1Fsc = new FsComposite(p1Fs, p1MfjStatus);

            // Throws KeyNotFoundException when p1's status has no entry.
            CompatibleFsPairs fsp = FsPairs[p1Fsc];
            // Example: p1 is married filing separately with Out and p2 is married filing jointly
            // with In. The only jointly entry allowed is FsMfjOut, whose MfjType differs, so p2
            // receives FsHoh's status and MfjType.
            FsComposite p2Fsc = fsp.Check(p2Fs, p2MfjStatus);
            // A status that is kept passes p2's own MfjType back unchanged.
            p2Fs = p2Fsc.FilingStatus;
            p2MfjStatus = p2Fsc.MfjType;

        }

    }
}
