using System;
using LitJson;

namespace west.forms
{
	/// <summary>
	/// The JSON object a page call returns: { "success": true|false, ... }. Callers may write more
	/// properties before Complete closes the object and gives the text.
	/// </summary>
	public class JsonReturnValue : JsonWriter
	{
		public JsonReturnValue(bool success)
		{
			WriteObjectStart();
			this.WriteProperty("success", success);
		}

		public string Complete()
		{
			WriteObjectEnd();
			return ToString();
		}
	}
}
