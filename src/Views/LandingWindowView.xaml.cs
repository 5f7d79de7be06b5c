using System.Windows;

namespace WeldeVio.Views
{
    /// <summary>
    /// Interaction logic for LandingWindowView.xaml
    /// </summary>
    public partial class LandingWindowView : Window
    {
        public LandingWindowView()
        {
            InitializeComponent();
        }
    }
}
