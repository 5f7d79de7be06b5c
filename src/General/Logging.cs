/*
 * Appends timestamped lines to one log file per process run in the configured data folder. Log
 * builds the path from ConfigurationsOptions.DataFolder and LogTime, has EnsureLogsFileExists
 * create the folder and an empty file when missing, then appends one line.
 */
using System;
using System.IO;

namespace WeldeVio.General
{
    class Logging
    {
          /// <summary>
          /// Computed once when the class is first used, so every entry of a run shares one file; a
          /// round-trip stamp shaped yyyy-MM-ddTHH:mm:ss.fffffffZ becomes yyyyMMdd-HHmmss.fffffffZ.
          /// </summary>
          public static string LogTime = (DateTime.UtcNow.ToString("o")).Replace("-", "").Replace("T", "-").Replace(":", "");
          public static void EnsureDirectoryExists(string directory)
          {
               if (!Directory.Exists(directory))
               {
                     Directory.CreateDirectory(directory);
               }
          }

          public static void EnsureLogsFileExists()
          {
               string dataFolder = ConfigurationsOptions.DataFolder;
               EnsureDirectoryExists(dataFolder);

               string path = string.Format("{0}log-{1}.txt", dataFolder, LogTime);
               if (!File.Exists(path))
               {
                    try
                    {
                         using (File.CreateText(path)) { }
                    }
                    catch (Exception ex)
                    {

                         Console.WriteLine("Could not create logs file" + ex);
                         throw;
                    }

               }

          }

          public static void Log(string logMessage)
          {
               // No separator is inserted here, so DataFolder has to end in one.
               string path = string.Format("{0}log-{1}.txt", ConfigurationsOptions.DataFolder, LogTime);
               EnsureLogsFileExists();
               using (StreamWriter w = File.AppendText(path))
               {
                    w.WriteLine("{0} {1}: {2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), logMessage);
               }


          }
     }
}
