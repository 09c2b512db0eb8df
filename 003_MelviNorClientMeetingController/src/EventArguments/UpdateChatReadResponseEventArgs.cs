using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// UpdateChatReadResponseEventArgs
    /// </summary>
    public class UpdateChatReadResponseEventArgs : EventArgs
    {
        /// <summary>
        /// UpdateChatReadResponseEventArgs
        /// </summary>
        /// <param name="isSuccessful"></param>
        /// <param name="chatId"></param>
        /// <param name="messageId"></param>
        public UpdateChatReadResponseEventArgs(bool isSuccessful, Guid chatId, Guid messageId)
        {
            // ChatId and MessageId are kept even when IsSuccessful is false, so a handler can tell
            // which read update failed.
            IsSuccessful = isSuccessful;
            ChatId = chatId;
            MessageId = messageId;
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }

        /// <summary>
        /// 聊天編號
        /// </summary>
        public Guid ChatId { get; private set; }

        /// <summary>
        /// 訊息編號
        /// </summary>
        public Guid MessageId { get; private set; }
    }
}
