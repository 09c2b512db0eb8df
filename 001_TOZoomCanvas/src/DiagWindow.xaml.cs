/*
 * Diagnostics window that binds a new DiagViewModel as its DataContext and keeps a reference to
 * one TOZoomCanvas. Clicking the button replaces the view model's TileCollection with a collection
 * built from that canvas's GetDebugInfo result. The canvas must therefore be supplied through the
 * second constructor or DisplayDeepZoom before that click.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace TOZoomCanvas
{
    public partial class DiagWindow : Window
    {
        private TOZoomCanvas TOZoomCanvas;
        private DiagViewModel diagViewModel;
        /// <summary>
        /// Both constructors create and bind the view model.
        /// </summary>
        public DiagWindow()
        {
            InitializeComponent();
            diagViewModel = new DiagViewModel();
            this.DataContext = diagViewModel;

        }

        public DiagWindow(TOZoomCanvas TOZoomCanvas)
        {
            InitializeComponent();
            diagViewModel = new DiagViewModel();
            this.DataContext = diagViewModel;
            DisplayDeepZoom(TOZoomCanvas);
        }
        public void DisplayDeepZoom(TOZoomCanvas zoomCanvas)
        {
            this.TOZoomCanvas = zoomCanvas;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var collection = this.TOZoomCanvas.GetDebugInfo();
            diagViewModel.TileCollection = new ObservableCollection<ITileHost>(collection);
        }

        private void UsingObject_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
