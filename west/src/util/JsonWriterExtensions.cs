/*
 * Adds WriteProperty overloads to LitJson's JsonWriter that write a property name, then its value,
 * and return the same writer.
 */
namespace LitJson
{
  /// <summary>
  /// Writes a property name and its value in one call.
  /// </summary>
  public static class JsonWriterExtensions
  {
    /// <summary>
    /// Returning w lets calls chain: w.WriteProperty("a", 1).WriteProperty("b", true) writes both
    /// pairs in that order.
    /// </summary>
    public static JsonWriter WriteProperty(this JsonWriter w, string name, string value)
    {
      w.WritePropertyName(name);
      w.Write(value);
      return w;
    }

    public static JsonWriter WriteProperty(this JsonWriter w, string name, bool value)
    {
      w.WritePropertyName(name);
      w.Write(value);
      return w;
    }

    public static JsonWriter WriteProperty(this JsonWriter w, string name, int value)
    {
      w.WritePropertyName(name);
      w.Write(value);
      return w;
    }

    public static JsonWriter WriteProperty(this JsonWriter w, string name, decimal value)
    {
      w.WritePropertyName(name);
      w.Write(value);
      return w;
    }

    public static JsonWriter WriteProperty(this JsonWriter w, string name, double value)
    {
      w.WritePropertyName(name);
      w.Write(value);
      return w;
    }
  }
}
