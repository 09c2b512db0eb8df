/*
 * Backs the appointment detail screen: it holds the Appointment being viewed or edited, the child
 * panel view models and the relay commands the view binds to, and many derived flags and
 * Visibility values that switch controls on and off. Many getters return a neutral value (false,
 * 0, Collapsed or Unknown) until isLoaded becomes true, and only then combine the appointment
 * status, the current user's meeting role and configuration values. Setting IsLoaded raises a
 * change notification for every property at once, so all of these derived values are re-read after
 * loading. Start and end time edits go through validating setters that write the same value both
 * to a local field and to the Appointment model.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal partial class AppointmentDetailViewModel : BaseOutMeetingViewModel, IDesktopCaptureEventListener
    {
        private bool isSaving;
        /// <summary>
        /// Load gate read by most getters below; while false they skip the Appointment and the
        /// configModel field and return a neutral value.
        /// </summary>
        private bool isLoaded;
        private CommandType currentCommand;
        private ViewType viewType;
        private Guid currentUserId;
        private FileDragHandler FileDragHandler;
        private ConfigModel configModel;
        private Appointment originalAppointment;
        private Appointment appointment;
        private InterObservable<AppointmentFileViewModel> appointmentFileViewModels;
        private InterObservable<AppointmentFileViewModel> appointmentReferenceFileViewModel;
        private AddFilesFromContentViewModel addFilesFromContentViewModel;
        private AddRemoveParticipantsViewModel addParticipantsFromPeopleViewModel;
        /// <summary>
        /// Local copies of the appointment times; the AppointmentStartTime and AppointmentEndTime
        /// setters keep them equal to Appointment.StartTime and Appointment.EndTime through chained
        /// assignment.
        /// </summary>
        private DateTime appointmentStartTime;
        private DateTime appointmentEndTime;
        private SelectGroupViewModel selectGroupViewModel;
        private ConferenceControlViewModel conferenceControlVM;
        /// <summary>
        /// Participant-limit flags set from outside these getters; their setters notify on every
        /// assignment, even when the value has not changed.
        /// </summary>
        private bool maximumConcurrentConnectionExceeded;
        private bool maximumConcurrentConnectionReached;
        private bool hasStartTimeError;
        private bool hasEndTimeError;
        private bool doNotSendMails;
        private bool isEnableDrag;
        private bool isReferenceFileListDisplayed;
        private CSVParticipantViewModel csvParticipantVM;
        private CSVAddEmailAsGuestViewModel csvAddEmailAsGuestVM;
        private AddDroppedEmailListViewModel addDroppedEmailListVM;
        private Guid? roomId;
        private AddAcquaintanceParticipantPanelViewModel addAcquaintanceParticipantPanelVM;
        private InterObservable<Tag> tagList;
        private Tag selectedTag;
        private SurveyCreatePanelViewModel surveyCreatePanelVM;
        private bool isCopying;
        private GuestLibrarySettingPanelViewModel guestLibrarySettingPanelVM;
        private SurveyGroupViewModel surveyGroupVM;
        private MeetingKeyViewModel meetingKeyVM;
        /// <summary>
        /// Public field rather than a property, so assigning it raises no change notification.
        /// </summary>
        public AddWhiteboardPanelViewModel AddWhiteboardVM;
        private bool isMultipleCreateMeeting;
        private MultipleMeetingCreateScheduleViewModel multipleMeetingCreateScheduleVM;

        private RelayCommand loadCommand;
        private RelayCommand saveCommand;
        private RelayCommand resendMailCommand;
        private RelayCommand cancelCommand;
        private RelayCommand saveAndJoinCommand;
        private RelayCommand copyAppointmentCommand;
        private RelayCommand deleteAppointmentCommand;
        private RelayCommand activityLogCommand;
        private RelayCommand addParticipantsCommand;
        private RelayCommand removeParticipantsCommand;
        private RelayCommand addParticipantsToGroupCommand;

        private RelayCommand showTileViewCommand;
        private RelayCommand showFileTileViewCommand;

        private RelayCommand facilitatorOnCommand;
        private RelayCommand facilitatorOffCommand;

        private RelayCommand addFilesFromContentCommand;
        private RelayCommand addFilesFromLocalCommand;
        private RelayCommand removeFilesCommand;
        private RelayCommand setConfidentialCommand;
        private RelayCommand setShareForbiddenCommand;
        private RelayCommand setNoneCommand;

        private RelayCommand selectVoiceMeetingCommand;
        private RelayCommand selectVidyoMeetingCommand;

        private RelayCommand selectGuestAutoJoinCommand;

        private IDragSource fileDragCommand;
        private IDropTarget fileDropCommand;
        private IDropTarget emailDropCommand;

        private ICommand pickStartDateTimeCommand;
        private ICommand pickEndDateTimeCommand;
        private ICommand reorderCommand;
        private ICommand sortFileViewCommand;
        private RelayCommand showReferenceFileListCommand;
        private RelayCommand showFileListCommand;

        private RelayCommand selectUnselectAllFileCommand;

        private RelayCommand uploadingCSVCommand;
        private RelayCommand exportCSVCommand;

        private RelayCommand selectParticipantListDisplayCommand;
        private RelayCommand conferenceControlCommand;

        private RelayCommand addParticipantsToAcquaintanceCommand;

        private RelayCommand addFilesFromWebCaptureCommand;

        private RelayCommand surveyCommand;
        private RelayCommand guestLibrarySettingCommand;
        private RelayCommand editGuestNameCommand;
        private RelayCommand exitEditGuestNameCommand;
        private RelayCommand updateGuestNameCommand;
        private RelayCommand viewGuestInformationCommand;
        private RelayCommand closeSurveyListTypeCommand;
        private RelayCommand surveyInsideMeetingCommand;
        private RelayCommand surveyOutsideMeetingCommand;
        private RelayCommand resendEmailForSelectedParticipantsCommand;

        private RelayCommand meetingKeySettingCommand;

        private RelayCommand addWhiteboardCommand;

        private ContentViewModel previewContentViewModel;
        private InkModel inkModel;
        private bool isViewing;
        private ICommand viewCommand;
        private MeetingRoleType currentUserMeetingRole;
        private string _sortColumn;
        private ListSortDirection _sortDirection;
        private bool IsGuestLibrarySettingsPanelOpened;
        /// <summary>
        /// Public callbacks with no handler attached here; a caller must assign them before they
        /// are invoked.
        /// </summary>
        public Action RoomAddWhiteboardDisplay;
        public Action<FileMeta> RoomAddedWhiteboard;

        private BookmarkController bookmarkController;
        private BookmarkController viewFilebookmarkController;
        private BookmarkListViewModel bookmarkListVM;
        private RelayCommand viewBookmarkListCommand;

        private bool isMultipleMeetingTitleNumberingOn;
        private bool displayMultipleScheduleList;
        private string startNumToCreateMeeting;
        private string totalMeetingNumStr;
        private bool showNumberingDetails;
        private bool toRestartCounting;
        private RelayCommand multipleMeetingScheduleSettingCommand;
        private RelayCommand showNumberingDetailsCommand;
        private RelayCommand createBulkMeetingCommand;

        private SelfBookingSettingViewModel selfBookingSettingViewModel;
        private RelayCommand selfBookingSettingCommand;

        /// <summary>
        /// Nullable, so it can hold "no answer yet" apart from any MessageDialogResult value.
        /// </summary>
        private MessageDialogResult? selfBookingAskSaveMeetingDialogResult;

        private SelfBookingParticipantViewModel selfBookingParticipantViewModel;
        private RelayCommand resendEmailForSelectedSelfBookingParticipantsCommand;
        private RelayCommand removeSelfBookingParticipantsCommand;
        private RelayCommand viewSelfBookingParticipantCommand;

        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
            set
            {
                this.SetProperty(ref this.isLoaded, value);
                // An empty property name tells WPF bindings that every property may have changed,
                // so all the isLoaded-gated getters are read again after one assignment.
                OnPropertyChanged(string.Empty);
                // Runs after the new isLoaded value is stored, so the file access rights are
                // worked out from the updated load state.
                this.updateFileAccessRights();
                CommandManager.InvalidateRequerySuggested(); //This call will ensure that button visibility is refreshed when the value set is same as its old value.
            }
        }

        private bool isUpdatingFileProperty;
        private FilePropertyPanelViewModel filePropertyPanelVM;
        private RelayCommand filePropertySettingCommand;

        /// <summary>
        /// Notifies unconditionally instead of using SetProperty, so bindings refresh even when the
        /// same value is assigned again.
        /// </summary>
        public bool IsTileViewDisplayed
        {
            get
            {
                return isTileViewDisplayed;
            }
            set
            {
                isTileViewDisplayed = value;
                base.OnPropertyChanged(nameof(IsTileViewDisplayed));
            }
        }

        public bool IsFileTileViewDisplayed
        {
            get
            {
                return isFileTileViewDisplayed;
            }
            set
            {
                isFileTileViewDisplayed = value;
                base.OnPropertyChanged(nameof(IsFileTileViewDisplayed));
            }
        }

        public CommandType CurrentCommand
        {
            get
            {
                return this.currentCommand;
            }
            set
            {
                this.currentCommand = value;
                base.OnPropertyChanged(nameof(CurrentCommand));
            }
        }

        /// <summary>
        /// Only the view model itself can switch the view type; ViewType.Edit changes where
        /// MaximumConcurrentConnection takes its limit from.
        /// </summary>
        public ViewType CurrentViewType
        {
            get
            {
                return this.viewType;
            }
            private set
            {
                this.viewType = value;
                base.OnPropertyChanged(nameof(CurrentViewType));
            }
        }

        /// <summary>
        /// Public field, so replacing the controller raises no change notification.
        /// </summary>
        public PreviewContentExternalViewController PreviewContentExternalViewController;
        private RelayCommand previewContentExternalViewCommand;
        public event EventHandler<Guid> JoinMeetingRequest;
        public event EventHandler<GroupViewModel> AddParticipantToGroupDone;
        public event EventHandler Closed;
        public event EventHandler AcquaintanceUserListUpdate;

        public Repository Repository { get; private set; }

        #region Properties

        public Appointment Appointment
        {
            get
            {
                return appointment;
            }
            private set
            {
                appointment = value;
                base.OnPropertyChanged(nameof(Appointment));
            }
        }

        public InterObservable<AppointmentFileViewModel> AppointmentFileViewModels
        {
            get
            {
                return this.appointmentFileViewModels;
            }
            private set
            {
                this.appointmentFileViewModels = value;
                OnPropertyChanged("AppointmentFileViewModels");
            }
        }

        public InterObservable<AppointmentFileViewModel> AppointmentReferenceFileViewModel
        {
            get
            {
                return this.appointmentReferenceFileViewModel;
            }
            private set
            {
                this.appointmentReferenceFileViewModel = value;
                OnPropertyChanged("AppointmentReferenceFileViewModel");
            }
        }

        public AddFilesFromContentViewModel AddFilesFromContentViewModel
        {
            get { return this.addFilesFromContentViewModel; }
            set
            {
                this.addFilesFromContentViewModel = value;
                OnPropertyChanged("AddFilesFromContentViewModel");
            }
        }

        public AddRemoveParticipantsViewModel AddParticipantsFromPeopleViewModel
        {
            get { return this.addParticipantsFromPeopleViewModel; }
            set
            {
                this.addParticipantsFromPeopleViewModel = value;
                OnPropertyChanged("AddParticipantsFromPeopleViewModel");
            }
        }

        /// <summary>
        /// A value that fails IsValidTime is dropped silently: the field, the Appointment and the
        /// bindings all stay as they were.
        /// </summary>
        public DateTime AppointmentStartTime
        {
            get
            {
                return this.appointmentStartTime;
            }
            set
            {
                if (this.IsValidTime(value))
                {
                    // Both adjustments run before the new start is stored, so at that moment they
                    // see the old appointmentStartTime and receive the new one as an argument.
                    this.AdjustEndTime(value);
                    this.AdjustGuestLibraryEndDate(value);
                    // The chained assignment writes one value to both the local field and the
                    // model, which keeps the two equal.
                    this.appointmentStartTime = this.Appointment.StartTime = value;
                    this.OnPropertyChanged("AppointmentStartTime");
                }
            }
        }

        public DateTime AppointmentEndTime
        {
            get
            {
                return this.appointmentEndTime;
            }
            set
            {
                // Unlike the start setter, this one never adjusts the start time, so the valid
                // range relies on IsValidTime and on the start setter's AdjustEndTime.
                if (this.IsValidTime(value))
                {
                    this.appointmentEndTime = this.Appointment.EndTime = value;
                    this.OnPropertyChanged("AppointmentEndTime");
                }
            }
        }

        public SelectGroupViewModel SelectGroupViewModel
        {
            get
            {
                return selectGroupViewModel;
            }
            private set
            {
                selectGroupViewModel = value;
                base.OnPropertyChanged(nameof(SelectGroupViewModel));
            }
        }

        public GroupListViewModel GroupListViewModel { get; private set; }

        public ConferenceControlViewModel ConferenceControlVM
        {
            get
            {
                return this.conferenceControlVM;
            }
            set
            {
                this.conferenceControlVM = value;
                base.OnPropertyChanged("ConferenceControlVM");
            }
        }

        /// <summary>
        /// Picks the limit in three cases: before load it is 0; once loaded in Edit view it is the
        /// appointment's MaxMeetingParticipants, with null giving 0; in any other loaded view it is
        /// the configured MaxMeetingCurrentConnections.
        /// </summary>
        public int MaximumConcurrentConnection
        {
            get
            {
                if (this.isLoaded && this.CurrentViewType == ViewType.Edit)
                {
                    // Because the first condition also tests isLoaded, the later !isLoaded branch
                    // only handles the not-loaded case and the final return only handles loaded,
                    // non-Edit views.
                    return this.Appointment.MaxMeetingParticipants.GetValueOrDefault();
                }
                else if (!this.isLoaded)
                {
                    return 0;
                }

                return this.configModel.MaxMeetingCurrentConnections;
            }
        }

        /// <summary>
        /// Reads 0 before load, so a binding evaluated early sees no guest capacity.
        /// </summary>
        public int MaxGuestCount
        {
            get
            {
                if (!this.isLoaded)
                {
                    return 0;
                }

                return this.configModel.GuestUserLimit;
            }
        }

        /// <summary>
        /// Reads 0 before load, so UploadFileSizeLimitToMB shows the converted 0 followed by "MB"
        /// until loading finishes.
        /// </summary>
        public long UploadFileSizeLimit
        {
            get
            {
                if (!this.isLoaded)
                    return 0;

                return this.configModel.UploadFileSizeLimit;
            }
        }

        public string UploadFileSizeLimitToMB
        {
            get
            {
                return this.BytesToMB(this.UploadFileSizeLimit) + "MB";
            }
        }

        /// <summary>
        /// Reads configModel without an isLoaded check, unlike most getters here, and adds the
        /// localized hours label after the MinutesToHours result.
        /// </summary>
        public string MeetingDurationToHours
        {
            get
            {
                return this.MinutesToHours(this.configModel.MeetingMaxDuration) + Strings.HoursLabelText;
            }
        }

        /// <summary>
        /// False before load, whatever the configuration says.
        /// </summary>
        private bool StrictMeetingParticipantsCheck
        {
            get
            {
                return (this.isLoaded && this.configModel.IsCheckMeetingParticipantsStrictly);
            }
        }

        /// <summary>
        /// Adds one to the participant list count and, when self-booking is on, the saved guest
        /// capacity as well; for example 4 participants with self-booking on and capacity 3 gives 4
        /// + 1 + 3 = 8, and with self-booking off it gives 5.
        /// </summary>
        private int ParticipantCountWithOrganizerAndSelfBooking
        {
            get
            {
                var totalCount = this.Appointment.Participants.Count + 1;
                var participantCountWithOrganizerAndSelfBooking = totalCount;
                // A null SelfBookingSettingViewModel counts the same as self-booking being off.
                if (this.SelfBookingSettingViewModel != null && this.SelfBookingSettingViewModel.IsSettingOn)
                {
                    participantCountWithOrganizerAndSelfBooking = totalCount + this.SelfBookingSettingViewModel.GetSavedGuestCapacity;
                }
                return participantCountWithOrganizerAndSelfBooking;
            }
        }

        /// <summary>
        /// Shows the count alone or as "count / limit"; for example 5 participants, self-booking
        /// off and a limit of 10 gives "6 / 10", while a limit of -1 gives just "6".
        /// </summary>
        public string MaximumConcurrentConnectionLabelAndValue
        {
            get
            {
                string participantCountWithOrganizer = (this.ParticipantCountWithOrganizerAndSelfBooking).ToString();
                if (this.DisplayMaximumConcurrentConnectionInformation)
                {
                    participantCountWithOrganizer = string.Format("{0} / {1}", participantCountWithOrganizer, this.MaximumConcurrentConnection);
                }
                return participantCountWithOrganizer;
            }
        }

        /// <summary>
        /// Fills the MeetingDurationToHours text, for example the formatted hours plus the hours
        /// label, into the localized dialog template.
        /// </summary>
        public string MeetingDurationTooLongText
        {
            get
            {
                return string.Format(Strings.MeetingDurationExceededDialogText, this.MeetingDurationToHours);
            }
        }

        /// <summary>
        /// True for any limit of 0 or more, including the 0 returned before load; only a negative
        /// limit hides the "/ limit" part.
        /// </summary>
        public bool DisplayMaximumConcurrentConnectionInformation
        {
            get
            {
                return (this.MaximumConcurrentConnection > -1);
            }
        }

        public bool MaximumConcurrentConnectionExceeded
        {
            get
            {
                return maximumConcurrentConnectionExceeded;
            }
            set
            {
                maximumConcurrentConnectionExceeded = value;
                base.OnPropertyChanged(nameof(MaximumConcurrentConnectionExceeded));
            }
        }

        public bool MaximumConcurrentConnectionReached
        {
            get
            {
                return maximumConcurrentConnectionReached;
            }
            set
            {
                maximumConcurrentConnectionReached = value;
                base.OnPropertyChanged(nameof(MaximumConcurrentConnectionReached));
            }
        }

        /// <summary>
        /// Backed by a field that is assigned only through this setter; it notifies even when the
        /// value is unchanged.
        /// </summary>
        public bool CanAddMoreParticpants
        {
            get
            {
                return this.canAddMoreParticpants;
            }
            set
            {
                this.canAddMoreParticpants = value;
                base.OnPropertyChanged(nameof(CanAddMoreParticpants));
            }
        }

        /// <summary>
        /// Error flags the view binds to; nothing in these getters sets them.
        /// </summary>
        public bool HasStartTimeError
        {
            get
            {
                return hasStartTimeError;
            }
            set
            {
                hasStartTimeError = value;
                OnPropertyChanged("HasStartTimeError");
            }
        }

        public bool HasEndTimeError
        {
            get
            {
                return hasEndTimeError;
            }
            set
            {
                hasEndTimeError = value;
                OnPropertyChanged("HasEndTimeError");
            }
        }

        /// <summary>
        /// Before load, or when IsLimitedUserCanEditMeeting is false, editing is off; otherwise the
        /// meeting must not be Obsolete, Started or Joined, and the user must be a Facilitator or
        /// the organizer.
        /// </summary>
        public bool IsEnableEditing
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                if (!this.IsLimitedUserCanEditMeeting)
                    return false;

                // Started and Joined lock the editable fields; IsEnableEditMeetingDetails below
                // leaves them out, so meeting details stay editable while a meeting is running.
                return (Appointment.Status != AppointmentStatusType.Obsolete)
                    && ((CurrentUserMeetingRole == MeetingRoleType.Facilitator) || this.IsOrganizer())
                    && ((Appointment.Status != AppointmentStatusType.Started) && (Appointment.Status != AppointmentStatusType.Joined));
            }
        }

        /// <summary>
        /// Same rule as IsEnableEditing without the Started and Joined exclusions.
        /// </summary>
        public bool IsEnableEditMeetingDetails
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                if (!this.IsLimitedUserCanEditMeeting)
                    return false;

                return (Appointment.Status != AppointmentStatusType.Obsolete)
                    && ((this.CurrentUserMeetingRole == MeetingRoleType.Facilitator)
                        || this.IsOrganizer());
            }
        }

        /// <summary>
        /// Same role and status rule as IsEnableEditMeetingDetails but without the
        /// IsLimitedUserCanEditMeeting check.
        /// </summary>
        public bool IsEnableResendMail
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return (this.Appointment.Status != AppointmentStatusType.Obsolete)
                    && ((this.CurrentUserMeetingRole == MeetingRoleType.Facilitator)
                        || this.IsOrganizer());
            }
        }

        /// <summary>
        /// Identical condition to IsEnableResendMail; the two are kept as separate properties so
        /// the view can bind each one.
        /// </summary>
        public bool IsEnableFilePreview
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return (this.Appointment.Status != AppointmentStatusType.Obsolete)
                    && ((this.CurrentUserMeetingRole == MeetingRoleType.Facilitator)
                        || this.IsOrganizer());
            }
        }

        /// <summary>
        /// Requires the Facilitator role and a user that IsLimitedUser reports as not limited;
        /// being the organizer alone is not enough.
        /// </summary>
        public bool IsVisibleCopy
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return (this.CurrentUserMeetingRole == MeetingRoleType.Facilitator)
                    && !this.IsLimitedUser();
            }
        }

        /// <summary>
        /// The organizer always sees Delete; other users see it when IsLimitedUser is false, and
        /// neither role nor status is checked.
        /// </summary>
        public bool IsVisibleDelete
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return this.IsOrganizer()
                    || !this.IsLimitedUser();
            }
        }

        /// <summary>
        /// Reads Repository.ConfigModel rather than the configModel field; a limit of 0 hides the
        /// guest auto-join option.
        /// </summary>
        public bool IsGuestAutoJoinVisible
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return (this.Repository.ConfigModel.GuestUserLimit >= 1);
            }
        }

        /// <summary>
        /// Integer comparison: version 12 or higher means "higher than 11".
        /// </summary>
        public bool IsProtocolVersionHigherThan11
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return (this.Repository.ConfigModel.ProtocolVersion >= 12);
            }
        }

        /// <summary>
        /// Takes the first entry of the configured conference types; an empty list yields the
        /// enum's default value rather than Unknown.
        /// </summary>
        public ConferenceType HighPriorityMeetingType
        {
            get
            {
                if (!this.isLoaded)
                {
                    return ConferenceType.Unknown;
                }

                return this.configModel.MultimediaConferenceTypes.FirstOrDefault();
            }
        }

        /// <summary>
        /// The voice and video flags act as a radio pair: assigning false does nothing, and
        /// assigning true sets ConferenceType and notifies both properties so the other option
        /// clears.
        /// </summary>
        public bool IsSelectVoiceMeeting
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                // A null ConferenceType is read as the enum's default value before the comparison
                // with Voice.
                return this.Appointment.ConferenceType.GetValueOrDefault() == ConferenceType.Voice;
            }
            set
            {
                if (value)
                {
                    this.Appointment.ConferenceType = ConferenceType.Voice;
                    OnPropertyChanged("IsSelectVoiceMeeting");
                    OnPropertyChanged("IsSelectVidyoMeeting");
                }
            }
        }

        public bool IsSelectVidyoMeeting
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                // Compares the nullable directly, so a null ConferenceType reads as false here.
                return this.Appointment.ConferenceType == ConferenceType.Vidyo;
            }
            set
            {
                if (value)
                {
                    this.Appointment.ConferenceType = ConferenceType.Vidyo;
                    OnPropertyChanged("IsSelectVidyoMeeting");
                    OnPropertyChanged("IsSelectVoiceMeeting");
                }
            }
        }

        /// <summary>
        /// The getter turns a null GuestAutoJoin into false, but the setter stores the value as-is,
        /// null included, and has no isLoaded check.
        /// </summary>
        public bool? IsSelectGuestAutoJoin
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return this.Appointment.GuestAutoJoin.GetValueOrDefault();
            }
            set
            {
                this.Appointment.GuestAutoJoin = value;
                OnPropertyChanged("IsSelectGuestAutoJoin");
            }
        }

        /// <summary>
        /// Only the organizer may change the meeting type; a Facilitator who is not the organizer
        /// cannot.
        /// </summary>
        public bool IsEnableMeetingType
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return this.IsOrganizer();
            }
        }

        /// <summary>
        /// All three conditions must hold: the user is not limited or is the organizer, the meeting
        /// is not Obsolete, and the role is Facilitator, so an organizer without the Facilitator
        /// role still cannot add participants.
        /// </summary>
        public bool IsVisibleAddParticipant
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return (!this.IsLimitedUser()
                    || this.IsOrganizer())
                    && (this.Appointment.Status != AppointmentStatusType.Obsolete)
                    && (this.CurrentUserMeetingRole == MeetingRoleType.Facilitator);
            }
        }

        public bool IsVisibleAddFilesFromContent
        {
            get
            {
                if (!this.isLoaded)
                {
                    return false;
                }

                return this.configModel.IsLibraryFeatureSupported;
            }
        }

        public bool DoNotSendMails
        {
            get
            {
                return doNotSendMails;
            }
            set
            {
                SetProperty(ref doNotSendMails, value);
            }
        }

        /// <summary>
        /// The new state is pushed into the file view models through UpdateFileViewModelState
        /// before the change is announced.
        /// </summary>
        public bool IsEnableDrag
        {
            get
            {
                return isEnableDrag;
            }
            set
            {
                isEnableDrag = value;
                UpdateFileViewModelState(value);
                OnPropertyChanged("IsEnableDrag");
            }
        }

        public bool IsShareEnabled
        {
            get
            {
                return this.Repository.ConfigModel.IsFileShareEnable;
            }
        }

        public bool IsReferenceFileEnabled
        {
            get
            {
                return this.Repository.ConfigModel.IsReferenceFileUploadEnabled;
            }
        }

        /// <summary>
        /// Each switch between the reference list and the file list calls AddWhiteboardDisplay
        /// before notifying.
        /// </summary>
        public bool IsReferenceFileListDisplayed
        {
            get
            {
                return this.isReferenceFileListDisplayed;
            }
            set
            {
                this.isReferenceFileListDisplayed = value;
                this.AddWhiteboardDisplay();
                base.OnPropertyChanged(nameof(IsReferenceFileListDisplayed));
            }
        }

        public bool IsEnableSearchUserName
        {
            get
            {
                return this.Repository.ConfigModel.IsEnableSearchUserName;
            }
        }

        public bool IsEnableParticipantsCSV
        {
            get
            {
                return this.Repository.ConfigModel.IsParticipantsCSVEnabled;
            }
        }
        public CSVParticipantViewModel CsvParticipantVM
        {
            get { return this.csvParticipantVM; }
            set
            {
                this.csvParticipantVM = value;
                OnPropertyChanged("CsvParticipantVM");
            }
        }
        public CSVAddEmailAsGuestViewModel CsvAddEmailAsGuestVM
        {
            get { return this.csvAddEmailAsGuestVM; }
            set
            {
                this.csvAddEmailAsGuestVM = value;
                OnPropertyChanged("CsvAddEmailAsGuestVM");
            }
        }

        public AddDroppedEmailListViewModel AddDroppedEmailListVM
        {
            get { return this.addDroppedEmailListVM; }
            set
            {
                SetProperty(ref this.addDroppedEmailListVM, value);
            }
        }

        public Guid? RoomId
        {
            get { return this.roomId; }
            set
            {
                this.roomId = value;
                OnPropertyChanged("RoomId");
            }
        }

        /// <summary>
        /// True exactly when Appointment.RoomID has no value; JoinButtonVisibility reads this, and
        /// it accesses Appointment without an isLoaded check.
        /// </summary>
        public bool MeetingWithRoom
        {
            get { return !this.Appointment.RoomID.HasValue; }
        }

        public Visibility DisplayParticipantListInMenu
        {
            get
            {
                if (!this.Repository.ConfigModel.IsParticipantListDisplayControl)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Before load it reads false; after load it returns the appointment's nullable flag as-is.
        /// </summary>
        public bool? IsParticipantDisplayControlChecked
        {
            get
            {
                if (!isLoaded)
                {
                    return false;
                }

                return this.Appointment.IsParticipantListDisplay;
            }
            set
            {
                // When the configuration disables the participant-list control, the flag is
                // cleared to null whatever value was assigned.
                if (Repository.ConfigModel.IsParticipantListDisplayControl)
                {
                    this.Appointment.IsParticipantListDisplay = value;
                }
                else
                {
                    this.Appointment.IsParticipantListDisplay = null;
                }

                OnPropertyChanged("IsParticipantDisplayControlChecked");
            }
        }

        public bool IsConferenceScreenControlEnabled
        {
            get
            {
                return this.Repository.ConfigModel.IsMeetingScreenControlEnabled;
            }
        }

        public AddAcquaintanceParticipantPanelViewModel AddAcquaintanceParticipantPanelVM
        {
            get { return this.addAcquaintanceParticipantPanelVM; }
            set
            {
                this.addAcquaintanceParticipantPanelVM = value;
                OnPropertyChanged("AddAcquaintanceParticipantPanelVM");
            }
        }

        /// <summary>
        /// The isLoaded check comes first, so configModel is never read before load.
        /// </summary>
        public bool IsUserDirectoryEnabled
        {
            get { return this.isLoaded && configModel.IsTenantUserDirectoryEnabled; }
        }

        public bool IsEnableTag
        {
            get { return this.Repository.ConfigModel.IsEnableTag; }
        }

        public InterObservable<Tag> TagList
        {
            get { return this.tagList; }
            private set { this.SetProperty(ref this.tagList, value); }
        }

        /// <summary>
        /// The Appointment is touched only when SetProperty reports a change and the new tag is not
        /// null; choosing null leaves Appointment.Tag as it was.
        /// </summary>
        public Tag SelectedTag
        {
            get { return this.selectedTag; }
            set
            {
                if (this.SetProperty(ref this.selectedTag, value) && this.selectedTag != null)
                {
                    // A tag whose TagId is Guid.Empty clears the appointment's tag instead of
                    // being stored on it.
                    if (this.selectedTag.TagId != Guid.Empty)
                    {
                        this.Appointment.Tag = this.selectedTag;
                    }
                    else
                    {
                        this.Appointment.Tag = null;
                    }
                }
            }
        }

        /// <summary>
        /// Either survey setting on its own is enough.
        /// </summary>
        public bool IsSurveyEnabled
        {
            get
            {
                return this.Repository.ConfigModel.EnableSurvey || this.Repository.ConfigModel.EnableSurveyGroup;
            }
        }

        public SurveyCreatePanelViewModel SurveyCreatePanelVM
        {
            get { return this.surveyCreatePanelVM; }
            set { this.SetProperty(ref this.surveyCreatePanelVM, value); }
        }

        public bool IsCopying
        {
            get { return this.isCopying; }
            set { this.SetProperty(ref this.isCopying, value); }
        }

        public bool IsGuestLibrarySettingEnabled
        {
            get
            {
                return this.Repository.ConfigModel.EnableGuestLibrarySetting;
            }
        }

        public GuestLibrarySettingPanelViewModel GuestLibrarySettingPanelVM
        {
            get { return this.guestLibrarySettingPanelVM; }
            set { this.SetProperty(ref this.guestLibrarySettingPanelVM, value); }
        }

        /// <summary>
        /// Checked in order: not loaded, not a Facilitator, or user directory enabled each give
        /// false; only then does it look for any participant whose User is a Guest.
        /// </summary>
        public bool ParticipantListWithGuest
        {
            get
            {
                if (!this.IsLoaded)
                {
                    return false;
                }
                if (this.CurrentUserMeetingRole != MeetingRoleType.Facilitator)
                {
                    return false;
                }
                if (configModel.IsTenantUserDirectoryEnabled)
                {
                    return false;
                }
                return this.Appointment.Participants.Any(p => p.User is Guest);
            }
        }

        public bool IncludeEmailEmptyGuest
        {
            get
            {
                // True unless guests without an e-mail may not be invited.
                return this.Repository.ConfigModel.GuestInvitationWithoutEmail != GuestInvitationWithoutEmail.NotAllowed;
            }
        }

        public SurveyGroupViewModel SurveyGroupVM
        {
            get { return this.surveyGroupVM; }
            set { this.SetProperty(ref this.surveyGroupVM, value); }
        }

        public Visibility SurveyListTypeVisibility
        {
            get { return this.surveyListTypeVisibility; }
            set { this.SetProperty(ref this.surveyListTypeVisibility, value); }
        }

        /// <summary>
        /// Either the join-by-key setting or a key-guest maximum above 0 enables it; before load it
        /// is false.
        /// </summary>
        public bool AllowJoinByMeetingKey
        {
            get
            {
                if (!this.IsLoaded)
                {
                    return false;
                }

                return this.Repository.ConfigModel.AllowJoinMeetingByKey || this.Repository.ConfigModel.MaxNumberOfKeyGuest > 0;
            }
        }

        public MeetingKeyViewModel MeetingKeyVM
        {
            get { return this.meetingKeyVM; }
            set { this.SetProperty(ref this.meetingKeyVM, value); }
        }

        public Visibility AddWhiteboardButtonVisibility
        {
            get { return this.addWhiteboardButtonVisibility; }
            set { this.SetProperty(ref this.addWhiteboardButtonVisibility, value); }
        }

        /// <summary>
        /// Read-only here; it drives the join, survey, meeting-key and time-row visibility
        /// properties below.
        /// </summary>
        public bool IsMultipleMeetingCreate
        {
            get { return isMultipleCreateMeeting; }
        }

        #region VisibilityProperties
        /// <summary>
        /// Collapsed when the appointment has a RoomID (MeetingWithRoom is false) or when several
        /// meetings are being created at once.
        /// </summary>
        public Visibility JoinButtonVisibility
        {
            get
            {
                if (!this.MeetingWithRoom || this.IsMultipleMeetingCreate)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Needs surveys enabled, IsLimitedUserCanEditMeeting true, and single-meeting creation; it
        /// has no isLoaded check of its own.
        /// </summary>
        public Visibility SurveyButtonVisibility
        {
            get
            {
                if (this.IsSurveyEnabled && this.IsLimitedUserCanEditMeeting && !this.IsMultipleMeetingCreate)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Inherits the isLoaded check from AllowJoinByMeetingKey, so it stays Collapsed before
        /// load.
        /// </summary>
        public Visibility JoinByMeetingKeyButtonVisibility
        {
            get
            {
                if (this.AllowJoinByMeetingKey && !this.IsMultipleMeetingCreate)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Depends only on the multiple-create flag: the start and end time row is hidden while
        /// several meetings are being created.
        /// </summary>
        public Visibility StartEndTimeRowVisibility
        {
            get
            {
                if (this.IsMultipleMeetingCreate)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        #endregion
        #endregion
    }
}
