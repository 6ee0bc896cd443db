using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Editors;

namespace dissomaster
{
	partial class CellPaymentEditor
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

		private ComboBox CmbPayer;
		private WinNumericTextBox NumAmount;

		private void InitializeComponent()
		{
			this.CmbPayer = new System.Windows.Forms.ComboBox();
			this.NumAmount = new Xceed.Editors.WinNumericTextBox();
			this.SuspendLayout();
			// 
			// CmbPayer
			// 
			this.CmbPayer.DisplayMember = "NameOrRole";
			this.CmbPayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CmbPayer.Location = new System.Drawing.Point(0, 0);
			this.CmbPayer.Name = "CmbPayer";
			this.CmbPayer.Size = new System.Drawing.Size(110, 21);
			this.CmbPayer.TabIndex = 0;
			// 
			// NumAmount
			// 
			this.NumAmount.Location = new System.Drawing.Point(114, 0);
			this.NumAmount.Name = "NumAmount";
			this.NumAmount.Size = new System.Drawing.Size(86, 21);
			this.NumAmount.TabIndex = 1;
			this.NumAmount.TextBoxArea.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// CellPaymentEditor
			// 
			this.Controls.Add(this.CmbPayer);
			this.Controls.Add(this.NumAmount);
			this.Name = "CellPaymentEditor";
			this.Size = new System.Drawing.Size(200, 21);
			this.ResumeLayout(false);
		}
	}
}
