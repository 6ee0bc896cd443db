using System;
using System.Globalization;
using System.Windows.Forms;
using west.util;

namespace dissomaster
{
	/// <summary>
	/// Edits a user-specified support payment in a grid cell: who pays (one of the two parties) and
	/// the amount. The case screen's controller copies Payer and Amount into the payment.
	/// </summary>
	public partial class CellPaymentEditor : UserControl
	{
		public CellPaymentEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The party who pays. Setting a party offers that party and the other party of the case.
		/// </summary>
		public PartnerComposite Payer
		{
			get { return CmbPayer.SelectedItem as PartnerComposite; }
			set
			{
				if (value != null)
				{
					PartnerComposite other = value.SupportPartner;
					CmbPayer.Items.Clear();
					// The first party of the case first.
					if (other != null && String.CompareOrdinal(other.Id, value.Id) < 0)
					{
						CmbPayer.Items.Add(other);
						CmbPayer.Items.Add(value);
					}
					else
					{
						CmbPayer.Items.Add(value);
						if (other != null)
						{
							CmbPayer.Items.Add(other);
						}
					}
				}
				CmbPayer.SelectedItem = value;
			}
		}

		public decimal Amount
		{
			get { return NumAmount.Value == null ? 0m : Convert.ToDecimal(NumAmount.Value, CultureInfo.InvariantCulture); }
			set { NumAmount.Value = value; }
		}
	}
}
