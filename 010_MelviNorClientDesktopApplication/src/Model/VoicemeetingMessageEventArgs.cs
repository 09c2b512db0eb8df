using System;
using MelviNor.Client.QUATELIOControl.Model;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// A parsed message of the voice meeting engine (joins, leaves, talking state, active users).
    /// </summary>
    public class VoicemeetingMessageEventArgs : EventArgs
    {
        public QUATELIOMessageBase voicemeetingMessage { get; private set; }

        public VoicemeetingMessageEventArgs(QUATELIOMessageBase voicemeetingMessage)
        {
            this.voicemeetingMessage = voicemeetingMessage;
        }
    }
}
