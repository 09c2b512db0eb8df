using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChatControlResponseEventArgs
    /// </summary>
    public class ChatControlResponseEventArgs : EventArgs
    {
        /// <summary>
        /// ChatControlResponseEventArgs
        /// </summary>
        /// <param name="isSuccessful"></param>
        public ChatControlResponseEventArgs(bool isSuccessful)
        {
            // Only a success flag comes back. The response carries no reason when it fails.
            IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }
    }
}
