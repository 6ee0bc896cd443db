using System;
using System.Drawing;
using System.Windows.Forms;

namespace dissomaster
{
	partial class TsCalendarManager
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

		// Schedules
		private Label LblSchedules;
		public ListBox LstSchedules;
		public Button BtnAddSched, BtnRemSched;

		// Month and start date
		private Label LblStartDate;
		public DateTimePicker DTPstartDate;
		private Button BtnPrevMonth, BtnNextMonth, BtnOptions;
		private Label LblMonth;

		// Days
		private CalendarGrid GrdCalendar;
		public ContextMenuStrip CmnuCalDay;
		private Label LblTotals;
		public Button BtnDone;

		// Options menu
		private ContextMenuStrip CmnuOptions;
		private ToolStripMenuItem MnuAddMonth, MnuAddYear, MnuClrMonth, MnuClrYear;
		public ToolStripMenuItem MnuAddMonthAllDays, MnuAddMonthWeekdays, MnuAddMonthWeekends, MnuAddMonthAltWeekends;
		public ToolStripMenuItem MnuAddMonthHolidays, MnuAddMonthAltWeekendsHolidays;
		public ToolStripMenuItem MnuAddYearWeekends, MnuAddYearAltWeekends, MnuAddYearWeekdendsHolidays, MnuAddYearAltWeekdendsHolidays;
		public ToolStripMenuItem MnuClrAllFromMonth, MnuClrWkdaysFromMonth, MnuClrWkndsFromMonth;
		public ToolStripMenuItem MnuClrAllFromYear, MnuClrWkdaysFromYear, MnuClrWkndsFromYear;
		private ToolStripSeparator MnuOptionsSeparator;
		public ToolStripMenuItem CmnuOptionsExport, CmnuOptionsPrint;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.LblSchedules = new System.Windows.Forms.Label();
			this.LstSchedules = new System.Windows.Forms.ListBox();
			this.BtnAddSched = new System.Windows.Forms.Button();
			this.BtnRemSched = new System.Windows.Forms.Button();
			this.LblStartDate = new System.Windows.Forms.Label();
			this.DTPstartDate = new System.Windows.Forms.DateTimePicker();
			this.BtnPrevMonth = new System.Windows.Forms.Button();
			this.LblMonth = new System.Windows.Forms.Label();
			this.BtnNextMonth = new System.Windows.Forms.Button();
			this.BtnOptions = new System.Windows.Forms.Button();
			this.GrdCalendar = new dissomaster.TsCalendarManager.CalendarGrid();
			this.CmnuCalDay = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.LblTotals = new System.Windows.Forms.Label();
			this.BtnDone = new System.Windows.Forms.Button();
			this.CmnuOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MnuAddMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddMonthAllDays = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddMonthWeekdays = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddMonthWeekends = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddMonthAltWeekends = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddMonthHolidays = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddMonthAltWeekendsHolidays = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddYear = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddYearWeekends = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddYearAltWeekends = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddYearWeekdendsHolidays = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuAddYearAltWeekdendsHolidays = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrAllFromMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrWkdaysFromMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrWkndsFromMonth = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrYear = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrAllFromYear = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrWkdaysFromYear = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClrWkndsFromYear = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuOptionsSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.CmnuOptionsExport = new System.Windows.Forms.ToolStripMenuItem();
			this.CmnuOptionsPrint = new System.Windows.Forms.ToolStripMenuItem();
			this.CmnuOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// LblSchedules
			// 
			this.LblSchedules.AutoSize = true;
			this.LblSchedules.Location = new System.Drawing.Point(8, 12);
			this.LblSchedules.Name = "LblSchedules";
			this.LblSchedules.Text = "Schedules";
			// 
			// LstSchedules
			// 
			this.LstSchedules.IntegralHeight = false;
			this.LstSchedules.Location = new System.Drawing.Point(8, 38);
			this.LstSchedules.Name = "LstSchedules";
			this.LstSchedules.Size = new System.Drawing.Size(200, 292);
			this.LstSchedules.TabIndex = 0;
			this.LstSchedules.SelectedIndexChanged += new System.EventHandler(this.LstSchedules_SelectedIndexChanged);
			// 
			// BtnAddSched
			// 
			this.BtnAddSched.Location = new System.Drawing.Point(8, 336);
			this.BtnAddSched.Name = "BtnAddSched";
			this.BtnAddSched.Size = new System.Drawing.Size(96, 23);
			this.BtnAddSched.TabIndex = 1;
			this.BtnAddSched.Text = "&Add";
			this.BtnAddSched.UseVisualStyleBackColor = true;
			// 
			// BtnRemSched
			// 
			this.BtnRemSched.Location = new System.Drawing.Point(112, 336);
			this.BtnRemSched.Name = "BtnRemSched";
			this.BtnRemSched.Size = new System.Drawing.Size(96, 23);
			this.BtnRemSched.TabIndex = 2;
			this.BtnRemSched.Text = "&Remove";
			this.BtnRemSched.UseVisualStyleBackColor = true;
			// 
			// LblStartDate
			// 
			this.LblStartDate.AutoSize = true;
			this.LblStartDate.Location = new System.Drawing.Point(220, 12);
			this.LblStartDate.Name = "LblStartDate";
			this.LblStartDate.Text = "Start date";
			// 
			// DTPstartDate
			// 
			this.DTPstartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.DTPstartDate.Location = new System.Drawing.Point(286, 8);
			this.DTPstartDate.Name = "DTPstartDate";
			this.DTPstartDate.Size = new System.Drawing.Size(110, 20);
			this.DTPstartDate.TabIndex = 3;
			this.DTPstartDate.Value = System.DateTime.Today;
			// 
			// BtnPrevMonth
			// 
			this.BtnPrevMonth.Location = new System.Drawing.Point(440, 7);
			this.BtnPrevMonth.Name = "BtnPrevMonth";
			this.BtnPrevMonth.Size = new System.Drawing.Size(30, 23);
			this.BtnPrevMonth.TabIndex = 4;
			this.BtnPrevMonth.Text = "<";
			this.BtnPrevMonth.UseVisualStyleBackColor = true;
			this.BtnPrevMonth.Click += new System.EventHandler(this.BtnPrevMonth_Click);
			// 
			// LblMonth
			// 
			this.LblMonth.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.LblMonth.Location = new System.Drawing.Point(472, 7);
			this.LblMonth.Name = "LblMonth";
			this.LblMonth.Size = new System.Drawing.Size(150, 23);
			this.LblMonth.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// BtnNextMonth
			// 
			this.BtnNextMonth.Location = new System.Drawing.Point(624, 7);
			this.BtnNextMonth.Name = "BtnNextMonth";
			this.BtnNextMonth.Size = new System.Drawing.Size(30, 23);
			this.BtnNextMonth.TabIndex = 5;
			this.BtnNextMonth.Text = ">";
			this.BtnNextMonth.UseVisualStyleBackColor = true;
			this.BtnNextMonth.Click += new System.EventHandler(this.BtnNextMonth_Click);
			// 
			// BtnOptions
			// 
			this.BtnOptions.Location = new System.Drawing.Point(704, 7);
			this.BtnOptions.Name = "BtnOptions";
			this.BtnOptions.Size = new System.Drawing.Size(106, 23);
			this.BtnOptions.TabIndex = 6;
			this.BtnOptions.Text = "&Options \u25BE";
			this.BtnOptions.UseVisualStyleBackColor = true;
			this.BtnOptions.Click += new System.EventHandler(this.BtnOptions_Click);
			// 
			// GrdCalendar
			// 
			this.GrdCalendar.Location = new System.Drawing.Point(220, 38);
			this.GrdCalendar.Name = "GrdCalendar";
			this.GrdCalendar.Size = new System.Drawing.Size(590, 292);
			this.GrdCalendar.TabIndex = 7;
			// 
			// CmnuCalDay
			// 
			this.CmnuCalDay.Name = "CmnuCalDay";
			// 
			// LblTotals
			// 
			this.LblTotals.Location = new System.Drawing.Point(220, 336);
			this.LblTotals.Name = "LblTotals";
			this.LblTotals.Size = new System.Drawing.Size(500, 23);
			this.LblTotals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// BtnDone
			// 
			this.BtnDone.Location = new System.Drawing.Point(735, 372);
			this.BtnDone.Name = "BtnDone";
			this.BtnDone.Size = new System.Drawing.Size(75, 23);
			this.BtnDone.TabIndex = 8;
			this.BtnDone.Text = "&Done";
			this.BtnDone.UseVisualStyleBackColor = true;
			// 
			// CmnuOptions
			// 
			this.CmnuOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuAddMonth, this.MnuAddYear, this.MnuClrMonth, this.MnuClrYear,
				this.MnuOptionsSeparator, this.CmnuOptionsExport, this.CmnuOptionsPrint});
			this.CmnuOptions.Name = "CmnuOptions";
			// 
			// MnuAddMonth
			// 
			this.MnuAddMonth.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuAddMonthAllDays, this.MnuAddMonthWeekdays, this.MnuAddMonthWeekends, this.MnuAddMonthAltWeekends,
				this.MnuAddMonthHolidays, this.MnuAddMonthAltWeekendsHolidays});
			this.MnuAddMonth.Name = "MnuAddMonth";
			this.MnuAddMonth.Text = "Add to this month";
			this.MnuAddMonthAllDays.Name = "MnuAddMonthAllDays";
			this.MnuAddMonthAllDays.Text = "Every day";
			this.MnuAddMonthWeekdays.Name = "MnuAddMonthWeekdays";
			this.MnuAddMonthWeekdays.Text = "Weekdays";
			this.MnuAddMonthWeekends.Name = "MnuAddMonthWeekends";
			this.MnuAddMonthWeekends.Text = "Weekends";
			this.MnuAddMonthAltWeekends.Name = "MnuAddMonthAltWeekends";
			this.MnuAddMonthAltWeekends.Text = "Alternating weekends";
			this.MnuAddMonthHolidays.Name = "MnuAddMonthHolidays";
			this.MnuAddMonthHolidays.Text = "Weekends and holidays";
			this.MnuAddMonthAltWeekendsHolidays.Name = "MnuAddMonthAltWeekendsHolidays";
			this.MnuAddMonthAltWeekendsHolidays.Text = "Alternating weekends and holidays";
			// 
			// MnuAddYear
			// 
			this.MnuAddYear.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuAddYearWeekends, this.MnuAddYearAltWeekends, this.MnuAddYearWeekdendsHolidays, this.MnuAddYearAltWeekdendsHolidays});
			this.MnuAddYear.Name = "MnuAddYear";
			this.MnuAddYear.Text = "Add to the whole schedule";
			this.MnuAddYearWeekends.Name = "MnuAddYearWeekends";
			this.MnuAddYearWeekends.Text = "Weekends";
			this.MnuAddYearAltWeekends.Name = "MnuAddYearAltWeekends";
			this.MnuAddYearAltWeekends.Text = "Alternating weekends";
			this.MnuAddYearWeekdendsHolidays.Name = "MnuAddYearWeekdendsHolidays";
			this.MnuAddYearWeekdendsHolidays.Text = "Weekends and holidays";
			this.MnuAddYearAltWeekdendsHolidays.Name = "MnuAddYearAltWeekdendsHolidays";
			this.MnuAddYearAltWeekdendsHolidays.Text = "Alternating weekends and holidays";
			// 
			// MnuClrMonth
			// 
			this.MnuClrMonth.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuClrAllFromMonth, this.MnuClrWkdaysFromMonth, this.MnuClrWkndsFromMonth});
			this.MnuClrMonth.Name = "MnuClrMonth";
			this.MnuClrMonth.Text = "Clear from this month";
			this.MnuClrAllFromMonth.Name = "MnuClrAllFromMonth";
			this.MnuClrAllFromMonth.Text = "All days";
			this.MnuClrWkdaysFromMonth.Name = "MnuClrWkdaysFromMonth";
			this.MnuClrWkdaysFromMonth.Text = "Weekdays";
			this.MnuClrWkndsFromMonth.Name = "MnuClrWkndsFromMonth";
			this.MnuClrWkndsFromMonth.Text = "Weekends";
			// 
			// MnuClrYear
			// 
			this.MnuClrYear.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuClrAllFromYear, this.MnuClrWkdaysFromYear, this.MnuClrWkndsFromYear});
			this.MnuClrYear.Name = "MnuClrYear";
			this.MnuClrYear.Text = "Clear from the whole schedule";
			this.MnuClrAllFromYear.Name = "MnuClrAllFromYear";
			this.MnuClrAllFromYear.Text = "All days";
			this.MnuClrWkdaysFromYear.Name = "MnuClrWkdaysFromYear";
			this.MnuClrWkdaysFromYear.Text = "Weekdays";
			this.MnuClrWkndsFromYear.Name = "MnuClrWkndsFromYear";
			this.MnuClrWkndsFromYear.Text = "Weekends";
			// 
			// CmnuOptionsExport
			// 
			this.CmnuOptionsExport.Name = "CmnuOptionsExport";
			this.CmnuOptionsExport.Text = "&Export to iCalendar (.ics)...";
			// 
			// CmnuOptionsPrint
			// 
			this.CmnuOptionsPrint.Name = "CmnuOptionsPrint";
			this.CmnuOptionsPrint.Text = "&Print...";
			// The case screen's print handler does nothing yet, so the item is not offered.
			this.CmnuOptionsPrint.Visible = false;
			// 
			// TsCalendarManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.BtnDone;
			this.ClientSize = new System.Drawing.Size(818, 403);
			this.Controls.Add(this.LblSchedules);
			this.Controls.Add(this.LstSchedules);
			this.Controls.Add(this.BtnAddSched);
			this.Controls.Add(this.BtnRemSched);
			this.Controls.Add(this.LblStartDate);
			this.Controls.Add(this.DTPstartDate);
			this.Controls.Add(this.BtnPrevMonth);
			this.Controls.Add(this.LblMonth);
			this.Controls.Add(this.BtnNextMonth);
			this.Controls.Add(this.BtnOptions);
			this.Controls.Add(this.GrdCalendar);
			this.Controls.Add(this.LblTotals);
			this.Controls.Add(this.BtnDone);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TsCalendarManager";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Timeshare schedules";
			this.CmnuOptions.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
