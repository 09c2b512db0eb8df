/*
 * A user control whose code-behind only loads its XAML in the constructor.
 */
namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using MelviNor.Client.UIFramework.Helper;

    /// <summary>
    /// ScheduleView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ScheduleView : UserControl
    {
        public ScheduleView()
        {
            this.InitializeComponent();
        }
    }
}
