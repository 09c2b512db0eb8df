using System.Windows.Controls;

namespace VideoInformation
{
    /// <summary>
    /// The figures table that MainWindow and VideoInformationWindow share.
    /// </summary>
    public partial class VideoFiguresView : UserControl
    {
        public VideoFiguresView()
        {
            InitializeComponent();
        }
    }
}
