using System;
using System.Collections.ObjectModel;
using System.Linq;
using MelviNor.Client.RestApiClient;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The note layer over a shared screen, shown as a file of one page per note page. The file
    /// is known by the ID of the sharing session.
    /// </summary>
    internal class AppShareNoteFile : FileBase
    {
        public AppShareNoteFile(Note note, Guid currentUserId, IAPIService apiService, Guid appSharingId) : base(currentUserId)
        {
            Note = note;
            FileGuid = appSharingId;
            FileType = FileType.Document;
            Status = ConversionStatusType.Finished;
            Pages = new ObservableCollection<FilePage>(note.Pages.Select((p, i) => new FilePage
            {
                PageGuid = p.PageGuid,
                PageOrder = i + 1,
                Width = p.Width,
                Height = p.Height
            }));
            UpdateShareNotes(note);
            InitPrivateNotes(apiService);
        }

        /// <summary>
        /// The shared note written over the screen.
        /// </summary>
        public Note Note { get; private set; }

        public override bool CanAccess => true;
    }
}
