/*
 * Code-behind for the message notification view, whose constructor only loads the markup and adds
 * no behaviour.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// MessageNotificationView.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageNotificationView : UserControl
    {
        public MessageNotificationView()
        {
            this.InitializeComponent();
        }
    }
}
