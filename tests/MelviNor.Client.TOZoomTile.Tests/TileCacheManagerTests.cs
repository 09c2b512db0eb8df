using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.TOZoomTile.Models;
using Xunit;

namespace MelviNor.Client.TOZoomTile.Tests
{
    /// <summary>
    /// Tests share the static TestCache.Manager, so this collection keeps them from running in
    /// parallel.
    /// </summary>
    [Collection("TileCache")]
    public class TileCacheManagerTests
    {
        [Fact]
        public void OneCacheItemPerSource()
        {
            var manager = TestCache.Manager;
            var folder = TestCache.NewFolder();

            var item = manager.GetCacheItem("http://127.0.0.1:1/pages/a/0/0_0", Path.Combine(folder, "a"), null);

            // Items are keyed by source URL only. A second call with another path gets the first
            // item.
            Assert.Same(item, manager.GetCacheItem("http://127.0.0.1:1/pages/a/0/0_0", Path.Combine(folder, "b"), null));
            Assert.NotSame(item, manager.GetCacheItem("http://127.0.0.1:1/pages/a/0/1_0", Path.Combine(folder, "a"), null));
        }

        [Fact]
        public async Task PrecacheFetchesEveryUncachedTileThenCallsBack()
        {
            var manager = TestCache.Manager;
            // Items left from earlier tests are cleared first, so only this test's tiles are
            // pending.
            await manager.ClearCache();
            var folder = TestCache.NewFolder();
            using (var server = new TileServer())
            using (var done = new ManualResetEventSlim())
            {
                var first = manager.GetCacheItem(server.Add("/pages/p/0/0_0", new byte[] { 1, 2 }), Path.Combine(folder, "0_0_0"), null);
                var second = manager.GetCacheItem(server.Add("/pages/p/1/0_0", new byte[] { 3 }), Path.Combine(folder, "1_0_0"), null);

                // done.Set is called once after the precache pass ends.
                manager.StartPrecache(done.Set);

                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
                Assert.True(first.IsCached && second.IsCached);
                Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(folder, "0_0_0")));
                Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(Path.Combine(folder, "1_0_0")));
            }
        }

        [Fact]
        public async Task PrecachePassesOverATileThatFailsThenCallsBack()
        {
            var manager = TestCache.Manager;
            await manager.ClearCache();
            var folder = TestCache.NewFolder();
            using (var server = new TileServer())
            using (var done = new ManualResetEventSlim())
            {
                // This tile's download fails. The pass goes on to the next tile and still calls
                // back.
                var missing = manager.GetCacheItem(server.Add("/pages/q/0/0_0", null), Path.Combine(folder, "0_0_0"), null);
                var present = manager.GetCacheItem(server.Add("/pages/q/1/0_0", new byte[] { 3 }), Path.Combine(folder, "1_0_0"), null);

                manager.StartPrecache(done.Set);

                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
                Assert.False(missing.IsCached);
                Assert.True(present.IsCached);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ClearCacheDropsItemsAndFoldersUnlessKept(bool noDeleteCacheZoomTile)
        {
            var manager = TestCache.Manager;
            var folder = TestCache.NewFolder();
            File.WriteAllBytes(Path.Combine(folder, "0_0_0"), new byte[] { 1 });
            var item = manager.GetCacheItem("http://127.0.0.1:1/pages/c/0/0_0", Path.Combine(folder, "0_0_0"), null);

            // The flag is static, so the finally block puts it back to false for later tests.
            TileCacheManager.NoDeleteCacheZoomTile = noDeleteCacheZoomTile;
            try
            {
                await manager.ClearCache();
            }
            finally
            {
                TileCacheManager.NoDeleteCacheZoomTile = false;
            }

            // With the flag set, both folder and item survive. Without it, both are dropped and a
            // new item is created.
            Assert.Equal(noDeleteCacheZoomTile, Directory.Exists(folder));
            Assert.Equal(noDeleteCacheZoomTile, ReferenceEquals(item, manager.GetCacheItem("http://127.0.0.1:1/pages/c/0/0_0", Path.Combine(folder, "0_0_0"), null)));
        }

        [Fact]
        public async Task PageSizesComeFromTheCollectionOfTheUri()
        {
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            // Sizes are keyed by the Guid that ends each page's Source.
            var xml = "<Collection>"
                + $"<Page Width=\"1000\" Height=\"800\" Source=\"http://127.0.0.1:1/pages/{first}\" EncryptionKey=\"\"><Level TileSize=\"256\" Viewport=\"4\" /></Page>"
                + $"<Page Width=\"600\" Height=\"400\" Source=\"http://127.0.0.1:1/pages/{second}\"><Level TileSize=\"256\" Viewport=\"2\" /></Page>"
                + "</Collection>";
            using (var server = new TileServer())
            {
                var uri = new Uri(server.Add("/api/files/" + Guid.NewGuid() + "/collection.xml", Encoding.UTF8.GetBytes(xml)));

                var sizes = await TestCache.Manager.GetPageSizeList(uri);

                Assert.Equal(2, sizes.Count);
                Assert.Equal(new Size(1000, 800), sizes[first]);
                Assert.Equal(new Size(600, 400), sizes[second]);
            }
        }
    }
}
