/*
 * A dialog that edits the case's variation-report settings held by the report generator. init
 * fills the partner, variable and time-period combo boxes and then copies the current settings
 * into the controls; commit copies the controls back into the same settings object, and it runs
 * only from FormClosing when the dialog result is OK and every field validates. KeyPress filters
 * limit which characters the value boxes accept, Validating handlers flag bad values through
 * errorProvider1, and Validated handlers clear those flags. Restore Defaults resets the settings
 * object directly, so that change stays even if the dialog is then cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using west;
using west.reports;
using west.util;

namespace dissomaster
{
	public class frmVariationSettings : Form
	{
		#region "member variables"
		/// <summary>
		/// The settings are read from and written to this generator's case composite in place; the
		/// form keeps no copy of them.
		/// </summary>
		west.reports.ReportGenerator mGenerator;
		#endregion

		#region "construction"
		public frmVariationSettings(ReportGenerator rg)
		{
			mGenerator = rg;
			InitializeComponent();
			init();
		}

		private void init() {

			// Needs at least two partner composites. Combo index 0 is the first one, and commit
			// maps index 0 to P1.
			BasePartnerReportComposite p1 = mGenerator.CaseReportComposite.PartnerCompositeList[0];
			BasePartnerReportComposite p2 = mGenerator.CaseReportComposite.PartnerCompositeList[1];
			BonusReportSettings settings = mGenerator.CaseReportComposite.VariationReportSettings;
			
			cmbPartner.Items.Add(p1.NameOrRole);
			cmbPartner.Items.Add(p2.NameOrRole);

			// Each item is the enum value's string form, and commit turns the selected string back
			// into the enum through EnumHelper.
			foreach (west.reports.BonusReportVariable value in System.Enum.GetValues(typeof(west.reports.BonusReportVariable))){
				cmbVariable.Items.Add(west.EnumHelper.GetStringValue(value));				
			}
			
			// Each item is a wrapper whose Period is what updateUi matches and what commit stores.
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Weekly, 0));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Bi_weekly, 1));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Semi_monthly, 2));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Monthly, 3));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Bi_monthly, 4));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Quarterly, 5));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Semi_annual, 6));
			cmbTimePeriod.Items.Add(new TimePeriodWrapper(TimePeriod.Yearly, 7));

			updateUi(settings);
		} 
		#endregion

		#region "private nethods"

		private void updateUi() {
			updateUi(mGenerator.CaseReportComposite.VariationReportSettings);
		}
		
		private void updateUi(BonusReportSettings settings) {
			// If no wrapper matches the stored period, the selection falls back to index 0, the
			// weekly entry; the loop does not stop early, so the last match wins.
			int index = 0;
			foreach (object item in cmbTimePeriod.Items) {
				if ((item as TimePeriodWrapper).Period == settings.ReportPeriod) {
					index = cmbTimePeriod.Items.IndexOf(item);
				}
			}
			cmbTimePeriod.SelectedIndex = index;
			cmbVariable.SelectedItem = west.EnumHelper.GetStringValue(settings.ReportVariable);
			cmbPartner.SelectedItem = mGenerator.SupportCase.NameOrRole(settings.PartnerToReport);
			// "#,0" adds group separators and drops decimals, so 12345.6 shows as "12,346"; the
			// discount uses plain ToString so its decimals survive.
			txtStart.Text = settings.StartValue.ToString("#,0");
			txtEnd.Text = settings.EndValue.ToString("#,0");
			txtIncrement.Text = settings.Increment.ToString("#,0");
			txtDiscount.Text = settings.SsDiscount.ToString();
		}

		private void commit() {
			BonusReportSettings settings = mGenerator.CaseReportComposite.VariationReportSettings;

			// decimal.Parse with its default number style accepts the group separators updateUi
			// wrote, but an empty or otherwise invalid box would throw, so commit relies on
			// validation having passed.
			settings.StartValue = decimal.Parse(txtStart.Text);
			settings.EndValue = decimal.Parse(txtEnd.Text);
			settings.Increment = decimal.Parse(txtIncrement.Text);
			settings.SsDiscount = decimal.Parse(txtDiscount.Text);

			settings.ReportPeriod = (cmbTimePeriod.SelectedItem as TimePeriodWrapper).Period;
			settings.ReportVariable = EnumHelper.GetEnumValue<BonusReportVariable>(cmbVariable.SelectedItem.ToString());
			// Combo index 0 maps to P1, and any other index, including -1 for no selection, maps
			// to P2.
			settings.PartnerToReport = cmbPartner.SelectedIndex == 0 ? mGenerator.SupportCase.P1 : mGenerator.SupportCase.P2;
		}
		#endregion

		#region "event handlers"
		private void btnOk_Click(object sender, EventArgs e)
		{

		}

		private void txtStart_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Shared by the start, end and increment boxes; marking the key as handled discards
			// it.
			e.Handled = !numberFilter(e.KeyChar);
		}

		/// <summary>
		/// validates that the charater is a number or control character
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private bool numberFilter(char c)
		{
			// IsControl lets Backspace and control-key shortcuts through.
			return (Char.IsNumber(c) || Char.IsControl(c));
		}

		/// <summary>
		/// validates that the charater is a number, control character or period
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private bool decimalFilter(char c)
		{
			return (Char.IsNumber(c) || c == '.' || c == '\b' || Char.IsControl(c));
		}

		/// <summary>
		/// valides that the ss discount (or any field that allows decimals) contains only valid characters
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtSsDiscount_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !decimalFilter(e.KeyChar);
		}

		/// <summary>
		/// validates that the text value of text1 is greater than text2
		/// </summary>
		/// <param name="text1"></param>
		/// <param name="text2"></param>
		/// <returns></returns>
		private bool validateGreaterThan(TextBox text1, TextBox text2)
		{
			// Fails if either box is empty; for example, 200 against 100 passes, and 100 against
			// 100 fails.
			return (text1.Text.Length > 0 && text2.Text.Length > 0 && decimal.Parse(text1.Text) > decimal.Parse(text2.Text));
		}

		/// <summary>
		/// validates that increment is less than end - start
		/// </summary>
		/// <param name="txtIncrement"></param>
		/// <param name="txtStart"></param>
		/// <param name="txtEnd"></param>
		/// <returns></returns>
		private bool validateIncrement(TextBox txtIncrement, TextBox txtStart, TextBox txtEnd)
		{
			// With start 1000 and end 5000, an increment of 500 passes (500 < 4000), while 4000
			// fails because the comparison is strict.
			return (txtIncrement.Text.Length > 0 && txtStart.Text.Length > 0 && txtEnd.Text.Length > 0 && decimal.Parse(txtIncrement.Text) < (decimal.Parse(txtEnd.Text) -decimal.Parse(txtStart.Text)));
		}

		/// <summary>
		/// validate that the starting value is less than the ending value
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtStart_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Start and end use the same end-greater-than-start check, so editing either box can
			// flag the relationship.
			if (!validateGreaterThan(txtEnd, txtStart)){
				e.Cancel = true;
				errorProvider1.SetError(txtStart, "Start value must be less than bonus end value");
			}
		}

		/// <summary>
		/// clear error message for start/ending value if it has been set
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtStart_Validated(object sender, EventArgs e)
		{
			errorProvider1.SetError(txtStart, "");
		}

		/// <summary>
		/// validate that the ending value is greter than the starting value
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtEnd_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!validateGreaterThan(txtEnd, txtStart)){
				e.Cancel = true;
				errorProvider1.SetError(txtEnd, "Start value must be less than bonus end value");
			}
		}

		/// <summary>
		/// clear error state if it had previously been set
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtEnd_Validated(object sender, EventArgs e)
		{
			errorProvider1.SetError(txtEnd, "");
		}

		/// <summary>
		/// validate that the incrment value is small enough to result in at least two different bonus values
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtIncrement_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!validateIncrement(txtIncrement, txtStart, txtEnd)){
				e.Cancel = true;
				errorProvider1.SetError(txtIncrement, "Increment is too large for given start and end values");
			}
		}

		/// <summary>
		/// clear error message on increnment if validation passed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtIncrement_Validated(object sender, EventArgs e)
		{
			errorProvider1.SetError(txtIncrement, "");
		}

		/// <summary>
		/// validate that the ss discount holds a number
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtDiscount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			decimal value;
			// TryParse fails on an empty box as well as on text such as "1.2.3" that the key
			// filter still lets through.
			if (!decimal.TryParse(txtDiscount.Text, out value)){
				e.Cancel = true;
				errorProvider1.SetError(txtDiscount, "SS discount must be a number");
			}
		}

		/// <summary>
		/// clear error message on ss discount if validation passed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtDiscount_Validated(object sender, EventArgs e)
		{
			errorProvider1.SetError(txtDiscount, "");
		}
		#endregion

		private void frmVariationSettings_FormClosing(object sender, FormClosingEventArgs e) {
			// DialogResult is OK only when the OK button closed the form; the Cancel button has
			// CausesValidation off, so cancelling skips both validation and commit.
			if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None) {
				if (DialogResult == DialogResult.OK) {
					// ValidateChildren runs every Validating handler, and any failure keeps the
					// dialog open with its error icons shown.
					if (ValidateChildren()) {
						commit();
					} else {
						e.Cancel = true;
					}
				}
			}
		}

		private void btnCancel_Click(object sender, EventArgs e) {

		}

		private void btnRestoreDefaults_Click(object sender, EventArgs e)
		{
			// The reset applies to the shared settings immediately, before OK or Cancel, and
			// updateUi then reloads the controls from them.
			mGenerator.CaseReportComposite.VariationReportSettings.Reset();
			updateUi();
		}
		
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
		#region "designer generated code"
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVariationSettings));
			this.btnOk = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbVariable = new System.Windows.Forms.ComboBox();
			this.label43 = new System.Windows.Forms.Label();
			this.label35 = new System.Windows.Forms.Label();
			this.label36 = new System.Windows.Forms.Label();
			this.label37 = new System.Windows.Forms.Label();
			this.label38 = new System.Windows.Forms.Label();
			this.label39 = new System.Windows.Forms.Label();
			this.label40 = new System.Windows.Forms.Label();
			this.label41 = new System.Windows.Forms.Label();
			this.label42 = new System.Windows.Forms.Label();
			this.txtDiscount = new System.Windows.Forms.TextBox();
			this.txtIncrement = new System.Windows.Forms.TextBox();
			this.txtEnd = new System.Windows.Forms.TextBox();
			this.txtStart = new System.Windows.Forms.TextBox();
			this.label34 = new System.Windows.Forms.Label();
			this.cmbTimePeriod = new System.Windows.Forms.ComboBox();
			this.label33 = new System.Windows.Forms.Label();
			this.cmbPartner = new System.Windows.Forms.ComboBox();
			this.btnRestoreDefaults = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(72, 147);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(85, 30);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// btnCancel
			// 
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(163, 147);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(85, 30);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// cmbVariable
			// 
			this.cmbVariable.FormattingEnabled = true;
			this.cmbVariable.Location = new System.Drawing.Point(91, 99);
			this.cmbVariable.Name = "cmbVariable";
			this.cmbVariable.Size = new System.Drawing.Size(145, 21);
			this.cmbVariable.TabIndex = 49;
			// 
			// label43
			// 
			this.label43.AutoSize = true;
			this.label43.Location = new System.Drawing.Point(22, 99);
			this.label43.Name = "label43";
			this.label43.Size = new System.Drawing.Size(45, 13);
			this.label43.TabIndex = 48;
			this.label43.Text = "Variable";
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(421, 104);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(15, 13);
			this.label35.TabIndex = 47;
			this.label35.Text = "%";
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(421, 77);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(13, 13);
			this.label36.TabIndex = 46;
			this.label36.Text = "$";
			// 
			// label37
			// 
			this.label37.AutoSize = true;
			this.label37.Location = new System.Drawing.Point(421, 51);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(13, 13);
			this.label37.TabIndex = 45;
			this.label37.Text = "$";
			// 
			// label38
			// 
			this.label38.AutoSize = true;
			this.label38.Location = new System.Drawing.Point(421, 25);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(13, 13);
			this.label38.TabIndex = 44;
			this.label38.Text = "$";
			// 
			// label39
			// 
			this.label39.AutoSize = true;
			this.label39.Location = new System.Drawing.Point(255, 104);
			this.label39.Name = "label39";
			this.label39.Size = new System.Drawing.Size(64, 13);
			this.label39.TabIndex = 43;
			this.label39.Text = "SS discount";
			// 
			// label40
			// 
			this.label40.AutoSize = true;
			this.label40.Location = new System.Drawing.Point(255, 77);
			this.label40.Name = "label40";
			this.label40.Size = new System.Drawing.Size(54, 13);
			this.label40.TabIndex = 42;
			this.label40.Text = "Increment";
			// 
			// label41
			// 
			this.label41.AutoSize = true;
			this.label41.Location = new System.Drawing.Point(255, 51);
			this.label41.Name = "label41";
			this.label41.Size = new System.Drawing.Size(69, 13);
			this.label41.TabIndex = 41;
			this.label41.Text = "Ending value";
			// 
			// label42
			// 
			this.label42.AutoSize = true;
			this.label42.Location = new System.Drawing.Point(255, 25);
			this.label42.Name = "label42";
			this.label42.Size = new System.Drawing.Size(72, 13);
			this.label42.TabIndex = 40;
			this.label42.Text = "Starting value";
			// 
			// txtDiscount
			// 
			this.txtDiscount.Location = new System.Drawing.Point(349, 99);
			this.txtDiscount.Name = "txtDiscount";
			this.txtDiscount.Size = new System.Drawing.Size(71, 20);
			this.txtDiscount.TabIndex = 39;
			this.txtDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtDiscount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSsDiscount_KeyPress);
			this.txtDiscount.Validating += new System.ComponentModel.CancelEventHandler(this.txtDiscount_Validating);
			this.txtDiscount.Validated += new System.EventHandler(this.txtDiscount_Validated);
			// 
			// txtIncrement
			// 
			this.txtIncrement.Location = new System.Drawing.Point(349, 73);
			this.txtIncrement.Name = "txtIncrement";
			this.txtIncrement.Size = new System.Drawing.Size(71, 20);
			this.txtIncrement.TabIndex = 38;
			this.txtIncrement.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtIncrement.Validated += new System.EventHandler(this.txtIncrement_Validated);
			this.txtIncrement.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStart_KeyPress);
			this.txtIncrement.Validating += new System.ComponentModel.CancelEventHandler(this.txtIncrement_Validating);
			// 
			// txtEnd
			// 
			this.txtEnd.Location = new System.Drawing.Point(349, 47);
			this.txtEnd.Name = "txtEnd";
			this.txtEnd.Size = new System.Drawing.Size(71, 20);
			this.txtEnd.TabIndex = 37;
			this.txtEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtEnd.Validated += new System.EventHandler(this.txtEnd_Validated);
			this.txtEnd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStart_KeyPress);
			this.txtEnd.Validating += new System.ComponentModel.CancelEventHandler(this.txtEnd_Validating);
			// 
			// txtStart
			// 
			this.txtStart.Location = new System.Drawing.Point(349, 21);
			this.txtStart.Name = "txtStart";
			this.txtStart.Size = new System.Drawing.Size(71, 20);
			this.txtStart.TabIndex = 36;
			this.txtStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtStart.Validated += new System.EventHandler(this.txtStart_Validated);
			this.txtStart.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStart_KeyPress);
			this.txtStart.Validating += new System.ComponentModel.CancelEventHandler(this.txtStart_Validating);
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(22, 65);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(63, 13);
			this.label34.TabIndex = 33;
			this.label34.Text = "Time Period";
			// 
			// cmbTimePeriod
			// 
			this.cmbTimePeriod.FormattingEnabled = true;
			this.cmbTimePeriod.Location = new System.Drawing.Point(91, 62);
			this.cmbTimePeriod.Name = "cmbTimePeriod";
			this.cmbTimePeriod.Size = new System.Drawing.Size(145, 21);
			this.cmbTimePeriod.TabIndex = 32;
			// 
			// label33
			// 
			this.label33.AutoSize = true;
			this.label33.Location = new System.Drawing.Point(22, 29);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(31, 13);
			this.label33.TabIndex = 31;
			this.label33.Text = "Party";
			// 
			// cmbPartner
			// 
			this.cmbPartner.FormattingEnabled = true;
			this.cmbPartner.Location = new System.Drawing.Point(91, 26);
			this.cmbPartner.Name = "cmbPartner";
			this.cmbPartner.Size = new System.Drawing.Size(145, 21);
			this.cmbPartner.TabIndex = 30;
			// 
			// btnRestoreDefaults
			// 
			this.btnRestoreDefaults.Location = new System.Drawing.Point(254, 147);
			this.btnRestoreDefaults.Name = "btnRestoreDefaults";
			this.btnRestoreDefaults.Size = new System.Drawing.Size(119, 30);
			this.btnRestoreDefaults.TabIndex = 50;
			this.btnRestoreDefaults.Text = "&Restore Defaults";
			this.btnRestoreDefaults.UseVisualStyleBackColor = true;
			this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
			// 
			// frmVariationSettings
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(457, 189);
			this.Controls.Add(this.btnRestoreDefaults);
			this.Controls.Add(this.cmbVariable);
			this.Controls.Add(this.label43);
			this.Controls.Add(this.label35);
			this.Controls.Add(this.label36);
			this.Controls.Add(this.label37);
			this.Controls.Add(this.label38);
			this.Controls.Add(this.label39);
			this.Controls.Add(this.label40);
			this.Controls.Add(this.label41);
			this.Controls.Add(this.label42);
			this.Controls.Add(this.txtDiscount);
			this.Controls.Add(this.txtIncrement);
			this.Controls.Add(this.txtEnd);
			this.Controls.Add(this.txtStart);
			this.Controls.Add(this.label34);
			this.Controls.Add(this.cmbTimePeriod);
			this.Controls.Add(this.label33);
			this.Controls.Add(this.cmbPartner);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmVariationSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Variation Report Settings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmVariationSettings_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// This container owns errorProvider1 and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button btnOk;

		private System.Windows.Forms.ErrorProvider errorProvider1;

		private System.Windows.Forms.Button btnCancel;

		public System.Windows.Forms.ComboBox cmbVariable;

		private System.Windows.Forms.Label label43;

		private System.Windows.Forms.Label label35;

		private System.Windows.Forms.Label label36;

		private System.Windows.Forms.Label label37;

		private System.Windows.Forms.Label label38;

		private System.Windows.Forms.Label label39;

		private System.Windows.Forms.Label label40;

		private System.Windows.Forms.Label label41;

		private System.Windows.Forms.Label label42;

		private System.Windows.Forms.Label label34;

		public System.Windows.Forms.ComboBox cmbTimePeriod;

		private System.Windows.Forms.Label label33;

		public System.Windows.Forms.ComboBox cmbPartner;

		public System.Windows.Forms.TextBox txtStart;

		public System.Windows.Forms.TextBox txtEnd;

		public System.Windows.Forms.TextBox txtIncrement;

		public System.Windows.Forms.TextBox txtDiscount;

		private System.Windows.Forms.Button btnRestoreDefaults;

		#endregion
	}
}
