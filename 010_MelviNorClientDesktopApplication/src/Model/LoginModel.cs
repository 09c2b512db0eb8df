/*
 * Runs login requests through the injected API service and publishes the outcome through
 * properties whose setters call OnPropertyChanged. Each call awaits the service, then sets
 * LoginStatus to LoginError on failure, or on success stores the state it needs before changing
 * LoginStatus. Login and LoginOpenId convert the returned meta into ActivationStatus and end at
 * LoginComplete. GetLoginUrl ends at None and returns an authorization URL string instead. Error
 * and ActivationStatus are assigned before LoginStatus, so handlers of a status change read
 * current values.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class LoginModel : ModelBase
    {
        private LoginStatusType loginStatus;
        private Exception error;
        private ActivationStatus activationStatus;

        private IAPIService apiService;

        public LoginStatusType LoginStatus
        {
            get { return loginStatus; }
            // Notifies on every assignment, even when the value is unchanged, so repeated
            // Requesting states still fire.
            set
            {
                loginStatus = value;
                OnPropertyChanged(nameof(LoginStatus));
            }
        }

        public Exception Error
        {
            get { return error; }
            set
            {
                error = value;
                OnPropertyChanged(nameof(Error));
            }
        }

        public ActivationStatus ActivationStatus
        {
            get { return activationStatus; }
            set
            {
                activationStatus = value;
                OnPropertyChanged(nameof(ActivationStatus));
            }
        }

        public LoginModel(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        /// <summary>
        /// Arguments go to the service unchanged, and the status moves from Requesting to
        /// LoginError or LoginComplete.
        /// </summary>
        public async Task Login(string serverName, string userName, string password, string deviceType, string credentialType)
        {
            LoginStatus = LoginStatusType.Requesting;
            App.logger.Info($"Login Call Request");
            AsyncResult<ActivationStatusMeta> result =
                await apiService.Login(serverName, userName, password, deviceType, credentialType);
            App.logger.Info($"Login Call Result");

            // On failure the previous ActivationStatus is kept and only Error is set, before
            // LoginError so listeners of LoginError read it.
            if (result.HasError)
            {
                Error = result.Exception;
                LoginStatus = LoginStatusType.LoginError;
                return;
            }

            // Assigned before LoginComplete so handlers of that status change see the new
            // activation.
            this.ActivationStatus = ActivationStatus.FromMeta(result.Result);

            LoginStatus = LoginStatusType.LoginComplete;
        }
        
        /// <summary>
        /// Returns null on failure without setting Error. On success the status resets to None,
        /// because only the URL was fetched and no login happened.
        /// </summary>
        public async Task<string> GetLoginUrl(string serverName)
        {
            LoginStatus = LoginStatusType.Requesting;

            AsyncResult<LoginInfoMeta> result = await apiService.FetchLoginInfo(serverName);

            if (result.HasError)
            {
                LoginStatus = LoginStatusType.LoginError;
                return null;
            }

            LoginStatus = LoginStatusType.None;

            // Every query value comes from the fetched login info as it is, except response_mode
            // and state, which are fixed strings.
            return $"{result.Result.EndPoint}?client_id={result.Result.AppId}&redirect_uri={result.Result.RedirectUrl}&response_mode=form_post&response_type={result.Result.ResponseType}&scope={result.Result.Scope}&prompt={result.Result.Prompt}&state=windows&nonce={result.Result.Nonce}";
        }

        /// <summary>
        /// Unlike Login, it never sets Requesting, so the status goes straight from its prior value
        /// to LoginError or LoginComplete.
        /// </summary>
        public async Task LoginOpenId(string serverName, string idToken, string deviceType, string credentialType)
        {
            AsyncResult<ActivationStatusMeta> result = await apiService.LoginByIdToken(serverName, idToken, deviceType,
                credentialType);

            if (result.HasError)
            {
                Error = result.Exception;
                LoginStatus = LoginStatusType.LoginError;
                return;
            }

            this.ActivationStatus = ActivationStatus.FromMeta(result.Result);
            LoginStatus = LoginStatusType.LoginComplete;
        }
    }
}
