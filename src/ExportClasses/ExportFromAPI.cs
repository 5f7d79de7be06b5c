/*
 * Declares an export class with only an empty constructor.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace WeldeVio.ExportClasses
{
    class ExportFromAPI
    {
        public ExportFromAPI()
        {

        }
    }
}
