/*
 * Pairs a chat ID with the participant list from a chat-participants notification, so one event
 * reports who is in which chat.
 */
using System;
using System.Collections.Generic;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatParticipantsNotificationEventArgs
    /// </summary>
    public class ChatParticipantsNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ChatParticipantsNotificationEventArgs
        /// </summary>
        /// <param name="chatId"></param>
        /// <param name="chatParticipants"></param>
        public ChatParticipantsNotificationEventArgs(Guid chatId, List<ProtoBuf.Message.ChatParticipant> chatParticipants)
        {
            ChatId = chatId;
            // The list is stored as given, not copied. A null argument stays null, and later
            // changes to the caller's list are visible through ChatParticipants.
            ChatParticipants = chatParticipants;
        }

        /// <summary>
        /// 聊天編號
        /// </summary>
        public Guid ChatId { get; private set; }

        /// <summary>
        /// 聊天參與者清單
        /// </summary>
        public List<ProtoBuf.Message.ChatParticipant> ChatParticipants { get; private set; }
    }
}
