/*
 * Tests the settings layer: the password stored encrypted in the config file and read back, the
 * other saved settings, the strict check of the setup flag, and the data folder's subfolders and
 * write check.
 */
using System;
using System.IO;
using WeldeVio.General;
using Xunit;

namespace WeldeVio.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Settings as the program saves and reads them: the password encrypted in the config file.
        /// </summary>
        [Fact]
        public void SettingsAreSavedToTheConfigFileAndReadBack()
        {
            // The comma and space check that the value survives encryption and reading back whole.
            ConfigurationsOptions.Password = "p@ss, word";
            TestSettings.Configurations.AddOrUpdateAppSettings("Server", "db-server");
            TestSettings.Reload();

            // The stored text must differ from the typed password yet decrypt to it, and the
            // property must still read the plain text.
            string storedPassword = TestSettings.Configurations.GetConfigSetting("Password");
            Assert.NotEqual("p@ss, word", storedPassword);
            Assert.Equal("p@ss, word", BCEngine.Decrypt(storedPassword));
            Assert.Equal("p@ss, word", ConfigurationsOptions.Password);
            Assert.Contains("Server", TestSettings.Configurations.GetConfigSettingKeys());
            Assert.Equal("db-server", TestSettings.Configurations.GetConfigSetting("Server"));
            // A key that was never saved reads back as "not_implemented", not as null or empty.
            Assert.Equal("not_implemented", TestSettings.Configurations.GetConfigSetting("NoSuchSetting"));
        }

        [Fact]
        public void SetupIsCompletedOnlyWhenTheSettingIsTrue()
        {
            // Only the exact text "true" counts as completed, while "yes" and null both count as
            // not completed.
            ConfigurationsOptions.SetupCompleted = "true";
            Assert.True(TestSettings.Configurations.IsSetupCompleted());
            ConfigurationsOptions.SetupCompleted = "yes";
            Assert.False(TestSettings.Configurations.IsSetupCompleted());
            ConfigurationsOptions.SetupCompleted = null;
            Assert.False(TestSettings.Configurations.IsSetupCompleted());
        }

        /// <summary>
        /// The data folder checks: the folders that the exports and imports write to.
        /// </summary>
        [Fact]
        public void DataFolderGetsItsSubfoldersAndIsCheckedForWriting()
        {
            // The path ends with a separator, so appending "Imports" or "Missing" gives a folder
            // inside it.
            string dataFolder = TestSettings.NewFolderPath();
            ConfigurationsOptions.DataFolder = dataFolder;

            TestSettings.Configurations.EnsureAllSubFoldersExist();

            Assert.True(Directory.Exists(dataFolder + "Imports"));
            foreach (string kind in new[] { "Order", "Quote", "CreditNote", "Sql" })
            {
                Assert.True(Directory.Exists(Path.Combine(dataFolder, "Exports", "Failed" + kind + "Imports")));
                Assert.True(Directory.Exists(Path.Combine(dataFolder, "Exports", "Successful" + kind + "Imports")));
            }

            ValidationAndTests validationAndTests = new ValidationAndTests();
            Assert.True(validationAndTests.IsDirectoryWritable(dataFolder + "Imports"));
            Assert.False(validationAndTests.IsDirectoryWritable(dataFolder + "Missing"));
            // For a missing folder the check answers false, but with true as its second argument
            // it throws an IOException instead.
            Assert.ThrowsAny<IOException>(() => validationAndTests.IsDirectoryWritable(dataFolder + "Missing", true));
        }
    }
}
