using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for AddWhiteboardPanel.xaml: the name and page count of a new whiteboard
    /// (AddWhiteboardPanelViewModel).
    /// </summary>
    public partial class AddWhiteboardPanel : UserControl
    {
        public AddWhiteboardPanel()
        {
            InitializeComponent();
        }
    }
}
