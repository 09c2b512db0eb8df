/*
 * Models a note that is attached to a file or stands alone, holds its pages, and tracks whether
 * the note has been created. Construction wires in an API service plus listener, controller and
 * dialog collaborators, using defaults when none are given, and builds a NotePage for each page
 * GUID. CreateNote asks the event listener to create the note, retrying on failure and moving
 * CreateStatus through Creating to Created or CreateFailed. ReloadNotePageDetail waits on that
 * status through IsCreatedAsync before loading a page. Factory methods convert notes to and from
 * metadata and protobuf meeting files.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using System.Windows;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class Note : ModelBase
    {
        public const string PRIVATE_NOTE_SUB_NAME = "Private_Note";
        public const string SHARE_NOTE_SUB_NAME = "Share_Note";

        private const int ISCREATED_TIMEOUT = 10; //Seconds

        /// <summary>
        /// Host for message dialogs. It is never null after construction, because a
        /// NoWindowDialogPerWindow is used when none is supplied, and UpdateWindowForMessageDialog
        /// can swap it later.
        /// </summary>
        public IDialogPerWindow _DialogPerWindow { get; private set; }
        private Guid noteId;
        public Guid NoteId
        {
            get => noteId;
            // Setting a non-empty id also marks the note Created, so assigning the id is enough to
            // finish creation; the NoteId notification is raised after the status update.
            set
            {
                UpdateNoteId(value);
                OnPropertyChanged("NoteId");
            }
        }

        private bool isAppShareNote;
        public bool IsAppShareNote
        {
            get
            {
                return isAppShareNote;
            }
            set
            {
                isAppShareNote = value;
                OnPropertyChanged("IsAppShareNote");
            }
        }

        /// <summary>
        /// Guid.Empty leaves CreateStatus as it was, so clearing the id never resets a Created
        /// note.
        /// </summary>
        private void UpdateNoteId(Guid value)
        {
            noteId = value;
            var guidEmptyStr = Guid.Empty;
            if (!guidEmptyStr.Equals(value))
            {
                CreateStatus = CreateStatus.Created;
            }
        }

        /// <summary>
        /// Applies the same status rule as the NoteId setter but skips the NoteId change
        /// notification; a status change still goes through SetProperty.
        /// </summary>
        public void UpdateNoteIdWithoutNotifyPropertyChange(Guid noteId)
        {
            UpdateNoteId(noteId);
        }

        private CreateStatus createStatus;
        public CreateStatus CreateStatus
        {
            get
            {
                return createStatus;
            }
            private set
            {
                SetProperty(ref createStatus, value);
            }
        }

        /// <summary>
        /// The memberwise copy shares the API service, listeners, controller, dialog host and event
        /// subscribers with the source; only the Pages collection is replaced, with deep copies of
        /// each page.
        /// </summary>
        public Note DeepCopy()
        {
            var newObj = (Note)this.MemberwiseClone();
            newObj.Pages = PagesDeepCopy();
            return newObj;
        }
        public ObservableCollection<NotePage> PagesDeepCopy()
        {
            return new ObservableCollection<NotePage>(this.Pages.Select(p => p.DeepCopy()));
        }

        /// <summary>
        /// A shallow copy; unlike DeepCopy, the clone shares the same Pages collection instance.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Id of file which contains this note
        /// </summary>
        public Guid OrignalFileId { get; private set; }

        /// <summary>
        /// True when no containing file id was given, as with notes built with Guid.Empty as
        /// orignalFileId.
        /// </summary>
        public bool IsIndependentNote => OrignalFileId.Equals(Guid.Empty);

        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public NoteType NoteType { get; set; }

        public ObservableCollection<NotePage> Pages { get; set; }

        public event EventHandler PagesChanged;
        /// <summary>
        /// Reconciles Pages with the ordered GUID list. Pages whose GUID is absent are removed,
        /// then each missing GUID gets a new NotePage inserted at its position. Example: Pages
        /// [A,B,C] with input [B,D,C] first becomes [B,C], then D is inserted at index 1, giving
        /// [B,D,C]. Existing pages are kept rather than recreated and are not moved. PagesChanged
        /// is raised once at the end.
        /// </summary>
        public void UpdatePages(IEnumerable<Guid> pages, string meetingId = null, string roomId = null)
        {
            // ToList snapshots the pages to remove, so Pages is not modified while it is being
            // enumerated.
            foreach (var page in Pages.Where(p => !pages.Any(pg => pg == p.PageGuid)).ToList())
            {
                Pages.Remove(page);
            }

            var index = 0;
            foreach (var guid in pages)
            {
                var page = Pages.FirstOrDefault(p => p.PageGuid == guid);
                if (page == null)
                {
                    page = new NotePage(this, guid, meetingId, roomId);
                    Pages.Insert(index, page);
                }
                index++;
            }
            EventHandlerHelper.RaiseEvent(this.PagesChanged, this);
        }

        private double linphoneScaleX = 1;
        public double LinphoneScaleX
        {
            get => linphoneScaleX;
            set => this.SetProperty(ref linphoneScaleX, value);
        }

        private double linphoneScaleY = 1;
        public double LinphoneScaleY
        {
            get => linphoneScaleY;
            set => this.SetProperty(ref linphoneScaleY, value);
        }

        public IAPIService ApiService { get; private set; }

        public INoteEventListener NoteEventListener;

        public INoteController NoteController { get; private set; }

        public NoteControlType NoteControlType { get; private set; }

        public bool IsPreviewingFile { get; set; }

        public ILibraryMeetingOrRoomFileViewController LibraryMeetingOrRoomFileViewController;

        public bool NotAllowedToSaveNote { get; set; }

        /// <summary>
        /// Chains to the full constructor with no page GUIDs, so Pages starts empty.
        /// </summary>
        public Note(Guid orignalFileId, Guid noteId, NoteType noteType, IAPIService apiService,
                INoteEventListener eventListener = null,
                INoteController noteController = null,
                NoteControlType noteControlType = NoteControlType.Client,
                bool isAppSharesNote = false,
                IDialogPerWindow dialogPerWindow = null) :
            this(orignalFileId,
                 noteId,
                 null,
                 noteType,
                 apiService,
                 eventListener,
                 noteController,
                 noteControlType,
                 null,
                 null,
                 isAppSharesNote, null, dialogPerWindow)
        {
        }

        /// <summary>
        /// Chains with Guid.Empty as the note id, so construction does not mark the note Created,
        /// and with isAppShareNote set to false.
        /// </summary>
        public Note(Guid orignalFileId,
                    IEnumerable<Guid> pageGuids,
                    NoteType noteType,
                    IAPIService apiService,
                    INoteEventListener eventListener = null,
                    INoteController noteController = null,
                    NoteControlType noteControlType = NoteControlType.Client,
                    string meetingId = null,
                    string roomId = null,
                    ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null,
                    IDialogPerWindow dialogPerWindow = null) :
            this(orignalFileId,
                 Guid.Empty,
                 pageGuids,
                 noteType,
                 apiService,
                 eventListener,
                 noteController,
                 noteControlType,
                 meetingId,
                 roomId, false, libraryMeetingOrRoomFileViewController, dialogPerWindow)
        {
        }

        /// <summary>
        /// Retries left for CreateNote; it is reset to 3 once they run out.
        /// </summary>
        private int retryCount = 3;
        public Note(Guid orignalFileId,
                    Guid noteId,
                    IEnumerable<Guid> pageGuids,
                    NoteType noteType,
                    IAPIService apiService,
                    INoteEventListener eventListener = null,
                    INoteController noteController = null,
                    NoteControlType noteControlType = NoteControlType.Client,
                    string meetingId = null,
                    string roomId = null,
                    bool isAppShareNote = false,
                    ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null,
                    IDialogPerWindow dialogPerWindow = null)
        {
            // Assigned through the property, so a non-empty id sets CreateStatus to Created during
            // construction.
            this.NoteId = noteId;
            this.OrignalFileId = orignalFileId;
            this.NoteType = noteType;
            this.NoteControlType = noteControlType;
            this.ApiService = apiService;
            // Null collaborators are replaced with default implementations, so later calls need no
            // null checks.
            this.NoteEventListener = eventListener ?? new DefaultNoteEventListener();
            NoteController = noteController ?? new DefaultNoteController();
            this.IsAppShareNote = isAppShareNote;
            LibraryMeetingOrRoomFileViewController = libraryMeetingOrRoomFileViewController;
            if (pageGuids == null)
            {
                Pages = new ObservableCollection<NotePage>();
            }
            else
            {
                Pages = new ObservableCollection<NotePage>(pageGuids.Select(g => new NotePage(this, g, meetingId, roomId)));
            }

            if (dialogPerWindow == null)
            {
                _DialogPerWindow = new NoWindowDialogPerWindow();
            }
            else
            {
                _DialogPerWindow = dialogPerWindow;
            }
        }

        /// <summary>
        /// Waits for the next CreateStatus change notification and returns true only if the new
        /// status is Created. If no change arrives within ISCREATED_TIMEOUT seconds, the timeout
        /// becomes false. It does not read the current status, so callers check for Creating first,
        /// as ReloadNotePageDetail does.
        /// </summary>
        public async Task<bool> IsCreatedAsync()
        {
            var t = new TaskCompletionSource<bool>();
            PropertyChanged += (object target, PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == nameof(CreateStatus))
                {
                    t.TrySetResult(this.CreateStatus == CreateStatus.Created);
                }
            };

            try
            {
                return await t.Task.WithTimeout(TimeSpan.FromSeconds(ISCREATED_TIMEOUT));
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves only for a client note that is neither an app-share note nor being previewed, and
        /// only when the page exists and is modified; in every other case it returns without doing
        /// anything.
        /// </summary>
        public async Task SaveNotePage(Guid pageId)
        {
            if (NoteControlType == NoteControlType.MeetingController) { return; }
            if (IsAppShareNote) { return; }
            if (IsPreviewingFile) { return; }
            var page = Pages.FirstOrDefault(p => p.PageGuid == pageId);
            if (page == null) { return; }
            if (!page.IsModified) { return; }
            await page.Save();
        }

        /// <summary>
        /// While creation is in progress, the load waits up to the IsCreatedAsync timeout and goes
        /// ahead only if creation succeeds. A note whose creation failed is never loaded, and
        /// unknown page ids and meeting-controller notes are ignored.
        /// </summary>
        public async Task ReloadNotePageDetail(Guid pageId)
        {
            if (NoteControlType == NoteControlType.MeetingController) { return; }
            var page = Pages.FirstOrDefault(p => p.PageGuid == pageId);
            if (page == null) { return; }
            if (CreateStatus == CreateStatus.Creating)
            {
                if (!await IsCreatedAsync()) { return; }
            }
            else if (CreateStatus == CreateStatus.CreateFailed)
            {
                return;
            }
            page.LoadNotePageDetails();
        }

        /// <summary>
        /// Sets Creating and hands the note to the event listener, whose callback reports success.
        /// On failure with retries left, it waits 300 ms, starts another attempt with the same
        /// callback, decrements retryCount and returns without calling back, which allows up to
        /// four attempts from the initial count of 3. When retries run out, the counter is reset
        /// and an error message is queued. The final outcome sets Created or CreateFailed before
        /// callback receives it.
        /// </summary>
        public void CreateNote(Action<bool> callback)
        {
            CreateStatus = CreateStatus.Creating;
            NoteEventListener.CreateNote(this, async r =>
               {
                   if (!r)
                   {
                       if (retryCount > 0)
                       {
                           await Task.Delay(300);
                           CreateNote(callback);
                           retryCount--;
                           return;
                       }
                       else
                       {
                           if (!r)
                           {
                               retryCount = 3;
                               // BeginInvoke queues the message on the current WPF application's
                               // dispatcher. The queued action is an async lambda, so awaiting the
                               // dispatch does not wait for the user to close the message.
                               await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                                 {
                                     await _DialogPerWindow.ShowMessage(Strings.Note_CreateFailed, MessageDialogStyle.Affirmative);
                                 }));
                           }
                       }

                   }

                   if (r)
                   {
                       CreateStatus = CreateStatus.Created;
                   }
                   else
                   {
                       CreateStatus = CreateStatus.CreateFailed;
                   }

                   callback(r);
               });
        }

        /// <summary>
        /// Personal metadata maps to a private note and anything else to a share note. The file and
        /// note ids are parsed as GUID strings, so a null or malformed id throws. The note gets a
        /// NoteController for the API service and no pages, and it starts as Created when its id is
        /// non-empty.
        /// </summary>
        public static Note FromMeta(NoteMeta noteMeta, INoteEventListener eventListener, IAPIService apiService)
        {
            var noteType = noteMeta.IsPersonal ? NoteType.Private : NoteType.Share;
            return new Note(new Guid(noteMeta.FileId), new Guid(noteMeta.NoteId), noteType,
                            apiService, eventListener, new NoteController(apiService))
            {
                Name = noteMeta.Name
            };
        }

        /// <summary>
        /// Carries only the privacy flag and note id; ToMetaForCopy also includes the file id and
        /// name.
        /// </summary>
        public static NoteMeta ToMeta(Note noteInfo)
        {
            return new NoteMeta()
            {
                IsPersonal = noteInfo.NoteType == NoteType.Private,
                NoteId = noteInfo.NoteId.ToString(),
            };
        }

        /// <summary>
        /// Builds a share note for the meeting-controller side, then rebuilds Pages in the order of
        /// pageGuids. Each page found by id in the protobuf note data is converted from it. Any
        /// other GUID becomes a blank NotePage, which covers every GUID when NoteFile or its page
        /// list is null.
        /// </summary>
        public static Note FromProtoBuf(ProtoBuf.Message.MeetingFile pnote, Guid originalGuid, IEnumerable<Guid> pageGuids, IAPIService apiService, IContentEventListener contentEventListener)
        {
            Note note = new Note(originalGuid, DataConvertHelper.ToGuid(pnote.FileGuid), NoteType.Share, apiService, contentEventListener, null, NoteControlType.MeetingController);

            note.Pages = new ObservableCollection<NotePage>();
            foreach (var pageGuid in pageGuids)
            {
                ProtoBuf.Message.NotePage pnotePage = null;
                if (pnote.NoteFile != null && pnote.NoteFile.Pages != null)
                {
                    pnotePage = pnote.NoteFile.Pages.FirstOrDefault(p => DataConvertHelper.ToGuid(p.Id) == pageGuid);
                }
                if (pnotePage != null)
                {
                    note.Pages.Add(NotePage.FromProtoBuf(pnotePage, note, apiService, contentEventListener));
                }
                else
                {
                    note.Pages.Add(new NotePage(note, pageGuid));
                }
            }
            return note;
        }

        protected override void OnDispose()
        {
            foreach (var page in Pages)
            {
                page.Dispose();
            }
            base.OnDispose();
        }

        public static NoteMeta ToMetaForCopy(Note noteInfo)
        {
            return new NoteMeta()
            {
                IsPersonal = noteInfo.NoteType == NoteType.Private,
                NoteId = noteInfo.NoteId.ToString(),
                FileId = noteInfo.OrignalFileId.ToString(),
                Name = noteInfo.Name
            };
        }
        /// <summary>
        /// Replaces the dialog host used for the creation-failure message.
        /// </summary>
        public void UpdateWindowForMessageDialog(IDialogPerWindow dialogPerWindow)
        {
            _DialogPerWindow = dialogPerWindow;
        }
    }
}
