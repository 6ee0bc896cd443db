using west.tax.us;
using west.support.timeshare;
using System;

namespace west.tax
{
    /// <summary>
    /// Provides generalized methods for determining tax credit values for both tax credits and EIC.
    /// </summary>
    public class CreditFormula
    {
        protected decimal mbracketSize;

        public CreditFormula() { }

        /// <summary>
        /// Income base is the income at which the credit reaches its maximum; the maximum is
        /// derived from the rates and never stored.
        /// </summary>
        public CreditFormula( decimal startPhaseIn, decimal phaseInRate, decimal incomeBase, decimal startPhaseOut, decimal phaseOutRate )
        {
            this.mStartPhaseIn = startPhaseIn;
            this.mPhaseInRate = phaseInRate;
            this.mIncomeBase = incomeBase;
            this.mStartPhaseOut = startPhaseOut;
            this.mPhaseOutRate = phaseOutRate;
        }

        /// <summary>
        /// MaxValue means there is no ceiling. PhasedOutAt then returns MaxValue only when the
        /// phase-out start is also unset.
        /// </summary>
        protected decimal mIncomeBase = decimal.MaxValue;
        protected decimal mStartPhaseOut = decimal.MaxValue;
        protected decimal mStartPhaseIn;
        protected decimal mPhaseInRate;
        protected decimal mPhaseOutRate;
        protected decimal mAdjustmentRate = 1M;

        public decimal StartPhaseIn { get { return mStartPhaseIn; } set { mStartPhaseIn = value; } }
        public decimal PhaseInRate { get { return mPhaseInRate; } set { mPhaseInRate = value; } }
        public decimal IncomeBase { get { return mIncomeBase; } set { mIncomeBase = value; } }
        public decimal StartPhaseOut { get { return mStartPhaseOut; } set { mStartPhaseOut = value; } }
        public decimal PhaseOutRate { get { return mPhaseOutRate; } set { mPhaseOutRate = value; } }
        public decimal AdjustmentRate { get { return mAdjustmentRate; } set { mAdjustmentRate= value; } }
        public decimal BracketSize { get { return mbracketSize; } set { mbracketSize = value; } }

        /// <summary>
        /// Gets the maximum credit allowed by this formula.
        /// </summary>
        public decimal MaxCredit
        {
            get
            {
                return getMaxCredit( true );
            }
        }
        /// <summary>
        /// Maximum = (income base − phase-in start) × phase-in rate × adjustment. With base 10000,
        /// start 0 and rate 0.34 it is 3400.
        /// </summary>
        private decimal getMaxCredit(bool round)
        {
            decimal max = (IncomeBase - StartPhaseIn) * PhaseInRate * AdjustmentRate;
            if ( round )
            {
                return Math.Round( max, 0 ); // always round to whole
            }
            return max; // no rounding for you!
        }

        /// <summary>
        /// The point at which the credit falls to zero due to PhaseOut.
        /// </summary>
        public decimal PhasedOutAt { get { return GetPhasedOutAt( 0.0M ); } }

        /// <summary>
        /// Gets the amount of income at which the credit phases out.
        /// </summary>
        /// <param name="phaseOutStartAdjustment"></param>
        /// <returns></returns>
        public decimal GetPhasedOutAt( decimal phaseOutStartAdjustment )
        {
            // Otherwise the end of phase-out is the start plus the time needed to consume the
            // maximum. With start 18000, maximum 3400 and rate 0.2 this is 35000. A phase-out rate
            // of zero throws here.
            if ( this.MaxCredit == decimal.MaxValue || this.StartPhaseOut == decimal.MaxValue )
            {
                return decimal.MaxValue;
            }
            return this.StartPhaseOut + phaseOutStartAdjustment + ( getMaxCredit( false ) / this.PhaseOutRate / this.AdjustmentRate );
        }

        public decimal GetCredit( decimal amt )
        {
            return GetCredit( amt, 0.0M );
        }

        /// <summary>
        /// Gets the value of the credit rounded to a whole number.
        /// </summary>
        /// <param name="amt"></param>
        /// <returns></returns>
        public decimal GetRoundedCredit( decimal amt )
        {
            return Math.Round( GetCredit( amt, 0.0M ) );
        }

        /// <summary>
        /// Replaces an amount with the midpoint of its bracket. With size 50, an amount of 120
        /// falls in 101–150, giving 125.5. Amounts or brackets outside the phase range are returned
        /// unchanged. A bracket holding the income base yields the base itself, so the maximum is
        /// reached.
        /// </summary>
        public decimal getBracketAverage(decimal amt)
        {
            decimal hi = ( Math.Ceiling( amt / this.BracketSize ) * this.BracketSize );
            decimal lo = (( hi - this.BracketSize) + 1);
            decimal avg = ( hi + lo) / 2.0M;
            if( amt < this.StartPhaseIn || amt > this.PhasedOutAt
             || lo < this.StartPhaseIn  || hi > this.PhasedOutAt )
            {
                return amt;
            }
            if( lo <= this.IncomeBase && this.IncomeBase <= hi )
            {
                return this.IncomeBase;
            }
            return avg;
        }

        /// <summary>
        /// Determines the phased in credit multiplied by the phase out rate.
        /// </summary>
        /// <param name="amt">The amount to get the credit for</param>
        /// <param name="phaseOutStartAdjustment">If adjusting the point at which phaseout is happening, this is the amount to which to adjust the phase out by.</param>
        /// <returns>The amount of credit.</returns>
        public decimal GetCredit( decimal amt, decimal phaseOutStartAdjustment )
        {
            // Bracket averaging applies only with a positive bracket size; zero means exact
            // amounts.
            if ( this.BracketSize > 0 )
            {
                amt = getBracketAverage( amt );
            }

            // determine phase out modifications...
            decimal phasedOutAt = GetPhasedOutAt( phaseOutStartAdjustment);
            decimal phaseOutStart = this.StartPhaseOut + phaseOutStartAdjustment ;

            // Zero below the phase-in start and at or above the full phase-out point.
            if(amt < this.StartPhaseIn || amt >= phasedOutAt)
            {
                return 0.0M;
            }
            // Phase-out is checked before the plateau, so at exactly the start it returns the
            // unreduced maximum.
            if ( amt >= phaseOutStart ) // phase out
            {
                return getMaxCredit( false ) - ( ( amt - phaseOutStart ) * this.PhaseOutRate * this.AdjustmentRate );
            }
            if ( amt >= this.IncomeBase && amt <= phaseOutStart ) // max
            {
                return getMaxCredit( false );
            }
            return ( amt - this.StartPhaseIn ) * this.PhaseInRate * this.AdjustmentRate;
        }
    }
}
