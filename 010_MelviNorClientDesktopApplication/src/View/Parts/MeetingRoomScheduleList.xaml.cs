/*
 * Code-behind for a WPF user control; its layout and bindings come from XAML, loaded at
 * construction.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// MeetingRoomScheduleList.xaml 的交互ロジック
    /// </summary>
    public partial class MeetingRoomScheduleList : UserControl
    {
        public MeetingRoomScheduleList()
        {
            InitializeComponent();
        }
    }
}
