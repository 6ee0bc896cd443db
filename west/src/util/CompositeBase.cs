/*
 * Base for types that store figures per year or per month and show them for a target period.
 * Conversions delegate to PeriodicFigures, while rounding is applied here: decimal results to
 * whole units and double results to one decimal place, unless RoundFiguresToDollar is turned off.
 * With these defaults, figures are shown yearly and rounded; subclasses override either property
 * to change that.
 */
using System;

namespace west.util
{
    public class CompositeBase
    {
        public CompositeBase()
        {
        }
        /// <summary>
        /// Rounds the converted decimal to a whole number, after PeriodicFigures has also received
        /// the rounding flag.
        /// </summary>
        protected decimal display(decimal annualVal, TimePeriod target)
        {
            return Math.Round(PeriodicFigures.display(annualVal, target, RoundFiguresToDollar));
        }
        protected decimal display(decimal annualVal)
        {
            return Math.Round(PeriodicFigures.display(annualVal, TargetPeriod, RoundFiguresToDollar));
        }
        protected double display(double annualVal)
        {
            // Double results keep one decimal place, e.g. 1234.56 becomes 1234.6.
            return Math.Round(PeriodicFigures.display(annualVal, TargetPeriod, RoundFiguresToDollar), 1);
        }
        protected decimal displayMonthly(decimal monthlyVal)
        {
            return Math.Round(PeriodicFigures.displayMonthly(monthlyVal, TargetPeriod, RoundFiguresToDollar));
        }
        protected double displayMonthly(double monthlyVal)
        {
            return Math.Round(PeriodicFigures.displayMonthly(monthlyVal, TargetPeriod, RoundFiguresToDollar), 1);
        }
        /// <summary>
        /// Rounds without any period conversion. Math.Round on decimal rounds halves to even, so
        /// 2.5m becomes 2 and 3.5m becomes 4.
        /// </summary>
        protected decimal displayRaw(decimal val)
        {
            if (RoundFiguresToDollar == false)
                return val;
            else
                return Math.Round(val);
        }
        protected double displayRaw(double val)
        {
            if (RoundFiguresToDollar == false)
                return val;
            else
                return Math.Round(val, 1);
        }
        protected int display(int annualVal)
        {
            return PeriodicFigures.display(annualVal, TargetPeriod);
        }
        /// <summary>
        /// Converts a displayed figure back to its stored form for the target period, with no
        /// rounding applied here.
        /// </summary>
        protected decimal normalize(decimal displayVal)
        {
            return PeriodicFigures.normalize(displayVal, TargetPeriod);
        }
        protected double normalize(double displayVal)
        {
            return PeriodicFigures.normalize(displayVal, TargetPeriod);
        }
        protected decimal normalizeMonthly(decimal displayVal)
        {
            return PeriodicFigures.normalizeMonthly(displayVal, TargetPeriod);
        }
        protected double normalizeMonthly(double displayVal)
        {
            return PeriodicFigures.normalizeMonthly(displayVal, TargetPeriod);
        }
        protected int normalize(int displayVal)
        {
            return PeriodicFigures.normalize(displayVal, TargetPeriod);
        }
        /// <summary>
        /// The setter discards its value, so the base class always reports Yearly unless a subclass
        /// overrides this property.
        /// </summary>
        public virtual TimePeriod TargetPeriod
        {
            get { return TimePeriod.Yearly; }
            set { }
        }

        /// <summary>
        /// Defaults to rounding; returning false makes displayRaw pass values through unchanged.
        /// </summary>
        virtual protected bool RoundFiguresToDollar
        {
            get { return true; }
        }
    }
}
