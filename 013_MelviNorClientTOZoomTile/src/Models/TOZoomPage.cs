/*
 * Holds one page's identity, cache folder and zoom levels, and builds its tile tree starting from
 * the lowest-numbered level. GenerateTiles creates the root tile at (0, 0). CreateUpperTile then
 * recurses one level at a time into every tile that CreateUpperTiles returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;
using System.Net;

namespace MelviNor.Client.TOZoomTile.Models
{
    internal class TOZoomPage
    {
        private readonly IEnumerable<TOZoomLevel> _levels;
        private readonly string _pageSource;

        public int PageNo { get; private set; }
        public string PageId { get; private set; }
        public Size ImageSize { get; private set; }
        public string CachePagePath { get; private set; }
        public string EncryptionKey { get; private set; }
        public int MinZoomLevel { get; private set; }

        public TOZoomPage( string collectionPath, int pageNo, string pageSorce, string encryptionKey, Size imageSize, IEnumerable<TOZoomLevel> dzLevels )
        {
            PageNo = pageNo;
            ImageSize = imageSize;
            _pageSource = pageSorce;
            // The page id is the text after the last '/' of the source;
            // TileCacheManager.GetPageSizeList later parses it as a GUID.
            PageId = pageSorce.Split( '/' ).Last();
            CachePagePath = collectionPath + "\\" + PageId;
            EncryptionKey = encryptionKey;

            // The levels are materialized once, so later lookups do not re-enumerate the source.
            // An empty sequence makes Min throw.
            var levels = ( dzLevels as IList<TOZoomLevel> ) ?? dzLevels.ToList();
            _levels = levels;

            MinZoomLevel = levels.Min( l => l.Level );
        }

        /// <summary>
        /// 取得目前對應的TOZoomTile，初始的Tile為Viewport=2的Tile，並且生成上層的Tiles
        /// </summary>
        /// <param name="tileSource"></param>
        /// <returns></returns>
        public TOZoomTile GenerateTiles( TOZoomTileSource tileSource, ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials )
        {
            var minLevel = _levels.FirstOrDefault( l => l.Level == MinZoomLevel );
            if ( minLevel == null )
            {
                throw new ArgumentException();
            }

            var tile = new TOZoomTile( minLevel, this, 0, 0, _pageSource, tileSource, proxyCredentials, getProxyCredentials );
            CreateUpperTile( tile, _levels );
            return tile;
        }

        /// <summary>
        /// 從已生成的Tile往上生成Tiles，代表更大程度的縮小。
        /// </summary>
        /// <param name="tile"></param>
        /// <param name="levels"></param>
        /// <returns></returns>
        private void CreateUpperTile( TOZoomTile tile, IEnumerable<TOZoomLevel> levels )
        {
            // Recursion stops when no level numbered one higher exists, so a level after a gap in
            // the numbering is never reached.
            var nextLevel = levels.FirstOrDefault( l => l.Level == tile.Level + 1 );
            if ( nextLevel == null )
            {
                return;
            }
            foreach ( var l in tile.CreateUpperTiles( nextLevel ) )
            {
                CreateUpperTile( l, levels );
            }
        }
    }
}
