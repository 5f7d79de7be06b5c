/*
 * Keeps the landing window view model passed at construction; declares no bindable properties or
 * commands of its own.
 */
using WeldeVio.General;

namespace WeldeVio
{
    public class DownloadsViewModel : ViewModelBase
    {
        private LandingWindowViewModel _landingWindowViewModel;

        public DownloadsViewModel(LandingWindowViewModel landingWindowViewModel)
        {
            _landingWindowViewModel = landingWindowViewModel;
        }
    }
}
