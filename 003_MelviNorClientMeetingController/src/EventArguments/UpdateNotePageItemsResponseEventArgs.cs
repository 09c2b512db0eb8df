/*
 * Returns the result of updating the items on a note page together with the note operations that
 * make up the delta.
 */
using ProtoBuf.Message;
using System.Collections.Generic;
using MelviNor.Client.MeetingController.Data;
using UpdateNotePageItemsResult = MelviNor.Client.MeetingController.Data.UpdateNotePageItemsResult;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class UpdateNotePageItemsResponseEventArgs : System.EventArgs
    {
        public UpdateNotePageItemsResult Result { get; private set; }
        public List<NoteOperation> Delta { get; private set; }

        public UpdateNotePageItemsResponseEventArgs(UpdateNotePageItemsResult result, List<NoteOperation> delta)
        {
            Result = result;
            Delta = delta;
        }
    }
}
