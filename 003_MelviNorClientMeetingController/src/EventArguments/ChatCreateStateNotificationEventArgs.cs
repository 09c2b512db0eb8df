/*
 * Delivers a ChatCreateState value from a chat-creation state notification to subscribers. The
 * state is assigned once in the constructor with no checks and is exposed through a property only
 * this class can set.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatCreateStateNotificationEventArgs
    /// </summary>
    public class ChatCreateStateNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ChatCreateStateNotificationEventArgs
        /// </summary>
        /// <param name="chatCreateState"></param>
        public ChatCreateStateNotificationEventArgs(ChatCreateState chatCreateState)
        {
            ChatCreateState = chatCreateState;
        }

        /// <summary>
        /// 聊天開啟狀態
        /// </summary>
        public ChatCreateState ChatCreateState { get; private set; }
    }
}
