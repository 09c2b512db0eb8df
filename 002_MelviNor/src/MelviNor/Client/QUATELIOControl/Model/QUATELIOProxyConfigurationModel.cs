/*
 * Holds the proxy host and port used to reach a server. These are either given by the caller or,
 * when none are given, taken from the system proxy settings, with an https= entry in the Windows
 * Internet Settings registry preferred. The constructor resolves the proxy once; SetForceProxy can
 * replace it later and marks the connection as TCP-forced. TryConnect probes a direct connection,
 * and NeedsAuthentication probes through the configured proxy and reports a numeric code. Registry
 * read failures are caught and printed, leaving the system proxy answer in place.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework.Sockets;

namespace MelviNor.Client.QUATELIOControl.Model
{
    public class QUATELIOProxyConfigurationModel
    {
        private ILog logger;

        private String proxyHost;
        private ushort proxyPort;
        private bool needsAuth;

        private bool forceTcp;

        public QUATELIOProxyConfigurationModel(Uri uri, string proxyHost, ushort proxyPort, ILog logger)
        {
            this.logger = logger;
            this.forceTcp = false;

            this.proxyHost = proxyHost;
            this.proxyPort = proxyPort;
            needsAuth = false;

            // The lookup runs only when neither host nor port was given; a host with port 0, or a
            // port with a null host, is kept as passed.
            if ((proxyHost == null) && (proxyPort == 0))
                SetWebProxy(uri);
        }

        public string ProxyHost
        {
            get
            {
                return proxyHost;
            }
        }

        public ushort ProxyPort
        {
            get
            {
                return proxyPort;
            }
        }

        public bool NeedsAuth
        {
            get
            {
                return needsAuth;
            }
        }

        public bool ForceTcp
        {
            get
            {
                return forceTcp;
            }
        }

       /// <summary>
       /// True once a host is set, whether passed in, found by SetWebProxy or forced.
       /// </summary>
       public bool ProxyExist()
        {
            return proxyHost != null;
        }

        private void SetWebProxy(Uri uri)
        {
            // GetProxy returns the destination itself when no proxy applies, so a proxy host equal
            // to the target host (compared case-insensitively) is treated as no proxy.
            Uri proxyUri = System.Net.WebRequest.GetSystemWebProxy().GetProxy(uri);

            if ((proxyUri != null) && (proxyUri.Host.ToLower() != uri.Host.ToLower()))
            {
                // A registry https= entry overrides the system answer; for example, ProxyServer
                // "http=a:8080;https=b:8443" gives host b and port 8443.
                Uri secureProxyUri = getSecureProxy();
                if (secureProxyUri != null)
                    proxyUri = secureProxyUri;

                this.proxyHost = proxyUri.Host;
                this.proxyPort = (ushort)proxyUri.Port;
            }
        }

        /// <summary>
        /// Returns true only if the connect completes; any exception yields false, and the socket
        /// is closed in both cases.
        /// </summary>
        public async Task<Boolean> TryConnect(System.Net.IPAddress address, int port)
        {
            bool ret = false;
            System.Net.Sockets.TcpClient socket = new System.Net.Sockets.TcpClient(address.AddressFamily);
            try
            {
                await socket.ConnectAsync(address, port);
                if (socket.Connected)
                    ret = true;
            }
            catch (Exception) { }
            socket.Close();
            return ret;
        }


        /// <summary>
        /// The port is cast to ushort, so in the default unchecked context values above 65535 wrap
        /// (70000 becomes 4464).
        /// </summary>
        public void SetForceProxy(String host, int port)
        {
            proxyHost = host;
            proxyPort = (ushort)port;
            forceTcp = true;
        }

       /// <summary>
       /// Codes: 0 when the connection through the proxy succeeds; 1 when
       /// IsNegotiateAuthenticationHeader returns true or AuthenticationException is raised; 3 on
       /// NotSupportedException; 2 on any other error, which is logged.
       /// </summary>
       public int NeedsAuthentication(String dstHost, int dstPort)
        {
            try
            {
                using (TcpClient connection = new TcpClient())
                {
                    connection.HttpProxyHostname = proxyHost;
                    connection.HttpProxyPort = proxyPort;

                    if( connection.IsNegotiateAuthenticationHeader() ) return 1;

                    connection.Connect(dstHost, dstPort);

                    return 0;
                }
            }
            catch (AuthenticationException e)
            {
                Console.WriteLine(e);
                return 1;
            }
            catch (System.NotSupportedException e)
            {
                Console.WriteLine(e);
                return 3;
            }
            catch (Exception e)
            {
                logger.ErrorFormat("[NeedsAuthentication] Proxy connection error. proxyHost={0} proxyPort={1} ex={2}", proxyHost, proxyPort, e);
                return 2;
            }
        }

        private Uri getSecureProxy()
        {
            Uri proxyUri = null;

            try
            {
                // If ProxySettingsPerUser is "0", the machine-wide settings are read; otherwise,
                // including when the value is absent, the current user's settings are read. A
                // missing policies key returns null without reading either.
                using (RegistryKey policies = Registry.LocalMachine.OpenSubKey(@"Software\Policies\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                {
                    if (policies == null)
                        return proxyUri;

                    if (CheckRegistryValue(policies, "ProxySettingsPerUser", "0"))
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                        {
                            proxyUri = GetSecureProxy4Key(key);
                        }
                    }
                    else
                    {
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                        {
                            proxyUri = GetSecureProxy4Key(key);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return proxyUri;
        }

        private Uri GetSecureProxy4Key(RegistryKey key)
        {
            Uri proxyUri = null;

            // Thrown for a missing key and caught in getSecureProxy, which then returns null.
            if (key == null)
                throw new System.IO.FileNotFoundException(@"Internet Settings");

            // When an automatic configuration script is set, no registry override is used and the
            // system proxy answer stands.
            if (!string.IsNullOrEmpty(key.GetValue("AutoConfigURL") as string))
                return proxyUri;

            if(CheckRegistryValue(key, "ProxyEnable", "1"))
            {
                string proxyList = key.GetValue("ProxyServer") as string;
                if (string.IsNullOrEmpty(proxyList))
                    return null;

                string[] proxies = proxyList.Split(';');
                foreach (var proxy in proxies)
                {
                    if (proxy.StartsWith("https="))
                    {
                        string secureProxy = proxy.Substring(6);
                        proxyUri = new Uri("http://" + secureProxy);
                        break;
                    }
                }
            }

            return proxyUri;
        }

        /// <summary>
        /// Compares the value's string form, so a DWORD 1 matches "1"; a missing value or a null
        /// key gives false.
        /// </summary>
        private bool CheckRegistryValue(RegistryKey key, string property, string validValue)
        {
            bool retVal = false;

            try
            {
                if (key == null)
                    throw new System.IO.FileNotFoundException(property);

                if (key.GetValue(property) != null)
                    retVal = key.GetValue(property).ToString() == validValue;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return retVal;
        }
    }
}
