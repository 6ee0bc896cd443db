using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace dissomaster
{
	/// <summary>
	/// One day of the timeshare calendar: the day of the month and the hours of it in the schedule
	/// (blank for none). The calendar grid shows its cells through one CalDay (CalDayViewerManager)
	/// and edits them in another (CalDayEditorManager). Changed is raised when the hours change,
	/// whether typed, set through NumHours or set on the Value.
	/// </summary>
	public partial class CalDay : UserControl
	{
		public delegate void ChangedEventHandler(object sender, EventArgs e);

		public event ChangedEventHandler Changed;

		private const int WM_CONTEXTMENU = 0x007B;

		private CalDayValue mValue;
		// Set while the box is filled from the value, and while the value takes the box's number.
		private bool mShowingValue;
		private bool mTakingBoxValue;

		public CalDay()
		{
			InitializeComponent();
			Value = new CalDayValue();
		}

		/// <summary>
		/// The day shown. It is never null: null shows an empty day.
		/// </summary>
		public CalDayValue Value
		{
			get { return mValue; }
			set
			{
				if (mValue != null)
				{
					mValue.Changed -= value_Changed;
				}
				mValue = value ?? new CalDayValue();
				mValue.Changed += value_Changed;
				LblDay.Text = mValue.Day == DateTime.MinValue ? "" : mValue.Day.Day.ToString(CultureInfo.CurrentCulture);
				showHours();
			}
		}

		private void showHours()
		{
			mShowingValue = true;
			try
			{
				NumHours.Value = mValue.Hours == 0m ? null : (object)mValue.Hours;
			}
			finally
			{
				mShowingValue = false;
			}
		}

		private void NumHours_ValueChanged(object sender, EventArgs e)
		{
			if (mShowingValue)
			{
				return;
			}
			mTakingBoxValue = true;
			try
			{
				mValue.Hours = NumHours.Value == null ? 0m : Convert.ToDecimal(NumHours.Value, CultureInfo.InvariantCulture);
			}
			finally
			{
				mTakingBoxValue = false;
			}
		}

		private void value_Changed(object sender, EventArgs e)
		{
			if (!mTakingBoxValue)
			{
				showHours();
			}
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Opens the day's context menu at a point of the screen, as a right click on the day does
		/// (the menu's SourceControl is this day).
		/// </summary>
		internal void ShowContextMenu(Point screenPoint)
		{
			if (ContextMenuStrip != null)
			{
				Message m = Message.Create(Handle, WM_CONTEXTMENU, Handle,
					(IntPtr)((screenPoint.Y << 16) | (screenPoint.X & 0xFFFF)));
				WndProc(ref m);
			}
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return new Size(64, LblDay.Font.Height + NumHours.Height + 6);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// The day at the top left, the hours box across the bottom.
			int top = Math.Max(LblDay.Font.Height + 3, ClientSize.Height - NumHours.Height - 2);
			LblDay.SetBounds(2, 1, Math.Max(0, ClientSize.Width - 4), LblDay.Font.Height + 2);
			NumHours.SetBounds(2, top, Math.Max(0, ClientSize.Width - 4), NumHours.Height);
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			NumHours.BackColor = BackColor;
		}
	}
}
