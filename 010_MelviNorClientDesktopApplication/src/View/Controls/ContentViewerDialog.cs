using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Parts;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// A file previewed over the window (before it is added to a meeting or a room), closed with
    /// its button or Escape. The caller closes the content afterwards.
    /// </summary>
    internal class ContentViewerDialog : BaseMessageDialog
    {
        private readonly TaskCompletionSource<MessageDialogResult> tcs = new TaskCompletionSource<MessageDialogResult>();
        private readonly Button closeButton;

        public ContentViewerDialog(TOWindow owningWindow, ContentViewModel contentViewModel)
            : base(owningWindow, new MetroDialogSettings())
        {
            closeButton = new Button()
            {
                Content = Strings.ButtonContent_Close,
                HorizontalAlignment = HorizontalAlignment.Right,
                IsCancel = true
            };
            closeButton.Click += (s, e) => tcs.TrySetResult(MessageDialogResult.Affirmative);

            var body = new DockPanel() { MinWidth = 640, MinHeight = 480 };
            DockPanel.SetDock(closeButton, Dock.Bottom);
            body.Children.Add(closeButton);
            body.Children.Add(new ContentView() { DataContext = contentViewModel });
            Content = body;

            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    tcs.TrySetResult(MessageDialogResult.Negative);
                }
            };
            OnRequestForceClosed += (s, result) => tcs.TrySetResult(result);
        }

        public override Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            Dispatcher.BeginInvoke(new System.Action(() => closeButton.Focus()));
            return tcs.Task;
        }
    }
}
