/*
 * Yields one start date per day in a day-of-week set, so TimeshareSchedule's AddWeekdays and
 * AddWeekends can start a weekly repeat from each date. Enumeration moves the start date to the
 * first listed day, then adds the offsets chosen for that weekday.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace west.support.timeshare
{
  /// <summary>
  /// Utility holding logic refactored out of the Timeshare Schedule code.
  /// Currently used to handle the application of start dates for weekday, weekend, and repeater logic
  /// as part of the AddAppointment routine).
  /// </summary>
  public class DaysToAppoint : IEnumerable
  {
    private int mInterval = 1;
    private DateTime mStartDate = DateTime.Today;
    private System.Collections.Generic.List<DayOfWeek> mDOWcollection = TimeshareCalendar.WeekendDaysOfWeek;
    
    public DaysToAppoint()
    {
    }
    
    public DaysToAppoint(System.Collections.Generic.List<DayOfWeek> dows, DateTime d, int i)
    : this()
    {
      mDOWcollection = dows;
      mStartDate = d;
      mInterval = i;
    }

    #region IEnumerable implementation

    public IEnumerator GetEnumerator ()
    {
      // This changes the field itself, so a later enumeration starts from the moved date.
      while (!mDOWcollection.Contains(mStartDate.DayOfWeek))
      {
        mStartDate = mStartDate.AddDays(1);
      }
      List<int> days = new List<int>();
      // Days before the start weekday are pushed into the next repeated week. With interval 2 the
      // period is 14, so a Wednesday start yields Wednesday+12 for Monday and Wednesday+13 for
      // Tuesday.
      int IntervalPeriod = mInterval * 7;
      switch (mStartDate.DayOfWeek)
      {
        case DayOfWeek.Monday:
          days = new List<int>(){ 0, 1, 2, 3, 4 };
          break;
        case DayOfWeek.Tuesday:
          days = new List<int>(){ IntervalPeriod - 1, 0, 1, 2, 3 };
          break;
        case DayOfWeek.Wednesday:
          days = new List<int>(){ IntervalPeriod - 2, IntervalPeriod - 1, 0, 1, 2 };
          break;
        case DayOfWeek.Thursday:
          days = new List<int>(){ IntervalPeriod - 3, IntervalPeriod - 2, IntervalPeriod - 1, 0, 1 };
          break;
        case DayOfWeek.Friday:
          // With Monday in the set, the earlier weekdays take next-period offsets. Otherwise it
          // yields Friday, Saturday and Sunday of the same week.
          days =  mDOWcollection.Contains(DayOfWeek.Monday) ?
            new List<int>(){ IntervalPeriod - 4, IntervalPeriod - 3, IntervalPeriod - 2, IntervalPeriod - 1, 0 } :
              new List<int>(){ 0, 1, 2 };
          break;
        case DayOfWeek.Saturday:
          days = new List<int>(){ IntervalPeriod - 1, 0, 1 };
          break;
        case DayOfWeek.Sunday:
          days = new List<int>(){ IntervalPeriod - 2, IntervalPeriod - 1, 0 };
          break;
      }
      foreach (int day in days)
      {
        yield return mStartDate.AddDays(day);
      }
    }

    #endregion
  }
}
