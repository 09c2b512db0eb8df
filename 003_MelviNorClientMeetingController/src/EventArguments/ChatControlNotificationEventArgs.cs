using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatControlNotificationEventArgs
    /// </summary>
    public class ChatControlNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ChatControlNotificationEventArgs
        /// </summary>
        /// <param name="chatControl"></param>
        /// <param name="chatId"></param>
        public ChatControlNotificationEventArgs(ChatControlType chatControl, Guid chatId)
        {
            // ChatId names the chat that the control applies to. The control kind is the protobuf
            // ChatControlType exactly as received.
            ChatControl = chatControl;
            ChatId = chatId;
        }

        /// <summary>
        /// 聊天控制型態
        /// </summary>
        public ChatControlType ChatControl { get; private set; }

        /// <summary>
        /// 聊天編號
        /// </summary>
        public Guid ChatId { get; private set; }
    }
}
