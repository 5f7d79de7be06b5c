/*
 * Runs the Exports tab end to end. It fills a one-row table and points the program at a new data
 * folder whose queries file holds four query and file-name pairs, split by semicolons. It then
 * builds the landing window and runs its exports on a captured UI context. Finally it checks each
 * query's status and output file.
 */
using System;
using System.IO;
using System.Linq;
using WeldeVio.General;
using Xunit;

namespace WeldeVio.Tests
{
    public class ExportsTests
    {
        /// <summary>
        /// The Exports tab: every query of the queries file runs, and each row ends as its query did.
        /// </summary>
        [Fact]
        public void RunExportsWritesEachQueryAndReportsItsRow()
        {
            // The row's name holds a comma and quotes, and its note is null, so the Items file
            // exercises CSV quoting and empty fields.
            TestSettings.CreateItemsTable();
            string dataFolder = TestSettings.UseNewDataFolder(
                "SELECT id, name, note FROM export_items ORDER BY id;Items.csv;" +
                "SELECT missing_column FROM export_items;Broken.csv;" +
                "SELECT id FROM export_items;Sales.csv;" +
                "SELECT id FROM export_items;Skipped.csv:DoNotWriteFile");
            ConfigurationsOptions.ERP = "Syspro";
            TestSettings.Reload();
            // This is taken before the run so that the Sales file's timestamp can be bounded from
            // both sides.
            string minuteBefore = DateTime.Now.ToString("yyyyMMddHHmm");

            LandingWindowViewModel landing = null;
            // Building inside Run makes background work post back to this thread, and Run returns
            // only after that work has ended.
            UiThreadContext.Run(() => landing = new LandingWindowViewModel());
            ExportsViewModel exports = landing.Exports;
            Assert.Equal(new[] { "Items", "Broken", "Sales", "Skipped" }, exports.QueryCommands.Select(q => q.QueryName));
            UiThreadContext.Run(() => exports.RunExports.Execute(null));

            Assert.Equal("Success", exports.QueryCommands.Single(q => q.QueryName == "Items").Status);
            // The name `Bolt, "M8"` holds a comma, so it is quoted and its quotes are doubled,
            // giving `"Bolt, ""M8"""`. The null note becomes the empty field after the last comma.
            Assert.Equal(new[] { "id,name,note", "1,\"Bolt, \"\"M8\"\"\"," }, File.ReadAllLines(dataFolder + "Imports/Items.csv"));

            Assert.Equal("Failed", exports.QueryCommands.Single(q => q.QueryName == "Broken").Status);
            Assert.False(File.Exists(dataFolder + "Imports/Broken.csv"));

            Assert.Equal("Success", exports.QueryCommands.Single(q => q.QueryName == "Sales").Status);
            string salesFile = Path.GetFileName(Directory.GetFiles(dataFolder + "Imports", "Sales_*.csv").Single());
            string minute = salesFile.Substring("Sales_".Length, 12);
            // Fixed-width digit stamps in the form yyyyMMddHHmm sort by time under an ordinal
            // compare.
            Assert.True(string.CompareOrdinal(minute, minuteBefore) >= 0 && string.CompareOrdinal(minute, DateTime.Now.ToString("yyyyMMddHHmm")) <= 0, salesFile);

            Assert.Empty(Directory.GetFiles(dataFolder + "Imports", "Skipped*"));
            Assert.False(exports.BussyRunningExports);
        }
    }
}
