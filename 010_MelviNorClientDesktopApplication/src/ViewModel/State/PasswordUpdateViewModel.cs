/*
 * Password change form that collects old, new and confirmation passwords. Save is enabled only
 * when all three are non-empty. Saving runs local validation, shows a progress dialog around the
 * API call, and raises OnNewPasswordSaved only on success. Cancel logs out behind a progress
 * dialog, then clears the fields and raises both cancel events whether or not logout failed.
 */
using System;
using System.Windows.Input;
using System.Windows;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Desktop.Application.MVVM;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    using Utilities = MelviNor.Client.Utilities;
    class PasswordUpdateViewModel:BaseMainViewModel
    {
        private Visibility _formVisibility;
        private bool _isFocused;

        /// <summary>
        /// Progress dialog animates in but closes without animation, so the error dialog that may
        /// follow appears at once.
        /// </summary>
        MetroDialogSettings progressSettings = new MetroDialogSettings()
        {
            AnimateShow = true,
            AnimateHide = false
        };

        MetroDialogSettings requestErrorSettings = new MetroDialogSettings()
        {
            AnimateShow = true,
            AnimateHide = false
        };
        private readonly IAPIService apiService;

        /// <summary>
        /// Only this constructor sets Title; it leaves apiService unassigned (null).
        /// </summary>
        public PasswordUpdateViewModel()
            : base(false)
        {
            this.Title = Resources.Strings.WindowTitle_PasswordUpdate;
        }

        /// <summary>
        /// Calls the base parameterless constructor implicitly, so Title is not set here.
        /// </summary>
        public PasswordUpdateViewModel(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        string _oldPassword;
        public string OldPassword
        {
            get { return _oldPassword; }
            set
            {
                _oldPassword = value;
                OnPropertyChanged("OldPassword");
            }
        }

        string _newPassword;
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }

        string _confirmNewPassword;

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                _isFocused = value;

                this.OnPropertyChanged("IsFocused");
            }
        }

        /// <summary>
        /// Focus follows visibility: Visible sets IsFocused to true, and both Hidden and Collapsed
        /// set it to false.
        /// </summary>
        public Visibility FormVisibility
        {
            get { return _formVisibility; }
            set
            {
                _formVisibility = value;

                if (value == Visibility.Visible)
                {

                    IsFocused = true;
                }
                else
                {
                    IsFocused = false;
                }

                this.OnPropertyChanged("FormVisibility");


            }
        }


        public string ConfirmNewPassword
        {
            get { return _confirmNewPassword; }
            set
            {
                _confirmNewPassword = value;
                OnPropertyChanged("ConfirmNewPassword");
            }
        }

        public event EventHandler<NewPasswordEventArgs> OnNewPasswordSaved;

        /// <summary>
        /// newPassword is cast to string, so a non-string argument throws InvalidCastException.
        /// </summary>
        public void RaiseNewPasswordSaved(object newPassword)
        {
            if (OnNewPasswordSaved != null)
            {
                OnNewPasswordSaved(this, new NewPasswordEventArgs() { NewPassword = (string)newPassword });
            }
        }

        public event EventHandler OnCancelChangePassword;

        public void RaiseCancelChangePassword()
        {
            if (OnCancelChangePassword != null)
            {
                OnCancelChangePassword(this, null);
            }
        }

        private UIFramework.RelayCommand _saveCommand;
        public ICommand SaveCommand {
            get {
                if (_saveCommand == null)
                {
                    _saveCommand = new UIFramework.RelayCommand(
                        (param) => {
                            DoSave();
                        }, (param) => {
                            return CanSave();
                        });
                }
                return _saveCommand;
            }
        }

        public event EventHandler CancelClicked;
        private UIFramework.RelayCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new UIFramework.RelayCommand(
                        (param) => {
                            DoCancel();
                        }, (param) => {
                            return true;
                        });
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Example: if ValidatePassword rejects the input, its message is shown and the API is
        /// never called. The progress dialog is closed before the result is examined, so error
        /// dialogs do not stack on it. An InvalidSessionException from ChangePassword is shown as a
        /// wrong old password. On success the fields are kept and only OnNewPasswordSaved is
        /// raised.
        /// </summary>
        private async void DoSave() {
            string errorMessage = "";
            if (!PasswordHelper.ValidatePassword(OldPassword, NewPassword, ConfirmNewPassword, out errorMessage))
            {
                await TOErrorDialog.ShowError(Title, errorMessage);
                return;
            }
                    
            var progressController = await UIFramework.View.Controls.Dialogs.DialogManager.ShowProgressAsync(Resources.Strings.ChangePassword_ChangePassword,
                Resources.Strings.PLEASE_WAIT,
                settings: progressSettings);

            var result = await apiService.ChangePassword(OldPassword, NewPassword);

            await progressController.CloseAsync();
            if (result.HasError)
            {
                
                if (result.Exception is InvalidSessionException)
                {
                    await TOErrorDialog.ShowError(Title, Resources.Strings.ERROR_WRONG_OLDPASSWORD);
                    return;
                }
                else
                {
                    await TOErrorDialog.ShowError(Title, result.Exception);
                }
                return;
            }

            RaiseNewPasswordSaved(NewPassword);
            return;
        }

        /// <summary>
        /// A logout error is shown but does not stop the cancel: the fields are still cleared,
        /// which also disables Save, and both cancel events still fire, OnCancelChangePassword
        /// first.
        /// </summary>
        private async void DoCancel() {
            
            var progressController = await UIFramework.View.Controls.Dialogs.DialogManager.ShowProgressAsync(Resources.Strings.Canceling,
                    Resources.Strings.PLEASE_WAIT,
                    settings: progressSettings);

            AsyncResult<bool> result = await apiService.Logout();

            await progressController.CloseAsync();
            if (result.HasError)
            {
                await TOErrorDialog.ShowError(Title, result.Exception);
            }

            OldPassword = "";
            NewPassword = "";
            ConfirmNewPassword = "";
            RaiseCancelChangePassword();
            Utilities.EventHandlerHelper.RaiseEvent(this.CancelClicked, this);
        }

        /// <summary>
        /// Checks only for null or empty fields; whitespace-only input passes here and is left to
        /// ValidatePassword.
        /// </summary>
        private bool CanSave() {
            if (string.IsNullOrEmpty(OldPassword) || string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(ConfirmNewPassword))
            {
                return false;
            }
            return true;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
