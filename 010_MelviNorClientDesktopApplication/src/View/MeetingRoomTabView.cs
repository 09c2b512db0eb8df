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
        /// The room menu popup closes on outside clicks by itself, so no code-behind is needed.
        /// </summary>
        public MeetingRoomTabView()
        {
            this.InitializeComponent();
        }
    }
}
