/*
 * Handler signature for file path change notifications, carrying plain EventArgs.
 */
using System;

namespace west.reports
{
public delegate void FilePathChangedHandler(object o, EventArgs ev);
}
