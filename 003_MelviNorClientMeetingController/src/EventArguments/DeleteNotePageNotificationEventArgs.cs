using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 刪除共編註解頁面項目通知事件參數
    /// </summary>
    public class DeleteNotePageNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="noteId">共編註解編號</param>
        /// <param name="notePageId">共編註解頁面編號</param>
        public DeleteNotePageNotificationEventArgs(Guid noteId, Guid notePageId)
        {
            // Identifies the page to delete by note and page together. Both IDs are stored as
            // given, with no Guid.Empty check.
            NoteId = noteId;
            NotePageId = notePageId;
        }

        #region Properties

        /// <summary>
        /// 共編註解編號
        /// </summary>
        public Guid NoteId { get; private set; }

        /// <summary>
        /// 共編註解頁面編號
        /// </summary>
        public Guid NotePageId { get; private set; }

        #endregion
    }
}
