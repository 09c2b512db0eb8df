/*
 * Hands a ChatInfo message object to subscribers of a chat-information notification. The
 * constructor assigns it without validation, so a null argument reaches handlers as null.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatInfoNotificationEventArgs
    /// </summary>
    public class ChatInfoNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ChatInfoNotificationEventArgs
        /// </summary>
        /// <param name="chatInfo"></param>
        public ChatInfoNotificationEventArgs(ChatInfo chatInfo)
        {
            ChatInfo = chatInfo;
        }

        /// <summary>
        /// 聊天資訊
        /// </summary>
        public ChatInfo ChatInfo { get; private set; }
    }
}
