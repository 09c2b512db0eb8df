/*
 * Hosts a WebView2 composition control inside a templated grid. When the template is applied, it
 * creates and initializes the browser if the runtime is present, or shows a no-runtime
 * placeholder; a software-rendering indicator follows a settings flag. When initialization
 * completes, it injects the script host object and a cookie, navigates to the URL, then raises
 * WebView2InitializationCompleted with a flag saying whether the browser was rebuilt. A crashed
 * renderer reloads the page, while a browser process exit disposes the control and builds a new
 * one. Unloading detaches handlers, removes the host object and disposes the browser.
 */
using log4net;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class WebView2CompositionControlView : UserControl
    {
        /// <summary>
        /// Part names that OnApplyTemplate looks up in the control template; a part that is missing
        /// or of another type comes back null from the as cast.
        /// </summary>
        private const string PART_Grid = "PART_Grid";
        private const string PART_NoWebView2Runtime = "PART_NoWebView2Runtime";
        private const string PART_SoftwareRenderingIsOn = "PART_SoftwareRenderingIsOn";
        /// <summary>
        /// Set to true when the browser process exits and the control is rebuilt, and never reset
        /// in this class. It becomes the argument of WebView2InitializationCompleted and tells
        /// RemoveEventListener to skip the old core's ProcessFailed.
        /// </summary>
        private bool wv2Recreated = false;

        #region Fields

        private WebView2CompositionControl webView2CompositionControl;
        private Grid partGrid;
        private ContentControl partNoWebView2Runtime;
        private ContentControl partSoftwareRenderingIsOn;

        #endregion

        #region Static Constructor

        static WebView2CompositionControlView()
        {
            // Makes WPF look up this control's template, with its PART_ names, by this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(WebView2CompositionControlView),
                new FrameworkPropertyMetadata(typeof(WebView2CompositionControlView)));
        }

        #endregion

        #region Instance Constructor

        public WebView2CompositionControlView()
        {
            // Subscribes this instance to the shared settings object; the handler is removed only
            // in webView2CompositionControl_Unloaded.
            MelviNor.Client.Desktop.Application.Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        /// <summary>
        /// Keeps the software-rendering indicator in step when the setting changes at runtime;
        /// other property names are ignored. Convert.ToBoolean accepts the setting either as a bool
        /// or as text such as "True".
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(MelviNor.Client.Desktop.Application.Properties.Settings.Default.SoftwareRenderingV01)))
            {
                if (Convert.ToBoolean(MelviNor.Client.Desktop.Application.Properties.Settings.Default.SoftwareRenderingV01))
                {
                    this.partSoftwareRenderingIsOn.Visibility = Visibility.Visible;
                }
                else
                {
                    this.partSoftwareRenderingIsOn.Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised with a null sender: false after the first initialization, true after every
        /// rebuild following a browser process exit.
        /// </summary>
        public event EventHandler<bool> WebView2InitializationCompleted;

        #region Properties

        /// <summary>
        /// Read only when core initialization completes; there is no change callback, so a later
        /// value navigates nowhere until the control is rebuilt.
        /// </summary>
        public static readonly DependencyProperty URLToNavigateProperty =
            DependencyProperty.Register("URLToNavigate", typeof(string), typeof(WebView2CompositionControlView));
        public string URLToNavigate
        {
            get { return (string)GetValue(URLToNavigateProperty); }
            set { SetValue(URLToNavigateProperty, value); }
        }

        /// <summary>
        /// Exposed to page script under WebView2Helper.ObjectScriptNameWV2 when initialization
        /// completes, and removed from script on unload.
        /// </summary>
        public static readonly DependencyProperty JsHostObjectProperty =
            DependencyProperty.Register("JsHostObject", typeof(object), typeof(WebView2CompositionControlView));
        public object JsHostObject
        {
            get { return GetValue(JsHostObjectProperty); }
            set { SetValue(JsHostObjectProperty, value); }
        }

        /// <summary>
        /// Only the name, value, domain and path of this cookie are copied into the WebView2 cookie
        /// manager; other cookie fields are not passed on.
        /// </summary>
        public static readonly DependencyProperty HLSSessionCookieProperty =
            DependencyProperty.Register("HLSSessionCookie", typeof(Cookie), typeof(WebView2CompositionControlView));
        public Cookie HLSSessionCookie
        {
            get { return (Cookie)GetValue(HLSSessionCookieProperty); }
            set { SetValue(HLSSessionCookieProperty, value); }
        }

        /// <summary>
        /// A System.Drawing color, LightGray by default, applied as DefaultBackgroundColor only
        /// when a control is created, so later changes show only after a rebuild.
        /// </summary>
        public static readonly DependencyProperty WV2BackgroundProperty =
            DependencyProperty.Register("WV2Background", typeof(Color), typeof(WebView2CompositionControlView), new FrameworkPropertyMetadata(Color.LightGray));
        public Color WV2Background
        {
            get { return (Color)GetValue(WV2BackgroundProperty); }
            set { SetValue(WV2BackgroundProperty, value); }
        }

        /// <summary>
        /// Returns 0 when no control exists, for example with no runtime, and also before the core
        /// has been created.
        /// </summary>
        public uint BrowserProcessId
        {
            get
            {
                if (this.webView2CompositionControl == null)
                {
                    return 0;
                }
                if (this.webView2CompositionControl.CoreWebView2 == null)
                {
                    return 0;
                }
                return this.webView2CompositionControl.CoreWebView2.BrowserProcessId;
            }
        }

        #endregion

        #region Methods

        public override void OnApplyTemplate()
        {
            // The parts are fetched first because CreateWV2CompositionControl adds the browser
            // into partGrid.
            this.partGrid = Template.FindName(PART_Grid, this) as Grid;
            this.partNoWebView2Runtime = Template.FindName(PART_NoWebView2Runtime, this) as ContentControl;
            this.partSoftwareRenderingIsOn = Template.FindName(PART_SoftwareRenderingIsOn, this) as ContentControl;

            // Without the runtime no control is created, so BrowserProcessId stays 0 and
            // WV2ExecuteScript returns without doing anything.
            if (WebView2Helper.Instance.CheckWebView2Runtime())
            {
                this.CreateWV2CompositionControl();
            }
            else
            {
                this.partNoWebView2Runtime.Visibility = Visibility.Visible;
            }

            // Sets only the initial visible state; the template's own default applies when the
            // flag is off, and Default_PropertyChanged handles later changes.
            if (Convert.ToBoolean(MelviNor.Client.Desktop.Application.Properties.Settings.Default.SoftwareRenderingV01))
            {
                this.partSoftwareRenderingIsOn.Visibility = Visibility.Visible;
            }

            base.OnApplyTemplate();
        }

        private void CreateWV2CompositionControl()
        {
            this.webView2CompositionControl = new WebView2CompositionControl();
            this.webView2CompositionControl.MinWidth = 1;
            this.webView2CompositionControl.MinHeight = 1;
            this.webView2CompositionControl.DefaultBackgroundColor = WV2Background;
            // The control joins the visual tree before initialization starts.
            this.partGrid.Children.Add(this.webView2CompositionControl);

            // InitializeWebView2Async is async void, so this method returns before the core
            // exists; its failures are caught and logged inside it.
            this.InitializeWebView2Async();
        }

        private async void InitializeWebView2Async()
        {
            try
            {
                // Handlers are attached before EnsureCoreWebView2Async so the completion event
                // cannot be missed.
                this.webView2CompositionControl.CoreWebView2InitializationCompleted += this.webView2CompositionControl_CoreWebView2InitializationCompleted;
                this.webView2CompositionControl.Unloaded += this.webView2CompositionControl_Unloaded;
                // Waits for the environment from the helper, then for the core. After this await
                // CoreWebView2 is set, which the lines below rely on.
                await this.webView2CompositionControl.EnsureCoreWebView2Async(await WebView2Helper.Instance.GetWebView2Environment());
                this.webView2CompositionControl.CoreWebView2.Profile.PreferredColorScheme = Microsoft.Web.WebView2.Core.CoreWebView2PreferredColorScheme.Light;
                this.webView2CompositionControl.AllowDrop = false;

                // ProcessFailed is a core event, so it can only be hooked once CoreWebView2
                // exists.
                this.webView2CompositionControl.CoreWebView2.ProcessFailed += this.CoreWebView2_ProcessFailed;

                // Outside debug mode the browser shortcut keys and the default context menus are
                // turned off; debug mode keeps both.
                if (!WebView2Helper.Instance.IsDebugWebView2)
                {
                    this.webView2CompositionControl.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    this.webView2CompositionControl.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // After a failure the control stays in the grid without a core, so
                // BrowserProcessId returns 0 and scripts are skipped.
                App.logger.ErrorFormat("Failed to initialize WebView2 in WV2CompositionControlView. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        #region CoreWebView2ProcessFailed

        /// <summary>
        /// Decides the recovery from the kind of failure: a renderer or frame renderer exit reloads
        /// the same core, a browser process exit rebuilds the whole control, and any other kind is
        /// only logged.
        /// </summary>
        private void CoreWebView2_ProcessFailed(object sender, Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedEventArgs e)
        {
            try
            {
                App.logger.WarnFormat($"WV2CompositionControlView: CoreWebView2_ProcessFailed: {this.GetHashCode()}," +
                    $" ProcessFailedKind: {e.ProcessFailedKind}," +
                    $" Reason: {e.Reason}," +
                    $" ExitCode: {e.ExitCode}" +
                    $" \r\n ProcessDescription: {e.ProcessDescription}"
                    );

                if (e.ProcessFailedKind.Equals(Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedKind.RenderProcessExited) ||
                    e.ProcessFailedKind.Equals(Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedKind.FrameRenderProcessExited))
                {
                    this.webView2CompositionControl.CoreWebView2.Reload();
                }
                else if (e.ProcessFailedKind.Equals(Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedKind.BrowserProcessExited))
                {
                    // Set before the rebuild so the new control's completion event reports true.
                    this.wv2Recreated = true;
                    // Passing true removes only the control-level handlers and skips the exited
                    // core's ProcessFailed. Dropping the Unloaded handler first keeps removal from
                    // the grid from running the unload cleanup, which would also detach the
                    // settings handler.
                    this.RemoveEventListener(this.wv2Recreated);
                    this.partGrid.Children.Remove(this.webView2CompositionControl);
                    this.webView2CompositionControl.Dispose();
                    // The new control gets the same background, handlers and initialization as the
                    // first; the host object, cookie and URL are applied again when it completes.
                    this.CreateWV2CompositionControl();
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in WV2CompositionControlView when processing CoreWebView2_ProcessFailed. {0} \r\n ->{1} \r\n ->{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// The host object and cookie are set up before Navigate, so the first page load already
        /// sees them; the completion event is raised last.
        /// </summary>
        private void webView2CompositionControl_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            if (this.JsHostObject != null)
            {
                this.webView2CompositionControl.CoreWebView2.AddHostObjectToScript(WebView2Helper.ObjectScriptNameWV2, this.JsHostObject);
            }

            if (this.HLSSessionCookie != null)
            {
                var newCorewebview2cookie = this.webView2CompositionControl.CoreWebView2.CookieManager.CreateCookie(this.HLSSessionCookie.Name, this.HLSSessionCookie.Value, this.HLSSessionCookie.Domain, this.HLSSessionCookie.Path);
                this.webView2CompositionControl.CoreWebView2.CookieManager.AddOrUpdateCookie(newCorewebview2cookie);
            }
            if (!string.IsNullOrEmpty(this.URLToNavigate))
            {
                this.webView2CompositionControl.CoreWebView2.Navigate(this.URLToNavigate);
            }

            if (this.WebView2InitializationCompleted != null)
            {
                // Passes the rebuild flag, so subscribers can tell a fresh browser from a
                // replacement.
                EventHandlerHelper.RaiseEvent<Boolean>(this.WebView2InitializationCompleted, null, this.wv2Recreated);
            }
        }

        /// <summary>
        /// Does nothing when no control exists. With isRecreate false and a live core, the core's
        /// ProcessFailed handler is also removed.
        /// </summary>
        private void RemoveEventListener(bool isRecreate = false)
        {
            try
            {
                if (this.webView2CompositionControl == null)
                {
                    return;
                }

                this.webView2CompositionControl.CoreWebView2InitializationCompleted -= this.webView2CompositionControl_CoreWebView2InitializationCompleted;
                this.webView2CompositionControl.Unloaded -= this.webView2CompositionControl_Unloaded;

                // CoreWebView2 events must be called after he CoreWebView2InitializationCompleted.
                if (!isRecreate && this.webView2CompositionControl.CoreWebView2 != null)
                {
                    // Reached only on a normal teardown where the core was created.
                    this.webView2CompositionControl.CoreWebView2.ProcessFailed -= this.CoreWebView2_ProcessFailed;
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in WV2CompositionControlView RemoveEventListener for WebView2. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        private void webView2CompositionControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Detached first, before the null checks, so the settings handler goes away even
                // when the core was never created.
                MelviNor.Client.Desktop.Application.Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;

                if (this.webView2CompositionControl == null)
                {
                    return;
                }
                if (this.webView2CompositionControl.CoreWebView2 == null)
                {
                    return;
                }

                // Called with the default false, so ProcessFailed is unhooked as well.
                this.RemoveEventListener();

                if (this.JsHostObject != null)
                {
                    this.webView2CompositionControl.CoreWebView2.RemoveHostObjectFromScript(WebView2Helper.ObjectScriptNameWV2);
                }

                // Disposes only when a core exists; the control is not removed from partGrid here.
                this.webView2CompositionControl.Dispose();
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in WV2CompositionControlView unloading of WebView2. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the script and discards its result, since the method is async void. It returns
        /// silently before initialization or without the runtime, and logs any error from the
        /// script call.
        /// </summary>
        public async void WV2ExecuteScript(string script)
        {
            if (this.webView2CompositionControl == null)
            {
                return;
            }
            if (this.webView2CompositionControl.CoreWebView2 == null)
            {
                return;
            }
            try
            {
                await this.webView2CompositionControl.CoreWebView2.ExecuteScriptAsync(script);
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in WV2CompositionControlView ExecuteScript. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        #endregion
    }

}
