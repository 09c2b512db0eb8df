/*
 * Runs a forgot-password form: the user picks a server and enters an identity, and the reset
 * command becomes available once both are non-empty. The request runs behind a non-cancelable
 * progress dialog. On success, IsForgotPasswordView switches the view from the form to a
 * check-mail panel; errors appear in a dialog instead. The OK and Cancel commands only raise
 * events, leaving the window handling to whoever subscribes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    class ForgotPasswordViewModel : BaseMainViewModel
    {
        readonly IAPIService apiService;

        public ObservableCollection<string> ServerNames { get; set; }
        private string serverName;
        private string userIdentity;
        private bool _isForgotPasswordView = true;

        public ForgotPasswordViewModel(IAPIService apiService) : base(false)
        {
            Title = Strings.WindowTitle_ForgotPassword;
            this.apiService = apiService;
            // The server choices are built from the saved ServerName setting.
            ServerNames = SettingsHelper.CreateServerNames(Properties.Settings.Default.ServerName);
        }

        public bool IsForgotPasswordView
        {
            get
            {
                return _isForgotPasswordView;
            }
            // No notification is raised for this property itself, only for the two visibility
            // properties derived from it, which are always opposite. For example, true gives the
            // form Visible and the mail panel Hidden.
            set
            {
                _isForgotPasswordView = value;
                OnPropertyChanged(nameof(ForgotPasswordVisibility));
                OnPropertyChanged(nameof(CheckMailVisibility));
            }
        }

        public Visibility ForgotPasswordVisibility
        {
            get
            {
                if (!_isForgotPasswordView)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public Visibility CheckMailVisibility
        {
            get
            {
                if (!_isForgotPasswordView)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }


        public string ServerName
        {
            get { return serverName; }
            set
            {
                serverName = value;
                OnPropertyChanged(nameof(ServerName));
            }
        }

        public string UserIdentity
        {
            get { return userIdentity; }
            set
            {
                userIdentity = value;
                OnPropertyChanged(nameof(UserIdentity));
            }
        }

        RelayCommand _passwordResetCommand;
        public ICommand PasswordResetCommand
        {
            get
            {
                // The command is created once and cached. WPF calls CanRequest again whenever it
                // re-queries commands.
                return _passwordResetCommand = _passwordResetCommand ?? new RelayCommand(
                     param => DoRequestPasswordReset(),
                    param => CanRequest());
            }
        }

        public event EventHandler CancelClicked;
        RelayCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand = _cancelCommand ?? new RelayCommand(
                    param => DoCancel(),
                    param => true);
            }
        }

        public event EventHandler OkClicked;
        RelayCommand _okCommand;
        public ICommand OKCommand
        {
            get
            {
                return _okCommand = _okCommand ?? new RelayCommand(
                    param => DoOK(),
                    param => true);
            }
        }

        /// <summary>
        /// The progress dialog is closed before the result is examined, so an error dialog never
        /// opens on top of it. The first condition holds exactly when HasError is false. An
        /// AuthorizationException gets a fixed message, and any other error shows the exception
        /// itself.
        /// </summary>
        async void DoRequestPasswordReset()
        {
            var progressSettings = new MetroDialogSettings()
            {
                AnimateShow = true,
                AnimateHide = false
            };

            var progressController = await DialogManager.ShowProgressAsync(Strings.ChangePassword_Updating, Strings.PLEASE_WAIT, isCancelable: false, settings: progressSettings);

            var result = await apiService.RequestPasswordReset(ServerName, UserIdentity);

            await progressController.CloseAsync();

            if (!result.HasError == true)
            {
                IsForgotPasswordView = false;
            }
            else if (result.Exception is AuthorizationException)
            {
                await TOErrorDialog.ShowError(Title, Strings.UNAUTHORIZED_OPERATION);
            }
            else
            {
                await TOErrorDialog.ShowError(Title, result.Exception);
            }
        }



        private void DoOK()
        {
            // Raised with null event args; subscribers get only the sender.
            OkClicked?.Invoke(this, null);
        }

        private void DoCancel()
        {
            CancelClicked?.Invoke(this, null);
        }

        /// <summary>
        /// Whitespace-only text counts as non-empty, so it passes this check.
        /// </summary>
        private bool CanRequest()
        {
            if (!String.IsNullOrEmpty(ServerName) && !String.IsNullOrEmpty(UserIdentity))
            {
                return true;
            }
            return false;
        }
    }
}
