using System;
using System.Drawing;
using System.Windows.Forms;

namespace dissomaster
{
	partial class CellPaymentViewer
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private Label LblPayor;
		private Label LblAmount;

		private void InitializeComponent()
		{
			this.LblPayor = new System.Windows.Forms.Label();
			this.LblAmount = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// LblPayor
			// 
			this.LblPayor.AutoSize = true;
			this.LblPayor.Location = new System.Drawing.Point(2, 2);
			this.LblPayor.Name = "LblPayor";
			this.LblPayor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LblAmount
			// 
			this.LblAmount.AutoSize = true;
			this.LblAmount.Location = new System.Drawing.Point(60, 2);
			this.LblAmount.Name = "LblAmount";
			this.LblAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CellPaymentViewer
			// 
			this.Controls.Add(this.LblPayor);
			this.Controls.Add(this.LblAmount);
			this.Name = "CellPaymentViewer";
			this.Size = new System.Drawing.Size(120, 20);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
