/*
 * Top-level view model for the main window. It owns a Repository and switches MeetingState between
 * a before-login screen, a signed-in user's MainViewModel and a guest's MainGuestViewModel, then
 * sends menu commands and protocol-handler requests to whichever state is current. Sign-in runs
 * from Initialize through ShowBeforeLogin to the LoginCompleted event, after which
 * OnLoginCompleted builds the voice, setting, profile and main view models in that order. Logout
 * reverses this: TryLogoutAsync lets the current screen veto, Close logs a signed-in user out on
 * the server, DestroyMemebers disposes the owned models, and Initialize plus a new first screen
 * restore the pre-login state. Proxy credentials come on demand through a callback given to the
 * Repository; it is serialised by a lock and shows its prompt on the UI thread.
 */
using log4net;
using System;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MultimediaDeviceControl;
using System.Windows.Threading;
using System.Linq;
using System.Reflection;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Desktop.Application.Model.Data;
using System.Net;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers;
using MelviNor.Client.TOZoomTile.Models;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using MelviNor.Client.Desktop.Application.MVVM;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class MainWindowViewModel : ModelBase
    {
        /// <summary>
        /// Watcher obtained from DeviceControl.GetInstance during login. It is null before
        /// StartDeviceWatcher runs and after StopDeviceWatcher, which tests for null before
        /// stopping it.
        /// </summary>
        private MultimediaDeviceControl.DeviceControl device;

        /// <summary>
        /// Current screen. Code throughout the class tests its runtime type (BeforeLoginViewModel,
        /// MainViewModel or MainGuestViewModel) to tell whether a user, a guest or nobody is signed
        /// in. Assigning it raises change notification so the window swaps its content.
        /// </summary>
        private BaseMainViewModel _meetingState;
        public BaseMainViewModel MeetingState
        {
            get { return _meetingState; }
            set
            {
                _meetingState = value;
                OnPropertyChanged("MeetingState");
            }
        }

        private bool isMainMenuOpen = false;
        /// <summary>
        /// Opening the menu hides the WinForms-hosted content by setting WinFormVisibility to
        /// false, and closing the menu shows it again. Most commands below set this to false after
        /// acting, which closes the menu.
        /// </summary>
        public bool IsMainMenuOpen
        {
            get { return isMainMenuOpen; }
            set
            {
                // winform hide
                isMainMenuOpen = value;
                if (isMainMenuOpen)
                {
                    WinFormVisibility = false;
                }
                else
                {
                    WinFormVisibility = true;
                }
                OnPropertyChanged("IsMainMenuOpen");
            }
        }

        private bool winFormVisibility = true;
        /// <summary>
        /// Both IsMainMenuOpen and the dialog open and close handlers write this, so its value is
        /// whichever of them set it last.
        /// </summary>
        public bool WinFormVisibility
        {
            get { return winFormVisibility; }
            set
            {
                winFormVisibility = value;
                OnPropertyChanged("WinFormVisibility");
            }
        }

        private bool isSettingControlOpen = false;
        public bool IsSettingControlOpen
        {
            get { return isSettingControlOpen; }
            set
            {
                isSettingControlOpen = value;
                OnPropertyChanged("IsSettingControlOpen");
            }
        }

        private bool isAboutOpen = false;
        public bool IsAboutOpen
        {
            get { return isAboutOpen; }
            set
            {
                isAboutOpen = value;
                OnPropertyChanged("IsAboutOpen");
            }
        }

        /// <summary>
        /// True while a DialogManager dialog is shown and false after it closes; the two dialog
        /// event handlers set it.
        /// </summary>
        private bool isPin = false;
        public bool IsPin
        {
            get { return isPin; }
            set
            {
                isPin = value;
                OnPropertyChanged("IsPin");
            }
        }

        /// <summary>
        /// These config-derived flags return false while Repository.ConfigModel is null. They raise
        /// no change notification themselves, so OnLoginCompleted raises it for each one once
        /// configuration has loaded.
        /// </summary>
        public bool IsClientLogVisible => ((Repository.ConfigModel != null) && Repository.ConfigModel.ClientLogEnabled);

        public bool IsMessageNotificationVisible => ((Repository.ConfigModel != null) && Repository.ConfigModel.IsEnableMessageNotification);
        public bool IsMeetingRoomVisible => ((Repository.ConfigModel != null) && Repository.ConfigModel.MeetingRoomEnabled);

        /// <summary>
        /// Returns Collapsed rather than Hidden, so the button takes no layout space when the
        /// feature is off or no configuration exists yet.
        /// </summary>
        public Visibility IsUserGuideButtonVisible
        {
            get
            {
                if ((Repository.ConfigModel != null) && Repository.ConfigModel.IsUserGuideButtonEnabled)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public bool IsTenantUserDirectoryEnabled => ((Repository.ConfigModel != null) && Repository.ConfigModel.IsTenantUserDirectoryEnabled);

        public bool IsSelfManagementPortalEnabled => ((Repository.ConfigModel != null) && Repository.ConfigModel.IsSelfManagementPortalEnabled);

        private ProfileViewModel profileViewModel = null;
        public ProfileViewModel ProfileViewModel
        {
            get { return profileViewModel; }
            set
            {
                profileViewModel = value;
                OnPropertyChanged("ProfileViewModel");
            }
        }

        private AboutViewModel aboutViewModel = null;
        public AboutViewModel AboutViewModel
        {
            get { return aboutViewModel; }
            set
            {
                aboutViewModel = value;
                OnPropertyChanged("AboutViewModel");
            }
        }

        private bool isProfileOpen = false;
        /// <summary>
        /// Setting this to false also tells ProfileViewModel to close its page, after the change
        /// notification is raised. Setting it to true does not open the page; ProfileCommand does
        /// that.
        /// </summary>
        public bool IsProfileOpen
        {
            get { return isProfileOpen; }
            set
            {
                isProfileOpen = value;
                OnPropertyChanged("IsProfileOpen");
                if (!isProfileOpen && ProfileViewModel != null)
                {
                    ProfileViewModel.ProfileViewClose();
                }
            }
        }

        /// <summary>
        /// Created in CreateVoiceMeeting on a background task during login and disposed and nulled
        /// in DestroyMemebers. Several handlers return early when it is null.
        /// </summary>
        private VoiceControlModel voiceControlModel;
        public VoiceControlModel VoiceControlModel
        {
            get
            {
                return voiceControlModel;
            }
            set
            {
                voiceControlModel = value;
                OnPropertyChanged("VoiceControlModel");
            }
        }

        private VoiceControlViewModel voiceControlViewModel = null;

        public VoiceControlViewModel VoiceControlViewModel
        {
            get
            {
                return voiceControlViewModel;
            }
            set
            {
                voiceControlViewModel = value;
                OnPropertyChanged("VoiceControlViewModel");
            }
        }

        private readonly Messenger closeMessenger = new Messenger();

        public Messenger CloseMessenger
        {
            get
            {
                return closeMessenger;
            }
        }

        private SettingViewModel settingViewModel = null;

        public SettingViewModel SettingViewModel
        {
            get { return settingViewModel; }
            set { settingViewModel = value; OnPropertyChanged("SettingViewModel"); }
        }

        /// <summary>
        /// Non-null while a server maintenance notice is shown. ApiService_ServiceStatus creates at
        /// most one at a time and ServerMaintenanceVM_Closed clears it.
        /// </summary>
        private ServerMaintenanceViewModel serverMaintenanceVM;

        public ServerMaintenanceViewModel ServerMaintenanceVM
        {
            get { return serverMaintenanceVM; }
            set { SetProperty(ref serverMaintenanceVM, value); }
        }

        /// <summary>
        /// Each command in this class is built on its first get and cached, so every binding
        /// receives the same instance.
        /// </summary>
        private MelviNor.Client.UIFramework.RelayCommand settingCommand = null;

        public ICommand SettingCommand
        {
            get
            {
                if (settingCommand == null)
                {
                    settingCommand = new RelayCommand(((p) =>
                    {
                        IsMainMenuOpen = false;
                        IsSettingControlOpen = true;
                    }));
                }
                return settingCommand;
            }
        }


        /// <summary>
        /// True only when the configuration lists Vidyo or Voice among MultimediaConferenceTypes.
        /// For example, {Voice} gives true, an empty list gives false, and a null list or null
        /// config gives false.
        /// </summary>
        public bool IsSettingEnabled
        {
            get
            {
                if ((Repository.ConfigModel != null))
                {
                    if (Repository.ConfigModel.MultimediaConferenceTypes == null)
                        return false;
                    return (Repository.ConfigModel.MultimediaConferenceTypes.Contains(ConferenceType.Vidyo) || Repository.ConfigModel.MultimediaConferenceTypes.Contains(ConferenceType.Voice));
                }
                return false;
            }
        }

        private RelayCommand scheduleCommand = null;

        public ICommand ScheduleCommand
        {
            get
            {
                if (scheduleCommand == null)
                {
                    scheduleCommand = new RelayCommand(async p =>
                    {
                        await TrySelectSchedule();
                    });
                }

                return scheduleCommand;
            }
        }

        /// <summary>
        /// Returns false without acting unless a user (not a guest) is signed in. For a
        /// protocol-handler request made while a meeting is already joined, it shows the
        /// unable-to-join notice instead of switching screens. Every path closes the main menu.
        /// Callers treat true as permission to go on with schedule-dependent work.
        /// </summary>
        private async Task<bool> TrySelectSchedule(bool isFromProtocolHandler = false)
        {
            DebugLogger("TrySelectSchedule");

            if (!(MeetingState is MainViewModel mainVM))
            {
                DebugLogger("TrySelectSchedule, mainVM == null");
                IsMainMenuOpen = false;
                return false;
            }
            if (isFromProtocolHandler && mainVM.IsCurrentlyJoinedToAMeeting())
            {
                DebugLogger("TrySelectSchedule, mainVM == null, isFromProtocolHandler && mainVM.IsCurrentlyJoinedToAMeeting(");
                mainVM.ProtocolHandlerUnableToJoinNotification();
                IsMainMenuOpen = false;
                return false;
            }

            DebugLogger("TrySelectSchedule, mainVM == null, !(isFromProtocolHandler && mainVM.IsCurrentlyJoinedToAMeeting)");

            await mainVM.SelectScheduleAsync();
            IsMainMenuOpen = false;
            return true;
        }

        RelayCommand showLibraryCommand = null;

        public ICommand ShowLibraryCommand
        {
            get
            {
                if (showLibraryCommand == null)
                {
                    showLibraryCommand = new RelayCommand(async p =>
                    {
                        if (MeetingState is MainViewModel mainVM)
                            await mainVM.SelectLibrary();
                        IsMainMenuOpen = false;
                    });
                }
                return showLibraryCommand;
            }
        }

        /// <summary>
        /// Only a MainViewModel counts as logged in; a guest session or the login screen gives
        /// false.
        /// </summary>
        private bool IsLoggedIn()
        {
            return MeetingState is MainViewModel;
        }

        private bool IsGuestLoggedIn()
        {
            return MeetingState is MainGuestViewModel;
        }

        /// <summary>
        /// Unlike TrySelectSchedule, it does not check the state type itself; it relies on callers
        /// having already checked IsLoggedIn before the cast. When the library feature is
        /// unsupported it returns false and leaves the menu as it is.
        /// </summary>
        private async Task<bool> TrySelectContent()
        {
            if (!repository.ConfigModel.IsLibraryFeatureSupported)
                return false;
            DebugLogger("TrySelectContent");

            await (MeetingState as MainViewModel).SelectLibrary();
            IsMainMenuOpen = false;
            return true;
        }

        RelayCommand peopleCommand = null;

        public ICommand PeopleCommand
        {
            get
            {
                if (peopleCommand == null)
                {
                    peopleCommand = new RelayCommand(async p =>
                    {
                        // Picks the directory by configuration: SelectAcquaintance when the tenant
                        // user directory is enabled, SelectPeople otherwise. Neither runs for a
                        // guest or on the login screen.
                        if (MeetingState is MainViewModel mainVM && !Repository.ConfigModel.IsTenantUserDirectoryEnabled)
                            await mainVM.SelectPeople();
                        else if (MeetingState is MainViewModel mainViewModel && Repository.ConfigModel.IsTenantUserDirectoryEnabled) 
                            await mainViewModel.SelectAcquaintance();
                        IsMainMenuOpen = false;
                    });
                }
                return peopleCommand;
            }

        }

        RelayCommand profileCommand = null;

        public ICommand ProfileCommand
        {
            get
            {
                if (profileCommand == null)
                {
                    // Its can-execute is false while the self-management portal is enabled, so the
                    // profile page and the portal are offered as alternatives. Execute closes the
                    // menu, raises the open flag and tells ProfileViewModel to open its page.
                    profileCommand = new RelayCommand(p =>
                    {
                        IsMainMenuOpen = false;
                        IsProfileOpen = true;
                        this.ProfileViewModel.ProfileViewOpen();
                    }, p =>
                    {   return IsSelfManagementPortalEnabled == false;
                    });
                }
                return profileCommand;
            }
        }

        RelayCommand updateCommand = null;
        public ICommand UpdateCommand
        {
            get
            {
                if (updateCommand == null)
                {
                    updateCommand = new RelayCommand(p =>
                    {
                        DebugLogger("UpdateCommand");
                        IsMainMenuOpen = false;
                        repository.UpgradeModel.SelectUpdateNotification();
                    });
                }
                return updateCommand;
            }
        }

        RelayCommand aboutCommand = null;
        public ICommand AboutCommand
        {
            get
            {
                if (aboutCommand == null)
                {
                    aboutCommand = new RelayCommand(p =>
                    {
                        IsMainMenuOpen = false;
                        IsAboutOpen = true;
                    });
                }
                return aboutCommand;
            }
        }

        RelayCommand meetingCommand = null;
        public ICommand MeetingCommand
        {
            get
            {
                if (meetingCommand == null)
                {
                    meetingCommand = new RelayCommand(p =>
                    {
                        if (MeetingState is MainViewModel mainVM)
                            mainVM.ShowMeeting();
                        IsMainMenuOpen = false;
                    });
                }
                return meetingCommand;
            }
        }

        RelayCommand logoutCommand = null;

        public ICommand LogoutCommand
        {
            get
            {
                if (logoutCommand == null)
                {
                    // Always executable. It goes through TryLogoutAsync with default arguments, so
                    // the current screen can still cancel the logout.
                    logoutCommand = new RelayCommand(async p => { await TryLogoutAsync(); }, p => { return true; });
                }
                return logoutCommand;
            }
        }

        RelayCommand sendLogCommand = null;
        public ICommand SendLogCommand
        {
            get
            {
                if (sendLogCommand == null)
                {
                    sendLogCommand = new RelayCommand(async p =>
                    {
                        // The user path awaits the send-log screen, while the guest path opens it
                        // synchronously. The menu is closed in both cases and also when neither
                        // state applies.
                        if (MeetingState is MainViewModel vm)
                        {
                            await vm.SelectSendLog();
                        }
                        else if (MeetingState is MainGuestViewModel guestVM)
                        {
                            guestVM.OpenSendLog();
                        }
                        IsMainMenuOpen = false;
                    });
                }
                return sendLogCommand;
            }
        }
       
        RelayCommand noticeCommand = null;
        public ICommand NoticeCommand
        {
            get
            {
                if (noticeCommand == null)
                {
                    noticeCommand = new RelayCommand(async p =>
                    {
                        if (MeetingState is MainViewModel vm)
                        {
                            await vm.SelectNotice();
                        }
                        IsMainMenuOpen = false;
                    });
                }
                return noticeCommand;
            }
        }

        RelayCommand meetingRoomCommand = null;

        public ICommand MeetingRoomCommand
        {
            get
            {
                if (meetingRoomCommand == null)
                {
                    meetingRoomCommand = new RelayCommand(async p =>
                    {
                        await TrySelectMeetingRoom();
                    });
                }
                return meetingRoomCommand;

            }
        }

        RelayCommand userGuideCommand = null;
        public ICommand UserGuideCommand
        {
            get
            {
                return userGuideCommand ?? (userGuideCommand = new RelayCommand(p =>
                {
                    OpenUserGuideLink();
                }));
            }
        }

        private ICommand _WindowActivatedCommand;
        /// <summary>
        /// Command to Activate Window
        /// </summary>
        public ICommand WindowActivatedCommand
        {
            get
            {
                // The work is posted with BeginInvoke, so it runs after the activation event
                // returns. Nothing happens while the window is minimised or for guest and login
                // states. With library content open, its dialogs are reactivated through the
                // application's DialogPerWindowManager; otherwise the meeting toolbar is shown
                // again.
                return _WindowActivatedCommand ?? (_WindowActivatedCommand = new RelayCommand(p =>
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (System.Windows.Application.Current.MainWindow.WindowState == System.Windows.WindowState.Minimized)
                        {
                            // 最小化した場合は、何もしない
                            return;
                        }

                        if (MeetingState is MainGuestViewModel)
                        {
                            return;
                        }

                        if (!(MeetingState is MainViewModel mainVM))
                            return;
                        if (mainVM.LibraryContentViewModel != null)
                        {
                            mainVM.LibraryContentViewModel.ParentWindowActivated(((App)System.Windows.Application.Current).DialogPerWindowManager);
                        }
                        else
                        {
                            App.logger.DebugFormat("< ========= MainWindowVM, _WindowActivatedCommand, MeetingVM");
                            mainVM.DisplayToolbarForMeeting();
                        }
                    }));
                }));
            }
        }

        private RelayCommand _SurveyGroupCommand;
        public ICommand SurveyGroupCommand
        {
            get
            {
                // Forwards to the main view model's SurveyCommand with a null parameter, then
                // closes the menu.
                return _SurveyGroupCommand
                    ?? (_SurveyGroupCommand = new RelayCommand(p =>
                    {
                        if (MeetingState is MainViewModel mainVM)
                            mainVM.SurveyCommand.Execute(null);
                        IsMainMenuOpen = false;
                    }));
            }
        }
        private ICommand openSelfManagementPortalCommand;

        public ICommand OpenSelfManagementPortalCommand
        {
            get
            {
                // Disabled while the profile is a guest, so only signed-in users can open the
                // portal.
                return openSelfManagementPortalCommand ?? (openSelfManagementPortalCommand = new RelayCommand(p =>
                 {
                     OpenSelfManagementPortalURL();
                 }, p =>
                 {   return Repository.ProfileModel.IsGuest == false;
                 }));
            }
        }

        private ICommand _WindowDeactivatedCommand;

        /// <summary>
        /// Command to Deactivate Window
        /// </summary>
        public ICommand WindowDeactivatedCommand
        {
            get
            {
                // Runs synchronously, with no dispatcher hop. Library notes are saved first. Then,
                // if a voice model exists and this client hosts an active app share, the note
                // layer is reactivated: on MeetingVM when present, otherwise through the main view
                // model's current meeting. Only the first matching branch runs.
                return _WindowDeactivatedCommand ?? (_WindowDeactivatedCommand = new RelayCommand(p =>
                {
                    if (!(MeetingState is MainViewModel mainVM))
                        return;
                    if (mainVM.LibraryContentViewModel != null)
                    {
                        App.logger.DebugFormat("MainWindowVM, WindowDeactivatedCommand, HashCode: {0}", this.GetHashCode());
                        mainVM.LibraryContentViewModel.SaveNotes();
                    }
                    if (VoiceControlModel == null)
                        return;

                    else if (mainVM.MeetingVM != null && VoiceControlModel.IsAppShareHost && VoiceControlModel.IsShareOn)
                    {
                        mainVM.MeetingVM.ReActivateAppShareNoteLayer();
                    }
                    else if (mainVM.IsCurrentMeetingVMNotNull && VoiceControlModel.IsAppShareHost && VoiceControlModel.IsShareOn)
                    {
                        mainVM.ReactivateAppShareNoteLayer();
                    }
                }));
            }

        }

        /// <summary>
        /// Uses the same guard as TrySelectSchedule: a user must be signed in, and a
        /// protocol-handler request made during a joined meeting only shows the unable-to-join
        /// notice.
        /// </summary>
        private async Task<bool> TrySelectMeetingRoom(bool isFromProtocolHandler = false)
        {
            DebugLogger("TrySelectMeetingRoom");
            if (!(MeetingState is MainViewModel mainVM))
            {
                DebugLogger("TrySelectMeetingRoom, mainVM == null");
                IsMainMenuOpen = false;
                return false;
            }
            if (isFromProtocolHandler && mainVM.IsCurrentlyJoinedToAMeeting())
            {
                DebugLogger("TrySelectMeetingRoom, isFromProtocolHandler && mainVM.IsCurrentlyJoinedToAMeeting");
                mainVM.ProtocolHandlerUnableToJoinNotification();
                IsMainMenuOpen = false;
                return false;
            }

            DebugLogger("TrySelectMeetingRoom, !(isFromProtocolHandler && mainVM.IsCurrentlyJoinedToAMeeting)");
            await mainVM.SelectMeetingRoom();
            IsMainMenuOpen = false;
            return true;
        }

        /// <summary>
        /// Closes the setting, about and profile panels first. Unless forceClose is set, the
        /// current screen is asked through OnClosing: false cancels and returns false, while true
        /// or null (no state, or an unhandled state type) proceed. External file windows and the
        /// web capture model are then closed before Close tears the session down. The
        /// server-initiated logout passes forceClose so the user cannot cancel it.
        /// </summary>
        public async Task<bool> TryLogoutAsync(bool showQuitMessage = false, bool forceClose = false)
        {
            try
            {
                IsSettingControlOpen = false;
                IsAboutOpen = false;
                IsProfileOpen = false;
                if(!forceClose)
                {
                    var result = await OnClosing();
                    if (result == false)
                    {
                        return false;
                    }
                }

                ExternalFileViewWindowViewModel.DoCloseAllExternalFileWindow();
                Repository.WebPageCaptureModel.Dispose();
                await Close(showQuitMessage);
            }
            catch (Exception ex)
            {
                Console.WriteLine("===>>>>>>" + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Filled from the tenant logo in CreateProfileViewModel.
        /// </summary>
        private string logoImage = null;

        public string LogoImage
        {
            get
            {
                return logoImage;
            }
            set
            {
                logoImage = value;
                OnPropertyChanged("LogoImage");
            }
        }

        /// <summary>
        /// Replaced by Initialize after each teardown and set to null by DestroyMemebers. Between
        /// those two calls, members that read Repository see null.
        /// </summary>
        private Repository repository = null;
        public Repository Repository
        {
            get { return repository; }
            set { SetProperty(ref repository, value); }
        }


        private WindowStateModel windowStateModel;
        public WindowStateModel WindowStateModel
        {
            get { return windowStateModel; }
            set
            {
                windowStateModel = value;
                OnPropertyChanged("WindowStateModel");
            }
        }

        public LocalConfig LocalConfig { get; private set; }

        /// <summary>
        /// Serialises GetProxyCredentials. A second caller waits while the first one is prompting,
        /// then picks up the credentials the first caller obtained.
        /// </summary>
        private readonly object credentialLockObject = new object();

        /// <summary>
        /// Order matters here. Tile cache settings and WindowStateModel come from LocalConfig
        /// before Initialize, because Initialize passes WindowStateModel to the new Repository and
        /// then takes the repository's copy. The first screen is shown before the protocol handler
        /// events are subscribed. GuestJoinMeetingFromArgs shares the StartFromArgs handler.
        /// Application.Current.MainWindow must already exist, since its StateChanged event is
        /// subscribed.
        /// </summary>
        public MainWindowViewModel(ProtocolHandler protocolHandler, ProgramArguments firstLaunchArguments, LocalConfig localconfig)
        {
            MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.DialogOpened += new EventHandler(DialogManager_MessageShowedEvent);
            MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.DialogClosed += new EventHandler(DialogManager_MessageClosedEvent);
            System.Windows.Application.Current.MainWindow.StateChanged += new EventHandler(MainWindow_StateChanged);

            LocalConfig = localconfig;

            TileCacheManager.NoDeleteCacheZoomTile = LocalConfig.NoDeleteCacheZoomTile;
            TileCacheManager.TileLoadThreshold = LocalConfig.TileLoadThreshold;
            TileCacheManager.DeepZoomDispatcherPriority = LocalConfig.DeepZoomDispatcherPriority;
            TileCacheManager.MelviNorCacheRoot = App.MelviNorCacheRoot;
            TileCacheManager.ReferenceFileCacheFolderName = "ReferenceFiles";

            WindowStateModel = new WindowStateModel(LocalConfig);

            Initialize();

            DebugLogger("MainWindowVM, constructor");
            DebugLogger(string.Format("MainWindowVM, constructor, firstLaunchArguments is null: {0}", firstLaunchArguments == null));
            ShowFirstScreen(firstLaunchArguments);

            this.protocolHandler = protocolHandler;
            this.protocolHandler.StartFromArgs += protocolHandler_StartFromArgs;
            this.protocolHandler.CreateNewMeetingFromArgs += protocolHandler_CreateNewMeetingFromArgs;
            this.protocolHandler.EditMeetingFromArgs += protcolHandler_EditMeetingFromArgs;
            this.protocolHandler.JoinMeetingFromArgs += parametersHandler_JoinMeetingFromArgs;
            this.protocolHandler.UploadFilesFromArgs += protocolHandler_UploadFilesFromArgs;
            this.protocolHandler.ViewNotesFromArgs += protocolHandler_ViewNotesFromArgs;
            this.protocolHandler.GuestJoinMeetingFromArgs += protocolHandler_StartFromArgs;
            //MeetingRoom
            this.protocolHandler.JoinMeetingRoomFromArgs += protocolHandler_JoinMeetingRoomFromArgs;
            this.protocolHandler.ViewMeetingRoomNotesFromArgs += protocolHandler_ViewMeetingRoomNotesFromArgs;
            protocolHandler.EditRoomFromArgs += ProtocolHandler_EditRoomFromArgs;

            WebView2Helper.Instance.SetDebugWebView2(LocalConfig.IsDebugWebView2);
            WebView2Helper.Instance.SetTOBLabelNumber(LocalConfig.TOBLabelNumber);

        }

        /// <summary>
        /// Counterpart of DialogManager_MessageShowedEvent: shows the WinForms content again and
        /// unpins once a dialog closes.
        /// </summary>
        private void DialogManager_MessageClosedEvent(object sender, EventArgs e)
        {
                WinFormVisibility = true;
                IsPin = false;
        }

        private void DialogManager_MessageShowedEvent(object sender, EventArgs e)
        {
                WinFormVisibility = false;
                IsPin = true;
        }

        /// <summary>
        /// A minimised window is treated as deactivation, which saves library notes; any other
        /// state change is treated as activation.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current.MainWindow.WindowState == System.Windows.WindowState.Minimized)
            {
                WindowDeactivatedCommand.Execute(null);
            }
            else
            {
                WindowActivatedCommand.Execute(null);
            }
        }

        private ProtocolHandler protocolHandler;

        /// <summary>
        /// Acts only when the arguments name a server. After a completed login it asks before
        /// switching: a different server (compared case-insensitively) or a guest-join request
        /// opens a yes/no dialog with No as the default. On yes and a successful logout, it
        /// rebuilds the repository and shows the first screen with these arguments. The same server
        /// with any other action does nothing. With no completed login, the arguments go straight
        /// to the first screen.
        /// </summary>
        private async void protocolHandler_StartFromArgs(object sender, ProgramArguments e)
        {
            logger.DebugFormat("protocolhandler: start");
            if (!string.IsNullOrEmpty(e.Server))
            {
                bool logout = false;
                if (repository.LoginModel.LoginStatus == LoginStatusType.LoginComplete)
                {
                    MetroDialogSettings settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Strings.YES,
                        NegativeButtonText = Strings.NO,
                        AnimateHide = false,
                    };
                    if (repository.ApiService.ServerName.ToLower() != e.Server.ToLower())
                    {
                        if (await MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.ShowMessageAsync(Strings.DiaglogProtocolHandlerServerDifferent,
                            MessageDialogStyle.AffirmativeAndNegative, settings, MessageDialogResult.Negative) == MessageDialogResult.Affirmative)
                        {
                            logout = await TryLogoutAsync(forceClose:false);
                        }
                    }
                    else if (e.Action != null && e.Action.Action == ActionParam.ActionType.GuestJoinMeeting)
                    {
                        if (await MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.ShowMessageAsync(Strings.DiaglogProtocolHandlerRequestGuest,
                            MessageDialogStyle.AffirmativeAndNegative, settings, MessageDialogResult.Negative) == MessageDialogResult.Affirmative)
                        {
                            logout = await TryLogoutAsync(forceClose:false);
                        }
                    }
                    if (logout)
                    {
                        await DestroyMemebers();
                        Initialize();
                        await ShowFirstScreenAsync(e);
                        IsMainMenuOpen = false;
                    }
                }
                else
                {
                    await ShowFirstScreenAsync(e);
                }
            }
        }

        /// <summary>
        /// Sets Handled only when a user is signed in. An appointment is built from configuration
        /// defaults, and the start, end, title and description are replaced only when supplied.
        /// Each file is uploaded and attached, participants are resolved, and the result is handed
        /// to TryCreateAppointment.
        /// </summary>
        private async void protocolHandler_CreateNewMeetingFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            if (e.Args.HasError) { return; }
            if (IsLoggedIn())
            {
                e.Handled = true;
                if (await TrySelectSchedule())
                {
                    MainViewModel mainVM = (MeetingState as MainViewModel);
                    Appointment appointment = Appointment.CreateNew(repository.ConfigModel, Repository.ProfileModel.UserProfile);
                    if (e.Args.MeetingStart.HasValue)
                        appointment.StartTime = e.Args.MeetingStart.Value;
                    if (e.Args.MeetingEnd.HasValue)
                        appointment.EndTime = e.Args.MeetingEnd.Value;
                    if (!string.IsNullOrEmpty(e.Args.MeetingTitle))
                        appointment.MeetingTitle = e.Args.MeetingTitle;
                    if (!string.IsNullOrEmpty(e.Args.MeetingDescription))
                        appointment.MeetingObjective = e.Args.MeetingDescription;
                    if (e.Args.Files.Any())
                    {
                        foreach (string file in e.Args.Files)
                        {
                            FileBase f = UploadFile.Upload(file, repository);
                            appointment.Files.Add(f);
                        }
                    }
                    if (e.Args.Participants.Any())
                    {
                        // Participant lookups run concurrently, so appointment.Participants fills
                        // in completion order, not in argument order.
                        await Task.WhenAll(e.Args.Participants.Select(p => AddParticipant(appointment, p)));
                    }
                    await mainVM.ScheduleViewModel.TryCreateAppointment(appointment);
                }
            }
        }

        /// <summary>
        /// The continuation reads the lookup result; a user whose lookup reports an error is
        /// skipped without notice.
        /// </summary>
        private Task AddParticipant(Appointment appointment, string userID)
        {
            return Repository.ApiService.GetUser(userID, true).ContinueWith(userResult =>
            {
                if (!userResult.Result.HasError)
                {
                    appointment.Participants.Add(new Participant(User.FromMeta(userResult.Result.Result)));
                }
            });
        }

        /// <summary>
        /// The Meeting argument must parse as a Guid; a malformed id stops after the schedule
        /// screen has been shown.
        /// </summary>
        private async void protcolHandler_EditMeetingFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            if (e.Args.HasError) { return; }
            if (IsLoggedIn())
            {
                e.Handled = true;
                if (await TrySelectSchedule() && Guid.TryParse(e.Args.Meeting, out Guid meeting))
                {
                    (MeetingState as MainViewModel).ScheduleViewModel.EditAppointment(meeting);
                }
            }
        }

        /// <summary>
        /// Two paths. Without a meeting key, a signed-in user is moved to the schedule and joins
        /// the meeting by its Guid. With a meeting key, a server mismatch is handled first;
        /// otherwise UserType decides whether the key is used as a user or a guest, and the current
        /// session is reconciled with that, logging out when its kind differs.
        /// </summary>
        private async void parametersHandler_JoinMeetingFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            if (e.Args.HasError) { return; }
            bool meetingKeyNotEmpty = !string.IsNullOrEmpty(e.Args.MeetingKey);
            if (IsLoggedIn() && !meetingKeyNotEmpty)
            {
                e.Handled = true;
                if (await TrySelectSchedule(true) && Guid.TryParse(e.Args.Meeting, out Guid meeting))
                {
                    (MeetingState as MainViewModel).ScheduleViewModel.JoinMeeting(meeting);
                }
            }
            else if (meetingKeyNotEmpty)
            {
                // Counts as a mismatch only when both server names are non-empty and differ
                // ignoring case. A user or guest session prompts before logging out; with no
                // session, the first screen simply opens with the arguments.
                if (!string.IsNullOrEmpty(e.Args.Server) && !string.IsNullOrEmpty(repository.ApiService.ServerName) && !repository.ApiService.ServerName.ToLower().Equals(e.Args.Server.ToLower()))
                {
                    if (repository.LoginModel.LoginStatus == LoginStatusType.LoginComplete || repository.ProfileModel.IsGuest)
                    {
                        bool logout = false;
                        MetroDialogSettings settings = new MetroDialogSettings
                        {
                            AffirmativeButtonText = Strings.YES,
                            NegativeButtonText = Strings.NO,
                            AnimateHide = false,
                        };
                        if (await MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.ShowMessageAsync(Strings.DiaglogProtocolHandlerServerDifferent,
                        MessageDialogStyle.AffirmativeAndNegative, settings, MessageDialogResult.Negative) == MessageDialogResult.Affirmative)
                        {
                            logout = await TryLogoutAsync(forceClose:false);
                        }
                        if (logout)
                        {
                            await DestroyMemebers();
                            Initialize();
                            await ShowFirstScreenAsync(e.Args);
                            IsMainMenuOpen = false;
                        }
                    }
                    else
                    {
                        await ShowFirstScreenAsync(e.Args);
                    }
                }
                else
                {
                    // Null when UserType is absent. True when UserType contains the name of
                    // UserType.User, ignoring case, and false otherwise. For example, "user" gives
                    // true and "guest" gives false.
                    bool? joinMeetingByTypeUser = null;
                    if (!string.IsNullOrEmpty(e.Args.UserType))
                        joinMeetingByTypeUser = e.Args.UserType.ToLower().Contains(UserType.User.ToString().ToLower());

                    // On the login screen with a known type: if the screen already matches the
                    // type (user login for a user, guest login for a guest), the first screen is
                    // shown again only when the user login has an OpenId script object, or the
                    // guest screen is not already joining with a key; otherwise it returns. A
                    // login screen of the other kind is replaced by a first screen with the
                    // arguments.
                    if (MeetingState is BeforeLoginViewModel && joinMeetingByTypeUser.HasValue)
                    {
                        BeforeLoginViewModel beforeLoginViewModel = MeetingState as BeforeLoginViewModel;
                        if (beforeLoginViewModel.MainViewModel is LoginStateViewModel && joinMeetingByTypeUser.Value ||
                            beforeLoginViewModel.MainViewModel is GuestLoginStateViewModel && !joinMeetingByTypeUser.Value)
                        {
                            LoginStateViewModel login = beforeLoginViewModel.MainViewModel as LoginStateViewModel;
                            if (login != null && login.LoginMain.OpenIdScriptObject != null ||
                                beforeLoginViewModel.MainViewModel is GuestLoginStateViewModel && !joinMeetingByTypeUser.Value && !(beforeLoginViewModel.MainViewModel as GuestLoginStateViewModel).IsJoiningWithMeetingKey)
                            {
                                await ShowFirstScreenAsync(e.Args);
                            }
                            return;
                        }
                        else
                        {
                            await ShowFirstScreenAsync(e.Args);
                        }
                    }
                    else if (joinMeetingByTypeUser.HasValue && !joinMeetingByTypeUser.Value && !IsGuestLoggedIn())
                    {
                        e.Handled = true;
                        if (IsLoggedIn())
                        {
                            if (!await DoTryLogout(e.Args))
                            {
                                //Cancel the joining or creating meeting with meeting key under the name of user
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            await ShowFirstScreenAsync(e.Args);
                        }
                    }
                    else if (!(MeetingState is MainViewModel) && !joinMeetingByTypeUser.HasValue)
                    {
                        if (IsGuestLoggedIn())
                        {

                            if (!await DoTryLogout(e.Args))
                            {
                                //Cancel the joining or creating meeting with meeting key under the name of guest
                                e.Handled = true;
                                protocolHandler.ConsumeMeetingKeyArgument();
                            }

                        }
                        else
                        {
                            await ShowFirstScreenAsync(e.Args);
                        }
                    }
                    else
                    {
                        if (IsGuestLoggedIn())
                        {

                            if (!await DoTryLogout(e.Args))
                            {
                                //Cancel the joining or creating meeting with meeting key under the name of user
                                e.Handled = true;
                                protocolHandler.ConsumeMeetingKeyArgument();
                            }
                        }
                        else if (IsLoggedIn())
                        {
                            if (!joinMeetingByTypeUser.HasValue || joinMeetingByTypeUser.Value) //Join or create with meeting key under the name of user
                            {
                                e.Handled = true;

                                //Verify if current user is in a meeting
                                if (await TrySelectSchedule(true))
                                {
                                    //Join meeting
                                    var meetingId = await repository.ApiService.AddParticipantsToMeetingByKey(e.Args.MeetingKey, e.Args.Pin);
                                    // Error mapping: BadRequestException gives the Error400 text,
                                    // TooManyRequestException gives the Error413 text, and any
                                    // other failure falls back to the connection-failure text.
                                    if (meetingId.HasError)
                                    {
                                        string errorMsg = Strings.CONNECTION_FAILURE;
                                        if (meetingId.Exception is BadRequestException)
                                        {
                                            errorMsg = Strings.MeetingKey_Participant_Error400;
                                        }
                                        else if (meetingId.Exception is TooManyRequestException)
                                        {
                                            errorMsg = Strings.MeetingKey_Participant_Error413;
                                        }
                                        await MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.ShowMessageAsync(errorMsg);
                                    }
                                    else
                                    {
                                        (MeetingState as MainViewModel).ScheduleViewModel.JoinMeeting(meetingId.Result);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handled is set before the library check, so a request still counts as handled when the
        /// library feature is unsupported. Each path is uploaded in turn, and the library view is
        /// reset afterwards.
        /// </summary>
        private async void protocolHandler_UploadFilesFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            if (IsLoggedIn())
            {
                e.Handled = true;
                if (await TrySelectContent())
                {
                    MainViewModel mainVM = (MeetingState as MainViewModel);
                    foreach (string file in e.Args.Files)
                    {
                        mainVM.LibraryViewModel.Upload(file, false);
                    }
                    mainVM.LibraryViewModel.Reset();
                }
            }
        }

        /// <summary>
        /// The Meeting argument must be a Guid; a valid one adds that meeting's menu to the library
        /// view.
        /// </summary>
        private async void protocolHandler_ViewNotesFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            if (e.Args.HasError) { return; }
            if (IsLoggedIn())
            {
                e.Handled = true;
                if (await TrySelectContent() && Guid.TryParse(e.Args.Meeting, out Guid meetingId))
                {
                    (MeetingState as MainViewModel).LibraryViewModel.AddMeetingMenu(meetingId);
                }
            }
        }

        /// <summary>
        /// Join meetingRoom by URL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void protocolHandler_JoinMeetingRoomFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            // Passes true to TrySelectMeetingRoom, so a user already in a meeting gets the
            // unable-to-join notice, and the room is never joined.
            DebugLogger("protocolHandler_JoinMeetingRoomFromArgs");
            if (e.Args.HasError) { return; }
            if (IsLoggedIn())
            {
                DebugLogger("protocolHandler_JoinMeetingRoomFromArgs, IsLoggedIn");
                e.Handled = true;
                if (await TrySelectMeetingRoom(true))
                {
                    DebugLogger("protocolHandler_JoinMeetingRoomFromArgs, IsLoggedIn, TrySelectMeetingRoom");
                    if (Guid.TryParse(e.Args.Room, out Guid id))
                    {
                        DebugLogger("protocolHandler_JoinMeetingRoomFromArgs, IsLoggedIn, TrySelectMeetingRoom, try join room");
                        (MeetingState as MainViewModel).MeetingRoomViewModel.TryJoinRoomFromArguments(id);
                    }
                }
            }
        }

        /// <summary>
        /// View Notes Meetingroom  by URL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void protocolHandler_ViewMeetingRoomNotesFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            if (e.Args.HasError) { return; }
            if (IsLoggedIn())
            {
                e.Handled = true;
                if (await TrySelectContent() && Guid.TryParse(e.Args.Room, out Guid roomId))
                {
                    (MeetingState as MainViewModel).LibraryViewModel.AddRoomMenu(roomId);
                }
            }
        }

        /// <summary>
        /// Edit Meetingroom  by URL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ProtocolHandler_EditRoomFromArgs(object sender, Handlable<ProgramArguments> e)
        {
            // Passes isFromProtocolHandler as false, so editing proceeds even during a joined
            // meeting, unlike the room-join request.
            if (e.Args.HasError) { return; }
            if (IsLoggedIn())
            {
                e.Handled = true;
                if (await TrySelectMeetingRoom(isFromProtocolHandler: false) && Guid.TryParse(e.Args.Room, out Guid roomId))
                {
                    (MeetingState as MainViewModel).MeetingRoomViewModel.EditRoom(roomId);
                }
            }
        }

        /// <summary>
        /// Detaches from the before-login view model first, so a later LoginCompleted from that
        /// same instance cannot run the setup a second time.
        /// </summary>
        private async void OnLoginCompleted(object sender, EventArgs e)
        {
            App.logger.InfoFormat("OnLoginCompleted EventListener: 1");
            RemoveHandlers(MeetingState as BeforeLoginViewModel);
            await this.OnLoginCompleted();
            App.logger.InfoFormat("OnLoginCompleted EventListener: 2");
        }

        /// <summary>
        /// show MainScreen
        /// </summary>
        /// <returns></returns>
        private async Task OnLoginCompleted()
        {
            // Raises notifications for the config-derived flags now that Repository.ConfigModel is
            // filled. The device watcher and voice model are built on a thread-pool task and must
            // exist before CreateSettingViewModel, which takes VoiceControlModel. A guest gets a
            // MainGuestViewModel and joins at once; a user's MainViewModel is built on another
            // background task.
            App.logger.InfoFormat("OnLoginCompleted Process: 1");
            OnPropertyChanged(nameof(IsSettingEnabled));
            OnPropertyChanged(nameof(IsClientLogVisible));
            OnPropertyChanged(nameof(IsMessageNotificationVisible));
            OnPropertyChanged(nameof(IsMeetingRoomVisible));
            OnPropertyChanged(nameof(IsUserGuideButtonVisible));
            OnPropertyChanged(nameof(IsTenantUserDirectoryEnabled));
            OnPropertyChanged(nameof(IsSelfManagementPortalEnabled));
            OnPropertyChanged(nameof(IsAdminConsoleLinkEnabled));
            await Task.Factory.StartNew(() =>
            {
                App.logger.InfoFormat("OnLoginCompleted Process: 2");
                StartDeviceWatcher();
                App.logger.InfoFormat("OnLoginCompleted Process: 3");
                CreateVoiceMeeting();
            });
            App.logger.InfoFormat("OnLoginCompleted Process: 4");
            CreateSettingViewModel();
            App.logger.InfoFormat("OnLoginCompleted Process: 5");
            if (Repository.ProfileModel.IsGuest)
            {
                App.logger.InfoFormat("OnLoginCompleted Process: Guest 1");
                await CreateMainGuestViewModel();
                App.logger.InfoFormat("OnLoginCompleted Process: Guest 2");
            }
            else
            {
                await Task.Factory.StartNew(() =>
                {
                    App.logger.InfoFormat("OnLoginCompleted Process: User: 1");
                    CreateMainViewModel();
                    App.logger.InfoFormat("OnLoginCompleted Process: User: 2");
                });
            }
            App.logger.InfoFormat("OnLoginCompleted Process: 6");
        }

        /// <summary>
        /// Subscribes to Closed, so closing the main view leads to the normal logout path in
        /// MainViewModel_Closed.
        /// </summary>
        private void CreateMainViewModel()
        {
            DebugLogger("CreateMainViewModel");
            App.logger.InfoFormat("CreateMainViewModel Process 1");
            MainViewModel mainViewModel = new MainViewModel(Repository, VoiceControlModel);

            mainViewModel.CloseVolumeSliderEvent += MainViewModel_PopupClosed;

            mainViewModel.Closed += MainViewModel_Closed;
            App.logger.InfoFormat("CreateMainViewModel Process 2");
            InitMainViewModel(mainViewModel);
            App.logger.InfoFormat("CreateMainViewModel Process 3");
        }

        /// <summary>
        /// Closes all four microphone and speaker slider popups when the main view reports its
        /// popup closed.
        /// </summary>
        private void MainViewModel_PopupClosed(object sender, EventArgs e)
        {
            if (voiceControlViewModel != null)
            {
                voiceControlViewModel.MicSliderPopupOpen = false;
                voiceControlViewModel.SpeakerSliderPopupOpen = false;
                voiceControlViewModel.MicSliderPopupOpen2 = false;
                voiceControlViewModel.SpeakerSliderPopupOpen2 = false;
            }
        }

        /// <summary>
        /// The view model shares windowStateModel with this class. Its SettingClicked event toggles
        /// the settings panel, and the video configuration is loaded last.
        /// </summary>
        private void CreateVoiceMeeting()
        {
            App.logger.InfoFormat("CreateVoiceMeeting Process 1");
            VoiceControlModel = new VoiceControlModel(Repository);
            App.logger.InfoFormat("CreateVoiceMeeting Process 2");
            VoiceControlViewModel = new VoiceControlViewModel(VoiceControlModel, this.windowStateModel);
            App.logger.InfoFormat("CreateVoiceMeeting Process 3");
            VoiceControlViewModel.SettingClicked += VoiceControlView_SettingClicked;
            VoiceControlModel.VideoConfigModel.GetVideoConfig();
            App.logger.InfoFormat("CreateVoiceMeeting Process 4");
        }

        private void CreateSettingViewModel()
        {
            SettingViewModel = new SettingViewModel(VoiceControlModel, Repository);
        }

        /// <summary>
        /// Called by DestroyMemebers before the voice view model is disposed; it needs
        /// VoiceControlViewModel to be non-null.
        /// </summary>
        private void RemoveVoiceHandler()
        {
            VoiceControlViewModel.SettingClicked -= VoiceControlView_SettingClicked;
        }

        private void VoiceControlView_SettingClicked(object sender, EventArgs e)
        {
            IsSettingControlOpen = !IsSettingControlOpen;
        }

        /// <summary>
        /// Unsubscribes both handlers from the sender so the disposed view no longer references
        /// this object. It then closes the device test window and runs the normal logout, which the
        /// screen may still cancel.
        /// </summary>
        private async void MainViewModel_Closed(object sender, EventArgs e)
        {
            MainViewModel senderMainViewModel = (MainViewModel)sender;

            senderMainViewModel.Closed -= MainViewModel_Closed;
            senderMainViewModel.CloseVolumeSliderEvent -= MainViewModel_PopupClosed;

            await SettingViewModel.VideoAudioDeviceTestWindowClose();
            await TryLogoutAsync(forceClose:false);
        }

        /// <summary>
        /// Shared by the user and guest paths. It builds the profile and about view models, then
        /// starts an internal proxy with the repository's proxy credentials and server name.
        /// MeetingState is assigned before ComputeQueue runs, so handlers in this class that decide
        /// by MeetingState's type see the new session.
        /// </summary>
        private void InitMainViewModel(AbstractMainViewModel mainViewModel)
        {
            App.logger.InfoFormat("InitMainViewModel Process 1");
            CreateProfileViewModel(Repository);
            internalProxy = new InternalProxyModel(Repository.ApiService.ProxyCredentials, Repository.ApiService.ServerName, Repository.LocalConfig);
            internalProxy.CreateIntenalProxy();
            App.logger.InfoFormat("InitMainViewModel Process 2");
            MeetingState = mainViewModel;
            protocolHandler.ComputeQueue(false);
            App.logger.InfoFormat("InitMainViewModel Process 3");
        }

        /// <summary>
        /// The meeting key argument is consumed before the guest view is created, and the guest
        /// join runs only after InitMainViewModel has installed the view.
        /// </summary>
        private async Task CreateMainGuestViewModel()
        {
            protocolHandler.ConsumeMeetingKeyArgument();
            MainGuestViewModel mainViewModel = new MainGuestViewModel(Repository, VoiceControlModel);
            mainViewModel.CloseVolumeSliderEvent += MainViewModel_PopupClosed;
            mainViewModel.Closed += MainGuestViewModel_Closed;
            InitMainViewModel(mainViewModel);
            await mainViewModel.GuestJoinMeeting();
        }

        private async void MainGuestViewModel_Closed(object sender, EventArgs e)
        {
            MainGuestViewModel senderMainGuestViewModel = (MainGuestViewModel)sender;
            senderMainGuestViewModel.Closed -= MainGuestViewModel_Closed;
            senderMainGuestViewModel.CloseVolumeSliderEvent -= MainViewModel_PopupClosed;
            await SettingViewModel.VideoAudioDeviceTestWindowClose();
            await TryLogoutAsync(forceClose:false);
        }

        /// <summary>
        /// Also copies the tenant logo and links the profile page's close notification to
        /// IsProfileOpen, so closing the page from inside clears the flag.
        /// </summary>
        private void CreateProfileViewModel(IRepository repository)
        {
            ProfileViewModel = new ProfileViewModel(Repository);
            AboutViewModel = new AboutViewModel(Repository);
            LogoImage = Repository.ConfigModel.TenantLogo;
            ProfileViewModel.TOBProfilePageCloseNotification += ProfileViewModel_TOBProfilePageCloseNotification;
        }

        private void ProfileViewModel_TOBProfilePageCloseNotification(object sender, EventArgs e)
        {
            IsProfileOpen = false;
        }

        /// <summary>
        /// Created lazily by GetProxyCredentials and disposed in DestroyMemebers, so each session
        /// starts with a new one.
        /// </summary>
        private ProxyCredentialsViewModel proxyCredentialViewModel = null;

        /// <summary>
        /// Callback handed to Repository. Under the lock, an oldCredentials different from the
        /// stored ones means another caller already obtained new ones, so those are returned
        /// without a prompt. For example, two requests fail with A: the first prompts and stores B,
        /// and the second finds A different from B and returns B. Otherwise, on the UI thread, the
        /// first negotiate attempt uses the default network credentials, and later attempts show a
        /// modal window.
        /// </summary>
        private System.Net.ICredentials GetProxyCredentials(System.Net.ICredentials oldCredentials, bool autoDomain, bool isNegotiateAuth = false, int tryProxyCount = 0)
        {
            logger.Debug("GetProxyCredentials");
            lock (credentialLockObject)
            {
                logger.Debug("GetProxyCredentials Start");
                if (proxyCredentialViewModel == null)
                {
                    proxyCredentialViewModel = new ProxyCredentialsViewModel(Properties.Settings.Default, autoDomain, repository.LocalConfig);
                }
                if (oldCredentials != proxyCredentialViewModel.Credentials)
                {
                    return proxyCredentialViewModel.Credentials;
                }

                ICredentials iCredentials = null;

                // Invoke blocks the calling thread, while it still holds the lock, until the UI
                // work finishes, so the result is ready when the lock is released.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    DispatcherPriority.Normal, (Action)delegate ()
                {
                    if (tryProxyCount == 0 & isNegotiateAuth)
                    {
                        //using defaultCredentials first time
                        App.logger.InfoFormat("MainWindowVM assigns credentials");
                        proxyCredentialViewModel.IsNegotiateAuth = true;
                        iCredentials = CredentialCache.DefaultNetworkCredentials;
                        return;
                    }
                    logger.Debug("GetProxyCredentials UI Start");
                    ProxyCredentialsWindow proxyCredentialsView =
                        new ProxyCredentialsWindow()
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = proxyCredentialViewModel
                        };
                    // The view model asks to close through CloseMessage; this handler copies its
                    // DialogResult onto the window. The Closed handler removes it again, because
                    // the same view model is reused for later prompts.
                    EventHandler<CloseEventArgs> closeHandler = (object target, CloseEventArgs args) => {
                        proxyCredentialsView.DialogResult = args.DialogResult;
                        proxyCredentialsView.Close();
                    };
                    proxyCredentialViewModel.CloseMessage += closeHandler;
                    proxyCredentialsView.Closed += (object target, EventArgs args) => { proxyCredentialViewModel.CloseMessage -= closeHandler; };

                    logger.Debug("GetProxyCredentials UI Show");
                    // A null dialog result counts as cancel, which leaves iCredentials null.
                    if (proxyCredentialsView.ShowDialog().GetValueOrDefault()) iCredentials = proxyCredentialViewModel.Credentials;

                });
                return iCredentials;
            }
        }

        /// <summary>
        /// Saves displayed hints and settings before anything else, even when no state exists.
        /// Returns null for no state or a non-main state, and TryLogoutAsync treats null as
        /// permission to proceed.
        /// </summary>
        private async Task<bool?> OnClosing()
        {
            Properties.Settings.Default.DisplayedHints = Model.HintManager.Instance.GetDisplayedHintsString();
            App.SaveSettings();
            if (MeetingState == null)
                return null;
            IsMainMenuOpen = false;
            if (MeetingState is MainViewModel)
                return await (MeetingState as MainViewModel).OnClosing();
            else if (MeetingState is MainGuestViewModel)
                return await (MeetingState as MainGuestViewModel).OnClosing();
            return null;
        }

        /// <summary>
        /// Guest path: waits for the voice panel to leave its ending state, tears down, rebuilds,
        /// and shows the guest login unless quitting. User path: shows a progress dialog with
        /// logout or quit texts, logs out on the server if still logged in, disposes, tears down,
        /// rebuilds, then shows the first screen unless quitting. On the login screen neither path
        /// tears anything down; only the watcher is stopped and settings are saved.
        /// </summary>
        private async Task Close(bool showQuitMessage = false)
        {
            StopDeviceWatcher();

            if (Repository != null && Repository.ProfileModel.IsGuest)
            {
                // Polls every 500 ms until the status leaves vEnding, so the voice model is not
                // disposed while it is still ending.
                while (voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vEnding)
                {
                    await Task.Delay(500);
                }
                App.logger.InfoFormat("Guest Close Process 1");
                await DestroyMemebers();
                App.logger.InfoFormat("Guest Close Process 2");
                Initialize();

                if (!showQuitMessage)
                {
                    ShowGuestLogin();
                    IsMainMenuOpen = false;
                }
                return;
            }
            else
            {
                string labelLogoutBtn;
                string labelLogOutMessage = string.Empty;

                if (!showQuitMessage)
                {
                    labelLogoutBtn = Strings.LOG_OUT;
                    labelLogOutMessage = Strings.LOGGING_OUT;
                }
                else
                {
                    labelLogoutBtn = Strings.Dialog_QuitTitle;
                    labelLogOutMessage = Strings.Dialog_QuitMessage;
                }

                if (MeetingState is MainViewModel vm && Repository != null)
                {
                    ProgressDialogController progressController = await MelviNor.Client.UIFramework.View.Controls.Dialogs.DialogManager.ShowProgressAsync(labelLogoutBtn, labelLogOutMessage);
                    if (Repository.ApiService.IsLogin)
                    {
                        App.logger.InfoFormat("Logout Call Request");
                        await Repository.ApiService.LogoutWithTimeout();
                        App.logger.InfoFormat("Logout Call Result");
                    }
                    App.logger.InfoFormat("Logout User Process 1");
                    vm.Dispose();
                    await DestroyMemebers();
                    App.logger.InfoFormat("Logout User Process 2");
                    Initialize();
                    await progressController.CloseAsync();
                    if (!showQuitMessage)
                    {
                        App.logger.InfoFormat("Logout User Process 3");
                        // In this branch showQuitMessage is false, so clearPassword is true and
                        // the login screen opens with the password cleared.
                        await ShowFirstScreenAsync(null, !showQuitMessage);
                        IsMainMenuOpen = false;
                        App.logger.InfoFormat("Logout User Process 4");
                    }
                }
            }
            App.logger.InfoFormat("Logout User Process 5");

            App.SaveSettings();
        }

        /// <summary>
        /// Teardown order: tile cache, voice view model (its handler is removed before disposal),
        /// voice model, profile, about, internal proxy, proxy credentials, current state,
        /// repository, settings. Repository is left null, so callers follow with Initialize. The
        /// WebView2 data clear is started without being awaited.
        /// </summary>
        private async Task DestroyMemebers()
        {
            await TileCacheManager.Instance.ClearCache();

            if (VoiceControlViewModel != null)
            {
                RemoveVoiceHandler();

                VoiceControlViewModel.Dispose();
                VoiceControlViewModel = null;
            }

            if (VoiceControlModel != null)
            {
                VoiceControlModel.Dispose();
                VoiceControlModel = null;
            }

            if (ProfileViewModel != null)
            {
                ProfileViewModel.TOBProfilePageCloseNotification -= ProfileViewModel_TOBProfilePageCloseNotification;
                ProfileViewModel.Dispose();
                ProfileViewModel = null;
            }
            if (AboutViewModel != null)
            {
                AboutViewModel.Dispose();
                AboutViewModel = null;
            }

            if (internalProxy != null)
            {
                internalProxy.StopIntenalProxy();
                internalProxy = null;
            }

            if (proxyCredentialViewModel != null)
            {
                proxyCredentialViewModel.Dispose();
                proxyCredentialViewModel = null;
            }

            // The state is disposed but the reference is kept until a new screen replaces it.
            if (MeetingState != null)
            {
                MeetingState.Dispose();
            }

            if (Repository != null)
            {
                Repository.Dispose();
                Repository = null;
            }
            if (SettingViewModel != null)
            {
                SettingViewModel.Dispose();
                SettingViewModel = null;
            }

            WebView2Helper.Instance.ClearWebView2DataAsync();
        }

        /// <summary>
        /// The new Repository gets GetProxyCredentials and TryCloseCurrentScreenOnUpdate as
        /// callbacks, plus the current WindowStateModel. Its logout and service-status events are
        /// subscribed on each new instance, and the repository's own WindowStateModel is adopted
        /// afterwards. The room-tab preference is copied into settings only when LocalConfig sets
        /// it.
        /// </summary>
        private void Initialize()
        {
            Repository = new Repository(GetProxyCredentials, LocalConfig, WindowStateModel, TryCloseCurrentScreenOnUpdate);
            Repository.ApiService.LogoutEvent += ApiService_LogoutEvent;
            Repository.ApiService.ServiceStatus += ApiService_ServiceStatus;
            WindowStateModel = Repository.WindowStateModel;
            if (LocalConfig.IsDisplayRoomTabFirst.HasValue)
            {
                MelviNor.Client.Desktop.Application.Properties.Settings.Default.MeetingRoomTabIsDisplayedFirst = LocalConfig.IsDisplayRoomTabFirst.Value;
            }
        }

        /// <summary>
        /// Runs inside the background task started by OnLoginCompleted; the instance is kept so
        /// Close can stop it.
        /// </summary>
        private void StartDeviceWatcher()
        {
            device = DeviceControl.GetInstance();
            device.StartDeviceWacher();
        }

        private void StopDeviceWatcher()
        {
            if (device != null)
            {
                /* Don't set new frame callback here, just stop watching */
                device.StopDeviceWatcher();
                device = null;
            }
        }

        /// <summary>
        /// Posted to this object's dispatcher, so the forced logout runs on the UI thread whatever
        /// thread raised the event. Forcing skips the screen's chance to cancel.
        /// </summary>
        private void ApiService_LogoutEvent(object sender, EventArgs e)
        {
            this.GetDispatcher().BeginInvoke(new Action(async () =>
            {
                await TryLogoutAsync(forceClose: true);
            }));
        }

        /// <summary>
        /// Ignores further notifications while a notice is shown. The unsubscribe before
        /// subscribing keeps a single Closed subscription.
        /// </summary>
        private void ApiService_ServiceStatus(object sender, byte[] e)
        {
            if (ServerMaintenanceVM != null)
                return;
            ServerMaintenanceVM = new ServerMaintenanceViewModel(e);
            ServerMaintenanceVM.Closed -= ServerMaintenanceVM_Closed;
            ServerMaintenanceVM.Closed += ServerMaintenanceVM_Closed;
        }

        /// <summary>
        /// Clearing the property allows the next service-status notification to show a new notice.
        /// </summary>
        private void ServerMaintenanceVM_Closed(object sender, EventArgs e)
        {
            DebugLogger("MainWindowVM, ServerMaintenanceVM_Closed");
            if (ServerMaintenanceVM == null)
                return;
            DebugLogger("MainWindowVM, ServerMaintenanceVM_Closed, 1");
            ServerMaintenanceVM.Closed -= ServerMaintenanceVM_Closed;
            ServerMaintenanceVM = null;
        }

        /// <summary>
        /// Always builds a fresh BeforeLoginViewModel, so any earlier login screen is replaced
        /// rather than reused.
        /// </summary>
        private async Task ShowFirstScreenAsync(ProgramArguments firstLaunchArguments = null, bool clearPassword = false)
        {
            DebugLogger("MainWindowVM, ShowFirstScreenAsync");
            BeforeLoginViewModel beforeLoginViewModel = ShowBeforeLogin();
            await beforeLoginViewModel.ShowFirstScreenAsync(firstLaunchArguments, clearPassword);
        }

        /// <summary>
        /// LoginCompleted is subscribed before MeetingState is assigned, so the new screen cannot
        /// finish a login unobserved.
        /// </summary>
        private BeforeLoginViewModel ShowBeforeLogin()
        {
            BeforeLoginViewModel vm = new BeforeLoginViewModel(repository);
            AddHandlers(vm);
            MeetingState = vm;
            return vm;
        }

        private void ShowGuestLogin()
        {
            BeforeLoginViewModel beforeLoginViewModel = ShowBeforeLogin();
            beforeLoginViewModel.ShowGuestLogin();
        }

        private void ShowFirstScreen(ProgramArguments firstLaunchArguments)
        {
            DebugLogger("MainWindowVM, ShowFirstScreen");
            BeforeLoginViewModel beforeLoginViewModel = ShowBeforeLogin();
            beforeLoginViewModel.ShowFirstScreen(firstLaunchArguments);
        }

        private void AddHandlers(BeforeLoginViewModel vm)
        {
            vm.LoginCompleted += OnLoginCompleted;
        }

        private void RemoveHandlers(BeforeLoginViewModel vm)
        {
            vm.LoginCompleted -= OnLoginCompleted;
        }

        private InternalProxyModel internalProxy = null;

        /// <summary>
        /// Uses the guest profile's language for guests and the user profile's otherwise, and puts
        /// the server name, session id and locale into the UserGuide_link format.
        /// </summary>
        private void OpenUserGuideLink()
        {
            string locale = repository.ProfileModel.IsGuest ? repository.ProfileModel.GuestProfile.Language : repository.ProfileModel.UserProfile.Language;
            Helper.OpenLinksInDefaultBrowser.OpenLink(string.Format(Strings.UserGuide_link, repository.ApiService.ServerName, repository.ApiService.SessionID, locale));
        }

        /// <summary>
        /// Any API error ends the method silently. For a user profile, the returned URL gets the
        /// portal link suffix formatted with the user's language; otherwise the URL is opened as
        /// returned.
        /// </summary>
        private async void OpenSelfManagementPortalURL()
        {
            Guid userID = repository.ProfileModel.IsGuest ? repository.ProfileModel.GuestProfile.ID : repository.ProfileModel.UserProfile.ID;
            AsyncResult<Client.RestApiClient.MetaData.SelfManagementPortalMeta> selfManagementPortalResult = await repository.ApiService.GetSelfManagementPortalURL(userID.ToString());
            if (selfManagementPortalResult.HasError)
            {
                return;
            }
            string url = selfManagementPortalResult.Result.url;
            if (repository.ProfileModel.UserProfile != null)
            {
                url = string.Format(selfManagementPortalResult.Result.url + Strings.SelfManagementPortal_Link, repository.ProfileModel.UserProfile.Language);
            }
            Helper.OpenLinksInDefaultBrowser.OpenLink(url);
        }

        /// <summary>
        /// Returns false when the current screen cancels the logout; otherwise the first screen
        /// opens with the given arguments and it returns true.
        /// </summary>
        private async Task<bool> DoTryLogout(ProgramArguments args)
        {
            if (await TryLogoutAsync())
            {
                await ShowFirstScreenAsync(args);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads ConfigModel directly; OnLoginCompleted raises its change notification along with
        /// the other flags.
        /// </summary>
        public bool IsAdminConsoleLinkEnabled => this.repository.ConfigModel.IsAdminConsoleLinkEnabled;

        private ICommand openAdminConsoleLinkCommand;
        public ICommand OpenAdminConsoleLinkCommand
        {
            get
            {
                return openAdminConsoleLinkCommand ?? (openAdminConsoleLinkCommand = new RelayCommand(p =>
                {
                    OpenAdminConsoleLink();
                }));
            }
        }

        /// <summary>
        /// Continues when the profile is an admin or the configuration enables the link. Error
        /// mapping: InvalidSessionException gives the 401 text, AuthorizationException gives the
        /// 403 text, and anything else gives the 500 text.
        /// </summary>
        private async void OpenAdminConsoleLink()
        {
            if (!repository.ProfileModel.IsAdmin && !repository.ConfigModel.IsAdminConsoleLinkEnabled) { return; }

            AsyncResult<Client.RestApiClient.MetaData.AdminConsoleResponseMeta> result = await this.repository.ApiService.GetAdminConsoleLoginURL();

            if (result.HasError)
            {
                if (result.Exception is InvalidSessionException)
                {
                    await DialogManager.ShowMessageAsync(MelviNor.Client.Desktop.Application.Resources.Strings.Survey_Err_401);
                }
                else if (result.Exception is AuthorizationException)
                {
                    await DialogManager.ShowMessageAsync(MelviNor.Client.Desktop.Application.Resources.Strings.MainMenuTitle_AdminConsoleLink_Err_403);
                }
                else
                {
                    await DialogManager.ShowMessageAsync(MelviNor.Client.Desktop.Application.Resources.Strings.Survey_Err_500);
                }
                return;
            }

            Helper.OpenLinksInDefaultBrowser.OpenLink(result.Result.Url);
        }

        /// <summary>
        /// Handed to Repository as its close-on-update callback. Like OnClosing, but users go
        /// through MainViewModel.TryCloseCurrentScreenOnUpdate, while guests still use their
        /// OnClosing.
        /// </summary>
        private async Task<bool?> TryCloseCurrentScreenOnUpdate()
        {
            Properties.Settings.Default.DisplayedHints = Model.HintManager.Instance.GetDisplayedHintsString();
            App.SaveSettings();
            if (MeetingState == null)
                return null;
            IsMainMenuOpen = false;
            if (MeetingState is MainViewModel)
                return await (MeetingState as MainViewModel).TryCloseCurrentScreenOnUpdate();
            else if (MeetingState is MainGuestViewModel)
                return await (MeetingState as MainGuestViewModel).OnClosing();
            return null;
        }

        public void DebugLogger(string msg)
        {
        }
        /// <summary>
        /// Class-wide log4net logger named after the declaring type, found through reflection.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
