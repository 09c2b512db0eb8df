using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// SetMicrophoneMuteNotificationEventArgs
    /// </summary>
    public class SetMicrophoneMuteNotificationEventArgs
    {
        /// <summary>
        /// SetMicrophoneMuteNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="micOn"></param>
        public SetMicrophoneMuteNotificationEventArgs(Guid participantId, bool micOn)
        {
            // ParticipantId names whose microphone is set. MicOn is stored as given, with no
            // inversion.
            ParticipantId = participantId;
            MicOn = micOn;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 循環啟動設定麥克風靜音
        /// </summary>
        public bool MicOn { get; private set; }
    }
}
