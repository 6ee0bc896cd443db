using System;

namespace dissomaster
{
	/// <summary>
	/// One day of a timeshare schedule as the calendar shows it: the date and the hours of it that the
	/// schedule gives. It is the value of a calendar cell; the CalDay control that shows it is told
	/// when its hours are changed directly (as the calendar's "Clear" menu does), so the change
	/// reaches the schedule like a typed one.
	/// </summary>
	public class CalDayValue
	{
		private DateTime mDay;
		private decimal mHours;

		/// <summary>
		/// Raised when Hours is set to another number.
		/// </summary>
		public event EventHandler Changed;

		public CalDayValue()
		{
		}

		public CalDayValue(DateTime day, decimal hours)
		{
			mDay = day;
			mHours = hours;
		}

		public DateTime Day
		{
			get { return mDay; }
			set { mDay = value; }
		}

		public decimal Hours
		{
			get { return mHours; }
			set
			{
				if (mHours != value)
				{
					mHours = value;
					if (Changed != null)
					{
						Changed(this, EventArgs.Empty);
					}
				}
			}
		}
	}
}
