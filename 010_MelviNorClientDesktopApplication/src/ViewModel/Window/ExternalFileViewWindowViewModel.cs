/*
 * Shows one file in a standalone window, opened either from the file library or from a meeting.
 * The library constructor already has its ViewContentArgs and queues ViewExternal on the
 * dispatcher. The meeting constructor first runs GetMeetingDetail, which fetches the meeting,
 * finds the file, builds the ViewContentArgs and then calls ViewExternal. ViewExternal loads the
 * file and creates the LibraryContentViewModel, which the window's activate, deactivate and
 * closing commands then act on, and it subscribes to the screen capture model so the window state
 * follows capture start and stop. Static helpers scan the application's open windows to find,
 * activate or close these windows, and OnClosed undoes the subscriptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Resources;
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    /// <summary>
    /// The instance passes itself as the note event listener into FileBase.SetPages in
    /// ViewExternal, which makes CreateNote reachable from page content.
    /// </summary>
    class ExternalFileViewWindowViewModel : SubViewModel, INoteEventListener
    {
        protected readonly Model.Repository.Repository repository;
        /// <summary>
        /// Created in both constructors from the owner window, and handed to every dialog call and
        /// to the LibraryContentViewModel, so dialogs belong to this window.
        /// </summary>
        private DialogPerWindowManager DialogPerWindow;
        private readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private INotePageEventListener notePageEventListener = new DefaultNotePageEventListener();
        public INotePageEventListener NotePageEventListener => notePageEventListener;
        private ICommand _WindowActivatedCommand;
        public ICommand WindowActivatedCommand
        {
            get
            {
                // The command is built on first access and cached, so every binding gets the same
                // instance.
                return _WindowActivatedCommand ?? (_WindowActivatedCommand = new RelayCommand(p =>
                {
                    if (LibraryContentViewModel != null)
                    {
                        // Does nothing until ViewExternal has created the content view model.
                        LibraryContentViewModel.ParentWindowActivated(DialogPerWindow);
                    }
                }));
            }
        }

        private ICommand _WindowDeactivatedCommand;
        public ICommand WindowDeactivatedCommand
        {
            get
            {
                return _WindowDeactivatedCommand ?? (_WindowDeactivatedCommand = new RelayCommand(p =>
                {
                    // Notes are saved only when both the content view model and its inner content
                    // exist, so an empty or failed window loses focus without saving.
                    if (LibraryContentViewModel == null)
                    {
                        return;
                    }

                    if (LibraryContentViewModel.ContentViewModel == null)
                    {
                        return;
                    }

                    App.logger.DebugFormat("ExternalWindowVM, FloatingToolbarActivatStateChange, HashCode: {0}", GetHashCode());
                    // Notes are saved every time the window loses focus, not only when it closes.
                    LibraryContentViewModel.SaveNotes();
                }));
            }
        }

        private RelayCommand _WindowClosingCommand;
        public ICommand WindowClosingCommand
        {
            get
            {
                // The lambda is async, so the command returns before the progress dialog
                // completes.
                return _WindowClosingCommand ?? (_WindowClosingCommand = new RelayCommand(async p =>
                {
                    if (LibraryContentViewModel == null)
                    {
                        return;
                    }
                    await DialogPerWindow.ShowProgressAsync(LibraryContentViewModel.Title, Strings.ButtonContent_Close, false, null);
                }));
            }
        }

        /// <summary>
        /// Set directly by the library constructor, or built by GetMeetingDetail. It stays null
        /// when the meeting fetch fails, the file is not found or the file type is neither document
        /// nor media.
        /// </summary>
        private ViewContentArgs externalArgs { get; set; }
        /// <summary>
        /// Set only by the meeting constructor. IsFileOpenedFromOngoingMeeting and the static close
        /// helpers rely on it being non-null.
        /// </summary>
        private ViewExternalContentInMeeting externalArgsForMeeting { get; set; }

        public FileBase File { get; private set; }

        private LibraryContentViewModel _libraryContentViewModel;
        public LibraryContentViewModel LibraryContentViewModel
        {
            get => _libraryContentViewModel;
            // Each non-null value gets a handler that keeps File in step with the displayed
            // content. OnClosed removes the handler before it clears the property.
            set
            {
                _libraryContentViewModel = value;
                OnPropertyChanged(nameof(LibraryContentViewModel));
                if (value != null)
                {
                    LibraryContentViewModel.OnContentChanged += LibraryContentViewModel_OnContentChanged;
                }
            }
        }

        private void LibraryContentViewModel_OnContentChanged(object sender, FileBase e)
        {
            // Keeping File current lets the static window lookups match the file actually shown,
            // not the one the window was opened with.
            File = e;
        }


        public bool IsFileOpenedFromOngoingMeeting => externalArgsForMeeting != null;

        private Model.WindowStateModel _WindowStateModel;
        public Model.WindowStateModel WindowStateModel
        {
            get => _WindowStateModel;
            set
            {
                // The change notification is raised only on a real change, unlike
                // CurrentWindowState below, which raises it on every set.
                if (_WindowStateModel != value)
                {
                    _WindowStateModel = value;
                    OnPropertyChanged(nameof(WindowStateModel));
                }
            }
        }

        /// <summary>
        /// Null means no state has been set. ScreenCaptureModel_PropertyChanged saves this value
        /// and restores it.
        /// </summary>
        private WindowState? currentWindowState;
        public WindowState? CurrentWindowState
        {
            get => currentWindowState;
            set
            {
                currentWindowState = value;
                OnPropertyChanged(nameof(CurrentWindowState));
            }
        }


        private bool isForSplitView;
        public bool IsForSplitView
        {
            get => isForSplitView;
            set
            {
                SetProperty(ref isForSplitView, value);
            }
        }

        #region Constructors
        //Open files from file library
        public ExternalFileViewWindowViewModel(WindowStateModel windowStateMode, ViewContentArgs args, Model.Repository.Repository repo, TOWindow ownerTOWindow = null)
        {
            WindowStateModel = windowStateMode;
            repository = repo;
            externalArgs = args;
            File = args.File;
            DialogPerWindow = new DialogPerWindowManager(ownerTOWindow);
            // ViewExternal is queued on the UI dispatcher instead of being called directly, so it
            // runs after the constructor has returned.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                ViewExternal();
            }));
        }

        //Open files from existing meeting
        public ExternalFileViewWindowViewModel(WindowStateModel windowStateMode, ViewExternalContentInMeeting args, Model.Repository.Repository repo, TOWindow ownerTOWindow = null)
        {
            WindowStateModel = windowStateMode;
            repository = repo;
            externalArgsForMeeting = args;
            IsForSplitView = args.ForSplitView;
            DialogPerWindow = new DialogPerWindowManager(ownerTOWindow);
            // GetMeetingDetail is async void, so the constructor returns while File and
            // externalArgs are still null.
            GetMeetingDetail();
        }
        #endregion

        //Get meetingdetail and build new argument for ViewExternal
        private InterObservable<FileBase> meetingFileList = new InterObservable<FileBase>();
        /// <summary>
        /// Also fills meetingFileList, which GetFileForViewingBookmark searches later. On the
        /// library path that list stays empty.
        /// </summary>
        private async void GetMeetingDetail()
        {
            var meeting = await repository.ApiService.GetMeetingDetails(externalArgsForMeeting.MeetingGuid.ToString(), false);

            // When the fetch fails, externalArgs stays null and the ViewExternal call at the end
            // returns at once, leaving the window without content.
            if (!meeting.HasError)
            {
                var apt = Appointment.FromMeta(meeting.Result, repository.ApiService);
                meetingFileList = apt.Files;
                // If the file GUID is not among the meeting files, File becomes null and
                // externalArgs is left unset.
                File = meetingFileList.FirstOrDefault(f => f.FileGuid == externalArgsForMeeting.FileGuid);

                //添加用于构造书签页体所需的数据集 
                BookmarkListController bookmarkController = null;
                // The bookmark list controller is created only when the meeting supplied a
                // bookmark controller that can show the add icon and bookmarks are enabled in the
                // configuration. Otherwise null is passed on.
                if (externalArgsForMeeting.BookmarkController != null
                    && externalArgsForMeeting.BookmarkController.CanDisplayAddBookmarkIcon
                    && repository.ConfigModel.EnableBookmark)
                {
                    bookmarkController = new BookmarkListController()
                    {
                        BookmarkScreenDisplayed = BookmarkScreenDisplayed.EditScreen,
                        CanEditShareNote = externalArgsForMeeting.CanEditShareNote,
                        CanEditPrivateNote = externalArgsForMeeting.CanEditPrivateNote,
                        GetFileBaseForViewingBookmark = GetFileForViewingBookmark,
                    };
                }

                // A missing file gives a null FileType, which falls to the default case and leaves
                // externalArgs null.
                switch (File?.FileType)
                {
                    case FileType.Document:
                        externalArgs = new ViewContentArgs(File, ContentFrom.MeetingContentFiles, externalArgsForMeeting.CanEditShareNote, externalArgsForMeeting.CanEditPrivateNote, null, externalArgsForMeeting.CanEditFootnote)
                        {
                            SourceMeeting = externalArgsForMeeting.MeetingGuid.ToString(),
                            MeetingTitle = externalArgsForMeeting.MeetingTitle,
                            IsForExternalView = true,
                            CanViewFootnote = externalArgsForMeeting.CanViewFootnote,
                            Appointment = apt,
                            BookmarkController = externalArgsForMeeting.BookmarkController,
                            BookmarkListController = bookmarkController,
                        };
                        break;
                    case FileType.Media:
                        // Media passes false for both note edit flags and for footnote editing,
                        // whatever the meeting allows, and does not copy MeetingTitle.
                        externalArgs = new ViewContentArgs(File, ContentFrom.MeetingContentFiles, false, false, null, false)
                        {
                            SourceMeeting = externalArgsForMeeting.MeetingGuid.ToString(),
                            IsForExternalView = true,
                            CanViewFootnote = externalArgsForMeeting.CanViewFootnote,
                            Appointment = apt,
                            BookmarkController = externalArgsForMeeting.BookmarkController,
                            BookmarkListController = bookmarkController,
                        };
                        break;
                    default:
                        break;
                }
            }
            // ViewExternal is called on every outcome, and its null check on externalArgs handles
            // the failure cases.
            ViewExternal();
        }


        /// <summary>
        /// Disposes and clears any existing refresher first, so externalArgs holds at most one.
        /// Returns false when FileHelper yields no refresher, and both callers then stop loading.
        /// </summary>
        private async Task<Boolean> CreateMediaFileLinkRefresher() {
            if(externalArgs.mediaFileLinkUrlRefresher != null) {
                externalArgs.mediaFileLinkUrlRefresher.Dispose();
                externalArgs.UpdateMediaFileLinkUrlRefresher(null);
            }
            var urlRefresher = await FileHelper.CreateMediaFileLinkRefresher(repository, DialogPerWindow, File as MediaFile);
            if(urlRefresher == null) {
                return false;
            }

            externalArgs.UpdateMediaFileLinkUrlRefresher(urlRefresher);
            return true;
        }

        /// <summary>
        /// Binds the window's content from externalArgs. For the library path, externalArgs is
        /// already set. For the meeting path, it is set only if the meeting fetch succeeded and the
        /// file was a document or media. Otherwise it is null and nothing is loaded.
        /// </summary>
        private async void ViewExternal() {
            // Guards the meeting path when GetMeetingDetail could not build arguments.
            if(externalArgs == null) {
                return;
            }
            // The meeting and room identifiers arrive as strings. The Guid constructor throws
            // FormatException if either string is not a valid GUID.
            Guid? meetingGuid = null;
            Guid? meetingRoomGuid = null;
            if(externalArgs.SourceMeeting != null) {
                meetingGuid = new Guid(externalArgs.SourceMeeting);
            }
            if(externalArgs.SourceMeetingRoom != null) {
                meetingRoomGuid = new Guid(externalArgs.SourceMeetingRoom);
            }
            // These source fields drive CreateNote's room-or-meeting choice and the matching in
            // the static window lookups. A plain library file ends up with both set to null.
            File.SourceMeeting = meetingGuid;
            File.SourceMeetingRoom = meetingRoomGuid;
            // Library path for meeting content files: the content is bound directly, without the
            // migrate and page fetch below, and the subscription is made here because the early
            // return skips the one at the end.
            if(externalArgsForMeeting == null && externalArgs != null) {
                if(externalArgs.ContentFrom.Equals(ContentFrom.MeetingContentFiles)) {
                    if(externalArgs.File is MediaFile) {
                        if(!await CreateMediaFileLinkRefresher()) {
                            return;
                        }
                    }
                    LibraryContentViewModel = new LibraryContentViewModel(repository, externalArgs, DialogPerWindow, true);
                    repository.ScreenCaptureModel.PropertyChanged += new PropertyChangedEventHandler(ScreenCaptureModel_PropertyChanged);
                    return;
                }
            }
            switch(File.FileType) {
                case FileType.Document:
                    if(File is DocumentFile doc) {
                        // When migration fails, the document case ends without a content view
                        // model, but the screen capture subscription below still happens.
                        if(!await doc.Migrate(repository)) {
                            break;
                        }
                    }
                    var page = await repository.ApiService.GetPages(File.FileGuid.ToString());
                    if(page.HasError) {
                        // An invalid-ID error is shown as a file-not-found message, and any other
                        // error goes to the generic error dialog.
                        if(page.Exception is InvalidIDException) {
                            await DialogPerWindow.ShowMessage(Strings.File_Not_Found);
                        }
                        else {
                            await TOErrorDialog.ShowError("MelviNor", page.Exception, DialogPerWindow);
                        }
                    }
                    else if(page.Result.Any()) {
                        await FileBase.SetPages(File, page.Result, repository.ApiService, this, externalArgs.LibraryMeetingOrRoomFileViewController, DialogPerWindow);
                        // The content view model is created only if SetPages actually populated
                        // File.Pages.
                        if(File.Pages != null && File.Pages.Any()) {
                            LibraryContentViewModel = new LibraryContentViewModel(repository, externalArgs,
                            DialogPerWindow, true);
                        }
                    }
                    break;
                case FileType.Media:
                    // Returning here, unlike break, also skips the screen capture subscription at
                    // the end.
                    if(!await CreateMediaFileLinkRefresher()) {
                        return;
                    }
                    LibraryContentViewModel = new LibraryContentViewModel(repository, externalArgs, DialogPerWindow, true);
                    break;
                default:
                    break;
            }
            repository.ScreenCaptureModel.PropertyChanged += new PropertyChangedEventHandler(ScreenCaptureModel_PropertyChanged);
        }

        /// <summary>
        /// async void: the content view model is unsubscribed and awaited while closing, then the
        /// meeting file list and the screen capture handler are cleared.
        /// </summary>
        public override async void OnClosed() {
            if(LibraryContentViewModel != null) {
                LibraryContentViewModel.OnContentChanged -= LibraryContentViewModel_OnContentChanged;
                await LibraryContentViewModel.CloseAsync();
                LibraryContentViewModel = null;
            }
            meetingFileList.Clear();
            // A new delegate instance still removes the earlier subscription, because delegates
            // with the same target and method compare equal.
            repository.ScreenCaptureModel.PropertyChanged -= new PropertyChangedEventHandler(ScreenCaptureModel_PropertyChanged);
        }

        public void CreateNote(Note note, Action<bool> callBack)
        {
            // For example, MeetingTitle "Review", FileName "Plan.pdf" and a private note give the
            // name "Review_Plan.pdf_Private_Note".
            var notePrefix = note.NoteType == NoteType.Private ? "Private_Note" : "Share_Note";
            var noteName = string.Format("{0}_{1}_{2}",
                externalArgs.MeetingTitle,
                externalArgs.File.FileName,
                notePrefix);
            note.Name = noteName;
            var isPersonal = note.NoteType == NoteType.Private;

            // The API call is queued on the dispatcher, so CreateNote returns at once and the
            // outcome is reported only through callBack.
            App.Current.Dispatcher.InvokeAsync(async () => 
            {
                AsyncResult<NoteMeta> apiResult;
                // A room source takes precedence. The meeting is used only when SourceMeetingRoom
                // is null.
                if (File.SourceMeetingRoom != null)
                {
                    apiResult = await repository.ApiService.CreateAndAttachNoteToRoom
                    (File.SourceMeetingRoom.ToString(), note.OrignalFileId.ToString(), noteName, isPersonal);
                }
                else
                {
                    apiResult = await repository.ApiService.CreateAndAttachNoteToMeeting
                    (File.SourceMeeting.ToString(), note.OrignalFileId.ToString(), noteName, isPersonal);
                }

                if (apiResult.HasError)
                {
                    callBack.Invoke(false);
                    return;
                }
                // On success the server's note identifier string is parsed into the note before
                // callBack reports true.
                note.NoteId = new Guid(apiResult.Result.NoteId);
                callBack.Invoke(true);
            });
        }

        /// <summary>
        /// Returns true only when an open window already shows this file and it was brought to the
        /// front. The caller's meetingGuid may be a meeting or a room identifier: the file matches
        /// by meeting when it has no room, by room when it has no meeting, and with a null
        /// meetingGuid only a window with neither source matches.
        /// </summary>
        public static bool DoCheckIfFileIsInExternalView(FileBase file, Guid? meetingGuid = null)
        {
            var windows = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().Where(w => w is ExternalFileViewWindow);
            if (windows.Count() == 0)
                return false;

            ExternalFileViewWindowViewModel externalFileVM = windows
                .Select(ex => ex.DataContext as ExternalFileViewWindowViewModel)
                .Where(ex => ex.File.SourceMeeting == meetingGuid && ex.File.SourceMeetingRoom == null && ex.File.FileGuid == file.FileGuid ||
                             ex.File.SourceMeeting == null && ex.File.SourceMeetingRoom == meetingGuid && ex.File.FileGuid == file.FileGuid ||
                             ex.File.SourceMeeting == null && ex.File.SourceMeetingRoom == null && meetingGuid == null && ex.File.FileGuid == file.FileGuid)
                .FirstOrDefault();

            if (externalFileVM == null)
                return false;

            // The window is found again by reference equality between its DataContext and the
            // matched view model.
            System.Windows.Window targetWindow = windows
                .FirstOrDefault(ex => ex.DataContext == externalFileVM);
            
            if (targetWindow != null)
            {
                // A minimized window is restored to Normal first, because activating it alone
                // would leave it minimized.
                if (targetWindow.WindowState == WindowState.Minimized)
                {
                    targetWindow.WindowState = WindowState.Normal;
                }
                targetWindow.Activate();
                return true;
            }

            return false;
        }

        public static void DoCloseExternalFileWindowOpenedFromOngoingMeeting()
        {
            // Closes every such window whose view model was built by the meeting constructor,
            // whatever meeting it belongs to.
            foreach (var window in System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().Where(w => w is ExternalFileViewWindow).Where(ex => ((ExternalFileViewWindowViewModel)ex.DataContext).IsFileOpenedFromOngoingMeeting))
            {
                window.Close();
            }
        }

        public static void DoCloseAllExternalFileWindow()
        {
            // The matching windows are copied into a list first, and each one is then closed.
            System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().Where(w => w is ExternalFileViewWindow)
                .ToList().ForEach(ew => { ew.Close(); });
        }

        /// <summary>
        /// Holds the state from before a screen capture started, so it can be restored when the
        /// capture stops.
        /// </summary>
        public WindowState? lastState;
        private void ScreenCaptureModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the IsStarted property matters. For example, a Maximized window becomes
            // Minimized when capture starts and Maximized again when it stops. A stop with no
            // earlier start restores null.
            if(e.PropertyName == "IsStarted") {
                if(repository.ScreenCaptureModel.IsStarted) {
                    lastState = CurrentWindowState;
                    CurrentWindowState = System.Windows.WindowState.Minimized;
                }
                if(!repository.ScreenCaptureModel.IsStarted) {
                    CurrentWindowState = lastState;
                }
            }
        }

        /// <summary>
        /// The identifier is compared with the file's room or, if it has no room, its meeting.
        /// Windows opened by the meeting constructor are never closed here, and a match also needs
        /// externalArgs without a MeetingRoom or without an Appointment respectively.
        /// </summary>
        public static void DoCloseExternalFileWindowOpenedFromOutMeetingOrRoom(Guid meetingRoomID)
        {
            foreach (var window in System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().Where(w => w is ExternalFileViewWindow).Where(ex =>
            {
                ExternalFileViewWindowViewModel model = ex.DataContext as ExternalFileViewWindowViewModel;

                if (model.File.SourceMeetingRoom != null)
                {
                    return model.File.SourceMeetingRoom.Equals(meetingRoomID) && model.externalArgs.MeetingRoom == null && !model.IsFileOpenedFromOngoingMeeting;
                }
                else if (model.File.SourceMeeting != null)
                {
                    if (model.File.SourceMeeting.Equals(meetingRoomID) && model.externalArgs.Appointment == null)
                        return !model.IsFileOpenedFromOngoingMeeting;
                }
                return false;
            }))
            {
                window.Close();
            }
        }

        /// <summary>
        /// Handed to the bookmark list controller as its file lookup. It searches only the
        /// meeting's files and returns null when nothing matches or the list is empty.
        /// </summary>
        public FileBase GetFileForViewingBookmark(Guid fileGuid)
        {
            return meetingFileList
                .FirstOrDefault(f => f.FileGuid.Equals(fileGuid));
        }
    }
}
