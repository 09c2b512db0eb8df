/*
 * Wraps a ClientMessage in EventArgs; the message is only set by the constructor.
 */
using System;

namespace MelviNor.Client.MeetingController
{
    internal class MessageReceivedEventArgs : EventArgs
    {
        public ClientMessage Message { get; private set; }

        public MessageReceivedEventArgs(ClientMessage message) => Message = message;
    }
}
