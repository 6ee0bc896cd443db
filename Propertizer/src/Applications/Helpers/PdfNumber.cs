using System;
using System.Globalization;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Represents a number object in the PDF document.
    /// </summary>
    /// <remarks>Integers and real numbers are the same type.</remarks>
    [System.CLSCompliant(true)]
    public class PdfNumber : PdfObject
    {
        /// <summary>
        /// The value of the number.
        /// </summary>
        private double number;

        /// <summary>
        /// A fixed en-US format keeps "." as the decimal separator on every machine culture, so
        /// parsing and writing agree.
        /// </summary>
        private static readonly NumberFormatInfo numberFormat = new CultureInfo("en-US").NumberFormat;

        /// <summary>
        /// Creates a number from its string representation.
        /// </summary>
        /// <param name="num"></param>
        public PdfNumber(string num)
        {
            // Throws FormatException on empty or malformed text. The default number style also
            // accepts "," as a group separator, so "1,000" parses as 1000.
            number = Double.Parse(num, numberFormat);
        }

        /// <summary>
        /// Create a number for a Double.
        /// </summary>
        /// <param name="num">The number.</param>
        public PdfNumber(double num)
        {
            number = num;
        }

        /// <summary>
        /// Turn this number into a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses the same format as parsing, so a value written here reads back with the same
            // decimal separator.
            return number.ToString(numberFormat);
        }

        /// <value>The value of the number object.</value>
        public double Number
        {
            get { return number; }
            set { number = value; }
        }
    }
}
