using System;
using System.Threading.Tasks;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// Handle on a shown progress dialog: reports progress and closes it, from any thread.
    /// </summary>
    public class ProgressDialogController
    {
        private readonly ProgressDialog dialog;
        private readonly Task<bool> shown;

        internal ProgressDialogController(ProgressDialog dialog, Task<bool> shown, Action cancelCallback)
        {
            this.dialog = dialog;
            this.shown = shown;
            shown.ContinueWith(t =>
            {
                // True means the user canceled; the dialog is then already closed.
                if (t.Result)
                {
                    IsCanceled = true;
                    if (cancelCallback != null)
                    {
                        cancelCallback();
                    }
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// True once the user has pressed cancel.
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// True until the dialog is closed or canceled.
        /// </summary>
        public bool IsOpen
        {
            get { return !shown.IsCompleted; }
        }

        /// <summary>
        /// Shows the progress as a fraction from 0 to 1.
        /// </summary>
        public void SetProgress(double value)
        {
            dialog.Dispatcher.BeginInvoke(new Action(() => dialog.SetProgress(value)));
        }

        /// <summary>
        /// Closes the dialog; completes once it is gone. Closing a closed dialog does nothing.
        /// </summary>
        public Task CloseAsync()
        {
            dialog.Dispatcher.BeginInvoke(new Action(dialog.Finish));
            return shown;
        }
    }
}
