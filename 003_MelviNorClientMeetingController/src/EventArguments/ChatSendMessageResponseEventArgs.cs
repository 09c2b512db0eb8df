/*
 * Carries the Result enum nested in ChatSendMessageResponse to handlers waiting on a send-message
 * reply. The constructor stores it unchecked, and the private setter means no handler can change
 * the outcome another handler sees.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatSendMessageResponseEventArgs
    /// </summary>
    public class ChatSendMessageResponseEventArgs : EventArgs
    {
        /// <summary>
        /// ChatSendMessageResponseEventArgs
        /// </summary>
        /// <param name="result"></param>
        public ChatSendMessageResponseEventArgs(ChatSendMessageResponse.Result result)
        {
            Result = result;
        }

        /// <summary>
        /// ChatSendMessageResponse.Result
        /// </summary>
        public ChatSendMessageResponse.Result Result { get; private set; }
    }
}
