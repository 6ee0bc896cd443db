/*
 * Event arguments that carry no data beyond the EventArgs base.
 */
using System;





namespace west.reports

{
    public class ReportRunningEventArgs : EventArgs

    {

        public ReportRunningEventArgs() { }

    }

}
