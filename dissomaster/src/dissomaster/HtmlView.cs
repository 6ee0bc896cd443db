using System;
using System.IO;
using System.Windows.Forms;

namespace dissomaster
{
	/// <summary>
	/// A page of the ui folder shown in a WebBrowser, with an object its scripts reach as
	/// window.external.
	/// </summary>
	public class HtmlView : UserControl
	{
		private WebBrowser mBrowser = new WebBrowser();

		public HtmlView(string page, object scriptObject)
		{
			mBrowser.Dock = DockStyle.Fill;
			mBrowser.ObjectForScripting = scriptObject;
			Controls.Add(mBrowser);
			Dock = DockStyle.Fill;
			Navigate(page);
		}

		public WebBrowser Browser
		{
			get { return mBrowser; }
		}

		/// <summary>
		/// Shows a page of the ui folder beside the program.
		/// </summary>
		public void Navigate(string page)
		{
			mBrowser.Navigate(new Uri(Path.Combine(Path.Combine(Application.StartupPath, "ui"), page)));
		}
	}
}
