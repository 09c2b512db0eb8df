using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// Shows the program's dialogs over a TOWindow (the main window when none is given): text
    /// messages, progress dialogs and the program's own BaseMessageDialog&lt;T&gt; dialogs. Each
    /// dialog sits in a borderless window centred on its owner until its wait completes.
    /// </summary>
    public static class DialogManager
    {
        private static readonly Duration FadeDuration = new Duration(TimeSpan.FromMilliseconds(200));
        private static int openDialogs;

        /// <summary>
        /// Raised when a dialog is shown.
        /// </summary>
        public static event EventHandler DialogOpened;

        /// <summary>
        /// Raised when a dialog is closed.
        /// </summary>
        public static event EventHandler DialogClosed;

        /// <summary>
        /// True while any dialog is shown.
        /// </summary>
        public static bool IsDialogOpened
        {
            get { return openDialogs > 0; }
        }

        private static TOWindow MainTOWindow
        {
            get { return Application.Current == null ? null : Application.Current.MainWindow as TOWindow; }
        }

        public static Task<MessageDialogResult> ShowMessageAsync(string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative,
            MetroDialogSettings settings = null, MessageDialogResult forceClosedResult = MessageDialogResult.FirstAuxiliary, bool maximizeSpaceContent = false)
        {
            return ShowMessageAsync(MainTOWindow, string.Empty, message, dialogStyle, settings, forceClosedResult, maximizeSpaceContent);
        }

        public static Task<MessageDialogResult> ShowMessageAsync(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative,
            MetroDialogSettings settings = null, MessageDialogResult forceClosedResult = MessageDialogResult.FirstAuxiliary, bool maximizeSpaceContent = false)
        {
            return ShowMessageAsync(MainTOWindow, title, message, dialogStyle, settings, forceClosedResult, maximizeSpaceContent);
        }

        /// <summary>
        /// Shows a text message with the buttons of dialogStyle. Closing it other than through a
        /// button gives forceClosedResult; maximizeSpaceContent lets the text take the owner's
        /// whole width.
        /// </summary>
        public static Task<MessageDialogResult> ShowMessageAsync(TOWindow window, string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative,
            MetroDialogSettings settings = null, MessageDialogResult forceClosedResult = MessageDialogResult.FirstAuxiliary, bool maximizeSpaceContent = false)
        {
            var dialog = new MessageDialog(window, title, message, dialogStyle, settings, maximizeSpaceContent);
            return ShowAsync(window, dialog, forceClosedResult, maximizeSpaceContent);
        }

        /// <summary>
        /// Shows a message on top of whatever dialog is already open.
        /// </summary>
        public static Task<MessageDialogResult> ShowOverlappingMessageAsync(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative,
            MetroDialogSettings settings = null)
        {
            return ShowMessageAsync(MainTOWindow, title, message, dialogStyle, settings);
        }

        /// <summary>
        /// Asks a yes/no question: Affirmative or Negative.
        /// </summary>
        public static Task<MessageDialogResult> ShowDialogAsync(string message)
        {
            return ShowMessageAsync(MainTOWindow, string.Empty, message, MessageDialogStyle.AffirmativeAndNegative, null, MessageDialogResult.Negative);
        }

        public static Task<T> ShowMessageAsync<T>(BaseMessageDialog<T> dialog)
        {
            return ShowMessageAsync(dialog.OwningWindow ?? MainTOWindow, dialog);
        }

        /// <summary>
        /// Shows the program's own dialog and returns its result; closing it other than through
        /// its buttons asks it to close with Negative.
        /// </summary>
        public static Task<T> ShowMessageAsync<T>(TOWindow window, BaseMessageDialog<T> dialog)
        {
            return ShowAsync(window, dialog, MessageDialogResult.Negative, false);
        }

        public static Task<ProgressDialogController> ShowProgressAsync(string title, string message, bool isCancelable = false,
            Action cancelCallback = null, MetroDialogSettings settings = null, bool isVariant = false)
        {
            return ShowProgressAsync(MainTOWindow, title, message, isCancelable, cancelCallback, settings, isVariant);
        }

        /// <summary>
        /// Shows a progress dialog and returns its controller at once. When cancelable, the cancel
        /// button closes the dialog, marks the controller canceled and calls cancelCallback.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(TOWindow window, string title, string message, bool isCancelable = false,
            Action cancelCallback = null, MetroDialogSettings settings = null, bool showPercentage = false)
        {
            var dialog = new ProgressDialog(window, title, message, isCancelable, showPercentage, settings);
            Task<bool> shown = ShowAsync(window, dialog, MessageDialogResult.Negative, false);
            return Task.FromResult(new ProgressDialogController(dialog, shown, cancelCallback));
        }

        private static async Task<T> ShowAsync<T>(TOWindow owner, BaseMessageDialog<T> dialog, MessageDialogResult forceClosedResult, bool maximizeSpaceContent)
        {
            bool finished = false;
            var host = new Window
            {
                Content = dialog,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                SizeToContent = maximizeSpaceContent ? SizeToContent.Height : SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            if (owner != null && owner.IsLoaded)
            {
                host.Owner = owner;
                host.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (maximizeSpaceContent)
                {
                    host.Width = owner.ActualWidth;
                }
            }

            host.Closing += (sender, e) =>
            {
                if (!finished)
                {
                    e.Cancel = true;
                    dialog.RequestForceClose(forceClosedResult);
                }
            };
            host.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    dialog.RequestForceClose(forceClosedResult);
                }
            };

            if (dialog.DialogSettings.AnimateShow)
            {
                dialog.Opacity = 0;
                dialog.Loaded += (sender, e) => dialog.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, FadeDuration));
            }

            openDialogs++;
            Raise(DialogOpened);
            try
            {
                host.Show();
                dialog.RaiseShown();
                return await dialog.WaitForButtonPressAsync();
            }
            finally
            {
                if (dialog.DialogSettings.AnimateHide)
                {
                    var fadeOut = new TaskCompletionSource<bool>();
                    var animation = new DoubleAnimation(0, FadeDuration);
                    animation.Completed += (sender, e) => fadeOut.TrySetResult(true);
                    dialog.BeginAnimation(UIElement.OpacityProperty, animation);
                    await fadeOut.Task;
                }

                finished = true;
                host.Close();
                host.Content = null;
                openDialogs--;
                Raise(DialogClosed);
            }
        }

        private static void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
