using System;
using System.Windows.Forms;
using Xceed.Grid;

namespace dissomaster
{
	/// <summary>
	/// The case screen: the input grid and settings grids, the children, tactics, parties and
	/// notes tabs, and the result pages. DmCaseViewController fills and listens to its controls;
	/// the view itself holds no case logic.
	/// </summary>
	public partial class CaseView2 : UserControl
	{
		public CaseView2()
		{
			InitializeComponent();
		}

		public GridControl CaseDataGrid
		{
			get { return DgrCaseData; }
		}

		public GridControl CsSettingsGrid
		{
			get { return DgrCsSettings; }
		}

		public GridControl SsSettingsGrid
		{
			get { return DgrSsSettings; }
		}

		/// <summary>
		/// The innermost control of the view that has the keyboard focus, or null.
		/// </summary>
		public Control FocusControl
		{
			get { return focused(this); }
		}

		private static Control focused(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Focused)
				{
					return c;
				}
				if (c.ContainsFocus)
				{
					return focused(c) ?? c;
				}
			}
			return null;
		}
	}
}
