using System;
using System.Windows.Forms;

namespace dissomaster
{
	static class Program
	{
		/// <summary>
		/// Starts the application: the globals (licence and preferences), the main window and the
		/// controller its start page talks to.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			DmApp app = DmApp.Global;
			frmMain mainForm = new frmMain();
			mainForm.AppController = new AppController(mainForm);
			Application.Run(mainForm);
		}
	}
}
