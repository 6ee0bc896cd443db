using System;

namespace dissomaster
{
	/// <summary>
	/// The tag of a grid row: the key the row was built for (the dmid without its context) and the
	/// anchor of the help page section that explains it.
	/// </summary>
	public class RowMeta
	{
		public RowMeta(string key, string helpAnchor)
		{
			Key = key;
			HelpAnchor = helpAnchor;
		}

		public string Key { get; set; }

		public string HelpAnchor { get; private set; }
	}
}
