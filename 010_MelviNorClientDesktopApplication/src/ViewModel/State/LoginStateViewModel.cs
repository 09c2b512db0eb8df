/*
 * Drives the login flow by switching the LoginState property between one retained login view model
 * and follow-up screens for device registration, license agreement and password update. When the
 * login view model closes with a completed login, an activated account raises LoginCompleted;
 * otherwise the first activation cause chooses the follow-up screen. Each child is created with
 * handlers attached, and the handler that ends it detaches them, so a finished child stops
 * reaching this object. Follow-up screens either resume activation on the retained login view
 * model or reset it and return to it. Server change, forgotten password, guest login and user-type
 * selection are handed to the owner as events.
 */
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Utilities;
using System;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// Carries the password chosen on the update screen; vm_OnNewPasswordSaved copies it into the
    /// login view model before activation runs again.
    /// </summary>
    public class NewPasswordEventArgs : EventArgs
    {
        public string NewPassword {get; set;}
    }

    class LoginStateViewModel : BaseMainViewModel
    {
        public event EventHandler RequestChangeServer;
        public event EventHandler RequestForgotPassword;
        public event EventHandler RequestGuestLogin;
        public event EventHandler LoginCompleted;
        public event EventHandler ShowUserTypeSelectionScreen;

        /// <summary>
        /// The screen currently shown; it can be any BaseMainViewModel, and its setter notifies the
        /// view so the displayed content switches.
        /// </summary>
        private BaseMainViewModel loginState;
        public BaseMainViewModel LoginState
        {
            get { return loginState; }
            set
            {
                loginState = value;
                OnPropertyChanged(nameof(LoginState));
            }
        }

        /// <summary>
        /// Kept for the whole lifetime of this object; the follow-up screens' handlers return to
        /// this instance instead of building a new one.
        /// </summary>
        private LoginMainViewModel loginMainViewModel;
        public LoginMainViewModel LoginMain
        {
            get { return loginMainViewModel; }
        }

        private Repository repository;
        public LocalConfig LocalConfig
        {
            get { return repository.LocalConfig; }
        }

        private readonly IAPIService apiService;

        /// <summary>
        /// Builds the login view model with the optional prefill arguments, attaching handlers and
        /// activating it, then makes it the initial state.
        /// </summary>
        public LoginStateViewModel(Repository repository, string userName = null, bool clearPassword = false, MeetingKeyLoginArgs meetingKeyLoginArgs = null) : base(false)
        {
            Title = MelviNor.Client.Desktop.Application.Resources.Strings.WindowTitle_Login;
            this.repository = repository;
            this.loginMainViewModel = CreateLoginMainViewModel(repository, userName, clearPassword, meetingKeyLoginArgs);
            this.LoginState = loginMainViewModel;
        }

        public LoginStateViewModel(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        private LoginMainViewModel CreateLoginMainViewModel(Repository repository, string userName = null, bool clearPassword = false, MeetingKeyLoginArgs meetingKeyLoginArgs = null)
        {
            LoginMainViewModel vm = new LoginMainViewModel(repository, userName, clearPassword, meetingKeyLoginArgs);
            AddHandlers(vm);
            return vm;
        }

        /// <summary>
        /// Subscribes first and calls OnActive last, so any event raised during activation already
        /// has a handler.
        /// </summary>
        private void AddHandlers(LoginMainViewModel vm)
        {
            vm.ChooseTenantClicked += vm_ChooseTenantClicked;
            vm.ForgotPasswordClicked += vm_ForgotPasswordClicked;
            vm.GotoGuestLoginClicked += vm_GotoGuestLoginClicked;
            vm.Closed += vm_Closed;
            vm.ShowUserTypeSelectionClicked += Vm_ShowUserTypeSelectionClicked;
            vm.OnActive();
        }

        private void RemoveHandlers(LoginMainViewModel vm)
        {
            // Mirrors AddHandlers in reverse order: the view model is deactivated before its
            // events are detached.
            vm.OnDeactive();
            vm.ChooseTenantClicked -= vm_ChooseTenantClicked;
            vm.ForgotPasswordClicked -= vm_ForgotPasswordClicked;
            vm.GotoGuestLoginClicked -= vm_GotoGuestLoginClicked;
            vm.Closed -= vm_Closed;
            vm.ShowUserTypeSelectionClicked -= Vm_ShowUserTypeSelectionClicked;
        }

        /// <summary>
        /// Each navigation handler detaches from the sender before raising, so the login view model
        /// is deactivated and its later events are ignored; listeners receive this object, not the
        /// child, as sender.
        /// </summary>
        private void vm_ChooseTenantClicked(object sender, EventArgs e)
        {
            LoginMainViewModel vm = sender as LoginMainViewModel;
            RemoveHandlers(vm);

            EventHandlerHelper.RaiseEvent(RequestChangeServer, this);
        }

        private void vm_ForgotPasswordClicked(object sender, EventArgs e)
        {
            LoginMainViewModel vm = sender as LoginMainViewModel;
            RemoveHandlers(vm);

            EventHandlerHelper.RaiseEvent(RequestForgotPassword, this);
        }

        private void vm_GotoGuestLoginClicked(object sender, EventArgs e)
        {
            LoginMainViewModel vm = sender as LoginMainViewModel;
            RemoveHandlers(vm);

            EventHandlerHelper.RaiseEvent(RequestGuestLogin, this);
        }

        private void Vm_ShowUserTypeSelectionClicked(object sender, EventArgs e)
        {
            RemoveHandlers(sender as LoginMainViewModel);
            
            EventHandlerHelper.RaiseEvent(ShowUserTypeSelectionScreen, this);
        }

        private PasswordUpdateViewModel CreatePasswordUpdateViewModel(Repository repository)
        {
            PasswordUpdateViewModel vm = new PasswordUpdateViewModel(repository.ApiService);
            AddHandlers(vm);
            return vm;
        }

        private void AddHandlers(PasswordUpdateViewModel vm)
        {
            vm.CancelClicked += vm_CancelClicked;
            vm.OnNewPasswordSaved += vm_OnNewPasswordSaved;
        }

        /// <summary>
        /// LoginState is switched back first, and the new password is stored before
        /// DoProcessActivation, so activation retries with the changed password.
        /// </summary>
        private void vm_OnNewPasswordSaved(object sender, NewPasswordEventArgs e)
        {
            LoginState = loginMainViewModel;
            loginMainViewModel.Password = e.NewPassword;
            loginMainViewModel.DoProcessActivation();
        }

        private void RemoveHandlers(PasswordUpdateViewModel vm)
        {
            vm.CancelClicked -= vm_CancelClicked;
            vm.OnNewPasswordSaved -= vm_OnNewPasswordSaved;
        }

        private void vm_CancelClicked(object sender, EventArgs e)
        {
            // Senders of another type are ignored, and nothing is detached for them.
            if (sender is PasswordUpdateViewModel)
            {
                PasswordUpdateViewModel vm = sender as PasswordUpdateViewModel;
                RemoveHandlers(vm);

                this.GoBackLoginPage();
            }
        }

        private LicenseAgreementViewModel CreateLicenseAgreementViewModel(Repository repository)
        {
            LicenseAgreementViewModel vm = new LicenseAgreementViewModel(repository.ApiService);
            AddHandlers(vm);
            return vm;
        }

        private void AddHandlers(LicenseAgreementViewModel vm)
        {
            vm.AgreeAgreement += vm_AgreementClicked;
            vm.DisagreeAgreement += vm_DisagreementClicked;
        }

        private void RemoveHandlers(LicenseAgreementViewModel vm)
        {
            vm.AgreeAgreement -= vm_AgreementClicked;
            vm.DisagreeAgreement -= vm_DisagreementClicked;
        }

        /// <summary>
        /// After a successful acceptance, the login view model becomes current again and activation
        /// is retried on it.
        /// </summary>
        private void vm_AgreementClicked(object sender, EventArgs e)
        {
            if (sender is LicenseAgreementViewModel)
            {
                LicenseAgreementViewModel vm = sender as LicenseAgreementViewModel;
                RemoveHandlers(vm);

                LoginState = loginMainViewModel;
                this.loginMainViewModel.DoProcessActivation();
            }
        }

        private void vm_DisagreementClicked(object sender, EventArgs e)
        {
            if (sender is LicenseAgreementViewModel)
            {
                LicenseAgreementViewModel vm = sender as LicenseAgreementViewModel;
                RemoveHandlers(vm);

                this.GoBackLoginPage();
            }
        }

        /// <summary>
        /// isRegistrationForm is true for the deviceRegistrationRequired cause and false for
        /// selfAllowedDeviceRegistrationRequired, as chosen in vm_Closed.
        /// </summary>
        private DeviceRegistrationViewModel CreateDeviceRegistrationViewModel(Repository repository, bool isRegistrationForm)
        {
            DeviceRegistrationViewModel vm = new DeviceRegistrationViewModel(repository.ApiService);
            vm.IsRegistrationForm = isRegistrationForm;
            AddHandlers(vm);
            return vm;
        }

        private void AddHandlers(DeviceRegistrationViewModel vm)
        {
            vm.CancelClicked += vm_DeviceRegistrationCancelClicked;
            vm.UserMelviNorClicked += vm_UserMelviNorClicked;
        }

        private void RemoveHandlers(DeviceRegistrationViewModel vm)
        {
            vm.CancelClicked -= vm_DeviceRegistrationCancelClicked;
            vm.UserMelviNorClicked -= vm_UserMelviNorClicked;
        }

        /// <summary>
        /// Returns to the retained login view model and retries activation there, unlike cancel,
        /// which resets it first.
        /// </summary>
        private void vm_UserMelviNorClicked(object sender, EventArgs e)
        {
            if (sender is DeviceRegistrationViewModel)
            {
                DeviceRegistrationViewModel vm = sender as DeviceRegistrationViewModel;
                RemoveHandlers(vm);

                LoginState = loginMainViewModel;
                this.loginMainViewModel.DoProcessActivation();
            }
        }

        private void vm_DeviceRegistrationCancelClicked(object sender, EventArgs e)
        {
            if (sender is DeviceRegistrationViewModel)
            {
                DeviceRegistrationViewModel vm = sender as DeviceRegistrationViewModel;
                RemoveHandlers(vm);

                this.GoBackLoginPage();
            }
        }

        /// <summary>
        /// Shared by the cancel and disagree paths: Reset runs before the login view model is shown
        /// again.
        /// </summary>
        private void GoBackLoginPage()
        {
            this.loginMainViewModel.Reset();
            LoginState = loginMainViewModel;
        }

        /// <summary>
        /// Handles closing of the login view model; it does nothing unless LoginStatus is
        /// LoginComplete.
        /// </summary>
        private void vm_Closed(object sender, EventArgs e)
        {
            if (sender is LoginMainViewModel)
            {
                LoginMainViewModel vm = sender as LoginMainViewModel;
                if (repository.LoginModel.LoginStatus == LoginStatusType.LoginComplete)
                {
                    if (repository.LoginModel.ActivationStatus.Activated)
                    {
                        App.logger.InfoFormat("Login Process Done: 1");
                        // Handlers are removed only on this activated path; when activation is
                        // still pending the login view model stays subscribed, so its next Closed
                        // is handled here again.
                        RemoveHandlers(vm);
                        EventHandlerHelper.RaiseEvent(LoginCompleted, this);
                        App.logger.InfoFormat("Login Process Done: 2");
                    }
                    else
                    {
                        // In case of that need showing other windows.
                        // I have to clear the current LoginStatus to none.
                        // otherwise it doesn't show anything for next login attempt on same loginviewModel.
                        repository.LoginModel.LoginStatus = LoginStatusType.None;
                        // Only the first cause is consulted: with Causes holding
                        // licenseAgreementRequired then passwordUpdateRequired, only the license
                        // screen is built from this call. An unrecognized cause leaves LoginState
                        // unchanged, although LoginStatus has already been reset.
                        switch (repository.LoginModel.ActivationStatus.Causes[0])
                        {
                            case "deviceRegistrationRequired":
                                LoginState = CreateDeviceRegistrationViewModel(repository, true);
                                break;
                            case "selfAllowedDeviceRegistrationRequired":
                                LoginState = CreateDeviceRegistrationViewModel(repository, false);
                                break;
                            case "licenseAgreementRequired":
                                LoginState = CreateLicenseAgreementViewModel(repository);
                                break;
                            case "passwordUpdateRequired":
                                LoginState = CreatePasswordUpdateViewModel(repository);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else if (sender is PasswordUpdateViewModel)
            {
                // Assigns a fresh login view model to LoginState but leaves the loginMainViewModel
                // field unchanged, so GoBackLoginPage and the other return paths still use the
                // earlier instance.
                LoginState = CreateLoginMainViewModel(repository);
            }
        }
    }
}
