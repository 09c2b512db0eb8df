using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.ViewModel;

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

        /// <summary>
        /// While the page's freeze pane is being placed, a click on the page places it
        /// (SetFreezePaneCommand: the point in the viewer and the viewer's size, in which the page
        /// is centred) and goes no further.
        /// </summary>
        private void PageViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var page = PageViewer.SelectedItem as DocumentPageViewModel;
            if (page == null || !page.IsChangingFreezePane)
            {
                return;
            }

            page.SetFreezePaneCommand.Execute(new object[] { e.GetPosition(PageViewer), PageViewer.ActualWidth, PageViewer.ActualHeight });
            e.Handled = true;
        }
    }
}
