/*
 * Shows a dialog with one input box that accepts typed digits and dots, and reports whether the
 * user confirmed or cancelled. WaitForButtonPressAsync ties the OK and Cancel buttons and the
 * input box to one TaskCompletionSource. The first click, or Return pressed on one of them,
 * removes every hook and completes the task with Affirmative or Negative. InputOption is only
 * stored here.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public partial class ActualScaleSizeInputDialog : BaseMessageDialog
    {
        /// <summary>
        /// Set once from the constructor; the private setter keeps callers from replacing it.
        /// </summary>
        public InputOption InputOption { get; private set; }

        public ActualScaleSizeInputDialog(TOWindow owningWindow, InputOption inputOption) : base(owningWindow, new MetroDialogSettings())
        {
            InitializeComponent();

            InputOption = inputOption;
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Queued on the dispatcher rather than run at once, so the dialog and then the input
            // box get keyboard focus after the current UI-thread work is done.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                Focus();
                InputBox.Focus();
            }));

            TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();

            RoutedEventHandler cancelHandler = null;
            KeyEventHandler cancelKeyHandler = null;
            RoutedEventHandler okHandler = null;
            KeyEventHandler okKeyHandler = null;
            // Detaches all five hooks, including okKeyHandler on InputBox, so a later click or key
            // press on a reused dialog cannot reach this finished task.
            System.Action cleanUpHandlers = () =>
            {
                PART_CancelButton.Click -= cancelHandler;
                PART_OkButton.Click -= okHandler;
                PART_CancelButton.KeyDown -= cancelKeyHandler;
                PART_OkButton.KeyDown -= okKeyHandler;
                InputBox.KeyDown -= okKeyHandler;
            };

            // Return on a focused Cancel button counts as cancel; other keys pass through, since
            // e.Handled is not set.
            cancelKeyHandler = (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    // TrySetResult rather than SetResult: if a second event slips in, the task
                    // keeps its first result instead of throwing.
                    tcs.TrySetResult(MessageDialogResult.Negative);
                }
            };

            // Shared by the OK button and InputBox, so pressing Return while typing confirms the
            // dialog as Affirmative.
            okKeyHandler = (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.Affirmative);
                }
            };

            cancelHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.Negative);
                e.Handled = true;
            };

            okHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.Affirmative);
                e.Handled = true;
            };

            PART_CancelButton.KeyDown += cancelKeyHandler;
            PART_OkButton.KeyDown += okKeyHandler;
            PART_CancelButton.Click += cancelHandler;
            PART_OkButton.Click += okHandler;
            InputBox.KeyDown += okKeyHandler;

            return tcs.Task;
        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is blocked unless the composed text holds at least one digit or '.', e.g.
            // typing '7' passes and 'a' is rejected; the count of dots is not limited.
            Regex regex = new Regex("[0-9.]"); //regex that matches allowed text
            e.Handled = !regex.IsMatch(e.Text);
        }
    }
}
