namespace MelviNor.Client.NetworkFramework.Authentication.Ntlm
{
    /// <summary>
    /// Holds the account of an NTLM authentication and starts sessions with it.
    /// </summary>
    public class NtlmAuthenticator
    {
        public enum NtlmVersion
        {
            ntlmv2
        }

        public enum ConnectionType
        {
            connectionOriented
        }

        private readonly string workstation;
        private readonly string domain;
        private readonly string username;
        private readonly string password;

        public NtlmAuthenticator(NtlmVersion version, ConnectionType connectionType, string workstation, string domain, string username, string password)
        {
            this.workstation = workstation ?? string.Empty;
            this.domain = domain ?? string.Empty;
            this.username = username ?? string.Empty;
            this.password = password ?? string.Empty;
        }

        /// <summary>
        /// A session answers one challenge; each connection needs its own.
        /// </summary>
        public NtlmSession createSession()
        {
            return new NtlmSession(workstation, domain, username, password);
        }
    }
}
