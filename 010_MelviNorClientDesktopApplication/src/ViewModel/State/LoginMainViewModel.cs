/*
 * Drives the desktop login screen. At construction it reads the saved user name, the
 * save-credential flag and the stored password from application settings, then either queues a
 * one-time automatic login or runs an upgrade check. The ID/password, smart-card and OpenID paths
 * share one pattern: set IsExecuting, clear the repository's verify response, run
 * CheckUpgradeAsync, and call the repository only when no error occurred and no upgrade is
 * pending. A successful login raises Closed, and failures are turned into error dialogs. OnActive
 * and OnDeactive subscribe and unsubscribe smart-card events, while meeting-key arguments from
 * another tenant hide the normal form and stop settings from being saved.
 */
using MelviNor.Client.Desktop.Application.Properties;
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using log4net;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Window;
using SharpCardReader;
using MelviNor.Client.SharpCardReader;

namespace MelviNor.Client.Desktop.Application.ViewModel.State {
    /// <summary>
    /// LoginMainViewModel
    /// </summary>
    internal class LoginMainViewModel : BaseMainViewModel {

        #region Field
        /// <summary>
        /// Created in the constructor but started only by OnActive, and only when the local config
        /// enables smart-card login.
        /// </summary>
        private SmartCardManager samrtCardManager;
        /// <summary>
        /// Set only when the constructor receives meeting-key arguments. If it is non-null and
        /// SameTenantWithSaveCredentials is false, SaveServerName and SaveUserSettings return
        /// without writing anything.
        /// </summary>
        private MeetingKeyLoginArgs MeetingKeyLoginArgs;

        /// <summary>
        /// Static, so it is shared by every instance in the process. Only the first TryAutoLogin
        /// call ever sees true, and any later instance goes straight to the upgrade check in
        /// Initialize.
        /// </summary>
        private static Boolean isFirstLogin = true;
        // Settings
        private const String IS_SAVE_CREDENTIAL_PROPERTY_NAME = "IsSaveCredential";

        // fields
        private Boolean isSaveCredential;

        // Util instance
        private readonly PasswordSaver passwordSaver;

        // Credential
        internal const String PASSWORD_PROPERTY_NAME = "S0";
        /// <summary>
        /// Settings key handed to PasswordSaver together with the other two credential keys.
        /// </summary>
        internal const String BASEKEY_PROPERTY_NAME = "S1";
        /// <summary>
        /// Third settings key passed to PasswordSaver; the three keys are used as a group by that
        /// helper.
        /// </summary>
        internal const String IV_PROPERTY_NAME = "S2";

        // Settings
        private readonly ApplicationSettingsBase settings;
        /// <summary>
        /// Settings key for the remembered user name, read and written only through
        /// UserNameSetting.
        /// </summary>
        private const String USER_NAME_PROPERTY_NAME = "UserName";

        /// <summary>
        /// Visible by default. The constructor collapses it when meeting-key arguments come from a
        /// different tenant, and shows MeetingKeyLoginVisibility instead.
        /// </summary>
        private Visibility _loginVisibility = Visibility.Visible;

        private String id;
        private String password;

        /// <summary>
        /// Created lazily in LoginCommand so that bindings always receive the same instance.
        /// </summary>
        private ICommand loginCommand;

        /// <summary>
        /// Set to true once LoginOpenId has a connect URL, so the embedded browser page is shown;
        /// set back to false on cancel and after a token login.
        /// </summary>
        private Boolean _browserVisibility;
        private Boolean enableOpenIdOffice365;

        /// <summary>
        /// Holds the JsHostObject whose two callbacks receive either an ID token or a failure
        /// reason from the browser page.
        /// </summary>
        private Object openIdScriptObject;
        private String openIdConnectUrl;

        private ICommand cancelOpenIdCommand;

        private ICommand loginOpenIdCommand;

        /// <summary>
        /// True while LoginByIdToken runs and on its failure path until the cancel step; exposed
        /// for binding.
        /// </summary>
        private Boolean isExecutingOpenId;

        /// <summary>
        /// 실행 중인지 여부
        /// </summary>
        private Boolean isExecuting;

        /// <summary>
        /// These command fields are created lazily by their property getters and then reused.
        /// </summary>
        private RelayCommand _GotoChooseTenantCommand;
        private RelayCommand _ForgotPasswordCommand;
        private RelayCommand _GotoGuestLoginCommand;

        private RelayCommand _ShowUserTypeSelectionCommand;
        #endregion
        #region Repository

        /// <summary>
        /// Shared source for the API service, login, config and upgrade models used by every login
        /// path.
        /// </summary>
        private readonly Repository repository;
        #endregion
        /// <summary>
        /// The order of steps matters. Meeting-key state is set first because it can end
        /// construction early; ID and password must be set before Initialize, which checks them for
        /// auto login.
        /// </summary>
        public LoginMainViewModel(Repository repository, String userName = null, Boolean clearPassword = false,
        MeetingKeyLoginArgs meetingKeyLoginArgs = null) : base(false) {
            this.repository = repository;
            // Lets a relogin raised by the API service refresh the profile through
            // ApiService_ReloginEvent.
            this.repository.ApiService.ReloginEvent += this.ApiService_ReloginEvent;

            samrtCardManager = new SmartCardManager();

            // Credentials 세팅값 불러오기
            settings = Client.Desktop.Application.Properties.Settings.Default;

            //MeetingKey Login
            if (meetingKeyLoginArgs != null) {
                MeetingKeyLoginArgs = meetingKeyLoginArgs;
                // Together with IsJoinMeetingKey, this hides the guest-login option through
                // DisplayGuestLogin.
                IsFromUserTypeSelection = meetingKeyLoginArgs.FromUserTypeSelection;

                IsJoinMeetingKey = true;

                // For another tenant the saved credentials do not apply. The constructor returns
                // before passwordSaver, ID, Password and IsSaveCredential are set and before
                // Initialize runs, so there is no auto login and no upgrade check.
                if (!meetingKeyLoginArgs.SameTenantWithSaveCredentials) {
                    LoginVisibility = Visibility.Collapsed;
                    MeetingKeyLoginVisibility = Visibility.Visible;
                    return;
                }
            }

            // Copied from the local config when the constructor does not return early.
            savePassword = repository.LocalConfig.CanSaveUsernamePassword;
            passwordSaver = new PasswordSaver(settings, PASSWORD_PROPERTY_NAME, BASEKEY_PROPERTY_NAME, IV_PROPERTY_NAME);

            // An explicit user name takes priority. For example, null or "" falls back to the
            // stored UserNameSetting, while "bob" is used as given.
            if (String.IsNullOrEmpty(userName)) {
                ID = this.UserNameSetting;
            } else {
                ID = userName;
            }

            // Clearing turns off the save flag and wipes the saved password. SaveUserSettings then
            // persists that state, which also writes an empty user name.
            if (clearPassword) {
                // 암호 저장 설정을 비운다
                IsSaveCredential = false;
                passwordSaver.Clear();
                Password = passwordSaver.Load();

                SaveUserSettings();
            } else {
                // The saved flag is restored and the stored password is loaded whatever the flag
                // says; TryAutoLogin only acts when the flag is true.
                IsSaveCredential = this.IsSaveCredentialSetting;

                Password = passwordSaver.Load();
            }

            // Runs last because TryAutoLogin reads IsSaveCredential, ID and Password, which are
            // set above.
            this.Initialize();
        }

        /// <summary>
        /// Moves the work onto the view model's dispatcher. The profile is reloaded before
        /// listeners are notified, so they see the refreshed profile.
        /// </summary>
        private void ApiService_ReloginEvent(object sender, EventArgs e) {
            this.GetDispatcher().BeginInvoke(new Action(async () => {
                await this.repository.ReloadProfileModel();
                this.repository.ReloginEventNotif();
            }));
        }

        /// <summary>
        /// When auto login starts, Login performs its own upgrade check; otherwise the check runs
        /// here once. Any exception at this point is swallowed, so no dialog appears at startup.
        /// </summary>
        private async void Initialize() {
            if (!this.TryAutoLogin()) {
                try {
                    await this.CheckUpgradeAsync();
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Called by CancelOpenIdCommand. Because the properties raise change notifications, the
        /// bound fields and the busy state clear on screen.
        /// </summary>
        public void Reset() {
            this.IsExecuting = false;
            this.Password = null;
            this.ID = null;
        }

        /// <summary>
        /// Casts the raw settings value, so the settings must define this key as a Boolean.
        /// </summary>
        private Boolean IsSaveCredentialSetting {
            get {
                return (Boolean)settings[IS_SAVE_CREDENTIAL_PROPERTY_NAME];
            }
            set {
                settings[IS_SAVE_CREDENTIAL_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// Notifies using the settings-key constant, which matches this property's name. Setting it
        /// does not persist anything; SaveUserSettings copies it into IsSaveCredentialSetting.
        /// </summary>
        public Boolean IsSaveCredential {
            get {
                return isSaveCredential;
            }
            set {
                isSaveCredential = value;
                OnPropertyChanged(IS_SAVE_CREDENTIAL_PROPERTY_NAME);
            }
        }

        public Boolean savePassword { get; set; }

        private String UserNameSetting {
            get {
                return (String)settings[USER_NAME_PROPERTY_NAME];
            }
            set {
                settings[USER_NAME_PROPERTY_NAME] = value;
            }
        }

        #region ViewModel Properties

        public Visibility LoginVisibility {
            get {
                return this._loginVisibility;
            }
            set {
                this._loginVisibility = value;
                base.OnPropertyChanged("LoginVisibility");
            }
        }

        public String ID {
            get { return id; }
            set {
                id = value;
                OnPropertyChanged("ID");
            }
        }

        public String Password {
            get { return password; }
            set {
                password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Calls Login with the current ID and Password and discards the returned Task. CanExecute
        /// comes from CanLogin, so the command is disabled while a login is running or a field is
        /// empty.
        /// </summary>
        public ICommand LoginCommand {
            get {
                if (loginCommand == null) {
                    loginCommand = new RelayCommand((p) => Login(ID, Password),
                        p => CanLogin);
                }

                return loginCommand;
            }
        }

        public Boolean BrowserVisibility {
            get {
                return _browserVisibility;
            }
            set {
                _browserVisibility = value;
                base.OnPropertyChanged("BrowserVisibility");
            }
        }

        public Boolean EnableOpenIdOffice365 {
            get { return enableOpenIdOffice365; }
            set {
                enableOpenIdOffice365 = value; OnPropertyChanged("EnableOpenIdOffice365");
            }
        }

        public Object OpenIdScriptObject {
            get { return openIdScriptObject; }
            set {
                openIdScriptObject = value;
                base.OnPropertyChanged("OpenIdScriptObject");
            }
        }

        public String OpenIdConnectUrl {
            get { return openIdConnectUrl; }
            set {
                openIdConnectUrl = value;
                base.OnPropertyChanged("OpenIdConnectUrl");
            }
        }

        public ICommand CancelOpenIdCommand {
            get {
                if (cancelOpenIdCommand == null) {
                    cancelOpenIdCommand = new RelayCommand((p) => {
                        // Resets only when login has not completed, so a cancel that arrives after
                        // success does not wipe the fields. The same command is also called from
                        // the script failure callback and from a failed token login.
                        if (repository.LoginModel.LoginStatus != LoginStatusType.LoginComplete) {
                            BrowserVisibility = false;
                            OpenIdConnectUrl = null;

                            Reset();
                        }
                    });
                }

                return cancelOpenIdCommand;
            }
        }

        public ICommand LoginOpenIdCommand {
            get {
                if (loginOpenIdCommand == null) {
                    // Always executable, unlike LoginCommand; LoginOpenId sets IsExecuting itself.
                    loginOpenIdCommand = new RelayCommand((p) => LoginOpenId(),
                        p => true);
                }

                return loginOpenIdCommand;
            }
        }

        public Boolean IsExecutingOpenId {
            get {
                return isExecutingOpenId;
            }
            private set {
                isExecutingOpenId = value;
                OnPropertyChanged("IsExecutingOpenId");
            }
        }

        /// <summary>
        /// Gates the CanExecute of login, choose-tenant, forgot-password and guest-login commands.
        /// </summary>
        public Boolean IsExecuting {
            get {
                return isExecuting;
            }
            private set {
                isExecuting = value;
                OnPropertyChanged("IsExecuting");
            }
        }

        public ICommand GotoChooseTenantCommand {
            get {
                if (_GotoChooseTenantCommand == null) {
                    _GotoChooseTenantCommand = new RelayCommand(p => {
                        ChooseTenantClicked.RaiseEvent(this);
                    },
                    p => MeetingKeyLoginArgs == null && string.IsNullOrEmpty(repository.LocalConfig.ServerName)
                        && !IsExecuting);
                }
                return _GotoChooseTenantCommand;
            }
        }

        public event System.EventHandler ChooseTenantClicked;

        public ICommand ForgotPasswordCommand {
            get {
                if (_ForgotPasswordCommand == null) {
                    _ForgotPasswordCommand = new RelayCommand(p => {
                        ForgotPasswordClicked.RaiseEvent(this);
                    }, p => !IsExecuting);
                }
                return _ForgotPasswordCommand;
            }
        }

        public event System.EventHandler ForgotPasswordClicked;

        public ICommand GotoGuestLoginCommand {
            get {
                if (_GotoGuestLoginCommand == null) {
                    _GotoGuestLoginCommand = new RelayCommand(p => {
                        GotoGuestLoginClicked.RaiseEvent(this);
                    }, p => !IsExecuting);
                }
                return _GotoGuestLoginCommand;
            }
        }

        public event System.EventHandler GotoGuestLoginClicked;

        private RelayCommand loginMainUnloadedCommand;
        public ICommand LoginMainUnloadedCommand {
            get {
                // Unloading clears IsExecuting. A successful Login returns before it resets the
                // flag, so this is what re-enables the commands for a later instance of the view.
                return loginMainUnloadedCommand ?? (loginMainUnloadedCommand = new RelayCommand((p) => {
                    IsExecuting = false;
                }));
            }
        }
        public Boolean IsJoinMeetingKey { get; private set; }

        public Boolean DisplayGuestLogin {
            get {
                // Guest login is offered only on the ordinary screen, not during a meeting-key
                // join or when arriving from user-type selection.
                return IsJoinMeetingKey == false && this.IsFromUserTypeSelection == false;
            }
        }

        public Boolean IsFromUserTypeSelection { get; private set; }

        public event System.EventHandler ShowUserTypeSelectionClicked;
        public ICommand ShowUserTypeSelectionCommand {
            get => this._ShowUserTypeSelectionCommand ??
                   (this._ShowUserTypeSelectionCommand = new RelayCommand(p => ShowUserTypeSelectionClicked.RaiseEvent(this)));
        }
        public void DoProcessActivation() {
            // Queued on the application dispatcher; ProcessActivation raises Closed once the
            // repository finishes.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () => await ProcessActivation()));
        }

        private void DoAutoLogin() {
            // Queued with BeginInvoke rather than called directly, so the login starts after the
            // current dispatcher work, such as construction, has finished.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () => await this.Login(ID, Password)));
        }

        public String ServerName => repository.ApiService.ServerName;

        public LocalConfig LocalConfig => repository.LocalConfig;


        #endregion
        /// <summary>
        /// Closed 이벤트
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// For example, ID "a" with Password "" gives false, and so does any input while
        /// IsExecuting is true.
        /// </summary>
        private Boolean CanLogin {
            get {
                if (IsExecuting == true) { return false; }

                if (String.IsNullOrEmpty(ID)) { return false; }

                if (String.IsNullOrEmpty(Password)) { return false; }

                return true;
            }
        }

        /// <summary>
        /// Subscribes before starting the card manager, so the first card read is handled. Public
        /// server configurations are fetched again on every activation to refresh the
        /// delegate-login button.
        /// </summary>
        public async void OnActive() {
            if (repository.LocalConfig.EnableSmartCardLogIn) {
                samrtCardManager.CardInfoUpdated += this.samrtCardManager_CardInfoUpdated;
                samrtCardManager.StartCardManager();
            }

            await this.updateOffice365Button();
        }

        private async Task updateOffice365Button() {
            await repository.ConfigModel.GetPublicServerConfigurations();
            // True when any configured delegate service equals this exact literal, since ==
            // compares strings case-sensitively.
            this.EnableOpenIdOffice365 = repository.ConfigModel.AuthorizationDelegateServices.Any((s) => s == "office365");
        }

        /// <summary>
        /// Mirrors OnActive using the same config check, so the subscription stays balanced as long
        /// as EnableSmartCardLogIn does not change between the two calls.
        /// </summary>
        public void OnDeactive() {
            if (repository.LocalConfig.EnableSmartCardLogIn) {
                samrtCardManager.CardInfoUpdated -= this.samrtCardManager_CardInfoUpdated;
                samrtCardManager.StopCardManager();
            }

            this.ClearVerifyResponse();
        }


        /// <summary>
        /// Does nothing when there is no current Application. The card's ID and publish count form
        /// the password, for example ID "A1" with count 3 gives "A1:3". The device type is the user
        /// agent and the credential type is "ICCard".
        /// </summary>
        private void samrtCardManager_CardInfoUpdated(object sender, CardInfo e) {
            System.Windows.Application app = System.Windows.Application.Current;
            if (app == null)
                return;

            app.Dispatcher.BeginInvoke(new Action(async () => {
                string tryPassword = string.Format("{0}:{1}", e.ID, e.PublishCount);
                await this.Login(e.ID, tryPassword, repository.LocalConfig.UserAgent, "ICCard");
            }));
        }

        /// <summary>
        /// Shared by the login commands, auto login and smart-card reads; deviceType and
        /// credentialType stay null for the ordinary form.
        /// </summary>
        private async Task Login(String id, String password, String deviceType = null, string credentialType = null) {
            App.logger.InfoFormat("Login Process 1");
            /// 실행 중 상태로 변경
            this.IsExecuting = true;

            Boolean isUpgrade = false;
            // Any exception from clearing or from the upgrade check is captured here and shown
            // later as a dialog, rather than escaping the async method.
            Exception error = null;
            try {
                /// 인증 응답 정보 삭제
                this.ClearVerifyResponse();

                App.logger.InfoFormat("Login Process 2");
                isUpgrade = await this.CheckUpgradeAsync();
                App.logger.InfoFormat("Login Process 3");
            } catch (Exception ex) {
                error = ex;
            }

            // Exactly one branch runs: show the error, stop silently for a pending upgrade, or
            // perform the repository login.
            if (error != null) {
                await this.DisplayErrorDialog(error);
            } else if (isUpgrade) {
                /// 업그레이드인 경우 팝업을 띄우지 않고 리턴한다.
            } else {
                /// 로그인
                App.logger.InfoFormat("Login Process 4");
                await repository.Login(id, password, deviceType, credentialType);

                App.logger.InfoFormat("Login Process 5");
                // Runs after every repository login attempt, failed ones included, so the
                // remembered ID and password follow the checkbox even when login fails.
                SaveUserSettings();

                if (repository.LoginModel.LoginStatus == LoginStatusType.LoginComplete) {
                    App.logger.InfoFormat("Login Process 6");
                    // The server name is saved only after a completed login.
                    SaveServerName();

                    App.logger.InfoFormat("Login Process 7");
                    Closed.RaiseEvent(this);
                    App.logger.InfoFormat("Login Process 8");
                    // Returns with IsExecuting still true, which keeps the commands disabled until
                    // LoginMainUnloadedCommand resets it.
                    return;
                } else {
                    // The repository's stored error decides the dialog text through
                    // DisplayErrorDialog.
                    await this.DisplayErrorDialog(repository.LoginModel.Error);
                }
            }

            /// Complete or Fail then, Execution done
            this.IsExecuting = false;
        }

        /// <summary>
        /// Login OpenID
        /// </summary>
        private async Task LoginOpenId(string deviceType = null) {
            /// 실행 중 상태로 변경
            this.IsExecuting = true;

            // Same guard sequence as Login, but success only opens the browser page instead of
            // logging in.
            Boolean isUpgrade = false;
            Exception error = null;
            try {
                /// 인증 응답 정보 삭제
                this.ClearVerifyResponse();

                isUpgrade = await this.CheckUpgradeAsync();
            } catch (Exception ex) {
                error = ex;
            }

            if (error != null) {
                await this.DisplayErrorDialog(error);
            } else if (isUpgrade) {
                /// 업그레이드인 경우 팝업을 띄우지 않고 리턴한다.
            } else {
                /// SSO 로그인 URL 획득

                String connectUrl = await repository.LoginModel.GetLoginUrl(repository.ApiService.ServerName);
                // An empty or null URL is treated as failure and the login model's error is
                // reported.
                if (String.IsNullOrEmpty(connectUrl)) {
                    await this.DisplayErrorDialog(repository.LoginModel.Error);
                } else {
                    // On success the token callback logs in, then hides the browser. On failure
                    // the callback cancels through CancelOpenIdCommand and shows the
                    // certification-failed message.
                    this.OpenIdScriptObject = new JsHostObject(async (idToken) => {
                        await LoginByIdToken(deviceType, idToken);

                        BrowserVisibility = false;
                        IsExecutingOpenId = false;
                    }, async (reason) => {
                        this.CancelOpenIdCommand.Execute(null);
                        await TOErrorDialog.ShowError(Title, Strings.CertificationFailed);
                    });
                    OpenIdConnectUrl = connectUrl;

                    // IsExecuting is cleared right after the browser appears, so the buttons are
                    // enabled again while the user is on the page; IsExecutingOpenId tracks the
                    // later token login.
                    BrowserVisibility = true;
                }
            }

            /// Complete or Fail then, Execution done
            IsExecuting = false;
        }

        /// <summary>
        /// Login to MelviNor by Open ID
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="idToken"></param>
        /// <returns></returns>
        private async Task LoginByIdToken(string deviceType, string idToken) {
            // Collects an exception thrown anywhere in the try block, so a single
            // certification-failed dialog is shown at the end.
            Exception loginError = null;

            IsExecutingOpenId = true;
            ProgressDialogController progressController = null;

            try {
                MetroDialogSettings setting = new MetroDialogSettings();
                setting.AnimateShow = true;
                setting.AnimateHide = false;
                // Shows a non-cancelable progress dialog that stays open while the token login
                // runs.
                progressController =
                    await DialogManager.ShowProgressAsync(Strings.LOGIN, Strings.LOGGING_IN, false, null, setting);

                await this.repository.LoginOpenId(deviceType, idToken);

                if (this.repository.LoginModel.LoginStatus == LoginStatusType.LoginComplete) {
                    this.SaveServerName();
                    // Closed is raised before the progress dialog closes.
                    Closed.RaiseEvent(this);

                    await progressController.CloseAsync();
                    progressController = null;
                } else {
                    // The progress dialog is closed first so the next window or dialog does not
                    // sit behind it. Setting the reference to null stops the catch block from
                    // closing it a second time.
                    await progressController.CloseAsync();
                    progressController = null;

                    // Resets the browser URL, visibility, ID and Password, because login did not
                    // complete.
                    CancelOpenIdCommand.Execute(null);
                    IsExecutingOpenId = false;

                    // This error means the account still has to be created, so the URL it carries
                    // opens modally in a topmost window owned by the main window.
                    if (this.repository.LoginModel.Error is NeedUserCreationException)
                    {
                        NeedUserCreationException exception =
                            (NeedUserCreationException)this.repository.LoginModel.Error;
                        UserCreationWindow userCreationWindow = new UserCreationWindow
                            {
                                Owner = System.Windows.Application.Current.MainWindow,
                                Topmost = true,
                                WebBrowser = { Source = new Uri(exception.Url) }
                            };

                        userCreationWindow.ShowDialog();
                    }
                    else
                    {
                        await this.DisplayErrorDialog(this.repository.LoginModel.Error);
                    }
                }
            } catch (Exception ex) {
                loginError = ex;
                // Non-null only if the failure happened while the dialog was still open.
                if (progressController != null) {
                    await progressController.CloseAsync();
                }
            }

            // 에러가 발생하면 에러 창 알림
            if (loginError != null) {
                await TOErrorDialog.ShowError(Title, Strings.CertificationFailed);
            }
        }
        /// <summary>
        /// Closed is raised after the repository's activation completes, whatever its outcome,
        /// because no status is checked.
        /// </summary>
        private async Task ProcessActivation() {
            await repository.ProcessActivation();

            Closed.RaiseEvent(this);
        }

        /// <summary>
        /// Maps known exception types to localized messages, and null shows nothing. For a quota
        /// error, only the first cause is used: for example, causes [UserDeviceLimitExceeded,
        /// TenantDeviceLimitExceeded] show the user-device message, an unlisted first cause shows
        /// the exception text, and an empty list shows the exception itself.
        /// </summary>
        private async Task DisplayErrorDialog(Exception exception) {
            if (exception is LoginException) {
                await TOErrorDialog.ShowError(Title, Strings.INVALID_USER_PASSWORD);
            } else if (exception is DeviceLockedException) {
                await TOErrorDialog.ShowError(Title, Strings.DeviceManagement_ErrorMessageLockedDevice);
            } else if (exception is InvalidLoginAttemptException) {
                await TOErrorDialog.ShowError(Title, Strings.INVALID_LOGIN_ATTEMPT);
            } else if (exception is ServerErrorException) {
                await TOErrorDialog.ShowError(Title, Strings.InvalidServerName_Or_NetworkProblem);
            } else if (exception is QuotaLimitException) {
                QuotaLimitResponseStatus status = new QuotaLimitResponseStatus(((QuotaLimitException)exception).Causes);
                if (status.Causes.Count > 0) {
                    switch (status.Causes[0]) {
                        case QuotaLimitCause.TenantDeviceLimitExceeded:
                            await TOErrorDialog.ShowError(Title, Strings.DeviceManagement_OnLoginTenantDeviceLimitExceeded);
                            break;
                        case QuotaLimitCause.UserDeviceLimitExceeded:
                            await TOErrorDialog.ShowError(Title, Strings.DeviceManagement_OnLoginUserDeviceLimitExceeded);
                            break;
                        default:
                            await TOErrorDialog.ShowError(Title, exception.ToString());
                            break;
                    }
                } else {
                    await TOErrorDialog.ShowError(Title, exception);
                }
            } else if (exception != null) {
                await TOErrorDialog.ShowError(Title, exception);
            }
        }

        /// <summary>
        /// Returns true only when server verification succeeds and the upgrade model reports
        /// DoUpgrade; verification failure gives false. Exceptions from VerifyServer or
        /// CheckUpgrade reach the caller, and the callers catch them.
        /// </summary>
        private async Task<Boolean> CheckUpgradeAsync() {
            MetroDialogSettings setting = new MetroDialogSettings();
            setting.AnimateShow = true;
            setting.AnimateHide = false;
            // 연결 정보 획득
            await repository.VerifyServer();

            // 연결 정보 획득에 성공한 경우에 업그레이드 가능 유무를 판단한다.
            if (repository.VerifyServerConnection == true) {
                await repository.UpgradeModel.CheckUpgrade(ServerName);
                if (repository.UpgradeModel.DoUpgrade == true) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 서버 이름을 저장한다.
        /// </summary>
        private void SaveServerName() {
            // With meeting-key arguments for another tenant, the server name stays unchanged.
            if (MeetingKeyLoginArgs != null && !MeetingKeyLoginArgs.SameTenantWithSaveCredentials) {
                return;
            }
            Properties.Settings.Default.ServerName = repository.ApiService.ServerName;
            App.SaveSettings();
        }

        /// <summary>
        /// 사용자 설정을 저장한다.
        /// </summary>
        private void SaveUserSettings() {
            // Same guard as SaveServerName: another tenant's meeting-key login never touches the
            // stored credentials or the flag.
            if (MeetingKeyLoginArgs != null && !MeetingKeyLoginArgs.SameTenantWithSaveCredentials) {
                return;
            }
            /// 사용자 설정 중 ID와 암호를 저장하거나 비운다.
            if (IsSaveCredential) {
                // The user name is stored before the password, so it stays saved even if saving
                // the password fails.
                UserNameSetting = this.ID;
                try {
                    // If Save throws, the password setting is cleared rather than left partly
                    // written, and the user name remains stored.
                    this.passwordSaver.Save(Password);
                }
                catch (Exception) {
                    this.passwordSaver.ClearPasswordSetting();
                }
            } else {
                // Unchecking clears both the user name and the stored password data.
                UserNameSetting = "";
                passwordSaver.Clear();
            }

            // The checkbox value is persisted after the credentials, so a later startup reads a
            // flag that matches what was stored.
            this.IsSaveCredentialSetting = this.IsSaveCredential;

            App.SaveSettings();
        }

        /// <summary>
        /// Returns true only on the first call in the process, and only when the save flag is set
        /// and both ID and Password are non-empty. The login itself is only queued, so true means
        /// started, not succeeded.
        /// </summary>
        public Boolean TryAutoLogin() {
            if (isFirstLogin) {
                isFirstLogin = false;
                if (this.IsSaveCredential == true && String.IsNullOrEmpty(ID) == false && String.IsNullOrEmpty(Password) == false) {
                    this.DoAutoLogin();
                    return true;
                }
            }

            return false;
        }

        private void ClearVerifyResponse() {
            // Drops the repository's cached verify response before each attempt and on
            // deactivation, so VerifyServer runs against a fresh state.
            repository.VerifyServerResponse = null;
        }

        private Visibility meetingKeyLoginVisibility = Visibility.Collapsed;
        /// <summary>
        /// Shown instead of LoginVisibility for a meeting-key login from another tenant, as set in
        /// the constructor.
        /// </summary>
        public Visibility MeetingKeyLoginVisibility {
            get { return this.meetingKeyLoginVisibility; }
            set { this.SetProperty(ref this.meetingKeyLoginVisibility, value); }
        }

        private RelayCommand meetingKeyTempLoginCommand;
        /// <summary>
        /// Behaves like LoginCommand, with the same action and CanLogin gate, but is a separate
        /// instance exposed as RelayCommand for the meeting-key form.
        /// </summary>
        public RelayCommand MeetingKeyTempLoginCommand {
            get {
                if (meetingKeyTempLoginCommand == null) {
                    meetingKeyTempLoginCommand = new RelayCommand((p) => Login(ID, Password),
                        p => CanLogin);
                }

                return meetingKeyTempLoginCommand;
            }
        }
    }

}
