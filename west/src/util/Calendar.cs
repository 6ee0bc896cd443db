/*
 * Finds the next date that falls on a given weekday.
 */
using System;

namespace west.util
{

public class Calendar
{
  protected DateTime mDate = DateTime.Now;

  public Calendar (DateTime date)
  {
    mDate = date;
  }

  /// <summary>
  /// Drops the time and starts from the next day, so asking for Monday from a Monday returns a week
  /// later.
  /// </summary>
  public static System.DateTime GetNextWeekday(System.DateTime date, DayOfWeek dayOfWeek)
  {
    System.DateTime result = new DateTime(date.Year, date.Month, date.Day);
    do
    {
      result = result.AddDays(1);
    }
    while (result.DayOfWeek != dayOfWeek);
    return result;
  }
}
}
