/*
 * Reports whether stopping a local recording succeeded. Unlike the start response, it carries no
 * access token, only the flag set once in the constructor.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// StopLocalRecordResponseEventArgs
    /// </summary>
    public class StopLocalRecordResponseEventArgs : EventArgs
    {
        /// <summary>
        /// StopLocalRecordResponseEventArgs
        /// </summary>
        /// <param name="isSuccessful"></param>
        public StopLocalRecordResponseEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }

        /// <summary>
        /// 停止錄影是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }
    }
}
