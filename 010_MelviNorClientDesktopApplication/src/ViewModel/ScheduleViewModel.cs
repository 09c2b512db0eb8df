/*
 * Drives the schedule view: the appointment list, the commands that create, view and join
 * meetings, and at most one appointment detail session at a time. Every create and edit path
 * builds an AppointmentDetailViewModel, wires its events and publishes it as AppointmentEditVM.
 * Closing the session unwires it, disposes it and clears AppointmentEditVM. Joining is not done
 * here: JoinMeeting raises RequestJoinMeeting, and the subscriber does the work. Button visibility
 * follows the user's profile and is recomputed after each relogin. When a joined meeting's
 * organizer comes back without a name, the user can add that organizer to the acquaintance
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class ScheduleViewModel : SubViewModel
    {
        /// <summary>
        /// Raised only by JoinMeeting; whoever subscribes performs the actual join.
        /// </summary>
        public event EventHandler<RequestJoinMeetingEventArgs> RequestJoinMeeting;

        private bool isExecuting = false;
        public bool IsExecuting
        {
            get { return isExecuting; }
            set
            {
                // The change is raised only when the value really changes.
                if (isExecuting != value)
                {
                    isExecuting = value;
                    OnPropertyChanged("IsExecuting");
                }
            }
        }

        public bool IsVisibleCreateMeeting
        {
            get
            {
                return isVisibleCreateMeeting;
            }
            set
            {
                isVisibleCreateMeeting = value;
                OnPropertyChanged("IsVisibleCreateMeeting");
                // Asks WPF to re-run every command's CanExecute, so buttons update to the new
                // state.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool IsVisibleInstantMeeting
        {
            get
            {
                return isVisibleInstantMeeting;
            }
            set
            {
                isVisibleInstantMeeting = value;
                OnPropertyChanged("IsVisibleInstantMeeting");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool IsVisibleLibraryMiniMenu
        {
            get
            {
                return isVisibleLibraryMiniMenu;
            }

            set
            {
                isVisibleLibraryMiniMenu = value;
                OnPropertyChanged("IsVisibleLibraryMiniMenu");
            }
        }

        private readonly MainViewModel mainViewModel;

        /// <summary>
        /// Set while an instant meeting is being created, so CanExecute blocks a second click until
        /// creation ends.
        /// </summary>
        private bool isCreatingInstantMeeting = false;


        private RelayCommand _InstantMeetingCommand = null;

        public ICommand InstantMeetingCommand
        {
            get
            {
                if (_InstantMeetingCommand == null)
                {
                    // The flag is cleared in finally, so the button is re-enabled even if showing
                    // the error dialog throws.
                    _InstantMeetingCommand = new RelayCommand(async (p) =>
                    {
                        this.isCreatingInstantMeeting = true;
                        try
                        {
                            await CreateInstantMeeting();
                        }
                        finally
                        {
                            this.isCreatingInstantMeeting = false;
                        }
                    }, (p) =>
                    {
                        // Enabled only when no instant meeting is being created, the user is not
                        // limited and the repository is not already joining a meeting.
                        return this.isCreatingInstantMeeting == false
                        && IsLimitedUser() == false
                        && repository.IsJoiningMeeting == false;
                    });
                }
                return _InstantMeetingCommand;
            }
        }

        private RelayCommand _CreateMeetingCommand = null;

        public ICommand CreateMeetingCommand
        {
            get
            {
                if (_CreateMeetingCommand == null)
                {
                    _CreateMeetingCommand = new RelayCommand((p) =>
                    {
                        // The parameter is expected to be an object array of [wrapper element,
                        // target visual]; the origin taken from them positions the detail window.
                        object[] selfAndTarget = p as object[];

                        FrameworkElement selfWrapper = selfAndTarget[0] as FrameworkElement;
                        Visual target = selfAndTarget[1] as Visual;
                        MeetingDetailOrigin = GetOrigin(selfWrapper, target, 0, 0);

                        CreateAppointment();
                    }, (p) =>
                    {
                        if (IsLimitedUser())
                            return false;
                        return true;
                    });
                }
                return _CreateMeetingCommand;
            }
        }

        private Rect? meetingDetailOrigin = null;
        /// <summary>
        /// 会议详情窗口的原点位置。
        /// </summary>
        public Rect? MeetingDetailOrigin
        {
            get { return this.meetingDetailOrigin; }
            private set { SetProperty<Rect?>(ref this.meetingDetailOrigin, value, "MeetingDetailOrigin"); }
        }

        private Rect? joinMeetingOrigin = null;
        /// <summary>
        /// 加入会议时，提示窗口的坐标原点
        /// </summary>
        public Rect? JoinMeetingOrigin
        {
            get { return this.joinMeetingOrigin; }
            private set { SetProperty<Rect?>(ref this.joinMeetingOrigin, value, "JoinMeetingOrigin"); }
        }

        /// <summary>
        /// Either the local config flag or the server config flag is enough to allow multiple
        /// creation.
        /// </summary>
        public bool IsMultipleMeetingCreateAllowed
            => this.repository.LocalConfig.EnableMultipleCreateMeeting || Repository.ConfigModel.IsBulkMeetingScheduleAllowed;

        private RelayCommand _RefreshMeetingCommand = null;
        public ICommand RefreshMeetingCommand
        {
            get
            {
                if (_RefreshMeetingCommand == null)
                {
                    _RefreshMeetingCommand = new RelayCommand((p) =>
                    {
                        AppointmentListViewModel.Refresh();
                    });
                }
                return _RefreshMeetingCommand;
            }
        }

        private ICommand viewAppointmentCommand;

        public ICommand ViewAppointmentCommand
        {
            get
            {
                return viewAppointmentCommand ?? (viewAppointmentCommand = new RelayCommand((p) =>
                {
                    // Parameter layout is [Appointment, wrapper element, target visual]; the cast
                    // to Appointment throws if the first item is something else.
                    object[] parameters = p as object[];
                    var appointment = (Appointment)parameters[0];
                    FrameworkElement selfWrapper = parameters[1] as FrameworkElement;
                    Visual target = parameters[2] as Visual;
                    this.MeetingDetailOrigin = GetOrigin(selfWrapper, target, 0, 0);
                    EditAppointment(appointment);
                }));
            }
        }

        private bool isTryingJoinMeeting = false;
        /// <summary>
        /// 是否正在获取会议状态
        /// </summary>
        public bool IsTryingJoinMeeting
        {
            get { return this.isTryingJoinMeeting; }
            set
            {
                if (this.isTryingJoinMeeting != value)
                {
                    this.isTryingJoinMeeting = value;
                    OnPropertyChanged(nameof(IsTryingJoinMeeting));
                }
            }
        }

        private ICommand joinMeetingCommand;

        public ICommand JoinMeetingCommand
        {
            get
            {
                return joinMeetingCommand ?? (joinMeetingCommand = new RelayCommand(async (p) =>
                {
                    // The flag is set before the lookup so that CanExecute disables the command.
                    // It is cleared here only when the lookup fails. On success it stays true
                    // until the join subscriber calls TurnOffIsTryingJoinMeeting.
                    IsTryingJoinMeeting = true;
                    object[] parameters = p as object[];
                    var appointment = (Appointment)parameters[0];
                    FrameworkElement selfWrapper = parameters[1] as FrameworkElement;
                    Visual target = parameters[2] as Visual;
                    this.JoinMeetingOrigin = GetOrigin(selfWrapper, target, 0, 0);
                    if (await TryJoinMeeting(appointment) == false)
                    {
                        IsTryingJoinMeeting = false;
                    }
                },
                (p) =>
                {
                    // Blocks a new join while the repository is joining or a lookup is still
                    // running.
                    return this.Repository.IsJoiningMeeting == false && IsTryingJoinMeeting == false;
                }
               ));
            }
        }

        private RelayCommand multipleMeetingCreateCommand;

        public ICommand MultipleMeetingCreateCommand
        {
            get
            {
                return multipleMeetingCreateCommand ?? (multipleMeetingCreateCommand = new RelayCommand((p) =>
                {
                    // Same parameter layout as CreateMeetingCommand: [wrapper element, target
                    // visual].
                    object[] selfAndTarget = p as object[];

                    FrameworkElement selfWrapper = selfAndTarget[0] as FrameworkElement;
                    Visual target = selfAndTarget[1] as Visual;
                    this.MeetingDetailOrigin = GetOrigin(selfWrapper, target, 0, 0);

                    MultipleCreateAppointment();

                }, (p) =>
                {
                    if (IsLimitedUser())
                        return false;
                    return true;
                }));
            }
        }

        /// <summary>
        /// 当appointmentEditVM不为空时，说明正用户正在会议编辑过程中，点击的会议与当前会议不一致时，
        /// 需要询问用户是否切换当前编辑会议。
        /// </summary>
        /// <param name="appointment"></param>
        /// <returns></returns>
        public async Task<bool> TryCreateAppointment(Appointment appointment)
        {
            // With no open edit session doCancel stays true, so the new appointment opens at once.
            // The method returns true whether or not the user agreed to switch.
            bool doCancel = true;
            if (AppointmentEditVM != null)
            {
                doCancel = await AppointmentEditVM.DoCancel();
            }
            // 确定切换窗口时
            if (doCancel)
            {
                CreateAppointment(appointment);
            }

            return true;
        }
        /// <summary>
        /// 创建并进入即时会议
        /// </summary>
        /// <returns></returns>
        private async Task CreateInstantMeeting()
        {
            // Instant meetings are built from the current config and profile, with mail
            // notifications off, the informal type and a fixed title.
            Appointment newAppointment = Appointment.CreateNew(
                repository.ConfigModel, repository.ProfileModel.UserProfile);

            Exception creatingError = null;
            newAppointment.SendNotification = MailNotificationType.No;
            newAppointment.MeetingTitle = Strings.InstantMeetingText;
            newAppointment.MeetingType = MeetingType.Informal;
            try
            {
                await newAppointment.Create(repository.ApiService);
            }
            catch (Exception ex)
            {
                // The error is kept and reported after the try, so the dialog shows instead of the
                // join.
                creatingError = ex;
            }
            if (creatingError != null)
            {
                await TOErrorDialog.ShowError(this.Title, creatingError);
            }
            else
            {
                // The new meeting is joined by its server id, and the list is refreshed so that
                // the meeting appears in it.
                JoinMeeting(newAppointment.MeetingId);

                AppointmentListViewModel.Refresh();
            }
        }

        /// <summary>
        /// Passed as the join callback so that IsTryingJoinMeeting clears only when the join
        /// handler finishes.
        /// </summary>
        private void TurnOffIsTryingJoinMeeting()
        {
            IsTryingJoinMeeting = false;
        }


        private readonly Repository repository;
        public Repository Repository { get { return this.repository; } }

        public AppointmentListViewModel AppointmentListViewModel { get; private set; }

        private bool isVisibleCreateMeeting = true;
        private bool isVisibleInstantMeeting = true;
        private bool isVisibleLibraryMiniMenu = true;
        /// <summary>
        /// Null when no appointment is being created or edited; NeedsClosingConfirmation and
        /// OnClosing depend on this.
        /// </summary>
        private AppointmentDetailViewModel appointmentEditVM;
        public AppointmentDetailViewModel AppointmentEditVM
        {
            get
            {
                return appointmentEditVM;
            }

            private set
            {
                SetProperty(ref appointmentEditVM, value, "AppointmentEditVM");
            }
        }


        public ScheduleViewModel(Repository repo, MainViewModel mainViewModel)
        {
            this.Title = Strings.MeetingView_DisplayName;
            this.repository = repo;
            // A relogin can change the profile, so button visibility is recomputed then.
            this.repository.ReloginEvent += Repository_ReloginEvent;
            this.mainViewModel = mainViewModel;
            // The list holds up to 500 entries.
            AppointmentListViewModel = new AppointmentListViewModel(repo, 500);

            // Must run after repository is assigned, because IsLimitedUser and the config check
            // read it.
            UpdateViewBeforeDisplay();
        }

        /// <summary>
        /// Every create and edit path ends here. Handlers are attached before the view model is
        /// published, and AppointmentEditVM_Closed removes them again.
        /// </summary>
        private void CreateAppointment(AppointmentDetailViewModel appointmentVM)
        {
            AddHandlers(appointmentVM);
            AppointmentEditVM = appointmentVM;
        }

        private void CreateAppointment(Appointment appointment)
        {
            var appointmentEditVM = AppointmentDetailViewModel.CreateNew(repository, appointment);
            CreateAppointment(appointmentEditVM);
        }

        private void CreateAppointment()
        {
            // false marks single-meeting creation; MultipleCreateAppointment passes true.
            var appointmentEditVM = AppointmentDetailViewModel.CreateNew(repository, null, false);
            CreateAppointment(appointmentEditVM);
        }

        /// <param name="id">The MeetingId of the appointment.</param>
        public void EditAppointment(Guid id)
        {
            // Public entry point that opens an appointment by its MeetingId, without an
            // Appointment object.
            var appointmentEditVM = AppointmentDetailViewModel.CreateEdit(repository, id);
            CreateAppointment(appointmentEditVM);
        }

        private void EditAppointment(Appointment appointment)
        {
            var appointmentEditVM = AppointmentDetailViewModel.CreateEdit(repository, appointment);
            CreateAppointment(appointmentEditVM);
        }

        public void MultipleCreateAppointment()
        {
            var appointmentEditVM = AppointmentDetailViewModel.CreateNew(repository, null, true); //多会议新建
            CreateAppointment(appointmentEditVM);
        }

        /// <summary>
        /// 尝试搜索服务器上的会议，成功则告知进入会议，否则只提示无会议
        /// </summary>
        /// <returns></returns>
        private async Task<bool> TryJoinMeeting(Appointment appointment)
        {
            Exception error = null;
            bool notFound = false;
            // A copy of the organizer is taken before LoadDetail, so the names before and after
            // the reload can be compared.
            Participant organizerInfoBeforeUpdate = appointment.Organizer.Clone() as Participant;

            try
            {
                //只获取记录信息
                await appointment.LoadDetail(Repository.ApiService, false, Repository.TagsList);
            }
            catch (InvalidIDException)
            {
                //会议未找到
                notFound = true;
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (notFound)
            {
                // The meeting no longer exists on the server: the user is told, its stale entry is
                // removed from the list, and false lets the command clear IsTryingJoinMeeting.
                await DialogManager.ShowMessageAsync(Strings.MeetingDetailNotFoundDialogText);
                AppointmentListViewModel.appointmentCollection.Remove(a => a.Appointment.MeetingId == appointment.MeetingId);
                return false;
            }
            if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.Dialog_MeetingStatus, error);
                return false;
            }

            Participant organizerInfoAfterUpdate = appointment.Organizer;
            // May ask to add the organizer to the acquaintances before the join request goes out.
            await this.AddOrganizerToAcquaintance(organizerInfoBeforeUpdate, organizerInfoAfterUpdate);

            // Returns true while IsTryingJoinMeeting is still set; the callback clears it later.
            JoinMeeting(appointment.MeetingId, TurnOffIsTryingJoinMeeting);
            return true;
        }


        /// <summary>
        /// Must stay matched with RemoveHandlers, or a closed session would keep calling back into
        /// this view model.
        /// </summary>
        private void AddHandlers(AppointmentDetailViewModel appointmentEditVM)
        {
            appointmentEditVM.JoinMeetingRequest += AppointmentEditVM_JoinMeetingRequest;
            appointmentEditVM.Closed += AppointmentEditVM_Closed;
            appointmentEditVM.AddParticipantToGroupDone += AppointmentEditVM_AddParticipantToGroupDone;
            appointmentEditVM.AcquaintanceUserListUpdate += AppointmentEditVM_AcquaintanceUserListUpdate;
            appointmentEditVM.RequestViewContentExternal += AppointmentEditVM_RequestViewContentExternal;
        }

        private void RemoveHandlers(AppointmentDetailViewModel appointmentEditVM)
        {
            appointmentEditVM.JoinMeetingRequest -= AppointmentEditVM_JoinMeetingRequest;
            appointmentEditVM.Closed -= AppointmentEditVM_Closed;
            appointmentEditVM.AddParticipantToGroupDone -= AppointmentEditVM_AddParticipantToGroupDone;
            appointmentEditVM.AcquaintanceUserListUpdate -= AppointmentEditVM_AcquaintanceUserListUpdate;
            appointmentEditVM.RequestViewContentExternal -= AppointmentEditVM_RequestViewContentExternal;
        }

        private void AppointmentEditVM_Closed(object sender, EventArgs e)
        {
            // Handlers are removed and the session disposed before the property is cleared. The
            // property, not sender, names the session being closed.
            RemoveHandlers(AppointmentEditVM);
            AppointmentEditVM.Dispose();
            AppointmentEditVM = null;

            // 只有在ME安排完会议后才许刷新会议列表
            if (sender is AppointmentDetailViewModel)
            {
                AppointmentListViewModel.Refresh();
            }
        }

        private void AppointmentEditVM_JoinMeetingRequest(object sender, Guid meetingId)
        {
            JoinMeeting(meetingId);
        }

        public event EventHandler<GroupViewModel> AddParticipantToGroupDone;
        private void AppointmentEditVM_AddParticipantToGroupDone(object sender, GroupViewModel groupViewModel)
        {
            this.AddParticipantToGroupDone.RaiseEvent(this, groupViewModel);
        }

        public event EventHandler AcquaintanceUserListUpdate;
        private void AppointmentEditVM_AcquaintanceUserListUpdate(object sender, EventArgs e)
        {
            this.AcquaintanceUserListUpdate.RaiseEvent(this);
        }
        public event EventHandler<ViewContentArgs> RequestViewContentExternal;
        private void AppointmentEditVM_RequestViewContentExternal(object sender, ViewContentArgs args)
        {
            this.RequestViewContentExternal.Invoke(this, args);
        }

        private void Repository_ReloginEvent(object sender, EventArgs e)
        {
            UpdateViewBeforeDisplay();
        }

        /// <summary>
        /// Wraps the meeting id, the optional completion callback and the single-meeting room type
        /// in the request raised to subscribers.
        /// </summary>
        public void JoinMeeting(Guid meetingId, Action action = null)
        {
            RequestJoinMeeting.RaiseEvent(this, new RequestJoinMeetingEventArgs(meetingId, action, null, MeetingRoomType.SingleMeeting));
        }

        public void UpdateViewBeforeDisplay()
        {
            // Limited users lose both the create and the instant meeting buttons; other users get
            // them back.
            if (IsLimitedUser())
            {
                IsVisibleCreateMeeting = false;
                IsVisibleInstantMeeting = false;
            }
            else
            {
                IsVisibleCreateMeeting = true;
                IsVisibleInstantMeeting = true;
            }
            // The library mini menu is only ever set to false here; it starts as true.
            if (repository.ConfigModel.IsLibraryFeatureSupported == false)
            {
                this.IsVisibleLibraryMiniMenu = false;
            }
        }

        private bool IsLimitedUser()
        {
            return repository.ProfileModel.IsLimitedUser;
        }

        public async Task<IEnumerable<MeetingMeta>> CheckDoubleJoin()
        {
            // Show animates, but hide does not.
            var settings = new MetroDialogSettings() { AnimateShow = true, AnimateHide = false };

            var defaultList = Enumerable.Empty<MeetingMeta>();
            var progressController = await DialogManager.ShowProgressAsync(Strings.JoinMeeting_GettingMeetings,
                    Strings.PLEASE_WAIT, false, null, settings);
            // Only one page of one meeting is requested, of the meetings joined.
            var meetings = await repository.ApiService.GetMeetings(null, null, null, 1, 1, null, joinedOnly: true);
            await progressController.CloseAsync();

            // On success the server result is returned; on failure the error is shown and an empty
            // sequence is returned.
            if (!meetings.HasError)
                return meetings.Result;
            else
            {
                await TOErrorDialog.ShowError(Title, meetings.Exception);
                return defaultList;
            }
        }

        /// <summary>
        /// A confirmation is needed only while an edit session is open.
        /// </summary>
        public bool NeedsClosingConfirmation => this.AppointmentEditVM != null;

        /// <summary>
        /// null means there is no session to ask; otherwise the session's answer is returned.
        /// </summary>
        public async Task<bool?> OnClosing(bool isMainWindowClosing = false)
        {
            if (AppointmentEditVM != null)
            {
                return await AppointmentEditVM.OnClosing(isMainWindowClosing);
            }
            return null;
        }

        public bool IsUniversalTenantEnabled => this.repository.ConfigModel.IsTenantUserDirectoryEnabled;

        public bool IsEnabledTag => this.repository.ConfigModel.IsEnableTag;

        /// <summary>
        /// Acts only when the tenant user directory is enabled, the organizer is not the current
        /// user, and the reloaded organizer has no first or last name. The member is then built
        /// from the email after the reload and the names from before it. Example: before gave a
        /// first and last name, after gave only an email, so both are combined.
        /// </summary>
        private async Task AddOrganizerToAcquaintance(Participant beforeUpdate, Participant afterUpdate)
        {
            if (IsUniversalTenantEnabled == false) return;
            if (this.Repository.ProfileModel.UserProfile.ID == beforeUpdate.User.ID) return;
            if (string.IsNullOrEmpty(afterUpdate.User.LastName) &&
                string.IsNullOrEmpty(afterUpdate.User.FirstName))
            {
                //获取到的会议信息中，组织者名字为空
                if (await AskToAddOrganizerInAcquaintance(Strings.UserDirectory_AddOrganizerToAcquaintance) == MessageDialogResult.Affirmative)
                {
                    UserDirectoryMember organizerInfo = new UserDirectoryMember()
                    {
                        Email = afterUpdate.User.Email,
                        FirstName = beforeUpdate.User.FirstName,
                        LastName = beforeUpdate.User.LastName,
                        RequestFriendship = true
                    };
                    await DoAddOrganizerInAcquaintance(organizerInfo);
                }
            }
        }
        /// <summary>
        /// A Yes/No dialog with animations turned off.
        /// </summary>
        private static async Task<MessageDialogResult> AskToAddOrganizerInAcquaintance(string message)
        {
            MessageDialogStyle dialogStytle = MessageDialogStyle.AffirmativeAndNegative;
            var settings = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO
            };

            var result = await DialogManager.ShowMessageAsync(message, dialogStytle, settings);
            return result;
        }

        private async Task DoAddOrganizerInAcquaintance(UserDirectoryMember organizerInfo)
        {
            var progressController = await DialogManager.ShowProgressAsync(Title, Strings.PeopleView_AddingUsers);

            // The member is added under the current user's id. On error only the progress dialog
            // closes; on success AcquaintanceUserListUpdate tells listeners to reload.
            if ((await repository.ApiService.AddUserDirectoryMember(organizerInfo.ToAddMeta(), repository.ApiService.UserID)).HasError)
            {
                await progressController.CloseAsync();
            }
            else
            {
                await progressController.CloseAsync();
                this.AcquaintanceUserListUpdate.RaiseEvent(this);
            }
        }
    }
}
