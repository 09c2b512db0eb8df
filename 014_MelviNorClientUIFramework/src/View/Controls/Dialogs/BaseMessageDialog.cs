using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    /// <summary>
    /// A dialog that DialogManager shows over its owning window; the dialog decides its result of
    /// type T in WaitForButtonPressAsync.
    /// </summary>
    public abstract class BaseMessageDialog<T> : ContentControl
    {
        protected BaseMessageDialog(TOWindow owningWindow, MetroDialogSettings settings)
        {
            OwningWindow = owningWindow;
            DialogSettings = settings ?? new MetroDialogSettings();
        }

        public TOWindow OwningWindow { get; private set; }

        public MetroDialogSettings DialogSettings { get; private set; }

        /// <summary>
        /// Raised when the user tries to close the dialog other than through its buttons (Escape,
        /// or closing its window); the argument is the result the caller asked for in that case.
        /// A dialog that handles it completes its wait, else it stays open.
        /// </summary>
        public event EventHandler<MessageDialogResult> OnRequestForceClosed;

        /// <summary>
        /// Completes with the result once the user has chosen; DialogManager closes the dialog
        /// then.
        /// </summary>
        public abstract Task<T> WaitForButtonPressAsync();

        /// <summary>
        /// Called once the dialog is on screen.
        /// </summary>
        protected virtual void OnShown()
        {
        }

        internal void RaiseShown()
        {
            OnShown();
        }

        internal void RequestForceClose(MessageDialogResult result)
        {
            EventHandler<MessageDialogResult> handler = OnRequestForceClosed;
            if (handler != null)
            {
                handler(this, result);
            }
        }
    }

    /// <summary>
    /// A dialog whose result is the MessageDialogResult of the button pressed.
    /// </summary>
    public abstract class BaseMessageDialog : BaseMessageDialog<MessageDialogResult>
    {
        protected BaseMessageDialog(TOWindow owningWindow, MetroDialogSettings settings)
            : base(owningWindow, settings)
        {
        }
    }
}
