/*
 * Computes an earned income credit in three phases: a linear phase-in from StartPhaseIn up to
 * MaxCredit, a flat plateau, then a linear phase-out that reaches zero at the earned income cap
 * for the marital status. The breakpoints are derived from MaxCredit and the two rates rather than
 * stored. Filing statuses are mapped to marital status before the cap lookup.
 */
using System;
using System.Collections.Generic;
using west.tax.us;

namespace west.tax
{
    public class EarnedIncomeCreditFormula
    {
        public EarnedIncomeCreditFormula() { ; }

        /// <summary>
        /// This is the income at which phase-in reaches MaxCredit; for example, MaxCredit 500,
        /// PhaseInRate 0.5 and StartPhaseIn 0 give 1000.
        /// </summary>
        public decimal IncomeBase { get { return ( mMaxCredit / mPhaseInRate ) + mStartPhaseIn; } }
        /// <summary>
        /// Counts back from the cap so the credit falls to zero exactly at the cap. With a cap of
        /// 10000, MaxCredit 500 and PhaseOutRate 0.25, phase-out starts at 8000.
        /// </summary>
        public decimal StartPhaseOut( MaritalStatus s ) { return mEarnedIncomeCap[s] - ( mMaxCredit / mPhaseOutRate ); }
        public decimal StartPhaseOut( FilingStatus s ) 
            { return StartPhaseOut( FilingStatusToMaritalStatus[s] ); }

        private decimal mStartPhaseIn = 0.0M;
        public decimal StartPhaseIn
        {
            get { return mStartPhaseIn; }
            set { mStartPhaseIn = value; }
        }

        private decimal mMaxCredit = 0.0M;

        private Dictionary<MaritalStatus, decimal> mEarnedIncomeCap = new Dictionary<MaritalStatus, decimal>()
        {
            { MaritalStatus.Unmarried, 0.0M },
            { MaritalStatus.Married,   0.0M},
        };

        public Dictionary<MaritalStatus, decimal> EarnedIncomeCap { get { return mEarnedIncomeCap; } set { mEarnedIncomeCap = value; } }
        public decimal getEarnedIncomeCap( FilingStatus s ) { return EarnedIncomeCap[ FilingStatusToMaritalStatus[ s ] ]; }

        /// <summary>
        /// Gets or sets the maximum credit.
        /// </summary>
        /// <value>The amount that is the maximum credit allowed.</value>
        public decimal MaxCredit { get { return mMaxCredit; } set { mMaxCredit = value; } }

        private decimal mPhaseInRate = 1.0M;
        public decimal PhaseInRate { get { return mPhaseInRate; } set { mPhaseInRate = value; } }

        private decimal mPhaseOutRate = 1.0M;
        public decimal PhaseOutRate { get { return mPhaseOutRate; } set { mPhaseOutRate = value; } }

        /// <summary>
        /// Gets the earned income credit.
        /// </summary>
        /// <param name="amt">The income amount.</param>
        /// <param name="status">Status of the taxpayer.</param>
        /// <returns>The amount of the credit.</returns>
        public decimal GetCredit( decimal amt, MaritalStatus status )
        {
            decimal phaseOutStart = this.StartPhaseOut(status);
            // Continuing that example, income of 9000 yields 500 - 1000 × 0.25 = 250, and income
            // above 10000 yields 0. With the default caps of 0, any positive income yields 0.
            // Branches are checked in order, so the phase-in branch wins if phase-out starts below
            // IncomeBase.
            if ( amt < mStartPhaseIn || amt > this.EarnedIncomeCap[status] )
            {
                return 0.0M;
            }
            else if ( mStartPhaseIn <= amt && amt < this.IncomeBase )
            {
                return (amt - this.StartPhaseIn) * this.PhaseInRate;
            }
            else if ( this.IncomeBase <= amt && amt <= phaseOutStart )
            {
                return this.MaxCredit;
            }
            else if ( amt > phaseOutStart)
            {
                return this.MaxCredit - ( (amt-phaseOutStart) * this.PhaseOutRate );
            }
            return 0.0M;
        }

        public decimal GetCredit( decimal amt, FilingStatus status)
        {
            return GetCredit( amt, FilingStatusToMaritalStatus[status] );
        }

        /// <summary>
        /// Only MarriedFilingJoint maps to Married. A status missing from this map makes the lookup
        /// throw KeyNotFoundException.
        /// </summary>
        protected static Dictionary<FilingStatus, MaritalStatus> FilingStatusToMaritalStatus = new Dictionary<FilingStatus, MaritalStatus>()
        {
            { FilingStatus.HeadOfHousehold      , MaritalStatus.Unmarried },
            { FilingStatus.Single               , MaritalStatus.Unmarried },
            { FilingStatus.MarriedFilingJoint   , MaritalStatus.Married},
            { FilingStatus.SurvivingSpouse      , MaritalStatus.Unmarried },
            { FilingStatus.MarriedFilingSeparate, MaritalStatus.Unmarried},
        };
    }
}
