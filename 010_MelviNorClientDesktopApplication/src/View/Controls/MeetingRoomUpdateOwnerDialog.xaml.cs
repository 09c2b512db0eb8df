/*
 * Shows a dialog for choosing a new meeting-room owner from `MeetingRoomUpdateOwnerViewModel`,
 * which also becomes its data context. `WaitForButtonPressAsync` hooks the update and cancel
 * buttons and returns a task that completes with `UpdateNewOwner` or `CancelUpdateNewOwner`.
 * Whichever completes first detaches all four handlers.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Interaction logic for MeetingRoomUpdateOwnerDialog.xaml
    /// </summary>
    public partial class MeetingRoomUpdateOwnerDialog : BaseMessageDialog
    {
        public MeetingRoomUpdateOwnerViewModel MeetingRoomUpdateOwnerViewModel { get; private set; }

        public MeetingRoomUpdateOwnerDialog(TOWindow owningWindow, MeetingRoomUpdateOwnerViewModel meetingRoomUpdateOwnerVM) : base(owningWindow, new MetroDialogSettings()
        {
            AnimateShow = true,
            AnimateHide = false
        })
        {
            InitializeComponent();
            MeetingRoomUpdateOwnerViewModel = meetingRoomUpdateOwnerVM;
            // Kept both as a property and as the data context.
            DataContext = meetingRoomUpdateOwnerVM;
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Deferred until queued dispatcher work runs, then focuses the owner list so the
            // keyboard can pick an entry at once.
            this.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                this.Focus();
                this.PART_NewOwnerList.Focus();
            }));

            // A new completion source per call, so each call to this method returns its own task
            // with its own handlers.
            TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();
            RoutedEventHandler updateOwnerHandler = null;
            KeyEventHandler updateOwnerKeyHandler = null;
            RoutedEventHandler cancelUpdateHandler = null;
            KeyEventHandler cancelUpdateKeyHandler = null;


            // Removes both button pairs, so no second result can arrive.
            System.Action cleanUpHandlers = () =>
            {
                this.PART_UpdateOwner.Click -= updateOwnerHandler;
                this.PART_UpdateOwner.KeyDown -= updateOwnerKeyHandler;
                this.PART_CancelUpdate.Click -= cancelUpdateHandler;
                this.PART_CancelUpdate.KeyDown -= cancelUpdateKeyHandler;
            };

            // Clicking update detaches, completes with `UpdateNewOwner` and stops the click from
            // routing further.
            updateOwnerHandler = delegate (object sender, RoutedEventArgs e)
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.UpdateNewOwner);
                e.Handled = true;
            };
            // Only Return completes. The key event is left unhandled.
            updateOwnerKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.UpdateNewOwner);
                }
            };
            cancelUpdateHandler = delegate (object sender, RoutedEventArgs e)
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.CancelUpdateNewOwner);
                e.Handled = true;
            };
            cancelUpdateKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.CancelUpdateNewOwner);
                }
            };
            this.PART_UpdateOwner.Click += updateOwnerHandler;
            this.PART_UpdateOwner.KeyDown += updateOwnerKeyHandler;
            this.PART_CancelUpdate.Click += cancelUpdateHandler;
            this.PART_CancelUpdate.KeyDown += cancelUpdateKeyHandler;

            return tcs.Task;
        }
    }
}
