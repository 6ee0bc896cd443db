using System;
using System.Windows.Forms;
using west.support;
using west.tax.us;
using west.util;

namespace dissomaster
{
	/// <summary>
	/// Picks the federal filing status of both parties (opened from the filing status row of the
	/// input grid). A status clicked is set through the case screen's controller at once, which
	/// makes the other party's status one that goes with it and recalculates; the dialog then shows
	/// both again.
	/// </summary>
	public partial class FedFilingStatusSelect : Form
	{
		private readonly DmCaseViewController mController;
		private readonly RadioButton[] mP1Radios, mP2Radios;
		private static readonly FilingStatus[] Statuses = { FilingStatus.Single, FilingStatus.HeadOfHousehold,
			FilingStatus.MarriedFilingJoint, FilingStatus.MarriedFilingJoint,
			FilingStatus.MarriedFilingSeparate, FilingStatus.MarriedFilingSeparate };
		// With the other party (In) or with a new spouse (Out); unmarried statuses keep theirs.
		private static readonly MfjType?[] MfjTypes = { null, null, MfjType.In, MfjType.Out, MfjType.In, MfjType.Out };

		public FedFilingStatusSelect(DmCaseViewController controller)
		{
			InitializeComponent();
			mController = controller;
			mP1Radios = new[] { RadP1Single, RadP1Hoh, RadP1MfjIn, RadP1MfjOut, RadP1MfsIn, RadP1MfsOut };
			mP2Radios = new[] { RadP2Single, RadP2Hoh, RadP2MfjIn, RadP2MfjOut, RadP2MfsIn, RadP2MfsOut };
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
			for (int i = 0; i < radios.Length; i++)
			{
				radios[i].Checked = p.RawFilingStatus == Statuses[i]
					&& (MfjTypes[i] == null || p.MfjType == MfjTypes[i]);
			}
		}

		private void RadFilingStatus_Click(object sender, EventArgs e)
		{
			PartnerComposite p = Array.IndexOf(mP1Radios, sender) >= 0 ? mController.CaseComposite.p1 : mController.CaseComposite.p2;
			int i = Math.Max(Array.IndexOf(mP1Radios, sender), Array.IndexOf(mP2Radios, sender));
			if (MfjTypes[i] == null)
			{
				mController.SetFilingStatus(p, Statuses[i]);
			}
			else
			{
				mController.SetFilingStatus(p, Statuses[i], MfjTypes[i].Value);
			}
			showStatuses();
		}
	}
}
