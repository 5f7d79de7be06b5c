/*
 * Checks a hosted XML file for a newer version of the program and, when one is listed, downloads
 * an installer and starts it quietly. Update calls IsUpdateAvialble, which has
 * ReadWebsiteHostedXmlAttainAppInfo fill NewVersion, DownloadUrl and AppName before comparing them
 * against the running assembly's version. The installer is saved in the application base directory
 * under a fixed file name and launched with quiet, no-restart arguments. Failures at each step are
 * logged and rethrown.
 */
using System;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

namespace WeldeVio.General
{
    class UpdateMyself
    {
        #region PROPERTIES
        string _downloadUrl = "";
        public string DownloadUrl
        {
            get { return _downloadUrl; }
            set { _downloadUrl = value; }
        }


        string _appName = "";
        public string AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }

        Version _newVersion = null;

        public Version NewVersion
        {
            get { return _newVersion; }
            set { _newVersion = value; }
        }

        public string xmlUrl = "https://services.vendor.example/SUIP/Version.xml";

        XmlTextReader _reader = null;

        public XmlTextReader Reader
        {
            get { return _reader; }
            set { _reader = value; }
        }

        HttpClient _client = null;

        public HttpClient Client
        {
            get { return _client; }
            set { _client = value; }
        }

        Version _applicationVersion = Assembly.GetExecutingAssembly().GetName().Version;

        public Version ApplicationVersion
        {
            get { return _applicationVersion; }
        }

        #endregion

        /// <summary>
        /// Only a root element named SUIP is read; the loop remembers the last element name and
        /// assigns the next text node to Version, Url or AppName, skipping any other element. A
        /// version string that cannot be parsed makes new Version throw and, like a network
        /// failure, is shown in a message box, logged and rethrown; the finally block closes the
        /// reader either way.
        /// </summary>
        public void ReadWebsiteHostedXmlAttainAppInfo()
        {
            try
            {
                Reader = new XmlTextReader(xmlUrl);
                Reader.MoveToContent();

                string elementName = "";
                // Test if the Xm contains what we are looking for 
                if ((Reader.NodeType == XmlNodeType.Element) && (Reader.Name.Equals("SUIP"))) //SUIP
                {
                    while (Reader.Read())
                    {
                        {
                            if (Reader.NodeType == XmlNodeType.Element)
                            {
                                elementName = Reader.Name;
                            }
                            else
                            {
                                if (Reader.NodeType == XmlNodeType.Text && Reader.HasValue)
                                {
                                    switch (elementName)
                                    {
                                        case "Version":
                                            NewVersion = new Version(Reader.Value);
                                            break;
                                        case "Url":
                                            DownloadUrl = Reader.Value;
                                            break;
                                        case "AppName":
                                            AppName = Reader.Value;
                                            break;
                                    }
                                }
                            }
                        }

                    }

                    Logging.Log("Download XML result: Version," + NewVersion?.ToString() + " DownloadUrl," + DownloadUrl + " AppName," + AppName);

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to See " + xmlUrl + "or read the Version number: " + ex.Message);
                Logging.Log("Failed to See " + xmlUrl + "or read the Version number: " + ex.Message);
                throw;
            }
            finally
            {
                if (Reader != null)
                {
                    Reader.Close();
                }
            }
        }

        public bool IsUpdateAvialble()
        {
            this.ReadWebsiteHostedXmlAttainAppInfo();

            if (ApplicationVersion.CompareTo(NewVersion) < 0)
            {
                Logging.Log("Update is available");
                return true;
            }
            else
            {
                Logging.Log("no Update avaible");
                return false;
            }
        }

        public async Task Update()
        {
            if (IsUpdateAvialble())
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                try
                {
                    // FileInfo.Create replaces an installer left at that path by an earlier run.
                    if (await SaveDataIntoLocalFolder(DownloadUrl, (path + "TelrenixUniversalIntegrationPlatform.msi")))
                    {
                        Logging.Log("Running Update");
                        // The started installer is neither awaited nor watched, so it keeps
                        // running after this method returns.
                        System.Diagnostics.Process.Start(path + "TelrenixUniversalIntegrationPlatform.msi", "/quiet /norestart");
                    }
                    else
                    {
                        Logging.Log("Failed to Download the App file from:" + DownloadUrl);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log("Failed Updating: " + ex.Message);
                    throw;
                }
                finally
                {
                    Client?.Dispose();
                }
            }
            else
            {
                Logging.Log("Current Application Version: " + ApplicationVersion.ToString() + ". Remote Version: " + NewVersion?.ToString() + "Not running Updater.");
            }

        }

        /// <summary>
        /// EnsureSuccessStatusCode throws HttpRequestException on an error status, which Update
        /// logs and rethrows; on success the response stream is copied into the file and true is
        /// returned.
        /// </summary>
        private async Task<bool> SaveDataIntoLocalFolder(string url, string fileName)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(url);
                if (response.EnsureSuccessStatusCode().IsSuccessStatusCode)
                {
                    var stream = await response.Content.ReadAsStreamAsync();
                    var fileInfo = new System.IO.FileInfo(fileName);
                    using (var fileStream = fileInfo.Create())
                    {
                        await stream.CopyToAsync(fileStream);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
        }

    }

}
