using WeldeVio.General;

namespace WeldeVio
{
    /// <summary>
    /// Holds the validation and tests instance that every connection test run shares.
    /// </summary>
    public class ConnectionTestViewModel : ViewModelBase
    {
        public static ValidationAndTests validationAndTests = new ValidationAndTests();
    }
}
