/*
 * Loading state of a tile: creating it starts a background load through the tile's GetTileData,
 * and the result picks the next state on the UI thread. An image moves the tile to TileDisplay. A
 * null result, or a SetImageData that throws, starts a new TileFetching, except that a null result
 * with the level in Error status gives TileError. Hide and Dispose cancel the load and move the
 * tile to TileNone.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using MelviNor.Client.TOZoomTile.Helper;

namespace MelviNor.Client.TOZoomTile.Models
{
    /// <summary>
    /// 此狀態下正要取回Tile影像，但該影像可能已存在快取中。
    /// </summary>
    internal class TileFetching : TileStateBase
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set once this state has been left or its result consumed, so a late result cannot cause
        /// a second transition.
        /// </summary>
        private bool _isDispose;

        public override bool IsUse { get { return true; } }

        public TileFetching( TOZoomTile tile )
            : base( tile )
        {
            var currentTile = tile;

            _cancellationTokenSource = new CancellationTokenSource();
            var ct = _cancellationTokenSource.Token;
            var worker = new BackgroundWorker();
            // The async handler returns control to the worker at its first await, so the rest runs
            // as a continuation and not inside DoWork.
            worker.DoWork += async ( object sender, DoWorkEventArgs args ) =>
            {
                var image = await currentTile.GetTileData( ct );
                if ( _isDispose )
                {
                    return;
                }

                if ( image == null )
                {
                    _isDispose = true;
                    Application.Current.Dispatcher.Invoke( new Action( async () =>
                    {
                        if(await currentTile.GetLevelStatus() == TileLevelStatus.Error)
                        {
                            log.Warn( "TileError with tileStatus is TileLevelStatus.Error" );
                            currentTile.OnTileStateChanged( () => new TileError( currentTile ) );
                        }
                        else
                        {
                            currentTile.OnTileStateChanged( () => new TileFetching( currentTile ) );
                        }
                    } ) );
                }
                else
                {
                    Application.Current.Dispatcher.Invoke( () =>
                    {
                        // Checked again on the UI thread because Hide or Dispose may have run
                        // between the load and this dispatch.
                        if ( _isDispose )
                        {
                            return;
                        }
                        _isDispose = true;
                        try
                        {
                            currentTile.SetImageData( image );
                        }
                        catch ( Exception ex )
                        {
                            log.Error( "TileFetching ImageException: ", ex );
                            _isDispose = true;
                            currentTile.OnTileStateChanged( () => new TileFetching( currentTile ) );
                            return;
                        }
                        currentTile.OnTileStateChanged( () => new TileDisplay( currentTile ) );
                    }, (DispatcherPriority)TileCacheManager.DeepZoomDispatcherPriority );
                    // 綁到 CPB.Dispatcher 會關不掉視窗。原先綁到 CPB.Dispatcher ，是要確認 BitmapImage 已完成加載才畫出來
                    // 但 DispatcherPriority 已降低到 Databinding 之下，應可不屑
                }
            };
            worker.RunWorkerAsync();
        }

        public override void Hide()
        {
            _isDispose = true;
            // Cancelling makes a pending download cancel and stops further retry attempts from
            // starting.
            _cancellationTokenSource.Cancel();

            Tile.OnTileStateChanged( () => new TileNone( Tile ) );
        }

        public override void Draw()
        {
            log.Info( "Fetching..." );
        }

        public override void Clear()
        {
        }

        public override void Dispose()
        {
            _isDispose = true;
            _cancellationTokenSource.Cancel();

            Tile.OnTileStateChanged( () => new TileNone( Tile ) );
        }
    }
}
