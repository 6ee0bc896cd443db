/*
 * Timeshare-schedule helpers. A fixed table converts a SantaClaraTimeshareOption into a fraction
 * of the year, and TimeshareAppointment describes a possibly repeating block of time measured in
 * minutes. TimeshareCalendar provides Gregorian date arithmetic and builders for common visitation
 * arrangements. The builders find the first matching weekday with the month and weekday helpers,
 * then return weekly or daily TimeshareAppointment series that run to a month end or year end.
 * Friday appears in both the weekend and the weekday day lists.
 */
using System.Globalization;
using System;
using System.Collections.Generic;


namespace west.support.timeshare
{
    public class Timeshare
    {
        /// <summary>
        /// Indexed by the integer value of SantaClaraTimeshareOption, so entries must stay in the
        /// enum's order; each value is a count of days.
        /// </summary>
        public static decimal[] SantaClaraOptionDays = new decimal[] {
            // NC only TS% does not display option here, same as regular/plus
            0.00M,  // NC
            24,  // same as regular/plus
            36,  // I
            48,  // II
            50,  // San 1/2R
            52,  // San 1/2+
            67,  // San 2/3R
            69,  // San 2/3+
            67,  // San R
            72,  // San +
            78,  // San 4/3R
            104, // San 4/3+
            78,  // San 3/4R
            77,  // San 3/4P (the only difference with 3/4+ is that in 14 years consecuitive holidays are split in 3/4+, and not in 3/4R)
            75,  // San 5/4R
            82,  // San 5/4+
            104, // San 8/4R
            130, // San E
            103, // NC/S R.
            104, // NC/S +
            156, // NC EOW
            56,  //drop 1
            84,  //drop 2
            52,  //drop 3
            78  //drop 4

        };

        public static decimal GetSantaClaraTimeshare(SantaClaraTimeshareOption opt)
        {
            // Divides the option's day count by 365, so an entry of 73 would give 0.2; an option
            // value outside the table throws IndexOutOfRangeException.
            return SantaClaraOptionDays[(int)opt]/365.0M;
        }
    }

    public class TimeshareAppointment
    {
        public enum RepeatMode
        {
            None,
            Daily,
            Weekly,
            Monthly,
            Yearly
        }

        private RepeatMode mRepeat;
        /// <summary>
        /// Start and end both default to the moment the object is constructed.
        /// </summary>
        private DateTime mDate = DateTime.Now;
        private DateTime mEnd = DateTime.Now;
        /// <summary>
        /// Duration in minutes; the default of 360 is 6 hours.
        /// </summary>
        private decimal mTime = 360;
        private int mRepeatInterval = 1;

        public TimeshareAppointment()
        { }

        public TimeshareAppointment(DateTime start)
        {
            mDate = start;
        }

        public TimeshareAppointment(DateTime start, DateTime end)
        {
            mDate = start;
            mEnd = end;
        }

        public DateTime Date
        {
            get { return mDate; }
            set { mDate = value; }
        }

        public DateTime End
        {
            get { return mEnd; }
            set { mEnd = value; }
        }

        public decimal Time
        {
            get { return mTime; }
            set { mTime = value; }
        }

        public decimal Hours
        {
            get { return mTime / 60; }
            // The setter truncates to whole minutes: 1.51 hours is 90.6 minutes and is stored as
            // 90.
            set { mTime = (int)(60 * value); }
        }

        public int RepeatInterval
        {
            get { return mRepeatInterval; }
            set { mRepeatInterval = value; }
        }

        public RepeatMode Repeat
        {
            get { return mRepeat; }
            set { mRepeat = value; }
        }


    }

    public class TimeshareCalendar
    {
        /// <summary>
        /// Friday, Saturday and Sunday. CreateMonthWeekendsArrangement iterates this list, and
        /// FirstWeekendDayOfMonth and FirstWeekendDayFollowing test dates against it.
        /// </summary>
        public static List<DayOfWeek> WeekendDaysOfWeek =
            new List<DayOfWeek>(new DayOfWeek[] {
               DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday
            });

        public static List<DayOfWeek> WeekDaysOfWeek =
            new List<DayOfWeek>(new DayOfWeek[] {
                DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday
            });

        private static GregorianCalendar mCal = new GregorianCalendar();

        /// <summary>
        /// n is 1-based and -1 selects the last occurrence. Example: n = 2 with Monday gives the
        /// month's second Monday; an n of 0, or one past the last occurrence, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime NdayOfMonth(int n, DayOfWeek dow,
                                           int month, int year)
        {
            List<DateTime> dows = DOWsInMonth(dow, month, year);
            n = (n == -1) ? dows.Count - 1 : n - 1;
            return dows[n];
        }

        public static IEnumerable<DateTime> AllDatesInMonth(int year, int month)
        {
            int days = DateTime.DaysInMonth(year, month);
            for (int day = 1; day <= days; day++)
            {
                yield return new DateTime(year, month, day);
            }
        }


        public static List<DateTime> DOWsInMonth(DayOfWeek dow, int month, int year)
        {
            List<DateTime> dowsInMonth = new List<DateTime>();

            // Starts at the month's first dow and steps forward a week until the month changes,
            // giving four or five dates.
            for (DateTime curDate = FirstDayOfMonth(
                                      new DateTime(year, month, 1), dow); curDate.Month == month;
                 curDate = curDate.AddDays(7d))
            {
                dowsInMonth.Add(curDate);
            }
            return dowsInMonth;
        }

        public static DateTime FirstDayOfMonth(DateTime m)
        {
            return new DateTime(m.Year, m.Month, 1);
        }

        public static DateTime FirstDayOfWeek(DateTime m)
        {
            // Walks back one day at a time to the Sunday that starts the week, but never past the
            // 1st. Example: if the 1st is a Monday, Wednesday the 3rd gives the 1st and Thursday
            // the 11th gives Sunday the 7th.
            if (m.DayOfWeek == DayOfWeek.Sunday || m == FirstDayOfMonth(m))
            {
                return m;
            }
            return FirstDayOfWeek(new DateTime(m.Year, m.Month, m.Day - 1));
        }

        public static DateTime LastDayOfWeek(DateTime m)
        {
            // Forward counterpart of FirstDayOfWeek: stops on a Saturday or on the month's last
            // day.
            if (m.DayOfWeek == DayOfWeek.Saturday || m == LastDayOfMonth(m))
            {
                return m;
            }
            return LastDayOfWeek(new DateTime(m.Year, m.Month, m.Day + 1));
        }

        public static DateTime FirstDayOfMonth(DateTime m, DayOfWeek dow)
        {
            DateTime d = FirstDayOfMonth(m);
            // FirstDayFollowing never returns its starting date, so the 1st is tested here first.
            return (d.DayOfWeek == dow) ? d : FirstDayFollowing(d, dow);
        }

        public static DateTime FirstWeekendDayOfMonth(DateTime m)
        {
            DateTime fd = FirstDayOfMonth(m);
            // Skips Friday, Saturday and Sunday, so the result is the first Monday to Thursday
            // date on or after the 1st.
            while (true == WeekendDaysOfWeek.Contains(fd.DayOfWeek))
            {
                fd = fd.AddDays(1);
            }
            return fd;
        }

        public static DateTime LastDayOfMonth(DateTime m)
        {
            // Adds the month's day count minus one to the 1st; for a leap-year February, 28 days
            // after the 1st gives the 29th.
            return mCal.AddDays(FirstDayOfMonth(m), mCal.GetDaysInMonth(m.Year, m.Month) - 1);
        }

        public static DateTime LastDayOfMonth(DateTime m, DayOfWeek dow)
        {
            DateTime d = LastDayOfMonth(m);
            // Last occurrence of dow in the month, found by stepping back from the last day.
            return (d.DayOfWeek == dow) ? d : FirstDayPreceeding(d, dow);
        }

        public static DateTime FirstDayFollowing(DateTime m, DayOfWeek dow)
        {
            DateTime curDate = m;
            // The first loop moves off m when it already falls on dow, so the result is always
            // strictly after m, 1 to 7 days later: a Friday gives the next Friday.
            while (GetDayOfWeek(curDate) == dow)
            {
                curDate = mCal.AddDays(curDate, 1);
            }
            while (GetDayOfWeek(curDate) != dow)
            {
                curDate = mCal.AddDays(curDate, 1);
            }
            return curDate;
        }

        public static DateTime FirstDayPreceeding(DateTime m, DayOfWeek dow)
        {
            DateTime curDate = m;
            // Mirror of FirstDayFollowing: the result is always 1 to 7 days before m.
            while (GetDayOfWeek(curDate) == dow)
            {
                curDate = mCal.AddDays(curDate, -1);
            }
            while (GetDayOfWeek(curDate) != dow)
            {
                curDate = mCal.AddDays(curDate, -1);
            }
            return curDate;
        }

        public static DateTime FirstWeekendDayFollowing(DateTime d)
        {
            // Starts from the next day, so d itself is never returned even when it falls on a
            // weekend.
            d = d.AddDays(1);
            while (!WeekendDaysOfWeek.Contains(d.DayOfWeek))
            {
                d = d.AddDays(1);
            }
            return d;
        }

        public static DayOfWeek GetDayOfWeek(DateTime d)
        {
            return mCal.GetDayOfWeek(d);
        }

        public static List<TimeshareAppointment> CreateMonthWeekendsArrangement(
                                                     DateTime m, int interval)
        {
            List<TimeshareAppointment> appts = new List<TimeshareAppointment>();
            // Friday gets 6, Saturday 24 and Sunday 18 hours, 48 hours per weekend.
            Dictionary<DayOfWeek, int> weekendHours = new Dictionary<DayOfWeek, int>()
            {
                { DayOfWeek.Friday, 6 },
                { DayOfWeek.Saturday, 24 },
                { DayOfWeek.Sunday, 18 }
            };
            DateTime curDate = new DateTime();

            DateTime lastDay = LastDayOfMonth(m);

            foreach (DayOfWeek dow in WeekendDaysOfWeek)
            {
                curDate = NdayOfMonth(1, dow, m.Month, m.Year);
                // Each weekend day becomes one weekly series running from its first occurrence in
                // the month to the month's last day.
                appts.Add(new TimeshareAppointment(curDate, lastDay)
                {
                    Repeat = TimeshareAppointment.RepeatMode.Weekly,
                    Hours = (decimal)weekendHours[curDate.DayOfWeek],
                    RepeatInterval = interval
                });
            }
            return appts;
        }

        public static List<TimeshareAppointment> CreateMonthWeekdaysArrangement(
                                                     DateTime m, int interval)
        {
            List<TimeshareAppointment> appts = new List<TimeshareAppointment>();
            DateTime lastDay = LastDayOfMonth(m);

            // Monday through Friday each get their own weekly series of full 24-hour days.
            foreach (DayOfWeek dow in new DayOfWeek[] {
                DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday
            })
            {
                DateTime fd = FirstDayOfMonth(m, dow);
                TimeshareAppointment tsa = new TimeshareAppointment(fd, lastDay);
                tsa.Repeat = TimeshareAppointment.RepeatMode.Weekly;
                tsa.RepeatInterval = interval;
                tsa.Hours = 24;
                appts.Add(tsa);
            }
            return appts;
        }

        public static List<TimeshareAppointment> CreateMonthDaysArrangement(
                        DateTime m, int interval)
        {
            List<TimeshareAppointment> appts = new List<TimeshareAppointment>();
            DateTime firstDay = FirstDayOfMonth(m);
            DateTime lastDay = LastDayOfMonth(m);
            // A single daily series covers the whole month, from the 1st to its last day.
            TimeshareAppointment tsa = new TimeshareAppointment(firstDay, lastDay);
            tsa.Repeat = TimeshareAppointment.RepeatMode.Daily;
            tsa.RepeatInterval = interval;
            tsa.Hours = 24;
            appts.Add(tsa);

            return appts;
        }

        public static List<TimeshareAppointment> CreateYearWeekendsArrangement(DateTime m, int interval)
        {
            List<TimeshareAppointment> appts = new List<TimeshareAppointment>();
            DateTime firstDay, lastDay;
            DateTime fr;
            // Only m's year is used. The Friday series runs from January's first Friday to the
            // year's last Friday, which is found by starting from December 31.
            firstDay = TimeshareCalendar.FirstDayOfMonth(new DateTime(m.Year, 1, 1),
                                                         DayOfWeek.Friday);
            lastDay = new DateTime(m.Year, 12, 31);
            if (TimeshareCalendar.GetDayOfWeek(lastDay) != DayOfWeek.Friday)
            {
                lastDay = TimeshareCalendar.FirstDayPreceeding(lastDay, DayOfWeek.Friday);
            }
            TimeshareAppointment tsa = new TimeshareAppointment(firstDay, lastDay);
            tsa.Repeat = TimeshareAppointment.RepeatMode.Weekly;
            tsa.RepeatInterval = interval;
            tsa.Hours = 6;
            appts.Add(tsa);
            // The Saturday and Sunday series start one and two days after January's first Friday.
            // They end on the Saturday or Sunday after the last Friday, so those end dates can
            // fall in the next year: a last Friday of December 31 gives a Saturday end of January
            // 1.
            fr = TimeshareCalendar.FirstDayFollowing(
                    FirstDayOfMonth(new DateTime(m.Year, 1, 1),
                                    DayOfWeek.Friday),
                             DayOfWeek.Saturday);
            TimeshareAppointment tsa2 = new TimeshareAppointment(fr, TimeshareCalendar.FirstDayFollowing(lastDay, DayOfWeek.Saturday));
            tsa2.Repeat = TimeshareAppointment.RepeatMode.Weekly;
            tsa2.RepeatInterval = interval;
            tsa2.Hours = 24;
            appts.Add(tsa2);
            fr = TimeshareCalendar.FirstDayFollowing(
                    FirstDayOfMonth(new DateTime(m.Year, 1, 1),
                                    DayOfWeek.Friday),
                             DayOfWeek.Sunday);
            TimeshareAppointment tsa3 = new TimeshareAppointment(fr, TimeshareCalendar.FirstDayFollowing(lastDay, DayOfWeek.Sunday));
            tsa3.Repeat = TimeshareAppointment.RepeatMode.Weekly;
            tsa3.RepeatInterval = interval;
            tsa3.Hours = 18;
            appts.Add(tsa3);
            return appts;
        }
    }
}
