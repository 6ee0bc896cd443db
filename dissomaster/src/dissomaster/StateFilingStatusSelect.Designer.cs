using System;
using System.Drawing;
using System.Windows.Forms;

namespace dissomaster
{
	partial class StateFilingStatusSelect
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

		private Label LblIntro;
		private GroupBox GrpP1, GrpP2;
		private RadioButton RadP1UseFed, RadP1Single, RadP1Hoh, RadP1MfjIn, RadP1MfjOut, RadP1MfsIn, RadP1MfsOut;
		private RadioButton RadP2UseFed, RadP2Single, RadP2Hoh, RadP2MfjIn, RadP2MfjOut, RadP2MfsIn, RadP2MfsOut;
		private Button BtnClose;

		private void InitializeComponent()
		{
			this.LblIntro = new System.Windows.Forms.Label();
			this.GrpP1 = new System.Windows.Forms.GroupBox();
			this.GrpP2 = new System.Windows.Forms.GroupBox();
			this.RadP1UseFed = new System.Windows.Forms.RadioButton();
			this.RadP1Single = new System.Windows.Forms.RadioButton();
			this.RadP1Hoh = new System.Windows.Forms.RadioButton();
			this.RadP1MfjIn = new System.Windows.Forms.RadioButton();
			this.RadP1MfjOut = new System.Windows.Forms.RadioButton();
			this.RadP1MfsIn = new System.Windows.Forms.RadioButton();
			this.RadP1MfsOut = new System.Windows.Forms.RadioButton();
			this.RadP2UseFed = new System.Windows.Forms.RadioButton();
			this.RadP2Single = new System.Windows.Forms.RadioButton();
			this.RadP2Hoh = new System.Windows.Forms.RadioButton();
			this.RadP2MfjIn = new System.Windows.Forms.RadioButton();
			this.RadP2MfjOut = new System.Windows.Forms.RadioButton();
			this.RadP2MfsIn = new System.Windows.Forms.RadioButton();
			this.RadP2MfsOut = new System.Windows.Forms.RadioButton();
			this.BtnClose = new System.Windows.Forms.Button();
			this.GrpP1.SuspendLayout();
			this.GrpP2.SuspendLayout();
			this.SuspendLayout();
			// 
			// LblIntro
			// 
			this.LblIntro.Location = new System.Drawing.Point(12, 9);
			this.LblIntro.Name = "LblIntro";
			this.LblIntro.Size = new System.Drawing.Size(536, 20);
			this.LblIntro.Text = "California filing status of each party; the other party's follows where the two must match.";
			// 
			// GrpP1
			// 
			this.GrpP1.Controls.Add(this.RadP1UseFed);
			this.GrpP1.Controls.Add(this.RadP1Single);
			this.GrpP1.Controls.Add(this.RadP1Hoh);
			this.GrpP1.Controls.Add(this.RadP1MfjIn);
			this.GrpP1.Controls.Add(this.RadP1MfjOut);
			this.GrpP1.Controls.Add(this.RadP1MfsIn);
			this.GrpP1.Controls.Add(this.RadP1MfsOut);
			this.GrpP1.Location = new System.Drawing.Point(12, 34);
			this.GrpP1.Name = "GrpP1";
			this.GrpP1.Size = new System.Drawing.Size(260, 203);
			this.GrpP1.TabIndex = 0;
			this.GrpP1.TabStop = false;
			// 
			// RadP1UseFed
			// 
			this.RadP1UseFed.Location = new System.Drawing.Point(10, 20);
			this.RadP1UseFed.Name = "RadP1UseFed";
			this.RadP1UseFed.Size = new System.Drawing.Size(244, 22);
			this.RadP1UseFed.TabIndex = 0;
			this.RadP1UseFed.Text = "Same as the federal filing status";
			this.RadP1UseFed.UseVisualStyleBackColor = true;
			this.RadP1UseFed.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP1Single
			// 
			this.RadP1Single.Location = new System.Drawing.Point(10, 45);
			this.RadP1Single.Name = "RadP1Single";
			this.RadP1Single.Size = new System.Drawing.Size(244, 22);
			this.RadP1Single.TabIndex = 1;
			this.RadP1Single.Text = "Single";
			this.RadP1Single.UseVisualStyleBackColor = true;
			this.RadP1Single.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP1Hoh
			// 
			this.RadP1Hoh.Location = new System.Drawing.Point(10, 70);
			this.RadP1Hoh.Name = "RadP1Hoh";
			this.RadP1Hoh.Size = new System.Drawing.Size(244, 22);
			this.RadP1Hoh.TabIndex = 2;
			this.RadP1Hoh.Text = "Head of household";
			this.RadP1Hoh.UseVisualStyleBackColor = true;
			this.RadP1Hoh.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP1MfjIn
			// 
			this.RadP1MfjIn.Location = new System.Drawing.Point(10, 95);
			this.RadP1MfjIn.Name = "RadP1MfjIn";
			this.RadP1MfjIn.Size = new System.Drawing.Size(244, 22);
			this.RadP1MfjIn.TabIndex = 3;
			this.RadP1MfjIn.Text = "Married filing jointly, with the other party";
			this.RadP1MfjIn.UseVisualStyleBackColor = true;
			this.RadP1MfjIn.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP1MfjOut
			// 
			this.RadP1MfjOut.Location = new System.Drawing.Point(10, 120);
			this.RadP1MfjOut.Name = "RadP1MfjOut";
			this.RadP1MfjOut.Size = new System.Drawing.Size(244, 22);
			this.RadP1MfjOut.TabIndex = 4;
			this.RadP1MfjOut.Text = "Married filing jointly, with a new spouse";
			this.RadP1MfjOut.UseVisualStyleBackColor = true;
			this.RadP1MfjOut.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP1MfsIn
			// 
			this.RadP1MfsIn.Location = new System.Drawing.Point(10, 145);
			this.RadP1MfsIn.Name = "RadP1MfsIn";
			this.RadP1MfsIn.Size = new System.Drawing.Size(244, 22);
			this.RadP1MfsIn.TabIndex = 5;
			this.RadP1MfsIn.Text = "Married filing separately, from the other party";
			this.RadP1MfsIn.UseVisualStyleBackColor = true;
			this.RadP1MfsIn.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP1MfsOut
			// 
			this.RadP1MfsOut.Location = new System.Drawing.Point(10, 170);
			this.RadP1MfsOut.Name = "RadP1MfsOut";
			this.RadP1MfsOut.Size = new System.Drawing.Size(244, 22);
			this.RadP1MfsOut.TabIndex = 6;
			this.RadP1MfsOut.Text = "Married filing separately, from a new spouse";
			this.RadP1MfsOut.UseVisualStyleBackColor = true;
			this.RadP1MfsOut.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// GrpP2
			// 
			this.GrpP2.Controls.Add(this.RadP2UseFed);
			this.GrpP2.Controls.Add(this.RadP2Single);
			this.GrpP2.Controls.Add(this.RadP2Hoh);
			this.GrpP2.Controls.Add(this.RadP2MfjIn);
			this.GrpP2.Controls.Add(this.RadP2MfjOut);
			this.GrpP2.Controls.Add(this.RadP2MfsIn);
			this.GrpP2.Controls.Add(this.RadP2MfsOut);
			this.GrpP2.Location = new System.Drawing.Point(288, 34);
			this.GrpP2.Name = "GrpP2";
			this.GrpP2.Size = new System.Drawing.Size(260, 203);
			this.GrpP2.TabIndex = 1;
			this.GrpP2.TabStop = false;
			// 
			// RadP2UseFed
			// 
			this.RadP2UseFed.Location = new System.Drawing.Point(10, 20);
			this.RadP2UseFed.Name = "RadP2UseFed";
			this.RadP2UseFed.Size = new System.Drawing.Size(244, 22);
			this.RadP2UseFed.TabIndex = 0;
			this.RadP2UseFed.Text = "Same as the federal filing status";
			this.RadP2UseFed.UseVisualStyleBackColor = true;
			this.RadP2UseFed.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP2Single
			// 
			this.RadP2Single.Location = new System.Drawing.Point(10, 45);
			this.RadP2Single.Name = "RadP2Single";
			this.RadP2Single.Size = new System.Drawing.Size(244, 22);
			this.RadP2Single.TabIndex = 1;
			this.RadP2Single.Text = "Single";
			this.RadP2Single.UseVisualStyleBackColor = true;
			this.RadP2Single.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP2Hoh
			// 
			this.RadP2Hoh.Location = new System.Drawing.Point(10, 70);
			this.RadP2Hoh.Name = "RadP2Hoh";
			this.RadP2Hoh.Size = new System.Drawing.Size(244, 22);
			this.RadP2Hoh.TabIndex = 2;
			this.RadP2Hoh.Text = "Head of household";
			this.RadP2Hoh.UseVisualStyleBackColor = true;
			this.RadP2Hoh.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP2MfjIn
			// 
			this.RadP2MfjIn.Location = new System.Drawing.Point(10, 95);
			this.RadP2MfjIn.Name = "RadP2MfjIn";
			this.RadP2MfjIn.Size = new System.Drawing.Size(244, 22);
			this.RadP2MfjIn.TabIndex = 3;
			this.RadP2MfjIn.Text = "Married filing jointly, with the other party";
			this.RadP2MfjIn.UseVisualStyleBackColor = true;
			this.RadP2MfjIn.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP2MfjOut
			// 
			this.RadP2MfjOut.Location = new System.Drawing.Point(10, 120);
			this.RadP2MfjOut.Name = "RadP2MfjOut";
			this.RadP2MfjOut.Size = new System.Drawing.Size(244, 22);
			this.RadP2MfjOut.TabIndex = 4;
			this.RadP2MfjOut.Text = "Married filing jointly, with a new spouse";
			this.RadP2MfjOut.UseVisualStyleBackColor = true;
			this.RadP2MfjOut.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP2MfsIn
			// 
			this.RadP2MfsIn.Location = new System.Drawing.Point(10, 145);
			this.RadP2MfsIn.Name = "RadP2MfsIn";
			this.RadP2MfsIn.Size = new System.Drawing.Size(244, 22);
			this.RadP2MfsIn.TabIndex = 5;
			this.RadP2MfsIn.Text = "Married filing separately, from the other party";
			this.RadP2MfsIn.UseVisualStyleBackColor = true;
			this.RadP2MfsIn.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// RadP2MfsOut
			// 
			this.RadP2MfsOut.Location = new System.Drawing.Point(10, 170);
			this.RadP2MfsOut.Name = "RadP2MfsOut";
			this.RadP2MfsOut.Size = new System.Drawing.Size(244, 22);
			this.RadP2MfsOut.TabIndex = 6;
			this.RadP2MfsOut.Text = "Married filing separately, from a new spouse";
			this.RadP2MfsOut.UseVisualStyleBackColor = true;
			this.RadP2MfsOut.Click += new System.EventHandler(this.RadFilingStatus_Click);
			// 
			// BtnClose
			// 
			this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnClose.Location = new System.Drawing.Point(473, 247);
			this.BtnClose.Name = "BtnClose";
			this.BtnClose.Size = new System.Drawing.Size(75, 23);
			this.BtnClose.TabIndex = 2;
			this.BtnClose.Text = "&Close";
			this.BtnClose.UseVisualStyleBackColor = true;
			// 
			// StateFilingStatusSelect
			// 
			this.AcceptButton = this.BtnClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.BtnClose;
			this.ClientSize = new System.Drawing.Size(560, 282);
			this.Controls.Add(this.LblIntro);
			this.Controls.Add(this.GrpP1);
			this.Controls.Add(this.GrpP2);
			this.Controls.Add(this.BtnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StateFilingStatusSelect";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "California filing status";
			this.GrpP1.ResumeLayout(false);
			this.GrpP2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
