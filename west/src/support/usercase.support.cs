using NLog;
using LitJson;

using west.familysupport;
using west.util;

namespace west.support
{
/////////////////////////////////////////////////////////////////////////////////////////
/// Output reports
////
	public class SupportCaseReportGenerator : IReportGenerator
	{
		/////////////////////////////////////////////////////////////////////////////////////////
		/// Members
		////

		/// <summary>
		/// The support case to be reported
		/// </summary>
		public SupportCase mSupportCase;

		/////////////////////////////////////////////////////////////////////////////////////////
		/// Methods
		////

		public SupportCaseReportGenerator(SupportCase suppCase)
		{
			// Kept by reference, so a report reflects the case's state when it is created, not
			// when the generator was made.
			mSupportCase = suppCase;
		}

		protected void CreateCaseInputReport(System.Xml.XmlTextWriter reportXml)
		{
			// The case input is written into the supplied XML stream as it stands; the caller owns
			// the writer and its closing.
			CaseXmlWriter caseWriter = new CaseXmlWriter( reportXml );
			caseWriter.WriteCase(mSupportCase);
		}

		/////////////////////////////////////////////////////////////////////////////////////////
		/// IReportGenerator implementation
		////

		/// <summary>
		/// Create a report for this support case. Currently no report is written.
		/// </summary>
		/// <param name="reportName">The name of the report to be made.</param>
		/// <param name="reportXml">A destination XML stream to create the report within.</param>
		public void CreateReport(string reportName, System.Xml.XmlTextWriter reportXml)
		{
		}
	}
}
