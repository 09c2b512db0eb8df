/*
 * Renders a tiled multi-resolution image as a WPF canvas whose children are the tiles' Image
 * controls. Setting TileSource or loading the control cancels any pending setup and runs
 * UpdateTileSource, which initializes the source, draws the first tile and arms a one-shot
 * DispatcherTimer. Each tick computes the visible areas from the enclosing TOPageViewer, asks the
 * source which tiles to draw, hide and clear, applies them and rearms the timer. Updates therefore
 * repeat every ZoomCanvasRefreshInterval milliseconds while the canvas is loaded. Unloading stops
 * the timer, removes all children and disposes the source's tiles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using log4net;
using MelviNor.Client.UIFramework.Helper;
using System.Windows.Threading;
using System.Windows.Controls;
using MelviNor.Client.UIFramework.View.Controls;

namespace TOZoomCanvas
{
    public class TOZoomCanvas : System.Windows.Controls.Canvas
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly Guid canvasId = Guid.NewGuid();

        static TOZoomCanvas()
        {
            // Makes styles keyed on TOZoomCanvas apply to this control instead of those for
            // Canvas.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TOZoomCanvas), new FrameworkPropertyMetadata(typeof(TOZoomCanvas)));
        }

        public TOZoomCanvas()
        {
            Background = new SolidColorBrush(Colors.Black);
            SnapsToDevicePixels = false;
            // Created here so the first CancelUpdateTileSource always has a source to cancel.
            tokenSource = new CancellationTokenSource();

            // フォーカスを受け付けないようにする
            Focusable = false;

            UseLayoutRounding = true;
            SnapsToDevicePixels = false;

            // 描画結果をビットマップ化する場合のスケーリング。描画の高速化を期待
            VisualBitmapScalingMode = scalingMode;

            // Loading drives the first real update, because UpdateTileSource returns early while
            // IsLoaded is false.
            Loaded += TOZoomCanvas_Loaded;
        }

        private void TOZoomCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            // ロードごとに一度だけコールバックを呼ぶ
            Loaded -= TOZoomCanvas_Loaded;
            // Unloaded is hooked only after a load, and each handler unhooks itself and hooks the
            // other, so they run alternately once per load and unload.
            Unloaded += TOZoomCanvas_Unloaded;
            // Cancelling first makes any UpdateTileSource still awaiting Initialize drop its
            // result when it resumes.
            var token = CancelUpdateTileSource();
            UpdateTileSource(token);
        }

        private void TOZoomCanvas_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= TOZoomCanvas_Unloaded;
            Loaded += TOZoomCanvas_Loaded;
            StopUpdateVisual();
            // Dropping the timer makes the next load build a new one, which picks up the current
            // refresh interval and priority.
            _timer = null;
            this.Children.Clear();
            // The source stays in _tileSource after unloading; the next UpdateTileSource calls
            // DisposeTile on it once more before replacing it.
            if (_tileSource != null)
            {
                _tileSource.DisposeTile();
            }
        }

        #region TileSource
        /// <summary>
        /// The default is a single EmptyTileSource shared by every canvas, so a canvas shows
        /// nothing until a source with a non-empty Source is set.
        /// </summary>
        public static readonly DependencyProperty TileSourceProperty =
            DependencyProperty.Register("TileSource", typeof(ITileSource), typeof(TOZoomCanvas),
                new FrameworkPropertyMetadata(new EmptyTileSource(), OnTileSourceChanged));

        private ITileSource _tileSource;
        private CancellationTokenSource tokenSource;
        private const BitmapScalingMode scalingMode = BitmapScalingMode.LowQuality;

        public ITileSource TileSource
        {
            get
            {
                return (ITileSource)GetValue(TileSourceProperty);
            }

            set
            {
                SetValue(TileSourceProperty, value);
            }
        }

        private static void OnTileSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TOZoomCanvas)d).OnTileSourceChanged();
        }

        private void OnTileSourceChanged()
        {
            // Runs on every change; if the new value is null or has an empty Source,
            // UpdateTileSource returns before clearing anything, so the previous tiles and timer
            // stay active.
            var token = CancelUpdateTileSource();
            UpdateTileSource(token);
        }

        /// <summary>
        /// Cancels the token handed to the previous update and returns a fresh one, so only the
        /// most recent caller of UpdateTileSource finishes its setup.
        /// </summary>
        private CancellationToken CancelUpdateTileSource()
        {
            tokenSource.Cancel();
            tokenSource = new CancellationTokenSource();
            return tokenSource.Token;
        }

        private const int tileSize = 0x400;
        private static readonly DiagWindow diagWindow = new DiagWindow();

        #endregion

        #region IsTileLoading
        /// <summary>
        /// The default of true holds until the first update pass, which copies the source's own
        /// loading state into this property.
        /// </summary>
        public static readonly DependencyProperty IsTileLoadingProperty =
    DependencyProperty.Register("IsTileLoading", typeof(bool), typeof(TOZoomCanvas), new PropertyMetadata(true));


        public bool IsTileLoading
        {
            get { return (bool)GetValue(IsTileLoadingProperty); }
            set { SetValue(IsTileLoadingProperty, value); }
        }
        #endregion

        #region MaxDrawTilesCount
        /// <summary>
        /// Upper bound applied in CalcurateMaxDrawTiles.
        /// </summary>
        public static readonly DependencyProperty ZoomCanvasMaxDrawTilesProperty =
    DependencyProperty.Register("ZoomCanvasMaxDrawTiles", typeof(int), typeof(TOZoomCanvas), new PropertyMetadata(80));

        public int ZoomCanvasMaxDrawTiles
        {
            get { return (int)GetValue(ZoomCanvasMaxDrawTilesProperty); }
            set { SetValue(ZoomCanvasMaxDrawTilesProperty, value); }
        }
        #endregion

        #region RefreshInterval
        /// <summary>
        /// Milliseconds between update passes; read only when the timer is created.
        /// </summary>
        public static readonly DependencyProperty ZoomCanvasRefreshIntervalProperty =
DependencyProperty.Register("ZoomCanvasRefreshInterval", typeof(int), typeof(TOZoomCanvas), new PropertyMetadata(500));

        public int ZoomCanvasRefreshInterval
        {
            get { return (int)GetValue(ZoomCanvasRefreshIntervalProperty); }
            set { SetValue(ZoomCanvasRefreshIntervalProperty, value); }
        }
        #endregion

        #region DeepZoomDispatcherPriority
        /// <summary>
        /// Stored as an int and cast to DispatcherPriority when the timer is built; the default
        /// lets ticks wait until the application is idle.
        /// </summary>
        public static readonly DependencyProperty DeepZoomDispatcherPriorityProperty =
DependencyProperty.Register("DeepZoomDispatcherPriority", typeof(int), typeof(TOZoomCanvas), new PropertyMetadata((int)DispatcherPriority.ApplicationIdle));

        public int DeepZoomDispatcherPriority
        {
            get { return (int)GetValue(DeepZoomDispatcherPriorityProperty); }
            set { SetValue(DeepZoomDispatcherPriorityProperty, value); }
        }
        #endregion

        #region DeepZoomDisplayPaddingThreshold
        /// <summary>
        /// Passed unchanged to the source's display and hide queries.
        /// </summary>
        public static readonly DependencyProperty DeepZoomDisplayPaddingThresholdProperty =
                DependencyProperty.Register("DeepZoomDisplayPaddingThreshold", typeof(double), typeof(TOZoomCanvas), new PropertyMetadata(0.5));

        public double DeepZoomDisplayPaddingThreshold
        {
            get { return (double)GetValue(DeepZoomDisplayPaddingThresholdProperty); }
            set { SetValue(DeepZoomDisplayPaddingThresholdProperty, value); }
        }
        #endregion

        /// <summary>
        /// Fire-and-forget: the guards skip work for a missing or empty source and for an unloaded
        /// control, in which case Loaded repeats the call later.
        /// </summary>
        private async void UpdateTileSource(CancellationToken cancellationToken)
        {
            if (TileSource == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(TileSource.Source))
            {
                return;
            }

            if (!IsLoaded)
            {
                return;
            }

            // Old tiles are removed and disposed before the await, so the canvas stays empty while
            // Initialize runs, and also if it fails.
            Children.Clear();

            if (_tileSource != null)
            {
                _tileSource.DisposeTile();
            }

            _tileSource = TileSource;

            StopUpdateVisual();

            ITileHost firstTile = null;
            try
            {
                firstTile = await _tileSource.Initialize();
            }
            catch (Exception)
            {
                // A failed Initialize is swallowed: no timer is armed, so the canvas stays empty
                // until the next source change or load.
                return;
            }

            // Initialize待ち中に別のタスクが発行されていたら処理を終わる。
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // 最初のタイルはすぐに描画
            firstTile.DrawTile();

            var image = firstTile.GetVisualTile();
            Children.Add(image);

            // InitializeCanvas arms the timer only once the control has a size, but UpdateVisuals
            // right after runs one pass at once and rearms the timer itself.
            InitializeCanvas();

            UpdateVisuals();

            this.InvalidateMeasure();
        }

        private void InitializeCanvas()
        {
            if (_tileSource == null)
            {
                return;
            }

            if (ActualHeight == 0 || ActualWidth == 0)
            {
                return;
            }

            StartUpdateVisual();
        }

        #region タイマ処理

        private void StartUpdateVisual()
        {
            if (!IsLoaded)
            {
                return;
            }



            // The timer is built once per load, bound to this control's Dispatcher, and is then
            // only stopped and restarted.
            if (_timer == null)
            {
                _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(ZoomCanvasRefreshInterval), (DispatcherPriority)DeepZoomDispatcherPriority, OnStartUpdateVisual, Dispatcher);
            }
            _timer.Start();
        }

        private void StopUpdateVisual()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        private void OnStartUpdateVisual(object sender, EventArgs args)
        {
            // Stopping first makes each tick one-shot; UpdateVisuals restarts the timer at its
            // end, so passes never overlap and each interval counts from the end of the previous
            // pass.
            _timer.Stop();
            UpdateVisuals();
        }
        #endregion

        #region アップデート処理

        private DispatcherTimer _timer;

        /// <summary>
        /// Derives a tile budget from the main window's physical pixels: a 1920x1080 window at 100%
        /// scaling gives (1920/819+1)*(1080/819+1) = 3*2 = 6.
        /// </summary>
        private int CalcurateMaxDrawTiles()
        {
            var physicalSizeX = (int)(Application.Current.MainWindow.ActualWidth * TOZoomHelper.DpiScaleRate);  // スケーリング前のサイズを取得する
            var physicalSizeY = (int)(Application.Current.MainWindow.ActualHeight * TOZoomHelper.DpiScaleRate);

            const int tileSizeMargin = 819;
            var tileX = physicalSizeX / tileSizeMargin + 1;
            var tileY = physicalSizeY / tileSizeMargin + 1;

            // Clamps to at least 5 and at most ZoomCanvasMaxDrawTiles, so 6 stays 6 with the
            // default of 80; a cap below 5 wins over the floor.
            return Math.Min(Math.Max(5, tileX * tileY), ZoomCanvasMaxDrawTiles);
        }

        /// <summary>
        /// An all-zero rect marks "no freeze pane"; it is not equal to Rect.Empty, whose size is
        /// negative infinity.
        /// </summary>
        private static Rect RECT_EMPTY = new Rect(0, 0, 0, 0);

        /// <summary>
        /// Asks the source which tiles to show within the budget, adds each tile's Image to the
        /// canvas, draws it, and returns how many were added.
        /// </summary>
        private int DisplayTiles(IEnumerable<Rect> visibleRectList, double scale)
        {
            var drawTileMaximum = CalcurateMaxDrawTiles();
            var drawingTiles = _tileSource.GetPrepareDisplayTiles(visibleRectList, scale, drawTileMaximum, DeepZoomDisplayPaddingThreshold);

            // もし描画要求がないならば、タイルの作成はしない
            if (!drawingTiles.Any())
            {
                return 0;
            }

            var returnCount = 0;
            foreach (var tile in drawingTiles)
            {
                returnCount++;

                var image = tile.GetVisualTile();
                Children.Add(image);
                tile.DrawTile();
            }
            return returnCount;
        }

        private void HideTiles(IEnumerable<Rect> visibleRectList, double scale)
        {
            // The source decides which tiles fall outside the visible areas; each is hidden and
            // its Image removed if it is currently a child.
            var hideTiles = _tileSource.GetPrepareHideTiles(visibleRectList, scale, DeepZoomDisplayPaddingThreshold);
            foreach (var tile in hideTiles)
            {
                var image = tile.GetVisualTile();
                tile.HideTile();

                if (Children.Contains(image))
                {
                    Children.Remove(image);
                }
            }
        }

        private void DisposeTiles()
        {
            // The source picks which tiles to release, and each one is cleared.
            var clearTiles = _tileSource.GetPrepareClearTiles();
            foreach (var tile in clearTiles)
            {
                tile.ClearTile();
            }
        }

        public override string ToString()
        {
            return string.Format("DeepZoom File:{0}", _tileSource.Source);
        }

        /// <summary>
        /// Finds the nearest TOPageViewer ancestor and maps the full image rect into its
        /// coordinates to get the scale and the canvas area the viewer shows; returns false with
        /// NaN and null when there is no viewer or nothing is visible.
        /// </summary>
        private bool GetDisplayInfo(out double scale, out IList<Rect> displayArea)
        {
            var viewer = ViewHelper.GetParent<TOPageViewer>(this).FirstOrDefault();

            if (viewer==null)
            {
                scale = double.NaN;
                displayArea = null;
                return false;
            }
            var bounds = TransformToAncestor(viewer)
                .TransformBounds(new Rect(new Point(), _tileSource.ImageSize));
            // Ratio of on-screen width to layout width, e.g. a 1000-wide canvas shown 2000 wide
            // gives 2.
            scale = bounds.Width / RenderSize.Width;
            // Converts the viewer's window back into canvas units: with scale 2 and the image at
            // (-200,-100) in the viewer, the viewport starts at (100,50) and is half the viewer's
            // size.
            var deepZoomViewport = new Rect(
                new Point(-bounds.X / scale, -bounds.Y / scale),
                new Size(viewer.RenderSize.Width / scale, viewer.RenderSize.Height / scale));
            var displayAreaRect = new Rect(new Point(), RenderSize);
            // Intersect yields Rect.Empty when the canvas lies wholly outside the viewer, which
            // ends the pass.
            displayAreaRect.Intersect(deepZoomViewport);
            if (displayAreaRect == Rect.Empty)
            {
                scale = double.NaN;
                displayArea = null;
                return false;
            }
            displayArea = new List<Rect>();
            displayArea.Add(displayAreaRect);
            var freezePane = viewer.GetFreezePane();
            var viewBox = viewer.GetViewbox();
            // Freeze pane and viewbox are multiplied by ImageSize, so they are treated as
            // fractions of the image. With a 1000x800 image, pane (0,0,0.1,0.2) and viewbox
            // (0.3,0.4,0.5,0.5), the three added rects are (0,0,100,160), the strip
            // (400,0,400,160) to its right and the strip (0,480,100,240) below it.
            if (freezePane != RECT_EMPTY)
            {
                displayArea.Add(new Rect(
                    freezePane.X * _tileSource.ImageSize.Width,
                    freezePane.Y * _tileSource.ImageSize.Height,
                    Math.Min(freezePane.Width, viewBox.Width) * _tileSource.ImageSize.Width,
                    Math.Min(freezePane.Height, viewBox.Height) * _tileSource.ImageSize.Height));
                displayArea.Add(new Rect(
                    (viewBox.X + freezePane.Width) * _tileSource.ImageSize.Width,
                    freezePane.Y * _tileSource.ImageSize.Height,
                    Math.Max(0, viewBox.Width - freezePane.Width) * _tileSource.ImageSize.Width,
                    Math.Min(freezePane.Height, viewBox.Height) * _tileSource.ImageSize.Height));
                displayArea.Add(new Rect(
                    freezePane.X * _tileSource.ImageSize.Width,
                    (viewBox.Y + freezePane.Height) * _tileSource.ImageSize.Height,
                    Math.Min(freezePane.Width, viewBox.Width) * _tileSource.ImageSize.Width,
                    Math.Max(0, viewBox.Height - freezePane.Height) * _tileSource.ImageSize.Height));
            }
            return true;
        }

        /// <summary>
        /// One update pass: it gathers the visible areas, draws newly needed tiles, then hides
        /// those out of view, then clears released ones, and finally rearms the timer.
        /// </summary>
        private void UpdateVisuals()
        {
            if (_tileSource == null)
            {
                return;
            }

            double scale;
            IList<Rect> rectList;
            var succeed = GetDisplayInfo(out scale, out rectList);
            if (!succeed)
            {
                // With no viewer or no visible area nothing is drawn, but the timer is rearmed so
                // the pass retries after the interval.
                StartUpdateVisual();
                return;
            }
            IsTileLoading = _tileSource.IsTileLoading();

            DisplayTiles(rectList, scale);

            HideTiles(rectList, scale);

            DisposeTiles();

            StartUpdateVisual();
        }




        #endregion




        #region diag
        internal List<ITileHost> GetDebugInfo()
        {
            return null;
        }

        #endregion
    }
}
