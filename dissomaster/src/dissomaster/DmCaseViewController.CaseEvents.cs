/*
 * Connects the case view's menus, preference changes, kids tab and timeshare calendar dialog to
 * the open case. Report menu items open a report only when a case is active. Preference changes
 * restyle the grids, link labels and cells in place. The calendar dialog is stored in
 * mTsCalendarManger: it is created and wired once, then reused on every later open. Its add and
 * clear handlers change the selected schedule, call UpdateCalendar, then call
 * NotifyCaseModifiedAndCalculate, so the display and the case stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Xceed.Grid;
using west;
using west.forms;
using west.util;
using west.support.state;
using west.support.timeshare;

namespace dissomaster
{
	public partial class DmCaseViewController : DmControllerBase
	{


		#region Menu events

		/// <summary>
		/// Each report handler checks IsActiveCase first, so a click with no active case does
		/// nothing; otherwise it passes a single ReportsKeys value to ShowReports.
		/// </summary>
		private void MnuReportsCaseNotes_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
				ShowReports(west.reports.ReportsKeys.CaseNotes);
		}

		private void MnuReportsTwoWayBonusMpnthly_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.MonthlyTwoWayBonus);
		}

		private void MnuReportsTwoWayBonusAnnual_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.YearlyTwoWayBonus);
		}

		private void MnuReportsBonusPartner2_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.P2YearlyBonus);
		}

		private void MnuReportsBonusPartner1_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.P1YearlyBonus);
		}

		private void MnuReportsOvertimePartner2_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.P2MonthlyOvertime);
		}

		private void MnuReportsOvertimePartner1_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.P1MonthlyOvertime);
		}

		private void MnuReportsDetailedInputData_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.InputData);
		}

		private void MnuReportsSupportOrder_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.SupportOrder);
		}

		private void mnuReportsVariation_Click(object sender, EventArgs e)
		{
			if (IsActiveCase)
					ShowReports(west.reports.ReportsKeys.VariationReport);
		}

		/// <summary>
		/// Forwards to DmApp.Global instead of keeping a recent-file list on this controller.
		/// </summary>
		protected override void UpdateRecentFiles(string filepath)
		{
			DmApp.Global.UpdateRecentFiles(filepath);
		}

		#endregion

		#region User preference events

		/// <summary>
		/// Applies the clean-UI preference at once, without waiting for the view to be rebuilt.
		/// </summary>
		private void Preferences_CleanUiChanged(object sender, EventArgs args)
		{
			updateUiCleanliness();
		}

		/// <summary>
		/// Each grid is restyled before it is resized, so each resize call sees the new fonts and
		/// editor display settings. Panels are passed through their Controls collections because
		/// the Control overload does not recurse into children.
		/// </summary>
		protected void updateUiCleanliness()
		{
			// Data grids.
			changeUi(mCaseView.DgrCaseData);
			ResizeCaseDataGridColumns();

			changeUi(mCaseView.DgrCsSettings);
			ResizeCaseSettingsGrid(mCaseView.DgrCsSettings);

			changeUi(mCaseView.DgrSsSettings);
			ResizeCaseSettingsGrid(mCaseView.DgrSsSettings);


			changeUi(mCaseView.TlpTaxSettings.Controls);
			foreach (GridControl grid in TaxSettingsGridControls)
			{
				changeUi(grid);
			}
			ResizeTaxSettingsGridColumns();


			changeUi(mCaseView.SplKidSettings.Panel1.Controls);
			changeUi(mCaseView.SplKidSettings.Panel2.Controls);

			changeUi(mCaseView.TlpTacticsTab.Controls);
			changeUi(mCaseView.TlpParties.Controls);

			// Changed settings link.
			changeUi(mCaseView.LnkChangedSettings);
		}

		/// <summary>
		/// ControlCollection is a non-generic IList; the foreach casts every element to Control, so
		/// each entry must be a Control.
		/// </summary>
		private void changeUi(IList ctrlArray)
		{
			foreach (Control c in ctrlArray)
				changeUi(c);
		}

		private void changeUi(Control[] ctrlArray)
		{
			foreach (Control c in ctrlArray)
				changeUi(c);
		}

		/// <summary>
		/// Changes only LinkLabel and GridControl instances; any other control is left as it is,
		/// and its child controls are not visited.
		/// </summary>
		private void changeUi(Control c)
		{
			// Reads the preference on every call, so whatever DmApp.Global holds at that moment is
			// applied.
			bool cleanUi = DmApp.Global.CleanUi;

			// Labels that link.
			if (c is LinkLabel)
			{
				LinkLabel lbl = (LinkLabel)c;
				// In clean mode links are underlined only on hover; otherwise they are always
				// underlined so they look clickable.
				lbl.LinkBehavior = (cleanUi ? LinkBehavior.HoverUnderline : LinkBehavior.AlwaysUnderline);
			}


			// Grids.
			if (c is GridControl)
			{
				GridControl grid = c as GridControl;
				// In clean mode cell editors appear only in the current cell; otherwise the grid
				// shows them in every cell.
				grid.CellEditorDisplayConditions = (cleanUi ? CellEditorDisplayConditions.CellIsCurrent : CellEditorDisplayConditions.Always);

				// Go through each and make them link if needed.
				foreach (CellRow row in grid.DataRows)
				{
					foreach (Cell cell in row.Cells)
						changeUi(cell);
				}
			}
		}


		/// <summary>
		/// Only two kinds of cell change: cells with link-style viewers have their underline and
		/// blue colour toggled, and numeric cells get a per-cell editor condition set or reset.
		/// Cells with any other viewer are left unchanged.
		/// </summary>
		private void changeUi(GridElement ge)
		{
			bool cleanUi = DmApp.Global.CleanUi;

			if (ge is Cell)
			{
				Cell cell = ge as Cell;

				// Text/boolean cells that use the link viewer.
				if (cell.CellViewerManager is CustomBoolViewer || cell.CellViewerManager is TextLinkViewer)
				{
					// Change the font to indicate whether they are "links" or not.
					ge.Font = new Font(ge.Font, (cleanUi ? ge.Font.Style & ~FontStyle.Underline : ge.Font.Style | FontStyle.Underline));

					if (cleanUi)
						ge.ResetForeColor();
					else
						ge.ForeColor = Color.Blue;
				}
				// Numeric cells with controls.
				else if (cell.CellViewerManager is Xceed.Grid.Viewers.NumericViewer)
				{
					// Outside clean mode the cell gets its own CellIsCurrent condition, which
					// overrides the grid-wide Always setting set in the Control overload. In clean
					// mode the reset removes that per-cell value, so the cell follows the grid
					// again.
					if (!cleanUi)
					{
						// Make sure they always have controls shown so people know they can edit them.
						cell.CellEditorDisplayConditions = CellEditorDisplayConditions.CellIsCurrent;
					}
					else
					{
						cell.ResetCellEditorDisplayConditions();
					}
				}
			}
		}

		/// <summary>
		/// The cast assumes the event always carries FontSizeEventArgs; any other args type throws
		/// InvalidCastException here.
		/// </summary>
		private void Preferences_FontSizeChanged(object sender, EventArgs args)
		{
			changeFontSize(((FontSizeEventArgs)args).FontSize);
		}

		#endregion

		#region Kids tab events

		/// <summary>
		/// The combo's Tag holds the child being edited. Changes are ignored while
		/// ChangeEventsSuspended is true. If the selected item is not a TimeshareSchedule,
		/// including when nothing is selected, the child's schedule is set to null.
		/// </summary>
		private void CmbTsSchedules_SelectedIndexChanged(object sender, EventArgs e)
		{
			Control c = sender as Control;
			if (ChangeEventsSuspended == false && c.Tag is ChildComposite)
			{
				ChildComposite child = ((ChildComposite)c.Tag);
				if (mCaseView.CmbTsSchedules.SelectedItem is TimeshareSchedule)
				{
					child.TimeshareSchedule = (TimeshareSchedule)mCaseView.CmbTsSchedules.SelectedItem;
				}
				else
				{
					child.TimeshareSchedule = null;
				}
				NotifyCaseModifiedAndCalculate();
			}
		}

		private void TabsInput_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selects a child automatically only when the Children tab is showing, no node is
			// selected and the case has at least one child, so an existing selection is kept.
			if (mCaseView.TabsInput.SelectedTab == mCaseView.TabChildren && mCaseView.TreKidsList.SelectedNode == null && CaseComposite.Children.Count > 0)
			{
				// Select the first child.
				SelectTreKidsChildNode(null); // null = first
			}
		}

		/// <summary>
		/// Searches two levels: top-level nodes, then their child nodes tagged with a
		/// ChildComposite. A null argument selects the first tagged node found; otherwise the node
		/// is matched by Id. The method stops at the first match, and if nothing matches the
		/// current selection is left unchanged.
		/// </summary>
		private void SelectTreKidsChildNode(Child kidToSelect)
		{
			if (mCaseView.TreKidsList.Nodes.Count > 0)
			{
				foreach (TreeNode category in mCaseView.TreKidsList.Nodes)
				{
					foreach (TreeNode node in category.Nodes)
					{
						if (node.Tag is ChildComposite)
						{
							if (kidToSelect == null || kidToSelect.Id == ((ChildComposite)node.Tag).Id)
							{
								mCaseView.TreKidsList.SelectedNode = node;
								return;
							}
						}
					}
				}
			}
		}
		#endregion

		#region Tactics tab

		/// <summary>
		/// The handlers are attached only when the dialog is first created, so opening it again
		/// never subscribes them twice. updateTsCalendarManager reloads the schedule list before
		/// each modal ShowDialog, because schedules may have changed while the dialog was hidden.
		/// </summary>
		private void LnkEditTsSchedules_Click(object sender, EventArgs e)
		{
			if (mTsCalendarManger == null)
			{
				mTsCalendarManger = new dissomaster.Controls.TsCalendarManager();
				mTsCalendarManger.BtnDone.Click += new EventHandler(BtnDone_Click);
				mTsCalendarManger.BtnAddSched.Click += new EventHandler(BtnAddSched_Click);
				mTsCalendarManger.BtnRemSched.Click += new EventHandler(BtnRemSched_Click);
				mTsCalendarManger.ScheduleChanged += new TsCalendarManager.ChangedEventHandler(mTsCalendarManger_ScheduleChanged);

				// Handle context menus.
				mTsCalendarManger.MnuAddMonthAltWeekends.Click += new EventHandler(MnuAddMonthAltWeekends_Click);
				mTsCalendarManger.MnuAddMonthWeekends.Click += new EventHandler(MnuAddMonthWeekends_Click);
				mTsCalendarManger.MnuAddMonthAllDays.Click += new EventHandler(MnuAddMonthDays_Click);
				mTsCalendarManger.MnuAddMonthWeekdays.Click += new EventHandler(MnuAddMonthWeekdays_Click);
				mTsCalendarManger.MnuAddYearAltWeekends.Click += new EventHandler(MnuAddYearAltWeekends_Click);
				mTsCalendarManger.MnuAddYearWeekends.Click += new EventHandler(MnuAddYearWeekends_Click);
				mTsCalendarManger.MnuAddMonthHolidays.Click += new EventHandler(MnuAddMonthHolidays_Click);
				mTsCalendarManger.MnuAddMonthAltWeekendsHolidays.Click += new EventHandler(MnuAddMonthAltWeekendsHolidays_Click);
				mTsCalendarManger.MnuAddYearWeekdendsHolidays.Click += new EventHandler(MnuAddYearWeekdendsHolidays_Click);
				mTsCalendarManger.MnuAddYearAltWeekdendsHolidays.Click += new EventHandler(MnuAddYearAltWeekdendsHolidays_Click);
				mTsCalendarManger.MnuClrAllFromMonth.Click += new EventHandler(MnuClrAllFromMonth_Click);
				mTsCalendarManger.MnuClrAllFromYear.Click += new EventHandler(MnuClrAllFromYear_Click);
				mTsCalendarManger.MnuClrWkdaysFromYear.Click += new EventHandler(MnuClrWkdaysFromYear_Click);
				mTsCalendarManger.MnuClrWkdaysFromMonth.Click += new EventHandler(MnuClrWkdaysFromMonth_Click);
				mTsCalendarManger.MnuClrWkndsFromMonth.Click += new EventHandler(MnuClrWkndsFromMonth_Click);
				mTsCalendarManger.MnuClrWkndsFromYear.Click += new EventHandler(MnuClrWkndsFromYear_Click);

				// iCal
				mTsCalendarManger.CmnuOptionsExport.Click += new EventHandler(CmnuOptionsExport_Click);
				mTsCalendarManger.CmnuOptionsPrint.Click += new EventHandler(CmnuOptionsPrint_Click);

				mTsCalendarManger.DTPstartDate.ValueChanged += new EventHandler(DTPstartDate_ValueChanged);

				// The day context menu is rebuilt each time it opens, so its entries always refer
				// to the day that was right-clicked.
				mTsCalendarManger.CmnuCalDay.Opening += new System.ComponentModel.CancelEventHandler(CalDayPopupMnu_Popup);
			}
			updateTsCalendarManager();
			mTsCalendarManger.ShowDialog();
		}

		void CmnuOptionsPrint_Click(object sender, EventArgs e)
		{
		}

		void CmnuOptionsExport_Click(object sender, EventArgs e)
		{
			// The using block disposes the save dialog. The default file name comes from
			// SelectedSchedule.Name, so a schedule must be selected. The file is written only when
			// the user confirms with OK.
			using (var dlg = new System.Windows.Forms.SaveFileDialog())
			{
				dlg.AddExtension = true;
				// ICS = iCalendar specification 
				dlg.DefaultExt = ".ics";
				dlg.Filter = "iCalendar (.ics)|*.ics";
				dlg.FileName = mTsCalendarManger.SelectedSchedule.Name + ".ics";
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					mTsCalendarManger.SelectedSchedule.SerializeAsiCal(dlg.FileName);
				}
			}
		}

		/// <summary>
		/// The clear and add menu handlers act on the selected schedule; the Month variants limit
		/// the change to CurrentMonth, the month the calendar is showing.
		/// </summary>
		void MnuClrWkndsFromYear_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.ClearWeekendsFromYear();
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void MnuClrWkndsFromMonth_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.ClearWeekendsFromMonth(mTsCalendarManger.CurrentMonth);
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void MnuClrWkdaysFromYear_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.ClearWeekdaysFromYear();
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void MnuClrWkdaysFromMonth_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.ClearWeekdaysFromMonth(mTsCalendarManger.CurrentMonth);
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void MnuClrAllFromYear_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.ClearAllFromYear();
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void MnuClrAllFromMonth_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.ClearAllFromMonth(mTsCalendarManger.CurrentMonth);
			mTsCalendarManger.UpdateCalendar(true);
			NotifyCaseModifiedAndCalculate();
		}

		/// <summary>
		/// The Alt variants pass interval 2 to the weekend methods, while the plain variants pass
		/// 1; holidays are then added on top of the weekends.
		/// </summary>
		void MnuAddYearAltWeekdendsHolidays_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.AddYearWeekends(2);
			mTsCalendarManger.SelectedSchedule.AddHolidaysToYear();
			mTsCalendarManger.UpdateCalendar(true);
			NotifyCaseModifiedAndCalculate();
		}

		void MnuAddYearWeekdendsHolidays_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.AddYearWeekends(1);
			mTsCalendarManger.SelectedSchedule.AddHolidaysToYear();
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void MnuAddMonthAltWeekendsHolidays_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.AddMonthWeekends(mTsCalendarManger.CurrentMonth, 2);
			mTsCalendarManger.SelectedSchedule.AddHolidaysToMonth(mTsCalendarManger.CurrentMonth);
			mTsCalendarManger.UpdateCalendar(true);
			NotifyCaseModifiedAndCalculate();
		}

		/// <summary>
		/// Adds the month's weekends with interval 1 before adding the month's holidays.
		/// </summary>
		void MnuAddMonthHolidays_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.AddMonthWeekends(mTsCalendarManger.CurrentMonth, 1);
			mTsCalendarManger.SelectedSchedule.AddHolidaysToMonth(mTsCalendarManger.CurrentMonth);
			mTsCalendarManger.UpdateCalendar(true);
			NotifyCaseModifiedAndCalculate();
		}

		/// <summary>
		/// Updates the schedule's StartDate first, then moves the calendar view to that date, then
		/// calls NotifyCaseModifiedAndCalculate.
		/// </summary>
		void DTPstartDate_ValueChanged(object sender, EventArgs e)
		{
			mTsCalendarManger.SelectedSchedule.StartDate = (sender as DateTimePicker).Value;
			mTsCalendarManger.gotoDate((sender as DateTimePicker).Value);
			NotifyCaseModifiedAndCalculate();
		}

		/// <summary>
		/// Shared by the context-menu actions: adds the appointment to the selected schedule,
		/// refreshes the calendar and calls NotifyCaseModifiedAndCalculate.
		/// </summary>
		private void AddAppointment(TimeshareAppointment a)
		{
			mTsCalendarManger.SelectedSchedule.AddAppointment(a);
			mTsCalendarManger.UpdateCalendar(true);
			NotifyCaseModifiedAndCalculate();
		}

		/// <summary>
		/// SourceControl is the CalDay that was right-clicked. Items.Clear removes the previous
		/// day's entries, and each lambda captures this day's computed dates, so a click always
		/// acts on the day the menu was opened for.
		/// </summary>
		void CalDayPopupMnu_Popup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CalDay target = (CalDay)(sender as ContextMenuStrip).SourceControl;
			// The month and week bounds are all derived from the clicked day, so the month, week
			// and weekday ranges below match what the user right-clicked.
			DateTime begMonth = TimeshareCalendar.FirstDayOfMonth(target.Value.Day);
			DateTime endMonth = TimeshareCalendar.LastDayOfMonth(target.Value.Day);
			DateTime begWeek = TimeshareCalendar.FirstDayOfWeek(target.Value.Day);
			DateTime endWeek = TimeshareCalendar.LastDayOfWeek(target.Value.Day);
			// Clearing across the whole schedule starts at the first matching weekday on or after
			// the schedule start and runs to the schedule end date.
			DateTime firstDOWinSched = TimeshareCalendar.FirstDayFollowing(mTsCalendarManger.SelectedSchedule.StartDate.AddDays(-1), target.Value.Day.DayOfWeek);
			// Weekly appointments for the month start on the first matching weekday of the month,
			// so no day of the month before is set or cleared.
			DateTime firstDOWinMonth = TimeshareCalendar.FirstDayOfMonth(begMonth, target.Value.Day.DayOfWeek);
			DateTime endDate = mTsCalendarManger.SelectedSchedule.EndDate;

			mTsCalendarManger.CmnuCalDay.Items.Clear();

			// add day
			mTsCalendarManger.CmnuCalDay.Items.Add("Add " + target.Value.Day.ToShortDateString(), null,
				(object o, EventArgs ev) =>
				{
					// This single-day entry only sets the clicked cell's NumHours and refreshes;
					// it adds no appointment. The week, month and clear entries below set the cell
					// and also add an appointment.
					target.NumHours.Value = 24m;
					mTsCalendarManger.UpdateCalendar();
					NotifyCaseModifiedAndCalculate();
				});
			mTsCalendarManger.CmnuCalDay.Items.Add("Add current week", null,
				(object o, EventArgs ev) =>
				{
					target.NumHours.Value = 24m;
					// A daily appointment of 24 hours over begWeek to endWeek covers every day of
					// the clicked day's week.
					AddAppointment(new TimeshareAppointment(begWeek, endWeek)
						{
							Hours = 24,
							Repeat = TimeshareAppointment.RepeatMode.Daily
						});
				});
			ToolStripMenuItem mnuAddThisDay = new ToolStripMenuItem("Add to month");
			mnuAddThisDay.DropDown.Items.Add("Every " + target.Value.Day.DayOfWeek.ToString(), null,
				(object o, EventArgs ev) =>
				{
					target.NumHours.Value = 24m;
					// Starts at firstDOWinMonth and repeats weekly, so every matching weekday in
					// the month is set, including any that fall before the clicked day.
					AddAppointment(new TimeshareAppointment(firstDOWinMonth, endMonth)
						{
							Hours = 24,
							Repeat = TimeshareAppointment.RepeatMode.Weekly
						});
				});
			mnuAddThisDay.DropDown.Items.Add("Alternating " + target.Value.Day.DayOfWeek.ToString() + "'s", null,
				(object o, EventArgs ev) =>
				{
					target.NumHours.Value = 24m;
					// Starts at the clicked day instead of firstDOWinMonth, with RepeatInterval 2,
					// so matching weekdays earlier in the month are not touched.
					AddAppointment(new TimeshareAppointment(target.Value.Day, endMonth)
						{
							Hours = 24,
							Repeat = TimeshareAppointment.RepeatMode.Weekly,
							RepeatInterval = 2
						});
				});
			mnuAddThisDay.DropDown.Items.Add("Every day", null,
				(object o, EventArgs ev) =>
				{
					target.NumHours.Value = 24m;
					AddAppointment(new TimeshareAppointment(begMonth, endMonth)
						{
							Hours = 24,
							Repeat = TimeshareAppointment.RepeatMode.Daily
						});
				});
			mTsCalendarManger.CmnuCalDay.Items.Add(mnuAddThisDay);


			// spacer
			mTsCalendarManger.CmnuCalDay.Items.Add("-");


			// copy to...
			ToolStripMenuItem mnuCopy = new ToolStripMenuItem("Copy current week to");
			mnuCopy.DropDown.Items.Add("Entire month", null,
				(object o, EventArgs ev) =>
				{
					// Copies the week that contains the clicked day.
					mTsCalendarManger.SelectedSchedule.CopyWeekToMonth(target.Value.Day);
					mTsCalendarManger.UpdateCalendar();
					NotifyCaseModifiedAndCalculate();
				});
			mnuCopy.DropDown.Items.Add("Entire year", null,
				(object o, EventArgs ev) =>
				{
					mTsCalendarManger.SelectedSchedule.CopyWeekToSchedule(target.Value.Day);
					mTsCalendarManger.UpdateCalendar();
					NotifyCaseModifiedAndCalculate();
				});
			mTsCalendarManger.CmnuCalDay.Items.Add(mnuCopy);


			// spacer
			mTsCalendarManger.CmnuCalDay.Items.Add("-");


			// clear
			mTsCalendarManger.CmnuCalDay.Items.Add("Clear " + target.Value.Day.ToShortDateString(), null,
				(object o, EventArgs ev) =>
				{
					target.Value.Hours = 0;
					mTsCalendarManger.UpdateCalendar();
					NotifyCaseModifiedAndCalculate();
				});
			ToolStripMenuItem mnuClrThisDay = new ToolStripMenuItem("Clear " + target.Value.Day.DayOfWeek.ToString() + "'s");
			mnuClrThisDay.DropDown.Items.Add("Current month", null,
				(object o, EventArgs ev) =>
				{
					// Clearing works by adding an appointment with Hours = 0 over the range,
					// rather than deleting existing entries.
					target.NumHours.Value = 0;
					AddAppointment(new TimeshareAppointment(firstDOWinMonth, endMonth)
						{
							Hours = 0,
							Repeat = TimeshareAppointment.RepeatMode.Weekly
						});
				});
			mnuClrThisDay.DropDown.Items.Add("Entire schedule", null,
				(object o, EventArgs ev) =>
				{
					target.NumHours.Value = 0;
					// Runs from firstDOWinSched to the schedule's EndDate, both read when the menu
					// was opened, so a later change to the dates does not affect this menu.
					AddAppointment(new TimeshareAppointment(firstDOWinSched, endDate)
						{
							Hours = 0,
							Repeat = TimeshareAppointment.RepeatMode.Weekly
						});
				});
			mTsCalendarManger.CmnuCalDay.Items.Add(mnuClrThisDay);
			mTsCalendarManger.CmnuCalDay.Items.Add("Clear current week", null,
				(object o, EventArgs ev) =>
				{
					target.NumHours.Value = 0;
					AddAppointment(new TimeshareAppointment(begWeek, endWeek)
						{
							Hours = 0,
							Repeat = TimeshareAppointment.RepeatMode.Daily
						});
				});
			// Leaves Cancel false so the rebuilt menu is shown.
			e.Cancel = false;
		}
		/// <summary>
		/// These handlers differ only in the schedule method called and the interval passed: 1 for
		/// every occurrence, 2 for the alternating variants.
		/// </summary>
		void MnuAddMonthWeekdays_Click(object sender, EventArgs e)
		{
			addMonthWeekdays(mTsCalendarManger.SelectedSchedule, mTsCalendarManger.CurrentMonth, 1);
		}

		void MnuAddMonthDays_Click(object sender, EventArgs e)
		{
			addMonthDays(mTsCalendarManger.SelectedSchedule, mTsCalendarManger.CurrentMonth, 1);
		}

		void MnuAddYearWeekends_Click(object sender, EventArgs e)
		{
			addYearWeekends(mTsCalendarManger.SelectedSchedule, 1);
		}

		void MnuAddYearAltWeekends_Click(object sender, EventArgs e)
		{
			addYearWeekends(mTsCalendarManger.SelectedSchedule, 2);
		}

		void MnuAddMonthWeekends_Click(object sender, EventArgs e)
		{
			addMonthWeekends(mTsCalendarManger.SelectedSchedule, mTsCalendarManger.CurrentMonth, 1);
		}

		void MnuAddMonthAltWeekends_Click(object sender, EventArgs e)
		{
			addMonthWeekends(mTsCalendarManger.SelectedSchedule, mTsCalendarManger.CurrentMonth, 2);
		}

		/// <summary>
		/// Each helper changes the schedule, refreshes the calendar with UpdateCalendar, then calls
		/// NotifyCaseModifiedAndCalculate, in that order.
		/// </summary>
		void addYearWeekends(TimeshareSchedule sched, int interval)
		{
			sched.AddYearWeekends(interval);
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		void addMonthWeekends(TimeshareSchedule sched, DateTime month, int interval)
		{
			sched.AddMonthWeekends(month, interval);
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}
		void addMonthWeekdays(TimeshareSchedule sched, DateTime month, int interval)
		{
			sched.AddMonthWeekdays(month, interval);
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}
		void addMonthDays(TimeshareSchedule sched, DateTime month, int interval)
		{
			sched.AddAllDays(month, interval);
			mTsCalendarManger.UpdateCalendar();
			NotifyCaseModifiedAndCalculate();
		}

		/// <summary>
		/// Single-day edits from the calendar arrive as a day and an hour count and are written to
		/// args.Sched, not to SelectedSchedule. An event with a null schedule is ignored.
		/// </summary>
		void mTsCalendarManger_ScheduleChanged(object sender, TimeshareScheduleChangedEventArgs args)
		{
			if (args.Sched != null)
			{
				args.Sched.SetAppointment(args.ChangedValue.Day, args.ChangedValue.Hours);
				mTsCalendarManger.UpdateCalendar();
				NotifyCaseModifiedAndCalculate();
			}
		}

		private void BtnRemSched_Click(object sender, EventArgs e)
		{
			removeTimeshareSchedule();
		}

		private void BtnAddSched_Click(object sender, EventArgs e)
		{
			addTimeshareSchedule();
		}

		/// <summary>
		/// The schedule is created in the case first. The dialog list is updated only if the dialog
		/// exists; otherwise updateTsCalendarManager loads it from CaseComposite the next time the
		/// dialog opens.
		/// </summary>
		private void addTimeshareSchedule()
		{
			// Add a new schedule.
			TimeshareSchedule sched = CaseComposite.AddTimeshareSchedule();
			NotifyCaseModifiedAndCalculate();

			// Update calendar view.
			if (mTsCalendarManger != null)
			{
				mTsCalendarManger.LstSchedules.Items.Add(sched);
				mTsCalendarManger.LstSchedules.SelectedItem = sched;
			}
		}

		/// <summary>
		/// Does nothing if the dialog does not exist or has no selection. The list item is removed
		/// and the selection moved to the first remaining schedule before the schedule is removed
		/// from the case.
		/// </summary>
		private void removeTimeshareSchedule()
		{
			// Update calendar view.
			if (mTsCalendarManger != null)
			{
				TimeshareSchedule sched = mTsCalendarManger.SelectedSchedule;
				if (sched != null)
				{
					mTsCalendarManger.LstSchedules.Items.Remove(sched);
					if (mTsCalendarManger.LstSchedules.Items.Count > 0)
						mTsCalendarManger.LstSchedules.SelectedIndex = 0;
					// Remove the schedule.
					CaseComposite.RemoveTimeshareSchedule(sched);
					NotifyCaseModifiedAndCalculate();
				}
			}
		}

		private void BtnDone_Click(object sender, EventArgs e)
		{
			mTsCalendarManger.Hide();
		}

		/// <summary>
		/// The old selection is saved before Items.Clear discards it. After the reload, the
		/// selection is chosen in this order: the schedule selected in the case view's combo, then
		/// the previous selection, then the first schedule; an empty list leaves nothing selected.
		/// </summary>
		protected void updateTsCalendarManager()
		{
			if (mTsCalendarManger != null)
			{
				// Remember the current selection.
				object oldSel = mTsCalendarManger.LstSchedules.SelectedItem;

				// Reload all the schedules.
				mTsCalendarManger.LstSchedules.Items.Clear();
				foreach (TimeshareSchedule sched in CaseComposite.TimeshareSchedules.Values)
				{
					mTsCalendarManger.LstSchedules.Items.Add(sched);
				}

				// Try to select the schedule selected in the level of control(s).
				if (mCaseView.CmbTsSchedules.SelectedItem != null && mTsCalendarManger.LstSchedules.Items.Contains(mCaseView.CmbTsSchedules.SelectedItem))
				{
					mTsCalendarManger.LstSchedules.SelectedItem = mCaseView.CmbTsSchedules.SelectedItem;
				}
					// Select the schedule previously selected.
				else if (oldSel != null && mTsCalendarManger.LstSchedules.Items.Contains(oldSel))
				{
					mTsCalendarManger.LstSchedules.SelectedItem = oldSel;
				}
					// Select the first schedule.
				else if (mTsCalendarManger.LstSchedules.Items.Count > 0)
				{
					mTsCalendarManger.LstSchedules.SelectedIndex = 0;
				}
			}
		}

		#endregion

		/// <summary>
		/// Idle is raised each time the message queue empties, so updateUiState runs very often and
		/// should stay cheap.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			updateUiState();
		}

		/// <summary>
		/// A null or empty path returns "[new case]"; otherwise only the file name is returned, so
		/// C:\cases\case1.dm gives case1.dm.
		/// </summary>
		private string CaseFilenameOrNewCase
		{
			get
			{
				string caseFilePath = CaseFilePath;
				string caseLabel = "[new case]";
				if (caseFilePath != null && caseFilePath != "")
				{
					caseLabel = Path.GetFileName(caseFilePath);
				}
				return caseLabel;
			}
		}

	}
}
