using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// SetMicrophoneMuteResponseEventArgs
    /// </summary>
    public class SetMicrophoneMuteResponseEventArgs
    {
        /// <summary>
        /// SetMicrophoneMuteResponseEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="isSuccessful"></param>
        public SetMicrophoneMuteResponseEventArgs(Guid participantId, bool isSuccessful)
        {
            // The success flag is paired with ParticipantId, so a handler can tell which
            // participant's microphone request it answers.
            ParticipantId = participantId;
            IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }
    }
}
