/*
 * Reports the outcome of a request to change the chat message-sending state by exposing
 * ChatSendMessageStateChangedResponse.Result. The value is set once in the constructor, and the
 * private setter keeps it fixed for every subscriber that receives this instance.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatSendMessageStateChangedResponseEventArgs
    /// </summary>
    public class ChatSendMessageStateChangedResponseEventArgs : EventArgs
    {
        /// <summary>
        /// ChatSendMessageStateChangedResponseEventArgs
        /// </summary>
        /// <param name="result"></param>
        public ChatSendMessageStateChangedResponseEventArgs(ChatSendMessageStateChangedResponse.Result result)
        {
            Result = result;
        }

        /// <summary>
        /// ChatSendMessageStateChangedResponse.Result
        /// </summary>
        public ChatSendMessageStateChangedResponse.Result Result { get; private set; }
    }
}
