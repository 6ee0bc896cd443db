/*
 * Shows an About window whose content is a local HTML page filled in with version details once it
 * loads. Loading the form navigates the embedded browser to ui\about.html under the application's
 * startup folder. When the document finishes loading, the completion handler stores it and writes
 * the browser version, the assembly version and the DmApp version name and year into elements
 * found by id. setValue reads the stored document, so it can only run after the completion handler
 * has set it; an id missing from the page is skipped.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using dissomaster;
using west.util;
using west.support.state.ca;


namespace dissomaster
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.HtmlDocument mDoc;
		private frmMain mMainFrm;
		private System.Windows.Forms.WebBrowser browser;
		private System.ComponentModel.IContainer components;

		public AboutForm(frmMain mainForm)
		{
			InitializeComponent();
			mMainFrm = mainForm;
		}

		private void browser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			mDoc = browser.Document;
			System.Version ver = Assembly.GetExecutingAssembly().GetName().Version;
			setValue("browser-version", browser.Version.ToString());
			setValue("dissomaster-version", string.Format("{0}.{1}.{2}",ver.Major,ver.Minor,ver.Build));
			setValue("dm-version-name", DmApp.VersionName);
			setValue("dm-version-name2", DmApp.VersionName);
			setValue("ver-year", DmApp.VersionYear.ToString());
		}

		private void setValue(string id, string val)
		{
			HtmlElement el = mDoc.GetElementById(id);

			if (el != null)
			{
				el.InnerText = val;
			}
		}


		private void AboutForm_Load(object sender, System.EventArgs e)
		{
			browser.Navigate(string.Format("file://{0}\\ui\\about.html", Application.StartupPath));
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.browser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// browser
			// 
			this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browser.Location = new System.Drawing.Point(0, 0);
			this.browser.MinimumSize = new System.Drawing.Size(20, 20);
			this.browser.Name = "browser";
			this.browser.Size = new System.Drawing.Size(553, 386);
			this.browser.TabIndex = 0;
			this.browser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.browser_DocumentCompleted);
			// 
			// AboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(553, 386);
			this.Controls.Add(this.browser);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AboutForm";
			this.Text = "About DissoMaster";
			this.Load += new System.EventHandler(this.AboutForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
