using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for MeetingContentView.xaml: the files of a meeting
    /// (MeetingContentViewModel) - their list, bookmarks and chapters, what can be added, and the
    /// file shown (two side by side in the split view).
    /// </summary>
    public partial class MeetingContentView : UserControl
    {
        public MeetingContentView()
        {
            InitializeComponent();
        }
    }
}
