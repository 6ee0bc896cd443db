/*
 * Writes the report named by reportName into a caller-supplied XmlTextWriter.
 */
namespace west
{
    public interface IReportGenerator
    {
        void CreateReport(string reportName, System.Xml.XmlTextWriter reportXml);
    }
}
