/*
 * Code-behind for the notes edit view, whose constructor only loads the markup and adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.State;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// NotesEditView.xaml の相互作用ロジック
    /// </summary>
    public partial class NotesEditView : UserControl
    {
        public NotesEditView()
        {
            this.InitializeComponent();
        }
    }
}
