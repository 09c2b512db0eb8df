/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined layout and
 * bindings.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for FilePropertyPanelView.xaml
    /// </summary>
    public partial class FilePropertyPanelView : UserControl
    {
        public FilePropertyPanelView()
        {
            InitializeComponent();
        }
    }
}
