using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A screen outside a meeting (a meeting's or a room's edit screen) whose files can be open in
    /// several viewers at once. It records which viewer has which file open, so that a viewer
    /// opening a file already open elsewhere reuses its pages instead of loading them again, and
    /// waits for a note save of the other viewer (ResponseReceived) before reading the notes.
    /// Notes written on its files are created by the screen, in its meeting or room.
    /// </summary>
    internal abstract class BaseOutMeetingViewModel : ModelBase, ILibraryMeetingOrRoomFileViewController, INoteEventListener
    {
        private readonly object fileViewedLock = new object();
        private readonly INotePageEventListener notePageEventListener = new DefaultNotePageEventListener();

        /// <summary>
        /// Outside a meeting a note page's changes go to nobody else.
        /// </summary>
        public INotePageEventListener NotePageEventListener
        {
            get { return notePageEventListener; }
        }

        /// <summary>
        /// Creates the note on the server, attached to this screen's meeting or room, and reports
        /// whether it could.
        /// </summary>
        public abstract void CreateNote(Note note, Action<bool> callBack);

        protected List<FileViewList> FileViewedList { get; set; } = new List<FileViewList>();

        public TaskCompletionSource<bool> ResponseReceived { get; set; }

        public void ViewingFile(Guid fileId, int hashCode)
        {
            lock (fileViewedLock)
            {
                if (FileViewedList != null && !FileViewedList.Any(f => f.FileId == fileId && f.ViewerHashCode == hashCode))
                {
                    FileViewedList.Add(new FileViewList() { FileId = fileId, ViewerHashCode = hashCode });
                }
            }
        }

        public void ClosingFileView(Guid fileId, int hashCode)
        {
            lock (fileViewedLock)
            {
                if (FileViewedList != null)
                {
                    FileViewedList.RemoveAll(f => f.FileId == fileId && f.ViewerHashCode == hashCode);
                }
            }
        }

        /// <summary>
        /// True while some viewer has the file open.
        /// </summary>
        public bool IsOpenedInAnotherView(Guid fileGuid)
        {
            lock (fileViewedLock)
            {
                return FileViewedList != null && FileViewedList.Any(f => f.FileId == fileGuid);
            }
        }
    }
}
