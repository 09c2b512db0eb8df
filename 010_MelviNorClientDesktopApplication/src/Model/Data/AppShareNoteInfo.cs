using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The shared screen of an application sharing session that notes are written on: its ID
    /// (Guid.Empty when nothing is shared), its size and the note items already on it.
    /// </summary>
    public class AppShareNoteInfo
    {
        public Guid AppSharingId { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public ProtoBuf.Message.NoteItemCollection NoteItems { get; set; }
    }
}
