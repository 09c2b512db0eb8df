/*
 * Carries a notification that a note was added: its id, its name and the id of the original file,
 * all fixed once the constructor sets them.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class AddNoteNotificationEventArgs : System.EventArgs
    {
        public Guid NoteId { get; private set; }
        public string Name { get; private set; }
        public Guid OriginalFileId { get; private set; }
        public AddNoteNotificationEventArgs(Guid noteId, string name, Guid originalFileId)
        {
            NoteId = noteId;
            Name = name;
            OriginalFileId = originalFileId;
        }
    }
}
