/*
 * Capitalizes a single word.
 */
using System;

namespace west.util
{
public class Text
{
  private Text()
  {
  }

  public static string Capitalize (string word)
  {
    string result = word;
    // Needs a non-empty string; "hELLO" becomes "Hello".
    result = char.ToUpper(result[0]) + result.Substring(1,result.Length-1).ToLower();
    return result;
  }
}
}
