namespace WeldeVio
{
    /// <summary>
    /// The shell of the landing window: creates the pages that it shows and hands itself to them.
    /// </summary>
    public class LandingWindowViewModel : ViewModelBase
    {
        public ExportsViewModel Exports { get; }

        public UiTestProgressViewModel ConnectionTest { get; }

        public LandingWindowViewModel()
        {
            Exports = new ExportsViewModel(this);
            ConnectionTest = new UiTestProgressViewModel();
        }
    }
}
