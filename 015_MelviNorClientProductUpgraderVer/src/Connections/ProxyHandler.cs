/*
 * Creates the WebClient used for downloads and the HEAD request used to read remote file specs,
 * passing each one's own proxy through constructProxy, which returns it unchanged.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using log4net;
using System.Web;
using Microsoft.Win32;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.Connections
{
    /// <summary>
    /// Proxy credentials are treated here.
    /// </summary>
    internal static class ProxyHandler
    {
        private static ICredentials ProxyCredentials { get; set; } = null;

        private static IWebProxy constructProxy(Uri fileLocation, IWebProxy proxy)
        {
            return proxy;
        }

        internal static WebClient webclient(Uri fileLocation)
        {
            WebClient wc = new WebClient();
            wc.Proxy = constructProxy(fileLocation, wc.Proxy);
            return wc;
        }

        internal static WebResponse webresponse(Uri fileLocation)
        {
            WebRequest remote = WebRequest.Create(fileLocation);
            // HEAD returns only headers, so callers get ContentLength and Last-Modified without
            // downloading the file body; the caller must dispose the returned response.
            remote.Method = "HEAD";
            remote.Proxy = constructProxy(fileLocation, remote.Proxy);
            return remote.GetResponse();
        }
    }
}
