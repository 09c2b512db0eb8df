/*
 * Models a file in the desktop client as an abstract, change-notifying base class. It holds the
 * file's metadata, its pages, one share note, one private note and its footnotes. The static
 * FromMeta and FromProtoBuf pick the concrete subclass from REST metadata or a meeting protobuf
 * message. SetPages loads the page list and then either creates the notes or resyncs the pages of
 * notes that already exist, because every note is built from the current page ids. Delete, ToMeta,
 * Download and the export helpers work through IAPIService and the Windows save and folder
 * dialogs. Update and OnDispose both dispose the current notes and pages before those are replaced
 * or released.
 */
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The base identity is the file Guid. Access, preview, footnote editing and preview copies are
    /// decided by virtual members that default to false or null here, so a subclass must override
    /// them to enable any of these.
    /// </summary>
    abstract class FileBase : IdentifiableModelBase<Guid>, IDeletable
    {
        /// <summary>
        /// Returns FileGuid, so assigning FileGuid (as Update does) also changes the identity this
        /// model reports.
        /// </summary>
        public override System.Guid Identifier
        {
            get { return FileGuid; }
        }
        #region Constructor

        /// <summary>
        /// Keeps the signed-in user's id so IsMyOwnFile can compare it with OwnerId. CurrentUserId
        /// can still be changed later through its setter.
        /// </summary>
        public FileBase(Guid currentUserId)
        {
            CurrentUserId = currentUserId;
        }

        #endregion

        #region Proprerties

        protected Guid fileId;
        public Guid FileGuid
        {
            get { return fileId; }
            set
            {
                fileId = value;
                OnPropertyChanged("FileGuid");
            }
        }

        protected string fileName;
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        protected string originalFilePath;
        public string OriginalFilePath
        {
            get { return originalFilePath; }
            set
            {
                originalFilePath = value;
                OnPropertyChanged("OriginalFilePath");
            }
        }

        protected bool isConfidential;
        public bool IsConfidential
        {
            get { return isConfidential; }
            set
            {
                isConfidential = value;
                OnPropertyChanged("IsConfidential");
            }
        }

        protected bool originalIsConfidential;
        public bool OriginalIsConfidential
        {
            get { return originalIsConfidential; }
            set
            {
                originalIsConfidential = value;
                OnPropertyChanged("OriginalIsConfidential");
            }
        }

        /// <summary>
        /// Sharing starts enabled. A file whose ShareEnabled is never set therefore reports
        /// FileProhibition.None unless it is confidential.
        /// </summary>
        protected bool shareEnabled = true;
        public bool ShareEnabled
        {
            get { return shareEnabled; }
            set
            {
                shareEnabled = value;
                OnPropertyChanged("ShareEnabled");
            }
        }

        /// <summary>
        /// Starts enabled like ShareEnabled. Update copies it from the source file along with the
        /// current value.
        /// </summary>
        protected bool originalShareEnabled = true;
        public bool OriginalShareEnabled
        {
            get { return originalShareEnabled; }
            set
            {
                originalShareEnabled = value;
                OnPropertyChanged("OriginalShareEnabled");
            }
        }

        protected Guid? sourceMeeting;
        public Guid? SourceMeeting
        {
            get { return sourceMeeting; }
            set
            {
                sourceMeeting = value;
                OnPropertyChanged("SourceMeeting");
            }
        }

        protected Guid? sourceMeetingRoom;
        public Guid? SourceMeetingRoom
        {
            get { return sourceMeetingRoom; }
            set
            {
                sourceMeetingRoom = value;
                OnPropertyChanged("SourceMeetingRoom");
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null. SetPages and Update swap in a whole new
        /// collection instead of editing this one, so bindings receive a Pages change notification.
        /// </summary>
        private ObservableCollection<FilePage> pages = new ObservableCollection<FilePage>();
        public ObservableCollection<FilePage> Pages
        {
            get { return pages; }
            protected set { SetProperty(ref pages, value, "Pages"); }
        }

        protected string thumbnailUrl;
        public string ThumbnailUrl
        {
            get { return thumbnailUrl; }
            set
            {
                thumbnailUrl = value;
                OnPropertyChanged("ThumbnailUrl");
            }
        }

        private bool isPersonal;
        public bool IsPersonal
        {
            get { return isPersonal; }
            set
            {
                isPersonal = value;
                OnPropertyChanged("IsPersonal");
            }
        }

        private FileType fileType;
        public FileType FileType
        {
            get { return fileType; }
            set
            {
                fileType = value;
                OnPropertyChanged("FileType");
            }
        }

        private FileCategory fileCategory;
        public FileCategory FileCategory
        {
            get { return fileCategory; }
            set
            {
                fileCategory = value;
                OnPropertyChanged("FileCategory");
            }
        }

        private FileProhibition fileProhibition;
        public FileProhibition FileProhibition
        {
            get
            {
                // confidential and share disabled is not worked together
                if (IsConfidential) return FileProhibition.Confidential;
                // The getter derives the result from the two flags, and confidentiality is checked
                // first. For example, IsConfidential true with ShareEnabled false gives
                // Confidential. ExportForbidden is returned only for a non-confidential file that
                // has sharing disabled.
                if (!ShareEnabled) return FileProhibition.ExportForbidden;
                return FileProhibition.None;
            }
            set
            {
                fileProhibition = value;
                OnPropertyChanged("FileProhibition");
            }
        }

        private long fileSize;
        public long FileSize
        {
            get
            {
                return fileSize;
            }
            set
            {
                fileSize = value;
                OnPropertyChanged("FileSize");
            }
        }

        private Guid currentUserId;
        public Guid CurrentUserId
        {
            get
            {
                return currentUserId;
            }
            set
            {
                currentUserId = value;
                OnPropertyChanged("CurrentUserId");
            }
        }

        private Guid? ownerId;
        public Guid? OwnerId
        {
            get
            {
                return ownerId;
            }
            set
            {
                ownerId = value;
                OnPropertyChanged("OwnerId");
            }
        }

        public bool IsMyOwnFile
        {
            get
            {
                // Compares a Guid with a nullable Guid, so a file with no OwnerId never counts as
                // the current user's own.
                return CurrentUserId == OwnerId;
            }
        }

        public string OwnerDispalyName
        {
            get
            {
                // Built from the two backing name fields. This property has no setter, so each
                // name setter raises a change for it explicitly.
                return User.GetDisplayName(ownerFirstName, ownerLastName);
            }
        }

        private string ownerFirstName;
        public string OwnerFirstName
        {
            get
            {
                return ownerFirstName;
            }
            set
            {
                ownerFirstName = value;
                OnPropertyChanged("OwnerFirstName");
                OnPropertyChanged("OwnerDispalyName");
            }
        }

        private string ownerLastName;
        public string OwnerLastName
        {
            get
            {
                return ownerLastName;
            }
            set
            {
                ownerLastName = value;
                OnPropertyChanged("OwnerLastName");
                OnPropertyChanged("OwnerDispalyName");
            }
        }

        protected DateTime uploadAt;
        public DateTime UploadAt
        {
            get
            {
                return uploadAt;
            }
            set
            {
                uploadAt = value;
                OnPropertyChanged("UploadAt");
            }
        }

        private string meetingTitle;
        public string MeetingTitle
        {
            get
            {
                return meetingTitle;
            }
            set
            {
                meetingTitle = value;
                OnPropertyChanged("MeetingTitle");
            }
        }

        private Rect freezePane;
        /// <summary>
        /// The frozen pane the last navigation brought to a page of this file; the page view
        /// models read their own pane again when it changes.
        /// </summary>
        public Rect FreezePane
        {
            get
            {
                return freezePane;
            }
            set
            {
                freezePane = value;
                OnPropertyChanged("FreezePane");
            }
        }

        public virtual bool CanAccess
        {
            // Both default to false. Only subclasses that can be opened or previewed return true.
            get { return false; }
        }

        public virtual bool CanPreview
        {
            get { return false; }
        }

        private bool canExport;
        public bool CanExport
        {
            get
            {
                return canExport;
            }
            set
            {
                SetProperty(ref canExport, value, "CanExport");
            }
        }

        private Uri uri;
        public Uri Uri
        {
            get
            {
                return uri;
            }
            set
            {
                SetProperty(ref uri, value, "Uri");
            }
        }

        private string errorMessage = String.Empty;
        /// <summary>
        /// Starts as an empty string, not null. This setter raises a change only when the value
        /// differs, as do Status, AllowExport and IsSelected. The simpler setters above raise a
        /// change on every assignment, even of the same value.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public string WebResourceUri { get; set; }

        private ConversionStatusType status;
        public ConversionStatusType Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public string ConversionError { get; set; }

        public bool IsUploadFailed { get; set; }

        private bool allowExport;
        public bool AllowExport
        {
            get { return allowExport; }
            set
            {
                if (allowExport != value)
                {
                    allowExport = value;
                    OnPropertyChanged("AllowExport");
                }
            }
        }

        private bool isSelected;
        public bool IsSelected {
            get { return isSelected; }
            set {
                if (isSelected != value) {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        #endregion
        #region Note

        /// <summary>
        /// Holds one note in practice: each method here that fills it clears it first, and
        /// CurrentPrivateNote reads only the first item.
        /// </summary>
        private ObservableCollection<Note> privateNotes = new ObservableCollection<Note>();

        public ObservableCollection<Note> PrivateNotes
        {
            get { return privateNotes; }
            private set
            {
                // CurrentPrivateNote and HasPrivateNote read the collection on demand and get no
                // notification from it, so they are raised here whenever SetProperty reports that
                // the collection was replaced.
                if (SetProperty(ref privateNotes, value, "PrivateNotes"))
                {
                    OnPropertyChanged("CurrentPrivateNote");
                    OnPropertyChanged("HasPrivateNote");
                }
            }
        }

        public void UpdatePrivateNotes(Note note)
        {
            // Clears and refills the existing instance instead of assigning a new one, so anything
            // bound to PrivateNotes stays attached. The derived properties are then raised by
            // hand.
            privateNotes.Clear();
            privateNotes.Add(note);

            OnPropertyChanged("CurrentPrivateNote");
            OnPropertyChanged("HasPrivateNote");
        }

        private ObservableCollection<Note> shareNotes = new ObservableCollection<Note>();

        public ObservableCollection<Note> ShareNotes
        {
            get { return shareNotes; }
            private set
            {
                if (SetProperty(ref shareNotes, value, "ShareNotes"))
                {
                    OnPropertyChanged("CurrentShareNote");
                    OnPropertyChanged("HasShareNote");
                }
            }
        }

        public void UpdateShareNotes(Note note)
        {
            // Same pattern as UpdatePrivateNotes: the instance is kept and only its single item is
            // swapped, then both derived share-note properties are raised.
            shareNotes.Clear();
            shareNotes.Add(note);
           
            OnPropertyChanged("CurrentShareNote");
            OnPropertyChanged("HasShareNote");
        }

        public void InitPrivateNotes(IAPIService apiService,
            INoteEventListener noteEventListener = null,
            ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null,
            IDialogPerWindow dialogPerWindow = null)
        {
            // The note is built from the page ids present at call time, so if Pages is still empty
            // it starts with no pages. SetPages later rebuilds the pages of an existing note. A
            // private note always gets a fresh client NoteController and no meeting or room id.
            PrivateNotes.Clear();
            var noteObj = new Note(FileGuid,
                                   this.Pages.Select(p => p.PageGuid),
                                   NoteType.Private,
                                   apiService,
                                   noteEventListener,
                                   new NoteController(apiService),
                                   NoteControlType.Client,
                                   null,
                                   null, libraryMeetingOrRoomFileViewController, dialogPerWindow);
            PrivateNotes.Add(noteObj);
        }

        public void InitShareNotes(IAPIService apiService,
            INoteEventListener noteEventListener = null,
            INoteController noteController = null,
            NoteControlType noteControlType = NoteControlType.Client,
            string meetingId = null,
            string roomId = null, ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null,
            IDialogPerWindow dialogPerWindow = null)
        {
            // Unlike the private variant, the caller chooses the controller, the control type and
            // the meeting and room ids. A null noteController is passed to the Note unchanged.
            ShareNotes.Clear();
            var noteObj = new Note(FileGuid,
                                   this.Pages.Select(p => p.PageGuid),
                                   NoteType.Share,
                                   apiService,
                                   noteEventListener,
                                   noteController,
                                   noteControlType,
                                   meetingId,
                                   roomId, libraryMeetingOrRoomFileViewController, dialogPerWindow);
            ShareNotes.Add(noteObj);
        }

        public virtual void ClearAllDependentNotes(IAPIService apiService)
        {
            // Replaces both notes with fresh ones built from the current pages. The share note
            // gets a new client NoteController and no meeting or room id, so any earlier meeting
            // or room binding is dropped.
            InitShareNotes(apiService, null, new NoteController(apiService));
            InitPrivateNotes(apiService);
        }

        public bool HasShareNote
        {
            get
            {
                // A note counts as present only once it exists and its CreateStatus is something
                // other than NotCreated.
                return CurrentShareNote != null
                        && CurrentShareNote.CreateStatus != CreateStatus.NotCreated;
            }
        }

        public bool HasPrivateNote
        {
            get
            {
                return CurrentPrivateNote != null
                        && CurrentPrivateNote.CreateStatus != CreateStatus.NotCreated;
            }
        }

        public Note CurrentShareNote
        {
            get
            {
                // First share note, or null while the collection is empty.
                return ShareNotes.FirstOrDefault();
            }
        }

        public Note CurrentPrivateNote
        {
            get
            {
                return PrivateNotes.FirstOrDefault();
            }
        }
        #endregion

        #region "Event Handler"

        protected override void OnDispose()
        {
            // Disposing the file disposes the notes and pages it owns, not just the file model.
            DisposeItems();
        }

        private void DisposeItems()
        {
            // Disposes share notes, then private notes, then pages. The collections themselves are
            // left in place. Update relies on this and reassigns them right after calling it.
            foreach (var sn in ShareNotes)
            {
                sn.Dispose();
            }

            foreach (var pn in PrivateNotes)
            {
                pn.Dispose();
            }

            if (Pages != null)
            {
                foreach (var page in this.Pages)
                {
                    page.Dispose();
                }
            }
        }

        public FilePage GetPage(Guid pageId)
        {
            if (Pages == null) return null;

            // Linear search by page id. Returns null when no page matches or when Pages is null.
            return Pages.FirstOrDefault(p => p.PageGuid == pageId);
        }

        public static async Task SetPages(FileBase file, IEnumerable<PageMeta> pagesMeta, IAPIService apiService, INoteEventListener noteEventListener = null, 
            ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null,
            IDialogPerWindow dialogPerWindow = null)
        {
            // Without a window-specific dialog host, this falls back to the application-wide
            // manager, which requires Application.Current to be the App class.
            if (dialogPerWindow == null)
                dialogPerWindow = (System.Windows.Application.Current as App).DialogPerWindowManager;

            // The page list is converted once into a List, so the same FilePage objects are sized,
            // stored in Pages and used for the note pages below.
            var pages = FilePage.FromMeta(pagesMeta).ToList();

            if (file is DocumentFile)
            {
                // Only document files fetch page sizes. If the size lookup returns null, the
                // method stops here and leaves Pages and the notes exactly as they were.
                var sizes = await (file as DocumentFile).GetPageSizesAsync(apiService, dialogPerWindow);
                if (sizes == null) return;

                // apply the sizes to pages
                foreach (var p in pages)
                {
                    // Each page's zoom limits come from its own size entry, and the int cast
                    // truncates. For example, a width of 595.5 becomes 595.
                    var size = sizes[p.PageGuid];
                    p.MaxZoomWidth = (int)size.Width;
                    p.MaxZoomHeight = (int)size.Height;
                }
            }

            // Assigns through the protected setter so Pages raises a change. This must come before
            // the note initialisation below, because InitPrivateNotes and InitShareNotes read
            // their page ids from file.Pages.
            file.Pages = new ObservableCollection<FilePage>(pages);

            // initialize notes
            string meetingIDStr = null;
            // A source id becomes a string in the default hyphenated Guid form, or stays null when
            // the file has no source meeting or room.
            if (file.SourceMeeting != null) meetingIDStr = file.SourceMeeting.ToString();

            string roomIDStr = null;
            if (file.SourceMeetingRoom != null) roomIDStr = file.SourceMeetingRoom.ToString();

            // An existing note keeps its identity and only gets a new page list matching the
            // loaded pages. Private note pages carry no meeting or room id, whereas share note
            // pages below get both.
            if (file.CurrentPrivateNote != null)
            {
                file.CurrentPrivateNote.Pages =
                    new ObservableCollection<NotePage>(pages.Select(
                        p => new NotePage(file.CurrentPrivateNote, p.PageGuid, null, null, libraryMeetingOrRoomFileViewController)));
            }
			else file.InitPrivateNotes(apiService, noteEventListener, libraryMeetingOrRoomFileViewController, dialogPerWindow);

            // Same resync for the share note. When there is no share note yet, a new one is
            // created with a client NoteController and the source meeting and room ids.
            if (file.CurrentShareNote != null)
            {
                file.CurrentShareNote.Pages =
                    new ObservableCollection<NotePage>(pages.Select(
                        p => new NotePage(file.CurrentShareNote, p.PageGuid, meetingIDStr, roomIDStr, libraryMeetingOrRoomFileViewController)));
            }
            else file.InitShareNotes(apiService, noteEventListener, new NoteController(apiService), meetingId: meetingIDStr, roomId: roomIDStr, libraryMeetingOrRoomFileViewController: libraryMeetingOrRoomFileViewController
                ,dialogPerWindow: dialogPerWindow);
        }

        public virtual async Task<DeleteFileResult> Delete(IAPIService apiService, bool forceDelete = false) {
            // Deletes through the batch API using a one-item id list. The two known exception
            // types become cause strings that DeleteFileResult maps to ErrorCause. Any other error
            // falls through to the result handling below.
            var fileIDs = new List<string> { FileGuid.ToString() };
            var result = await apiService.DeleteFiles(fileIDs, forceDelete);
                if (result.HasError) {
                    if (result.Exception is FilesAreUsedInMeetingsException) {

                        var filesAreUsedInMeetingsException = new List<string> { "FilesAreUsedInMeetingsException" };
                        return new DeleteFileResult(this, false, filesAreUsedInMeetingsException);
                    }
                    if (result.Exception is ServerErrorException) {

                        var filesAreUsedInMeetingsException = new List<string> { "ServerError" };
                        return new DeleteFileResult(this, false, filesAreUsedInMeetingsException);
                    }
                }
            // If the response holds no per-file result, the file is reported as not deleted with
            // an empty cause list, and Deleted is not raised.
            var deleteResult = (result.Result == null || result.Result.Results == null) ? null : result.Result.Results.FirstOrDefault();
            if (deleteResult == null) return new DeleteFileResult(this, false, new List<string>());
            // Deleted is raised only when the server confirms the deletion. The server's causes
            // are passed on as given and are mapped lazily by DeleteFileResult.
            if(deleteResult.Deleted) RaiseDeleted();
            return new DeleteFileResult(this, deleteResult.Deleted, deleteResult.Causes);
        }

        protected void RaiseDeleted()
        {
            // Notifies Deleted subscribers with this file as the sender.
            EventHandlerHelper.RaiseEvent(Deleted, this);
        }

        public event EventHandler Deleted;

        #endregion

        #region Footnotes
        /// <summary>
        /// Starts empty. SetFootnotes replaces the whole collection rather than editing it.
        /// </summary>
        private ObservableCollection<Footnote> footnotes = new ObservableCollection<Footnote>();
        public ObservableCollection<Footnote> Footnotes
        {
            get { return footnotes; }
            protected set { SetProperty(ref footnotes, value, "Footnotes"); }
        }

        public async Task SetFootnotes(IAPIService apiService, Guid? meetingId, Guid? roomId, Action<ObservableCollection<Footnote>> loadFootnotes)
        {
            AsyncResult<IEnumerable<FootnoteMeta>> result;
            // A meeting id takes precedence over a room id. With neither, roomId.Value throws
            // InvalidOperationException, so callers must pass at least one.
            if (meetingId.HasValue)
            {
                result = await Footnote.GetFileFootnotesForMeetingFile(apiService, meetingId.Value.ToString(), this.FileGuid.ToString());
            }
            else
            {
                result = await Footnote.GetFileFootnotesForRoomFile(apiService, roomId.Value.ToString(), this.FileGuid.ToString());
            }

            if (!result.HasError)
            {

                // On success the collection is replaced and both source ids are set straight from
                // the arguments, so a room lookup leaves SourceMeeting null. The new collection is
                // never null, so a null callback argument signals failure rather than an empty
                // list.
                Footnotes = new ObservableCollection<Footnote>(Footnote.FromMeta(result.Result));
                SourceMeeting = meetingId;
                SourceMeetingRoom = roomId;
                loadFootnotes(Footnotes);

            }
            else
            {
                loadFootnotes(null);
            }
        }

        public virtual bool IsAllowFootnoteEdit
        {
            // Footnote editing is off unless a subclass allows it.
            get { return false; }
        }
        #endregion

        #region Load from server meta

        public static FileBase FromMeta(FileMeta meta, IAPIService apiService)
        {
            // new Guid(apiService.UserID) below throws FormatException if UserID is not a Guid
            // string.
            var type = RestApiHelper.ToFileType(meta.Type);

            // A conversion error wins over every status and type, so such metadata always becomes
            // an ErrorFile.
            if (!string.IsNullOrEmpty(meta.ConversionError)
               )
            {
                return ErrorFile.FromMeta(meta, new Guid(apiService.UserID));
            }

            var convertStatus = RestApiHelper.ToConversionStatusType(meta.ConversionStatus);
            // Metadata that is still converting or just uploaded becomes an UploadFile, and an
            // Error status becomes an ErrorFile. Any other status falls through to the type
            // switch.
            switch (convertStatus)
            {
                case ConversionStatusType.Converting:
                case ConversionStatusType.Uploaded:
                    return UploadFile.FromMeta(meta, apiService);
                case ConversionStatusType.Error:
                    return ErrorFile.FromMeta(meta, new Guid(apiService.UserID));
            }

            switch (type)
            {
                case FileType.Document:
                    // The switch matches strings exactly and is case-sensitive, so only "Notes"
                    // yields a NoteFile. Every other category, including null, yields a
                    // DocumentFile.
                    switch (meta.Category)
                    {
                        case "Notes":
                            return NoteFile.FromMeta(meta, new DefaultNoteEventListener(), apiService);
                        default:
                            return DocumentFile.FromMeta(meta, new DefaultNoteEventListener(), apiService);
                    }
                case FileType.Media:
                    return MediaFile.FromMeta(meta, new Guid(apiService.UserID));
                case FileType.Reference:
                    return ReferenceFile.FromMeta(meta, new Guid(apiService.UserID));
                default:
                    // Types other than Document, Media and Reference are rejected, with the raw
                    // type string as the message.
                    throw new NotSupportedException(meta.Type);
            }
        }

        #endregion

        #region ProtoBuf

        public static FileBase FromProtoBuf(MeetingFile p, bool isFacilitator, IAPIService apiService, IContentEventListener contentEventListener)
        {
            // Meeting messages map Original to DocumentFile, Media to MediaFile and Note to
            // NoteFile. There is no reference or error case here, so any other type throws.
            switch (p.FileType)
            {
                case MeetingFile.MeetingFileType.Original:
                    return DocumentFile.FromProtoBuf(p, isFacilitator, apiService, contentEventListener);
                case MeetingFile.MeetingFileType.Media:
                    return MediaFile.FromProtoBuf(p, isFacilitator, apiService, contentEventListener);
                case MeetingFile.MeetingFileType.Note:
                    return NoteFile.FromProtoBuf(p, isFacilitator, apiService, contentEventListener);
                default:
                    throw new NotSupportedException(p.FileType.ToString());
            }

            
        }

        #endregion

        #region RestApi

        public FileMeta ToMeta(bool isFromMultipleTypeRoom = false)
        {
            // Notes are included only when isFromMultipleTypeRoom is true. In that case each note
            // is added only when its NoteId is not Guid.Empty.
            var noteMetas = new List<NoteMeta>();
            if (isFromMultipleTypeRoom)
            {
                if (CurrentPrivateNote != null)
                {
                    if (CurrentPrivateNote.NoteId != Guid.Empty)
                        noteMetas.Add(Note.ToMeta(CurrentPrivateNote));
                }
                if (CurrentShareNote != null)
                {
                    // The share note is additionally left out for files in the Notes category.
                    if (CurrentShareNote.NoteId != Guid.Empty && FileCategory != FileCategory.Notes)
                        noteMetas.Add(Note.ToMeta(CurrentShareNote));
                }
            }
            
            // The metadata carries id, flags, name, source ids, category, notes and pages. Size,
            // owner, status and URIs are not included.
            var fileMeta = new FileMeta
            {
                FileID = FileGuid.ToString(),
                IsConfidential = IsConfidential,
                IsPersonal = IsPersonal,
                ShareEnabled = ShareEnabled,
                SourceMeeting = SourceMeeting.ToString(),
                SourceMeetingRoom = SourceMeetingRoom.ToString(),
                FileName = FileName,
                Pages = new List<PageMeta>(),
                Category = RestApiHelper.ToCategoryMeta(FileCategory),
                Notes = noteMetas
                
            };

            if (Pages != null)
            {
                // Each page serialises itself. A null Pages leaves the list empty rather than
                // null.
                foreach (var p in Pages)
                {
                    fileMeta.Pages.Add(p.ToMeta());
                }
            }

            return fileMeta;
            
        }
        #endregion

        #region Clone

        public object Clone()
        {
            // Makes a shallow copy. The clone shares the Pages, notes and footnotes collections
            // and the Deleted subscribers with this instance, so disposing or editing one affects
            // the other.
            return this.MemberwiseClone();
        }

        #endregion
        
        #region Create preview file

        public virtual FileBase CreatePreviewFile()
        {
            // No preview copy by default. Subclasses that support preview return one.
            return null;
        }

        #endregion

        #region Export

        public string GetSuggestedExportFileName(bool includeShared, bool includePrivate)
        {
            // The private note's name wins over the share note's, and either one gets a .pdf
            // extension. For example, a private note named Minutes gives "Minutes.pdf". With
            // neither flag the file's own name is used. The chosen note must exist, because its
            // Name is read directly.
            if (includePrivate) return GetValidFileName(string.Format("{0}.pdf", CurrentPrivateNote.Name));
            if (includeShared) return GetValidFileName(string.Format("{0}.pdf", CurrentShareNote.Name));
            return GetValidFileName(FileName);
        }

        private static string GetValidFileName(string s)
        {
            var orig = s;
            // Replaces each character listed by Path.GetInvalidFileNameChars with an underscore.
            // For example, "Q1: plan?.pdf" becomes "Q1_ plan_.pdf".
            return Path.GetInvalidFileNameChars().Aggregate(orig, (current, c) => current.Replace(c, '_'));
        }

        public static bool GetDownloadPath(string suggestedFilename, out string path)
        {
            // The built-in overwrite prompt is off because an existing target is handled below by
            // choosing a new name.
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                OverwritePrompt = false,
                ValidateNames = true
            };
            var ext = Path.GetExtension(suggestedFilename);
            if (!string.IsNullOrEmpty(ext))
            {
                dialog.DefaultExt = ext;
                dialog.AddExtension = true;
                // The filter gets the extension first without its dot and then twice with it. For
                // example, ".pdf" supplies "pdf", ".pdf" and ".pdf". A name with no extension gets
                // no filter and no default extension.
                dialog.Filter = string.Format(Strings.DOWNLOAD_FILE_FILTER, ext.Substring(1), ext, ext);
            }
            dialog.FileName = suggestedFilename;
            // ShowDialog returns a nullable bool, so cancel and null both count as no choice. If
            // the chosen file exists, the replacement name is derived from the suggested name, not
            // the name typed in the dialog, and placed in the chosen folder.
            if (true == dialog.ShowDialog())
            {
                //do not pop up overwrite dialog
                if (File.Exists(dialog.FileName))
                {
                    //auto generate a name
                    path = GetSuggestedPath(suggestedFilename, System.IO.Path.GetDirectoryName(dialog.FileName));
                    return true;
                }
                else
                {
                    path = dialog.FileName;
                    return true;
                }
            }

            // On cancel the out path is null and the result is false.
            path = null;
            return false;
        }

        public static string GetSuggestedPath(string origSuggestedName, string path)
        {
            // Numbering starts at 2 and counts up until a free name is found. For example, with
            // report.pdf and report (2).pdf present it returns report (3).pdf in the same folder.
            // If the plain name is free, it is returned unchanged.
            var index = 2;
            var options = Path.Combine(path, origSuggestedName);
            while (File.Exists(options))
            {
                options = Path.Combine(path,
                    string.Format("{0} ({1}){2}",
                    Path.GetFileNameWithoutExtension(origSuggestedName),
                    index,
                    Path.GetExtension(origSuggestedName)));
                index++;
            }
            return options;
        }

        public static bool GetDownloadFolder(out string path)
        {
            var dialog = new CustomFolderBrowserDialog();
            // Uses the Vista-style folder picker owned by the main window where it is supported,
            // and the Windows Forms FolderBrowserDialog otherwise. Both paths set path to null and
            // return false on cancel.
            if (!CustomFolderBrowserDialog.IsVistaFolderDialogSupported)
            {
                var FBD = new FolderBrowserDialog();
                if (FBD.ShowDialog() == DialogResult.OK)
                {
                    path = FBD.SelectedPath;
                    return true;
                }
                else
                {
                    path = null;
                    return false;
                }
            }

            else
            {
                if (true == dialog.ShowDialog(System.Windows.Application.Current.MainWindow))
                {
                    path = dialog.SelectedPath;
                    return true;
                }

                path = null;
                return false;
            }
        }

        /// <summary>
        /// start to download file
        /// </summary>
        public DownloadEntry Download(IAPIService apiService, string destination)
        {
            //file for chat app should use download life cycle
            if (FileType == FileType.Chat)
            {
                // Chat files are fetched by file id through DownloadChatFile, with the file name
                // as the entry's temporary name. Uri is not used for them.
                var result = new DownloadEntry(destination)
                {
                    TempFileName = FileName
                };
                result.DownloadChatFile(apiService, FileGuid.ToString());
                return result;
            }

            // Every other file downloads from Uri. The reference-file flag comes from
            // FileCategory, not from FileType.
            var entry2 = new DownloadEntry(destination)
            {
                ThumbnailUrl = ThumbnailUrl,
                IsReferenceFile = FileCategory == FileCategory.ReferenceFile
            };

            entry2.Download(apiService, Uri);

            return entry2;
        }

        public ExportEntry CreateNoteExportEntry(bool includeShareNote, bool includePrivateNote,
            string destination)
        {
            // The share note is added before the private note. Null is returned when neither flag
            // is set, so callers must handle a missing entry.
            var selected = new List<Note>();
            if (includeShareNote)
                selected.Add(CurrentShareNote);

            if (includePrivateNote)
                selected.Add(CurrentPrivateNote);

            if (!selected.Any())
                return null;

            // The entry gets the file's thumbnail and id, and the destination is passed through
            // unchanged.
            return new ExportEntry(selected, destination)
            {
                ThumbnailUrl = ThumbnailUrl,
                FileGuid = FileGuid
            };
        }

        #endregion

        #region Updation
        public virtual void Update(FileBase f2)
        {
            // Disposes the current notes and pages first, because the note collections and usually
            // the page collection are replaced by the other file's instances below. After this,
            // both files share those collections.
            DisposeItems();

            #region Copy fundamental properties
            // Only the properties listed here are copied. In this base version, FileType,
            // SourceMeeting, SourceMeetingRoom, CurrentUserId, AllowExport, Footnotes and
            // FreezePane keep their current values.
            CanExport = f2.CanExport;
            ConversionError = f2.ConversionError;
            ErrorMessage = f2.ErrorMessage;
            FileCategory = f2.FileCategory;
            FileGuid = f2.FileGuid;
            FileName = f2.FileName;
            FileSize = f2.FileSize;
            IsConfidential = f2.IsConfidential;
            IsPersonal = f2.IsPersonal;
            IsSelected = f2.IsSelected;
            IsUploadFailed = f2.IsUploadFailed;
            MeetingTitle = f2.MeetingTitle;
            OriginalIsConfidential = f2.OriginalIsConfidential;
            OwnerFirstName = f2.OwnerFirstName;
            OwnerId = f2.OwnerId;
            OwnerLastName = f2.OwnerLastName;
            // These are assignments of references, and each one raises the derived note properties
            // only when SetProperty reports a change.
            PrivateNotes = f2.PrivateNotes;
            ShareNotes = f2.ShareNotes;
            ShareEnabled = f2.ShareEnabled;
            OriginalShareEnabled = f2.OriginalShareEnabled;
            Status = f2.Status;
            ThumbnailUrl = f2.ThumbnailUrl;
            UploadAt = f2.UploadAt;
            Uri = f2.Uri;
            WebResourceUri = f2.WebResourceUri;
            #endregion Copy fundamental properties

            #region Copy pages
            // Pages are taken from the other file unless it is a MediaFile, in which case Pages
            // keeps its current collection.
            if (!(f2 is MediaFile))
            {
                Pages = f2.Pages;
            }
            #endregion Copy pages
        }

        public void UpdatePropertySettingMyContents(FilePropertyMeta updatedMeta)
        {
            FileName = updatedMeta.FileName;
            // CanExport follows whether the metadata carries a Uri at all, and an empty string
            // still counts. Uri itself is replaced only for a non-empty string and otherwise keeps
            // its value.
            CanExport = updatedMeta.Uri != null;
            if (!string.IsNullOrEmpty(updatedMeta.Uri)) {
                Uri = new Uri(updatedMeta.Uri);
            }
            // AllowExport changes only when the metadata supplies a value. A missing value leaves
            // the current one in place.
            if (updatedMeta.AllowExport.HasValue) {
                AllowExport = updatedMeta.AllowExport.Value;
            }
        }

        public void UpdateWindowForNoteMessageDialog(IDialogPerWindow dialogPerWindow)
        {
            // Only the first note of each kind is updated, matching how CurrentShareNote and
            // CurrentPrivateNote read the collections.
            if (ShareNotes.Count > 0)
            {
                ShareNotes.FirstOrDefault().UpdateWindowForMessageDialog(dialogPerWindow);
            }
            if (PrivateNotes.Count > 0)
            {
                PrivateNotes.FirstOrDefault().UpdateWindowForMessageDialog(dialogPerWindow);
            }
        }
        #endregion

        public static void DebugLogger(string msg)
        {
        }

        /// <summary>
        /// Outcome of Delete: the file, whether the server confirmed deletion, and the mapped
        /// causes, which may be null or empty.
        /// </summary>
        public class DeleteFileResult {
            public FileBase File { get; private set; }
            public bool IsDeleted { get; private set; }

            public IEnumerable<ErrorCause> Causes { get; private set; }

            public DeleteFileResult(FileBase file, bool isDeleted, IEnumerable<string> cause = null) {
                this.File = file;
                this.IsDeleted = isDeleted;
                if (cause != null) {
                    // Select is lazy, so ToErrorCause runs each time Causes is enumerated, not
                    // here. An unknown cause therefore throws at enumeration. With a null cause
                    // list, Causes stays null.
                    this.Causes = cause.Select(ToErrorCause);
                }
            }

            private ErrorCause ToErrorCause(string cause) {

                // Matching ignores case, so "serverError" also gives ServerError. Any string not
                // listed below throws ArgumentException.
                if (cause.Equals("ServerError", StringComparison.OrdinalIgnoreCase)) {
                    return ErrorCause.ServerError;
                }

                if (cause.Equals("IsNotOwnerFile", StringComparison.OrdinalIgnoreCase)) {
                    return ErrorCause.IsNotOwnerFile;
                }

                if (cause.Equals("DoesNotExist", StringComparison.OrdinalIgnoreCase)) {
                    return ErrorCause.DoesNotExist;
                }

                if (cause.Equals("UsedInALiveMeeting", StringComparison.OrdinalIgnoreCase)) {
                    return ErrorCause.UsedInALiveMeeting;
                }

                if (cause.Equals("IsNotAllowedByConfiguration", StringComparison.OrdinalIgnoreCase)) {
                    return ErrorCause.IsNotAllowedByConfiguration;
                }

                if (cause.Equals("FilesAreUsedInMeetingsException", StringComparison.OrdinalIgnoreCase)) {
                    return ErrorCause.FilesAreUsedInMeetings;
                }

                throw new ArgumentException("Unknown cause: " + cause);
            }
        }

        /// <summary>
        /// Each member has a matching cause string in ToErrorCause. FilesAreUsedInMeetings is also
        /// produced by Delete itself when the API reports FilesAreUsedInMeetingsException.
        /// </summary>
        public enum ErrorCause {
            ServerError,

            IsNotOwnerFile,
            DoesNotExist,
            UsedInALiveMeeting,
            IsNotAllowedByConfiguration,
            FilesAreUsedInMeetings

        }
    }
}
