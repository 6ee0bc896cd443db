using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using west.support.timeshare;
using Xceed.Grid;

namespace dissomaster
{
	/// <summary>
	/// The timeshare calendar: the case's schedules, and the days of the selected one a month at a
	/// time, each with its hours (typed into the day, or set through the day's context menu and the
	/// Options menu). The case screen's controller handles the buttons and menus and applies a
	/// typed day through ScheduleChanged; this form shows the schedule and tells what was typed.
	/// </summary>
	public partial class TsCalendarManager : Form
	{
		public delegate void ChangedEventHandler(object sender, TimeshareScheduleChangedEventArgs e);

		/// <summary>
		/// Raised when the hours of a day change in the calendar, with the selected schedule and the
		/// day.
		/// </summary>
		public event ChangedEventHandler ScheduleChanged;

		private const int Weeks = 6;

		private DateTime mCurrentMonth;
		private CalDayViewerManager mDayViewer;
		private CalDayEditorManager mDayEditor;

		public TsCalendarManager()
		{
			InitializeComponent();
			initCalendarGrid();
			mCurrentMonth = TimeshareCalendar.FirstDayOfMonth(DateTime.Today);
			UpdateCalendar();
		}

		/// <summary>
		/// The schedule selected in the list, or null.
		/// </summary>
		public TimeshareSchedule SelectedSchedule
		{
			get { return LstSchedules.SelectedItem as TimeshareSchedule; }
		}

		/// <summary>
		/// The first day of the month shown.
		/// </summary>
		public DateTime CurrentMonth
		{
			get { return mCurrentMonth; }
		}

		/// <summary>
		/// Shows the month of the date given.
		/// </summary>
		public void gotoDate(DateTime d)
		{
			mCurrentMonth = TimeshareCalendar.FirstDayOfMonth(d);
			UpdateCalendar(true);
		}

		/// <summary>
		/// Shows the selected schedule's hours again; a day being typed into keeps what is typed.
		/// </summary>
		public void UpdateCalendar()
		{
			UpdateCalendar(false);
		}

		/// <summary>
		/// Shows the selected schedule's hours again. With endEdit, the typing into a day ends first,
		/// so every day shows the schedule (after a change of many days).
		/// </summary>
		public void UpdateCalendar(bool endEdit)
		{
			if (endEdit && GrdCalendar.CurrentRow is CellRow)
			{
				((CellRow)GrdCalendar.CurrentRow).EndEdit();
			}

			TimeshareSchedule sched = SelectedSchedule;
			// Whole weeks from the Sunday on or before the first of the month.
			DateTime day = mCurrentMonth.AddDays(-(int)mCurrentMonth.DayOfWeek);
			foreach (DataRow row in GrdCalendar.DataRows)
			{
				foreach (Cell cell in row.Cells)
				{
					decimal hours = hoursOf(sched, day);
					if (!cell.IsBeingEdited)
					{
						cell.Value = new CalDayValue(day, hours);
					}
					if (hours != 0m)
					{
						cell.BackColor = Color.FromArgb(204, 232, 190);
					}
					else
					{
						cell.BackColor = day.Month == mCurrentMonth.Month ? Color.White : Color.Gainsboro;
					}
					day = day.AddDays(1);
				}
			}

			LblMonth.Text = mCurrentMonth.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
			if (sched != null)
			{
				LblTotals.Text = String.Format(CultureInfo.CurrentCulture, "{0:#,0.##} hours from {1:d} to {2:d}: {3:0.##%} of the time",
					sched.TotalVisitHours, sched.StartDate, sched.EndDate, sched.TotalVisitTime);
			}
			else
			{
				LblTotals.Text = "Add a schedule to enter its days.";
			}
			GrdCalendar.Enabled = sched != null;
			DTPstartDate.Enabled = sched != null;
			BtnRemSched.Enabled = sched != null;
			BtnOptions.Enabled = sched != null;
		}

		private static decimal hoursOf(TimeshareSchedule sched, DateTime day)
		{
			decimal minutes;
			if (sched != null && sched.DailyTime.TryGetValue(day, out minutes))
			{
				return minutes / 60m;
			}
			return 0m;
		}

		/// <summary>
		/// Seven columns (Sunday to Saturday) and six weeks of days, shown through a CalDay and typed
		/// into in another; the day typed into has the day context menu.
		/// </summary>
		private void initCalendarGrid()
		{
			GrdCalendar.BeginInit();
			GrdCalendar.GridLineColor = Color.LightGray;
			GrdCalendar.FixedColumnSplitter.Visible = false;
			GrdCalendar.SingleClickEdit = true;
			GrdCalendar.CellEditorDisplayConditions = CellEditorDisplayConditions.CellIsCurrent;

			mDayViewer = new CalDayViewerManager();
			mDayEditor = new CalDayEditorManager();
			mDayEditor.mCalDayEditor = (CalDay)mDayEditor.TemplateControl;
			mDayEditor.mCalDayEditor.ContextMenuStrip = CmnuCalDay;
			mDayEditor.DayChanged += new CalDayEditorManager.DayChangedHandler(mDayEditor_DayChanged);

			int width = (GrdCalendar.ClientSize.Width - 2) / 7;
			foreach (string name in CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames)
			{
				Column column = new Column(name, typeof(CalDayValue));
				GrdCalendar.Columns.Add(column);
				column.Width = width;
				column.CanBeSorted = false;
				column.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
			}
			ColumnManagerRow header = new ColumnManagerRow();
			header.AllowSort = false;
			header.AllowColumnResize = false;
			header.AllowColumnReorder = false;
			GrdCalendar.FixedHeaderRows.Add(header);

			for (int i = 0; i < Weeks; i++)
			{
				DataRow row = GrdCalendar.DataRows.AddNew();
				row.CanBeSelected = false;
				foreach (Cell cell in row.Cells)
				{
					cell.CellViewerManager = mDayViewer;
					cell.CellEditorManager = mDayEditor;
				}
			}
			GrdCalendar.EndInit();
		}

		private void mDayEditor_DayChanged(object sender, CalDayChangedEventArgs args)
		{
			TimeshareSchedule sched = SelectedSchedule;
			if (sched != null && ScheduleChanged != null)
			{
				ScheduleChanged(this, new TimeshareScheduleChangedEventArgs(sched, args.CalDay.Value));
			}
		}

		private void LstSchedules_SelectedIndexChanged(object sender, EventArgs e)
		{
			TimeshareSchedule sched = SelectedSchedule;
			if (sched != null)
			{
				DTPstartDate.Value = sched.StartDate;
				gotoDate(sched.StartDate);
			}
			else
			{
				UpdateCalendar(true);
			}
		}

		private void BtnPrevMonth_Click(object sender, EventArgs e)
		{
			gotoDate(mCurrentMonth.AddMonths(-1));
		}

		private void BtnNextMonth_Click(object sender, EventArgs e)
		{
			gotoDate(mCurrentMonth.AddMonths(1));
		}

		private void BtnOptions_Click(object sender, EventArgs e)
		{
			CmnuOptions.Show(BtnOptions, new Point(0, BtnOptions.Height));
		}

		/// <summary>
		/// Done hides the calendar, which ends it when shown as a dialog. Mono's modal loop, when ended
		/// by hiding, leaves the program's other windows disabled; ending it through DialogResult does
		/// not.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			if (!value && Modal && DialogResult == DialogResult.None)
			{
				DialogResult = DialogResult.OK;
				return;
			}
			base.SetVisibleCore(value);
		}

		/// <summary>
		/// The calendar's grid. A right click on a day makes it the current day, whose CalDay then
		/// opens the day context menu (as a right click on the current day does itself).
		/// </summary>
		private class CalendarGrid : GridControl
		{
			protected override void OnMouseDown(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Right)
				{
					base.OnMouseDown(new MouseEventArgs(MouseButtons.Left, e.Clicks, e.X, e.Y, e.Delta));
				}
				else
				{
					base.OnMouseDown(e);
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				if (e.Button == MouseButtons.Right && CurrentCell != null)
				{
					// Painting puts the editor over the new current day.
					Update();
					CalDay day = CurrentCell.CellEditorControl as CalDay;
					if (day != null)
					{
						day.ShowContextMenu(PointToScreen(e.Location));
					}
				}
			}
		}
	}
}

namespace dissomaster.Controls
{
	/// <summary>
	/// The name the case screen creates the timeshare calendar under (its field is of the
	/// dissomaster type).
	/// </summary>
	public class TsCalendarManager : dissomaster.TsCalendarManager
	{
	}
}
