using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Represents an array object in the PDF document.  Arrays can contain
    /// any other type of object supported by the API.
    /// </summary>
    [System.CLSCompliant(true)]
    public class PdfArray : PdfObject
    {
        /// <summary>
        /// Create an <code>ArrayList</code> and fill it 
        /// from the passed document until we reach an array end 
        /// or the end of the document.
        /// </summary>
        /// <param name="input">String to be parsed.</param>
        public PdfArray(ref String input)
        {
            // Consumes input by ref. On return it holds only the text after the closing "]", or is
            // empty if none was found.
            input = input.TrimStart();
            Boolean atArrayEnd = input.StartsWith("]");
            // If the input runs out before a "]", the loop stops and the elements read so far are
            // kept.
            while (!atArrayEnd && input.Length > 0)
            {
                // Each call must consume at least one character, otherwise this loop never ends.
                array.Add(GetPdfObject(ref input));
                input = input.TrimStart();
                atArrayEnd = input.StartsWith("]");
            }
            // Only the "]" itself is removed; any whitespace after it is left for the caller.
            if (atArrayEnd)
                input = input.Substring(1);
        }

        /// <summary>
        /// Turns the array into a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
			// An empty array is written as "[ ]", and the numbers 1 and 2 as "[ 1 2 ]".
			String ret = "[ ";
			foreach(PdfObject o in array) 
			{
				ret += o.ToString() + " ";
			}
			ret += "]";
			return ret;
        }

        /// <value>The array that this object wraps.</value>
        public ArrayList Elements
        {
            get { return array; }
        }

        /// <value>The element at that location in the array.</value>
        public PdfObject this[int index]
        {
            get { return (PdfObject) array[index]; }
            set { array[index] = value; }
        }

        /// <summary>
        /// A regular expression to help find the end of an array.
        /// </summary>
        private static readonly Regex endRegex =
            new Regex("^\\s*\\]", RegexOptions.Singleline);

        /// <summary>
        /// The elements of the array.
        /// </summary>
        private readonly ArrayList array = new ArrayList();

        /// <summary>
        /// Initialize a <code>PdfArray</code> from passed objects.
        /// </summary>
        /// <param name="items">The objects to create the array from.</param>
        public PdfArray(params PdfObject[] items)
        {
            // A params array passed explicitly as null leaves the array empty instead of throwing.
            if (items!=null)
                array.AddRange(items);
        }
    }
}
