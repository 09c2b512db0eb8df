using System.Windows;
using System.Windows.Controls;

using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.State;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// MeetingRoomTabView.xaml の相互作用ロジック
    /// </summary>
    public partial class MeetingRoomTabView : UserControl
    {
        /// <summary>
        /// The room menu popup closes on outside clicks by itself, and when one of its choices is
        /// clicked.
        /// </summary>
        public MeetingRoomTabView()
        {
            this.InitializeComponent();
        }

        private void roomMenuButton_Click(object sender, RoutedEventArgs e)
        {
            this.roomMenuButtonPopup.IsOpen = true;
        }

        private void roomMenuButtonPopup_Click(object sender, RoutedEventArgs e)
        {
            this.roomMenuButtonPopup.IsOpen = false;
        }
    }
}
