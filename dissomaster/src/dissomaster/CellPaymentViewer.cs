using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using west.util;

namespace dissomaster
{
	/// <summary>
	/// Shows a user-specified support payment in a grid cell (PaymentViewerManager): who pays, and
	/// the amount in the case's display period. Null shows nothing.
	/// </summary>
	public partial class CellPaymentViewer : UserControl
	{
		private UserPaymentComposite mValue;

		public CellPaymentViewer()
		{
			InitializeComponent();
		}

		public UserPaymentComposite Value
		{
			get { return mValue; }
			set
			{
				mValue = value;
				LblPayor.Text = value == null ? "" : (value.PayorNameOrRole ?? "");
				LblAmount.Text = value == null ? "" : value.Payment.ToString("#,0.00", CultureInfo.CurrentCulture);
				PerformLayout();
			}
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size payor = LblPayor.GetPreferredSize(Size.Empty);
			Size amount = LblAmount.GetPreferredSize(Size.Empty);
			return new Size(payor.Width + amount.Width + 12, Math.Max(payor.Height, amount.Height) + 4);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// The payor at the left, the amount at the right.
			Size amount = LblAmount.GetPreferredSize(Size.Empty);
			LblPayor.Location = new Point(2, (ClientSize.Height - LblPayor.Height) / 2);
			LblAmount.Location = new Point(Math.Max(LblPayor.Right + 4, ClientSize.Width - amount.Width - 2), (ClientSize.Height - amount.Height) / 2);
		}
	}
}
