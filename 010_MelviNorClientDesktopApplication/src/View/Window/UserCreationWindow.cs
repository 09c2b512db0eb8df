using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// The server's page for creating the account of a user signing in with an OpenID provider
    /// for the first time (the address comes with NeedUserCreationException): a browser in a
    /// modal window, closed by the user once done.
    /// </summary>
    public class UserCreationWindow : TOWindow
    {
        public UserCreationWindow()
        {
            Title = "MelviNor";
            Width = 800;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            WebBrowser = new WebBrowser();
            Content = WebBrowser;
            Closed += (s, e) => WebBrowser.Dispose();
        }

        /// <summary>
        /// The browser showing the page; its Source is the page's address.
        /// </summary>
        public WebBrowser WebBrowser { get; private set; }
    }
}
