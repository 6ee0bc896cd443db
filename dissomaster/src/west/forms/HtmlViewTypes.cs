using System;
using System.Windows.Forms;

namespace west.forms
{
/// <summary>
/// The events an IHtmlView raises.
/// </summary>
public class HtmlViewTypes
{
     public delegate void HtmlDocEvent(IHtmlView view, HtmlDocument document, Uri url);
     public delegate void HtmlViewEvent(IHtmlView view);
}
}
