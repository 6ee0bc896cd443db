/*
 * Represents a payment frequency as a number of periods per year and converts amounts between
 * per-period and yearly figures. A static constructor builds eight shared instances. Equality
 * compares the period count and the display text rather than references, so an instance with the
 * same two values, such as one read back by serialization, equals the shared one.
 */
using System;

namespace west
{

	/// <summary>
	/// Represents the general time periods. Of since these periods are
	/// used by individuals to specify time peroids per year, a convenient
	/// mechanism for converting a variety of time periods can be
	/// stored in a single storage medium.
	/// </summary>
	[Serializable()]
	public class TimePeriod
	{
		static TimePeriod ()
		{
			// A static constructor runs once, before any static member is first read, so none of
			// the named instances is ever null when used.
			Weekly = new TimePeriod(){PeriodsPerYear = 52, Display = "Weekly"};
			Bi_weekly = new TimePeriod(){PeriodsPerYear = 26, Display = "Bi-weekly"};
			Semi_monthly = new TimePeriod(){PeriodsPerYear = 24, Display = "Semi-monthly"};
			Monthly = new TimePeriod(){PeriodsPerYear = 12, Display = "Monthly"};
			Bi_monthly = new TimePeriod(){PeriodsPerYear = 6, Display = "Bi-monthly"};
			Quarterly = new TimePeriod(){PeriodsPerYear = 4, Display = "Quarterly"};
			Semi_annual = new TimePeriod(){PeriodsPerYear = 2, Display = "Semi-annual"};
			Yearly = new TimePeriod(){PeriodsPerYear = 1, Display = "Yearly"};
		}

		public static TimePeriod Weekly { get; private set; }
		public static TimePeriod Bi_weekly { get; private set; }
		public static TimePeriod Semi_monthly { get; private set; }
		public static TimePeriod Monthly { get; private set; }
		public static TimePeriod Bi_monthly { get; private set; }
		public static TimePeriod Quarterly { get; private set; }
		public static TimePeriod Semi_annual { get; private set; }
		public static TimePeriod Yearly { get; private set; }

		public int PeriodsPerYear { get; private set; }
		public string Display { get; private set; }	// for UI

		/// <summary>
		/// Turns a per-period amount into a yearly one: 100 per month with 12 periods gives 1200.
		/// </summary>
		public decimal Normalize(decimal amount) {
			return amount * PeriodsPerYear;
		}
		/// <summary>
		/// Turns a yearly amount back into a per-period one: 1200 over 12 periods gives 100. An
		/// instance left with zero periods per year makes this decimal division throw
		/// DivideByZeroException.
		/// </summary>
		public decimal Denormalize(decimal amount) {
			return amount / PeriodsPerYear;
		}

		public override string ToString()
		{
			if(!string.IsNullOrEmpty(Display))
				return Display;
			return base.ToString();
		}

		public override int GetHashCode()
		{
			// Uses the same two fields as Equals, so equal instances always produce equal hash
			// codes.
			return PeriodsPerYear ^ (Display == null ? 0 : Display.GetHashCode());
		}

		/// <summary>
		/// Equals is overridden together with GetHashCode, so two equal instances hash alike in
		/// dictionaries.
		/// </summary>
		public override bool Equals(object other)
		{
			if(other == null || !(other is TimePeriod))
				return false;
			return Equals(other as TimePeriod);
		}

		public bool Equals(TimePeriod other)
		{
			if(object.ReferenceEquals(other, null))
				return false;
			return (Display == other.Display && PeriodsPerYear == other.PeriodsPerYear);
		}

		public static bool operator !=(TimePeriod a, TimePeriod b)
		{
			return !(a == b);
		}

		/// <summary>
		/// A null left side is checked with ReferenceEquals, so null == null is true. Using ==
		/// there would call this operator again and recurse. A null right side is handled by
		/// Equals(TimePeriod).
		/// </summary>
		public static bool operator ==(TimePeriod a, TimePeriod b) 
		{
			if(object.ReferenceEquals(a, null))
				return object.ReferenceEquals(b, null);
			return (a.Equals(b));
		}
	}
	
	/// <summary>
	/// Pairs a period with a list position. For example, ToString gives "Monthly (12)" for the
	/// monthly instance.
	/// </summary>
	public class TimePeriodWrapper
	{
		private readonly TimePeriod _timePeriod;
		
		public TimePeriodWrapper(TimePeriod p, int i)
		{
			this._timePeriod = p;
			Index = i;
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", this._timePeriod.ToString(), this._timePeriod.PeriodsPerYear);
		}
		
		public TimePeriod Period {
			get {
				return _timePeriod;
			}
		}

		public int Index {get; private set;}
	}
}
