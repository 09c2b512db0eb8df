/*
 * Passes the Result of a ChatCreateStateChangedResponse to event handlers. The constructor stores
 * the value as given, and the private setter keeps it unchanged, so every handler sees the same
 * outcome.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatCreateStateChangedResponseEventArgs
    /// </summary>
    public class ChatCreateStateChangedResponseEventArgs : EventArgs
    {
        /// <summary>
        /// ChatCreateStateChangedResponseEventArgs
        /// </summary>
        /// <param name="result"></param>
        public ChatCreateStateChangedResponseEventArgs(ChatCreateStateChangedResponse.Result result)
        {
            Result = result;
        }

        /// <summary>
        /// ChatCreateStateChangedResponse.Result
        /// </summary>
        public ChatCreateStateChangedResponse.Result Result { get; private set; }
    }
}
