/*
 * Keeps the landing window view model passed at construction; declares no bindable properties or
 * commands of its own.
 */
using WeldeVio.General;

namespace WeldeVio
{
    public class LogsViewModel : ViewModelBase
    {
        private LandingWindowViewModel _landingWindowViewModel;

        public LogsViewModel(LandingWindowViewModel landingWindowViewModel)
        {
            _landingWindowViewModel = landingWindowViewModel;
        }
    }
}
