/*
 * Tests WebClientEx against an HttpListener on a loopback port. The constructor finds a free port
 * by starting a TcpListener on port 0 and stopping it, starts the HttpListener on that port, and
 * runs Serve in the background. Serve reads each request body in full, queues it in requestBodies,
 * and hands it to respond, which each test assigns before it makes its call. WebClientEx reports
 * completion through a callback; each test routes that callback into a TaskCompletionSource and
 * waits on it. Dispose closes the listener, which ends Serve.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.NetworkFramework.EnumTypes;
using Xunit;

namespace MelviNor.Client.NetworkFramework.Tests
{
    public class WebClientExTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        /// <summary>
        /// Called for every request Serve receives, with the body already read, so each test must
        /// assign it before the client sends anything.
        /// </summary>
        private Action<HttpListenerContext, byte[]> respond;
        private readonly ConcurrentQueue<byte[]> requestBodies = new ConcurrentQueue<byte[]>();

        public WebClientExTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Task.Run(() => Serve());
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, GetContext throws and the loop returns.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                requestBodies.Enqueue(body.ToArray());
                respond(context, body.ToArray());
            }
        }

        /// <summary>
        /// Setting ContentLength64 gives the answer a fixed length;
        /// GetDataAsync_ReadsAnAnswerWithoutContentLength writes its answer without this helper. A
        /// null serviceStatus leaves the X-MelviNor-Service-Status header out.
        /// </summary>
        private static void Send(HttpListenerContext context, int status, byte[] body, string serviceStatus = null)
        {
            context.Response.StatusCode = status;
            if (serviceStatus != null)
                context.Response.Headers["X-MelviNor-Service-Status"] = serviceStatus;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static T Wait<T>(TaskCompletionSource<T> tcs)
        {
            Assert.True(tcs.Task.Wait(TimeSpan.FromSeconds(20)), "no callback");
            return tcs.Task.Result;
        }

        public void Dispose()
        {
            listener.Close();
        }

        [Fact]
        public void DownloadFileAsync_WritesTheFileAndReportsProgress()
        {
            // 70000 bytes whose values run 0 to 255 and wrap, since the byte cast turns 256 back
            // into 0.
            byte[] content = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            respond = (ctx, body) => Send(ctx, 200, content);
            string path = Path.GetTempFileName();
            var received = new ConcurrentBag<long>();
            var done = new TaskCompletionSource<AsyncCompletedEventArgs>();

            new WebClientEx(null, null) { Encoding = Encoding.UTF8 }.DownloadFileAsync(args => done.SetResult(args), baseUrl + "file", path,
                (s, e) => received.Add(e.BytesReceived));

            Assert.Null(Wait(done).Error);
            Assert.Equal(content, File.ReadAllBytes(path));
            // Progress is polled for up to 5000 ms after completion, waiting for a report whose
            // BytesReceived equals the full 70000.
            Assert.True(SpinWait.SpinUntil(() => received.Contains(content.Length), 5000));
            File.Delete(path);
        }

        [Fact]
        public void DownloadDataAsyncWithFileName_SavesUnderTheNameTheServerQuotes()
        {
            respond = (ctx, body) =>
            {
                ctx.Response.Headers["Content-Disposition"] = "attachment; filename=\"notes.txt\"";
                Send(ctx, 200, Encoding.UTF8.GetBytes("text"));
            };
            // The folder ends in a separator because the test reads the saved file at folder +
            // "notes.txt".
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            string name = null;
            var done = new TaskCompletionSource<DownloadDataCompletedEventArgs>();

            new WebClientEx(null, null) { Encoding = Encoding.UTF8 }.DownloadDataAsyncWithFileName(args => done.SetResult(args), baseUrl + "file", folder,
                null, n => name = n);

            Assert.Null(Wait(done).Error);
            Assert.Equal("notes.txt", name);
            Assert.Equal("text", File.ReadAllText(folder + "notes.txt"));
            Directory.Delete(folder, true);

            // The folder has just been deleted, so saving fails. The failure is expected in the
            // completion args as an IOException or a type derived from it, such as
            // DirectoryNotFoundException.
            var failed = new TaskCompletionSource<DownloadDataCompletedEventArgs>();
            new WebClientEx(null, null).DownloadDataAsyncWithFileName(args => failed.SetResult(args), baseUrl + "file", folder);
            Assert.IsAssignableFrom<IOException>(Wait(failed).Error);
        }

        /// <summary>
        /// The header "maintenance" maps to MelviNorServiceStatus.Maintenance; with no header,
        /// ServiceStatus is null.
        /// </summary>
        [Theory]
        [InlineData("maintenance", MelviNorServiceStatus.Maintenance)]
        [InlineData(null, null)]
        public void SendDataAsync_UploadsWithProgressAndReadsServiceStatus(string header, MelviNorServiceStatus? expected)
        {
            // 25000 'x' characters are 25000 UTF-8 bytes, so the server answers "got 25000".
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 25000));
            respond = (ctx, body) => Send(ctx, 200, Encoding.UTF8.GetBytes("got " + body.Length), header);
            var progress = new List<ApiUploadProgressChangedEventArgs>();
            var done = new TaskCompletionSource<NFDataCompletedEventArgs>();

            new WebClientEx(null, null).SendDataAsync(args => done.SetResult(args), new Uri(baseUrl + "data"), "POST", data,
                (s, e) => progress.Add(e));

            var result = Wait(done);
            Assert.Null(result.Error);
            Assert.Equal("got 25000", Encoding.UTF8.GetString(result.Result));
            Assert.Equal(expected, result.ServiceStatus);
            Assert.Equal(data, requestBodies.Single());
            // The last progress report covers the whole body: 25000 bytes and 100 percent.
            Assert.Equal(25000, progress.Last().BytesSent);
            Assert.Equal(100, progress.Last().ProgressPercentage);
        }

        [Fact]
        public void PostMultipartFormData_SendsFormFieldsAndTheFileWithItsLength()
        {
            string path = Path.Combine(Path.GetTempPath(), "upload-test.bin");
            File.WriteAllText(path, "file-content-" + new string('z', 30000));
            respond = (ctx, body) => Send(ctx, 200, Encoding.UTF8.GetBytes("{}"));
            var progress = new List<ApiUploadProgressChangedEventArgs>();
            var done = new TaskCompletionSource<NFDataCompletedEventArgs>();

            new WebClientEx(null, null).PostMultipartFormData(args => done.SetResult(args), baseUrl + "upload", "BOUNDARY", "POST", path,
                new Dictionary<string, string> { { "meetingId", "m1" } }, (s, e) => progress.Add(e));

            Assert.Null(Wait(done).Error);
            string sent = Encoding.UTF8.GetString(requestBodies.Single());
            // Each form field is sent as its own part: the name, a blank line, then the value.
            Assert.Contains("name=\"meetingId\"\r\n\r\nm1", sent);
            Assert.Contains("name=\"fileData\"; filename=\"upload-test.bin\"", sent);
            Assert.EndsWith("file-content-" + new string('z', 30000) + "\r\n--BOUNDARY\r\n", sent);
            // BytesSent counts the whole multipart body, including boundaries and part headers,
            // not only the 30013 bytes of file content.
            Assert.Equal(requestBodies.Single().Length, progress.Last().BytesSent);
            File.Delete(path);
        }

        [Fact]
        public void SendDataAsync_ReportsAnHttpErrorAsWebException()
        {
            respond = (ctx, body) => Send(ctx, 404, new byte[0]);
            var done = new TaskCompletionSource<NFDataCompletedEventArgs>();

            new WebClientEx(null, null).GetDataAsync(args => done.SetResult(args), baseUrl + "missing");

            var error = Assert.IsType<WebException>(Wait(done).Error);
            // The HTTP status is read from the HttpWebResponse carried by the exception.
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
        }

        [Fact]
        public void GetDataAsync_ReadsAnAnswerWithoutContentLength()
        {
            respond = (ctx, body) =>
            {
                byte[] answer = Encoding.UTF8.GetBytes("chunked");
                // Chunked transfer encoding means the answer has no Content-Length header.
                ctx.Response.SendChunked = true;
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            };
            var done = new TaskCompletionSource<NFDataCompletedEventArgs>();

            new WebClientEx(null, null).GetDataAsync(args => done.SetResult(args), baseUrl + "chunked");

            var result = Wait(done);
            Assert.Null(result.Error);
            Assert.Equal("chunked", Encoding.UTF8.GetString(result.Result));
        }

        /// <summary>
        /// With one rejection, the credential callback is asked once (tryCount 0) and the retry
        /// succeeds. With ten rejections, it is asked three times (tryCount 0, 1 and 2), and then
        /// the call completes with an error even though more tries would still be rejected.
        /// </summary>
        [Theory]
        [InlineData(1, true, 1)]
        [InlineData(10, false, 3)]
        public void SendDataAsync_AsksForProxyCredentialsOnA407AndRetries(int rejections, bool succeeds, int asked)
        {
            int requests = 0;
            respond = (ctx, body) =>
            {
                // Only the first rejections requests get a 407 with an NTLM Proxy-Authenticate
                // header; every later request gets 200.
                if (Interlocked.Increment(ref requests) <= rejections)
                {
                    ctx.Response.Headers["Proxy-Authenticate"] = "NTLM";
                    Send(ctx, 407, new byte[0]);
                }
                else
                    Send(ctx, 200, Encoding.UTF8.GetBytes("ok"));
            };
            var tries = new List<int>();
            var done = new TaskCompletionSource<NFDataCompletedEventArgs>();
            // The callback records only tryCount and returns the same credential every time;
            // Enumerable.Range(0, asked) gives the expected sequence, e.g. 0, 1, 2 when asked is
            // 3.
            var client = new WebClientEx(null, (old, autoDomain, negotiate, tryCount) =>
            {
                tries.Add(tryCount);
                return new NetworkCredential("user", "pass");
            });

            client.SendDataAsync(args => done.SetResult(args), new Uri(baseUrl + "p"), "POST", new byte[] { 1 }, null);

            var result = Wait(done);
            Assert.Equal(succeeds, result.Error == null);
            Assert.Equal(Enumerable.Range(0, asked), tries);
        }
    }
}
