/*
 * Process-wide holder of the tile cache. It picks a cache folder under a configurable root, loads
 * and keeps one collection per URI, and hands out one CacheItem per tile source. It can also
 * delete old cache folders and prefetch every uncached item in the background. MelviNorCacheRoot
 * and NoDeleteCacheZoomTile must be set before Instance is first read, because the constructor
 * uses them to choose the folder.
 */
namespace MelviNor.Client.TOZoomTile.Models
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// 负责处理TileCache相关的业务逻辑
    /// </summary>
    public sealed class TileCacheManager
    {
		private readonly Dictionary<Uri, TOZoomCollection> _deepZoomInfo;
        private readonly string _tempPath;
		private readonly object _dzInfoLockObject = new object();
        private readonly ConcurrentDictionary<string, CacheItem> _cacheManager = new ConcurrentDictionary<string, CacheItem>();
        private static TileCacheManager instance = null;

        private TileCacheManager()
        {
            // With NoDeleteCacheZoomTile set, the folder is named by the empty GUID, so every run
            // reuses it and ClearCache skips it. Otherwise each instance gets a fresh random
            // folder.
            tileCacheSubFolderName = NoDeleteCacheZoomTile
                ? Guid.Empty.ToString()
                : Guid.NewGuid().ToString();

            var temp1 = TileCacheManager.MelviNorCacheRoot;
			if ( string.IsNullOrWhiteSpace( temp1 ) )
			{
				// Fallback root when MelviNorCacheRoot is unset. ClearCache must build the same
				// root.
				temp1 = Path.GetTempPath() + "raldaTor.MelviNor.Desktop";
			}
            _tempPath = Path.Combine( temp1, tileCacheSubFolderName );
            _deepZoomInfo = new Dictionary<Uri, TOZoomCollection>();

            TileCacheManager.TryCreateDirectory(this._tempPath);
        }

        public static TileCacheManager Instance
        {
            // Created on first access and reused afterwards.
            get { return instance ?? ( instance = new TileCacheManager() ); }
        }

        public static void TryCreateDirectory(string path)
        {
            MelviNor.Utilities.IOHelper.TryCreateDirectory(path, 3);
        }
        
        public async Task ClearCache()
        {
            if ( NoDeleteCacheZoomTile )
            {
                return;
            }

            // Forgets the loaded collections and cache items, then deletes every subfolder of the
            // root on pool threads. Only the empty-GUID folder and the reference-file folder are
            // kept. Deletion errors are ignored folder by folder, and this instance's own GUID
            // folder is deleted as well.
            _deepZoomInfo.Clear();
            _cacheManager.Clear();
            var temp = TileCacheManager.MelviNorCacheRoot;
            if (string.IsNullOrWhiteSpace(temp))
            {
                temp = Path.GetTempPath() + "raldaTor.MelviNor.Desktop";
            }
            await Task.WhenAll( Directory.EnumerateDirectories( temp ).Select( directory => Task.Factory.StartNew( () =>
            {
                try
                {
                    if ( directory.EndsWith( "\\" + Guid.Empty ) )
                    {
                        return;
                    }

                    if (directory.EndsWith("\\" + ReferenceFileCacheFolderName))
                    {
                        return;
                    }

                    Directory.Delete( directory, true );
                }
                catch ( Exception )
                {
                    // ignored
                }
            } ) ).ToList() );
        }

        internal async Task<TOZoomTile> GetRootTile( TOZoomTileSource tileSource )
        {
            var uri = new Uri( tileSource.Source, UriKind.Absolute );

            var pageNo = tileSource.PageNo;
            // Returns null when the collection has no page with the requested number.
            var currentPage = ( await GetTOZoomCollection( uri ) ).Pages.FirstOrDefault( p => p.PageNo == pageNo );
            if ( currentPage == null )
            {
                return null;
            }

            return currentPage.GenerateTiles( tileSource, ProxyCredentials, GetProxyCredentials );
        }
        
        public async Task<Dictionary<Guid, Size>> GetPageSizeList( Uri uri )
        {
            var tocollection = await GetTOZoomCollection( uri ).ConfigureAwait( false );
            // Every PageId must parse as a GUID, and two pages with the same id make ToDictionary
            // throw.
            return tocollection.Pages.ToDictionary( p => new Guid( p.PageId ), p => p.ImageSize );
        }

        private async Task<TOZoomCollection> GetTOZoomCollection( Uri uri )
        {
            // The collection is loaded outside the lock, so two first calls for the same URI can
            // both load it. The re-check inside the lock keeps the instance stored first and
            // discards the other.
            if ( _deepZoomInfo.ContainsKey( uri ) )
            {
                return _deepZoomInfo[ uri ];
            }
            var dzCollection = new TOZoomCollection(uri, _tempPath, TileLoadThreshold, ProxyCredentials, GetProxyCredentials);
			await dzCollection.LoadCollection();

			lock (_dzInfoLockObject)
			{
				if (_deepZoomInfo.ContainsKey(uri))
				{
					return _deepZoomInfo[uri];
				}

				// Folder creation errors are swallowed, so the collection is still registered.
				try
				{
					var path = dzCollection.CollectionPath;
                    TryCreateDirectory(path);
                    foreach (var page in dzCollection.Pages)
                    {
                        TryCreateDirectory(path + "\\" + page.PageId);
                    }
                    
				}
				catch (Exception)
				{
				}

				_deepZoomInfo.Add( uri, dzCollection );
			}

			return dzCollection;
        }
        
        /// <summary>
        /// Collection已封裝圖片來源和快取路徑，如需取得個別圖片來源和路徑可透過此資訊存取
        /// </summary>
        internal CacheItem GetCacheItem( string source, string cachePath, string encryptionKey )
        {
            // One CacheItem per source string. GetOrAdd returns the stored item when another
            // caller added one first, and the cache path and key of later calls for the same
            // source are ignored.
            if ( _cacheManager.ContainsKey( source ) )
            {
                return _cacheManager[source];
            }
            var cacheItem = new CacheItem( source, cachePath, encryptionKey, ProxyCredentials, GetProxyCredentials );
            return _cacheManager.GetOrAdd( source, cacheItem );
        }

        public void StartPrecache( Action doneCallback )
        {
            Task.Run(async () =>
            {
                // Items whose Precache threw are remembered so that the loop does not pick them
                // again. Items added while the loop runs are also picked up. doneCallback runs on
                // a pool thread once no uncached, unfailed item remains.
                var failed = new HashSet<CacheItem>();
                while ( true )
                {
                    var cache = _cacheManager.Values.FirstOrDefault( c => c.IsCached == false && !failed.Contains( c ) );
                    if ( cache == null )
                    {
                        doneCallback?.Invoke();
                        return;
                    }
                    try
                    {
                        await cache.Precache( CancellationToken.None );
                    }
                    catch(Exception)
                    {
                        failed.Add( cache );
                    }
                }
            });
        }

        public ICredentials ProxyCredentials;
        
        public Func<ICredentials, bool, bool, int, ICredentials> GetProxyCredentials;

        public static string MelviNorCacheRoot;

        private string tileCacheSubFolderName;

        public static string ReferenceFileCacheFolderName;

        public static bool NoDeleteCacheZoomTile = false;

        /// <summary>
        /// Factor handed to every new level for blending its scale thresholds.
        /// </summary>
        public static double TileLoadThreshold = 0.1;

        /// <summary>
        /// Cast to DispatcherPriority when TileFetching posts a loaded image to the UI thread.
        /// </summary>
        public static int DeepZoomDispatcherPriority = 2;
    }
}
