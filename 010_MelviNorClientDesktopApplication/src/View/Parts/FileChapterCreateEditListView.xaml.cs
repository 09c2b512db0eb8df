/*
 * Code-behind for a WPF user control whose elements and bindings are all declared in XAML and
 * loaded here.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for FileChapterCreateEditListView.xaml
    /// </summary>
    public partial class FileChapterCreateEditListView : UserControl
    {
        public FileChapterCreateEditListView()
        {
            InitializeComponent();
        }
    }
}
