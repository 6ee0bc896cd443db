using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LitJson;
using west;
using west.forms;
using west.reports;

namespace dissomaster
{
	/// <summary>
	/// The report tab of a case: the page ui/reports.html lists the case's reports and shows the one
	/// chosen, a PDF the ReportGenerator writes. The page's scripts reach the view through its
	/// ReportViewController (window.external).
	/// </summary>
	public class ReportView : UserControl, IReportView
	{
		public ReportGenerator mReportGenerator;
		private WebBrowser mBrowser = new WebBrowser();
		private ReportViewController mController;
		private string[] mReportKeys;
		private string mReportPath;

		/// <summary>
		/// The report of initKey (none when null) is written when the view is first shown: the
		/// case's controller refreshes the report each time the report tab is selected.
		/// </summary>
		public ReportView(ReportGenerator generator, string initKey)
		{
			mReportGenerator = generator;
			if (initKey != null)
			{
				mReportKeys = new string[] { initKey };
			}
			mBrowser.Dock = DockStyle.Fill;
			mController = new ReportViewController(this);
			mBrowser.ObjectForScripting = mController;
			mBrowser.DocumentCompleted += mBrowser_DocumentCompleted;
			Controls.Add(mBrowser);
			mBrowser.Navigate(new Uri(Path.Combine(Path.Combine(Application.StartupPath, "ui"), "reports.html")));
		}

		public ReportGenerator ReportGenerator
		{
			get { return mReportGenerator; }
			set { mReportGenerator = value; }
		}

		/// <summary>
		/// The period of the reports figured per period; the generator keeps it in the case.
		/// </summary>
		public TimePeriod ReportPeriod
		{
			get { return mReportGenerator.ReportPeriod; }
			set { mReportGenerator.ReportPeriod = value; }
		}

		public WebBrowser Browser
		{
			get { return mBrowser; }
		}

		/// <summary>
		/// Writes the chosen report(s) again from the case as it is now and shows the PDF.
		/// </summary>
		public void RefreshReport()
		{
			if (mReportKeys != null)
			{
				mReportPath = mReportGenerator.GenerateReport(mReportKeys);
				showReportInPage();
			}
		}

		public void SetViewTitle(string title)
		{
			TabPage tab = Parent as TabPage;
			if (tab != null)
			{
				tab.Text = title;
			}
		}

		/// <summary>
		/// A report chosen outside the page (menus, shortcuts): marked in the page's list, and
		/// written at once when the view is showing, else when its tab is selected.
		/// </summary>
		public void selectReport(string reportKey)
		{
			mReportKeys = new string[] { reportKey };
			if (pageLoaded)
			{
				mBrowser.Document.InvokeScript("selectReport", new object[] { reportKey });
			}
			if (Visible)
			{
				RefreshReport();
			}
		}

		/// <summary>
		/// A report chosen in the page.
		/// </summary>
		public void setReport(string reportKey)
		{
			mReportKeys = new string[] { reportKey };
			RefreshReport();
		}

		/// <summary>
		/// Several reports chosen in the page (a JSON array of report keys), shown as one PDF.
		/// </summary>
		public void setReports(string reportKeysJson)
		{
			string[] keys = JsonMapper.ToObject<string[]>(reportKeysJson);
			if (keys.Length > 0)
			{
				mReportKeys = keys;
				RefreshReport();
			}
		}

		/// <summary>
		/// The report settings of the viewer: the period and the court form header.
		/// </summary>
		public void showSettings()
		{
			using (Form dlg = new Form())
			{
				RadioButton radMonthly = new RadioButton { Text = "&Monthly", Location = new Point(12, 12), AutoSize = true };
				RadioButton radYearly = new RadioButton { Text = "&Yearly", Location = new Point(110, 12), AutoSize = true };
				CheckBox chkHeader = new CheckBox { Text = "&Court form header", Location = new Point(12, 42), AutoSize = true };
				Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(60, 76) };
				Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(145, 76) };
				radMonthly.Checked = ReportPeriod == TimePeriod.Monthly;
				radYearly.Checked = ReportPeriod == TimePeriod.Yearly;
				chkHeader.Checked = mReportGenerator.CaseReportComposite.ShowCourtFormHeader;
				dlg.Text = "Report Settings";
				dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
				dlg.MaximizeBox = dlg.MinimizeBox = dlg.ShowInTaskbar = false;
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.ClientSize = new Size(232, 110);
				dlg.Controls.AddRange(new Control[] { radMonthly, radYearly, chkHeader, btnOk, btnCancel });
				dlg.AcceptButton = btnOk;
				dlg.CancelButton = btnCancel;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					if (radMonthly.Checked || radYearly.Checked)
					{
						ReportPeriod = radMonthly.Checked ? TimePeriod.Monthly : TimePeriod.Yearly;
					}
					mReportGenerator.CaseReportComposite.ShowCourtFormHeader = chkHeader.Checked;
					RefreshReport();
				}
			}
		}

		public void showVariationSettings()
		{
			using (frmVariationSettings dlg = new frmVariationSettings(mReportGenerator))
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					RefreshReport();
				}
			}
		}

		private bool pageLoaded
		{
			get { return mBrowser.ReadyState == WebBrowserReadyState.Complete && mBrowser.Document != null; }
		}

		private void showReportInPage()
		{
			if (pageLoaded && mReportPath != null)
			{
				mBrowser.Document.InvokeScript("showReport", new object[] { new Uri(mReportPath).AbsoluteUri, JsonMapper.ToJson(mReportKeys) });
			}
		}

		/// <summary>
		/// Once the page has loaded it shows the report written before; the PDF loading in the
		/// page's frame completes too, and is left alone.
		/// </summary>
		private void mBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (e.Url == mBrowser.Url)
			{
				if (mReportKeys != null && mReportKeys.Length == 1)
				{
					mBrowser.Document.InvokeScript("selectReport", new object[] { mReportKeys[0] });
				}
				showReportInPage();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mController.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
