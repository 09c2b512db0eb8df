/*
 * Code-behind for a WPF user control; construction just loads the XAML that holds its content.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for FileChapterView.xaml
    /// </summary>
    public partial class FileChapterView : UserControl
    {
        public FileChapterView()
        {
            InitializeComponent();
        }
    }
}
