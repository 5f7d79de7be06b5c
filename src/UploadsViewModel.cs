/*
 * Keeps the landing window view model passed at construction; declares no bindable properties or
 * commands of its own.
 */
using WeldeVio.General;

namespace WeldeVio
{
    public class UploadsViewModel : ViewModelBase
    {
        private LandingWindowViewModel _landingWindowViewModel;

        public UploadsViewModel(LandingWindowViewModel landingWindowViewModel)
        {
            _landingWindowViewModel = landingWindowViewModel;
        }
    }
}
