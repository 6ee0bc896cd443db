/*
 * Footer that stamps the local time and date at construction, plus the licensed attorney's full
 * name. Any exception while reading the name leaves that field as the XAML set it.
 */
using System;

using Propertizer.Applications.Controllers;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Propertizer.Presentation.ReportTemplates
{
	/// <summary>
	/// Interaction logic for ReportFooter.xaml
	/// </summary>
	public partial class ReportFooter : UserControl
	{
		public ReportFooter()
		{
			InitializeComponent();
			TimeStamp.Text = DateTime.Now.ToShortTimeString();
			DateStamp.Text = DateTime.Now.ToShortDateString();
			try
			{
				 LicensedAttorney.Text = PropertizerApp.Global.LicensedAttorney.FullName;
				
			}

			catch (Exception) 
			{
			}
		}
	}
}
