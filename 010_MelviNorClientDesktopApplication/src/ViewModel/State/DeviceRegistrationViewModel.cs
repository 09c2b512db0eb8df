using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// The screen shown when the server wants this device registered before sign-in. The user
    /// enters a registration key, given by an administrator or, when self registration is
    /// allowed, sent by mail on request; the device is registered under this computer's name.
    /// Continuing after a registration goes back to the sign-in, which checks activation again;
    /// cancelling signs out.
    /// </summary>
    class DeviceRegistrationViewModel : BaseMainViewModel
    {
        private readonly IAPIService apiService;

        private readonly MetroDialogSettings progressSettings = new MetroDialogSettings()
        {
            AnimateShow = true,
            AnimateHide = false
        };

        private bool isRegistrationForm;
        private string password;
        private bool isRegistered;
        private bool isExecuting;
        private RelayCommand registerCommand;
        private RelayCommand requestCodeCommand;
        private RelayCommand cancelCommand;

        public event EventHandler CancelClicked;
        public event EventHandler UserMelviNorClicked;

        public DeviceRegistrationViewModel(IAPIService apiService) : base(false)
        {
            Title = Strings.WindowTitle_DeviceRegistration;
            this.apiService = apiService;
        }

        /// <summary>
        /// True when the key comes from an administrator; false when the user may ask for one by
        /// mail.
        /// </summary>
        public bool IsRegistrationForm
        {
            get { return isRegistrationForm; }
            set
            {
                if (SetProperty(ref isRegistrationForm, value))
                {
                    OnPropertyChanged(nameof(InputKeyMessage));
                    OnPropertyChanged(nameof(RequestCodeVisibility));
                }
            }
        }

        public string InputKeyMessage
        {
            get { return IsRegistrationForm ? Strings.Registration_Message_InputKey_From_Admin : Strings.Registration_Message_InputKey_From_Mail; }
        }

        public Visibility RequestCodeVisibility
        {
            get { return IsRegistrationForm ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// The registration key.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        public bool IsRegistered
        {
            get { return isRegistered; }
            private set { SetProperty(ref isRegistered, value); }
        }

        private bool IsExecuting
        {
            get { return isExecuting; }
            set
            {
                isExecuting = value;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Registers the device with the key; once registered, the same command continues to the
        /// sign-in.
        /// </summary>
        public ICommand RegisterCommand
        {
            get
            {
                return registerCommand ?? (registerCommand = new RelayCommand(async p =>
                {
                    if (IsRegistered)
                    {
                        EventHandlerHelper.RaiseEvent(UserMelviNorClicked, this);
                        return;
                    }

                    IsExecuting = true;
                    var progressController = await DialogManager.ShowProgressAsync(Strings.Registration_Header, Strings.PLEASE_WAIT, settings: progressSettings);
                    var result = await apiService.RegisterDevice(Password.Trim(), Environment.MachineName);
                    await progressController.CloseAsync();
                    IsExecuting = false;

                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Strings.Registration_Title_Failed, result.Exception);
                        return;
                    }

                    if (!result.Result)
                    {
                        await TOErrorDialog.ShowError(Strings.Registration_Title_Failed, Strings.Registration_Message_Failed);
                        return;
                    }

                    IsRegistered = true;
                    await DialogManager.ShowMessageAsync(Strings.Registration_Title_Success, Strings.Registration_Message_Success);
                    EventHandlerHelper.RaiseEvent(UserMelviNorClicked, this);
                }, p => !IsExecuting && (IsRegistered || !string.IsNullOrWhiteSpace(Password))));
            }
        }

        /// <summary>
        /// Asks the server to mail a registration key to the signed-in user.
        /// </summary>
        public ICommand RequestCodeCommand
        {
            get
            {
                return requestCodeCommand ?? (requestCodeCommand = new RelayCommand(async p =>
                {
                    IsExecuting = true;
                    var result = await apiService.RequestRegistrationKey();
                    IsExecuting = false;
                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Title, result.Exception);
                    }
                }, p => !IsExecuting && !IsRegistrationForm));
            }
        }

        /// <summary>
        /// Signs out and goes back to the sign-in; the sign-out error, if any, is shown first.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(async p =>
                {
                    IsExecuting = true;
                    var progressController = await DialogManager.ShowProgressAsync(Strings.Canceling, Strings.PLEASE_WAIT, settings: progressSettings);
                    var result = await apiService.Logout();
                    await progressController.CloseAsync();
                    IsExecuting = false;
                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Title, result.Exception);
                    }

                    Password = string.Empty;
                    EventHandlerHelper.RaiseEvent(CancelClicked, this);
                }, p => !IsExecuting));
            }
        }
    }
}
