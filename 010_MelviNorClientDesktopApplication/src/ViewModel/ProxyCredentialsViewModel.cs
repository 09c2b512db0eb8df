using System;
using System.Net;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The proxy sign-in asked for when a proxy wants authentication. Each OK makes a new
    /// credentials object, so a caller holding the old one can tell that new credentials came.
    /// A user name of the form DOMAIN\user carries its domain; with autoDomain a bare user name
    /// gets the domain of the Windows user. Where the configuration allows saving them, the user
    /// name and password saved with LocalConfig are filled in and each OK saves them.
    /// </summary>
    internal class ProxyCredentialsViewModel : ModelBase
    {
        private readonly Settings settings;
        private readonly bool autoDomain;
        private readonly LocalConfig localConfig;

        private string userName;
        private string password;
        private bool isNegotiateAuth;
        private RelayCommand okCommand;
        private RelayCommand cancelCommand;

        public event EventHandler<CloseEventArgs> CloseMessage;

        public ProxyCredentialsViewModel(Settings settings, bool autoDomain, LocalConfig localConfig)
        {
            this.settings = settings;
            this.autoDomain = autoDomain;
            this.localConfig = localConfig;
            if (localConfig.CanSaveProxyUsernamePassword)
            {
                userName = localConfig.ProxyUserName;
                password = PasswordSaver.Decrypt(localConfig.ProxyPassword_S0, localConfig.ProxyPassword_S1, localConfig.ProxyPassword_S2);
            }
        }

        public ICredentials Credentials { get; private set; }

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }

        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        /// <summary>
        /// True while the proxy asked for Windows (Negotiate) authentication and the signed-in
        /// Windows user's credentials are being tried.
        /// </summary>
        public bool IsNegotiateAuth
        {
            get { return isNegotiateAuth; }
            set { SetProperty(ref isNegotiateAuth, value); }
        }

        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(p =>
                {
                    Credentials = CreateCredentials();
                    // The password is kept (and saved) only as long as the configuration allows saving it.
                    if (!localConfig.CanSaveProxyUsernamePassword)
                    {
                        Password = string.Empty;
                    }
                    else
                    {
                        localConfig.SaveProxyCredentials(UserName, Password);
                    }

                    EventHandlerHelper.RaiseEvent(CloseMessage, this, new CloseEventArgs(true));
                }, p => !string.IsNullOrEmpty(UserName)));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(CloseMessage, this, new CloseEventArgs(false));
                }));
            }
        }

        private NetworkCredential CreateCredentials()
        {
            string user = UserName.Trim();
            string domain = null;
            int separator = user.IndexOf('\\');
            if (separator >= 0)
            {
                domain = user.Substring(0, separator);
                user = user.Substring(separator + 1);
            }
            else if (autoDomain)
            {
                domain = Environment.UserDomainName;
            }

            return domain == null ? new NetworkCredential(user, Password) : new NetworkCredential(user, Password, domain);
        }
    }
}
