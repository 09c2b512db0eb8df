namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.IO.Compression;

    /// <summary>
    /// SendLogView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SendLogView : UserControl
    {
        /// <summary>
        /// Log sending happens outside this class, and this view only loads its layout.
        /// </summary>
        public SendLogView()
        {
            this.InitializeComponent();
        }
    }
}
