using System;
using System.Globalization;
using System.Windows.Forms;
using west.support.timeshare;

namespace dissomaster
{
	/// <summary>
	/// Picks the Santa Clara timeshare option of a child: one radio button per option, each with the
	/// days a year with the noncustodial parent it stands for. The case screen's controller checks
	/// the child's option before showing the dialog and stores the option clicked.
	/// </summary>
	public partial class SantaClaraSelectionDialog : Form
	{
		public SantaClaraSelectionDialog()
		{
			InitializeComponent();

			RadioButton[] radios = { RadScNone, RadScA, RadScB, RadScC, RadScD, RadScE, RadScF, RadScG, RadScG2, RadScH,
				RadScI, RadScJ, RadScK, RadScL, RadScM, RadScN, RadScO, RadScP, RadScQ, RadScR, RadScS, RadScT, RadScU,
				RadScV, RadScW };
			for (int i = 0; i < radios.Length; i++)
			{
				SantaClaraTimeshareOption opt = (SantaClaraTimeshareOption)i;
				radios[i].Text = String.Format(CultureInfo.CurrentCulture, "{0}: {1:0} days ({2:0.##%})",
					opt == SantaClaraTimeshareOption.None ? "None" : "Option " + opt,
					Timeshare.SantaClaraOptionDays[i], Timeshare.GetSantaClaraTimeshare(opt));
			}
		}
	}
}
