/*
 * Code-behind for a WPF user control; its constructor just loads the XAML that defines it.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// LocalRecordPanelView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalRecordPanelView : UserControl
    {
        public LocalRecordPanelView()
        {
            InitializeComponent();
        }
    }
}
