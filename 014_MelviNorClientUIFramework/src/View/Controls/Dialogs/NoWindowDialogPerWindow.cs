/*
 * Implements IDialogPerWindow without displaying anything, so callers get fixed results whatever
 * arguments they pass: ShowMessage answers Negative and ShowProgressAsync yields no controller.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs {
    public class NoWindowDialogPerWindow : IDialogPerWindow{
        public async Task<MessageDialogResult> ShowMessage(string message = null, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative, MetroDialogSettings dialogSettings = null, MessageDialogResult forceClosedResult = MessageDialogResult.FirstAuxiliary, bool maximizeSpaceContent = false)
        {
            // Every argument, including forceClosedResult, is ignored, so callers always read this
            // as a declined dialog.
            return MessageDialogResult.Negative;
        }

        public Task<ProgressDialogController> ShowProgressAsync(string title, string message, bool isCancelable = false, Action cancelCallback = null, MetroDialogSettings settings = null, bool showPercentage = false) {
            // Returns a completed task with no controller, since no dialog is shown.
            return Task.FromResult<ProgressDialogController>(null);
        }
    }

}
