// Stand-in for the local tunnelling proxy the client starts beside itself: it listens on
// 127.0.0.1 at the given port and forwards every connection, byte for byte, to the one server
// it was started for; straight there when the system proxy lets that server through, else
// through the system proxy with an HTTP CONNECT tunnel (Basic proxy authentication, asking the
// client for credentials when the proxy refuses them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ProxyServer
{
    public class ProxyServer
    {
        private const int MAX_CREDENTIAL_TRIES = 3;
        private const int HTTP_OK = 200;
        private const int HTTP_PROXY_AUTHENTICATION_REQUIRED = 407;

        private readonly Func<ICredentials, bool, bool, int, ICredentials> getCredentials;
        private readonly int port;
        private readonly IWebProxy upstreamProxy;
        private readonly object sync = new object();
        private readonly List<TcpClient> connections = new List<TcpClient>();
        private ICredentials credentials;
        private TcpListener listener;
        private Uri destination;

        /// <summary>
        /// getCredentials(refused credentials, auto domain, negotiate authentication asked,
        /// tries so far) gives the credentials to try next, or null to give up.
        /// </summary>
        public ProxyServer(Func<ICredentials, bool, bool, int, ICredentials> getCredentials, ICredentials credentials, int port, IWebProxy upstreamProxy)
        {
            this.getCredentials = getCredentials;
            this.credentials = credentials;
            this.port = port;
            this.upstreamProxy = upstreamProxy;
        }

        public void StartProxyServer(Uri destination)
        {
            this.destination = destination;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            AcceptLoop(listener);
        }

        public void StopProxyServer()
        {
            var running = listener;
            listener = null;
            if (running != null)
            {
                running.Stop();
            }

            lock (sync)
            {
                foreach (var connection in connections)
                {
                    connection.Close();
                }
                connections.Clear();
            }
        }

        private async void AcceptLoop(TcpListener running)
        {
            while (listener == running)
            {
                TcpClient client;
                try
                {
                    client = await running.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                Forward(client);
            }
        }

        private async void Forward(TcpClient client)
        {
            TcpClient server = null;
            Track(client, true);
            try
            {
                server = await ConnectAsync();
                if (server == null)
                {
                    return;
                }

                Track(server, true);
                var clientStream = client.GetStream();
                var serverStream = server.GetStream();
                await Task.WhenAny(Pump(clientStream, serverStream), Pump(serverStream, clientStream));
            }
            catch (Exception)
            {
                // A connection that breaks only ends itself.
            }
            finally
            {
                Close(client);
                Close(server);
            }
        }

        private static async Task Pump(Stream from, Stream to)
        {
            try
            {
                await from.CopyToAsync(to);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A connection to the destination, or a tunnel to it through the system proxy; null
        /// when the proxy refused every credential given.
        /// </summary>
        private async Task<TcpClient> ConnectAsync()
        {
            Uri proxy = upstreamProxy == null || upstreamProxy.IsBypassed(destination) ? null : upstreamProxy.GetProxy(destination);
            if (proxy == null || proxy == destination)
            {
                var direct = new TcpClient();
                await direct.ConnectAsync(destination.Host, destination.Port);
                return direct;
            }

            for (int tryCount = 0; ; tryCount++)
            {
                var tunnel = new TcpClient();
                await tunnel.ConnectAsync(proxy.Host, proxy.Port);
                var stream = tunnel.GetStream();
                string target = destination.Host + ":" + destination.Port;
                var request = new StringBuilder();
                request.Append("CONNECT ").Append(target).Append(" HTTP/1.1\r\n");
                request.Append("Host: ").Append(target).Append("\r\n");
                var basic = credentials == null ? null : credentials.GetCredential(proxy, "Basic");
                if (basic != null && !string.IsNullOrEmpty(basic.UserName))
                {
                    string user = string.IsNullOrEmpty(basic.Domain) ? basic.UserName : basic.Domain + "\\" + basic.UserName;
                    string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + basic.Password));
                    request.Append("Proxy-Authorization: Basic ").Append(token).Append("\r\n");
                }
                request.Append("\r\n");
                byte[] bytes = Encoding.ASCII.GetBytes(request.ToString());
                await stream.WriteAsync(bytes, 0, bytes.Length);

                var headers = await ReadHeaders(stream);
                int status = StatusOf(headers);
                if (status == HTTP_OK)
                {
                    return tunnel;
                }

                tunnel.Close();
                if (status != HTTP_PROXY_AUTHENTICATION_REQUIRED || tryCount >= MAX_CREDENTIAL_TRIES)
                {
                    return null;
                }

                bool isNegotiateAuth = headers.Any(h => h.StartsWith("Proxy-Authenticate:", StringComparison.OrdinalIgnoreCase)
                                                         && (h.IndexOf("Negotiate", StringComparison.OrdinalIgnoreCase) >= 0 || h.IndexOf("NTLM", StringComparison.OrdinalIgnoreCase) >= 0));
                var next = await Task.Run(() => getCredentials(credentials, false, isNegotiateAuth, tryCount));
                if (next == null)
                {
                    return null;
                }
                credentials = next;
            }
        }

        /// <summary>
        /// The lines of a response head, up to the empty line that ends it.
        /// </summary>
        private static async Task<List<string>> ReadHeaders(Stream stream)
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            var buffer = new byte[1];
            while (await stream.ReadAsync(buffer, 0, 1) == 1)
            {
                char c = (char)buffer[0];
                if (c == '\n')
                {
                    string text = line.ToString().TrimEnd('\r');
                    if (text.Length == 0)
                    {
                        break;
                    }
                    lines.Add(text);
                    line.Clear();
                }
                else
                {
                    line.Append(c);
                }
            }
            return lines;
        }

        private static int StatusOf(List<string> headers)
        {
            if (headers.Count == 0)
            {
                return 0;
            }

            var parts = headers[0].Split(' ');
            int status;
            return parts.Length > 1 && int.TryParse(parts[1], out status) ? status : 0;
        }

        private void Track(TcpClient connection, bool add)
        {
            lock (sync)
            {
                if (add)
                {
                    connections.Add(connection);
                }
                else
                {
                    connections.Remove(connection);
                }
            }
        }

        private void Close(TcpClient connection)
        {
            if (connection == null)
            {
                return;
            }

            Track(connection, false);
            connection.Close();
        }
    }
}
