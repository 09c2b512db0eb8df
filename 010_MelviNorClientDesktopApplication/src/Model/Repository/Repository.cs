/*
 * Central app-wide state holder that creates the REST API service and the login, config, profile,
 * user-list, upgrade, link, capture, export-notification and HLS player models, and exposes them
 * together with toolbar preferences and relay events. Logins (normal, OpenID, activation and the
 * guest flows) all end by loading server configuration, and the normal path then loads the
 * profile, culture, tags and player objects in a fixed order. A shared observable list of download
 * and export entries drives the taskbar progress indicator and completion popups. Note exports are
 * queued through a single-slot runner. Toolbar choices are read from and written back to user
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Threading;
using System.Security;
using System.ComponentModel;
using System.Net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

using TOUpgradeModel = MelviNor.Client.Desktop.Application.ViewModel.UpgradeViewModel;
using System.Globalization;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.Desktop.Application.HLSPlayer;
using MelviNor.Utilities.Runner;

namespace MelviNor.Client.Desktop.Application.Model.Repository
{
    /// <summary>
    /// Acts as both a bindable model (through ModelBase property-change support) and the
    /// IRepository facade that views and view models use to reach every sub-model.
    /// </summary>
    internal class Repository : ModelBase, IRepository
    {
        public virtual IAPIService ApiService { get; private set; }

        public LoginModel LoginModel { get; private set; }

        public ConfigModel ConfigModel { get; private set; }

        public ProfileModel ProfileModel { get; private set; }

        public UserListModel UserListModel { get; private set; }

        public WindowStateModel WindowStateModel { get; private set; }

        public virtual LocalConfig LocalConfig { get; private set; }

        public TOUpgradeModel UpgradeModel { get; private set; }

        public LinkModel LinkModel { get; private set; }
        public ScreenCaptureModel ScreenCaptureModel { get; private set; }
        public WebPageCaptureModel WebPageCaptureModel { get; private set; }

        public ExportNotifyMessageViewModel ExportNotifyMessageViewModel { get; private set; }

        public WV2HLSPlayerModel WV2HLSPlayerModel { get; private set; }

        /// <summary>
        /// Event raised when broadcast Input to Client
        /// </summary>
        public event EventHandler<BigPadInputMessage> BigPadInputMessageReceived;

        /// <summary>
        /// Republishes an incoming big-pad input message to this repository's
        /// BigPadInputMessageReceived subscribers, with the repository as sender.
        /// </summary>
        public void NotifyBigPadInputMessageReceived(BigPadInputMessage args)
        {
            EventHandlerHelper.RaiseEvent(this.BigPadInputMessageReceived, this, () => args);
        }

        /// <summary>
        /// Function to get tiled window status on MainWindow
        /// </summary>
        public Func<NavigateArgs> GetFileShowingStatusInMainWindow { get; set; }

        /// <summary>
        /// List of download entries that are taking place ex. exporting or downloading
        /// </summary>
        private readonly ObservableCollection<DownloadEntry> downloadEntries
            = new ObservableCollection<DownloadEntry>();

        /// <summary>
        /// List of download entries that are taking place ex. exporting, downloading, copying
        /// </summary>
        public ObservableCollection<DownloadEntry> DownloadEntries => downloadEntries;

        /// <summary>
        /// Aggregate taskbar indicator; its state and value are rewritten by
        /// ReCalculateTaskbarProgresses whenever the download list or any entry in it changes.
        /// </summary>
        private TaskbarProgress taskbarProgress = new TaskbarProgress();
        public TaskbarProgress TaskbarProgress
        {
            get { return taskbarProgress; }
            set
            {
                SetProperty(ref taskbarProgress, value);
            }
        }

        private MeetingModel meetingModel;
        public MeetingModel MeetingModel
        {
            get { return meetingModel; }
            // IsJoiningMeeting is computed from MeetingModel and has no field of its own, so the
            // setter raises its change notice by hand; otherwise bindings to it would stay stale.
            set
            {
                SetProperty(ref meetingModel, value);
                OnPropertyChanged("IsJoiningMeeting"); 
            }

        }

        public bool IsJoiningMeeting
        {
            get
            {
                return MeetingModel != null;
            }
        }


        private IEnumerable<MeetingMeta> roomsMeetingList;

        public IEnumerable<MeetingMeta> RoomsMeetingList
        {
            get { return roomsMeetingList; }
            set
            {
                SetProperty(ref roomsMeetingList, value);
            }
        }

        /// <summary>
        /// Starts from the saved user setting; the setter writes changes back to Settings.Default
        /// but does not save them to disk itself.
        /// </summary>
        private bool isShowVideoInformation = Properties.Settings.Default.ShowVideoInformation;
        public bool IsShowVideoInformation
        {
            get { return isShowVideoInformation; }
            set
            {
                if (SetProperty(ref isShowVideoInformation, value))
                {
                    Settings.Default.ShowVideoInformation = value;
                }
            }
        }

        public event EventHandler<bool> IsShowToolbarNotification;
        /// <summary>
        /// Starts from the saved setting; a real change raises IsShowToolbarNotification with the
        /// new value, while setting the same value raises nothing.
        /// </summary>
        private bool isShowToolbar = Properties.Settings.Default.ToolbarOnState;
        public bool IsShowToolbar
        {
            get { return isShowToolbar; }
            set
            {
                if (SetProperty(ref isShowToolbar, value))
                {
                    EventHandlerHelper.RaiseEvent(this.IsShowToolbarNotification, this, () => value);
                }
            }
        }

        private ToolbarMode toolbarMode;
           
        public ToolbarMode ToolbarMode
        {
            get { return toolbarMode; }
            // Writes the enum name into the ToolbarMode setting only when SetProperty reports a
            // change; the settings are not saved here, unlike ToolbarDockPosition.
            set
            {
                if (SetProperty(ref toolbarMode, value))
                {
                    Settings.Default.ToolbarMode = toolbarMode.ToString();
                }
            }
        }

        private Dock toolbarDockPosition;

        public Dock ToolbarDockPosition
        {
            get => toolbarDockPosition;
            // On an actual change the enum name is stored and App.SaveSettings is called at once,
            // so the dock position is saved as soon as it changes.
            set
            {
                if (SetProperty(ref toolbarDockPosition, value))
                {
                    Settings.Default.ToolbarDockPosition = toolbarDockPosition.ToString();
                    
                    App.SaveSettings();
                }
            }
        }

        private IEnumerable<Tag> tagsList;

        public IEnumerable<Tag> TagsList
        {
            get => tagsList;
            set
            {
                SetProperty(ref tagsList, value);
            }
        }

        public event EventHandler<ToolbarModeChangeArgs> ToolbarModeNotification;

        /// <summary>
        /// Switch display mode ex. Toolbarmode to Modal mmode, Modal mode to Toolbar, Floating mode to Modal
        /// </summary>
        /// <param name="args">Mode change arguments</param>
        public void NotifyToolbarModeNotification(ToolbarModeChangeArgs args)
        {
            // Raises ToolbarModeNotification for listeners that switch the display mode.
            EventHandlerHelper.RaiseEvent(this.ToolbarModeNotification, this, () => args);
        }

        /// <summary>
        /// Forwards to LinkModel, which owns link notification state; the repository only relays.
        /// </summary>
        public void FireLinkSettingNotificationRequest(object sender, bool hasLink)
        {
            LinkModel.SetLinkNotification(sender, hasLink);
        }

        public void LinkMessageNotification(LinkMessageItem e)
        {
            LinkModel.LinkMessageNotification(e);
        }

        public event EventHandler OnSetLinkRequested;

        /// <summary>
        /// Request Set Link from web session
        /// </summary>
        public void FireSetLinkRequest()
        {
            EventHandlerHelper.RaiseEvent(this.OnSetLinkRequested, this);
        }


        public event EventHandler OnCloseLinkSettingRequested;

        public void FireCloseLinkSettingRequest()
        {
            EventHandlerHelper.RaiseEvent(this.OnCloseLinkSettingRequested, this);
        }

        public event EventHandler OnRemoveLinkRequested;

        public void FirRemoveLinkRequest()
        {
            // Raises OnRemoveLinkRequested; called from LinkModel_ReleaseLinkEvent before the
            // remove-success message is posted.
            EventHandlerHelper.RaiseEvent(this.OnRemoveLinkRequested, this);
        }

        /// <summary>
        /// Close link setting notification
        /// </summary>
        public void CloseLinkSettingNotification()
        {
            // Passes true to LinkModel.CloseLinkSettingNotification; LinkModel's
            // CloseLinkNotificationEvent in turn comes back here as OnCloseLinkSettingRequested.
            LinkModel.CloseLinkSettingNotification(true);
        }

        private void LinkModel_CloseLinkNotificationEvent(object sender, EventArgs e)
        {
            FireCloseLinkSettingRequest();
        }

        private void LinkModel_SetLinkEvent(object sender, EventArgs e)
        {
            FireSetLinkRequest();
        }

        /// <summary>
        /// Order matters: subscribers to OnRemoveLinkRequested run first, and only then is the
        /// RemoveSuccessed message handed to LinkModel.
        /// </summary>
        private void LinkModel_ReleaseLinkEvent(object sender, EventArgs e)
        {
            FirRemoveLinkRequest();
            LinkModel.LinkMessageNotification(LinkMessageItem.RemoveSuccessed);
        }

        /// <summary>
        /// Relogin event : notify when re-login to server is required.
        /// </summary>
        public event EventHandler ReloginEvent;

        /// <summary>
        /// Lets any component signal that the session must log in again; subscribers of
        /// ReloginEvent decide what to do.
        /// </summary>
        public void ReloginEventNotif()
        {
            EventHandlerHelper.RaiseEvent(this.ReloginEvent, this);
        }

        public Repository()
        {
        }

        /// <summary>
        /// With true, builds only LocalConfig, the API service and the core models;
        /// WindowStateModel, capture, link, export and player models stay null, and the upgrade
        /// model gets no proxy-credential or continue callbacks and auto-upgrade off. With false
        /// nothing is created.
        /// </summary>
        public Repository(bool forPerformanceTest = false)
        {
            if (forPerformanceTest)
            {
                LocalConfig = new LocalConfig();
                ApiService = RestApiHelper.NewRestApi(LocalConfig.UserAgent, LocalConfig);
                LoginModel = new LoginModel(ApiService);
                ConfigModel = new ConfigModel(ApiService);
                ProfileModel = new ProfileModel(ApiService);
                UserListModel = new UserListModel(ApiService);
                UpgradeModel = new MelviNor.Client.Desktop.Application.ViewModel.UpgradeViewModel(ApiService, null, false, this, null);
            }
        }

        public Repository(Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials, LocalConfig localConfig, WindowStateModel windowStateModel, 
            Func<Task<bool?>> canContinueUpdate)
        {
            // LocalConfig must be assigned before the API service is created because NewRestApi
            // reads its UserAgent, and the API service must exist before the models that take it.
            this.LocalConfig = localConfig;
            this.WindowStateModel = windowStateModel;
            ApiService = RestApiHelper.NewRestApi(LocalConfig.UserAgent, LocalConfig);
            LoginModel = new LoginModel(ApiService);
            ConfigModel = new ConfigModel(ApiService);
            ProfileModel = new ProfileModel(ApiService);
            UserListModel = new UserListModel(ApiService);
            ScreenCaptureModel = new ScreenCaptureModel(WindowStateModel);
            UpgradeModel = new MelviNor.Client.Desktop.Application.ViewModel.UpgradeViewModel(ApiService, getProxyCredentials, LocalConfig.IsAutoUpgrade, this, canContinueUpdate);
            // Subscribed before any entry can be added, so every entry added later gets its
            // property and completion handlers attached.
            this.downloadEntries.CollectionChanged += downloadEntries_CollectionChanged;

            LinkModel = new LinkModel();
            LinkModel.ReleaseLinkEvent += LinkModel_ReleaseLinkEvent;
            LinkModel.SetLinkEvent += LinkModel_SetLinkEvent;
            LinkModel.CloseLinkNotificationEvent += LinkModel_CloseLinkNotificationEvent;

            WebPageCaptureModel = new WebPageCaptureModel(this);

            this.ExportNotifyMessageViewModel = new ExportNotifyMessageViewModel(this);
            this.WV2HLSPlayerModel = new WV2HLSPlayerModel(ApiService);

            // Registers a fresh lock object with WPF so the bound download list may be changed
            // from non-UI threads without cross-thread binding errors.
            BindingOperations.EnableCollectionSynchronization(this.downloadEntries, new object());

            // A missing or unreadable saved mode falls back to Floating; either way the setter
            // runs and stores the result back into settings.
            if(System.Enum.TryParse<ToolbarMode>(Settings.Default.ToolbarMode, out var tmode))
            {
                this.ToolbarMode = tmode;
            }
            else
            {
                this.ToolbarMode = ToolbarMode.Floating;
            }

            if (Enum.TryParse(Settings.Default.ToolbarDockPosition, out Dock dock))
            {
                App.logger.DebugFormat("< ========= Repository, get dock position in user setting");
                // A saved Left position is not restored and is replaced with Bottom; any other
                // parsed value is kept.
                if (dock == Dock.Left)
                {
                    ToolbarDockPosition = Dock.Bottom; // default value if last position is the left
                }
                else
                {
                    ToolbarDockPosition = dock;
                }
            }
            else
            {
                // Unparseable or empty setting also ends at Bottom; since the field starts at
                // default(Dock), which is Left, assigning Bottom counts as a change and the setter
                // saves settings.
                ToolbarDockPosition = Dock.Bottom;
            }
        }

        /// <summary>
        /// Detaches every handler attached in the full constructor, then disposes owned models and
        /// the export runner before the base dispose runs.
        /// </summary>
        protected override void OnDispose()
        {
            this.downloadEntries.CollectionChanged -= downloadEntries_CollectionChanged;
            LinkModel.ReleaseLinkEvent -= LinkModel_ReleaseLinkEvent;
            LinkModel.SetLinkEvent -= LinkModel_SetLinkEvent;
            LinkModel.CloseLinkNotificationEvent -= LinkModel_CloseLinkNotificationEvent;
            this.ScreenCaptureModel.Dispose();
            this.WebPageCaptureModel.Dispose();
            // Dropping the cached version response also means a later VerifyServer call would
            // query the server again.
            VerifyServerResponse = null; // Free memory

            this.noteExportRequestSlotRunner.Dispose(false);
            this.ExportNotifyMessageViewModel.Dispose();

            base.OnDispose();
        }

        /// <summary>
        /// Keeps per-entry subscriptions in step with the list: Add subscribes new items, Remove
        /// unsubscribes old ones, Replace does both, and Move or Reset change no subscriptions. The
        /// taskbar is recalculated for every action.
        /// </summary>
        private void downloadEntries_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddItems(e.NewItems);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    AddItems(e.NewItems);
                    RemoveItems(e.OldItems);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveItems(e.OldItems);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                default:
                    break;
            }
            ReCalculateTaskbarProgresses();
        }

        /// <summary>
        /// Remove items on coleclion changed
        /// </summary>
        /// <param name="items"></param>
        private void RemoveItems(System.Collections.IList items)
        {
            // Detaches both handlers from each removed entry so a removed entry no longer updates
            // the taskbar or triggers completion popups.
            foreach (var item in items)
            {
                var newItem = item as DownloadEntry;
                newItem.PropertyChanged -= downloadEntry_PropertyChanged;
                newItem.DownloadCompletedNotification -= DownloadEntry_DownloadCompletedNotification;
            }
        }
        /// <summary>
        /// Add items on collection changed
        /// </summary>
        /// <param name="items"></param>
        private void AddItems(System.Collections.IList items)
        {
            // Each added entry reports progress through PropertyChanged and completion through
            // DownloadCompletedNotification; both are wired here.
            foreach (var item in items)
            {
                var newItem = item as DownloadEntry;
                newItem.PropertyChanged += downloadEntry_PropertyChanged;
                newItem.DownloadCompletedNotification += DownloadEntry_DownloadCompletedNotification;
            }
        }

        /// <summary>
        /// Update Toekbar Progress Value
        /// </summary>
        private void downloadEntry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on any entry triggers a full recalculation; failures are logged
            // instead of being thrown back into the entry raising the event.
            try
            {
                ReCalculateTaskbarProgresses();
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to update Taskbar progress bar: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Show export notification popup when export request has completed.
        /// </summary>
        private void DownloadEntry_DownloadCompletedNotification(object sender, EventArgs e)
        {
            // The sender is the finished entry and is handed to the export notification model to
            // show its completion popup.
            ExportNotifyMessageViewModel.ShowComplededNotification(sender as DownloadEntry);
        }

        /// <summary>
        /// Calculate Progress value with Error and Total Progress
        /// </summary>
        private void ReCalculateTaskbarProgresses()
        {
            // Error state takes priority: one failed entry marks the whole taskbar as Error even
            // while others still run, and the value is still computed below.
            if (DownloadEntries.Any(entry => entry.HasError))
            {
                TaskbarProgress.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
            }
            else if (!DownloadEntries.Any(entry => !entry.IsDone))
            {
                // Reached when the list is empty or every entry is done; returning here also
                // avoids dividing by a zero job count.
                TaskbarProgress.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
                return;
            }
            else
            {
                TaskbarProgress.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
            }

            var remainingDownloadEntries = DownloadEntries.Where(entry => !entry.IsDone);

            // Only entries whose status is Downloading contribute progress; unfinished entries in
            // another status count toward the total but add zero.
            var remainingIndependentDownloads = remainingDownloadEntries
                    .Where(entry => entry.DownloadStatus == DownloadStatusType.Downloading);

            var errorDownloadEntryCount = DownloadEntries.Where(entry => entry.HasError).Count();
            // remainingDownloadEntries contain all error DownloadEntry, we calculate it again
            int remainingJobCount = remainingDownloadEntries.Count() + errorDownloadEntryCount;

            double totalJobProgress = remainingIndependentDownloads.Select(entry => entry.Progress).AsParallel().Aggregate(0D, (sum, n) => sum + n);

            // perform 100% for every error's DownloadEntry
            var errorJobProgress = (errorDownloadEntryCount * 100);

            // Progress is treated as a percentage and the result as a fraction. Example with no
            // errors: two unfinished entries, one Downloading at 40 and one not yet downloading,
            // gives 40 / (2 * 100) = 0.2. Each error entry adds 100 to the numerator and 100 to
            // the denominator.
            TaskbarProgress.ProgressValue = (totalJobProgress + errorJobProgress) / (remainingJobCount * 100);
        }

        /// <summary>
        /// Logging in.
        /// </summary>
        public async Task Login(string id, string password, string deviceType, string credentialType)
        {
            // Logs in against the server name currently set on the API service, then runs the
            // shared post-login steps, which do nothing unless login completed and the account is
            // activated.
            await LoginModel.Login(ApiService.ServerName, id, password, deviceType, credentialType);
            await AfterLoggedIn();
        }

        public async Task LoginOpenId(string deviceType, string idToken)
        {
            // Same as Login but with an ID token and the fixed credential type string shown here
            // instead of user id and password.
            await this.LoginModel.LoginOpenId(this.ApiService.ServerName, idToken, deviceType, "OFFICE365");
            await AfterLoggedIn();
        }

        // process activation
        public async Task ProcessActivation()
        {
            // Each call clears the first outstanding activation cause; only when no causes remain
            // is the account marked activated. Example: two causes need two calls before
            // AfterLoggedIn does any work. Expects at least one cause to be present.
            this.LoginModel.LoginStatus = LoginStatusType.LoginComplete;
            LoginModel.ActivationStatus.Causes.RemoveAt(0);
            if (LoginModel.ActivationStatus.Causes.Count == 0)
            {
                LoginModel.ActivationStatus.Activated = true;
            }
            await AfterLoggedIn();
        }

        private async Task AfterLoggedIn()
        {
            // Skips everything while login is incomplete or activation is pending. Server
            // configuration is fetched outside the try, so its failures reach the caller, while
            // later failures are recorded on LoginModel.
            if (LoginModel.LoginStatus == LoginStatusType.LoginComplete && LoginModel.ActivationStatus.Activated)
            {
                await ConfigModel.GetServerConfigurations();
                try
                {
                    // Configuration must load first: the profile load needs the iCalendar flag,
                    // and the tag list below needs both the tag flag and the profile language.
                    await ProfileModel.LoadProfileInfo(ConfigModel.IsEnableICalendarSetting);
                    // The culture change is sent to the UI dispatcher and awaited, so it takes
                    // effect before the settings view and tags are updated.
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new Action(() => App.SetCulture(new CultureInfo(ProfileModel.UserProfile.Language))));

                    SettingView.UpdateVidyoSettinigVisible(
                        ConfigModel.MultimediaConferenceTypes.Contains(ConferenceType.Vidyo),
                        ConfigModel.MultimediaConferenceTypes.Contains(ConferenceType.Voice));
                    App.logger.InfoFormat("AfterLoggedIn Prepare Tag 1");
                    await PrepareTagList();
                    App.logger.InfoFormat("AfterLoggedIn Prepare Tag 2");
                    this.WV2HLSPlayerModel.CreateHLSPlayerObjects();
                }
                catch (Exception e)
                {
                    // Failure after configuration is turned into a LoginError status carrying the
                    // exception, rather than being thrown to the caller.
                    LoginModel.Error = e;
                    LoginModel.LoginStatus = LoginStatusType.LoginError;
                }
            }
        }

        public async Task ReloadProfileModel()
        {
            try
            {
                // Reloads the profile and reapplies its culture; any failure is written to the
                // console and swallowed, so callers see no error.
                await ProfileModel.LoadProfileInfo(ConfigModel.IsEnableICalendarSetting);
                App.SetCulture(new CultureInfo(ProfileModel.UserProfile.Language));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Guest Login.
        /// </summary>
        public async Task<AsyncResult<GuestRequiredStepsList>> GuestLogin(string accessCode)
        {
            // Requests guest login by access code; on failure the exception type is mapped to a
            // localized message, and the first matching type wins.
            AsyncResult<GuestLoginResultMeta> asyncResult = await ApiService.GuestLogin(null, null, accessCode, true, true, null);
            if (asyncResult.HasError)
            {
                string message = "";
                if (asyncResult.Exception is ServerErrorException)
                {
                    message = Desktop.Application.Resources.Strings.CONNECTION_FAILURE;
                }
                else if (asyncResult.Exception is InvalidServerException)
                {
                    message = Desktop.Application.Resources.Strings.INVALID_SERVER_NAME;
                }
                else if (asyncResult.Exception is DeviceLockedException)
                {
                    message = Desktop.Application.Resources.Strings.DeviceManagement_ErrorMessageLockedDevice;
                }
                else if (asyncResult.Exception is LoginException)
                {
                    message = Desktop.Application.Resources.Strings.Guest_Error_InvalidAccessCode;
                }
                else if (asyncResult.Exception is QuotaLimitException)
                {
                    // Only the first quota cause picks the message; an empty cause list or another
                    // cause leaves the message as an empty string.
                    var status = new QuotaLimitResponseStatus(((QuotaLimitException)asyncResult.Exception).Causes);
                    if (status.Causes.Count > 0)
                    {
                        switch (status.Causes[0])
                        {
                            case QuotaLimitCause.TenantDeviceLimitExceeded:
                                message = Desktop.Application.Resources.Strings.DeviceManagement_OnLoginTenantDeviceLimitExceeded;
                                break;
                            case QuotaLimitCause.UserDeviceLimitExceeded:
                                message = Desktop.Application.Resources.Strings.DeviceManagement_OnLoginUserDeviceLimitExceeded;
                                break;
                        }
                    }
                }
                else if (asyncResult.Exception is NoAvaliableMeetingControllerException)
                {
                    message = Desktop.Application.Resources.Strings.NoMeetingControllersAvailable;
                }
                else if (asyncResult.Exception is AuthorizationException)
                {
                    message = Desktop.Application.Resources.Strings.MeetingRoom_FailedToJoin;
                }
                else if (asyncResult.Exception is PreconditionFailedException)
                {
                    // Meeting-ending and invalid-attempt failures return straight away with their
                    // own messages.
                    return new AsyncResult<GuestRequiredStepsList>(asyncResult.Exception, Desktop.Application.Resources.Strings.Guest_Error_MeetingEnding);
                }
                else if (asyncResult.Exception is InvalidLoginAttemptException)
                {
                    return new AsyncResult<GuestRequiredStepsList>(asyncResult.Exception, Desktop.Application.Resources.Strings.Guest_Login_InvalidAttempt);
                }
                else
                {
                    message = Desktop.Application.Resources.Strings.LoginFailed;
                }
                return new AsyncResult<GuestRequiredStepsList>(asyncResult.Exception, message);
            }
            // On success the guest profile and room meeting list are stored before required steps
            // are inspected.
            CreateGuestProfile(asyncResult.Result);

            var guestRequiredSteps = new GuestRequiredStepsList(asyncResult.Result.RequiredSteps.Steps);
            // Configuration is loaded here only when the server asks for no further steps;
            // otherwise GuestEmailValidation or GuestNameUpdate loads it once the steps are done.
            if (guestRequiredSteps.GuestRequiredSteps.Count == 0)
            {
                await ConfigModel.GetServerConfigurations();
            }

            return new AsyncResult<GuestRequiredStepsList>(guestRequiredSteps, false);
        }

        public async Task<AsyncResult<bool>> GuestEmailValidation(string email)
        {
            // Uses the token from the profile created by GuestLogin, so GuestLogin must have
            // succeeded first; on success the guest profile is rebuilt from the new response.
            AsyncResult<GuestLoginResultMeta> asyncResult = await ApiService.GuestEmailValidation(ProfileModel.GuestProfile.Token, email);

            if (asyncResult.HasError)
            {
                string message = "";
                if (asyncResult.Exception is ServerErrorException)
                {
                    message = Desktop.Application.Resources.Strings.CONNECTION_FAILURE;
                }
                else if (asyncResult.Exception is LoginException)
                {
                    message = Desktop.Application.Resources.Strings.Guest_Error_InvalidAccessCode;
                }
                else if (asyncResult.Exception is AuthorizationException)
                {
                    message = Desktop.Application.Resources.Strings.MeetingRoom_FailedToJoin;
                }
                else if (asyncResult.Exception is InvalidLoginAttemptException)
                {
                    return new AsyncResult<bool>(asyncResult.Exception, Desktop.Application.Resources.Strings.Guest_Login_InvalidAttempt);
                }
                else
                {
                    message = Desktop.Application.Resources.Strings.LoginFailed;
                }
                return new AsyncResult<bool>(asyncResult.Exception, message);
            }
            CreateGuestProfile(asyncResult.Result);   
            await ConfigModel.GetServerConfigurations();
            return new AsyncResult<bool>(true, false);
        }

        public async Task<bool> GuestNameUpdate(string guestName, bool isRequiredStepsInputGuestNameOnly = false)
        {
            try
            {
                // Needs an existing guest profile for its ids. Returns false on an API error or
                // any exception (after logging it), true otherwise.
                var response = await ApiService.UpdateGuestName(ProfileModel.GuestProfile.GuestId.ToString(), ProfileModel.GuestProfile.MeetingId.ToString(), guestName);
                if (response.HasError)
                {
                    return false;
                }
                // Set by callers when entering the name was the only required step, in which case
                // server configuration must be loaded here.
                if (isRequiredStepsInputGuestNameOnly)
                {
                    await ConfigModel.GetServerConfigurations();
                }
            }
            catch (Exception e)
            {
                App.logger.ErrorFormat(e.Message);
                if (e.InnerException != null)
                {
                    App.logger.ErrorFormat(e.InnerException.ToString());
                }
                App.logger.ErrorFormat(e.StackTrace);
                return false;
            }
            return true;
        }

        public async Task<AsyncResult<IEnumerable<MeetingMeta>>> ReserveMeetingInMeetingRoom()
        {
            // Reserves using the guest profile's room id; the result is passed back unchanged.
            return await ApiService.ReserveMeetingInMeetingRoom(ProfileModel.GuestProfile.RoomId.ToString(), false);
        }

        /// <summary>
        /// Create GuestProfile with meta.
        /// </summary>

        private GuestProfile CreateGuestProfile(GuestLoginResultMeta meta)
        {
            // Language comes from the current UI resource culture, not from the server response.
            var profile = new GuestProfile
            {
                GuestId = meta.GuestId,
                SessionId = meta.SessionId,
                MeetingId = meta.MeetingId,
                MeetingServerName = meta.MeetingServerName,
                MeetingServerPort = meta.MeetingServerPort,
                EncryptionKey = meta.EncryptionKey,
                Language = Desktop.Application.Resources.Strings.Culture.Name,
                IsMeetingRoom = meta.IsMeetingRoom,
                Token = meta.Token,
                RoomId = meta.RoomId,
            };
            // A response with a room id but no meeting id is treated as a meeting room even if the
            // flag says otherwise. Example: MeetingId "" and RoomId "r1" gives IsMeetingRoom true.
            if (String.IsNullOrEmpty(meta.MeetingId) && !String.IsNullOrEmpty(meta.RoomId))
            {
                profile.IsMeetingRoom = true;
            }

            RoomsMeetingList = meta.MeetingList;

            ProfileModel.GuestProfile = profile;
            return profile;
        }

        /// <summary>
        /// Changes only server, port and proxy on the current guest profile; the encryption key is
        /// kept, unlike the overload taking controller meta.
        /// </summary>
        public void UpdateGuestDetail(string serverName, string port, string proxyURL)
        {
            ProfileModel.GuestProfile.MeetingServerName = serverName;
            ProfileModel.GuestProfile.MeetingServerPort = port;
            ProfileModel.GuestProfile.ProxyURLMC = proxyURL;
        }

        public void UpdateGuestDetail(MelviNor.Client.RestApiClient.MetaData.MeetingControllerMeta meta)
        {
            ProfileModel.GuestProfile.MeetingServerName = meta.Host;
            ProfileModel.GuestProfile.MeetingServerPort = meta.Port;
            ProfileModel.GuestProfile.EncryptionKey = meta.EncryptionKey;
            ProfileModel.GuestProfile.ProxyURLMC = meta.ProxyUrl;
        }

        public void UpdateGuestMeetingId(string meetingId)
        {
            // Needs a guest profile to exist; only the meeting id is replaced.
            ProfileModel.GuestProfile.MeetingId = meetingId;
        }

        /// <summary>
        /// Create GuestProfile with meta.
        /// </summary>

        private GuestProfile CreateGuestProfileForMeetingKey(MeetingKeyGuestResponseMeta meta)
        {
            // Fills only ids, session and language; server name, port, key and room are left unset
            // on this profile.
            var profile = new GuestProfile
            {
                GuestId = meta.GuestId,
                SessionId = meta.SessionId,
                MeetingId = meta.MeetingId,
                Language = Desktop.Application.Resources.Strings.Culture.Name
            };

            ProfileModel.GuestProfile = profile;
            return profile;
        }

        public async Task<AsyncResult<MeetingKeyGuestResponseMeta>> GuestJoinWithMeetingKey(MeetingKeyGuestMeta guestMeta)
        {
            AsyncResult<MeetingKeyGuestResponseMeta> response = await ApiService.AddGuestsToMeetingByKey(guestMeta);
            if (response.HasError)
            {
                // Defaults to the generic login-failed text; only server errors and bad requests
                // get specific messages.
                string message = Desktop.Application.Resources.Strings.LoginFailed;

                if (response.Exception is ServerErrorException)
                {
                    message = Desktop.Application.Resources.Strings.CONNECTION_FAILURE;
                }
                else if (response.Exception is BadRequestException)
                {
                    message = Desktop.Application.Resources.Strings.Login_MeetingKey_Guest_Error400;
                }

                return new AsyncResult<MeetingKeyGuestResponseMeta>(response.Exception, message);
            }
            // On success the profile is stored and configuration loaded, and the original response
            // is returned so callers keep the full meta.
            CreateGuestProfileForMeetingKey(response.Result);
            await ConfigModel.GetServerConfigurations();
            return response;
        }

        /// <summary>
        /// Is server verified before do any actions
        /// </summary>
        private static bool verifyServer;

        /// <summary>
        /// Backed by a static field, so the value is shared by every Repository instance.
        /// </summary>
        public bool VerifyServerConnection
        {
            get { return verifyServer; }
            set { verifyServer = value; }
        }

        /// <summary>
        /// Asyncronous verification of server
        /// </summary>
        /// <returns>Task </returns>
        /// <exception cref="RestApiException">if server name is not available</exception>
        public async Task<string> VerifyServer()
        {
            // if we already retrieve the version info return the cache data.
            if (VerifyServerResponse != null && !VerifyServerResponse.HasError)
                return ApiService.ServerName;

            try
            {
                // The flag is set true as soon as a response arrives and reset to false if that
                // response carries an error, which is then thrown.
                VerifyServerResponse = await ApiService.GetVersion();
                VerifyServerConnection = true;

                if (VerifyServerResponse.HasError)
                {
                    VerifyServerConnection = false;
                    throw VerifyServerResponse.Exception;
                }
            }
            catch (Exception)
            {
                // Exceptions from the request and the rethrown response error both clear the flag
                // and propagate; an error response is stored but not treated as cached, so the
                // next call retries.
                VerifyServerConnection = false;
                throw;
            }

            return ApiService.ServerName;
        }

        /// <summary>
        /// Cached version result; a successful one short-circuits later VerifyServer calls until it
        /// is cleared.
        /// </summary>
        public AsyncResult<VersionMeta> VerifyServerResponse;

        /// <summary>
        /// Static, so it remembers the last server name set through any instance.
        /// </summary>
        private static string oldServerName;

        public void SetServer(string serverName)
        {
            ApiService.ServerName = serverName;
            // Upgrade notifications are reinitialized only when the name changes. Example:
            // SetServer("a") twice reinitializes once, then SetServer("b") reinitializes again.
            if(oldServerName != serverName)
            {
                oldServerName = serverName;
                UpgradeModel.UpdateNotificationInitialize();
            }
        }

        public async Task PrepareTagList()
        {
            // With tags disabled TagsList is left as it was, which may still be null.
            if (!ConfigModel.IsEnableTag)
            {
                return;
            }
            TagsList = await GetTagList(ProfileModel.UserProfile.Language);
        }

        private async Task<IEnumerable<Tag>> GetTagList(string language)
        {
            var resultMetas = await ApiService.GetTagList(language);
            var tags = new List<Tag>();
            // An API error yields an empty list instead of an exception, so callers always get a
            // collection.
            if (resultMetas.HasError == false)
            {
                foreach (var meta in resultMetas.Result)
                {
                    tags.Add(Tag.FromMeta(meta));
                }
            }

            return tags;
        }

        public string GetTagNameValue(Guid tagId)
        {
            // Returns null when tags are disabled, an empty string when the id is not in TagsList,
            // and the tag name otherwise; needs TagsList to have been loaded.
            if (!ConfigModel.IsEnableTag)
            {
                return null;
            }

            var tag = TagsList.FirstOrDefault(t => t.TagId == tagId);
            var tagName = string.Empty;
            if (tag != null)
            {
                tagName = tag.TagName;
            }
            return tagName;
        }

        /// <summary>
        /// One slot, so note export requests are run one after another.
        /// </summary>
        private const int MAX_NOTE_EXPORT_REQUEST_NUM = 1;
        private readonly SlotRunner noteExportRequestSlotRunner = new SlotRunner(MAX_NOTE_EXPORT_REQUEST_NUM);

        /// <summary>
        /// Get downloadEntry (exportEntry) - check exists export request
        /// </summary>
        /// <param name="fileGuid">PDF file's Id</param>
        /// <param name="noteIDList">Selected notes</param>
        /// <returns></returns>
        public bool IsNoteRequestDuplicate(Guid fileGuid, List<Guid> noteIDList)
        {
            // Looks only at export entries for the same file that are still in progress; completed
            // or failed exports never count as duplicates.
            IEnumerable<ExportEntry> exportFiles = DownloadEntries
                .Where(
                    downloadEntry => downloadEntry is ExportEntry &&
                    (downloadEntry as ExportEntry).FileGuid.Equals(fileGuid))
                .Select(d => d as ExportEntry)
                .Where(exportFile =>
                    !exportFile.ExportStatus.Equals(ExportStatusType.ExportCompleted) &&
                    !exportFile.ExportStatus.Equals(ExportStatusType.Error));

            // Check exists duplicate export request
            if (exportFiles == null) return false;
            if (exportFiles.Count() == 0) return false;
            // The request is a duplicate if any in-progress export of this file has the same note
            // set.
            foreach (var exportFile in exportFiles)
            {
                if (IsNoteIDRequestDuplicate(exportFile.Notes.Select(n => n.NoteId), noteIDList))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check exists duplicate note export request list 
        /// </summary>
        /// <param name="exportNoteIDs">Export notes request</param>
        /// <param name="toExportNoteIDs">Selected notes</param>
        /// <returns></returns>
        public bool IsNoteIDRequestDuplicate(IEnumerable<Guid> exportNoteIDs, IEnumerable<Guid> toExportNoteIDs)
        {
            // Check duplicate export request note count
            if (exportNoteIDs.Intersect(toExportNoteIDs).Count() == toExportNoteIDs.Count())
            {
                // Check export note request count.
                if (exportNoteIDs.Count() == toExportNoteIDs.Count())
                    return true;
            }
            // True only when both lists hold the same notes regardless of order. Example: existing
            // {A,B} and selected {B,A} match; existing {A,B,C} and selected {A,B} share both
            // selected notes but differ in count, so they do not.
            return false;
        }

        public void AddNoteExportInDownloadEntries(ExportEntry exportEntryItem, string meetingId = null, string roomId = null, Action exportingDone = null)
        {
            try
            {
                // The entry is listed first so it appears in the UI and taskbar progress even
                // while it waits for its turn.
                AddDownloadEntry(exportEntryItem);

                // The queued work blocks on the event until RequestExport calls back, so the slot
                // stays busy for the whole export. The caller's callback runs after the event is
                // set. The surrounding try only covers adding and queuing, not the later export.
                this.noteExportRequestSlotRunner.Enqueue(() =>
                {
                    AutoResetEvent waitNoteExportRequestObject = new AutoResetEvent(false);
                    exportEntryItem.RequestExport(this.ApiService, meetingId, roomId, () =>
                    {
                        waitNoteExportRequestObject.Set();
                        if (exportingDone != null)
                        {
                            exportingDone();
                        }
                    });

                    waitNoteExportRequestObject.WaitOne();
                });
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to export note. {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }

        public void AddDownloadEntry(DownloadEntry downloadEntry)
        {
            // Adding raises CollectionChanged, which attaches the entry's handlers and
            // recalculates the taskbar before the entry is registered for notifications.
            downloadEntries.Add(downloadEntry);
            this.ExportNotifyMessageViewModel.AddItemForNotification(downloadEntry);
        }

        public void ShowExportNotification()
        {
            // Passes null rather than a specific entry.
            this.ExportNotifyMessageViewModel.ShowExportNotification(null);
        }
    }
}
