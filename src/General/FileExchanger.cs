/*
 * Fetches temporary storage credentials from a remote service for the configured instance and
 * keeps them in fields. GetTemporaryCredentials reads the instance name, decrypted API token and
 * region from appSettings, finds the service address through GetUrl, posts a JSON body and copies
 * the keys, session token, bucket and region from the reply. It returns a status string that
 * TestCredentials compares word for word, or null when settings are missing.
 */
using Amazon;
using Amazon.S3;
using Newtonsoft.Json.Linq;
using WeldeVio.General;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace WeldeVio.General
{
	public class FileExchanger
	{
		IAmazonS3 s3Client;
		HttpClient client = new HttpClient();
		string username = "*** client's username ***";
		string insightsUsername = "";
		string password = "*** client's password ***";
		string insightsPassword = "";
		string bucketName = "*** bucket name ***";
		string awsRegion = "*** aws region ***";
		string accessKey = "*** temp access key ***";
		string secretKey = "*** temp secret key ***";
		string token = "*** temp session token ***";
		string instanceName = "*** Telrenix Instance name ***";
		RegionEndpoint bucketRegion = RegionEndpoint.USEast1;
		string apiToken = "*** public api token ***";

		public string GetTemporaryCredentials()
		{
			string authToken = "YOUR_AUTHENTICATION_TOKEN";

			string region = ConfigurationManager.AppSettings.Get("Region");

			instanceName = ConfigurationManager.AppSettings.Get("InstanceName");
			apiToken = BCEngine.Decrypt(ConfigurationManager.AppSettings.Get("APIToken"));

			// Null here lets callers tell missing configuration apart from a failed request; a
			// missing Region falls back to "US".
			if (apiToken == null || instanceName == null)
			{
				return null;
			}
			else
			{
				if (region == null)
				{
					region = "US";
				}

				var jsonContent = new StringContent("{\"instance_name\": \"" + instanceName + "\" ,  \"api_key\": \"" + apiToken + "\" ,  \"authenticationToken\": \"" + authToken + "\"  ,  \"region\": \"" + region + "\" }", Encoding.UTF8, "application/json");
				string url;
				// If the address lookup fails in any way, or returns more than 80 characters, a
				// fixed base address is used; "prod/" is appended in every case.
				try
				{
					url = GetUrl(ConfigurationManager.AppSettings.Get("S3FileUploaderURL") ?? "https://www.vendor.example/integrationdata/s3fileuploaderURL.php");
				}
				catch
				{
					url = "https://api.vendor.example/";
				}
				if (url.Length > 80)
				{
					url = "https://api.vendor.example/";
				}
				HttpResponseMessage response = client.PostAsync(url + "prod/", jsonContent).GetAwaiter().GetResult();
				var responseJson = response.Content.ReadAsStringAsync();
				try
				{
					JObject jRes = JObject.Parse(responseJson.Result);
					accessKey = jRes["Credentials"]["AccessKeyId"].ToString();
					secretKey = jRes["Credentials"]["SecretAccessKey"].ToString();
					token = jRes["Credentials"]["SessionToken"].ToString();
					bucketName = jRes["BucketName"].ToString();
					awsRegion = jRes["AWSRegion"].ToString();
					bucketRegion = RegionEndpoint.GetBySystemName(awsRegion);
					return "Authentication successful.";
				}
				catch (Exception)
				{
					return "Server returned message: " + responseJson.Result;
				}
			}
		}
		/// <summary>
		/// Sends a GET that accepts gzip or deflate and returns the trimmed body; an error status
		/// makes GetResponse throw, which the caller's catch handles.
		/// </summary>
		private string GetUrl(string uri)
		{
			var request = (HttpWebRequest)WebRequest.Create(uri);
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

			using (var response = (HttpWebResponse)request.GetResponse())
			using (var stream = response.GetResponseStream())
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd().Trim();
			}
		}

	}
}
