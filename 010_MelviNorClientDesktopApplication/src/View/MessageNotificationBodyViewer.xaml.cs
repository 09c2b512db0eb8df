/*
 * Shows the HTML body of a message notification in a web browser control. The control starts on a
 * plain grey page. When its DataContext becomes a MessageNotificationBodyContentViewModel, it
 * awaits Load, decodes the HTML bytes and shows them. Every loaded document has its right-click
 * menu suppressed. Navigations that carry a Uri are cancelled, and http or https links are opened
 * in the default browser through OpenLinksInDefaultBrowser. The airspace control is set to Auto on
 * load and None on unload, and the browser is disposed when the control unloads.
 */
using mshtml;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Interaction logic for MessageNotificationBodyViewer.xaml
    /// </summary>
    public partial class MessageNotificationBodyViewer : UserControl
    {
        /// <summary>
        /// Logger for this type, used only for link-opening errors. The debug traces go through
        /// App.logger.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Placeholder page shown until notification content arrives, so the viewer is grey instead
        /// of blank white.
        /// </summary>
        private string htmlDefaultView = "<html><style>body {background-color: #D3D3D3}</style><body></body></html>";
        public MessageNotificationBodyViewer()
        {
            App.logger.Debug("<===== MessageNotificationBodyViewer, Constructor");
            InitializeComponent();
            // Pages given to NavigateToString have no Uri, so the Navigating handler lets them
            // through.
            webBrowser_HTMLViewer.NavigateToString(htmlDefaultView);
            webBrowser_HTMLViewer.LoadCompleted += new LoadCompletedEventHandler(WebBrowser_HTMLViewer_LoadCompleted);
            webBrowser_HTMLViewer.Navigating += new NavigatingCancelEventHandler(WebBrowser_HTMLViewer_Navigating);
            this.Loaded += new RoutedEventHandler(MessageNotificationBodyViewer_Loaded);
            this.Unloaded += new RoutedEventHandler(MessageNotificationBodyViewer_Unloaded);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(MessageNotificationBodyViewer_DataContextChanged);
        }

        private void MessageNotificationBodyViewer_Loaded(object sender, RoutedEventArgs e)
        {
            App.logger.Debug("<===== MessageNotificationBodyViewer, MessageNotificationBodyViewer_Loaded");
            airSpaceControl.AirspaceMode = Microsoft.DwayneNeed.Interop.AirspaceMode.Auto;
        }

        private void MessageNotificationBodyViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            App.logger.Debug("<===== MessageNotificationBodyViewer, MessageNotificationBodyViewer_Unloaded");
            webBrowser_HTMLViewer.Dispose();
            airSpaceControl.AirspaceMode = Microsoft.DwayneNeed.Interop.AirspaceMode.None;
        }

        private async void MessageNotificationBodyViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null)
                return;

            MessageNotificationBodyContentViewModel vm = this.DataContext as MessageNotificationBodyContentViewModel;
            // A DataContext of any other type is ignored, and the current page stays.
            if (vm == null)
                return;
            // The await resumes on the UI thread, so the browser is updated from the thread that
            // owns it.
            await vm.Load();
            // If Load yields no bytes, the placeholder or earlier content stays on screen.
            if (vm.MessageNotifHTMLFileBytes == null)
                return;

            using (MemoryStream stream = new MemoryStream(vm.MessageNotifHTMLFileBytes))
            {
                // The bytes are read as UTF-8 unless a byte order mark names another encoding,
                // which then takes precedence.
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8, true))
                {
                    App.logger.Debug("<===== MessageNotificationBodyViewer, DataContextChanged, load content");
                    string content = streamReader.ReadToEnd();

                    webBrowser_HTMLViewer.NavigateToString(content);
                }
            }
        }

        /// <summary>
        /// A single static description of the MSHTML document's oncontextmenu event, shared by all
        /// instances and used to attach handlers to each new document.
        /// </summary>
        private static readonly ComAwareEventInfo ContextMenuEvent = new ComAwareEventInfo(typeof(HTMLDocumentEvents2_Event), "oncontextmenu");

        private void WebBrowser_HTMLViewer_LoadCompleted(object sender, NavigationEventArgs e)
        {
            App.logger.Debug("<===== MessageNotificationBodyViewer, WebBrowser_HTMLViewer_LoadCompleted");
            // Each loaded document answers a right click with false, so the browser's own menu
            // (back, refresh, open in a new window) never opens over the notification.
            if (webBrowser_HTMLViewer.Document != null)
            {
                ContextMenuEvent.AddEventHandler(webBrowser_HTMLViewer.Document, new HTMLDocumentEvents2_oncontextmenuEventHandler(pEvtObj => false));
            }
        }

        private void WebBrowser_HTMLViewer_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Only allow HTMLDocument, reject any other links(E.g. webpage, documents, etc.)
            if (e.Uri == null) //HTMLDocument will have null Uri
                return;

            // cancel navigating to third party websites in webbrowser control
            // display third party website in external default browser
            e.Cancel = true;
            // Relative links, and schemes such as mailto or file, are only logged. Since the
            // navigation was already cancelled, nothing opens for them.
            if (!e.Uri.IsAbsoluteUri
                || (e.Uri.Scheme != Uri.UriSchemeHttp && e.Uri.Scheme != Uri.UriSchemeHttps))
            {
                logger.ErrorFormat("link not opened in default Browser, unsupported scheme. {0}", e.Uri);
                return;
            }
            try
            {
                // Failures to launch the default browser are caught and logged, so they never
                // escape this navigation event handler.
                OpenLinksInDefaultBrowser.OpenLink(e.Uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("failed to open default Browser. {0}", ex.Message);
                logger.ErrorFormat(ex.StackTrace);
            }
        }
    }
}
