/*
 * Links the main form with its HTML start page. Its public lower-case methods either return JSON
 * text built with LitJson or forward actions such as opening, creating or unlocking a case to
 * frmMain. The class is COM-visible. The constructor subscribes to recent-file changes, which
 * re-run the start page's script to refresh its list, and to tab close requests, which remove the
 * closed page. Licensing and evaluation checks go through DmApp.Global before a case view opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using west.util;
using west.support.state.ca;
using LitJson;
using System.IO;
using System.Reflection;
using west.reports;
using System.Runtime.InteropServices;
using MyControlLibrary;
using calnera.license;
using calnera.start;

namespace dissomaster
{
	[ComVisible(true)]
	public class AppController
	{
		#region constructor..

		protected frmMain mMainForm;

		public AppController(frmMain mainForm)
		{
			mMainForm = mainForm;
			DmApp.Global.RecentFilesChanged += new DmApp.PreferenceChangeHandler(Global_RecentFilesChanged);
			mMainForm.MainTabControl.OnClose += new MyControlLibrary.TabCtlEx.OnHeaderCloseDelegate(MainTabControl_OnClose);
		}

		#endregion

		/// <summary>
		/// Null unless the start page exists and its first control is an HtmlView, so callers must
		/// check before using the browser.
		/// </summary>
		public HtmlView StartPageHtmlView
		{
			get
			{
				TabPage tp = mMainForm.StartPage;

				if (tp != null && tp.Controls.Count > 0 && tp.Controls[0] is HtmlView)
				{
					return tp.Controls[0] as HtmlView;
				}

				return null;
			}
		}

		private void Global_RecentFilesChanged(object sender, EventArgs args)
		{
			try
			{
				HtmlView hv = StartPageHtmlView;
				// The script runs only once the page has fully loaded; any failure is ignored, so
				// a recent-files change never throws from this handler.
				if (hv != null && hv.Browser.ReadyState == WebBrowserReadyState.Complete)
				{
					hv.Browser.Document.InvokeScript("populateRecentCasesList");
				} 
			}
			catch (Exception)
			{
				// pass
			}
		}

		/// <summary>
		/// Returns a JSON array of at most five existing recent files, most recently accessed
		/// first. Missing files are skipped without using a slot: with seven paths of which two are
		/// missing, all five remaining files are listed.
		/// </summary>
		public string getRecentCases()
		{
			var w = new JsonWriter();
			w.WriteArrayStart();

			var files = new List<FileInfo>();

			foreach (string path in mMainForm.RecentFiles)
			{
				files.Add(new FileInfo(path));
			}

			files.Sort((FileInfo x, FileInfo y) =>
			           y.LastAccessTimeUtc.CompareTo(x.LastAccessTimeUtc));

			// ct counts written entries starting at 1, so the loop breaks when it reaches a sixth
			// existing file.
			int ct = 1;
			const int MAX = 5;

			foreach (FileInfo fileInfo in files)
			{
				if (fileInfo.Exists)
				{
					if (ct > MAX)
						break;

					w.WriteObjectStart();
					w.WriteProperty("path", fileInfo.FullName);
					w.WriteProperty("name", Path.GetFileName(fileInfo.FullName));
					w.WriteProperty("exists", true);
					// Last write time in local time, in the sortable yyyy-MM-ddTHH:mm:ss pattern.
					w.WriteProperty("mod", fileInfo.LastWriteTime.ToString("s"));
					w.WriteObjectEnd();

					ct++;
				}
			}

			w.WriteArrayEnd();

			return w.ToString();
		}

		public void setCounty(string county)
		{
			mMainForm.initDefaultCounty(county);
		}

		public string getCurrentCounty()
		{
			return DmApp.Global.County;
		}

		/// <summary>
		/// Returns a JSON object that maps each county name to the string form of its spousal
		/// support method.
		/// </summary>
		public string getCountyMap()
		{
			Dictionary<string, SpousalSupportMethod> countySsMap = GdlSupportCalculator.CountySsMap;
			var w = new JsonWriter();
			w.WriteObjectStart();

			foreach (var entry in countySsMap.Keys)
			{
				w.WriteProperty(entry, StringEnumerator<SpousalSupportMethod>.ToString(countySsMap[entry]));
			}

			w.WriteObjectEnd();
			Console.WriteLine(w.ToString());
			return w.ToString();
		}

		public bool InReportViewerMode
		{
			get { return DmApp.Global.InReportViewOnlyMode; }
		}

		public string getVersion()
		{
			var w = new JsonWriter();
			w.WriteObjectStart();
			w.WriteProperty("EvalPeriod", DmApp.Global.EvalPeriod);
			w.WriteProperty("name", DmApp.VersionName);
			w.WriteProperty("number", Assembly.GetExecutingAssembly().GetName().Version.ToString());
			w.WriteProperty("expiryDays", DmApp.Global.DaysTilExpiration);
			w.WriteProperty("expiry", DmApp.Global.ExpiryDate.ToString("M/d/yyyy"));
			w.WriteProperty("evalDays", DmApp.Global.DaysTilEvalExpiration);
			w.WriteProperty("evalExpiry", DmApp.Global.EvalExpirationDate.ToString("M/d/yyyy"));
			w.WriteProperty("edition", "Pro");
			w.WriteObjectEnd();
			return w.ToString();
		}

		private void RemovePage(TabPage p)
		{
			if (mMainForm.MainTabControl.TabPages.Contains(p))
			{
				mMainForm.MainTabControl.TabPages.Remove(p);
			}

			p = null;
		}

		private void MainTabControl_OnClose(object sender, MyControlLibrary.CloseEventArgs e)
		{
			if (e.TargetPage != null)
			{
				RemovePage(e.TargetPage);

			}
		}

		private void OpenCase()
		{
			mMainForm.OpenCase();
		}


		#region public interface conventions..

		/// <summary>
		/// Copies only the recognised keys of the JSON object into a fresh LicenseData and ignores
		/// the rest. A null or empty string leaves every field unset, and the unlock is still
		/// attempted with the key alone.
		/// </summary>
		public bool unlock(string key, string licDataJson)
		{
			LicenseData licData = new LicenseData();

			if (licDataJson != null && licDataJson.Length > 0)
			{
				JsonData d = JsonMapper.ToObject(licDataJson);
				System.Collections.IDictionary m = d;

				foreach (string k in m.Keys)
				{
					if (k == "name")
					{
						licData.Name = (string)d["name"];
					}
					else if (k == "agency")
					{
						licData.Agency = (string)d["agency"];
					}
					else if (k == "street")
					{
						licData.Street = (string)d["street"];
					}
					else if (k == "street2")
					{
						licData.Street2 = (string)d["street2"];
					}
					else if (k == "city")
					{
						licData.City = (string)d["city"];
					}
					else if (k == "state")
					{
						licData.State = (string)d["state"];
					}
					else if (k == "zip")
					{
						licData.Zip = (string)d["zip"];
					}
					else if (k == "phone")
					{
						licData.Phone = (string)d["phone"];
					}
					else if (k == "caseno")
					{
						licData.CaseNumber = (string)d["caseno"];
					} 
				} 
			}

			return TryToUnlock(key, licData);
		}

		/// <summary>
		/// On success the license is saved before the status bar is refreshed and a new case view
		/// opens; on failure none of these steps run and false is returned.
		/// </summary>
		public bool TryToUnlock(string key, LicenseData licData)
		{
			
			if (DmApp.Global.ValidateAndSetLicense(key, licData))
			{
				DmApp.Global.SaveLicenseData();
				mMainForm.updateLicenseStatusBar();

				viewNewCase();
				return true;
			}

			return false;
		}

		public bool evaluate()
		{
			return TryEvaluation();
		}
		/// <summary>
		/// Returns false without changing the view once the evaluation days reach zero or less.
		/// Otherwise a first-time user gets the first-use page instead of a new case.
		/// </summary>
		public bool TryEvaluation()
		{
			// Show the tour/tutorial page if first use...
			if (DmApp.Global.DaysTilEvalExpiration > 0)
			{
				if (mMainForm.FirstUse)
				{
					mMainForm.viewFirstUsePage();
				}
				else
				{
					viewNewCase();
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// A null or empty name lets the user choose the file in a dialog.
		/// </summary>
		public void openCase(string filename)
		{
			if (filename == null || filename == "")
			{
				mMainForm.OpenFileViaDialog();
			}
			else
			{
				mMainForm.openCase(filename);
			}
		}

		public void openStartPage()
		{
			mMainForm.viewStartPage();
		}

		public void viewNewCase()
		{
			mMainForm.viewNewCase(); 
		}

		public void newCase()
		{
			mMainForm.NewCase();
		}


		public void terminate()
		{
			mMainForm.Exit();
		}

		/// <summary>
		/// The name is matched to CalneraAppId ignoring case. An unknown name makes Enum.Parse
		/// throw, and the exception is swallowed, so nothing launches.
		/// </summary>
		public void launch(string appName)
		{
			try
			{
				calnera.start.CalneraAppId appId = (CalneraAppId)Enum.Parse(typeof(CalneraAppId), appName, true);
				NordaVik.Launch(appId);
			}
			catch (Exception)
			{
				// pass
			}
		}

		#endregion
	}
}
