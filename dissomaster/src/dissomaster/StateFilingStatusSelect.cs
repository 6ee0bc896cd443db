using System;
using System.Windows.Forms;
using west.support;
using west.tax.us;
using west.util;

namespace dissomaster
{
	/// <summary>
	/// Picks the California filing status of both parties (opened from the California filing status
	/// row of the input grid): the federal one, or one of the state's own. A status clicked is set
	/// through the case screen's controller at once, which makes the other party's state status one
	/// that goes with it and recalculates; the dialog then shows both again.
	/// </summary>
	public partial class StateFilingStatusSelect : Form
	{
		private readonly DmCaseViewController mController;
		private readonly RadioButton[] mP1Radios, mP2Radios;
		// The first radio (index 0) is the federal status; these are the others.
		private static readonly FilingStatus[] Statuses = { FilingStatus.Single, FilingStatus.HeadOfHousehold,
			FilingStatus.MarriedFilingJoint, FilingStatus.MarriedFilingJoint,
			FilingStatus.MarriedFilingSeparate, FilingStatus.MarriedFilingSeparate };
		private static readonly MfjType?[] MfjTypes = { null, null, MfjType.In, MfjType.Out, MfjType.In, MfjType.Out };

		public StateFilingStatusSelect(DmCaseViewController controller)
		{
			InitializeComponent();
			mController = controller;
			mP1Radios = new[] { RadP1UseFed, RadP1Single, RadP1Hoh, RadP1MfjIn, RadP1MfjOut, RadP1MfsIn, RadP1MfsOut };
			mP2Radios = new[] { RadP2UseFed, RadP2Single, RadP2Hoh, RadP2MfjIn, RadP2MfjOut, RadP2MfsIn, RadP2MfsOut };
			GrpP1.Text = controller.CaseComposite.p1.NameOrRole;
			GrpP2.Text = controller.CaseComposite.p2.NameOrRole;
			showStatuses();
		}

		private void showStatuses()
		{
			showStatus(mController.CaseComposite.p1, mP1Radios);
			showStatus(mController.CaseComposite.p2, mP2Radios);
		}

		private static void showStatus(PartnerComposite p, RadioButton[] radios)
		{
			radios[0].Checked = !p.SplitFilingStatus;
			for (int i = 1; i < radios.Length; i++)
			{
				radios[i].Checked = p.SplitFilingStatus && p.RawStateFilingStatus == Statuses[i - 1]
					&& (MfjTypes[i - 1] == null || p.StateMfjType == MfjTypes[i - 1]);
			}
		}

		private void RadFilingStatus_Click(object sender, EventArgs e)
		{
			PartnerComposite p = Array.IndexOf(mP1Radios, sender) >= 0 ? mController.CaseComposite.p1 : mController.CaseComposite.p2;
			int i = Math.Max(Array.IndexOf(mP1Radios, sender), Array.IndexOf(mP2Radios, sender));
			if (i == 0)
			{
				mController.SetUseFedFilingStatus(p);
			}
			else if (MfjTypes[i - 1] == null)
			{
				mController.SetStateFilingStatus(p, Statuses[i - 1]);
			}
			else
			{
				mController.SetStateFilingStatus(p, Statuses[i - 1], MfjTypes[i - 1].Value);
			}
			showStatuses();
		}
	}
}
