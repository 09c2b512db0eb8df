using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MelviNor.Client.ProductUpgrader.Tests
{
    /// <summary>
    /// Distribution folder on 127.0.0.1 (free port): the version file and the files it lists.
    /// HEAD answers a file's size (or a given wrong one) and date, GET its bytes.
    /// </summary>
    internal sealed class VersionServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, long> headSizes = new Dictionary<string, long>();

        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
        public readonly Uri Url;

        public VersionServer(string serverVersion)
        {
            // A free port is chosen the same way as in the client tests.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = new Uri("http://127.0.0.1:" + port + "/");

            // Installer and Notes name the files the upgrader fetches. ${LanguageCode} is filled
            // in by the client and matches readme_en-US.txt.
            Add("MelviNorDesktopVersion.txt", "[Version]\r\nCurrent=" + serverVersion + "\r\n[Globalization]\r\nDefault=en-US\r\nSupported=en-US\r\n"
                + "[Dependencies]\r\nInstaller=setup.msi\r\nNotes=readme_${LanguageCode}.txt\r\n");
            Add("setup.msi", "installer payload");
            Add("readme_en-US.txt", "release notes");

            listener.Prefixes.Add(Url.ToString());
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        public void Add(string name, string content)
        {
            // Keys carry a leading slash to match the request's AbsolutePath.
            files["/" + name] = Encoding.ASCII.GetBytes(content);
        }

        public void AnswerWrongSize(string name)
        {
            // Only HEAD announces the wrong size. GET still sends the real bytes, 5 fewer than
            // announced.
            headSizes["/" + name] = files["/" + name].Length + 5;
        }

        private void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                // The next accept starts before this request is handled, so requests are served in
                // parallel.
                listener.BeginGetContext(Serve, null);
            }
            catch (Exception)
            {
                // Close makes EndGetContext throw, which ends the chain of accepts.
                return;
            }
            string path = context.Request.Url.AbsolutePath;
            Requests.Enqueue(context.Request.HttpMethod + " " + path);
            HttpListenerResponse response = context.Response;
            byte[] body;
            if (!files.TryGetValue(path, out body))
            {
                // Paths not added answer 404.
                response.StatusCode = 404;
                response.Close();
                return;
            }
            // Every file carries the same Last-Modified.
            response.Headers.Add("Last-Modified", "Tue, 02 Mar 2021 14:05:09 GMT");
            long size;
            if (context.Request.HttpMethod == "HEAD")
            {
                response.ContentLength64 = headSizes.TryGetValue(path, out size) ? size : body.Length;
                response.Close();
                return;
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
