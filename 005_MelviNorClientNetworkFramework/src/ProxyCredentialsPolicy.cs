using System;
using System.Net;

namespace MelviNor.Client.NetworkFramework
{
    /// <summary>
    /// Credential policy set while proxy credentials are in use: a challenge from the proxy that
    /// the request goes through gets the credentials; a challenge from any other host gets them
    /// only when the request carries credentials of its own.
    /// </summary>
    public class ProxyCredentialsPolicy : ICredentialPolicy
    {
        private static readonly ProxyCredentialsPolicy instance = new ProxyCredentialsPolicy();

        public static ProxyCredentialsPolicy GetInstance
        {
            get { return instance; }
        }

        private ProxyCredentialsPolicy()
        {
        }

        public bool ShouldSendCredential(Uri challengeUri, WebRequest request, NetworkCredential credential, IAuthenticationModule authenticationModule)
        {
            IWebProxy proxy = request.Proxy;
            if (proxy != null && !proxy.IsBypassed(request.RequestUri) && proxy.GetProxy(request.RequestUri) == challengeUri)
            {
                return true;
            }
            return request.Credentials != null;
        }
    }
}
