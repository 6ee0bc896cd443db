/*
 * Drives startup: Initialize sets default template and document folders on first use, then Run
 * performs the license check, shows a timed splash and shows the shell window bound to the shared
 * ShellViewModel. Initialize must come before Run, because RunFirstUse clears IsFirstUse and its
 * settings save is what persists the paths set here. A license dialog that does not return true
 * ends the program through Shutdown, which also handles the shell window's Closing event.
 */
using System;
using System.Windows;
using System.Reflection;
using System.IO;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Waf.Applications;
using Propertizer.Domain;
using Propertizer.Presentation.Views;
using Propertizer.Applications.ViewModels;
using Propertizer.Properties;
namespace Propertizer.Applications.Controllers
{

    [Export]
    internal class ApplicationController : Controller
    {
        readonly ShellWindow window;

        [ImportingConstructor]
        public ApplicationController()
        {
            window = new ShellWindow();    
        }

        public void Initialize()
        {
            if (Settings.Default.IsFirstUse) {
                ConfigurePaths();
            }

        }

        /// <summary>
        /// The template folder becomes the folder of the executing assembly. The document folder is
        /// filled only when none is stored, using a Propertizer folder under the Personal folder.
        /// </summary>
        private void ConfigurePaths() {
            // Default template directory based on the path of the application.
            Settings.Default.DefaultTemplateDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Ensure default file path is set and exists, or create it.
            EnsurePathExists(Settings.Default.DefaultTemplateDirectory);            
            if (Settings.Default.DefaultDirectory == "") {
                Settings.Default.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Propertizer";
                EnsurePathExists(Settings.Default.DefaultDirectory);
            }
        }            

        /// <summary>
        /// Licensed installs see no dialog. On first use the first-use dialog replaces the demo
        /// dialog. A result other than true, including null, calls Shutdown.
        /// </summary>
        private void RunLicenseCheck() {
            if (PropertizerApp.Global.Licensed) return;
            if (Settings.Default.IsFirstUse) {
                RunFirstUse();
                return;
            }
            LicenseDemoDialog exitWindow = new LicenseDemoDialog();
            LicenseViewModel licenseVM = new LicenseViewModel(exitWindow);
            exitWindow.ShowDialog();                        
            if (exitWindow.DialogResult != true) {
                Console.WriteLine(window.DialogResult + "Dialog Results");
                Shutdown();
            }
        }

        private void RunFirstUse() {
            FirstUse firstUse = new FirstUse();
            LicenseViewModel licenseVM = new LicenseViewModel(firstUse);
            firstUse.ShowDialog();
            // The flag is cleared and saved whatever the result, so a later start shows the demo
            // dialog instead.
            Settings.Default.IsFirstUse = false;
            Settings.Default.Save();
            if (firstUse.DialogResult != true) {
                Shutdown();
            }
        } 

       
        public void Run()
        {            
            RunLicenseCheck();
            // When the licence check has ended the program, nothing more is shown.
            if (Application.Current.Dispatcher.HasShutdownStarted) return;
            
            ShowSplashScreen();

            object startupFile = Application.Current.Properties["StartupFileLocation"];
            if (startupFile != null) {
                // Opening waits for Loaded, and by then the DataContext assignment below has run.
                window.Loaded += (o, e) => {
                    (window.DataContext as ShellViewModel).OpenFile(startupFile.ToString());
                };
            }

            // Shutdown's optional parameters let it serve as the CancelEventHandler for Closing.
            window.Closing += Shutdown;                        
            window.DataContext = ShellViewModel.Instance;            
            window.Show();
        }
        

        private void ShowSplashScreen() {
            SplashWithData splash = new SplashWithData();
            splash.DataContext = PropertizerApp.Global;
            splash.Show(); 
            // The calling thread is held for 4000 ms, and the shell window appears only after the
            // splash closes.
            System.Threading.Thread.Sleep(4000);
            splash.Close();            
        }
               
        public static void Shutdown(object sender = null, CancelEventArgs args = null)
        {
            // If the view model reports unresolved changes, closing is vetoed when args exist and
            // nothing else happens. Otherwise license data is saved before the application shuts
            // down.
            bool cancel = !ShellViewModel.Instance.ChangesSavedOrNoChanges();
            if (args != null) {
                args.Cancel = cancel;
            }
            if (cancel) return;
            PropertizerApp.Global.SaveLicenseData();
            Application.Current.Shutdown();
        }        

        public static void EnsurePathExists(string path) {
            try {
                // CreateDirectory also makes any missing parent folders; a failure is only written
                // to the console.
                if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
            } catch (Exception e) {
                System.Console.WriteLine(e.Message);
            }
        }

    }
}
