/*
 * Declares what an HTML view built on a WebBrowser offers: access to its browser, document and
 * window, setting element content or text by id, writing its HTML to a stream, reloading, and
 * walking documents and windows with visitor callbacks. DocumentVisitor is the callback type that
 * VisitDocuments takes, receiving a document together with the caller's parameter.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Web;

namespace west.forms
{
public delegate void DocumentVisitor(HtmlDocument doc, Object param);

public interface IHtmlView
{
     event HtmlViewTypes.HtmlDocEvent DocumentLoaded;
     event HtmlViewTypes.HtmlViewEvent ViewClosing;
     event HtmlViewTypes.HtmlViewEvent LoseFocus;

     WebBrowser Browser { get; }
     HtmlDocument Document { get; }
     HtmlWindow Window { get; }
     String DisplayUrl { get; set; }
     void SetViewTitle(String title);
     void VisitDocuments(DocumentVisitor func, Object param);
     void VisitDocuments(HtmlDocument document, DocumentVisitor func, Object param);
     void VisitWindows(WindowVisitor func, Object[] param);
     void VisitWindows(HtmlDocument document, WindowVisitor func, Object[] param);
     void WriteHtml(System.IO.Stream xmlOutStrm);
     void SetInnerHtml(String id, String html);
     HtmlElement GetElementById(HtmlDocument doc, String id);
     HtmlElement GetElementById(String id);
     void SetInnerHtml(HtmlDocument doc, String id, String html);
     void SetInnerText(String id, String html);
     void SetInnerText(HtmlDocument doc, String id, String text);
     void Reload();
}
}
