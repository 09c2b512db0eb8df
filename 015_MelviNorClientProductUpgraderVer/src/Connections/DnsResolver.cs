using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.Connections
{
    internal static class DnsResolver
    {
        /// <summary>
        /// There was an exceedingly rare exception that happened when I was
        /// doing a TCP dump on the network.
        /// 
        /// "The underlying connection was closed"
        /// 
        /// Reading the documentation, the latest possibility to get the exception
        /// is if the server doesn't send the amount of bytes promised with content_length.
        /// 
        /// This didn't seem bugged on the main repo, so it's probably something on the
        /// Upgrader, maybe lack of source/destination port preservancy between attemps.
        /// 
        /// As a solution, what I've done is to resolve the DNS of the path I'm about to
        /// reformat to force the session state to validate network sidelining.
        /// </summary>
        internal static Uri ReformUri(Uri original)
        {
            Uri result = original;

            // The lookup runs for every URI, including file ones, and a failed lookup throws out
            // of this method.
            IPAddress[] addresses = Dns.GetHostAddresses(original.Host);
            if (addresses.Any() && original.Scheme != "file")
            {
                result = new Uri(original.AbsoluteUri.Replace("//" + original.Host + "/",
                    "//" + (addresses.First().AddressFamily == AddressFamily.InterNetworkV6
                        ? "[" + addresses.First().ToString() + "]"
                        : addresses.First().ToString()) + "/"));
            }

            return result;
        }
    }
}
