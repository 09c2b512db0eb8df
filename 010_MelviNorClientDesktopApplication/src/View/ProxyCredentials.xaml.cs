using System.Windows;

namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;

    /// <summary>
    /// ProxyCredentials.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProxyCredentials : UserControl
    {
        /// <summary>
        /// Proxy credential entry has no code-behind handling, and the password boxes here don't
        /// open the on-screen keyboard.
        /// </summary>
        public ProxyCredentials()
        {
            this.InitializeComponent();
        }
    }
}
