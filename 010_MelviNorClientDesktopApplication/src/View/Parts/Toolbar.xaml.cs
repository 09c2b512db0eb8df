using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for Toolbar.xaml: the buttons of a floating or screen-share toolbar
    /// (ToolbarViewModel) - the tools and edits shown, the buttons for the selection, and the
    /// layer order menu.
    /// </summary>
    public partial class Toolbar : UserControl
    {
        public Toolbar()
        {
            InitializeComponent();
        }
    }
}
