/*
 * Keeps one shared calendar with the holiday definitions selected by the options flags, plus a
 * cache from year to a map of date to the holidays on that date. A year's map is built the first
 * time any lookup touches that year. Setting options rebuilds the definitions and empties the
 * cache, so years already cached are recomputed with the new set.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace west.support.timeshare
{
	public class HolidayCalendar
	{
		#region singleton

		public static HolidayCalendar Instance
		{
			get
			{
				if (mInstance == null) {
					mInstance = new HolidayCalendar ();
				}
				return mInstance;
			}
		}
	
		#endregion
		
		#region public interface

		public HolidayFlag options
		{
			get { return mOptions; }
			set {
				mOptions = value;
				populateCollection ();
			}
		}

		public static bool IsHoliday (DateTime d)
		{
			// The key lookup uses the whole DateTime, and cached dates are at midnight, so a value
			// with a time of day never counts as a holiday.
			if (!Instance.mCache.ContainsKey (d.Year))
				populateCache (d.Year);
			return Instance.mCache [d.Year].ContainsKey (d);
		}
		
		/// <summary>
		/// For a holiday this returns the cached list itself, so changes made by the caller alter
		/// the cache; any other date gets a new empty list.
		/// </summary>
		public List<Holiday> this [ DateTime d ]
		{
			get {
				List<Holiday> retList = new List<Holiday> ();
				if (IsHoliday (d))
					retList = mCache [d.Year] [d];
				return retList;
			}
		}

		public static string getHolidayNames (DateTime d)
		{
			StringBuilder sb = new StringBuilder ();
			foreach (Holiday h in Instance[d])
				sb.AppendLine (h.Name);
			return sb.ToString ();
		}

		/// <summary>
		/// Dates every defined holiday in the fixed year 2012, whatever year is of interest.
		/// </summary>
		public string toString ()
		{
			StringBuilder sb = new StringBuilder ();
			foreach (Holiday h in mCollection)
                sb.AppendLine (string.Format ("{0} {1}", h.Name, h.getDate (2012).ToLongDateString ()));
			return sb.ToString ();
		}

		/// <summary>
		/// Gathers the cached holiday dates for each year from s.Year to e.Year, keeps those
		/// between s and e inclusive and sorts them ascending. The bounds keep their time of day,
		/// so an s at 10:00 drops a holiday on that same day.
		/// </summary>
		public static List<DateTime> getHolidaysFromInterval (DateTime s, DateTime e)
		{
			List<DateTime> l = new List<DateTime> ();
			List<DateTime> l2 = new List<DateTime> ();
			for (int y=s.Year; y<=e.Year; ++y)
				l.AddRange (getHolidaysInYear (y).Keys);
			foreach (DateTime d in l)
				if (s <= d && d <= e)
					l2.Add (d);
			l2.Sort ((DateTime a, DateTime b) => {
				return a.CompareTo (b);
			});
			return l2;
		}

		public static Dictionary<DateTime, List<Holiday>> getHolidaysInYear( int year )
		{
			if (!Instance.mCache.ContainsKey (year))
				populateCache (year);
			return Instance.mCache [year];
		}
		
		#endregion
		
		#region private 
		
		/// <summary>
		/// The Christian relative holidays hold the same Easter instance and derive their dates
		/// from it.
		/// </summary>
		public void populateCollection ()
		{
			mCollection.Clear ();
			mCache.Clear ();
			if ((mOptions & HolidayFlag.Federal) != 0) {
				mCollection.Add (new FixedHoliday ("New Year's Day", 1, 1));
				mCollection.Add (new FloatingHoliday ("MLK Day", 1, DayOfWeek.Monday, 3));
				mCollection.Add (new FloatingHoliday ("Presidents' Day", 2, DayOfWeek.Monday, 3));
				mCollection.Add (new FloatingHoliday ("Memorial Day", 5, DayOfWeek.Monday, -1));
				mCollection.Add (new FixedHoliday ("Independance Day", 7, 4));
				mCollection.Add (new FloatingHoliday ("Labor Day", 9, DayOfWeek.Monday, 1));
				mCollection.Add (new FloatingHoliday ("Columbus Day", 10, DayOfWeek.Monday, 2));
				mCollection.Add (new FixedHoliday ("Veterans' Day", 11, 11));
				mCollection.Add (new FloatingHoliday ("Thanksgiving Day", 11, DayOfWeek.Thursday, 4));
				mCollection.Add (new FixedHoliday ("Christmas Eve", 12, 24));
				mCollection.Add (new FixedHoliday ("Christmas Day", 12, 25));
			}
			if ((mOptions & HolidayFlag.Miscellaneous) != 0) {
				mCollection.Add (new FixedHoliday ("Valentine's Day", 2, 14));
				mCollection.Add (new FixedHoliday ("St. Patrick's Day", 3, 17));
				mCollection.Add (new FloatingHoliday ("Mothers Day", 5, DayOfWeek.Sunday, 2));
				mCollection.Add (new FloatingHoliday ("Fathers Day", 6, DayOfWeek.Sunday, 3));
				mCollection.Add (new FixedHoliday ("Halloween", 10, 31));
				mCollection.Add (new FixedHoliday ("New Year's Eve", 12, 31));
			}
			if ((mOptions & HolidayFlag.Christian) != 0) {
				Holiday easter = new Holiday ("Easter", Holiday.getEaster);
				mCollection.Add (easter);
				mCollection.Add (new FloatingHoliday ("Good Friday", -2, easter));
				mCollection.Add (new FloatingHoliday ("Palm Sunday", -7, easter));
				mCollection.Add (new FloatingHoliday ("Ash Wednesday", -46, easter));
			}
			if ((mOptions & HolidayFlag.Jewish) != 0) {
				mCollection.Add (new JewishHoliday ("Rosh Hashanah", 1, 1, 1));
				mCollection.Add (new JewishHoliday ("Yom Kippur", 1, 1, 10));
				mCollection.Add (new JewishHoliday ("Passover", 7, 8, 15));
				mCollection.Add (new JewishHoliday ("Chanukah", 3, 3, 25));
			}
		}

		/// <summary>
		/// Each holiday's date for the year becomes a key. Holidays sharing a date share one list,
		/// and a second holiday with an equal name is not added again.
		/// </summary>
		private static void populateCache (int year)
		{
			Instance.mCache [year] = new Dictionary<DateTime, List<Holiday>> ();
			foreach (Holiday h in Instance.mCollection) {
				DateTime d = h.getDate (year);
				if (!Instance.mCache [year].ContainsKey (d))
					Instance.mCache [year] [d] = new List<Holiday> ();
				List<Holiday> l = Instance.mCache [year] [d];
				if (!l.Contains (h))
					l.Add (h);
			}
		}
		
		#endregion
		
		#region private data 
		
		private static HolidayCalendar mInstance;
		private HolidayFlag mOptions = HolidayFlag.All;
		private List<Holiday> mCollection = new List<Holiday> ();
		private Dictionary<int, Dictionary<DateTime, List<Holiday>>> mCache = new Dictionary<int, Dictionary<DateTime, List<Holiday>>> ();
		
		private HolidayCalendar ()
		{
			populateCollection ();
		}
		
		#endregion

	}
}
