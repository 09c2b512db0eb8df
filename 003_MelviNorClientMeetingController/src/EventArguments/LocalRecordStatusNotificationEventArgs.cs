/*
 * Carries the LocalRecordStatus from a local recording status notification. The constructor stores
 * the value as given, and because the setter is private, handlers cannot change the status that
 * other subscribers read.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// LocalRecordStatusNotificationEventArgs
    /// </summary>
    public class LocalRecordStatusNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// LocalRecordStatusNotificationEventArgs
        /// </summary>
        /// <param name="localRecordStatus"></param>
        public LocalRecordStatusNotificationEventArgs(LocalRecordStatus localRecordStatus)
        {
            LocalRecordStatus = localRecordStatus;
        }

        /// <summary>
        /// 本地端錄影狀態
        /// </summary>
        public LocalRecordStatus LocalRecordStatus { get; private set; }
    }
}
