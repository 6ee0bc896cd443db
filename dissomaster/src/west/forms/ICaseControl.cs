using System;
using System.Windows.Forms;

namespace west.forms
{
/// <summary>
/// Implemented by view controls so the master can forward case commands to whichever view is
/// current.
/// </summary>
public interface ICaseControl
{
     /// <summary>
     /// Provides an interface to allow the master to instruct the current view
     /// to create a new case.
     /// </summary>
     void NewCase();

     /// <summary>
     /// Provides an interface to allow the View Control to respond and save the
     /// current case.
     /// </summary>
     void SaveCase();

     /// <summary>
     /// Provides an interface to allow the View Control to respond and open an existing
     /// case.
     /// </summary>
     void OpenCase();
     void PrintCase();
     void ShowReports(String initReportKey);
}
}
