/*
 * Holds process-wide state behind the lazily created Global instance: a license manager, the
 * licensed attorney's name and agency, preference key names and events, and branding strings read
 * from assembly attributes. Creating the instance initialises the license manager with this
 * product and the major version number, then loads personalization from it. The trial and license
 * properties forward each read to the license manager.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using calnera.license;
using System.Drawing;
using Propertizer.Domain;

namespace Propertizer.Applications.Controllers
{
    /// <summary>
    /// Encapsulation of the global PropertizerApp containing singletons.
    /// </summary>
    public class PropertizerApp
    {
        /// <summary>
        /// Protected, so instances come through Global or subclasses. Init runs before
        /// GetPersonalization, which reads from the initialised manager.
        /// </summary>
        protected PropertizerApp()
        {            
            mLicenseMgr.Init(CalneraSuiteApps.Propertizer, VersionYear);            
            GetPersonalization();            
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so the manager and attorney already
        /// exist when the constructor uses them.
        /// </summary>
        private LicenseManager mLicenseMgr = new LicenseManager();

        public Attorney LicensedAttorney { get { return mLicensedAttorney; } }

        protected float mDefaultFontSize = 12f;
        protected float mMaxFontSize = 36f;
        protected float mMinFontSize = 7f;
        public bool UseStrike = true;

        private Attorney mLicensedAttorney = new Attorney();
        private Bitmap mReportFooterImage;
        private bool mSafeMode;
        private bool mEmulateFirstUse;
        private bool mExperimentalMode;

        /// <summary>
        /// Global preferences.
        /// </summary>
        public static readonly string PREF_MRU = "mru";
        /// <summary>
        /// The string values, not the field names, are the keys; the left and top keys are spelled
        /// with X and Y.
        /// </summary>
        public static readonly string PREF_LOAD_LAST_OPENED = "loadLastOpened";
        public static readonly string PREF_LAST_OPENED = "lastOpened";
        public static readonly string PREF_COUNTY = "county";
        public static readonly string PREF_WINDOWLOCATION_LEFT = "windowLocationX";
        public static readonly string PREF_WINDOWLOCATION_TOP = "windowLocationY";
        public static readonly string PREF_WINDOWSIZE = "windowSize";
        public static readonly string PREF_WINDOWSTATE = "windowState";
        public static readonly string PREF_DEFAULTCASE = "defaultCase";
        public static readonly string PREF_MAXUNDO = "maxUndo";
        public static readonly string PREF_FONTSIZE = "fontSize";
        public static readonly string PREF_CLEANUI = "cleanUi";
        public static readonly string PREF_THEME = "theme";
        public static readonly string THEME_DEFAULT = "Default";
        public static readonly string THEME_CLASSIC = "Classic";

        public delegate void PreferenceChangeHandler(object sender, EventArgs args);
        public event PreferenceChangeHandler FontSizeChanged;
        public event PreferenceChangeHandler CleanUiChanged;
        public event PreferenceChangeHandler RecentFilesChanged;    
        public event PreferenceChangeHandler ThemeChanged;    
        
        private static PropertizerApp global;
        public static PropertizerApp Global {
            get {
                // Created on the first read of Global and returned for every later read.
                if (global == null) {
                    global = new PropertizerApp();
                }
                return global;
            }            
        }

        /// <summary>
        /// Taken from the Windows Forms Application class, brought in by the System.Windows.Forms
        /// using, when the type is first used. VersionName can replace it at run time.
        /// </summary>
        private static string mProductVersion = Application.ProductVersion;

        public static string VersionName {
			get { return mProductVersion; }
			set { mProductVersion = value; }
		}   

        #region Branding

        public string AboutTitle {
            get { return "About " + ProductName; }
        }

        /// <summary>
        /// Joins the assembly's simple name and the informational version with a space. For
        /// example, name Propertizer and version 2.1 give "Propertizer 2.1". AboutTitle and
        /// ReportTitle build on this.
        /// </summary>
        public string ProductName {
            get {
                return String.Format("{0} {1}" ,
                    Assembly.GetExecutingAssembly().GetName().Name, 
                    VersionString);
            }
        }

        public string Version {
            // This is the four-part assembly version, separate from the informational version used
            // in ProductName.
            get { return "Assembly version " + Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string Copyright {
            get {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0) {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }
        public string DaysLeftToRegisterMessage {
            get {
                // The day count is concatenated directly, so 14 gives "You have 14 days to
                // evaluate."
                return "You have " + DaysTilEvalExpiration + " days to evaluate.";
            }
        }    

        #endregion

        #region trial and licensing

        public bool EmulateFirstUse {
            get {return mEmulateFirstUse; }
            set {mEmulateFirstUse = value; }
        } 

        public bool SafeMode {
            get { return mSafeMode; }
            set { mSafeMode = value; }
        }
        public DateTime ExpiryDate {
            get { return mLicenseMgr.ExpiryDate; }
        }

        public ExpiryStatuses ExpiryStatus {
            get { return mLicenseMgr.ExpiryStatus; }
        }

        public Int32 DaysTilExpiration {
            get { return mLicenseMgr.DaysTilExpiration; }
        }

        public Int32 DaysTilEvalExpiration {
            get { return mLicenseMgr.DaysTilEvalExpiration; }
        }

        public ExpiryStatuses EvalExpiryStatus {
            get { return mLicenseMgr.EvalExpiryStatus; }
        }

        public bool Evaluating {
            get { return mLicenseMgr.Evaluating; }
        }

        public bool Expired {
            get { return mLicenseMgr.Expired; }
        }

        public DateTime EvalExpirationDate {
            get { return mLicenseMgr.EvalExpirationDate; }
        }

        #region license and evaluation

        /// <summary>
        /// Copies the manager's first and second personal fields into the attorney's Firstname and
        /// Agency. Any exception is swallowed, leaving whichever fields were already set.
        /// </summary>
        public void GetPersonalization() {
            try {                
                mLicenseMgr.GetPersonalization();
                mLicensedAttorney.Firstname =  mLicenseMgr.Personal1;
                mLicensedAttorney.Agency =   mLicenseMgr.Personal2;
            }
            catch (Exception) {
            }
        }                

        /// <summary>
        /// Logs the manager's state to the console, then returns the result of a second
        /// CheckLicense call, so CheckLicense runs twice per call.
        /// </summary>
        public bool checkLicense() {
            Console.WriteLine("Check License: " + mLicenseMgr.CheckLicense());
            Console.WriteLine("App: " + mLicenseMgr.App.ToString());
            Console.WriteLine("DaysTilEvalExpiration" + mLicenseMgr.DaysTilEvalExpiration.ToString());
            Console.WriteLine("DaysTilExpiration"+ mLicenseMgr.DaysTilExpiration);
            Console.WriteLine("EffectiveEvalDate"+ mLicenseMgr.EffectiveEvalDate);
            Console.WriteLine("EvalExpirationDate"+ mLicenseMgr.EvalExpirationDate);
            Console.WriteLine("EvalExpiryStatus"+ mLicenseMgr.EvalExpiryStatus);
            Console.WriteLine("EvalPeriod"+ mLicenseMgr.EvalPeriod);
            Console.WriteLine("Evaluated"+ mLicenseMgr.Evaluated);
            Console.WriteLine("Evaluating"+ mLicenseMgr.Evaluating);
            Console.WriteLine("Expired"+ mLicenseMgr.Expired);
            Console.WriteLine("Expiring"+ mLicenseMgr.Expiring);
            Console.WriteLine("ExpiryDate"+ mLicenseMgr.ExpiryDate);               
            Console.WriteLine("ExpiryStatus"+ mLicenseMgr.ExpiryStatus);               
            Console.WriteLine("FirstUseDate"+ mLicenseMgr.FirstUseDate);               
            Console.WriteLine("Evaluating: " + mLicenseMgr.Evaluating);               
            return mLicenseMgr.CheckLicense();
        }

        /// <summary>
        /// Saves the license data, then the use date. ApplicationController.Shutdown calls this
        /// just before the application exits.
        /// </summary>
        public void SaveLicenseData() { 
            Console.WriteLine("Saving license");
            mLicenseMgr.SaveLicenseData();
            mLicenseMgr.SaveUseDate();
        }

        public LicenseManager LicenseManager {
            get { return mLicenseMgr; } 
        }

        public void ResetLicenseData() {
            mLicenseMgr.RemoveAllLicenses();
        }

        /// <summary>
        /// Logs the name and agency, then returns the manager's validation result unchanged.
        /// </summary>
        public bool ValidateAndSetLicense(string key, LicenseData licData) {
            Console.WriteLine("ValidateAndSetLicense: " + licData.Name + licData.Agency);
            return mLicenseMgr.ValidateAndSetLicense(key, licData);
        }

        public bool LicenseBypassed {
            get { return mLicenseMgr.Bypass; }
        }

        /// <summary>
        /// ApplicationController reads this to skip every license dialog when true.
        /// </summary>
        public bool Licensed {
            get { return mLicenseMgr.Licensed; }
        }

        /// <summary>
        /// Each read calls GetLicenseData again, so print makes two calls.
        /// </summary>
        public calnera.license.LicenseData LicenseData {
            get { return mLicenseMgr.GetLicenseData(); }
        }

        #endregion

        #endregion
        
        public string ReportTitle {
            // Prefixes a fixed name and a space to ProductName.
            get { return String.Format("{0} {1}", "Contoso", ProductName); }    
        }

        public string print() {
            return LicenseData.ToString() + LicenseData.Key.ToString();
        }

        public static int VersionYear {
            get {
                return int.Parse(Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[0]);
            }
        }

        public  string VersionString {
            get {
                // Reads the assembly's informational version attribute, which is the version text
                // used in ProductName.
                return ((System.Reflection.AssemblyInformationalVersionAttribute)Attribute.
                    GetCustomAttribute(Assembly.GetExecutingAssembly(),
                    typeof(System.Reflection.AssemblyInformationalVersionAttribute))).InformationalVersion;
            }
        }            
    }
}
