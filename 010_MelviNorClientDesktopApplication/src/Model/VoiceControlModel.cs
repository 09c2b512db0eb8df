using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using log4net;
using ProtoBuf.Message;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.Desktop.Application.ViewModels;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.QUATELIOControl.Model;
using MelviNor.Client.SubVideoManaged;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The meeting's voice and video conference. It drives the voice engine (VoiceMeeting: the
    /// main call with the camera and the self view, and SubVideo: one extra call per further
    /// video received), follows the meeting controller's notices about the conference (server
    /// mute, camera and microphone rules, application sharing) and reports the conference state
    /// (VoicePanelStatus, the mic/speaker/camera switches, the share state) to the view models.
    /// MeetingModel hands it the meeting controller client and the voice part of the join
    /// response; VoiceMeetingProcess starts and ends the conference.
    /// </summary>
    class VoiceControlModel : ModelBase, IVoicePanelVideoSizeListener
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The device name of the audio spec entry used for a device that has no entry of its own.
        /// </summary>
        public const string DefualtDeviceName = "Default";

        private const string AUDIO_DEVICE_SPEC_FILE = "\\share\\linphone\\AudioDeviceSpec.xml";
        private const string MICROPHONE_PRIVACY_SETTINGS = "ms-settings:privacy-microphone";

        private const ushort START_AUDIO_PORT = 7078;
        private const ushort END_AUDIO_PORT = 7178;
        private const ushort SIP_UDP_PORT = 5060;
        private const ushort SIP_TCP_PORT = 5060;
        private const ushort SIP_TLS_PORT = 5061;

        /// <summary>
        /// A stalled video counts as stopped after this time without a new frame.
        /// </summary>
        private const int VIDEO_IMAGE_NOT_UPDATED_LIMIT_MS = 15000;

        /// <summary>
        /// The call's quality is rated once a second: good from this engine quality (0 to 5) up,
        /// fair from the next; a loss rate (%) or a round trip (s) above these makes it poor.
        /// </summary>
        private const int QUALITY_INTERVAL_MS = 1000;
        private const float GOOD_QUALITY = 3.5f;
        private const float FAIR_QUALITY = 2.0f;
        private const float POOR_LOSS_RATE = 10f;
        private const float POOR_ROUND_TRIP_SECONDS = 0.4f;

        /// <summary>
        /// The call numbers of the sub videos start here; sub video n (0-based) is call n + 1.
        /// </summary>
        private const int FIRST_SUB_CALL_NUMBER = 1;

        private readonly VoiceMeeting voiceMeeting;
        private readonly SubVideo subVideo;
        private readonly DeviceModel deviceModel;

        // The engine calls back through these; they are kept in fields so the garbage collector
        // leaves them alive while the engine holds them.
        private readonly VoiceMeeting.VoicemeetingStateCallback stateCallback;
        private readonly VoiceMeeting.VoicemeetingNoticeMessage noticeMessageCallback;
        private readonly VoiceMeeting.VoicemeetingNetStateCallback netStateCallback;
        private readonly VoiceMeeting.VoicemeetingCommonEventCallback commonEventCallback;
        private readonly VoiceMeeting.VoicemeetingImagesizeCallback imageSizeCallback;
        private readonly SubVideo.SubVideoStateCallback subVideoStateCallback;
        private readonly SubVideo.SubVideoNoticeMessage subVideoNoticeMessageCallback;

        private readonly System.Threading.Timer qualityTimer;
        private readonly object subVideoLock = new object();
        private readonly List<VideoModel> subVideoModels = new List<VideoModel>();
        private readonly HashSet<int> connectedSubCalls = new HashSet<int>();

        private IMeetingControllerClient meetingControllerClient;
        private VoiceEventListener voiceEventListener;
        private ILocalRecordController localRecordController;
        private IWV2AudioRecordingController wv2AudioRecordingController;
        private Func<ManualSettingInfoArgs> proxyFunction;

        private bool isEngineCreated;
        private bool isLeaving;
        private bool isExtWindowClosing;
        private bool isTurnedMicOnByUser;

        private VoicePanelStatusType voicePanelStatus = VoicePanelStatusType.vEnded;
        private bool isMicOn;
        private bool isSpeakerOn = true;
        private bool isCameraOn;
        private bool serverMicOn = true;
        private bool serverCameraOn = true;
        private VideoControlMode videoControlMode;
        private int presenterPriority;
        private int videoDisplayNumberFromFacilitator;
        private bool isShareOn;
        private bool isAppShareHost;
        private bool canStartAppShare = true;
        private bool isMeetingHiden;
        private bool isAppShareNoteToolbarShown;
        private int renderTimerInterval;
        private int drawingVideoPanelFrequency;
        private VPanelSizeType currentVideoPanelSize = VPanelSizeType.AutoHide;

        #region Events

        public delegate void ActuallyDrawnVideoFrequencyEventHandler(ActuallyDrawnVideoFrequencyEventArgs e);

        /// <summary>
        /// What the render thread actually drew in the last second: frames, the elapsed time and
        /// the time spent drawing, in ms.
        /// </summary>
        public class ActuallyDrawnVideoFrequencyEventArgs
        {
            public int ActuallyDrawnCount { get; private set; }
            public long ActuallyDrawnElapsed { get; private set; }
            public long ActuallyDrawnTotalDrawingTime { get; private set; }

            public ActuallyDrawnVideoFrequencyEventArgs(int count, long elapsed, long totalDrawingTime)
            {
                ActuallyDrawnCount = count;
                ActuallyDrawnElapsed = elapsed;
                ActuallyDrawnTotalDrawingTime = totalDrawingTime;
            }
        }

        public event ActuallyDrawnVideoFrequencyEventHandler ActuallyDrawnVideoFrequencyEvent;

        /// <summary>
        /// Every state the engine reports for the main call.
        /// </summary>
        public event EventHandler<VoiceStateChangedEventArgs> OnStateChanged;

        /// <summary>
        /// A conference message (talking, joining, leaving participants) from the engine.
        /// </summary>
        public event EventHandler<VoicemeetingMessageEventArgs> OnMessageReceived;

        /// <summary>
        /// An application share started or stopped; IsShareOn and IsAppShareHost tell which.
        /// </summary>
        public event EventHandler<VoiceAppShareEventArgs> AppShareOnOffChanged;

        /// <summary>
        /// True when a share is shown or sent, false when it ends.
        /// </summary>
        public event EventHandler<bool> IsApplicationSharingNotification;

        /// <summary>
        /// Raised when the conference is being left.
        /// </summary>
        public event EventHandler<bool> IsLeavingVideoConferenceNotification;

        public event EventHandler<VPanelSizeType> VideoPanelChangedNotification;

        /// <summary>
        /// The main call is about to take a new camera, and has taken it.
        /// </summary>
        public event EventHandler MainChannelVideoDevicesUpdating;
        public event EventHandler MainChannelVideoDeviceChanged;

        /// <summary>
        /// Raised before a share this client sends stops, while the screen still holds the video.
        /// </summary>
        public event EventHandler ScreenSharingStopping;

        /// <summary>
        /// The server offers more videos than this client may receive.
        /// </summary>
        public event EventHandler OverVideoMaxCountEvent;

        /// <summary>
        /// A microphone and a speaker of one device are in use that work badly together; the
        /// device name is passed.
        /// </summary>
        public event EventHandler<string> DeviceNotOptimisationNotification;

        /// <summary>
        /// The user picked a headset: its microphone and speaker go into use (by name).
        /// </summary>
        public event EventHandler<string> ChangeToCombinationDevice;

        /// <summary>
        /// The conference started while the system's speaker (master volume), or the microphone
        /// in use, is muted.
        /// </summary>
        public event EventHandler MaterSpeakerMuted;
        public event EventHandler CurrentMicDeviceMuted;

        public event EventHandler<LinphoneErrorMessageNotificationEventArgs> LinphoneErrorMessageNotification;

        public event EventHandler<SettingFailedNotificationEventArgs> SettingFailedNotificationEvent;

        /// <summary>
        /// The call's quality, once a second while the conference runs.
        /// </summary>
        public event EventHandler<ConnectionQualityStatusEventArgs> ConnectionQualityStatusChanged;

        #endregion

        public VoiceControlModel(IRepository repository)
        {
            Repository = repository;
            voiceMeeting = VoiceMeeting.GetInstance(App.logger);
            subVideo = new SubVideo(App.logger);
            deviceModel = DeviceModel.GetInstance();
            VideoConfigModel = new VideoConfigModel(voiceMeeting, repository);
            AudioDeviceSpecList = ReadAudioDeviceSpecList();

            MainVideoModel = new VideoModel(VideoModelType.Main);
            SelfViewVideoModel = new VideoModel(VideoModelType.SelfView);

            stateCallback = VoiceMeeting_StateChanged;
            noticeMessageCallback = VoiceMeeting_NoticeMessage;
            netStateCallback = VoiceMeeting_NetStateChanged;
            commonEventCallback = VoiceMeeting_CommonEvent;
            imageSizeCallback = VoiceMeeting_ImageSizeChanged;
            subVideoStateCallback = SubVideo_StateChanged;
            subVideoNoticeMessageCallback = SubVideo_NoticeMessage;

            qualityTimer = new System.Threading.Timer(QualityTimer_Tick, null, QUALITY_INTERVAL_MS, QUALITY_INTERVAL_MS);

            isMicOn = !Settings.Default.MicMuteJoin;
            isSpeakerOn = !Settings.Default.SpeakerMuteOnJoin;
            isCameraOn = !Settings.Default.CameraMuteJoin;
        }

        #region Properties

        public IRepository Repository { get; private set; }

        public VideoConfigModel VideoConfigModel { get; private set; }

        /// <summary>
        /// The video information window's model; created when the conference first starts.
        /// </summary>
        public VideoInformationModel LinphoneInformationModel { get; private set; }

        /// <summary>
        /// The audio filter options per device, read from share\linphone\AudioDeviceSpec.xml.
        /// </summary>
        public ObservableCollection<AudioDeviceSpec> AudioDeviceSpecList { get; private set; }

        public LocalRecordPanelViewModel LocalRecordPanelVM { get; private set; }

        public VideoModel MainVideoModel { get; private set; }

        public VideoModel SelfViewVideoModel { get; private set; }

        public VoicePanelStatusType VoicePanelStatus
        {
            get { return voicePanelStatus; }
            set
            {
                if (SetProperty(ref voicePanelStatus, value))
                {
                    logger.InfoFormat("VoicePanelStatus: {0}", value);
                    LinphoneInformationModel?.SetVideoPanelStatus(value);
                }
            }
        }

        public bool IsMicOn
        {
            get { return isMicOn; }
            set { SetProperty(ref isMicOn, value); }
        }

        public bool IsSpeakerOn
        {
            get { return isSpeakerOn; }
            set { SetProperty(ref isSpeakerOn, value); }
        }

        public bool IsCameraOn
        {
            get { return isCameraOn; }
            set
            {
                if (SetProperty(ref isCameraOn, value) && VoicePanelStatus == VoicePanelStatusType.vStarted && !IsAppShareHost)
                {
                    SetMainVideoDirection(value);
                }
            }
        }

        public VideoControlMode VideoControlMode
        {
            get { return videoControlMode; }
            private set { SetProperty(ref videoControlMode, value); }
        }

        /// <summary>
        /// The presenter's place in the video order while presenter sync mode is on; 0 when off.
        /// </summary>
        public int PresenterPriority
        {
            get { return presenterPriority; }
            set
            {
                if (SetProperty(ref presenterPriority, value))
                {
                    OnPropertyChanged("PresenterSyncModeIsChecked");
                }
            }
        }

        public bool PresenterSyncModeIsChecked
        {
            get { return PresenterPriority > 0; }
        }

        /// <summary>
        /// How many videos the facilitator shows.
        /// </summary>
        public int VideoDisplayNumberFromFacilitator
        {
            get { return videoDisplayNumberFromFacilitator; }
            set { SetProperty(ref videoDisplayNumberFromFacilitator, value); }
        }

        /// <summary>
        /// The facilitator asks the participants to join the conference.
        /// </summary>
        public bool IsRequestOn { get; private set; }

        /// <summary>
        /// The annotation of the share this client watches, and where its events go; null while
        /// there is none.
        /// </summary>
        public AppShareNoteInfo AppShareNoteInfo { get; private set; }

        public AppShareNoteListener AppShareNoteListener { get; private set; }

        /// <summary>
        /// Whether this client joins the conference as soon as the meeting starts.
        /// </summary>
        public bool VideoAutoJoin { get; private set; }

        /// <summary>
        /// The largest number of videos the server sends to one client.
        /// </summary>
        public int MaxVideoCount { get; private set; }

        /// <summary>
        /// A share is shown (receiver) or sent (host).
        /// </summary>
        public bool IsShareOn
        {
            get { return isShareOn; }
            private set { SetProperty(ref isShareOn, value); }
        }

        /// <summary>
        /// This client sends the share.
        /// </summary>
        public bool IsAppShareHost
        {
            get { return isAppShareHost; }
            private set { SetProperty(ref isAppShareHost, value); }
        }

        public bool CanStartAppShare
        {
            get { return canStartAppShare; }
            set { SetProperty(ref canStartAppShare, value); }
        }

        /// <summary>
        /// Set when a share was started from a desktop button, so the next selection in the
        /// sharing toolbar is taken as a switch.
        /// </summary>
        public bool PassStartAppShare { get; set; }

        /// <summary>
        /// The size of the shared window or screen.
        /// </summary>
        public Size DesktopSize { get; set; }

        /// <summary>
        /// The meeting view is hidden (the library is shown instead).
        /// </summary>
        public bool IsMeetingHiden
        {
            get { return isMeetingHiden; }
            set { SetProperty(ref isMeetingHiden, value); }
        }

        /// <summary>
        /// Called with the size of the shared screen image whenever it changes.
        /// </summary>
        public VoiceMeeting.VoicemeetingImagesizeCallback ScreenShareImageSizeChanged { get; set; }

        public CreateStatus ScreenShareNoteCreateStatus { get; private set; }

        /// <summary>
        /// This client watches a share with annotation and may show the annotation toolbar.
        /// </summary>
        public bool ToDisplayReceiverAppShareToolbar
        {
            get
            {
                return IsShareOn && !IsAppShareHost && AppShareNoteInfo != null
                    && voiceEventListener != null && voiceEventListener.CanReceiverDisplayToolbar;
            }
        }

        public bool IsAppShareNoteToolbarShown
        {
            get { return isAppShareNoteToolbarShown; }
            private set { SetProperty(ref isAppShareNoteToolbarShown, value); }
        }

        /// <summary>
        /// The render thread's tick in ms.
        /// </summary>
        public int RenderTimerInterval
        {
            get { return renderTimerInterval; }
            set { renderTimerInterval = value; }
        }

        /// <summary>
        /// Frames are drawn while the conference runs and the meeting view is shown.
        /// </summary>
        public bool ShowVideoImage
        {
            get { return VoicePanelStatus == VoicePanelStatusType.vStarted && !IsMeetingHiden; }
        }

        public VPanelSizeType CurrentVideoPanelSize
        {
            get { return currentVideoPanelSize; }
            set
            {
                if (SetProperty(ref currentVideoPanelSize, value))
                {
                    VideoPanelChangedNotification.RaiseEvent(this, value);
                }
            }
        }

        /// <summary>
        /// The panel size the meeting asks for: the conference's setting at the join, then what
        /// the server sets (SetVideoScreenSizeNotification).
        /// </summary>
        public VideoScreenSizeType VideoScreenSize
        {
            get { return voiceEventListener == null ? VideoScreenSizeType.VideoScreenSizeNone : voiceEventListener.InitialVideoScreenSize; }
        }

        public VideoReceiveStatus CurrentMainVideoReceiveStatus { get; set; }

        /// <summary>
        /// The VP8 encoder's cpu-used values, as the video information window shows them.
        /// </summary>
        public string VP8EncCpuUseds { get; private set; }

        /// <summary>
        /// The microphone runs its analog gain adaptively, so its level is set from the settings.
        /// </summary>
        public bool IsAdptiveAnalogMode
        {
            get { return CurrentAudioDeviceSpec().MicAgcMode == AgcMode.kAdaptiveAnalog; }
        }

        #endregion

        #region Meeting

        /// <summary>
        /// Takes the meeting controller client of the joined meeting: the conference notices come
        /// through it and the share and mute requests go out through it.
        /// </summary>
        public void SetMeetingControllerClient(IMeetingControllerClient client)
        {
            if (meetingControllerClient != null)
            {
                meetingControllerClient.MuteNotificationReceived -= MeetingControllerClient_MuteNotificationReceived;
                meetingControllerClient.ConferenceRequestJoinNotifyReceived -= MeetingControllerClient_ConferenceRequestJoinNotifyReceived;
                meetingControllerClient.StartApplicationSharingNotificationReceived -= MeetingControllerClient_StartApplicationSharingNotificationReceived;
                meetingControllerClient.StopApplicationSharingNotificationReceived -= MeetingControllerClient_StopApplicationSharingNotificationReceived;
                meetingControllerClient.SwitchAppSharingNotificationReceived -= MeetingControllerClient_SwitchAppSharingNotificationReceived;
                meetingControllerClient.ScreenSharingDisplayChangeNotificationReceived -= MeetingControllerClient_ScreenSharingDisplayChangeNotificationReceived;
                meetingControllerClient.SetVideoScreenSizeNotificationReceived -= MeetingControllerClient_SetVideoScreenSizeNotificationReceived;
            }

            meetingControllerClient = client;
            if (client != null)
            {
                client.MuteNotificationReceived += MeetingControllerClient_MuteNotificationReceived;
                client.ConferenceRequestJoinNotifyReceived += MeetingControllerClient_ConferenceRequestJoinNotifyReceived;
                client.StartApplicationSharingNotificationReceived += MeetingControllerClient_StartApplicationSharingNotificationReceived;
                client.StopApplicationSharingNotificationReceived += MeetingControllerClient_StopApplicationSharingNotificationReceived;
                client.SwitchAppSharingNotificationReceived += MeetingControllerClient_SwitchAppSharingNotificationReceived;
                client.ScreenSharingDisplayChangeNotificationReceived += MeetingControllerClient_ScreenSharingDisplayChangeNotificationReceived;
                client.SetVideoScreenSizeNotificationReceived += MeetingControllerClient_SetVideoScreenSizeNotificationReceived;
            }
        }

        /// <summary>
        /// The meeting the conference belongs to: who this client is, the conference's id and its
        /// rules.
        /// </summary>
        public void SetVoiceEventListener(VoiceEventListener listener)
        {
            voiceEventListener = listener;
        }

        /// <summary>
        /// Whether the facilitator asks the participants to join, and whether they join muted.
        /// </summary>
        public void SetRequestOn(JoinResponseData responseData)
        {
            var conference = responseData.ConferenceData;
            if (conference == null)
            {
                return;
            }

            IsRequestOn = conference.IsRequestOn;
            if (conference.IsMutedByDefault && VoicePanelStatus != VoicePanelStatusType.vStarted)
            {
                IsMicOn = false;
            }
        }

        /// <summary>
        /// The video rules of the joined meeting: the control mode, auto join, the presenter's
        /// place, the video counts, and a share already running.
        /// </summary>
        public void SetVideoInformation(JoinResponseData responseData)
        {
            VideoControlMode = responseData.VideoControlMode;
            var conference = responseData.ConferenceData;
            if (conference != null)
            {
                VideoAutoJoin = conference.VideoAutoJoin;
                MaxVideoCount = conference.MaxVideoCount;
                PresenterPriority = conference.IsPresenterSyncModeEnable ? (int)conference.PresenterPriority : 0;
                VideoDisplayNumberFromFacilitator = (int)conference.DisplayNumberForFacilitator;
            }

            if (responseData.AppSharingStarted && !IsAppShareHost)
            {
                var sharing = responseData.AppSharingData;
                DesktopSize = sharing == null ? DesktopSize : new Size(sharing.DesktopWidth, sharing.DesktopHeight);
                SetReceivedShare(true);
            }
        }

        public void VideoControlModeChanged(VideoControlMode mode)
        {
            VideoControlMode = mode;
        }

        /// <summary>
        /// The camera state the server keeps for this client. Under a designated control mode the
        /// camera follows it; otherwise it only forbids an active camera.
        /// </summary>
        public void SetServerCameraStatus(bool cameraOn)
        {
            serverCameraOn = cameraOn;
            if (VideoControlMode == VideoControlMode.DesignateMode || !cameraOn)
            {
                IsCameraOn = cameraOn;
            }
        }

        /// <summary>
        /// The microphone state the server keeps for this client, applied the way the camera's is.
        /// </summary>
        public void SetServerMicStatus(bool micOn)
        {
            serverMicOn = micOn;
            if (VideoControlMode == VideoControlMode.DesignateMode || !micOn)
            {
                IsMicOn = micOn;
                DoSetMicMute();
            }
        }

        /// <summary>
        /// The facilitator may mute everyone while the conference runs.
        /// </summary>
        public bool CanMuteAll
        {
            get { return VoicePanelStatus == VoicePanelStatusType.vStarted && voiceEventListener != null && voiceEventListener.CanMuteAll; }
        }

        /// <summary>
        /// Asks the facilitator to confirm muting everyone; Yes publishes it (PublishMuteAll).
        /// </summary>
        public void ShowMuteAllConfirmation()
        {
            voiceEventListener?.ShowMuteAllConfirmNotification();
        }

        /// <summary>
        /// Tells the meeting of each kind of device (camera, microphone, speaker) of which none is
        /// connected.
        /// </summary>
        public void CheckNotConnectedDevices()
        {
            if (voiceEventListener == null)
            {
                return;
            }
            if (deviceModel.Cameras.Count == 0)
            {
                voiceEventListener.NoConnectedDeviceNotification(NotConnectedDeviceType.Camera);
            }
            if (deviceModel.Microphones.Count == 0)
            {
                voiceEventListener.NoConnectedDeviceNotification(NotConnectedDeviceType.Mic);
            }
            if (deviceModel.Speakers.Count == 0)
            {
                voiceEventListener.NoConnectedDeviceNotification(NotConnectedDeviceType.Speaker);
            }
        }

        /// <summary>
        /// Asks the server to mute every participant.
        /// </summary>
        public void PublishMuteAll()
        {
            meetingControllerClient?.PublishMuteAll();
        }

        /// <summary>
        /// Mutes this client's microphone, as every other participant's is muted.
        /// </summary>
        public void DoMicMuteAll()
        {
            IsMicOn = false;
            DoSetMicMute();
        }

        private void MeetingControllerClient_MuteNotificationReceived(object sender, bool e)
        {
            RunOnUiThread(() =>
            {
                if (VoicePanelStatus == VoicePanelStatusType.vStarted && IsMicOn)
                {
                    DoMicMuteAll();
                    voiceEventListener?.ShowMuteAllNotification();
                }
            });
        }

        private void MeetingControllerClient_SetVideoScreenSizeNotificationReceived(object sender, SetVideoScreenSizeNotificationEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (voiceEventListener != null)
                {
                    voiceEventListener.InitialVideoScreenSize = e.VideoScreenSize;
                    OnPropertyChanged("VideoScreenSize");
                }
            });
        }

        private void MeetingControllerClient_ConferenceRequestJoinNotifyReceived(object sender, bool isRequestOn)
        {
            RunOnUiThread(() =>
            {
                IsRequestOn = isRequestOn;
                if (isRequestOn && VoicePanelStatus == VoicePanelStatusType.vEnded)
                {
                    VoicePanelStatus = VoicePanelStatusType.vConfirm;
                }
                else if (!isRequestOn && VoicePanelStatus == VoicePanelStatusType.vConfirm)
                {
                    VoicePanelStatus = VoicePanelStatusType.vEnded;
                }
            });
        }

        #endregion

        #region Conference

        /// <summary>
        /// Starts (isStart) or ends the conference.
        /// </summary>
        public void VoiceMeetingProcess(bool isStart, Rect rect)
        {
            logger.InfoFormat("VoiceMeetingProcess isStart: {0}, status: {1}", isStart, VoicePanelStatus);
            if (isStart)
            {
                StartConference();
            }
            else
            {
                EndConference();
            }
        }

        /// <summary>
        /// The answer of the join confirmation: join, or decline.
        /// </summary>
        public void VoiceMeetingProcess(bool JoinValue)
        {
            if (JoinValue)
            {
                VoiceMeetingProcess(true, Rect.Empty);
            }
            else if (VoicePanelStatus == VoicePanelStatusType.vConfirm)
            {
                VoicePanelStatus = VoicePanelStatusType.vEnded;
            }
            else
            {
                VoiceMeetingProcess(false, Rect.Empty);
            }
        }

        /// <summary>
        /// Leaves the conference and waits until it has ended. True when leaving the meeting too,
        /// so a share and a local recording stop with it.
        /// </summary>
        public async Task LeaveMeeting(bool isLeavingMeeting)
        {
            if (isLeavingMeeting)
            {
                isLeaving = true;
                if (IsAppShareHost && IsShareOn)
                {
                    StopUIShare();
                }
                StoppingLocalRecordingWhenLeavingMeeting();
            }

            EndConference();
            while (VoicePanelStatus == VoicePanelStatusType.vEnding)
            {
                await Task.Delay(100);
            }
            isLeaving = false;
        }

        private void StartConference()
        {
            if (VoicePanelStatus == VoicePanelStatusType.vStarted || VoicePanelStatus == VoicePanelStatusType.vJoining)
            {
                return;
            }

            VoicePanelStatus = VoicePanelStatusType.vJoining;
            try
            {
                CreateEngine();
                if (LinphoneInformationModel == null)
                {
                    LinphoneInformationModel = new VideoInformationModel(this);
                    LinphoneInformationModel.SetDrawingFrequency(drawingVideoPanelFrequency);
                }

                deviceModel.SetDeviceSetting();
                ApplyTunnelSettings();
                SetCameraDevice();
                SetMicDevice(deviceModel.CurrentMic == null ? default(TOSoundDevice) : deviceModel.CurrentMic.AudioDeviceData);
                voiceMeeting.SetSpeakerDevice(deviceModel.CurrentSpeaker == null ? default(TOSoundDevice) : deviceModel.CurrentSpeaker.AudioDeviceData);
                SetLinphoneAudioFilterSettings();
                SetSpeakerVolume(Settings.Default.SpeakerVolume);
                if (IsAdptiveAnalogMode)
                {
                    SetMicVolume(Settings.Default.MicrophoneVolume);
                }
                ApplyBgMaskingParams(Settings.Default.BackgroudMaskEnable, App.BgThresholdForCam, App.BgThresholdForMask,
                                     MaskBackgroundModel.GetSelectedMaskInUserConfig(false), TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);

                string user, pass, conference;
                GetCallIdentity(out user, out pass, out conference);
                int result = voiceMeeting.Connect(Repository.ApiService.ServerName, user, pass, conference, ConnectMode.TOVM_CONNECTMODE_NORMAL);
                if (result != 0)
                {
                    logger.ErrorFormat("VoiceMeeting Connect failed: {0}", result);
                    VoicePanelStatus = VoicePanelStatusType.vEnded;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to start the conference", ex);
                VoicePanelStatus = VoicePanelStatusType.vEnded;
            }
        }

        private void EndConference()
        {
            if (VoicePanelStatus != VoicePanelStatusType.vStarted && VoicePanelStatus != VoicePanelStatusType.vJoining)
            {
                if (VoicePanelStatus == VoicePanelStatusType.vConfirm)
                {
                    VoicePanelStatus = VoicePanelStatusType.vEnded;
                }
                return;
            }

            VoicePanelStatus = VoicePanelStatusType.vEnding;
            voiceEventListener?.ExcuteCloseMuteAllConfirmNotification();
            IsLeavingVideoConferenceNotification.RaiseEvent(this, true);
            SetReceiveVideoCount(0);
            voiceMeeting.Disconnect();
        }

        /// <summary>
        /// Creates and initialises the engine once; later conferences reuse it.
        /// </summary>
        private void CreateEngine()
        {
            if (isEngineCreated)
            {
                return;
            }

            voiceMeeting.Create(stateCallback, noticeMessageCallback, netStateCallback, commonEventCallback);
            voiceMeeting.Init(START_AUDIO_PORT, END_AUDIO_PORT, SIP_UDP_PORT, SIP_TCP_PORT, SIP_TLS_PORT);
            voiceMeeting.SetVideoWindowHandle(MainVideoModel.DataPtr, SelfViewVideoModel.DataPtr);
            UpdateVideoImageNotUpdatedLimitCount();
            isEngineCreated = true;
        }

        /// <summary>
        /// The call is made as this participant, with the meeting controller's session as its
        /// password, into the meeting's conference.
        /// </summary>
        private void GetCallIdentity(out string user, out string pass, out string conference)
        {
            var self = voiceEventListener == null ? null : voiceEventListener.SelfParticipant;
            user = self == null ? Repository.ApiService.UserID : self.ParticipantId.ToString();
            pass = meetingControllerClient == null ? string.Empty : meetingControllerClient.SessionId.ToString();
            conference = voiceEventListener == null ? string.Empty : voiceEventListener.TargetID.ToString();
        }

        /// <summary>
        /// Takes the manual network settings from the settings view, applied at the next start.
        /// </summary>
        public void SetProxyFunction(Func<ManualSettingInfoArgs> function)
        {
            proxyFunction = function;
        }

        /// <summary>
        /// A manual setting tunnels the call through the given address; otherwise it goes direct.
        /// </summary>
        private void ApplyTunnelSettings()
        {
            var info = proxyFunction == null ? null : proxyFunction();
            ushort port;
            if (info != null && info.IsManualSetting && !string.IsNullOrEmpty(info.NetworkAddress) && ushort.TryParse(info.NetworkPort, out port))
            {
                voiceMeeting.SetTunnelSettings(true, info.NetworkAddress, port, string.Empty, 0, string.Empty, string.Empty);
                LinphoneInformationModel?.SetTunnelInfo(info.NetworkAddress, info.NetworkPort, info.IsAlwaysUseProxySetting);
                LinphoneInformationModel?.SetConnectionLocation(MainConnectionLocation.Turn);
            }
            else
            {
                voiceMeeting.SetTunnelSettings(false, string.Empty, 0, string.Empty, 0, string.Empty, string.Empty);
                LinphoneInformationModel?.SetAsteriskInfo(Repository.ApiService.ServerName);
                LinphoneInformationModel?.SetConnectionLocation(MainConnectionLocation.Asterisk);
            }
        }

        private void VoiceMeeting_StateChanged(VoiceMeetingState state, VoiceMeetingError error)
        {
            logger.InfoFormat("VoiceMeeting state: {0}, error: {1}", state, error);
            RunOnUiThread(() =>
            {
                switch (state)
                {
                    case VoiceMeetingState.TOVM_STATE_CONNECTED:
                    case VoiceMeetingState.TOVM_STATE_STREAMSRUNNING:
                        if (VoicePanelStatus == VoicePanelStatusType.vJoining)
                        {
                            VoicePanelStatus = VoicePanelStatusType.vStarted;
                            DoSetMicMute();
                            DoSetSpeakerMute();
                            SetAudioDirection();
                            SetMainVideoDirection(IsCameraOn);
                            SetVideoReceiveStatus(CurrentMainVideoReceiveStatus, false);
                            if (DeviceControl.GetInstance().GetSpeakerMute())
                            {
                                MaterSpeakerMuted.RaiseEvent(this);
                            }
                            if (DeviceControl.GetInstance().GetMicMute())
                            {
                                CurrentMicDeviceMuted.RaiseEvent(this);
                            }
                        }
                        break;
                    case VoiceMeetingState.TOVM_STATE_TERMINATED:
                    case VoiceMeetingState.TOVM_STATE_TERMINATED_FROM_SERVER:
                    case VoiceMeetingState.TOVM_STATE_STOPPED:
                        if (VoicePanelStatus != VoicePanelStatusType.vEnded)
                        {
                            SetReceiveVideoCount(0);
                            if (IsShareOn)
                            {
                                SetReceivedShare(false);
                            }
                            VoicePanelStatus = VoicePanelStatusType.vEnded;
                        }
                        break;
                }

                OnStateChanged.RaiseEvent(this, new VoiceStateChangedEventArgs(state, error));
            });
        }

        /// <summary>
        /// The engine's conference messages are read by the QUATELIO message parser and handed on.
        /// </summary>
        private void VoiceMeeting_NoticeMessage(string message)
        {
            var parsed = QUATELIOMessageParser.ParseMessage(message, m => logger.Warn(m));
            if (parsed != null && parsed.ValidateMessage)
            {
                OnMessageReceived.RaiseEvent(this, new VoicemeetingMessageEventArgs(parsed));
            }
        }

        private void VoiceMeeting_NetStateChanged(VoiceMeetingNetState state)
        {
            logger.InfoFormat("VoiceMeeting net state: {0}", state);
        }

        /// <summary>
        /// Device errors are shown to the user; the other events are only logged. A microphone
        /// the system refuses turns the microphone off, and is reported only when the user had
        /// just turned it on (once it opened, a later refusal is reported again).
        /// </summary>
        private void VoiceMeeting_CommonEvent(VoiceMeetingCommonEvent commonEvent)
        {
            logger.InfoFormat("VoiceMeeting common event: {0}", commonEvent);
            if (commonEvent == VoiceMeetingCommonEvent.LinphoneWasapiCaptureInterfaceInitialized)
            {
                isTurnedMicOnByUser = false;
                return;
            }

            var code = VoiceDeviceProviderStatusCode.FromCommonEvent(commonEvent);
            if (code == null)
            {
                return;
            }

            if (commonEvent == VoiceMeetingCommonEvent.LinphoneWasapiMicrophoneAccessDeny)
            {
                RunOnUiThread(() => IsMicOn = false);
                if (!isTurnedMicOnByUser)
                {
                    return;
                }
            }
            LinphoneErrorMessageNotification.RaiseEvent(this, new LinphoneErrorMessageNotificationEventArgs(code.Value, VoiceDeviceProviderStatusCode.MessageOf(commonEvent)));
        }

        /// <summary>
        /// The screen this client shares changed its size (its resolution): the others are told.
        /// </summary>
        private void VoiceMeeting_ImageSizeChanged(int width, int height)
        {
            ScreenShareImageSizeChanged?.Invoke(width, height);
            RunOnUiThread(() =>
            {
                if (IsAppShareHost && width > 0 && height > 0 && new Size(width, height) != DesktopSize)
                {
                    DesktopSize = new Size(width, height);
                    meetingControllerClient?.ScreenSharingDisplayChangeRequestAsync(width, height);
                }
            });
        }

        /// <summary>
        /// The main window is closing (true), or its closing was cancelled (false); the external
        /// video window closes with it.
        /// </summary>
        public void RaisesExtWindowClose(bool isClosing)
        {
            IsExtWindowClosing = isClosing;
        }

        public bool IsExtWindowClosing
        {
            get { return isExtWindowClosing; }
            private set { SetProperty(ref isExtWindowClosing, value); }
        }

        /// <summary>
        /// The video panel came into view.
        /// </summary>
        public void RaiseVideoPanelShowed()
        {
            VideoPanelChangedNotification.RaiseEvent(this, CurrentVideoPanelSize);
        }

        #endregion

        #region Audio

        /// <summary>
        /// Records that the user, not a rule, switched the microphone (on: a refusal of the
        /// microphone is then reported to the user).
        /// </summary>
        public void SetIsTurnedMicOnByUser()
        {
            isTurnedMicOnByUser = IsMicOn;
        }

        /// <summary>
        /// Sends IsMicOn to the engine, and the switch the user made to the server.
        /// </summary>
        public void DoSetMicMute()
        {
            voiceMeeting.SetMicMute(!IsMicOn);
            bool micOn = IsMicOn;
            PublishSelfState(async () => (await meetingControllerClient.SetMicrophoneMuteRequestAsync(SelfParticipantId(), micOn)).IsSuccessful,
                             micOn == serverMicOn, Strings.FailedChangeMicMute, "/MelviNor;component/Resources/mic_off.png");
        }

        public void DoSetSpeakerMute()
        {
            voiceMeeting.SetSpeakerMute(!IsSpeakerOn);
        }

        public void SetMicMute(bool mute)
        {
            voiceMeeting.SetMicMute(mute || !IsMicOn);
        }

        public void SetMicDevice(TOSoundDevice device)
        {
            voiceMeeting.SetMicDevice(device, !IsMicOn);
        }

        public void SetMicVolume(int volume)
        {
            voiceMeeting.SetMicLevel(volume);
        }

        public void SetSpeakerVolume(int volume)
        {
            voiceMeeting.SetSpeakerLevel(volume);
        }

        /// <summary>
        /// Sends and receives sound while there is a microphone, only receives without one.
        /// </summary>
        public void SetAudioDirection()
        {
            voiceMeeting.SetAudioDirection(deviceModel.Microphones.Count > 0
                ? StreamDirection.TOVM_DIRECTION_SENDRECV
                : StreamDirection.TOVM_DIRECTOIN_RECVONLY);
        }

        /// <summary>
        /// The headset of this name goes into use for both microphone and speaker.
        /// </summary>
        public void SetCombinationDevice(string deviceName)
        {
            ChangeToCombinationDevice.RaiseEvent(this, deviceName);
        }

        public void NotifyDeviceNotOptimisation(string deviceName)
        {
            DeviceNotOptimisationNotification.RaiseEvent(this, deviceName);
        }

        /// <summary>
        /// Sends the audio filters to the engine: those of the microphone's device entry when the
        /// settings say automatic, the user's own otherwise.
        /// </summary>
        public void SetLinphoneAudioFilterSettings()
        {
            var spec = CurrentAudioDeviceSpec();
            if (Settings.Default.IsDeviceAutoSetting)
            {
                ApplyAudioFilter(spec.EchoCancel, spec.MicAgcValue, spec.MicAgcMode, spec.MicHP, spec.NoiseSuppression, spec.NSLevelValue, spec.SpeakerAgcValue);
            }
            else
            {
                var ns = TransformNoiceSuppressionLevel(Settings.Default.CurrentNS);
                ApplyAudioFilter(spec.EchoCancel, Settings.Default.MicAgc,
                                 Settings.Default.MicAnalogLevelControl ? AgcMode.kAdaptiveAnalog : AgcMode.kAdaptiveDigital,
                                 Settings.Default.AdjustMicLevel, ns != NoiseSuppressionLevel.kOff, ns, Settings.Default.SpeakerAgc);
            }
            LinphoneInformationModel?.SetAppliedAudioSettings(spec.ToAudioFilterSettings());
        }

        /// <summary>
        /// The filters tried out in the video information window.
        /// </summary>
        public void SetLinphoneAudioFilterSettingsForDebugPage(AudioDeviceSpec spec)
        {
            ApplyAudioFilter(spec.EchoCancel, spec.MicAgcValue, spec.MicAgcMode, spec.MicHP, spec.NoiseSuppression, spec.NSLevelValue, spec.SpeakerAgcValue);
        }

        private void ApplyAudioFilter(bool echoCancel, bool micAgc, AgcMode agcMode, bool highPass, bool noiseSuppression, NoiseSuppressionLevel level, bool speakerAgc)
        {
            voiceMeeting.SetEchoCanceling(echoCancel);
            voiceMeeting.SetAgc(micAgc, 0, 255, agcMode, 3, speakerAgc);
            voiceMeeting.SetHP(highPass);
            voiceMeeting.SetNS(noiseSuppression, level);
        }

        /// <summary>
        /// The entry whose name the microphone's name contains, else the default entry.
        /// </summary>
        private AudioDeviceSpec CurrentAudioDeviceSpec()
        {
            var micName = deviceModel.CurrentMic == null ? null : deviceModel.CurrentMic.AudioDeviceData.DeviceName;
            AudioDeviceSpec spec = null;
            if (!string.IsNullOrEmpty(micName))
            {
                spec = AudioDeviceSpecList.FirstOrDefault(p => p.DeviceName != DefualtDeviceName &&
                                                               micName.ToLower().Contains(p.DeviceName.ToLower()));
            }
            return spec ?? AudioDeviceSpecList.FirstOrDefault(p => p.DeviceName == DefualtDeviceName) ?? new AudioDeviceSpec { DeviceName = DefualtDeviceName };
        }

        /// <summary>
        /// The saved noise suppression level (an index into the levels), kModerate for a value
        /// outside them.
        /// </summary>
        public static NoiseSuppressionLevel TransformNoiceSuppressionLevel(int level)
        {
            return Enum.IsDefined(typeof(NoiseSuppressionLevel), level) ? (NoiseSuppressionLevel)level : NoiseSuppressionLevel.kModerate;
        }

        /// <summary>
        /// Reads the audio filter options per device; an empty list when the file is missing or
        /// unreadable.
        /// </summary>
        public static ObservableCollection<AudioDeviceSpec> ReadAudioDeviceSpecList()
        {
            var path = App.CurrentExecutingDirectory + AUDIO_DEVICE_SPEC_FILE;
            try
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        var specs = (AudioDeviceSpecClass)new XmlSerializer(typeof(AudioDeviceSpecClass)).Deserialize(stream);
                        if (specs.AudioDeviceSpecList != null)
                        {
                            return new ObservableCollection<AudioDeviceSpec>(specs.AudioDeviceSpecList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to read " + path, ex);
            }
            return new ObservableCollection<AudioDeviceSpec>();
        }

        /// <summary>
        /// Opens the system's microphone privacy page, where access can be granted.
        /// </summary>
        public static void OpenMicrophonePrivacySettings()
        {
            try
            {
                Process.Start(MICROPHONE_PRIVACY_SETTINGS);
            }
            catch (Exception ex)
            {
                logger.Error("Failed to open the microphone privacy settings", ex);
            }
        }

        #endregion

        #region Video

        /// <summary>
        /// Sends the camera in use to the engine, or none when there is no camera or it is off.
        /// </summary>
        public void SetCameraDevice()
        {
            ControlToVoicemeetingSetVideoDevice(deviceModel.CurrentCamera);
        }

        /// <summary>
        /// Hands the main call a camera, telling the view models before and after.
        /// </summary>
        public void ControlToVoicemeetingSetVideoDevice(VideoDevice camera)
        {
            MainChannelVideoDevicesUpdating.RaiseEvent(this);
            voiceMeeting.SetVideoDevice(camera ?? VideoDevice.EMPTY);
            MainChannelVideoDeviceChanged.RaiseEvent(this);
        }

        /// <summary>
        /// With no camera, the camera is off unless the profile picture is sent in its place.
        /// </summary>
        public void SetCameraOffIfNoDeviceAndNotSendingProfilePicture()
        {
            if (deviceModel.Cameras.Count == 0 && !Settings.Default.ShowCameraPicture)
            {
                IsCameraOn = false;
            }
        }

        /// <summary>
        /// Sends the camera (or the profile picture in its place) while on, stops sending while
        /// off; the other side's video is received either way.
        /// </summary>
        public void SetMainVideoDirection(bool cameraOn)
        {
            bool hasPicture = deviceModel.Cameras.Count == 0 && Settings.Default.ShowCameraPicture;
            bool send = cameraOn && (deviceModel.Cameras.Count > 0 || hasPicture);
            if (send && hasPicture)
            {
                SendProfilePictureAsCamera(Repository, TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_MAIN);
            }
            voiceMeeting.SetVideoCaptureEnable(send);
            voiceMeeting.SetVideoDirection(send ? StreamDirection.TOVM_DIRECTION_SENDRECV : StreamDirection.TOVM_DIRECTOIN_RECVONLY);
            PublishSelfState(async () => (await meetingControllerClient.SetVideoChannelRequestAsync(SelfParticipantId(), cameraOn)).IsSuccessful,
                             cameraOn == serverCameraOn, Strings.FailedChangeCameraMute, "/MelviNor;component/Resources/camera_off.png");
        }

        /// <summary>
        /// Turns receiving the main video on or off (off: only the menu of the panel is shown).
        /// With refresh, a stalled count starts again.
        /// </summary>
        public void SetVideoReceiveStatus(VideoReceiveStatus status, bool refresh)
        {
            CurrentMainVideoReceiveStatus = status;
            bool sending = IsCameraOn && (deviceModel.Cameras.Count > 0 || Settings.Default.ShowCameraPicture) && !IsAppShareHost;
            StreamDirection direction;
            if (status == VideoReceiveStatus.Enable)
            {
                direction = sending ? StreamDirection.TOVM_DIRECTION_SENDRECV : StreamDirection.TOVM_DIRECTOIN_RECVONLY;
            }
            else
            {
                direction = sending ? StreamDirection.TOVM_DIRECTION_SENDONLY : StreamDirection.TOVM_DIRECTION_INACTIVE;
            }
            voiceMeeting.SetVideoDirection(direction);
            if (refresh)
            {
                ClearMainAndSubVideoImageNotUpdatedCount();
            }
        }

        /// <summary>
        /// The video of sub channel index (0-based); channel index + 1 in the video list.
        /// </summary>
        public VideoModel GetSubVideo(int index)
        {
            if (index < 0)
            {
                return null;
            }

            lock (subVideoLock)
            {
                while (subVideoModels.Count <= index)
                {
                    var model = new VideoModel(VideoModelType.Sub);
                    model.VideoImageNotUpdatedLimitCount = MainVideoModel.VideoImageNotUpdatedLimitCount;
                    subVideoModels.Add(model);
                }
                return subVideoModels[index];
            }
        }

        /// <summary>
        /// Receives count videos: the main call's and count - 1 sub calls, connected or hung up
        /// to match. More than the server allows raises OverVideoMaxCountEvent.
        /// </summary>
        public void SetReceiveVideoCount(int count)
        {
            if (MaxVideoCount > 0 && count > MaxVideoCount)
            {
                OverVideoMaxCountEvent.RaiseEvent(this);
                count = MaxVideoCount;
            }

            lock (subVideoLock)
            {
                int subCount = Math.Max(0, count - 1);
                for (int index = 0; index < subCount; index++)
                {
                    int call = index + FIRST_SUB_CALL_NUMBER;
                    if (connectedSubCalls.Contains(call) || VoicePanelStatus != VoicePanelStatusType.vStarted)
                    {
                        continue;
                    }
                    string user, pass, conference;
                    GetCallIdentity(out user, out pass, out conference);
                    subVideo.Create(call, subVideoStateCallback, subVideoNoticeMessageCallback);
                    subVideo.Init(call, START_AUDIO_PORT, END_AUDIO_PORT, SIP_UDP_PORT, SIP_TCP_PORT, SIP_TLS_PORT);
                    subVideo.SetVideoWindowHandle(call, GetSubVideo(index).DataPtr);
                    subVideo.Connect(call, user, pass, conference);
                    connectedSubCalls.Add(call);
                }
                foreach (var call in connectedSubCalls.Where(c => c - FIRST_SUB_CALL_NUMBER >= subCount).ToList())
                {
                    subVideo.Disconnect(call);
                    subVideo.Exit(call);
                    subVideo.Destroy(call);
                    connectedSubCalls.Remove(call);
                }
            }
            LinphoneInformationModel?.SetSubVideoCount(connectedSubCalls.Count);
        }

        private void SubVideo_StateChanged(int callNumber, SubVideoState state, SubVideoError error)
        {
            logger.InfoFormat("SubVideo[{0}] state: {1}, error: {2}", callNumber, state, error);
            if (state == SubVideoState.TOSB_STATE_TERMINATED_FROM_SERVER)
            {
                lock (subVideoLock)
                {
                    connectedSubCalls.Remove(callNumber);
                }
            }
        }

        private void SubVideo_NoticeMessage(int callNumber, string message)
        {
            var parsed = QUATELIOMessageParser.ParseMessage(message, m => logger.Warn(m));
            if (parsed != null && parsed.ValidateMessage)
            {
                parsed.subCallNumber = callNumber;
                OnMessageReceived.RaiseEvent(this, new VoicemeetingMessageEventArgs(parsed));
            }
        }

        /// <summary>
        /// Asks for at most rate kbps on the channel (0: main, n: sub video n - 1), off the UI
        /// thread.
        /// </summary>
        public Task SetDownLoadBandwidthAsync(int channel, int rate)
        {
            return Task.Run(() =>
            {
                if (channel == 0)
                {
                    voiceMeeting.SetReceiveRate(rate);
                }
                else
                {
                    subVideo.SetReceiveRate(channel - 1 + FIRST_SUB_CALL_NUMBER, rate);
                }
            });
        }

        public int GetDownLoadBandwidth(int channel)
        {
            return channel == 0 ? voiceMeeting.GetReceiveRate() : subVideo.GetReceiveRate(channel - 1 + FIRST_SUB_CALL_NUMBER);
        }

        public void ClearMainAndSubVideoImageNotUpdatedCount()
        {
            MainVideoModel.ClearVideoImageNotUpdatedCount();
            lock (subVideoLock)
            {
                subVideoModels.ForEach(m => m.ClearVideoImageNotUpdatedCount());
            }
        }

        /// <summary>
        /// A video counts as stalled after 15 s without a frame: that many render ticks.
        /// </summary>
        public void UpdateVideoImageNotUpdatedLimitCount()
        {
            int limit = RenderTimerInterval > 0 ? VIDEO_IMAGE_NOT_UPDATED_LIMIT_MS / RenderTimerInterval : 0;
            MainVideoModel.VideoImageNotUpdatedLimitCount = limit;
            SelfViewVideoModel.VideoImageNotUpdatedLimitCount = limit;
            lock (subVideoLock)
            {
                subVideoModels.ForEach(m => m.VideoImageNotUpdatedLimitCount = limit);
            }
        }

        /// <summary>
        /// The frames per second the video panel is drawn with, as set in the information window.
        /// </summary>
        public void UpdateDrawingVideoPanelFrequency(int frequency)
        {
            if (frequency <= 0)
            {
                return;
            }
            drawingVideoPanelFrequency = frequency;
            RenderTimerInterval = 1000 / frequency;
            UpdateVideoImageNotUpdatedLimitCount();
        }

        public void SetActuallyDrawnVideoFrequency(int count, long elapsed, long totalDrawingTime)
        {
            ActuallyDrawnVideoFrequencyEvent?.Invoke(new ActuallyDrawnVideoFrequencyEventArgs(count, elapsed, totalDrawingTime));
        }

        /// <summary>
        /// The engine's figures of a channel (0: the main call, n: sub video n - 1).
        /// </summary>
        public TovmBitrate GetChannelBitrate(int channel)
        {
            return channel == 0 ? voiceMeeting.GetNowMainBitrate() : subVideo.GetNowBitrate(channel - 1 + FIRST_SUB_CALL_NUMBER);
        }

        /// <summary>
        /// Rates the call from the engine's quality (0 to 5) and says why it is poor: losses on
        /// what comes in or goes out, or a long round trip.
        /// </summary>
        private void QualityTimer_Tick(object state)
        {
            if (VoicePanelStatus != VoicePanelStatusType.vStarted)
            {
                return;
            }

            var bitrate = voiceMeeting.GetNowBitrate();
            float quality = voiceMeeting.GetNowQuality();
            bool receivingPoor = bitrate.vlossrate > POOR_LOSS_RATE || bitrate.alossrate > POOR_LOSS_RATE;
            bool sendingPoor = bitrate.peerloss > POOR_LOSS_RATE;
            bool delayed = Math.Max(bitrate.vroundtrip, bitrate.aroundtrip) > POOR_ROUND_TRIP_SECONDS;

            PoorInformation poorInformation;
            if (receivingPoor && sendingPoor)
            {
                poorInformation = delayed ? PoorInformation.RecvSendNetWorkSlowAndDelay : PoorInformation.RecvNetworkSlowAndSendNetworkSlow;
            }
            else if (receivingPoor)
            {
                poorInformation = delayed ? PoorInformation.RecvNetworkSlowAndDelay : PoorInformation.RecvNetworkSlow;
            }
            else if (sendingPoor)
            {
                poorInformation = delayed ? PoorInformation.SendNetworkSlowAndDelay : PoorInformation.SendNetworkSlow;
            }
            else
            {
                poorInformation = delayed ? PoorInformation.Delay : PoorInformation.None;
            }

            ConnectionQuality connectionQuality;
            if (quality >= GOOD_QUALITY && poorInformation == PoorInformation.None)
            {
                connectionQuality = ConnectionQuality.Good;
            }
            else if (quality >= FAIR_QUALITY)
            {
                connectionQuality = ConnectionQuality.None;
            }
            else
            {
                connectionQuality = ConnectionQuality.Poor;
            }

            ConnectionQualityStatusChanged.RaiseEvent(this, new ConnectionQualityStatusEventArgs
            {
                ConnectionQualityStatus = connectionQuality,
                PoorInformation = poorInformation,
                EncodeX = bitrate.high_layer_encoded_frame_width,
                EncodeY = bitrate.high_layer_encoded_frame_height,
                EncodeFramerate = bitrate.sentfps,
                ActualRecvBwVideo = (int)bitrate.vibitrate,
                ActualRecvBwAudio = (int)bitrate.aibitrate,
                ActualSendBwVideo = (int)bitrate.vobitrate,
                ActualSendBwAudio = (int)bitrate.aobitrate,
                ReceivingSpeed = (int)(bitrate.vroundtrip * 1000),
                TransmittingSpeed = (int)(bitrate.aroundtrip * 1000)
            });
        }

        public void ApplyVP8EncParams(string cpuUseds)
        {
            VP8EncCpuUseds = cpuUseds;
            voiceMeeting.SetVP8EncCpuused(cpuUseds);
        }

        public bool ApplyBgMaskingParams(bool enable, float thresholdForCam, float thresholdForMask, string color, TOVMLinphoneCoreType lcType)
        {
            return MaskBackgroundModel.ApplyBgMaskingParams(enable, thresholdForCam, thresholdForMask, color, lcType);
        }

        /// <summary>
        /// Frees the frame buffers once the video window is closed for good.
        /// </summary>
        public void DisposeAllVideoModels()
        {
            MainVideoModel.Dispose();
            SelfViewVideoModel.Dispose();
            lock (subVideoLock)
            {
                subVideoModels.ForEach(m => m.Dispose());
                subVideoModels.Clear();
            }
        }

        /// <summary>
        /// Sends the user's profile picture (a JPEG) as the camera's image on the given call.
        /// False when there is no picture or it cannot be read.
        /// </summary>
        internal static bool SendProfilePictureAsCamera(IRepository repository, TOVMLinphoneCoreType lcType)
        {
            try
            {
                var profile = repository.ProfileModel == null ? null : repository.ProfileModel.UserProfile;
                if (profile == null || string.IsNullOrEmpty(profile.PictureUrl))
                {
                    return false;
                }

                byte[] jpeg;
                using (var client = new WebClient())
                {
                    client.Proxy = WebRequest.DefaultWebProxy;
                    client.Proxy.Credentials = repository.ApiService.ProxyCredentials;
                    var data = client.DownloadData(profile.PictureUrl);
                    using (var image = System.Drawing.Image.FromStream(new MemoryStream(data)))
                    using (var output = new MemoryStream())
                    {
                        image.Save(output, System.Drawing.Imaging.ImageFormat.Jpeg);
                        jpeg = output.ToArray();
                    }
                }

                var handle = GCHandle.Alloc(jpeg, GCHandleType.Pinned);
                try
                {
                    return VoiceMeeting.GetInstance(App.logger).SetCameraPicture(handle.AddrOfPinnedObject(), jpeg.Length, lcType);
                }
                finally
                {
                    handle.Free();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to send the profile picture", ex);
                return false;
            }
        }

        #endregion

        #region Application sharing

        /// <summary>
        /// Sends the window (or, for a desktop, the screen) as the share, with the process's sound
        /// when asked. A share already running switches to the new window.
        /// </summary>
        public void StartApplicationShare(uint handle, uint processId, bool sendAudio, bool isDesktop)
        {
            if (VoicePanelStatus != VoicePanelStatusType.vStarted)
            {
                CanStartAppShare = true;
                return;
            }

            int width = (int)DesktopSize.Width;
            int height = (int)DesktopSize.Height;
            if (IsAppShareHost && IsShareOn)
            {
                if (isDesktop)
                {
                    voiceMeeting.SetDesktopCapture();
                }
                else
                {
                    voiceMeeting.SetApplicationCapture(handle);
                }
                meetingControllerClient?.PublishSwitchAppSharing(width, height);
            }
            else
            {
                string user, pass, conference;
                GetCallIdentity(out user, out pass, out conference);
                var args = new ConnectAppShareArgs
                {
                    Host = Repository.ApiService.ServerName,
                    User = user,
                    Pass = pass,
                    Conference = conference,
                    WHandle = handle,
                    ConnectMode = ConnectMode.TOVM_CONNECTMODE_NORMAL,
                    IsDesktopShare = isDesktop,
                    AudioCaptureProcessId = processId,
                    IncludeAudioProcessTree = true,
                    AudioCaptureEnable = sendAudio
                };
                if (voiceMeeting.ConnectAppShare(args, imageSizeCallback) != 0)
                {
                    logger.Error("ConnectAppShare failed");
                    CanStartAppShare = true;
                    return;
                }
                meetingControllerClient?.PublishStartApplicationSharing(width, height);
                IsAppShareHost = true;
                IsShareOn = true;
                IsApplicationSharingNotification.RaiseEvent(this, true);
            }

            AppShareOnOffChanged.RaiseEvent(this, new VoiceAppShareEventArgs((IntPtr)handle));
        }

        /// <summary>
        /// Stops the share this client sends.
        /// </summary>
        public void StopUIShare()
        {
            if (!IsAppShareHost)
            {
                return;
            }

            ScreenSharingStopping.RaiseEvent(this);
            voiceMeeting.StopUICapture();
            meetingControllerClient?.PublishStopApplicationSharing();
            ScreenShareNoteCreateStatus = CreateStatus.NotCreated;
            IsShareOn = false;
            CanStartAppShare = true;
            IsApplicationSharingNotification.RaiseEvent(this, false);
            AppShareOnOffChanged.RaiseEvent(this, new VoiceAppShareEventArgs(IntPtr.Zero));
            IsAppShareHost = false;
            if (VoicePanelStatus == VoicePanelStatusType.vStarted)
            {
                SetMainVideoDirection(IsCameraOn);
            }
        }

        public bool IsSendAppAudioSupported()
        {
            return voiceMeeting.IsSupportAppShareAudioCapture();
        }

        public void SetScreenShareNoteCreateStatus(CreateStatus status)
        {
            ScreenShareNoteCreateStatus = status;
        }

        /// <summary>
        /// The annotation of a share another participant sends.
        /// </summary>
        public void InitAppShareNote(AppShareNoteListener listener, AppShareNoteInfo info)
        {
            AppShareNoteListener = listener;
            AppShareNoteInfo = info;
            OnPropertyChanged("ToDisplayReceiverAppShareToolbar");
        }

        public void ClearAppShareNote()
        {
            AppShareNoteListener = null;
            AppShareNoteInfo = null;
            IsAppShareNoteToolbarShown = false;
            OnPropertyChanged("ToDisplayReceiverAppShareToolbar");
        }

        /// <summary>
        /// Shows the annotation toolbar over a share this client watches.
        /// </summary>
        public void ShowAppShareNoteToolbar()
        {
            IsAppShareNoteToolbarShown = ToDisplayReceiverAppShareToolbar;
        }

        private void MeetingControllerClient_StartApplicationSharingNotificationReceived(object sender, StartAppSharingNotificationArgs e)
        {
            RunOnUiThread(() =>
            {
                if (IsAppShareHost)
                {
                    return;
                }
                DesktopSize = new Size(e.DesktopWidth, e.DesktopHeight);
                SetReceivedShare(true);
            });
        }

        private void MeetingControllerClient_SwitchAppSharingNotificationReceived(object sender, SwitchAppSharingNotificationArgs e)
        {
            RunOnUiThread(() =>
            {
                if (!IsAppShareHost)
                {
                    DesktopSize = new Size(e.DesktopWidth, e.DesktopHeight);
                }
            });
        }

        private void MeetingControllerClient_ScreenSharingDisplayChangeNotificationReceived(object sender, ScreenSharingDisplayChangeNotificationEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (!IsAppShareHost)
                {
                    DesktopSize = new Size(e.DesktopWidth, e.DesktopHeight);
                }
            });
        }

        private void MeetingControllerClient_StopApplicationSharingNotificationReceived(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (!IsAppShareHost && IsShareOn)
                {
                    SetReceivedShare(false);
                }
            });
        }

        /// <summary>
        /// Another participant's share starts or ends: it comes in as the main video.
        /// </summary>
        private void SetReceivedShare(bool isOn)
        {
            IsShareOn = isOn;
            CanStartAppShare = !isOn;
            if (!isOn)
            {
                IsAppShareNoteToolbarShown = false;
            }
            OnPropertyChanged("ToDisplayReceiverAppShareToolbar");
            IsApplicationSharingNotification.RaiseEvent(this, isOn);
            AppShareOnOffChanged.RaiseEvent(this, new VoiceAppShareEventArgs(IntPtr.Zero));
        }

        #endregion

        #region Local recording

        public void SetLocalRecordController(ILocalRecordController controller, Appointment appointment)
        {
            localRecordController = controller;
            LocalRecordPanelVM = new LocalRecordPanelViewModel(this, controller, appointment);
            OnPropertyChanged("LocalRecordPanelVM");
            controller.LocalRecordingReconnectedStopped += LocalRecordController_LocalRecordingReconnectedStopped;
        }

        /// <summary>
        /// This user's recording ended with the lost connection: it is stopped here and on the
        /// server, and the user is told.
        /// </summary>
        private void LocalRecordController_LocalRecordingReconnectedStopped(object sender, EventArgs e)
        {
            StoppingLocalRecordingWhenLeavingMeeting();
            localRecordController.ShowLocalRecordMessageNotification(isDisconnected: true);
        }

        public void SetWV2AudioRecordingController(IWV2AudioRecordingController controller)
        {
            wv2AudioRecordingController = controller;
        }

        /// <summary>
        /// The server allowed the recording: the engine records into the given file.
        /// </summary>
        public void StartLocalRecording(StartLocalRecordingArgs args)
        {
            voiceMeeting.StartLocalRecording(args);
            if (localRecordController != null)
            {
                localRecordController.IsUserLocalRecording = true;
            }
            if (wv2AudioRecordingController != null)
            {
                wv2AudioRecordingController.IsUserLocalRecording = true;
                if (wv2AudioRecordingController.HLSWV2ProcessID.HasValue)
                {
                    wv2AudioRecordingController.StartWV2AudioRecording();
                }
            }
        }

        /// <summary>
        /// Stops this user's local recording (the user's stop, a reconnect, the meeting left) and
        /// hands its file on.
        /// </summary>
        public void StoppingLocalRecordingWhenLeavingMeeting()
        {
            if (localRecordController == null || !localRecordController.IsUserLocalRecording)
            {
                return;
            }

            voiceMeeting.StopLocalRecording();
            if (wv2AudioRecordingController != null)
            {
                wv2AudioRecordingController.StopWV2AudioRecording();
                wv2AudioRecordingController.IsUserLocalRecording = false;
            }
            localRecordController.IsUserLocalRecording = false;
            if (!localRecordController.IsLeavingMeeting && !isLeaving)
            {
                localRecordController.StopLocalRecordRequestAsync();
            }
            LocalRecordPanelVM.OnRecordingStopped();
        }

        #endregion

        #region Helpers

        private Guid SelfParticipantId()
        {
            var self = voiceEventListener == null ? null : voiceEventListener.SelfParticipant;
            return self == null ? Guid.Empty : self.ParticipantId;
        }

        /// <summary>
        /// Tells the server a switch this client made, while the conference runs; a value equal
        /// to what the server already holds is not sent again. A refused or failed request is
        /// reported through SettingFailedNotificationEvent with the given message and icon.
        /// </summary>
        private void PublishSelfState(Func<Task<bool>> publish, bool isServerValue, string failedMessage, string icon)
        {
            if (meetingControllerClient == null || isServerValue || VoicePanelStatus != VoicePanelStatusType.vStarted || SelfParticipantId() == Guid.Empty)
            {
                return;
            }

            publish().ContinueWith(t =>
            {
                if (t.IsFaulted || !t.Result)
                {
                    logger.Error("Failed to publish the conference state", t.Exception);
                    SettingFailedNotificationEvent.RaiseEvent(this, new SettingFailedNotificationEventArgs { message = failedMessage, icon = icon });
                }
            });
        }

        /// <summary>
        /// The engine calls back on its own threads; the state the views bind to changes on the
        /// UI thread (inline when there is no WPF application).
        /// </summary>
        internal static void RunOnUiThread(Action action)
        {
            var dispatcher = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }

        #endregion

        protected override void OnDispose()
        {
            qualityTimer.Dispose();
            SetMeetingControllerClient(null);
            if (VoicePanelStatus == VoicePanelStatusType.vStarted || VoicePanelStatus == VoicePanelStatusType.vJoining)
            {
                EndConference();
            }
            if (isEngineCreated)
            {
                voiceMeeting.Exit();
                voiceMeeting.Destroy();
                isEngineCreated = false;
            }
            if (LinphoneInformationModel != null)
            {
                LinphoneInformationModel.CloseLinphoneInformation();
                LinphoneInformationModel.Dispose();
                LinphoneInformationModel = null;
            }
            VideoConfigModel.DisposeVideoConfig();
            DisposeAllVideoModels();
            base.OnDispose();
        }
    }
}
