using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// The dialog behind a ProgressDialogController: title, message, a progress bar that runs
    /// indeterminate until the first SetProgress, and a cancel button when cancelable. Its wait
    /// ends when the controller closes it or the user cancels (result true).
    /// </summary>
    internal class ProgressDialog : BaseMessageDialog<bool>
    {
        private readonly TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>();
        private readonly ProgressBar progressBar;
        private readonly TextBlock percentage;

        internal ProgressDialog(TOWindow owningWindow, string title, string message, bool isCancelable, bool showPercentage, MetroDialogSettings settings)
            : base(owningWindow, settings)
        {
            var panel = new StackPanel { Margin = new Thickness(20), MinWidth = 300 };
            if (!string.IsNullOrEmpty(title))
            {
                panel.Children.Add(new TextBlock { Text = title, FontSize = 18, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 10), TextWrapping = TextWrapping.Wrap });
            }

            if (!string.IsNullOrEmpty(message))
            {
                panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 600 });
            }

            progressBar = new ProgressBar { Height = 6, Minimum = 0, Maximum = 1, IsIndeterminate = true, Margin = new Thickness(0, 10, 0, 0) };
            panel.Children.Add(progressBar);

            percentage = new TextBlock { HorizontalAlignment = HorizontalAlignment.Right, Visibility = showPercentage ? Visibility.Visible : Visibility.Collapsed };
            panel.Children.Add(percentage);

            if (isCancelable)
            {
                var cancel = new Button { Content = DialogSettings.NegativeButtonText, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 20, 0, 0) };
                cancel.Click += (sender, e) =>
                {
                    closed.TrySetResult(true);
                    e.Handled = true;
                };
                panel.Children.Add(cancel);
                OnRequestForceClosed += (sender, result) => closed.TrySetResult(true);
            }

            Content = panel;
        }

        internal void SetProgress(double value)
        {
            progressBar.IsIndeterminate = false;
            progressBar.Value = value;
            percentage.Text = string.Format("{0:0}%", value * 100);
        }

        /// <summary>
        /// Ends the wait as closed by the program (result false).
        /// </summary>
        internal void Finish()
        {
            closed.TrySetResult(false);
        }

        public override Task<bool> WaitForButtonPressAsync()
        {
            return closed.Task;
        }
    }
}
