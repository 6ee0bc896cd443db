using System.Windows;
namespace Propertizer.Presentation.Views
{
    /// <summary>
    /// Interaction logic for SplashWithData.xaml
    /// </summary>
    public partial class SplashWithData : Window
    {
        public SplashWithData()
        {
            // Loads the XAML. The splash window has no further code-behind logic.
            InitializeComponent();
        }
    }
}
