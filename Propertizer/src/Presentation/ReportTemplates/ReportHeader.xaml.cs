/*
 * Header showing the model's file name, or an empty string when it is null or empty. The title
 * comes from global app state. In the designer a fixed placeholder title is used instead, so app
 * state is not read for it there.
 */
using System.ComponentModel;

using Propertizer.Domain;
using Propertizer.Applications.Controllers;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Propertizer.Presentation.ReportTemplates
{
	/// <summary>
	/// Interaction logic for ReportHeader.xaml
	/// </summary>
	public partial class ReportHeader : UserControl
	{
		public ReportHeader()
		{
			PropertizerModel m = PropertizerModel.Instance;
			InitializeComponent();

			FileName.Text = (string.IsNullOrEmpty(m.FileName)) ? string.Empty : m.FileName;

            if (DesignerProperties.GetIsInDesignMode(this))
                ReportTitle.Text = "Propertizer XXXX-X";
            else
    			ReportTitle.Text = PropertizerApp.Global.ReportTitle;
		}
	}
}
