/*
 * Code-behind for a WPF user control that passes mouse presses on itself to its view model.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for ContentView.xaml
    /// </summary>
    public partial class ContentView : UserControl
    {
        public ContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tunneling preview event reaches this control before its children, so presses on
        /// child elements still run the command, with argument true, unless DataContext is null.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // NOTE: ユーザコントロールに定義を記述するとRectangleのもクリックできないため、回りくどい実装にしてます
            if (this.DataContext != null)
            {
                (this.DataContext as ViewModel.ContentViewModel).PreviewMouseDownCommand.Execute(true);
            }
        }
    }
}
