/*
 * Pairs the result of an add-note request with the id of the note concerned; both are set once, in
 * the constructor.
 */
using System;
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class AddNoteResponseEventArgs : System.EventArgs
    {
        public AddNoteResult Result { get; private set; }
        public Guid NoteId { get; private set; }

        public AddNoteResponseEventArgs(AddNoteResult result, Guid noteId)
        {
            Result = result;
            NoteId = noteId;
        }
    }
}
