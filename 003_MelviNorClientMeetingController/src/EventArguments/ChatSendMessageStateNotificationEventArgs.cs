/*
 * Tells subscribers that one sending state applies to a group of chats, holding the chat IDs and
 * the shared ChatSendMessageState together.
 */
using System;
using System.Collections.Generic;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatSendMessageStateNotificationEventArgs
    /// </summary>
    public class ChatSendMessageStateNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ChatSendMessageStateNotificationEventArgs
        /// </summary>
        /// <param name="chatIds"></param>
        /// <param name="chatSendMessageState"></param>
        public ChatSendMessageStateNotificationEventArgs(List<Guid> chatIds, ChatSendMessageState chatSendMessageState)
        {
            // The list reference is kept as passed. A null or empty list reaches handlers
            // unchanged, and edits to the caller's list show through ChatIds.
            ChatIds = chatIds;
            ChatSendMessageState = chatSendMessageState;
        }

        /// <summary>
        /// 聊天訊息發送狀態所涵蓋的聊天編號清單
        /// </summary>
        public List<Guid> ChatIds { get; private set; }

        /// <summary>
        /// 聊天訊息發送狀態
        /// </summary>
        public ChatSendMessageState ChatSendMessageState { get; private set; }
    }
}
