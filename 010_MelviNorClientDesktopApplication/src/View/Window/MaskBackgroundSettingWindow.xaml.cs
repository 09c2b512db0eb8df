namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// Interaction logic for MaskBackgroundSettingWindow.xaml: the camera background mask
    /// picker; MaskBackgroundSettingWindowViewModel opens it as a dialog and is its DataContext.
    /// </summary>
    public partial class MaskBackgroundSettingWindow : System.Windows.Window
    {
        public MaskBackgroundSettingWindow()
        {
            InitializeComponent();
        }
    }
}
