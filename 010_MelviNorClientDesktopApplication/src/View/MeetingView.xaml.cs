namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;

    /// <summary>
    /// MeetingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MeetingView : UserControl
    {
        /// <summary>
        /// Everything the meeting view shows comes from its XAML and bindings.
        /// </summary>
        public MeetingView()
        {
            this.InitializeComponent();
        }
    }
}
