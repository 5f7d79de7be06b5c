/*
 * Keeps the landing window view model it is constructed with and declares no properties or
 * commands of its own.
 */
using WeldeVio.General;
using System.Net.NetworkInformation;

namespace WeldeVio
{
    public class SettingsViewModel : ViewModelBase
    {
        private LandingWindowViewModel _landingWindowViewModel;

        public SettingsViewModel(LandingWindowViewModel landingWindowViewModel)
        {
            _landingWindowViewModel = landingWindowViewModel;
        }
    }
}
