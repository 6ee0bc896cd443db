using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Editors;

namespace dissomaster
{
	partial class CalDay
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

		public Label LblDay;
		public WinNumericTextBox NumHours;

		private void InitializeComponent()
		{
			this.LblDay = new System.Windows.Forms.Label();
			this.NumHours = new Xceed.Editors.WinNumericTextBox();
			this.SuspendLayout();
			// 
			// LblDay
			// 
			this.LblDay.Location = new System.Drawing.Point(2, 1);
			this.LblDay.Name = "LblDay";
			this.LblDay.Size = new System.Drawing.Size(28, 16);
			this.LblDay.TabIndex = 0;
			this.LblDay.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// NumHours
			// 
			this.NumHours.Location = new System.Drawing.Point(2, 19);
			this.NumHours.Name = "NumHours";
			this.NumHours.Size = new System.Drawing.Size(60, 20);
			this.NumHours.TabIndex = 1;
			this.NumHours.ValueChanged += new System.EventHandler(this.NumHours_ValueChanged);
			// 
			// CalDay
			// 
			this.Controls.Add(this.NumHours);
			this.Controls.Add(this.LblDay);
			this.Name = "CalDay";
			this.Size = new System.Drawing.Size(64, 42);
			this.ResumeLayout(false);
		}
	}
}
