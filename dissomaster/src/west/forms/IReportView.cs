/*
 * Lets callers refresh a report view and set its title.
 */
using System;

namespace west.forms
{
public interface IReportView
{
     void RefreshReport();
     void SetViewTitle(String title);
}
}
