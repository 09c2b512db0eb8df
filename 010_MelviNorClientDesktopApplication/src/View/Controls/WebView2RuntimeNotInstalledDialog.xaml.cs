/*
 * Shows a single-button notice that a required runtime is missing. It completes with Affirmative
 * when the user clicks OK, presses Return on it, or follows the download hyperlink.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Globalization;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public partial class WebView2RuntimeNotInstalledDialog : BaseMessageDialog
    {
        readonly TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();

        public WebView2RuntimeNotInstalledDialog(TOWindow parentWindow)
            : base(parentWindow, new MetroDialogSettings())
        {
            InitializeComponent();
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Both are declared as null before being assigned, so each lambda can reach both
            // handlers through the captured variables and detach them.
            RoutedEventHandler okBtnHandler = null;
            KeyEventHandler okBtnKeyHandler = null;

            Action cleanUpHandlers = () =>
            {
                OKBtn.Click -= okBtnHandler;
                OKBtn.KeyDown -= okBtnKeyHandler;
            };

            okBtnKeyHandler = (_, e) =>
            {
                if (e.Key == Key.Return)
                {
                    cleanUpHandlers();
                    tcs.TrySetResult(MessageDialogResult.Affirmative);
                }
            };

            okBtnHandler = (sender, e) =>
            {
                cleanUpHandlers();
                tcs.TrySetResult(MessageDialogResult.Affirmative);
                e.Handled = true;
            };

            // Handlers are attached only here, so OK input before WaitForButtonPressAsync is
            // called does not complete the task.
            OKBtn.KeyDown += okBtnKeyHandler;
            OKBtn.Click += okBtnHandler;

            return tcs.Task;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The page path embeds the current culture name, e.g. de-DE puts de-DE in the path.
            // Following the link also completes the dialog. OK handlers still attached can no
            // longer change the result, since TrySetResult then returns false.
            OpenLinksInDefaultBrowser.OpenLink($"https://developer.microsoft.com/{CultureInfo.CurrentCulture}/microsoft-edge/webview2/#download-section");
            tcs.TrySetResult(MessageDialogResult.Affirmative);
        }
    }
}
