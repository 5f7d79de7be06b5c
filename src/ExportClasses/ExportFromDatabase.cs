/*
 * Runs the queries in a ';'-separated file against a database and writes each result set to a CSV
 * in the data folder's Imports directory. Each query's state is reported through backgroundWorker.
 * Entries alternate between a query and a name, and the name may carry ':'-separated flags,
 * DoNotWriteFile and ProcessImages. OpenConnection builds a connection string from app settings
 * according to AuthenticationType. It returns a SqlConnection or OdbcConnection according to
 * ConnectionType. The return is typed dynamic so ExportData can call Open, Close and State on
 * either. backgroundWorker must be set before ExportData runs.
 */
using WeldeVio.General;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;

namespace WeldeVio.ExportClasses
{
    class ExportFromDatabase
    {
        /// <summary>
        /// ExportData reports progress as 10 * i, where i is the query's even index in the split
        /// file. For example, the third query (i = 4) reports 40, and the sixth (i = 10) already
        /// reports 100.
        /// </summary>
        public BackgroundWorker backgroundWorker;
        public System.Collections.ObjectModel.ObservableCollection<QueryCommand> queryCommands;

        //open database connection
        #region Connection

        static dynamic OpenConnection()
        {
            // Settings are read again on every call. A missing AuthenticationType is null and
            // throws at the first ToLower below.
            var authenticationType = ConfigurationManager.AppSettings.Get("AuthenticationType");
            var server = ConfigurationManager.AppSettings.Get("Server");
            var databaseName = ConfigurationManager.AppSettings.Get("DatabaseName");
            var userName = ConfigurationManager.AppSettings.Get("UserName");
            // The stored password is decrypted and HTML-decoded, so entity-encoded characters in the
            // config become literal before being placed in the connection string.
            var password = WebUtility.HtmlDecode(BCEngine.Decrypt(ConfigurationManager.AppSettings.Get("Password")));
            // SQLTimeout must be a whole number of seconds. For ODBC it is parsed with int.Parse,
            // and in the other cases it is embedded as text.
            var timeoutSeconds = ConfigurationManager.AppSettings.Get("SQLTimeout");
            // If no authentication branch matches, this empty string is still passed to the
            // connection constructor below.
            var connectionStringHandling = "";

            // "Custom Connection String"

            if (authenticationType.ToLower() == "custom connection string")
            {
                // The decrypted string is used as it is, and the Server, DatabaseName and
                // credential settings are ignored.
                connectionStringHandling = BCEngine.Decrypt(ConfigurationManager.AppSettings.Get("ConnectionString"));
            }

            //SQL connection handling

            else if (authenticationType.ToLower() == "sql")
            {
                // For example, Server "db1", DatabaseName "Stock", UserName "u", password "p" and
                // SQLTimeout "30" give "Server=db1; Database=Stock; User Id=u; Password=p;
                // Connection Timeout=30;".
                connectionStringHandling = "Server=" + server.Trim() + "; " +
                "Database=" + databaseName.Trim() + "; " +
                "User Id=" + userName.Trim() + "; " +
                "Password=" + password.Trim() + "; " +
                "Connection Timeout=" + timeoutSeconds.Trim() + ";";
            }

            //Windows authentication handling

            else if (authenticationType.ToLower() == "windows")
            {
                // With Integrated Security=true, SqlClient logs in as the Windows identity of the
                // process, so the appended User Id and Password do not select the login.
                connectionStringHandling = "Data Source=" + server.Trim() + "; " +
                "Initial Catalog=" + databaseName.Trim() + "; " +
                "Integrated Security=true; " +
                "User Id=" + userName.Trim() + "; " +
                "Password=" + password.Trim() + "; " +
                "Connection Timeout=" + timeoutSeconds.Trim() + ";";
            }

            else if (authenticationType.ToLower() == "dsn")
            {
                // DatabaseName holds the DSN name here and is not trimmed, unlike the other
                // branches.
                connectionStringHandling = "DSN=" + databaseName;
            }
            else if (authenticationType.ToLower() == "dsn + login")
            {
                // Uses the ODBC keywords UID and PWD rather than the SqlClient ones.
                connectionStringHandling = "DSN=" + databaseName.Trim() + "; " +
                    "UID=" + userName.Trim() + "; " +
                    "PWD=" + password.Trim();
            }
            else
            {
                Logging.Log("Authentication type not set in config file.");
            }

            // Setup Connection wrt main driver

            if (ConfigurationManager.AppSettings.Get("ConnectionType").Equals("SQL"))
            {
                // Returned unopened; ExportData opens it before each query.
                SqlConnection myConnection = new SqlConnection(connectionStringHandling);
                return myConnection;
            }
            else if (ConfigurationManager.AppSettings.Get("ConnectionType").Equals("ODBC"))
            {
                // A DSN string has no timeout keyword, so the timeout is set on the connection
                // object instead.
                OdbcConnection myConnection = new OdbcConnection(connectionStringHandling)
                {
                    ConnectionTimeout = int.Parse(timeoutSeconds.Trim())
                };
                return myConnection;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Closing only an open connection lets ExportData call this before every Open and once at
        /// the end. Without the check, Open on an already open connection would throw
        /// InvalidOperationException.
        /// </summary>
        static void CloseConnectionIfOpen(dynamic myConnection)
        {
            if (myConnection.State == ConnectionState.Open)
            {
                myConnection.Close();
            }
        }
        #endregion

        /// <summary>
        /// The queries are the entries at even indexes. For example, "select a;A.csv;select
        /// b;B.csv;" splits into five entries and yields "select a", "select b" and the trailing
        /// "".
        /// </summary>
        string[] GetSqlQueries()
        {
            string[] queries;
            string[] configRows = File.ReadAllText(ConfigurationManager.AppSettings.Get("SQLQueriesFile")).Split(';');
            queries = configRows.Where((value, index) => index % 2 == 0).ToArray();
            return queries;
        }
        public string[] GetSqlQueriesNames()
        {
            string[] names;
            string[] configRows = File.ReadAllText(ConfigurationManager.AppSettings.Get("SQLQueriesFile")).Split(';');
            // Odd positions hold the names; flags and ".csv" are stripped so "Sales.csv:DoNotWriteFile"
            // becomes "Sales", the name that ExportData reports progress under.
            names = configRows.Where((value, index) => (index + 1) % 2 == 0).ToArray();
            names = names.Select(s => s.Split(':')[0].Trim().Replace(".csv", "")).ToArray();
            return names;
        }
        string[] GetSConfigQueriesNames()
        {
            string[] names;

            // The values are not trimmed, so "A, B" yields "A" and " B".
            names = ConfigurationManager.AppSettings.Get("DataTypes").Split(',');

            return names;
        }
        /// <summary>
        /// Runs each query/name pair in file order on one shared connection, reporting each one
        /// first as Running and then as Success or Failed.
        /// </summary>
        public void ExportData()
        {
            string connectionType = ConfigurationManager.AppSettings.Get("ConnectionType");
            // A query cannot contain ';' because that character separates entries. For example,
            // "q1;Sales.csv;q2;Items.csv:DoNotWriteFile;" gives pairs at i = 0 and i = 2, and the
            // trailing "" at i = 4 is skipped by the loop bound.
            string[] sqlCommands = File.ReadAllText(ConfigurationManager.AppSettings.Get("SQLQueriesFile")).Split(';');

            for (int i = 0; i < sqlCommands.Length; i += 2)
            {
                if (sqlCommands[i].Trim() == "")
                {
                    Logging.Log("No more SQL commands found to execute.");
                    break;
                }
            }

            dynamic myConnection = null;
            // The connection is created once and reused; an empty query entry ends the whole run,
            // including any pairs after it, and a last query without a name is not run.
            for (int i = 0; i + 1 < sqlCommands.Length; i += 2)
            {
                if (myConnection == null)
                    myConnection = OpenConnection();

                if (sqlCommands[i].Trim() == "")
                {
                    Logging.Log("No more SQL commands found to execute.");
                    break;
                }
                if (i % 2 == 0)
                {
                    string fileName = "";
                    // Entry 0 is the file name. The remaining parts are flags that Array.IndexOf
                    // matches exactly, so "Items.csv: DoNotWriteFile" with a space does not match.
                    string[] sqlCommandName = sqlCommands[i + 1].Split(':');
                    string query_name = sqlCommandName[0].Trim().Replace(".csv", "");
                    QueryCommand queryCommand = new QueryCommand();
                    queryCommand.QueryName = query_name;
                    queryCommand.Query = sqlCommands[i];
                    queryCommand.Status = "Running";
                    queryCommand.Response = "Busy Running";
                    // The same queryCommand object is reported again below with its final status.
                    backgroundWorker.ReportProgress(10 * i, queryCommand);

                    // Names containing sale, invoice, quote or credit, in any case, get a
                    // timestamp so each run writes a new file. Other names overwrite the same file
                    // on every run.
                    if (sqlCommandName[0].Trim().ToLower().Contains("sale") || sqlCommandName[0].Trim().ToLower().Contains("invoice")
                        || sqlCommandName[0].Trim().ToLower().Contains("quote") || sqlCommandName[0].Trim().ToLower().Contains("credit"))
                    {
                        // DataFolder is joined without adding a separator, so its value must end
                        // with one. Two runs within the same minute still produce the same file
                        // name.
                        fileName = ConfigurationsOptions.DataFolder + "Imports\\" + sqlCommandName[0].Trim().Replace(".csv", "") + "_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".csv";
                    }
                    else
                    {
                        fileName = ConfigurationsOptions.DataFolder + "Imports\\" + sqlCommandName[0].Trim().Replace(".csv", "") + ".csv";
                    }

                    try
                    {
                        var doNotWriteSetting = Array.IndexOf(sqlCommandName, "DoNotWriteFile");
                        var processImagesSetting = Array.IndexOf(sqlCommandName, "ProcessImages");

                        //Handle image processing
                        if (processImagesSetting > -1)
                        {
                            // The image query always uses SqlCommand, whatever ConnectionType is,
                            // and passes each row to ReadImageAndSaveImage. Without
                            // DoNotWriteFile, the same query runs again below for the CSV.
                            CloseConnectionIfOpen(myConnection);
                            myConnection.Open();
                            Logging.Log("Processing images");
                            SqlCommand imageCommand = new SqlCommand(sqlCommands[i], myConnection);
                            imageCommand.CommandTimeout = int.Parse(ConfigurationManager.AppSettings.Get("SQLTimeout"));
                            SqlDataReader imageReader = imageCommand.ExecuteReader();
                            // Call Read before accessing data.
                            while (imageReader.Read())
                            {
                                WriteDataToFile.ReadImageAndSaveImage(imageReader);
                            }
                        }

                        // With DoNotWriteFile no CSV is written. Combined with ProcessImages, only
                        // images are saved.
                        if (doNotWriteSetting > -1)
                        {
                            Logging.Log("DoNotWriteFileSetting enabled for file: " + fileName);
                            queryCommand.Status = "Success";
                            queryCommand.Response = "DoNotWriteFileSetting enabled for file: " + fileName;
                            backgroundWorker.ReportProgress(10 * i, queryCommand);
                        }
                        else
                        {
                            // The connection is closed and reopened for each query, so every query
                            // starts on a freshly opened connection.
                            CloseConnectionIfOpen(myConnection);
                            myConnection.Open();

                            if (connectionType.Equals("SQL"))
                            {
                                SqlCommand command = new SqlCommand(sqlCommands[i], myConnection);
                                command.CommandTimeout = int.Parse(ConfigurationManager.AppSettings.Get("SQLTimeout"));
                                SqlDataReader reader = command.ExecuteReader();
                                // The reader is handed over still positioned before its first row,
                                // along with the target path.
                                WriteDataToFile.WriteDataToCSV(reader, fileName);
                                reader.Close();
                            }
                            else if (connectionType.Equals("ODBC"))
                            {
                                OdbcCommand odbcCommand = new OdbcCommand(sqlCommands[i], myConnection);
                                odbcCommand.CommandTimeout = int.Parse(ConfigurationManager.AppSettings.Get("SQLTimeout"));
                                OdbcDataReader reader = odbcCommand.ExecuteReader();
                                WriteDataToFile.WriteDataToCSV(reader, fileName);
                                reader.Close();
                            }
                            Logging.Log("File written to: " + fileName);
                            queryCommand.Status="Success";
                            queryCommand.Response = "File written to: " + fileName;
                            backgroundWorker.ReportProgress(10 * i, queryCommand);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in this pair, including connection or timeout errors, is
                        // reported as Failed with its full text, and the loop moves on to the next
                        // pair.
                        Logging.Log("Database connection error: " + ex.ToString());
                        queryCommand.Status = "Failed";
                        queryCommand.Response = ex.ToString();
                        backgroundWorker.ReportProgress(10 * i, queryCommand);
                    }

                }
            }
            // Closes the shared connection once after the last pair.
            CloseConnectionIfOpen(myConnection);
        }
    }
}
