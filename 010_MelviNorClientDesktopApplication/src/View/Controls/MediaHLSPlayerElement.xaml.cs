using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using MelviNor.Client.Desktop.Application.HLSPlayer;
using System.Dynamic;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Interaction logic for MediaHLSPlayerElement.xaml
    /// </summary>
    public class MediaHLSPlayerElement : UserControl, System.Windows.Markup.IComponentConnector
    {
        #region DependencyProperties

        private static readonly DependencyProperty VolumeProperty = DependencyProperty.Register("Volume",
                typeof(double), typeof(MediaHLSPlayerElement), new PropertyMetadata(0.5, VolumeChanged));

        private static readonly DependencyProperty HLSVideoLevelProperty = DependencyProperty.Register("HLSVideoLevel",
                typeof(int), typeof(MediaHLSPlayerElement), new PropertyMetadata(-1, HLSVideoLevelChanged));

        private static readonly DependencyProperty IsLoopProperty = DependencyProperty.Register("IsLoop",
                typeof(bool), typeof(MediaHLSPlayerElement), new PropertyMetadata(false));

        public static readonly DependencyProperty IsMediaActivatedCommandProperty =
            DependencyProperty.Register(nameof(IsMediaActivatedCommand),
            typeof(ICommand),
            typeof(MediaHLSPlayerElement));

        private static readonly DependencyProperty IsSoftwareRenderingOnProperty =
            DependencyProperty.Register(nameof(IsSoftwareRenderingOn),
            typeof(bool),
            typeof(MediaHLSPlayerElement), new PropertyMetadata(false));

        public static readonly DependencyProperty WV2InitializedCommandProperty =
            DependencyProperty.Register(nameof(WV2InitializedCommand),
            typeof(ICommand),
            typeof(MediaHLSPlayerElement));

        public static readonly DependencyProperty WV2HLSPlayerModelProperty =
            DependencyProperty.Register(nameof(WV2HLSPlayerModel),
            typeof(WV2HLSPlayerModel),
            typeof(MediaHLSPlayerElement));

        #endregion

        private Uri _source;
        private MediaPlayState _playState;
        private TimeSpan _position;
        private TimeSpan tmpDuration;
        private TimeSpan _duration;
        private Size videoSizeResolution;


        private bool isMediaOpened = false;

        private const string HLSPlayerFileName = "HLSPlayer.html";
        private const string HLSFolderName = "HLSPlayer";

        #region WebBrowser for HLS
        private const string WebBrowserURIFileFormat_HLS = "file:///{0}/{1}/{2}";
        private const string WB_NAME = "webBrowserHLS";
        private const string AIRSPACEDECORATOR_NAME = "airSpaceControl";

        private System.Windows.Controls.WebBrowser webBrowserHLS;
        private Microsoft.DwayneNeed.Interop.AirspaceDecorator airSpaceControl;
        #endregion

        #region WebView2 for HLS
        private const string WV2CCHLS_NAME = "wv2CCHLS";

        private WebView2CompositionControlView wv2CCHLS;
        private bool _wv2Recreated = false;
        #endregion

        /// <summary>
        /// Triggered when HTML is ready to play a video
        /// </summary>
        public event EventHandler MediaOpened;
        /// <summary>
        /// Triggered when html fails to play a video
        /// </summary>
        public event EventHandler MediaFailed;
        /// <summary>
        /// Triggered When the video playback ends
        /// </summary>
        public event EventHandler MediaEnded;
        /// <summary>
        /// Triggered when video is loading by the HTML.
        /// </summary>
        public event EventHandler BufferingStarted;
        /// <summary>
        /// Triggered when video is ready to start playing after buffering
        /// </summary>
        public event EventHandler BufferingEnded;
        /// <summary>
        /// Triggered when the HTML video area is clicked with mouse
        /// </summary>
        public event EventHandler OnScreenClicked;

        /// <summary>
        /// Triggered when duration of video has changed.
        /// </summary>
        public event EventHandler MediaDurationChanged;

        Dictionary<int, string> hlsVideoLevelSource = new Dictionary<int, string>();

        internal CustomContentControl ContentControlHLSBrowser;

        private bool _contentLoaded;

        string CurrentDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        public MediaHLSPlayerElement()
        {
            DebugLogger("MediaHLSPlayerElement const");
            InitializeComponent();

            Loaded += MediaHLSPlayerElement_Loaded;
            Unloaded += MediaHLSPlayerElement_Unloaded;
            ContentControlHLSBrowser.TemplateChanged += ContentControlHLSBrowser_TemplateChanged;
            IsSoftwareRenderingOn = Convert.ToBoolean(Properties.Settings.Default.SoftwareRenderingV01);
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void MediaHLSPlayerElement_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLogger("MediaHLSPlayerElement_Loaded");
            ContentControlHLSBrowser.TemplateChanged -= ContentControlHLSBrowser_TemplateChanged;
            ContentControlHLSBrowser.TemplateChanged += ContentControlHLSBrowser_TemplateChanged;
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
            SelectBrowserTemplate();
        }

        private void MediaHLSPlayerElement_Unloaded(object sender, RoutedEventArgs e)
        {
            DebugLogger("MediaHLSPlayerElement_Unloaded");
            ContentControlHLSBrowser.TemplateChanged -= ContentControlHLSBrowser_TemplateChanged;
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;

            ClearObjectsForWebBrowser();
            ClearObjectsForWebView2();
        }

        private void ContentControlHLSBrowser_TemplateChanged(object sender, EventArgs e)
        {
            DebugLogger($"ContentControlHLSBrowser_TemplateChanged: IsSoftwareRenderingOn: {IsSoftwareRenderingOn}, IsLoaded: {IsLoaded}");
            if (!IsLoaded)
            {
                return;
            }
            SelectBrowserTemplate();
        }

        private void SelectBrowserTemplate()
        {
            DebugLogger($"MediaHLSPlayerElement SelectBrowserTemplate IsSoftwareRenderingOn: {IsSoftwareRenderingOn}");
            if (IsSoftwareRenderingOn)
            {
                GetTemplateForWebBrowser();
            }
            else
            {
                GetTemplateForWebView2();
            }
        }

        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals(nameof(Properties.Settings.Default.SoftwareRenderingV01)))
            {
                IsSoftwareRenderingOn = Convert.ToBoolean(Properties.Settings.Default.SoftwareRenderingV01);
                DebugLogger($"Default_PropertyChanged: IsSoftwareRenderingOn: {IsSoftwareRenderingOn}");
            }
        }

        /// <summary>
        /// Source is an URI that gets loaded into the playback area
        /// </summary>
        public Uri Source
        {
            get { return _source; }
            set
            {
                if(_source == null)
                {
                    EventHandlerHelper.RaiseEvent(BufferingStarted, this);
                }
                _source = value;
                if (isMediaOpened == true)
                {
                    pageLoaded();
                }
                isMediaOpened = false;
            }
        }

        /// <summary>
        /// Current play state of the Media Player
        /// </summary>
        public MediaPlayState PlayState
        {
            get { return _playState; }
            private set
            {
                _playState = value;
            }
        }
        /// <summary>
        /// Returns the current position of the player
        /// </summary>
        public TimeSpan Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _SetPosition(value.TotalSeconds);
            }
        }
        /// <summary>
        /// Returns the total duration of the Media Player
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }
        }

        public Dictionary<int, string> HLSVideoLevelSource
        {
            get
            {
                return hlsVideoLevelSource;
            }
        }

        public Size VideoSizeResolution
        {
            get
            {
                return videoSizeResolution;
            }
        }

        /// <summary>
        /// Sets the Volume for html video from 0.0 to 1.0
        /// </summary>
        public double Volume
        {
            get { return (double)GetValue(VolumeProperty); }
            set
            {
                SetCurrentValue(VolumeProperty, value);
            }
        }

        private static void VolumeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MediaHLSPlayerElement control = (MediaHLSPlayerElement)(object)d;
            control.SetVolume((double)e.NewValue);
        }

        /// <summary>
        /// Sets the Quality level for html video.
        /// </summary>
        public int HLSVideoLevel
        {
            get
            {
                return (int)GetValue(HLSVideoLevelProperty);
            }
            set
            {
                SetCurrentValue(HLSVideoLevelProperty, value);
            }
        }

        private static void HLSVideoLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MediaHLSPlayerElement control = (MediaHLSPlayerElement)(object)d;
            control.SetVideoHLSLevel((int)e.NewValue);
        }

        /// <summary>
        /// Sets the loop option
        /// </summary>
        public bool IsLoop
        {
            get { return (bool)GetValue(IsLoopProperty); }
            set
            {
                SetCurrentValue(IsLoopProperty, value);
            }
        }

        /// <summary>
        /// Execute when video area clicked
        /// </summary>
        public ICommand IsMediaActivatedCommand
        {
            get { return (ICommand)GetValue(IsMediaActivatedCommandProperty); }
            set { SetValue(IsMediaActivatedCommandProperty, value); }
        }

        public bool IsSoftwareRenderingOn
        {
            get
            {
                return (bool)GetValue(IsSoftwareRenderingOnProperty);
            }
            set
            {
                SetCurrentValue(IsSoftwareRenderingOnProperty, value);
            }
        }

        public ICommand WV2InitializedCommand
        {
            get { return (ICommand)GetValue(WV2InitializedCommandProperty); }
            set { SetValue(WV2InitializedCommandProperty, value); }
        }

        public WV2HLSPlayerModel WV2HLSPlayerModel
        {
            get => (WV2HLSPlayerModel)GetValue(WV2HLSPlayerModelProperty);
            set => SetValue(WV2HLSPlayerModelProperty, value);
        }

        #region WebBrowser HLS 

        private void GetTemplateForWebBrowser()
        {
            try
            {
                DebugLogger($"GetTemplateForWebBrowser");
                ClearObjectsForWebView2();
                airSpaceControl = ContentControlHLSBrowser.Template.FindName(AIRSPACEDECORATOR_NAME, ContentControlHLSBrowser) as Microsoft.DwayneNeed.Interop.AirspaceDecorator;
                airSpaceControl.AirspaceMode = Microsoft.DwayneNeed.Interop.AirspaceMode.UseBitmap;

                webBrowserHLS = ContentControlHLSBrowser.Template.FindName(WB_NAME, ContentControlHLSBrowser) as System.Windows.Controls.WebBrowser;

                webBrowserHLS.ObjectForScripting = new BoundObject(
                                                                    updateVideo,
                                                                    pageLoaded,
                                                                    onReceivedError,
                                                                    onScreenClicked,
                                                                    initHTMLDebug,
                                                                    debugLog,
                                                                    VideoResolution,
                                                                    videoHLSLevels,
                                                                    VideoEnded
                                                                );

                WebBrowserNavigate();
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("MediaHLSPlayerElement GetTemplateForWebBrowser: Error: {0} \r\n->{1} \r\n->{2}", (object)ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        private void ClearObjectsForWebBrowser()
        {
            try
            {
                DebugLogger($"ClearObjectsForWebBrowser");
                if (airSpaceControl != null)
                {
                    airSpaceControl.AirspaceMode = Microsoft.DwayneNeed.Interop.AirspaceMode.Regular;
                    airSpaceControl = null;
                }

                if (webBrowserHLS != null)
                {
                    if (webBrowserHLS.ObjectForScripting != null)
                    {
                        webBrowserHLS.ObjectForScripting = null;
                    }
                    webBrowserHLS.Dispose();
                    webBrowserHLS = null;
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("MediaHLSPlayerElement ClearObjectsForWebBrowser: Error: {0} \r\n->{1} \r\n->{2}", (object)ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        private void WebBrowserNavigate()
        {
            DebugLogger($"WebBrowserNavigate");
            webBrowserHLS.Navigate(new Uri(String.Format(WebBrowserURIFileFormat_HLS, CurrentDir, HLSFolderName, HLSPlayerFileName)));
        }

        private bool ExecuteJavaScriptAsync(string script, object[] parameter = null)
        {
            DebugLogger($"ExecuteJavaScriptAsync");
            try
            {
                if (parameter != null)
                {
                    webBrowserHLS.InvokeScript(script, parameter);
                }
                else
                {
                    webBrowserHLS.InvokeScript(script);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region WebView2 HLS
        private void GetTemplateForWebView2()
        {
            try
            {
                DebugLogger($"GetTemplateForWebView2");
                ClearObjectsForWebBrowser();
                wv2CCHLS = ContentControlHLSBrowser.Template.FindName(WV2CCHLS_NAME, ContentControlHLSBrowser) as WebView2CompositionControlView;
                wv2CCHLS.JsHostObject = new WV2_BoundObject(
                                                                    updateVideo,
                                                                    pageLoaded,
                                                                    onReceivedError,
                                                                    onScreenClicked,
                                                                    initHTMLDebug,
                                                                    debugLog,
                                                                    VideoResolution,
                                                                    videoHLSLevels,
                                                                    VideoEnded
                                                                );

                PrepareObjectsForNavigatingInWebView2();

            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("MediaHLSPlayerElement GetTemplateForWebView2: Error: {0} \r\n->{1} \r\n->{2}", (object)ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        private void ClearObjectsForWebView2()
        {
            DebugLogger($"ClearObjectsForWebView2 ");
            if (wv2CCHLS != null)
            {
                wv2CCHLS.WebView2InitializationCompleted -= WebView2HLS_WebView2InitializationCompleted;
                WV2InitializedCommand?.Execute(null);
                App.logger.InfoFormat(String.Format("MediaHLSPlayerElement {0} ClearObjectsForWebView2 webView2HLS", this.GetHashCode()));

                wv2CCHLS = null;
            }
        }

        private void PrepareObjectsForNavigatingInWebView2()
        {
            DebugLogger($"PrepareObjectsForNavigatingInWebView2");
            wv2CCHLS.HLSSessionCookie = WV2HLSPlayerModel.SessionCookie;
            wv2CCHLS.URLToNavigate = WV2HLSPlayerModel.WV2HLSPageSource;

            wv2CCHLS.WebView2InitializationCompleted += WebView2HLS_WebView2InitializationCompleted;
        }

        private void WebView2HLS_WebView2InitializationCompleted(object sender, bool wv2Recreated)
        {
            DebugLogger($"WebView2HLS_WebView2InitializationCompleted");
            if (WV2InitializedCommand != null)
            {               
                WV2InitializedCommand.Execute(wv2CCHLS.BrowserProcessId);
                _wv2Recreated = wv2Recreated;
            }
        }

        private bool WV2_ExecuteJavaScriptAsync(string script)
        {
            DebugLogger($"ExecuteJavaScriptAsync: script: " + script);
            try
            {
                if (!IsLoaded)
                {
                    return false;
                }
                wv2CCHLS.WV2ExecuteScript(script);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        public void Play()
        {
            DebugLogger($"Play");
            if (isMediaOpened == false)
            {
                return;
            }

            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"Play: WV2_Script");
                string script = "playVideo()";
                WV2_ExecuteJavaScriptAsync(script);
                return;
            }
            
            string method = "playVideo";

            ExecuteJavaScriptAsync(method);
        }

        public void Pause()
        {
            DebugLogger($"Pause");

            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"Pause: WV2_Script");
                string script = "pauseVideo()";
                WV2_ExecuteJavaScriptAsync(script);
                return;
            }

            string method = "pauseVideo";


            ExecuteJavaScriptAsync(method);
        }

        public void updateVideo(double positionSeconds, double duration, bool paused)
        {
            DebugLogger($"updateVideo");
            if(_wv2Recreated)
            {
                DebugLogger($"updateVideo _wv2Recreated PlayState: {PlayState}");
                _wv2Recreated = false;
                _SetPosition(this.Position.TotalSeconds);
                if (this.PlayState.Equals(MediaPlayState.Play))
                {
                    this.Play();
                }
                return;
            }

            _position = TimeSpan.FromSeconds(positionSeconds);
            if (double.IsNaN(duration))
            {
                return;
            }
            try
            {
                DebugLogger($"updateVideo, in try catch");
                _duration = TimeSpan.FromSeconds(duration);
                if (tmpDuration != _duration)
                {
                    DebugLogger($"updateVideo, in try catch, tmpDuration != _duration");
                    tmpDuration = _duration;
                    EventHandlerHelper.RaiseEvent(MediaDurationChanged, this);
                }

                if (isMediaOpened == false)
                {
                    DebugLogger($" updateVideo, !isMediaOpened");
                    isMediaOpened = true;
                    EventHandlerHelper.RaiseEvent(BufferingEnded, this);
                    EventHandlerHelper.RaiseEvent(MediaOpened, this);
                }
                DebugLogger($"updateVideo, position != this._duration");
                PlayState = (paused) ? MediaPlayState.Pause : MediaPlayState.Play;
            }
            catch (Exception ex)
            {
                App.logger.Error(ex.Message);
                App.logger.Error(ex.StackTrace);
            }
        }

        public void pageLoaded()
        {
            DebugLogger($"pageLoaded");
            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"pageLoaded WV2_Script");
                string parameter = $"\"{Source.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"")}\"";
                string script = "loadHLSSource(" + parameter + ")";
                WV2_ExecuteJavaScriptAsync(script);
                return;
            }

            string method = "loadHLSSource";

            ExecuteJavaScriptAsync(method, new object[] { Source.ToString() });


        }

        public void initHTMLDebug()
        {
            DebugLogger($"initHTMLDebug");

            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"initHTMLDebug: WV2_Script: App.logger.IsDebugEnabled: {App.logger.IsDebugEnabled}");
                string isDebugWebView2 = WebView2Helper.Instance.IsDebugWebView2.ToString().ToLower();

                if (App.logger.IsDebugEnabled)
                {
                    string script2 = "setDebugVideoLayer(" + isDebugWebView2 + ")";
                    WV2_ExecuteJavaScriptAsync(script2);
                }

                string script = "initDebug(" + isDebugWebView2 + ")";
                WV2_ExecuteJavaScriptAsync(script);

                return;
            }

            string method = "initDebug";
            if (App.logger.IsDebugEnabled)
            {
                ExecuteJavaScriptAsync("setDebugVideoLayer", new object[] { true });
            }

            ExecuteJavaScriptAsync(method, new object[] { false });
        }


        public void debugLog(string msg)
        {
            DebugLogger($"debugLog, from browser, {msg}");
        }

        public void onScreenClicked()
        {
            DebugLogger($"onScreenClicked");
            EventHandler onScreenClickedHandler = OnScreenClicked;
            if (onScreenClickedHandler != null)
            {
                EventHandlerHelper.RaiseEvent(onScreenClickedHandler, this);
            }

            if (PlayState.Equals(MediaPlayState.Play))
            {
                PlayState = MediaPlayState.Pause;
            }
            else
            {
                PlayState = MediaPlayState.Play;
            }

        }

        public void onReceivedError(string error)
        {
            DebugLogger($"onReceivedError");
            App.logger.Error(error);
            EventHandlerHelper.RaiseEvent(MediaFailed, this);
        }

        private void _SetPosition(double position)
        {
            DebugLogger($"_SetPosition");
            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"_SetPosition: WV2_Script");
                string script = $"setCurrentTime({position.ToString(CultureInfo.InvariantCulture)})";
                WV2_ExecuteJavaScriptAsync(script);
                return;
            }

            string method = "setCurrentTime";

            ExecuteJavaScriptAsync(method, new object[] { position });
        }

        public void SetVolume(double volume)
        {
            DebugLogger($"SetVolume");
            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"SetVolume: WV2_Script");
                string script = $"setVolumeChanged({volume.ToString(CultureInfo.InvariantCulture)})";
                WV2_ExecuteJavaScriptAsync(script);
                return;
            }

            string method = "setVolumeChanged";

            ExecuteJavaScriptAsync(method, new object[] { volume });
        }


        public void VideoResolution(double width, double height)
        {
            DebugLogger($"VideoResolution, width: {width}, height: {height}");
            videoSizeResolution = new Size(width, height);
        }

        public void videoHLSLevels(string levelsArray)
        {
            DebugLogger($"videoHLSLevels");
            var resolutionArray = levelsArray.Split(',');
            hlsVideoLevelSource.Clear();
            hlsVideoLevelSource.Add(-1, "Auto");
            for (int i = 0; i < resolutionArray.Length; i++)
            {
                hlsVideoLevelSource.Add(i, resolutionArray[i]);
            }
        }

        public void SetVideoHLSLevel(int level)
        {
            DebugLogger($"videoHLSLevels: SetVideoHLSLevel");
            if (!IsSoftwareRenderingOn)
            {
                DebugLogger($"videoHLSLevels: SetVideoHLSLevel WV2_Script");
                string script = $"setHLSVideoLevel({level})";
                WV2_ExecuteJavaScriptAsync(script);
                return;
            }

            string method = "setHLSVideoLevel";

            ExecuteJavaScriptAsync(method, new object[] { level });
        }

        /// <summary>
        /// Sets Current playback statu to TitleEnd and Triggers Media Ended event
        /// </summary>
        public void VideoEnded()
        {
            PlayState = MediaPlayState.TitleEnd;

            EventHandlerHelper.RaiseEvent(MediaEnded, this);

            if (IsLoop)
            {
                PlayState = MediaPlayState.Play;
            }
        }


        public void DebugLogger(string msg)
        {
        }


        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MelviNor;component/view/controls/mediahlsplayerelement.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ContentControlHLSBrowser = ((MelviNor.Client.Desktop.Application.View.Controls.CustomContentControl)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }

    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisibleAttribute(true)]
    public class BoundObject
    {
        Action<double, double, bool> _timeupdate;
        Action _pageLoaded;
        Action<string> _onReceivedError;
        Action _onScreenClicked;
        Action _initDebug;
        Action<string> _debugLog;
        Action<double, double> _videoResolution;
        Action<string> _videoHLSLevels;
        Action _videoEnded;

        public BoundObject(Action<double, double, bool> timeupdate, Action pageLoaded, Action<string> onReceivedError, Action onScreenClicked, Action initDebug,
                                Action<string> debugLog, Action<double, double> videoResolution, Action<string> videoHLSLevels, Action videoEnded)
        {
            _timeupdate = timeupdate;
            _pageLoaded = pageLoaded;
            _onReceivedError = onReceivedError;
            _onScreenClicked = onScreenClicked;
            _initDebug = initDebug;
            _debugLog = debugLog;
            _videoResolution = videoResolution;
            _videoHLSLevels = videoHLSLevels;
            _videoEnded = videoEnded;
        }

        public void timeupdate(dynamic info)
        {
            _timeupdate(info.currentTime, info.duration, info.videoPaused);
        }

        public void pageLoaded()
        {
            _pageLoaded();
        }

        public void notifyError(string error)
        {
            _onReceivedError(error);
        }

        public void onScreenClicked()
        {
            _onScreenClicked();
        }

        public void initDebug()
        {
            _initDebug();
        }

        public void debugLog(string msg)
        {
            _debugLog(msg);
        }

        public void videoResolution(double width, double height)
        {
            _videoResolution(width, height);
        }

        public void videoHLSLevels(string info)
        {
            _videoHLSLevels(info);
        }

        public void videoEnded()
        {
            _videoEnded();
        }
    }
}
