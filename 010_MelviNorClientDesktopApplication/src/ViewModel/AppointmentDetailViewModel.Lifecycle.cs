using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The life of the meeting editor: how it is built (a new meeting, an existing one, the base
    /// meeting of a room), loading, the roles and rights of the current user, saving, cancelling
    /// and closing.
    /// </summary>
    internal partial class AppointmentDetailViewModel
    {
        private static readonly MetroDialogSettings progressDialogSettings = new MetroDialogSettings() { AnimateShow = false, AnimateHide = false };

        private bool isTileViewDisplayed;
        private bool isFileTileViewDisplayed;
        private bool canAddMoreParticpants = true;
        private Visibility surveyListTypeVisibility = Visibility.Collapsed;
        private Visibility addWhiteboardButtonVisibility = Visibility.Collapsed;
        private Guid? meetingIdToLoad;
        private DateTime? roomCreatedEditedTime;
        private bool isRoomBaseMeeting;
        private Task loadingTask;

        /// <summary>
        /// A file of the meeting is to be shown in a window of its own.
        /// </summary>
        public event EventHandler<ViewContentArgs> RequestViewContentExternal;

        private AppointmentDetailViewModel(Repository repository, Appointment appointment, ViewType viewType, Guid? roomId = null, bool isMultipleCreateMeeting = false)
        {
            Repository = repository;
            configModel = repository.ConfigModel;
            // UserID must parse as a Guid; the Guid constructor throws otherwise.
            currentUserId = new Guid(repository.ApiService.UserID);
            CurrentViewType = viewType;
            this.roomId = roomId;
            // The parameter is overwritten so bulk creation is on only when the caller asks and
            // the configuration allows it.
            isMultipleCreateMeeting = isMultipleCreateMeeting && configModel.IsBulkMeetingScheduleAllowed;
            this.isMultipleCreateMeeting = isMultipleCreateMeeting;

            AppointmentFileViewModels = new InterObservable<AppointmentFileViewModel>();
            AppointmentReferenceFileViewModel = new InterObservable<AppointmentFileViewModel>();
            FileDragHandler = new MelviNor.Client.Desktop.Application.Utilities.FileDragHandler();
            _sortDirection = System.ComponentModel.ListSortDirection.Ascending;

            // The sub view models are created before Appointment is assigned. A null appointment
            // becomes a new one built from the configuration and the user's profile.
            CreateSubViewModels();
            Appointment = appointment ?? Model.Data.Appointment.CreateNew(configModel, repository.ProfileModel.UserProfile);
        }

        #region Factories

        /// <summary>
        /// A meeting to create: the one given (a copy, or one prepared from a link), else a new
        /// one with the default times; isMultipleCreateMeeting schedules several at once.
        /// </summary>
        public static AppointmentDetailViewModel CreateNew(Repository repository, Appointment appointment = null, bool isMultipleCreateMeeting = false)
        {
            var vm = new AppointmentDetailViewModel(repository, appointment, ViewType.Create, null, isMultipleCreateMeeting);
            vm.SetLoaded();
            return vm;
        }

        /// <summary>
        /// A meeting to create in a room, from the room's base meeting.
        /// </summary>
        public static AppointmentDetailViewModel CreateNew(Repository repository, Appointment appointment, Guid roomId, bool isMultipleCreateMeeting = false)
        {
            var vm = new AppointmentDetailViewModel(repository, appointment, ViewType.Create, roomId, isMultipleCreateMeeting);
            vm.Appointment.RoomID = roomId;
            vm.SetLoaded();
            return vm;
        }

        /// <summary>
        /// The base meeting of a room being created (createdAt bounds the guest library dates).
        /// </summary>
        public static AppointmentDetailViewModel CreateNew(Repository repository, DateTime createdAt)
        {
            var vm = new AppointmentDetailViewModel(repository, null, ViewType.Create);
            vm.roomCreatedEditedTime = createdAt;
            vm.isRoomBaseMeeting = true;
            vm.SetLoaded();
            return vm;
        }

        /// <summary>
        /// The base meeting of an existing room.
        /// </summary>
        public static AppointmentDetailViewModel EditMeeting(Repository repository, Appointment appointment, Guid roomId, DateTime editedAt)
        {
            var vm = new AppointmentDetailViewModel(repository, appointment, ViewType.Edit, roomId);
            vm.roomCreatedEditedTime = editedAt;
            vm.isRoomBaseMeeting = true;
            vm.SetLoaded();
            return vm;
        }

        /// <summary>
        /// An existing meeting, loaded from the server once the screen is up.
        /// </summary>
        public static AppointmentDetailViewModel CreateEdit(Repository repository, Guid meetingId)
        {
            var vm = new AppointmentDetailViewModel(repository, null, ViewType.Edit);
            vm.meetingIdToLoad = meetingId;
            vm.StartLoading();
            return vm;
        }

        /// <summary>
        /// An existing meeting from a list, its detail loaded once the screen is up.
        /// </summary>
        public static AppointmentDetailViewModel CreateEdit(Repository repository, Appointment appointment)
        {
            var vm = new AppointmentDetailViewModel(repository, appointment, ViewType.Edit);
            vm.meetingIdToLoad = appointment.MeetingId;
            vm.StartLoading();
            return vm;
        }

        #endregion

        #region Loading

        /// <summary>
        /// Loads the meeting (an edit) and the lists the screen offers; a new meeting is ready at
        /// once.
        /// </summary>
        public ICommand LoadCommand
        {
            get { return loadCommand ?? (loadCommand = new RelayCommand(async p => await LoadOnce(), p => !isLoaded)); }
        }

        /// <summary>
        /// The meeting is loaded once however often it is asked for (by the factory and by the
        /// view's LoadCommand).
        /// </summary>
        private Task LoadOnce()
        {
            // The task is cached, so the factory's deferred load and the view's LoadCommand share
            // one run. A failed run is never retried.
            return loadingTask ?? (loadingTask = Load());
        }

        private void StartLoading()
        {
            var application = System.Windows.Application.Current;
            if (application != null)
            {
                // BeginInvoke defers the load until the factory has returned and the caller has
                // subscribed to events such as Closed. Without a running Application nothing is
                // loaded.
                application.Dispatcher.BeginInvoke(new Action(async () => await LoadOnce()));
            }
        }

        private async Task Load()
        {
            if (isLoaded)
            {
                return;
            }

            // Nothing to fetch, so the meeting in hand is treated as loaded.
            if (!meetingIdToLoad.HasValue)
            {
                SetLoaded();
                return;
            }

            // Errors are captured rather than thrown, so the progress dialog is always closed
            // before any error dialog appears.
            var progress = await DialogManager.ShowProgressAsync(Strings.Dialog_MeetingLoad, Strings.PLEASE_WAIT, false, null, progressDialogSettings);
            Exception error = null;
            Appointment loaded = null;
            try
            {
                var meta = await Repository.ApiService.GetMeetingDetails(meetingIdToLoad.Value.ToString(), IncludeEmailEmptyGuest);
                if (meta.HasError)
                {
                    error = meta.Exception;
                }
                else
                {
                    loaded = Model.Data.Appointment.FromMeta(meta.Result, Repository.ApiService, configModel.IsTenantUserDirectoryEnabled, Repository.TagsList);
                    // A failure loading reference files discards the whole load, not just those
                    // files.
                    if (IsReferenceFileEnabled)
                    {
                        await loaded.LoadReferenceFiles(Repository.ApiService, configModel.IsTenantUserDirectoryEnabled);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }

            await progress.CloseAsync();
            if (error != null)
            {
                // An unknown id gets a not-found message; anything else gets the generic error
                // dialog.
                if (error is InvalidIDException)
                {
                    await DialogManager.ShowMessageAsync(Strings.MeetingDetailNotFoundDialogText);
                }
                else
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingLoad, error);
                }

                // A failed load closes the screen with isLoaded still false, so every command that
                // needs the meeting stays disabled.
                Close();
                return;
            }

            // The loaded meeting replaces the one from the list before SetLoaded, so the snapshot
            // and role are taken from the server's data. The room comes from the server too.
            Appointment = loaded;
            roomId = loaded.RoomID;
            SetLoaded();
        }

        /// <summary>
        /// The meeting is known: its snapshot is taken, the lists and panels are filled, and the
        /// screen becomes usable.
        /// </summary>
        private void SetLoaded()
        {
            // Save, resend and every edited check compare against this clone. It is taken before
            // any panel is filled.
            originalAppointment = (Appointment)Appointment.Clone();
            // These fields hold the times AdjustEndTime uses to keep the length.
            appointmentStartTime = Appointment.StartTime;
            appointmentEndTime = Appointment.EndTime;
            CurrentUserMeetingRole = ResolveCurrentUserRole();
            ResetFileViewModels();
            LoadTags();
            if (IsGuestLibrarySettingEnabled)
            {
                // The panel is built each time SetLoaded runs, including after a copy.
                // roomCreatedEditedTime bounds its dates.
                GuestLibrarySettingPanelVM = new GuestLibrarySettingPanelViewModel(roomCreatedEditedTime, isMultipleCreateMeeting);
                GuestLibrarySettingPanelVM.Closed += GuestLibrarySettingPanelVM_Closed;
                GuestLibrarySettingPanelVM.DoSetValue(Appointment.StartTime, Appointment.GuestLibraryEndDate);
            }

            if (isMultipleCreateMeeting)
            {
                MultipleMeetingCreateScheduleVM = new MultipleMeetingCreateScheduleViewModel();
                MultipleMeetingCreateScheduleVM.PrepareMultipleMeetingCreateView(configModel.MeetingMaxDuration, Appointment.StartTime);
            }

            // Self-booking settings exist only for an existing meeting that is not a room's base
            // meeting.
            if (IsSelfBookingEnabled && CurrentViewType == ViewType.Edit && !isRoomBaseMeeting)
            {
                LoadSelfBookingSetting();
            }

            AddEventHandlerForWebPageCapture();
            // isLoaded gates most commands' CanExecute, so it is set only once the panels are
            // ready.
            IsLoaded = true;
            UpdateCanAddMoreParticipants();
            // A room's base meeting gets no bookmark and no preview view.
            if (!isRoomBaseMeeting)
            {
                PrepareBookmark(CurrentViewType == ViewType.Edit);
                PreparePreviewContentExternalView(null);
            }
        }

        private void LoadTags()
        {
            if (!IsEnableTag)
            {
                return;
            }

            var tags = new InterObservable<Tag>();
            // The placeholder at index 0 is the fallback when the meeting has no tag or its tag is
            // no longer in the list. A null TagsList leaves only the placeholder.
            tags.Add(new Tag() { TagName = Strings.Tag_NotSelected });
            foreach (var tag in Repository.TagsList ?? Enumerable.Empty<Tag>())
            {
                tags.Add(tag);
            }

            TagList = tags;
            SelectedTag = Appointment.Tag != null
                ? TagList.FirstOrDefault(t => t.TagId == Appointment.Tag.TagId) ?? TagList.First()
                : TagList.First();
        }

        #endregion

        #region The current user

        public MeetingRoleType CurrentUserMeetingRole
        {
            get { return currentUserMeetingRole; }
            private set
            {
                currentUserMeetingRole = value;
                OnPropertyChanged(nameof(CurrentUserMeetingRole));
            }
        }

        /// <summary>
        /// The organizer is a facilitator; a participant has the role given in the meeting; any
        /// other user (an administrator opening the meeting) is a participant.
        /// </summary>
        private MeetingRoleType ResolveCurrentUserRole()
        {
            // A meeting with no organizer treats the current user as facilitator.
            if (Appointment.Organizer == null || IsOrganizer())
            {
                return MeetingRoleType.Facilitator;
            }

            // Participants without a User are skipped. A user who is not in the list, such as an
            // administrator opening the meeting, gets Participant.
            var self = Appointment.Participants.FirstOrDefault(p => p.User != null && p.User.ID == currentUserId);
            return self != null ? self.MeetingRole : MeetingRoleType.Participant;
        }

        public bool IsOrganizer()
        {
            var organizer = Appointment != null ? Appointment.Organizer : null;
            // The organizer is the current user if flagged so or if the ids match.
            return organizer != null && (organizer.IsCurrentUser || (organizer.User != null && organizer.User.ID == currentUserId));
        }

        public bool IsLimitedUser()
        {
            return Repository.ProfileModel.IsLimitedUser;
        }

        /// <summary>
        /// A limited user may edit meetings only where the server allows it.
        /// </summary>
        public bool IsLimitedUserCanEditMeeting
        {
            // A user who is not limited can always edit.
            get { return !IsLimitedUser() || configModel.IsLimitedUserCanEditMeeting; }
        }

        private bool IsFacilitatorOrOrganizer
        {
            get { return IsOrganizer() || CurrentUserMeetingRole == MeetingRoleType.Facilitator; }
        }

        public bool IsBulkMeetingScheduleAllowed
        {
            get { return configModel.IsBulkMeetingScheduleAllowed && !IsLimitedUser(); }
        }

        public bool IsSelfBookingEnabled
        {
            get { return configModel.MaxGuestSelfBookingCapacity > 0; }
        }

        #endregion

        #region Times

        /// <summary>
        /// A time the screen accepts: the meeting must not be obsolete and the value must not be
        /// the empty date.
        /// </summary>
        private bool IsValidTime(DateTime value)
        {
            // DateTime.MinValue stands for an empty picker, and an obsolete meeting accepts no
            // time at all.
            return value != DateTime.MinValue && Appointment != null && Appointment.Status != AppointmentStatusType.Obsolete;
        }

        /// <summary>
        /// Moving the start keeps the meeting's length.
        /// </summary>
        private void AdjustEndTime(DateTime newStart)
        {
            // The length comes from the stored start and end, not from Appointment. Example: 10:00
            // to 11:30, start moved to 14:00, gives an end of 15:30. An empty or negative length
            // uses the default duration setting, or 60 minutes when that is below 1.
            var length = appointmentEndTime - appointmentStartTime;
            if (length <= TimeSpan.Zero)
            {
                length = TimeSpan.FromMinutes(Settings.Default.DefaultMeetingDuration < 1 ? 60 : Settings.Default.DefaultMeetingDuration);
            }

            appointmentEndTime = Appointment.EndTime = newStart + length;
            OnPropertyChanged(nameof(AppointmentEndTime));
        }

        /// <summary>
        /// The guest library end date follows the start of the meeting.
        /// </summary>
        private void AdjustGuestLibraryEndDate(DateTime newStart)
        {
            // The panel moves the end date only when the panel exists and the meeting has such a
            // date.
            if (GuestLibrarySettingPanelVM == null || !Appointment.GuestLibraryEndDate.HasValue)
            {
                return;
            }

            GuestLibrarySettingPanelVM.AdjustEndDateBaseOnMeetingStartTime(newStart, isCopying);
            // When the panel's setting is off, the date is cleared.
            Appointment.GuestLibraryEndDate = GuestLibrarySettingPanelVM.IsGuestLibrarySettingOn ? GuestLibrarySettingPanelVM.EndDate : null;
        }

        private async Task PickStartDateTime()
        {
            var picked = await PickDateTime(Strings.MeetingStartTimeLabelText, AppointmentStartTime);
            if (picked.HasValue)
            {
                AppointmentStartTime = picked.Value;
                HasStartTimeError = false;
            }
        }

        private async Task PickEndDateTime()
        {
            var picked = await PickDateTime(Strings.MeetingEndTimeLabelText, AppointmentEndTime);
            if (picked.HasValue)
            {
                // The error is judged against the current start before the end is assigned; an end
                // equal to the start is an error.
                HasEndTimeError = picked.Value <= AppointmentStartTime;
                AppointmentEndTime = picked.Value;
            }
        }

        /// <summary>
        /// A cancelled dialog gives null. Dates are limited to one year back and ten years ahead of
        /// today.
        /// </summary>
        private static async Task<DateTime?> PickDateTime(string title, DateTime value)
        {
            var window = System.Windows.Application.Current.MainWindow as TOWindow;
            var dialog = new DatePickerDialog(window, new MetroDialogSettings()
            {
                AffirmativeButtonText = Strings.OKButtonText,
                NegativeButtonText = Strings.CancelButtonText
            }, true)
            {
                Title = title,
                Value = value,
                StartDate = DateTime.Today.AddYears(-1),
                EndDate = DateTime.Today.AddYears(10)
            };
            return await DialogManager.ShowMessageAsync(window, dialog);
        }

        private string BytesToMB(long bytes)
        {
            // Up to two decimals, trailing zeros dropped: 1572864 bytes gives "1.5", 1048576 gives
            // "1".
            return (bytes / (1024d * 1024d)).ToString("0.##");
        }

        private string MinutesToHours(int minutes)
        {
            // 90 gives "1.5", 100 gives "1.67".
            return (minutes / 60d).ToString("0.##");
        }

        #endregion

        #region Saving

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(async p =>
                {
                    // CurrentCommand marks which command is running and is reset whether or not
                    // the save succeeded.
                    CurrentCommand = CommandType.Save;
                    if (await DoSave())
                    {
                        Close();
                    }

                    CurrentCommand = CommandType.None;
                }, p => CanSave()));
            }
        }

        /// <summary>
        /// Saves, then asks to join the meeting saved.
        /// </summary>
        public ICommand SaveAndJoinCommand
        {
            get
            {
                return saveAndJoinCommand ?? (saveAndJoinCommand = new RelayCommand(async p =>
                {
                    CurrentCommand = CommandType.Join;
                    // Joining is refused while uploads are pending, before anything is saved.
                    if (HasUploadingFiles())
                    {
                        await DialogManager.ShowMessageAsync(Strings.MeetingJoinFileUploadOngoingDialogText);
                        CurrentCommand = CommandType.None;
                        return;
                    }

                    // && binds tighter than ||, so an existing meeting with no edits is joined
                    // without saving; a new meeting, or one with edits, must save successfully
                    // first.
                    bool saved = !Appointment.IsEdited(originalAppointment) && !Appointment.IsNew || await DoSave();
                    CurrentCommand = CommandType.None;
                    if (saved)
                    {
                        // The id is read first and the join is requested only after the screen has
                        // closed.
                        var meetingId = Appointment.MeetingId;
                        Close();
                        EventHandlerHelper.RaiseEvent(JoinMeetingRequest, this, meetingId);
                    }
                }, p => CanSave() && JoinButtonVisibility == Visibility.Visible));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(async p =>
                {
                    CurrentCommand = CommandType.Cancel;
                    if (await DoCancel())
                    {
                        Close();
                    }

                    CurrentCommand = CommandType.None;
                }, p => !isSaving));
            }
        }

        /// <summary>
        /// Sends the invitation again to everyone, with the meeting as saved.
        /// </summary>
        public ICommand ResendMailCommand
        {
            get
            {
                return resendMailCommand ?? (resendMailCommand = new RelayCommand(async p =>
                {
                    var progress = await DialogManager.ShowProgressAsync(string.Empty, Strings.Dialog_ResendingMail, false, null, progressDialogSettings);
                    Exception error = null;
                    try
                    {
                        // The resend sends the saved meeting with notification forced on. The
                        // command is enabled only with no unsaved edits, so the mail matches what
                        // is stored.
                        var snapshot = (Appointment)originalAppointment.Clone();
                        snapshot.SendNotification = MailNotificationType.Yes;
                        await originalAppointment.Update(Repository.ApiService, snapshot);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    await progress.CloseAsync();
                    if (error != null)
                    {
                        await TOErrorDialog.ShowError(Strings.Dialog_ResendingMail, error);
                    }
                }, p => isLoaded && CurrentViewType == ViewType.Edit && IsEnableResendMail && !Appointment.IsEdited(originalAppointment)));
            }
        }

        private bool CanSave()
        {
            // Drag mode, an obsolete meeting, a time error, or missing edit rights each block
            // saving.
            return isLoaded && !isSaving && !isEnableDrag && Appointment.Status != AppointmentStatusType.Obsolete
                && IsEnableEditMeetingDetails && !HasStartTimeError && !HasEndTimeError;
        }

        private bool HasUploadingFiles()
        {
            // An UploadFile in either list marks an upload still running.
            return Appointment.Files.Concat(Appointment.ReferenceFiles).Any(f => f is UploadFile);
        }

        /// <summary>
        /// Checks what the server would refuse, asks about the mail, and creates or updates the
        /// meeting; false when it was not saved.
        /// </summary>
        private async Task<bool> DoSave()
        {
            // The checks come before the mail question, so the user is not asked about mail for a
            // save that would be refused.
            if (!await CheckBeforeSave())
            {
                return false;
            }

            if (!await AskMailForSave())
            {
                return false;
            }

            isSaving = true;
            var progress = await DialogManager.ShowProgressAsync(Appointment.IsNew ? Strings.Dialog_MeetingCreate : Strings.Dialog_MeetingUpdate, Strings.SavingData, false, null, progressDialogSettings);
            Exception error = null;
            try
            {
                // The bulk path needs at least one scheduled entry; otherwise it falls back to a
                // single create or update. CreateScheduledMeetings returns its error instead of
                // throwing.
                if (isMultipleCreateMeeting && MultipleMeetingCreateScheduleVM != null && MultipleMeetingCreateScheduleVM.MeetingScheduleList.Count > 0)
                {
                    error = await CreateScheduledMeetings();
                }
                else if (Appointment.IsNew)
                {
                    await Appointment.Create(Repository.ApiService);
                }
                else
                {
                    // An update is made through the snapshot, with the edited meeting as the new
                    // state.
                    await originalAppointment.Update(Repository.ApiService, Appointment);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                // isSaving is cleared in finally, so Save and Cancel are enabled again even after
                // a failure.
                isSaving = false;
            }

            await progress.CloseAsync();
            if (error != null)
            {
                await ShowSaveError(error);
                return false;
            }

            // A create leaves the excluded addresses on Appointment, but an update runs on
            // originalAppointment, so the list is read from the object that made the call.
            var excluded = (Appointment.IsNew ? Appointment : originalAppointment).ExcludedEmailList;
            if (excluded != null && excluded.Any())
            {
                var list = new StringBuilder();
                foreach (var email in excluded)
                {
                    list.Append("- " + email + "\r\n");
                }

                await DialogManager.ShowMessageAsync(string.Format(Strings.UserDirectory_ExcludedEmailInMeeting, "\r\n" + list));
            }

            // Self-booking settings are applied only after the meeting itself was saved.
            if (SelfBookingSettingViewModel != null && SelfBookingSettingViewModel.SelfBookingDataEdited)
            {
                SelfBookingSettingViewModel.ApplyCommand.Execute(null);
            }

            // A fresh snapshot makes the screen unedited, which enables resending and lets it
            // close without a question.
            originalAppointment = (Appointment)Appointment.Clone();
            Repository.WebPageCaptureModel.EditMeetingClosed(Appointment.MeetingId);
            return true;
        }

        /// <summary>
        /// The checks of the screen: times, length, files still uploading, the participant limit.
        /// </summary>
        private async Task<bool> CheckBeforeSave()
        {
            if (HasUploadingFiles())
            {
                await DialogManager.ShowMessageAsync(Strings.MeetingSaveFileUploadOngoingDialogText);
                return false;
            }

            // Bulk creation skips both time checks; its times come from the schedule list.
            if (!isMultipleCreateMeeting && Appointment.EndTime <= Appointment.StartTime)
            {
                HasEndTimeError = true;
                return false;
            }

            // A maximum of 0 or less means no limit. Example: a maximum of 240 refuses 10:00 to
            // 14:30 (270 minutes) but allows exactly 240.
            if (!isMultipleCreateMeeting && configModel.MeetingMaxDuration > 0
                && (Appointment.EndTime - Appointment.StartTime).TotalMinutes > configModel.MeetingMaxDuration)
            {
                await DialogManager.ShowMessageAsync(MeetingDurationTooLongText);
                return false;
            }

            // The count includes the organizer and self-booking places. It is enforced only under
            // the strict check with the limit displayed.
            if (StrictMeetingParticipantsCheck && DisplayMaximumConcurrentConnectionInformation
                && ParticipantCountWithOrganizerAndSelfBooking > MaximumConcurrentConnection)
            {
                MaximumConcurrentConnectionExceeded = true;
                await DialogManager.ShowMessageAsync(Strings.MeetingSaveTooManyParticipants);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A new meeting asks whether to mail the participants; an edit asks about the people
        /// changed when the participants changed, else whether to mail at all when anything the
        /// invitation shows changed.
        /// </summary>
        private async Task<bool> AskMailForSave()
        {
            // No question is asked and no mail is sent.
            if (DoNotSendMails)
            {
                Appointment.SendNotification = MailNotificationType.No;
                return true;
            }

            if (Appointment.IsNew)
            {
                return await DoAskSendMailOrNot();
            }

            // A change of participants, role changes aside, takes precedence over schedule or file
            // changes.
            if (Appointment.IsParticipantsEditedExcludingRole(originalAppointment))
            {
                return await DoAskSendAllOrUpdatedOnly();
            }

            if (Appointment.IsScheduleEdited(originalAppointment) || Appointment.IsFilesEdited(originalAppointment))
            {
                return await DoAskSendMailOrNot();
            }

            // Any other edit saves silently, without mail.
            Appointment.SendNotification = MailNotificationType.No;
            return true;
        }

        /// <summary>
        /// Yes or no about mailing the participants: Yes sets the notification on, No off; false
        /// when cancelled.
        /// </summary>
        public async Task<bool> DoAskSendMailOrNot()
        {
            var result = await DoAskSendMailOrNot(Strings.Dialog_AskSendMail);
            // Cancel answers FirstAuxiliary; that and any other result abort the save.
            if (result != MessageDialogResult.Affirmative && result != MessageDialogResult.Negative)
            {
                return false;
            }

            Appointment.SendNotification = result == MessageDialogResult.Affirmative ? MailNotificationType.Yes : MailNotificationType.No;
            return true;
        }

        /// <summary>
        /// Asks the question given with Yes, No and Cancel (the cancel button answers
        /// FirstAuxiliary).
        /// </summary>
        public Task<MessageDialogResult> DoAskSendMailOrNot(string message)
        {
            var settings = new MetroDialogSettings()
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
                FirstAuxiliaryButtonText = Strings.Cancel
            };
            return DialogManager.ShowMessageAsync(message, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);
        }

        /// <summary>
        /// Participants were added or removed: mail everyone, only the people changed, or no one;
        /// false when cancelled.
        /// </summary>
        public async Task<bool> DoAskSendAllOrUpdatedOnly()
        {
            var window = System.Windows.Application.Current.MainWindow as TOWindow;
            var result = await DialogManager.ShowMessageAsync(window, new MailRecipientDialog(window));
            switch (result)
            {
                case MessageDialogResult.AllParticipant:
                    Appointment.SendNotification = MailNotificationType.Yes;
                    return true;
                case MessageDialogResult.UpdatedParticipant:
                    Appointment.SendNotification = MailNotificationType.OnlyUpdated;
                    return true;
                case MessageDialogResult.DoNotSend:
                    Appointment.SendNotification = MailNotificationType.No;
                    return true;
                // Closing the dialog any other way aborts the save.
                default:
                    return false;
            }
        }

        private async Task ShowSaveError(Exception error)
        {
            string title = Appointment.IsNew ? Strings.Dialog_MeetingCreate : Strings.Dialog_MeetingUpdate;
            if (error is FileAccessException)
            {
                await FileAccessExceptionErrorMessage(((FileAccessException)error).ExceptionData, Strings.AttachFile_406_Error_Message_Header, false);
            }
            else if (error is InvalidIDException && ((InvalidIDException)error).ExceptionData != null)
            {
                await FileAccessExceptionErrorMessage(((InvalidIDException)error).ExceptionData, Strings.AttachFile_404_Error_Message_Header, true);
            }
            else if (error is AuthorizationException)
            {
                await TOErrorDialog.ShowError(title, Strings.MeetingSaveJoinedUnauthorizedDialogText);
            }
            else if (error is TooManyRequestException)
            {
                await TOErrorDialog.ShowError(title, Strings.MeetingSaveTooManyParticipants);
            }
            else if (error is TagNotExistException)
            {
                // The tag no longer exists on the server. It is cleared and the list reloaded, so
                // the next save goes without it.
                Appointment.Tag = null;
                await Repository.PrepareTagList();
                LoadTags();
                await TOErrorDialog.ShowError(title, Strings.Tag_NotExistError);
            }
            else
            {
                await TOErrorDialog.ShowError(title, error);
            }
        }

        /// <summary>
        /// The files the server refused to attach, one line each with the reason.
        /// </summary>
        public async Task FileAccessExceptionErrorMessage(AccessFilesFailedResponseMeta data, string header, bool isNotFound)
        {
            var message = new StringBuilder(header);
            // Null data or causes leave the header alone.
            foreach (var cause in data != null && data.Causes != null ? data.Causes : Enumerable.Empty<AccessFileFailedResponseMeta>())
            {
                Guid fileId;
                // The name is looked up among added files, then added reference files. An
                // unparsable id or an unknown file shows the raw id.
                string name = Guid.TryParse(cause.Id, out fileId)
                    ? Appointment.GetAddingFileName(fileId) ?? Appointment.GetAddingReferenceFileName(fileId)
                    : null;
                message.Append("\r\n- ");
                message.Append(string.IsNullOrEmpty(name) ? cause.Id : name);
                message.Append(": ");
                message.Append(isNotFound ? Strings.AttachFile_406_Error_FileNotFound : FileAccessCauseText(cause.Cause));
            }

            await DialogManager.ShowMessageAsync(message.ToString());
        }

        private static string FileAccessCauseText(string cause)
        {
            // The matches are lower-case substrings tested in this order. A cause such as
            // meeting_not_found contains not_found, so it gets the file-not-found text. An unknown
            // or null cause gets the generic no-access text.
            string c = (cause ?? string.Empty).ToLowerInvariant();
            if (c.Contains("notfound") || c.Contains("not_found"))
            {
                return Strings.AttachFile_406_Error_FileNotFound;
            }

            if (c.Contains("meeting"))
            {
                return Strings.AttachFile_406_Error_MeetingDoesNotExist;
            }

            if (c.Contains("owner"))
            {
                return Strings.AttachFile_406_Error_UserIsNotFileOwner;
            }

            if (c.Contains("participant"))
            {
                return Strings.AttachFile_406_Error_UserIsNotParticipant;
            }

            return Strings.AttachFile_406_Error_UserDoesNotHaveAccess;
        }

        #endregion

        #region Room base meeting

        /// <summary>
        /// The checks the room makes before saving its base meeting.
        /// </summary>
        public async Task<bool> RoomBaseMeetingHelperCheck()
        {
            if (HasUploadingFiles())
            {
                await DialogManager.ShowMessageAsync(Strings.MeetingRoom_Error_Save_CurrentlyUploading);
                return false;
            }

            // These are the same limits as an ordinary save, with the limit in the message; the
            // room does its own time checks.
            if (StrictMeetingParticipantsCheck && DisplayMaximumConcurrentConnectionInformation
                && ParticipantCountWithOrganizerAndSelfBooking > MaximumConcurrentConnection)
            {
                await DialogManager.ShowMessageAsync(string.Format(Strings.MeetingRoom_Error_Save_TooManyUsers, MaximumConcurrentConnection));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order of the file lists (possibly rearranged) becomes the order of the room's
        /// meeting.
        /// </summary>
        public void RoomBaseMeetingCreateEditUpdateFiles()
        {
            ApplyFileOrder();
        }

        /// <summary>
        /// Files whose upload was abandoned are dropped from the meeting.
        /// </summary>
        public void DisposeUploadFile()
        {
            Appointment.DisposeUploadFile();
        }

        #endregion

        #region Cancelling and closing

        /// <summary>
        /// True when the screen may be left: nothing changed, or the user saved or dropped the
        /// changes.
        /// </summary>
        public async Task<bool> DoCancel()
        {
            // A screen that is not loaded or has no edits is left without a question.
            if (!isLoaded || !IsEdited())
            {
                return true;
            }

            var result = await AskSave(Strings.Dialog_QuitAndSaveMeetingMessage);
            if (result == MessageDialogResult.Affirmative)
            {
                return await DoSave();
            }

            if (result == MessageDialogResult.Negative)
            {
                // Declining to save drops abandoned uploads; Cancel keeps the user on the screen.
                Appointment.DisposeUploadFile();
                return true;
            }

            return false;
        }

        /// <summary>
        /// null when nothing had to be asked, false when the user stays; the screen is closed
        /// otherwise.
        /// </summary>
        public async Task<bool?> OnClosing(bool isMainWindowClosing = false)
        {
            // Viewed content is closed before the question, even if the user then stays.
            await CloseViewingContent();
            if (!isLoaded || !IsEdited())
            {
                Close();
                return null;
            }

            // When the main window is closing, the question gets a title; the buttons are the
            // same.
            var result = isMainWindowClosing
                ? await DialogManager.ShowMessageAsync(Strings.Dialog_QuitTitle, Strings.Dialog_QuitAndSaveMeetingMessage, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, YesNoCancelSettings())
                : await AskSave(Strings.Dialog_QuitAndSaveMeetingMessage);
            if (result == MessageDialogResult.Affirmative)
            {
                // A failed save keeps the screen open and reports false.
                if (!await DoSave())
                {
                    return false;
                }
            }
            else if (result != MessageDialogResult.Negative)
            {
                return false;
            }

            Close();
            return true;
        }

        private bool IsEdited()
        {
            // A new meeting that is not a room's base meeting also counts as edited when it has
            // any files or participants. This covers one prepared from a link, which matches its
            // own snapshot.
            return Appointment.IsNew && !isRoomBaseMeeting
                ? Appointment.IsEdited(originalAppointment) || Appointment.Files.Any() || Appointment.Participants.Any()
                : Appointment.IsEdited(originalAppointment);
        }

        private static Task<MessageDialogResult> AskSave(string message)
        {
            return DialogManager.ShowMessageAsync(message, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, YesNoCancelSettings());
        }

        private static MetroDialogSettings YesNoCancelSettings()
        {
            return new MetroDialogSettings()
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
                FirstAuxiliaryButtonText = Strings.Cancel
            };
        }

        /// <summary>
        /// Leaves the screen: panels, handlers and the viewed files are released, then Closed is
        /// raised.
        /// </summary>
        public void Close()
        {
            RemoveEventHandlerForWebPageCapture();
            // Only an existing meeting's id is reported to web page capture.
            if (!Appointment.IsNew)
            {
                Repository.WebPageCaptureModel.EditMeetingClosed(Appointment.MeetingId);
            }

            // Closed is raised without waiting for the viewed content to close. Exceptions from
            // that async void call surface on the dispatcher, not to the caller.
            CloseViewingContentAndForget();
            EventHandlerHelper.RaiseEvent(Closed, this);
        }

        private async void CloseViewingContentAndForget()
        {
            await CloseViewingContent();
        }

        protected override void OnDispose()
        {
            ReleaseSubViewModels();
            // Both file lists are gathered into one list before each view model is disposed.
            foreach (var fileVM in AppointmentFileViewModels.Concat(AppointmentReferenceFileViewModel).ToList())
            {
                fileVM.Dispose();
            }

            base.OnDispose();
        }

        /// <summary>
        /// Copies the meeting into a new one to create (same details, participants and files).
        /// </summary>
        public ICommand CopyAppointmentCommand
        {
            get
            {
                return copyAppointmentCommand ?? (copyAppointmentCommand = new RelayCommand(async p =>
                {
                    // Copying first leaves the current meeting as Cancel would; if the user stays,
                    // nothing is copied.
                    if (!await DoCancel())
                    {
                        return;
                    }

                    var copy = (Appointment)Appointment.Clone();
                    // An empty id and New status make the copy a new meeting. The current user
                    // becomes its organizer and facilitator, and the room link is dropped.
                    copy.MeetingId = Guid.Empty;
                    copy.Status = AppointmentStatusType.New;
                    copy.Organizer = new Participant(Repository.ProfileModel.UserProfile) { MeetingRole = MeetingRoleType.Facilitator, IsCurrentUser = true };
                    copy.MeetingTitle = string.Format(Strings.MeetingCopyLabelText, Appointment.MeetingTitle);
                    copy.RoomID = null;
                    // The current user is removed from the participants, being the organizer now.
                    var participants = copy.Participants.Where(pt => pt.User == null || pt.User.ID != currentUserId).ToList();
                    copy.Participants.Clear();
                    foreach (var participant in participants)
                    {
                        copy.Participants.Add(participant);
                    }

                    // The view type and both copy flags are set before SetLoaded, so it takes the
                    // create path: no self-booking load and no edit bookmark.
                    CurrentViewType = ViewType.Create;
                    meetingIdToLoad = null;
                    isCopying = true;
                    IsCopying = true;
                    Appointment = copy;
                    SetLoaded();
                    // The snapshot SetLoaded took is replaced with an empty meeting, so the copy
                    // always counts as edited: leaving asks to save it, and saving asks about
                    // mail.
                    originalAppointment = new Appointment();
                }, p => isLoaded && CurrentViewType == ViewType.Edit && IsVisibleCopy && !isEnableDrag));
            }
        }

        /// <summary>
        /// Deletes the meeting, mailing the participants if the user wants to.
        /// </summary>
        public ICommand DeleteAppointmentCommand
        {
            get
            {
                return deleteAppointmentCommand ?? (deleteAppointmentCommand = new RelayCommand(async p =>
                {
                    CurrentCommand = CommandType.Delete;
                    var confirm = await DialogManager.ShowMessageAsync(Strings.MeetingDeleteDialogText, MessageDialogStyle.AffirmativeAndNegative,
                        new MetroDialogSettings() { AffirmativeButtonText = Strings.OK_Button, NegativeButtonText = Strings.CancelButtonText });
                    if (confirm != MessageDialogResult.Affirmative)
                    {
                        CurrentCommand = CommandType.None;
                        return;
                    }

                    bool sendMail = false;
                    // The mail question is asked only when mails are allowed and there are
                    // participants; otherwise no mail is sent.
                    if (!DoNotSendMails && Appointment.Participants.Any())
                    {
                        var mail = await DoAskSendMailOrNot(Strings.Dialog_AskSendDeleteMail);
                        // Cancelling at the mail question cancels the delete, although it was
                        // already confirmed.
                        if (mail != MessageDialogResult.Affirmative && mail != MessageDialogResult.Negative)
                        {
                            CurrentCommand = CommandType.None;
                            return;
                        }

                        sendMail = mail == MessageDialogResult.Affirmative;
                    }

                    var progress = await DialogManager.ShowProgressAsync(string.Empty, Strings.Dialog_MeetingDelete, false, null, progressDialogSettings);
                    Exception error = null;
                    bool deleted = false;
                    try
                    {
                        deleted = await Repository.ApiService.DeleteMeetingAsync(Appointment.MeetingId.ToString(), sendMail);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    await progress.CloseAsync();
                    CurrentCommand = CommandType.None;
                    // A false result counts as failure too. The dialog then gets an exception
                    // carrying the failure text.
                    if (error != null || !deleted)
                    {
                        await TOErrorDialog.ShowError(Strings.Meeting_Edit_DeleteFailed, error ?? new InvalidOperationException(Strings.Meeting_Edit_DeleteFailed));
                        return;
                    }

                    // The snapshot is matched to the meeting, so a later closing check finds
                    // nothing unsaved.
                    originalAppointment = (Appointment)Appointment.Clone();
                    Close();
                }, p => isLoaded && CurrentViewType == ViewType.Edit && IsVisibleDelete && !isEnableDrag
                    && Appointment.Status != AppointmentStatusType.Started && Appointment.Status != AppointmentStatusType.Joined));
            }
        }

        /// <summary>
        /// What happened to the meeting, from the server's audit log.
        /// </summary>
        public ICommand ActivityLogCommand
        {
            get
            {
                return activityLogCommand ?? (activityLogCommand = new RelayCommand(async p =>
                {
                    var window = System.Windows.Application.Current.MainWindow as TOWindow;
                    Guid meetingId = Appointment.MeetingId;
                    // The dialog pages through events with the first callback and counts them with
                    // the second, both for the id captured here.
                    var dialog = new ActivityLogDialog(window,
                        async (start, end, pageNo, pageSize) =>
                            (await Repository.ApiService.GetAuditEvents(meetingId, start, end, pageNo, pageSize)).Select(ActivityLog.FromMeta),
                        (start, end) => Repository.ApiService.GetAuditEventCount(meetingId, start, end));
                    await DialogManager.ShowMessageAsync(window, dialog);
                }, p => isLoaded && CurrentViewType == ViewType.Edit && IsFacilitatorOrOrganizer));
            }
        }

        private void DebugLogger(string message)
        {
            App.logger.DebugFormat("AppointmentDetailVM, {0}", message);
        }

        #endregion
    }
}
