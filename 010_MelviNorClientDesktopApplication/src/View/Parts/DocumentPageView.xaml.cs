using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for DocumentPageView.xaml: the pages of a document or note file
    /// (AbstractFileViewModel) in a TOPageViewer - the selected page's zoom tiles or note page,
    /// with its ink layer (TOInkCanvas) above.
    /// </summary>
    public partial class DocumentPageView : UserControl
    {
        public DocumentPageView()
        {
            InitializeComponent();
        }
    }
}
