/*
 * Lazily yields every NoteItem under a meeting file, depth first. A Note-type file first yields
 * the items on each of its own pages in order, and then recursion covers each file in Notes.
 */
using ProtoBuf.Message;
using System.Collections.Generic;

namespace ProtoBufMessages.Helpers
{
    public static class NoteExtensions
    {
        public static IEnumerable<NoteItem> GetNoteItems(this MeetingFile file)
        {
            if (file.FileType == MeetingFile.MeetingFileType.Note)
            {
                foreach (NotePage p in file.NoteFile.Pages)
                {
                    foreach (NoteItem i in p.ItemCollection.Items)
                    {
                        yield return i;
                    }
                }
            }
            
            // Child files are walked for every file type, so note items can come from children of
            // a non-Note file.
            foreach (var childFile in file.Notes)
            {
                foreach(var item in childFile.GetNoteItems())
                    yield return item;
            }
        }
    }
}
