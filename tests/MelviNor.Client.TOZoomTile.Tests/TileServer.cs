/*
 * Tile tests use these helpers: TileServer answers HTTP GETs from an in-memory path-to-bytes table
 * on a background loop, Encrypt builds payloads in the server's tile file format, and TestCache
 * creates a temporary cache folder once and sets it as the cache root before
 * TileCacheManager.Instance is first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MelviNor.Client.TOZoomTile.Models;

namespace MelviNor.Client.TOZoomTile.Tests
{
    /// <summary>
    /// Serves fixed bytes by path on 127.0.0.1 at a free port; any other path gets 404.
    /// </summary>
    sealed class TileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly string root;

        public TileServer()
        {
            // A listener on port 0 gets a free port from the OS; its number is read and the probe
            // stopped so HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add(root + "/");
            listener.Start();
            // Serve runs unawaited on the thread pool until Dispose closes the listener.
            Task.Run(Serve);
        }

        public string Add(string path, byte[] body)
        {
            // Serve reads the table on another thread, so both sides lock it.
            lock (files)
            {
                files[path] = body;
            }
            return root + path;
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once the listener is closed, which ends the loop.
                    return;
                }
                byte[] body;
                lock (files)
                {
                    // AbsolutePath leaves out any query string, so it must match the key exactly;
                    // a miss leaves body null.
                    files.TryGetValue(context.Request.Url.AbsolutePath, out body);
                }
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// A tile file as the server sends it: a 16-byte IV, then AES-128-CBC with PKCS7 padding.
        /// </summary>
        public static byte[] Encrypt(byte[] plain, byte[] key)
        {
            using (var aes = Aes.Create())
            using (var output = new MemoryStream())
            {
                aes.Key = key;
                // Each call gets a new random IV, written first so a reader can take the leading
                // 16 bytes as the IV.
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    crypto.Write(plain, 0, plain.Length);
                }
                // Disposing the CryptoStream writes the final padded block; ToArray still works on
                // the closed MemoryStream.
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// TileCacheManager is one instance per process and takes its root when first used, so every
    /// test reaches it through here, in the "TileCache" collection, which runs one test at a time.
    /// </summary>
    static class TestCache
    {
        public static readonly string Root = CreateRoot();

        private static string CreateRoot()
        {
            var root = Path.Combine(Path.GetTempPath(), "TOZoomTile.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(root);
            TileCacheManager.MelviNorCacheRoot = root;
            return root;
        }

        public static TileCacheManager Manager
        {
            // Reading Root runs the static initialiser, so the cache root is set before Instance
            // is created.
            get { return Root == null ? null : TileCacheManager.Instance; }
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Root, Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
