/*
 * Property bags for joining a meeting, for describing one participant entry in a multiple join,
 * and for showing a received chat message notification.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class JoinMeetingArgs
    {
        public Guid MeetingId { get; set; }

        public Guid EncryptionKey { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// Held as a string, not a number.
        /// </summary>
        public string Port { get; set; }

        public bool UseConferencingInMultipleJoin { get; set; }

        /// <summary>
        /// Nullable, so a join can state that there is no client id from before a reconnection.
        /// </summary>
        public Guid? ClientIDBeforeReconnection { get; set; }
        public bool EnableDesktopCaptureAtRemoteSide { get; set; }

        public string MachineName { get;set; }
        public string ProxyURLMC { get; set; }
    }

    public class MultipleJoinParticipantArgs
    {
        public Guid ParticipantID { get; set; }
        /// <summary>
        /// Nullable, while ParticipantID is always present.
        /// </summary>
        public Guid? ClientID { get; set; }
        public ParticipantBase Participant { get; set; }
    }

    public class ChatMessageReceivedNotificationShowArgs
    {
        public ParticipantBase Participant { get; set; }
        public ChatMessage ChatMessage { get; set; }
        public Guid ChatID { get; set; }
    }


}
