/*
 * Serves as the report page's scripting object, so the page's scripts call these methods through
 * window.external. Each call either forwards to the owning ReportView or reads the case, period
 * and header state held by that view's ReportGenerator. Calls that change the period or the header
 * then rewrite the report through RefreshReport, so the page shows the updated PDF.
 */
using System;
using Xceed.Grid;
using System.Windows.Forms;
using System.Drawing.Printing;
using NLog;
using Xceed.Editors;
using LitJson;
using dissomaster;
using west.support;
using west;
using ceTe.DynamicPDF.PageElements;
using System.Runtime.InteropServices;

namespace dissomaster
{
	/// <summary>
	/// COM visibility lets the WebBrowser accept this instance as its ObjectForScripting.
	/// </summary>
	[ComVisible(true)]
	public class ReportViewController : IDisposable
	{
		/// <summary>
		/// The constructor sets this and Dispose clears it, after which any method that reaches the
		/// view throws.
		/// </summary>
		ReportView mReportView;

		public ReportViewController ( ReportView vwr )
		{
			mReportView = vwr;
		}

		public void setReport ( string reportKey )
		{
			mReportView.setReport ( reportKey );
		}

		public void setReports ( string reportKeysJson )
		{
			mReportView.setReports ( reportKeysJson );
		}

		public string getP1Name ()
		{
			SupportCase supportCase = mReportView.mReportGenerator.SupportCase;
			string name = supportCase.NameOrRole ( supportCase.PrimaryRelationship.Partner1 );
			return name;
		}

		public string getP2Name ()
		{
			SupportCase supportCase = mReportView.mReportGenerator.SupportCase;
			string name = supportCase.NameOrRole ( supportCase.PrimaryRelationship.Partner2 );
			return name;
		}

		public string getPeriod ()
		{
			return mReportView.ReportPeriod.ToString ();
		}

		public bool isMonthlyPeriod ()
		{
			return mReportView.ReportPeriod == TimePeriod.Monthly;
		}

		public void toggleHeader ()
		{
			// The header flag is flipped in the generator first, so the rewritten report picks it
			// up.
			mReportView.ReportGenerator.toggleHeader ();
			mReportView.RefreshReport ();
		}

		public bool courtHeaderIsShown ()
		{
			return mReportView.ReportGenerator.CaseReportComposite.ShowCourtFormHeader;
		}

		public void togglePeriod ()
		{
			// Any period other than Monthly becomes Monthly; going through setPeriod also
			// refreshes the report.
			if ( mReportView.ReportPeriod == TimePeriod.Monthly ) {
				setPeriod ( TimePeriod.Yearly.ToString () );
			} else {
				setPeriod ( TimePeriod.Monthly.ToString () );
			}
		}

		public bool spousalSupportEnabled ()
		{
			SupportCase supportCase = mReportView.mReportGenerator.SupportCase;
			return supportCase.IncludeSpousalSupport;
		}

		public bool childSupportEnabled ()
		{
			SupportCase supportCase = mReportView.mReportGenerator.SupportCase;
			return supportCase.IncludeChildSupport;
		}

		/// <summary>
		/// The string must match the name of a TimePeriod instance exactly, such as "Monthly";
		/// anything else throws before the view is touched.
		/// </summary>
		public void setPeriod ( string period )
		{
			// Reflection reads the static property with that name, so "Yearly" gives
			// TimePeriod.Yearly, which the view stores in the generator.
			mReportView.ReportPeriod = (TimePeriod)typeof ( TimePeriod ).GetProperty ( period ).GetValue ( null, null );
			mReportView.RefreshReport ();
		}

		public void showSettings ()
		{
			mReportView.showSettings ();
		}

		public void showVariationSettings ()
		{
			mReportView.showVariationSettings ();
		}

		public bool inViewOnlyMode ()
		{
			return DmApp.Global.InReportViewOnlyMode;
		}

		public string getTaxFormKeys ()
		{
			var keys = mReportView.ReportGenerator.TaxFormKeys ();
			return keys;
		}

		public void log( string s ){
			// Messages from page scripts go only to standard output.
			Console.WriteLine ( s );
		}

		public void Dispose ()
		{
			mReportView = null;
		}
	}
}
