namespace dissomaster
{
    partial class DmFieldDescriptor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fplLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblHelpText = new System.Windows.Forms.Label();
            this.fplLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // fplLayout
            // 
            this.fplLayout.AutoSize = true;
            this.fplLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fplLayout.Controls.Add(this.lblDescription);
            this.fplLayout.Controls.Add(this.lblHelpText);
            this.fplLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.fplLayout.Location = new System.Drawing.Point(0, 0);
            this.fplLayout.Margin = new System.Windows.Forms.Padding(0);
            this.fplLayout.Name = "fplLayout";
            this.fplLayout.Size = new System.Drawing.Size(437, 26);
            this.fplLayout.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDescription.AutoSize = true;
            this.fplLayout.SetFlowBreak(this.lblDescription, true);
            this.lblDescription.Location = new System.Drawing.Point(3, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(83, 13);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Field description";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDescription.UseMnemonic = false;
            // 
            // lblHelpText
            // 
            this.lblHelpText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblHelpText.AutoSize = true;
            this.lblHelpText.BackColor = System.Drawing.Color.Transparent;
            this.fplLayout.SetFlowBreak(this.lblHelpText, true);
            this.lblHelpText.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.lblHelpText.Location = new System.Drawing.Point(8, 13);
            this.lblHelpText.Margin = new System.Windows.Forms.Padding(8, 0, 3, 0);
            this.lblHelpText.Name = "lblHelpText";
            this.lblHelpText.Size = new System.Drawing.Size(52, 13);
            this.lblHelpText.TabIndex = 1;
            this.lblHelpText.Text = "Help text.";
            this.lblHelpText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHelpText.UseMnemonic = false;
            this.lblHelpText.Visible = false;
            // 
            // DmFieldDescriptor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fplLayout);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DmFieldDescriptor";
            this.Size = new System.Drawing.Size(437, 150);
            this.fplLayout.ResumeLayout(false);
            this.fplLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel fplLayout;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblHelpText;
    }
}
