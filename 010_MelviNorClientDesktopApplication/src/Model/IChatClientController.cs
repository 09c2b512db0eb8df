using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Chat of a meeting: the chat list, the messages sent and read through the meeting
    /// controller and the notifications received from it.
    /// </summary>
    public interface IChatClientController
    {
        bool IsChatEnabled { get; }
        Data.Chat Chat { get; }

        Task<ChatSendMessageResponseEventArgs> ChatSendMessageRequestAsync(Guid chatId, string message);
        Task<UpdateChatReadResponseEventArgs> UpdateChatReadRequestAsync(Guid messageId);
        void ChatMessageReceivedDisplayNotification(ChatMessageReceivedNotificationShowArgs args);

        event EventHandler ChatIsLoaded;
        event EventHandler<ChatMessageNotificationEventArgs> ChatMessageReceived;
        event EventHandler<ChatInfoNotificationEventArgs> ChatIndividualReceived;
        event EventHandler<ChatSendMessageStateNotificationEventArgs> ChatSendMessageStateChangeReceived;
        event EventHandler<ChatParticipantsNotificationEventArgs> ChatParticipantChangeReceived;
    }
}
