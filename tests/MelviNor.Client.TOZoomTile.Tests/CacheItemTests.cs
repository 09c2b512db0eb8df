using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.TOZoomTile.Helper;
using MelviNor.Client.TOZoomTile.Models;
using Xunit;

namespace MelviNor.Client.TOZoomTile.Tests
{
    /// <summary>
    /// The collection runs these one at a time with TileCacheManagerTests, since both use
    /// TestCache.
    /// </summary>
    [Collection("TileCache")]
    public class CacheItemTests
    {
        private static readonly byte[] Plain = Encoding.ASCII.GetBytes("PNG tile bytes of level 2, column 1, row 0");
        /// <summary>
        /// This is the same Base64 string the tests hand to CacheItem and ToDecrypt. The server
        /// encrypts with these bytes.
        /// </summary>
        private static readonly byte[] Key = Convert.FromBase64String("AAECAwQFBgcICQoLDA0ODw==");

        private static async Task<string> PrecacheTile(string key)
        {
            using (var server = new TileServer())
            {
                // The tile is served encrypted, and the cached file keeps those bytes. Decryption
                // happens on read.
                var url = server.Add("/pages/p1/2/1_0", TileServer.Encrypt(Plain, Key));
                var path = Path.Combine(TestCache.NewFolder(), "2_1_0");
                var item = new CacheItem(url, path, key, null, null);
                await item.Precache(CancellationToken.None);
                Assert.True(item.IsCached);
                return path;
            }
        }

        private static byte[] ReadAll(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        [Fact]
        public async Task PrecachedFileKeepsTheServedBytesAndDecryptsToTheTile()
        {
            var path = await PrecacheTile("AAECAwQFBgcICQoLDA0ODw==");

            using (var file = File.OpenRead(path))
            {
                Assert.Equal(Plain, ReadAll(file.ToDecrypt("AAECAwQFBgcICQoLDA0ODw==")));
            }
            // The cache file must not hold the plain tile.
            Assert.NotEqual(Plain, File.ReadAllBytes(path));
        }

        [Fact]
        public void WithoutKeyTheStreamIsPlainImageData()
        {
            var stream = new MemoryStream(Plain);

            // With no key, ToDecrypt hands back the same stream at position 0.
            Assert.Same(stream, stream.ToDecrypt(null));
            Assert.Equal(0, stream.Position);
        }
    }
}
