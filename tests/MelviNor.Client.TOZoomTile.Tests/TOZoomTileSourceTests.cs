using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.TOZoomTile.Models;
using Xunit;

namespace MelviNor.Client.TOZoomTile.Tests
{
    /// <summary>
    /// A theory whose code loads WPF types (the tiles are the canvas's ITileHost, whose image is a
    /// WPF Image). Mono has no WPF, so it is skipped there and runs on Windows.
    /// </summary>
    sealed class WpfTheoryAttribute : TheoryAttribute
    {
        public WpfTheoryAttribute()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                Skip = "WPF's assemblies do not load under Mono";
            }
        }
    }

    [Collection("TileCache")]
    public class TOZoomTileSourceTests
    {
        /// <summary>
        /// A 2048 x 2048 page with levels of 1 x 1, 2 x 2 and 4 x 4 tiles. With threshold 0.1 level 1
        /// is shown for scales 0.1375 to 0.275 and level 2 above (divided by the screen's DPI rate),
        /// the root tile always; the view is the top-left 600 x 600 image pixels.
        /// </summary>
        [WpfTheory]
        [InlineData(1.0, "0:0,0 2:0,0 2:1,0 2:0,1 2:1,1")]
        [InlineData(0.15, "0:0,0 1:0,0")]
        public async Task PagePicksTheLevelOfTheScaleAndTheVisibleTiles(double scale, string expected)
        {
            var page = Guid.NewGuid();
            var xml = "<Collection>"
                + $"<Page Width=\"2048\" Height=\"2048\" Source=\"http://127.0.0.1:1/pages/{page}\">"
                + "<Level TileSize=\"256\" Viewport=\"8\" /><Level TileSize=\"256\" Viewport=\"4\" /><Level TileSize=\"256\" Viewport=\"2\" />"
                + "</Page></Collection>";
            using (var server = new TileServer())
            {
                var uri = server.Add("/api/files/" + Guid.NewGuid() + "/collection.xml", Encoding.UTF8.GetBytes(xml));
                Assert.NotNull(TestCache.Manager); // the cache root is set before the source first uses the manager
                var source = new TOZoomTileSource(uri, page.ToString(), 1, null);

                await source.Initialize();
                var tiles = source.GetPrepareDisplayTiles(new[] { new Rect(0, 0, 600, 600) }, scale, 80, 0).Cast<Models.TOZoomTile>();

                Assert.Equal(new Size(2048, 2048), source.ImageSize);
                Assert.Equal(expected, string.Join(" ", tiles.Select(t => $"{t.Level}:{t.X},{t.Y}")));
            }
        }
    }
}
