using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using west.support;
using Xceed.Grid;
using Xunit;

namespace dissomaster.Tests
{
  /// <summary>
  /// What the tests share to run the program as its start and message loop do.
  /// </summary>
  static class AppHarness
  {
    public static readonly string PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calnera", "dissomaster.prefs");

    /// <summary>Starts the program's globals afresh, as a new run of the program does, with no user default case.</summary>
    public static void RestartApp()
    {
      typeof(DmApp).GetField("global", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
      CaseModel.UserDefaultCase = null;
    }

    /// <summary>The main window as Program.Main starts it, shown, with its first messages run.</summary>
    public static frmMain ShowMainWindow()
    {
      RestartApp();
      var main = new frmMain();
      main.AppController = new AppController(main);
      main.Show();
      Pump();
      return main;
    }

    /// <summary>Runs the messages waiting and the idle-time updates, as the program's message loop does.</summary>
    public static void Pump(int rounds = 20)
    {
      for (int i = 0; i < rounds; i++)
      {
        Application.DoEvents();
        Thread.Sleep(5);
      }
      Application.RaiseIdle(EventArgs.Empty);
    }

    /// <summary>Lets the messages run until the case's calculation (on another thread) has come back.</summary>
    public static void WaitForCalculation(DmCaseViewController c)
    {
      DateTime end = DateTime.Now.AddSeconds(30);
      do
      {
        Pump(2);
      } while ((c.Model.ModifiedSinceCalculation || c.Model.Results == null) && DateTime.Now < end);
      Pump();
      Assert.False(c.Model.ModifiedSinceCalculation, "the calculation did not finish");
    }

    /// <summary>A mouse event on a cell of a grid, as the grid gets it from the window.</summary>
    public static void Mouse(GridControl grid, string handler, Cell cell, MouseButtons button = MouseButtons.Left)
    {
      var r = cell.ClientRectangle;
      typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(grid, new object[] { new MouseEventArgs(button, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0) });
    }

    /// <summary>A click on the last node of a group of the children tree, its "[click to add child]".</summary>
    public static void ClickAddChild(TreeView tree, TreeNode group)
    {
      typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(group.Nodes.Cast<TreeNode>().Last(), MouseButtons.Left, 1, 0, 0) });
    }

    /// <summary>A command key pressed in a control, handled as the form's key processing does.</summary>
    public static void Key(Control control, Keys key)
    {
      var msg = System.Windows.Forms.Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
      object[] args = { msg, key };
      typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, args);
    }

    /// <summary>Answers the next message box with the button given and returns its text.</summary>
    public static Func<string> AnswerMessageBox(string button)
    {
      string seen = null;
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
        if (box != null)
        {
          timer.Stop();
          seen = box.Text + ": " + string.Join(" ", box.Controls.Cast<Control>().Select(x => x.Text));
          box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
        }
      };
      timer.Start();
      return () => { timer.Stop(); return seen; };
    }

    /// <summary>The text of a PDF file, read by pdftotext.</summary>
    public static string PdfText(string path)
    {
      var p = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + path + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
      string text = p.StandardOutput.ReadToEnd();
      p.WaitForExit();
      return text;
    }
  }
}
