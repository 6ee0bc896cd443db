using System;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Pdf 'null' object.
    /// </summary>
    /// <remarks>The value of this type of object is actually outside 
    /// of the object itself, it is the lack of a value.</remarks>
    [System.CLSCompliant(true)]
    public class PdfNull : PdfObject
    {

        /// <summary>
        /// Turns this object into a string "null".
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Writes the PDF keyword null. There is no state, so every instance writes the same
            // text.
            return "null";
        }

        /// <summary>
        /// Create a new null object.
        /// </summary>
        public PdfNull()
        {
        }
    }
}
