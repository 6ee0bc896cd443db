using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyControlLibrary
{
	/// <summary>
	/// The tab page a close button was clicked on; a handler of OnClosing or OnClose may cancel.
	/// </summary>
	public class CloseEventArgs : EventArgs
	{
		public CloseEventArgs(TabPage targetPage)
		{
			TargetPage = targetPage;
		}

		public TabPage TargetPage { get; private set; }
		public bool Cancel { get; set; }
	}

	/// <summary>
	/// A tab control that draws a close button on each tab header. A click on it raises OnClosing
	/// and then, unless cancelled, OnClose; the handlers remove the page. OnClose handlers run
	/// last-subscribed first and stop at a Cancel, so a page's own handler (subscribed after the
	/// window's, which removes the page) can keep the page.
	/// </summary>
	public class TabCtlEx : TabControl
	{
		public delegate void OnHeaderCloseDelegate(object sender, CloseEventArgs e);
		public event OnHeaderCloseDelegate OnClosing;
		public event OnHeaderCloseDelegate OnClose;

		private const int CloseSize = 8;

		public TabCtlEx()
		{
			DrawMode = TabDrawMode.OwnerDrawFixed;
			Padding = new Point(18, 4);
		}

		private Rectangle CloseButtonRect(int index)
		{
			Rectangle r = GetTabRect(index);
			return new Rectangle(r.Right - CloseSize - 6, r.Top + (r.Height - CloseSize) / 2, CloseSize, CloseSize);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			Rectangle r = GetTabRect(e.Index);
			TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, new Rectangle(r.X + 4, r.Y, r.Width - CloseSize - 10, r.Height),
			                      ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			Rectangle c = CloseButtonRect(e.Index);
			using (Pen p = new Pen(SystemColors.ControlDarkDark, 1.5f))
			{
				e.Graphics.DrawLine(p, c.Left, c.Top, c.Right, c.Bottom);
				e.Graphics.DrawLine(p, c.Right, c.Top, c.Left, c.Bottom);
			}
			base.OnDrawItem(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			for (int i = 0; i < TabCount; i++)
			{
				if (CloseButtonRect(i).Contains(e.Location))
				{
					CloseTab(TabPages[i]);
					return;
				}
			}
		}

		/// <summary>
		/// Closes a page as its close button does.
		/// </summary>
		public void CloseTab(TabPage page)
		{
			CloseEventArgs args = new CloseEventArgs(page);
			if (OnClosing != null)
			{
				OnClosing(this, args);
			}
			if (!args.Cancel && OnClose != null)
			{
				Delegate[] handlers = OnClose.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Cancel; i--)
				{
					((OnHeaderCloseDelegate)handlers[i])(this, args);
				}
			}
		}
	}
}
