using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using RegexValidation = MelviNor.Utilities.RegexValidation;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The participants of the meeting on its edit screen (choosing them, their roles, groups,
    /// contacts, CSV lists, invitations) and the panels the screen opens (conference controls,
    /// guest library, survey, meeting key, self booking, several meetings at once).
    /// </summary>
    internal partial class AppointmentDetailViewModel
    {
        #region Panels

        private void CreateSubViewModels()
        {
            GroupListViewModel = new GroupListViewModel(Repository, false, false);
            SelectGroupViewModel = new SelectGroupViewModel(Repository, false);
            SelectGroupViewModel.Closed += SelectGroupViewModel_Closed;

            ConferenceControlVM = new ConferenceControlViewModel(Repository);
            ConferenceControlVM.Closed += ConferenceControlVM_Closed;

            AddParticipantsFromPeopleViewModel = new AddRemoveParticipantsViewModel(Repository);
            // Both people panels report through ParticipantPanel_Closed, which casts the sender to
            // AbstractAddParticipantViewModel.
            AddParticipantsFromPeopleViewModel.Closed += ParticipantPanel_Closed;
            AddAcquaintanceParticipantPanelVM = new AddAcquaintanceParticipantPanelViewModel(Repository);
            AddAcquaintanceParticipantPanelVM.Closed += ParticipantPanel_Closed;
            AddAcquaintanceParticipantPanelVM.AcquaintanceListIsUpdated += AddAcquaintanceParticipantPanelVM_AcquaintanceListIsUpdated;

            AddFilesFromContentViewModel = new AddFilesFromContentViewModel(Repository, AddFilesFromLibrary);

            CsvParticipantVM = new CSVParticipantViewModel(Repository);
            CsvAddEmailAsGuestVM = new CSVAddEmailAsGuestViewModel(Repository);
            CsvAddEmailAsGuestVM.Closed += CsvAddEmailAsGuestVM_Closed;
            AddDroppedEmailListVM = new AddDroppedEmailListViewModel(Repository);
            AddDroppedEmailListVM.Closed += AddDroppedEmailListVM_Closed;
        }

        private void ReleaseSubViewModels()
        {
            // Handlers are detached before the panels are disposed, so nothing a panel raises
            // while being disposed reaches this screen.
            SelectGroupViewModel.Closed -= SelectGroupViewModel_Closed;
            ConferenceControlVM.Closed -= ConferenceControlVM_Closed;
            AddParticipantsFromPeopleViewModel.Closed -= ParticipantPanel_Closed;
            AddAcquaintanceParticipantPanelVM.Closed -= ParticipantPanel_Closed;
            AddAcquaintanceParticipantPanelVM.AcquaintanceListIsUpdated -= AddAcquaintanceParticipantPanelVM_AcquaintanceListIsUpdated;
            CsvAddEmailAsGuestVM.Closed -= CsvAddEmailAsGuestVM_Closed;
            AddDroppedEmailListVM.Closed -= AddDroppedEmailListVM_Closed;
            // These two panels are not created in CreateSubViewModels and may be null here.
            if (GuestLibrarySettingPanelVM != null)
            {
                GuestLibrarySettingPanelVM.Closed -= GuestLibrarySettingPanelVM_Closed;
            }

            if (BookmarkListVM != null)
            {
                BookmarkListVM.ViewBookmarkNotification -= BookmarkListVM_ViewBookmarkNotification;
            }

            AddParticipantsFromPeopleViewModel.Dispose();
            AddAcquaintanceParticipantPanelVM.Dispose();
            AddFilesFromContentViewModel.Dispose();
            SelectGroupViewModel.Dispose();
            ConferenceControlVM.Dispose();
        }

        /// <summary>
        /// The chat, video and screen controls chosen in the panel become the meeting's.
        /// </summary>
        private void ConferenceControlVM_Closed(object sender, EventArgs e)
        {
            // The panel's choices overwrite the meeting's settings on every close.
            Appointment.ChatControl = ConferenceControlVM.ChatControl;
            Appointment.ConferenceJoinControl = ConferenceControlVM.SelectedConferenceAction;
            Appointment.VideoScreenSizeControl = ConferenceControlVM.SelectedVideoScreenSize;
            Appointment.VideoDisplayNumberForFacilitator = ConferenceControlVM.SelectedNumberForFacilitator;
            Appointment.VideoDisplayNumberForParticipant = ConferenceControlVM.SelectedNumberForParticipant;
        }

        private void GuestLibrarySettingPanelVM_Closed(object sender, EventArgs e)
        {
            IsGuestLibrarySettingsPanelOpened = false;
            // A switched-off setting clears the end date.
            Appointment.GuestLibraryEndDate = GuestLibrarySettingPanelVM.IsGuestLibrarySettingOn ? GuestLibrarySettingPanelVM.EndDate : null;
        }

        private void OpenGuestLibrarySettingsPanel()
        {
            if (GuestLibrarySettingPanelVM == null)
            {
                return;
            }

            // The panel is refilled from the meeting each time it opens.
            GuestLibrarySettingPanelVM.DoSetValue(Appointment.StartTime, Appointment.GuestLibraryEndDate);
            GuestLibrarySettingPanelVM.IsVisible = true;
            IsGuestLibrarySettingsPanelOpened = true;
        }

        #endregion

        #region Participants

        public ICommand AddParticipantsCommand
        {
            get
            {
                // The button stays disabled once the limit is reached. Without edit rights the
                // panel may add people but not untick those already listed.
                return addParticipantsCommand ?? (addParticipantsCommand = new RelayCommand(p =>
                {
                    bool allowUnselect = IsEnableEditing;
                    if (IsUserDirectoryEnabled)
                    {
                        AddAcquaintanceParticipantPanelVM.LoadViewModel(OrganizerAsUserDirectoryParticipant(),
                            Appointment.Participants, StrictMeetingParticipantsCheck, MaximumConcurrentConnection, allowUnselect);
                    }
                    else
                    {
                        // The guest capacity is passed as a callback, so the panel reads the
                        // current self-booking setting. It yields 0 when self booking is absent or
                        // off.
                        AddParticipantsFromPeopleViewModel.LoadViewModel(Appointment.Organizer, Appointment.Participants, StrictMeetingParticipantsCheck,
                            MaximumConcurrentConnection, allowUnselect, () => SelfBookingSettingViewModel != null && SelfBookingSettingViewModel.IsSettingOn ? SelfBookingSettingViewModel.GetSavedGuestCapacity : 0);
                    }
                }, p => IsVisibleAddParticipant && !isEnableDrag && CanAddMoreParticpants));
            }
        }

        /// <summary>
        /// The organizer as the contact panels take it (a user of a tenant with a directory).
        /// </summary>
        private UserDirectoryParticipant OrganizerAsUserDirectoryParticipant()
        {
            ParticipantBase organizer = Appointment.Organizer;
            // A directory participant is passed through as is. Any other organizer is wrapped in a
            // new object each call, with null names when the user has none.
            var asDirectory = organizer as UserDirectoryParticipant;
            if (asDirectory != null)
            {
                return asDirectory;
            }

            var user = organizer.User;
            var named = user as NamedUserBase;
            var member = new UserDirectoryMember()
            {
                ID = user.ID,
                Email = user.Email,
                FirstName = named != null ? named.FirstName : null,
                LastName = named != null ? named.LastName : null
            };
            return new UserDirectoryParticipant(member) { MeetingRole = organizer.MeetingRole, IsCurrentUser = organizer.IsCurrentUser };
        }

        /// <summary>
        /// The participants chosen in a panel become the meeting's (the organizer, listed first
        /// there, stays the organizer).
        /// </summary>
        private void ParticipantPanel_Closed(object sender, EventArgs e)
        {
            var panel = (AbstractAddParticipantViewModel)sender;
            // The organizer is dropped from the panel's list by reference, so only the very object
            // held in Appointment.Organizer is left out. An equal copy, such as the wrapper built
            // by OrganizerAsUserDirectoryParticipant, passes through as a participant.
            var chosen = panel.NewParticipants.Where(pt => !ReferenceEquals(pt, Appointment.Organizer)).ToList();
            // Existing entries whose user was chosen again are kept as they are, so a role such as
            // facilitator survives. Entries not chosen again are dropped, which is how unticking
            // someone in the panel removes them. Entries with no user are never kept.
            var kept = Appointment.Participants.Where(pt => chosen.Any(c => c.User != null && pt.User != null && c.User.IsIdentical(pt.User))).ToList();
            // Clearing and refilling keeps the surviving entries in their old order, ahead of the
            // newcomers.
            Appointment.Participants.Clear();
            foreach (var participant in kept)
            {
                Appointment.Participants.Add(participant);
            }

            // Only people not already kept are added, always as plain participants whatever role
            // the panel gave them. Every kept entry has a user, because of the filter above.
            foreach (var participant in chosen.Where(c => !kept.Any(k => k.User.IsIdentical(c.User))))
            {
                participant.MeetingRole = MeetingRoleType.Participant;
                Appointment.Participants.Add(participant);
            }

            UpdateCanAddMoreParticipants();
            OnPropertyChanged(nameof(MaximumConcurrentConnectionLabelAndValue));
            OnPropertyChanged(nameof(ParticipantListWithGuest));
        }

        private void AddAcquaintanceParticipantPanelVM_AcquaintanceListIsUpdated(object sender, bool e)
        {
            EventHandlerHelper.RaiseEvent(AcquaintanceUserListUpdate, this);
        }

        public ICommand RemoveParticipantsCommand
        {
            get
            {
                return removeParticipantsCommand ?? (removeParticipantsCommand = new RelayCommand(p =>
                {
                    // The selection is copied first because removing from a collection while
                    // enumerating it throws.
                    foreach (var participant in Appointment.Participants.Where(pt => pt.IsSelected).ToList())
                    {
                        Appointment.Participants.Remove(participant);
                    }

                    UpdateCanAddMoreParticipants();
                    OnPropertyChanged(nameof(MaximumConcurrentConnectionLabelAndValue));
                    OnPropertyChanged(nameof(ParticipantListWithGuest));
                }, p => IsVisibleAddParticipant && !isEnableDrag && AnySelectedParticipant()));
            }
        }

        public ICommand FacilitatorOnCommand
        {
            get { return facilitatorOnCommand ?? (facilitatorOnCommand = new RelayCommand(p => SetRoleOfSelected(MeetingRoleType.Facilitator), p => CanChangeRoles())); }
        }

        public ICommand FacilitatorOffCommand
        {
            get { return facilitatorOffCommand ?? (facilitatorOffCommand = new RelayCommand(p => SetRoleOfSelected(MeetingRoleType.Participant), p => CanChangeRoles())); }
        }

        private bool CanChangeRoles()
        {
            return isLoaded && !isEnableDrag && IsEnableEditMeetingDetails && AnySelectedParticipant();
        }

        /// <summary>
        /// Guests cannot be facilitators.
        /// </summary>
        private void SetRoleOfSelected(MeetingRoleType role)
        {
            foreach (var participant in Appointment.Participants.Where(pt => pt.IsSelected))
            {
                // Guests keep their role when facilitator is asked for, but they are still
                // deselected.
                if (!(role == MeetingRoleType.Facilitator && participant.User is Guest))
                {
                    participant.MeetingRole = role;
                }

                participant.IsSelected = false;
            }
        }

        private bool AnySelectedParticipant()
        {
            // With no meeting loaded, nothing counts as selected.
            return Appointment != null && Appointment.Participants.Any(pt => pt.IsSelected);
        }

        /// <summary>
        /// True while the participant limit leaves room for one more (showMessage tells the user
        /// when it does not).
        /// </summary>
        private bool CanAddMoreParticipant(bool showMessage)
        {
            // Adding is blocked only when the strict check is on, the limit is shown, and the
            // count has reached the maximum. With a maximum of 10, a count of 9 still allows one
            // more and a count of 10 blocks.
            bool canAdd = !StrictMeetingParticipantsCheck || !DisplayMaximumConcurrentConnectionInformation
                || ParticipantCountWithOrganizerAndSelfBooking < MaximumConcurrentConnection;
            if (!canAdd && showMessage)
            {
                // The message is shown without waiting for it, and the result is still returned at
                // once.
                DialogManager.ShowMessageAsync(string.Format(Strings.AddGuest_ParticipantLimitError, MaximumConcurrentConnection));
            }

            return canAdd;
        }

        private void UpdateCanAddMoreParticipants()
        {
            // Before the screen has loaded, the flags keep their current values.
            if (!isLoaded)
            {
                return;
            }

            CanAddMoreParticpants = CanAddMoreParticipant(false);
            // The reached and exceeded flags ignore the strict check, so a tenant without it still
            // sees the warnings while adding stays allowed. With a maximum of 10, a count of 10 is
            // reached but not exceeded, and 11 is both.
            MaximumConcurrentConnectionReached = DisplayMaximumConcurrentConnectionInformation && ParticipantCountWithOrganizerAndSelfBooking >= MaximumConcurrentConnection;
            MaximumConcurrentConnectionExceeded = DisplayMaximumConcurrentConnectionInformation && ParticipantCountWithOrganizerAndSelfBooking > MaximumConcurrentConnection;
        }

        /// <summary>
        /// Adds the selected participants to a group the user picks.
        /// </summary>
        public ICommand AddParticipantsToGroupCommand
        {
            get
            {
                return addParticipantsToGroupCommand ?? (addParticipantsToGroupCommand = new RelayCommand(async p =>
                {
                    await GroupListViewModel.GetGroups(string.Empty, false);
                    SelectGroupViewModel.LoadViewModel(GroupListViewModel.Groups);
                }, p => isLoaded && !isEnableDrag && !IsUserDirectoryEnabled && AnySelectedParticipant()));
            }
        }

        private async void SelectGroupViewModel_Closed(object sender, EventArgs e)
        {
            var group = SelectGroupViewModel.SelectedGroup;
            if (group == null)
            {
                return;
            }

            var progress = await DialogManager.ShowProgressAsync(Strings.PeopleView_Group_AddToGroup, Strings.PLEASE_WAIT, false, null, progressDialogSettings);
            var failed = new List<string>();
            // Members are added one call at a time. A failure is collected and the loop goes on,
            // and every participant is deselected either way.
            foreach (var participant in Appointment.Participants.Where(pt => pt.IsSelected).ToList())
            {
                var result = await Repository.ApiService.AddGroupMember(group.GroupId.ToString(), participant.User.ToMeta());
                if (result.HasError)
                {
                    failed.Add(participant.User.DisplayName);
                }

                participant.IsSelected = false;
            }

            await progress.CloseAsync();
            if (failed.Any())
            {
                await DialogManager.ShowMessageAsync(string.Format(Strings.PeopleView_Group_ErrorinAddingUser, string.Join(", ", failed)));
            }

            // The event fires even when some additions failed. It does not fire when no group was
            // picked.
            EventHandlerHelper.RaiseEvent(AddParticipantToGroupDone, this, group);
        }

        /// <summary>
        /// Adds the selected participants to the user's contacts (tenants with a user directory).
        /// </summary>
        private async void AddParticipantToAcquaintanceList()
        {
            var progress = await DialogManager.ShowProgressAsync(Strings.UserDirectory_AddParticipantToAcquaintance, Strings.PeopleView_AddingUsers, false, null, progressDialogSettings);
            bool added = false;
            foreach (var participant in Appointment.Participants.Where(pt => pt.IsSelected).ToList())
            {
                var member = new UserDirectoryMember()
                {
                    Email = participant.User.Email,
                    RequestFriendship = true
                };
                // Only directory members carry names. Anyone else is sent with just the address.
                var named = participant.User as UserDirectoryMember;
                if (named != null)
                {
                    member.FirstName = named.FirstName;
                    member.LastName = named.LastName;
                }

                var result = await Repository.ApiService.AddUserDirectoryMember(member.ToAddMeta(), Repository.ApiService.UserID);
                // The contact list is refreshed if at least one addition succeeded. Failures are
                // not reported.
                added |= !result.HasError;
                participant.IsSelected = false;
            }

            await progress.CloseAsync();
            if (added)
            {
                EventHandlerHelper.RaiseEvent(AcquaintanceUserListUpdate, this);
            }
        }

        /// <summary>
        /// Text with e-mail addresses dropped on the participants adds those people.
        /// </summary>
        private void OnDragOver2ParticipantList(DropInfo dropInfo)
        {
            // Only text drops are accepted, and none while isEnableDrag is set.
            dropInfo.Effects = IsVisibleAddParticipant && !isEnableDrag && dropInfo.Data != null
                && (dropInfo.Data.GetDataPresent(DataFormats.UnicodeText) || dropInfo.Data.GetDataPresent(DataFormats.Text))
                ? DragDropEffects.Copy
                : DragDropEffects.None;
        }

        private async void OnDrop2ParticipantList(DropInfo dropInfo)
        {
            if (!IsVisibleAddParticipant || isEnableDrag || dropInfo.Data == null)
            {
                return;
            }

            // Unicode text is read first, and plain text is the fallback when it is absent.
            var text = (dropInfo.Data.GetData(DataFormats.UnicodeText) ?? dropInfo.Data.GetData(DataFormats.Text)) as string;
            var emails = (text ?? string.Empty).Split(new[] { ',', ';', ' ', '\t', '\r', '\n', '<', '>' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(RegexValidation.IsValidEmailNoASCII)
                .Where(m => !Appointment.Participants.Any(pt => pt.User != null && string.Equals(pt.User.Email, m, StringComparison.OrdinalIgnoreCase)))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (!emails.Any())
            {
                return;
            }

            // On directory tenants the contact panel takes the addresses and does its own adding,
            // so nothing below runs.
            if (IsUserDirectoryEnabled)
            {
                await AddAcquaintanceParticipantPanelVM.DoAddDroppedEmails(emails, OrganizerAsUserDirectoryParticipant(),
                    Appointment.Participants, StrictMeetingParticipantsCheck, MaximumConcurrentConnection, IsEnableEditing);
                return;
            }

            var found = await CsvParticipantVM.GetUserDetails(emails);
            var users = new ObservableCollection<UserSelectionViewModel>();
            // Users found and addresses with no account are both offered, preselected. When the
            // lookup yields nothing, every address is offered as a new guest.
            if (found != null && found.CSVParticipantData != null)
            {
                foreach (var user in found.CSVParticipantData.CsvUserDetailsList)
                {
                    users.Add(new UserSelectionViewModel(user) { IsSelected = true });
                }

                foreach (var guest in found.CSVParticipantData.InvalidUserList)
                {
                    users.Add(new UserSelectionViewModel(guest) { IsSelected = true });
                }
            }
            else
            {
                foreach (var email in emails)
                {
                    users.Add(new UserSelectionViewModel(new Guest(email)) { IsSelected = true });
                }
            }

            // The current counts are handed over so the dialog can hold the additions to the
            // participant and guest limits.
            AddDroppedEmailListVM.DisplayUserList(MaximumConcurrentConnection, StrictMeetingParticipantsCheck, ParticipantCountWithOrganizerAndSelfBooking,
                Appointment.Participants.Count(pt => pt.User is Guest), MaxGuestCount, users);
        }

        private void AddDroppedEmailListVM_Closed(object sender, EventArgs e)
        {
            foreach (var participant in AddDroppedEmailListVM.SelectedUsers.ToList())
            {
                // The duplicate check is repeated here because entries may have been added while
                // the dialog was open.
                if (!Appointment.Participants.Any(pt => pt.User != null && pt.User.IsIdentical(participant.User)))
                {
                    participant.MeetingRole = MeetingRoleType.Participant;
                    Appointment.Participants.Add(participant);
                }
            }

            // Clearing the choice means the next drop starts with an empty selection.
            AddDroppedEmailListVM.SelectedUsers.Clear();
            UpdateCanAddMoreParticipants();
        }

        #endregion

        #region CSV

        /// <summary>
        /// Reads a CSV of addresses (or user names): the users found join the meeting, the rest
        /// are offered as guests.
        /// </summary>
        private async void DoProcessCSV()
        {
            string path = CsvParticipantVM.ShowCSVFileDialog();
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // With user-name search on, a row's keyword may be a user name rather than an address.
            var rows = await CsvParticipantVM.DoReadCSVFile(path, configModel.IsEnableSearchUserName);
            if (rows == null || !rows.Any())
            {
                return;
            }

            var progress = await DialogManager.ShowProgressAsync(Strings.ParticipantsList_PreparingMessage, Strings.PLEASE_WAIT, false, null, progressDialogSettings);
            // Rows without a keyword are not sent to the lookup. A null answer ends the import
            // silently.
            var found = await CsvParticipantVM.GetUserDetails(rows.Select(r => r.Participant_User_KeyWord).Where(m => !string.IsNullOrEmpty(m)));
            await progress.CloseAsync();
            if (found == null)
            {
                return;
            }

            if (found.Error != null)
            {
                await TOErrorDialog.ShowError(Strings.CSVParticipant_ErrMsg_CSV_Error, found.Error);
                return;
            }

            foreach (var user in found.CSVParticipantData.CsvUserDetailsList)
            {
                // The limit is checked before each add, and users beyond it are left out without a
                // message. Users already listed are skipped.
                if (!Appointment.Participants.Any(pt => pt.User != null && pt.User.IsIdentical(user)) && CanAddMoreParticipant(false))
                {
                    Appointment.Participants.Add(new Participant(user) { MeetingRole = MeetingRoleType.Participant });
                }
            }

            UpdateCanAddMoreParticipants();
            // Entries with no account come back here and are offered as guests, together with the
            // current counts so that dialog can apply the limits.
            var guests = found.CSVParticipantData.InvalidUserList;
            if (guests.Any())
            {
                CsvAddEmailAsGuestVM.DisplayEmailList(Appointment.Participants.Count(pt => pt.User is Guest), MaxGuestCount, guests,
                    MaximumConcurrentConnection, ParticipantCountWithOrganizerAndSelfBooking);
            }
        }

        private void CsvAddEmailAsGuestVM_Closed(object sender, EventArgs e)
        {
            // A null list is treated as empty, so nothing is added. Addresses already listed are
            // skipped regardless of case.
            var emails = CsvAddEmailAsGuestVM.EmailToAddAsGuest ?? new List<string>();
            foreach (var email in emails)
            {
                if (!Appointment.Participants.Any(pt => pt.User != null && string.Equals(pt.User.Email, email, StringComparison.OrdinalIgnoreCase)))
                {
                    Appointment.Participants.Add(new GuestParticipant(new Guest(email)) { MeetingRole = MeetingRoleType.Participant });
                }
            }

            UpdateCanAddMoreParticipants();
        }

        /// <summary>
        /// Saves the participant list of the saved meeting to a CSV file (exportType: the list's
        /// kind, e.g. "email").
        /// </summary>
        private void DoExportParticipantCSV(string exportType)
        {
            string fileName = CsvParticipantVM.GetCSVSuggestedFileName(Appointment.MeetingTitle, exportType);
            string path;
            if (!CsvParticipantVM.GetDownloadPath(fileName, out path))
            {
                return;
            }

            // Without a room id, a room meeting is exported by its meeting id.
            if (isRoomBaseMeeting && roomId.HasValue)
            {
                CsvParticipantVM.DoExportListFromRoom(roomId.Value, path, exportType);
            }
            else
            {
                CsvParticipantVM.DoExportListFromMeeting(Appointment.MeetingId, path, exportType);
            }
        }

        #endregion

        #region Invitations

        /// <summary>
        /// Sends the invitation again to the selected participants who have an address.
        /// </summary>
        public ICommand ResendEmailForSelectedParticipantsCommand
        {
            get
            {
                return resendEmailForSelectedParticipantsCommand ?? (resendEmailForSelectedParticipantsCommand = new RelayCommand(async p =>
                {
                    var selected = Appointment.Participants.Where(pt => pt.IsSelected).ToList();
                    await ResendInvitation(selected);
                }, p => isLoaded && CurrentViewType == ViewType.Edit && IsEnableResendMail && AnySelectedParticipant()));
            }
        }

        private async Task ResendInvitation(IList<ParticipantBase> participants)
        {
            var withMail = participants.Where(pt => pt.User != null && !string.IsNullOrEmpty(pt.User.Email)).ToList();
            var withoutMail = participants.Except(withMail).ToList();
            var window = System.Windows.Application.Current.MainWindow as TOWindow;
            var confirm = await DialogManager.ShowMessageAsync(window, new ResendEmailForSelectedParticipantsDialog(window,
                string.Join("\r\n", withMail.Select(pt => pt.User.DisplayName)),
                string.Join("\r\n", withoutMail.Select(pt => pt.User != null ? pt.User.DisplayName : string.Empty)),
                isRoomBaseMeeting));
            // If the user declines or no one has an address, nothing is sent and the selection is
            // left as it was.
            if (confirm != MessageDialogResult.Affirmative || !withMail.Any())
            {
                return;
            }

            // Guests and users go to the server in separate id lists, split by the user's type.
            var meta = new SendInvitationMailMeta()
            {
                UserIds = withMail.Where(pt => !(pt.User is Guest)).Select(pt => pt.User.ID.ToString()).ToList(),
                GuestIds = withMail.Where(pt => pt.User is Guest).Select(pt => pt.User.ID.ToString()).ToList()
            };
            var progress = await DialogManager.ShowProgressAsync(string.Empty, Strings.Dialog_ResendingMail, false, null, progressDialogSettings);
            var result = isRoomBaseMeeting && roomId.HasValue
                ? await Repository.ApiService.SendRoomInvitationMail(meta, roomId.ToString())
                : await Repository.ApiService.SendMeetingInvitationMail(meta, Appointment.MeetingId.ToString());
            await progress.CloseAsync();
            // Every participant passed in is deselected after sending, including those without an
            // address, whatever the result.
            foreach (var participant in participants)
            {
                participant.IsSelected = false;
            }

            if (result.HasError)
            {
                await TOErrorDialog.ShowError(Strings.Dialog_ResendingMail, result.Exception);
            }
        }

        #endregion

        #region Survey, meeting key, guest details

        /// <summary>
        /// Surveys belong to a saved meeting: an unsaved one is saved first (if the user agrees),
        /// then the kind of survey is chosen when both kinds are on.
        /// </summary>
        private async void CheckMeetingEditsToDisplayCreateSurvey()
        {
            if (!await EnsureSaved(Strings.Survey_Dialog_AskSaveMeeting))
            {
                return;
            }

            // When both kinds are on, the user picks one. When neither is on, nothing opens.
            if (configModel.EnableSurvey && configModel.EnableSurveyGroup)
            {
                SurveyListTypeVisibility = Visibility.Visible;
            }
            else if (configModel.EnableSurvey)
            {
                CreateSurveyPanelVM();
            }
            else if (configModel.EnableSurveyGroup)
            {
                DisplaySurveyGroup();
            }
        }

        /// <summary>
        /// True when the meeting exists on the server with nothing unsaved, after saving it if
        /// the user agreed to.
        /// </summary>
        private async Task<bool> EnsureSaved(string question)
        {
            // A meeting that is already saved and unchanged needs no question.
            if (!Appointment.IsNew && !Appointment.IsEdited(originalAppointment))
            {
                return true;
            }

            var answer = await DialogManager.ShowMessageAsync(question, MessageDialogStyle.AffirmativeAndNegative,
                new MetroDialogSettings() { AnimateHide = false, AnimateShow = false, AffirmativeButtonText = Strings.YES, NegativeButtonText = Strings.NO });
            // The save runs only when the user says yes. A refusal or a failed save returns false.
            if (answer != MessageDialogResult.Affirmative || !await DoSave())
            {
                return false;
            }

            // Once saved, the meeting is shown in the edit view.
            CurrentViewType = ViewType.Edit;
            return true;
        }

        private Guid MeetingOrRoomId
        {
            get { return isRoomBaseMeeting && roomId.HasValue ? roomId.Value : Appointment.MeetingId; }
        }

        private void CreateSurveyPanelVM()
        {
            SurveyCreatePanelVM = new SurveyCreatePanelViewModel(Repository, MeetingOrRoomId, isRoomBaseMeeting, false) { IsVisible = true };
        }

        private async void DisplaySurveyGroup()
        {
            DebugLogger("DisplaySurveyGroup");
            SurveyGroupVM = new SurveyGroupViewModel(Repository.ApiService, MeetingOrRoomId.ToString(), isRoomBaseMeeting);
            await DialogManager.ShowMessageAsync(new SurveyGroupDialog(System.Windows.Application.Current.MainWindow as TOWindow, SurveyGroupVM));
        }

        /// <summary>
        /// Who may join the saved meeting with its key, and how.
        /// </summary>
        public ICommand MeetingKeySettingCommand
        {
            get
            {
                return meetingKeySettingCommand ?? (meetingKeySettingCommand = new RelayCommand(async p =>
                {
                    // Room meetings are addressed by their room, so no save is asked for. Without
                    // a room id the meeting id is used.
                    if (!isRoomBaseMeeting && !await EnsureSaved(Strings.MeetingKey_Dialog_AskSaveMeeting))
                    {
                        return;
                    }

                    var details = isRoomBaseMeeting && roomId.HasValue
                        ? await Repository.ApiService.GetMeetingRoomKeyDetails(roomId.ToString())
                        : await Repository.ApiService.GetMeetingKeyDetails(Appointment.MeetingId.ToString());
                    if (details.HasError)
                    {
                        await TOErrorDialog.ShowError(Strings.MeetingKey_Title, details.Exception);
                        return;
                    }

                    MeetingKeyVM = new MeetingKeyViewModel(MeetingKey.FromMeta(details.Result), Repository, MeetingOrRoomId.ToString(), isRoomBaseMeeting);
                    var window = System.Windows.Application.Current.MainWindow as TOWindow;
                    await DialogManager.ShowMessageAsync(window, new MeetingKeySettingViewDialog(window, MeetingKeyVM));
                }, p => isLoaded && AllowJoinByMeetingKey && IsFacilitatorOrOrganizer));
            }
        }

        #endregion

        #region Self booking

        public SelfBookingSettingViewModel SelfBookingSettingViewModel
        {
            get { return selfBookingSettingViewModel; }
            private set { SetProperty(ref selfBookingSettingViewModel, value); }
        }

        public SelfBookingParticipantViewModel SelfBookingParticipantViewModel
        {
            get { return selfBookingParticipantViewModel; }
            private set { SetProperty(ref selfBookingParticipantViewModel, value); }
        }

        private async void LoadSelfBookingSetting()
        {
            var result = await Repository.ApiService.GetSelfBookingMeetingSetting(Appointment.MeetingId.ToString());
            // A failed or empty answer falls back to default settings.
            var model = !result.HasError && result.Result != null
                ? SelfBookingSettingModel.FromMeta(result.Result, Appointment.StartTime)
                : new SelfBookingSettingModel();
            SelfBookingSettingViewModel = new SelfBookingSettingViewModel(model, Repository, Appointment, LoadSelfBookingParticipants, () => true);
            UpdateCanAddMoreParticipants();
        }

        /// <summary>
        /// The people who booked themselves in; returns how many.
        /// </summary>
        private async Task<int> LoadSelfBookingParticipants()
        {
            var result = await Repository.ApiService.GetSelfBookingMeetingParticipants(Appointment.MeetingId.ToString());
            if (result.HasError)
            {
                // On error the current list is left untouched and 0 is returned.
                return 0;
            }

            // The list is cleared before refilling, so it holds exactly what the server returned.
            Appointment.SelfBookingParticipants.Clear();
            foreach (var meta in result.Result)
            {
                Appointment.SelfBookingParticipants.Add(SelfBookingParticipant.FromMeta(meta, Appointment.MeetingAccessCode));
            }

            return Appointment.SelfBookingParticipants.Count;
        }

        public ICommand SelfBookingSettingCommand
        {
            get
            {
                return selfBookingSettingCommand ?? (selfBookingSettingCommand = new RelayCommand(async p =>
                {
                    if (!await EnsureSaved(Strings.SelfBooking_AskSaveMeeting))
                    {
                        return;
                    }

                    if (SelfBookingSettingViewModel == null)
                    {
                        // This click only loads the setting and does not call
                        // OpenSelfBookingSetting.
                        LoadSelfBookingSetting();
                        return;
                    }

                    SelfBookingSettingViewModel.OpenSelfBookingSetting();
                }, p => isLoaded && IsSelfBookingEnabled && IsFacilitatorOrOrganizer && !isMultipleCreateMeeting && !isRoomBaseMeeting));
            }
        }

        public ICommand ResendEmailForSelectedSelfBookingParticipantsCommand
        {
            get
            {
                return resendEmailForSelectedSelfBookingParticipantsCommand ?? (resendEmailForSelectedSelfBookingParticipantsCommand = new RelayCommand(async p =>
                {
                    await ResendInvitation(Appointment.SelfBookingParticipants.Where(pt => pt.IsSelected).ToList());
                }, p => isLoaded && Appointment.SelfBookingParticipants.Any(pt => pt.IsSelected)));
            }
        }

        /// <summary>
        /// Cancels the bookings selected (saved with the meeting).
        /// </summary>
        public ICommand RemoveSelfBookingParticipantsCommand
        {
            get
            {
                return removeSelfBookingParticipantsCommand ?? (removeSelfBookingParticipantsCommand = new RelayCommand(p =>
                {
                    foreach (var participant in Appointment.SelfBookingParticipants.Where(pt => pt.IsSelected).ToList())
                    {
                        Appointment.SelfBookingParticipants.Remove(participant);
                    }

                    UpdateCanAddMoreParticipants();
                }, p => isLoaded && IsEnableEditMeetingDetails && Appointment.SelfBookingParticipants.Any(pt => pt.IsSelected)));
            }
        }

        public ICommand ViewSelfBookingParticipantCommand
        {
            get
            {
                return viewSelfBookingParticipantCommand ?? (viewSelfBookingParticipantCommand = new RelayCommand(p =>
                {
                    // CanExecute ensures the parameter is a SelfBookingParticipant, so the cast
                    // holds.
                    SelfBookingParticipantViewModel = new SelfBookingParticipantViewModel((SelfBookingParticipant)p, Repository, Appointment.MeetingId.ToString());
                }, p => p is SelfBookingParticipant));
            }
        }

        #endregion

        #region Several meetings at once

        public MultipleMeetingCreateScheduleViewModel MultipleMeetingCreateScheduleVM
        {
            get { return multipleMeetingCreateScheduleVM; }
            private set { SetProperty(ref multipleMeetingCreateScheduleVM, value); }
        }

        /// <summary>
        /// The titles get a number: "Title (1)", "Title (2)", ...
        /// </summary>
        public bool IsMultipleMeetingTitleNumberingOn
        {
            get { return isMultipleMeetingTitleNumberingOn; }
            set { SetProperty(ref isMultipleMeetingTitleNumberingOn, value); }
        }

        public bool DisplayMultipleScheduleList
        {
            get { return displayMultipleScheduleList; }
            set { SetProperty(ref displayMultipleScheduleList, value); }
        }

        /// <summary>
        /// The number of the first meeting (text typed by the user; 1 when not a number).
        /// </summary>
        public string StartNumToCreateMeeting
        {
            // An untouched start number reads as "1".
            get { return startNumToCreateMeeting ?? "1"; }
            set { SetProperty(ref startNumToCreateMeeting, value); }
        }

        public string TotalMeetingNumStr
        {
            get
            {
                // Until the user types a total, it shows the number of schedule lines, or "0" with
                // no schedule.
                return totalMeetingNumStr ?? (MultipleMeetingCreateScheduleVM != null ? MultipleMeetingCreateScheduleVM.CurrentScheduleCount.ToString() : "0");
            }
            set { SetProperty(ref totalMeetingNumStr, value); }
        }

        public bool ShowNumberingDetails
        {
            get { return showNumberingDetails; }
            set { SetProperty(ref showNumberingDetails, value); }
        }

        /// <summary>
        /// Numbering starts again at the start number rather than going on from earlier meetings.
        /// </summary>
        public bool ToRestartCounting
        {
            get { return toRestartCounting; }
            set { SetProperty(ref toRestartCounting, value); }
        }

        public ICommand MultipleMeetingScheduleSettingCommand
        {
            get
            {
                return multipleMeetingScheduleSettingCommand ?? (multipleMeetingScheduleSettingCommand = new RelayCommand(p =>
                {
                    MultipleMeetingCreateScheduleVM.PanelVisibility = Visibility.Visible;
                    DisplayMultipleScheduleList = true;
                }, p => isLoaded && MultipleMeetingCreateScheduleVM != null));
            }
        }

        public ICommand ShowNumberingDetailsCommand
        {
            get { return showNumberingDetailsCommand ?? (showNumberingDetailsCommand = new RelayCommand(p => ShowNumberingDetails = !ShowNumberingDetails)); }
        }

        public ICommand CreateBulkMeetingCommand
        {
            get
            {
                return createBulkMeetingCommand ?? (createBulkMeetingCommand = new RelayCommand(async p =>
                {
                    // The command type is reset afterwards whether or not the save succeeded. The
                    // screen closes only on success.
                    CurrentCommand = CommandType.Create;
                    if (await DoSave())
                    {
                        Close();
                    }

                    CurrentCommand = CommandType.None;
                }, p => CanSave() && MultipleMeetingCreateScheduleVM != null && MultipleMeetingCreateScheduleVM.MeetingScheduleList.Count > 0));
            }
        }

        /// <summary>
        /// One meeting per schedule line, copies of this one at the line's times; null when all
        /// were created, else the error of the first that was not.
        /// </summary>
        private async Task<Exception> CreateScheduledMeetings()
        {
            int number;
            // Text that is not a whole number, such as "abc" or an empty box, starts the numbering
            // at 1.
            if (!int.TryParse(StartNumToCreateMeeting, out number))
            {
                number = 1;
            }

            Exception firstError = null;
            // Ordering by start time makes the numbers follow the calendar. For example, a start
            // number of 5 with three lines gives "Title (5)", "Title (6)" and "Title (7)",
            // earliest first.
            foreach (var schedule in MultipleMeetingCreateScheduleVM.MeetingScheduleList.OrderBy(s => s.StartDateTime).ToList())
            {
                // Each line gets its own clone, so the meeting being edited keeps its own times
                // and title.
                var meeting = (Appointment)Appointment.Clone();
                meeting.StartTime = schedule.StartDateTime;
                meeting.EndTime = schedule.EndDateTime;
                if (IsMultipleMeetingTitleNumberingOn)
                {
                    // The number is appended to the edited meeting's title, not the clone's, so
                    // numbers never pile up as "Title (1) (2)".
                    meeting.MeetingTitle = string.Format("{0} ({1})", Appointment.MeetingTitle, number);
                }

                // The counter advances even when numbering is off or creation fails. A failed line
                // still uses up its number, so the later titles keep theirs.
                number++;
                try
                {
                    await meeting.Create(Repository.ApiService);
                    schedule.ErrorMessage = null;
                }
                catch (Exception ex)
                {
                    // A failure is recorded on its line and the loop goes on with the rest. A
                    // later success on a retried line clears its old message.
                    schedule.ErrorMessage = ex.Message;
                    // Only the first exception is returned. The others remain visible only as line
                    // messages.
                    firstError = firstError ?? ex;
                }
            }

            return firstError;
        }

        #endregion
    }
}
