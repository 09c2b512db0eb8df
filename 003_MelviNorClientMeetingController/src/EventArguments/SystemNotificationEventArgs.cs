/*
 * Carries a SystemNotificationType plus a list of string parameters, which are copied into a list
 * the object owns.
 */
using System;
using System.Collections.Generic;
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// SystemNotificationEventArgs
    /// </summary>
    public class SystemNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// SystemNotificationEventArgs
        /// </summary>
        /// <param name="type"></param>
        /// <param name="parameters"></param>
        public SystemNotificationEventArgs(SystemNotificationType type, List<String> parameters)
        {
            // Parameters is never null. A fresh list is created first, so a null or empty argument
            // yields an empty list.
            Parameters = new List<String>();
            Type = type;
            // Copying with AddRange means later changes to the caller's list do not affect
            // Parameters.
            if (parameters != null && parameters.Count > 0)
            {
                Parameters.AddRange(parameters);
            }
        }

        /// <summary>
        /// 參數
        /// </summary>
        public List<String> Parameters { get; private set; }

        /// <summary>
        /// 系統通知類別
        /// </summary>
        public SystemNotificationType Type { get; private set; }
    }
}
