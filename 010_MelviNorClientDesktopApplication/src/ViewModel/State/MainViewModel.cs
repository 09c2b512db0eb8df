using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using ProtoBuf.Message;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// The main screen of a logged-in user: the schedule, the library (or a file opened from it),
    /// the meeting rooms, the people and contacts lists and the message notices, one of them shown
    /// at a time, with the running meeting laid over them while it is shown. Joining a meeting
    /// asked for by the schedule or the rooms goes through here; so do the files any of them
    /// wants opened in a window of their own.
    /// </summary>
    internal class MainViewModel : AbstractMainViewModel
    {
        private SubViewModel selectedSubViewModel;
        private LibraryContentViewModel libraryContentViewModel;
        private PeopleViewModel peopleViewModel;
        private AcquaintanceViewModel acquaintanceViewModel;
        private MessageNotificationViewModel messageNotificationViewModel;
        private Guid? libraryMenuOfMeeting;
        private RelayCommand surveyCommand;
        private RelayCommand backToLibraryCommand;

        /// <summary>
        /// The screen asks to be left: the user is logged out.
        /// </summary>
        public event EventHandler Closed;

        public MainViewModel(Repository repo, VoiceControlModel voiceControlModel) : base(repo, voiceControlModel)
        {
            ScheduleViewModel = new ScheduleViewModel(repo, this);
            ScheduleViewModel.RequestJoinMeeting += SubViewModel_RequestJoinMeeting;
            ScheduleViewModel.RequestViewContentExternal += SubViewModel_RequestViewContentExternal;
            ScheduleViewModel.AcquaintanceUserListUpdate += ScheduleViewModel_AcquaintanceUserListUpdate;
            ScheduleViewModel.AddParticipantToGroupDone += ScheduleViewModel_AddParticipantToGroupDone;

            LibraryViewModel = new LibraryViewModel(repo);
            LibraryViewModel.RequestViewContent += LibraryViewModel_RequestViewContent;
            LibraryViewModel.RoomsMenu.MultipleMeetingRoomShowMeetingListRequest += RoomsMenu_MultipleMeetingRoomShowMeetingListRequest;
            repo.ExportNotifyMessageViewModel.OpenExportListNotificationEvent += ExportNotifyMessageViewModel_OpenExportListNotificationEvent;

            MeetingRoomViewModel = new MeetingRoomViewModel(repo);
            MeetingRoomViewModel.RequestJoinMeeting += SubViewModel_RequestJoinMeeting;
            MeetingRoomViewModel.RequestViewContentExternal += SubViewModel_RequestViewContentExternal;
            MeetingRoomViewModel.AcquaintanceUserListUpdate += ScheduleViewModel_AcquaintanceUserListUpdate;
            MeetingRoomViewModel.AddParticipantToGroupDone += ScheduleViewModel_AddParticipantToGroupDone;

            ScheduleViewModel.UpdateViewBeforeDisplay();
            SelectedSubViewModel = ScheduleViewModel;
        }

        public ScheduleViewModel ScheduleViewModel { get; private set; }

        public LibraryViewModel LibraryViewModel { get; private set; }

        public MeetingRoomViewModel MeetingRoomViewModel { get; private set; }

        /// <summary>
        /// The file opened from the library in this window; null while none is open.
        /// </summary>
        public LibraryContentViewModel LibraryContentViewModel
        {
            get { return libraryContentViewModel; }
            private set { SetProperty(ref libraryContentViewModel, value); }
        }

        /// <summary>
        /// The screen shown under the meeting; its title becomes the window's.
        /// </summary>
        public SubViewModel SelectedSubViewModel
        {
            get { return selectedSubViewModel; }
            set
            {
                SetProperty(ref selectedSubViewModel, value);
                if (value != null && MeetingVM == null)
                {
                    TitleFormater = App.BigPadAccessor.IsBigPad1 ? "" : DEFALULT_TITLE_FORMATER;
                    Title = value.Title;
                }
            }
        }

        /// <summary>
        /// The survey groups, on the server's page, of the meeting running (or of none).
        /// </summary>
        public ICommand SurveyCommand
        {
            get
            {
                return surveyCommand ?? (surveyCommand = new RelayCommand(async p =>
                {
                    string meetingId = CurrentMeetingVM != null ? CurrentMeetingVM.MeetingModel.MeetingId.ToString() : string.Empty;
                    var surveyGroupVM = new SurveyGroupViewModel(Repository.ApiService, meetingId, false);
                    await DialogManager.ShowMessageAsync(new SurveyGroupDialog(System.Windows.Application.Current.MainWindow as TOWindow, surveyGroupVM));
                }, p => Repository.ConfigModel.EnableSurveyGroup));
            }
        }

        /// <summary>
        /// Closes the file opened from the library and shows the library again.
        /// </summary>
        public ICommand BackToLibraryCommand
        {
            get
            {
                return backToLibraryCommand ?? (backToLibraryCommand = new RelayCommand(async p =>
                {
                    await CloseLibraryContentAsync();
                    SelectedSubViewModel = LibraryViewModel;
                }, p => LibraryContentViewModel != null));
            }
        }

        #region Selection of the screens

        public Task SelectScheduleAsync()
        {
            ScheduleViewModel.UpdateViewBeforeDisplay();
            return SelectAsync(ScheduleViewModel);
        }

        /// <summary>
        /// Shows the library, or the file opened from it if one is.
        /// </summary>
        public Task SelectLibrary()
        {
            return SelectAsync((SubViewModel)LibraryContentViewModel ?? LibraryViewModel);
        }

        public async Task SelectMeetingRoom()
        {
            await SelectAsync(MeetingRoomViewModel);
            MeetingRoomViewModel.OnActive();
        }

        public async Task SelectPeople()
        {
            if (peopleViewModel == null)
            {
                peopleViewModel = new PeopleViewModel(Repository);
            }

            await SelectAsync(peopleViewModel);
            await peopleViewModel.Refresh();
        }

        public async Task SelectAcquaintance()
        {
            if (acquaintanceViewModel == null)
            {
                acquaintanceViewModel = new AcquaintanceViewModel(Repository);
            }

            await SelectAsync(acquaintanceViewModel);
            acquaintanceViewModel.LoadDefaultSelectedUserDirectoryList();
        }

        public async Task SelectNotice()
        {
            if (messageNotificationViewModel == null)
            {
                messageNotificationViewModel = new MessageNotificationViewModel(Repository.ApiService);
            }

            await SelectAsync(messageNotificationViewModel);
            await messageNotificationViewModel.Refresh();
        }

        /// <summary>
        /// The log sending screen is laid over whatever is shown, the meeting included.
        /// </summary>
        public Task SelectSendLog()
        {
            OpenSendLog();
            return Task.FromResult(true);
        }

        /// <summary>
        /// A meeting shown is hidden (it keeps running), and a file opened from the library is
        /// closed unless the library is what is wanted.
        /// </summary>
        private async Task SelectAsync(SubViewModel subViewModel)
        {
            if (MeetingVM != null)
            {
                HideMeeting();
            }

            if (LibraryContentViewModel != null && subViewModel != LibraryContentViewModel)
            {
                await CloseLibraryContentAsync();
            }

            SelectedSubViewModel = subViewModel;
        }

        #endregion

        #region Meeting

        /// <summary>
        /// A meeting is running or being joined: a link may not start another.
        /// </summary>
        public bool IsCurrentlyJoinedToAMeeting()
        {
            return CurrentMeetingVM != null || Repository.IsJoiningMeeting;
        }

        public async void ProtocolHandlerUnableToJoinNotification()
        {
            await DialogManager.ShowMessageAsync(Strings.JoinMeeting_Error_UsingProtocolHandler);
        }

        /// <summary>
        /// The window came to the front: the toolbar of the meeting shown comes back.
        /// </summary>
        public void DisplayToolbarForMeeting()
        {
            if (MeetingVM != null)
            {
                MeetingVM.ResetToolbarViewModel();
            }
        }

        public override void ShowMeeting()
        {
            if (CurrentMeetingVM == null)
            {
                return;
            }

            if (LibraryContentViewModel != null)
            {
                CloseLibraryContentAndForget();
            }

            base.ShowMeeting();
        }

        /// <summary>
        /// Joins the meeting (or room) asked for. The one already running is shown again when
        /// it is the same; another is refused while one runs. The request's Action runs in every
        /// case, so the asker (the schedule's Join button) is enabled again.
        /// </summary>
        private async void SubViewModel_RequestJoinMeeting(object sender, RequestJoinMeetingEventArgs e)
        {
            if (CurrentMeetingVM != null)
            {
                if (CurrentMeetingVM.MeetingModel.MeetingId == e.MeetingId)
                {
                    ShowMeeting();
                    e.Action?.Invoke();
                }
                else
                {
                    await DialogManager.ShowMessageAsync(Strings.JoinStatus_AlreadyJoined);
                    e.Action?.Invoke();
                }
                return;
            }

            if (Repository.IsJoiningMeeting)
            {
                e.Action?.Invoke();
                return;
            }

            if (LibraryContentViewModel != null)
            {
                await CloseLibraryContentAsync();
            }

            CreateAndShowMeeting();
            await MeetingVM.Join(e.MeetingId, e.RoomId, true, e.RoomType);
            e.Action?.Invoke();
        }

        protected override void ViewEditMeeting(Guid meetingId)
        {
            HideMeeting();
            SelectedSubViewModel = ScheduleViewModel;
            ScheduleViewModel.EditAppointment(meetingId);
        }

        protected override void ViewEditRoom(RequestJoinMeetingEventArgs args)
        {
            HideMeeting();
            SelectedSubViewModel = MeetingRoomViewModel;
            MeetingRoomViewModel.EditRoom(args.RoomId ?? args.MeetingId);
        }

        /// <summary>
        /// The documents of the meeting running are shown in the library, under a menu of their
        /// own that goes away when the meeting is shown again or left.
        /// </summary>
        protected override void OpenMeetingInLibrary(ViewMeetingDocumentsInLibrary args)
        {
            HideMeeting();
            SelectedSubViewModel = LibraryViewModel;
            if (args.RoomGuid.HasValue)
            {
                LibraryViewModel.AddRoomMenu(args.RoomGuid.Value);
                libraryMenuOfMeeting = args.RoomGuid.Value;
            }
            else
            {
                LibraryViewModel.AddMeetingMenu(args.MeetingGuid);
                libraryMenuOfMeeting = args.MeetingGuid;
            }
        }

        protected override void RemoveCurrentMeetingMenuInLibrary()
        {
            if (libraryMenuOfMeeting.HasValue)
            {
                LibraryViewModel.RemoveMeetingMenu(libraryMenuOfMeeting.Value);
                libraryMenuOfMeeting = null;
            }
        }

        protected override void OnRequestFileViewExternal(ViewExternalContentInMeeting args)
        {
            var window = new ExternalFileViewWindow();
            var windowVM = new ExternalFileViewWindowViewModel(Repository.WindowStateModel, args, Repository, window);
            ShowExternalFileWindow(window, windowVM, args.ControlRectRequestingView);
        }

        /// <summary>
        /// After a meeting that asks for it, the user is logged out.
        /// </summary>
        protected override void OnLeftMeeting()
        {
            bool logout = CurrentMeetingVM != null && CurrentMeetingVM.LogoutAfterLeave && LocalConfig.IsLogoutAfterLeavedMeeting;
            base.OnLeftMeeting();
            if (SelectedSubViewModel != null)
            {
                TitleFormater = App.BigPadAccessor.IsBigPad1 ? "" : DEFALULT_TITLE_FORMATER;
                Title = SelectedSubViewModel.Title;
            }

            if (logout)
            {
                EventHandlerHelper.RaiseEvent(Closed, this);
            }
        }

        /// <summary>
        /// The connection to a meeting that was joined dropped: it is joined again as the same
        /// client, quietly for BACKGROUND_RECONNECT_TIME tries, then with a dialog the user may
        /// leave the meeting from. A refusal from the server ends the meeting.
        /// </summary>
        protected override void OnDisconnectMeeting(MeetingViewModel meetingViewModel)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                if (meetingViewModel == null)
                {
                    return;
                }

                MeetingModel meetingModel = meetingViewModel.MeetingModel;
                if (meetingModel.MeetingStatus != MeetingStatusType.Joined && meetingModel.MeetingStatus != MeetingStatusType.Started)
                {
                    return;
                }

                if (meetingModel.IsProcessingOnDisconecctMeeting)
                {
                    return;
                }

                meetingModel.IsProcessingOnDisconecctMeeting = true;
                meetingModel.StartReconnect();
                var cancellation = new CancellationTokenSource();
                ProgressDialogController progressController = null;
                string message = null;
                bool joined = false;
                int tries = 0;
                try
                {
                    while (!cancellation.IsCancellationRequested)
                    {
                        Exception exception = null;
                        var status = await meetingModel.JoinMeeting(meetingModel.MeetingId, true, true, meetingModel.OldClientID, ex => exception = ex, meetingModel.RoomType);
                        if (status == JoinStatus.JoinSuccess)
                        {
                            joined = true;
                            break;
                        }

                        if (exception == null)
                        {
                            // The server answered: retrying would not change it.
                            message = meetingModel.JoinMeetingErrorMessage(status);
                            break;
                        }

                        if (exception is InvalidSessionException || exception is AuthorizationException)
                        {
                            message = Strings.JoinStatus_JoinError;
                            break;
                        }

                        tries++;
                        if (tries == BACKGROUND_RECONNECT_TIME && progressController == null)
                        {
                            var settings = new MetroDialogSettings() { NegativeButtonText = Strings.ButtonContent_Leave };
                            progressController = await DialogManager.ShowProgressAsync(Strings.Meeting_ReJoin, Strings.Meeting_ReJoin_WarningForLeave, true,
                                () => cancellation.Cancel(), settings);
                            meetingModel.IsReconnectWithDialog = true;
                        }

                        await Task.Delay(RECONNECT_INTERVAL, cancellation.Token);
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception ex)
                {
                    App.logger.ErrorFormat("MainViewModel, OnDisconnectMeeting: {0}\r\n{1}", ex.Message, ex.StackTrace);
                }
                finally
                {
                    meetingModel.IsProcessingOnDisconecctMeeting = false;
                    meetingModel.IsReconnectWithDialog = false;
                }

                if (progressController != null && progressController.IsOpen)
                {
                    await progressController.CloseAsync();
                }

                if (joined)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    await meetingModel.ShowDoCloseMeetingMessage(message);
                }

                await meetingModel.LeaveMeeting();
            }));
        }

        #endregion

        #region Files

        private async void LibraryViewModel_RequestViewContent(object sender, ViewContentArgs args)
        {
            if (args.IsForExternalView)
            {
                OpenExternalFileView(args);
                return;
            }

            if (LibraryContentViewModel != null)
            {
                await CloseLibraryContentAsync();
            }

            var contentVM = new LibraryContentViewModel(Repository, args, ((App)System.Windows.Application.Current).DialogPerWindowManager, false);
            contentVM.Closed += LibraryContentViewModel_Closed;
            LibraryContentViewModel = contentVM;
            SelectedSubViewModel = contentVM;
        }

        /// <summary>
        /// The export notice's link shows the library's list of exports.
        /// </summary>
        private async void ExportNotifyMessageViewModel_OpenExportListNotificationEvent(object sender, EventArgs e)
        {
            await SelectAsync(LibraryViewModel);
            LibraryViewModel.SelectedMenu = LibraryViewModel.ExportMenu;
        }

        /// <summary>
        /// The meetings of a room of several meetings, asked for from the library's room list, are
        /// listed in the room's detail on the meeting room screen.
        /// </summary>
        private async void RoomsMenu_MultipleMeetingRoomShowMeetingListRequest(object sender, Model.Data.MeetingRoom room)
        {
            await SelectAsync(MeetingRoomViewModel);
            MeetingRoomViewModel.EditRoom(room.MeetingRoomId);
        }

        private void SubViewModel_RequestViewContentExternal(object sender, ViewContentArgs args)
        {
            OpenExternalFileView(args);
        }

        private void LibraryContentViewModel_Closed(object sender, EventArgs e)
        {
            var contentVM = (LibraryContentViewModel)sender;
            contentVM.Closed -= LibraryContentViewModel_Closed;
            if (LibraryContentViewModel != contentVM)
            {
                return;
            }

            LibraryContentViewModel = null;
            if (SelectedSubViewModel == contentVM)
            {
                SelectedSubViewModel = LibraryViewModel;
            }
        }

        private async Task CloseLibraryContentAsync()
        {
            var contentVM = LibraryContentViewModel;
            if (contentVM == null)
            {
                return;
            }

            LibraryContentViewModel = null;
            contentVM.Closed -= LibraryContentViewModel_Closed;
            await contentVM.SaveNotes();
            await contentVM.CloseAsync();
        }

        private async void CloseLibraryContentAndForget()
        {
            try
            {
                await CloseLibraryContentAsync();
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("MainViewModel, closing the library file: {0}", ex.Message);
            }
        }

        /// <summary>
        /// A file in a window of its own; the window already showing it is brought forward
        /// instead.
        /// </summary>
        private void OpenExternalFileView(ViewContentArgs args)
        {
            Guid? source = ParseGuid(args.SourceMeetingRoom) ?? ParseGuid(args.SourceMeeting);
            if (ExternalFileViewWindowViewModel.DoCheckIfFileIsInExternalView(args.File, source))
            {
                return;
            }

            args.IsForExternalView = true;
            var window = new ExternalFileViewWindow();
            var windowVM = new ExternalFileViewWindowViewModel(Repository.WindowStateModel, args, Repository, window);
            ShowExternalFileWindow(window, windowVM, args.ControlRectRequestingView);
        }

        /// <summary>
        /// The window is put beside the control that asked for it, when one did; closing it closes
        /// its view model.
        /// </summary>
        private static void ShowExternalFileWindow(ExternalFileViewWindow window, ExternalFileViewWindowViewModel windowVM, Rect controlRectRequestingView)
        {
            window.DataContext = windowVM;
            window.Closed += (s, e) => windowVM.Close();
            if (!controlRectRequestingView.IsEmpty && controlRectRequestingView.Width > 0)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Loaded += (s, e) =>
                {
                    var winRect = new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
                    Point position = window.GetPositionWithinCurrentScreen(winRect, controlRectRequestingView, ExternalWindowDisplayPosition.Right);
                    window.Left = position.X;
                    window.Top = position.Y;
                };
            }

            window.Show();
        }

        private static Guid? ParseGuid(string value)
        {
            Guid guid;
            return Guid.TryParse(value, out guid) ? guid : (Guid?)null;
        }

        #endregion

        #region Lists of people

        private void ScheduleViewModel_AcquaintanceUserListUpdate(object sender, EventArgs e)
        {
            if (acquaintanceViewModel != null)
            {
                acquaintanceViewModel.LoadDefaultSelectedUserDirectoryList();
            }
        }

        private async void ScheduleViewModel_AddParticipantToGroupDone(object sender, GroupViewModel e)
        {
            if (peopleViewModel != null)
            {
                await peopleViewModel.ReloadGroups();
            }
        }

        #endregion

        #region Closing

        /// <summary>
        /// Asks the running meeting, then an appointment or room being edited, whether the window
        /// may close; false stops the close, null means nothing had to be asked. The files opened
        /// are closed.
        /// </summary>
        public async Task<bool?> OnClosing()
        {
            bool? result = null;
            if (CurrentMeetingVM != null)
            {
                if (MeetingVM == null)
                {
                    ShowMeeting();
                }

                result = await CurrentMeetingVM.OnClosing();
                if (result == false)
                {
                    return false;
                }
            }

            bool? scheduleResult = await ScheduleViewModel.OnClosing(true);
            if (scheduleResult == false)
            {
                return false;
            }

            bool? roomResult = await MeetingRoomViewModel.OnClosing(true);
            if (roomResult == false)
            {
                return false;
            }

            await CloseLibraryContentAsync();
            ExternalFileViewWindowViewModel.DoCloseAllExternalFileWindow();
            return result ?? scheduleResult ?? roomResult;
        }

        /// <summary>
        /// An update is about to be installed: the same questions as on closing.
        /// </summary>
        public Task<bool?> TryCloseCurrentScreenOnUpdate()
        {
            return OnClosing();
        }

        protected override void OnDispose()
        {
            ScheduleViewModel.RequestJoinMeeting -= SubViewModel_RequestJoinMeeting;
            ScheduleViewModel.RequestViewContentExternal -= SubViewModel_RequestViewContentExternal;
            ScheduleViewModel.AcquaintanceUserListUpdate -= ScheduleViewModel_AcquaintanceUserListUpdate;
            ScheduleViewModel.AddParticipantToGroupDone -= ScheduleViewModel_AddParticipantToGroupDone;
            LibraryViewModel.RequestViewContent -= LibraryViewModel_RequestViewContent;
            LibraryViewModel.RoomsMenu.MultipleMeetingRoomShowMeetingListRequest -= RoomsMenu_MultipleMeetingRoomShowMeetingListRequest;
            Repository.ExportNotifyMessageViewModel.OpenExportListNotificationEvent -= ExportNotifyMessageViewModel_OpenExportListNotificationEvent;
            MeetingRoomViewModel.RequestJoinMeeting -= SubViewModel_RequestJoinMeeting;
            MeetingRoomViewModel.RequestViewContentExternal -= SubViewModel_RequestViewContentExternal;
            MeetingRoomViewModel.AcquaintanceUserListUpdate -= ScheduleViewModel_AcquaintanceUserListUpdate;
            MeetingRoomViewModel.AddParticipantToGroupDone -= ScheduleViewModel_AddParticipantToGroupDone;
            tryCloseSendLogView();

            ScheduleViewModel.Dispose();
            LibraryViewModel.Dispose();
            MeetingRoomViewModel.Dispose();
            if (peopleViewModel != null)
            {
                peopleViewModel.Dispose();
            }

            if (acquaintanceViewModel != null)
            {
                acquaintanceViewModel.Dispose();
            }

            if (messageNotificationViewModel != null)
            {
                messageNotificationViewModel.Dispose();
            }

            base.OnDispose();
        }

        #endregion
    }
}
