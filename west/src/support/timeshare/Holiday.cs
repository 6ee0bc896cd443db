/*
 * Models holidays as a name plus a delegate that returns the holiday's date for a given year. The
 * subclasses set that delegate for a fixed month and day, a Hebrew calendar date, an nth weekday
 * of a month, or an offset from another holiday, and getEaster supplies the date for Easter
 * itself.
 */
using System;
using System.Collections.Generic;

namespace west.support.timeshare
{
	public class Holiday
	{
		public string Name { get; set; }

		/// <summary>
		/// Null when only the name constructor is used.
		/// </summary>
		public DetermineDateDelegate getDate { get; set; }
		
		public delegate DateTime DetermineDateDelegate (int year);

		public Holiday (string n)
		{
			Name = n;
		}
		
		public Holiday (string n, DetermineDateDelegate d)
		{
			Name = n;
			getDate = d;
		}
		
		/// <summary>
		/// Finds the paschal full moon as a March day from the golden number and a century-adjusted
		/// epact, then moves on to the Sunday after it. For 2012: golden 17, epact 17, full moon
		/// March 38, offset 1, day 39, which rolls over to April 8.
		/// </summary>
		public static DateTime getEaster (int y)
		{
			//Computus
			int century = y / 100;
			int golden = y % 19;
			int epact = (century - 15) / 2 + 202 - 11 * golden;
			if (new List<int> (){21,24,25,27,28,29,30,31,32,34,35,38}.Contains(century))
				epact--;
			else if (new List<int> (){33,36,37,39,40}.Contains(century))
				epact = epact - 2;
			epact = epact % 30;
			int fullMoon = epact + 21;
			if (epact == 29)
				fullMoon--;
			if (epact == 28 && golden > 10)
				fullMoon--;
			int moonWeekday = (fullMoon - 19) % 7;
			int centuryCorrection = (40 - century) % 4;
			if (centuryCorrection == 3)
				centuryCorrection++;
			if (centuryCorrection > 1)
				centuryCorrection++;
			int yearInCentury = y % 100;
			int yearWeekday = (yearInCentury + yearInCentury / 4) % 7;
			int offset = (20 - moonWeekday - centuryCorrection - yearWeekday) % 7 + 1;
			int day = fullMoon + offset;
			int month;
			if (day > 31) {
				//Easter date is outside March, thus it falls in April.
				day -= 31;
				month = 4;
			} else {
				month = 3;
			}
			return new DateTime (y, month, day);
		}

		/// <summary>
		/// Holidays compare by name alone; the calendar's duplicate check on each per-date list
		/// relies on this.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (obj == null)
				return false;
			return Name.Equals ((obj as Holiday).Name);
		}
	}

	public class FixedHoliday :Holiday
	{
		public FixedHoliday (string n, int month, int day):
			base(n)
		{
			getDate = delegate(int year) {
				return new DateTime (year, month, day);
			};
		}
	}

	public class JewishHoliday : Holiday
	{
		private static System.Globalization.HebrewCalendar cal = new System.Globalization.HebrewCalendar ();

		/// <summary>
		/// A Gregorian year overlaps two Hebrew years, so each is tried in turn, using the leap
		/// month number when that Hebrew year is a leap year. The first date inside the Gregorian
		/// year wins; if none falls inside, the date from the last Hebrew year tried is returned.
		/// </summary>
		private static DateTime getGregorianDate (int hebrewCommonMonth, int hebrewLeapMonth, int hebrewDay, int gregorianYear)
		{
			DateTime start = new DateTime (gregorianYear, 1, 1);
			DateTime end = new DateTime (gregorianYear, 12, 31);
			int yc = cal.GetYear (start);
			int ye = cal.GetYear (end);
			DateTime d = new DateTime ();
			for (; yc<=ye; yc++) {
				int m = cal.IsLeapYear (yc)?hebrewLeapMonth:hebrewCommonMonth;
				d = cal.ToDateTime (yc, m, hebrewDay, 0, 0, 0, 0);
				if (start <= d && d <= end)
					break;
			}
			return d;
		}
		
		public JewishHoliday( string n, int hebrewMonth, int hebrewLeapMonth, int hebrewDay ):
			base(n)
		{
			getDate = delegate(int gregorianYear) {
				return getGregorianDate (hebrewMonth, hebrewLeapMonth, hebrewDay, gregorianYear);
			};
		}
	}

	public class FloatingHoliday : Holiday
	{
		public FloatingHoliday (string n, int month, DayOfWeek dow, int num):
			base(n)
		{
			//if num is negative it will be counted from end of month..(i.e., num=-1 means last monday)
			getDate = delegate(int year) {
				return TimeshareCalendar.NdayOfMonth (num, dow, month, year);
			};
		}
		
		//holidays that lie a fixed number of days apart from another holiday
		public FloatingHoliday (string n, int daysApart, Holiday other):
			base(n)
		{
			// daysApart counts from the other holiday's date in the same year, so -2 from Easter
			// gives the Friday before it.
			getDate = delegate(int year) {
				return other.getDate (year).AddDays (daysApart);
			};
		}
	}

}
