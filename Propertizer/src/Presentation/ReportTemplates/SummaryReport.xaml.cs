/*
 * Summary page comparing petitioner and respondent. The constructor fills in their names and their
 * federal, state, short-term and long-term capital gains rates straight from the model singleton.
 * It hides one grid row when separate payments are not checked in the shell view model. Create
 * sets DataContext and size, then Render forces a layout pass so the page can be printed without
 * being shown. The parameterless Create binds to the shell view model at the base class's PORTRAIT
 * size.
 */
using Propertizer.Domain;
using Propertizer.Applications.ViewModels;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Propertizer.Presentation.Controls;

namespace Propertizer.Presentation.ReportTemplates
{
    /// <summary>
    /// Interaction logic for SummaryReport.xaml
    /// </summary>
    public partial class SummaryReport : FamilyLawFormBase
    {
        /// <summary>
        /// The initializer runs after the constructor, so the fields set there come from the model,
        /// not from o.
        /// </summary>
        internal static SummaryReport Create(object o, Size s)
        {
            return new SummaryReport() { DataContext = o, Height = s.Height, Width = s.Width }.Render();
        }

        internal static SummaryReport Create()
        {
            return SummaryReport.Create(ShellViewModel.Instance, PORTRAIT);
        }

        public SummaryReport()
            : base()
        {
            InitializeComponent();

            p1Name.Text = PropertizerModel.Instance.Petitioner.FullName;
            p2Name.Text = PropertizerModel.Instance.Respondent.FullName;

            // "p2" formats a fraction as a percentage with two decimals; for example, 0.2 shows as
            // 20.00% under en-US.
            p1Fed.Text = PropertizerModel.Instance.Petitioner.federalIncomeTaxRate.ToString("p2");
            p2Fed.Text = PropertizerModel.Instance.Respondent.federalIncomeTaxRate.ToString("p2");

            p1State.Text = PropertizerModel.Instance.Petitioner.stateIncomeTaxRate.ToString("p2");
            p2State.Text = PropertizerModel.Instance.Respondent.stateIncomeTaxRate.ToString("p2");

            p1Stcg.Text = PropertizerModel.Instance.Petitioner.shortTermCapitalGainsRate.ToString("p2");
            p2Stcg.Text = PropertizerModel.Instance.Respondent.shortTermCapitalGainsRate.ToString("p2");

            p1Ltcg.Text = PropertizerModel.Instance.Petitioner.longTermCapitalGainsRate.ToString("p2");
            p2Ltcg.Text = PropertizerModel.Instance.Respondent.longTermCapitalGainsRate.ToString("p2");
            
            if (!Applications.ViewModels.ShellViewModel.Instance.SeparatePaymentsIschecked)
            {
                // Zero height hides row 3 but keeps it, so the indices of the later rows do not
                // change.
                SummaryGrid.RowDefinitions[3].Height = new GridLength(0.0);
            }
        }

        /// <summary>
        /// Same measure, arrange and layout sequence as the other report forms, returning this for
        /// chaining.
        /// </summary>
        public SummaryReport Render()
        {
            Measure(new Size(base.Width, base.Height));
            Arrange(new Rect(new Size(base.Width, base.Height)));
            UpdateLayout();
            return this;
        }
    }
}
