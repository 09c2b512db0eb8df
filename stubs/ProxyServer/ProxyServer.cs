// Stand-in for the local tunnelling proxy the client starts beside itself: it listens on
// 127.0.0.1 at the given port and relays every connection, byte for byte, to the one server it
// was started for, with the network framework's sockets: its TcpClient reaches the server,
// straight there when the system proxy lets that server through, else through the system proxy's
// CONNECT tunnel (asking the client for credentials when the proxy refuses them), and a
// SocketTunnel carries each direction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MelviNor.Client.NetworkFramework.Sockets;
using TcpClient = MelviNor.Client.NetworkFramework.Sockets.TcpClient;

namespace ProxyServer
{
    public class ProxyServer
    {
        private const int MAX_CREDENTIAL_TRIES = 3;

        private readonly Func<ICredentials, bool, bool, int, ICredentials> getCredentials;
        private readonly int port;
        private readonly IWebProxy upstreamProxy;
        private readonly object sync = new object();
        private readonly List<Socket> connections = new List<Socket>();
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
                Socket client;
                try
                {
                    client = await running.AcceptSocketAsync();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Forward(client));
            }
        }

        /// <summary>
        /// Relays the client's connection both ways once the server is reached; either side
        /// closing closes both.
        /// </summary>
        private void Forward(Socket client)
        {
            Track(client, true);
            Socket server = null;
            try
            {
                server = Connect();
            }
            catch (Exception)
            {
                // A server that cannot be reached ends only this connection.
            }
            if (server == null)
            {
                Track(client, false);
                client.Close();
                return;
            }

            var toServer = new SocketTunnel(client, server);
            toServer.Closed += (sender, e) => Track(client, false);
            toServer.Start();
            new SocketTunnel(server, client).Start();
        }

        /// <summary>
        /// The socket of a connection to the destination, straight or through the system proxy;
        /// null when the proxy refused every credential given.
        /// </summary>
        private Socket Connect()
        {
            Uri proxy = upstreamProxy == null || upstreamProxy.IsBypassed(destination) ? null : upstreamProxy.GetProxy(destination);
            for (int tryCount = 0; ; tryCount++)
            {
                var server = new TcpClient();
                if (proxy != null && proxy != destination)
                {
                    server.HttpProxyHostname = proxy.Host;
                    server.HttpProxyPort = proxy.Port;
                    NetworkCredential account = credentials == null ? null : credentials.GetCredential(proxy, string.Empty);
                    if (account != null)
                    {
                        server.ProxyCredentials = account;
                        server.HttpProxyUsername = account.UserName;
                        server.HttpProxyPassword = account.Password;
                        server.HttpProxyDomain = account.Domain;
                    }
                }

                try
                {
                    server.Connect(destination.Host, destination.Port);
                    return server.Client;
                }
                catch (AuthenticationException e)
                {
                    server.Close();
                    if (tryCount >= MAX_CREDENTIAL_TRIES)
                    {
                        return null;
                    }

                    bool isNegotiateAuth = e.AuthenticationHeaders.Any(h => h.Method.ToUpper() == "NEGOTIATE");
                    var next = getCredentials(credentials, e.AuthenticationHeaders[0].Method.ToUpper() == "NTLM", isNegotiateAuth, tryCount);
                    if (next == null)
                    {
                        return null;
                    }
                    credentials = next;
                }
            }
        }

        private void Track(Socket connection, bool add)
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
    }
}
