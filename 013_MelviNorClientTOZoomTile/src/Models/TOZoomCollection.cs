/*
 * Reads a collection description XML from a URI and builds one TOZoomPage per child element, each
 * with its zoom levels and their display thresholds. The constructor only derives the name and
 * cache path; LoadCollection must be awaited before Pages holds anything. The proxy settings and
 * the threshold factor are handed unchanged to every level.
 */
using System.Windows;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Net;

namespace MelviNor.Client.TOZoomTile.Models
{
    internal class TOZoomCollection
    {
        private readonly Uri _targetUri;
        private double _tileLoadThreshold;
        private readonly string _collectionName;
        private ICredentials ProxyCredentials;

        private Func<ICredentials, bool, bool, int, ICredentials> GetProxyCredentials;


        internal List<TOZoomPage> Pages { get; private set; }

        public override string ToString()
        {
            return string.Format( "[DZInfo] Name:{0}", _collectionName );
        }

        public string CollectionPath { get; private set; }

        public TOZoomCollection(Uri uri, string cachePath, double tileLoadThreshold, ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials)
        {
            Pages = new List<TOZoomPage>();
            // The fourth path segment gives the name: for a path /a/b/c/d.xml the segments are
            // "/", "a/", "b/" and "c/", so the name is "c". A URI with fewer segments throws here.
            _collectionName = uri.Segments[3].Split('/').First();
            _targetUri = uri;
            _tileLoadThreshold = tileLoadThreshold;

            ProxyCredentials = proxyCredentials;
            GetProxyCredentials = getProxyCredentials;

            // The tile files of this collection's pages live under cachePath\name.
            CollectionPath = cachePath + "\\" + _collectionName;
        }

        public async Task<bool> LoadCollection()
        {
            var uri = _targetUri;
            // XElement.Load fetches and parses synchronously, so it runs on a pool thread.
            var task = Task.Factory.StartNew( () =>
            {
                var t = XElement.Load( uri.ToString() );
                return t;
            } );

            var elements = ( await task ).Elements();

            var pageNo = 1;
            foreach ( var p in elements )
            {
                // The explicit int casts throw when Width, Height, TileSize or Viewport is
                // missing. The string casts give null instead, and a null EncryptionKey means the
                // tiles are used without decryption.
                var width = ( int )p.Attribute( "Width" );
                var height = ( int )p.Attribute( "Height" );
                var src = ( string )p.Attribute( "Source" );
                var key = ( string )p.Attribute( "EncryptionKey" );

                var zoomLevel = new List<TOZoomLevel>();
                var levels = p.Elements( "Level" );

                // Levels are numbered from 0 in document order, not by any attribute.
                var level = 0;
                foreach ( var l in levels )
                {
                    var tileSize = ( int )l.Attribute( "TileSize" );
                    var viewport = ( int )l.Attribute( "Viewport" );
                    zoomLevel.Add( new TOZoomLevel( level, tileSize, viewport, new Size( width, height ), _tileLoadThreshold, ProxyCredentials, GetProxyCredentials ) );
                    level++;
                }

                // Each level's thresholds use its neighbours' viewports. The first level gets
                // int.MinValue below and the next level above, the last level only its
                // predecessor, and middle levels both. With a single level nothing is computed,
                // and the defaults of 0 and 100 stay.
                for ( var i = 0; i < zoomLevel.Count; i++ )
                {
                    if ( i == 0 )
                    {
                        if ( zoomLevel.Count > 1 )
                        {
                            zoomLevel[ 0 ].CalcScaleThreshold( int.MinValue, zoomLevel[ i + 1 ].TileViewport );
                        }
                    }
                    else if ( i == zoomLevel.Count - 1 )
                    {
                        zoomLevel[ i ].CalcBottomScaleThreashold( zoomLevel[ i - 1 ].TileViewport );
                    }
                    else
                    {
                        zoomLevel[ i ].CalcScaleThreshold( zoomLevel[ i - 1 ].TileViewport, zoomLevel[ i + 1 ].TileViewport );
                    }
                }

                var page = new TOZoomPage( CollectionPath, pageNo, src, key, new Size( width, height ), zoomLevel );
                Pages.Add( page );
                // Page numbers start at 1 in document order.
                pageNo++;
            }

            return true;
        }
    }
}
