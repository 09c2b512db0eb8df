/*
 * Announces that a note's page list changed, giving the note id and the page id list as passed in,
 * not copied.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class UpdateNotePageListNotificationEventArgs : System.EventArgs
    {
        public Guid NoteId { get; private set; }
        public List<Guid> PageList { get; private set; }
        public UpdateNotePageListNotificationEventArgs(Guid noteId, List<Guid> pageList)
        {
            NoteId = noteId;
            PageList = pageList;
        }
    }
}
