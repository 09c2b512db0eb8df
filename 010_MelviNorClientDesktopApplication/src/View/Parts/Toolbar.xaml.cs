using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for Toolbar.xaml: the buttons of a floating, screen-share or docked
    /// toolbar (ToolbarViewModel, ToolbarDockedViewModel) - the tools and edits shown, the buttons
    /// for the selection, the layer order menu and the tool settings; docked, also its overflow,
    /// edges and floating button.
    /// </summary>
    public partial class Toolbar : UserControl
    {
        public Toolbar()
        {
            InitializeComponent();
        }
    }
}
