using System;
using west.support.timeshare;

namespace dissomaster
{
/// <summary>
/// Reports a schedule change together with the day value that changed.
/// </summary>
public class TimeshareScheduleChangedEventArgs : System.EventArgs
{
     private CalDayValue mChangedValue;
     private TimeshareSchedule mSched;
     /// <summary>
     /// Constructor
     /// </summary>
     /// <param name="sched">The schedule that changed.</param>
     /// <param name="v">The changed value.</param>
     public TimeshareScheduleChangedEventArgs(TimeshareSchedule sched, CalDayValue v)
     {
          mChangedValue = v;
          mSched = sched;
     }
     /// <summary>
     /// Get or Set the changed value.
     /// </summary>
     public CalDayValue ChangedValue
     {
          get
          {
               return mChangedValue;
          }
          set
          {
               mChangedValue = value;
          }
     }
     /// <summary>
     /// Both members are settable, so any code holding this instance can replace the schedule or
     /// the value after construction.
     /// </summary>
     public TimeshareSchedule Sched
     {
          get
          {
               return mSched;
          }
          set
          {
               mSched = value;
          }
     }
}
}
