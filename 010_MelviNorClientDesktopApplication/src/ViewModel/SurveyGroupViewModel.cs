using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.TOBScript;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The survey groups of a meeting or a room, managed on the server's web page. The page is
    /// opened with a one-time browser key; when the page reports that it is done (through the
    /// script object handed to it), OnCloseNotification is raised with its reason.
    /// </summary>
    internal class SurveyGroupViewModel : ModelBase
    {
        private const string SurveyGroupPage = "SurveyGroup";

        private readonly IAPIService apiService;
        private readonly string meetingOrRoomId;
        private readonly bool isFromRoom;
        private string url;

        public event Action<int> OnCloseNotification;

        public SurveyGroupViewModel(IAPIService apiService, string meetingOrRoomId, bool isFromRoom)
        {
            this.apiService = apiService;
            this.meetingOrRoomId = meetingOrRoomId;
            this.isFromRoom = isFromRoom;
            JsScript = new TOBJSScript(reason =>
            {
                var handler = OnCloseNotification;
                if (handler != null)
                {
                    handler(reason);
                }
            });
        }

        /// <summary>
        /// The object the page's script calls.
        /// </summary>
        public TOBJSScript JsScript { get; private set; }

        /// <summary>
        /// The page last opened; empty until GetSurveyGroupURL has run.
        /// </summary>
        public string URL
        {
            get { return url; }
            private set { SetProperty(ref url, value); }
        }

        /// <summary>
        /// Asks the server for a browser key and builds the page address with it; null when no key
        /// was given.
        /// </summary>
        public async Task<string> GetSurveyGroupURL()
        {
            var result = await apiService.GetBrowserKeyForSurveyGroup();
            if (result.HasError)
            {
                App.logger.ErrorFormat("SurveyGroupVM: no browser key for the survey groups of {0}: {1}", meetingOrRoomId, result.Exception);
                return null;
            }

            string type = isFromRoom ? "room" : "meeting";
            string meetingOrRoomParam = string.Format(isFromRoom ? "roomId={0}" : "meetingId={0}", meetingOrRoomId);
            URL = TOBPageLinkHelper.TOBPageSurveyGroupLink(apiService.ServerName, SurveyGroupPage, type, meetingOrRoomParam, result.Result.Key);
            return URL;
        }
    }
}
