using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The viewer of a file opened from the library or from a meeting's or room's documents,
    /// outside any meeting: the file's view (pages and notes, or the media player) with its own ink
    /// model and toolbar, the notes of the meeting or room it came from (created there when first
    /// written), its footnotes and, for a document, its chapters.
    /// </summary>
    internal class LibraryContentViewModel : SubViewModel, INoteEventListener
    {
        private readonly Repository repository;
        private readonly ViewContentArgs args;
        private readonly IDialogPerWindow dialogPerWindow;
        private readonly INotePageEventListener notePageEventListener = new DefaultNotePageEventListener();
        private ContentViewModel contentViewModel;
        private FileChapterListViewModel fileChapterListVM;

        public event EventHandler<FileBase> OnContentChanged;

        public LibraryContentViewModel(Repository repository, ViewContentArgs args, IDialogPerWindow dialogPerWindow, bool isExternal)
        {
            this.repository = repository;
            this.args = args;
            this.dialogPerWindow = dialogPerWindow;

            // Notes can be written if either the shared or the private kind may be edited. With
            // neither, the ink model gets a toolbar controller that disables the tools.
            bool canEditNotes = args.CanEditShareNote || args.CanEditPrivateNote;
            IToolbarController toolbarController = canEditNotes
                ? (IToolbarController)new EnableToolbarController(args.CanEditShareNote, args.CanEditPrivateNote)
                : new DisableToolbarController();
            InkModel = new InkModel(repository, toolbarController);
            // The ink model and toolbar must exist before ShowContent, which builds the content
            // with InkModel and may show the toolbar window over it.
            InitOrUpdateToolbarViewModel(InkModel, repository);
            ShowContent(args.File);
        }

        public InkModel InkModel { get; private set; }

        public ContentViewModel ContentViewModel
        {
            get { return contentViewModel; }
            private set { SetProperty(ref contentViewModel, value); }
        }

        public FileChapterListViewModel FileChapterListVM
        {
            get { return fileChapterListVM; }
            private set { SetProperty(ref fileChapterListVM, value); }
        }

        public INotePageEventListener NotePageEventListener
        {
            get { return notePageEventListener; }
        }

        /// <summary>
        /// The window holding the viewer came to the front: the toolbar comes back over it.
        /// </summary>
        public void ParentWindowActivated(IDialogPerWindow dialogPerWindow)
        {
            // This is the same condition ShowContent uses. No toolbar appears over an empty viewer
            // or when notes cannot be edited.
            if (ContentViewModel != null && (args.CanEditShareNote || args.CanEditPrivateNote))
            {
                ShowToolbarWindow(InkModel, repository, ContentViewModel);
            }
        }

        public Task SaveNotes()
        {
            // With no content open this still returns a completed task, so callers can always
            // await it.
            return ContentViewModel == null ? Task.FromResult(true) : ContentViewModel.SaveNotes();
        }

        public async Task CloseAsync()
        {
            // The content is closed first, saving its notes, while the ink model it was built with
            // is not yet disposed.
            await CloseContentAsync();
            if (args.mediaFileLinkUrlRefresher != null)
            {
                args.mediaFileLinkUrlRefresher.Dispose();
            }

            InkModel.Dispose();
            Close();
        }

        /// <summary>
        /// A note written on the file is created in the meeting or the room the file was opened
        /// from, named after it, the file and the kind of note.
        /// </summary>
        public void CreateNote(Note note, Action<bool> callBack)
        {
            // The name comes from the meeting title, file name and note kind, even when the file
            // came from a room. For example, "Budget", "plan.pdf" and a private note give
            // "Budget_plan.pdf_Private_Note".
            var notePrefix = note.NoteType == NoteType.Private ? "Private_Note" : "Share_Note";
            var noteName = string.Format("{0}_{1}_{2}", args.MeetingTitle, args.File.FileName, notePrefix);
            // The name is set on the note before the server call, so it stays even when creation
            // fails.
            note.Name = noteName;
            var isPersonal = note.NoteType == NoteType.Private;
            var file = args.File;

            // CreateNote returns before the server answers. callBack later reports the outcome on
            // the dispatcher thread.
            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                AsyncResult<NoteMeta> apiResult;
                // A source room takes precedence over a source meeting when both are set.
                if (file.SourceMeetingRoom != null)
                {
                    apiResult = await repository.ApiService.CreateAndAttachNoteToRoom(file.SourceMeetingRoom.ToString(), note.OrignalFileId.ToString(), noteName, isPersonal);
                }
                else
                {
                    apiResult = await repository.ApiService.CreateAndAttachNoteToMeeting(file.SourceMeeting.ToString(), note.OrignalFileId.ToString(), noteName, isPersonal);
                }

                if (apiResult.HasError)
                {
                    callBack(false);
                    return;
                }

                // NoteId is set only on success; on error the note keeps its old id.
                note.NoteId = new Guid(apiResult.Result.NoteId);
                callBack(true);
            });
        }

        protected override ContentViewModel GetToolbarContentViewModel()
        {
            return ContentViewModel;
        }

        private void ShowContent(FileBase file)
        {
            Title = file.FileName;
            // The page guide is editable only for a note file and only with the right to edit
            // shared notes.
            IPageGuideController pageGuideController = file is NoteFile && args.CanEditShareNote
                ? (IPageGuideController)new EditablePageGuideController(repository.ApiService)
                : new DefaultPageGuideController();
            var footnoteController = new EnableFootnoteController()
            {
                CanViewFootnote = args.CanViewFootnote,
                CanEditFootnote = args.CanEditFootnote
            };
            // The null listeners drop navigation events, since there is no meeting to follow
            // outside one.
            var factory = new ContentViewModelFactory(repository, InkModel, this, new NullNavigateEventListener(), new NullMediaNavigateEventListener(),
                pageGuideController, new IsStretchedTOPageViewListener(), new DefaultFileOperationModelEventListener(), footnoteController,
                dialogPerWindow, args.DesktopCaptureListener, null, args.BookmarkListController, args.LibraryMeetingOrRoomFileViewController);
            ContentViewModel = factory.CreateContent(file);
            // The factory may give no view model for a file. Then nothing else happens: no page,
            // no toolbar, no chapters, no OnContentChanged.
            if (ContentViewModel == null)
            {
                return;
            }

            var fileViewModel = ContentViewModel as AbstractFileViewModel;
            // A page is chosen only for a paged view model whose file has at least one page.
            if (fileViewModel != null && file.Pages != null && file.Pages.Any())
            {
                if (args.PageGuid.HasValue)
                {
                    // An empty ViewBox falls back to the unit rect (0,0,1,1), the default view
                    // used throughout this class.
                    fileViewModel.ChangePage(args.PageGuid.Value, args.ViewBox.IsEmpty ? new Rect(0, 0, 1, 1) : args.ViewBox);
                }
                else
                {
                    // With no page asked for, the first page opens.
                    fileViewModel.ChangePage(file.Pages.First(), new Rect(0, 0, 1, 1));
                }
            }

            var mediaViewModel = ContentViewModel as MediaFileViewModel;
            if (mediaViewModel != null)
            {
                // Media starts at the position carried in by the caller.
                mediaViewModel.PlayPosition = args.PlayTimePosition;
            }

            // The content is activated before the toolbar window is shown over it.
            ContentViewModel.Activate();
            if (args.CanEditShareNote || args.CanEditPrivateNote)
            {
                ShowToolbarWindow(InkModel, repository, ContentViewModel);
            }

            // Chapters are loaded only for documents, and only when the configuration enables
            // them.
            if (ContentViewModel is DocumentFileViewModel && repository.ConfigModel.IsFileChapterEnabled)
            {
                LoadFileChapters((DocumentFileViewModel)ContentViewModel);
            }

            EventHandlerHelper.RaiseEvent(OnContentChanged, this, file);
        }

        /// <summary>
        /// This runs fire-and-forget from ShowContent. A failure is only logged and leaves the
        /// viewer without chapters.
        /// </summary>
        private async void LoadFileChapters(DocumentFileViewModel documentViewModel)
        {
            var result = await repository.ApiService.GetFileChapters(documentViewModel.File.FileGuid.ToString(), null);
            if (result.HasError)
            {
                App.logger.ErrorFormat("LibraryContentVM: the chapters of {0} could not be loaded", documentViewModel.File.FileName);
                return;
            }

            // The chapter list is created once and reused. The handler is attached only at
            // creation, so it is never added twice.
            if (FileChapterListVM == null)
            {
                FileChapterListVM = new FileChapterListViewModel(repository, null, dialogPerWindow);
                FileChapterListVM.ViewFileChapterNotification += FileChapterListVM_ViewFileChapterNotification;
            }

            FileChapterListVM.PrepareUI(documentViewModel, result.Result);
        }

        private void FileChapterListVM_ViewFileChapterNotification(object sender, ViewFileChapterArgs e)
        {
            var fileViewModel = ContentViewModel as AbstractFileViewModel;
            // A chapter of another file is ignored. A chapter opens its page with the default
            // view.
            if (fileViewModel != null && fileViewModel.File.FileGuid == e.FileID)
            {
                fileViewModel.ChangePage(e.PageID, new Rect(0, 0, 1, 1));
            }
        }

        private async Task CloseContentAsync()
        {
            if (ContentViewModel == null)
            {
                return;
            }

            // Notes are saved before the content is deactivated, closed and disposed, in that
            // order.
            await ContentViewModel.SaveNotes();
            ContentViewModel.Deactivate();
            await ContentViewModel.CloseAsync();
            ContentViewModel.Dispose();
            // Once cleared, SaveNotes and ParentWindowActivated do nothing and a second close
            // returns at once.
            ContentViewModel = null;
            if (FileChapterListVM != null)
            {
                // The handler is detached before the list is disposed.
                FileChapterListVM.ViewFileChapterNotification -= FileChapterListVM_ViewFileChapterNotification;
                FileChapterListVM.Dispose();
                FileChapterListVM = null;
            }
        }
    }
}
