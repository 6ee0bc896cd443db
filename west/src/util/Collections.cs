/*
 * List helper that drops repeated values.
 */
using System.Collections.Generic;

namespace west.util
{
  public class Collections
  {
    /// <summary>
    /// Returns a new list that keeps each value's first occurrence in input order, using the
    /// dictionary keys as a seen-set. A null element throws.
    /// </summary>
    public static List<T> removeDuplicates<T>(List<T> inputList)
    {
      Dictionary<T, int> checkedVals = new Dictionary<T, int>();
      List<T> returnVal = new List<T>();
      foreach (T t in inputList)
      {
        if (!checkedVals.ContainsKey(t))
        {
          checkedVals.Add(t, 0);
          returnVal.Add(t);
        }
      }
      return returnVal;
    }
  }
}
