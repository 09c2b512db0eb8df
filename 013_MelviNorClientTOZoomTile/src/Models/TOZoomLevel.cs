/*
 * Describes one zoom level of a page: its tile size, viewport factor and the display scale range
 * in which it applies. It also creates tiles inside the page's grid for that level.
 * TOZoomCollection calls one of the two threshold methods after all levels of a page exist.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using log4net;
using System.Net;

namespace MelviNor.Client.TOZoomTile.Models
{
    internal class TOZoomLevel
    {
        private double threshold = 0.1;
        private Size _imageSize;
        private ICredentials ProxyCredentials;

        private Func<ICredentials, bool, bool, int, ICredentials> GetProxyCredentials;


        public int Level { get; private set; }
        public int TileSize { get; private set; }
        public double TileViewport { get; private set; }

        public double ScaleDownThreshold { get; private set; }
        public double ScaleUpThreshold { get; private set; }
        public TileLevelStatus TileGenerateStatus { get; set; }

        public TOZoomLevel(int level, int tileSize, int tileViewport, Size imageSize, double tileLoadThreshold, ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials)
        {
            Level = level;
            TileSize = tileSize;
            TileViewport = tileViewport;
            threshold = tileLoadThreshold;
            _imageSize = imageSize;
            ScaleDownThreshold = 0d;
            ScaleUpThreshold = 100d;
            TileGenerateStatus = TileLevelStatus.Unknown;

            ProxyCredentials = proxyCredentials;
            GetProxyCredentials = getProxyCredentials;
        }

        // calc ZoomTile Display threshold
        public void CalcScaleThreshold( double bottomScale, double topScale )
        {
            var dScaleTop = TileViewport / topScale;
            var dScaleBottom = TileViewport / bottomScale;

            // Both thresholds blend linearly between 1 and a neighbour ratio by the factor t: up =
            // 1 + t(ratioTop - 1) and down = ratioBottom + t(1 - ratioBottom), each then divided
            // by the DPI rate. Example with viewport 4, neighbours 2 and 8, t of 0.1 and a rate of
            // 1: ratioTop 0.5 gives 0.95 and ratioBottom 2 gives 1.9. With int.MinValue below, the
            // bottom ratio is nearly zero and down comes to about t.
            ScaleUpThreshold = ( ( dScaleTop - 1 ) * threshold + 1 ) / TOZoomCanvas.TOZoomHelper.DpiScaleRate;
            ScaleDownThreshold = ( ( 1 - dScaleBottom ) * threshold + dScaleBottom ) / TOZoomCanvas.TOZoomHelper.DpiScaleRate;
        }

        // for bottom zoomtile setting
        public void CalcBottomScaleThreashold( double bottomScale )
        {
            // last-1 layer scale down threshold
            var dScaleBottom = TileViewport / bottomScale;
            ScaleDownThreshold = ( ( 1 - dScaleBottom ) * threshold + dScaleBottom ) / TOZoomCanvas.TOZoomHelper.DpiScaleRate;
            // The last level keeps the same fixed upper bound that the constructor sets.
            ScaleUpThreshold = 100;
        }

        public TOZoomTile CreateTile( TOZoomPage page, int x, int y, string pageSource, TOZoomTileSource tileSource )
        {
            // Each tile covers TileSize times TileViewport image pixels per side. Width 5000 with
            // tile size 256 and viewport 4 gives 1024 per tile and 5 columns, so any x of 5 or
            // more returns null.
            var currentTileScale = TileSize * TileViewport;
            var columnTileCount = ( int )Math.Ceiling( _imageSize.Width / currentTileScale );
            var rowTileCount = ( int )Math.Ceiling( _imageSize.Height / currentTileScale );

            if ( x >= columnTileCount )
            {
                return null;
            }
            if ( y >= rowTileCount )
            {
                return null;
            }

            return new TOZoomTile( this, page, x, y, pageSource, tileSource, ProxyCredentials, GetProxyCredentials );
        }
    }
}
