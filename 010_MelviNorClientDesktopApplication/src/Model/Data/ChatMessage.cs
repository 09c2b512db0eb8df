using System;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// One message of a chat. The flags tell the view how to show it: sent by the current user,
    /// not read yet, or the first of the unread ones.
    /// </summary>
    public class ChatMessage : ModelBase
    {
        private bool isMessageSendByMe;
        private bool isUnreadMessage;
        private bool isFirstUnreadMessage;

        public Guid MessageId { get; set; }

        public string Message { get; set; }

        public DateTime? CreatedAt { get; set; }

        public ChatParticipant Sender { get; set; }

        public bool IsMessageSendByMe
        {
            get => isMessageSendByMe;
            set => SetProperty(ref isMessageSendByMe, value, "IsMessageSendByMe");
        }

        public bool IsUnreadMessage
        {
            get => isUnreadMessage;
            set => SetProperty(ref isUnreadMessage, value, "IsUnreadMessage");
        }

        public bool IsFirstUnreadMessage
        {
            get => isFirstUnreadMessage;
            set => SetProperty(ref isFirstUnreadMessage, value, "IsFirstUnreadMessage");
        }
    }
}
