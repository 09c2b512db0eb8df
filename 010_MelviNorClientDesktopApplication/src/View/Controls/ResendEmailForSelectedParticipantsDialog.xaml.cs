using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    using UIFramework.View.Controls;
    using UIFramework.View.Controls.Dialogs;

    /// <summary>
    /// Interaction logic for ResendEmailForSelectedParticipantsDialog.xaml
    /// </summary>
    public partial class ResendEmailForSelectedParticipantsDialog : BaseMessageDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResendEmailForSelectedParticipantsDialog"/> class.
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        /// <param name="resendMailNameList">The names of the participants the mail is sent to again.</param>
        /// <param name="notToSendMailNameList">The names of the participants the mail is not sent to.</param>
        /// <param name="isForRoom">if set to <c>true</c> the dialog is shown for a room.</param>
        internal ResendEmailForSelectedParticipantsDialog(TOWindow parentWindow, string resendMailNameList ,string notToSendMailNameList, bool isForRoom = false)
            : base(parentWindow, new MetroDialogSettings())
        {
            // The named elements below exist only after InitializeComponent has run.
            InitializeComponent();
            ResendMailTextBlock.Text = resendMailNameList;
            NotToSendTextBlock.Text = notToSendMailNameList;
            // Only the "not sent" heading changes between room and meeting. The heading above the
            // resend list is not set here.
            if (isForRoom)
            {
                NotToSendLabel.Text = MelviNor.Client.Desktop.Application.Resources.Strings.ResendMailDialog_NotSend_Room_Message;
            }
            else
            {
                NotToSendLabel.Text = MelviNor.Client.Desktop.Application.Resources.Strings.ResendMailDialog_NotSend_Meeting_Message;
            }
            // If there is nobody to resend to, the list and the Send button are both hidden.
            // Cancel is then the only button, so a click can only give a Negative result.
            if (string.IsNullOrEmpty(resendMailNameList))
            {
                ResendMailPanel.Visibility = Visibility.Collapsed;
                PART_SendButton.Visibility = Visibility.Collapsed;
            }
            // An empty "not sent" list is collapsed, so its heading never shows on its own.
            if (string.IsNullOrEmpty(notToSendMailNameList))
            {
                NotToSendPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Waits for button press async.
        /// </summary>
        /// <returns></returns>
        /// <seealso cref="MelviNor.Client.UIFramework.View.Controls.Dialogs.BaseMessageDialog.WaitForButtonPressAsync" />
        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // The focus calls are queued on the dispatcher, so they run after the current layout
            // work and not during this call. Send takes focus so that Return confirms straight
            // away.
            Dispatcher.BeginInvoke(new Action(() => { Focus(); PART_SendButton.Focus(); }));

            // The handlers are attached here, not in the constructor. Key and click input
            // therefore completes only the task returned by this call.
            this.PART_SendButton.KeyDown += PART_SendButton_KeyDown;
            this.PART_SendButton.Click += PART_SendButton_Click;

            this.PART_CancelButton.KeyDown += PART_CancelButton_KeyDown;
            this.PART_CancelButton.Click += PART_CancelButton_Click;

            return this.tcs.Task;
        }

        /// <summary>
        /// The dialog has one completion source. TrySetResult ignores a second press after a result
        /// is set, where SetResult would throw.
        /// </summary>
        TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();

        /// <summary>
        /// Handles the KeyDown event of the PART_SendButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
        private void PART_SendButton_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return confirms. Other keys on the Send button are ignored.
            if (e.Key == Key.Return)
            {
                this.CleanUpHandlers();
                this.tcs.TrySetResult(MessageDialogResult.Affirmative);
            }
        }

        /// <summary>
        /// Handles the Click event of the PART_SendButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void PART_SendButton_Click(object sender, RoutedEventArgs e)
        {
            this.CleanUpHandlers();
            this.tcs.TrySetResult(MessageDialogResult.Affirmative);
            // Marked handled so the click does not bubble to parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// Handles the KeyDown event of the PART_CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
        private void PART_CancelButton_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels only while the Cancel button has keyboard focus.
            if (e.Key == Key.Escape)
            {
                this.CleanUpHandlers();
                this.tcs.TrySetResult(MessageDialogResult.Negative);
            }
        }

        /// <summary>
        /// Handles the Click event of the PART_CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.CleanUpHandlers();
            this.tcs.TrySetResult(MessageDialogResult.Negative);
            e.Handled = true;
        }

        /// <summary>
        /// Cleans up handlers.
        /// </summary>
        /// <returns></returns>
        private Action CleanUpHandlers()
        {
            return () =>
            {
                this.PART_SendButton.Click -= PART_SendButton_Click;
                this.PART_SendButton.KeyDown -= PART_SendButton_KeyDown;

                this.PART_CancelButton.Click -= PART_CancelButton_Click;
                this.PART_CancelButton.KeyDown -= PART_CancelButton_KeyDown;
            };
        }
    }
}
