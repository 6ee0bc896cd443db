using System;
using System.Text.RegularExpressions;

namespace Propertizer.Applications.Helpers
{
    /// <summary>
    /// Base of the PDF object types. Each writes itself in PDF syntax through ToString.
    /// </summary>
    [System.CLSCompliant(true)]
    public abstract class PdfObject
    {
        /// <summary>
        /// A number, or the start of a reference "12 0 R" (object number, generation number, R).
        /// </summary>
        private static readonly Regex referenceRegex =
            new Regex("^(\\d+)\\s+(\\d+)\\s+R(?![^\\s\\[\\]()<>{}/%])", RegexOptions.Singleline);
        private static readonly Regex numberRegex =
            new Regex("^[+-]?(\\d+\\.?\\d*|\\.\\d+)", RegexOptions.Singleline);
        private static readonly Regex keywordRegex =
            new Regex("^(true|false|null)(?![^\\s\\[\\]()<>{}/%])", RegexOptions.Singleline);

        /// <summary>
        /// Reads the next object from the text and removes it from the text. Knows comments, arrays,
        /// booleans, null, numbers and references; anything else throws a FormatException.
        /// </summary>
        /// <param name="input">PDF text; on return, what follows the object.</param>
        protected static PdfObject GetPdfObject(ref String input)
        {
            input = input.TrimStart(' ', '\t', '\r', '\n', '\f', '\0');

            if (input.StartsWith("%"))
            {
                int end = input.IndexOfAny(new[] { '\r', '\n' });
                string comment = end < 0 ? input.Substring(1) : input.Substring(1, end - 1);
                input = end < 0 ? string.Empty : input.Substring(end + 1);
                return new PdfComment(comment);
            }

            if (input.StartsWith("["))
            {
                input = input.Substring(1);
                return new PdfArray(ref input);
            }

            Match match = keywordRegex.Match(input);
            if (match.Success)
            {
                input = input.Substring(match.Length);
                if (match.Value == "null")
                    return new PdfNull();
                return new PdfBool(match.Value == "true");
            }

            match = referenceRegex.Match(input);
            if (match.Success)
            {
                input = input.Substring(match.Length);
                return new PdfReference(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value));
            }

            match = numberRegex.Match(input);
            if (match.Success)
            {
                input = input.Substring(match.Length);
                return new PdfNumber(match.Value);
            }

            throw new FormatException("Not a PDF object this reader knows: " +
                                      (input.Length > 20 ? input.Substring(0, 20) : input));
        }
    }
}
