/*
 * Supplies one tile's bitmap, either from a disk file or by downloading the source URL, decrypting
 * it with the item's key and writing the downloaded bytes to that file. GetTileData chooses
 * between the two. A stored file is read on a pool thread by GetTileImageByStorage, and downloads
 * go through FetchTileImage, which retries through FetchDataAsync. IsCached is the flag every path
 * reads and updates, and an AutoResetEvent lets one caller download at a time. Precache downloads
 * and stores the bytes without decoding an image.
 */
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using MelviNor.Client.TOZoomTile.Helper;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.TOZoomTile.Models
{
    [SuppressMessage( "Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix" )]
    internal class CacheItem
    {
        private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        private readonly string cachePath;

        private readonly string encryptionKey;
        private readonly string source;
        /// <summary>
        /// Starts signalled, so the first caller through WaitOne proceeds and later callers block
        /// until Set is called.
        /// </summary>
        private readonly AutoResetEvent _fetchingImageReset = new AutoResetEvent( true );

        /// <summary>
        /// Called after a proxy 407 reply with the current credentials, an NTLM flag, a negotiate
        /// flag and a 0 or 1 retry marker; its result replaces ProxyCredentials for the next
        /// attempt.
        /// </summary>
        private Func<ICredentials, bool, bool, int, ICredentials> GetProxyCredentials;
        private ICredentials ProxyCredentials;
        private const int defaultRetryCount = 3;
        /// <summary>
        /// Set from File.Exists at construction and after each save, so it can go stale if the file
        /// is removed later; GetTileData checks for that case.
        /// </summary>
        public bool IsCached { get; private set; }

        public CacheItem( string source, string cachePath, string encryptionKey, ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials )
        {
            IsCached = File.Exists( cachePath );
            this.source = source;
            this.cachePath = cachePath;
            this.encryptionKey = encryptionKey;
            GetProxyCredentials = getProxyCredentials;
            ProxyCredentials = proxyCredentials;
        }


        public async Task<BitmapSource> GetTileData( CancellationToken ct )
        {
            // The flag says cached but the file is gone, so the tile is downloaded again before
            // the gate is taken. If that saved the file, IsCached is true again and the image is
            // reread from disk below; if not, control falls through to the gated download.
            if ( IsCached && !File.Exists( cachePath ) )
            {
                log.Debug($"CacheItem, GetTileData, IsCached && !Exist, cachePath: {cachePath}");
                await FetchTileImage( ct );
            }
            if ( IsCached )
            {
                return await GetTileImageByStorage();
            }
            // Checked before blocking so that a cancelled request does not queue behind another
            // download.
            if( ct.IsCancellationRequested )
            {
                return null;
            }
            // WaitOne blocks the calling thread, not just the task. IsCached is checked again
            // afterwards because the caller that held the gate may have stored the file meanwhile;
            // in that case the gate is released at once and the file is read instead of
            // downloading a second time.
            _fetchingImageReset.WaitOne();
            BitmapSource result;
            if ( IsCached )
            {
                _fetchingImageReset.Set();
                result = await GetTileImageByStorage();
            }
            else
            {
                result = await FetchTileImage(ct);
                // Released only after the download has finished, so waiting callers see the
                // updated IsCached.
                _fetchingImageReset.Set();
            }

            return result;
        }
        

        private async Task<BitmapSource> GetTileImageByStorage()
        {
            return await Task.Run( () =>
            {
                try
                {
                    
                    var image = ImageHelper.LoadImage( cachePath, encryptionKey );
                    log.Debug( $"Load Image from {cachePath}" );
                    return image;
                }
                catch ( Exception exception )
                {
                    // Only a missing directory clears IsCached, so the next GetTileData downloads
                    // again; any other read error keeps the flag and returns null on each call.
                    if ( exception is DirectoryNotFoundException )
                    {
                        IsCached = false;
                    }
                    log.Error( exception );
                    return null;
                }
            } );
        }

        /// <summary>
        /// Uses a fresh WebClient, without proxy credentials or cancellation, and stores the raw
        /// bytes. A download exception propagates to the caller, while a failed save only leaves
        /// IsCached false.
        /// </summary>
        public async Task Precache( CancellationToken ct )
        {
            using ( var client = new WebClient() )
            {
                var data = await client.DownloadDataTaskAsync( source );
                var ms = new MemoryTributary( data );
                IsCached = SaveToFile( ms, cachePath );
            }
        }

        private async Task<DownloadDataCompletedEventArgs> FetchDataAsync( Uri uri, CancellationToken ct, int retryCount )
        {
            var taskCompletionSource = new TaskCompletionSource<DownloadDataCompletedEventArgs>();

            using ( var client = new WebClient() )
            {
                if ( ProxyCredentials != null )
                {
                    client.Proxy.Credentials = ProxyCredentials;
                }

                // Cancelling the token calls CancelAsync, which completes the download with
                // Cancelled set; the registration is disposed in the completion handler.
                var registration = ct.Register( client.CancelAsync );
                client.DownloadDataCompleted += ( sender, args ) =>
                {
                    if ( args.Error != null && args.Error is WebException )
                    {
                        var ex = ( WebException )args.Error;
                        // For a proxy 407 reply the Proxy-Authenticate scheme is read so the
                        // callback can supply matching credentials. The args still carry the
                        // error, so FetchTileImage retries with the new credentials.
                        if ( ex.Status == WebExceptionStatus.ProtocolError && ( ( HttpWebResponse )ex.Response ).StatusCode == HttpStatusCode.ProxyAuthenticationRequired )
                        {
                            var negotiate = ex.Response.Headers["Proxy-Authenticate"].StartsWith( "NEGOTIATE", StringComparison.CurrentCultureIgnoreCase );
                            var ntlm = ex.Response.Headers["Proxy-Authenticate"].StartsWith( "NTLM", StringComparison.CurrentCultureIgnoreCase );
                            // retryCount starts at 3, so the first attempt passes 0 and later
                            // attempts pass 1.
                            ProxyCredentials = GetProxyCredentials( ProxyCredentials, ntlm, negotiate, retryCount <= 2 ? 1 : 0 );
                        }
                    }

                    registration.Dispose();
                    // Every outcome, including errors and cancellation, completes the
                    // TaskCompletionSource with the args, which turns the event-based download
                    // into an awaitable task.
                    taskCompletionSource.SetResult( args );
                };
                client.DownloadDataAsync( uri );
            }

            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// Makes at most retryCount attempts. After a thrown exception or an error result it waits
        /// 2 seconds and recurses with one fewer. With the default 3, the attempts run at 3, 2 and
        /// 1, and the call with 0 returns null. Cancellation before or after the download also
        /// returns null.
        /// </summary>
        private async Task<BitmapSource> FetchTileImage(CancellationToken ct, int retryCount = defaultRetryCount)
        {
            if (retryCount == 0)
            {
                return null;
            }

            if( ct.IsCancellationRequested )
            {
                return null;
            }

            BitmapSource imageSource = null;
            DownloadDataCompletedEventArgs response = null;
            var isOccuredException = false;
            try
            {
                response = await FetchDataAsync(new Uri(source), ct, retryCount);
            }
            catch ( Exception ex ) // 例外存在時，即使重試 n 次仍錯誤 將結束下載
            {
                log.Debug($"Exception: {ex?.ToString()}");
                isOccuredException = true;
            }

            if( isOccuredException )
            {
                await Task.Delay( 2000 );
                return await FetchTileImage( ct, retryCount - 1 );
            }

            if( ct.IsCancellationRequested )
            {
                return null;
            }

            if ( response.Cancelled )
            {
                return null;
            }

            if ( response.Error != null )
            {
                await Task.Delay( 2000 );
                return await FetchTileImage(ct, retryCount - 1);
            }

            var data = response.Result;
            try
            {
                // When the key is null or empty, ToDecrypt returns this same stream unchanged.
                // SaveToFile then rewinds it and writes it whole, IV included, so the file holds
                // the downloaded form that GetTileImageByStorage passes to LoadImage together with
                // the key. A decryption or decode failure skips the save.
                var ms = new MemoryTributary( data );
                var encryptedStream = ms.ToDecrypt( encryptionKey );
                imageSource = ImageHelper.CreateImage( encryptedStream );
                IsCached = SaveToFile( ms, cachePath );
            }
            catch ( Exception ex )
            {
                IsCached = false;
                log.Warn( $"[FetchTileImage] Save Tile Failed: \r\n{ex.Message}" );
            }

            return imageSource;
        }

        /// <summary>
        /// Creates or overwrites the file from the start of the stream, and returns false on any
        /// exception instead of throwing.
        /// </summary>
        private static bool SaveToFile( Stream m, string path )
        {
            try
            {
                using ( var fileStream = File.Open( path, FileMode.Create, FileAccess.Write, FileShare.None ) )
                {
                    m.Position = 0;
                    m.CopyTo( fileStream );
                    m.Flush();
                    fileStream.Close();
                }
            }
            catch ( Exception ex )
            {
                log.Warn( $"[SaveToFile] Save Tile Failed: \r\n{ex.Message}" );
                return false;
            }

            return true;
        }
    }
}
