using System;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    /// <summary>
    /// Carries requests from a view model to the view that listens to it (for example "close"),
    /// so the view model needs no reference to its view.
    /// </summary>
    public class Messenger
    {
        public event EventHandler<object> MessageRaised;

        public void Raise(object message)
        {
            EventHandlerHelper.RaiseEvent(MessageRaised, this, message);
        }
    }
}
