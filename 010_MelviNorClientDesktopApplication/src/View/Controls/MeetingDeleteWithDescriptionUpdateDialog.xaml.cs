/*
 * Shows a confirmation dialog for deleting a meeting and turns the user's button choice into a
 * `MessageDialogResult`. `WaitForButtonPressAsync` attaches Click and KeyDown handlers to the
 * dialog's buttons and returns a task. The first choice that completes the task detaches all those
 * handlers and supplies the result. One button does not finish the dialog: it reveals the comment
 * area, where `PART_Description` takes text. `DescriptionUpdateViewModel` holds that text and is
 * handed in by the caller.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Holds the description text edited in the dialog. The setter stores the value through
    /// `ModelBase.SetProperty` rather than assigning the field directly.
    /// </summary>
    public class DescriptionUpdateViewModel : ModelBase
    {
        private string _description;
        public DescriptionUpdateViewModel() { }
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }
    }
    /// <summary>
    /// Interaction logic for MeetingDeleteWithDescriptionUpdateDialog.xaml
    /// </summary>
    public partial class MeetingDeleteWithDescriptionUpdateDialog : BaseMessageDialog
    {
        /// <summary>
        /// The default is `Collapsed`, so the comment area stays hidden. The comment submit button,
        /// clicked or given Return, sets this to `Visible`.
        /// </summary>
        public static readonly DependencyProperty CommentUpdateVisibilityProperty =
            DependencyProperty.Register("CommentUpdateVisibility", typeof(Visibility), typeof(MeetingDeleteWithDescriptionUpdateDialog), new PropertyMetadata(Visibility.Collapsed));

        public Visibility CommentUpdateVisibility
        {
            get { return (Visibility)GetValue(CommentUpdateVisibilityProperty); }
            set { SetValue(CommentUpdateVisibilityProperty, value); }
        }
        /// <summary>
        /// Set only once, in the constructor, after `InitializeComponent`.
        /// </summary>
        public DescriptionUpdateViewModel DescriptionUpdateViewModel { get; private set; }

        /// <summary>
        /// One completion source per dialog instance, shared by every handler below and by the two
        /// Click methods at the end. The first `TrySetResult` wins and later calls return false.
        /// Calling `WaitForButtonPressAsync` again returns this same task, which may already be
        /// completed.
        /// </summary>
        TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();
        /// <summary>
        /// Show and hide animations are both turned off for this dialog.
        /// </summary>
        public MeetingDeleteWithDescriptionUpdateDialog(TOWindow owningWindow, DescriptionUpdateViewModel _descriptionUpdateViewModel) : base(owningWindow, new MetroDialogSettings()
        {
            AnimateShow = false,
            AnimateHide = false
        })
        {
            InitializeComponent();
            DescriptionUpdateViewModel = _descriptionUpdateViewModel;
        }
        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Focus is queued on the dispatcher, so it runs after the current work, such as
            // showing the dialog. Initial keyboard focus lands on the button that deletes without
            // sending mail.
            this.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                this.Focus();
                this.PART_NotSendMailbutton.Focus();
            }));

            // The handlers are declared as null locals first so `cleanUpHandlers` can capture the
            // variables. When it runs, it reads the delegates assigned further down.
            RoutedEventHandler commentSubmitButtonHandler = null;
            KeyEventHandler commentSubmitButtonKeyHandler = null;

            RoutedEventHandler sendMailHandler = null;
            KeyEventHandler sendMailKeyHandler = null;

            RoutedEventHandler sendMailCommentSubmitHandler = null;
            KeyEventHandler sendMailCommentSubmitKeyHandler = null;

            RoutedEventHandler notSendMailHandler = null;
            KeyEventHandler notSendMailKeyHandler = null;

            RoutedEventHandler cancelHandler = null;
            KeyEventHandler cancelKeyHandler = null;

            // Detaches every handler this method attaches, including the comment-reveal pair.
            // After a choice, the buttons no longer act on the dialog. The two cancel buttons
            // share one handler pair, so both are removed here.
            System.Action cleanUpHandlers = () =>
            {
                this.PART_CommentSubmitButton.Click -= commentSubmitButtonHandler;
                this.PART_CommentSubmitButton.KeyDown -= commentSubmitButtonKeyHandler;

                this.PART_SendMailButton.Click -= sendMailHandler;
                this.PART_SendMailButton.KeyDown -= sendMailKeyHandler;

                this.PART_SendSubmitButton.Click -= sendMailCommentSubmitHandler;
                this.PART_SendSubmitButton.KeyDown -= sendMailCommentSubmitKeyHandler;

                this.PART_NotSendMailbutton.Click -= notSendMailHandler;
                this.PART_NotSendMailbutton.KeyDown -= notSendMailKeyHandler;

                this.PART_Cancel.Click -= cancelHandler;
                this.PART_Cancel.KeyDown -= cancelKeyHandler;

                this.PART_CancelSubmitComment.Click -= cancelHandler;
                this.PART_CancelSubmitComment.KeyDown -= cancelKeyHandler;
            };

            // Neither completes the task nor detaches anything; the dialog stays open. It shows
            // the comment area, then focuses the description box and selects its existing text, so
            // typing replaces it.
            commentSubmitButtonHandler = delegate (object sender, RoutedEventArgs e)
            {
                CommentUpdateVisibility = Visibility.Visible;
                this.PART_Description.Focus();
                this.PART_Description.SelectAll();

            };
            // Only Return acts; any other key on this button is ignored.
            commentSubmitButtonKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    CommentUpdateVisibility = Visibility.Visible;
                    this.PART_Description.Focus();
                    this.PART_Description.SelectAll();
                }

            };

            // Every completing Click handler detaches first, then sets its result, then marks the
            // event handled so it routes no further. Sending mail and deleting yields
            // `SubmitSendMailResultAndDeleteMeeting`.
            sendMailHandler = delegate (object sender, RoutedEventArgs e)
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.SubmitSendMailResultAndDeleteMeeting);
                e.Handled = true;
            };
            // The Return-key variants give the same results as their Click twins but leave
            // `e.Handled` untouched.
            sendMailKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.SubmitSendMailResultAndDeleteMeeting);
                }
            };

            // Wired to the send button in the comment area. It gives the result that carries the
            // comment along with mail and deletion.
            sendMailCommentSubmitHandler = delegate (object sender, RoutedEventArgs e)
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.SubmitCommentSendMailDeleteMeeting);
                e.Handled = true;
            };
            sendMailCommentSubmitKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.SubmitCommentSendMailDeleteMeeting);
                }
            };

            // Deleting without sending mail gives `DeleteMeetingAffirmative`.
            notSendMailHandler = delegate (object sender, RoutedEventArgs e)
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.DeleteMeetingAffirmative);
                e.Handled = true;
            };
            notSendMailKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.DeleteMeetingAffirmative);
                }
            };

            // Shared by `PART_Cancel` and `PART_CancelSubmitComment`, so cancelling from either
            // view gives `DeleteMeetingNegative`.
            cancelHandler = delegate (object sender, RoutedEventArgs e)
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.DeleteMeetingNegative);
                e.Handled = true;
            };
            cancelKeyHandler = delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.DeleteMeetingNegative);
                }
            };

            // Attached only after every delegate is assigned, so `cleanUpHandlers` removes exactly
            // these instances.
            this.PART_CommentSubmitButton.Click += commentSubmitButtonHandler;
            this.PART_CommentSubmitButton.KeyDown += commentSubmitButtonKeyHandler;

            this.PART_SendMailButton.Click += sendMailHandler;
            this.PART_SendMailButton.KeyDown += sendMailKeyHandler;

            this.PART_SendSubmitButton.Click += sendMailCommentSubmitHandler;
            this.PART_SendSubmitButton.KeyDown += sendMailCommentSubmitKeyHandler;

            this.PART_NotSendMailbutton.Click += notSendMailHandler;
            this.PART_NotSendMailbutton.KeyDown += notSendMailKeyHandler;

            this.PART_Cancel.Click += cancelHandler;
            this.PART_Cancel.KeyDown += cancelKeyHandler;

            this.PART_CancelSubmitComment.Click += cancelHandler;
            this.PART_CancelSubmitComment.KeyDown += cancelKeyHandler;

            return tcs.Task;
        }

        /// <summary>
        /// Completes the shared task directly and detaches no handlers. If a result was already
        /// set, this has no effect. It does not mark the event handled.
        /// </summary>
        void PART_SendMailButton1_Click(object sender, RoutedEventArgs e)
        {
            tcs.TrySetResult(MessageDialogResult.SubmitCommentSendMailDeleteMeeting);

        }

        /// <summary>
        /// Sets the cancel result on the shared task, which does nothing if the task already
        /// completed, and stops routing of the click.
        /// </summary>
        void PART_Cancel1_Click(object sender, RoutedEventArgs e)
        {
            tcs.TrySetResult(MessageDialogResult.DeleteMeetingNegative);
            e.Handled = true;
        }
    }
}
