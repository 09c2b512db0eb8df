/*
 * Code-behind for a WPF user control whose content is defined in XAML; the constructor only loads
 * that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// BookmarkInMeetingListView.xaml 的交互逻辑
    /// </summary>
    public partial class BookmarkInMeetingListView : UserControl
    {
        public BookmarkInMeetingListView()
        {
            InitializeComponent();
        }
    }
}
