using System;
using System.Collections.Generic;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// One chat of a meeting: its members, its messages in the server's order, and the last
    /// message the current user has read.
    /// </summary>
    public class ChatList : ModelBase
    {
        private string chatName;
        private ProtoBuf.Message.ChatSendMessageState chatSendMessageState;
        private Guid chatReadMessageId;
        private bool isNewlyCreatedChat;

        public Guid ChatId { get; set; }

        public string ChatName
        {
            get => chatName;
            set => SetProperty(ref chatName, value, "ChatName");
        }

        public List<ChatParticipant> ChatParticipants { get; set; } = new List<ChatParticipant>();

        public InterObservable<ChatMessage> ChatMessagesList { get; set; } = new InterObservable<ChatMessage>();

        public ProtoBuf.Message.ChatSendMessageState ChatSendMessageState
        {
            get => chatSendMessageState;
            set => SetProperty(ref chatSendMessageState, value, "ChatSendMessageState");
        }

        public Guid ChatReadMessageId
        {
            get => chatReadMessageId;
            set => SetProperty(ref chatReadMessageId, value, "ChatReadMessageId");
        }

        /// <summary>
        /// True for a chat that appeared during the meeting rather than with the meeting's chats.
        /// </summary>
        public bool IsNewlyCreatedChat
        {
            get => isNewlyCreatedChat;
            set => SetProperty(ref isNewlyCreatedChat, value, "IsNewlyCreatedChat");
        }
    }
}
