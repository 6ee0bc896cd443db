using System.IO;
using Propertizer.Applications.Helpers;

namespace Propertizer.ExtensionMethods
{
    public static class PdfReaderExtensions
    {
        /// <summary>
        /// Writes the form with the values filled in so far. The stream is left open.
        /// </summary>
        public static void WritePdf(this PdfReader reader, Stream stream)
        {
            reader.Document.Save(stream, false);
        }
    }
}
