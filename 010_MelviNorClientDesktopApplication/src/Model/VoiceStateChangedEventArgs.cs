using System;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// A state reported by the voice engine, passed on as it came.
    /// </summary>
    public class VoiceStateChangedEventArgs : EventArgs
    {
        public VoiceMeetingState voiceState { get; private set; }

        public VoiceMeetingError voiceError { get; private set; }

        public VoiceStateChangedEventArgs(VoiceMeetingState voiceState, VoiceMeetingError voiceError)
        {
            this.voiceState = voiceState;
            this.voiceError = voiceError;
        }
    }
}
