/*
 * Hosts a WebView2 browser inside a WPF user control, creating it when the template is applied or
 * the control loads, provided the helper reports the runtime present; otherwise only a fallback
 * element is shown. Initialization wires events, awaits the shared environment, applies settings,
 * and on completion exposes JsHostObject to page scripts and navigates to Url. Unloading or a
 * browser-process exit removes and disposes the browser: the exit path builds a new one at once,
 * while the Unloaded path waits for the next Loaded. The WebView2Control field is the shared
 * state, where null means no browser currently exists.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Helper;
namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Interaction logic for TOWebView2.xaml
    /// </summary>
    public partial class TOWebView2 : UserControl
    {
        public TOWebView2()
        {
            InitializeComponent();
            // OnApplyTemplate may already have created the browser, and the Loaded handler sees
            // that through the non-null field and skips a second creation.
            Loaded += TOWebView2_Loaded;
        }

        private void TOWebView2_Loaded(object sender, RoutedEventArgs e)
        {
            // A browser released on Unloaded is created again when the control is loaded again.
            if (WebView2Control != null || !WebView2Helper.Instance.CheckWebView2Runtime())
                return;
            CreateWV2Control();
            InitializeWebView2Async();
        }

        /// <summary>
        /// Url property to change the URL of WebView2: a browser already ready goes to a new Url
        /// at once, one still starting goes there once ready.
        /// </summary>
        public static readonly DependencyProperty UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(TOWebView2),
            new PropertyMetadata(null, (d, e) => ((TOWebView2)d).NavigateToUrl()));
        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        private WebView2 WebView2Control;

        /// <summary>
        /// Host object exposed to the scripts of the loaded page
        /// </summary>
        public static readonly DependencyProperty JsHostObjectProperty = DependencyProperty.Register("JsHostObject", typeof(object), typeof(TOWebView2));
        public object JsHostObject
        {
            get => GetValue(JsHostObjectProperty);
            set => SetValue(JsHostObjectProperty, value);
        }
        
        public override void OnApplyTemplate()
        {
            // Without a runtime no browser is built here, and the Loaded handler returns early for
            // the same reason, so the fallback stays the only content.
            if (!WebView2Helper.Instance.CheckWebView2Runtime())
            {
                PART_NoWebView2Runtime.Visibility = Visibility.Visible;
            }
            else
            {
                CreateWV2Control();
                InitializeWebView2Async();
            }
            base.OnApplyTemplate();
        }

        private void CreateWV2Control()
        {
            // FromArgb with three components makes an opaque colour, so the brush's alpha is
            // dropped: a brush of #80FF0000 gives an opaque red of 255,0,0.
            WebView2Control = new WebView2() { };
            if (Background != null)
            {
                Color bgColor = ((SolidColorBrush)Background).Color;
                WebView2Control.DefaultBackgroundColor = System.Drawing.Color.FromArgb(bgColor.R, bgColor.G, bgColor.B);
            }
            // Index 0 puts the browser first among the grid's children, so later children in the
            // same cell draw above it.
            PART_GridForWV2.Children.Insert(0, WebView2Control);
        }

        private async void InitializeWebView2Async()
        {
            try
            {
                // Handlers are attached before EnsureCoreWebView2Async so the completion event
                // raised during that call is not missed.
                WebView2Control.CoreWebView2InitializationCompleted += WebView2Control_CoreWebView2InitializationCompleted;
                WebView2Control.Unloaded += WebView2Control_Unloaded;

                await WebView2Control.EnsureCoreWebView2Async(await WebView2Helper.Instance.GetWebView2Environment());

                // These settings need CoreWebView2, which is null until the await above finishes.
                WebView2Control.CoreWebView2.Profile.PreferredColorScheme = CoreWebView2PreferredColorScheme.Light;
                WebView2Control.AllowDrop = false;

                WebView2Control.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;

                // In debug mode the default context menus and browser shortcut keys stay
                // available.
                if (!WebView2Helper.Instance.IsDebugWebView2)
                {
                    WebView2Control.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    WebView2Control.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // The method is async void, so nothing awaits it, and any failure here is only
                // logged rather than passed to a caller.
                App.logger.ErrorFormat("Failed to initialize WebView2 in TOWebView2View. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        private void WebView2Control_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Runs on each (re)initialization. JsHostObject is read at that moment, so a later
            // change does not reach an already loaded page; a later Url is navigated to when set.
            if (JsHostObject != null)
                WebView2Control.CoreWebView2.AddHostObjectToScript(WebView2Helper.ObjectScriptNameWV2, JsHostObject);

            NavigateToUrl();
        }

        private void NavigateToUrl()
        {
            // Before initialization finishes CoreWebView2 is null, so a Url set early is skipped
            // here and navigated to later from the completion handler.
            if (!string.IsNullOrEmpty(Url) && WebView2Control != null && WebView2Control.CoreWebView2 != null)
                WebView2Control.CoreWebView2.Navigate(Url);
        }

        private void WebView2Control_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (WebView2Control == null)
                    return;
                // An uninitialized browser is left in place with the field still set, so the next
                // Loaded does not create another one.
                if (WebView2Control.CoreWebView2 == null)
                    return;

                if (JsHostObject != null)
                    WebView2Control.CoreWebView2.RemoveHostObjectFromScript(WebView2Helper.ObjectScriptNameWV2);

                RemoveEventListener();

                // Disposal happens on Unloaded. A control that is unloaded and loaded again gets
                // a new browser from the Loaded handler.
                PART_GridForWV2.Children.Remove(WebView2Control);
                // After disposal the field is nulled so the Loaded handler's null check lets it
                // build a fresh browser.
                WebView2Control.Dispose();
                WebView2Control = null;
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in TOWebView2View unloading of WebView2. {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            try
            {
                App.logger.WarnFormat(String.Format("TOWebView2.xaml.cs {0}: CoreWebView2_ProcessFailed:", this.GetHashCode()) +
                String.Format(" ProcessFailedKind: {0},", e.ProcessFailedKind) +
                String.Format(" Reason: {0},", e.Reason) +
                String.Format(" ExitCode: {0}", e.ExitCode) +
                " \r\n ProcessDescription: " + e.ProcessDescription);

                // For render-process exits only the page's renderer is gone and the browser
                // process is still running, so a reload is enough; kinds other than the three
                // tested here are only logged.
                if (e.ProcessFailedKind.Equals(CoreWebView2ProcessFailedKind.RenderProcessExited) || e.ProcessFailedKind.Equals(CoreWebView2ProcessFailedKind.FrameRenderProcessExited))
                {
                    WebView2Control.CoreWebView2.Reload();
                }
                else if (e.ProcessFailedKind.Equals(CoreWebView2ProcessFailedKind.BrowserProcessExited))
                {
                    // Passing true keeps the ProcessFailed subscription on the old CoreWebView2,
                    // which is discarded with the control when it is disposed below.
                    RemoveEventListener(true);
                    PART_GridForWV2.Children.Remove(WebView2Control);
                    WebView2Control.Dispose();
                    WebView2Control = null;

                    // The replacement is built at once instead of waiting for Loaded; its
                    // completion handler re-adds JsHostObject and navigates to Url again.
                    CreateWV2Control();
                    InitializeWebView2Async();
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in TOWebView2View when processing CoreWebView2_ProcessFailed. {0} \r\n ->{1} \r\n ->{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        /// <summary>
        /// Detaches the handlers that InitializeWebView2Async attached; isRecreated skips the
        /// ProcessFailed handler, and any error is logged so the caller's teardown goes on.
        /// </summary>
        private void RemoveEventListener(bool isRecreated = false)
        {
            try
            {
                WebView2Control.CoreWebView2InitializationCompleted -= WebView2Control_CoreWebView2InitializationCompleted;
                WebView2Control.Unloaded -= WebView2Control_Unloaded;
                if (!isRecreated && WebView2Control.CoreWebView2 != null)
                    WebView2Control.CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in TOWebView2View when removing EventListener to WebView2. {0} \r\n ->{1} \r\n ->{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }
    }
}
