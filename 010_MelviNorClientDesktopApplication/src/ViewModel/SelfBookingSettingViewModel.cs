/*
 * View model behind a panel that edits one appointment's self-booking settings. It keeps a clone
 * of the model as loaded and compares the live model against it: the clone enables Apply, restores
 * values on Cancel and supplies the old metadata on edit. Turning the setting on fills in defaults
 * or saved values and computes a guest-capacity ceiling from the config and the appointment's
 * participants. Turning it off clears the model. Apply either deletes the setting on the server or
 * creates or edits it, then rebuilds both models and collapses the panel.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Setters below run their side effects only inside an if on SetProperty's result, so writing
    /// an unchanged value does nothing more.
    /// </summary>
    internal class SelfBookingSettingViewModel : ModelBase
    {
        private string currentUserId;
        private Appointment appointment;
        private string MeetingIdStr;
        private IRepository repository;
        /// <summary>
        /// Baseline snapshot, replaced only at construction and after a successful Apply.
        /// SelfBookingDataEdited, AssignValuesFromOldData and the edit request all read it.
        /// </summary>
        private SelfBookingSettingModel originalSelfBookingSettingModel;

        /// <summary>
        /// Fetches how many participants have self-booked. The cached count decides only whether
        /// turning the setting off asks for confirmation.
        /// </summary>
        private Func<Task<int>> GetSelfBookingParticipants;
        private int SelfBookingParticipantCount = 0;
        /// <summary>
        /// Invoked after a successful delete so the caller can refresh its participant list; its
        /// bool result is ignored.
        /// </summary>
        private Func<bool> UpdateDisplaySelfBookingParticipantList;

        public SelfBookingSettingViewModel(SelfBookingSettingModel _selfBookingSettingModel, IRepository _repository, Appointment _appointment,
            Func<Task<int>> getSelfBookingParticipants, Func<bool> updateDisplaySelfBookingPariticipantList)
        {
            SelfBookingSettingModel = _selfBookingSettingModel;
            // Cloned so that edits made through bindings to the live model leave the baseline
            // untouched.
            originalSelfBookingSettingModel = (SelfBookingSettingModel)_selfBookingSettingModel.Clone();
            repository = _repository;
            appointment = _appointment;
            // isSettingOn starts false, so assigning true here runs the setter's PrepareValues
            // path; assigning false changes nothing.
            IsSettingOn = !originalSelfBookingSettingModel.IsEmptyValues;
            currentUserId = repository.ApiService.UserID;
            MeetingIdStr = appointment.MeetingId.ToString();
            GetSelfBookingParticipants = getSelfBookingParticipants;
            // The method is async void and only queries while IsSettingOn is true, so the count
            // may arrive after the constructor returns.
            GetSelfBookingParticipantCount();
            UpdateDisplaySelfBookingParticipantList = updateDisplaySelfBookingPariticipantList;
        }

        #region Properties

        /// <summary>
        /// Computed by SetMaxGuestCapacity. Only IncreaseGuestCapacityCommand enforces it as an
        /// upper bound.
        /// </summary>
        private int maxSelfBookingGuestCapacity;
        public int MaxSelfBookingGuestCapacity { get => maxSelfBookingGuestCapacity; set => SetProperty(ref maxSelfBookingGuestCapacity, value); }

        private SelfBookingSettingModel selfBookingSettingModel;
        public SelfBookingSettingModel SelfBookingSettingModel { get => selfBookingSettingModel; set => SetProperty(ref selfBookingSettingModel, value); }

        private bool isSettingOn;
        /// <summary>
        /// Turning on prepares values and turning off clears the model. The value is then mirrored
        /// into isSettingOnToggle with its own notification, because IsSettingOnToggle's setter
        /// ignores writes.
        /// </summary>
        public bool IsSettingOn
        {
            get => isSettingOn; set
            {
                if (SetProperty(ref isSettingOn, value))
                {
                    if (isSettingOn) { PrepareValues(); }
                    else { ClearValues(); }
                    isSettingOnToggle = isSettingOn;
                    OnPropertyChanged(nameof(IsSettingOnToggle));
                }
            }
        }

        private bool doNotSend;
        /// <summary>
        /// Setting true stores None on the model. Setting false changes nothing, and none of the
        /// three recipient setters clears the other two flags.
        /// </summary>
        public bool DoNotSend
        {
            get => doNotSend; set
            {
                if (SetProperty(ref doNotSend, value))
                {
                    if (doNotSend) { SelfBookingSettingModel.BookedMailNotificationRecipient = BookedMailNotificationRecipient.None; }
                }
            }
        }

        private bool sendOrganizer;
        /// <summary>
        /// Setting true stores Organizer as the booked-mail recipient; false leaves the model as it
        /// is.
        /// </summary>
        public bool SendOrganizer
        {
            get => sendOrganizer; set
            {
                if (SetProperty(ref sendOrganizer, value))
                {
                    if (sendOrganizer) { SelfBookingSettingModel.BookedMailNotificationRecipient = BookedMailNotificationRecipient.Organizer; }
                }
            }
        }

        private bool sendFacilitator;
        /// <summary>
        /// Setting true stores Facilitator as the booked-mail recipient; false leaves the model as
        /// it is.
        /// </summary>
        public bool SendFacilitator
        {
            get => sendFacilitator; set
            {
                if (SetProperty(ref sendFacilitator, value))
                {
                    if (sendFacilitator) { SelfBookingSettingModel.BookedMailNotificationRecipient = BookedMailNotificationRecipient.Facilitator; }
                }
            }
        }

        private string guestCapacityString = string.Empty;
        /// <summary>
        /// Only text that parses as an int reaches the model. For example, "12" sets GuestCapacity
        /// to 12, while "abc" or "" leaves the previous number in place even though the text box
        /// shows the new text. No range check is applied here.
        /// </summary>
        public string GuestCapacityString
        {
            get => guestCapacityString; set
            {
                if (SetProperty(ref guestCapacityString, value))
                {
                    if (int.TryParse(guestCapacityString, out int guestCapacity)) { SelfBookingSettingModel.GuestCapacity = guestCapacity; }
                }
            }
        }

        private Visibility panelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Whenever the panel becomes anything other than Visible, both error-popup flags on the
        /// model are cleared.
        /// </summary>
        public Visibility PanelVisibility
        {
            get => panelVisibility; set
            {
                if (SetProperty(ref panelVisibility, value))
                {
                    if (panelVisibility != Visibility.Visible)
                    {
                        SelfBookingSettingModel.ToOpenStartEndDateErrorPopupMessage = false;
                        SelfBookingSettingModel.ToOpenCancelDueDateErrorPopupMessage = false;
                    }
                }
            }
        }

        /// <summary>
        /// True when the on/off state differs from what the baseline implies, or when any of the
        /// six compared fields differs. For example, with an empty baseline, just switching on
        /// counts as an edit. ApplyCommand uses this as its CanExecute.
        /// </summary>
        public bool SelfBookingDataEdited => IsSettingOn != !originalSelfBookingSettingModel.IsEmptyValues ||
                        originalSelfBookingSettingModel.GuestCapacity != SelfBookingSettingModel.GuestCapacity ||
                        originalSelfBookingSettingModel.BookingStartDateTime != SelfBookingSettingModel.BookingStartDateTime ||
                        originalSelfBookingSettingModel.BookingEndDateTime != SelfBookingSettingModel.BookingEndDateTime ||
                        originalSelfBookingSettingModel.CancellationDueDateSameWithEndDate != SelfBookingSettingModel.CancellationDueDateSameWithEndDate ||
                        originalSelfBookingSettingModel.CancellationDueDateTime != SelfBookingSettingModel.CancellationDueDateTime ||
                        originalSelfBookingSettingModel.BookedMailNotificationRecipient != SelfBookingSettingModel.BookedMailNotificationRecipient;

        private bool isSettingOnToggle = false;
        /// <summary>
        /// The empty setter discards writes from a binding, so the toggle only changes through
        /// ChangeSettingOnToggleCommand and IsSettingOn.
        /// </summary>
        public bool IsSettingOnToggle
        {
            get => isSettingOnToggle;
            set { }
        }

        private bool isEnabledEditGuestCapacity = true;
        /// <summary>
        /// Set by SetMaxGuestCapacity. It gates the decrease, increase and Apply commands.
        /// </summary>
        public bool IsEnabledEditGuestCapacity
        {
            get => isEnabledEditGuestCapacity; set
            {
                SetProperty(ref isEnabledEditGuestCapacity, value);
            }
        }

        #endregion

        #region Commands

        private RelayCommand changeSettingOnToggleCommand;
        public ICommand ChangeSettingOnToggleCommand
        {
            get
            {
                // turningOff is read before the flip. When switching off while booked participants
                // exist, any answer other than Affirmative leaves the setting unchanged.
                return changeSettingOnToggleCommand ?? (changeSettingOnToggleCommand = new RelayCommand(async p =>
                {
                    var turningOff = (IsSettingOn == true);
                    if (SelfBookingParticipantCount > 0 && turningOff)
                    {
                        var res = await AskDeleteSelfBookingSettingAsync();
                        if (res != MessageDialogResult.Affirmative) { return; }
                    }
                    IsSettingOn = !isSettingOn;
                }));
            }
        }

        private RelayCommand copyToClipboardCommand;
        public ICommand CopyToClipboardCommand
        {
            get
            {
                return copyToClipboardCommand ?? (copyToClipboardCommand = new RelayCommand(p =>
                {
                    // A parameter that is not a string is passed on as null.
                    ClipboardHelper.CopyTextToClipboard(p as string);
                }));
            }
        }
        private RelayCommand decreaseGuestCapacityCommand;
        public ICommand DecreaseGuestCapacityCommand
        {
            get
            {
                // Floor of 1: "5" becomes "4" and "1" stays "1". Text that is not a number does
                // nothing. Writing through GuestCapacityString also updates the model.
                return decreaseGuestCapacityCommand ?? (decreaseGuestCapacityCommand = new RelayCommand(p =>
                {
                    if (int.TryParse(GuestCapacityString, out int newGuestCapacity))
                    {
                        if (newGuestCapacity > 1) { GuestCapacityString = (--newGuestCapacity).ToString(); }
                    }
                }, p => { return IsEnabledEditGuestCapacity == true; }));
            }
        }

        private RelayCommand increaseGuestCapacityCommand;
        public ICommand IncreaseGuestCapacityCommand
        {
            get
            {
                // Ceiling is MaxSelfBookingGuestCapacity: with a maximum of 10, "9" becomes "10"
                // and "10" stays.
                return increaseGuestCapacityCommand ?? (increaseGuestCapacityCommand = new RelayCommand(p =>
                {
                    if (int.TryParse(GuestCapacityString, out int newGuestCapacity))
                    {
                        if (newGuestCapacity < MaxSelfBookingGuestCapacity) { GuestCapacityString = (++newGuestCapacity).ToString(); }
                    }
                }, p => { return IsEnabledEditGuestCapacity == true; }));
            }
        }

        private RelayCommand pickStartDateCommand;
        public ICommand PickStartDateCommand
        {
            get
            {
                // The three date commands only open the matching picker; the pickers write
                // straight into the model.
                return pickStartDateCommand ?? (pickStartDateCommand = new RelayCommand(async p =>
                {
                    await PickStartDateTime();
                }));
            }
        }
        private RelayCommand pickEndDateCommand;
        public ICommand PickEndDateCommand
        {
            get
            {
                return pickEndDateCommand ?? (pickEndDateCommand = new RelayCommand(async p =>
                {
                    await PickEndDateTime();
                }));
            }
        }
        private RelayCommand pickCancellationDateCommand;
        public ICommand PickCancellationDateCommand
        {
            get
            {
                return pickCancellationDateCommand ?? (pickCancellationDateCommand = new RelayCommand(async p =>
                {
                    await PickCancellationDueDateTime();
                }));
            }
        }
        /// <summary>
        /// Shared by every Apply so the delete progress dialog appears and disappears without
        /// animation.
        /// </summary>
        private static MetroDialogSettings progressDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false
        };
        private RelayCommand applyCommand;
        public ICommand ApplyCommand
        {
            get
            {
                // Apply is enabled only when capacity editing is enabled and SelfBookingDataEdited
                // is true. The off state deletes the server setting; the on state creates or edits
                // it.
                return applyCommand ?? (applyCommand = new RelayCommand(async p =>
                {
                    if (IsSettingOn == false)
                    {
                        // The progress dialog cannot be cancelled. After the response it stays
                        // open a further 800 ms before closing.
                        var progress = await DialogManager.ShowProgressAsync("", Strings.Deleting, false, null, progressDialogSettings);
                        var result = await repository.ApiService.DeleteSelfBookingMeetingSetting(MeetingIdStr, currentUserId);
                        await Task.Delay(800);
                        await progress.CloseAsync();
                        // On failure the exception type picks the message. IsSettingOn is then
                        // restored from the baseline, which re-prepares saved values when a
                        // setting existed, and the panel stays open.
                        if (result.HasError == true)
                        {
                            App.logger.Info("Failed to Delete Self-Booking Setting. {0}", result.Exception);
                            if (result.Exception is InvalidSessionException) { await DialogManager.ShowMessageAsync(Strings.Survey_Err_401); }
                            else if (result.Exception is AuthorizationException) { await DialogManager.ShowMessageAsync(Strings.UNAUTHORIZED_OPERATION); }
                            else if (result.Exception is NotFoundException) { await DialogManager.ShowMessageAsync(Strings.Error_404); }
                            else { await DialogManager.ShowMessageAsync(Strings.Survey_Err_500); }
                            IsSettingOn = !originalSelfBookingSettingModel.IsEmptyValues;
                            return;
                        }
                        // After a delete both models become new empty instances, so later edit
                        // comparisons start from an empty baseline.
                        SelfBookingSettingModel = new SelfBookingSettingModel();
                        originalSelfBookingSettingModel = new SelfBookingSettingModel();
                        UpdateDisplaySelfBookingParticipantList();
                    }
                    else
                    {
                        // Old and new metadata are both sent so the server receives the previous
                        // state along with the edited one.
                        var oldMeta = originalSelfBookingSettingModel.ToMeta();
                        var newMeta = SelfBookingSettingModel.ToMeta();
                        AsyncResult<SelfBookingSettingMeta> result = await repository.ApiService.CreateOrEditSelfBookingMeetingSetting(oldMeta, newMeta, MeetingIdStr, currentUserId);
                        // On failure the panel stays open with the user's edits intact.
                        if (result.HasError == true)
                        {
                            App.logger.ErrorFormat("Failed to Create or Edit Self-Booking Setting: {0}", result.Exception);
                            if (result.Exception is BadRequestException) { await DialogManager.ShowMessageAsync(Strings.SelfBooking_FailedSave); }
                            else if (result.Exception is AuthorizationException) { await DialogManager.ShowMessageAsync(Strings.UNAUTHORIZED_OPERATION); }
                            else if (result.Exception is InvalidSessionException) { await DialogManager.ShowMessageAsync(Strings.Survey_Err_401); }
                            else if (result.Exception is NotFoundException) { await DialogManager.ShowMessageAsync(Strings.Error_404); }
                            else { await DialogManager.ShowMessageAsync(Strings.Survey_Err_500); }
                            return;
                        }
                        // The live model is rebuilt from the server's response, using the
                        // appointment start time. It is then cloned as the new baseline and the
                        // participant count is refreshed.
                        SelfBookingSettingModel = SelfBookingSettingModel.FromMeta(result.Result, appointment.StartTime);
                        originalSelfBookingSettingModel = (SelfBookingSettingModel)SelfBookingSettingModel.Clone();
                        GetSelfBookingParticipantCount();
                    }
                    // Reached only on success in either branch; the early returns above keep the
                    // panel open.
                    PanelVisibility = Visibility.Collapsed;
                }, p => { return (IsEnabledEditGuestCapacity == true) ? SelfBookingDataEdited : false; }));
            }
        }


        private RelayCommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    // Cancel collapses the panel, restores the baseline values, then re-syncs the
                    // recipient flags. The restore also resets IsSettingOn, which can clear or
                    // re-prepare the model.
                    PanelVisibility = Visibility.Collapsed;
                    AssignValuesFromOldData();
                    UpdateSelectedMailRecipient();
                }));
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Entry point for showing the panel. PrepareValues returns at once while the setting is
        /// off.
        /// </summary>
        public void OpenSelfBookingSetting()
        {
            PanelVisibility = Visibility.Visible;
            PrepareValues();
        }

        /// <summary>
        /// Leaves the cached count untouched while the setting is off.
        /// </summary>
        private async void GetSelfBookingParticipantCount()
        {
            if (IsSettingOn == false) { return; }
            SelfBookingParticipantCount = await GetSelfBookingParticipants();
        }

        /// <summary>
        /// Builds the booking URL from the server name and meeting id and recomputes the capacity
        /// ceiling. It then fills defaults for a new setting or restores saved ones, and finally
        /// syncs the text box and recipient flags.
        /// </summary>
        private void PrepareValues()
        {
            if (IsSettingOn == false) { return; }
            SelfBookingSettingModel.BookingURL = string.Format("https://{0}/SelfBooking/Booking?key={1}", repository.ApiService.ServerName, MeetingIdStr);
            SetMaxGuestCapacity();
            if (originalSelfBookingSettingModel.IsEmptyValues)
            {
                // init values
                var currDateTime = new DateTime(year: DateTime.Now.Year, month: DateTime.Now.Month, day: DateTime.Now.Day, hour: DateTime.Now.Hour, minute: DateTime.Now.Minute, second: 0);
                var defaultStartEndDateTime = appointment.StartTime.Subtract(new TimeSpan(0, 5, 0));
                SelfBookingSettingModel.UpdateDatesWithoutTriggeringSetter(startDate: currDateTime, endDate: defaultStartEndDateTime, cancellationDueDate: defaultStartEndDateTime);
                SelfBookingSettingModel.UpdateCancellationDueDateSameWithEndDateWithoutTriggeringSetter(true);
                SelfBookingSettingModel.BookedMailNotificationRecipient = BookedMailNotificationRecipient.None;
                // A new setting defaults to the full computed capacity.
                SelfBookingSettingModel.GuestCapacity = MaxSelfBookingGuestCapacity;
            }
            else { AssignValuesFromOldData(); }
            GuestCapacityString = SelfBookingSettingModel.GuestCapacity.ToString();
            UpdateSelectedMailRecipient();
        }

        /// <summary>
        /// Example: GuestUserLimit 20 with 3 guests gives 17 remaining. 9 participants plus the
        /// facilitator count 10, so a limit of 15 leaves a quota of 5. Without strict checking the
        /// result is min(17, MaxGuestSelfBookingCapacity). With strict checking the result is
        /// min(5, MaxGuestSelfBookingCapacity), because 17 is not below 5.
        /// </summary>
        private void SetMaxGuestCapacity()
        {
            var guestInMeetingCount = appointment.Participants.Count(p => p is GuestParticipant);
            var guestsRemaining = repository.ConfigModel.GuestUserLimit - guestInMeetingCount;
            var currentMeetingParticipantCount = appointment.Participants.Count + 1;  // +1 (facilitator)
            var meetingParticipantQuotaRemaining = (int)appointment.MaxMeetingParticipants - currentMeetingParticipantCount;

            if (repository.ConfigModel.IsCheckMeetingParticipantsStrictly == false)
            {
                MaxSelfBookingGuestCapacity = Math.Min(guestsRemaining, repository.ConfigModel.MaxGuestSelfBookingCapacity);
            }
            else if ((int)appointment.MaxMeetingParticipants == currentMeetingParticipantCount || guestInMeetingCount == repository.ConfigModel.GuestUserLimit)
            {
                MaxSelfBookingGuestCapacity = 0;
            }
            else if ((int)appointment.MaxMeetingParticipants == -1 || guestsRemaining < meetingParticipantQuotaRemaining)
            {
                MaxSelfBookingGuestCapacity = Math.Min(guestsRemaining, repository.ConfigModel.MaxGuestSelfBookingCapacity);
            }
            else
            {
                MaxSelfBookingGuestCapacity = Math.Min(meetingParticipantQuotaRemaining, repository.ConfigModel.MaxGuestSelfBookingCapacity);
            }
            // Any result of zero or less disables the capacity buttons and Apply.
            IsEnabledEditGuestCapacity = MaxSelfBookingGuestCapacity > 0;
        }

        /// <summary>
        /// Delegates entirely to the model's ClearData.
        /// </summary>
        private void ClearValues() { SelfBookingSettingModel.ClearData(); }

        /// <summary>
        /// Copies the baseline into the live model. Setting IsSettingOn last may run PrepareValues,
        /// which calls back here; the value then already matches, so the setter does nothing and
        /// the recursion stops.
        /// </summary>
        private void AssignValuesFromOldData()
        {
            SelfBookingSettingModel.GuestCapacity = originalSelfBookingSettingModel.GuestCapacity;
            SelfBookingSettingModel.UpdateDatesWithoutTriggeringSetter(originalSelfBookingSettingModel.BookingStartDateTime, originalSelfBookingSettingModel.BookingEndDateTime, originalSelfBookingSettingModel.CancellationDueDateTime);
            // The same-as-end flag is false when there is no end date. Otherwise it compares end
            // with cancellation due, e.g. 13:55 and 13:55 give true.
            if (originalSelfBookingSettingModel.BookingEndDateTime.HasValue == false) SelfBookingSettingModel.CancellationDueDateSameWithEndDate = false;
            else SelfBookingSettingModel.CancellationDueDateSameWithEndDate = (originalSelfBookingSettingModel.BookingEndDateTime.Equals(originalSelfBookingSettingModel.CancellationDueDateTime));
            SelfBookingSettingModel.BookedMailNotificationRecipient = originalSelfBookingSettingModel.BookedMailNotificationRecipient;
            IsSettingOn = !originalSelfBookingSettingModel.IsEmptyValues;
        }

        /// <summary>
        /// A null recipient leaves the flags alone. None and any unlisted value select DoNotSend. A
        /// flag that is already true does not re-fire its setter.
        /// </summary>
        private void UpdateSelectedMailRecipient()
        {
            if (SelfBookingSettingModel.BookedMailNotificationRecipient.HasValue == false) { return; }
            switch (SelfBookingSettingModel.BookedMailNotificationRecipient)
            {
                case BookedMailNotificationRecipient.None:
                default:
                    DoNotSend = true;
                    break;
                case BookedMailNotificationRecipient.Facilitator:
                    SendFacilitator = true;
                    break;
                case BookedMailNotificationRecipient.Organizer:
                    SendOrganizer = true;
                    break;
            }
        }

        /// <summary>
        /// Builds the shared picker, which allows dates from 1970-01-01 up to twenty years after
        /// today.
        /// </summary>
        private static DateTimePickerDialog CreateDateTimePickerDialog(TOWindow toWindow, string title)
        {
            return new DateTimePickerDialog(toWindow, new MetroDialogSettings()
            {
                AffirmativeButtonText = Strings.OKButtonText,
                NegativeButtonText = Strings.CancelButtonText,
            })
            {
                Title = title,
                SelectedBackgroundColor = Color.FromRgb(3, 117, 178),
                SelectedForegroundColor = Colors.White,
                PickerForegroundColor = Colors.Black,
                LowlightForegroundColor = Colors.DarkGray,
                StartDate = new DateTime(1970, 1, 1),
                EndDate = DateTime.Today.AddYears(20),
            };
        }

        /// <summary>
        /// Seeds the picker with the current start. A null result from the dialog leaves the model
        /// unchanged. InvalidateRequerySuggested makes WPF re-evaluate CanExecute so Apply reflects
        /// the new date.
        /// </summary>
        private async Task PickStartDateTime()
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as TOWindow;
            var dateTimePickerDialog = CreateDateTimePickerDialog(mainWindow, Strings.MeetingStartTimeLabelText);
            dateTimePickerDialog.Value = SelfBookingSettingModel.BookingStartDateTime.Value;
            var selectedValue = await DialogManager.ShowMessageAsync(mainWindow, dateTimePickerDialog);
            if (selectedValue != null)
            {
                SelfBookingSettingModel.BookingStartDateTime = selectedValue.Value;
            }

            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// Same flow as PickStartDateTime, applied to the booking end date.
        /// </summary>
        private async Task PickEndDateTime()
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as TOWindow;
            var dateTimePickerDialog = CreateDateTimePickerDialog(mainWindow, Strings.MeetingEndTimeLabelText);
            dateTimePickerDialog.Value = SelfBookingSettingModel.BookingEndDateTime.Value;
            var selectedValue = await DialogManager.ShowMessageAsync(mainWindow, dateTimePickerDialog);
            if (selectedValue != null)
            {
                SelfBookingSettingModel.BookingEndDateTime = selectedValue.Value;
            }

            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// Same flow as PickStartDateTime, applied to the cancellation due date.
        /// </summary>
        private async Task PickCancellationDueDateTime()
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as TOWindow;
            var dateTimePickerDialog = CreateDateTimePickerDialog(mainWindow, Strings.SelfBooking_CancellationDate);
            dateTimePickerDialog.Value = SelfBookingSettingModel.CancellationDueDateTime.Value;
            var selectedValue = await DialogManager.ShowMessageAsync(mainWindow, dateTimePickerDialog);
            if (selectedValue != null)
            {
                SelfBookingSettingModel.CancellationDueDateTime = selectedValue.Value;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Non-animated OK/Cancel prompt. Its result is returned unchanged, and the caller proceeds
        /// only on Affirmative.
        /// </summary>
        private async Task<MessageDialogResult> AskDeleteSelfBookingSettingAsync()
        {
            MetroDialogSettings setting = new MetroDialogSettings()
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.OK_Button,
                NegativeButtonText = Strings.Cancel
            };
            var result = await DialogManager.ShowMessageAsync(
                Strings.SelfBooking_AskDelete,
                MessageDialogStyle.AffirmativeAndNegative,
                setting);
            return result;
        }

        /// <summary>
        /// Returns 0 while off. With no saved setting it returns the computed maximum, the same
        /// default PrepareValues uses. Otherwise it reads the live model's capacity, giving 0 when
        /// that is null.
        /// </summary>
        public int GetSavedGuestCapacity
        {
            get
            {
                if (!IsSettingOn) { return 0; }
                if (originalSelfBookingSettingModel.IsEmptyValues == true) { return MaxSelfBookingGuestCapacity; }
                if (SelfBookingSettingModel.GuestCapacity.HasValue == false) { return 0; }
                return SelfBookingSettingModel.GuestCapacity.Value;
            }
        }
        #endregion
    }
}
