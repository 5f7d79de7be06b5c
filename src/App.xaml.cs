using WeldeVio.ExportClasses;
using WeldeVio.General;
using WeldeVio.Views;
using System;
using System.Linq;
using System.Windows;

namespace WeldeVio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Makes sure the data folders exist. With the /exports argument it runs the export and ends
        /// without a window; otherwise it opens the landing window and then checks for an update. The
        /// setup check result is computed but does not change which window appears.
        /// </summary>
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            Configurations configure = new Configurations();
            configure.EnsureAllSubFoldersExist();

            bool isSetup = configure.IsSetupCompleted();

            if (e.Args.Contains("/exports"))
            {
                new ExportData().DoExports();
                Shutdown();
                return;
            }

            LandingWindowView land = new LandingWindowView();
            land.Show();

            try
            {
                await new UpdateMyself().Update();
            }
            catch (Exception)
            {
                // UpdateMyself has shown and logged the failure; the window stays open.
            }
        }
    }
}
