/*
 * Builds the address of the HLS player page on the current API server and a session cookie for
 * that server, both taken from the injected IAPIService. CreateHLSPlayerObjects must run before
 * WV2HLSPageSource or SessionCookie are read, since both stay null until then.
 */
using System.Net;
using MelviNor.Client.RestApiClient;

namespace MelviNor.Client.Desktop.Application.HLSPlayer
{
    public class WV2HLSPlayerModel
    {
        #region Class Members
        private readonly IAPIService _apiService;
        private const string _HLSPAGENAME = @"todhls\HLSPlayer.html";
        private const string _SESSIONCOOKIENAME = "sessionid";
        private const string _COOKIEPATH = "/";
        #endregion Class Members

        #region Constructors
        public WV2HLSPlayerModel(IAPIService apiService)
        {
            _apiService = apiService;
        }
        #endregion Constructors

        public string WV2HLSPageSource { get; private set; }
        public Cookie SessionCookie { get; private set; }

        #region Methods
        public void CreateHLSPlayerObjects()
        {
            // With ServerName "host" this yields "https:\\host\todhls\HLSPlayer.html", since the
            // page path constant itself uses a backslash separator.
            WV2HLSPageSource = string.Format(@"https:\\{0}\{1}", _apiService.ServerName, _HLSPAGENAME);
            // The cookie carries the server's SessionID under the name "sessionid", scoped to the
            // whole site ("/") on the server host.
            SessionCookie = new System.Net.Cookie(_SESSIONCOOKIENAME, _apiService.SessionID, _COOKIEPATH, _apiService.ServerName);
            App.logger.InfoFormat("WV2HLSPlayerModel, CreateHLSPlayerObjects: {0}", WV2HLSPageSource);
        }
        #endregion Methods
    }
}
