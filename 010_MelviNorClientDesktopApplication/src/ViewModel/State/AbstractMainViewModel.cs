/*
 * Tracks the main window's meeting through two references: CurrentMeetingVM is the meeting that
 * exists, and MeetingVM is the one on screen, so a meeting can be hidden and shown again without
 * being closed. CreateAndShowMeeting builds a meeting view model, subscribes to its events and
 * shows it. Those events are passed to protected virtual hooks, which are empty here so subclasses
 * can fill them. When the meeting raises Closed, its handlers are removed, it is closed
 * asynchronously, and both references are cleared. Assigning MeetingVM moves the title and menu
 * handlers and recomputes the menu, overlay and background flags.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    class AbstractMainViewModel : BaseMainViewModel
    {
        protected const int RECONNECT_INTERVAL = 1000; // unit: ms

        protected const int BACKGROUND_RECONNECT_TIME = 30;

        private MeetingViewModel currentMeetingVM;
        /// <summary>
        /// The setter copies the meeting model into Repository.MeetingModel, or null when cleared.
        /// It then asks WPF to re-query CanExecute, so commands that depend on an existing meeting
        /// update at once.
        /// </summary>
        protected MeetingViewModel CurrentMeetingVM
        {
            get
            {
                return currentMeetingVM;
            }
            set
            {
                currentMeetingVM = value;
                Repository.MeetingModel = value?.MeetingModel;
                CommandManager.InvalidateRequerySuggested();
            }
        }
        
        /// <summary>
        /// Indicates whether the menu view is displayed
        /// </summary>
        public virtual bool IsOverlayed
        {
            get
            {
                return MeetingVM != null;
            }
        }

        private MeetingViewModel meetingVM;
        /// <summary>
        /// Indicates what to show when IsOverlayed == true. 
        /// Assigned when enter meeting, and reset to null when pressing addition button.
        /// </summary>
        public MeetingViewModel MeetingVM
        {
            get { return meetingVM; }
            // Handlers are removed from the old instance before it is replaced, so a hidden
            // meeting no longer drives the window title or menu visibility. Clearing the value
            // forces the main menu visible. IsOverlayed and IsMeetingBackground are computed from
            // this field, so their notifications are raised here.
            protected set
            {
                if (meetingVM != null)
                {
                    meetingVM.TitleChanged -= MeetingVM_TitleChanged;
                    MeetingVM.Menu.PropertyChanged -= Menu_PropertyChanged;
                }

                meetingVM = value;
                OnPropertyChanged(nameof(MeetingVM));

                if (meetingVM != null)
                {
                    MeetingVM.TitleChanged += MeetingVM_TitleChanged;
                    MeetingVM.Menu.PropertyChanged += Menu_PropertyChanged;
                    UpdateMeetingTitle(MeetingVM);
                    //Meetingoverlap, set true if the menu view is opened, else set false.
                    UpdateIsMainMenuVisible();
                }
                else
                {
                    IsMainMenuVisible = true;
                }

                OnPropertyChanged(nameof(IsOverlayed));
                OnPropertyChanged(nameof(IsMeetingBackground));
            }
        }

        private SendLogViewModel sendLogViewModel;
        public SendLogViewModel SendLogViewModel
        {
            get { return sendLogViewModel; }
            set { SetProperty(ref sendLogViewModel, value); }
        }

        /// <summary>
        /// The checks run in priority order: an explicit argument wins, then the meeting menu's
        /// IsShow, then NoMenuMode, then false. Without an argument MeetingVM must be non-null,
        /// because its Menu is read. Example: with no argument, IsShow false and NoMenuMode true,
        /// the third branch gives false.
        /// </summary>
        internal void UpdateIsMainMenuVisible(bool? libraryDocumentMenuIsShow = null)
        {
            if (libraryDocumentMenuIsShow != null)
            {
                IsMainMenuVisible = (bool)libraryDocumentMenuIsShow;
            }
            else if (MeetingVM.Menu.MenuStateViewModel.IsShow == true)
            {
                IsMainMenuVisible = true;
            }
            else if (Repository.LocalConfig.NoMenuMode == true)
            {
                IsMainMenuVisible = !Repository.LocalConfig.NoMenuMode;
            }
            else
            {
                IsMainMenuVisible = false;
            }
        }

        private void Menu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replacement of MenuStateViewModel changes visibility; other menu property
            // changes are ignored.
            if (e.PropertyName == nameof(MenuViewModel.MenuStateViewModel))
            {
                UpdateIsMainMenuVisible();
            }
        }

        /// <summary>
        /// Runs on every non-null MeetingVM assignment and on every TitleChanged from the shown
        /// meeting, so the window title follows the meeting.
        /// </summary>
        private void UpdateMeetingTitle(MeetingViewModel meetingVM)
        {
            Title = meetingVM.Title;

            // BigPad1 is special as it has a floating menu to fake the MainWindow
            if (App.BigPadAccessor.IsBigPad1)
            {
                TitleFormater = "";
            }
            else
            {
                TitleFormater = DEFALULT_TITLE_FORMATER;
            }
        }

        private void MeetingVM_TitleChanged(object sender, String e)
        {
            UpdateMeetingTitle(sender as MeetingViewModel);
        }

        /// <summary>
        /// Determines if the window is in background (e.g. one is trying to join a meeting but it's not shown yet)
        /// </summary>
        public bool IsMeetingBackground
        {
            get
            {
                // This is true while the repository reports a join in progress and no meeting is
                // on screen, for example during a join before ShowMeeting runs.
                return Repository.IsJoiningMeeting && MeetingVM == null;
            }
        }

        /// <summary>
        /// Gets the repository shared by all the forms
        /// </summary>
        public Repository Repository { get; private set; }

        /// <summary>
        /// Gets the local configuration
        /// </summary>
        public LocalConfig LocalConfig
        {
            get { return Repository.LocalConfig; }
        }

        public bool IsCurrentMeetingVMNotNull
        {
            get { return CurrentMeetingVM != null; }
        }

        protected VoiceControlModel voiceControlModel;

        public AbstractMainViewModel(Repository repository, VoiceControlModel voiceControlModel)
        {
            Repository = repository;
            this.voiceControlModel = voiceControlModel;
            // The crash-log sender shares the same repository instance as the rest of the view
            // model.
            AutoCrashLogSendModel = new AutoSendCrashLogModel(repository);
        }

        /// <summary>
        /// Every handler attached here is detached in LeaveMeetingAsync, so the two lists must be
        /// kept in step when an event is added.
        /// </summary>
        private MeetingViewModel CreateMeetingViewModel()
        {
            var meetingVM = new MeetingViewModel(Repository, voiceControlModel);
            meetingVM.Disconnected += MeetingVM_Disconnected;
            meetingVM.Closed += MeetingVM_Left;
            meetingVM.RequestExternalView += meetingVM_RequestExternalView;
            meetingVM.OpenLibraryOfCurrentConference += MeetingVM_OpenLibraryOfCurrentConference;
            meetingVM.ViewEditMeetingEvent += MeetingVM_ViewEditMeetingEvent;
            meetingVM.ViewEditRoomEvent += MeetingVM_ViewEditRoomEvent;
            return meetingVM;
        }

        private void MeetingVM_ViewEditRoomEvent(object sender, RequestJoinMeetingEventArgs args)
        {
            ViewEditRoom(args);
        }

        /// <summary>
        /// This hook and the similar ones below do nothing here; they only turn meeting events into
        /// overridable calls.
        /// </summary>
        protected virtual void ViewEditRoom(RequestJoinMeetingEventArgs args) { }

        private void MeetingVM_ViewEditMeetingEvent(object sender, Guid meetingId)
        {
            ViewEditMeeting(meetingId);
        }

        protected virtual void ViewEditMeeting(Guid meetingId) { }

        private void MeetingVM_OpenLibraryOfCurrentConference(object sender, ViewMeetingDocumentsInLibrary e)
        {
            OpenMeetingInLibrary(e);
        }

        protected virtual void OpenMeetingInLibrary(ViewMeetingDocumentsInLibrary args) { }

        private void meetingVM_RequestExternalView(object sender, ViewExternalContentInMeeting e)
        {
            OnRequestFileViewExternal(e);
        }

        protected virtual void OnRequestFileViewExternal(ViewExternalContentInMeeting args) { }

        private void MeetingVM_Disconnected(object sender, EventArgs e)
        {
            OnDisconnectMeeting(sender as MeetingViewModel);
        }

        protected virtual void OnDisconnectMeeting(MeetingViewModel meetingVM) { }

        void MeetingVM_Left(object sender, EventArgs e)
        {
            // Leaving is started without being awaited. The execution-state reset is queued on the
            // UI dispatcher and passes ES_CONTINUOUS alone.
            LeaveMeetingAsync();

            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                KernelWrapper.SetThreadExecutionState(ExecutionState.ES_CONTINUOUS);
            }));
        }

        /// <summary>
        /// Handlers are removed before CloseAsync, so a second Closed or Disconnected from this
        /// meeting during shutdown is not handled. CurrentMeetingVM must still be set when this
        /// runs. Because the method is async void, an exception from CloseAsync does not reach
        /// MeetingVM_Left. The chained assignment clears CurrentMeetingVM first and then MeetingVM.
        /// </summary>
        async void LeaveMeetingAsync()
        {
            CurrentMeetingVM.Closed -= MeetingVM_Left;
            CurrentMeetingVM.Disconnected -= MeetingVM_Disconnected;
            CurrentMeetingVM.RequestExternalView -= meetingVM_RequestExternalView;
            CurrentMeetingVM.OpenLibraryOfCurrentConference -= MeetingVM_OpenLibraryOfCurrentConference;
            CurrentMeetingVM.ViewEditMeetingEvent -= MeetingVM_ViewEditMeetingEvent;
            CurrentMeetingVM.ViewEditRoomEvent-= MeetingVM_ViewEditRoomEvent;

            await CurrentMeetingVM.CloseAsync();

            OnLeftMeeting();

            MeetingVM = CurrentMeetingVM = null;
        }

        protected virtual void OnLeftMeeting()
        {
            // Overrides should call the base method to keep this library cleanup.
            RemoveCurrentMeetingMenuInLibrary();
        }

        protected virtual void RemoveCurrentMeetingMenuInLibrary()
        {
        }

        /// <summary>
        /// Shows MeetingVM
        /// </summary>
        public virtual void ShowMeeting()
        {
            MeetingVM = CurrentMeetingVM;
            MeetingVM.ResetToolbarViewModel();
            RemoveCurrentMeetingMenuInLibrary();
            voiceControlModel.IsMeetingHiden = false;

            CaptureWPFControlModel.Instance.MeetingReShown();
        }

        protected void CreateAndShowMeeting()
        {
            ShowMeeting(CreateMeetingViewModel());
        }

        /// <summary>
        /// Used only for a newly created meeting, so the toolbar reset and capture notification
        /// done by the public overload are skipped.
        /// </summary>
        void ShowMeeting(MeetingViewModel meetingVM)
        {
            MeetingVM = CurrentMeetingVM = meetingVM;
            voiceControlModel.IsMeetingHiden = false;
        }

        /// <summary>
        /// Hides MeetingVM
        /// </summary>
        public void HideMeeting()
        {
            // Only the displayed reference is cleared. CurrentMeetingVM stays set, so the meeting
            // keeps running while IsOverlayed becomes false.
            if (MeetingVM != null)
            {
                MeetingVM.ParticipantList.CloseParticipantListWindow();
            }

            MeetingVM = null;
            voiceControlModel.IsMeetingHiden = true;
        }

        /// <summary>
        /// Closes the volume slider when the floating window is closed (normally closed through alt+tab)
        /// </summary>
        public void CloseVolumeSliderPopup()
        {
            if (CloseVolumeSliderEvent != null)
            {
                EventHandlerHelper.RaiseEvent(CloseVolumeSliderEvent, this);
            }
        }

        public void ReactivateAppShareNoteLayer()
        {
            // This reaches the current meeting even when it is hidden, because it uses
            // CurrentMeetingVM rather than MeetingVM.
            if (CurrentMeetingVM != null)
            {
                CurrentMeetingVM.ReActivateAppShareNoteLayer();
            }
        }

        /// <summary>
        /// This is a public delegate field rather than an event, so any holder can assign it or
        /// replace it outright.
        /// </summary>
        public EventHandler CloseVolumeSliderEvent;

        /// <summary>
        /// 打开发送日志界面
        /// </summary>
        public void OpenSendLog()
        {
            // Any open send-log view model is disposed first, so at most one exists at a time.
            tryCloseSendLogView();
            SendLogViewModel = new SendLogViewModel(Repository);
            SendLogViewModel.Closed += SendLogViewModel_Closed;
        }
        /// <summary>
        /// 尝试关闭当前打开的日志记录界面
        /// </summary>
        public void tryCloseSendLogView()
        {
            // Does nothing when none is open. The handler is detached before Dispose so that a
            // Closed raised during disposal does not re-enter this method.
            if (SendLogViewModel != null)
            {
                SendLogViewModel.Closed -= SendLogViewModel_Closed;
                SendLogViewModel.Dispose();
                SendLogViewModel = null;
            }
        }
        private void SendLogViewModel_Closed(object sender, EventArgs e)
        {
            tryCloseSendLogView();
        }
    }
}
