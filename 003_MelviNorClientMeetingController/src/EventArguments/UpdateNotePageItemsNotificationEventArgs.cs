/*
 * Carries an update to one page of a shared note: the note ID, the page ID, and the list of
 * NoteOperation entries to apply, copied into a list the object owns.
 */
using System;
using System.Collections.Generic;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 更新共編註解頁面項目通知事件參數
    /// </summary>
    public class UpdateNotePageItemsNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="noteId">共編註解編號</param>
        /// <param name="notePageId">共編註解頁面編號</param>
        /// <param name="delta">更新的操作指令</param>
        public UpdateNotePageItemsNotificationEventArgs(Guid noteId, Guid notePageId, List<NoteOperation> delta)
        {
            NoteId = noteId;
            NotePageId = notePageId;
            // Delta is created before the copy, so it is never null; a null or empty argument
            // leaves it empty.
            Delta = new List<NoteOperation>();
            // AddRange copies the entries, so later changes to the caller's list do not alter
            // Delta.
            if (delta != null && delta.Count > 0)
                Delta.AddRange(delta);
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

        /// <summary>
        /// 更新的操作指令
        /// </summary>
        public List<NoteOperation> Delta { get; private set; }

        #endregion
    }
}
