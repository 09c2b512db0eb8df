/*
 * Runs a local proxy server on a fixed port that relays traffic for one https server through the
 * system proxy. When the upstream proxy asks for authentication, the server calls back into
 * GetProxyCredentials. That callback reuses known credentials where it can and otherwise asks the
 * user on the UI thread, using either the default network credentials or a modal credentials
 * window. CreateIntenalProxy must run before StopIntenalProxy, which otherwise throws because
 * proxyServer is still null.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Model
{
    class InternalProxyModel
    {
        private ProxyCredentialsViewModel proxyCredentialViewModel;
        private ProxyServer.ProxyServer proxyServer;
        private ICredentials proxyCredentials;

        private string serverName;

        /// <summary>
        /// Local port the internal proxy listens on.
        /// </summary>
        private const int INTERNAL_PROXY_PORT = 4503;

        private LocalConfig localConfig;

        public InternalProxyModel(ICredentials proxyCredentials, string serverName, LocalConfig localConfig)
        {
            this.proxyCredentials = proxyCredentials;
            this.serverName = serverName;
            this.localConfig = localConfig;
        }

        public void CreateIntenalProxy()
        {
            var systemProxy = WebRequest.GetSystemWebProxy();

            proxyServer = new ProxyServer.ProxyServer(GetProxyCredentials, proxyCredentials, INTERNAL_PROXY_PORT, systemProxy);
            var uri = new Uri(string.Format("https://{0}", serverName));
            proxyServer.StartProxyServer(uri);
        }
        private readonly object credentialLockObject = new object();

        /// <summary>
        /// Callback given to ProxyServer. oldCredentials are the ones that just failed, so only a
        /// different object is worth returning. A null return means no credentials were obtained.
        /// </summary>
        private ICredentials GetProxyCredentials(ICredentials oldCredentials, bool autoDomain, bool isNegotiateAuth = false, int tryCount = 0)
        {
            // The lock is held while the dialog is open, so concurrent callers wait. A second
            // caller whose oldCredentials is not the new object then gets the entered credentials
            // from the first check without a second dialog.
            lock (credentialLockObject)
            {
                // One view model is kept for the model's lifetime, so credentials entered earlier
                // stay available to later calls.
                if (proxyCredentialViewModel == null)
                {
                    proxyCredentialViewModel = new ProxyCredentialsViewModel(Settings.Default, autoDomain, localConfig);
                }

                // Comparison is by reference. Credentials equal in content but a different object
                // still count as new.
                if (proxyCredentialViewModel.Credentials != null && oldCredentials != proxyCredentialViewModel.Credentials)
                {
                    return proxyCredentialViewModel.Credentials;
                }

                // Credentials already held by RestApiHelper are tried next, before the user is
                // asked.
                if (RestApiHelper.ProxyCredentials != null && RestApiHelper.ProxyCredentials != oldCredentials)
                {
                    return RestApiHelper.ProxyCredentials;
                }

                ICredentials credential = null;
                // Invoke runs synchronously on the UI thread, so credential is set before the
                // return below reads it.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // Only on the first attempt of a negotiate challenge are the current Windows
                    // login credentials used silently. Later attempts fall through to the dialog.
                    if (tryCount == 0 & isNegotiateAuth)
                    {
                        App.logger.InfoFormat("Internal Proxy assigns Credentials", Array.Empty<object>());
                        proxyCredentialViewModel.IsNegotiateAuth = true;
                        credential = CredentialCache.DefaultNetworkCredentials;
                    }
                    else
                    {
                        var proxyCredentialsWindow = new ProxyCredentialsWindow
                        {
                            DataContext = this.proxyCredentialViewModel,
                            Owner = System.Windows.Application.Current.MainWindow,
                        };

                        // tie viewmodel and view with close window event
                        EventHandler<CloseEventArgs> closeHandler = delegate (object target, CloseEventArgs args)
                        {
                            proxyCredentialsWindow.DialogResult = args.DialogResult;
                            proxyCredentialsWindow.Close();
                        };

                        // subscribe to the message
                        proxyCredentialViewModel.CloseMessage += closeHandler;

                        // unsubscribe when the window is closed
                        proxyCredentialsWindow.Closed += delegate (object target, EventArgs args)
                        {
                            // Removing the handler keeps the long-lived view model from holding
                            // closed windows and trying to close them again.
                            proxyCredentialViewModel.CloseMessage -= closeHandler;
                        };

                        // A cancelled or closed dialog yields null, so the request proceeds
                        // without new credentials.
                        if (proxyCredentialsWindow.ShowDialog().GetValueOrDefault())
                        {
                            credential = proxyCredentialViewModel.Credentials;
                        }
                    }
                }));

                return credential;
            }
        }

        public void StopIntenalProxy()
        {
            proxyServer.StopProxyServer();
        }
    }
}
