/*
 * Declares meeting status values and the application repository contract. The repository exposes
 * shared models and configuration, guest login and guest detail updates, toolbar visibility, mode
 * and dock position, and tag name lookup with tag list preparation. Several events sit beside a
 * Notify or Fire method, as for big pad input, toolbar mode and link requests.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.HLSPlayer;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Repository
{
    /// <summary>
    /// Meeting statuses, from None at zero to Ended at ten.
    /// </summary>
    public enum MeetingStatusType
    {
        None,
        Opened,
        NotStarted,
        Joining,
        Joined,
        Started,
        StandByPresenter,
        Presenter,
        EditWBMaterial,
        Leaving,
        Ended
    }

    public interface IRepository
    {
        IAPIService ApiService { get; }
        ConfigModel ConfigModel { get; }
        LocalConfig LocalConfig { get; }
        ProfileModel ProfileModel { get; }
        UserListModel UserListModel { get; }
        WindowStateModel WindowStateModel { get; }
        /// <summary>
        /// Guest login by access code, returning an asynchronous result that holds the required
        /// steps.
        /// </summary>
        Task<AsyncResult<GuestRequiredStepsList>> GuestLogin(string accessCode);

        ScreenCaptureModel ScreenCaptureModel { get; }

        WebPageCaptureModel WebPageCaptureModel { get; }

        bool IsShowToolbar { get; set; }
        bool IsShowVideoInformation { get; set; }
        ToolbarMode ToolbarMode { get; set; }
        /// <summary>
        /// Settable delegate that returns the main window's file showing status.
        /// </summary>
        Func<NavigateArgs> GetFileShowingStatusInMainWindow { get; set; }
        Dock ToolbarDockPosition { get; set; }

        String GetTagNameValue(Guid tagId);
		Task PrepareTagList();
        event EventHandler<BigPadInputMessage> BigPadInputMessageReceived;
        void NotifyBigPadInputMessageReceived(BigPadInputMessage args);
        
        event EventHandler<Boolean> IsShowToolbarNotification;

        event EventHandler<ToolbarModeChangeArgs> ToolbarModeNotification;
        void NotifyToolbarModeNotification(ToolbarModeChangeArgs args);

        void FireLinkSettingNotificationRequest(object sender, bool hasLink);
        void LinkMessageNotification(LinkMessageItem e);

        event EventHandler OnSetLinkRequested;
        void FireSetLinkRequest();

        event EventHandler OnCloseLinkSettingRequested;
        void FireCloseLinkSettingRequest();

        event EventHandler OnRemoveLinkRequested;
        void FirRemoveLinkRequest();

        //UI Closing the setting screen will trigger screen automatic Close
        void CloseLinkSettingNotification();

        /// <summary>
        /// Two overloads: the server name, port and proxy URL as strings, or the controller
        /// metadata.
        /// </summary>
        void UpdateGuestDetail(string serverName, string port, string proxyURL);
        void UpdateGuestDetail(MeetingControllerMeta meta);
        WV2HLSPlayerModel WV2HLSPlayerModel { get; }
    }
}
