using System.Windows;

namespace VideoInformation
{
    /// <summary>
    /// The window that VideoControlModel opens over the program's call.
    /// </summary>
    public partial class VideoInformationWindow : Window
    {
        public VideoInformationWindow()
        {
            InitializeComponent();
        }
    }
}
