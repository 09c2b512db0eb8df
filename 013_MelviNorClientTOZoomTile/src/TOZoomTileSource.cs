namespace MelviNor.Client.TOZoomTile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using log4net;
    using MelviNor.Client.RestApiClient;
    using MelviNor.Client.TOZoomTile.Models;
    using TOZoomCanvas;

    /// <summary>
    /// The tiles of one page of a deep-zoom collection, for TOZoomCanvas. Source is the collection
    /// URI and PageNo the page's number in it; Initialize builds the page's tile tree through
    /// TileCacheManager. A level is shown while scale * TileViewport lies between its
    /// ScaleDownThreshold and ScaleUpThreshold, and the root tile is always shown beneath.
    /// </summary>
    public class TOZoomTileSource : ITileSource
    {
        private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        private readonly string _pageId;
        private readonly IAPIService _apiService;
        private TOZoomTile _rootTile;
        private List<TOZoomTile> _tiles = new List<TOZoomTile>();
        private double _scale;

        public string Source { get; private set; }
        public int PageNo { get; private set; }
        public Size ImageSize { get; private set; }

        public TOZoomTileSource( string source, string pageId, int pageNo, IAPIService apiService )
        {
            Source = source;
            _pageId = pageId;
            PageNo = pageNo;
            _apiService = apiService;
            ImageSize = Size.Empty;
        }

        public async Task<ITileHost> Initialize()
        {
            var rootTile = await TileCacheManager.Instance.GetRootTile( this );
            if ( rootTile == null )
            {
                throw new InvalidOperationException( string.Format( "Page {0} is not in {1}", PageNo, Source ) );
            }

            var tiles = new List<TOZoomTile>();
            AddTiles( rootTile, tiles );
            _rootTile = rootTile;
            _tiles = tiles;
            ImageSize = rootTile.Page.ImageSize;
            return rootTile;
        }

        private static void AddTiles( TOZoomTile tile, List<TOZoomTile> tiles )
        {
            tiles.Add( tile );
            foreach ( var upperTile in tile.UpperTiles )
            {
                AddTiles( upperTile, tiles );
            }
        }

        /// <summary>
        /// Visible tiles that are not in use yet, at most maxDrawTileCount of them. Each rectangle
        /// is widened by displayPaddingThreshold times its size on every side, so tiles next to the
        /// view are fetched before they scroll in.
        /// </summary>
        public IEnumerable<ITileHost> GetPrepareDisplayTiles( IEnumerable<Rect> visibleRectList, double scale, int maxDrawTileCount, double displayPaddingThreshold )
        {
            _scale = scale;
            return _tiles.Where( t => !t.IsUse && IsDisplayed( t, visibleRectList, scale, displayPaddingThreshold ) )
                .Take( maxDrawTileCount )
                .ToList<ITileHost>();
        }

        public IEnumerable<ITileHost> GetPrepareHideTiles( IEnumerable<Rect> visibleRectList, double scale, double displayPaddingThreshold )
        {
            return _tiles.Where( t => t.IsUse && !IsDisplayed( t, visibleRectList, scale, displayPaddingThreshold ) )
                .ToList<ITileHost>();
        }

        /// <summary>
        /// Hidden tiles keep their images while their level is still the one shown, so panning
        /// back draws them without a fetch; those of other levels are released.
        /// </summary>
        public IEnumerable<ITileHost> GetPrepareClearTiles()
        {
            return _tiles.Where( t => t.IsDeleteCandidate && !IsLevelShown( t.ZoomLevel, _scale ) )
                .ToList<ITileHost>();
        }

        public bool IsTileLoading()
        {
            return _tiles.Any( t => t.IsFetching );
        }

        public void DisposeTile()
        {
            foreach ( var tile in _tiles )
            {
                tile.Dispose();
            }
            _tiles = new List<TOZoomTile>();
            _rootTile = null;
        }

        private bool IsDisplayed( TOZoomTile tile, IEnumerable<Rect> visibleRectList, double scale, double displayPaddingThreshold )
        {
            if ( tile == _rootTile )
            {
                return true;
            }
            if ( !IsLevelShown( tile.ZoomLevel, scale ) )
            {
                return false;
            }
            var bounds = tile.Bounds;
            return visibleRectList.Any( r =>
            {
                r.Inflate( r.Width * displayPaddingThreshold, r.Height * displayPaddingThreshold );
                return r.IntersectsWith( bounds );
            } );
        }

        private static bool IsLevelShown( TOZoomLevel level, double scale )
        {
            var levelScale = scale * level.TileViewport;
            return level.ScaleDownThreshold <= levelScale && levelScale < level.ScaleUpThreshold;
        }

        /// <summary>
        /// Asks the server how far the level's tiles are generated and keeps the answer in the
        /// level. The file id is the collection name, the fourth segment of Source, as
        /// TOZoomCollection reads it. A failed query leaves the status as it was.
        /// </summary>
        internal async Task<TileLevelStatus> GetLevelStatus( TOZoomLevel level )
        {
            try
            {
                var fileId = new Uri( Source ).Segments[ 3 ].Split( '/' ).First();
                var meta = await _apiService.GetDzPagePerLevelStatus( fileId, _pageId, level.Level );
                TileLevelStatus status;
                level.TileGenerateStatus = Enum.TryParse( meta.Status, true, out status ) ? status : TileLevelStatus.Unknown;
            }
            catch ( Exception ex )
            {
                log.Warn( "GetLevelStatus failed", ex );
            }
            return level.TileGenerateStatus;
        }
    }
}
