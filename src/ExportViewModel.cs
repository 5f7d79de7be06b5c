/*
 * Drives the export screen, lists the configured queries and runs exports on a background worker.
 * The constructor reads the query names once, but only when a queries file is configured. The
 * command starts a fresh worker that picks an export path from the ERP and ConnectionType app
 * settings. Progress reports replace entries in the bound query list, and completion makes the
 * command available again.
 */
using WeldeVio.ExportClasses;
using WeldeVio.General;
using WeldeVio.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Input;

namespace WeldeVio
{
    public static class ExportState // is used to set the back groundworker.IsBussy in the forang (WeldeVio.ExportClasses.ExportFromDatabase) class so that multiple backgroundworker don't run simultaniously
    {
        public static bool Running { get; set; }
    }

    public class ExportsViewModel : ViewModelBase
    {
        private string _exportButton;
        /// <summary>
        /// Raises change notification for bindings; nothing in this class assigns it after
        /// construction.
        /// </summary>
        private string _lastSuccefullIntegrationRun;
        private LandingWindowViewModel _landingWindowViewModel;
        private bool _bussyRunningExports;
        /// <summary>
        /// Filled only by progress reports and by the constructor's seeding with one entry per
        /// query name.
        /// </summary>
        private ObservableCollection<string> _listOfQueriesRun;

        private ObservableCollection<QueryCommand> _queryCommands;

        /// <summary>
        /// The only input to CanExecuteRunExports: true from the start of a run until the worker
        /// completes.
        /// </summary>
        public bool BussyRunningExports { get => _bussyRunningExports; set => _bussyRunningExports = value; }

        public string ExportsButton
        {
            get => _exportButton;
            set
            {
                _exportButton = value;
                this.OnPropertyChanged("ExportsButton");
            }
        }

        public string LastSuccefullIntegrationRun
        {
            get => _lastSuccefullIntegrationRun;
            set
            {
                _lastSuccefullIntegrationRun = value;
                this.OnPropertyChanged("LastSuccefullIntegrationRun");
            }
        }

        public ObservableCollection<string> ListOfQueriesRun
        {
            get => _listOfQueriesRun;
            set
            {
                _listOfQueriesRun = value;
                this.OnPropertyChanged("ListOfQueriesRun");
            }
        }

        public ObservableCollection<QueryCommand> QueryCommands
        {
            get => _queryCommands;
            set
            {
                _queryCommands = value;
                this.OnPropertyChanged("QueryCommands");
            }
        }

        public ICommand RunExports { get; private set; }

        /// <summary>
        /// One instance for the view model's lifetime, used both to read the query names and to run
        /// every export.
        /// </summary>
        ExportFromDatabase exportFromDatabase = new ExportFromDatabase();

        public ExportsViewModel(LandingWindowViewModel landingWindowViewModel)
        {
            _landingWindowViewModel = landingWindowViewModel;

            // With no queries file, RunExports, ListOfQueriesRun and QueryCommands all stay null,
            // so no export command is bound.
            if (!string.IsNullOrEmpty(ConfigurationsOptions.SQLQueriesFile))
            {
                RunExports = new ViewModelCommand(ExcecuteRunExports, CanExecuteRunExports);
                ListOfQueriesRun = new ObservableCollection<string>();
                QueryCommands = new ObservableCollection<QueryCommand>();
                // Each name becomes a QueryCommand carrying only its name, so the list shows every
                // query before any run.
                string[] names = exportFromDatabase.GetSqlQueriesNames();
                foreach (string n in names)
                {
                    QueryCommand q = new QueryCommand();
                    q.QueryName = n;
                    QueryCommands.Add(q);
                }
            }
            BussyRunningExports = false;
        }

        /// <summary>
        /// Querying availability also sets the button caption, so the label follows the busy flag
        /// each time the command is checked.
        /// </summary>
        private bool CanExecuteRunExports(object obj)
        {
            if (BussyRunningExports)
            {
                ExportsButton = "Exports Running";
                return false;
            }
            else
            {
                ExportsButton = "Run Exports";
                return true;
            }
        }

        /// <summary>
        /// Export 
        /// </summary>
        /// <param name="obj"></param>
        private void ExcecuteRunExports(object obj)
        {
            ExportState.Running = true; // set Export.Running to be true which will then be used to set the forang backgroundworker bussy bool
            // Set before the worker starts, so a second click finds the command unavailable.
            BussyRunningExports = true; //set here so teh "Run Exports" button is dedactivated when exports are running

            // A new worker per run means the three handlers below are attached once to it and do
            // not pile up on an older worker.
            exportFromDatabase.backgroundWorker = new BackgroundWorker();
            // Needed for the ProgressChanged path; BackgroundWorker throws on ReportProgress when
            // this is false.
            exportFromDatabase.backgroundWorker.WorkerReportsProgress = true;
            exportFromDatabase.backgroundWorker.WorkerSupportsCancellation = true;
            exportFromDatabase.backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            exportFromDatabase.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorker_ProgressChanged);
            exportFromDatabase.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_Completed);
            exportFromDatabase.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread, so it must not touch bound collections directly; updates reach
        /// the screen through progress reports.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            string ERP = ConfigurationManager.AppSettings.Get("ERP");

            // A missing ERP setting is null, which falls to the default branch and logs an empty
            // type name.
            switch (ERP)
            {
                case "Sage 200 Evolution":
                case "Sage 300 Accpac":
                case "Sage X3":
                case "Syspro":
                case "Spiral Soft":
                case "Palladium":
                case "Meat Matrix":
                    exportFromDatabase.ExportData();
                    break;

                case "Sage50Cloud":
                    exportFromDatabase.ExportData();

                    break;

                case "SAP Business One":
                    // For SAP Business One, a ConnectionType other than SQL or SDK runs nothing
                    // and logs nothing.
                    if (ConfigurationManager.AppSettings.Get("ConnectionType") == "SQL")
                    {
                        exportFromDatabase.ExportData();
                    }
                    else if (ConfigurationManager.AppSettings.Get("ConnectionType") == "SDK")
                    {
                        ExportFromSDK.ExportData("SAP B1");
                    }

                    break;

                default:
                    Logging.Log("Export type " + ERP + " not supported. Please check configuration.");
                    break;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started the run when it has a
        /// synchronization context, as the UI thread does, so changing the observable list here is
        /// allowed.
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The user state must be a QueryCommand; any other object makes this cast throw.
            QueryCommand reportedQuery = (QueryCommand)e.UserState;

            // Matching is by name only, and only the first match is removed, so the reported entry
            // moves to the end: with A, B, C and a report for B the list becomes A, C, B.
            if (QueryCommands.Any(x => x.QueryName == reportedQuery.QueryName))
            {
                QueryCommand existing = QueryCommands.First(x => x.QueryName == reportedQuery.QueryName);
                QueryCommands.Remove(existing);
                QueryCommands.Add(reportedQuery);
            }
            else
            {
                QueryCommands.Add(reportedQuery);
            }
        }

        /// <summary>
        /// Clears the busy flag even if the export threw, so the button becomes available again, and
        /// logs that error; ExportState.Running is not reset here.
        /// </summary>
        private void BackgroundWorker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            BussyRunningExports = false;
            if (e.Error != null)
            {
                Logging.Log("Export failed: " + e.Error.ToString());
            }
        }
    }
}
