/*
 * Presents one meeting room's files inside the library and lets the user view, attach, upload,
 * drop, detach and bookmark them, and read the room's chats. The constructor creates the Files and
 * ReferenceFiles collections on the dispatcher and then queues LoadDetail, which loads the room
 * from the server, computes the permission flags, fills both lists and finally calls
 * PrepareBookmark to build the bookmark controller that the view commands pass on.
 * IsReferenceFileListToDisplay and IsChatListToDisplay choose which list the attach, drop, detach
 * and web-capture commands work on, and switching between them clears selections in the lists that
 * are hidden. Uploads and detaches update the view-model list and
 * CurrentRoom.MeetingRoomBaseMeeting's file lists together, while the server attach runs later in
 * UploadedCallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using static MelviNor.Client.Desktop.Application.Model.Data.NoteFile;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class LibraryRoomContentViewModel : BaseOutMeetingViewModel, ILibraryMenu, IDesktopCaptureEventListener
    {
        /// <summary>
        /// Clone of CurrentRoom taken by LoadDetail each time the room detail loads without error.
        /// </summary>
        private MeetingRoom originalRoom_;
        private readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private MeetingRoom currentRoom;
        private bool isReferenceFileListToDisplay;
        /// <summary>
        /// Source of the API service, configuration, profile, local settings and web-capture model
        /// used throughout.
        /// </summary>
        private readonly Repository repository;
        /// <summary>
        /// Host object that supplies the mode flags and shared commands, creates or reuses file
        /// view models and opens the content viewer for ViewContentArgs.
        /// </summary>
        private readonly ILibraryControl libraryControl;
        /// <summary>
        /// Set by LoadDetail. It gates drag and drop and the web-capture subscription in
        /// PrepareWebPageCaptureWindow.
        /// </summary>
        private bool canUpload;
        private bool isChatListToDisplay;
        private bool isViewingChat;
        private ChatListViewModel chatViewVM;
        /// <summary>
        /// Computed by LoadDetail and read only by RemoveFileFromRoomCommand's can-execute check,
        /// so detaching stays disabled (default false) until the first load finishes.
        /// </summary>
        private bool CanUpdateRoom;
        /// <summary>
        /// Bounds of the element that started a ViewCommand, in the coordinates of the root visual
        /// passed with it.
        /// </summary>
        private Rect? contentOrigin;
        private AddFilesFromContentViewModel addFilesFromContentViewModel;
        /// <summary>
        /// Set for the whole run of ViewCommand's async body so that a second click cannot start
        /// another view while pages are still loading.
        /// </summary>
        private bool isViewing;
        /// <summary>
        /// The preview created by ViewContent and its ink model. CloseViewingContent releases both
        /// after the preview dialog closes.
        /// </summary>
        private ContentViewModel previewContentViewModel;
        private InkModel inkModel;
        /// <summary>
        /// Built by PrepareBookmark and stays null until then, or for good when bookmarks are
        /// disabled. It is handed to every ViewContentArgs built here.
        /// </summary>
        private IBookmarkController bookmarkController;

        /// <summary>
        /// Meeting-file items shown through RoomFiles. Upload, attach, SelectFiles and detach keep
        /// it in step with CurrentRoom.MeetingRoomBaseMeeting.Files, except that LoadDetail may
        /// leave out files hidden in add-file mode.
        /// </summary>
        public InterObservable<SelectableFileViewModel> Files { get; private set; }
        public InterObservable<SelectableFileViewModel> ReferenceFiles { get; private set; }

        /// <summary>
        /// Default collection views over Files and ReferenceFiles. They are created on the
        /// dispatcher together with the collections so the bound view has something to show before
        /// LoadDetail fills them.
        /// </summary>
        public ICollectionView RoomFiles { get; private set; }
        public ICollectionView RoomReferenceFiles { get; private set; }

        /// <summary>
        /// This and the following pass-through properties read libraryControl on every get and
        /// raise no change notification of their own.
        /// </summary>
        public bool IsAddFileMode
        {
            get
            {
                return libraryControl.IsAddFileMode;
            }
        }

        public bool IsReferenceFileEnabled
        {
            get
            {
                return libraryControl.IsReferenceFileEnabled;
            }
        }

        public bool IsChatEnabled
        {
            get
            {
                return libraryControl.IsChatEnabled;
            }
        }

        public bool IsNoteEditEnabled
        {
            get
            {
                return libraryControl.IsNoteEditEnabled;
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                return libraryControl.ExportCommand;
            }
        }

        public Visibility WebCaptureButtonVisibility
        {
            get
            {
                return libraryControl.WebCaptureButtonVisibility;
            }
        }

        /// <summary>
        /// Assigned once by the constructor. Title and CreateNote read the backing field directly,
        /// and both assume the room and its base meeting are set.
        /// </summary>
        public MeetingRoom CurrentRoom
        {
            get
            {
                return currentRoom;
            }
            private set
            {
                currentRoom = value;
                OnPropertyChanged("CurrentRoom");
            }
        }

        /// <summary>
        /// The setter stores the value before calling ResetSelectedFiles, which reads the new value
        /// to decide which hidden lists lose their selection. Items picked in a list that is no
        /// longer shown therefore do not stay selected.
        /// </summary>
        public bool IsReferenceFileListToDisplay
        {
            get
            {
                return isReferenceFileListToDisplay;
            }
            set
            {
                isReferenceFileListToDisplay = value;
                ResetSelectedFiles();
                OnPropertyChanged("IsReferenceFileListToDisplay");
            }
        }

        public LocalConfig LocalConfig
        {
            get
            {
                return repository.LocalConfig;
            }
        }

        public string Title
        {
            get
            {
                return currentRoom.MeetingRoomBaseMeeting.MeetingTitle;
            }
        }

        /// <summary>
        /// Each activation reloads the room from the server and rebuilds both lists and the
        /// bookmark controller through LoadDetail.
        /// </summary>
        public void OnActive()
        {
            LoadDetail();
        }

        /// <summary>
        /// Always returns zero.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// True when the current user organised the meeting, or when some participant is both the
        /// current user and marked as facilitator.
        /// </summary>
        private bool IsFacilitator()
        {
            return currentRoom.MeetingRoomBaseMeeting.Organizer.IsCurrentUser || currentRoom.MeetingRoomBaseMeeting.Participants.Any(p => p.IsCurrentUser && p.IsFacilitator);
        }

        /// <summary>
        /// Shared notes also need the facilitator role. Both checks need note editing enabled on
        /// the host and a room that is not Closed.
        /// </summary>
        private bool CanEditShareNotes()
        {
            return IsNoteEditEnabled && IsFacilitator() && !(CurrentRoom.MeetingRoomState == MeetingRoomState.Closed);
        }

        private bool CanEditPrivateNotes()
        {
            return IsNoteEditEnabled && !(CurrentRoom.MeetingRoomState == MeetingRoomState.Closed);
        }

        /// <summary>
        /// Dispatcher.Invoke runs both blocks to completion before moving on, so the collections
        /// and views exist before any later code touches them. EnableCollectionSynchronization with
        /// a fresh lock object lets the collections be changed from non-UI threads, for example by
        /// upload callbacks.
        /// </summary>
        public LibraryRoomContentViewModel(MeetingRoom room, ILibraryControl libraryControl, Repository repository)
        {
            GetDispatcher().Invoke(() =>
            {
                this.Files = new InterObservable<SelectableFileViewModel>();
                BindingOperations.EnableCollectionSynchronization(Files, new object());
                this.RoomFiles = CollectionViewSource.GetDefaultView(Files);
            }, DispatcherPriority.DataBind);

            GetDispatcher().Invoke(() =>
            {
                this.ReferenceFiles = new InterObservable<SelectableFileViewModel>();
                BindingOperations.EnableCollectionSynchronization(ReferenceFiles, new object());
                this.RoomReferenceFiles = CollectionViewSource.GetDefaultView(ReferenceFiles);
            }, DispatcherPriority.DataBind);

            this.libraryControl = libraryControl;
            this.repository = repository;
            this.CurrentRoom = room;
            // Because LoadDetail is only queued, it runs after the constructor returns, by which
            // time libraryControl, repository and CurrentRoom have been assigned.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(LoadDetail));
        }

        /// <summary>
        /// False while in add-file mode, even when the configuration allows external viewing. It
        /// matches the last checks of ExternalViewCommand's can-execute.
        /// </summary>
        public bool IsExternalViewEnabled
        {
            get
            {
                return repository.ConfigModel.IsExternalFileViewEnabled && !IsAddFileMode;
            }
        }

        public bool CanUpload
        {
            get
            {
                return canUpload;
            }
            set
            {
                canUpload = value;
                this.OnPropertyChanged("CanUpload");
            }
        }

        /// <summary>
        /// Like the reference-list flag, the setter assigns first and then calls
        /// ResetSelectedFiles, so the clearing follows the new display state.
        /// </summary>
        public bool IsChatListToDisplay
        {
            get
            {
                return isChatListToDisplay;
            }
            set
            {
                isChatListToDisplay = value;
                ResetSelectedFiles();
                OnPropertyChanged("IsChatListToDisplay");
            }
        }

        /// <summary>
        /// The early return skips a redundant change notification. ChatViewCommand sets this to
        /// true, and ChatListViewModel clears it through the TurnOffIsViewingChat callback it
        /// receives.
        /// </summary>
        public bool IsViewingChat
        {
            get
            {
                return isViewingChat;
            }
            set
            {
                if (isViewingChat == value)
                {
                    return;
                }
                isViewingChat = value;
                OnPropertyChanged("IsViewingChat");
            }
        }

        public ChatListViewModel ChatViewVM
        {
            get
            {
                return chatViewVM;
            }
            set
            {
                chatViewVM = value;
                OnPropertyChanged("ChatViewVM");
            }
        }

        /// <summary>
        /// Footnotes can be viewed only when the configured maximum per file per meeting is greater
        /// than zero, so a maximum of 0 hides them.
        /// </summary>
        public bool CanViewFootnote
        {
            get
            {
                return repository.ConfigModel.MaxFootnotePerFilePerMeeting > 0;
            }
        }

        /// <summary>
        /// Returns false only for a limited user whose configuration flag is not true. With no
        /// repository, with a regular user, or with a limited user whose flag is true, the result
        /// is true. Example: IsLimitedUser true and the flag false gives false, which disables
        /// detaching and room updates.
        /// </summary>
        private bool IsLimitedUserCanEditMeeting
        {

            get
            {
                if (repository == null)
                {
                    return true;
                }

                if (!repository.ProfileModel.IsLimitedUser)
                {
                    return true;
                }
                else
                {
                    if (repository.ProfileModel.IsLimitedUser && repository.ConfigModel.IsLimitedUserCanEditMeeting == true)
                    {
                        return true;

                    }
                    else
                    {
                        return false;
                    }

                }

            }
        }

        /// <summary>
        /// Runs as async void. If the room detail load throws, the exception is kept and the method
        /// returns with the lists and permission flags left as they were.
        /// </summary>
        private async void LoadDetail()
        {
            Exception error = null;

            try
            {
                await CurrentRoom.LoadDetail(repository.ApiService, false);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                return;
            }

            // Files is always rebuilt, but ReferenceFiles is cleared and refilled only when
            // reference files are enabled.
            Files.Clear();
            originalRoom_ = (MeetingRoom)CurrentRoom.Clone();
            var isFacilitator = IsFacilitator();
            // Example: a facilitator in an Open room whose meeting is Started gets CanUpload true.
            // The next block gives CanUpdateRoom false because Started and Joined meetings are
            // excluded.
            CanUpload = isFacilitator && CurrentRoom.MeetingRoomBaseMeeting.Status != AppointmentStatusType.Obsolete && CurrentRoom.MeetingRoomState == MeetingRoomState.Open;
            // CanUpdateRoom needs all of these: limited-user editing allowed, room not Closed,
            // meeting not Obsolete, Started or Joined, and the current user a facilitator.
            if (!IsLimitedUserCanEditMeeting || CurrentRoom.MeetingRoomState == MeetingRoomState.Closed)
            {
                CanUpdateRoom = false; 
            }
            else
            {
                CanUpdateRoom = (CurrentRoom.MeetingRoomBaseMeeting.Status != AppointmentStatusType.Obsolete) && isFacilitator && CurrentRoom.MeetingRoomBaseMeeting.Status != AppointmentStatusType.Started && CurrentRoom.MeetingRoomBaseMeeting.Status != AppointmentStatusType.Joined;
            }

            // Note and error files get access rights only when the user is a facilitator or owns
            // the file. Other files of these types keep whatever rights they already had.
            foreach (var meetingFile in CurrentRoom.MeetingRoomBaseMeeting.Files)
            {
                var nFile = meetingFile as NoteFile;
                if (nFile != null)
                {
                    if (isFacilitator || nFile.IsMyOwnFile)
                    {
                        nFile.SetAccessRights();
                    }
                }

                var errorFile = meetingFile as ErrorFile;
                if (errorFile != null)
                {
                    if (isFacilitator || errorFile.IsMyOwnFile)
                    {
                        errorFile.SetAccessRights();
                    }
                }


                // In add-file mode with file sharing on, users who are not facilitators are
                // checked by email when the tenant user directory is on, or else by user id. Such
                // a user sees only their own files and files with OriginalShareEnabled. The
                // continue skips adding the other files to Files, while they stay in the room
                // model.
                if (libraryControl.IsAddFileMode && repository.ConfigModel.IsFileShareEnable)
                {
                    var myUserId = new Guid(repository.ApiService.UserID); 

                    bool isFacilitatorAvailable =
                        repository.ConfigModel.IsTenantUserDirectoryEnabled ? CurrentRoom.MeetingRoomBaseMeeting.IsFacilitator(repository.ApiService.UserEmail) :
                        CurrentRoom.MeetingRoomBaseMeeting.IsFacilitator(myUserId);

                    if (!isFacilitatorAvailable)
                    {

                        if (!(meetingFile.OwnerId == myUserId) && !meetingFile.OriginalShareEnabled)
                        {
                            continue;
                        }
                    }
                }

                // Preview rights are granted only to facilitators, and only for document files.
                var docTest = meetingFile as DocumentFile;
                if (docTest != null)
                {
                    if (isFacilitator)
                    {
                        docTest.SetPreviewRights();
                    }
                }
                // The view model is obtained from the host with this room's id as the source, so a
                // file already known to the host may return an existing instance.
                var f = libraryControl.GetOrCreateSelectableFileViewModel(meetingFile, sourceMeetingRoom: CurrentRoom.MeetingRoomId);
                Files.Add(f);
            }

            if (IsReferenceFileEnabled)
            {
                ReferenceFiles.Clear();
                foreach (var referenceFile in CurrentRoom.MeetingRoomBaseMeeting.ReferenceFiles)
                {
                    // Reference files get the same owner-or-facilitator access rule as error
                    // meeting files. No share filtering applies to this list.
                    var referenceFileWithError = referenceFile as ErrorFile;
                    if (referenceFileWithError != null)
                    {
                        if (isFacilitator || referenceFileWithError.IsMyOwnFile)
                        {
                            referenceFileWithError.SetAccessRights();
                        }
                    }

                    var f = libraryControl.GetOrCreateSelectableFileViewModel(referenceFile, sourceMeetingRoom: CurrentRoom.MeetingRoomId);
                    ReferenceFiles.Add(f);
                }
            }

            // Runs after both lists are filled, so every reload also replaces bookmarkController
            // with a new one.
            PrepareBookmark();
        }

        /// <summary>
        /// Assigned through SetProperty so the view is notified. Only the object-array path of
        /// ViewCommand sets it.
        /// </summary>
        public Rect? ContentOrigin
        {
            get { return contentOrigin; }
            private set { SetProperty(ref contentOrigin, value); }
        }
        public AddFilesFromContentViewModel AddFilesFromContentViewModel
        {
            get
            {
                return addFilesFromContentViewModel;
            }
            set
            {
                addFilesFromContentViewModel = value;
                this.OnPropertyChanged("AddFilesFromContentViewModel");
            }
        }

        private ICommand viewCommand;
        /// <summary>
        /// Accepts either ViewBookmarkArgs, sent from the bookmark list, or an object array of
        /// file, clicked element and root visual. The finally block clears isViewing and calls
        /// InvalidateRequerySuggested so WPF checks the can-execute guard again once viewing has
        /// started or failed.
        /// </summary>
        public ICommand ViewCommand
        {
            get
            {
                return viewCommand ?? (viewCommand = new RelayCommand(async p =>
                {
                    if (isViewing) return;
                    isViewing = true;
                    try
                    {
                        ViewBookmarkArgs bookmarkArgs = new ViewBookmarkArgs();
                        Rect viewBox = new Rect();
                        Guid? pageGuid = null;
                        TimeSpan playTimePosition = new TimeSpan();
                        FileBase file;

                        // Bookmark path: the file is looked up by id in Files only. A
                        // PlayTimePosition means a media seek, and otherwise the bookmark's
                        // viewbox and page id are passed to the document viewer. When no file is
                        // found the method returns, and the finally block still runs.
                        if (p is ViewBookmarkArgs)
                        {
                            bookmarkArgs = (ViewBookmarkArgs)p;
                            file = Files.Select(f => f.File).Where(f => bookmarkArgs.FileID == f.FileGuid).FirstOrDefault();

                            if (file == null)
                            {
                                return;
                            }

                            if (bookmarkArgs.PlayTimePosition.HasValue)
                            {
                                playTimePosition = bookmarkArgs.PlayTimePosition.Value;
                            }
                            else
                            {
                                viewBox = bookmarkArgs.Viewbox;
                                pageGuid = bookmarkArgs.PageID;
                            }
                        }

                        else
                        {
                            // The array is expected to hold at least three elements. Elements of
                            // the wrong type become null through as, and GetOrigin then returns
                            // null instead of a rectangle.
                            var args = p as object[];
                            file = args[0] as FileBase;

                            if (file == null)
                            {
                                return;
                            }

                            var visual = args[1] as FrameworkElement;
                            var root = args[2] as Visual;
                            ContentOrigin = GetOrigin(visual, root);
                        }

                        // Built only when bookmarks are enabled. Multiple-meeting rooms use a
                        // different screen type, and the list type falls back to Meeting while no
                        // BookmarkListVM exists.
                        BookmarkListController bookmarkListControllerForViewContentArgs = null;
                        if (IsBookmarkEnabled)
                        {
                            bookmarkListControllerForViewContentArgs = new BookmarkListController()
                            {
                                BookmarkScreenDisplayed = CurrentRoom.MeetingRoomType.Equals(MeetingRoomType.MultipleMeetings) ? BookmarkScreenDisplayed.LibraryMultiTypeRoomScreen : BookmarkScreenDisplayed.LibraryDocumentViewScreen,
                                SelectedBookmarkListType = BookmarkListVM == null ? BookmarkListType.Meeting : BookmarkListVM.BookmarkListTypeSelected,
                                IsBookmarkListOpened = BookmarkListVM != null && BookmarkListVM.IsVisible,
                                CanEditShareNote = CanEditShareNotes(),
                                CanEditPrivateNote = CanEditPrivateNotes(),
                                GetFileBaseForViewingBookmark = GetFileForViewingBookmark
                            };
                        }

                        // Documents need their pages loaded first, and a false result from
                        // PrepareDocumentFilePages aborts without opening anything. Media needs a
                        // link refresher. Any other file type is ignored.
                        switch (file.FileType)
                        {
                            case FileType.Document:
                                if (!await PrepareDocumentFilePages(file))
                                {
                                    return;
                                }
                                // The viewer receives a clone of CurrentRoom rather than the room
                                // itself, together with this instance as the desktop-capture
                                // listener and the file-view controller.
                                libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.MeetingContentFiles, CanEditShareNotes(), CanEditPrivateNotes(), canEditFootnote: file.IsAllowFootnoteEdit)
                                {
                                    SourceMeetingRoom = CurrentRoom.MeetingRoomId.ToString(),
                                    MeetingStatus = CurrentRoom.MeetingRoomBaseMeeting.Status,
                                    MeetingTitle = currentRoom.MeetingRoomBaseMeeting.MeetingTitle,
                                    CanViewFootnote = CanViewFootnote,
                                    MeetingRoom = (MeetingRoom)CurrentRoom.Clone(),
                                    DesktopCaptureListener = this,
                                    BookmarkController = bookmarkController,
                                    ViewBox = viewBox,
                                    PageGuid = pageGuid,
                                    LibraryMeetingOrRoomFileViewController = this,
                                    BookmarkListController = bookmarkListControllerForViewContentArgs
                                });
                                break;
                            case FileType.Media:

                                // When no refresher is returned, nothing is shown and the command
                                // finishes quietly.
                                MediaFileLinkUrlRefresher mediaFileLinkUrlRefresher = 
                                    await FileHelper.CreateMediaFileLinkRefresher(
                                        repository,
                                        (System.Windows.Application.Current as App).DialogPerWindowManager,
                                        file as MediaFile);

                                if (mediaFileLinkUrlRefresher != null)
                                {
                                    file.SourceMeetingRoom = CurrentRoom.MeetingRoomId;
                                    var args = new ViewContentArgs(file, ContentFrom.MeetingContentFiles, false, false, mediaFileLinkUrlRefresher, canEditFootnote: file.IsAllowFootnoteEdit)
                                    {
                                        SourceMeetingRoom = CurrentRoom.MeetingRoomId.ToString(),                                        
                                        CanViewFootnote = CanViewFootnote,
                                        BookmarkController = bookmarkController,
                                        PlayTimePosition = playTimePosition,
                                        LibraryMeetingOrRoomFileViewController = this,
                                        BookmarkListController = bookmarkListControllerForViewContentArgs
                                    };
                                    // Media viewers receive a room clone only when bookmarks are
                                    // enabled, while document viewers always receive one.
                                    if (IsBookmarkEnabled)
                                    {
                                        args.MeetingRoom= (MeetingRoom)CurrentRoom.Clone();
                                    }

                                    libraryControl.ViewContent(args);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    finally
                    {
                        isViewing = false;
                        CommandManager.InvalidateRequerySuggested();
                    }

                }, p =>
                {
                    if (isViewing)
                    {
                        return false;
                    }

                    var args = p as object[];
                    if (args == null)
                    {
                        return false;
                    }

                    var file = args[0] as FileBase;
                    if (file == null)
                    {
                        return false;
                    }

                    if (!file.CanPreview)
                    {
                        return false;
                    }

                    if (file.FileCategory == FileCategory.ReferenceFile)
                    {
                        return false;
                    }

                    return true;
                }));
            }
        }

        /// <summary>
        /// Maps the element's own bounds into root coordinates. Example: a 100x40 element placed at
        /// (20,300) inside root gives Rect(20,300,100,40). TransformToAncestor throws if root is
        /// not an ancestor of visual. With either argument null the result is null.
        /// </summary>
        protected Rect? GetOrigin(FrameworkElement visual, Visual root)
        {
            if (visual != null && root != null)
            {
                return visual.TransformToAncestor(root).TransformBounds(new Rect(0, 0, visual.ActualWidth, visual.ActualHeight));
            }
            return null;
        }

        private ICommand externalViewCommand;
        /// <summary>
        /// Arguments are scanned in any order. The last FileBase found becomes the file, and the
        /// rect of a FrameworkElement is recorded so the external window can relate to the control
        /// that asked for it.
        /// </summary>
        public ICommand ExternalViewCommand
        {
            get
            {
                return externalViewCommand ?? (externalViewCommand = new RelayCommand(async p =>
                {
                    var args = p as object[];
                    if (args == null)
                    {
                        return;
                    }

                    FileBase file = null;
                    Rect controlRectRequestingView = new Rect();
                    foreach (var x in args)
                    {
                        if (x is FileBase)
                        {
                            file = x as FileBase;
                        }
                        else if (x is FrameworkElement)
                        {
                            controlRectRequestingView = ViewHelper.GetControlRect(x);
                        }

                    }

                    if (file == null)
                    {
                        return;
                    }

                    BookmarkListController bookmarkListControllerForViewContentArgs = null;
                    if (IsBookmarkEnabled)
                    {
                        bookmarkListControllerForViewContentArgs = new BookmarkListController()
                        {
                            BookmarkScreenDisplayed = CurrentRoom.MeetingRoomType.Equals(MeetingRoomType.MultipleMeetings) ? BookmarkScreenDisplayed.LibraryMultiTypeRoomScreen : BookmarkScreenDisplayed.LibraryDocumentViewScreen,
                            SelectedBookmarkListType = BookmarkListVM == null ? BookmarkListType.Meeting : BookmarkListVM.BookmarkListTypeSelected,
                            IsBookmarkListOpened = BookmarkListVM != null && BookmarkListVM.IsVisible,
                            CanEditShareNote = CanEditShareNotes(),
                            CanEditPrivateNote = CanEditPrivateNotes(),
                            GetFileBaseForViewingBookmark = GetFileForViewingBookmark
                        };
                    }

                    switch (file.FileType)
                    {
                        case FileType.Document:
                            if(!await PrepareDocumentFilePages(file))
                            {
                                return;
                            }
                            // External document views always disable footnote editing and set
                            // IsForExternalView. Otherwise they take the same note permissions as
                            // the in-place view.
                            libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.MeetingContentFiles, CanEditShareNotes(), CanEditPrivateNotes(), canEditFootnote: false)
                            {
                                SourceMeetingRoom = CurrentRoom.MeetingRoomId.ToString(),
                                MeetingStatus = CurrentRoom.MeetingRoomBaseMeeting.Status,
                                MeetingTitle = currentRoom.MeetingRoomBaseMeeting.MeetingTitle, 
                                IsForExternalView = true,
                                CanViewFootnote = CanViewFootnote,
                                BookmarkController=bookmarkController,
                                MeetingRoom = (MeetingRoom)CurrentRoom.Clone(),
                                LibraryMeetingOrRoomFileViewController = this,
                                ControlRectRequestingView= controlRectRequestingView,
                                BookmarkListController= bookmarkListControllerForViewContentArgs
                            });
                            break;
                        case FileType.Media:
                            {
                                file.SourceMeeting = CurrentRoom.MeetingRoomId;
                                var viewContentArgs = new ViewContentArgs(file, ContentFrom.MeetingContentFiles, false, false, canEditFootnote: false)
                                {
                                    SourceMeetingRoom = CurrentRoom.MeetingRoomId.ToString(),                                    
                                    MeetingTitle = currentRoom.MeetingRoomBaseMeeting.MeetingTitle,
                                    IsForExternalView = true,
                                    CanViewFootnote = CanViewFootnote,
                                    BookmarkController=bookmarkController,
                                    ControlRectRequestingView= controlRectRequestingView,
                                    LibraryMeetingOrRoomFileViewController= this,
                                    BookmarkListController= bookmarkListControllerForViewContentArgs
                                };
                                if (IsBookmarkEnabled)
                                {
                                    viewContentArgs.MeetingRoom = (MeetingRoom)CurrentRoom.Clone();
                                }
                                libraryControl.ViewContent(viewContentArgs);
                            }
                            break;
                        default:
                            break;
                    }
                }, p =>
                {
                    var args = p as object[];
                    if (args == null)
                    {
                        return false;
                    }

                    var file = args[0] as FileBase;
                    if (file == null)
                    {
                        return false;
                    }

                    if (!file.CanPreview)
                    {
                        return false;
                    }

                    if (libraryControl.IsAddFileMode)
                    {
                        return false;
                    }

                    if (repository.ConfigModel.IsExternalFileViewEnabled)
                    {
                        return true;
                    }

                    return false;
                }));
            }
        }

        private ICommand showReferenceFileListCommand;
        public ICommand ShowReferenceFileListCommand
        {
            get
            {
                // The reference flag is set before the chat flag, and each setter calls
                // ResetSelectedFiles, so the second reset also sees the reference list as shown
                // and clears Files and chat selections.
                return showReferenceFileListCommand ?? (showReferenceFileListCommand = new RelayCommand(p =>
                {
                    this.IsReferenceFileListToDisplay = true;
                    this.IsChatListToDisplay = false;
                }, p => { return IsReferenceFileEnabled; }));
            }
        }

        private ICommand showFileListCommand;
        public ICommand ShowFileListCommand
        {
            get
            {
                // With both flags false, the last reset clears selections in the reference list
                // and the chat list and leaves Files alone.
                return showFileListCommand ?? (showFileListCommand = new RelayCommand(p =>
                {
                    this.IsReferenceFileListToDisplay = false;
                    this.IsChatListToDisplay = false;
                }));
            }
        }

        private RelayCommand attachFileToRoomCommand;
        public ICommand AttachFileToRoomCommand
        {
            get
            {
                // A file counts as a reference file only when the reference list is shown and the
                // feature is enabled, and that choice also selects the extension filter for the
                // file dialog.
                return attachFileToRoomCommand ?? (attachFileToRoomCommand = new RelayCommand(p =>
                {
                    bool isReferenceFile = IsReferenceFileListToDisplay && IsReferenceFileEnabled;

                    string supportFileExtensionFoDialog =
                        (isReferenceFile == true) ?
                        repository.ConfigModel.ReferenceFileFilter
                        : repository.ConfigModel.SupportedFileExtension;

                    // UploadFiles returns the chosen files straight away. The callback runs once a
                    // file's upload completes, stamps the current user as owner and moves
                    // UploadedCallback onto the UI dispatcher, where the server attach happens.
                    // Guid.Parse throws if UserID is not in Guid format.
                    IEnumerable<FileBase> filter = UploadFile.UploadFiles(repository,
                                            supportFileExtensionFoDialog,
                                            async f =>
                                            {
                                                f.OwnerId = Guid.Parse(repository.ApiService.UserID);
                                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                                                {
                                                    await UploadedCallback(f);
                                                }));
                                            },
                                            isReferenceFile: isReferenceFile);

                    // Each returned file is added to the view list and the room model before the
                    // server attach, and UploadedCallback takes the item out of the view list if
                    // that attach fails.
                    foreach (var x in filter)
                    {
                        var f = libraryControl.GetOrCreateSelectableFileViewModel(x, sourceMeetingRoom: CurrentRoom.MeetingRoomId);
                        if (isReferenceFile)
                        {
                            ReferenceFiles.Add(f);
                            CurrentRoom.MeetingRoomBaseMeeting.ReferenceFiles.Add(x);
                        }
                        else
                        {
                            Files.Add(f);
                            CurrentRoom.MeetingRoomBaseMeeting.Files.Add(x);
                        }
                    }
                }, x =>
                {
                    // The only thing that disables attaching is the chat list being shown.
                    if (IsChatListToDisplay)
                        return false;

                    return true;
                }));
            }
        }

        private ICommand fileDropCommand;
        public ICommand FileDropCommand
        {
            get
            {
                return fileDropCommand ?? (fileDropCommand = new RelayCommand((param) =>
                {
                    // The drop is handled later on the dispatcher. The parameter is the dropped
                    // path array, and the count limit is checked before any filtering.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        string[] draggedControlNoteFiles = param as string[];
                        bool dragdrapLimitValid = true;
                        dragdrapLimitValid = FileHelper.IsFileUploadCountValid(draggedControlNoteFiles.Length);
                        if (!dragdrapLimitValid)
                        {
                            return;
                        }
                        IEnumerable<string> upload = null;
                        // For the reference list the configured extensions are treated as excluded
                        // (the true flag), while the meeting list keeps only supported extensions.
                        // Each remaining path goes through Upload.
                        if (IsReferenceFileListToDisplay)
                        {
                            upload = FileHelper.GetSupportedFilePathListForDragDrop(draggedControlNoteFiles, repository.ConfigModel.UnsupportedReferenceFileExtensions, true);
                        }
                        else
                        {
                            upload = FileHelper.GetSupportedFilePathListForDragDrop(draggedControlNoteFiles, repository.ConfigModel.SupportedFileExtensions);
                        }

                        foreach (var x in upload)
                        {
                            Upload(x, IsReferenceFileListToDisplay && IsReferenceFileEnabled);
                        }
                    }));
                }, (p) =>
                {
                    // The order matters here. When the reference list is shown, enabled and
                    // uploads are allowed, only the excluded-extension check applies, and the
                    // later room, upload and chat checks are never reached.
                    if (IsAddFileMode)
                    {
                        return false;
                    }

                    var dragdropFiles = p as string[];
                    if (dragdropFiles == null)
                    {
                        return false;
                    }

                    if (IsReferenceFileEnabled && IsReferenceFileListToDisplay && CanUpload)
                    {
                        return FileHelper.CheckFilePathListSupportedForDragDrop(dragdropFiles, repository.ConfigModel.UnsupportedReferenceFileExtensions, true);
                    }

                    if (currentRoom == null)
                    {
                        return false;
                    }

                    if (!CanUpload)
                    {
                        return false;
                    }

                    if (IsChatListToDisplay)
                    {
                        return false;
                    }
                    return FileHelper.CheckFilePathListSupportedForDragDrop(dragdropFiles, repository.ConfigModel.SupportedFileExtensions);
                }));
            }
        }

        private ICommand removeFileFromRoomCommand;
        public ICommand RemoveFileFromRoomCommand
        {
            get
            {
                if (removeFileFromRoomCommand == null)
                {
                    removeFileFromRoomCommand = new RelayCommand(async p =>
                    {

                        // Detaches only on an explicit Yes. A No returns at once, and any other
                        // dialog result does nothing either.
                        var r = await AskDetachFileOrNot();
                        if (r == MessageDialogResult.Negative)
                        {
                            return;
                        }
                        else if (r == MessageDialogResult.Affirmative)
                        {
                            await DoRemoveFilesFromRoom();
                        }
                    }, p =>
                    {
                        if (currentRoom == null)
                        {
                            return false;
                        }

                        if (!CanUpdateRoom)
                        {
                            return false;
                        }

                        if (!Files.Any(sf => sf.IsSelected) && !IsReferenceFileListToDisplay)
                        {
                            return false;
                        }

                        if (!ReferenceFiles.Any(srf => srf.IsSelected) && IsReferenceFileListToDisplay)
                        {
                            return false;
                        }

                        if (IsChatListToDisplay)
                        {
                            return false;
                        }
                        if (!IsLimitedUserCanEditMeeting)
                        {
                            return false;
                        }

                        return IsFacilitator();
                    });
                }

                return removeFileFromRoomCommand;
            }
        }

        private ICommand showChatListCommand;
        public ICommand ShowChatListCommand
        {
            get
            {
                // A new ChatListViewModel replaces any earlier one every time the chat list opens.
                // Because it is created after the flag setters have run their resets, it starts
                // without old selections. DoInvokeAction runs when loading the room's chats fails.
                return showChatListCommand ?? (showChatListCommand = new RelayCommand(async p =>
                {
                    IsChatListToDisplay = true;
                    IsReferenceFileListToDisplay = false;
                    ChatViewVM = new ChatListViewModel(repository, TurnOffIsViewingChat, libraryControl);
                    bool isSuccessful = await ChatViewVM.GetChatListForRoom(CurrentRoom.MeetingRoomId.ToString());
                    if (!isSuccessful)
                        ChatViewVM.DoInvokeAction();
                }, p =>
                {
                    return IsChatEnabled;
                }));
            }
        }

        private ICommand chatViewCommand;
        public ICommand ChatViewCommand
        {
            get
            {
                // The parameter's File.FileGuid must match a chat id in ChatViewVM, which exists
                // only after ShowChatListCommand has run. IsViewingChat is set before the
                // conversation is fetched, and DoInvokeAction runs when the fetch fails.
                return chatViewCommand ?? (chatViewCommand = new RelayCommand(async p =>
                {
                    SelectableFileViewModel chatFile = p as SelectableFileViewModel;
                    ChatList chat = ChatViewVM.ChatLists.Where(c => c.ChatId == chatFile.File.FileGuid).FirstOrDefault();
                    if (chat == null)
                        return;

                    IsViewingChat = true;
                    var isGetChatConversation = await ChatViewVM.GetChatConversation(chat, CurrentRoom.MeetingRoomBaseMeeting.Participants);
                    if (!isGetChatConversation)
                        ChatViewVM.DoInvokeAction();
                }));
            }
        }

        private ICommand attachWebCaptureToRoomCommand;
        public ICommand AttachWebCaptureToRoomCommand
        {
            get
            {
                // The clicked control's rect anchors the capture window. When the meeting title is
                // empty, the intro text falls back to the generic room label. The capture is tied
                // to the reference list when that list is shown.
                return attachWebCaptureToRoomCommand ?? (attachWebCaptureToRoomCommand = new RelayCommand(p =>
                {
                    var buttonControlRect = ViewHelper.GetControlRect(p);
                    PrepareWebPageCaptureWindow();
                    string introText = string.IsNullOrEmpty(CurrentRoom.MeetingRoomBaseMeeting.MeetingTitle) ? Strings.MeetingRoom_Label : CurrentRoom.MeetingRoomBaseMeeting.MeetingTitle;
                    repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(
                        ScreenRequester.LibraryRoomDocuments,
                        IsReferenceFileListToDisplay,
                        introText,
                        buttonControlRect);

                }, p =>
                {
                    if (IsChatListToDisplay)
                    {
                        return false;
                    }
                    if (libraryControl.WebCaptureButtonVisibility != Visibility.Visible)
                    {
                        return false;
                    }
                    return true;
                }));
            }
        }

        /// <summary>
        /// Shared by every detach progress dialog, with show and hide animations turned off.
        /// </summary>
        private static MetroDialogSettings progressDialogSettings = new MetroDialogSettings()
        {
            AnimateShow = false,
            AnimateHide = false
        };

        /// <summary>
        /// Returns the upload file at once and adds it to the matching view list and room model
        /// before the upload finishes. The callback later sets the owner and runs UploadedCallback
        /// on the dispatcher. Drag and drop, web capture and desktop capture all use this method.
        /// </summary>
        public FileBase Upload(string path, bool isRefFile = false)
        {
            FileBase file = UploadFile.Upload(path, repository,
                async f =>
                {
                    f.OwnerId = Guid.Parse(repository.ApiService.UserID);
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        await UploadedCallback(f);
                    }));

                }, isRefFile);
            var fileVM = libraryControl.GetOrCreateSelectableFileViewModel(file, sourceMeetingRoom: CurrentRoom.MeetingRoomId);
            if (isRefFile)
            {
                ReferenceFiles.Add(fileVM);
                CurrentRoom.MeetingRoomBaseMeeting.ReferenceFiles.Add(file);
            }
            else
            {
                Files.Add(fileVM);
                CurrentRoom.MeetingRoomBaseMeeting.Files.Add(file);
            }

            return file;
        }

        /// <summary>
        /// Attaches an uploaded or picked file to this room on the server, passing its source
        /// meeting and room ids as strings, or null when unset. On any exception it shows the file
        /// name in a failure message and removes the item from Files, or failing that from
        /// ReferenceFiles, by FileGuid.
        /// </summary>
        private async Task UploadedCallback(FileBase file)
        {
            Exception error = null;

            try
            {
                string sMeetingRoomId = file.SourceMeetingRoom.HasValue ? file.SourceMeetingRoom.ToString() : null;
                string sMeetingId = file.SourceMeeting.HasValue ? file.SourceMeeting.ToString() : null;
                await repository.ApiService.AttachFileToMeetingRoom(
                    CurrentRoom.MeetingRoomId.ToString(), 
                    file.FileGuid.ToString(), 
                    RestApiHelper.ToCategoryMeta(file.FileCategory),
                    sMeetingId, 
                    sMeetingRoomId,
                    false,
                    true);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await DialogManager.ShowMessageAsync(string.Format("{0}\n    {1}", 
                    Strings.MeetingRoom_FailedToAttachFile, file.FileName));
                if (Files.Any(f => f.File.FileGuid == file.FileGuid))
                {
                    Files.Remove(a => a.File.FileGuid == file.FileGuid);
                }
                else if (ReferenceFiles.Any(f => f.File.FileGuid == file.FileGuid))
                {
                    ReferenceFiles.Remove(arf => arf.File.FileGuid == file.FileGuid);
                }
            }
        }

        /// <summary>
        /// Works on the selected items of whichever list is shown, one server call at a time. A
        /// file fails when the call throws or returns false, and its name is collected with a dash
        /// prefix. Example: three selected, one fails, so two are deselected and removed from both
        /// the room model and the view list, and one line is reported.
        /// </summary>
        private async Task DoRemoveFilesFromRoom()
        {
            List<String> failedFilesToRemove = new List<String>();
            var progress = await DialogManager.ShowProgressAsync(Strings.LibraryTab_Detaching, Strings.SavingData, settings: progressDialogSettings);
            if (IsReferenceFileListToDisplay)
            {
                foreach (var fvm in GetSelectedReferenceFile())
                {
                    bool isRemoved = false;
                    Exception err = null;
                    try
                    {
                        isRemoved = await repository.ApiService.DetachFileFromMeetingRoom(CurrentRoom.MeetingRoomId.ToString(), fvm.File.FileGuid.ToString());
                    }
                    catch (Exception e)
                    {
                        err = e;
                    }

                    if (err != null)
                    {
                        failedFilesToRemove.Add("- " + fvm.File.FileName);
                        continue;
                    }

                    if (isRemoved)
                    {
                        fvm.IsSelected = false;
                        CurrentRoom.MeetingRoomBaseMeeting.ReferenceFiles.Remove(f => f.FileGuid == fvm.File.FileGuid);
                        ReferenceFiles.Remove(fvm);
                    }
                    else
                    {
                        failedFilesToRemove.Add("- " + fvm.File.FileName);
                    }

                }
            }
            else
            {
                foreach (var fvm in GetSelectFiles())
                {
                    bool isRemoved = false;
                    Exception err = null;
                    try
                    {
                        isRemoved = await repository.ApiService.DetachFileFromMeetingRoom(CurrentRoom.MeetingRoomId.ToString(), fvm.File.FileGuid.ToString());
                    }
                    catch (Exception e)
                    {
                        err = e;
                    }

                    if (err != null)
                    {
                        failedFilesToRemove.Add("- " + fvm.File.FileName);
                        continue;
                    }

                    if (isRemoved)
                    {
                        fvm.IsSelected = false;
                        CurrentRoom.MeetingRoomBaseMeeting.Files.Remove(f => f.FileGuid == fvm.File.FileGuid);
                        Files.Remove(fvm);
                    }
                    else
                    {
                        failedFilesToRemove.Add("- " + fvm.File.FileName);
                    }

                }
            }

            // The progress dialog is closed before the failure summary so the two dialogs do not
            // overlap.
            if (progress != null)
                await progress.CloseAsync();

            if (failedFilesToRemove.Count > 0)
            {
                await DialogManager.ShowMessageAsync(Strings.LibraryTab_FailedDetaching + "\r\n" + String.Join("\n", failedFilesToRemove));
            }
        }

        /// <summary>
        /// ToList takes a snapshot, which lets DoRemoveFilesFromRoom remove items from Files and
        /// ReferenceFiles while looping over the selection.
        /// </summary>
        private IEnumerable<SelectableFileViewModel> GetSelectFiles()
        {
            return Files.Where(sf => sf.IsSelected).ToList();
        }

        private IEnumerable<SelectableFileViewModel> GetSelectedReferenceFile()
        {
            return ReferenceFiles.Where(srf => srf.IsSelected).ToList();
        }

        /// <summary>
        /// Clears selection in every list that is not shown. Reference shown clears Files and
        /// chats, chat shown clears Files and references, and neither shown clears references and
        /// chats. When both flags are true, the reference branch wins.
        /// </summary>
        private void ResetSelectedFiles()
        {
            if (IsReferenceFileListToDisplay)
            {
                Files.Where(f => f.IsSelected).ToList().ForEach(f => f.IsSelected = false);
                if (ChatViewVM != null)
                {
                    ChatViewVM.ChatListsSelectableFileVM.Where(c => c.IsSelected).ToList().ForEach(c => c.IsSelected = false);
                }
                
            }
            else
            {
                if(IsChatListToDisplay)
                {
                    Files.Where(f => f.IsSelected).ToList().ForEach(f => f.IsSelected = false);
                    ReferenceFiles.Where(f => f.IsSelected).ToList().ForEach(f => f.IsSelected = false);
                }
                else
                {
                    ReferenceFiles.Where(f => f.IsSelected).ToList().ForEach(f => f.IsSelected = false);
                    if(ChatViewVM != null)
                    {
                        ChatViewVM.ChatListsSelectableFileVM.Where(c => c.IsSelected).ToList().ForEach(c => c.IsSelected = false);
                    }
                }
            }
        }

        /// <summary>
        /// A Yes/No confirmation without animation. Its result drives RemoveFileFromRoomCommand.
        /// </summary>
        private static async Task<MessageDialogResult> AskDetachFileOrNot()
        {
            var dialogStyle = MessageDialogStyle.AffirmativeAndNegative;
            var dialogSettings = new MetroDialogSettings()
            {
                AnimateShow = false,
                AnimateHide = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
            };
            return await DialogManager.ShowMessageAsync(Strings.DetachFileFromMeeting_ConfirmationMessage,
                dialogStyle, dialogSettings);
        }

        private void TurnOffIsViewingChat()
        {
            IsViewingChat = false;
        }

        
        /// <summary>
        /// The note's original file must be in Files. The name is built as
        /// title_fileName_Private_Note or title_fileName_Share_Note, for example
        /// Budget_plan.pdf_Share_Note for meeting Budget. The method returns before the server
        /// replies, and the callback later reports the outcome, with NoteId set before
        /// callBack(true).
        /// </summary>
        public override void CreateNote(Note note, Action <bool> callBack)
        {
            var orignalFile = Files.FirstOrDefault(f => f.File.FileGuid == note.OrignalFileId);
            string noteTypeStr = note.NoteType == NoteType.Private ? "Private_Note" : "Share_Note";
            string noteName = string.Format("{0}_{1}_{2}", CurrentRoom.MeetingRoomBaseMeeting.MeetingTitle, orignalFile.File.FileName, noteTypeStr);
            note.Name = noteName;
            bool isPersonal = (note.NoteType == NoteType.Private) ? true : false;
            
            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                var result = await repository.ApiService.CreateAndAttachNoteToRoom(CurrentRoom.MeetingRoomId.ToString(), note.OrignalFileId.ToString(), noteName, isPersonal);
                if (result.HasError)
                {
                    callBack(false);
                }
                else
                {
                    note.NoteId = new Guid(result.Result.NoteId);
                    callBack(true);
                }
            });
        }

        /// <summary>
        /// Takes snapshots of items still uploading in both lists, so cancelling may change the
        /// collections safely, and cancels only those that are UploadFile instances.
        /// </summary>
        public void CancelUploadOnLogout()
        {
            foreach (var fvm in Files.Where(f => f.File.Status == ConversionStatusType.Uploading).ToList())
            {
                var file = fvm.File as UploadFile;
                if (file != null)
                {
                    file.CancelUploadCommand.Execute(null);
                }
            }

            foreach (var fvm in ReferenceFiles.Where(f => f.File.Status == ConversionStatusType.Uploading).ToList())
            {
                var file = fvm.File as UploadFile;
                if (file != null)
                {
                    file.CancelUploadCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Unsubscribes every handler this class added, tells the web-capture model the room's view
        /// is closing, disposes the room and the add-files panel, and empties FileViewedList before
        /// the base class disposes.
        /// </summary>
        protected override void OnDispose()
        {
            repository.WebPageCaptureModel.ImagePathNotificationForLibraryMeetingOrRoomDocuments -= WebPageCaptureModel_ImagePathNotificationForLibraryMeetingOrRoomDocuments;
            if (this.CurrentRoom != null)
            {
                repository.WebPageCaptureModel.EditRoomClosed(CurrentRoom.MeetingRoomId);
                CurrentRoom.Dispose();
            }

            if (this.AddFilesFromContentViewModel != null)
            {
                this.AddFilesFromContentViewModel.LibraryViewModel.RequestViewContent -= LibraryViewModel_RequestViewContent;
                this.AddFilesFromContentViewModel.Dispose();
            }

            if (BookmarkListVM != null)
            {
                BookmarkListVM.ViewBookmarkNotification -= BookmarkListVM_ViewBookmarkNotification;
            }

            if(FileViewedList != null)
            {
                FileViewedList.Clear();
                FileViewedList = null;
            }

            base.OnDispose();
        }

        /// <summary>
        /// Subscribes only outside add-file mode and when uploads are allowed. Removing the handler
        /// before adding it keeps one subscription however many times the capture button is
        /// pressed.
        /// </summary>
        private void PrepareWebPageCaptureWindow()
        {
            if (IsAddFileMode)
            {
                return;
            }
            if (!CanUpload)
            {
                return;
            }

            repository.WebPageCaptureModel.ImagePathNotificationForLibraryMeetingOrRoomDocuments -= WebPageCaptureModel_ImagePathNotificationForLibraryMeetingOrRoomDocuments;
            repository.WebPageCaptureModel.ImagePathNotificationForLibraryMeetingOrRoomDocuments += WebPageCaptureModel_ImagePathNotificationForLibraryMeetingOrRoomDocuments;
        }

        /// <summary>
        /// Ignores empty paths. A captured image goes to the reference list only when that list is
        /// shown and reference files are enabled.
        /// </summary>
        private void WebPageCaptureModel_ImagePathNotificationForLibraryMeetingOrRoomDocuments(object sender, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            Upload(path, this.IsReferenceFileListToDisplay && this.IsReferenceFileEnabled);
        }

        /// <summary>
        /// Files picked in the add-files panel are previewed in a local modal dialog instead of
        /// through libraryControl.
        /// </summary>
        private void LibraryViewModel_RequestViewContent(object sender, ViewContentArgs args)
        {
            ViewContent(args.File, args.mediaFileLinkUrlRefresher);
        }

        /// <summary>
        /// The panel and its view-content handler are created once. Every call then resets the
        /// title and hands over the files already in the list that is shown.
        /// </summary>
        private void InitAddFilesFromContentViewModel()
        {
            if (this.AddFilesFromContentViewModel == null)
            {
                this.AddFilesFromContentViewModel = new AddFilesFromContentViewModel(repository, SelectFiles);
                this.AddFilesFromContentViewModel.LibraryViewModel.RequestViewContent += LibraryViewModel_RequestViewContent;
            }
            
            if (IsReferenceFileListToDisplay)
            {
                addFilesFromContentViewModel.AddFilePanelTitle = Resources.Strings.DialogTitle_SelectMeetingFileFromLibrary_Reference;
                addFilesFromContentViewModel.ResetFile(ReferenceFiles.Select(f => f.File).ToList(), true);

            }
            else
            {
                addFilesFromContentViewModel.AddFilePanelTitle = Resources.Strings.DialogTitle_SelectMeetingFileFromLibrary_Document;
                addFilesFromContentViewModel.ResetFile(Files.Select(f => f.File).ToList(), true);
            }
        }

        ICommand addFilesFromContentCommand;
        public ICommand AddFilesFromContentCommand
        {
            get
            {
                // Prepares the panel for the list that is currently shown before making it
                // visible. It is disabled while chats are shown.
                return addFilesFromContentCommand ?? (addFilesFromContentCommand = new RelayCommand(p =>
                {
                    InitAddFilesFromContentViewModel();
                    AddFilesFromContentViewModel.IsVisible = true;
                    AddFilesFromContentViewModel.LibraryViewModel.IsReferenceFileListToDisplay = IsReferenceFileListToDisplay;
                }, p => {
                    if (IsChatListToDisplay)
                        return false;

                    return true;
                }));
            }
        }
        /// <summary>
        /// First pass: for non-system files that are finished or are notes, the source meeting and
        /// room come from the picked item when another user owns the file, and are cleared when the
        /// current user owns it. The user ids are compared case-insensitively as strings.
        /// </summary>
        private async void SelectFiles(IEnumerable<SelectableFileViewModel> selectFileVMs)
        {
            foreach (var fvm in selectFileVMs.ToList().Where(f => f.File.FileCategory != FileCategory.SystemOriginal).Where(sfvm => sfvm.File.Status == ConversionStatusType.Finished || sfvm.File.FileCategory == FileCategory.Notes))
            {
                if (fvm.File.OwnerId != null && fvm.File.OwnerId.ToString().ToLower() != repository.ApiService.UserID.ToLower())
                {
                    fvm.File.SourceMeeting = fvm.MeetingId;
                    fvm.File.SourceMeetingRoom = fvm.MeetingRoomId;
                }
                else
                {
                    fvm.File.SourceMeeting = null;
                    fvm.File.SourceMeetingRoom = null;
                }
            }

            // Only reference-file items not already in the list are added. They are added as
            // given, deselected, and attached one by one.
            if (IsReferenceFileListToDisplay)
            {
                var refFiles = selectFileVMs.ToList().Where(sf => sf.File is ReferenceFile).Where(sf => !ReferenceFiles.Contains(sf));
                foreach (var refFileVM in refFiles)
                {
                    refFileVM.IsSelected = false;
                    ReferenceFiles.Add(refFileVM);
                    await UploadedCallback(refFileVM.File);
                }
            }
            else
            {
                // Meeting files already in Files are skipped. Note files lose their private notes,
                // other files lose both private and shared notes, and each file is then wrapped
                // for this room and attached in turn.
                var orgFiles = selectFileVMs.ToList().Where(sf => !(sf.File is ReferenceFile)).Where(sf => !Files.Contains(sf));
                foreach (var orgFileVM in orgFiles)
                {
                    if (orgFileVM.File is NoteFile)
                    {
                        orgFileVM.File.PrivateNotes.Clear();
                    }
                    else
                    {
                        orgFileVM.File.PrivateNotes.Clear();
                        orgFileVM.File.ShareNotes.Clear();
                    }
                    var f = libraryControl.GetOrCreateSelectableFileViewModel(orgFileVM.File, sourceMeetingRoom: CurrentRoom.MeetingRoomId);
                    f.IsSelected = false;
                    Files.Add(f);
                    await UploadedCallback(orgFileVM.File);
                }
            }
        }

        /// <summary>
        /// Desktop captures always go to the meeting file list, never to reference files.
        /// </summary>
        public void UploadDesktopImage(string path)
        {
            this.Upload(path);
        }

        /// <summary>
        /// Closes the preview first and then disposes its ink model. When there is no preview, the
        /// ink model is left as it is.
        /// </summary>
        internal async Task CloseViewingContent()
        {
            if (previewContentViewModel == null)
            {
                return;
            }
            await previewContentViewModel.CloseAsync();
            previewContentViewModel = null;

            if (inkModel == null)
            {
                return;
            }
            inkModel.Dispose();
            inkModel = null;
        }
        
        /// <summary>
        /// Builds a view-only preview with a disabled toolbar and default or null listeners. A note
        /// file with a shared note shows only the shared layer.
        /// </summary>
        private async void ViewContent(FileBase file, MediaFileLinkUrlRefresher mediaFileLinkUrlRefresher = null)
        {
            var app = System.Windows.Application.Current.MainWindow as UIFramework.View.Controls.TOWindow;
            inkModel = new InkModel(repository, new DisableToolbarController(),
                null, null, null, null, null, null, null, null, null);
            if (file is NoteFile && file.HasShareNote)
            {
                inkModel.IsShowShareNote = true;
                inkModel.IsShowPrivateNote = false;
            }
            if (file.HasShareNote)
            {
                file.CurrentShareNote.IsPreviewingFile = true;
            }
            var factory = new ContentViewModelFactory(
                repository, inkModel, new DefaultNoteEventListener(), new NullNavigateEventListener(), new NullMediaNavigateEventListener(), new DefaultPageGuideController(), new NullTOPageViewListener(), new DefaultFileOperationModelEventListener(), new DisableFootnoteController(), new NoWindowDialogPerWindow());
#pragma warning disable 4014

            previewContentViewModel = factory.CreateContent(file);

            // Non-media files open on their first page with the unit rect, which is the whole
            // page. Pages.First throws when the page list is empty.
            if (!(file is MediaFile))
            {
                (previewContentViewModel as AbstractFileViewModel).ChangePage(file.Pages.First(), new Rect(0, 0, 1, 1));
            }
#pragma warning restore 4014
            // Waits until the modal viewer closes, then disposes the media link refresher and
            // releases the preview and ink model.
            await DialogManager.ShowMessageAsync<MessageDialogResult>(new View.Controls.ContentViewerDialog(app, previewContentViewModel));

            if(mediaFileLinkUrlRefresher != null)
            {
                mediaFileLinkUrlRefresher.Dispose();
            }

            await CloseViewingContent();
        }

        public bool IsBookmarkEnabled
        {
            get
            {
                return repository.ConfigModel.EnableBookmark;
            }
        }



    #region VAX4.5 Bookmark
        /// <summary>
        /// Created once by PrepareBookmark. ViewCommand and ExternalViewCommand read its selected
        /// list type and visibility.
        /// </summary>
        private BookmarkListViewModel bookmarkListVM;
        public BookmarkListViewModel BookmarkListVM
        {
            get
            {
                return bookmarkListVM;
            }

            set
            {
                SetProperty(ref bookmarkListVM, value);
            }
        }

        /// <summary>
        /// Starts collapsed. PrepareBookmark shows it when bookmarks are enabled, except in
        /// multiple-meeting rooms.
        /// </summary>
        private Visibility bookmarkListButtonVisibility = Visibility.Collapsed;
        public Visibility BookmarkListButtonVisibility
        {
            get
            {
                return bookmarkListButtonVisibility;
            }

            set
            {
                SetProperty(ref bookmarkListButtonVisibility, value);
            }
        }

        private RelayCommand viewBookmarkListCommand;
        public ICommand ViewBookmarkListCommand
        {
            get
            {
                // Enabled only after the list view model exists and while the list is hidden.
                return viewBookmarkListCommand ?? (viewBookmarkListCommand = new RelayCommand((p) =>
                {
                    BookmarkListVM.DisplayBookmarkListView();
                }
                , (p) =>
                {
                    if(BookmarkListVM == null)
                    {
                        return false;
                    }    
                    if(BookmarkListVM.IsVisible)
                    {
                        return false;
                    }

                    return true;
                }
                ));
            }
        }

        /// <summary>
        /// Each call builds a new controller. The add-bookmark icon is hidden in multiple-meeting
        /// rooms and in closed rooms. BookmarkListVM is created only on the first call, so it keeps
        /// the first controller while later views get the newest one. Requery lets
        /// ViewBookmarkListCommand become enabled.
        /// </summary>
        private void PrepareBookmark()
        {
            if (!IsBookmarkEnabled)
            {
                return;
            }

            BookmarkListButtonVisibility = Visibility.Visible;

            var bookmarkController= new BookmarkController();
            bookmarkController.IsFacilitatorRole = IsFacilitator();
            bookmarkController.RoomID = CurrentRoom.MeetingRoomId;
            bookmarkController.CanDisplayAddBookmarkIcon = true;
            bookmarkController.RoomType = CurrentRoom.MeetingRoomType;
           
            if (CurrentRoom.MeetingRoomType == MeetingRoomType.MultipleMeetings)
            {
                bookmarkController.CanDisplayAddBookmarkIcon = false;
                BookmarkListButtonVisibility = Visibility.Collapsed;
            }

            if (CurrentRoom.MeetingRoomState== MeetingRoomState.Closed)
            {
                //if meeting room state closed, then no new bookmark can be added to any meeting
                bookmarkController.CanDisplayAddBookmarkIcon = false;
            }

            this.bookmarkController = bookmarkController;

            if (BookmarkListVM == null)
            {
                BookmarkListVM = new BookmarkListViewModel(repository.ApiService, bookmarkController, BookmarkScreenDisplayed.LibraryScreen);
                BookmarkListVM.ViewBookmarkNotification += BookmarkListVM_ViewBookmarkNotification;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Sends a bookmark chosen in the list through ViewCommand's ViewBookmarkArgs path.
        /// </summary>
        private void BookmarkListVM_ViewBookmarkNotification(object sender, ViewBookmarkArgs args)
        {
            ViewCommand.Execute(args);
        }

        /// <summary>
        /// Looks only in Files, so bookmarks on reference files resolve to null.
        /// </summary>
        public FileBase GetFileForViewingBookmark(Guid fileId)
        {
            var sfvm = Files.FirstOrDefault(f => f.File.FileGuid.Equals(fileId));
            if (sfvm == null)
            {
                return null;
            }

            return sfvm.File;
        }

        /// <summary>
        /// When the file is already open in another view, the method waits for any pending
        /// ResponseReceived task and returns true without fetching pages again. Otherwise a
        /// document file is migrated first, and a failed migration aborts the view.
        /// </summary>
        private async Task<bool> PrepareDocumentFilePages(FileBase file)
        {
            bool isOpenedInAnotherView = IsOpenedInAnotherView(file.FileGuid);
            if (isOpenedInAnotherView && ResponseReceived != null)
            {
                await Task.WhenAll(ResponseReceived.Task);
            }
            if (isOpenedInAnotherView)
            {
                return true;
            }

            var docFile = file as DocumentFile;
            if (docFile != null)
            {
                if (!await docFile.Migrate(repository))
                    return false;
            }

            var result = await repository.ApiService.GetPages(file.FileGuid.ToString());
            // An invalid file id shows a not-found message, and any other error shows the error
            // dialog. Both return false, as does an empty page list, which returns without a
            // message.
            if (result.HasError)
            {
                if (result.Exception is RestApiClient.InvalidIDException)
                {
                    await DialogManager.ShowMessageAsync(Strings.File_Not_Found, MessageDialogStyle.Affirmative);
                }
                else
                {
                    await TOErrorDialog.ShowError("MelviNor", result.Exception);
                }

                return false;
            }
            if (!result.Result.Any())
            {
                return false;
            }

            // The room id is stamped on the file before its pages are set. The method succeeds
            // only when the file ends up with a non-empty page list.
            file.SourceMeetingRoom = CurrentRoom.MeetingRoomId;

            await FileBase.SetPages(file, result.Result, repository.ApiService, this, this, (System.Windows.Application.Current as App).DialogPerWindowManager);
            if (file.Pages == null)
            {
                return false;
            }
            if (!file.Pages.Any())
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
