/*
 * Reports through a single flag whether a conference join-control request succeeded. The
 * constructor sets the flag once, and the private setter keeps handlers from changing it.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ConferenceJoinControlResponseEventArgs
    /// </summary>
    public class ConferenceJoinControlResponseEventArgs : EventArgs
    {
        /// <summary>
        /// ConferenceJoinControlResponseEventArgs
        /// </summary>
        /// <param name="isSuccessful"></param>
        public ConferenceJoinControlResponseEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }
    }
}
