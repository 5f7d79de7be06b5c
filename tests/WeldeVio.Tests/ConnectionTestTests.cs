using System.Linq;
using WeldeVio.General;
using Xunit;

namespace WeldeVio.Tests
{
    public class ConnectionTestTests
    {
        /// <summary>
        /// The stand-in of the vendor's credentials service that .ci/run starts, and the one instance
        /// name and API key that it accepts.
        /// </summary>
        const string CredentialsServiceUrl = "http://127.0.0.1:5081/";
        const string InstanceName = "test-instance";
        const string ApiKey = "test-key";

        static string[] RunConnectionTest(string instanceName, string apiKey, string erp)
        {
            TestSettings.Configurations.AddOrUpdateAppSettings("S3FileUploaderURL", CredentialsServiceUrl);
            // Mono's Save drops every setting when asked to remove one that isn't there, so each
            // setting that may be removed is given a value first.
            foreach (string key in new[] { "InstanceName", "ApiToken", "ERP" })
            {
                TestSettings.Configurations.AddOrUpdateAppSettings(key, "");
            }
            TestSettings.Configurations.AddOrUpdateAppSettings("InstanceName", instanceName);
            ConfigurationsOptions.ApiToken = apiKey;
            ConfigurationsOptions.ERP = erp;
            TestSettings.Reload();
            // The view model starts its tests when it is made; Run returns once its worker has ended.
            UiTestProgressViewModel connectionTest = null;
            UiThreadContext.Run(() => connectionTest = new UiTestProgressViewModel());
            return connectionTest.TestingResponseString.ToArray();
        }

        /// <summary>
        /// The Connection test tab: the login is accepted by the credentials service and an ERP is set.
        /// </summary>
        [Fact]
        public void ConnectionTestPassesWithAcceptedLoginAndErp()
        {
            Assert.Equal(new[] { "Start testing Login...", "Login Good", "Start testing ERP selection...", "ERP Option Good..." },
                RunConnectionTest(InstanceName, ApiKey, "Syspro"));
        }

        [Fact]
        public void ConnectionTestReportsRefusedOrMissingLoginAndMissingErp()
        {
            Assert.Equal(new[] { "Start testing Login...", "Login failed, no response", "Start testing ERP selection...", "No ERP Selected or Saved to App config..." },
                RunConnectionTest(InstanceName, "wrong-key", null));
            Assert.Equal("Login failed, details not specified", RunConnectionTest(InstanceName, null, "Syspro")[1]);
            Assert.Equal("Login failed, details not specified", RunConnectionTest(null, ApiKey, "Syspro")[1]);
        }
    }
}
