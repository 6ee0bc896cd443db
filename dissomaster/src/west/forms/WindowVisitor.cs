/*
 * Callback type for IHtmlView.VisitWindows, given a window and caller arguments.
 */
using System;
using System.Windows.Forms;

namespace west.forms
{
public delegate void WindowVisitor(HtmlWindow win, Object[] param);
}
