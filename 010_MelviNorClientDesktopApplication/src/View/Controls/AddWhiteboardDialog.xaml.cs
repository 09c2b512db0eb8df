/*
 * Dialog that shows the whiteboard panel bound to the given view model and reports completion when
 * that view model raises PropertyChanged for AddWhiteboardVisibility. Callers awaiting
 * WaitForButtonPressAsync get the task of one completion source, which finishes with OK on the
 * first such notification.
 */
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.ComponentModel;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Interaction logic for AddWhiteboardDialog.xaml
    /// </summary>
    public partial class AddWhiteboardDialog : BaseMessageDialog
    {
        public AddWhiteboardDialog(TOWindow parentWindow, AddWhiteboardPanelViewModel addWhiteboardVM) : base(parentWindow, new MetroDialogSettings())
        {
            InitializeComponent();
            AddWhiteboardPanelView.DataContext = addWhiteboardVM;
            addWhiteboardVM.PropertyChanged += AddWhiteboardVM_PropertyChanged;
        }

        private TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();



        private void AddWhiteboardVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("AddWhiteboardVisibility"))
            {
                // TrySetResult leaves the already finished task untouched on later notifications,
                // where SetResult would throw.
                tcs.TrySetResult(MessageDialogResult.OK);
            }
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            return tcs.Task;
        }

    }

}
