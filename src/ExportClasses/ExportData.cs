/*
 * Reads the "ERP" app setting and starts the matching export. Each recognised value except one
 * runs ExportFromDatabase.ExportData with a new progress-reporting BackgroundWorker. The one
 * exception checks ConnectionType, using the database path for "SQL" and ExportFromSDK for "SDK".
 * An unrecognised value is only logged.
 */
using WeldeVio;
using WeldeVio.General;
using System.Configuration;


namespace WeldeVio.ExportClasses
{
    class ExportData
    {
        public void DoExports(System.Collections.ObjectModel.ObservableCollection<QueryCommand> queryCommands = null)
        {
            // WorkerReportsProgress must be true, because ExportData calls ReportProgress for
            // every query, and BackgroundWorker throws InvalidOperationException on that call
            // otherwise.
            ExportFromDatabase export = new ExportFromDatabase { backgroundWorker = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true } };
            // The cases match exactly and are case-sensitive. A missing key gives null, which
            // switch sends to default.
            string erp_system = ConfigurationManager.AppSettings.Get("ERP");
            switch (erp_system)
            {
                case "Sage 200 Evolution":
                    export.ExportData();
                    break;
                case "Sage 300 Accpac":
                    export.ExportData();
                    break;
                case "Sage X3":
                    export.ExportData();
                    break;
                case "Syspro":
                    export.ExportData();
                    break;
                case "Spiral Soft":
                    export.ExportData();
                    break;
                case "Sage50Cloud":
                    export.ExportData();
                    break;
                case "Palladium":
                    export.ExportData();
                    break;
                case "Meat Matrix":
                    export.ExportData();
                    break;
                case "SAP Business One":
                    // Any other ConnectionType here, including "ODBC", exports nothing and logs
                    // nothing.
                    if (ConfigurationManager.AppSettings.Get("ConnectionType") == "SQL")
                        export.ExportData();
                    else if (ConfigurationManager.AppSettings.Get("ConnectionType") == "SDK")
                        ExportFromSDK.ExportData("SAP B1");
                    break;

                    default:
                    Logging.Log("Export type " + erp_system + " not supported. Please check configuration.");
                    break;
            }
        }
    }
}
