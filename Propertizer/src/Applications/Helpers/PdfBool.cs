using System;

namespace Propertizer.Applications.Helpers
{
	/// <summary>
	/// Represents a boolean value in a PDF document.
	/// </summary>
	[System.CLSCompliant(true)]
	public class PdfBool : PdfObject
	{
		/// <summary>
		/// A simple true or false.
		/// </summary>
		private Boolean val;

        /// <summary>
        /// Create a pdf boolean and set its value.
        /// </summary>
        /// <param name="truthValue">The truth value.</param>
        public PdfBool(Boolean truthValue)
        {
            this.val = truthValue;
        }

		/// <summary>
		/// Turns this boolean into a string representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString() 
		{
			// Writes lowercase PDF keywords, unlike Boolean.ToString, which gives "True" or
			// "False".
			if(!val) return "false";
			return "true";
		}
	}
}
