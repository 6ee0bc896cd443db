using System;
using System.Drawing;
using System.Windows.Forms;

namespace dissomaster
{
	partial class SantaClaraSelectionDialog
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
		public RadioButton RadScNone, RadScA, RadScB, RadScC, RadScD, RadScE, RadScF, RadScG, RadScG2, RadScH, RadScI,
			RadScJ, RadScK, RadScL, RadScM, RadScN, RadScO, RadScP, RadScQ, RadScR, RadScS, RadScT, RadScU, RadScV, RadScW;
		private Button BtnClose;

		private void InitializeComponent()
		{
			this.LblIntro = new System.Windows.Forms.Label();
			this.RadScNone = new System.Windows.Forms.RadioButton();
			this.RadScA = new System.Windows.Forms.RadioButton();
			this.RadScB = new System.Windows.Forms.RadioButton();
			this.RadScC = new System.Windows.Forms.RadioButton();
			this.RadScD = new System.Windows.Forms.RadioButton();
			this.RadScE = new System.Windows.Forms.RadioButton();
			this.RadScF = new System.Windows.Forms.RadioButton();
			this.RadScG = new System.Windows.Forms.RadioButton();
			this.RadScG2 = new System.Windows.Forms.RadioButton();
			this.RadScH = new System.Windows.Forms.RadioButton();
			this.RadScI = new System.Windows.Forms.RadioButton();
			this.RadScJ = new System.Windows.Forms.RadioButton();
			this.RadScK = new System.Windows.Forms.RadioButton();
			this.RadScL = new System.Windows.Forms.RadioButton();
			this.RadScM = new System.Windows.Forms.RadioButton();
			this.RadScN = new System.Windows.Forms.RadioButton();
			this.RadScO = new System.Windows.Forms.RadioButton();
			this.RadScP = new System.Windows.Forms.RadioButton();
			this.RadScQ = new System.Windows.Forms.RadioButton();
			this.RadScR = new System.Windows.Forms.RadioButton();
			this.RadScS = new System.Windows.Forms.RadioButton();
			this.RadScT = new System.Windows.Forms.RadioButton();
			this.RadScU = new System.Windows.Forms.RadioButton();
			this.RadScV = new System.Windows.Forms.RadioButton();
			this.RadScW = new System.Windows.Forms.RadioButton();
			this.BtnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LblIntro
			// 
			this.LblIntro.Location = new System.Drawing.Point(12, 9);
			this.LblIntro.Name = "LblIntro";
			this.LblIntro.Size = new System.Drawing.Size(540, 20);
			this.LblIntro.Text = "Time with the noncustodial parent by Santa Clara option (days a year, share of the year):";
			// 
			// RadScNone
			// 
			this.RadScNone.Location = new System.Drawing.Point(16, 36);
			this.RadScNone.Name = "RadScNone";
			this.RadScNone.Size = new System.Drawing.Size(178, 22);
			this.RadScNone.TabIndex = 0;
			this.RadScNone.UseVisualStyleBackColor = true;
			// 
			// RadScA
			// 
			this.RadScA.Location = new System.Drawing.Point(16, 60);
			this.RadScA.Name = "RadScA";
			this.RadScA.Size = new System.Drawing.Size(178, 22);
			this.RadScA.TabIndex = 1;
			this.RadScA.UseVisualStyleBackColor = true;
			// 
			// RadScB
			// 
			this.RadScB.Location = new System.Drawing.Point(16, 84);
			this.RadScB.Name = "RadScB";
			this.RadScB.Size = new System.Drawing.Size(178, 22);
			this.RadScB.TabIndex = 2;
			this.RadScB.UseVisualStyleBackColor = true;
			// 
			// RadScC
			// 
			this.RadScC.Location = new System.Drawing.Point(16, 108);
			this.RadScC.Name = "RadScC";
			this.RadScC.Size = new System.Drawing.Size(178, 22);
			this.RadScC.TabIndex = 3;
			this.RadScC.UseVisualStyleBackColor = true;
			// 
			// RadScD
			// 
			this.RadScD.Location = new System.Drawing.Point(16, 132);
			this.RadScD.Name = "RadScD";
			this.RadScD.Size = new System.Drawing.Size(178, 22);
			this.RadScD.TabIndex = 4;
			this.RadScD.UseVisualStyleBackColor = true;
			// 
			// RadScE
			// 
			this.RadScE.Location = new System.Drawing.Point(16, 156);
			this.RadScE.Name = "RadScE";
			this.RadScE.Size = new System.Drawing.Size(178, 22);
			this.RadScE.TabIndex = 5;
			this.RadScE.UseVisualStyleBackColor = true;
			// 
			// RadScF
			// 
			this.RadScF.Location = new System.Drawing.Point(16, 180);
			this.RadScF.Name = "RadScF";
			this.RadScF.Size = new System.Drawing.Size(178, 22);
			this.RadScF.TabIndex = 6;
			this.RadScF.UseVisualStyleBackColor = true;
			// 
			// RadScG
			// 
			this.RadScG.Location = new System.Drawing.Point(16, 204);
			this.RadScG.Name = "RadScG";
			this.RadScG.Size = new System.Drawing.Size(178, 22);
			this.RadScG.TabIndex = 7;
			this.RadScG.UseVisualStyleBackColor = true;
			// 
			// RadScG2
			// 
			this.RadScG2.Location = new System.Drawing.Point(16, 228);
			this.RadScG2.Name = "RadScG2";
			this.RadScG2.Size = new System.Drawing.Size(178, 22);
			this.RadScG2.TabIndex = 8;
			this.RadScG2.UseVisualStyleBackColor = true;
			// 
			// RadScH
			// 
			this.RadScH.Location = new System.Drawing.Point(198, 36);
			this.RadScH.Name = "RadScH";
			this.RadScH.Size = new System.Drawing.Size(178, 22);
			this.RadScH.TabIndex = 9;
			this.RadScH.UseVisualStyleBackColor = true;
			// 
			// RadScI
			// 
			this.RadScI.Location = new System.Drawing.Point(198, 60);
			this.RadScI.Name = "RadScI";
			this.RadScI.Size = new System.Drawing.Size(178, 22);
			this.RadScI.TabIndex = 10;
			this.RadScI.UseVisualStyleBackColor = true;
			// 
			// RadScJ
			// 
			this.RadScJ.Location = new System.Drawing.Point(198, 84);
			this.RadScJ.Name = "RadScJ";
			this.RadScJ.Size = new System.Drawing.Size(178, 22);
			this.RadScJ.TabIndex = 11;
			this.RadScJ.UseVisualStyleBackColor = true;
			// 
			// RadScK
			// 
			this.RadScK.Location = new System.Drawing.Point(198, 108);
			this.RadScK.Name = "RadScK";
			this.RadScK.Size = new System.Drawing.Size(178, 22);
			this.RadScK.TabIndex = 12;
			this.RadScK.UseVisualStyleBackColor = true;
			// 
			// RadScL
			// 
			this.RadScL.Location = new System.Drawing.Point(198, 132);
			this.RadScL.Name = "RadScL";
			this.RadScL.Size = new System.Drawing.Size(178, 22);
			this.RadScL.TabIndex = 13;
			this.RadScL.UseVisualStyleBackColor = true;
			// 
			// RadScM
			// 
			this.RadScM.Location = new System.Drawing.Point(198, 156);
			this.RadScM.Name = "RadScM";
			this.RadScM.Size = new System.Drawing.Size(178, 22);
			this.RadScM.TabIndex = 14;
			this.RadScM.UseVisualStyleBackColor = true;
			// 
			// RadScN
			// 
			this.RadScN.Location = new System.Drawing.Point(198, 180);
			this.RadScN.Name = "RadScN";
			this.RadScN.Size = new System.Drawing.Size(178, 22);
			this.RadScN.TabIndex = 15;
			this.RadScN.UseVisualStyleBackColor = true;
			// 
			// RadScO
			// 
			this.RadScO.Location = new System.Drawing.Point(198, 204);
			this.RadScO.Name = "RadScO";
			this.RadScO.Size = new System.Drawing.Size(178, 22);
			this.RadScO.TabIndex = 16;
			this.RadScO.UseVisualStyleBackColor = true;
			// 
			// RadScP
			// 
			this.RadScP.Location = new System.Drawing.Point(198, 228);
			this.RadScP.Name = "RadScP";
			this.RadScP.Size = new System.Drawing.Size(178, 22);
			this.RadScP.TabIndex = 17;
			this.RadScP.UseVisualStyleBackColor = true;
			// 
			// RadScQ
			// 
			this.RadScQ.Location = new System.Drawing.Point(380, 36);
			this.RadScQ.Name = "RadScQ";
			this.RadScQ.Size = new System.Drawing.Size(178, 22);
			this.RadScQ.TabIndex = 18;
			this.RadScQ.UseVisualStyleBackColor = true;
			// 
			// RadScR
			// 
			this.RadScR.Location = new System.Drawing.Point(380, 60);
			this.RadScR.Name = "RadScR";
			this.RadScR.Size = new System.Drawing.Size(178, 22);
			this.RadScR.TabIndex = 19;
			this.RadScR.UseVisualStyleBackColor = true;
			// 
			// RadScS
			// 
			this.RadScS.Location = new System.Drawing.Point(380, 84);
			this.RadScS.Name = "RadScS";
			this.RadScS.Size = new System.Drawing.Size(178, 22);
			this.RadScS.TabIndex = 20;
			this.RadScS.UseVisualStyleBackColor = true;
			// 
			// RadScT
			// 
			this.RadScT.Location = new System.Drawing.Point(380, 108);
			this.RadScT.Name = "RadScT";
			this.RadScT.Size = new System.Drawing.Size(178, 22);
			this.RadScT.TabIndex = 21;
			this.RadScT.UseVisualStyleBackColor = true;
			// 
			// RadScU
			// 
			this.RadScU.Location = new System.Drawing.Point(380, 132);
			this.RadScU.Name = "RadScU";
			this.RadScU.Size = new System.Drawing.Size(178, 22);
			this.RadScU.TabIndex = 22;
			this.RadScU.UseVisualStyleBackColor = true;
			// 
			// RadScV
			// 
			this.RadScV.Location = new System.Drawing.Point(380, 156);
			this.RadScV.Name = "RadScV";
			this.RadScV.Size = new System.Drawing.Size(178, 22);
			this.RadScV.TabIndex = 23;
			this.RadScV.UseVisualStyleBackColor = true;
			// 
			// RadScW
			// 
			this.RadScW.Location = new System.Drawing.Point(380, 180);
			this.RadScW.Name = "RadScW";
			this.RadScW.Size = new System.Drawing.Size(178, 22);
			this.RadScW.TabIndex = 24;
			this.RadScW.UseVisualStyleBackColor = true;
			// 
			// BtnClose
			// 
			this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnClose.Location = new System.Drawing.Point(477, 258);
			this.BtnClose.Name = "BtnClose";
			this.BtnClose.Size = new System.Drawing.Size(75, 23);
			this.BtnClose.TabIndex = 25;
			this.BtnClose.Text = "&Close";
			this.BtnClose.UseVisualStyleBackColor = true;
			// 
			// SantaClaraSelectionDialog
			// 
			this.AcceptButton = this.BtnClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.BtnClose;
			this.ClientSize = new System.Drawing.Size(564, 293);
			this.Controls.Add(this.LblIntro);
			this.Controls.Add(this.RadScNone);
			this.Controls.Add(this.RadScA);
			this.Controls.Add(this.RadScB);
			this.Controls.Add(this.RadScC);
			this.Controls.Add(this.RadScD);
			this.Controls.Add(this.RadScE);
			this.Controls.Add(this.RadScF);
			this.Controls.Add(this.RadScG);
			this.Controls.Add(this.RadScG2);
			this.Controls.Add(this.RadScH);
			this.Controls.Add(this.RadScI);
			this.Controls.Add(this.RadScJ);
			this.Controls.Add(this.RadScK);
			this.Controls.Add(this.RadScL);
			this.Controls.Add(this.RadScM);
			this.Controls.Add(this.RadScN);
			this.Controls.Add(this.RadScO);
			this.Controls.Add(this.RadScP);
			this.Controls.Add(this.RadScQ);
			this.Controls.Add(this.RadScR);
			this.Controls.Add(this.RadScS);
			this.Controls.Add(this.RadScT);
			this.Controls.Add(this.RadScU);
			this.Controls.Add(this.RadScV);
			this.Controls.Add(this.RadScW);
			this.Controls.Add(this.BtnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SantaClaraSelectionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Santa Clara timeshare option";
			this.ResumeLayout(false);
		}
	}
}
