/*
 * Hosts a meeting-key panel as a dialog. It passes the supplied view model to the panel as its
 * data context and completes the dialog with `CloseMeetingKeyPanel` once that view model reports a
 * `MeetingKeyPanelVisibility` change.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Interaction logic for MeetingKeySettingViewDialog.xaml
    /// </summary>
    public partial class MeetingKeySettingViewDialog : BaseMessageDialog
    {
        TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();
        public MeetingKeySettingViewDialog(TOWindow parentWindow, MeetingKeyViewModel meetingKeyVM) : base(parentWindow, new MetroDialogSettings())
        {
            InitializeComponent();
            MeetingKeyPanelView.DataContext = meetingKeyVM;
            meetingKeyVM.PropertyChanged += MeetingKeyVM_PropertyChanged;
        }

        /// <summary>
        /// Any change notification for that property name completes the task, whatever the new
        /// value. Repeat notifications are ignored by `TrySetResult`.
        /// </summary>
        private void MeetingKeyVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("MeetingKeyPanelVisibility"))
            {
                tcs.TrySetResult(MessageDialogResult.CloseMeetingKeyPanel);
            }
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            return tcs.Task;
        }
    }
}
