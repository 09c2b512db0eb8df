/*
 * Code-behind for a WPF user control; all of its layout comes from XAML loaded at construction.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// GuestLibrarySettingPanel.xaml 的交互逻辑
    /// </summary>
    public partial class GuestLibrarySettingPanel : UserControl
    {
        public GuestLibrarySettingPanel()
        {
            InitializeComponent();
        }
    }
}
