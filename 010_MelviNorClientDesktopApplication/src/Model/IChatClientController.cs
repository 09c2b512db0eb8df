using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController.EventArguments;
using ProtoBuf.Message;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Chat of a meeting: the chat list, the requests sent to the meeting controller and the
    /// notifications received from it.
    /// </summary>
    public interface IChatClientController
    {
        bool IsChatEnabled { get; }
        bool CanChatSendAndEditOption { get; }
        bool IsExistingChat(Guid participantID);
        Data.Chat Chat { get; }

        Task<ChatSendMessageResponseEventArgs> ChatSendMessageRequestAsync(Guid chatId, string message);
        Task<ChatCreateResponseEventArgs> ChatCreateRequestAsync(List<Guid> id = null);
        Task<ChatCreateStateChangedResponseEventArgs> ChatCreateStateChangedRequestAsync(ChatCreateState chatCreateState);
        Task<ChatSendMessageStateChangedResponseEventArgs> ChatSendMessageStateChangedRequestAsync(Guid? chatId, ChatSendMessageState chatSendMessageState);
        Task<UpdateChatReadResponseEventArgs> UpdateChatReadRequestAsync(Guid messageId);
        void ChatMessageReceivedDisplayNotification(ChatMessageReceivedNotificationShowArgs args);

        event EventHandler ChatIsLoaded;
        event EventHandler<ChatMessageNotificationEventArgs> ChatMessageReceived;
        event EventHandler<ChatInfoNotificationEventArgs> ChatIndividualReceived;
        event EventHandler<ChatSendMessageStateNotificationEventArgs> ChatSendMessageStateChangeReceived;
        event EventHandler<ChatCreateStateNotificationEventArgs> ChatCreateStateChangeReceived;
        event EventHandler<ChatParticipantsNotificationEventArgs> ChatParticipantChangeReceived;
        event EventHandler<object[]> OpenChatMessageReceivedEvent;
    }
}
