using System;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A file chosen to be attached to a meeting, with the meeting or room it was chosen from
    /// (none for a file just uploaded).
    /// </summary>
    internal class SelectedFile
    {
        public SelectedFile(FileBase file)
        {
            File = file;
        }

        public SelectedFile(SelectableFileViewModel selectable) : this(selectable.File)
        {
            SourceMeeting = selectable.MeetingId;
            SourceMeetingRoom = selectable.MeetingRoomId;
        }

        public FileBase File { get; private set; }

        public Guid SourceMeeting { get; private set; }

        public Guid? SourceMeetingRoom { get; private set; }
    }
}
