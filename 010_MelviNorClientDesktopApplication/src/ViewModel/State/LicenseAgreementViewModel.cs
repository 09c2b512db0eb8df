/*
 * Shows a license agreement parsed from a localized XAML resource and reports the user's choice.
 * Agreeing sends the acceptance to the API service behind a progress dialog and raises
 * AgreeAgreement only if the call succeeds. Disagreeing logs out behind a progress dialog and
 * raises DisagreeAgreement whatever the outcome. An owning view model subscribes to both events
 * and decides which screen follows.
 */
using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.Resources;
using System.Windows.Markup;
using System.Windows.Documents;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// Holds no navigation logic of its own; the login flow creates it when activation reports that
    /// the license must be accepted, and it hands the decision back through its two events.
    /// </summary>
    class LicenseAgreementViewModel : BaseMainViewModel
    {
        private readonly IAPIService apiService;

        /// <summary>
        /// Read by the can-execute predicate of AgreeCommand; the setter raises change notification
        /// on every assignment, even when the value is unchanged.
        /// </summary>
        private bool userAgreed;
        public bool UserAgreed
        {
            get { return userAgreed; }
            set
            {
                userAgreed = value;
                OnPropertyChanged(nameof(UserAgreed));
            }
        }

        /// <summary>
        /// Null when the resource's root element is not a FlowDocument, because the constructor
        /// assigns the parse result through an as cast.
        /// </summary>
        private FlowDocument agreementContent;
        public FlowDocument AgreementContent
        {
            get { return agreementContent; }
            set
            {
                agreementContent = value;
                OnPropertyChanged(nameof(AgreementContent));
            }
        }

        private const string MELVINOR_DEFAULT_LOGO_PATH = "Resources/melvinor_logo_transparent.png";
        private string logoImage = MELVINOR_DEFAULT_LOGO_PATH;
        public string LogoImage
        {
            get => logoImage;
            set
            {
                logoImage = value;
                OnPropertyChanged(nameof(LogoImage));
            }
        }

        public event EventHandler AgreeAgreement;

        private RelayCommand agreeCommand;
        public ICommand AgreeCommand
        {
            get
            {
                // Created on first read and cached, so every later read returns the same command
                // instance.
                return agreeCommand ?? (agreeCommand = new RelayCommand(param =>
                {
                    OnRequestCheckedAgreement();
                }, param =>
                {
                    // The agree action is only executable while UserAgreed is true.
                    return UserAgreed;
                }));
            }
        }

        public event EventHandler DisagreeAgreement;

        private RelayCommand disagreeCommand;
        public ICommand DisagreeCommand
        {
            get
            {
                if (disagreeCommand == null)
                {
                    disagreeCommand = new RelayCommand(param =>
                    {
                        OnRequestDisagreement();
                    }, param =>
                    {
                        // Disagreeing is always executable, independent of UserAgreed.
                        return true;
                    });
                }

                return disagreeCommand;
            }
        }

        private MetroDialogSettings progressSettings = new MetroDialogSettings
        {
            AnimateShow = true,
            AnimateHide = false,
        };

        private MetroDialogSettings requestErrorSettings = new MetroDialogSettings
        {
            AnimateShow = true,
            AnimateHide = false,
        };

        public LicenseAgreementViewModel(IAPIService apiService) : base(false)
        {
            Title = Strings.WindowTitle_LicenseAgreement;
            this.apiService = apiService;
            // XamlReader.Parse throws on malformed markup, so a broken resource string makes
            // construction fail.
            AgreementContent = XamlReader.Parse(Strings.TermsOfService_LicenseAgreementContent) as FlowDocument;
        }

        private async void OnRequestCheckedAgreement()
        {
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Strings.TermsOfService_SendingAcceptance, Strings.PLEASE_WAIT, false, null, progressSettings);
            
            AsyncResult<bool> result = await apiService.AcceptServiceAgreement();

            // The progress dialog is closed before the result is inspected, so the error dialog
            // never appears on top of it.
            await progressController.CloseAsync();

            // On failure no event is raised, so this screen stays current and the user can press
            // Agree again.
            if (result.HasError)
            {
                await TOErrorDialog.ShowError(Title, result.Exception);
            }
            else
            {
                AgreeAgreement?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void OnRequestDisagreement()
        {
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Strings.Canceling, Strings.PLEASE_WAIT, false, null, progressSettings);

            AsyncResult<bool> result = await apiService.Logout();

            await progressController.CloseAsync();

            if (result.HasError)
            {
                await TOErrorDialog.ShowError(Title, result.Exception);
            }

            // Raised with null event arguments after the logout attempt, even when logout reported
            // an error.
            DisagreeAgreement?.Invoke(this, null);
        }
    }
}
