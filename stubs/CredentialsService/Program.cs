// A stand-in of the vendor's credentials service, a sign-in service that these machines can't reach.
// FileExchanger.GetTemporaryCredentials asks it for the service's address, then posts the instance
// name and API key to that address plus "prod/". It accepts one instance name and API key, given on
// its command line, and answers them with temporary credentials that it makes up.
// Usage: dotnet stubs/CredentialsService/bin/Debug/net10.0/CredentialsService.dll PORT INSTANCE_NAME API_KEY
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CredentialsService
{
    class Program
    {
        static void Main(string[] args)
        {
            string baseAddress = "http://127.0.0.1:" + args[0] + "/";
            string instanceName = args[1];
            string apiKey = args[2];

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseAddress);
            listener.Start();
            Console.WriteLine("Credentials service stand-in listening on " + baseAddress);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/prod/")
                {
                    answer = Credentials(context, instanceName, apiKey);
                }
                else
                {
                    // The address request: the service's address is this stand-in's own.
                    answer = baseAddress;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Answers a matching instance name and API key with made-up credentials, anything else with
        /// an error message.
        /// </summary>
        static string Credentials(HttpListenerContext context, string instanceName, string apiKey)
        {
            JsonNode request;
            try
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    request = JsonNode.Parse(reader.ReadToEnd());
                }
            }
            catch (JsonException)
            {
                request = null;
            }

            if (request?["instance_name"]?.ToString() != instanceName || request?["api_key"]?.ToString() != apiKey)
            {
                context.Response.StatusCode = 403;
                return new JsonObject { ["message"] = "Invalid instance name or API key." }.ToJsonString();
            }

            return new JsonObject
            {
                ["Credentials"] = new JsonObject
                {
                    ["AccessKeyId"] = "ASIA" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
                    ["SecretAccessKey"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                    ["SessionToken"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray())
                },
                ["BucketName"] = instanceName.ToLowerInvariant() + "-data",
                ["AWSRegion"] = "us-east-1"
            }.ToJsonString();
        }
    }
}
