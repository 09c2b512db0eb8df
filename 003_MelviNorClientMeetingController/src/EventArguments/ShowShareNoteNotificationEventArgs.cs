/*
 * Signals that the shared note should be shown; the class carries no data.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 顯示共編註解通知事件參數
    /// </summary>
    public class ShowShareNoteNotificationEventArgs : EventArgs
    {
        public ShowShareNoteNotificationEventArgs()
        { }
    }
}
