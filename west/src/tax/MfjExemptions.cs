/*
 * Presents two Exemptions objects as one combined set for a joint filing. Each count getter adds
 * the first object's value to the second's, so joint Personal is p1.Personal + p2.Personal. Each
 * setter writes only to the first object and leaves the second unchanged.
 */
using System;
using west.tax.us;

namespace west.tax
{
    [Serializable()]
    public class MfjExemptions : Exemptions
    {
        /// <summary>
        /// The first object is the target of every setter, and the first term of every combined
        /// count.
        /// </summary>
        private Exemptions mP1Exemptions;
        private Exemptions mP2Exemptions;

        public MfjExemptions(Exemptions p1Exemptions, Exemptions p2Exemptions)
        {
            mP1Exemptions = p1Exemptions;
            mP2Exemptions = p2Exemptions;
        }

        public override int Personal
        {
            get { return mP1Exemptions.Personal + mP2Exemptions.Personal; }
            // Setting a value changes only the first object, so reading it back gives the new
            // value plus the second object's count. For example, setting 2 while the second holds
            // 1 reads back 3.
            set { mP1Exemptions.Personal = value; }
        }

        public override int Special
        {
            get { return mP1Exemptions.Special + mP2Exemptions.Special; }
            set { mP1Exemptions.Special = value; }
        }

        public override int Spouse
        {
            get { return mP1Exemptions.Spouse + mP2Exemptions.Spouse; }
            set { mP1Exemptions.Spouse = value; }
        }

        public override int Dependent
        {
            get { return mP1Exemptions.Dependent + mP2Exemptions.Dependent; }
            set { mP1Exemptions.Dependent = value; }
        }

        public override int CccKids
        {
            get { return mP1Exemptions.CccKids + mP2Exemptions.CccKids; }
            set { mP1Exemptions.CccKids = value; }
        }

        public override int CtcKids
        {
            get { return mP1Exemptions.CtcKids + mP2Exemptions.CtcKids; }
            set { mP1Exemptions.CtcKids = value; }
        }

        public override int EicKids
        {
            get { return mP1Exemptions.EicKids + mP2Exemptions.EicKids; }
            set { mP1Exemptions.EicKids = value; }
        }

        public override int Total
        {
            // Total has no setter and is the sum of each object's own Total, not a sum of the
            // counts above.
            get { return mP1Exemptions.Total + mP2Exemptions.Total; }
        }

    }
}
