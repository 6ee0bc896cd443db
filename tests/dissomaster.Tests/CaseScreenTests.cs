/*
 * Drives the case screen end to end on a real main window, so each check goes through the same
 * menu, toolbar and grid handlers a user triggers. Each test gets a fresh window and its own
 * temporary folder, and the preferences file is captured beforehand so teardown can put it back.
 * NewCase and ShownCase hand back the active controller only after pending messages are pumped and
 * its calculation has finished, so Results always match the inputs. TypeInto finds an input cell
 * by its row key and partner, then edits it through the cell editor. Teardown closes every case
 * tab, restores the preferences and restarts the app so the next test starts from the same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LitJson;
using west;
using west.support;
using west.support.state;
using Xceed.Editors;
using Xceed.Grid;
using Xunit;
using static dissomaster.Tests.AppHarness;

namespace dissomaster.Tests
{
  /// <summary>
  /// The case screen as frmMain opens it: a case tab with CaseView2 and its DmCaseViewController,
  /// shown on the X display and driven through the grid, the toolbar and the menus.
  /// </summary>
  public class CaseScreenTests : IDisposable
  {
    /// <summary>
    /// Read when the test object is built, before any test writes preferences; null means no file
    /// existed, so Dispose deletes the file rather than writing one back.
    /// </summary>
    readonly byte[] mSavedPrefs = File.Exists(PrefsFile) ? File.ReadAllBytes(PrefsFile) : null;
    /// <summary>
    /// A new GUID per test keeps folders from colliding across tests and runs; Dispose removes the
    /// folder with everything saved into it.
    /// </summary>
    readonly string mDir = Path.Combine(Path.GetTempPath(), "dm-case-" + Guid.NewGuid());
    readonly frmMain mMain;

    public CaseScreenTests()
    {
      Directory.CreateDirectory(mDir);
      mMain = ShowMainWindow();
    }

    public void Dispose()
    {
      // ToList takes a copy first, because closing a case removes its tab while the loop runs.
      foreach (TabPage page in mMain.MainTabControl.TabPages.Cast<TabPage>().ToList())
      {
        DmCaseViewController c = page.Tag as DmCaseViewController;
        // Only a tab whose controller owns that very tab is closed; the start page and other tabs
        // are skipped.
        if (c != null && c.CaseTab == page)
        {
          // Closes with false, not the true that StartTests passes where a save prompt may appear,
          // so a case left changed by a test does not hold up teardown.
          c.CloseCase(false);
        }
      }
      mMain.Dispose();
      // Preferences go back on disk before RestartApp, so the restarted globals read the original
      // settings rather than this test's.
      if (mSavedPrefs == null) File.Delete(PrefsFile); else File.WriteAllBytes(PrefsFile, mSavedPrefs);
      RestartApp();
      Directory.Delete(mDir, true);
    }

    DmCaseViewController NewCase()
    {
      mMain.MnuFileNew.PerformClick();
      // Clicking the menu item takes the same path as a user, and ShownCase then picks up
      // whichever case became active.
      return ShownCase();
    }

    DmCaseViewController ShownCase()
    {
      DmCaseViewController c = mMain.ActiveCaseController;
      Assert.NotNull(c);
      // Pumping first lets the new tab finish its pending UI work before the test waits on the
      // calculation.
      Pump();
      WaitForCalculation(c);
      return c;
    }

    static CaseView2 View(DmCaseViewController c)
    {
      // Expects the CaseView2 to be the tab's first control; the cast throws if it is not.
      return (CaseView2)c.CaseTab.Controls[0];
    }

    static Cell InputCell(DmCaseViewController c, string key, int partner)
    {
      GridControl grid = View(c).CaseDataGrid;
      // Rows are matched by the RowMeta key kept in their Tag; First throws if no row has the key.
      DataRow row = grid.DataRows.Cast<DataRow>().First(r => ((RowMeta)r.Tag).Key == key);
      // Two cells come before the partner columns, so partner 1 is cell 3 and partner 2 is cell 4.
      return row.Cells[2 + partner];
    }

    /// <summary>Types a number into a cell of the input grid as a user does: click, type, Enter.</summary>
    static void TypeInto(DmCaseViewController c, string key, int partner, string text)
    {
      Cell cell = InputCell(c, key, partner);
      GridControl grid = cell.ParentGrid;
      grid.Focus();
      // Mouse down then up on the cell, the same handlers a real click runs, makes it the current
      // cell and opens its editor.
      Mouse(grid, "OnMouseDown", cell);
      Mouse(grid, "OnMouseUp", cell);
      // The pump lets the editor control be created before it is cast to the numeric text box.
      Pump();
      TextBox editor = ((WinNumericTextBox)cell.CellEditorControl).TextBoxArea;
      editor.Text = text;
      // Enter commits the text the way a user does, and the calculation that follows is awaited
      // before returning.
      Key(editor, Keys.Enter);
      Pump();
      WaitForCalculation(c);
    }

    static decimal ChildSupport(DmCaseViewController c)
    {
      return c.Model.Results.NetChildSupport;
    }

    [Fact]
    public void NewCaseShowsItsGridsAndWagesTypedInTheGridGiveGuidelineChildSupport()
    {
      // The county is set before the case is created, so the new case takes both its county and
      // its spousal support method from it.
      mMain.AppController.setCounty("Marin");    // as on the start page
      DmCaseViewController c = NewCase();
      Assert.Equal("Marin", c.Model.SupportCase.CourtInfo.County);
      Assert.Equal("Marin", c.SpousalSupportMethod);

      Assert.Same(c.CaseTab, mMain.MainTabControl.SelectedTab);
      CaseView2 view = View(c);
      // Row counts are lower bounds; they only show that each grid was filled.
      Assert.True(view.CaseDataGrid.DataRows.Cast<DataRow>().Count() > 100);
      Assert.True(view.CsSettingsGrid.DataRows.Cast<DataRow>().Count() > 5);
      Assert.True(view.FedTaxSettingsGrid.DataRows.Cast<DataRow>().Count() > 5);
      Assert.Equal(0m, ChildSupport(c));

      // Inputs are monthly at the default display period: 6000 for partner 1 and 2500 for partner
      // 2.
      TypeInto(c, "Wages", 1, "6000");
      TypeInto(c, "Wages", 2, "2500");

      Assert.Equal(6000m, c.CaseComposite.p1.Wages);
      Assert.Equal(2500m, c.CaseComposite.p2.Wages);
      Assert.Equal(6000m, InputCell(c, "Wages", 1).Value);
      Assert.True(ChildSupport(c) > 0m, "guideline child support for one child of the mother");
      // The higher earner, partner 1, is the payor.
      Assert.Equal(c.CaseComposite.p1.Id, c.Model.Results.CsPayor.Id);

      // a parent who does not work: no hours, no hourly rate, and the hours can be typed again
      foreach (string key in new[] { "Wages", "WageHourlyRate" })
        ((TreeDataRow)View(c).CaseDataGrid.DataRows.Cast<DataRow>().First(r => ((RowMeta)r.Tag).Key == key)).Expand();
      // Zero hours leaves no hourly rate, and the next edit shows that the row still accepts a
      // value afterwards.
      TypeInto(c, "MinimumWageHrsPerWeek", 2, "0");
      Assert.Equal(0m, c.CaseComposite.p2.WageHourlyRate);
      TypeInto(c, "MinimumWageHrsPerWeek", 2, "20");
      Assert.Equal(20d, c.CaseComposite.p2.MinimumWageHrsPerWeek);
    }

    [Fact]
    public void SavedCaseOpensAgainWithTheSameInputsAndFigures()
    {
      DmCaseViewController c = NewCase();
      TypeInto(c, "Wages", 1, "6000");
      TypeInto(c, "Wages", 2, "2500");
      decimal cs = ChildSupport(c);
      // The file name without its extension becomes the tab's title.
      string file = Path.Combine(mDir, "Lee v Lee.dm");

      Assert.True(c.SaveCase(file));
      Assert.False(c.Model.ModifiedSinceSave);
      Assert.Equal("Lee v Lee", c.CaseTab.Text);

      mMain.openCase(file);
      DmCaseViewController opened = ShownCase();

      // Opening gives a second controller, so the figures below come from the file, not from the
      // first case.
      Assert.NotSame(c, opened);
      Assert.Equal(file, opened.CaseFilePath);
      Assert.Equal(6000m, opened.CaseComposite.p1.Wages);
      Assert.Equal(2500m, InputCell(opened, "Wages", 2).Value);
      Assert.Equal(cs, ChildSupport(opened));
      // The file just opened heads the recent-files list.
      Assert.Equal(file, DmApp.Global.RecentFiles.First());
    }

    [Fact]
    public void SaveAsDefaultIsWhereTheNextNewCaseStartsAlsoAfterARestart()
    {
      DmCaseViewController c = NewCase();
      TypeInto(c, "Wages", 1, "4100");

      // The saved default becomes what the next new case starts from.
      mMain.MnuFileSaveAsDefault.PerformClick();
      DmCaseViewController next = NewCase();

      Assert.Equal(4100m, next.CaseComposite.p1.Wages);
      // Changing the new case leaves the stored default at 4100, so the case and the default do
      // not share one partner object.
      next.CaseComposite.p1.Wages = 1;
      // The default keeps a yearly wage: 4100 a month is stored as 49200, and 49200 / 12 = 4100.
      Assert.Equal(4100m, CaseModel.EffectiveDefaultCase.PrimaryRelationship.Partner1.Wages / 12);

      RestartApp();
      // A window built after the restart reads the default back from disk.
      using (frmMain restarted = new frmMain())
      {
        Assert.Equal(4100m, CaseModel.EffectiveDefaultCase.PrimaryRelationship.Partner1.Wages / 12);
      }
    }

    [Fact]
    public void ClosingAChangedCaseAsksToSaveAndCancelKeepsItOpen()
    {
      DmCaseViewController c = NewCase();
      TypeInto(c, "Wages", 1, "3000");

      // AnswerMessageBox answers the next box with the given button; the function it returns gives
      // that box's text, or null when no box appeared.
      Func<string> prompt = AnswerMessageBox("Cancel");
      mMain.MainTabControl.CloseTab(c.CaseTab);     // the x on the tab
      Assert.StartsWith("Save file confirmation", prompt());
      Assert.Contains(c.CaseTab, mMain.MainTabControl.TabPages.Cast<TabPage>());
      prompt = AnswerMessageBox("Cancel");
      mMain.MnuFileExit.PerformClick();
      Assert.StartsWith("Save file confirmation", prompt());
      // Cancel on Exit leaves the window alive.
      Assert.False(mMain.IsDisposed);

      // No discards the change, so the case closes without being saved.
      prompt = AnswerMessageBox("No");
      mMain.MnuFileClose.PerformClick();
      Assert.NotNull(prompt());
      Assert.DoesNotContain(c.CaseTab, mMain.MainTabControl.TabPages.Cast<TabPage>());
      Assert.Equal("&Close", mMain.MnuFileClose.Text);   // the case commands are as the window starts them
      Assert.False(mMain.MnuFileSave.Enabled || mMain.MnuReportsFormal.Enabled || mMain.TsbPrint.Enabled);

      NewCase();    // the closed case answers the View menu no more
      bool partnerTabs = DmApp.Global.PartnerTabsMode;
      mMain.MnuToggleCashFlowHeader.PerformClick();
      // A single flip is asserted; if two handlers both toggled the mode, it would end up back
      // where it started.
      Assert.NotEqual(partnerTabs, DmApp.Global.PartnerTabsMode);
    }

    [Fact]
    public void ToolbarTogglesRecalculate()
    {
      DmCaseViewController c = NewCase();
      TypeInto(c, "Wages", 1, "9000");
      // A wide gap, 9000 against 1000, makes spousal support due.
      TypeInto(c, "Wages", 2, "1000");
      decimal ss = c.Model.Results.NetSpousalSupport;
      Assert.True(ss > 0m);

      mMain.TsbIncludeSs.PerformClick();
      WaitForCalculation(c);
      Assert.False(c.Model.SupportCase.IncludeSpousalSupport);
      Assert.Equal(0m, c.Model.Results.NetSpousalSupport);
      // The split button's own click turns spousal support back on and restores the earlier
      // amount.
      mMain.TsbSs.PerformButtonClick();
      WaitForCalculation(c);
      Assert.Equal(ss, c.Model.Results.NetSpousalSupport);

      DataRow userPayment = View(c).SsSettingsGrid.DataRows.Cast<DataRow>().First(r => ((RowMeta)r.Tag).Key == "PrescribedSs:Payment");
      // The payment row stays hidden until the user-specified method is chosen; with no payment
      // typed in, support is 0.
      Assert.False(userPayment.Visible);
      mMain.TsbSsMethodUserspecifiedPayment.PerformClick();
      WaitForCalculation(c);
      Assert.Equal("User-specified Payment", c.SpousalSupportMethod);
      Assert.Equal(0m, c.Model.Results.NetSpousalSupport);
      Assert.True(userPayment.Visible);

      mMain.TsbPeriod.PerformClick();
      WaitForCalculation(c);
      Assert.Equal(TimePeriod.Yearly, c.DisplayPeriod);
      // The yearly display shows monthly inputs times 12: 9000 x 12 = 108000.
      Assert.Equal(108000m, InputCell(c, "Wages", 1).Value);
      Assert.Equal("Yearly", mMain.TsbPeriod.Text);

      // The drop-down is opened as a user would open it before its first item is read, then closed
      // so nothing is left open.
      mMain.TsbYear.ShowDropDown();
      ToolStripMenuItem year = (ToolStripMenuItem)mMain.TsbYear.DropDownItems[0];
      Assert.Equal("2008", year.Text);    // the tax modules' year
      Assert.True(year.Checked);
      mMain.TsbYear.HideDropDown();
    }

    [Fact]
    public void UndoRedoLowIncomeAdjustmentAndClearToShippedDefaults()
    {
      DmCaseViewController c = NewCase();
      TypeInto(c, "Wages", 1, "900");
      TypeInto(c, "Wages", 2, "2000");

      // Undo reverts only the last edit: partner 2 goes back to 0 and partner 1 keeps 900.
      mMain.MnuEditUndo.PerformClick();
      WaitForCalculation(c);
      Assert.Equal(0m, c.CaseComposite.p2.Wages);
      Assert.Equal(900m, c.CaseComposite.p1.Wages);
      mMain.MnuEditRedo.PerformClick();
      WaitForCalculation(c);
      Assert.Equal(2000m, c.CaseComposite.p2.Wages);
      Assert.Equal(2000m, InputCell(c, "Wages", 2).Value);

      // Partner 1's income of 900 is low, so both ends of the low-income range can be chosen and
      // compared.
      mMain.MnuEditLirLow.PerformClick();
      WaitForCalculation(c);
      decimal low = ChildSupport(c);
      mMain.MnuEditLirHigh.PerformClick();
      WaitForCalculation(c);
      Assert.Equal(ChildSupportLirAdjustment.High, c.Model.SupportCase.ChildSupportLirAdjustment);
      Assert.True(low < ChildSupport(c), "the low end of the low-income range is below its high end");

      // Clearing resets both the inputs and the settings, including the low-income choice.
      mMain.TsbClearToShippedDefaultDataAndSettings.PerformClick();
      WaitForCalculation(c);
      Assert.Equal(0m, c.CaseComposite.p1.Wages);
      Assert.Equal(0m, InputCell(c, "Wages", 1).Value);
      Assert.Equal(ChildSupportLirAdjustment.None, c.Model.SupportCase.ChildSupportLirAdjustment);
    }

    [Fact]
    public void ChildrenPartiesAndNotesReachTheCase()
    {
      DmCaseViewController c = NewCase();
      CaseView2 view = View(c);
      view.TabsInput.SelectedTab = view.TabChildren;
      Pump();
      // The default child is dated ten years before the case year.
      Assert.Equal(c.Model.SupportCase.Year - 10, c.CaseComposite.Children.Values.Single().RawDateOfBirth.Year);

      // Clicking the add node under the first parent adds a child, raises partner 2's custodial
      // count to 2 and selects the new node.
      ClickAddChild(view.TreKidsList, view.TreKidsList.Nodes[0]);
      WaitForCalculation(c);
      Assert.Equal(2, c.Model.SupportCase.PrimaryRelationship.Children.Count);
      Assert.Equal(2, InputCell(c, "CustodialChildrenCount", 2).Value);
      Assert.Same(view.TreKidsList.Nodes[0].Nodes[1], view.TreKidsList.SelectedNode);

      view.BtnRemoveChild.PerformClick();
      WaitForCalculation(c);
      Assert.Single(c.Model.SupportCase.PrimaryRelationship.Children);

      ClickAddChild(view.TreKidsList, view.TreKidsList.Nodes[1]);    // a hardship child of the father, its factor emptied
      WaitForCalculation(c);
      // An emptied factor field is read as 0.
      view.NumHsKidFactor.TextBoxArea.Text = "";
      WaitForCalculation(c);
      Assert.Equal(0d, ((west.util.ChildComposite)view.NumHsKidFactor.Tag).HardshipValue);

      // A partner's name reaches the model, the grid's name row and the parties heading.
      view.TxtP1Name.Text = "Ann Lee";
      view.TxtNotes.Text = "Hearing on May 4.";
      WaitForCalculation(c);
      Assert.Equal("Ann Lee", c.CaseComposite.p1.Name);
      Assert.Equal("Ann Lee", InputCell(c, "NameOrRole", 1).Value);
      Assert.Equal("Ann Lee Information", view.PartiesP1Heading.Text);
      Assert.Equal("Hearing on May 4.", c.Model.SupportCase.Notes);
    }

    [Fact]
    public void ThemeFontSizeAndCleanUiReachTheCaseView()
    {
      DmCaseViewController c = NewCase();
      CaseView2 view = View(c);
      int inputWidth = view.TabsInput.Width;

      // The classic theme uses three top columns and puts the results browser in the top layout;
      // the default theme returns to two columns with results as the first tab.
      mMain.MnuThemeClassic.PerformClick();
      Assert.Equal(3, view.TlpTopLayout.ColumnCount);
      Assert.Same(view.TlpTopLayout, view.WebResults.Parent);
      mMain.MnuThemeDefault.PerformClick();
      Assert.Equal(2, view.TlpTopLayout.ColumnCount);
      Assert.Same(view.TabResults, view.TabsResults.TabPages[0]);
      // Switching themes back and forth leaves the input tabs at their original width.
      Assert.Equal(inputWidth, view.TabsInput.Width);

      // Font size and CleanUi are global preferences, and an open view picks up each change
      // without being reopened.
      DmApp.Global.FontSize = 11f;
      Assert.Equal(11f, view.CaseDataGrid.Font.Size);
      Assert.Equal(11f, view.TxtNotes.Font.Size);

      DmApp.Global.CleanUi = false;
      Assert.Equal(CellEditorDisplayConditions.Always, view.CaseDataGrid.CellEditorDisplayConditions);
      DmApp.Global.CleanUi = true;
      Assert.Equal(CellEditorDisplayConditions.CellIsCurrent, view.CaseDataGrid.CellEditorDisplayConditions);
    }
  }
}
