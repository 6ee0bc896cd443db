using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Propertizer.Applications.Controllers;

namespace Propertizer
{
    /// <summary>
    /// The program's start: the case file named on the command line, then the application controller from the
    /// MEF container, which runs the licence check and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        private CompositionContainer container;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // ApplicationController.Run opens this file once the main window has loaded.
            if (e.Args.Length > 0)
            {
                Properties["StartupFileLocation"] = e.Args[0];
            }

            container = new CompositionContainer(new AssemblyCatalog(typeof(App).Assembly));
            ApplicationController controller = container.GetExportedValue<ApplicationController>();
            controller.Initialize();
            controller.Run();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (container != null)
            {
                container.Dispose();
            }
        }
    }
}
