/*
 * Code-behind for a WPF user control; its constructor only loads the XAML that defines its
 * content.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for FileChapterAddEditView.xaml
    /// </summary>
    public partial class FileChapterAddEditView : UserControl
    {
        public FileChapterAddEditView()
        {
            InitializeComponent();
        }
    }
}
