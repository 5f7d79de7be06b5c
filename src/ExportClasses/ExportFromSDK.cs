/*
 * Declares a static SDK export entry point whose body does no work.
 */
using WeldeVio.General;

namespace WeldeVio.ExportClasses
{
    class ExportFromSDK
    {
        public static void ExportData(string erpType)
        {

        }
    }
}
