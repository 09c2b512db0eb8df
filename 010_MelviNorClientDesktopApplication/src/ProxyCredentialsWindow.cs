using System.Windows;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View;

namespace MelviNor.Client.Desktop.Application
{
    /// <summary>
    /// The dialog that asks for the proxy's user name and password; it shows the ProxyCredentials
    /// view over the ProxyCredentialsViewModel given as DataContext.
    /// </summary>
    public class ProxyCredentialsWindow : Window
    {
        public ProxyCredentialsWindow()
        {
            Title = Strings.ProxyCredentialsWindowTitle;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            Content = new ProxyCredentials();
        }
    }
}
