/*
 * Backs the profile panel, which switches among a read-only profile view, an edit view and a
 * change-password view by toggling three Visibility properties. When configuration marks the
 * profile page as external, it hides all three and instead builds a page URL from a browser key.
 * Most display properties are computed on each read from the repository's current user or guest
 * profile. Methods that change the profile therefore raise PropertyChanged by name instead of
 * storing values. Closing the panel reloads the profile from the server only if the external page
 * was actually opened.
 */
using log4net;
using System;
using System.Net.NetworkInformation;
using System.Windows;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.MVVM;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System.Globalization;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.TOBScript;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class ProfileViewModel : SubViewModel
    {
        #region FIELDS
        /// <summary>
        /// Only a cache: the Me getter overwrites it from the repository on every read.
        /// </summary>
        private Model.Data.User me;
        private UserQuota quota;
        private ProfileEditViewModel profileEditViewModel = null;

        private readonly RestApiClient.IAPIService apiService;
        private Model.Repository.IRepository repository;
        private RelayCommand changePasswordCommand;
        private RelayCommand editProfileCommand;
        private RelayCommand savePasswordChangeCommand;
        private RelayCommand cancelCommand;
        private Visibility profileVisibility;
        private Visibility editVisibility;
        private Visibility changePassVisibility;
        private string cultureNativeName;
        private bool subscription;
        private string departmentName;
        public bool editable;
        private string _oldPassword;
        private string _newPassword;
        private string _confirmNewPassword;
        private string errorMessage;
        /// <summary>
        /// A public delegate field rather than an event; RaiseNewPasswordSaved invokes it when
        /// assigned.
        /// </summary>
        public EventHandler<NewPasswordEventArgs> OnNewPasswordSaved;
        private bool? subscribeICalendar;
        private bool isProfilePageDisplayTOB;
        private string tobProfileUrlString;
        private TOBJSScript jsScript;
        #endregion FIELDS

        #region PROPERTIES
        public Model.Data.User Me
        {
            get
            {
                // Guest sessions read GuestProfile and all others read UserProfile. A value
                // assigned through the setter is therefore replaced on the next read.
                if (Repository.ProfileModel.IsGuest)
                {
                    me = Repository.ProfileModel.GuestProfile;
                }
                else
                {
                    me = Repository.ProfileModel.UserProfile;
                }
                return me;
            }
            set
            {
                this.me = value;
                OnPropertyChanged("Me");
                OnPropertyChanged("CultureNativeName");
            }
        }

        public UserQuota Quota
        {
            get
            {
                return quota;
            }
            private set
            {
                quota = value;
                OnPropertyChanged("Quota");
            }
        }
        public ProfileEditViewModel ProfileEditViewModel
        {
            get { return profileEditViewModel; }
            set
            {
                profileEditViewModel = value;
                OnPropertyChanged("ProfileEditViewModel");
            }
        }

        public void UpdateProfile(Model.Data.User newProfile)
        {
            // Updates the repository's UserProfile in place through UpdateNewData, then notifies
            // every computed property that reads from it. A binding would not see the change
            // otherwise, because those getters hold no state of their own.
            repository.ProfileModel.UserProfile.UpdateNewData(newProfile);
            OnPropertyChanged("Me");
            OnPropertyChanged("CultureNativeName");
            OnPropertyChanged("KanaVisibility");
            OnPropertyChanged("Subscription");
            OnPropertyChanged("IsICalendarEnabled");
            OnPropertyChanged("SubscribeICalendar");
        }

        public Model.Repository.IRepository Repository
        {
            get { return repository; }
            set
            {
                repository = value;
                OnPropertyChanged("Repository");
            }
        }

        public ProfileViewModel(Model.Repository.IRepository repo)
        {
            this.Title = "Profile";
            // apiService is taken from the repository before Repository is assigned. Editable and
            // the external-page flag are read from ConfigModel only here, so later configuration
            // changes are not picked up by this instance. JsScript is given OnCloseNotify as its
            // callback, which raises TOBProfilePageCloseNotification.
            apiService = repo.ApiService;
            Repository = repo;
            Editable = Repository.ConfigModel.UserProfileEditable;
            IsProfilePageDisplayTOB = Repository.ConfigModel.ProfilePageDisplay.Equals(ProfilePageDisplay.External);
            JsScript = new TOBJSScript(OnCloseNotify);
        }


        #endregion PROPERTIES

        #region COMMANDS


        public ICommand ChangePasswordCommand
        {
            get
            {
                // Unlike the other commands, this getter builds a new RelayCommand on every read.
                // The field is assigned by the time the action runs, so the null check inside it
                // passes. The password view opens only when a network is available.
                changePasswordCommand = new RelayCommand(p =>
                {
                    if (IsNetworkAvailable() && changePasswordCommand != null)
                    {
                        ProfileView(false, false, true);
                    }
                });

                return changePasswordCommand;
            }
        }

        public ICommand EditProfileCommand
        {
            get
            {
                if (editProfileCommand == null)
                {
                    editProfileCommand = new RelayCommand(param =>
                   {
                        ProfileEditOpen();
                    }, param => true);
                }
                return editProfileCommand;
            }

        }

        public ICommand SavePasswordChangeCommand
        {
            get
            {
                if (savePasswordChangeCommand == null)
                {
                    // Enabled only when all three password fields are non-empty (CanSave); the
                    // password rules themselves are checked when the action runs.
                    savePasswordChangeCommand = new RelayCommand(param =>
                    {
                        OnRequestProcessPasswordChangeCommand();
                    }, param =>
                    {
                        return CanSave();
                    });
                }
                return savePasswordChangeCommand;
            }

        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param =>
                    {
                        OnRequestClosePassView();
                    }, param => true);
                }
                return cancelCommand;
            }
        }

        #endregion COMMANDS

        #region DESIGN

        public Visibility ProfileVisibility
        {
            get
            {
                return this.profileVisibility;
            }
            set
            {
                this.profileVisibility = value;
                base.OnPropertyChanged("ProfileVisibility");
            }
        }

        public Visibility EditVisibility
        {
            get
            {
                return this.editVisibility;
            }
            set
            {
                this.editVisibility = value;
                base.OnPropertyChanged("EditVisibility");
            }
        }

        public Visibility ChangePassVisibility
        {
            get
            {
                return this.changePassVisibility;
            }
            set
            {
                this.changePassVisibility = value;
                base.OnPropertyChanged("ChangePassVisibility");
            }
        }

        public Visibility LimitedUserLabelVisibility
        {
            get
            {
                if (this.Me != null)
                {
                    // The label appears only for the LimitedUser role; a missing profile hides it.
                    if (this.Me.UserRole == UserRole.LimitedUser)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility KanaVisibility
        {
            get
            {
                if ((this.Me != null) && (this.Me.Language != null))
                {
                    // The kana fields show only when the profile language lowercases to "ja-jp",
                    // so "JA-JP" also matches. A null language or a missing profile hides them.
                    if (this.Me.Language.ToLower() == "ja-jp")
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public string CultureNativeName
        {
            get
            {
                CultureInfo uiLang;
                // Builds a CultureInfo from the profile's language string, read from the field the
                // Me getter just refreshed. With no profile it falls back to en-US, whose
                // NativeName is returned.
                if (Me != null)
                {
                    uiLang = new CultureInfo(this.me.Language);
                }
                else
                {
                    uiLang = new CultureInfo("en-US");
                }
                return uiLang.NativeName;
            }
            set
            {
                cultureNativeName = value;
                base.OnPropertyChanged("CultureNativeName");
            }
        }

        public bool Subscription
        {
            get
            {
                // A missing profile or missing subscription reads as false. The setter writes
                // through to Me.UserSubscription, so a subscription object must exist when the
                // checkbox is changed.
                if (this.Me != null)
                {
                    if (this.Me.UserSubscription != null)
                    {
                        subscription = this.Me.UserSubscription.IsSubscribedToMeetingNotesMail;
                    }
                    else
                    {
                        subscription = false;
                    }
                }
                else
                {
                    subscription = false;
                }
                return subscription;
            }
            set
            {
                subscription = value;
                this.Me.UserSubscription.IsSubscribedToMeetingNotesMail = subscription;
                base.OnPropertyChanged("Subscription");
            }
        }

        public string DepartmentName
        {
            get
            {
                if (this.Me != null)
                {
                    // A department stored as "None" is displayed as an empty string.
                    if (this.me.Department.Equals("None"))
                    {
                        return "";
                    }
                    else
                    {
                        return this.me.Department;
                    }
                }
                else
                {
                    return "";
                }
            }
            set
            {
                this.departmentName = value;
                OnPropertyChanged("DepartmentName");
            }
        }

        public bool Editable
        {
            get { return editable; }
            set
            {
                editable = value;
                OnPropertyChanged("Editable");
            }
        }

        public Visibility ChangePassButtonVisibility
        {
            get
            {
                // Externally authenticated users never see the change-password button; otherwise
                // the button follows Editable.
                if (this.Me != null && this.Me.UserAuthenticationType == UserAuthenticationType.External)
                {
                    return Visibility.Collapsed;
                }
                if (!Editable)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public String TenantURL
        {
            get { return apiService.ServerName; }
        }

        #endregion DESIGN

        #region Password Change
        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                _oldPassword = value;
                OnPropertyChanged("OldPassword");
            }
        }

        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }

        public string ConfirmNewPassword
        {
            get
            {
                return _confirmNewPassword;
            }
            set
            {
                _confirmNewPassword = value;
                OnPropertyChanged("ConfirmNewPassword");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        private bool CanSave()
        {
            // Only checks that all three fields are filled in; the full validation happens in
            // PasswordHelper.ValidatePassword when saving.
            if (!String.IsNullOrEmpty(OldPassword) && !String.IsNullOrEmpty(NewPassword) && !String.IsNullOrEmpty(ConfirmNewPassword))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs as async void from the save command. A local validation failure shows its message
        /// and makes no server call. Otherwise the password change is sent under a progress dialog.
        /// Success clears the form and returns to the profile view, while failure leaves the form
        /// open with an error message.
        /// </summary>
        private async void OnRequestProcessPasswordChangeCommand()
        {
            string message = "";
            if (!PasswordHelper.ValidatePassword(_oldPassword, _newPassword, _confirmNewPassword, out message))
            {
                this.ErrorMessage = message;
                return;
            }
            var progressController =
                await DialogManager.ShowProgressAsync(Strings.ChangePassword_ChangePassword, Strings.ChangePassword_Updating);
            var result = await apiService.ChangePassword(OldPassword, NewPassword);
            // The progress dialog is closed before the result is inspected, so both the success
            // and error paths run with it dismissed.
            await progressController.CloseAsync();
            if (!result.HasError)
            {
                this.OnRequestClosePassView();                
            }
            else
            {
                // An InvalidSessionException from this call is reported as a wrong old password;
                // any other error shows the exception's own message.
                if (result.Exception is InvalidSessionException)
                {
                    this.ErrorMessage = Strings.ERROR_WRONG_OLDPASSWORD;
                }
                else
                {
                    this.ErrorMessage = result.Exception.Message;
                }
            }
        }

        /// <summary>
        /// Clears the inputs and the error text so the form starts empty next time, then returns to
        /// the profile view, or to the external page in that mode.
        /// </summary>
        private void OnRequestClosePassView()
        {
            this.OldPassword = string.Empty;
            this.NewPassword = string.Empty;
            this.ConfirmNewPassword = string.Empty;
            this.ErrorMessage = string.Empty;
            ProfileViewOpen();
        }

        public void RaiseNewPasswordSaved(object newPassword)
        {
            if (OnNewPasswordSaved != null)
            {
                // The argument is cast to string, so any non-string object throws
                // InvalidCastException; null passes through as a null NewPassword.
                OnNewPasswordSaved(this, new NewPasswordEventArgs { NewPassword = (string)newPassword });
            }
        }
        #endregion

        #region Email Subscription
        public bool? SubscribeICalendar
        {
            get
            {
                if (this.Me != null)
                {
                    if (this.Me.UserSubscription != null)
                    {
                        // A missing profile or missing subscription reads as false. The setter
                        // writes through to UserSubscription, so it needs an existing subscription
                        // object.
                        subscribeICalendar = this.Me.UserSubscription.iCalSend;
                    }
                    else
                    {
                        subscribeICalendar = false;
                    }
                }
                else
                {
                    subscribeICalendar = false;
                }
                return subscribeICalendar;
            }
            set
            {
                subscribeICalendar = value;
                this.Me.UserSubscription.iCalSend = subscribeICalendar;
                base.OnPropertyChanged("SubscribeICalendar");
            }
        }

        public bool IsICalendarEnabled
        {
            get { return repository.ConfigModel.IsEnableICalendarSetting; }
        }

        #endregion Email Subscription

        #region METHODS

        /// <summary>
        /// Exactly the flags passed become Visible. Passing all false hides every internal view,
        /// which is what the external-page path and ProfileViewClose rely on.
        /// </summary>
        private void ProfileView(bool profile, bool edit, bool password)
        {
            ProfileVisibility = profile ? Visibility.Visible : Visibility.Collapsed;
            EditVisibility = edit ? Visibility.Visible : Visibility.Collapsed;
            ChangePassVisibility = password ? Visibility.Visible : Visibility.Collapsed;
        }
        public void ProfileViewOpen()
        {
            // In external mode, this returns early without a quota request and without any of the
            // property notifications below.
            if (IsProfilePageDisplayTOB)
            {
                ViewProfilePageTOB();
                return;
            }
            ProfileView(true, false, false);
            // The quota is fetched through a callback, and Quota changes only on success, so a
            // failed request keeps the previous quota. The notifications below fire straight away,
            // before the quota arrives; the Quota setter raises its own change when the result
            // comes in.
            apiService.GetUserQuota((args) =>
            {
                if (!args.HasError)
                {
                    Quota = UserQuota.FromMeta(args.Result);
                }
            },
                apiService.UserID);
            OnPropertyChanged("Me");
            OnPropertyChanged("CultureNativeName");
            OnPropertyChanged("KanaVisibility");
            OnPropertyChanged("Subscription");
            OnPropertyChanged("Quota");
            OnPropertyChanged("IsICalendarEnabled");
            OnPropertyChanged("SubscribeICalendar");
        }

        private bool IsNetworkAvailable() 
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        private void ProfileEditOpen()
        {
            // Without a network nothing happens and the current view stays as it is.
            if (IsNetworkAvailable())
            {
                // A new edit view-model is created on each open from the current Me and Quota. Its
                // three events, wired below, decide which view follows.
                ProfileEditViewModel = new ProfileEditViewModel(Repository, apiService, Me, Quota);
                ProfileEditViewModel.ProfileEditView += (target, args) =>
                {
                    ProfileView(false, true, false);
                };

                ProfileEditViewModel.ProfileUpdateCancelled += (target, args) =>
                {
                    ProfileViewOpen();
                    ProfileEditViewModel = null;
                };

                // ProfileViewOpen runs before UpdateProfile, and ProfileEditViewModel is cleared
                // last because UpdateProfile reads the edited data from it.
                ProfileEditViewModel.ProfileUpdated += (target, args) =>
                {
                    ProfileViewOpen();
                    UpdateProfile(ProfileEditViewModel.UpdateProfile);
                    ProfileEditViewModel = null;
                };
            }
        }

        public void ProfileViewClose()
        {
            ProfileView(false, false, false);
            // Hides all internal views, then reloads the profile only if the external page had
            // been opened.
            ReloadProfileWhenTOBPanelIsClosed();
        }

        public bool IsProfilePageDisplayTOB
        {
            get => isProfilePageDisplayTOB;
            set => SetProperty(ref isProfilePageDisplayTOB, value);
        }

        public string TOBProfileUrlString
        {
            get => tobProfileUrlString;
            set => SetProperty(ref tobProfileUrlString, value);
        }

        public TOBJSScript JsScript
        {
            get => jsScript;
            set => SetProperty(ref jsScript, value);
        }

        #region TOB_Page
        
        public event EventHandler TOBProfilePageCloseNotification;
        public void RaiseTOBProfilePageCloseNotification()
        {
            TOBProfilePageCloseNotification?.Invoke(this, null);
        }

        /// <summary>
        /// Runs as async void. It hides the internal views and asks the API for a browser key for
        /// "Profile". An error or an empty key is logged and leaves TOBProfileUrlString unchanged.
        /// Otherwise the URL is built from the server name and the key. Setting the URL also marks
        /// the page as opened for ReloadProfileWhenTOBPanelIsClosed.
        /// </summary>
        private async void ViewProfilePageTOB()
        {
            ProfileView(false, false, false);
            AsyncResult<BrowserMeta> result = await repository.ApiService.GetBrowserKeyForTOBPage("Profile");
            if (result.HasError)
            {
                App.logger.ErrorFormat("Failed to get Browser Key for TOB Profile Page: {0} \r\n\t\t\t {1}", result.ErrorMessage, result.Exception);
                return;
            }
            if (string.IsNullOrEmpty(result.Result.Key))
            {
                App.logger.WarnFormat("Browser Key Is Empty: {0}", string.IsNullOrEmpty(result.Result.Key));
                return;
            }
            TOBProfileUrlString = TOBPageLinkHelper.TOBPageProfileLink(repository.ApiService.ServerName, result.Result.Key);
        }

        public void OnCloseNotify(int reason)
        {
            RaiseTOBProfilePageCloseNotification();
        }

        #endregion TOB_Page

        #region ReloadProfileWhenTOBPanelIsClosed
        private async void ReloadProfileWhenTOBPanelIsClosed()
        {
            // The reload runs only in external mode and only after a URL was set, so closing the
            // panel without ever loading the page does no server call.
            if (!IsProfilePageDisplayTOB) { return; }
            if (string.IsNullOrEmpty(TOBProfileUrlString)) { return; }

            try
            {
                await repository.ProfileModel.LoadProfileInfo(repository.ConfigModel.IsEnableICalendarSetting);
                // After the reload, the application culture is switched to the profile's language
                // so that a language change made on the external page takes effect.
                App.SetCulture(new CultureInfo(repository.ProfileModel.UserProfile.Language));
            }

            catch (Exception ex)
            {
                App.logger.ErrorFormat("Error in Reloading Profile Info after closing TOB Profile Panel. {0} \r\n ->{1} \r\n ->{2}", ex.Message, ex.InnerException, ex.StackTrace);
                return;
            }
            finally
            {
                // The URL is cleared on both success and failure, including the early return in
                // the catch. The next close therefore reloads again only after the page is
                // reopened.
                TOBProfileUrlString = null;
            }
        }

        #endregion ReloadProfileWhenTOBPanelIsClosed

        #endregion METHODS
    }
}
