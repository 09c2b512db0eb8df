/*
 * Carries the Guid of the footnote to open.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 開啟註解事件參數
    /// </summary>
    public class OpenFootnoteNotificationEventArgs : EventArgs
    {
        public OpenFootnoteNotificationEventArgs(Guid FootnoteId)
        {
            // The parameter shares the property's name, so this. is needed; without it FootnoteId
            // would stay Guid.Empty.
            this.FootnoteId = FootnoteId;
        }

        /// <summary>
        /// 註解ID
        /// </summary>
        public Guid FootnoteId { get; private set; }
    }
}
