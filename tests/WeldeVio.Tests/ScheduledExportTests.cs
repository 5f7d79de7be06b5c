/*
 * Runs the window-less export twice: first with a supported ERP, checking that its query writes
 * the CSV, and then with an unknown ERP, checking that no file appears and that the log names the
 * refused ERP.
 */
using System.IO;
using WeldeVio.ExportClasses;
using WeldeVio.General;
using Xunit;

namespace WeldeVio.Tests
{
    public class ScheduledExportTests
    {
        /// <summary>
        /// WeldeVio.exe /exports: the export of the configured ERP, with no window to report to.
        /// </summary>
        [Fact]
        public void DoExportsWritesTheQueriesOfASupportedErpOnly()
        {
            TestSettings.CreateItemsTable();
            string dataFolder = TestSettings.UseNewDataFolder("SELECT id FROM export_items;Items.csv");
            ConfigurationsOptions.ERP = "Sage X3";
            TestSettings.Reload();

            new ExportData().DoExports();

            Assert.Equal(new[] { "id", "1" }, File.ReadAllLines(dataFolder + "Imports/Items.csv"));

            // Deleting the first run's file is what lets the later absence check show that the
            // second run wrote nothing.
            File.Delete(dataFolder + "Imports/Items.csv");
            ConfigurationsOptions.ERP = "Unknown ERP";
            TestSettings.Reload();

            new ExportData().DoExports();

            Assert.False(File.Exists(dataFolder + "Imports/Items.csv"));
            Assert.Contains("Export type Unknown ERP not supported.", TestSettings.LogText());
        }
    }
}
