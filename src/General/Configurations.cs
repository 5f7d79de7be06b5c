/*
 * Reads and writes the executable's appSettings, builds the data folder tree and registers two
 * scheduled tasks that rerun this program with command-line switches. Every write goes through
 * AddOrUpdateAppSettings, which saves the config file and refreshes the cached section so later
 * ConfigurationManager.AppSettings reads see the new value; ConfigurationsOptions routes its
 * setters through it. IsSetupCompleted and EnsureAllSubFoldersExist read from
 * ConfigurationsOptions, so its values decide which flag and which root folder are used.
 * SetUpTasks logs through Logging after each task is registered.
 */
using Microsoft.Win32.TaskScheduler;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WeldeVio.General
{
    public class Configurations
    {
        /// <summary>
        /// A null value removes the key, a key absent from the file is added and an existing key is
        /// overwritten; for example "x" for a missing key adds it, and a later null deletes it.
        /// Only ConfigurationErrorsException is caught, and it is only written to the console, so
        /// the caller gets no sign that a save failed.
        /// </summary>
        public void AddOrUpdateAppSettings(string key, string value)
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (value == null)
                {
                    configFile.AppSettings.Settings.Remove(key);
                }
                else if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }
                // Modified mode writes only changed settings; refreshing the section afterwards
                // makes ConfigurationManager.AppSettings reread the file, without which reads in
                // this process would keep returning the old cached values.
                configFile.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException)
            {
                Console.WriteLine("Error writing app settings");
            }
        }

        /// <summary>
        /// Checks the key against the keys in the file, then reads the value through the cached
        /// AppSettings section. A key absent from the file yields the text "not_implemented"
        /// instead of null, and callers must compare against that text.
        /// </summary>
        public string GetConfigSetting(string key)
        {
            string[] keys = GetConfigSettingKeys();

            if (keys.Contains(key))
            {
                return ConfigurationManager.AppSettings.Get(key);
            }
            else
            {
                return "not_implemented";
            }
        }

        /// <summary>
        /// The SetupCompleted getter turns a missing setting into "false", and ToLower makes the
        /// check case-insensitive, so "TRUE" counts as done. A stored "not_implemented" is replaced
        /// with "false" in the config file, and every value other than "true" returns false.
        /// </summary>
        public bool IsSetupCompleted()
        {
            Boolean result = false;
            string setupCompleted = ConfigurationsOptions.SetupCompleted.ToLower();
            if (setupCompleted == "not_implemented")
            {
                ConfigurationsOptions.SetupCompleted = "false";
            }
            else if (setupCompleted == "true")
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Opens the config file afresh on each call, so keys added after startup are listed.
        /// </summary>
        public String[] GetConfigSettingKeys()
        {
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var AppSettingsKeys = configFile.AppSettings.Settings;
            return AppSettingsKeys.AllKeys;
        }

        public void EnsureDirectoryExists(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Creates Imports and Exports under ConfigurationsOptions.DataFolder and, under Exports, a
        /// Failed and a Successful folder for each of Order, Quote, CreditNote and Sql imports.
        /// Each folder is created only when missing, so repeated calls change nothing once all
        /// exist.
        /// </summary>
        public void EnsureAllSubFoldersExist()
        {
            string dataFolder = ConfigurationsOptions.DataFolder;
            string importDir = Path.Combine(dataFolder, "Imports");
            if (!Directory.Exists(importDir))
                Directory.CreateDirectory(importDir);
            string exportDir = Path.Combine(dataFolder, "Exports");
            if (!Directory.Exists(exportDir))
                Directory.CreateDirectory(exportDir);
            string subDir = Path.Combine(exportDir, "FailedOrderImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);
            subDir = Path.Combine(exportDir, "SuccessfulOrderImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);

            subDir = Path.Combine(exportDir, "FailedQuoteImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);
            subDir = Path.Combine(exportDir, "SuccessfulQuoteImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);

            subDir = Path.Combine(exportDir, "FailedCreditNoteImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);
            subDir = Path.Combine(exportDir, "SuccessfulCreditNoteImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);

            subDir = Path.Combine(exportDir, "FailedSqlImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);
            subDir = Path.Combine(exportDir, "SuccessfulSqlImports");
            if (!Directory.Exists(subDir))
                Directory.CreateDirectory(subDir);
        }

        /// <summary>
        /// Both tasks go into the scheduler's root folder and run as SYSTEM at the highest run
        /// level, hidden, allowed to wake the machine, started late when a run was missed, and
        /// stopped after one hour. Each task's actions launch the executing assembly with a switch,
        /// one action after the other.
        /// </summary>
        public void SetUpTasks(int intervalStartMinute, int intervalStartHour)
        {

            using (TaskService service = new TaskService())
            {
                // Create a new task definition and assign properties
                TaskDefinition taskData = service.NewTask();
                // This task's trigger starts today at the given hour and minute and repeats every
                // 60 minutes for 23 hours; hour 6 and minute 15 give runs at 06:15, 07:15 and
                // onward until the 23 hours end, and the next day's start begins the cycle again.
                taskData.RegistrationInfo.Description = "This task is used to export your ERP's SQL data and upload the data to Telrenix";
                taskData.RegistrationInfo.Author = "Telrenix";
                taskData.Principal.UserId = "SYSTEM";
                // Create a trigger that will fire repeatedly throughout the day.
                taskData.Triggers.Add(new DailyTrigger(1) { StartBoundary = DateTime.Today.AddHours(intervalStartHour).AddMinutes(intervalStartMinute), Repetition = { Interval = TimeSpan.FromMinutes(60), Duration = TimeSpan.FromHours(23) } });
                // Set the time limit to 1 hour and register the task
                taskData.Settings.ExecutionTimeLimit = new TimeSpan(0, 1, 0, 0, 0);
                taskData.Settings.Priority = default(ProcessPriorityClass);
                taskData.Settings.StartWhenAvailable = true;
                taskData.Settings.WakeToRun = true;
                taskData.Principal.RunLevel = TaskRunLevel.Highest;
                taskData.Settings.Hidden = true;

                // Location is the path of the running assembly, so the scheduler reruns this same
                // program, first with "/exports" and then with "/uploads imports".
                taskData.Actions.Add(new ExecAction(Assembly.GetExecutingAssembly().Location, "/exports"));
                taskData.Actions.Add(new ExecAction(Assembly.GetExecutingAssembly().Location, "/uploads imports"));
                service.RootFolder.RegisterTaskDefinition(@"Telrenix ERP Data Export and Upload Task", taskData);
                Logging.Log("ERP export and upload task has been set up!");

                // The second definition ignores the minute argument: its trigger starts on the
                // hour and repeats every 5 minutes for 23 hours, so hour 6 gives 06:00, 06:05,
                // 06:10 and so on.
                taskData = service.NewTask();
                taskData.RegistrationInfo.Description = "This task is used to download all Telrenix exports";
                taskData.RegistrationInfo.Author = "Telrenix";
                taskData.Principal.UserId = "SYSTEM";
                // Create a trigger that will fire repeatedly throughout the day.
                taskData.Triggers.Add(new DailyTrigger(1) { StartBoundary = DateTime.Today.AddHours(intervalStartHour).AddMinutes(0), Repetition = { Interval = TimeSpan.FromMinutes(5), Duration = TimeSpan.FromHours(23) } });
                // Set the time limit to 1 hour and register the task
                taskData.Settings.ExecutionTimeLimit = new TimeSpan(0, 1, 0, 0, 0);
                taskData.Settings.Priority = default(ProcessPriorityClass);
                taskData.Settings.StartWhenAvailable = true;
                taskData.Settings.WakeToRun = true;
                taskData.Principal.RunLevel = TaskRunLevel.Highest;
                taskData.Settings.Hidden = true;
                // In this task downloads run before the upload of exports, following the order the
                // actions are added.
                taskData.Actions.Add(new ExecAction(Assembly.GetExecutingAssembly().Location, "/downloads"));
                taskData.Actions.Add(new ExecAction(Assembly.GetExecutingAssembly().Location, "/uploads exports"));
                service.RootFolder.RegisterTaskDefinition(@"Telrenix Download and Order Import Task", taskData);
                Logging.Log("Telrenix orders task has successfully been set up!");
            }
        }

    }
}
