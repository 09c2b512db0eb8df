/*
 * Runs the screens shown before sign-in by swapping MainViewModel between state view models for
 * tenant choice, user login, guest login, forgot password and user-type selection. Each state view
 * model gets its event handlers when it is created, and the handler that fires detaches them from
 * the sender before it moves on, so a finished screen cannot start another transition.
 * ShowFirstScreenAsync is the entry point: it reads the launch arguments to pick a meeting-key
 * path, the guest path or the login screen, and it can fall back to tenant choice.
 * _ProgramArguments keeps join-meeting arguments across these screens and is cleared once
 * LoginCompleted has been raised.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Utilities;
using static MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments.ActionParam;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// This screen should be shown before the user is logged in.
    /// </summary>
    internal class BeforeLoginViewModel : BaseMainViewModel
    {
        private BaseMainViewModel mainViewModel;
        public BaseMainViewModel MainViewModel
        {
            get { return mainViewModel; }
            // The assigned value must be non-null, because its Title is read right after the
            // assignment so the window title follows the current screen.
            set 
            {
                SetProperty(ref mainViewModel, value);
                Title = value.Title;
            }
        }

        private Repository repository;
        public Repository Repository
        {
            get { return repository; }
            set { SetProperty(ref repository, value); }
        }

        /// <summary>
        /// Reads through Repository, which the constructor sets, so it is usable from construction
        /// on.
        /// </summary>
        public LocalConfig LocalConfig => Repository.LocalConfig;

        /// <summary>
        /// Join-meeting arguments saved by ShowLoginForMeetingKeyNonUser when the user type is
        /// missing or "user". The user-type selection handlers and CreateMeetingKeyLoginArgs read
        /// them, and ClearSaveProgramArgument drops them after login completes.
        /// </summary>
        private ProgramArguments _ProgramArguments;

        /// <summary>
        /// Raised when either a user login or a guest join finishes, before the saved program
        /// arguments are cleared.
        /// </summary>
        public event EventHandler LoginCompleted;

        public BeforeLoginViewModel(Repository repository) : base(false)
        {
            Repository = repository;
        }

        #region ChooseTenant

        /// <summary>
        /// Optionally prefills the tenant chooser with serverName. Whichever of its two events
        /// fires first detaches both handlers.
        /// </summary>
        private ChooseTenantStateViewModel CreateChooseTenantStateViewModel(string serverName = null)
        {
            var chooseTenant = new ChooseTenantStateViewModel(this.Repository, serverName);
            AddHandlers(chooseTenant);
            return chooseTenant;
        }

        private void AddHandlers(ChooseTenantStateViewModel chooseTenant)
        {
            chooseTenant.TenantChosen += chooseTenant_TenantChosen;
            chooseTenant.GotoGuestLoginClicked += chooseTenant_GotoGuestLoginClicked;
        }

        private void RemoveHandlers(ChooseTenantStateViewModel chooseTenant)
        {
            chooseTenant.TenantChosen -= chooseTenant_TenantChosen;
            chooseTenant.GotoGuestLoginClicked -= chooseTenant_GotoGuestLoginClicked;
        }

        /// <summary>
        /// Called when the tenant was chosen.
        /// </summary>
        void chooseTenant_TenantChosen(object sender, string serverName)
        {
            RemoveHandlers(sender as ChooseTenantStateViewModel);
            // Restarts the flow from the first screen with no launch arguments, so the server is
            // resolved again from local config and settings.
            ShowFirstScreen();
        }

        /// <summary>
        /// Called when guest needs to login.
        /// </summary>
        void chooseTenant_GotoGuestLoginClicked(object sender, EventArgs e)
        {
            RemoveHandlers(sender as ChooseTenantStateViewModel);
            // Opens a blank guest login with no launch arguments.
            MainViewModel = CreateGuestLoginViewModel(Repository);
        }

        #endregion

        #region ForgotPassword

        /// <summary>
        /// Called to create the ForgotPassword.
        /// </summary>
        /// <param name="id"></param>
        private ForgotPasswordViewModel CreateForgotPasswordViewModel(string id)
        {
            // Prefills the reset screen with the current API server and the identity the user had
            // typed on the login screen.
            var forgotPassword = new ForgotPasswordViewModel(Repository.ApiService);
            forgotPassword.ServerName = Repository.ApiService.ServerName;
            forgotPassword.UserIdentity = id;
            AddHandlers(forgotPassword);
            return forgotPassword;
        }

        private void AddHandlers(ForgotPasswordViewModel forgotPassword)
        {
            // OK and Cancel share one handler, so both lead back to the first screen.
            forgotPassword.OkClicked += forgotPassword_ButtonClicked;
            forgotPassword.CancelClicked += forgotPassword_ButtonClicked;
        }

        private void RemoveHandlers(ForgotPasswordViewModel forgotPassword)
        {
            forgotPassword.OkClicked -= forgotPassword_ButtonClicked;
            forgotPassword.CancelClicked -= forgotPassword_ButtonClicked;
        }

        private async void forgotPassword_ButtonClicked(object sender, EventArgs e)
        {
            RemoveHandlers((ForgotPasswordViewModel)sender);
            await ShowFirstScreenAsync();
        }

        #endregion

        #region Guest

        /// <summary>
        /// Only ShowGuestLoginWithMeetingKey passes guestArguments. The other callers leave it null
        /// and fill fields afterwards or not at all.
        /// </summary>
        private GuestLoginStateViewModel CreateGuestLoginViewModel(Repository repository, ProgramArguments guestArguments = null)
        {
            var vm = new GuestLoginStateViewModel(repository, guestArguments);
            AddHandlers(vm);
            return vm;
        }

        private void AddHandlers(GuestLoginStateViewModel vm)
        {
            vm.RequestJoinMeeting += OnGuestRequestJoinMeeting;
            vm.RequestUserLogin += OnGuestRequestUserLogin;
            // Shares OnShowUserTypeSelectionScreen with the login state. That handler tells the
            // two sender types apart.
            vm.ShowUserTypeSelectionClicked += OnShowUserTypeSelectionScreen;
        }

        private void RemoveHandlers(GuestLoginStateViewModel vm)
        {
            vm.RequestJoinMeeting -= OnGuestRequestJoinMeeting;
            vm.RequestUserLogin -= OnGuestRequestUserLogin;
            vm.ShowUserTypeSelectionClicked -= OnShowUserTypeSelectionScreen;
        }

        void OnGuestRequestJoinMeeting(object sender, EventArgs e)
        {
            RemoveHandlers((GuestLoginStateViewModel)sender);
            // LoginCompleted subscribers run before the saved join-meeting arguments are dropped.
            EventHandlerHelper.RaiseEvent(LoginCompleted, this);
            ClearSaveProgramArgument();
        }

        private async void OnGuestRequestUserLogin(object sender, EventArgs e)
        {
            RemoveHandlers((GuestLoginStateViewModel)sender);
            await ShowFirstScreenAsync();
        }

        #endregion

        #region Login

        
        /// <summary>
        /// Fire-and-forget wrapper for callers that cannot await, such as the tenant-chosen
        /// handler.
        /// </summary>
        public async void ShowFirstScreen(ProgramArguments firstLaunchArguments = null)
        {
            await ShowFirstScreenAsync(firstLaunchArguments);
        }

        /// <summary>
        /// Called to show the first screen.
        /// </summary>
        /// <param name="firstLaunchArguments"></param>
        /// <param name="clearPassword"></param>
        /// <param name="fromUserTypeSelection"></param>
        /// <returns></returns>
        public async Task ShowFirstScreenAsync(ProgramArguments firstLaunchArguments = null, 
            bool clearPassword = false, bool fromUserTypeSelection = false)
        {
            // A meeting-key launch for a guest, or one with no user type, has already had its
            // screen set by the helper, so nothing more is done here.
            if (ShowLoginForMeetingKeyNonUser(firstLaunchArguments, fromUserTypeSelection))
            {
                return;
            }

            // A protocol-handler guest join opens a prefilled guest login and skips server
            // resolution entirely.
            if (firstLaunchArguments != null && firstLaunchArguments.Action.Action == ActionType.GuestJoinMeeting)
            {
                ShowGuestLogin(firstLaunchArguments);
            }
            else
            {
                // The server saved in local config wins. Only when it is empty does the chain
                // below pick the first configured default and possibly replace it from arguments.
                var server = repository.LocalConfig.ServerName;
                if (string.IsNullOrEmpty(server))
                {
                    server = SettingsHelper.CreateServerNames(Settings.Default.ServerName).FirstOrDefault();

                    // The comparison ignores case: with default "a" and saved server "B", server
                    // becomes "B". With "a" and "A" this branch is skipped and the next ones are
                    // tried.
                    if (_ProgramArguments != null && !server.ToLower().Equals(_ProgramArguments.Server.ToLower()))
                    {
                        server = _ProgramArguments.Server;
                    }
                    else if ((firstLaunchArguments != null && !string.IsNullOrEmpty(firstLaunchArguments.Server) &&
                        !string.IsNullOrEmpty(firstLaunchArguments.MeetingKey)) && server.ToLower() != firstLaunchArguments.Server.ToLower())
                    {
                        // Launch arguments that carry both a server and a meeting key replace the
                        // default when the names differ, ignoring case.
                        server = firstLaunchArguments.Server;
                    }
                    else
                    {
                        // A differing launch server without a meeting key is not applied directly.
                        // The tenant chooser opens prefilled with it, and the method returns
                        // before SetServer.
                        if ((firstLaunchArguments != null && !string.IsNullOrEmpty(firstLaunchArguments.Server) && 
                            server.ToLower() != firstLaunchArguments.Server.ToLower()))
                        {
                            MainViewModel = CreateChooseTenantStateViewModel(firstLaunchArguments.Server);
                            return;
                        }
                        else if (server.Equals(""))
                        {
                            // An empty default falls back to the API service's current server
                            // name. If that is empty too, the tenant chooser opens without a
                            // prefill.
                            server = SettingsHelper.CreateServerNames(repository.ApiService.ServerName).FirstOrDefault();
                            if (server.Equals(""))
                            {
                                MainViewModel = CreateChooseTenantStateViewModel();
                                return;
                            }
                        }
                    }
                }

                // The resolved server is applied before the login state is built, so the login
                // screen sees it.
                repository.SetServer(server);

                // Builds the login state through Task.Run. The verification check below runs only
                // after that work has completed.
                await Task.Run(() =>
                {
                    // Meeting-key details come from the launch arguments, the saved arguments or
                    // the selection screen. The user name is taken from the launch arguments when
                    // present, and clearPassword is forwarded unchanged.
                    var vm = CreateMeetingKeyLoginArgs(fromUserTypeSelection, firstLaunchArguments);
                    var loginViewModel = new LoginStateViewModel(Repository,
                        firstLaunchArguments == null ? null : firstLaunchArguments.UserName, clearPassword, vm);
                    AddHandlers(loginViewModel);
                    MainViewModel = loginViewModel;
                });

                // Only an InvalidServerException replaces the login screen that was just set with
                // the tenant chooser. Any other recorded exception leaves the login screen in
                // place.
                if (repository.VerifyServerResponse != null && repository.VerifyServerResponse.Exception != null)
                {//if server is not exist, showing choose tenant screen. 
                    if (repository.VerifyServerResponse.Exception is InvalidServerException)
                    {
                        MainViewModel = CreateChooseTenantStateViewModel();
                    }

                }
            }
        }

        private void AddHandlers(LoginStateViewModel vm)
        {
            // Five events are attached here, and each of the handlers below detaches all five from
            // the sender.
            vm.RequestGuestLogin += OnLoginRequestGuestLogin;
            vm.RequestChangeServer += OnLoginRequestChangeServer;
            vm.RequestForgotPassword += OnLoginRequestForgotPassword;
            vm.LoginCompleted += OnLoginCompleted;
            vm.ShowUserTypeSelectionScreen += OnShowUserTypeSelectionScreen;
        }

        private void RemoveHandlers(LoginStateViewModel vm)
        {
            vm.RequestGuestLogin -= OnLoginRequestGuestLogin;
            vm.RequestChangeServer -= OnLoginRequestChangeServer;
            vm.RequestForgotPassword -= OnLoginRequestForgotPassword;
            vm.LoginCompleted -= OnLoginCompleted;
            vm.ShowUserTypeSelectionScreen -= OnShowUserTypeSelectionScreen;
        }

        void OnLoginRequestGuestLogin(object sender, EventArgs e)
        {
            RemoveHandlers((LoginStateViewModel)sender);
            MainViewModel = CreateGuestLoginViewModel(Repository);
        }

        void OnLoginRequestChangeServer(object sender, EventArgs e)
        {
            RemoveHandlers((LoginStateViewModel)sender);
            // Opens the tenant chooser prefilled with the server the API service currently uses.
            MainViewModel = CreateChooseTenantStateViewModel(repository.ApiService.ServerName);
        }

        void OnLoginRequestForgotPassword(object sender, EventArgs e)
        {
            LoginStateViewModel loginStateVM = (LoginStateViewModel)sender;
            RemoveHandlers(loginStateVM);
            // The login form's ID becomes the identity the reset screen starts with.
            MainViewModel = CreateForgotPasswordViewModel(loginStateVM.LoginMain.ID);
        }

        /// <summary>
        /// Public entry that opens an empty guest login.
        /// </summary>
        public void ShowGuestLogin()
        {
            MainViewModel = CreateGuestLoginViewModel(Repository);
        }

        /// <summary>
        /// Called to show the guest login view.
        /// </summary>
        /// <param name="guestArguments"></param>
        private void ShowGuestLogin(ProgramArguments guestArguments)
        {
            var vm = CreateGuestLoginViewModel(Repository);
            // Stays true while the fields below are assigned from the arguments, and is set back
            // to false once this view model is current.
            vm.CreatedFromProtocolHandler = true;
            vm.ServerName = guestArguments.Server;
            vm.AccessCode = guestArguments.AccessCode;
            vm.Email = guestArguments.MailAddress;
            vm.Name = guestArguments.DisplayName;
            // The language is applied only if the guest screen offers it, otherwise its default
            // selection stays.
            if (vm.IsLanguageInList(guestArguments.Language))
            {
                vm.SetSelectedLanguage(guestArguments.Language);
            }
            if (!string.IsNullOrEmpty(guestArguments.AutoJoin))
            {
                // "true" or "True" gives true. Unparseable text such as "yes" leaves false,
                // because TryParse writes false on failure. A missing or empty value leaves
                // vm.AutoJoin as the view model set it.
                bool autoJoin = false;
                bool.TryParse(guestArguments.AutoJoin, out autoJoin);
                vm.AutoJoin = autoJoin;
            }

            MainViewModel = vm;
            if (MainViewModel is GuestLoginStateViewModel)
            {
                vm.CreatedFromProtocolHandler = false;
                
                var guestLoginStateVM = ((GuestLoginStateViewModel)MainViewModel);
                //Start GuestLogin process.
                if (guestLoginStateVM.CanLogin && guestLoginStateVM.AutoJoin)
                {
                    // The auto-join is queued on the dispatcher at Normal priority, so the command
                    // runs after this call returns, with this instance as its parameter.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        guestLoginStateVM.GuestLoginCommand.Execute(this);
                    }));
                }
                else
                {
                    // Runs when auto-join is off or the form cannot log in yet.
                    guestLoginStateVM.InputDoneProtocolHandler();
                }
            }
        }

        /// <summary>
        /// Unlike ShowGuestLogin, hands the arguments to the constructor and never auto-joins.
        /// </summary>
        private void ShowGuestLoginWithMeetingKey(ProgramArguments guestArguments)
        {
            var vm = CreateGuestLoginViewModel(Repository, guestArguments);
            MainViewModel = vm;
        }

        void OnLoginCompleted(object sender, EventArgs e)
        {
            RemoveHandlers((LoginStateViewModel)sender);
            EventHandlerHelper.RaiseEvent(LoginCompleted, this);
            ClearSaveProgramArgument();
        }
        #endregion

        #region UserTypeSelection

        /// <summary>
        /// Callers do not await this async void method, so they continue before the screen appears.
        /// sameTenant starts true and becomes false only when verification succeeds and server
        /// differs exactly from the configured default. If SetServer or VerifyServer throws, the
        /// error is logged, sameTenant stays true and the screen is still shown.
        /// </summary>
        private async void ShowLoginUserTypeSelectionScreen(string server)
        {
            bool sameTenant = true;

            try
            {
                var serverName = SettingsHelper.CreateServerNames(server).FirstOrDefault();
                
                repository.SetServer(server);
                await repository.VerifyServer();

                // This comparison is case-sensitive, unlike the server comparisons in
                // ShowFirstScreenAsync.
                if (server != Settings.Default.ServerName)
                {
                    sameTenant = false;
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to set Server. \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
            
            var vm = new LoginUserTypeSelectionStateViewModel(server, sameTenant);
            AddHandlers(vm);

            MainViewModel = vm;
        }

        private void AddHandlers(LoginUserTypeSelectionStateViewModel vm)
        {
            vm.GotoUserLoginClicked += Vm_GotoUserLoginClicked;
            vm.GotoGuestLoginClicked += Vm_GotoGuestLoginClicked;
        }

        private void RemoveHandlers(LoginUserTypeSelectionStateViewModel vm)
        {
            vm.GotoUserLoginClicked -= Vm_GotoUserLoginClicked;
            vm.GotoGuestLoginClicked -= Vm_GotoGuestLoginClicked;
        }

        private async void Vm_GotoUserLoginClicked(object sender, EventArgs e)
        {
            var vm = (LoginUserTypeSelectionStateViewModel)sender;
            RemoveHandlers(vm);
            // fromUserTypeSelection=true skips both meeting-key branches of the helper. It also
            // makes CreateMeetingKeyLoginArgs take its values from the selection screen. With no
            // launch arguments, the server comes from local config or defaults.
            await ShowFirstScreenAsync(null, false, true);
        }

        private void Vm_GotoGuestLoginClicked(object sender, EventArgs e)
        {
            var vm = (LoginUserTypeSelectionStateViewModel)sender;
            RemoveHandlers(vm);
            // Opens the meeting-key guest login with whatever join-meeting arguments were saved
            // earlier.
            ShowGuestLoginWithMeetingKey(_ProgramArguments);
        }

        private void OnShowUserTypeSelectionScreen(object sender, EventArgs e)
        {
            // Any sender that is not the guest state is treated as the login state, since only
            // these two subscribe.
            if (sender is GuestLoginStateViewModel)
            {
                RemoveHandlers((GuestLoginStateViewModel)sender);
            }
            else
            {
                RemoveHandlers((LoginStateViewModel)sender);
            }
            // Reopens the selection screen for the server from the saved join-meeting arguments.
            ShowLoginUserTypeSelectionScreen(_ProgramArguments.Server);
        }

        #endregion
        
        private void ClearSaveProgramArgument()
        {
            _ProgramArguments = null;
        }

        /// <summary>
        /// Returns true only when this call has already chosen the screen. First it saves the
        /// arguments when a join-meeting launch with a meeting key has a missing or "user" type.
        /// Then, unless the call comes from type selection, a missing type opens type selection and
        /// "guest" opens the meeting-key guest login. For example, "User" is saved and returns
        /// false, so the login screen follows. "Guest" returns true without saving. An empty string
        /// is neither saved nor routed and returns false.
        /// </summary>
        private bool ShowLoginForMeetingKeyNonUser(ProgramArguments firstLaunchArguments = null, bool fromUserTypeSelection = false)
        {
            bool isMeetingKeyNonUser = false;

            if (firstLaunchArguments != null && firstLaunchArguments.Action.Action == ActionType.JoinMeeting &&
                !string.IsNullOrEmpty(firstLaunchArguments.MeetingKey))
            {
                if (firstLaunchArguments.UserType == null || (firstLaunchArguments.UserType != null &&
                    firstLaunchArguments.UserType.ToLower().Equals(UserType.User.ToString().ToLower())))
                {
                    _ProgramArguments = firstLaunchArguments;
                }
            }

            if (!fromUserTypeSelection && firstLaunchArguments != null && firstLaunchArguments.Action.Action == ActionType.JoinMeeting && !string.IsNullOrEmpty(firstLaunchArguments.MeetingKey) && firstLaunchArguments.UserType == null)
            {
                ShowLoginUserTypeSelectionScreen(firstLaunchArguments.Server);
                isMeetingKeyNonUser = true;
            }
            else if (!fromUserTypeSelection && firstLaunchArguments != null && firstLaunchArguments.Action.Action == ActionType.JoinMeeting && 
                !string.IsNullOrEmpty(firstLaunchArguments.MeetingKey) && !string.IsNullOrEmpty(firstLaunchArguments.UserType))
            {
                if (firstLaunchArguments.UserType.ToLower() == UserType.Guest.ToString().ToLower())
                {
                    ShowGuestLoginWithMeetingKey(firstLaunchArguments);
                    isMeetingKeyNonUser = true;
                }
            }
            return isMeetingKeyNonUser;
        }

        /// <summary>
        /// Precedence: a meeting key in the launch arguments comes first, then saved arguments when
        /// not coming from type selection. fromUserTypeSelection overrides both.
        /// SameTenantWithSaveCredentials is an exact match of the server against the configured
        /// default. With no meeting key and no saved arguments the result is null.
        /// </summary>
        private MeetingKeyLoginArgs CreateMeetingKeyLoginArgs(bool fromUserTypeSelection,
            ProgramArguments firstLaunchArguments = null)
        {
            MeetingKeyLoginArgs vm = null;
            if (firstLaunchArguments != null && !string.IsNullOrEmpty(firstLaunchArguments.MeetingKey))
            {
                vm = new MeetingKeyLoginArgs
                {
                    SameTenantWithSaveCredentials = firstLaunchArguments.Server.Equals(Settings.Default.ServerName),
                };
            }
            else if (!fromUserTypeSelection && _ProgramArguments != null)
            {
                vm = new MeetingKeyLoginArgs
                {
                    SameTenantWithSaveCredentials = _ProgramArguments.Server.Equals(Settings.Default.ServerName),
                    FromUserTypeSelection = string.IsNullOrEmpty(_ProgramArguments.UserType),
                };
            }
            if (fromUserTypeSelection)
            {
                // Called before the login state replaces MainViewModel, so the current screen must
                // still be the selection screen for this cast to succeed.
                vm = ((LoginUserTypeSelectionStateViewModel)MainViewModel).MeetingKeyLoginArgs;
            }

            return vm;
        }
    }
}
