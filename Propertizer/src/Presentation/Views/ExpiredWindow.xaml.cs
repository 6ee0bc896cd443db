/*
 * Window with one button, which closes it.
 */
using System.Windows;
using System.Windows.Controls;
using Propertizer.Presentation.ReportTemplates;

namespace Propertizer.Presentation.Views
{
	public partial class ExpiredWindow : Window
	{
		public ExpiredWindow()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

	}
}
