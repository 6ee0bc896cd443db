using System;
using System.Collections.Generic;
using System.Globalization;
using DDay.iCal;
using DDay.iCal.Serialization.iCalendar;
using west;

namespace west.support.timeshare
{
  /// <summary>
  /// The basic unit of a 'Time on Property' agreement.  This unit is designed to hold a set
  /// number of hours per day over a given interval of time.  By default, this interval of time is
  /// one year from the TimeshareSchedule's initialization date.
  /// 
  /// Once a timeshare schedule has been established, fees for ownership and product costs can be applied
  /// by a timeshare estimator.
  /// </summary>
  [Serializable(),DMSerialization(Ref=true)]
  public class TimeshareSchedule
  {
    //--SETTINGS-------------------------------
    protected Guid mId = Guid.NewGuid();
    /// <summary>
    /// Default hours applied by SetAppointment(d) and by holiday helpers; weekday and weekend
    /// helpers use their own fixed hours instead.
    /// </summary>
    protected decimal mHoursPerDay = 24;
    /// <summary>
    /// Keys are dates and values are minutes, not hours. Keys are stored as given, so a date with a
    /// time part is a separate key from the same day at midnight.
    /// </summary>
    protected Dictionary<DateTime, decimal> mDailyTime = new Dictionary<DateTime, decimal>();
    protected DateTime mStartDate = DateTime.Today;
    protected string mName = "Timeshare schedule";
    //-----------------------------------------
    
    /// <summary>
    /// Basic Constructor
    /// </summary>
    public TimeshareSchedule()
    {
    }
    
    public override string ToString()
    {
      return Name;
    }

    #region Accessors
    
    /// <summary>
    /// An internally assigned id for the schedule.
    /// </summary>
    [DMSerialization()]
    public string Id
    {
      get 
      {
        return mId.ToString();
      }
      set
      {
        //DANGER: This vertion of serialization will void any other use of the id.
        mId = new Guid(value);
      }
    }

    /// <summary>
    /// The user defined name of the schedule.
    /// </summary>
    [DMSerialization()]
    public string Name
    {
      get
      {
        return mName;
      }
      set
      {
        mName = value;
      }
    }
    
    /// <summary>
    /// A key/value pair of DateTimes/decimals, where the key is a date in which the timeshare is utilized,
    /// and the value is the number of minutes to be used by the product.
    /// </summary>
    [DMSerialization()]
    public Dictionary<DateTime, decimal> DailyTime
    {
      get
      {
        return mDailyTime;
      }
    }
    
    /// <summary>
    /// The first date in the schedule.
    /// </summary>
    [DMSerialization()]
    public DateTime StartDate
    {
      get
      {
        return mStartDate;
      }
      set
      {
        mStartDate = value;
      }
    }
    
    /// <summary>
    /// The last date in the schedule.  This is set by default to one year from the start date, less one day.
    /// </summary>
    public DateTime EndDate
    {
      get
      {
        // With a start of 2024-03-01 this gives 2025-02-28, so the schedule spans exactly one year
        // inclusive.
        return mStartDate.AddYears(1) - new TimeSpan(1, 0, 0, 0);
      }
    }
    
    /// <summary>
    ///  The ratio between the total hours, and the total possible hours in the schedule.
    /// </summary>
    public decimal TotalVisitTime
    {
      get
      {
        // A fraction from 0 to 1, not hours. 2190 visit hours over 8760 potential hours gives
        // 0.25.
        return TotalVisitHours/TotalPotenialHours;
      }
    }
    
    /// <summary>
    ///  The total time a timeshare can be utilized, based on the number of hours on a given day.
    /// </summary>
    public decimal TotalPotenialHours
    {
      get
      {
        // Adding a day back to EndDate makes the span inclusive: 365 days gives 8760 hours, or
        // 8784 across a leap day. HoursPerDay plays no part here.
        return  (decimal) (EndDate.AddDays(1).Date - StartDate.Date).TotalHours;
      }
    }
    
    /// <summary>
    ///  The number of hours each day (the default) as applied to this time schedule
    /// </summary>
    public decimal HoursPerDay
    {
      get
      {
        return mHoursPerDay;
      }
      set
      {
        mHoursPerDay = value;
      }
    }
    
    public int UniqueDays
    {
      get
      {
        int result = 0;
        foreach (DateTime d in DailyTime.Keys)
        {
          // Entries outside StartDate..EndDate stay in the dictionary but are not counted, so
          // moving StartDate changes this count without removing any data.
          result += (StartDate <= d && d <= EndDate)? 1 : 0;
        } 
        return result;
      }
    }
    
    private bool isInSchedule (DateTime d)
    {
      return d >= this.StartDate && d <= this.EndDate;
    }
    
    public decimal TotalVisitHours
    {
      get
      {
        decimal result = 0.0M;
        foreach (KeyValuePair<DateTime, decimal> kvp in mDailyTime)
        {
          // Stored values are minutes, so 90 contributes 1.5 hours. Out-of-range keys contribute
          // nothing.
          result += isInSchedule(kvp.Key)? kvp.Value/60.0M : 0;
        }
        return result;
      }
    }
    #endregion
    
    #region Appointments
    
    /// <summary>
    /// Adds multiple appointments to the time share schedule.  Each appointment 
    /// is a set number of minutes within a range of dates.  
    /// A daily, weekly, monthly, or yearly 
    /// interval may be used to repeat appointments in a given date range.  By default, there is no
    /// repitition.
    /// </summary>
    /// <param name="app">
    /// The appointment holding the first date, the last date, the time and the repetition to apply.
    /// </param>
    public void AddAppointment(TimeshareAppointment app)
    {
      GregorianCalendar cal = new GregorianCalendar();
      DateTime tempDate = app.Date;
      // With a None repeat the loop returns after one write. If app.Date is after app.End nothing
      // is written at all.
      while (tempDate <= app.End)
      {
        // Overwrites whatever is already on the day, including writing zero over an existing
        // entry.
        SetAppointmentUsingMinutes(tempDate, app.Time);
        switch (app.Repeat)
        {
          case TimeshareAppointment.RepeatMode.None:
            return;
          case TimeshareAppointment.RepeatMode.Daily:
            // A RepeatInterval below 1 never moves tempDate forward, or moves it backward, so the
            // loop does not end for the repeating modes.
            tempDate = cal.AddDays(tempDate, app.RepeatInterval);
            break;
          case TimeshareAppointment.RepeatMode.Weekly:
            tempDate = cal.AddWeeks(tempDate, app.RepeatInterval);
            break;
          case TimeshareAppointment.RepeatMode.Monthly:
            // Calendar month addition clamps to the month's last day, so a 31st start drifts to
            // the 30th or 28th and stays there.
            tempDate = cal.AddMonths(tempDate, app.RepeatInterval);
            break;
          case TimeshareAppointment.RepeatMode.Yearly:
            tempDate = cal.AddYears(tempDate, app.RepeatInterval);
            break;
        }
      }
    }
    
    /// <summary>
    /// Bulk add of timeshare appointments to a schedule.
    /// </summary>
    public void AddAppointments(List<TimeshareAppointment> appts)
    {
      foreach (TimeshareAppointment app in appts)
      {
        AddAppointment(app);
      }
    }
    
    /// <summary>
    /// Sets the total number of hours for a given DateTime
    /// </summary>
    /// <param name="d">
    /// The daily DateTime (time component is ignored).
    /// </param>
    /// <param name="hours">
    /// The number of hours the timeshare will be utilized on the given date.
    /// </param>
    public void SetAppointment (DateTime d, decimal hours)
    {
      // Hours are converted to minutes here because the dictionary stores minutes: 1.5 hours
      // becomes 90.
      SetAppointmentUsingMinutes(d, hours * 60.0M);
    }
    
    /// <summary>
    /// Sets the total number of hours for a given DateTime, using the TimeshareSchedule's HoursPerDay setting.
    /// </summary>
    /// <param name="d">
    /// The daily DateTime (time component is ignored).
    /// </param>
    public void SetAppointment (DateTime d)
    {
      SetAppointment(d, mHoursPerDay);
    }
    
    /// <summary>
    /// Bulk set appointments for a given list of dates.
    /// </summary>
    /// <param name="dates">
    /// The dates to set appointment hours.
    /// </param>
    /// <param name="hours">
    /// The number of hours on each date to set.
    /// </param>
    public void SetAppointments (List<DateTime> dates, decimal hours)
    {
      foreach (DateTime d in dates)
      {
        SetAppointment(d, hours);
      }
    }
    
    /// <summary>
    /// Sets the total number of minutes for a given DateTime
    /// </summary>
    /// <param name="d">
    /// The daily DateTime (time component is ignored).
    /// </param>
    /// <param name="minutes">
    /// The number of minutes the timeshare will be utilized on the given date.
    /// </param>
    public void SetAppointmentUsingMinutes (DateTime d, decimal minutes)
    {
      //If a time has been declared, or if a renewal has been forced then adjust the entry in the schedule.
      if (mDailyTime.ContainsKey(d) || minutes != 0)
      {
        // A zero for a day with no entry is skipped so no empty keys are created. A zero for an
        // existing day is stored rather than removed, which lets a copy blank out a day.
        mDailyTime[d] = minutes;
      }
    }
    #endregion
    
    #region Daily recurrences
    
    /// <summary>
    /// This method allows the timeshare schedule to be set during weekdays only.
    /// Use of this function supersedes Weekends.
    /// </summary>
    /// <param name="start">
    /// Start of the range to evaluate.
    /// </param>
    /// <param name="end">
    /// End of the range to evaluate.
    /// </param>
    /// <param name="interval">
    /// Common denominator that controls which weeks are included in the renewal.
    /// </param>
    public void AddWeekdays(DateTime start, DateTime end, int interval)
    {
      if (interval < 1)
      {
        return;
      }
      // Yields one first date per weekday on or after start; each then repeats every interval
      // weeks up to end.
      foreach (DateTime day in new DaysToAppoint(TimeshareCalendar.WeekDaysOfWeek, start, interval))
      {
        // Hours = 24 is a fixed full day and ignores HoursPerDay.
        AddAppointment(new TimeshareAppointment(day, end) { Repeat = TimeshareAppointment.RepeatMode.Weekly, Hours = 24, RepeatInterval = interval});
      }
    }
    
    /// <summary>
    /// This method sets every day of the given month to a full day.
    /// </summary>
    /// <param name="month">
    /// Any date within the month to fill.
    /// </param>
    /// <param name="interval">
    /// Not used.
    /// </param>
    public void AddAllDays(DateTime month, int interval)
    {
      // Fills the whole calendar month, even days before StartDate or after EndDate, which the
      // totals will not count.
      foreach (DateTime d in TimeshareCalendar.AllDatesInMonth(month.Year, month.Month))
      {
        SetAppointment(d, 24);
      }
    }
    
    public void AddMonthWeekdays(DateTime d, int interval)
    {
      // Clamps to StartDate so a partial first month does not add days before the schedule begins.
      DateTime firstDay = TimeshareCalendar.FirstDayOfMonth(d) < mStartDate ? mStartDate : TimeshareCalendar.FirstDayOfMonth(d);
      AddWeekdays(firstDay, TimeshareCalendar.LastDayOfMonth(d), interval);
    }
    
    public void AddYearWeekdays(int interval)
    {
      AddWeekdays(StartDate, EndDate, interval);
    }
    
    /// <summary>
    /// This method allows the timeshare schedule to be set during weekends only.
    /// This will honor existing weekday settings.
    /// </summary>
    /// <param name="start">
    /// Start of the range to evaluate.
    /// </param>
    /// <param name="end">
    /// End of the range to evaluate.
    /// </param>
    /// <param name="interval">
    /// Common denominator that controls which weeks are included in the renewal.
    /// </param>
    public void AddWeekends(DateTime start, DateTime end, int interval)
    {
      if (interval < 1)
      {
        return;
      }
      foreach (DateTime day in new DaysToAppoint(TimeshareCalendar.WeekendDaysOfWeek, start, interval))
      {
        // Hours come from mWeekendHours per weekday: Friday 6, Saturday 24, Sunday 18.
        AddAppointment(new TimeshareAppointment(day, end)
                       { Repeat = TimeshareAppointment.RepeatMode.Weekly, 
                         Hours = (decimal) mWeekendHours[day.DayOfWeek], 
                         RepeatInterval = interval});
      }
    }
    
    public void AddYearWeekends(int interval)
    {
      if (interval < 1)
      {
        return;
      }
      AddWeekends(StartDate, EndDate, interval);
    }
    
    public void AddMonthWeekends(DateTime d, int interval)
    {
      // Like AddMonthWeekdays, the month start is clamped to StartDate.
      AddWeekends(firstEffectiveDOM(d), TimeshareCalendar.LastDayOfMonth(d), interval);
    }
    #endregion

    #region Holidays
    /// <summary>
    /// A tool for setting holidays.  Will apply the .HoursPerDay
    /// setting to all days returned from the HolidayCalendar, which is currently
    /// configured to return the West US Holidays.
    /// </summary>
    /// <param name="d">
    /// A date within the month to use when searching for holidays.  Holidayes will only be applied
    /// in the range of the first effective day of the month to the end of the Month provided.
    /// </param>
    public void AddHolidaysToMonth(DateTime d)
    {
      // Holidays are set with HoursPerDay, overwriting any existing hours on those dates.
      SetAppointments(HolidayCalendar.getHolidaysFromInterval(firstEffectiveDOM(d), TimeshareCalendar.LastDayOfMonth(d)), mHoursPerDay);
    }
    
    private DateTime firstEffectiveDOM(DateTime d)
    {
      return StartDate > TimeshareCalendar.FirstDayOfMonth(d)? 
        StartDate : 
        TimeshareCalendar.FirstDayOfMonth(d);
    }
    
    /// <summary>
    /// A tool for setting holidays.  Will apply the .HoursPerDay
    /// setting to all days returned from the HolidayCalendar, which is currently
    /// configured to return the West US Holidays.
    /// </summary>
    public void AddHolidaysToYear()
    {
      SetAppointments(HolidayCalendar.getHolidaysFromInterval(StartDate, EndDate), mHoursPerDay);
    }
    #endregion

    #region Importers/Copiers
    
    /// <summary>
    /// Copies the pattern in a given week to the target month provided.
    /// </summary>
    /// <param name="d">
    /// Any date within the source week.
    /// </param>
    public void CopyWeekToMonth(DateTime d)
    {
      CopyWeekTo(d, "month");
    }
    
    /// <summary>
    /// Copies the pattern in a given week to the target schedule provided.
    /// </summary>
    /// <param name="d">
    /// Any date within the source week.
    /// </param>
    public void CopyWeekToSchedule(DateTime d)
    {
      CopyWeekTo(d, "schedule");
    }
    
    /// <summary>
    /// Maps a week of timeshare appointments to all dates found in the 
    /// destination.
    /// </summary>
    /// <param name="d">
    /// Any day in the source week.
    /// </param>
    /// <param name="dest">
    /// A string identifier of the destination source of the copy.  Either month
    /// or schedule.
    /// </param>
    public void CopyWeekTo(DateTime d, string dest)
    {
      DateTime firstOfWeek = TimeshareCalendar.FirstDayOfWeek(d);
      DateTime lastOfWeek = TimeshareCalendar.LastDayOfWeek(d);
      DateTime firstOfTarget = dest == "month" ? TimeshareCalendar.FirstDayOfMonth(d) : this.StartDate;
      DateTime lastOfTarget = dest == "month" ? TimeshareCalendar.LastDayOfMonth(d) : this.EndDate;
      for (DateTime tempDay = firstOfWeek; tempDay.CompareTo(lastOfWeek) <= 0; tempDay = tempDay.AddDays(1))
      {
        // Each day of the source week maps to its first occurrence on or after the target start,
        // then repeats weekly.
        DateTime firstOfRange = firstOfTarget.DayOfWeek == tempDay.DayOfWeek ? firstOfTarget : TimeshareCalendar.FirstDayFollowing(firstOfTarget, tempDay.DayOfWeek);
        // A source day with no entry copies as zero, which only overwrites target days that
        // already have entries, because of the zero rule in SetAppointmentUsingMinutes.
        AddAppointment(new TimeshareAppointment(firstOfRange, lastOfTarget) {Time = this.mDailyTime.ContainsKey(tempDay)? this.mDailyTime[tempDay] : 0 , Repeat = TimeshareAppointment.RepeatMode.Weekly}
                      );
      }
    }
    #endregion
    #region Clear Methods
    
    public void ClearWeekendsFromYear()
    {
      ClearDOW(TimeshareCalendar.WeekendDaysOfWeek, StartDate, EndDate);
    }
    
    public void ClearWeekdaysFromYear()
    {
      ClearDOW(TimeshareCalendar.WeekDaysOfWeek, StartDate, EndDate);
    }
    
    public void ClearWeekendsFromMonth(DateTime d)
    {
      ClearDOW(TimeshareCalendar.WeekendDaysOfWeek, TimeshareCalendar.FirstDayOfMonth(d), TimeshareCalendar.LastDayOfMonth(d));
    }
    
    public void ClearWeekdaysFromMonth(DateTime d)
    {
      ClearDOW(TimeshareCalendar.WeekDaysOfWeek, TimeshareCalendar.FirstDayOfMonth(d), TimeshareCalendar.LastDayOfMonth(d));
    }
    
    public void ClearAllFromYear()
    {
      ClearAll(StartDate, EndDate);
    }
    
    public void ClearAllFromMonth(DateTime d)
    {
      ClearAll(TimeshareCalendar.FirstDayOfMonth(d), TimeshareCalendar.LastDayOfMonth(d));
    }
    
    private void ClearAll (DateTime s, DateTime e)
    {
      // Keys are gathered first and removed afterward because a Dictionary cannot be changed while
      // its keys are being enumerated.
      List<DateTime> keys = new List<DateTime>();
      foreach (DateTime tempDate in mDailyTime.Keys)
      {
        if (s <= tempDate && tempDate <= e)
        {
          keys.Add(tempDate);
        }
      }
      RemoveAppointments(keys);
    }

    private void RemoveAppointments(List<DateTime> keys)
    {
      foreach (DateTime key in keys) {
      
        if (mDailyTime.ContainsKey(key))
        {
          mDailyTime.Remove(key);
        }
      }
    }
    
    private void ClearDOW(List<DayOfWeek> days, DateTime start, DateTime end)
    {
      List<DateTime> keys = new List<DateTime>();
      foreach (DateTime tempDate in mDailyTime.Keys)
      {
        if (days.Contains(tempDate.DayOfWeek) && start <= tempDate &&  tempDate <= end)
        {
          keys.Add(tempDate);
        }
      }
      RemoveAppointments(keys);
    }
    
    #endregion
    #region Serialization
    
    /// <summary>
    /// Serializes the time share schedule in industry standard iCal format.
    /// </summary>
    /// <param name="filename">
    /// The filename to save to.
    /// </param>
    public void SerializeAsiCal(string filename)
    {    
      iCalendar ic = new iCalendar();
      iCalendarSerializer serializer = new iCalendarSerializer(ic);
      
      //ostensibly this where each new calendar item would go...
      foreach (KeyValuePair<DateTime, decimal> kvp in mDailyTime)
      {
        // Zero-minute entries are left out of the calendar file. Each event is an all-day date
        // with the hours given as text.
        if (kvp.Value != 0)
        {
          ic.AddChild(new DDay.iCal.Event
                      {
                        Summary = this.Name,
                        DTStart = new iCalDateTime(kvp.Key.Date),
                        Description = (kvp.Value/60M).ToString() + " hours"
                      });
        }
      }
      serializer.Serialize(ic, filename);
    }
    #endregion

    #region Protected Variables
    /// <summary>
    /// Shared by every instance. Only Friday, Saturday and Sunday are present, so a lookup for any
    /// other day throws.
    /// </summary>
    protected static Dictionary<DayOfWeek, int> mWeekendHours = new Dictionary<DayOfWeek, int>() 
    {
      {DayOfWeek.Friday, 6},
      {DayOfWeek.Saturday, 24},
      {DayOfWeek.Sunday, 18}
    };
    #endregion
  }
}
