/*
 * Binds dialog calls to one TOWindow: the window given at construction is stored and passed as
 * owner to each DialogManager call, so callers can show messages and progress without naming a
 * window.
 */
using System.Threading.Tasks;


namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    public class DialogPerWindowManager : IDialogPerWindow
    {
        readonly TOWindow _DialogOwnerWindow;

        public DialogPerWindowManager(TOWindow ownerTOWindow)
        {
            this._DialogOwnerWindow = ownerTOWindow;
        }

        public Task<MessageDialogResult> ShowMessage(string message = null, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative,
            MetroDialogSettings dialogSettings = null, MessageDialogResult forceClosedResult = MessageDialogResult.FirstAuxiliary, bool maximizeSpaceContent = false)
        {
            // The title is always an empty string here, so only the message is shown, together
            // with the caller's style, settings, force-closed result and space flag.
            return DialogManager.ShowMessageAsync(_DialogOwnerWindow, string.Empty, message, dialogStyle, dialogSettings, forceClosedResult, maximizeSpaceContent);
        }

        public Task<ProgressDialogController> ShowProgressAsync(string title, string message, bool isCancelable = false,
            System.Action cancelCallback = null, MetroDialogSettings settings = null, bool showPercentage = false)
        {
            return DialogManager.ShowProgressAsync(_DialogOwnerWindow, title, message, isCancelable, cancelCallback, settings, showPercentage);
        }
    }
}
