using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Security.AccessControl;
using log4net;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelviNor.Client.Application.Events.EditToolbar;
using MelviNor.Client.Desktop.Application.Agent.QUATELIOWhiteBoard;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.CreateAnnotationCommand;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Interface;
using MelviNor.Client.Desktop.Application.Model.OperationCenter;
using MelviNor.Client.Desktop.Application.Model.Payloads.QUATELIO;
using MelviNor.Client.Desktop.Application.Model.PhotoshootEditingPhotoHostEvents;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.Services;
using MelviNor.Client.Desktop.Application.Model.Tools;
using MelviNor.Client.Desktop.Application.TOStoreModel;
using MelviNor.Client.Desktop.Events;
using MelviNor.Client.MeetingController.EventArguments.Specialized.Infra.Network;
using MelviNor.Client.MeetingController.MeetingControllerClient;
using MelviNor.Client.MeetingController.Model.Enum;
using MelviNor.Client.Desktop.Application.Model.ScreenCaptureAndPhotoSessionModel.OperationCenter;
using MelviNor.Client.Desktop.Application.Model.SendLinkModel;
using MelviNor.Client.Desktop.Application.Model.QUATELIOAgent;
using MelviNor.Client.Desktop.Application.Model.WorkFlow;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.View.Controls.DataTemplate;
using MelviNor.Client.Desktop.Application.View.Controls.Participant;
using MelviNor.Client.Desktop.Application.View.Controls.Utils;
using MelviNor.Client.Desktop.Application.View.TOStoreControl;
using MelviNor.Client.Desktop.MeetingSyncHandler.MeetingStatus.Dto;
using MelviNor.Client.Desktop.MeetingSyncHandler.SyncHandler.Dto;
using MelviNor.Client.Desktop.MeetingSyncHandler.SyncHandler.EventArgs;
using MelviNor.Client.Desktop.MeetingSyncHandler.VideoStreamingMonitor.Dto;
using MelviNor.Client.Desktop.Services.ApiServicesClient.ApiServicesEventArgs;
using MelviNor.Client.Desktop.VoiceMeetingtem.VoiceJoinMeetingRoom.Dto;
using MelviNor.Client.EditorTool;
using MelviNor.Client.EditorTool.EventArgs;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.ProxyServer.EventArgs;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.APIData;
using MelviNor.Client.RestApiClient.APIData.Request;
using MelviNor.Client.SharpCardReader;
using MelviNor.Client.TOZoomCanvas.Base;
using MelviNor.Client.TOZoomCanvas.Events;
using MelviNor.Client.TOZoomCanvas.ZoomCanvas;
using MelviNor.Client.Utilities.GeneralEvents;
using MelviNor.Client.Utilities.WebSocket;
using MelviNor.Client.Utilities.WebSocket.DataStructure;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.UIFramework.View.Controls.Notifications;
using MelviNor.Client.UIFramework.View.Controls.Tools;
using MelviNor.Client.Desktop.Application.Model.Services.ContextMenu;
using MelviNor.Client.Desktop.Application.Model.Services.ContextMenu.Argument;
using MelviNor.Client.UIFramework.View.Controls.Popup;
using Windows = System.Windows;

using MelviNor.Client.Desktop.Application.Model.CommandMap;
using MelviNor.Client.Desktop.Application.Model.Managers.Browser;

using MelviNor.Client.Desktop.Application.Model.Notifications;
using MelviNor.Client.Desktop.Application.Model.Notifications.Experts;
using MelviNor.Client.Desktop.Application.Model.Notifications.Fullscreen;
using MelviNor.Client.Desktop.Application.Model.Notifications.HostVM;
using MelviNor.Client.Desktop.Application.Model.Notifications.Hover;
using MelviNor.Client.Desktop.Application.Model.Notifications.Launcher;
using MelviNor.Client.Desktop.Application.Model.Notifications.NotificationCoo;
using MelviNor.Client.Desktop.Application.Model.Notifications.NotificationServices;
using MelviNor.Client.Desktop.Application.Model.Notifications.Participant;
using MelviNor.Client.Desktop.Application.Model.Notifications.Privacy;
using MelviNor.Client.Desktop.Application.Model.Notifications.Privacy.Audio;
using MelviNor.Client.Desktop.Application.Model.Notifications.Privacy.Video;
using MelviNor.Client.Desktop.Application.Model.Notifications.Share;
using MelviNor.Client.Desktop.Application.Model.Notifications.Show;
using MelviNor.Client.Desktop.Application.Model.Notifications.Streaming;
using MelviNor.Client.Desktop.Application.Model.Notifications.Thumbnail;
using MelviNor.Client.Desktop.Application.Model.Notifications.VoiceMarker;

using MelviNor.Client.Desktop.Application.View.Controls.Utils;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.Experts;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.Participant;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.PTTService;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.Service;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.Show;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.Stoppage;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.Streaming;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.VoiceMarker;
using MelviNor.Client.Desktop.Application.View.StreamingCenterCell;

using TO.Logger.Facade.Common;
using Formatting = Newtonsoft.Json.Formatting;
using System.Net.Sockets;
using System.Web.UI;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Ink;
using DwaynePoc;
using MelviNor.Client.Desktop.Application.Model.ConferenceOverrideSettings;
using MelviNor.Client.Desktop.Application.Model.ASR;

using Application = System.Windows.Application;
using Window = System.Windows.Window;
using MelviNor.Client.Desktop.Application.View.NotificationCenterCell.ConferenceOverrideSetting;
using MelviNor.Client.Desktop.Application.Model.Data.EditorInfo;
using MelviNor.Client.Desktop.Application.Model.FastSyncHandler;
using MelviNor.Client.Desktop.Common.Net.DSTCommunication.SSP;
using MelviNor.Client.Desktop.Common.Util;
using MelviNor.Client.Desktop.MeetingSyncHandler.SyncHandler.Dto.NPageCommand;
using MelviNor.Client.Desktop.MeetingSyncHandler.SyncHandler.Dto.NPageCommand.CanvasObjects;
using MelviNor.Client.Desktop.MeetingSyncHandler.SyncHandler.Dto.NPageCommand.PageObjects;
using MelviNor.Client.Desktop.MeetingSyncHandler.SyncHandler.Dto.NPageCommand.UndoObjects;
using MelviNor.Client.Desktop.MeetingSyncHandler.VideoStreamingMonitor;
using MelviNor.Client.Desktop.VoiceMeetingtem.VoiceJoinMeetingRoom;
using MelviNor.Client.Utilities.Collections;



using MelviNor.Client.Desktop.Application.Model.Services.WhiteBoard;
using MelviNor.Client.Desktop.Application.Model.Services.UpdatePageObject;
using MelviNor.Client.Desktop.Application.Model.Services.WhiteBoard.WhiteboardEvent;
using MelviNor.Client.Utilities.Collections;
using MelviNor.Client.Desktop.Application.View.Controls.Layout.Monitoring;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal partial class MeetingModel
    {
        /// <summary>
        /// Mirrors the server's display-number settings into bindable properties. The "same
        /// facilitator" flag is derived here rather than sent, so it is true exactly when both
        /// numbers are equal. For example, facilitator 2 and participant 2 check it, while 2 and 3
        /// clear it.
        /// </summary>
        private void Mc_VideoDisplayNumberForControlNotificationReceived(object sender, VideoDisplayNumberForControlNotificationEventArgs e)
        {
            // The flag is set before the numbers. Bindings see it change first, while the two
            // number properties still hold their previous values.
            if (e.FacilitatorNumber == e.ParticipantNumber)
            {
                SameFacilitatorIsChecked = true;
            }
            else
            {
                SameFacilitatorIsChecked = false;
            }

            // The casts are unchecked. A value above int.MaxValue wraps to a negative number
            // instead of throwing.
            DisplayNumberForFacilitator = (int)e.FacilitatorNumber;
            DisplayNumberForParticipant = (int)e.ParticipantNumber;
        }

        /// <summary>
        /// The initial value is stored apart from the live DisplayNumberForFacilitator.
        /// Notifications from the server update only the live property, so this value holds until
        /// something assigns it directly.
        /// </summary>
        public int InitialDisplayNumberForFacilitator
        {
            get { return initialDisplayNumberForFacilitator; }
            set
            {
                // PropertyChanged is raised only on a real change. Assigning the same number again
                // does not refresh bindings.
                if (initialDisplayNumberForFacilitator != value)
                {
                    initialDisplayNumberForFacilitator = value;
                    OnPropertyChanged(nameof(InitialDisplayNumberForFacilitator));
                }
            }
        }

        /// <summary>
        /// This mirrors InitialDisplayNumberForFacilitator and has the same equality guard before
        /// it notifies.
        /// </summary>
        public int InitialDisplayNumberForParticipant
        {
            get { return initialDisplayNumberForParticipant; }
            set
            {
                if (initialDisplayNumberForParticipant != value)
                {
                    initialDisplayNumberForParticipant = value;
                    OnPropertyChanged(nameof(InitialDisplayNumberForParticipant));
                }
            }
        }

        /// <summary>
        /// Mc_VideoDisplayNumberForControlNotificationReceived writes this property on every
        /// notification. Because of the guard, a repeated value raises nothing.
        /// </summary>
        public int DisplayNumberForFacilitator
        {
            get { return displayNumberForFacilitator; }
            set
            {
                if (displayNumberForFacilitator != value)
                {
                    displayNumberForFacilitator = value;
                    OnPropertyChanged(nameof(DisplayNumberForFacilitator));
                }
            }
        }

        /// <summary>
        /// Mc_VideoDisplayNumberForControlNotificationReceived writes this property together with
        /// DisplayNumberForFacilitator. Each one raises its own notification.
        /// </summary>
        public int DisplayNumberForParticipant
        {
            get { return displayNumberForParticipant; }
            set
            {
                if (displayNumberForParticipant != value)
                {
                    displayNumberForParticipant = value;
                    OnPropertyChanged(nameof(DisplayNumberForParticipant));
                }
            }
        }

        /// <summary>
        /// This is derived by Mc_VideoDisplayNumberForControlNotificationReceived, but it also has
        /// a public setter. A binding can change it without either display number changing.
        /// </summary>
        public bool SameFacilitatorIsChecked
        {
            get { return sameFacilitatorIsChecked; }
            set
            {
                if (sameFacilitatorIsChecked != value)
                {
                    sameFacilitatorIsChecked = value;
                    OnPropertyChanged(nameof(SameFacilitatorIsChecked));
                }
            }
        }
    }
}
