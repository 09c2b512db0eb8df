/*
 * Wraps only the result of a request to delete a note page, set once when the object is built.
 */
using System;
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class DeleteNotePageResponseEventArgs : System.EventArgs
    {
        public DeleteNotePageResult Result { get; private set; }

        public DeleteNotePageResponseEventArgs(DeleteNotePageResult result)
        {
            Result = result;
        }
    }
}
