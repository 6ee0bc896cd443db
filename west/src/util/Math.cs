/*
 * Decimal helpers for rounding up to a step and comparing signs.
 */
using System;

namespace west.util
{
  public class MathUtil
  {
    private MathUtil()
    {
    }

    /// <summary>
    /// Rounds toward positive infinity to a multiple of precision. For 10.2 at 0.5, 20.4 floors to
    /// 20 and is bumped to 21, giving 10.5; -10.2 gives -10.
    /// </summary>
    public static decimal RoundUp(decimal val, decimal precision)
    {
      if(precision==0) return val;
      decimal retVal = val/precision;
      decimal tempVal = decimal.Floor(val/precision);
      decimal modVal = retVal - decimal.Floor(retVal);
      if(modVal!=0) tempVal++;
      retVal = tempVal*precision;
      return retVal;
    }
    
    public static int GetSign(decimal val)
    {
      // Zero has its own sign, so CompareSign(0, 5) is false.
      if (val == 0) return 0;
      return val > 0? 1 : -1;
    }
    
    public static bool CompareSign(decimal val1, decimal val2)
    {
      return GetSign(val1) == GetSign(val2);
    }
  }
}
