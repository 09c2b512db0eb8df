using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A whiteboard: a file made of note pages only, to which pages can be added.
    /// </summary>
    internal class NoteFile : FileBase
    {
        private bool hasAccessRights;

        public NoteFile(Guid currentUserId) : base(currentUserId)
        {
        }

        /// <summary>
        /// A confidential whiteboard opens only for its owner or for one given access rights.
        /// </summary>
        public override bool CanAccess => hasAccessRights || IsMyOwnFile || !IsConfidential;

        public override bool CanPreview => CanAccess;

        public override bool IsAllowFootnoteEdit => true;

        public void SetAccessRights()
        {
            hasAccessRights = true;
            OnPropertyChanged("CanAccess");
            OnPropertyChanged("CanPreview");
        }

        public static NoteFile FromMeta(FileMeta meta, INoteEventListener noteEventListener, IAPIService apiService)
        {
            var file = FileMetaReader.Read(new NoteFile(new Guid(apiService.UserID)), meta);
            if (meta.Pages != null)
            {
                file.Pages = new ObservableCollection<FilePage>(FilePage.FromMeta(meta.Pages));
            }
            FileMetaReader.ReadNotes(file, meta, noteEventListener, apiService);
            return file;
        }

        /// <summary>
        /// A note listed as a file of its own: the note's id and name stand as the file's.
        /// </summary>
        public static NoteFile FromMeta(NoteMeta meta, Guid currentUserId)
        {
            var file = new NoteFile(currentUserId)
            {
                FileGuid = new Guid(meta.NoteId),
                FileName = meta.Name,
                FileCategory = FileCategory.Notes,
                IsPersonal = meta.IsPersonal,
                FileSize = meta.FileSize,
                OwnerId = FileMetaReader.ToNullableGuid(meta.OwnerId),
                OwnerFirstName = meta.OwnerFirstName,
                OwnerLastName = meta.OwnerLastName
            };
            if (meta.CreateDate.HasValue)
            {
                file.UploadAt = meta.CreateDate.Value.ToLocalTime();
            }
            return file;
        }

        public static NoteFile FromProtoBuf(ProtoBuf.Message.MeetingFile p, bool isFacilitator, IAPIService apiService, IContentEventListener contentEventListener)
        {
            var file = FileMetaReader.Read(new NoteFile(new Guid(apiService.UserID)), p);
            file.FileCategory = FileCategory.Notes;
            var pageGuids = p.NoteFile == null
                ? new List<Guid>()
                : p.NoteFile.Pages.Select(np => DataConvertHelper.ToGuid(np.Id)).ToList();
            file.Pages = new ObservableCollection<FilePage>(pageGuids.Select((g, i) => new FilePage { PageGuid = g, PageOrder = i + 1 }));
            if (isFacilitator)
            {
                file.SetAccessRights();
            }
            file.UpdateShareNotes(Note.FromProtoBuf(p, file.FileGuid, pageGuids, apiService, contentEventListener));
            file.InitPrivateNotes(apiService, contentEventListener);
            return file;
        }

        /// <summary>
        /// Puts the pages in the order the server gives after a page was added or removed. Pages
        /// already known are kept with their note pages; a new page gets empty share and private
        /// note pages.
        /// </summary>
        public void RefreshNotePageList(IEnumerable<Guid> pageGuidList, string sourceMeeting, string sourceMeetingRoom)
        {
            var guids = pageGuidList.ToList();
            Pages = new ObservableCollection<FilePage>(guids.Select((g, i) =>
            {
                var page = GetPage(g) ?? new FilePage { PageGuid = g };
                page.PageOrder = i + 1;
                return page;
            }));

            foreach (var note in ShareNotes.Concat(PrivateNotes))
            {
                note.Pages = new ObservableCollection<NotePage>(guids.Select(g =>
                    note.Pages.FirstOrDefault(np => np.PageGuid == g) ?? new NotePage(note, g, sourceMeeting, sourceMeetingRoom)));
            }
        }
    }
}
