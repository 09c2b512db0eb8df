/*
 * Hosts a WebView2 browser whose current page can be saved as one JPEG image. The control is built
 * in code once the window's source exists and is configured when its CoreWebView2 is ready. It is
 * rebuilt whenever the browser process exits. Navigation reads the URL text box, and the box is
 * updated from the browser's source. WebPageCapture first has GetWebPageDimension scroll until the
 * content height settles. It then takes one DevTools screenshot for short pages, or stacks strip
 * screenshots for tall ones, and passes the bitmap to WebPageCaptureModel to save.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// WebView2PageCaptureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WebView2PageCaptureWindow : TOWindow
    {
        public WebView2PageCaptureWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Replaced by a new instance after a browser-process exit, so handlers always reach the
        /// control through this field.
        /// </summary>
        private Microsoft.Web.WebView2.Wpf.WebView2 WebView2_WebCapture;
        /// <summary>
        /// Plain white page shown when the URL box is empty at initialization.
        /// </summary>
        private string htmlDefaultView = @"<html><style>body {background-color: #FFFFFF}</style><body></body></html>";
        /// <summary>
        /// Raised from the NavigationCompleted handler and also straight after GoBack and
        /// GoForward.
        /// </summary>
        public event EventHandler NavigationCompletedEvent;

        private void CreateWV2Control()
        {
            this.WebView2_WebCapture = new Microsoft.Web.WebView2.Wpf.WebView2();
            // Index 0 puts the browser first among the grid's children, so later children render
            // on top of it.
            this.PART_GridForWV2Control.Children.Insert(0, this.WebView2_WebCapture);
            this.InitializeWebView2Async();
        }
        
        /// <summary>
        /// The control is created before the base method raises SourceInitialized, at which point
        /// the window's handle exists.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            CreateWV2Control();
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Handlers are attached before EnsureCoreWebView2Async so the completion event cannot be
        /// missed; null arguments select the default environment and options.
        /// </summary>
        private async void InitializeWebView2Async()
        {
            this.WebView2_WebCapture.CoreWebView2InitializationCompleted +=
                this.WebView2_WebCapture_CoreWebView2InitializationCompleted;
            this.WebView2_WebCapture.Unloaded += this.WebView2_WebCapture_Unloaded;
            await this.WebView2_WebCapture.EnsureCoreWebView2Async(null, null);
        }


        private void WebView2_WebCapture_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            this.WebView2_WebCapture.AllowDrop = false;
            this.WebView2_WebCapture.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
            this.WebView2_WebCapture.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            this.WebView2_WebCapture.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
            this.WebView2_WebCapture.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
            this.WebView2_WebCapture.CoreWebView2.SourceChanged += this.CoreWebView2_SourceChanged;
            this.WebView2_WebCapture.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            // An empty URL box shows the blank page; otherwise the box's text is navigated to.
            if (string.IsNullOrEmpty(this.URLTB.Text))
            {
                this.WebView2_WebCapture.CoreWebView2.NavigateToString(this.htmlDefaultView);
            }
            else
            {
                WebView2Navigate();
            }
        }


        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            this.NavigationCompletedEvent.Invoke(this, null);
        }

        /// <summary>
        /// With isRecreated true, only the control-level handlers are removed and the CoreWebView2
        /// handlers are left as they are. Any exception is logged and swallowed.
        /// </summary>
        private void RemoveEventListener(bool isRecreated = false)
        {
            try
            {
                WebView2_WebCapture.CoreWebView2InitializationCompleted -= WebView2_WebCapture_CoreWebView2InitializationCompleted;
                WebView2_WebCapture.Unloaded -= WebView2_WebCapture_Unloaded;
                if (!isRecreated && WebView2_WebCapture.CoreWebView2 != null)
                {
                    WebView2_WebCapture.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                    WebView2_WebCapture.CoreWebView2.NewWindowRequested -= CoreWebView2_NewWindowRequested;
                    WebView2_WebCapture.CoreWebView2.SourceChanged -= CoreWebView2_SourceChanged;
                    WebView2_WebCapture.CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
                }
            }
            catch (Exception error)
            {
                App.logger.ErrorFormat("Failed to remove Event Listener. \r\n ->{0} \r\n ->{1} \r\n ->{2}", error.Message, error.InnerException, error.StackTrace);
            }
        }

        /// <summary>
        /// Deletes the temporary capture image, unhooks every handler, and disposes the control.
        /// </summary>
        private void WebView2_WebCapture_Unloaded(object sender, RoutedEventArgs e)
        {
            WebPageCaptureModel.DeleteTempImageInBackground();
            this.RemoveEventListener();
            this.WebView2_WebCapture.Dispose();
        }

        private void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Setting Handled suppresses the new window, and the requested URI opens in this view
            // instead.
            e.Handled = true;
            this.WebView2_WebCapture.CoreWebView2.Navigate(e.Uri);
        }

        private void CoreWebView2_SourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            // Keeps the URL box showing the current address, including after link clicks and
            // history moves.
            this.URLTB.Text = this.WebView2_WebCapture.Source.ToString();
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            App.logger.WarnFormat($"WebView2PageCapture: CoreWebView2_ProcessFailed: {GetHashCode()}," +
                $" ProcessFailedKind: {e.ProcessFailedKind}," +
                $" Reason: {e.Reason}," +
                $" ExitCode: {e.ExitCode}" +
                $" \r\n ProcessDescription: {e.ProcessDescription}");
            // When a renderer exits, the page is reloaded in place. When the browser process
            // exits, the control is discarded and rebuilt. Other failure kinds are only logged.
            if (e.ProcessFailedKind.Equals(CoreWebView2ProcessFailedKind.RenderProcessExited) 
                || e.ProcessFailedKind.Equals(CoreWebView2ProcessFailedKind.FrameRenderProcessExited))
            {
                this.WebView2_WebCapture.CoreWebView2.Reload();
            }
            else if (e.ProcessFailedKind.Equals(CoreWebView2ProcessFailedKind.BrowserProcessExited))
            {
                // Passing true removes the Unloaded handler first, so taking the control out of
                // the grid does not run the unload cleanup or delete the temporary image.
                RemoveEventListener(true);
                PART_GridForWV2Control.Children.Remove(this.WebView2_WebCapture);
                WebView2_WebCapture.Dispose();
                CreateWV2Control();
            }
        }

        internal void WebView2Navigate()
        {
            if (string.IsNullOrEmpty(this.URLTB.Text))
            {
                return;
            }
            try
            {
                if (!Uri.TryCreate(this.URLTB.Text, UriKind.Absolute, out Uri validUri)
                    && !Uri.TryCreate(string.Format("{0}://{1}", Uri.UriSchemeHttp, this.URLTB.Text), UriKind.Absolute, out validUri))
                {
                    return;
                }
                // Only http and https are navigated; schemes such as file or ftp are dropped
                // silently.
                if (validUri.Scheme != Uri.UriSchemeHttp && validUri.Scheme != Uri.UriSchemeHttps)
                {
                    return;
                }
                App.logger.Info("WebView2 Navigating");
                this.WebView2_WebCapture.CoreWebView2.Navigate(validUri.ToString());
            }
            catch (Exception error)
            {
                App.logger.ErrorFormat("Failed to navigate. \r\n ->{0} \r\n ->{1} \r\n ->{2}", error.Message,error.InnerException, error.StackTrace);
            }
        }

        internal bool WebView2CanGoBack()
        {
            // Returns false before the window is loaded or before CoreWebView2 is ready, so
            // callers need no null checks.
            if (!this.IsLoaded)
                return false;
            if (this.WebView2_WebCapture.CoreWebView2 == null)
                return false;

            return this.WebView2_WebCapture.CoreWebView2.CanGoBack; 
        }

        internal bool WebView2CanGoForward()
        {
            if (!this.IsLoaded)
                return false;
            if (this.WebView2_WebCapture.CoreWebView2 == null)
                return false;

            return this.WebView2_WebCapture.CoreWebView2.CanGoForward;
        }

        internal void WebView2GoBack()
        {
            if (!this.WebView2_WebCapture.CoreWebView2.CanGoBack)
                return;

            this.WebView2_WebCapture.CoreWebView2.GoBack();
            // Listeners are notified at once here and again when the NavigationCompleted event
            // arrives for this navigation.
            this.NavigationCompletedEvent.Invoke(this, null);
        }
        internal void WebView2GoForward()
        {
            if (!this.WebView2_WebCapture.CoreWebView2.CanGoForward)
                return;

            this.WebView2_WebCapture.CoreWebView2.GoForward();
            this.NavigationCompletedEvent.Invoke(this, null);
        }

        private async Task<LayoutMetrics> GetWebPageDimension()
        {
            // Height cap for the scroll probe; it matches the cap used in WebPageCapture.
            int webPageMaxHeight = 30000;
            LayoutMetrics metrics = LayoutMetrics.FromJSON(
            await this.WebView2_WebCapture.CoreWebView2.CallDevToolsProtocolMethodAsync("Page.getLayoutMetrics", "{}"));
            int lastHeight = metrics.ContentSize.Height;
            try
            {
                while (true)
                {
                    // Scrolls to the current content height and waits 1.5 s so lazily loaded
                    // content can extend the page before it is measured again. For example,
                    // heights of 5000, 8000 and then 8000 stop after the third measurement.
                    await this.WebView2_WebCapture.CoreWebView2.ExecuteScriptAsync("window.scroll(0," + metrics.ContentSize.Height.ToString() + ")");
                    await Task.Delay(1500);
                    metrics = LayoutMetrics.FromJSON(
                    await this.WebView2_WebCapture.CoreWebView2.CallDevToolsProtocolMethodAsync("Page.getLayoutMetrics", "{}"));
                    int height = metrics.ContentSize.Height;
                    if (height == lastHeight)
                        break;
                    // Past 30000, the loop stops with lastHeight pinned to 30000, while the
                    // returned metrics still carry the larger measured height.
                    if (height > webPageMaxHeight)
                    {
                        lastHeight = webPageMaxHeight;
                        break;
                    }
                    else
                    {
                        lastHeight = height;
                    }
                }
                // Leaves the view at the final height and waits 2 s before returning.
                await this.WebView2_WebCapture.CoreWebView2.ExecuteScriptAsync("window.scroll(0," + lastHeight.ToString() + ")");
                await Task.Delay(2000);
            }
            catch (Exception error)
            {
                App.logger.ErrorFormat("Failed to capture web page image. \r\n {0} \r\n {1}", error.Message, error.StackTrace);
            }
            // On an exception, the last metrics that were read successfully are returned.
            return metrics;
        }

        internal async Task<string> WebPageCapture()
        {
            // Input and resizing stay off for the whole capture, and the finally block restores
            // them whatever happens.
            this.IsEnabled = false;
            this.ResizeMode = ResizeMode.NoResize;
            string tempPath = null;
            try
            {

                LayoutMetrics metrics = await GetWebPageDimension();
                int webPageHeight = metrics.ContentSize.Height;
                // Pages shorter than 16384 are shot in one piece; taller ones are shot in strips
                // and capped at 30000.
                int capturableHeight = 16384;
                int webPageMaxHeight = 30000;
                double DpiXperMonitor = GraphicsWrapper.DpiXRatio;
                // The monitor holding the window overrides the global DPI ratio whenever it
                // reports a DpiX value.
                var dictForMonitor = PerMonitorDPI.DpiPerMonitorRatio(WinApi.GetMonitorIntPtr(new WindowInteropHelper(this).Handle));
                if (dictForMonitor.TryGetValue(DPIKey.DpiX, out double monitorDpiX))
                {
                    DpiXperMonitor = monitorDpiX;
                }
                if (webPageHeight < capturableHeight)
                {
                    // Every clip value is divided by the DPI ratio: at a ratio of 1.5, a height of
                    // 9000 becomes 6000.
                    ClipViewport cvp = new ClipViewport((int)(metrics.ContentSize.X / DpiXperMonitor), (int)(metrics.ContentSize.Y / DpiXperMonitor),
                        (int)(metrics.ContentSize.Width / DpiXperMonitor), (int)(metrics.ContentSize.Height / DpiXperMonitor), 1.0);
                    CaptureScreenShotParams cssp = new CaptureScreenShotParams("jpeg", cvp, true, true);
                    WebView2CapturedData capturedData = WebView2CapturedData.FromJSON(await this.WebView2_WebCapture.CoreWebView2.CallDevToolsProtocolMethodAsync("Page.captureScreenshot", cssp.ToJSON()));
                    using (MemoryStream capturedStream = new MemoryStream(Convert.FromBase64String(capturedData.ImgBase64)))
                    {
                        using (Bitmap capturedBitmap = (Bitmap)Bitmap.FromStream(capturedStream))
                        {
                            tempPath = WebPageCaptureModel.SaveCapturedImage(capturedBitmap, this.WebView2_WebCapture.CoreWebView2.DocumentTitle);
                        }
                    }
                }
                else
                {
                    // Output height is capped at 30000. Strips start 16384/ratio tall and advance
                    // initialY until the DPI-scaled target height is covered.
                    int saveImageHeight = (webPageHeight > webPageMaxHeight) ?
                        webPageMaxHeight : webPageHeight;
                    int toCapture = (int)(capturableHeight / DpiXperMonitor);
                    int initialY = 0;
                    int fragmentWidth = 0;
                    int webpageImgHeight = 0;
                    int webPageMaxHeightScaledWithDPI = (int)(saveImageHeight / DpiXperMonitor);
                    int contentWidthDPI = (int)(metrics.ContentSize.Width / DpiXperMonitor);
                    ObservableCollection<System.Drawing.Image> screenFragmentCollection = new ObservableCollection<System.Drawing.Image>();
                    while (initialY < webPageMaxHeightScaledWithDPI)
                    {
                        App.logger.InfoFormat("InitialY: {0}, toCapture: {1}", initialY, toCapture);
                        ClipViewport cvp = new ClipViewport(metrics.ContentSize.X, initialY, contentWidthDPI, toCapture, 1.0);
                        CaptureScreenShotParams cssp = new CaptureScreenShotParams("jpeg", cvp, true, true);
                        WebView2CapturedData capturedData = WebView2CapturedData.FromJSON(await this.WebView2_WebCapture.CoreWebView2.CallDevToolsProtocolMethodAsync("Page.captureScreenshot", cssp.ToJSON()));
                        using (MemoryStream capturedStream = new MemoryStream(Convert.FromBase64String(capturedData.ImgBase64)))
                        {
                            using (Bitmap capturedBitmap = (Bitmap)Bitmap.FromStream(capturedStream))
                            {
                                fragmentWidth = capturedBitmap.Width;
                                webpageImgHeight += capturedBitmap.Height;
                                // The decoded bitmap and its stream are disposed at the end of
                                // these using blocks, so a clone is kept for stitching.
                                Bitmap clonedBitmap = (Bitmap)capturedBitmap.Clone();
                                screenFragmentCollection.Add(clonedBitmap);
                                initialY += (int)(capturedBitmap.Height / DpiXperMonitor);
                                // Shrinks the next strip to the remainder. At ratio 1 with a
                                // target of 20000, the first strip is 16384, the next is
                                // 20000−16384 = 3616, and initialY then reaches 20000 and ends the
                                // loop.
                                if (webpageImgHeight + capturedBitmap.Height > saveImageHeight)
                                {
                                    toCapture = saveImageHeight - webpageImgHeight;
                                }
                            }
                        }
                    }
                    // Canvas width comes from the last strip's bitmap width, and its height is the
                    // capped total.
                    using (System.Drawing.Bitmap outputImage = new System.Drawing.Bitmap(fragmentWidth, saveImageHeight, PixelFormat.Format16bppRgb555))
                    {
                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(outputImage))
                        {

                            int initialImgY = 0;
                            // Strips are drawn top to bottom, each placed directly below the
                            // previous one.
                            foreach (var img in screenFragmentCollection)
                            {
                                // draw image part by part to the output same as the canvas position before capture
                                graphics.DrawImage(img, 0, initialImgY);
                                initialImgY += img.Height;
                            }
                            // The saved path is the method's result; it stays null if the capture
                            // fails before this point.
                            tempPath = WebPageCaptureModel.SaveCapturedImage(outputImage, this.WebView2_WebCapture.CoreWebView2.DocumentTitle);
                            graphics.Dispose();
                            screenFragmentCollection.Clear();
                            GC.Collect();
                            outputImage.Dispose();
                            GC.Collect();
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
                App.logger.ErrorFormat(error.Message);
                App.logger.ErrorFormat(error.StackTrace);
            }
            finally
            {
                this.IsEnabled = true;
                this.ResizeMode = ResizeMode.CanResizeWithGrip;
            }
            return tempPath;
        }
    }
}
