using System;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Represents a comment object in a PDF document.
    /// </summary>
    /// <remarks>Comments may occur at any point in the file outside of 
    /// other pdf objects.  Comments occur between a % and the end of line marker.</remarks>
    [System.CLSCompliant(true)]
    public class PdfComment : PdfObject
    {
        /// <summary>
        /// Create a comment object from a particular string.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public PdfComment(string comment)
        {
            this.comment = comment;
        }

        /// <summary>
        /// Turns this comment object into a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The "%" and line end are added here, so Comment must hold neither. A line break
            // inside Comment would end the comment early and leave the rest as file content.
            return "%" + Comment + "\n";
        }

        /// <value>The comment itself without the beginning % or trailing line end character.</value>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// The comment itself without the beginning % or trailing line end character.
        /// </summary>
        private string comment;
    }
}
