/*
 * Each test opens a new case in the main window, gives the partners wages, waits for the
 * background calculation, then drives one of the case screen's dialogs and checks what reached the
 * case composite, the grid and the results. WithDialog is the core: a Windows Forms timer polls
 * the open forms while the opening call is blocked in the dialog's modal loop, runs the test's
 * steps on the dialog, and closes it so that call returns. After every change that feeds the
 * calculation, WaitForCalculation must run before Results is read. The constructor and Dispose
 * share the preferences file, a temporary folder and PATH, each saved first and put back at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using west.support;
using west.support.timeshare;
using west.tax.us;
using PartnerComposite = west.util.PartnerComposite;
using ChildComposite = west.util.ChildComposite;
using Xceed.Grid;
using Xunit;
using static dissomaster.Tests.AppHarness;

namespace dissomaster.Tests
{
  /// <summary>
  /// The case screen's dialogs as its controller opens them from their links and cells: the timeshare
  /// calendar, the Santa Clara option, the filing status, and Email case. Each dialog is driven while it
  /// is shown (from a timer inside its modal loop) and then closed as the user would.
  /// </summary>
  public class CaseDialogTests : IDisposable
  {
    /// <summary>
    /// Read before the main window is shown, so Dispose can write the preferences back byte for
    /// byte, or delete the file if there was none.
    /// </summary>
    readonly byte[] mSavedPrefs = File.Exists(PrefsFile) ? File.ReadAllBytes(PrefsFile) : null;
    readonly string mDir = Path.Combine(Path.GetTempPath(), "dm-dialogs-" + Guid.NewGuid());
    /// <summary>
    /// The email test puts its own folder in front of PATH; Dispose restores this value.
    /// </summary>
    readonly string mPath = Environment.GetEnvironmentVariable("PATH");
    readonly frmMain mMain;
    readonly DmCaseViewController mCase;

    /// <summary>A new case: one child with the mother, the father earning more.</summary>
    public CaseDialogTests()
    {
      Directory.CreateDirectory(mDir);
      mMain = ShowMainWindow();
      mMain.MnuFileNew.PerformClick();
      mCase = mMain.ActiveCaseController;
      // With the father (p1) earning 6000 and the mother 2500, the father pays child support, so
      // the tests expect his support to fall as his time with the child rises.
      mCase.CaseComposite.p1.Wages = 6000m;
      mCase.CaseComposite.p2.Wages = 2500m;
      // The calculation comes back on another thread; waiting here makes sure each test starts
      // with Results set and nothing pending.
      mCase.NotifyCaseModifiedAndCalculate();
      WaitForCalculation(mCase);
    }

    public void Dispose()
    {
      Environment.SetEnvironmentVariable("PATH", mPath);
      mCase.CloseCase(false);
      mMain.Dispose();
      if (mSavedPrefs == null) File.Delete(PrefsFile); else File.WriteAllBytes(PrefsFile, mSavedPrefs);
      // Clears DmApp's global and the user default case so the next test's ShowMainWindow starts
      // as a new run.
      RestartApp();
      Directory.Delete(mDir, true);
    }

    CaseView2 View
    {
      get { return (CaseView2)mCase.CaseTab.Controls[0]; }
    }

    ChildComposite Child
    {
      // Single throws unless the case has exactly one child, which the constructor's new case has.
      get { return mCase.CaseComposite.Children.Values.Single(); }
    }

    decimal ChildSupport
    {
      get { return mCase.Model.Results.NetChildSupport; }
    }

    static void Click(Control control)
    {
      // Control has no public PerformClick, so the protected OnClick is invoked to raise Click as
      // a user's click does, for the link labels.
      typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>
    /// Opens a dialog (open), runs drive on it once it is shown modally, then closes it with close (or
    /// Close()); an assertion failed inside is rethrown here.
    /// </summary>
    static void WithDialog<T>(Action open, Action<T> drive, Action<T> close = null, Func<T, bool> match = null) where T : Form
    {
      // Both are set by the tick handler, which runs on this thread inside open()'s modal loop,
      // and are read once open() returns.
      Exception error = null;
      bool shown = false;
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        // Visible and Modal pick a dialog already in its modal loop; match narrows the search when
        // T is as broad as Form and other modal forms are open.
        T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal && (match == null || match(f)));
        if (dialog == null)
        {
          return;
        }
        // Stopped before drive runs, since drive may open nested dialogs whose loops would tick
        // this timer again and drive the same dialog twice.
        timer.Stop();
        shown = true;
        try
        {
          drive(dialog);
        }
        catch (Exception ex)
        {
          error = ex;
        }
        // drive may already have closed the dialog; if it failed, a plain Close() still ends the
        // modal loop so open() returns rather than hanging.
        if (dialog.Visible)
        {
          if (close != null && error == null) close(dialog); else dialog.Close();
        }
      };
      timer.Start();
      open();
      timer.Stop();
      timer.Dispose();
      if (error != null)
      {
        // Rethrows with the original stack, so the failing assertion inside drive is reported
        // where it happened.
        ExceptionDispatchInfo.Capture(error).Throw();
      }
      Assert.True(shown, typeof(T).Name + " was not shown");
    }

    /// <summary>Opens the timeshare calendar from its link on the children tab and closes it with Done.</summary>
    void Calendar(Action<TsCalendarManager> drive)
    {
      // Done closes the calendar and its changes feed a recalculation of the case.
      WithDialog<TsCalendarManager>(() => Click(View.LnkEditTsSchedules), drive, cal => cal.BtnDone.PerformClick());
      WaitForCalculation(mCase);
    }

    static Cell DayCell(TsCalendarManager cal, DateTime day)
    {
      GridControl grid = cal.Controls.OfType<GridControl>().Single();
      // First throws if the day is not shown on the grid, which is why callers call gotoDate
      // first.
      return grid.DataRows.SelectMany(r => r.Cells).First(c => ((CalDayValue)c.Value).Day == day);
    }

    /// <summary>Types hours into a day of the calendar as a user does: click, type, Enter.</summary>
    void TypeHours(TsCalendarManager cal, DateTime day, string hours)
    {
      cal.gotoDate(day);
      Cell cell = DayCell(cal, day);
      GridControl grid = cell.ParentGrid;
      grid.Focus();
      // A press and release at the cell's centre opens its editor; the pump lets the editor
      // control appear before its text box is used.
      Mouse(grid, "OnMouseDown", cell);
      Mouse(grid, "OnMouseUp", cell);
      Pump();
      TextBox box = ((CalDay)cell.CellEditorControl).NumHours.TextBoxArea;
      box.Text = hours;
      // Enter goes through ProcessCmdKey to commit the hours.
      Key(box, Keys.Enter);
      WaitForCalculation(mCase);
    }

    /// <summary>A right click on a day, then the item of its context menu (or of that item's submenu).</summary>
    void DayMenu(TsCalendarManager cal, DateTime day, string item, string subItem = null)
    {
      cal.gotoDate(day);
      Cell cell = DayCell(cal, day);
      // The right button opens the day's context menu, CmnuCalDay.
      Mouse(cell.ParentGrid, "OnMouseDown", cell, MouseButtons.Right);
      Mouse(cell.ParentGrid, "OnMouseUp", cell, MouseButtons.Right);
      Pump();
      Assert.True(cal.CmnuCalDay.Visible, "the day's context menu is open");
      ToolStripItem clicked = cal.CmnuCalDay.Items.Cast<ToolStripItem>().First(i => i.Text == item);
      if (subItem != null) clicked = ((ToolStripMenuItem)clicked).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == subItem);
      clicked.PerformClick();
      cal.CmnuCalDay.Close();
      WaitForCalculation(mCase);
    }

    [Fact]
    public void CalendarHoursWeekendsAndHolidaysSetTheChildsTimeshareAndTheFigures()
    {
      View.TabsInput.SelectedTab = View.TabChildren;
      Pump();
      TimeshareSchedule sched = null;
      Calendar(cal =>
      {
        cal.BtnAddSched.PerformClick();
        sched = cal.SelectedSchedule;
      });
      Assert.Contains(sched, mCase.CaseComposite.TimeshareSchedules.Values);
      // Choosing the schedule radio and then the new, still empty schedule gives the child zero
      // time with the father, the baseline for later comparisons.
      View.RadTsSchedule.PerformClick();
      View.CmbTsSchedules.SelectedItem = sched;
      WaitForCalculation(mCase);
      Assert.Same(sched, Child.TimeshareSchedule);
      Assert.Equal(0m, Child.TimeWithNcp);
      decimal noTime = ChildSupport;

      DateTime tuesday = TimeshareCalendar.FirstDayFollowing(sched.StartDate, DayOfWeek.Tuesday);
      DateTime saturday = TimeshareCalendar.FirstDayFollowing(tuesday, DayOfWeek.Saturday);
      List<DateTime> holidays = HolidayCalendar.getHolidaysFromInterval(sched.StartDate, sched.EndDate);
      Calendar(cal =>
      {
        Assert.Same(sched, cal.SelectedSchedule);
        // Fills the year's weekends and holidays; then one Tuesday is overwritten with 8 hours and
        // one Saturday cleared.
        cal.MnuAddYearWeekdendsHolidays.PerformClick();
        TypeHours(cal, tuesday, "8");
        DayMenu(cal, saturday, "Clear " + saturday.ToShortDateString());
        Assert.Equal(8m, ((CalDayValue)DayCell(cal, tuesday).Value).Hours);
      });

      // DailyTime holds minutes: 8 hours is 480, a whole day 1440, and the tested Friday 6 hours,
      // 360.
      Assert.Equal(8m * 60, sched.DailyTime[tuesday]);
      Assert.Equal(0m, sched.DailyTime[saturday]);
      Assert.Equal(24m * 60, sched.DailyTime[saturday.AddDays(7)]);
      Assert.NotEmpty(holidays);
      Assert.Equal(6m * 60, sched.DailyTime.First(d => d.Key.DayOfWeek == DayOfWeek.Friday && !holidays.Contains(d.Key)).Value);
      Assert.All(holidays.Where(h => h != tuesday && h != saturday), h => Assert.Equal(24m * 60, sched.DailyTime[h]));
      // TimeWithNcp is TotalVisitTime as a percentage rounded to two places, e.g. 0.3125 becomes
      // 31.25.
      Assert.Equal(Math.Round(sched.TotalVisitTime * 100m, 2), Child.TimeWithNcp);
      Assert.True(Child.TimeWithNcp > 25m, "weekends and holidays are over a quarter of the time");
      Assert.True(ChildSupport < noTime, "more time with the father lowers his child support");

      // A weekday cleared for the entire schedule is cleared from the schedule's first day; one added
      // for a month is added in that month only.
      DateTime second = TimeshareCalendar.FirstDayOfMonth(sched.StartDate.AddMonths(2)).AddDays(1);
      Calendar(cal =>
      {
        cal.BtnAddSched.PerformClick();
        sched = cal.SelectedSchedule;
        DayMenu(cal, sched.StartDate, "Add to month", "Every " + sched.StartDate.DayOfWeek);
        DayMenu(cal, sched.StartDate.AddDays(7), "Clear " + sched.StartDate.DayOfWeek + "'s", "Entire schedule");
        DayMenu(cal, second, "Add to month", "Every " + second.DayOfWeek);
      });
      Assert.Equal(0m, sched.DailyTime[sched.StartDate]);
      Assert.Equal(24m * 60, sched.DailyTime[second]);
      // A day with no entry counts as zero, so TryGetValue covers both an absent and a cleared
      // day.
      Assert.Equal(0m, sched.DailyTime.TryGetValue(second.AddDays(-7), out decimal before) ? before : 0m);   // the month before
    }

    [Fact]
    public void CalendarScheduleExportsAnIcsFile()
    {
      View.TabsInput.SelectedTab = View.TabChildren;
      Pump();
      string file = Path.Combine(mDir, "weekends.ics");
      TimeshareSchedule sched = null;
      Calendar(cal =>
      {
        cal.BtnAddSched.PerformClick();
        sched = cal.SelectedSchedule;
        cal.MnuAddMonthWeekends.PerformClick();
        // The save dialog (Mono's) gets the file name typed and Save clicked.
        WithDialog<Form>(() => cal.CmnuOptionsExport.PerformClick(), dlg =>
        {
          // Mono's save dialog prefills its name box with the schedule name plus .ics; the full
          // path replaces it.
          ComboBox name = All(dlg).OfType<ComboBox>().First(c => c.Text == sched.Name + ".ics");
          name.Text = file;
          All(dlg).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
        }, null, dlg => dlg != cal);
      });

      string ics = File.ReadAllText(file);
      // Each day with time is expected to give one VEVENT in the file.
      int days = sched.DailyTime.Count(d => d.Value != 0);
      Assert.True(days >= 3, "a month's weekend days");
      Assert.Equal(days, ics.Split('\n').Count(l => l.Trim() == "BEGIN:VEVENT"));
      Assert.Contains("SUMMARY:" + sched.Name, ics);
      DateTime saturday = sched.DailyTime.Keys.First(d => d.DayOfWeek == DayOfWeek.Saturday);
      Assert.Contains("DTSTART;VALUE=DATE:" + saturday.ToString("yyyyMMdd"), ics);
      Assert.Contains("DESCRIPTION:24 hours", ics);
    }

    /// <summary>
    /// Depth-first walk of every nested control, since the save dialog's boxes and buttons sit
    /// inside containers.
    /// </summary>
    static IEnumerable<Control> All(Control parent)
    {
      foreach (Control c in parent.Controls)
      {
        yield return c;
        foreach (Control d in All(c))
        {
          yield return d;
        }
      }
    }

    [Fact]
    public void SantaClaraOptionPickedInItsDialogIsSetOnTheChildAndTheFigures()
    {
      View.TabsInput.SelectedTab = View.TabChildren;
      Pump();
      // Choosing the Santa Clara option on its own sets option A, the value the dialog then shows
      // as checked.
      View.RadTsSantaClaraOption.PerformClick();
      WaitForCalculation(mCase);
      Assert.Equal(SantaClaraTimeshareOption.A, Child.NcpSantaClaraOption);
      decimal optionA = ChildSupport;

      WithDialog<SantaClaraSelectionDialog>(() => Click(View.LnkSelectScOption), dlg =>
      {
        Assert.True(dlg.RadScA.Checked);
        dlg.RadScP.PerformClick();
      }, dlg => dlg.AcceptButton.PerformClick());
      WaitForCalculation(mCase);

      Assert.Equal(SantaClaraTimeshareOption.P, Child.NcpSantaClaraOption);
      // Option P is 130 days a year: 130 / 365 * 100 = 35.616..., rounded to 35.62.
      Assert.Equal(Math.Round(130m / 365m * 100m, 2), Child.TimeWithNcp);
      Assert.True(ChildSupport < optionA, "130 days a year with the father lower his child support");
      Assert.StartsWith("Santa Clara Option P", View.LnkSelectScOption.Text);
    }

    [Fact]
    public void FilingStatusPickedInItsDialogReachesTheTaxSettingsAndTheTax()
    {
      PartnerComposite father = mCase.CaseComposite.p1, mother = mCase.CaseComposite.p2;
      Assert.Equal(FilingStatus.Single, father.RawFilingStatus);
      decimal singleTax = mCase.Model.Results.Finances.P1Finances.TaxLiability.ProratedFedIncomeTax;
      GridControl grid = View.CaseDataGrid;
      // The row is found by its RowMeta key; partner 1 is column 3 and partner 2 column 4.
      Func<string, int, Cell> cell = (key, partner) => grid.DataRows.Cast<DataRow>().First(r => ((RowMeta)r.Tag).Key == key).Cells[2 + partner];

      WithDialog<FedFilingStatusSelect>(() =>
      {
        // A press and release on the father's federal filing status cell opens
        // FedFilingStatusSelect.
        Mouse(grid, "OnMouseDown", cell("AnnotatedFilingStatus", 1));
        Mouse(grid, "OnMouseUp", cell("AnnotatedFilingStatus", 1));
      }, dlg => ((RadioButton)dlg.Controls.Find("RadP1MfjIn", true).Single()).PerformClick(),
        dlg => dlg.AcceptButton.PerformClick());
      WaitForCalculation(mCase);

      Assert.Equal(FilingStatus.MarriedFilingJoint, father.RawFilingStatus);
      Assert.Equal(MfjType.In, father.MfjType);
      Assert.Equal(FilingStatus.MarriedFilingJoint, mother.RawFilingStatus);    // joint with him
      Assert.Equal(MfjType.In, mother.MfjType);
      Assert.Equal("<-MFJ", cell("AnnotatedFilingStatus", 1).Value);
      Assert.Equal("MFJ->", cell("AnnotatedFilingStatus", 2).Value);
      Assert.NotEqual(singleTax, mCase.Model.Results.Finances.P1Finances.TaxLiability.ProratedFedIncomeTax);

      ((TreeDataRow)grid.DataRows.Cast<DataRow>().First(r => ((RowMeta)r.Tag).Key == "AnnotatedFilingStatus")).Expand();
      Pump();
      WithDialog<StateFilingStatusSelect>(() =>
      {
        Mouse(grid, "OnMouseDown", cell("AnnotatedStateFilingStatus", 2));
        Mouse(grid, "OnMouseUp", cell("AnnotatedStateFilingStatus", 2));
      }, dlg => ((RadioButton)dlg.Controls.Find("RadP2Hoh", true).Single()).PerformClick(),
        dlg => dlg.AcceptButton.PerformClick());
      WaitForCalculation(mCase);

      Assert.True(mother.SplitFilingStatus);
      Assert.Equal(FilingStatus.HeadOfHousehold, mother.RawStateFilingStatus);
      Assert.True(father.SplitFilingStatus);
      Assert.Equal("HH/MLA", cell("AnnotatedStateFilingStatus", 2).Value);
      Assert.Equal(FilingStatus.MarriedFilingJoint, father.RawFilingStatus);    // the federal status stays
    }

    [Fact]
    public void EmailCaseSavesTheCaseAndHandsTheFileToTheMailProgram()
    {
      string file = Path.Combine(mDir, "Lee v Lee.dm");
      // Saved and then changed, so the case is modified since its save and Email case has to save
      // it again before mailing.
      Assert.True(mCase.SaveCase(file));
      mCase.CaseComposite.p1.Wages = 7000m;
      mCase.NotifyCaseModifiedAndCalculate();
      WaitForCalculation(mCase);
      Assert.True(mCase.Model.ModifiedSinceSave);

      // A mail program that writes down what it was given, one argument a line.
      string bin = Path.Combine(mDir, "bin"), args = Path.Combine(mDir, "mail.txt");
      Directory.CreateDirectory(bin);
      // A shell script named xdg-email that writes each argument on its own line; set first in
      // PATH, it is the one the program starts.
      File.WriteAllText(Path.Combine(bin, "xdg-email"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > '" + args + "'\n");
      Process.Start("chmod", "+x \"" + Path.Combine(bin, "xdg-email") + "\"").WaitForExit();
      Environment.SetEnvironmentVariable("PATH", bin + ":" + mPath);

      // a case closed without saving its change ("No") is neither saved nor mailed
      mMain.MnuFileNew.PerformClick();
      DmCaseViewController closed = mMain.ActiveCaseController;
      string closedFile = Path.Combine(mDir, "Closed.dm");
      Assert.True(closed.SaveCase(closedFile));
      closed.CaseComposite.p1.Wages = 1234m;
      closed.NotifyCaseModifiedAndCalculate();
      WaitForCalculation(closed);
      // The second case is closed with its wage change unsaved; its file is checked at the end.
      closed.CloseCase(false);
      mMain.MainTabControl.SelectedTab = mCase.CaseTab;

      // The mail program runs as its own process, so the test pumps for up to 10 seconds until its
      // output file appears.
      mMain.mnuFileShare.PerformClick();
      DateTime end = DateTime.Now.AddSeconds(10);
      while (!File.Exists(args) && DateTime.Now < end)
      {
        Pump(2);
      }

      Assert.False(mCase.Model.ModifiedSinceSave);
      using (Stream saved = File.OpenRead(file))
      {
        // Wages entered as 7000 a month are read back from the file as 84000 a year.
        Assert.Equal(7000m * 12, new west.CaseReader().Read(saved).PrimaryRelationship.Partner1.Wages);
      }
      string[] mail = File.ReadAllLines(args);
      Assert.Equal("Lee v Lee", mail[Array.IndexOf(mail, "--subject") + 1]);
      Assert.Equal(file, mail[Array.IndexOf(mail, "--attach") + 1]);
      Assert.Contains(mail, l => l.Contains("Please find attached the DissoMaster case file for the Lee v Lee case."));
      using (Stream saved = File.OpenRead(closedFile))
      {
        // Still zero, the value saved before the change, since the closed case's 1234 was never
        // written.
        Assert.Equal(0m, new west.CaseReader().Read(saved).PrimaryRelationship.Partner1.Wages);
      }
    }
  }
}
