/*
 * Holds two static readonly namespace strings, one for case XML and one for results XML.
 */
namespace west.xml.toolkit
{

    public class GlpXmlNamespace
    {
        public static readonly string Case = "http://casecalc.example/xml/glp/case";
        public static readonly string Results = "http://casecalc.example/xml/glp/results";

    }
}
