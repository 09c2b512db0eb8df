using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.QUATELIOControl.Model;
using Xunit;

namespace QUATELIOControl.Tests
{
    public class QUATELIOProxyConfigurationModelTests
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(QUATELIOProxyConfigurationModelTests));

        private static readonly Uri Server = new Uri("https://meeting.example/");

        /// <summary>
        /// With neither host nor port given, the model loads the system proxy for the server (Mono
        /// reads it from http_proxy), and none when there is none.
        /// </summary>
        [Fact]
        public void Constructor_LoadsTheSystemProxyOnlyWhenNoneIsGiven()
        {
            // Environment variables are process-wide, so the old value is restored in the finally
            // block whatever the asserts do.
            string saved = Environment.GetEnvironmentVariable("http_proxy");
            try
            {
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:3128");
                var system = new QUATELIOProxyConfigurationModel(Server, null, 0, logger);
                Environment.SetEnvironmentVariable("http_proxy", null);
                var none = new QUATELIOProxyConfigurationModel(Server, null, 0, logger);

                // These are asserted after http_proxy was cleared, so the model must have captured
                // the proxy during construction.
                Assert.Equal("127.0.0.1", system.ProxyHost);
                Assert.Equal(3128, system.ProxyPort);
                Assert.False(none.ProxyExist());
            }
            finally
            {
                Environment.SetEnvironmentVariable("http_proxy", saved);
            }
        }

        /// <summary>
        /// A proxy on 127.0.0.1 answers CONNECT with reply (null: nothing listens on the port).
        /// </summary>
        [Theory]
        [InlineData("HTTP/1.1 200 Connection established\r\n\r\n", 0)]
        [InlineData("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"office\"\r\nContent-Length: 0\r\n\r\n", 1)]
        [InlineData(null, 2)]
        public void NeedsAuthentication_TellsHowTheProxyAnswers(string reply, int expected)
        {
            // Port 0 lets the system pick a free port, read back on the next lines.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            int port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            // With the listener stopped before the model connects, nothing accepts on the port, so
            // the expected answer is 2.
            if (reply == null)
                proxy.Stop();
            else
                Task.Run(() => Answer(proxy, reply));
            try
            {
                var model = new QUATELIOProxyConfigurationModel(Server, "127.0.0.1", (ushort)port, logger);

                Assert.Equal(expected, model.NeedsAuthentication("meeting.example", 443));
            }
            finally
            {
                proxy.Stop();
            }
        }

        private static void Answer(TcpListener proxy, string reply)
        {
            using (var connection = proxy.AcceptTcpClient())
            {
                var stream = connection.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // Consumes the request up to the blank line that ends its headers, or to end of
                // stream, before replying.
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                stream.Write(bytes, 0, bytes.Length);
                // Blocks until the client sends another line or closes, so disposing the
                // connection cannot cut off the reply before it is read.
                reader.ReadLine();
            }
        }
    }
}
