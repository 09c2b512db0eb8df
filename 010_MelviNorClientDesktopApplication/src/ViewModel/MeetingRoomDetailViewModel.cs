/*
 * Drives the detail screen for one meeting room, either a new room or an existing one loaded by
 * id. CreateNew builds the child AppointmentDetailViewModel (MeetingRoomBase) straight away. The
 * edit factories wait for LoadCommand, which fetches the room and then runs SetViewModel. Cancels,
 * close prompts and updates compare the live state with originalMeetingRoom, the clone taken at
 * that point. Saving goes through CreateOrUpdateRoom, which shows a progress dialog and maps
 * server exceptions to message dialogs. From a loaded room the user can start a further meeting
 * (ScheduleAMeeting) seeded from the room's appointment, pick one from a multiple-meeting list, or
 * change state, owner, tag or surveys, while Closed and the other events report back to the host.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class MeetingRoomDetailViewModel : ModelBase
    {
        #region Static fields

        /// <summary>
        /// Shared by every progress dialog this class opens; it turns off the show and hide
        /// animations.
        /// </summary>
        private static MetroDialogSettings progressDialogSettings = new MetroDialogSettings()
        {
            AnimateHide = false,
            AnimateShow = false
        };

        #endregion Static fields

        #region Fields

        private readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Parsed from the API user id in SetViewModel. IsOwner compares it with the organizer, so
        /// owner checks are only meaningful after that point.
        /// </summary>
        private Guid currentUserId;
        /// <summary>
        /// Set in SetViewModel and read by DisplaySurveyListType to decide which survey flow to
        /// open.
        /// </summary>
        private ConfigModel configModel;

        private bool isSaving;

        /// <summary>
        /// Clone of MeetingRoom taken at the end of SetViewModel. IsRoomDetailEdited, DoCancel,
        /// DoSendNotification and the state-change revert all compare against it, and updates and
        /// mail resends are sent through it.
        /// </summary>
        private MeetingRoom originalMeetingRoom;

        private MeetingRoom meetingRoom;

        private bool isLoaded;

        /// <summary>
        /// Child view model that edits the room's base appointment. It stays null until
        /// SetViewModel runs, which is why several getters check it before reading through it.
        /// </summary>
        private AppointmentDetailViewModel meetingRoomBase;

        /// <summary>
        /// Clone of a meeting picked from the meeting list, taken when it opens in
        /// ScheduleAMeeting. ScheduleAMeeting_Closed compares participants against it and reloads
        /// the room if they changed. It stays null for meetings started by DoScheduleAMeeting or
        /// DoCreateMultipleMeeting.
        /// </summary>
        private Appointment _originalScheduleAMeeting;
        private AppointmentDetailViewModel scheduleAMeeting;

        private MeetingRoomMeetingListViewModel meetingListViewModel;

        /// <summary>
        /// Starts at Create for every instance. Edit instances only switch once SetViewModel
        /// assigns CurrentViewType during Load.
        /// </summary>
        private ViewType viewType = ViewType.Create;
        private DateTime createdAt;

        private Rect? meetingRoomAppointmentDetailOrigin = null;

        private InterObservable<Tag> tagList;
        private Tag selectedTag;

        private SurveyGroupViewModel surveyGroupVM;
        private Visibility surveyListTypeVisibility = Visibility.Collapsed;
        private bool isMultipleMeetingRoom = false;

        #endregion Fields

        #region Events

        public event EventHandler Closed;

        public event EventHandler<GroupViewModel> AddParticipantToGroupDone;

        public event EventHandler AcquaintanceUserListUpdate;

        public event EventHandler<ViewContentArgs> RequestViewContentExternal;

        #endregion Events

        #region Properties

        public MeetingRoom MeetingRoom
        {
            get { return meetingRoom; }
            set
            {
                meetingRoom = value;
                OnPropertyChanged("MeetingRoom");
            }
        }

        public bool IsLoaded
        {
            get
            {
                return isLoaded;
            }
            set
            {
                SetProperty(ref isLoaded, value);
                
                // An empty property name tells WPF bindings that every property changed, so guards
                // such as IsVisibleDelete and IsEnableRoomOwnerEdit that read isLoaded are
                // re-read. The next line makes command CanExecute checks run again.
                OnPropertyChanged(string.Empty);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public AppointmentDetailViewModel MeetingRoomBase
        {
            get { return meetingRoomBase; }
            set
            {
                meetingRoomBase = value;
                OnPropertyChanged("MeetingRoomBase");
            }
        }

        public AppointmentDetailViewModel ScheduleAMeeting
        {
            get { return scheduleAMeeting; }
            set
            {
                scheduleAMeeting = value;
                OnPropertyChanged("ScheduleAMeeting");
                // Queued on the UI dispatcher, so the lambda reads the field when it runs. While a
                // scheduled meeting is shown, the room's own web page capture handler is removed;
                // it is added back once ScheduleAMeeting is set to null.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        AddRemoveWebPageEventHandler(scheduleAMeeting != null);
                    }));
            }
        }

        public MeetingRoomMeetingListViewModel MeetingListViewModel
        {
            get { return meetingListViewModel; }
            set
            {
                meetingListViewModel = value;
                OnPropertyChanged("MeetingListViewModel");
            }
        }

        public DateTime CreatedAt
        {
            get { return createdAt; }
            set
            {
                createdAt = value;
                OnPropertyChanged("CreatedAt");
            }
        }

        /// <summary>
        /// Each command below is created on first access and cached in one of these fields, so
        /// bindings keep seeing the same instance.
        /// </summary>
        private RelayCommand loadCommand;
        private RelayCommand cancelCommand;
        private RelayCommand saveCommand;
        private RelayCommand deleteRoomCommand;
        private RelayCommand roomChangeStateCommand;
        private RelayCommand createJoinDesktopShortcutCommand;
        private RelayCommand scheduleAMeetingCommand;
        private bool isViewing;
        private ICommand viewCommand;
        private RelayCommand resendMailCommand;
        private RelayCommand _RefreshMeetingListCommand;
        private RelayCommand surveyCommand;
        private RelayCommand closeSurveyListTypeCommand;
        private RelayCommand surveyInsideMeetingCommand;
        private RelayCommand surveyOutsideMeetingCommand;
        private Visibility addWhiteboardButtonVisibility = Visibility.Collapsed;
        private RelayCommand addWhiteboardCommand;
        private RelayCommand meetingKeySettingCommand;
        private RelayCommand addFilesFromWebCaptureCommand;
        private RelayCommand createMultipleMeetingCommand;

        #endregion Properties

        #region Public properties

        public Repository Repository { get; private set; }

        public LocalConfig LocalConfig
        {
            get { return Repository.LocalConfig; }
        }

        public ViewType CurrentViewType { get => viewType;
            private set
            {
                viewType = value;
                OnPropertyChanged("CurrentViewType");
            }
        }

        public bool IsVisibleDelete
        {
            get
            {
                if (!isLoaded)
                    return false;

                // Guarded by isLoaded because IsOwner reads MeetingRoomBase and currentUserId,
                // both set only in SetViewModel. The owner always sees delete, and other users see
                // it unless their profile is limited.
                return IsOwner() || !IsLimitedUser();
            }
        }

        public Rect? MeetingRoomAppointmentDetailOrigin
        {
            get { return meetingRoomAppointmentDetailOrigin; }
            set { SetProperty(ref meetingRoomAppointmentDetailOrigin, value); }
        }

        public bool IsEnableTag
        {
            get { return Repository.ConfigModel.IsEnableTag; }
        }

        public InterObservable<Tag> TagList
        {
            get { return tagList; }
            private set { SetProperty(ref tagList, value); }
        }

        public Tag SelectedTag
        {
            get { return selectedTag; }
            set
            {
                // Acts only on a real change to a non-null tag. The placeholder inserted by
                // LoadTag sets no TagId and maps to no tag on the appointment, while a real tag is
                // stored as is. Setting null leaves the appointment's tag untouched.
                if (SetProperty(ref selectedTag, value) && selectedTag != null)
                {
                    if (selectedTag.TagId != Guid.Empty)
                    {
                        MeetingRoomBase.Appointment.Tag = selectedTag;
                    }
                    else
                    {
                        MeetingRoomBase.Appointment.Tag = null;
                    }
                }
            }
        }

        public bool IsEnableEditing
        {
            get
            {
                // A closed room is read-only whatever the child view model reports; otherwise the
                // answer comes from MeetingRoomBase. IsEnableEditMeetingDetails below follows the
                // same pattern.
                if (MeetingRoom.MeetingRoomState == MeetingRoomState.Closed)
                    return false;
                if (MeetingRoomBase == null)
                    return false;
                return MeetingRoomBase.IsEnableEditing;
            }
        }

        public bool IsEnableEditMeetingDetails
        {
            get
            {
                if (MeetingRoom.MeetingRoomState == MeetingRoomState.Closed)
                    return false;
                if (MeetingRoomBase == null)
                    return false;
                return MeetingRoomBase.IsEnableEditMeetingDetails;
            }
        }

        public bool IsEnableRoomOwnerEdit
        {
            get
            {
                // Only the room owner, as decided by IsOwner, may edit owner-only fields, and
                // never on a closed room or before loading.
                if (!isLoaded)
                    return false;
                if (MeetingRoom.MeetingRoomState.Equals(MeetingRoomState.Closed))
                    return false;
                return IsOwner();
            }
        }

        public bool IsVisibleAddParticipant
        {
            get
            {
                // This and IsAddFile combine the child view model's answer with the room not being
                // closed. DoChangeRoomState re-raises both after the state changes.
                if (MeetingRoomBase == null)
                    return false;
                return MeetingRoomBase.IsVisibleAddParticipant && MeetingRoom.MeetingRoomState != MeetingRoomState.Closed;
            }
        }

        public bool IsAddFile
        {
            get
            {
                if (MeetingRoomBase == null)
                    return false;
                return MeetingRoomBase.IsAddFile && MeetingRoom.MeetingRoomState != MeetingRoomState.Closed;
            }
        }

        public bool IncludeEmailEmptyGuest
        {
            get
            {
                // Passed to LoadDetail. Any guest-invitation setting other than NotAllowed also
                // asks for guests that have no email.
                if (Repository.ConfigModel.GuestInvitationWithoutEmail != GuestInvitationWithoutEmail.NotAllowed)
                    return true;
                else return false;
            }
        }

        public SurveyGroupViewModel SurveyGroupVM
        {
            get { return surveyGroupVM; }
            set { SetProperty(ref surveyGroupVM, value); }
        }
        public Visibility SurveyListTypeVisibility
        {
            get { return surveyListTypeVisibility; }
            set { SetProperty(ref surveyListTypeVisibility, value); }
        }

        public Visibility MeetingKeySettingButtonVisbility
        {
            get
            {
                // The meeting key button appears only for single-meeting rooms whose appointment
                // allows joining by meeting key. IsMultipleMeetingRoom re-raises this property
                // when that flag changes.
                if (MeetingRoomBase != null && MeetingRoomBase.AllowJoinByMeetingKey && MeetingRoom.MeetingRoomType == MeetingRoomType.SingleMeeting)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility AddWhiteboardButtonVisibility { get => addWhiteboardButtonVisibility; set => SetProperty(ref addWhiteboardButtonVisibility, value); }

        public bool IsMultipleMeetingRoom
        {
            get => isMultipleMeetingRoom;
            set
            {
                // SetProperty returns false when the value is unchanged, so the room flag and the
                // key button are only touched on a real change.
                if (SetProperty(ref isMultipleMeetingRoom, value))
                {
                    MeetingRoom.IsMultipleMeetingRoom = value;
                    OnPropertyChanged(nameof(MeetingKeySettingButtonVisbility));
                }
            }
        }

        #endregion Public properties

        #region Commands

        /// <summary>
        ///   Value: RelayCommand;
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                return loadCommand ?? (loadCommand = new RelayCommand(
                    async (object p) =>
                    {
                        // Loads only once. After SetViewModel sets IsLoaded this command does
                        // nothing, so later refreshes call Load directly.
                        if (!(IsLoaded))
                            await Load();
                    }));
            }
        }

        /// <summary>
        ///   Value: RelayCommand;
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(
                    async (object p) =>
                    {
                        // DoCancel may prompt to save or discard. The view closes only when it
                        // returns true, so choosing Cancel or a failed save keeps it open.
                        if (await DoCancel())
                            Close();
                    }));
            }
        }

        /// <summary>
        ///   Value: RelayCommand;
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(
                    async (object p) =>
                    {
                        // isSaving blocks a second click while a save is being awaited, and
                        // CanExecute reads it so the button greys out. Saving also needs a loaded,
                        // open room and the current user as organizer or facilitator.
                        if (isSaving)
                            return;
                        isSaving = true;
                        if (await DoSave())
                            Close();
                        isSaving = false;
                    },
                    (object p) =>
                    {
                        if (!isLoaded)
                            return false;

                        if (isSaving)
                            return false;

                        if (MeetingRoom.MeetingRoomState.Equals(MeetingRoomState.Closed))
                            return false;

                        return MeetingRoomBase.Appointment.Organizer.IsCurrentUser || MeetingRoomBase.CurrentUserMeetingRole == MeetingRoleType.Facilitator;
                    }));
            }
        }

        /// <summary>
        ///   Value: RelayCommand;
        /// </summary>
        public ICommand DeleteRoomCommand
        {
            get
            {
                return deleteRoomCommand ?? (deleteRoomCommand = new RelayCommand(
                    async (object p) =>
                    {
                        await AskDeleteAsync();
                    },
                    (object p) =>
                    {
                        if (!isLoaded)
                            return false;

                        // Deletion is refused while the room's appointment is started or joined.
                        // It is allowed only to the organizer or a facilitator.
                        if (MeetingRoomBase.Appointment.Status == AppointmentStatusType.Started || MeetingRoomBase.Appointment.Status == AppointmentStatusType.Joined)
                            return false;

                        return MeetingRoomBase.Appointment.Organizer.IsCurrentUser || MeetingRoomBase.CurrentUserMeetingRole == MeetingRoleType.Facilitator;
                    }));
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand RoomChangeStateCommand
        {
            get
            {
                return roomChangeStateCommand ?? (roomChangeStateCommand = new RelayCommand(
                    async (p) =>
                    {
                        var res = await DoChangeRoomState();
                        // If the user declines closing or the server call fails, the state goes
                        // back to the value in the snapshot taken at load, undoing whatever the
                        // toggle set.
                        if (!res)
                            MeetingRoom.MeetingRoomState = originalMeetingRoom.MeetingRoomState;
                    },
                    (p) =>
                    {
                        if (!isLoaded)
                            return false;
                        return MeetingRoomBase.Appointment.Organizer.IsCurrentUser
                        || MeetingRoomBase.CurrentUserMeetingRole == MeetingRoleType.Facilitator;
                    }));
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand CreateJoinDesktopShortcutCommand
        {
            get
            {

                return createJoinDesktopShortcutCommand ?? (createJoinDesktopShortcutCommand = new RelayCommand(
                    (p) =>
                    {
                        // The shortcut is titled from the room's meeting title, and its target is
                        // the protocol-handler format filled with the room id. Both formats come
                        // from string resources.
                        var shortcutName = string.Format(MelviNor.Client.Desktop.Application.Resources.Strings.MeetingRoom_ShortCutNameFormat,MeetingRoom.MeetingRoomBaseMeeting.MeetingTitle);
                        var targetArguments = string.Format(MelviNor.Client.Desktop.Application.Resources.Strings.MeetingRoom_ProtocolHandlerFormat, MeetingRoom.MeetingRoomId.ToString());
                        ProtocolHandlerCreateShortcut.CreateShortcutForProtocolHandler(shortcutName, targetArguments);
                    },
                    p =>
                    {
                        if (!isLoaded)
                            return false;
                        if (MeetingRoom.MeetingRoomState == MeetingRoomState.Closed)
                            return false;
                        return true;
                    }));
            }
        }
        /// <summary>
        ///   Value: RelayCommand;
        /// </summary>
        public ICommand ScheduleAMeetingCommand
        {
            get
            {
                return scheduleAMeetingCommand ?? (scheduleAMeetingCommand = new RelayCommand(
                    async (object p) =>
                    {
                        // DoCancel first settles unsaved room edits by saving, discarding the
                        // title, or cancelling. A new meeting is prepared only when it returns
                        // true.
                        bool res =await DoCancel();
                        if (res)
                        {                            
                            DoScheduleAMeeting();
                        }
                    },
                    (object p) =>
                    {
                      
                        if (!isLoaded)
                            return false;
                        if (IsLimitedUser())
                            return false;
                        if (MeetingRoom.MeetingRoomState == MeetingRoomState.Closed)
                            return false;
                        return MeetingRoomBase.Appointment.Organizer.IsCurrentUser
                        || MeetingRoomBase.CurrentUserMeetingRole == MeetingRoleType.Facilitator;
                    }));
            }
        }

        public ICommand ViewCommand => viewCommand ??
            (viewCommand = new RelayCommand(
                p =>
                {
                    // isViewing stops re-entry while a preview is opening. The finally resets it
                    // and requeries commands even if the child command throws. The bookmark icon
                    // state is set for the file before the child view model opens it.
                    if (isViewing)
                        return;
                    isViewing = true;
                    try
                    {
                        MeetingRoomBase.FileViewBookmarkIconDisplayState(((FileBase)p).FileGuid, CanDisplayAddBookmarkIcon);
                        MeetingRoomBase.ViewCommand.Execute(p);
                    }
                    finally
                    {
                        isViewing = false;
                        CommandManager.InvalidateRequerySuggested();
                    }
                },
                p =>
                {
                    // CanExecute refuses anything that is not a previewable FileBase, and also
                    // refuses reference files.
                    var file = p as FileBase;
                    if (isViewing)
                        return false;
                    if (file == null)
                        return false;
                    if (!file.CanPreview)
                        return false;
                    if (file.FileType == FileType.Reference)
                        return false;

                    return true;
                }));

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand ResendMailCommand
        {
            get
            {
                // Resending is offered only for a loaded, editable room in edit view whose child
                // view model allows resending mail.
                return resendMailCommand ?? (resendMailCommand = new RelayCommand(
                    async (p) =>
                    {
                        await DoResendMail();
                    },
                    (p) => IsEnableEditing && isLoaded && viewType == ViewType.Edit && MeetingRoomBase.IsEnableResendMail));
            }
        }

        public ICommand RefreshMeetingListCommand
        {
            get
            {
                // Refreshes the multiple-meeting list, which SetViewModel creates only for
                // MultipleMeetings rooms.
                if (_RefreshMeetingListCommand == null)
                    _RefreshMeetingListCommand = new RelayCommand((p) => MeetingListViewModel.Refresh());
                return _RefreshMeetingListCommand;
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand SurveyCommand
        {
            get
            {
                return surveyCommand ?? (surveyCommand = new RelayCommand(
                    (p) =>
                    {
                        DebugLogger("SurveyCommand");
                        // CheckRoomEditsToDisplayCreateSurvey may require a save before any survey
                        // view opens. CanExecute limits surveys to single-meeting rooms and to the
                        // organizer or a facilitator.
                        CheckRoomEditsToDisplayCreateSurvey();
                    },
                    (p) => isLoaded && MeetingRoom.MeetingRoomType == MeetingRoomType.SingleMeeting && (MeetingRoomBase.Appointment.Organizer.IsCurrentUser || MeetingRoomBase.CurrentUserMeetingRole == MeetingRoleType.Facilitator)));
            }
        }
        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand CloseSurveyListTypeCommand
        {
            get
            {
                return closeSurveyListTypeCommand ?? (closeSurveyListTypeCommand = new RelayCommand(
                    (p) =>
                    {
                        DebugLogger("CloseSurveyListTypeCommand");
                        SurveyListTypeVisibility = Visibility.Collapsed;
                    }));
            }
        }
        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand SurveyInsideMeetingCommand
        {
            get
            {
                return surveyInsideMeetingCommand ?? (surveyInsideMeetingCommand = new RelayCommand(
                    (p) =>
                    {
                        DebugLogger("SurveyInsideMeetingCommand");
                        // Inside-meeting surveys use the create panel on the child view model, and
                        // the next command opens the survey group dialog instead. Both hide the
                        // chooser first.
                        SurveyListTypeVisibility = Visibility.Collapsed;
                        CreateSurveyPanelVM();

                    }));
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand SurveyOutsideMeetingCommand
        {
            get
            {
                return surveyOutsideMeetingCommand ?? (surveyOutsideMeetingCommand = new RelayCommand(
                    (p) =>
                    {
                        DebugLogger("SurveyOutsideMeetingCommand");
                        SurveyListTypeVisibility = Visibility.Collapsed;
                        DisplaySurveyGroup();
                    }));
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand AddWhiteboardCommand
        {
            get
            {
                return addWhiteboardCommand ?? (addWhiteboardCommand = new RelayCommand(
                    (p) =>
                    {
                        // CanExecute also requires drag mode off and the button made visible by
                        // AddWhiteboardDisplay.
                        MeetingRoomBase.AddWhiteboardCommand.Execute(null);
                    },
                    (p) => isLoaded && !MeetingRoomBase.IsEnableDrag && AddWhiteboardButtonVisibility == Visibility.Visible
                    ));
            }
        }
        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand MeetingKeySettingCommand
        {
            get
            {
                return meetingKeySettingCommand ?? (meetingKeySettingCommand = new RelayCommand(
                    async (p) =>
                    {
                        // A meeting key is set only on saved data, so AskSaveForMeetingKeyAsync
                        // may save and reload first. Declining or a failed save skips the key
                        // dialog, and CanExecute requires an open room.
                        bool isDataSaved = await AskSaveForMeetingKeyAsync();
                        if (isDataSaved)
                            MeetingRoomBase.MeetingKeySettingCommand.Execute(null);
                    },
                    (p) => MeetingRoom.MeetingRoomState.Equals(MeetingRoomState.Open)));
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand AddFilesFromWebCaptureCommand
        {
            get
            {
                return addFilesFromWebCaptureCommand ?? (addFilesFromWebCaptureCommand = new RelayCommand(
                    (p) =>
                    {
                        // The clicked control's rectangle goes to the child command together with
                        // the "room" marker, packed in an object array.
                        Rect rect = ViewHelper.GetControlRect(p);
                        MeetingRoomBase.AddFilesFromWebCaptureCommand.Execute(new object[] { "room", rect });
                    },
                    (p) => (isLoaded && !MeetingRoomBase.IsEnableDrag && MeetingRoomBase.Appointment.Status != AppointmentStatusType.Obsolete && MeetingRoomBase.WebCaptureButtonVisibility == Visibility.Visible &&
                    (MeetingRoomBase.Appointment.Organizer.IsCurrentUser || MeetingRoomBase.CurrentUserMeetingRole == MeetingRoleType.Facilitator))
                    ));
            }
        }

        /// <summary>
        /// Value: RelayCommand;
        /// </summary>
        public ICommand CreateMultipleMeetingCommand
        {
            get
            {
                return createMultipleMeetingCommand ?? (createMultipleMeetingCommand = new RelayCommand(
                    async (p) =>
                    {
                        // Does nothing unless bulk scheduling is allowed. Otherwise it settles
                        // unsaved edits like ScheduleAMeetingCommand before preparing the
                        // meetings.
                        if (!MeetingRoomBase.IsBulkMeetingScheduleAllowed)
                            return;
                        bool res = await DoCancel();
                        if (res)
                        {
                            DoCreateMultipleMeeting();
                        }
                    }));
            }
        }

        #endregion Commands

        /// <summary>
        /// New rooms get a fresh MeetingRoom built from the config and the current user's profile.
        /// The constructor sets them up at once, so no load is needed.
        /// </summary>
        public static MeetingRoomDetailViewModel CreateNew(Repository repository)
        {
            return new MeetingRoomDetailViewModel(repository);
        }

        private MeetingRoomDetailViewModel(Repository repository) : this(repository, MeetingRoom.CreateNew(repository.ConfigModel, repository.ProfileModel.UserProfile), ViewType.Create)
        {
        }

        #region CreateEdit

        /// <summary>
        /// Edit instances start from a bare MeetingRoom that holds only the id. The details arrive
        /// when LoadCommand runs Load.
        /// </summary>
        public static MeetingRoomDetailViewModel CreateEdit(Repository repository, Guid id)
        {
            return new MeetingRoomDetailViewModel(repository, id);
        }

        private MeetingRoomDetailViewModel(Repository repository, Guid id, Guid? meetingId = null) : this(repository,
            new MeetingRoom {MeetingRoomId = id}, ViewType.Edit)
        {
        }

        /// <summary>
        /// Also waits for LoadCommand. Load fetches the passed room's detail again before
        /// SetViewModel runs.
        /// </summary>
        public static MeetingRoomDetailViewModel Edit(Repository repository, MeetingRoom room)
        {
            return new MeetingRoomDetailViewModel(repository, room);
        }

        private MeetingRoomDetailViewModel(Repository repository, MeetingRoom room)
            : this(repository, room, ViewType.Edit)
        {
        }

        #endregion CreateEdit

        #region Constructor

        /// <summary>
        /// Only Create sets up the child view model here. The viewType argument is not stored, so
        /// edit instances keep CurrentViewType at its Create default until Load runs.
        /// </summary>
        private MeetingRoomDetailViewModel(Repository repository, MeetingRoom room, ViewType viewType)
        {
            Repository = repository;
            MeetingRoom = room;

            if (viewType == ViewType.Create)
                SetViewModel(viewType);
        }

        #endregion Constructor

        #region Methods

        private void SelectGroupViewModel_Closed(object sender, EventArgs e)
        {
            // Forwards the group picked in the child view model's group selector to the host, read
            // through the lambda when the event is raised.
            EventHandlerHelper.RaiseEvent(AddParticipantToGroupDone, this, () => MeetingRoomBase.SelectGroupViewModel.SelectedGroup);
        }

        private async void ScheduleAMeeting_Closed(object sender, EventArgs e)
        {
            // Unhooks and disposes the closed meeting. It then closes any meeting detail the list
            // opened and refreshes the list, so new or changed meetings show.
            ScheduleAMeeting.Closed -= ScheduleAMeeting_Closed;
            ScheduleAMeeting.RequestViewContentExternal -= MeetingRoomBase_RequestViewContentExternal;
            ScheduleAMeeting.Dispose();

            if (MeetingListViewModel != null)
            {
                if (MeetingListViewModel.AppointmentDetailViewModel != null)
                {
                    MeetingListViewModel.AppointmentDetailViewModel.Close();
                    MeetingListViewModel.AppointmentDetailViewModel.Dispose();
                }
                MeetingListViewModel.AppointmentDetailViewModel = null;
                MeetingListViewModel.Refresh();
            }

            if (_originalScheduleAMeeting != null)
            {
                // Applies only to meetings opened from the list. If their participants changed
                // (ignoring role changes), the child view model is closed and the room reloaded so
                // its data matches the server.
                if (ScheduleAMeeting.Appointment.IsParticipantsEditedExcludingRole(_originalScheduleAMeeting))
                {
                    MeetingRoomBase.Close();
                    await Load();
                }
                _originalScheduleAMeeting = null;
            }
            // Setting null through the property also re-adds the room's web page capture handler.
            ScheduleAMeeting = null;
        }

        private async void MeetingListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the list has opened a detail view model for the selected meeting.
            // Unsaved room edits are settled first, and if the user cancels, the meeting is not
            // shown here.
            if (e.PropertyName == "SelectedMeeting" && MeetingListViewModel != null && MeetingListViewModel.AppointmentDetailViewModel != null)
            {
                //An added meeting is selected
                bool res = await DoCancel();
                if (res)
                {
                    ScheduleAMeeting = MeetingListViewModel.AppointmentDetailViewModel;
                    ScheduleAMeeting.Closed += ScheduleAMeeting_Closed;
                    ScheduleAMeeting.RequestViewContentExternal += MeetingRoomBase_RequestViewContentExternal;
                    //Refresh the appointment when closing
                    _originalScheduleAMeeting = (Appointment)ScheduleAMeeting.Appointment.Clone();
                }
            }
        }

        /// <summary>
        /// Returns false to keep the window open, true when it closed after a save or discard, and
        /// null otherwise. An unloaded view returns null without calling Close. A pending scheduled
        /// meeting is asked first, and its refusal stops here; main-window shutdown uses the quit
        /// wording instead of the save prompt.
        /// </summary>
        public async Task<bool?> OnClosing(bool isMainWindowClosing = false)
        {
            //Force to close the viewing content
            if (MeetingRoomBase != null)
                await MeetingRoomBase.CloseViewingContent();

            if (!IsLoaded)
                return null;

            if (ScheduleAMeeting != null)
            {
                bool? res = await ScheduleAMeeting.OnClosing(isMainWindowClosing);
                if (res.HasValue && !res.Value)
                    return false;
            }

            if (IsRoomDetailEdited())
            {
                MessageDialogResult messageResult;

                if (isMainWindowClosing)
                {
                    messageResult = await AskQuitAsync();
                }
                else
                {
                    messageResult = await AskSaveAsync();
                }

                switch (messageResult)
                {
                    case MessageDialogResult.Affirmative:
                        // A failed save returns false, so the window stays open with the edits
                        // intact.
                        if (!await CreateOrUpdateRoom())
                            return false;
                        Close();
                        return true;
                    case MessageDialogResult.Negative:
                        //Discard changes.
                        Close();
                        return true;
                    // Cancel keeps the window open. Any other dialog result falls through to Close
                    // and returns null.
                    case MessageDialogResult.FirstAuxiliary:
                        return false;
                }
            }
            Close();
            return null;
        }

        /// <summary>
        /// Unsubscribes everything SetViewModel and the list hooked. MeetingRoomBase may still be
        /// null when Close is reached from a Reload failure before SetViewModel ran.
        /// </summary>
        public void Close()
        {
            if (MeetingRoomBase != null)
            {
                MeetingRoomBase.AddAcquaintanceParticipantPanelVM.AcquaintanceListIsUpdated -= AddAcquaintanceParticipantPanelVM_AcquaintanceListIsUpdated;
                MeetingRoomBase.SelectGroupViewModel.Closed -= SelectGroupViewModel_Closed;
                MeetingRoomBase.RequestViewContentExternal -= MeetingRoomBase_RequestViewContentExternal;
            }
            if (MeetingListViewModel != null)
            {
                MeetingListViewModel.PropertyChanged -= MeetingListViewModel_PropertyChanged;
            }

            MeetingRoomBase?.Close();
            // Also closes any external file windows opened from this room, matched by room id,
            // before telling the host through Closed.
            ExternalFileViewWindowViewModel.DoCloseExternalFileWindowOpenedFromOutMeetingOrRoom(MeetingRoom.MeetingRoomId);
            EventHandlerHelper.RaiseEvent(Closed, this);
        }

        private async Task<bool> DoSave()
        {
            // RoomBaseMeetingHelperCheck runs the child view model's checks before anything is
            // sent; a false result stops the save.
            if (!await MeetingRoomBase.RoomBaseMeetingHelperCheck())
                return false;
            
            return await CreateOrUpdateRoom();
        }

        private async Task<bool> DoCancel()
        {
            // A closed room cannot be edited, so there is nothing to save or discard.
            if (MeetingRoom.MeetingRoomState == MeetingRoomState.Closed)
            {
                return true;
            }

            if (IsRoomDetailEdited())
            {
                var messageResult = await AskSaveAsync();
                if (messageResult == MessageDialogResult.Affirmative)
                {
                    if (!await MeetingRoomBase.RoomBaseMeetingHelperCheck())
                        return false;
                    // A failed save reports false, so the caller does not go ahead.
                    if (!await CreateOrUpdateRoom())
                        return false;
                    return true;
                }
                else if (messageResult == MessageDialogResult.Negative)
                {
                    //Discard changes.
                    // we only cancel title changes.
                    MeetingRoomBase.Appointment.MeetingTitle = originalMeetingRoom.MeetingRoomBaseMeeting.MeetingTitle;
                    return true;
                }
                else if (messageResult == MessageDialogResult.FirstAuxiliary)
                {
                    return false;
                }
            }

            // Reached when nothing was edited, or when the dialog returned something other than
            // its three buttons.
            return true;
        }

        public async Task<bool> CreateOrUpdateRoom()
        {
            // Edit view sends the changes against the snapshot, and create view posts a new room.
            if (CurrentViewType == ViewType.Edit)
                return await DoUpdateRoom();
            return await CreateRoom();
        }

        private async Task<bool> CreateRoom()
        {
            // With mails turned off, no prompt is shown. Otherwise the user picks send or not, and
            // Cancel (FirstAuxiliary) aborts before any data is sent.
            if (MeetingRoomBase.DoNotSendMails)
            {
                MeetingRoomBase.Appointment.SendNotification = MailNotificationType.No;
            }
            else
            {
                var messateResult = await MeetingRoomBase.DoAskSendMailOrNot(Strings.Dialog_AskSendMail);
                if (messateResult == MessageDialogResult.FirstAuxiliary)
                {
                    return false;
                }
                MeetingRoomBase.Appointment.SendNotification = messateResult == MessageDialogResult.Affirmative
                        ? MailNotificationType.Yes
                        : MailNotificationType.No;
            }

            // Files are prepared first and the room takes the child's appointment as its base
            // meeting, so Create sends the edited appointment.
            MeetingRoomBase.RoomBaseMeetingCreateEditUpdateFiles();

            MeetingRoom.MeetingRoomBaseMeeting = MeetingRoomBase.Appointment;

            ProgressDialogController progress = null;
            Exception err = null;
            // Exceptions are caught into a variable so the progress dialog is closed before any
            // error dialog opens.
            try
            {
                progress = await DialogManager.ShowProgressAsync(Strings.MeetingRoom_Dialog_CreatingRoom, Strings.SavingData, false, null, progressDialogSettings);
                await MeetingRoom.Create(Repository.ApiService);
                
                if (MeetingRoom.MeetingRoomBaseMeeting.ExcludedEmailList != null)
                {
                    // Server-excluded addresses are listed one per line after a successful create.
                    // For two entries "p" and "q", the inserted text is "\r\n- p\r\n- q\r\n".
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in MeetingRoom.MeetingRoomBaseMeeting.ExcludedEmailList)
                    {
                        sb.Append("- " + item + "\r\n");
                    }
                    await DialogManager.ShowMessageAsync(string.Format(Strings.UserDirectory_ExcludedEmailInMeeting, "\r\n" + sb.ToString()));
                }
            }
            catch (Exception ex)
            {
                err = ex;
            }
            if (progress != null)
                await progress.CloseAsync();
            if (err != null)
            {
                if (err is FileAccessException) //406
                {
                    await MeetingRoomBase.FileAccessExceptionErrorMessage((err as FileAccessException).ExceptionData, Strings.AttachFile_406_Error_Message_Header, false);
                }
                else if (err is TagNotExistException) //406
                {
                    // A tag deleted on the server makes the local list stale. The list is rebuilt
                    // without awaiting, and the tag is cleared before the error shows.
                    ReloadTagList();
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingCreate, Strings.Tag_NotExistError);
                }
                else if (err is TooManyRequestException) //429
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingUpdate, string.Format(Strings.MeetingRoom_Error_Save_TooManyUsers, MeetingRoomBase.MaximumConcurrentConnection));
                }
                else
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingCreate, err);
                }
                return false;
            }
            return true;
        }

        private async Task<bool> DoUpdateRoom()
        {
            // Files are prepared and the mail choice settled before the edit check. If nothing is
            // edited the method returns true without calling the server; a cancelled mail prompt
            // returns false.
            MeetingRoomBase.RoomBaseMeetingCreateEditUpdateFiles();

            var sendNotifResult = await DoSendNotification();
            if (!sendNotifResult) return false;

            //Update the room
            if (!IsRoomDetailEdited()) return true;
            ProgressDialogController progress = null;
            Exception error = null;
            try
            {
                progress = await DialogManager.ShowProgressAsync(Strings.MeetingRoom_Dialog_RoomUpdate, Strings.SavingData, false, null, progressDialogSettings);
                // The update is called on the snapshot and given the edited room, so the excluded
                // emails are read afterwards from the snapshot's base meeting.
                await originalMeetingRoom.Update(Repository.ApiService, this.MeetingRoom);
                
                if (originalMeetingRoom.MeetingRoomBaseMeeting.ExcludedEmailList != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in originalMeetingRoom.MeetingRoomBaseMeeting.ExcludedEmailList)
                    {
                        sb.Append("- " + item + "\r\n");
                    }
                    await DialogManager.ShowMessageAsync(string.Format(Strings.UserDirectory_ExcludedEmailInMeeting, "\r\n" + sb.ToString()));
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (progress != null)
                await progress.CloseAsync();
            if (error != null)
            {
                // A 404 that carries data concerns attached files and gets the file error dialog.
                // Without data, the room itself was not found.
                if (error is InvalidIDException) //404
                {
                    var data = (error as InvalidIDException).ExceptionData;
                    if (data != null)
                        await MeetingRoomBase.FileAccessExceptionErrorMessage(data, Strings.AttachFile_404_Error_Message_Header, true);
                    else
                        await TOErrorDialog.ShowError(Strings.Dialog_MeetingUpdate, Strings.MeetingRoom_DetailsNotFound);
                }
                else if (error is AuthorizationException) //403
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingUpdate, Strings.MeetingRoom_Error_Save_Unauthorized);
                }
                else if (error is TooManyRequestException) //429
                {
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingUpdate, string.Format(Strings.MeetingRoom_Error_Save_TooManyUsers, MeetingRoomBase.MaximumConcurrentConnection));
                }
                else if (error is FileAccessException) //406
                {
                    await MeetingRoomBase.FileAccessExceptionErrorMessage((error as FileAccessException).ExceptionData, Strings.AttachFile_406_Error_Message_Header_MeetingRoom, false);
                }
                else if (error is TagNotExistException) //406
                {
                    ReloadTagList();
                    await TOErrorDialog.ShowError(Strings.Dialog_MeetingCreate, Strings.Tag_NotExistError);
                }
                else
                {
                    await TOErrorDialog.ShowError(Strings.MeetingRoom_Dialog_RoomUpdate, error);
                }
                return false;
            }
            return true;
        }

        private void DoScheduleAMeeting()
        {
            // The new meeting ends DefaultMeetingDuration minutes after its start, with values
            // below 1 meaning 60. A setting of 0 gives a one-hour meeting, and 45 gives 45
            // minutes.
            MeetingRoomBase.AppointmentStartTime = DateTime.Now.CeilingBy15Minutes();
            MeetingRoomBase.AppointmentEndTime = MeetingRoomBase.AppointmentStartTime.AddMinutes(Settings.Default.DefaultMeetingDuration < 1 ? 60 : Settings.Default.DefaultMeetingDuration);

            // The room's appointment is cloned, so edits to the new meeting leave the room
            // untouched. Title and objective are blanked, and the current user becomes the
            // facilitating organizer.
            var newAppointment = (Appointment)MeetingRoomBase.Appointment.Clone();
            newAppointment.MeetingTitle = string.Empty;
            newAppointment.MeetingObjective = string.Empty;
            newAppointment.Organizer = new Participant(this.Repository.ProfileModel.UserProfile) { MeetingRole = MeetingRoleType.Facilitator, IsCurrentUser = true };

            // Files owned by someone else are tagged with this room as their source. Owner ids are
            // compared with the API user id as lowercase strings, files without an owner id are
            // skipped, and reference files are tagged only when reference upload is enabled.
            newAppointment.Files.Where(f => f.OwnerId.HasValue && f.OwnerId.ToString().ToLower() != Repository.ApiService.UserID.ToLower()).ToList().ForEach(f => f.SourceMeetingRoom = MeetingRoom.MeetingRoomId);
            if (Repository.ConfigModel.IsReferenceFileUploadEnabled)
                newAppointment.ReferenceFiles.Where(rf => rf.OwnerId.ToString().ToLower() != Repository.ApiService.UserID.ToLower()).ToList().ForEach(rf => rf.SourceMeetingRoom = MeetingRoom.MeetingRoomId);

            // Without IncludeNotes, note files are dropped, and shared and private notes on the
            // remaining files are cleared.
            if (!MeetingRoom.IncludeNotes)
            {
                newAppointment.Files.Remove(f => f.FileCategory == FileCategory.Notes);
                newAppointment.Files.Where(f => f.ShareNotes != null).ToList().ForEach(f => f.ShareNotes.Clear());
                newAppointment.Files.Where(f => f.PrivateNotes != null).ToList().ForEach(f => f.PrivateNotes.Clear());
            }

            // A non-owner becomes organizer of the new meeting, so the current user is removed
            // from the participants and the room owner is added. For example, [current user, A]
            // becomes [A, room owner].
            if (!IsOwner())
            {
                var roomOwner = MeetingRoomBase.Appointment.Organizer;
                var participants = newAppointment.Participants.Where(p => !p.IsCurrentUser).ToList();
                participants.Add(roomOwner);
                newAppointment.Participants.Clear();
                foreach (var participant in participants)
                    newAppointment.Participants.Add(participant);
            }

            // The new meeting carries the room id, and its Closed event returns control to
            // ScheduleAMeeting_Closed.
            ScheduleAMeeting = AppointmentDetailViewModel.CreateNew(Repository, newAppointment, MeetingRoom.MeetingRoomId);
            ScheduleAMeeting.Closed += ScheduleAMeeting_Closed;
            ScheduleAMeeting.RequestViewContentExternal += MeetingRoomBase_RequestViewContentExternal;
        }

        private async Task Load()
        {
            // Any failure while fetching detail or building the view models is handled by Reload,
            // which closes the view.
            await Reload(async () =>
            {
                await MeetingRoom.LoadDetail(Repository.ApiService, Repository.ConfigModel.IsTenantUserDirectoryEnabled, null, IncludeEmailEmptyGuest);
                SetViewModel(ViewType.Edit);
            });
        }

        private async Task Reload(Func<Task> load)
        {
            bool invalidId = false;
            Exception error = null;
            try
            {
                // An InvalidIDException means the room no longer exists, so a not-found message is
                // shown. Any other exception shows its error. Either way the view closes; on
                // success nothing is shown.
                await load();
            }
            catch (InvalidIDException)
            {
                invalidId = true;
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (invalidId)
            {
                await DialogManager.ShowMessageAsync(Strings.MeetingRoom_DetailsNotFound);
                Close();
            }
            else if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList, error);
                Close();
            }
        }

        private void SetViewModel(ViewType viewType)
        {
            // Must be set before IsOwner is used. It is parsed from the API user id string.
            currentUserId = new Guid(Repository.ApiService.UserID);
            configModel = Repository.ConfigModel;
            CurrentViewType = viewType;

            if (viewType == ViewType.Create)
            {
                CreatedAt = DateTime.Now;
                // The new room's base meeting is the child's own appointment object, so edits made
                // in the child are edits to the room.
                MeetingRoomBase = AppointmentDetailViewModel.CreateNew(Repository, CreatedAt);
                MeetingRoomBase.Appointment.StartTime = DateTime.Now.CeilingBy15Minutes();
                MeetingRoom.MeetingRoomBaseMeeting = MeetingRoomBase.Appointment;
            }
            else
            {
                // Edit view wraps the loaded base meeting in an edit view model and then sets its
                // start time. IsRoomBaseMeetingEdited does not compare StartTime, so this change
                // never counts there.
                MeetingRoomBase = AppointmentDetailViewModel.EditMeeting(Repository, MeetingRoom.MeetingRoomBaseMeeting, MeetingRoom.MeetingRoomId, DateTime.Now);
                MeetingRoom.MeetingRoomBaseMeeting.StartTime = DateTime.Now.CeilingBy15Minutes();

                // Only multiple-meeting rooms get a meeting list. Selecting a meeting in it is
                // handled by MeetingListViewModel_PropertyChanged.
                if (meetingRoom.MeetingRoomType == MeetingRoomType.MultipleMeetings)
                {
                    MeetingListViewModel = new MeetingRoomMeetingListViewModel(Repository, MeetingRoom.MeetingRoomId);
                    MeetingListViewModel.PropertyChanged += MeetingListViewModel_PropertyChanged;
                }
                // The child calls back into AddWhiteboardDisplay and AddedWhiteboard, so the
                // button visibility and the snapshot follow whiteboard changes.
                MeetingRoomBase.RoomAddWhiteboardDisplay = AddWhiteboardDisplay;
                MeetingRoomBase.RoomAddedWhiteboard = AddedWhiteboard;
                IsMultipleMeetingRoom = MeetingRoom.IsMultipleMeetingRoom;
                AddWhiteboardDisplay();
            }

            // Hooks the group selector, the acquaintance list and external view requests, so their
            // events are re-raised to this class's host.
            MeetingRoomBase.SelectGroupViewModel.Closed += SelectGroupViewModel_Closed;
            MeetingRoomBase.AddAcquaintanceParticipantPanelVM.AcquaintanceListIsUpdated += AddAcquaintanceParticipantPanelVM_AcquaintanceListIsUpdated;
            MeetingRoomBase.RequestViewContentExternal += MeetingRoomBase_RequestViewContentExternal;

            // Taken after the start time is set and before tags load. Every edit check compares
            // against it until the next Load replaces it.
            originalMeetingRoom = (MeetingRoom)MeetingRoom.Clone();

            LoadTag();

            // IsLoaded raises a change for every property. Bookmarks are prepared only for open
            // rooms that are not multiple-meeting rooms.
            IsLoaded = true;
            MeetingRoomBase.PrepareBookmark(MeetingRoom.MeetingRoomType != MeetingRoomType.MultipleMeetings && MeetingRoom.MeetingRoomState != MeetingRoomState.Closed);
            MeetingRoomBase.PreparePreviewContentExternalView(MeetingRoom.MeetingRoomState);

            OnPropertyChanged(nameof(ChangeOwnerButtonVisibility));
        }

        private void AddAcquaintanceParticipantPanelVM_AcquaintanceListIsUpdated(object sender, bool e)
        {
            EventHandlerHelper.RaiseEvent(AcquaintanceUserListUpdate, this);
        }

        private void MeetingRoomBase_RequestViewContentExternal(object sender, ViewContentArgs args)
        {
            EventHandlerHelper.RaiseEvent(RequestViewContentExternal, this, args);
        }

        private bool IsOwner()
        {
            // Compares the current user's id with the organizer of the room's base appointment, so
            // it needs MeetingRoomBase and the id set by SetViewModel.
            return currentUserId == MeetingRoomBase.Appointment.Organizer.User.ID;
        }

        private bool IsLimitedUser()
        {
            return Repository.ProfileModel.IsLimitedUser;
        }

        private async Task<bool> DoChangeRoomState()
        {
            Exception err = null;
            ProgressDialogController progress = null;
            try
            {
                // Only closing an open room asks for confirmation; reopening goes straight to the
                // server. Declining returns false before any progress dialog, and the command then
                // restores the original state.
                if (MeetingRoom.MeetingRoomState == MeetingRoomState.Open)
                {
                    MessageDialogResult result = await AskCloseRoom();
                    if (result == MessageDialogResult.Negative)
                    {
                        return false;
                    }
                }
                progress = await DialogManager.ShowProgressAsync(Strings.MeetingRoom_Dialog_RoomUpdate_State, Strings.UPDATING, false, null, progressDialogSettings);
                // The server returns the resulting state, which replaces the local one.
                MeetingRoom.MeetingRoomState = await originalMeetingRoom.ChangeRoomState(Repository.ApiService, MeetingRoom.MeetingRoomId);
            }
            catch (Exception e)
            {
                err = e;
            }
            if (progress != null)
                await progress.CloseAsync();
            if (err != null)
            {
                await TOErrorDialog.ShowError(Strings.MeetingRoom_Dialog_RoomUpdate_State, err);
                return false;
            }
            // The editing guards all read MeetingRoomState, so they are re-raised and the commands
            // requeried.
            OnPropertyChanged(nameof(IsEnableEditing));
            OnPropertyChanged(nameof(IsEnableEditMeetingDetails));
            OnPropertyChanged(nameof(IsEnableRoomOwnerEdit));
            OnPropertyChanged(nameof(IsAddFile));
            OnPropertyChanged(nameof(IsVisibleAddParticipant));
            CommandManager.InvalidateRequerySuggested();
            return true;
        }

        /// <summary>
        /// Yes maps to Affirmative (save), No to Negative (discard) and Cancel to FirstAuxiliary
        /// (stay). OnClosing and DoCancel switch on these results.
        /// </summary>
        private async Task<MessageDialogResult> AskSaveAsync()
        {
            MetroDialogSettings options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
                FirstAuxiliaryButtonText = Strings.Cancel
            };
            var res = await DialogManager.ShowMessageAsync(Strings.MeetingRoom_Dialog_ToSaveRoom, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, options);
            return res;
        }

        /// <summary>
        /// Has the same three buttons as AskSaveAsync, with the quit title and message used when
        /// the main window shuts down.
        /// </summary>
        private static async Task<MessageDialogResult> AskQuitAsync()
        {
            MetroDialogSettings options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
                FirstAuxiliaryButtonText = Strings.Cancel
            };
            var res = await DialogManager.ShowMessageAsync(Strings.Dialog_QuitTitle, Strings.Dialog_QuitAndSaveMeetingMessage, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, options);
            return res;
        }

        /// <summary>
        ///   Async Task;
        /// </summary>
        private async Task AskDeleteAsync()
        {
            /* Show delete dialog */
            var options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.OK_Button,
                NegativeButtonText = Strings.CancelButtonText
            };
            var result = await DialogManager.ShowMessageAsync(Strings.MeetingRoom_Dialog_Delete, MessageDialogStyle.AffirmativeAndNegative, options);
            // Only OK deletes. Notifications are switched off on the appointment before the delete
            // request is sent.
            if (result == MessageDialogResult.Affirmative)
            {
                /* Delete room */
                MeetingRoomBase.Appointment.SendNotification = MailNotificationType.No;
                ProgressDialogController progress = null;
                Exception exception = null;
                try
                {
                    progress = await DialogManager.ShowProgressAsync(Strings.MeetingRoom_Delete, Strings.Deleting, false, null, progressDialogSettings);
                    await MeetingRoom.Delete(Repository.ApiService, MeetingRoom.MeetingRoomId);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                if (progress != null)
                    await progress.CloseAsync();

                if (exception != null)
                {
                    // A missing room closes the view, a conflict keeps it open with an
                    // explanation, and success closes it.
                    if (exception is InvalidIDException)
                    {
                        await TOErrorDialog.ShowError(Strings.MeetingRoom_Delete, Strings.MeetingDetailNotFoundDialogText);
                        Close();
                    }
                    else if (exception is ConflictException)
                    {
                        await TOErrorDialog.ShowError(Strings.MeetingRoom_Delete, Strings.MeetingRoom_Error_UnableToDelete);
                    }
                    else
                        await TOErrorDialog.ShowError(Strings.MeetingRoom_Delete, exception);
                }
                else
                {
                    Close();
                }
            }
        }

        private async Task<MessageDialogResult> AskCloseRoom()
        {
            var options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.OK_Button,
                NegativeButtonText = Strings.CancelButtonText
            };
            var result = await DialogManager.ShowMessageAsync(Strings.MeetingRoom_ChangeState_ToClose, MessageDialogStyle.AffirmativeAndNegative, options);
            return result;
        }

        private bool IsRoomDetailEdited()
        {
            // True when anything differs from the snapshot: files, the scalar base-meeting fields,
            // room type, the notes flag, participants, tag or guest names. It reads
            // MeetingRoomBase and the snapshot, so it only works after SetViewModel.
            return MeetingRoomBase.Appointment.IsFilesEdited(originalMeetingRoom.MeetingRoomBaseMeeting) ||
                IsRoomBaseMeetingEdited() ||
                originalMeetingRoom.MeetingRoomType != MeetingRoom.MeetingRoomType ||
                originalMeetingRoom.IncludeNotes != MeetingRoom.IncludeNotes ||
                MeetingRoomBase.Appointment.IsParticipantsEdited(originalMeetingRoom.MeetingRoomBaseMeeting) ||
                MeetingRoomBase.Appointment.IsTagChanged(originalMeetingRoom.MeetingRoomBaseMeeting) ||
                MeetingRoomBase.Appointment.IsGuestParticipantsNameModifed(originalMeetingRoom.MeetingRoomBaseMeeting);
        }

        private bool IsRoomBaseMeetingEdited()
        {
            // Compares twelve scalar appointment settings with the snapshot; StartTime is not
            // among them.
            if (MeetingRoomBase.Appointment.MeetingTitle != originalMeetingRoom.MeetingRoomBaseMeeting.MeetingTitle ||
                MeetingRoomBase.Appointment.MeetingObjective != originalMeetingRoom.MeetingRoomBaseMeeting.MeetingObjective ||
                MeetingRoomBase.Appointment.IsFormalMeeting != originalMeetingRoom.MeetingRoomBaseMeeting.IsFormalMeeting ||
                MeetingRoomBase.Appointment.ConferenceType != originalMeetingRoom.MeetingRoomBaseMeeting.ConferenceType ||
                MeetingRoomBase.Appointment.GuestAutoJoin != originalMeetingRoom.MeetingRoomBaseMeeting.GuestAutoJoin ||
                MeetingRoomBase.Appointment.IsParticipantListDisplay != originalMeetingRoom.MeetingRoomBaseMeeting.IsParticipantListDisplay ||
                MeetingRoomBase.Appointment.ChatControl != originalMeetingRoom.MeetingRoomBaseMeeting.ChatControl ||
                MeetingRoomBase.Appointment.ConferenceJoinControl != originalMeetingRoom.MeetingRoomBaseMeeting.ConferenceJoinControl ||
                MeetingRoomBase.Appointment.VideoScreenSizeControl != originalMeetingRoom.MeetingRoomBaseMeeting.VideoScreenSizeControl ||
                MeetingRoomBase.Appointment.VideoDisplayNumberForFacilitator != originalMeetingRoom.MeetingRoomBaseMeeting.VideoDisplayNumberForFacilitator ||
                MeetingRoomBase.Appointment.VideoDisplayNumberForParticipant != originalMeetingRoom.MeetingRoomBaseMeeting.VideoDisplayNumberForParticipant ||
                MeetingRoomBase.Appointment.GuestLibraryEndDate != originalMeetingRoom.MeetingRoomBaseMeeting.GuestLibraryEndDate)
                return true;
            return false;
        }

        private async Task<bool> DoSendNotification()
        {
            if (MeetingRoomBase.DoNotSendMails)
            {
                MeetingRoomBase.Appointment.SendNotification = MailNotificationType.No;
            }
            else
            {
                // Participant changes (ignoring roles) come first and ask whether to mail everyone
                // or only those changed. Other base-meeting edits ask whether to mail at all, and
                // a false from either prompt means cancel. With neither kind of change, no mail is
                // sent.
                if (MeetingRoomBase.Appointment.IsParticipantsEditedExcludingRole(originalMeetingRoom.MeetingRoomBaseMeeting))
                {
                    if (!await MeetingRoomBase.DoAskSendAllOrUpdatedOnly())
                        return false;
                }
                else if (IsRoomBaseMeetingEdited())
                {
                    if (!await MeetingRoomBase.DoAskSendMailOrNot())
                        return false;
                }
                else
                {
                    MeetingRoomBase.Appointment.SendNotification = MailNotificationType.No;
                }
            }
            return true;
        }

        private async Task DoResendMail()
        {
            ProgressDialogController progress = null;
            Exception error = null;
            try
            {
          
                progress = await DialogManager.ShowProgressAsync("", Strings.Dialog_ResendingMail, false, null, progressDialogSettings);
                // Resending works on the snapshot, so it mails the saved room rather than unsaved
                // edits. The snapshot is passed to its own Update with notifications on; errors
                // are only shown, and nothing is returned to the caller.
                originalMeetingRoom.MeetingRoomBaseMeeting.SendNotification = MailNotificationType.Yes;
                
                await originalMeetingRoom.Update(Repository.ApiService, originalMeetingRoom);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (progress != null)
                await progress.CloseAsync();
            if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.Dialog_ResendingMail, error);
            }
        }

        private void LoadTag()
        {
            // Does nothing when tags are disabled, which leaves TagList null.
            if (!IsEnableTag)
                return;

            TagList = new InterObservable<Tag>();
            foreach (var tag in Repository.TagsList)
            {
                TagList.Add(tag);
            }

            // A placeholder with no TagId goes first, and selecting it clears the appointment's
            // tag through SelectedTag. An appointment tag missing from the list gives null, which
            // SelectedTag ignores.
            var noSelectedTag = new Tag() { TagName = Strings.Tag_NotSelected };
            TagList.Insert(0, noSelectedTag);
            if (MeetingRoomBase.Appointment.Tag != null)
                SelectedTag = TagList.FirstOrDefault(t => t.TagId == MeetingRoomBase.Appointment.Tag.TagId);
            else
                SelectedTag = TagList.ElementAt(0);
        }

        private async void ReloadTagList()
        {
            // Called without awaiting from the save error paths. It clears the list, the selection
            // and the tag, fetches the repository's tags again and rebuilds the list.
            TagList.Clear();
            SelectedTag = null;
            MeetingRoomBase.Appointment.Tag = null;

            await Repository.PrepareTagList();
            LoadTag();
        }

        private async Task<MessageDialogResult> AskSaveForSurveyAsync()
        {
            MetroDialogSettings options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
            };
            var res = await DialogManager.ShowMessageAsync(Strings.Survey_Dialog_AskSaveRoom, MessageDialogStyle.AffirmativeAndNegative, options);
            return res;
        }

        private async void CheckRoomEditsToDisplayCreateSurvey()
        {
            DebugLogger("CheckRoomEditsToDisplayCreateSurvey");
            // Surveys need a room saved on the server with no pending edits, so create view or any
            // edit asks to save first, and No does nothing. The else branch covers an unchanged
            // edit view.
            if (CurrentViewType == ViewType.Create || IsRoomDetailEdited())
            {
                DebugLogger("CheckRoomEditsToDisplayCreateSurvey , ViewType.Create || Room Is Edited");
                var messageResult = await AskSaveForSurveyAsync();
                if (messageResult == MessageDialogResult.Affirmative)
                {
                    if (await DoSaveAndGetDetails())
                        DisplaySurveyListType();
                }
            }
            else if (!IsRoomDetailEdited())
            {
                DebugLogger("CheckRoomEditsToDisplayCreateSurvey , !IsRoomDetailEdited");
                DisplaySurveyListType();
            }
        }
        private async Task<bool> DoSaveAndGetDetails()
        {
            // After a successful save, the upload file is disposed and Load re-reads the room.
            // That reruns SetViewModel in edit view and takes a new snapshot.
            var res = await DoSave();
            if (res)
            {
                MeetingRoomBase.DisposeUploadFile();
                await Load();
            }
            return res;
        }

        private void CreateSurveyPanelVM()
        {
            DebugLogger("CreateSurveyPanelVM");
            var isRoomClosed = MeetingRoom.MeetingRoomState == MeetingRoomState.Closed;
            // The panel is bound to this room's id and told whether the room is closed.
            MeetingRoomBase.SurveyCreatePanelVM = new SurveyCreatePanelViewModel(Repository, MeetingRoom.MeetingRoomId, true, isRoomClosed);
            MeetingRoomBase.SurveyCreatePanelVM.IsVisible = true;

        }

        private void DisplaySurveyListType()
        {
            DebugLogger("DisplaySurveyListType");
            // Survey alone opens the create panel, and survey groups alone open the group dialog.
            // With both or neither enabled, the chooser is shown.
            if (configModel.EnableSurvey && !configModel.EnableSurveyGroup)
            {
                DebugLogger("DisplaySurveyListType 1");
                CreateSurveyPanelVM();
            }
            else if (configModel.EnableSurveyGroup && !configModel.EnableSurvey)
            {
                DebugLogger("DisplaySurveyListType 2");
                DisplaySurveyGroup();
            }
            else
            {
                SurveyListTypeVisibility = Visibility.Visible;
            }
        }


        private async void DisplaySurveyGroup()
        {
            DebugLogger("DisplaySurveyGroup");
            // The group dialog is hosted on the main window and bound to the room id passed as a
            // string.
            SurveyGroupVM = new SurveyGroupViewModel(Repository.ApiService, MeetingRoom.MeetingRoomId.ToString(), true);
            await DialogManager.ShowMessageAsync(new SurveyGroupDialog(System.Windows.Application.Current.MainWindow as TOWindow, SurveyGroupVM));
        }

        private void AddWhiteboardDisplay()
        {
            // The whiteboard button shows only in edit view, for single-meeting rooms where
            // participants may be added and the reference file list is hidden.
            if (CurrentViewType == ViewType.Edit && IsVisibleAddParticipant && !MeetingRoomBase.IsReferenceFileListDisplayed
                && MeetingRoom.MeetingRoomType == MeetingRoomType.SingleMeeting)
            {
                AddWhiteboardButtonVisibility = Visibility.Visible;
            }
            else
            {
                AddWhiteboardButtonVisibility = Visibility.Collapsed;
            }
        }

        private void AddedWhiteboard(FileMeta whiteboardMeta)
        {
            // The whiteboard added by the child is also placed in the snapshot's file list, so
            // IsRoomDetailEdited compares against a list that already holds it.
            var whiteboardFileBase = FileBase.FromMeta(whiteboardMeta, Repository.ApiService);
            originalMeetingRoom.MeetingRoomBaseMeeting.Files.Add(whiteboardFileBase);
        }

        private async Task<bool> AskSaveForMeetingKeyAsync()
        {
            // An unchanged room in edit view needs no save. Create view always asks, since no room
            // exists yet; only Yes followed by a successful save returns true.
            if ((CurrentViewType == ViewType.Edit) && (!IsRoomDetailEdited()))
                return true;
            
            MetroDialogSettings options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
            };

            var choice = await DialogManager.ShowMessageAsync(Strings.MeetingKey_Dialog_AskSaveMeeting, MessageDialogStyle.AffirmativeAndNegative, options);
            if (choice == MessageDialogResult.Affirmative)
            {
                var saveRes = await DoSaveAndGetDetails();
                if (saveRes)
                    return true;
            }

            return false;
        }

        private void AddRemoveWebPageEventHandler(bool isViewingScheduledMeeting)
        {
            if (isViewingScheduledMeeting)
            {
                MeetingRoomBase.RemoveEventHandlerForWebPageCapture();
            }
            else
            {
                MeetingRoomBase.AddEventHandlerForWebPageCapture();
            }
        }

        private RelayCommand viewBookmarkListCommand;
        public ICommand ViewBookmarkListCommand
            => viewBookmarkListCommand ??
            (viewBookmarkListCommand = new RelayCommand(
                p =>
                {
                    // Delegates to the child view model's bookmark list command with no parameter.
                    MeetingRoomBase.ViewBookmarkListCommand.Execute(null);
                }
            ));
        
        private bool CanDisplayAddBookmarkIcon
        {
            get
            {
                // Matches the condition SetViewModel passes to PrepareBookmark, plus the child's
                // own bookmark setting.
                if (!MeetingRoomBase.IsBookmarkEnabled)
                    return false;
                if (MeetingRoom.MeetingRoomState == MeetingRoomState.Closed || MeetingRoom.MeetingRoomType == MeetingRoomType.MultipleMeetings)
                    return false;
                return true;
            }
        }

        
        
        
        /// <summary>
        /// Seeds meetings the same way as DoScheduleAMeeting except that the title and objective
        /// are kept, CreateNew gets an extra true, and only Closed is subscribed.
        /// </summary>
        private void DoCreateMultipleMeeting()
        {
            MeetingRoomBase.AppointmentStartTime = DateTime.Now.CeilingBy15Minutes();
            MeetingRoomBase.AppointmentEndTime = MeetingRoomBase.AppointmentStartTime.AddMinutes(Settings.Default.DefaultMeetingDuration < 1 ? 60 : Settings.Default.DefaultMeetingDuration);

            var newAppointment = (Appointment)MeetingRoomBase.Appointment.Clone();
            newAppointment.Organizer = new Participant(this.Repository.ProfileModel.UserProfile) { MeetingRole = MeetingRoleType.Facilitator, IsCurrentUser = true };

            newAppointment.Files.Where(f => f.OwnerId.HasValue && f.OwnerId.ToString().ToLower() != Repository.ApiService.UserID.ToLower()).ToList().ForEach(f => f.SourceMeetingRoom = MeetingRoom.MeetingRoomId);
            if (Repository.ConfigModel.IsReferenceFileUploadEnabled)
                newAppointment.ReferenceFiles.Where(rf => rf.OwnerId.ToString().ToLower() != Repository.ApiService.UserID.ToLower()).ToList().ForEach(rf => rf.SourceMeetingRoom = MeetingRoom.MeetingRoomId);

            if (!MeetingRoom.IncludeNotes)
            {
                newAppointment.Files.Remove(f => f.FileCategory == FileCategory.Notes);
                newAppointment.Files.Where(f => f.ShareNotes != null).ToList().ForEach(f => f.ShareNotes.Clear());
                newAppointment.Files.Where(f => f.PrivateNotes != null).ToList().ForEach(f => f.PrivateNotes.Clear());
            }

            if (!IsOwner())
            {
                var roomOwner = MeetingRoomBase.Appointment.Organizer;
                var participants = newAppointment.Participants.Where(p => !p.IsCurrentUser).ToList();
                participants.Add(roomOwner);
                newAppointment.Participants.Clear();
                foreach (var participant in participants)
                    newAppointment.Participants.Add(participant);
            }

            ScheduleAMeeting = AppointmentDetailViewModel.CreateNew(Repository, newAppointment, MeetingRoom.MeetingRoomId, true);
            ScheduleAMeeting.Closed += ScheduleAMeeting_Closed;
        }
        private RelayCommand changeOwnerCommand;

        public Visibility ChangeOwnerButtonVisibility
        {
            get
            {
                // Only the owner of an edit view sees this button. SetViewModel re-raises it after
                // each load.
                if(CurrentViewType.Equals(ViewType.Edit) && IsOwner())
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public ICommand ChangeOwnerCommand
            => changeOwnerCommand ?? (changeOwnerCommand = new RelayCommand(
                (p) =>
                {
                    CheckRoomEditsBeforeDisplayingChangeOwnerDialog();
                },
                (p) =>
                {
                    // CanExecute only excludes create view and closed rooms; the button's
                    // visibility limits it to the owner.
                    if (CurrentViewType.Equals(ViewType.Create))
                        return false;
                    if (MeetingRoom.MeetingRoomState.Equals(MeetingRoomState.Closed))
                        return false;
                    return true;
                }
            ));

        private async Task<MessageDialogResult> AskSaveForChangeOwnerAsync()
        {
            MetroDialogSettings options = new MetroDialogSettings
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.YES,
                NegativeButtonText = Strings.NO,
            };
            var res = await DialogManager.ShowMessageAsync(Strings.MeetingRoom_AskSaveRoomChangeOwner, MessageDialogStyle.AffirmativeAndNegative, options);
            return res;
        }
        private async void CheckRoomEditsBeforeDisplayingChangeOwnerDialog()
        {
            // Pending edits must be saved and the room reloaded before ownership changes.
            // Answering No leaves the owner dialog unopened.
            if (IsRoomDetailEdited())
            {
                var messageResult = await AskSaveForChangeOwnerAsync();
                if (messageResult == MessageDialogResult.Affirmative)
                {
                    if (await DoSaveAndGetDetails())
                        DisplayChangeOwnerDialog();
                }
            }
            else
            {
                DisplayChangeOwnerDialog();
            }
        }
        /// <summary>
        /// Created on first use and reused by later owner dialogs.
        /// </summary>
        private MeetingRoomUpdateOwnerViewModel MeetingRoomUpdateOwnerVM;

        private async void DisplayChangeOwnerDialog()
        {
            ProgressDialogController progress = null;
            try
            {
                if (MeetingRoomUpdateOwnerVM == null)
                {
                    MeetingRoomUpdateOwnerVM = new MeetingRoomUpdateOwnerViewModel();
                }
                // Guests are left out of the candidates, and the list is rebuilt each time from
                // the current participants.
                var currentParticipantsWithoutGuests = MeetingRoomBase.Appointment.Participants.Where(participant => !(participant is GuestParticipant)).ToList();
                MeetingRoomUpdateOwnerVM.PrepareParticipantList(currentParticipantsWithoutGuests, MeetingRoomBase.Appointment.Organizer);
                var ownerParent = System.Windows.Application.Current.MainWindow as TOWindow;
                var ownerUpdateResult = await DialogManager.ShowMessageAsync(ownerParent, new MeetingRoomUpdateOwnerDialog(ownerParent, MeetingRoomUpdateOwnerVM));
                // Only the update-owner result calls the server, passing the room id, the chosen
                // user's id and the current user's id. Success reloads the room.
                if (ownerUpdateResult.Equals(MessageDialogResult.UpdateNewOwner))
                {
                    progress = await DialogManager.ShowProgressAsync(Strings.Content_WaitMigrate, string.Empty, false, null, progressDialogSettings);
                    var changeOwnerResult = await Repository.ApiService.UpdateMeetingRoomOwner(MeetingRoom.MeetingRoomId.ToString(), MeetingRoomUpdateOwnerVM.SelectedNewOwner.User.ID.ToString(), currentUserId.ToString());
                    if (changeOwnerResult.HasError)
                    {
                        DisplayChangeOwnerErrorDialogs(changeOwnerResult);
                    }
                    else
                    {
                        await Load();
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are wrapped in an AsyncResult, so thrown and returned errors take the
                // same dialog path. The progress dialog closes in finally.
                DisplayChangeOwnerErrorDialogs(new AsyncResult<bool>(e));
                App.logger.InfoFormat("MeetingRoomDetailVM: DisplayChangeOwnerDialog \r\n {0} \r\n {1} \r\n {2}", e.GetBaseException(), e.Message, e.StackTrace);
            }
            finally
            {
                if (progress != null)
                    await progress.CloseAsync();
            }
        }
        private async void DisplayChangeOwnerErrorDialogs(AsyncResult<bool> result)
        {
            // 400 and the not-owner cause reload the room, and 404 closes the view. The no-access
            // cause reopens the owner dialog unchanged, and the not-participant cause reloads and
            // then reopens it.
            if (result.Exception is BadRequestException)
            {
                await DialogManager.ShowMessageAsync(Resources.Strings.MeetingRoom_Err_ChangeOwner_400);
                await Load();
            }
            else if (result.Exception is NotFoundException)
            {
                await DialogManager.ShowMessageAsync(Resources.Strings.MeetingRoom_Err_ChangeOwner_404);
                Close();
            }
            else if (result.Exception is UpdateRoomOwnerFailedException)
            {
                UpdateRoomOwnerFailedException ex = result.Exception as UpdateRoomOwnerFailedException;
                // The server's cause text is matched against enum names by uppercasing both sides,
                // so letter case does not matter.
                if (ex.ExceptionData.cause.ToUpper().Equals(RoomOwnerExceptionCause.UserIsNotRoomOwner.ToString().ToUpper()))
                {
                    await DialogManager.ShowMessageAsync(Resources.Strings.MeetingRoom_Err_ChangeOwner_406_UserNotRoomOwner);
                    await Load();
                }
                else if (ex.ExceptionData.cause.ToUpper().Equals(RoomOwnerExceptionCause.SelectedUserDoesNotHaveAccess.ToString().ToUpper()))
                {
                    await DialogManager.ShowMessageAsync(Resources.Strings.MeetingRoom_Err_ChangeOwner_406_UserNoAccess);
                    DisplayChangeOwnerDialog();
                }
                else if (ex.ExceptionData.cause.ToUpper().Equals(RoomOwnerExceptionCause.SelectedUserIsNotParticipant.ToString().ToUpper()))
                {
                    await DialogManager.ShowMessageAsync(Resources.Strings.MeetingRoom_Err_ChangeOwner_406_UserNotParticipant);
                    await Load();
                    DisplayChangeOwnerDialog();
                }
            }
            else
            {
                // Other errors show the server's display message, or log and show a generic error
                // when that message is empty.
                if (string.IsNullOrEmpty(result.DisplayErrorMessage))
                {
                    App.logger.ErrorFormat("MeetingRoomDetailVM: Failed to update room owner: {0} \r\n {1} \r\n {2}", result.Exception, result.ErrorMessage, result.DisplayErrorMessage);
                    await DialogManager.ShowMessageAsync(Strings.UNKNOWN_ERROR);
                }
                else
                {
                    await DialogManager.ShowMessageAsync(result.DisplayErrorMessage);
                }
            }
        }

        private void DebugLogger(string msg)
        {
        }

        #endregion Methods
    }
}
