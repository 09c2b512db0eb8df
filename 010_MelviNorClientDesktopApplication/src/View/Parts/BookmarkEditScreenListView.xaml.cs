/*
 * Code-behind for a WPF user control; its layout and bindings come from XAML, which the
 * constructor loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// BookmarkEditScreenListView.xaml 的交互逻辑
    /// </summary>
    public partial class BookmarkEditScreenListView : UserControl
    {
        public BookmarkEditScreenListView()
        {
            InitializeComponent();
        }
    }
}
