/*
 * Converts figures between yearly and monthly display. display and normalize assume a stored
 * annual value, while displayMonthly and normalizeMonthly assume a stored monthly one. Any period
 * other than the one tested passes the value through unchanged.
 */
using System;

namespace west.util
{
public class PeriodicFigures
{

  public static decimal display(decimal annualVal, TimePeriod tgtPeriod, bool round)
  {
    decimal retVal = annualVal;
    if (tgtPeriod == TimePeriod.Monthly)
    {
      retVal = retVal / 12M;
    }
    if (round)
    {
      // Math.Round on a decimal rounds midpoints to even, so 2.5 shows as 2 and 3.5 as 4. An
      // annual 1000 shown monthly becomes 83.33, then 83.
      retVal = System.Math.Round(retVal);
    }
    return retVal;
  }

  public static double display(double annualVal, TimePeriod tgtPeriod, bool round)
  {
    double retVal = annualVal;
    if (tgtPeriod == TimePeriod.Monthly)
    {
      retVal = retVal / 12d;
    }
    if (round)
    {
      retVal = System.Math.Round(retVal);
    }
    return retVal;
  }

  public static decimal displayMonthly(decimal monthlyVal, TimePeriod tgtPeriod, bool round)
  {
    decimal retVal = monthlyVal;
    if (tgtPeriod == TimePeriod.Yearly)
    {
      retVal = retVal * 12M;
    }
    if (round)
    {
      retVal = System.Math.Round(retVal);
    }
    return retVal;
  }

  public static double displayMonthly(double monthlyVal, TimePeriod tgtPeriod, bool round)
  {
    double retVal = monthlyVal;
    if (tgtPeriod == TimePeriod.Yearly)
    {
      retVal = retVal * 12d;
    }
    if (round)
    {
      retVal = System.Math.Round(retVal);
    }
    return retVal;
  }

  public static int display(int annualVal, TimePeriod tgtPeriod)
  {
    int retVal = annualVal;
    if (tgtPeriod == TimePeriod.Monthly)
    {
      // Integer division truncates: 100 a year shows as 8 a month, and normalizing 8 back gives
      // 96.
      retVal = retVal / 12;
    }
    return retVal;
  }
  
  /// <summary>
  /// This is the inverse of display, so a monthly entry of 83 is stored as an annual 996.
  /// </summary>
  public static decimal normalize (decimal displayVal, TimePeriod displayPeriod) {
    decimal retVal = displayVal;
    if (displayPeriod == TimePeriod.Monthly) {
        retVal = retVal * 12M;
    }
    return retVal;
  }

  public static double normalize(double displayVal, TimePeriod displayPeriod)
  {
    double retVal = displayVal;
    if (displayPeriod == TimePeriod.Monthly)
    {
      retVal = retVal * 12d;
    }
    return retVal;
  }

  /// <summary>
  /// This is the inverse of displayMonthly: a yearly entry is divided by 12 to store a monthly
  /// figure.
  /// </summary>
  public static decimal normalizeMonthly(decimal displayVal, TimePeriod displayPeriod)
  {
    decimal retVal = displayVal;
    if (displayPeriod == TimePeriod.Yearly)
    {
      retVal = retVal / 12M;
    }
    return retVal;
  }

  public static double normalizeMonthly(double displayVal, TimePeriod displayPeriod)
  {
    double retVal = displayVal;
    if (displayPeriod == TimePeriod.Yearly)
    {
      retVal = retVal / 12d;
    }
    return retVal;
  }

  public static int normalize(int displayVal, TimePeriod displayPeriod)
  {
    int retVal = displayVal;
    if (displayPeriod == TimePeriod.Monthly)
    {
      retVal = retVal * 12;
    }
    return retVal;
  }
}
}
