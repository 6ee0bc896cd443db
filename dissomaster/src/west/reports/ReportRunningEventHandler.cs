/*
 * Handler signature for events that pass a ReportRunningEventArgs to subscribers.
 */
namespace west.reports
{
public delegate void ReportRunningHandler(object sender, ReportRunningEventArgs e);
}
