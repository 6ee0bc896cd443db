using System;
using System.Reflection;
using System.Windows.Forms;
using west.support;
using west.util;

namespace west.forms
{
	/// <summary>
	/// An element of an HTML page that carries a dmid attribute, with the parsed dmid. The page
	/// controller writes the model's values into such elements.
	/// </summary>
	public class FormElementInfo
	{
		public FormElementInfo(HtmlElement element, DmidDesciptor dmid)
		{
			Element = element;
			Dmid = dmid;
		}

		public HtmlElement Element { get; private set; }

		public DmidDesciptor Dmid { get; private set; }

		/// <summary>
		/// Inputs and text areas take the value; other elements show it as their text.
		/// </summary>
		public void SetValue(string value)
		{
			string tag = Element.TagName.ToLower();
			if (tag == "input" || tag == "textarea")
			{
				Element.SetAttribute("value", value);
			}
			else
			{
				Element.InnerText = value;
			}
		}

		/// <summary>
		/// Fills a select element with the display names of the property's enum and selects the
		/// current one. A property that is not an enum keeps the page's options.
		/// </summary>
		public void SetOptionsFromEnum(PropertyInfo pi, string selected, CaseModel model)
		{
			if (pi.PropertyType.IsEnum)
			{
				for (int i = Element.Children.Count - 1; i >= 0; i--)
				{
					Element.Children[i].OuterHtml = "";
				}
				foreach (string name in EnumUtil.GetNames(pi))
				{
					HtmlElement option = Element.Document.CreateElement("option");
					option.InnerText = name;
					option.SetAttribute("value", name);
					Element.AppendChild(option);
				}
			}
			Element.SetAttribute("value", selected);
		}
	}
}
