/*
 * Runs a credential request through FileExchanger and reports the outcome as a return value and
 * through TestCognitoCredentialsCompleted.
 */
using System;

namespace WeldeVio.General
{
	public class TestCredentials
	{
		public string Instance { get; set; }
		public string ApiToken { get; set; }
		public string ErpUserName { get; set; }
		public string ErpPassword { get; set; }

		public event EventHandler<bool> TestCognitoCredentialsCompleted;

		/// <summary>
		/// Returns null when settings were missing, false when the exact success text came back and
		/// true for any other reply; the event carries the same boolean.
		/// </summary>
		public Boolean? TestCognitoCredentials()
		{
			var fileExchanger = new FileExchanger();
			string result = fileExchanger.GetTemporaryCredentials();

			if (result == null)
			{
				return null;
			}
			else
			{
				if (result == "Authentication successful.")
				{
					OnProcessCompleted(false);
					return false;
				}
				else
				{
					OnProcessCompleted(true);
					return true;
				}
			}
		}

		protected virtual void OnProcessCompleted(bool IsSuccessful)
		{
			TestCognitoCredentialsCompleted?.Invoke(this, IsSuccessful);
		}
	}
}
