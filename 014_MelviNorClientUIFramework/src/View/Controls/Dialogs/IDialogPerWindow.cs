/*
 * Contract for showing a message or progress dialog through one window, each returning a task the
 * caller awaits for the outcome.
 */
using System;
using System.Threading.Tasks;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    public interface IDialogPerWindow
    {
        /// <summary>
        /// Every parameter is optional; the defaults give the Affirmative style and FirstAuxiliary
        /// as the forced-close result.
        /// </summary>
        Task<MessageDialogResult> ShowMessage(
          string message = null,
          MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative,
          MetroDialogSettings dialogSettings = null,
          MessageDialogResult forceClosedResult = MessageDialogResult.FirstAuxiliary,
          bool maximizeSpaceContent = false);

        /// <summary>
        /// Title and message are required; isCancelable and showPercentage default to false.
        /// </summary>
        Task<ProgressDialogController> ShowProgressAsync(
          string title,
          string message,
          bool isCancelable = false,
          Action cancelCallback = null,
          MetroDialogSettings settings = null,
          bool showPercentage = false);
    }
}
