/*
 * Signals that a footnote should be closed; the class carries no data of its own.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 關閉註解事件參數
    /// </summary>
    public class CloseFootnoteNotificationEventArgs : EventArgs
    {
        public CloseFootnoteNotificationEventArgs()
        { }
    }
}
