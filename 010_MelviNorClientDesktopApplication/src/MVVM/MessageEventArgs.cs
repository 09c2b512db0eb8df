using System;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    /// <summary>
    /// A question a view model puts to its view (ConfirmAction shows it): the view writes the
    /// user's answer into the message's Response and hands the message back through Callback.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(InteractionMessage message, Action<InteractionMessage> callback)
        {
            Message = message;
            Callback = callback;
        }

        public InteractionMessage Message { get; private set; }

        public Action<InteractionMessage> Callback { get; private set; }
    }
}
