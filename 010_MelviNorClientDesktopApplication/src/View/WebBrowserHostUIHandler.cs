using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Navigation;
using mshtml;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Gives a WPF WebBrowser the IsWebBrowserContextMenuEnabled switch that the WinForms browser
    /// has: each page the browser loads gets a contextmenu handler that answers with the switch, so
    /// false keeps the browser's own right-click menu from opening.
    /// </summary>
    public class WebBrowserHostUIHandler
    {
        /// <summary>
        /// The document's contextmenu event, reached through its COM event source.
        /// </summary>
        private static readonly ComAwareEventInfo ContextMenuEvent = new ComAwareEventInfo(typeof(HTMLDocumentEvents2_Event), "oncontextmenu");

        private readonly WebBrowser browser;

        public WebBrowserHostUIHandler(WebBrowser browser)
        {
            this.browser = browser;
            this.IsWebBrowserContextMenuEnabled = true;
            this.browser.LoadCompleted += this.Browser_LoadCompleted;
        }

        /// <summary>
        /// Whether the browser's own context menu opens on a right click.
        /// </summary>
        public bool IsWebBrowserContextMenuEnabled { get; set; }

        private void Browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Every navigation brings a new document, so the handler is added to each one.
            if (this.browser.Document != null)
            {
                ContextMenuEvent.AddEventHandler(this.browser.Document, new HTMLDocumentEvents2_oncontextmenuEventHandler(this.Document_ContextMenu));
            }
        }

        /// <summary>
        /// The document's answer to a right click: false cancels the browser's menu.
        /// </summary>
        private bool Document_ContextMenu(IHTMLEventObj pEvtObj)
        {
            return this.IsWebBrowserContextMenuEnabled;
        }
    }
}
