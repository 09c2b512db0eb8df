/*
 * Runs the screen of an ongoing meeting. The constructor builds the meeting and ink models, builds
 * the side-panel view models around them and subscribes to their events. The class then joins the
 * meeting with retries and keeps the drawing toolbar, docked or floating, in step with the
 * selected content, the video panel size and the app-share state. Most toolbar work is queued on
 * the WPF dispatcher, so a show or reset requested from any thread runs later on the UI thread and
 * reads state as it is at that time. The expected order is construction, then Join, then
 * CloseAsync, which ends in Dispose and the OnDispose cleanup.
 */
using log4net;
using ProtoBuf.Message;
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.Desktop.Application.ViewModels;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Overrides the toolbar hooks OnRequestToolbarButtonStatusChange, OnRequestToolbarModeChange
    /// and GetToolbarContentViewModel, plus OnDispose. The base members it calls, such as
    /// ShowToolbarWindow, HideToolbarWindow, toolbarViewModel and ToolbarDockVM, do the window
    /// work, while this class decides when they are called.
    /// </summary>
    internal class MeetingViewModel : SubViewModel
    {
        /// <summary>
        /// Join sets this to true only after a successful join and sets it to false when the join
        /// is cancelled or fails.
        /// </summary>
        private bool logoutAfterLeave;
        /// <summary>
        /// Cleared when the meeting status becomes Started, when StopPreviewModeCommand runs, and
        /// when a document that was open in wait mode leaves the list.
        /// </summary>
        private bool isPreviewMode;
        private ICommand stopPreviewModeCommand;
        private Repository repository;
        private MeetingModel meetingModel;
        /// <summary>
        /// Created before Menu and handed to it, so the button state written in
        /// OnRequestToolbarButtonStatusChange is the state the menu shows.
        /// </summary>
        private readonly ToolbarButtonViewModel toolbarButtonViewModel;
        /// <summary>
        /// True only while repository_IsShowToolbarNotification assigns InkModel.IsShowToolbar. Any
        /// RequestShowToolbar raised during that assignment is ignored in floating mode.
        /// </summary>
        private bool ShowToolbarFiredByEvent;
        /// <summary>
        /// 10 * 1000 = 10000 milliseconds, the Task.Delay between join attempts.
        /// </summary>
        protected const int RECONNECT_INTERVAL_RESERVEMEETINGCONTROLLER_RETRY = 10 * 1000;
        /// <summary>
        /// Join checks this before it increments the counter, so a run of retryable failures makes
        /// at most 6 JoinMeeting calls, with 5 waits of 10 seconds between them.
        /// </summary>
        private const int MAX_RESERVEMEETINGCONTROLLER_RETRY_COUNT = 5;


        /// <summary>
        /// Null when Join was called without a room. In that case the edit-screen request goes to
        /// the meeting editor instead of the room editor.
        /// </summary>
        private Guid? RoomId;
        private MeetingRoomType RoomType;


        /// <summary>
        /// These view models are built once in the constructor. OnDispose disposes Menu,
        /// NotificationList, MeetingContentViewModel, AppShareStart and
        /// SurveyQuestionListViewModel. VoiceControlModel is handed in by the caller and only loses
        /// its handlers.
        /// </summary>
        public MenuViewModel Menu { get; private set; }
        public ParticipantListViewModel ParticipantList { get; private set; }
        public NotificationListViewModel NotificationList { get; private set; }
        public MeetingContentViewModel MeetingContentViewModel { get; private set; }
        public AppShareStartViewModel AppShareStart { get; private set; }
        public VoiceControlModel VoiceControlModel { get; private set; }
        public SurveyQuestionListViewModel SurveyQuestionListViewModel { get; private set; }
        /// <summary>
        /// A plain flag with no change notification; callers read it after Join or leave.
        /// </summary>
        public bool LogoutAfterLeave
        {
            get { return logoutAfterLeave; }
            set
            {
                logoutAfterLeave = value;
            }
        }

        /// <summary>
        /// Raises PropertyChanged so bindings react to the wait-screen preview being entered or
        /// left.
        /// </summary>
        public bool IsPreviewMode
        {
            get { return isPreviewMode; }
            set
            {
                isPreviewMode = value;
                OnPropertyChanged("IsPreviewMode");
            }
        }

        /// <summary>
        /// Only turns the flag on; the stop command and the meeting-start handler undo it.
        /// </summary>
        public void StartPreviewMode()
        {
            IsPreviewMode = true;
        }

        /// <summary>
        /// Created lazily on first read and cached. It leaves preview, unchecks the content,
        /// participant and chat panels, and then calls WaitScreenDisplayed. Because IsPreviewMode
        /// has just become false, that call always receives true.
        /// </summary>
        public ICommand StopPreviewModeCommand
        {
            get
            {
                return stopPreviewModeCommand ??
                    (stopPreviewModeCommand = new RelayCommand(
                        (p) =>
                        {
                            IsPreviewMode = false;
                            Menu.IsContentChecked = false;
                            Menu.IsParticipantChecked = false;
                            ParticipantList.IsChatChecked = false;
                            this.MeetingContentViewModel.WaitScreenDisplayed(!IsPreviewMode);
                        }
                ));
            }
        }

        /// <summary>
        /// Passes the repository's configuration through for bindings.
        /// </summary>
        public LocalConfig LocalConfig
        {
            get
            {
                return repository.LocalConfig;
            }
        }

        /// <summary>
        /// Only the constructor assigns this property, and the assignment raises PropertyChanged
        /// for bindings.
        /// </summary>
        public MeetingModel MeetingModel
        {
            get
            {
                return meetingModel;
            }

            private set
            {
                meetingModel = value;
                OnPropertyChanged("MeetingModel");
            }
        }

        /// <summary>
        /// Built in the constructor with MeetingModel filling several of its listener arguments, so
        /// ink events reach the meeting model directly.
        /// </summary>
        public InkModel InkModel { get; private set; }

        /// <summary>
        /// Raised by meetingModel_Disconnected with this view model as sender.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// The icon is copied on every call. Pen colour and size are copied only in pen mode, so
        /// after a switch to another tool they keep the last pen values, and only ShowPenSize hides
        /// them. The base handler runs after the local button state is updated.
        /// </summary>
        protected override void OnRequestToolbarButtonStatusChange(ToolbarButtonStatusChangeArgs e)
        {
            // DOCK mode 時不會有收不到事件的情況，所以只有浮動工具需要修改 UI，
            // 對 ToolbarViewModel 做更新
            // 如果不是浮動工具列，直接傳會得到 System.InvalidOperationException

            toolbarButtonViewModel.DrawingBrushIcon = e.Icon;

            if (e.IsPenMode)
            {
                toolbarButtonViewModel.PenColor = e.Color;
                toolbarButtonViewModel.PenSize = e.PenSize;
            }
            toolbarButtonViewModel.ShowPenSize = e.IsPenMode;
            base.OnRequestToolbarButtonStatusChange(e);
        }


        /// <summary>
        /// The whole body is queued on the dispatcher. The repository mode is set to the requested
        /// mode again after the base call. The toolbar is reopened only when three conditions hold:
        /// the request carries a requester hash equal to this InkModel's hash, InkModel wants the
        /// toolbar, and the requested mode is Floating.
        /// </summary>
        protected override void OnRequestToolbarModeChange(ToolbarModeChangeArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LogDebug("< ========= MeetingVM, OnRequestToolbarModeChange, call base");

                // 這個會把 repository.ToolbarMode 從 Dock(正在會議) 變成 Float(桌面)
                base.OnRequestToolbarModeChange(e);

                // repository.ToolbarMode 在 base.OnRequestToolbarModeChange 後，會直接指向 DockedMode
                // 所以這裡才有 Data.ToolbarModeChangeArgs 的產生，來抓起 Float 的模式
                repository.ToolbarMode = e.ToolbarMode;

                // A request with no requester still changes the mode but never reopens the
                // toolbar.
                if (e.RequesterHashCode.HasValue == false)
                {
                    LogDebug("< ========= MeetingVM, OnRequestToolbarModeChange, e.Requester == null");
                    return;
                }

                // float mode 時，如果收到 false 電子白板會出現不應有的開合現象

                if (InkModel.GetHashCode() != e.RequesterHashCode)
                {
                    LogDebug("< == MeetingVM, OnRequestToolbarModeChange, InkModel != e.Requester");
                    return;
                }

                // 收到要開，而且 Dock mode 的情況下才開會產生不應有的問題，可以正常回應
                if (InkModel.IsShowToolbar
                    && e.ToolbarMode == ToolbarMode.Floating)
                {
                    LogDebug("< ========= MeeitngVM, OnRequestToolbarModeChange, show floating toolbar");
                    // ToShowToolbar queues another dispatcher callback, so the toolbar appears
                    // after this callback returns.
                    ToShowToolbar();
                }
            }), new object[0]);
        }

        /// <summary>
        /// Construction order follows the dependencies. MeetingModel comes before InkModel and the
        /// panels that take it. MeetingContentViewModel and toolbarButtonViewModel come before
        /// Menu, which receives both. The title starts as not joined until an Appointment change
        /// replaces it.
        /// </summary>
        public MeetingViewModel(Repository repo, VoiceControlModel voiceControlModel)
        {
            Title = Strings.WindowTitle_Meeting_NotJoined;
            repository = repo;

            this.VoiceControlModel = voiceControlModel;
            VoiceControlModel.VideoPanelChangedNotification += VoiceControlModel_VideoPanelChangedNotification;
            VoiceControlModel.IsApplicationSharingNotification += VoiceControlModel_IsApplicationSharingNotification;
            VoiceControlModel.AppShareOnOffChanged += VoiceControlModel_AppShareOnOffChanged;

            // One listener instance is shared by MeetingModel and InkModel, so note-page edits
            // from either side go to the same object.
            INotePageItemsEditListener notePageItemsEditListener = new NotePageItemsEditListener();
            MeetingModel = new MeetingModel(repo, voiceControlModel, notePageItemsEditListener);
            // MeetingModel fills several listener slots of InkModel, and the other slots are
            // passed as null. IsShowShareNote is set to true at creation.
            InkModel = new InkModel(repository, MeetingModel, MeetingModel, MeetingModel, notePageItemsEditListener, null, null, MeetingModel, MeetingModel, null, null)
                {
                    IsShowShareNote = true,
                };

            // meetingModel and MeetingModel refer to the same instance, so this subscribes on the
            // same object as the lines below.
            meetingModel.Disconnected += meetingModel_Disconnected;
            MeetingModel.PropertyChanged += MeetingModel_PropertyChanged;
            MeetingModel.ChatControlNotificationReceived += MeetingModel_ChatControlNotificationReceived;
            MeetingModel.ChatCreateStateChangeReceived += MeetingModel_ChatCreateStateChangeReceived;
            MeetingModel.AppShareNoteInfoReceived += MeetingModel_AppShareNoteInfoReceived;
            MeetingModel.MediaFileUpdateNotification += MeetingModel_MediaFileUpdateNotification;

            ParticipantList = new ParticipantListViewModel(repository, MeetingModel);
            ParticipantList.AddParticipantPanelIsShown += ParticipantList_AddParticipantPanelIsShown;

            NotificationList = new NotificationListViewModel(MeetingModel, voiceControlModel);

            AppShareStart = new AppShareStartViewModel(VoiceControlModel, repository);

            MeetingContentViewModel = new MeetingContentViewModel(repository, InkModel, MeetingModel);
            // The handler that picks the toolbar for newly selected content; it is not among the
            // handlers OnDispose removes.
            MeetingContentViewModel.SelectedFile.SelectionChanged += SelectedFile_SelectionChanged;
            MeetingContentViewModel.RequestExternalFileView += MeetingContentViewModel_RequestExternalFileView;
            MeetingContentViewModel.GoToLibraryEvent += MeetingContentViewModel_GoToLibraryEvent;
            MeetingContentViewModel.GoToEditScreenEvent += MeetingContentViewModel_GoToEditScreenEvent;
            MeetingContentViewModel.SplitViewActiveViewChangedEvent += MeetingContentViewModel_SplitViewActiveViewChanged;
            MeetingContentViewModel.SplitViewInMeetingOnChanged += MeetingContentViewModel_SplitViewInMeetingOnChanged;

            toolbarButtonViewModel = new ToolbarButtonViewModel();

            // Menu receives the models, AppShareStart, the content view model, the shared button
            // view model and the participant list, so it can act on all of them.
            Menu = new MenuViewModel(repository, MeetingModel, InkModel, AppShareStart, MeetingContentViewModel, toolbarButtonViewModel, ParticipantList);
            Menu.IsLeaveClicked += Menu_IsLeaveClicked;
            Menu.IsLeavingMeeting += Menu_IsLeavingMeeting;
            Menu.PropertyChanged += Menu_PropertyChanged;
            Menu.ChatBadgeCountClicked += Menu_ChatBadgeCountClicked;

            InkModel.RequestShowToolbar += InkModel_RequestShowToolbar;
            InkModel.RequestCloseToolbar += InkModel_RequestCloseToolbar;
            InkModel.OnShowMeetingMenuRequested += InkModel_OnShowMeetingMenuRequested;
            InkModel.PropertyChanged += InkModel_PropertyChanged;

            // Runs after the InkModel handlers are attached, so events raised while the toolbar
            // view model is set up reach them.
            InitOrUpdateToolbarViewModel(InkModel, repo, false);

            // Repository-wide toolbar mode and visibility changes reach this meeting through these
            // two handlers.
            repository.ToolbarModeNotification += repository_ToolbarModeNotification;
            repository.IsShowToolbarNotification += repository_IsShowToolbarNotification;

            this.SurveyQuestionListViewModel = new SurveyQuestionListViewModel(repository, MeetingModel, SurveyViewType.Setting);
            ParticipantList.PropertyChanged += ParticipantList_PropertyChanged;
            ParticipantList.IssueGuestLinkVM.PropertyChanged += IssueGuestLinkVM_PropertyChanged;
            this.SurveyQuestionListViewModel.SurveyPanelOpened += SurveyQuestionListViewModel_SurveyPanelOpened;
            this.SurveyQuestionListViewModel.Close += SurveyQuestionListViewModel_Close;
            // The same hash is logged again in OnDispose, so creation and disposal of one instance
            // can be matched in the log.
            App.logger.InfoFormat("MeetingViewModel[{0}] is created.", this.GetHashCode());
        }

        /// <summary>
        /// One of several handlers that close the desktop share panel when another side panel
        /// opens: chat here, then the guest link, survey and add-participant panels.
        /// </summary>
        private void ParticipantList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ParticipantList.IsChatChecked))
            {
                if (ParticipantList.IsChatChecked) Menu.HideDesktopSharePanel();
            }
        }

        /// <summary>
        /// Reacts only when the add-guest area becomes Visible; hiding it leaves the desktop share
        /// panel alone.
        /// </summary>
        private void IssueGuestLinkVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ParticipantList.IssueGuestLinkVM.AddGuestVisibility))
            {
                if (ParticipantList.IssueGuestLinkVM.AddGuestVisibility == Visibility.Visible)
                    Menu.HideDesktopSharePanel();
            }
        }

        /// <summary>
        /// Opening the survey panel closes the desktop share panel.
        /// </summary>
        private void SurveyQuestionListViewModel_SurveyPanelOpened(object sender, EventArgs e)
        {
            Menu.HideDesktopSharePanel();
        }

        /// <summary>
        /// The survey panel closed itself, so the menu's survey toggle is reset to match.
        /// </summary>
        private void SurveyQuestionListViewModel_Close(object sender, EventArgs e)
        {
            Menu.IsSurveyChecked = false;
        }

        /// <summary>
        /// The ink layer asked for the meeting menu, so the menu state is shown.
        /// </summary>
        private void InkModel_OnShowMeetingMenuRequested(object sender, EventArgs e)
        {
            Menu.MenuStateViewModel.Show();
        }

        /// <summary>
        /// A MenuStateViewModel change copies its visibility into InkModel and, when the menu is
        /// not pinned and is hiding, closes chat. Checking survey loads the question lists, and
        /// unchecking it does nothing. Switching to the Content menu sets the survey ZIndex to 1.
        /// </summary>
        private void Menu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Menu.MenuStateViewModel)) // MenuStateViewModel.IsShow
            {
                InkModel.IsMeetingMenuShow = Menu.MenuStateViewModel.IsShow;
                if (Menu.IsMenuPinned == false && Menu.MenuStateViewModel.IsShow == false)
                    Menu.HideChatPanel();
            }
            else if (e.PropertyName == nameof(Menu.IsSurveyChecked))
            {
                if (Menu.IsSurveyChecked)
                {
                    this.SurveyQuestionListViewModel.GetSurveyQuestionLists();
                }
            }
            else if (e.PropertyName == nameof(Menu.CurrentMenu))
            {
                if (Menu.CurrentMenu == MenuType.Content)
                {
                    this.SurveyQuestionListViewModel.ZIndex = 1;
                }
            }
        }

        /// <summary>
        /// Forwards the clicked badge's message objects to the participant list, which opens them
        /// in the chat window.
        /// </summary>
        private void Menu_ChatBadgeCountClicked(object sender, object[] chatMessageObj)
        {
            ParticipantList.OpenMessageInChatWindow(chatMessageObj);
        }

        /// <summary>
        /// Mirrors the leave click state into InkModel.IsLeavingMeeting.
        /// </summary>
        private void Menu_IsLeaveClicked(object sender, bool isLeaving)
        {
            InkModel.IsLeavingMeeting = isLeaving;
        }

        /// <summary>
        /// Leaving the meeting closes any external file window opened from it.
        /// </summary>
        private void Menu_IsLeavingMeeting(object sender, bool e)
        {
            CloseExternalFileWindow();
        }

        /// <summary>
        /// In an active split view with a selected right side, the toolbar targets the right side.
        /// Otherwise it targets the selected file's item, and it returns null when there is no
        /// selected-file holder. For example, with split view on but the left side active,
        /// SelectedFile.SelectedItem is returned.
        /// </summary>
        protected override ContentViewModel GetToolbarContentViewModel()
        {
            if (MeetingContentViewModel.IsSplitViewInMeetingOn
                && MeetingContentViewModel.RightSideContentVM != null
                && MeetingContentViewModel.RightSideContentVM.IsSelectedView)
            {
                return MeetingContentViewModel.RightSideContentVM;
            }

            if (MeetingContentViewModel.SelectedFile == null)
            {
                return null;
            }
            return this.MeetingContentViewModel.SelectedFile.SelectedItem;
        }

        /// <summary>
        /// In wait mode, closing a document that is not archived, so it is no longer in the list,
        /// ends preview and unchecks the content and participant panels. Both toolbar view models
        /// then get the new content. The toolbar is reconsidered only if InkModel wants it and new
        /// content exists. Non-media content shows it directly, and media goes through the video
        /// rules.
        /// </summary>
        private void SelectedFile_SelectionChanged(object sender, PropertyChangedArgs<ContentViewModel, ContentOperationMode> e)
        {
            if (this.MeetingModel.ParticipantMode is WaitMode)
            {
                // 不會封存但會被關掉的文件
                if (e.OldValue != null && !MeetingContentViewModel.IsDocumentExistInList(e.OldValue.File.FileGuid))
                {
                    IsPreviewMode = false;
                    Menu.IsContentChecked = false;
                    Menu.IsParticipantChecked = false;
                }
            }
            DebugLogger("SelectedFile_SelectionChanged");

            // Either toolbar view model may be null, so each is updated only when it exists.
            if (toolbarViewModel != null)
            {
                toolbarViewModel.ContentViewModel = e.NewValue;
            }

            if (ToolbarDockVM != null)
            {
                ToolbarDockVM.ContentViewModel = e.NewValue;
            }

            // A toolbar the user has turned off stays off on selection changes.
            if (InkModel.IsShowToolbar == false)
            {
                return;
            }

            if (e.NewValue == null)
            {
                return;
            }

            // A content view model whose File is not a MediaFile is treated as a document and gets
            // the toolbar without the video rules.
            MediaFile mediaFile = e.NewValue.File as MediaFile;
            if (mediaFile == null)
            {
                DebugLogger("SelectedFile_SelectionChanged, show toolbar");
                LogDebug("< ========= MeetingVM, SelectedFile_SelectionChanged, call ToShowToolbar");
                ToShowToolbar();
                return;
            }

            if (mediaFile != null)
            {
                DebugLogger("SelectedFile_SelectionChanged, media file, show toolbar");
                LogDebug("< ========= MeetingVM, SelectedFile_SelectionChanged, call ToolbarDisplayForVideo");
                ToolbarDisplayForVideo();
            }
        }

        /// <summary>
        /// InkModel asked to close the toolbar; the window is hidden immediately on the calling
        /// thread, unlike HideToolbar, which queues the hide.
        /// </summary>
        private void InkModel_RequestCloseToolbar(object sender, EventArgs e)
        {
            LogDebug("< ========= MeetingVM, InkModel_RequestCloseToolbar");
            HideToolbarWindow();
        }

        /// <summary>
        /// Skips requests raised while the repository notification is applying visibility in
        /// floating mode. Media content is sent through the video rules, and anything else goes to
        /// ToShowToolbar.
        /// </summary>
        private void InkModel_RequestShowToolbar(object sender, EventArgs e)
        {
            LogDebug("< ========= MeetingVM, InkModel_RequestShowToolbar");
            if (ShowToolbarFiredByEvent && repository.ToolbarMode == ToolbarMode.Floating)
            {
                return;
            }

            if (GetToolbarContentViewModel() is MediaFileViewModel)
            {
                LogDebug("< ========= MeetingVM, InkModel_RequestShowToolbar, selected file is media");
                // toDisplayToolbar makes the video check treat the toolbar as wanted even if
                // InkModel.IsShowToolbar is still false. ToShowToolbar checks it again when it
                // runs.
                ToolbarDisplayForVideo(toDisplayToolbar: true);
                return;
            }

            LogDebug("< ========= MeetingVM, InkModel_RequestShowToolbar, 2");
            ToShowToolbar();
        }

        /// <summary>
        /// Queued on the dispatcher, it checks InkModel.IsShowToolbar again at run time. With an
        /// active app share note it may also show the receiver's app-share toolbar in Dock mode and
        /// then carry on. It opens the toolbar window for the current content, queues
        /// ResetToolbarViewModel, which runs after this callback, and refreshes the tool display of
        /// both toolbar view models.
        /// </summary>
        private void ToShowToolbar()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (InkModel.IsShowToolbar == false)
                {
                    DebugLogger("ToShowToolbar, !InkModel.IsShowToolbar");
                    return;
                }
                DebugLogger("ToShowToolbar");

                // 如果顯示 Dock, 不需要顯示 Sender 的 Toolbar
                if (MeetingModel.AppShareNoteInfo != null &&
                    MeetingModel.AppShareNoteInfo.AppSharingId != Guid.Empty &&
                    VoiceControlModel.ToDisplayReceiverAppShareToolbar &&
                    repository.ToolbarMode == ToolbarMode.Dock)
                {
                    LogDebug("< ========= MeetingVM, ToShowToolbar, VoiceControlModel.ShowAppShareNoteToolbar");
                    VoiceControlModel.ShowAppShareNoteToolbar();
                }

                // In split view this can be the right-hand side, not the selected file.
                var currentContentViewModel = GetToolbarContentViewModel();

                if (currentContentViewModel == null)
                {
                    DebugLogger("ToShowToolbar, not to show toolbar");
                    return;
                }

                LogDebug("< ========= MeetingVM, ToShowToolbar, Show meeting toolbar");
                ShowToolbarWindow(InkModel, repository, currentContentViewModel);

                // 如果 ResetToolbarViewModel 才開啟工具列，會造成 Dock 跑到怪位置
                // 所以要在顯示電子白板工具列後，才隱藏 or 變更電子白板工具列的顯示模式
                ResetToolbarViewModel();

                if (toolbarViewModel != null)
                {
                    toolbarViewModel.UpdateToolDisplay();
                }

                if (ToolbarDockVM != null)
                {
                    ToolbarDockVM.UpdateToolDisplay();
                }
            }));
        }

        /// <summary>
        /// Cleanup is queued on the UI thread, but Disconnected is raised straight away on the
        /// calling thread. Subscribers can therefore run before screen capture is stopped and the
        /// note-item queue is cleared.
        /// </summary>
        private void meetingModel_Disconnected(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                repository.ScreenCaptureModel.IsStarted = false;
                InkModel.ClearUpdateNotePageItemsQueue();
            }), new object[0]);
            EventHandlerHelper.RaiseEvent(Disconnected, this);
        }

        /// <summary>
        /// Reacts to three property names. Started ends preview. Ended tears the meeting down.
        /// Appointment sets the window title and prepares the content view. MeetingMode closes
        /// external files on a switch to Seminar. Other names and the NotStarted status change
        /// nothing.
        /// </summary>
        private void MeetingModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MeetingStatus":
                    switch (MeetingModel.MeetingStatus)
                    {
                        case MeetingStatusType.NotStarted:
                            break;
                        case MeetingStatusType.Started:
                            IsPreviewMode = false;
                            break;
                        case MeetingStatusType.Ended:
                            // Panel windows and the participant chat are closed and the presenter
                            // count is reset to 0 before Close.
                            ParticipantList.UnRegisterEvent();
                            ParticipantList.CloseParticipantListWindow();
                            ParticipantList.PresenterFixedNumber = 0;
                            ParticipantList.chatPanelViewModel.CloseChatPanelWindow();
                            MeetingContentViewModel.CloseContentPanelWindow();
                            Close();
                            // 開始上傳的檔案在離會時刪掉
                            FileHelper.DeleteTempFileDroppedInBackground();
                           
                            // A failure here is only logged, so the ended-meeting cleanup above
                            // still counts as done and the log line below still runs.
                            try
                            {
                                VoiceControlModel.StoppingLocalRecordingWhenLeavingMeeting();
                            }
                            catch (Exception ex)
                            {
                                App.logger.ErrorFormat("Failed to reset local recording when meeting was ended: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
                            }
                            App.logger.Info("MeetingVM, meetingstatus, ended");
                            break;
                    }
                    break;
                case "Appointment":
                    // Assumes Appointment is set whenever this notification is raised; its
                    // MeetingTitle is put into the formatted window title.
                    Title = string.Format(Strings.WindowTitle_Meeting, MeetingModel.Appointment.MeetingTitle);
                    MeetingContentViewModel.PrepareView();
                    break;
                // Switching to seminar mode closes any external file window opened from the
                // meeting. A participant does not keep viewing presenter-opened files.
                case "MeetingMode":
                    if (MeetingModel.MeetingMode == MelviNor.Client.MeetingController.Data.MeetingMode.Seminar)
                    {
                        CloseExternalFileWindow();
                    }
                    break;
            }
        }

        /// <summary>
        /// Chat control notifications go straight to the participant list.
        /// </summary>
        private void MeetingModel_ChatControlNotificationReceived(object sender, ChatControlNotificationEventArgs args)
        {
            ParticipantList.ChatControlNotif(args);
        }

        /// <summary>
        /// The facilitator changed who may start chats; the meeting's chats keep it.
        /// </summary>
        private void MeetingModel_ChatCreateStateChangeReceived(object sender, ChatCreateStateNotificationEventArgs args)
        {
            MeetingModel.Chat.ChatCreateState = args.ChatCreateState;
        }

        /// <summary>
        /// Re-raised with this view model as sender, so the caller's window code does not subscribe
        /// to the content view model.
        /// </summary>
        public event EventHandler<ViewExternalContentInMeeting> RequestExternalView;
        private void MeetingContentViewModel_RequestExternalFileView(object sender, ViewExternalContentInMeeting e)
        {
            EventHandlerHelper.RaiseEvent(RequestExternalView, this, e);
        }

        /// <summary>
        /// Carries the room and meeting ids of this meeting so the library can open on its
        /// documents.
        /// </summary>
        public event EventHandler<ViewMeetingDocumentsInLibrary> OpenLibraryOfCurrentConference;
        private void MeetingContentViewModel_GoToLibraryEvent(object sender, EventArgs e)
        {
            EventHandlerHelper.RaiseEvent(OpenLibraryOfCurrentConference,
                         this,
                         new ViewMeetingDocumentsInLibrary { RoomGuid = MeetingModel.RoomID, MeetingGuid = MeetingModel.MeetingId });
        }


        /// <summary>
        /// A non-empty sharing id gets a listener with MeetingModel in every role, and the listener
        /// goes to both AppShareStart and VoiceControlModel. An empty id gets a listener with only
        /// the app-share mode role, which goes to AppShareStart only.
        /// </summary>
        private void MeetingModel_AppShareNoteInfoReceived(object sender, AppShareNoteInfo appShareNoteInfo)
        {
            if(appShareNoteInfo.AppSharingId != Guid.Empty)
            {
                AppShareNoteListener appShareNoteListener = new AppShareNoteListener()
                {
                    ContentEventListener = MeetingModel,
                    PageGuideController = MeetingModel,
                    PageViewListener = MeetingModel,
                    ToolbarController = MeetingModel,
                    NotePageItemsEventListener = MeetingModel,
                    NoteEventListener = MeetingModel,
                    LaserPointerEventListener = MeetingModel, // 發送 Laser 事件給 MeetingModel
                    AppsShareModeEventListener = MeetingModel,
                };
                AppShareStart.SetAppShareNoteInfo(appShareNoteInfo, appShareNoteListener);
                VoiceControlModel.InitAppShareNote(appShareNoteListener, appShareNoteInfo);
            }
            else
            {
                AppShareNoteListener appShareNoteListener = new AppShareNoteListener()
                {
                    AppsShareModeEventListener = MeetingModel,
                };
                AppShareStart.SetAppShareNoteInfo(appShareNoteInfo, appShareNoteListener);
            }
        }

        /// <summary>
        /// Repository mode changes take the same dispatched path as a direct toolbar mode request.
        /// </summary>
        private void repository_ToolbarModeNotification(object sender, ToolbarModeChangeArgs e)
        {
            LogDebug("< ========= MeetingVM, repository_ToolbarModeNotification");
            OnRequestToolbarModeChange(e);
        }

        /// <summary>
        /// Media file updates can arrive off the UI thread, so the video rules are applied inside a
        /// dispatcher callback.
        /// </summary>
        private void MeetingModel_MediaFileUpdateNotification(object sender, EventArgs e)
        {
            DebugLogger("MeetingModel_MediaFileUpdateNotification");
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                DebugLogger("MeetingModel_MediaFileUpdateNotification, in dispatcher");
                LogDebug("< ========= MeetingVM, MeetingModel_MediaFileUpdateNotification, call ToolbarDisplayForVideo");
                ToolbarDisplayForVideo();
            }));
        }


        /// <summary>
        /// The flag is set to true before the assignment and false after it. Every show request
        /// InkModel raises while the assignment runs sees the flag as true.
        /// </summary>
        private void repository_IsShowToolbarNotification(object sender, bool e)
        {
            ShowToolbarFiredByEvent = true;
            LogDebug($"MeetingVM, repository_IsShowToolbarNotification, set IsShowToolbar = {e}");

            InkModel.IsShowToolbar = e;
            ShowToolbarFiredByEvent = false;
        }

        /// <summary>
        /// Only these two permissions affect the video rules, since the note check uses
        /// CanUpdateNotePageItems, so only these changes re-evaluate them.
        /// </summary>
        private void InkModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(InkModel.CanLaserPointer):
                case nameof(InkModel.CanUpdateNotePageItems):
                    DebugLogger("InkModel_PropertyChanged, CanLaserPointer, CanUpdateNotePageItems");
                    LogDebug("< ========= MeetingVM, InkModel_PropertyChanged, call ToolbarDisplayForVideo");
                    ToolbarDisplayForVideo();
                    break;
            }
        }

        /// <summary>
        /// Always closes the desktop share panel, but resets the survey ZIndex only when surveys
        /// are enabled in the config.
        /// </summary>
        private void ParticipantList_AddParticipantPanelIsShown(object sender, EventArgs e)
        {
            Menu.HideDesktopSharePanel();

            if (repository.ConfigModel.EnableSurvey == false)
                return;

            SurveyQuestionListViewModel.ResetZIndex();
        }

        /// <summary>
        /// Together these two events carry the choice made in the edit-screen handler below: room
        /// editing or meeting editing.
        /// </summary>
        public event EventHandler<Guid> ViewEditMeetingEvent;
        public event EventHandler<RequestJoinMeetingEventArgs> ViewEditRoomEvent;
        /// <summary>
        /// Uses RoomId and RoomType from Join. A room id with SingleMeeting type raises the room
        /// edit event with an empty meeting guid and SingleMeeting. With no room id, or with
        /// MultipleMeetings, the meeting edit event is raised with the appointment's meeting id.
        /// </summary>
        private void MeetingContentViewModel_GoToEditScreenEvent(object sender, EventArgs e)
        {
            //no matter room is changed or not, view edit room setting
            if (RoomId.HasValue && RoomType != MeetingRoomType.MultipleMeetings)
            {
                EventHandlerHelper.RaiseEvent(ViewEditRoomEvent, this, new RequestJoinMeetingEventArgs(Guid.Empty, null, RoomId, MeetingRoomType.SingleMeeting));
            }
            else
            {
                EventHandlerHelper.RaiseEvent(ViewEditMeetingEvent, this, MeetingModel.Appointment.MeetingId);
            }
        }

        /// <summary>
        /// The split view closed elsewhere (the right side closed, seminar mode): the floating
        /// toolbar releases its split view button.
        /// </summary>
        private void MeetingContentViewModel_SplitViewInMeetingOnChanged(object sender, bool isOn)
        {
            if (!isOn)
            {
                UpdateSplitViewStateInFloatingToolbar();
            }
        }

        /// <summary>
        /// The toolbar is pointed at the newly active split side first. The video rules run only
        /// when that side holds media, so a document side keeps whatever the retarget produced.
        /// </summary>
        private void MeetingContentViewModel_SplitViewActiveViewChanged(object sender, bool isMediaFile) 
        {
            UpdateToolbarContentViewModel();
            if (isMediaFile) 
            {
                ToolbarDisplayForVideo();
            }
        }

        /// <summary>
        /// The content view model is closed and awaited before the app share is closed and its note
        /// cleared. Dispose comes last, so the models are still alive while they shut down.
        /// </summary>
        public async Task CloseAsync()
        {
            await MeetingContentViewModel.CloseAsync();
            AppShareStart.Close();

            // 清理片段截圖
            VoiceControlModel.ClearAppShareNote();
            Dispose();
        }

        /// <summary>
        /// Detaches this view model's handlers from the voice, meeting, ink, menu, repository,
        /// content, participant and survey objects, and then disposes the child models. InkModel is
        /// disposed before MeetingModel, which it was built on.
        /// </summary>
        protected override void OnDispose()
        {
            VoiceControlModel.VideoPanelChangedNotification -= VoiceControlModel_VideoPanelChangedNotification;
            VoiceControlModel.IsApplicationSharingNotification -= VoiceControlModel_IsApplicationSharingNotification;
            VoiceControlModel.AppShareOnOffChanged -= VoiceControlModel_AppShareOnOffChanged;
            meetingModel.Disconnected -= meetingModel_Disconnected;
            MeetingModel.PropertyChanged -= MeetingModel_PropertyChanged;
            MeetingModel.ChatControlNotificationReceived -= MeetingModel_ChatControlNotificationReceived;
            MeetingModel.ChatCreateStateChangeReceived -= MeetingModel_ChatCreateStateChangeReceived;
            MeetingModel.MediaFileUpdateNotification -= MeetingModel_MediaFileUpdateNotification;

            Menu.IsLeaveClicked -= Menu_IsLeaveClicked;
            Menu.IsLeavingMeeting -= Menu_IsLeavingMeeting;
            Menu.PropertyChanged -= Menu_PropertyChanged;
            Menu.ChatBadgeCountClicked -= Menu_ChatBadgeCountClicked;

            InkModel.RequestShowToolbar -= InkModel_RequestShowToolbar;
            InkModel.RequestCloseToolbar -= InkModel_RequestCloseToolbar;
            InkModel.OnShowMeetingMenuRequested -= InkModel_OnShowMeetingMenuRequested;
            InkModel.PropertyChanged -= InkModel_PropertyChanged;

            MeetingModel.AppShareNoteInfoReceived -= MeetingModel_AppShareNoteInfoReceived;
            repository.ToolbarModeNotification -= repository_ToolbarModeNotification;
            repository.IsShowToolbarNotification -= repository_IsShowToolbarNotification;

            ParticipantList.AddParticipantPanelIsShown -= ParticipantList_AddParticipantPanelIsShown;

            MeetingContentViewModel.RequestExternalFileView -= MeetingContentViewModel_RequestExternalFileView;
            MeetingContentViewModel.GoToLibraryEvent -= MeetingContentViewModel_GoToLibraryEvent;
            MeetingContentViewModel.GoToEditScreenEvent -= MeetingContentViewModel_GoToEditScreenEvent;
            MeetingContentViewModel.SplitViewActiveViewChangedEvent -= MeetingContentViewModel_SplitViewActiveViewChanged;
            MeetingContentViewModel.SplitViewInMeetingOnChanged -= MeetingContentViewModel_SplitViewInMeetingOnChanged;
            ParticipantList.PropertyChanged -= ParticipantList_PropertyChanged;
            ParticipantList.IssueGuestLinkVM.PropertyChanged -= IssueGuestLinkVM_PropertyChanged;
            SurveyQuestionListViewModel.SurveyPanelOpened -= SurveyQuestionListViewModel_SurveyPanelOpened;
            SurveyQuestionListViewModel.Close -= SurveyQuestionListViewModel_Close;

            // Disposal happens only after every handler above is removed, so disposal side effects
            // do not call back into this instance.
            InkModel.Dispose();
            Menu.Dispose();
            NotificationList.Dispose();
            MeetingContentViewModel.Dispose();
            MeetingModel.Dispose();
            AppShareStart.Dispose();
            SurveyQuestionListViewModel.Dispose();
            base.OnDispose();
            App.logger.InfoFormat("MeetingViewModel[{0}] is disposed.", this.GetHashCode());
        }



        /// <summary>
        /// Joins the meeting while a progress dialog is shown, retrying while the join is still
        /// reported as UnknownJoinStatus or fails with NotAcceptableException. RoomId and RoomType are stored
        /// first because the edit-screen handler reads them later.
        /// </summary>
        public async Task Join(Guid meetingId, Guid? roomId = default(Guid?), bool useConferencingInMultipleJoin = true, MeetingRoomType roomType = MeetingRoomType.SingleMeeting)
        {
            RoomId = roomId;
            RoomType = roomType;
            // Counts retryable failures; compared with MAX_RESERVEMEETINGCONTROLLER_RETRY_COUNT
            // before it is incremented.
            var retryCount = 0;
            // The dialog stays open for every attempt and every wait, and is closed once after the
            // loop.
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Title, Strings.Joining_Meeting_Message);

            ProtoBuf.Message.JoinStatus joinStatus = ProtoBuf.Message.JoinStatus.UnknownJoinStatus;
            Exception exception = null;
            try
            {
                while (true)
                {
                    joinStatus = await MeetingModel.JoinMeeting(meetingId, false, useConferencingInMultipleJoin, null, (exp => {
                      exception = exp;
                  }),roomType);

                    // Success ends the loop at once, whatever exception an earlier attempt stored.
                    if (joinStatus == ProtoBuf.Message.JoinStatus.JoinSuccess)
                        break;

                    // Any exception other than NotAcceptableException stops retrying.
                    if (exception != null && !(exception is NotAcceptableException))
                        break;

                    // A final status other than UnknownJoinStatus, with no exception, is a real answer from
                    // the server. Retrying would not change it.
                    if (joinStatus != ProtoBuf.Message.JoinStatus.UnknownJoinStatus && exception == null)
                        break;
                    
                    // Worked trace with UnknownJoinStatus every time: attempts 1 to 5 raise the
                    // counter to 5, and attempt 6 breaks here. That gives 6 calls and 5 waits.
                    if (retryCount == MAX_RESERVEMEETINGCONTROLLER_RETRY_COUNT)
                        break;

                    // The counter grows only for the two retryable cases, UnknownJoinStatus or a
                    // NotAcceptableException. The checks above mean this condition is met on every
                    // pass that gets here.
                    if (joinStatus == ProtoBuf.Message.JoinStatus.UnknownJoinStatus || exception != null)
                        retryCount++;
                    
                    // Waits RECONNECT_INTERVAL_RESERVEMEETINGCONTROLLER_RETRY, 10 seconds, before
                    // the next attempt.
                    await Task.Delay(RECONNECT_INTERVAL_RESERVEMEETINGCONTROLLER_RETRY);

                }
            }
            catch (Exception ex)
            {
                // An exception thrown out of the loop is only logged. joinStatus keeps its last
                // value, so the failure branch below still runs unless an earlier attempt
                // succeeded.
                App.logger.Error("MeetingViewModel, Join, ex.InnerException:" + ex.InnerException?.ToString());
                App.logger.Error("MeetingViewModel, Join, ex.Message:" + ex.Message);
                App.logger.Error("MeetingViewModel, Join, ex.Message:" + ex.StackTrace);

            }

            // Closed before the result is examined. Cancellation is read only after the loop, so
            // it does not cut short attempts that are already running.
            await progressController.CloseAsync();

            // Cancellation clears participant events, closes the view and leaves LogoutAfterLeave
            // false without showing an error.
            if (progressController.IsCanceled)
            {
                ParticipantList.UnRegisterEvent();
                Close();
                LogoutAfterLeave = false;
            }
            else if (joinStatus != ProtoBuf.Message.JoinStatus.JoinSuccess)
            { // 還保有 Dialog
                ParticipantList.UnRegisterEvent();
                Close();
                LogoutAfterLeave = false;
                // The status is turned into a user message by MeetingModel, and the call waits
                // until the close-meeting message has been handled.
                await MeetingModel.ShowDoCloseMeetingMessage(MeetingModel.JoinMeetingErrorMessage(joinStatus));
                
            }
            else
            {
                // The room id is copied into MeetingModel only on success; the library request
                // later reads it back from MeetingModel.
                LogoutAfterLeave = true;
                MeetingModel.RoomID = roomId;
            }
        }

        /// <summary>
        /// Tells VoiceControlModel that the window is closing and closes the side panel windows
        /// before asking Menu. If Menu returns false, the voice model is told the close was called
        /// off, but the closed panel windows stay closed. A true or null answer is passed straight
        /// back to the caller.
        /// </summary>
        public async Task<bool?> OnClosing()
        {
            if (VoiceControlModel != null)
            {
                VoiceControlModel.RaisesExtWindowClose(true);
            }
            ParticipantList.CloseParticipantListWindow();
            ParticipantList.chatPanelViewModel.CloseChatPanelWindow();
            MeetingContentViewModel.CloseContentPanelWindow();
            bool? isClosing = await Menu.OnClosing();

            // 如果 main exit 被取消, 回復 VoiceControlModel 內部變數
            if (isClosing == false && VoiceControlModel != null)
            {
                VoiceControlModel.RaisesExtWindowClose(false);
            }

            return isClosing;
        }

        /// <summary>
        /// Cached command built on first read of FileDropCommand.
        /// </summary>
        private ICommand fileDropCommand;
        public ICommand FileDropCommand
        {
            get
            {
                // Execute and CanExecute both require upload rights for the participant's mode.
                // CanExecute also requires a string[] parameter with a supported file list.
                // Execute opens the content panel even when the count check then stops the upload.
                return fileDropCommand ??
                    (fileDropCommand = new RelayCommand(
                        p =>
                        {
                            if (!MeetingModel.ParticipantMode.CanUploadFiles)
                                return;

                            // Opens the content panel before the checks on count and file type.
                            Menu.IsContentChecked = true;

                            var droppedFilesPath = p as string[];
                            if (!FileHelper.IsFileUploadCountValid(droppedFilesPath.Length))
                                return;
                            // Keeps only the dropped paths whose extensions are in the configured
                            // list; only those are sent for upload.
                            var supportedFiles = FileHelper.GetSupportedFilePathListForDragDrop(droppedFilesPath,
                                repository.ConfigModel.SupportedFileExtensions,
                                false);
                            meetingModel.RequestUploadFiles(supportedFiles);
                        },
                        p =>
                        {
                            if (!MeetingModel.ParticipantMode.CanUploadFiles)
                                return false;

                            var droppedFilesPath = p as string[];
                            if (droppedFilesPath == null)
                                return false;

                            return FileHelper.CheckFilePathListSupportedForDragDrop(
                                droppedFilesPath,
                                repository.ConfigModel.SupportedFileExtensions,
                                false);
                        }
                    ));

            }
        }


        /// <summary>
        /// Queued on the dispatcher. A large video panel with voice started hides the toolbar
        /// unless the receiver app-share toolbar applies; in that case the large-panel branch shows
        /// the app-share toolbar. Otherwise the selected content decides. A document, a media file
        /// with notes the user may edit, or a media file without notes while bookmarks are enabled
        /// keeps the toolbar. A media file without notes and with bookmarks off hides it.
        /// </summary>
        internal void ResetToolbarViewModel()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LogDebug($"< ========= MeetingVM, ResetToolbarViewModel, InkModel.IsShowToolbar: {InkModel.IsShowToolbar}, repository.IsShowToolbar: {repository.IsShowToolbar}");
                if (InkModel.IsShowToolbar && VoiceControlModel.CurrentVideoPanelSize == VPanelSizeType.Large &&
                    VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted &&
                    !VoiceControlModel.ToDisplayReceiverAppShareToolbar)
                {
                    LogDebug($"< ========= MeetingVM, ResetToolbarViewModel, Hide Toolbar for document");
                    HideToolbar();
                }
                else if (VoiceControlModel.ToDisplayReceiverAppShareToolbar && InkModel.IsShowToolbar
                    && VoiceControlModel.CurrentVideoPanelSize == VPanelSizeType.Large)
                {
                    LogDebug($"< ========= MeetingVM, ResetToolbarViewModel, display receiver side app share note toolbar");
                    VoiceControlModel.ShowAppShareNoteToolbar();
                }
                else
                {
                    if (InkModel.IsShowToolbar == false)
                    {
                        return;
                    }

                    // With the toolbar wanted but no content to attach it to, nothing changes.
                    var currentContentViewModel = GetToolbarContentViewModel();

                    if (currentContentViewModel == null)
                    {
                        return;
                    }

                    MediaFile mediaFile = currentContentViewModel.File as MediaFile;
                    // Example: a media file with notes while CanUpdateNotePageItems is false gives
                    // false here and false in the two checks below. Neither branch runs, so the
                    // toolbar is left as it was.
                    bool isMediaWithNote = mediaFile != null && mediaFile.IsMediaWithNote && InkModel.CanUpdateNotePageItems;
                    bool isNonMediaSelected = !(currentContentViewModel is MediaFileViewModel);
                    bool isMediaWithoutNoteWithBookmark = mediaFile != null && mediaFile.IsMediaWithNote == false &&
                        repository.ConfigModel.EnableBookmark;

                    LogDebug($"< ========= MeetingVM, ResetToolbarViewModel, isMediaWithNote: {isMediaWithNote}," +
                        $" isNonMediaSelected: {isNonMediaSelected}, isMediaWithoutNoteWithBookmark: {isMediaWithoutNoteWithBookmark}");
                    if (isMediaWithNote || isNonMediaSelected || isMediaWithoutNoteWithBookmark)
                    {
                        // 如果顯示 DOCK, 不需要顯示 Sender 的 Toolbar
                        if (repository.ToolbarMode == ToolbarMode.Dock)  
                        {
                            LogDebug($"< ========= MeetingVM, ResetToolbarViewModel, display dock");
                            // In Dock mode the docked toolbar is made visible and given the
                            // current content, whether or not it already had it.
                            ToolbarDockVM.DockedModeVisibility = Visibility.Visible;
                            ToolbarDockVM.ContentViewModel = currentContentViewModel;
                        }
                        else if (repository.ToolbarMode == ToolbarMode.Floating)
                        {
                            // 浮動工具列的話，要把按下的按鈕放在 ToolbarButtonViewModel 上面
                            LogDebug($"< ========= MeetingVM, ResetToolbarViewModel, display floating");
                            // In floating mode the floating window's selected tool is read back
                            // onto the shared button state, as the floating-mode comment says.
                            GetOpenedToolbarWindowSelectedTool(repository, currentContentViewModel);
                        }
                    }
                    else if (mediaFile != null && mediaFile.IsMediaWithNote == false && repository.ConfigModel.EnableBookmark == false)
                    {
                        DebugLogger("ResetToolbarViewModel, InkModel.IsShowToolbar && mediaFileTemp != null && !mediaFileTemp.IsMediaWithNote");
                        HideToolbar();
                    }
                }
            }));
        }

        /// <summary>
        /// A static call, so it closes the external file window even when this instance opened
        /// none.
        /// </summary>
        private void CloseExternalFileWindow()
        {
            ExternalFileViewWindowViewModel.DoCloseExternalFileWindowOpenedFromOngoingMeeting();
        }

        /// <summary>
        /// Queued on the dispatcher. It brings the note layer forward only when exactly one
        /// inactive AppShareNoteLayerView window exists; with zero or several it does nothing.
        /// </summary>
        public void ReActivateAppShareNoteLayer()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 置頂其他已開啟的電子白板視窗
                if (System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().Count(w => w.IsActive == false && w is AppShareNoteLayerView) == 1)
                {
                    AppShareStart.ActivateAppShareNoteLayer();
                }
            }));
        }

        /// <summary>
        /// A change of video panel size can switch between the large-panel and normal branches of
        /// the reset.
        /// </summary>
        private void VoiceControlModel_VideoPanelChangedNotification(object sender, VPanelSizeType panelSize)
        {
            // 重新啟動工具
            LogDebug("VoiceControlModel_VideoPanelChangedNotification");
            ResetToolbarViewModel();
        }

        /// <summary>
        /// The start or stop of application sharing changes ToDisplayReceiverAppShareToolbar, which
        /// the reset reads.
        /// </summary>
        private void VoiceControlModel_IsApplicationSharingNotification(object sender, bool e)
        {
            LogDebug("VoiceControlModel_IsApplicationSharingNotification");
            ResetToolbarViewModel();
        }

        /// <summary>
        /// Applies only when the toolbar target is a MediaFileViewModel; other content returns
        /// without showing or hiding anything. The toolbar shows if it is wanted and either the
        /// media has notes the user may edit or bookmarks are enabled. Otherwise it is hidden.
        /// Example: toolbar off, toDisplayToolbar false, bookmarks on gives false for both checks,
        /// so the toolbar is hidden.
        /// </summary>
        private void ToolbarDisplayForVideo(bool toDisplayToolbar = false)
        {
            var currentContentViewModel = GetToolbarContentViewModel();

            if (currentContentViewModel == null)
            {
                return;
            }

            bool isCurrentContentVideo = false;
            if (currentContentViewModel is MediaFileViewModel)
            {
                isCurrentContentVideo = true;
            }

            if (isCurrentContentVideo == false)
            {
                return;
            }

            MediaFile mediaFile = currentContentViewModel.File as MediaFile;

            // True when the caller forces the check or InkModel already wants the toolbar.
            bool isInkOrToDisplayShowToolbar = toDisplayToolbar == true || InkModel.IsShowToolbar == true;
            bool isMediaWithNote = mediaFile != null && mediaFile.IsMediaWithNote && isInkOrToDisplayShowToolbar && InkModel.CanUpdateNotePageItems;
            // The bookmark check does not need a MediaFile, so enabled bookmarks show the toolbar
            // for any media view model.
            bool isMediaWithBookmark = isInkOrToDisplayShowToolbar && repository.ConfigModel.EnableBookmark == true;

            if (isMediaWithNote || isMediaWithBookmark)
            {
                DebugLogger("ToolbarDisplayForVideo, call ToShowToolbar");
                ToShowToolbar();
            }
            else
            {
                DebugLogger("ToolbarDisplayForVideo,!(InkModel.CanUpdateNotePageItems && mediaFileTemp == null && mediaFileTemp.IsMediaWithNote)");
                HideToolbar();
            }
        }

        /// <summary>
        /// Queued, so it runs after earlier queued show callbacks and can close a toolbar one of
        /// them just opened.
        /// </summary>
        private void HideToolbar()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DebugLogger("HideToolbar");
                HideToolbarWindow();
            }));
        }


        /// <summary>
        /// Turning app share on or off goes through the same toolbar reset as the other voice
        /// events.
        /// </summary>
        private void VoiceControlModel_AppShareOnOffChanged(object sender, VoiceAppShareEventArgs e)
        {
            DebugLogger("VoiceControlModel_AppShareOnOffChanged");
            ResetToolbarViewModel();
        }

        private void DebugLogger(string msg)
        {
        }

        
    }
}
