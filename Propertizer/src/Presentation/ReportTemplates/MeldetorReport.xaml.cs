/*
 * Fixed-size form for a single property item. The item is wrapped in a MeldetorViewModel, which
 * becomes the DataContext and supplies the name text. Create sizes the control and lays it out
 * through Render. PageContent then hosts it on a FixedPage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

using Propertizer.Applications.ViewModels;
using Propertizer.Domain;

namespace Propertizer.Presentation.ReportTemplates
{
	/// <summary>
	/// Interaction logic for MeldetorReport.xaml
	/// </summary>
	public partial class MeldetorReport : FamilyLawFormBase
	{
		public MeldetorReport() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Measures and arranges at the control's own Width and Height, so it has a layout before
		/// printing. It returns this so it can be chained after construction.
		/// </summary>
		public MeldetorReport Render()
		{
			Measure(new Size(base.Width, base.Height));
			Arrange(new Rect(new Size(base.Width, base.Height)));
			UpdateLayout();
			return this;
		}

		public MeldetorReport(MeldetorViewModel vm) 
            : this()
		{
			this.DataContext = vm;
            this.ItemName.Text = vm.PropertyName;
        }

		public MeldetorReport(PropertyItem item) 
            : this(new MeldetorViewModel(item))
        {
        }

		public PageContent PageContent
		{
			get
			{
				FixedPage fixedPage = new FixedPage();
				PageContent pageContent = new PageContent(); 
				// A WPF element can have only one parent, so this getter should be read once per
				// instance.
				fixedPage.Children.Add(this);

				((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);

				return pageContent;
			}
		}
		/// <summary>
		/// With the default Size, Width and Height are both set to 0.
		/// </summary>
		internal static MeldetorReport Create(PropertyItem m, Size s = default(Size))
		{
			return new MeldetorReport(m) { Height = s.Height, Width = s.Width }.Render();
		}
	}
}
