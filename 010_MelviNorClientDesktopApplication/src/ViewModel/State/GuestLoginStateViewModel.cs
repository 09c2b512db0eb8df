/*
 * Drives a WPF guest login screen in stages. At first the guest enters a server and an access
 * code, or arrives with a meeting key from program arguments. Login sends the access code to
 * repository.GuestLogin, retrying while the server answers PreconditionFailedException. The
 * returned required steps decide whether name and email fields appear, and
 * GuestConfirmLoginCommand then validates the email, updates the name and raises
 * RequestJoinMeeting. Meeting-room guests reserve a meeting: a single result joins directly, while
 * other results open a schedule list whose Closed handler finishes the join. The isExecuting flag
 * is shared by the commands to block re-entry and feeds CanLogin, and every path that proceeds or
 * cancels closes the device settings preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client;
using MelviNor.Client.Desktop.Application;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Globalization;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using log4net;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;
using loginModel = MelviNor.Client.Desktop.Application.Model;
using static MelviNor.Client.Desktop.Application.TOErrorDialog;
using static MelviNor.Client.Desktop.Application.App;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// Holds the guest form's inputs, field visibilities and commands; the three events are how
    /// this view model asks its owner to switch screens.
    /// </summary>
    internal class GuestLoginStateViewModel : BaseMainViewModel
    {
        #region Event Handlers
        /// <summary>
        /// Raised by CancelGuestLoginCommand to leave guest login for regular user login.
        /// </summary>
        public event EventHandler RequestUserLogin;
        /// <summary>
        /// Raised only from RaiseRequestJointMeeting, after HLS player objects are created and the
        /// server is added to tenant history.
        /// </summary>
        public event EventHandler RequestJoinMeeting;
        /// <summary>
        /// Raised by GotoUserTypeSelectionCommand.
        /// </summary>
        public event EventHandler ShowUserTypeSelectionClicked;
        #endregion

        #region Properties

        #region User Input Binding Properties

        /// <summary>
        /// Each real change starts a fire-and-forget upgrade check. When the view model was created
        /// from the protocol handler that check is skipped here, and InputDoneProtocolHandler runs
        /// it instead.
        /// </summary>
        public string ServerName
        {
            get { return _ServerName; }
            set
            {
                if (_ServerName != value)
                {
                    _ServerName = value;
                    OnPropertyChanged("ServerName");
                    if (!CreatedFromProtocolHandler)
                    {
                        CallCheckUpgrade();
                    }
                }
            }
        }
        private string _ServerName;

        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }

                // Requery runs even when the value is unchanged, so the commands' CanExecute
                // re-reads Name through IsInputDone on every edit.
                CommandManager.InvalidateRequerySuggested();
            }
        }
        private string _Name;

        public string Email
        {
            get { return _Email; }
            set
            {
                if (_Email != value)
                {
                    _Email = value;
                    OnPropertyChanged("Email");
                }

                // Same as Name: requery on every set so IsInputDone sees the new Email.
                CommandManager.InvalidateRequerySuggested();
            }
        }
        private string _Email;

        /// <summary>
        /// Sent to repository.GuestLogin by Login; ResetGuestLoginDetails clears it only while the
        /// access code field is visible.
        /// </summary>
        public string AccessCode
        {
            get { return _AccessCode; }
            set
            {
                if (_AccessCode != value)
                {
                    _AccessCode = value;
                    OnPropertyChanged("AccessCode");
                }
            }
        }
        private string _AccessCode;

        /// <summary>
        /// Filled by the constructor with ja-JP, en-US and zh-CN; SelectedLanguage and
        /// SetSelectedLanguage look cultures up here by Name.
        /// </summary>
        public ObservableCollection<CultureInfo> Languages { get; set; }

        /// <summary>
        /// A new culture is applied application-wide through App.SetCulture before the change is
        /// announced. Callers assign FirstOrDefault results, so the value is null when the culture
        /// is not in Languages.
        /// </summary>
        public CultureInfo SelectedLanguage
        {
            get { return _SelectedLanguage; }
            set
            {
                if (_SelectedLanguage != value)
                {
                    _SelectedLanguage = value;
                    App.SetCulture(value);
                    OnPropertyChanged("SelectedLanguage");
                }
            }
        }
        private CultureInfo _SelectedLanguage;

        #endregion

        #region Tourl Params

        /// <summary>
        /// Turning it on while CanLogin is already true hides the guest form, so the join can run
        /// without showing input. ToDisplayGuestLogin turns it off whenever the form has to be
        /// shown again.
        /// </summary>
        public bool AutoJoin
        {
            get { return _AutoJoin; }
            set
            {
                if (_AutoJoin != value)
                {
                    _AutoJoin = value;

                    if (value && CanLogin)
                    {
                        IsGuestLoginVisible = false;
                    }
                    OnPropertyChanged("AutoJoin");
                }
            }
        }
        private bool _AutoJoin;

        /// <summary>
        /// While true, editing ServerName does not trigger an upgrade check; it can only be set
        /// after construction, so the constructor's own ServerName assignment still checks.
        /// </summary>
        public bool CreatedFromProtocolHandler
        {
            get { return _CreatedFromProtocolHandler; }
            set { SetProperty(ref _CreatedFromProtocolHandler, value); }
        }
        private bool _CreatedFromProtocolHandler = default(bool);

        #endregion

        #region View Bidnings

        /// <summary>
        /// Replaced with a new instance each time DisplayMultipleTypeRoomMeetingList runs;
        /// MeetingScheduleListViewModel_Closed reads SelectedMeeting from it.
        /// </summary>
        public MeetingRoomScheduleListViewModel MeetingScheduleListViewModel
        {
            get { return meetingScheduleListViewModel; }
            set
            {
                meetingScheduleListViewModel = value;
                OnPropertyChanged("MeetingScheduleListViewModel");
            }
        }
        private MeetingRoomScheduleListViewModel meetingScheduleListViewModel = null;

        /// <summary>
        /// Starts true; only the AutoJoin setter hides it, and ToDisplayGuestLogin or a failed
        /// schedule-list login shows it again.
        /// </summary>
        public bool IsGuestLoginVisible
        {
            get
            {
                return _IsGuestLoginVisible;
            }
            set
            {
                if (_IsGuestLoginVisible != value)
                {
                    _IsGuestLoginVisible = value;
                    OnPropertyChanged("IsGuestLoginVisible");
                }
            }
        }
        private bool _IsGuestLoginVisible = true;

        /// <summary>
        /// Starts collapsed; DisplayGuestNameOrEmail collapses it once steps are returned, and
        /// ResetGuestLoginControlsVisibility makes it visible. ResetGuestLoginDetails uses it to
        /// decide whether to clear every field.
        /// </summary>
        public Visibility AccessCodeVisibility
        {
            get { return accessCodeVisibility; }
            set { SetProperty(ref accessCodeVisibility, value); }
        }
        private Visibility accessCodeVisibility = Visibility.Collapsed;

        /// <summary>
        /// Made visible by the InputGuestName step; IsInputDone then requires Name, and the confirm
        /// path calls UpdateGuestName only while it is visible.
        /// </summary>
        public Visibility GuestNameVisibility
        {
            get { return guestNameVisibility; }
            set { SetProperty(ref guestNameVisibility, value); }
        }
        private Visibility guestNameVisibility = Visibility.Collapsed;

        /// <summary>
        /// Made visible by the InputEmailAddress step; IsInputDone then requires Email, and the
        /// confirm command validates it locally and on the server.
        /// </summary>
        public Visibility EmailVisibility
        {
            get { return emailVisibility; }
            set { SetProperty(ref emailVisibility, value); }
        }
        private Visibility emailVisibility = Visibility.Collapsed;

        /// <summary>
        /// Shown inline when server email validation fails with AuthorizationException and AutoJoin
        /// is off.
        /// </summary>
        public Visibility InvalideEmailVisibility
        {
            get { return invalideEmailVisibility; }
            set { SetProperty(ref invalideEmailVisibility, value); }
        }
        private Visibility invalideEmailVisibility = Visibility.Collapsed;

        #endregion

        /// <summary>
        /// Steps from the last GuestLogin that returned any; UpdateGuestName derives its second
        /// argument from them.
        /// </summary>
        private List<GuestRequiredSteps> RequiredSteps = new List<GuestRequiredSteps>();

        #region Command Bindings
        /// <summary>
        /// Resets upgrade notifications before handing control back to regular login, then closes
        /// any open device settings preview.
        /// </summary>
        public ICommand CancelGuestLoginCommand
        {
            get
            {
                if (_CancelGuestLoginCommand == null)
                {
                    _CancelGuestLoginCommand = new RelayCommand((p) =>
                    {
                        repository.UpgradeModel.UpdateNotificationInitialize();
                        Client.Utilities.EventHandlerHelper.RaiseEvent(RequestUserLogin, this);
                        CloseVideoSettingPreview();
                    });
                }
                return _CancelGuestLoginCommand;
            }
        }

        /// <summary>
        /// isExecuting blocks a second run while the first is still in progress. LoginAsyn clears
        /// the flag after Login, and GuestJoinWithMeetingKey clears it once the server replies. A
        /// meeting key from program arguments takes the key-join route instead of the access code
        /// login.
        /// </summary>
        public ICommand GuestLoginCommand
        {
            get
            {
                if (_GuestLoginCommand == null)
                {
                    _GuestLoginCommand = new RelayCommand((p) =>
                    {
                        if (isExecuting)
                        {
                            return;
                        }
                        isExecuting = true;

                        if (IsJoiningWithMeetingKey)
                        {
                            GuestJoinWithMeetingKey();
                        }
                        else
                        {
                            LoginAsyn();
                        }

                        // Both join calls are async void, so this runs as soon as they reach their
                        // first await, not after login completes.
                        CloseVideoSettingPreview();
                    }, p => CanLogin);
                }
                return _GuestLoginCommand;
            }
        }

        /// <summary>
        /// Second stage, used once name and/or email fields are shown. It validates what is
        /// visible, updates the name and joins. Meeting-room profiles reserve a meeting first.
        /// </summary>
        public ICommand GuestConfirmLoginCommand
        {
            get
            {
                if (_GuestConfirmLoginCommand == null)
                {
                    _GuestConfirmLoginCommand = new RelayCommand(async (p) =>
                   {
                       if (isExecuting)
                       {
                           return;
                       }
                       isExecuting = true;

                       var settings = new MetroDialogSettings
                       {
                           AnimateShow = true,
                           AnimateHide = false,
                           NegativeButtonText = Strings.ButtonContent_Leave
                       };

                       var progressController = await DialogManager.ShowProgressAsync(Strings.LOGIN, Strings.LOGGING_IN, false, null, settings, isVariant: false);

                       // The local format check comes before any server call. On failure the
                       // progress dialog closes, a message is shown and the form returns.
                       if (EmailVisibility == Visibility.Visible && !RegexValidation.IsValidEmailNoASCII(Email))
                       {
                           isExecuting = false;
                           await progressController.CloseAsync();
                           await DialogManager.ShowMessageAsync(Strings.InvalidEmailAddressLabelText);
                           ToDisplayGuestLogin();

                           return;
                       }

                       if (EmailVisibility == Visibility.Visible)
                       {
                           if (await GuestEmailValidation())
                           {
                               // Room accounts go through booking selection; when a list is shown
                               // the name is set only once a booking is chosen, in
                               // MeetingScheduleListViewModel_Closed.
                               if (repository.ProfileModel.GuestProfile.IsMeetingRoom)
                               {
                                   // The flag and progress dialog are cleared before reserving, so
                                   // an error dialog or schedule list from
                                   // GuestToJoinMeetingInMultipleTypeRoom is not shown under the
                                   // progress dialog.
                                   isExecuting = false;
                                   await progressController.CloseAsync();
                                   // Reservation returns true only when exactly one meeting was
                                   // found and joined, so only then is the name updated here.
                                   if (await GuestToJoinMeetingInMultipleTypeRoom() && GuestNameVisibility == Visibility.Visible)
                                   {
                                       await UpdateGuestName();
                                   }
                                   return;
                               }
                               else
                               {
                                   if (GuestNameVisibility == Visibility.Visible)
                                   {
                                       await UpdateGuestName();
                                   }
                                   await progressController.CloseAsync();
                                   RaiseRequestJointMeeting();
                                   isExecuting = false;
                               }
                           }
                           else
                           {
                               // Validation returned false or failed; for LoginException,
                               // GuestEmailValidation has already returned to the access code
                               // stage.
                               ToDisplayGuestLogin();
                           }
                           isExecuting = false;
                           await progressController.CloseAsync();
                       }
                       else
                       {
                           // No email step: only a visible name field needs handling. With neither
                           // field visible, the command just closes the progress dialog.
                           if (GuestNameVisibility == Visibility.Visible)
                           {
                               // Unlike the email branch, the name is updated after any successful
                               // direct reservation, without rechecking GuestNameVisibility.
                               if (repository.ProfileModel.GuestProfile.IsMeetingRoom)
                               {
                                   await progressController.CloseAsync();

                                   if (await GuestToJoinMeetingInMultipleTypeRoom())
                                   {
                                       await UpdateGuestName();
                                   }
                                   isExecuting = false;
                                   return;
                               }
                               else
                               {
                                   await UpdateGuestName();
                                   await progressController.CloseAsync();
                                   RaiseRequestJointMeeting();
                                   isExecuting = false;
                               }
                           }
                           isExecuting = false;
                           await progressController.CloseAsync();
                       }
                   }, p => CanLogin);
                }
                return _GuestConfirmLoginCommand;
            }
        }

        /// <summary>
        /// Visibility is reset first so AccessCodeVisibility is Visible when ResetGuestLoginDetails
        /// runs. That makes it clear server, access code, name, email and language rather than just
        /// the step fields.
        /// </summary>
        public ICommand CancelGuestConfirmLoginCommand
        {
            get
            {
                if (_CancelGuestConfirmLoginCommand == null)
                {
                    _CancelGuestConfirmLoginCommand = new RelayCommand((p) =>
                    {
                        ResetGuestLoginControlsVisibility();
                        ResetGuestLoginDetails();
                        ToDisplayGuestLogin();
                        CloseVideoSettingPreview();
                    });
                }
                return _CancelGuestConfirmLoginCommand;
            }
        }

        /// <summary>
        /// Only raises ShowUserTypeSelectionClicked; the listener decides what screen follows.
        /// </summary>
        public ICommand GotoUserTypeSelectionCommand
        {
            get
            {
                if (_GotoUserTypeSelectionCommand == null)
                {
                    _GotoUserTypeSelectionCommand = new RelayCommand((p) =>
                    {
                        global::MelviNor.Utilities.EventHandlerHelper.Raise(ShowUserTypeSelectionClicked, this);
                    });
                }
                return _GotoUserTypeSelectionCommand;
            }
        }
        #endregion
        #endregion

        #region Variables
        /// <summary>
        /// Source of every server call and of shared state such as RoomsMeetingList,
        /// ProfileModel.GuestProfile and UpgradeModel.
        /// </summary>
        private Repository repository;
        private RelayCommand _CancelGuestLoginCommand;
        private RelayCommand _GuestLoginCommand;
        private RelayCommand _GuestConfirmLoginCommand;
        private RelayCommand _CancelGuestConfirmLoginCommand;
        private RelayCommand _GotoUserTypeSelectionCommand;

        /// <summary>
        /// Upper bound on PreconditionFailedException retries in Login; the wait between them is
        /// RECONNECT_INTERVAL_GUESTLOGIN_RETRY milliseconds.
        /// </summary>
        private const int MAX_GUESTLOGIN_RETRY_COUNT = 5;
        protected const int RECONNECT_INTERVAL_GUESTLOGIN_RETRY = 10000;

        /// <summary>
        /// Shared re-entry guard for the login and confirm commands; CanLogin returns false while
        /// it is set.
        /// </summary>
        private bool isExecuting = false;
        #endregion

        #region Constructor
        /// <summary>
        /// base(false) is passed as given. ServerName set by PrepareViewForMeetingKey starts an
        /// upgrade check, because CreatedFromProtocolHandler is still false during construction.
        /// </summary>
        public GuestLoginStateViewModel(MelviNor.Client.Desktop.Application.Model.Repository.Repository repository, ProgramArguments guestArguments = null)
            : base(false)
        {
            Title = Strings.WindowTitle_Login;
            this.repository = repository;

            Languages = new ObservableCollection<CultureInfo>()
            {
                new CultureInfo("ja-JP"),
                new CultureInfo("en-US"),
                new CultureInfo("zh-CN")
            };

            PrepareTenantHistoryList();
            // Null when the current culture is not one of the three listed.
            SelectedLanguage = Languages.FirstOrDefault(c => c.Name == CultureInfo.CurrentCulture.Name);

            PrepareViewForMeetingKey(guestArguments);

            this.repository.UpgradeModel.UpdateNotificationInitialize();

            // A failed upgrade brings the guest form back and turns off AutoJoin.
            repository.UpgradeModel.UpgradeFail += (s, o) =>
            {
                ToDisplayGuestLogin();
            };
        }
        #endregion

        #region Methods

        /// <summary>
        /// async void wrapper so the command can start Login without awaiting; isExecuting is
        /// cleared after Login returns, whatever the result.
        /// </summary>
        private async void LoginAsyn()
        {
            await Login();
            isExecuting = false;
        }

        /// <summary>
        /// Returns true when the join was raised or required steps were displayed. It returns false
        /// when an upgrade is needed, retries ran out, an error occurred, or a meeting room needs
        /// the schedule list.
        /// </summary>
        private async Task<bool> Login()
        {
            int retryCount = 0;

            var settings = new MetroDialogSettings
            {
                AnimateShow = true,
                AnimateHide = false,
                NegativeButtonText = Strings.ButtonContent_Leave
            };

            if (AutoJoin && await CheckUpgrade())
            {
                return false;
            }

            // A pending upgrade stops login before any guest login call is made.
            if (await CheckUpgrade())
            {
                return false;
            }

            var progressController = await DialogManager.ShowProgressAsync(Strings.LOGIN, Strings.LOGGING_IN, false, null, settings, false);

            AsyncResult<GuestRequiredStepsList> re = null;

            bool cancelledGuestLogin = false;

            try
            {
                while (true)
                {
                    // Reopens the progress dialog if it was closed between retries.
                    if (progressController.IsOpen == false)
                    {
                        progressController = await DialogManager.ShowProgressAsync(Strings.LOGIN, Strings.LOGGING_IN, false, null,
                            settings, false);
                    }

                    re = await repository.GuestLogin(AccessCode);
                    //To handle Guest Account max-limit. 
                    if (retryCount == MAX_GUESTLOGIN_RETRY_COUNT)
                    {
                        break;
                    }
                    // Only PreconditionFailedException is retried; any other error or a success
                    // ends the loop.
                    if (re.HasError && re.Exception is PreconditionFailedException)
                    {
                        ++retryCount;
                        await Task.Delay(RECONNECT_INTERVAL_GUESTLOGIN_RETRY);
                    }
                    else if (re.HasError) // Error apart from PreconditionFailedException
                    {
                        break;
                    }
                    else // No Error
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the loop are logged and not rethrown; if none had returned a
                // result yet, re stays null and is handled below.
                App.logger.Error("GuestLoginStateVM, Login, ex.InnerException: " + (ex.InnerException == null ? string.Empty : ex.InnerException.ToString()));
                App.logger.Error("GuestLoginStateVM, Login, ex.Message: " + ex.Message);
                App.logger.Error("GuestLoginStateVM, Login, ex.StackTrace: " + ex.StackTrace);
            }
            await progressController.CloseAsync();

            if (cancelledGuestLogin || (retryCount == MAX_GUESTLOGIN_RETRY_COUNT))
            {
                isExecuting = false;
                ToDisplayGuestLogin();
                return false;
            }

            // Null result means the call threw before any reply, so a generic login failure is
            // shown.
            if (re == null)
            {
                isExecuting = false;
                await ShowError(Title, Strings.LoginFailed);
                ToDisplayGuestLogin();
                return false;
            }
            else if (re.HasError)
            {
                isExecuting = false;
                await ShowError(Title, re.ErrorMessage);
                ToDisplayGuestLogin();
                // ResetGuestLoginDetails clears only fields whose visibility is Visible at this
                // moment.
                ResetGuestLoginDetails();
                return false;
            }
            else
            {
                // No steps means the access code alone is enough: meeting-room profiles go on to
                // reservation, other guests join at once.
                if (re.Result.GuestRequiredSteps.Count == 0)
                {
                    if (repository.ProfileModel.GuestProfile.IsMeetingRoom)
                    {
                        return await GuestToJoinMeetingInMultipleTypeRoom();
                    }
                    else
                    {
                        RaiseRequestJointMeeting();
                    }
                }
                else
                {
                    // Steps are kept for UpdateGuestName, and the matching fields are shown.
                    RequiredSteps = re.Result.GuestRequiredSteps;
                    DisplayGuestNameOrEmail(re.Result);
                }
            }
            return true;
        }

        /// <summary>
        /// Reserves a meeting for a meeting-room guest. It returns true only when exactly one
        /// meeting comes back and the join is raised. A conflict or any other count opens the
        /// schedule list and returns false.
        /// </summary>
        private async Task<bool> GuestToJoinMeetingInMultipleTypeRoom()
        {
            var meetingResult = await repository.ReserveMeetingInMeetingRoom();

            if (meetingResult.HasError)
            {
                // Errors other than a schedule conflict show a message and return to the access
                // code stage.
                if (!(meetingResult.Exception is ConflictedMeetingRoomScheduleException))
                {
                    await ShowError(Title, Strings.MeetingRoom_FailedToJoin);
                    CancelGuestConfirmLoginCommand.Execute(null);
                    return false;
                }
                else
                {
                    ConflictedMeetingRoomScheduleException ex = meetingResult.Exception as ConflictedMeetingRoomScheduleException;

                    // On conflict the exception carries the competing schedules, which become the
                    // list the guest picks from.
                    repository.RoomsMeetingList = ex.ConflictedMeetingRoomScheduleList;
                    DisplayMultipleTypeRoomMeetingList();
                    return false;
                }
            }

            repository.RoomsMeetingList = meetingResult.Result;

            // Exactly one meeting is joined by its ID. Zero or several both fall to the schedule
            // list, for example an empty reply shows an empty list.
            if (repository.RoomsMeetingList.Count() == 1)
            {
                MeetingMeta meeting = repository.RoomsMeetingList.FirstOrDefault();
                repository.UpdateGuestMeetingId(meeting.MeetingID.ToString());
                RaiseRequestJointMeeting();
                return true;
            }
            else
            {
                DisplayMultipleTypeRoomMeetingList();
                return false;
            }

        }
        /// <summary>
        /// Returns the server's verdict on Email. Every error returns false after one of three
        /// reactions: back to the access code stage for LoginException, the inline invalid-email
        /// label for AuthorizationException outside AutoJoin, otherwise a dialog.
        /// </summary>
        private async Task<bool> GuestEmailValidation()
        {
            var emailResult = await repository.GuestEmailValidation(Email);
            if (emailResult.HasError)
            {
                if (emailResult.Exception is LoginException)
                {
                    CancelGuestConfirmLoginCommand.Execute(null);
                }
                else if (!AutoJoin && emailResult.Exception is AuthorizationException)
                {
                    InvalideEmailVisibility = Visibility.Visible;
                }
                else
                {
                    await ShowError(Title, emailResult.ErrorMessage);
                }
                // Requery so CanExecute sees any visibility change made above.
                CommandManager.InvalidateRequerySuggested();
                return false;
            }
            return emailResult.Result;
        }

        private async Task<bool> UpdateGuestName()
        {
            // The flag is true when every stored step is InputGuestName. For example,
            // [InputGuestName] gives true and [InputEmailAddress, InputGuestName] gives false; an
            // empty list also gives true.
            return await repository.GuestNameUpdate(Name, RequiredSteps.All(s => s == GuestRequiredSteps.InputGuestName));
        }

        /// <summary>
        /// Null arguments leave the normal access code flow in place. The user type is compared to
        /// Guest by lowercasing both sides, so "GUEST" matches.
        /// </summary>
        private void PrepareViewForMeetingKey(ProgramArguments args)
        {
            if (args == null)
            {
                return;
            }

            IsJoiningWithMeetingKey = !string.IsNullOrEmpty(args.MeetingKey);
            IsJoiningWithMeetingKeyAsGuest = !string.IsNullOrEmpty(args.UserType) && UserType.Guest.ToString().ToLower().Equals(args.UserType.ToLower());
            ServerName = args.Server;
            // Only the key and pin are known here; name and device type are filled in at join
            // time.
            MeetingKeyGuestMeta = new MeetingKeyGuestMeta(args.MeetingKey, args.Pin, null, null, null);
        }

        /// <summary>
        /// Joins by meeting key with the current Name and the configured user agent. An error shows
        /// a message but leaves the form as is.
        /// </summary>
        private async void GuestJoinWithMeetingKey()
        {
            MetroDialogSettings settings = new MetroDialogSettings
            {
                AnimateShow = true,
                AnimateHide = false,
                NegativeButtonText = Strings.ButtonContent_Leave
            };

            var progressController = await DialogManager.ShowProgressAsync(Strings.LOGIN, Strings.LOGGING_IN, false, null, settings, false);

            MeetingKeyGuestMeta.GuestName = Name;
            MeetingKeyGuestMeta.DeviceType = repository.LocalConfig.UserAgent;
            AsyncResult<MeetingKeyGuestResponseMeta> res = await repository.GuestJoinWithMeetingKey(MeetingKeyGuestMeta);

            isExecuting = false;
            await progressController.CloseAsync();

            if (res.HasError)
            {
                isExecuting = false;
                await ShowError(Title, res.ErrorMessage);
                return;
            }
            RaiseRequestJointMeeting();
        }

        /// <summary>
        /// Switches from the access code stage to the step fields; steps other than name and email
        /// are ignored by the switch.
        /// </summary>
        private void DisplayGuestNameOrEmail(GuestRequiredStepsList steps)
        {
            AccessCodeVisibility = Visibility.Collapsed;
            foreach (var step in steps.GuestRequiredSteps)
            {
                switch (step)
                {
                    case GuestRequiredSteps.InputEmailAddress:
                        EmailVisibility = Visibility.Visible;
                        break;
                    case GuestRequiredSteps.InputGuestName:
                        GuestNameVisibility = Visibility.Visible;
                        break;
                }
            }
            CommandManager.InvalidateRequerySuggested();

            if (AutoJoin)
            {
                // Cleared first because GuestConfirmLoginCommand returns immediately while
                // isExecuting is set.
                isExecuting = false;

                // Under AutoJoin the confirm command runs by itself when the prefilled values
                // cover the steps. For example, [InputEmailAddress] with empty Email shows the
                // form, while [InputEmailAddress, InputGuestName] with both filled confirms.
                if (steps.GuestRequiredSteps.All(s => s == GuestRequiredSteps.InputEmailAddress) && string.IsNullOrEmpty(Email))
                {
                    ToDisplayGuestLogin();
                }
                else if (steps.GuestRequiredSteps.All(s => s == GuestRequiredSteps.InputGuestName) && string.IsNullOrEmpty(Name))
                {
                    ToDisplayGuestLogin();
                }
                else if (steps.GuestRequiredSteps.Count() > 1)
                {
                    if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Name))
                    {
                        ToDisplayGuestLogin();
                    }
                    else
                        GuestConfirmLoginCommand.Execute(null);
                }
                else
                    GuestConfirmLoginCommand.Execute(null);
            }
        }

        private void DisplayMultipleTypeRoomMeetingList()
        {
            // ToDisplayGuestLogin is handed to the list as a callback; the join itself is finished
            // in MeetingScheduleListViewModel_Closed.
            MeetingScheduleListViewModel = new MeetingRoomScheduleListViewModel(repository, null, ToDisplayGuestLogin);
            MeetingScheduleListViewModel.Closed += MeetingScheduleListViewModel_Closed;
            MeetingScheduleListViewModel.DisplayScheduleMeeting(repository.RoomsMeetingList);
        }

        /// <summary>
        /// Returns the fields to the access code stage and hides the invalid-email label.
        /// </summary>
        private void ResetGuestLoginControlsVisibility()
        {
            EmailVisibility = Visibility.Collapsed;
            GuestNameVisibility = Visibility.Collapsed;
            AccessCodeVisibility = Visibility.Visible;
            InvalideEmailVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// No selection returns to the access code stage. A selected meeting with an access code
        /// logs in again with that code; one without an access code sets the guest meeting ID,
        /// updates the name if shown, and joins.
        /// </summary>
        private async void MeetingScheduleListViewModel_Closed(object sender, EventArgs e)
        {
            if (MeetingScheduleListViewModel.SelectedMeeting != null)
            {
                if (MeetingScheduleListViewModel.SelectedMeeting.MeetingAccessCode != null)
                {
                    // joining using access code
                    AsyncResult<GuestRequiredStepsList> loginRes = await repository.GuestLogin(MeetingScheduleListViewModel.SelectedMeeting.MeetingAccessCode);
                    if (loginRes.HasError)
                    {
                        await ShowError(Title, loginRes.ErrorMessage);
                        IsGuestLoginVisible = true;
                    }
                    else
                    {
                        RaiseRequestJointMeeting();
                    }
                }
                else
                {
                    repository.UpdateGuestMeetingId(MeetingScheduleListViewModel.SelectedMeeting.MeetingId.ToString());
                    if (GuestNameVisibility == Visibility.Visible)
                    {
                        await UpdateGuestName();
                    }
                    RaiseRequestJointMeeting();
                }
            }
            else
            {
                CancelGuestConfirmLoginCommand.Execute(null);
            }
        }

        private void RaiseRequestJointMeeting()
        {
            // Order: player objects first, then the server in repository.ApiService is recorded in
            // tenant history, and only then is the join event raised.
            repository.WV2HLSPlayerModel.CreateHLSPlayerObjects();
            AddTenantToHistoryList(repository.ApiService.ServerName);
            Client.Utilities.EventHandlerHelper.RaiseEvent(RequestJoinMeeting, this);
        }

        /// <summary>
        /// Lets callers check a culture name before SetSelectedLanguage, which would otherwise set
        /// null.
        /// </summary>
        public bool IsLanguageInList(string language)
        {
            if (Languages.Any(c => c.Name == language))
            {
                return true;
            }
            return false;
        }

        public void SetSelectedLanguage(string language)
        {
            SelectedLanguage = Languages.FirstOrDefault(c => c.Name == language);
        }

        /// <summary>
        /// Showing the form also ends AutoJoin, so later steps wait for the guest to confirm.
        /// </summary>
        private void ToDisplayGuestLogin()
        {
            IsGuestLoginVisible = true;
            if (AutoJoin)
            {
                AutoJoin = false;
            }
        }

        /// <summary>
        /// Clears only fields currently shown. In the access code stage that is everything, with
        /// the language reset to the installed UI culture.
        /// </summary>
        private void ResetGuestLoginDetails()
        {
            if (AccessCodeVisibility == Visibility.Visible)
            {
                ServerName = string.Empty;
                AccessCode = string.Empty;
                SelectedLanguage = Languages.FirstOrDefault(c => c.Name == CultureInfo.InstalledUICulture.Name);
                Name = string.Empty;
                Email = string.Empty;
            }
            if (GuestNameVisibility == Visibility.Visible)
            {
                Name = string.Empty;
            }
            if (EmailVisibility == Visibility.Visible)
            {
                Email = string.Empty;
            }
        }

        /// <summary>
        /// CanExecute for the login and confirm commands: false while a command runs, otherwise
        /// whatever IsInputDone says.
        /// </summary>
        internal bool CanLogin
        {
            get
            {
                if (isExecuting)
                {
                    return false;
                }
                return IsInputDone;
            }
        }

        /// <summary>
        /// A meeting key needs no input. Otherwise the visible step fields must be non-empty,
        /// checked name plus email first; with no step fields, server name and access code are
        /// required.
        /// </summary>
        private bool IsInputDone
        {
            get
            {
                if (IsJoiningWithMeetingKey)
                {
                    return true;
                }

                if ((GuestNameVisibility == Visibility.Visible) && (EmailVisibility == Visibility.Visible))
                {
                    return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Email);
                }

                if (GuestNameVisibility == Visibility.Visible)
                {
                    return !string.IsNullOrEmpty(Name);
                }

                if (EmailVisibility == Visibility.Visible)
                {
                    return !string.IsNullOrEmpty(Email);
                }

                return !String.IsNullOrEmpty(ServerName) && !String.IsNullOrEmpty(AccessCode);
            }
        }

        #region AutoJoin
        /// <summary>
        /// async void so property setters can start the check; its result is discarded.
        /// </summary>
        private async void CallCheckUpgrade()
        {
            await CheckUpgrade();
        }

        /// <summary>
        /// Returns true only when the server verifies and UpgradeModel sets DoUpgrade to true.
        /// Blank server names, an already decided DoUpgrade, or logged exceptions return false.
        /// </summary>
        private async Task<bool> CheckUpgrade()
        {
            if (String.IsNullOrEmpty(ServerName) || String.IsNullOrWhiteSpace(ServerName))
            {
                return false;
            }

            // The repository is pointed at the entered server before verifying, so VerifyServer
            // and the upgrade check use it.
            this.repository.SetServer(this.ServerName);
            if (repository.UpgradeModel.DoUpgrade != null)
            {
                return false;
            }

            try
            {
                await repository.VerifyServer();

                if (repository.VerifyServerConnection)
                {
                    await repository.UpgradeModel.CheckUpgrade(this.ServerName, false);
                    if (repository.UpgradeModel.DoUpgrade == true)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                App.logger.Error(ex.InnerException);
                App.logger.Error(ex.Message);
                App.logger.Error(ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Inform GuestLoginStateViewModel that when it is the Protocol handler and user input is done.
        /// </summary>        
        public void InputDoneProtocolHandler()
        {
            // Runs the upgrade check that the ServerName setter skips for protocol-handler
            // instances.
            CallCheckUpgrade();
        }

        #endregion


        /// <summary>
        /// When true, IsInputDone is always true and GuestLoginCommand joins by meeting key.
        /// </summary>
        public bool IsJoiningWithMeetingKey { get; private set; }
        public bool IsJoiningWithMeetingKeyAsGuest { get; private set; }
        private MeetingKeyGuestMeta MeetingKeyGuestMeta { get; set; }


        #region VideoAudioDeviceSettingsWindow
        /// <summary>
        /// StartNew moves the call off the calling thread; the window itself is created back on the
        /// dispatcher.
        /// </summary>
        public ICommand OpenVideoConferenceSettingCommand => _OpenVideoConferenceSettingCommand ?? (_OpenVideoConferenceSettingCommand = new RelayCommand(async (p) =>
        {
            await Task.Factory.StartNew(() =>
            {
                OpenVideoDeiveTestWindow();
            });
        }));
        private RelayCommand _OpenVideoConferenceSettingCommand;

        private void OpenVideoDeiveTestWindow()
        {
            // Returns while a settings window is already open.
            if (vdtWindow != null)
                return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                vdtViewModel = new VideoAudioDeviceSettingsWindowViewModel(repository, isGuest: true);
                vdtWindow = new VideoAudioDeviceSettingsWindow()
                {
                    DataContext = vdtViewModel,
                };
                vdtWindow.Owner = System.Windows.Application.Current.MainWindow;
                vdtWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks inside the dispatched action until the window closes, so the
                // cleanup below runs after closing.
                vdtWindow.ShowDialog();

                DisposeVideoAudioTestWindow();
            }));
        }

        /// <summary>
        /// Clears the window reference so a new one can open, and disposes its view model.
        /// </summary>
        private void DisposeVideoAudioTestWindow()
        {
            vdtWindow = null;

            if (vdtViewModel != null)
            {
                vdtViewModel.Dispose();
                vdtViewModel = null;
            }
        }

        /// <summary>
        /// Closing the window ends ShowDialog, which then runs DisposeVideoAudioTestWindow.
        /// </summary>
        private void CloseVideoSettingPreview()
        {
            if (vdtWindow == null)
                return;

            vdtWindow.Close();
        }

        private VideoAudioDeviceSettingsWindow vdtWindow;
        private VideoAudioDeviceSettingsWindowViewModel vdtViewModel;
        #endregion
        #endregion
    }
}
