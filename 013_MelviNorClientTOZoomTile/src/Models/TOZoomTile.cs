using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TOZoomCanvas;

namespace MelviNor.Client.TOZoomTile.Models
{
    /// <summary>
    /// One tile of a page: column X and row Y of a zoom level, covering TileSize * TileViewport
    /// image pixels. Its state (TileNone, TileFetching, TileDisplay, TileDeleteCandidate, TileError)
    /// decides what DrawTile, HideTile and ClearTile do. The tiles of the next level that lie in
    /// this tile are its UpperTiles, so the root tile holds the whole tree of a page.
    /// </summary>
    internal class TOZoomTile : ITileHost
    {
        private readonly string _pageSource;
        private readonly CacheItem _cacheItem;
        private TileStateBase _state;
        private Image _image;

        public TOZoomLevel ZoomLevel { get; private set; }
        public TOZoomPage Page { get; private set; }
        public TOZoomTileSource TileSource { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public List<TOZoomTile> UpperTiles { get; private set; }

        public int Level { get { return ZoomLevel.Level; } }

        public bool IsUse { get { return _state.IsUse; } }
        public bool IsDeleteCandidate { get { return _state.IsDeleteCandidate; } }
        public bool IsFetching { get { return _state is TileFetching; } }

        /// <summary>
        /// The tile's area in image pixels, cut at the right and bottom edges of the page.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                var scale = ZoomLevel.TileSize * ZoomLevel.TileViewport;
                var left = X * scale;
                var top = Y * scale;
                return new Rect( left, top, Math.Min( scale, Page.ImageSize.Width - left ), Math.Min( scale, Page.ImageSize.Height - top ) );
            }
        }

        /// <summary>
        /// The tile's image is {pageSource}/{level}/{x}_{y}, cached as {level}_{x}_{y} in the page
        /// folder. The CacheItem is taken from TileCacheManager, which gives it the manager's proxy
        /// credentials (the same ones passed here), and registering it lets StartPrecache fetch
        /// every tile of a generated tree.
        /// </summary>
        public TOZoomTile( TOZoomLevel level, TOZoomPage page, int x, int y, string pageSource, TOZoomTileSource tileSource, ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials )
        {
            ZoomLevel = level;
            Page = page;
            X = x;
            Y = y;
            _pageSource = pageSource;
            TileSource = tileSource;
            UpperTiles = new List<TOZoomTile>();

            var source = string.Format( "{0}/{1}/{2}_{3}", pageSource, level.Level, x, y );
            var cachePath = page.CachePagePath + "\\" + string.Format( "{0}_{1}_{2}", level.Level, x, y );
            _cacheItem = TileCacheManager.Instance.GetCacheItem( source, cachePath, page.EncryptionKey );

            _state = new TileNone( this );
        }

        /// <summary>
        /// Creates the tiles of nextLevel that lie in this tile. A next-level tile belongs to the
        /// tile that holds its top-left corner, so each is created once. Example: viewports 4 and
        /// 2 with one TileSize give tile 1,0 the next-level tiles 2..3 by 0..1.
        /// </summary>
        public IEnumerable<TOZoomTile> CreateUpperTiles( TOZoomLevel nextLevel )
        {
            var ratio = ( ZoomLevel.TileSize * ZoomLevel.TileViewport ) / ( nextLevel.TileSize * nextLevel.TileViewport );
            for ( var y = ( int )Math.Ceiling( Y * ratio ); y < Math.Ceiling( ( Y + 1 ) * ratio ); y++ )
            {
                for ( var x = ( int )Math.Ceiling( X * ratio ); x < Math.Ceiling( ( X + 1 ) * ratio ); x++ )
                {
                    var tile = nextLevel.CreateTile( Page, x, y, _pageSource, TileSource );
                    if ( tile != null )
                    {
                        UpperTiles.Add( tile );
                    }
                }
            }
            return UpperTiles;
        }

        public void OnTileStateChanged( Func<TileStateBase> createState )
        {
            _state = createState();
        }

        public Task<BitmapSource> GetTileData( CancellationToken ct )
        {
            return _cacheItem.GetTileData( ct );
        }

        public Task<TileLevelStatus> GetLevelStatus()
        {
            return TileSource.GetLevelStatus( ZoomLevel );
        }

        public void SetImageData( BitmapSource image )
        {
            GetVisualTile().Source = image;
        }

        public void ClearSource()
        {
            if ( _image != null )
            {
                _image.Source = null;
            }
        }

        public void DrawTile()
        {
            _state.Draw();
        }

        public void HideTile()
        {
            _state.Hide();
        }

        public void ClearTile()
        {
            _state.Clear();
        }

        public void Dispose()
        {
            _state.Dispose();
        }

        /// <summary>
        /// The image is made on first use, on the canvas's thread, and placed at the tile's bounds
        /// in image pixels.
        /// </summary>
        public Image GetVisualTile()
        {
            if ( _image == null )
            {
                var bounds = Bounds;
                _image = new Image { Width = bounds.Width, Height = bounds.Height, Stretch = Stretch.Fill };
                Canvas.SetLeft( _image, bounds.X );
                Canvas.SetTop( _image, bounds.Y );
            }
            return _image;
        }
    }
}
