/*
 * Holds the program's settings as static fields read once from appSettings when the type is first
 * used, and exposes each through a property. Every setter stores the new value in its field and
 * then persists it through one shared Configurations instance, whose AddOrUpdateAppSettings
 * removes the key when given null. The API token, connection string and password are held in
 * BCEngine.Encrypt form and returned through BCEngine.Decrypt; the other values are held as plain
 * text. Changes made to the config file by other code are not seen by these fields while the
 * process runs.
 */
using WeldeVio.General;
using System.Configuration;

namespace WeldeVio.General
{
	public static class ConfigurationsOptions
	{
		/// <summary>
		/// Each initializer runs once at type initialization; a key absent from appSettings leaves
		/// its field null.
		/// </summary>
		static string _instanceName = ConfigurationManager.AppSettings.Get("InstanceName");
		static string _apiToken = ConfigurationManager.AppSettings.Get("APIToken");
		static string _connectionType = ConfigurationManager.AppSettings.Get("ConnectionType");
		static string _query = ConfigurationManager.AppSettings.Get("SQLQueriesFile");
		static string _authenticationType = ConfigurationManager.AppSettings.Get("AuthenticationType");
		static string _server = ConfigurationManager.AppSettings.Get("Server");
		static string _databaseName = ConfigurationManager.AppSettings.Get("DatabaseName");
		static string _userName = ConfigurationManager.AppSettings.Get("UserName");
		static string _password = ConfigurationManager.AppSettings.Get("Password");
		static string _companyKey = ConfigurationManager.AppSettings.Get("CompanyKey");
		static string _timeout = ConfigurationManager.AppSettings.Get("Timeout");
		static string _dataFolder = ConfigurationManager.AppSettings.Get("DataFolder");
		static string _connectionString = ConfigurationManager.AppSettings.Get("ConnectionString");
		static string _erp = ConfigurationManager.AppSettings.Get("ERP");
		static string _advancedIntegration = ConfigurationManager.AppSettings.Get("AdvancedIntegration");
		static string _setupCompleted = ConfigurationManager.AppSettings.Get("SetupCompleted");

		static readonly Configurations configurations = new Configurations();

		/// <summary>
		/// Setters like this one pass the field itself, so assigning null removes the key from the
		/// config file.
		/// </summary>
		public static string InstanceName { 
			get 
			{ 
				return _instanceName; 
			} 
			set { 
				_instanceName = value; 
				configurations.AddOrUpdateAppSettings("InstanceName", _instanceName); 
			} 
		}
		/// <summary>
		/// The field holds BCEngine.Encrypt output and is decrypted on each read; the setter
		/// persists BCEngine.Encrypt of the value read back through this getter, not the field
		/// itself.
		/// </summary>
		public static string ApiToken { 
			get 
			{
				return General.BCEngine.Decrypt(_apiToken); 
			} 
			set { 
				_apiToken = General.BCEngine.Encrypt(value);
				configurations.AddOrUpdateAppSettings("ApiToken", General.BCEngine.Encrypt(ApiToken)); 
			} 
		}

		public static string AdvancedIntegration
		{
			get
			{
				return _advancedIntegration;
			}
			set
			{
				_advancedIntegration = value;
				configurations.AddOrUpdateAppSettings("AdvancedIntegration", ConfigurationsOptions.AdvancedIntegration);
			}
		}

		public static string SetupCompleted
		{
			get
			{
				// A missing setting reads as "false", which IsSetupCompleted relies on before
				// lowercasing.
				return _setupCompleted ?? "false";
			}
			set
			{
				_setupCompleted = value;
				// Passing the getter rather than the field means that assigning null writes
				// "false" to the config file instead of removing the key.
				configurations.AddOrUpdateAppSettings("SetupCompleted", ConfigurationsOptions.SetupCompleted);
			}
		}
		public static string ERP { 
			get { 
				return _erp; 
			} 
			set { 
				_erp = value;
				configurations.AddOrUpdateAppSettings("ERP", _erp); 
			} 
		}
		public static string ConnectionType { 
			get { 
				return _connectionType; 
			} 
			set { 
				_connectionType = value;
				configurations.AddOrUpdateAppSettings("ConnectionType", _connectionType); 
			} 
		}
		public static string SQLQueriesFile { 
			get { 
				return _query; 
			} 
			set {
				_query = value;
				configurations.AddOrUpdateAppSettings("SQLQueriesFile", _query); 
			} 
		}
		public static string AuthenticationType { 
			get { 
				return _authenticationType; 
			} 
			set {
				_authenticationType = value; 
				configurations.AddOrUpdateAppSettings("AuthenticationType", _authenticationType); 
			} 
		}
		public static string Server { 
			get { 
				return _server; 
			} 
			set { 
				_server = value;
				configurations.AddOrUpdateAppSettings("Server", _server);
			} 
		}
		public static string ConnectionString { 
			get { 
				return General.BCEngine.Decrypt(_connectionString); 
			} 
			set { 
				_connectionString = General.BCEngine.Encrypt(value);
				configurations.AddOrUpdateAppSettings("ConnectionString", General.BCEngine.Encrypt(ConnectionString)); 
			} 
		}
		public static string Timeout
		{
			get
			{
				// A missing timeout reads as "60"; the setter also persists through the getter, so
				// assigning null writes "60".
				return _timeout ?? "60";
			}
			set
			{
				_timeout = value;
				configurations.AddOrUpdateAppSettings("Timeout", Timeout);
			}
		}
		public static string UserName { 
			get { 
				return _userName; 
			} 
			set { 
				_userName = value;
				configurations.AddOrUpdateAppSettings("UserName", _userName); 
			} 
		}
		public static string Password { 
			get { 
				return General.BCEngine.Decrypt(_password); 
			} 
			set { 
				_password = General.BCEngine.Encrypt(value);
				configurations.AddOrUpdateAppSettings("Password", General.BCEngine.Encrypt(Password)); 
			}
		}

		public static string DatabaseName
		{
			get
			{
				return _databaseName;
			}
			set
			{
				_databaseName = value;
				configurations.AddOrUpdateAppSettings("DatabaseName", _databaseName);
			}
		}
		public static string CompanyKey { 
			get { 
				return _companyKey; 
			} 
			set { 
				_companyKey = value;
				configurations.AddOrUpdateAppSettings("CompanyKey", _companyKey); 
			} 
		}
		public static string DataFolder { 
			get { 
				// Without a setting a fixed default folder ending in a backslash is used; Logging
				// joins this value to the log file name with no separator, so the trailing
				// separator matters.
				return _dataFolder ?? "C:\\ProgramData\\Telrenix\\";
			} 
			set { 
				_dataFolder = value;
				configurations.AddOrUpdateAppSettings("DataFolder", DataFolder); 
			} 
		}
		/// <summary>
		/// Fixed names that can be assigned to ERP; each constant's value is the exact text that
		/// would be written to the config file.
		/// </summary>
		public static class ERPOptions
		{
			public const string palladuim = "Palladium";
			public const string fileTransfer = "FileTransfer";
			public const string sQLIntegration = "SQLIntegration";
			public const string omni = "Omni";
			public const string iqRetail = "IqRetail";
			public const string sapBusiness = "SapBusiness";
			public const string syspro = "Syspro";
			public const string sage50CloudUk = "Sage50CloudUk";
			public const string sage300 = "Sage300";
			public const string sage50Cloud = "Sage50Cloud";
			public const string sage200Evolution = "Sage200Evolution";
		}

	}
}
