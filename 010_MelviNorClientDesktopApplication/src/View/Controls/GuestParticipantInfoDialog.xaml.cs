/*
 * Shows a guest participant's name, email and access code in a dialog and waits for it to be
 * closed. WaitForButtonPressAsync wires the Close and Copy buttons to one TaskCompletionSource.
 * Close removes both handlers and completes with Affirmative, while Copy puts the access code on
 * the clipboard and leaves the dialog open. The nested GuestParticipantDetails model holds the
 * three values shown.
 */
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public partial class GuestParticipantInfoDialog : BaseMessageDialog
    {
        public GuestParticipantDetails GuestParticpiantDetails { get; set; }

        /// <summary>
        /// Each property stores its value through the base class's SetProperty, handing it the
        /// backing field by ref.
        /// </summary>
        public class GuestParticipantDetails : ModelBase
        {
            private string name;
            private string email;
            private string accessCode;

            public string Name
            {
                get
                {
                    return name;
                }

                set
                {
                    SetProperty(ref name, value);
                }
            }

            public string Email
            {
                get
                {
                    return email;
                }

                set
                {
                    SetProperty(ref email, value);
                }
            }

            public string AccessCode
            {
                get
                {
                    return accessCode;
                }

                set
                {
                    SetProperty(ref accessCode, value);
                }
            }
        }

        public GuestParticipantInfoDialog(TOWindow owningWindow, GuestParticipantDetails guestParticipantDetails) : base(owningWindow, new MetroDialogSettings()) {
            InitializeComponent();
            // The copy handler reads AccessCode from this object at click time, so any later
            // change to the object is what gets copied.
            this.GuestParticpiantDetails = guestParticipantDetails;
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync() 
        {
            // Deferred through the dispatcher so focus lands on Close after the current UI work,
            // letting Return or Space close the dialog at once.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                Focus();
                PART_CloseButton.Focus();
            }));

            TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();

            RoutedEventHandler okHandler = null;
            RoutedEventHandler copyHandler = null;
            // Removes both handlers so no click on a reused dialog reaches this finished task.
            System.Action cleanUpHandlers = () => {
                PART_CloseButton.Click -= okHandler;
                PART_CopyButton.Click -= copyHandler;
            };

            okHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.Affirmative);
                e.Handled = true;
            };

            // Copy can be pressed any number of times; it neither removes handlers nor completes
            // the task.
            copyHandler = (sender, e) =>
            {
                App.logger.Info("Guest Participant copy data to Clipboard");
                ClipboardHelper.CopyTextToClipboard(GuestParticpiantDetails.AccessCode);
                e.Handled = true;
            };

            PART_CloseButton.Click += okHandler;
            PART_CopyButton.Click += copyHandler;

            return tcs.Task;
        }
    }
}
