/*
 * Converts a source data file into another format by running an XSLT stylesheet and collecting any
 * messages the stylesheet emits. The stylesheet is loaded once per instance, either from a file
 * path or from a resource embedded in the assembly. The path-based Convert overloads open file
 * streams and pass them on to the stream overload, which does the transform. A lazily created
 * shared instance backs OpenDmrCaseXmlReader, which returns the output as a new in-memory stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using Mvp.Xml.Common.Xsl;
using System.IO;

namespace west.dm.toolkit
{
    /// <summary>
    /// converts a dmr data file into a dm data file
    /// </summary>
    public class DmrToDmConverter
    {
        protected static DmrToDmConverter mDmrConverter = null;
        /// <summary>
        /// Captured when the instance is built and passed to the stylesheet as the "default-year"
        /// parameter on every Convert call.
        /// </summary>
        protected int mDefaultYear = DateTime.Now.Year;

        protected MvpXslTransform mXslDmrToDm = new MvpXslTransform();

        public DmrToDmConverter(string xsltPath)
        {
            init(xsltPath);
        }

        public DmrToDmConverter(string xsltPath, int year)
        {
            this.mDefaultYear = year;
            init(xsltPath);
        }

        public DmrToDmConverter()
        {
            init();
        }

        public DmrToDmConverter(int year)
        {
            this.mDefaultYear = year;
            init();
        }

        protected void init(string xsltPath)
        {
            this.mXslDmrToDm.Load(xsltPath);
        }


        protected void init()
        {
            // Must match the namespace-qualified name of the embedded resource;
            // GetManifestResourceStream returns null when no resource has this name.
            const string resource = "west.dm.toolkit.dmr2dm.xslt";
            Stream xslStream = this.GetType().Assembly.GetManifestResourceStream(resource);
            XPathDocument xpdoc = new XPathDocument(xslStream);
            this.mXslDmrToDm.Load(xpdoc);
        }


        public List<string> Convert(string srcPath, Stream outStream)
        {
            using (FileStream src = new FileStream(srcPath, FileMode.Open, FileAccess.Read))
            {
                return Convert(src, outStream);
            }
        }

        public List<string> Convert(string srcPath, string outPath)
        {
            // FileMode.Create truncates an existing output file before the source file is opened.
            using (FileStream outStream = new FileStream(outPath, FileMode.Create, FileAccess.Write))
            {
                return Convert(srcPath, outStream);
            }

        }

        /// <summary>
        /// convert a stream
        /// </summary>
        /// <param name="srcStream">source stream</param>
        /// <param name="outStream">output target for transformed content</param>
        /// <returns></returns>
        public List<string> Convert(Stream srcStream, Stream outStream)
        {
            // A new extension object per call keeps the guid(index) mappings within one document
            // and stops them carrying over to the next.
            DmXslExtensions exts = new DmXslExtensions();
            List<string> messages = new List<string>();

            XsltArgumentList args = new XsltArgumentList();
            args.AddExtensionObject("http://calnera.com/dissomaster", exts);
            args.AddParam("default-year", "", this.mDefaultYear);
            // Messages raised by the stylesheet are collected in the order they occur and returned
            // to the caller.
            args.XsltMessageEncountered += (sender, e) => messages.Add(e.Message );
            
            mXslDmrToDm.Transform( new XmlInput(srcStream), args, new XmlOutput(outStream));

            return messages;
        }

        public static DmrToDmConverter DmrConverter
        {
            get
            {
                if (mDmrConverter == null)
                {
                    // Built on first access with the embedded stylesheet and the current year.
                    mDmrConverter = new DmrToDmConverter();
                }
                return mDmrConverter;
            }
        }

        public static Stream OpenDmrCaseXmlReader(string filename, out List<string> messages)
        {
            MemoryStream mem = new MemoryStream();
            FileStream src = new FileStream(filename, FileMode.Open, FileAccess.Read);
            messages = DmrConverter.Convert(src, mem);
            // Inserted at index 0 so this note comes before every message from the stylesheet.
            messages.Insert(0, "info:convFromDmr:This case was imported from a legacy version of DissoMaster");
            // Copies the output bytes into a fresh stream at position 0, so the caller can read it
            // from the start after mem is closed.
            MemoryStream result = new MemoryStream(mem.ToArray());
            mem.Close();
            src.Close();
            return result;
        }
    }
}
