using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Connections;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox
{
    internal static class VersionExtractor
    {
        internal static Version StringToVersion(string VersionString)
        {
            return new Version(VersionString);
        }

        internal static VersionFile TextFileUriToVersionFileObject(Uri textFileUri, bool onlyVersionField, LocationManager locationManager)
        {
            

            // The response is opened and disposed without being read, before any download starts.
            using (WebResponse response = ProxyHandler.webresponse(textFileUri))
            { }

            string temppath;

            if (textFileUri.Scheme != Uri.UriSchemeFile)
            {
                WebClient client = ProxyHandler.webclient(textFileUri);
                // The Guid name keeps downloads into the shared temp root from colliding; the file
                // is not deleted here.
                string filename = Guid.NewGuid().ToString() + ".txt";

                temppath = Path.Combine(LocationManager.temprootpath, filename);
                client.DownloadFile(textFileUri, temppath);
            }
            else
            {
                // file: URIs are parsed where they lie, without a copy.
                temppath = textFileUri.LocalPath;
            }

            return new VersionFile(textFileUri, 
                                   temppath,
                                   onlyVersionField,
                                   locationManager);
        }

        internal static async Task<Version> UriToVersion(Uri uri)
        {
            string VersionKeyword = "Current=";
            char separator = '=';

            using (WebResponse response = ProxyHandler.webresponse(uri))
            { }

            if (uri.Scheme != Uri.UriSchemeFile)
            {
                WebClient client = ProxyHandler.webclient(uri);
                // The bytes are decoded with the system's default ANSI code page.
                byte[] versionDataBytes = await client.DownloadDataTaskAsync(uri);

                using (var reader = new System.IO.StringReader(System.Text.Encoding.Default.GetString(versionDataBytes)))
                {
                    string line;
                    do
                    {
                        line = reader.ReadLine();
                        if (line != null && line.Contains(VersionKeyword))
                        {
                            string[] splittedLine = line.Split(separator);

                            return new Version(splittedLine[splittedLine.Length - 1]);
                        }
                    }
                    while (line != null);
                }
            }

            // Reached for file: URIs and when no line matches; new Version() is 0.0, which
            // compares below, for example, 1.0.
            return new Version();
        }
    }
}
