using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatMessageNotificationEventArgs
    /// </summary>
    public class ChatMessageNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ChatMessageNotificationEventArgs
        /// </summary>
        /// <param name="chatId"></param>
        /// <param name="chatMessage"></param>
        public ChatMessageNotificationEventArgs(Guid chatId, ProtoBuf.Message.ChatMessageInfo chatMessage)
        {
            ChatId = chatId;
            // ChatId tells which chat the message arrived in. The message object is stored as
            // given.
            ChatMessage = chatMessage;
        }

        /// <summary>
        /// 聊天室ID
        /// </summary>
        public Guid ChatId { get; private set; }

        /// <summary>
        /// 聊天訊息
        /// </summary>
        public ChatMessageInfo ChatMessage { get; private set; }
    }
}
