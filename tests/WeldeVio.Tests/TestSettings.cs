using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data.Odbc;
using System.IO;
using System.Reflection;
using System.Threading;
using WeldeVio.General;
using Xunit;

// Every test shares the process's config file, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeVio.Tests
{
    /// <summary>
    /// The tests' own settings, written to the config file as the program keeps them.
    /// </summary>
    static class TestSettings
    {
        /// <summary>
        /// The test database that .ci/run makes, reached through the ODBC driver.
        /// </summary>
        public const string OdbcConnectionString = "Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=weldevio;Uid=weldevio;Pwd=weldevio;";

        public static readonly Configurations Configurations = new Configurations();

        /// <summary>
        /// Points the program at a new data folder and at the test database, with the given queries.
        /// </summary>
        public static string UseNewDataFolder(string queries)
        {
            string dataFolder = NewFolderPath();
            Directory.CreateDirectory(Path.Combine(dataFolder, "Imports"));
            File.WriteAllText(dataFolder + "queries.sql", queries);
            ConfigurationsOptions.DataFolder = dataFolder;
            ConfigurationsOptions.SQLQueriesFile = dataFolder + "queries.sql";
            ConfigurationsOptions.ConnectionType = "ODBC";
            ConfigurationsOptions.AuthenticationType = "Custom Connection String";
            ConfigurationsOptions.ConnectionString = OdbcConnectionString;
            Configurations.AddOrUpdateAppSettings("SQLTimeout", "30");
            Reload();
            return dataFolder;
        }

        /// <summary>
        /// A data folder path that no run has used yet, ending with a separator as the setting does.
        /// </summary>
        public static string NewFolderPath()
        {
            return Path.Combine(Path.GetTempPath(), "weldevio-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Makes ConfigurationManager.AppSettings show what was saved. On .NET Framework the
        /// program's RefreshSection call does that; Mono's keeps the settings read at start, so its
        /// cached configuration is dropped and the next read loads the saved file.
        /// </summary>
        public static void Reload()
        {
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
        }

        /// <summary>
        /// Makes the table that the test queries read, its values passed as parameters.
        /// </summary>
        public static void CreateItemsTable()
        {
            using (OdbcConnection connection = new OdbcConnection(OdbcConnectionString))
            {
                connection.Open();
                new OdbcCommand("DROP TABLE IF EXISTS export_items", connection).ExecuteNonQuery();
                new OdbcCommand("CREATE TABLE export_items (id integer, name text, note text)", connection).ExecuteNonQuery();
                OdbcCommand insert = new OdbcCommand("INSERT INTO export_items VALUES (?, ?, ?)", connection);
                insert.Parameters.AddWithValue("id", 1);
                insert.Parameters.AddWithValue("name", "Bolt, \"M8\"");
                insert.Parameters.AddWithValue("note", DBNull.Value);
                insert.ExecuteNonQuery();
            }
        }

        public static string LogText()
        {
            return File.ReadAllText(string.Format("{0}log-{1}.txt", ConfigurationsOptions.DataFolder, Logging.LogTime));
        }
    }

    /// <summary>
    /// Stands for the window's UI thread: what a background worker posts runs on the thread that
    /// called Run, one callback at a time.
    /// </summary>
    sealed class UiThreadContext : SynchronizationContext
    {
        readonly BlockingCollection<Tuple<SendOrPostCallback, object>> _posted = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
        int _operations;

        public override void Post(SendOrPostCallback callback, object state)
        {
            _posted.Add(Tuple.Create(callback, state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref _operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
        }

        /// <summary>
        /// Calls start on this context, then runs what is posted until every operation has ended.
        /// </summary>
        public static void Run(Action start)
        {
            SynchronizationContext previous = Current;
            UiThreadContext context = new UiThreadContext();
            SetSynchronizationContext(context);
            try
            {
                start();
                DateTime deadline = DateTime.Now.AddSeconds(60);
                // An operation posts its last callback before it counts itself completed.
                while (Volatile.Read(ref context._operations) > 0 || context._posted.Count > 0)
                {
                    Assert.True(DateTime.Now < deadline, "the background work did not finish");
                    Tuple<SendOrPostCallback, object> posted;
                    if (context._posted.TryTake(out posted, 100))
                    {
                        posted.Item1(posted.Item2);
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
