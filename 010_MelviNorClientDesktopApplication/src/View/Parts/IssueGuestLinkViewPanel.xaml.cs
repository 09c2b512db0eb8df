/*
 * Code-behind for a WPF user control; the constructor only loads the XAML that defines its
 * content.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// IssueGuestLinkViewPanel.xaml 的交互逻辑
    /// </summary>
    public partial class IssueGuestLinkViewPanel : UserControl
    {
        public IssueGuestLinkViewPanel()
        {
            InitializeComponent();
        }
    }
}
