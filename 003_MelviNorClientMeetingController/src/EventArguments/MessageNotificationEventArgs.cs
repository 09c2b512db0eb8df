using System;
using System.Collections.Generic;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 訊息通知
    /// </summary>
    public class MessageNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// 顯示類型
        /// </summary>
        public MessageNotification.DisplayType Type;

        /// <summary>
        /// 訊息清單
        /// </summary>
        public List<Message> Messages;

        /// <summary>
        /// MessageNotificationEventArgs
        /// </summary>
        /// <param name="type"></param>
        /// <param name="messages"></param>
        public MessageNotificationEventArgs(MessageNotification.DisplayType type, List<Message> messages)
        {
            // Type and Messages are public fields, so any handler can overwrite them. Messages is
            // the caller's list instance, not a copy.
            Type = type;
            Messages = messages;
        }
    }
}
