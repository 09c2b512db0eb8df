/*
 * Holds the reply to a request to add a note page: the result, the new page's id and the page id
 * list returned with it.
 */
using System;
using System.Collections.Generic;
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class AddNotePageResponseEventArgs : System.EventArgs
    {
        public AddNotePageResult Result { get; private set; }
        public Guid NotePageId { get; private set; }
        /// <summary>
        /// The list is stored as passed in, not copied, so later changes to it by its owner show
        /// through here.
        /// </summary>
        public List<Guid> PageList { get; private set; }

        public AddNotePageResponseEventArgs(AddNotePageResult result, Guid notePageId, List<Guid> pageList)
        {
            Result = result;
            NotePageId = notePageId;
            PageList = pageList;
        }
    }
}
