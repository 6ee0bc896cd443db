/*
 * Drives the main window the way a user does to check the PDFs the Reports menu and report tab
 * produce. The constructor opens a new case through the File menu, gives both parents wages, and
 * waits for the calculation, which runs on another thread. Each test triggers a report through a
 * menu item, a key, or a ReportViewController method the page would call. PdfsWrittenBy then finds
 * the resulting PDF by comparing the temp folder's dm-{key}-*.pdf files before and after the
 * action. The text comes from pdftotext and is matched with regular expressions. Dispose puts back
 * the prefs file, deletes only the PDFs created during the test, and resets the program's globals
 * for the next test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LitJson;
using west.reports;
using Xunit;
using static dissomaster.Tests.AppHarness;

namespace dissomaster.Tests
{
  /// <summary>
  /// The report tab as the case's controller opens it from the Reports menu: a ReportView whose page
  /// (blank under Mono) reaches it through its ReportViewController, writing the chosen report's PDF.
  /// </summary>
  public class ReportViewTests : IDisposable
  {
    /// <summary>
    /// Captured as the object is built, before the main window can write prefs. A null here makes
    /// Dispose delete the file rather than restore it.
    /// </summary>
    readonly byte[] mSavedPrefs = File.Exists(PrefsFile) ? File.ReadAllBytes(PrefsFile) : null;
    /// <summary>
    /// The PDFs already present, so Dispose removes only those this test created.
    /// </summary>
    readonly HashSet<string> mPdfsBefore = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), "dm-*.pdf"));
    readonly frmMain mMain;
    readonly DmCaseViewController mCase;

    /// <summary>A new case with both parents' wages, calculated.</summary>
    public ReportViewTests()
    {
      mMain = ShowMainWindow();
      mMain.MnuFileNew.PerformClick();
      mCase = mMain.ActiveCaseController;
      mCase.CaseComposite.p1.Wages = 9000m;
      mCase.CaseComposite.p2.Wages = 3000m;
      // Starts the calculation on another thread; without the wait, Results could still be null or
      // stale when the menu items run.
      mCase.NotifyCaseModifiedAndCalculate();
      WaitForCalculation(mCase);
      // A positive support amount keeps the later presumed-amount matches from passing trivially
      // on zero.
      Assert.True(mCase.Model.Results.NetChildSupport > 0m);
    }

    public void Dispose()
    {
      // Closes the case without saving before its window is disposed.
      mCase.CloseCase(false);
      mMain.Dispose();
      foreach (string pdf in Directory.GetFiles(Path.GetTempPath(), "dm-*.pdf").Where(f => !mPdfsBefore.Contains(f))) File.Delete(pdf);
      if (mSavedPrefs == null) File.Delete(PrefsFile); else File.WriteAllBytes(PrefsFile, mSavedPrefs);
      RestartApp();
    }

    /// <summary>The PDFs of the report key written while the action ran (the generator names them dm-{key}-{time}.pdf).</summary>
    string[] PdfsWrittenBy(string key, Action action)
    {
      // The file-name pattern narrows the comparison to one report key, so PDFs written for other
      // keys during the action are ignored.
      string pattern = "dm-" + key + "-*.pdf";
      var before = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), pattern));
      action();
      Pump();
      // Pump lets the messages queued by the action run first. Only files new since the snapshot
      // count, and names containing "+" are left out.
      return Directory.GetFiles(Path.GetTempPath(), pattern).Where(f => !before.Contains(f) && !Path.GetFileName(f).Contains("+")).ToArray();
    }

    string ReportOf(string key, Action action)
    {
      string[] written = PdfsWrittenBy(key, action);
      Assert.True(written.Length > 0, "no PDF for " + key);
      return written.Last();
    }

    ReportViewController PageController
    {
      // The report page reaches the program through the browser's ObjectForScripting, so casting
      // it gives the tests the same entry points the page calls.
      get { return (ReportViewController)((ReportView)mCase.ReportViewer).Browser.ObjectForScripting; }
    }

    [Fact]
    public void EachReportsMenuItemOpensTheReportTabWithItsPdfForTheOpenCase()
    {
      // Sixteen menu items, each paired with the report key of the PDF it should write.
      var items = new Dictionary<MenuItem, string> {
        { mMain.MnuReportsDissoMaster, ReportsKeys.DissoMasterScreen }, { mMain.MnuReportsFindings, ReportsKeys.Findings },
        { mMain.MnuReportsFormal, ReportsKeys.FormalReport }, { mMain.MnuReportsTaxForms, ReportsKeys.TaxForms },
        { mMain.MnuReportsSupportOrder, ReportsKeys.SupportOrder }, { mMain.MnuReportsDetailedInputData, ReportsKeys.InputData },
        { mMain.MnuReportsOvertimePartner1, ReportsKeys.P1MonthlyOvertime }, { mMain.MnuReportsOvertimePartner2, ReportsKeys.P2MonthlyOvertime },
        { mMain.MnuReportsBonusPartner1, ReportsKeys.P1YearlyBonus }, { mMain.MnuReportsBonusPartner2, ReportsKeys.P2YearlyBonus },
        { mMain.MnuReportsTwoWayBonusAnnual, ReportsKeys.YearlyTwoWayBonus }, { mMain.MnuReportsTwoWayBonusMpnthly, ReportsKeys.MonthlyTwoWayBonus },
        { mMain.MnuReportsCaseNotes, ReportsKeys.CaseNotes }, { mMain.MnuReportsProgramSettings, ReportsKeys.ProgramSettings },
        { mMain.mnuReportsVariation, ReportsKeys.VariationReport }, { mMain.mnuIEworksheet, ReportsKeys.IncomeExpensesWorksheet } };
      // the father's interest, the mother's rent and child care, and she works no hours
      mCase.CaseComposite.p1.TaxableInterest = 150m;
      mCase.CaseComposite.p2.RentalIncome = 700m;
      mCase.CaseComposite.p2.ChildCareAddons = 200m;
      mCase.CaseComposite.p2.MinimumWageHrsPerWeek = 0;
      // A recalculation after changing inputs, so the income and expenses worksheet shows the
      // interest and rental figures checked below.
      mCase.NotifyCaseModifiedAndCalculate();
      WaitForCalculation(mCase);
      var texts = new Dictionary<string, string>();
      int n = 0;
      // n is 0 for the first item, so items 1, 3, 5 and so on start from the case tab, and the
      // others start from the report tab the previous item left selected.
      foreach (var item in items)
      {
        // every other one from the case tab, the rest from the report tab
        if (n++ % 2 == 0) mMain.MainTabControl.SelectedTab = mCase.CaseTab;
        string pdf = ReportOf(item.Value, () => item.Key.PerformClick());
        Assert.Same(mCase.ReportTab, mMain.MainTabControl.SelectedTab);
        using (var doc = PdfSharpCore.Pdf.IO.PdfReader.Open(pdf, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import))
        {
          Assert.True(doc.PageCount > 0, item.Value);
          // Each page must be 792 points high.
          Assert.All<PdfSharpCore.Pdf.PdfPage>(doc.Pages, p => Assert.Equal(792, p.Height.Point));   // Letter, which the footer's place is set for
        }
        // Keeps each report's text by key for the content checks after the loop.
        Assert.DoesNotContain("not available", texts[item.Value] = PdfText(pdf));
      }
      Assert.Matches(@"Dividends/Interest\s+\$150\s+\$0\s", texts[ReportsKeys.IncomeExpensesWorksheet]);
      Assert.Matches(@"Rental property income\s+\$0\s+\$700\s", texts[ReportsKeys.IncomeExpensesWorksheet]);
      Assert.Single(texts[ReportsKeys.FormalReport].Split('\n'), l => l.Contains("Recurring other medical"));
      // Sixteen reports still leave only one report tab beside the case tab, so each menu item
      // reused it rather than opening a new one.
      Assert.Equal(2, mMain.MainTabControl.TabPages.Count - 1);   // the case and one report tab beside the start page

      // the Ctrl+D shortcut, and the screen report holds the case's guideline child support
      mMain.MainTabControl.SelectedTab = mCase.CaseTab;
      // Ctrl+D is sent through the form's OnKeyDown by reflection, as a key press would reach it.
      string screen = ReportOf(ReportsKeys.DissoMasterScreen, () =>
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mMain, new object[] { new KeyEventArgs(Keys.Control | Keys.D) }));
      Assert.Contains(Math.Round(mCase.Model.Results.NetChildSupport / 12).ToString("#,##0"), PdfText(screen));   // yearly figure, monthly report
      // the presumed child support is the basic child support and the add-ons (all paid by the father)
      var r = mCase.Model.Results;
      Assert.True(r.NetAddonSupport > 0m);
      // Each yearly amount is divided by 12 and rounded before the amounts are added. For example,
      // a yearly 6,006 becomes 501 a month.
      decimal presumed = Math.Round((r.NetChildSupport + r.NetAddonSupport) / 12), total = presumed + Math.Round(r.NetSpousalSupport / 12);
      Assert.Matches(@"Presumed\s+" + presumed.ToString("#,##0") + @"\s", PdfText(screen));
      Assert.Matches(@"Total\s+" + total.ToString("#,##0") + @"\s", PdfText(screen));
      // The JSON results carry the same rounded monthly total that the screen report prints.
      Assert.Equal(total, decimal.Parse(JsonMapper.ToObject(mCase.getResultsAsJson())["guideline"]["guideline"]["results"]["total"].ToJson()));
      // and so are the presumed figures of the Formal and Findings reports and the results page, and the
      // child's presumed amount; then again with a low-income adjustment (the father earns little, the low end taken)
      for (int pass = 0; pass < 2; pass++)
      {
        // The second pass lowers the father's wages and picks the low end of the low-income
        // adjustment, then rewrites the three reports, since their texts from the first pass are
        // stale.
        if (pass == 1)
        {
          mCase.CaseComposite.p1.Wages = 800m;
          mCase.CaseComposite.p2.Wages = 0m;
          mMain.MnuEditLirLow.PerformClick();
          WaitForCalculation(mCase);
          r = mCase.Model.Results;
          // The adjustment must have applied and brought net child support below the range's
          // second bound, or this pass would repeat the first.
          Assert.True(r.QualifiesForLirAdjustment && r.NetChildSupport < r.ChildSupportLowIncomeRange[1]);
          screen = ReportOf(ReportsKeys.DissoMasterScreen, () => mMain.MnuReportsDissoMaster.PerformClick());
          texts[ReportsKeys.FormalReport] = PdfText(ReportOf(ReportsKeys.FormalReport, () => mMain.MnuReportsFormal.PerformClick()));
          texts[ReportsKeys.Findings] = PdfText(ReportOf(ReportsKeys.Findings, () => mMain.MnuReportsFindings.PerformClick()));
        }
        // Single also asserts that the case has exactly one child; it throws otherwise.
        west.Child child = mCase.Model.SupportCase.PrimaryRelationship.Children.Values.Single();
        Assert.Equal(r.NetChildSupport + r.NetAddonSupport, r.NetPresumedChildSupport);
        Assert.Equal(r.RelativeNetPresumedChildSupport, r.GetRelativePresumedChildSupportForChild(child));
        Assert.Equal(r.CsPayor.Id, r.PresumedCsPayor.Id);
        Assert.Equal(r.CsPayor.Id, r.GetPresumedChildSupportPayorForChild(child).Id);
        presumed = Math.Round(r.NetPresumedChildSupport / 12);
        string shown = presumed.ToString("#,##0");
        // The presumed amount has to appear on the total line and again, three lines after it, on
        // Child 1's line under the Per Kid heading.
        Assert.Matches(@"Presumed\s+" + shown + @"\s(.*\n){3}.*Per Kid.*\n.*Child 1\s+" + shown + @"\s", PdfText(screen));
        Assert.Matches(@"Presumed child support\s+\$" + shown + @"\s(.*\n){5}.*Child 1\s+\$" + shown + @"\s", texts[ReportsKeys.FormalReport]);
        Assert.Matches(@"Average for All Children.*pays \$" + shown + @"\s+Per Child\s+Presumed Child Support\s+Child 1.*pays \$" + shown + @"\s", texts[ReportsKeys.Findings]);
        JsonData results = JsonMapper.ToObject(mCase.getResultsAsJson())["guideline"]["guideline"]["results"];
        // The JSON's presumed support and the first child's allocation both equal the rounded
        // monthly presumed figure.
        Assert.Equal(presumed, decimal.Parse(results["presumedsupport"].ToJson()));
        Assert.Equal(presumed, decimal.Parse(results["allocation"][0]["presumedsupport"].ToJson()));
      }
    }

    [Fact]
    public void VariationSettingsDialogChoicesReachTheVariationReport()
    {
      // Opens the report tab first, so the page controller exists for the call to
      // showVariationSettings below.
      mMain.mnuReportsVariation.PerformClick();
      // the user's choices in the (modal) dialog, then OK; a dialog still open after that is cancelled
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      bool chosen = false;
      // The dialog is modal, so showVariationSettings blocks while this timer ticks inside its
      // loop. The first tick makes the choices and presses OK, and any later tick that finds the
      // dialog open cancels it, so the test cannot hang.
      timer.Tick += (s, e) => {
        frmVariationSettings dlg = Application.OpenForms.OfType<frmVariationSettings>().FirstOrDefault();
        if (dlg == null) return;
        if (chosen)
        {
          dlg.CancelButton.PerformClick();
          return;
        }
        chosen = true;
        dlg.cmbPartner.SelectedIndex = 1;
        dlg.cmbTimePeriod.SelectedIndex = 7;    // yearly
        dlg.txtStart.Text = "10,000";
        // Start 10,000, end 30,000 and step 5,000 give 10,000, 15,000, 20,000, 25,000 and 30,000,
        // so 35,000 must be absent.
        dlg.txtEnd.Text = "30,000";
        dlg.txtIncrement.Text = "5,000";
        dlg.AcceptButton.PerformClick();
      };
      timer.Start();
      string text = PdfText(ReportOf(ReportsKeys.VariationReport, () => PageController.showVariationSettings()));
      timer.Dispose();
      Assert.Contains("Mother's Yearly Wages Variation Report", text);
      Assert.Contains("30,000", text);
      Assert.DoesNotContain("35,000", text);
    }

    [Fact]
    public void AFormChosenFromTheTaxFormListIsAloneInItsReport()
    {
      mMain.MnuReportsTaxForms.PerformClick();
      // The first node's first child in the tax form tree, whose children are individual forms.
      JsonData federal = JsonMapper.ToObject(PageController.getTaxFormKeys())[0]["children"][0];   // guideline, federal
      string key = (string)federal["children"][0]["id"];
      string text = PdfText(ReportOf(key, () => PageController.setReport(key)));
      Assert.Contains((string)federal["children"][0]["text"], text);
      // The second form's title must not appear, so the report holds only the form chosen.
      Assert.DoesNotContain((string)federal["children"][1]["text"], text);
    }

    [Fact]
    public void TogglingThePeriodRedrawsTheScreenReportYearlyAndBack()
    {
      mMain.MnuReportsDissoMaster.PerformClick();
      Assert.Contains("2008, Yearly", PdfText(ReportOf(ReportsKeys.DissoMasterScreen, () => PageController.togglePeriod())));
      // A second toggle goes back to monthly, where the father's monthly wages of 9,000 show.
      string monthly = PdfText(ReportOf(ReportsKeys.DissoMasterScreen, () => PageController.togglePeriod()));
      Assert.Contains("2008, Monthly", monthly);
      Assert.Contains("9,000", monthly);

      // cleared with the report tab open, the next report is of the cleared case
      mMain.TsbClear.PerformButtonClick();
      WaitForCalculation(mCase);
      Assert.DoesNotContain("9,000", PdfText(ReportOf(ReportsKeys.DissoMasterScreen, () => PageController.setReport(ReportsKeys.DissoMasterScreen))));
    }

    [Fact]
    public void PrintFromTheCaseTabGoesThroughThePrintFormAndFromTheReportTabThroughItsPage()
    {
      // Presses OK on any print form that opens, so printing from the case tab does not block on
      // the modal form.
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (s, e) => {
        PdfPrintForm dlg = Application.OpenForms.OfType<PdfPrintForm>().FirstOrDefault();
        if (dlg != null) dlg.AcceptButton.PerformClick();
      };
      timer.Start();
      mMain.MnuReportsFindings.PerformClick();    // a report tab is open while the case tab prints
      mMain.MainTabControl.SelectedTab = mCase.CaseTab;
      ReportOf(ReportsKeys.DissoMasterScreen, () => mMain.MnuFilePrint.PerformClick());
      // After the print the print form is gone, so it closed once the report was written.
      Assert.Empty(Application.OpenForms.OfType<PdfPrintForm>());

      // a Save As after that reaches the report tab's footer, beside the plain version
      string file = Path.Combine(Path.GetTempPath(), "Lee v Lee " + Guid.NewGuid().ToString("N") + ".dm");
      // Only the saved name matters for the footer, so the file is deleted straight after saving.
      Assert.True(mCase.SaveCase(file));
      File.Delete(file);
      string findings = PdfText(ReportOf(ReportsKeys.Findings, () => PageController.setReport(ReportsKeys.Findings)));
      Assert.Contains(Path.GetFileName(file), findings);
      Assert.Contains("2008.1.0", findings);
      Assert.DoesNotContain("2008.1.0+", findings);

      mMain.MnuReportsFindings.PerformClick();
      // Printing from the report tab goes through its page and writes no screen report PDF.
      Assert.Empty(PdfsWrittenBy(ReportsKeys.DissoMasterScreen, () => mMain.MnuFilePrint.PerformClick()));
      timer.Dispose();
    }

    [Fact]
    public void TogglingTheCourtHeaderChangesTheFormalReport()
    {
      string withHeader = PdfText(ReportOf(ReportsKeys.FormalReport, () => mMain.MnuReportsFormal.PerformClick()));
      // Toggling the header rewrites the formal report without the court caption, but its "FORMAL
      // REPORT" title stays.
      string without = PdfText(ReportOf(ReportsKeys.FormalReport, () => PageController.toggleHeader()));
      Assert.Contains("TELEPHONE NO", withHeader);
      Assert.DoesNotContain("TELEPHONE NO", without);
      Assert.Contains("FORMAL REPORT", without);
    }
  }
}
