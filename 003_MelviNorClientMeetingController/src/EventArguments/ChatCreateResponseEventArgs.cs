/*
 * Wraps the Result enum nested in ChatCreateResponse so handlers of a chat-creation reply can read
 * the outcome. The value is fixed at construction because the setter is private.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatCreateResponseEventArgs
    /// </summary>
    public class ChatCreateResponseEventArgs : EventArgs
    {
        /// <summary>
        /// ChatCreateResponseEventArgs
        /// </summary>
        /// <param name="result"></param>
        public ChatCreateResponseEventArgs(ChatCreateResponse.Result result)
        {
            Result = result;
        }

        /// <summary>
        /// ChatCreateResponse.Result
        /// </summary>
        public ChatCreateResponse.Result Result { get; private set; }
    }
}
