using WeldeVio.General;
using WeldeVio.Views;
using System.Windows;

namespace WeldeVio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Only the landing window is opened here; the setup check result is computed but does not
        /// change which window appears.
        /// </summary>
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            Configurations configure = new Configurations();

            bool isSetup = configure.IsSetupCompleted();

            LandingWindowView land = new LandingWindowView();
            land.Show();
        }
    }
}
