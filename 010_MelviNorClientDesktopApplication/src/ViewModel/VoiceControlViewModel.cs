using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.QUATELIOControl.Model;
using MelviNor.Client.UIFramework;
using MelviNor.Client.VoicemeetingManaged;
using VideoScreenSizeType = ProtoBuf.Message.VideoScreenSizeType;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The conference panel (VoiceControlView) and its external window (VideoConferenceView):
    /// the videos received, the self view, the volumes, the panel's buttons and the quality
    /// indicator. It follows VoiceControlModel: the tiles come and go with the conference and the
    /// number of videos the server sends, and VideoInternalModel draws the frames into them.
    /// </summary>
    class VoiceControlViewModel : ModelBase
    {
        /// <summary>
        /// The receive layers of a video, from the lowest rate (L0) to the highest (L3).
        /// </summary>
        public enum VideoRecieveLayerStatus
        {
            L0,
            L1,
            L2,
            L3
        }

        /// <summary>
        /// The channel id of the self view tile when it is shown large among the videos.
        /// </summary>
        public const int SELF_VIEW_CHANNEL_ID = Int32.MaxValue;

        /// <summary>
        /// Without a sender report for this long, a stalled video is the sender's fault.
        /// </summary>
        private const long SENDER_REPORT_TIMEOUT_SECONDS = 5;

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly WindowStateModel windowStateModel;
        private readonly DispatcherTimer statisticsTimer;

        private ObservableCollection<VideoViewModel> videoList;
        private ImageSource myImageSource;
        private double myImageWidth;
        private double myImageHeight;
        private int imageSourceWidth;
        private int imageSourceHeight;
        private double panelWidth;
        private bool refreshVideoView;
        private Orientation vidLayoutOrientation = Orientation.Horizontal;
        private int videoCountFromServer;
        private int maxVideoConnectionCount;
        private bool isExtWindowOn;
        private bool isSettingControlOpen;
        private bool micSliderPopupOpen;
        private bool micSliderPopupOpen2;
        private bool speakerSliderPopupOpen;
        private bool speakerSliderPopupOpen2;
        private Visibility micSpkEnrgyStackPanelVisibility = Visibility.Visible;
        private Visibility selfScrnChangeBtnStackPanelVisibility = Visibility.Visible;
        private Visibility selfViewTextVisibility = Visibility.Visible;
        private double micVolume;
        private double speakerVolume;
        private VideoPanelPositionType videoPanelPositionType = VideoPanelPositionType.Dock;
        private Point currentTouchPoint;
        private VideoConferenceView videoConferenceView;
        private RelayCommand settingCommand;
        private RelayCommand micCommand;
        private RelayCommand speakerCommand;
        private RelayCommand muteAllCommand;

        /// <summary>
        /// The settings button of the panel was pressed.
        /// </summary>
        public event EventHandler SettingClicked;

        public VoiceControlViewModel(VoiceControlModel voiceControlModel, WindowStateModel windowStateModel)
        {
            VoiceControlModel = voiceControlModel;
            this.windowStateModel = windowStateModel;

            MainChanelVM = CreateVideoViewModel(0);
            videoList = new ObservableCollection<VideoViewModel> { MainChanelVM };
            VideoConnectionList = new ObservableCollection<VideoConnectionItem>();
            ConnectionQualityViewModel = new ConnectionQualityViewModel();

            ScreenChangeButtonViewModel = new VScreenChangeButtonViewModel(this);
            ScreenONButtonViewModel = new VScreenONButtonViewModel(ScreenChangeButtonViewModel);
            SelfViewButtonViewModel = new VSelfViewButtonViewModel(this);
            LayoutChangeButtonViewModel = new LayoutChangeButtonViewModel(this);
            VoicePanelConfirmationControlViewModel = new VoicePanelConfirmationControlViewModel(voiceControlModel);
            VideoInternalModel = new VideoInternalModel(this);

            micVolume = Settings.Default.MicrophoneVolume;
            speakerVolume = Settings.Default.SpeakerVolume;
            maxVideoConnectionCount = voiceControlModel.MaxVideoCount;

            ScreenChangeButtonViewModel.PropertyChanged += ScreenChangeButtonViewModel_PropertyChanged;
            VoiceControlModel.PropertyChanged += VoiceControlModel_PropertyChanged;
            VoiceControlModel.OnMessageReceived += VoiceControlModel_OnMessageReceived;
            VoiceControlModel.ConnectionQualityStatusChanged += VoiceControlModel_ConnectionQualityStatusChanged;

            statisticsTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            statisticsTimer.Tick += StatisticsTimer_Tick;
        }

        #region Properties

        public VoiceControlModel VoiceControlModel { get; private set; }

        internal VideoInternalModel VideoInternalModel { get; private set; }

        public VScreenChangeButtonViewModel ScreenChangeButtonViewModel { get; private set; }

        /// <summary>
        /// The button that folds the panel to its menu and opens it again.
        /// </summary>
        public VScreenONButtonViewModel ScreenONButtonViewModel { get; private set; }

        public VSelfViewButtonViewModel SelfViewButtonViewModel { get; private set; }

        public LayoutChangeButtonViewModel LayoutChangeButtonViewModel { get; private set; }

        /// <summary>
        /// Join or decline the conference the server asks this client to join (status vConfirm).
        /// </summary>
        public VoicePanelConfirmationControlViewModel VoicePanelConfirmationControlViewModel { get; private set; }

        public ConnectionQualityViewModel ConnectionQualityViewModel { get; private set; }

        /// <summary>
        /// The tile of the main call (channel 0).
        /// </summary>
        public VideoViewModel MainChanelVM { get; private set; }

        /// <summary>
        /// The tiles shown: the main call, the sub videos (channel n is sub video n - 1) and, in
        /// the large self view, the self view (SELF_VIEW_CHANNEL_ID).
        /// </summary>
        public ObservableCollection<VideoViewModel> VideoList
        {
            get { return videoList; }
            set { SetProperty(ref videoList, value); }
        }

        /// <summary>
        /// Every step-down of a video's receive layer, for the connection report.
        /// </summary>
        public ObservableCollection<VideoConnectionItem> VideoConnectionList { get; private set; }

        /// <summary>
        /// The external window the conference is shown in, while it exists.
        /// </summary>
        public VideoConferenceView VideoConferenceView
        {
            get { return videoConferenceView; }
        }

        /// <summary>
        /// The conference is shown in its own window instead of the panel.
        /// </summary>
        public bool IsExtWindowOn
        {
            get { return isExtWindowOn; }
            set
            {
                if (!SetProperty(ref isExtWindowOn, value))
                {
                    return;
                }

                if (value)
                {
                    if (videoConferenceView == null)
                    {
                        videoConferenceView = new VideoConferenceView(System.Windows.Application.Current.MainWindow);
                        videoConferenceView.DataContext = this;
                    }
                    videoConferenceView.Show();
                    VideoPanelPositionType = VideoPanelPositionType.Floating;
                }
                else
                {
                    if (videoConferenceView != null && videoConferenceView.Visibility == Visibility.Visible)
                    {
                        videoConferenceView.Hide();
                    }
                    VideoPanelPositionType = VideoPanelPositionType.Dock;
                }
                VideoInternalModel.RefreshAbsLocateWindow();
            }
        }

        public bool IsSettingControlOpen
        {
            get { return isSettingControlOpen; }
            set { SetProperty(ref isSettingControlOpen, value); }
        }

        public VideoPanelPositionType VideoPanelPositionType
        {
            get { return videoPanelPositionType; }
            set { SetProperty(ref videoPanelPositionType, value); }
        }

        /// <summary>
        /// The small self view's image.
        /// </summary>
        public ImageSource MyImageSource
        {
            get { return myImageSource; }
            set { SetProperty(ref myImageSource, value); }
        }

        public bool IsWriteableBitmap { get; set; }

        public int ImageSourceWidth
        {
            get { return imageSourceWidth; }
            set { SetProperty(ref imageSourceWidth, value); }
        }

        public int ImageSourceHeight
        {
            get { return imageSourceHeight; }
            set { SetProperty(ref imageSourceHeight, value); }
        }

        public double MyImageWidth
        {
            get { return myImageWidth; }
            set { SetProperty(ref myImageWidth, value); }
        }

        public double MyImageHeight
        {
            get { return myImageHeight; }
            set { SetProperty(ref myImageHeight, value); }
        }

        public double PanelWidth
        {
            get { return panelWidth; }
            set { SetProperty(ref panelWidth, value); }
        }

        /// <summary>
        /// Set when the tiles' layout changed: the view places them again.
        /// </summary>
        public bool RefreshVideoView
        {
            get { return refreshVideoView; }
            set
            {
                refreshVideoView = value;
                OnPropertyChanged("RefreshVideoView");
            }
        }

        public Orientation VidLayoutOrientation
        {
            get { return vidLayoutOrientation; }
            set { SetProperty(ref vidLayoutOrientation, value); }
        }

        /// <summary>
        /// How many videos the server sends to this client.
        /// </summary>
        public int VideoCountFromServer
        {
            get { return videoCountFromServer; }
            private set { SetProperty(ref videoCountFromServer, value); }
        }

        /// <summary>
        /// The most videos this client connects; lowered when its own connection cannot carry
        /// them.
        /// </summary>
        public int MaxVideoConnectionCount
        {
            get { return maxVideoConnectionCount; }
            set { SetProperty(ref maxVideoConnectionCount, value); }
        }

        /// <summary>
        /// The sub videos that show a picture.
        /// </summary>
        public int TrueSubVideoCount
        {
            get
            {
                return VideoList.Count(v => v.ChannelID != 0 && v.ChannelID != SELF_VIEW_CHANNEL_ID
                                            && v.ImageVisibility == Visibility.Visible && !v.IsNoVideoStream);
            }
        }

        /// <summary>
        /// Only the main call's video is in the panel.
        /// </summary>
        public bool IsOnlyMainViewInVideoPanel
        {
            get { return VideoList.All(v => v.ChannelID == 0 || v.ChannelID == SELF_VIEW_CHANNEL_ID); }
        }

        public bool MicSliderPopupOpen
        {
            get { return micSliderPopupOpen; }
            set { SetProperty(ref micSliderPopupOpen, value); }
        }

        /// <summary>
        /// The microphone slider of the external window.
        /// </summary>
        public bool MicSliderPopupOpen2
        {
            get { return micSliderPopupOpen2; }
            set { SetProperty(ref micSliderPopupOpen2, value); }
        }

        public bool SpeakerSliderPopupOpen
        {
            get { return speakerSliderPopupOpen; }
            set { SetProperty(ref speakerSliderPopupOpen, value); }
        }

        public bool SpeakerSliderPopupOpen2
        {
            get { return speakerSliderPopupOpen2; }
            set { SetProperty(ref speakerSliderPopupOpen2, value); }
        }

        public Visibility MicSpkEnrgyStackPanelVisibility
        {
            get { return micSpkEnrgyStackPanelVisibility; }
            set { SetProperty(ref micSpkEnrgyStackPanelVisibility, value); }
        }

        public Visibility SelfScrnChangeBtnStackPanelVisibility
        {
            get { return selfScrnChangeBtnStackPanelVisibility; }
            set { SetProperty(ref selfScrnChangeBtnStackPanelVisibility, value); }
        }

        public Visibility SelfViewTextVisibility
        {
            get { return selfViewTextVisibility; }
            set { SetProperty(ref selfViewTextVisibility, value); }
        }

        /// <summary>
        /// The microphone volume of the slider, 0 to 100.
        /// </summary>
        public double MicVolume
        {
            get { return micVolume; }
            set { SetProperty(ref micVolume, value); }
        }

        public double SpeakerVolume
        {
            get { return speakerVolume; }
            set { SetProperty(ref speakerVolume, value); }
        }

        /// <summary>
        /// A finger is on one of the panel's buttons.
        /// </summary>
        public bool IsTouch { get; set; }

        public ICommand SettingCommand
        {
            get
            {
                return settingCommand ?? (settingCommand = new RelayCommand(p =>
                {
                    // The external window has a settings panel of its own (VideoConferenceView
                    // closes the main window's when it opens); the docked panel's button opens the
                    // main window's.
                    if (IsExtWindowOn)
                    {
                        IsSettingControlOpen = !IsSettingControlOpen;
                    }
                    else
                    {
                        SettingClicked?.Invoke(this, EventArgs.Empty);
                    }
                }));
            }
        }

        /// <summary>
        /// The microphone button: mutes or unmutes the microphone, as the user's own choice.
        /// </summary>
        public ICommand MicCommand
        {
            get
            {
                return micCommand ?? (micCommand = new RelayCommand(p =>
                {
                    VoiceControlModel.IsMicOn = !VoiceControlModel.IsMicOn;
                    VoiceControlModel.SetIsTurnedMicOnByUser();
                    VoiceControlModel.DoSetMicMute();
                }));
            }
        }

        /// <summary>
        /// The speaker button: mutes or unmutes the speaker.
        /// </summary>
        public ICommand SpeakerCommand
        {
            get
            {
                return speakerCommand ?? (speakerCommand = new RelayCommand(p =>
                {
                    VoiceControlModel.IsSpeakerOn = !VoiceControlModel.IsSpeakerOn;
                    VoiceControlModel.DoSetSpeakerMute();
                }));
            }
        }

        /// <summary>
        /// The facilitator's mute-all button: everyone is muted once the notice is confirmed.
        /// </summary>
        public ICommand MuteAllCommand
        {
            get
            {
                return muteAllCommand ?? (muteAllCommand = new RelayCommand(
                    p => VoiceControlModel.ShowMuteAllConfirmation(),
                    p => VoiceControlModel.CanMuteAll));
            }
        }

        #endregion

        #region Volume and touch

        /// <summary>
        /// Sends the slider's microphone volume to the engine and keeps it in the settings.
        /// </summary>
        public void SetMicVolume()
        {
            Settings.Default.MicrophoneVolume = (int)MicVolume;
            App.SaveSettings();
            VoiceControlModel.SetMicVolume((int)MicVolume);
        }

        public void SetSpeakerVolume()
        {
            Settings.Default.SpeakerVolume = (int)SpeakerVolume;
            App.SaveSettings();
            VoiceControlModel.SetSpeakerVolume((int)SpeakerVolume);
        }

        public void SetCurrentTouchPoint(TouchPoint touchPoint)
        {
            currentTouchPoint = touchPoint.Position;
            IsTouch = true;
        }

        /// <summary>
        /// A finger that slides off the microphone button opens its volume slider.
        /// </summary>
        public void TouchLeaveMicButton(TouchPoint touchPoint)
        {
            if (IsTouch && touchPoint.Position != currentTouchPoint)
            {
                if (IsExtWindowOn)
                {
                    MicSliderPopupOpen2 = true;
                }
                else
                {
                    MicSliderPopupOpen = true;
                }
            }
            IsTouch = false;
        }

        public void TouchLeaveSpeakerButton(TouchPoint touchPoint)
        {
            if (IsTouch && touchPoint.Position != currentTouchPoint)
            {
                if (IsExtWindowOn)
                {
                    SpeakerSliderPopupOpen2 = true;
                }
                else
                {
                    SpeakerSliderPopupOpen = true;
                }
            }
            IsTouch = false;
        }

        #endregion

        #region Videos

        /// <summary>
        /// Sets how many videos are received, from the panel's size, the server's count and the
        /// connection's limit, and makes the tiles match: the main call's, one per sub video and
        /// the large self view. In MenuOnly no video is received.
        /// </summary>
        public void SetVideoCount()
        {
            int count = 0;
            if (VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted
                && ScreenChangeButtonViewModel.CurrentScreenType != VPanelSizeType.MenuOnly)
            {
                count = Math.Max(1, Math.Min(PanelVideoCount(), VideoCountFromServer));
                if (MaxVideoConnectionCount > 0)
                {
                    count = Math.Min(count, MaxVideoConnectionCount);
                }
                // Watching a share, the shared screen is the one video.
                if (VoiceControlModel.IsShareOn && !VoiceControlModel.IsAppShareHost)
                {
                    count = 1;
                }
            }

            VoiceControlModel.SetReceiveVideoCount(count);
            UpdateVideoList(count);
            VoiceControlModel.LinphoneInformationModel?.SetMaxVideoCount(MaxVideoConnectionCount);
            VoiceControlModel.LinphoneInformationModel?.SetVideoImageVisibility(VideoList, SelfViewButtonViewModel.CurrentSelfViewStatus);
        }

        /// <summary>
        /// The videos the panel's size shows, by the video config for its quality.
        /// </summary>
        private int PanelVideoCount()
        {
            var config = VoiceControlModel.VideoConfigModel;
            switch (ScreenChangeButtonViewModel.CurrentScreenType)
            {
                case VPanelSizeType.Small:
                    return Math.Max(1, PickByQuality(config.MaxVideoQuality, config.S_LOW_VIDEO_COUNT, config.S_NORMAL_VIDEO_COUNT, config.S_HIGH_VIDEO_COUNT));
                case VPanelSizeType.Medium:
                    return Math.Max(1, PickByQuality(config.MaxVideoQuality, config.M_LOW_VIDEO_COUNT, config.M_NORMAL_VIDEO_COUNT, config.M_HIGH_VIDEO_COUNT));
                default:
                    return Math.Max(1, PickByQuality(config.MaxVideoQuality, config.L_LOW_VIDEO_COUNT, config.L_NORMAL_VIDEO_COUNT, config.L_HIGH_VIDEO_COUNT));
            }
        }

        private static int PickByQuality(ConnectMode quality, int low, int normal, int high)
        {
            switch (quality)
            {
                case ConnectMode.TOVM_CONNECTMODE_LOW:
                case ConnectMode.TOVM_CONNECTMODE_POOR:
                    return low;
                case ConnectMode.TOVM_CONNECTMODE_HIGH:
                    return high;
                default:
                    return normal;
            }
        }

        private void UpdateVideoList(int count)
        {
            var wanted = Enumerable.Range(0, Math.Max(1, count)).ToList();
            if (SelfViewButtonViewModel.CurrentSelfViewStatus == SelfViewStatus.Large)
            {
                wanted.Add(SELF_VIEW_CHANNEL_ID);
            }

            foreach (var tile in VideoList.Where(v => !wanted.Contains(v.ChannelID)).ToList())
            {
                tile.FavoriteGuidChangedEvent -= VideoViewModel_FavoriteGuidChangedEvent;
                VideoList.Remove(tile);
            }
            foreach (var channel in wanted.Where(c => !VideoList.Any(v => v.ChannelID == c)))
            {
                VideoList.Add(CreateVideoViewModel(channel));
            }
            VideoInternalModel.RefreshAbsLocateWindow();
        }

        private VideoViewModel CreateVideoViewModel(int channel)
        {
            var tile = new VideoViewModel
            {
                ChannelID = channel,
                VideoNumber = channel,
                ImageVisibility = Visibility.Collapsed
            };
            tile.FavoriteGuidChangedEvent += VideoViewModel_FavoriteGuidChangedEvent;
            return tile;
        }

        private void VideoViewModel_FavoriteGuidChangedEvent(object sender, FavoriteVideoInfo e)
        {
            VideoInternalModel.ChangeVideoNumberAboutFavorite(e);
        }

        /// <summary>
        /// Fills the small self view's bitmap (Bgr24) through the callback; a new bitmap when the
        /// size changed or the image is not one. Runs on the UI thread.
        /// </summary>
        public bool CreateOrUpdateImageSource(int width, int height, Func<IntPtr, bool> updateWriteableBitmap)
        {
            var bitmap = MyImageSource as WriteableBitmap;
            if (bitmap == null || !IsWriteableBitmap || ImageSourceWidth != width || ImageSourceHeight != height)
            {
                bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
                MyImageSource = bitmap;
                ImageSourceWidth = width;
                ImageSourceHeight = height;
                IsWriteableBitmap = true;
            }

            bitmap.Lock();
            bool result = updateWriteableBitmap(bitmap.BackBuffer);
            bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
            bitmap.Unlock();
            return result;
        }

        /// <summary>
        /// The layer a channel is received in, from the rate asked for it.
        /// </summary>
        public VideoRecieveLayerStatus GetVideoReceiveQuality(int channel)
        {
            var config = VoiceControlModel.VideoConfigModel;
            int rate = VoiceControlModel.GetDownLoadBandwidth(channel);
            if (rate <= 0 || rate >= config.L3_RECEIVE_RATE_SETTING)
            {
                return VideoRecieveLayerStatus.L3;
            }
            if (rate >= config.L2_RECEIVE_RATE_SETTING)
            {
                return VideoRecieveLayerStatus.L2;
            }
            if (rate >= config.L1_RECEIVE_RATE_SETTING)
            {
                return VideoRecieveLayerStatus.L1;
            }
            return VideoRecieveLayerStatus.L0;
        }

        /// <summary>
        /// Seconds since the given unix time (the last sender report); -1 when there was none.
        /// </summary>
        public long UnixTimeChange(long unixTime)
        {
            if (unixTime <= 0)
            {
                return -1;
            }
            return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds - unixTime;
        }

        /// <summary>
        /// Where a stalled video's loss is: at the sender (Others) when its reports stopped or its
        /// quality dropped, else on this client's own connection (MySelf).
        /// </summary>
        public VideoConnectionItem.LossSection DicisionLossSection(int deltaqual, long connectTime)
        {
            if (connectTime < 0 || connectTime > SENDER_REPORT_TIMEOUT_SECONDS || deltaqual < 0)
            {
                return VideoConnectionItem.LossSection.Others;
            }
            return VideoConnectionItem.LossSection.MySelf;
        }

        #endregion

        #region Model events

        private void ScreenChangeButtonViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentScreenType")
            {
                VoiceControlModel.CurrentVideoPanelSize = ScreenChangeButtonViewModel.CurrentScreenType;
            }
        }

        private void VoiceControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExtWindowClosing" && VoiceControlModel.IsExtWindowClosing)
            {
                IsExtWindowOn = false;
            }
            if (e.PropertyName == "VideoScreenSize")
            {
                ApplyVideoScreenSize();
            }
            if (e.PropertyName != "VoicePanelStatus")
            {
                return;
            }

            switch (VoiceControlModel.VoicePanelStatus)
            {
                case VoicePanelStatusType.vStarted:
                    VideoConnectionList.Clear();
                    MaxVideoConnectionCount = VoiceControlModel.MaxVideoCount;
                    ApplyVideoScreenSize();
                    SetVideoCount();
                    statisticsTimer.Start();
                    break;
                case VoicePanelStatusType.vEnded:
                    statisticsTimer.Stop();
                    VideoCountFromServer = 0;
                    UpdateVideoList(0);
                    IsExtWindowOn = false;
                    break;
            }
        }

        /// <summary>
        /// The panel takes the size the meeting asks for; none leaves it as it is.
        /// </summary>
        private void ApplyVideoScreenSize()
        {
            switch (VoiceControlModel.VideoScreenSize)
            {
                case VideoScreenSizeType.MenuOnly:
                    ScreenChangeButtonViewModel.CurrentScreenType = VPanelSizeType.MenuOnly;
                    break;
                case VideoScreenSizeType.Small:
                    ScreenChangeButtonViewModel.CurrentScreenType = VPanelSizeType.Small;
                    break;
                case VideoScreenSizeType.Medium:
                    ScreenChangeButtonViewModel.CurrentScreenType = VPanelSizeType.Medium;
                    break;
                case VideoScreenSizeType.Large:
                    ScreenChangeButtonViewModel.CurrentScreenType = VPanelSizeType.Large;
                    break;
            }
        }

        /// <summary>
        /// The server's video updates set how many videos it sends; a peer's report names the
        /// participant of a channel and how loud it is.
        /// </summary>
        private void VoiceControlModel_OnMessageReceived(object sender, VoicemeetingMessageEventArgs e)
        {
            var message = e.voicemeetingMessage;
            VoiceControlModel.RunOnUiThread(() =>
            {
                if (message is QUATELIOMessageJSON json && json.UpdateVideo != null && json.UpdateVideo.uinfo != null)
                {
                    VideoCountFromServer = json.UpdateVideo.uinfo.vcount;
                    VoiceControlModel.LinphoneInformationModel?.SetVideoCountFromServer(VideoCountFromServer);
                    SetVideoCount();
                }
                else if (message is QUATELIOMessagePGUID peer)
                {
                    int channel = Math.Max(0, message.subCallNumber);
                    var tile = VideoList.FirstOrDefault(v => v.ChannelID == channel);
                    if (tile != null)
                    {
                        tile.UserGuid = peer.peerGuid;
                        tile.PeerEnergy = peer.peerEnergy;
                        VideoInternalModel.OperationPeerEnergyList(channel, peer.peerEnergy);
                    }
                }
            });
        }

        private void VoiceControlModel_ConnectionQualityStatusChanged(object sender, ConnectionQualityStatusEventArgs e)
        {
            ConnectionQualityViewModel.ConnectionQualityStatus(e);
        }

        /// <summary>
        /// Each second the tiles take their channel's figures: the quality change and the time of
        /// the last sender report, which decide where a stall's loss is.
        /// </summary>
        private void StatisticsTimer_Tick(object sender, EventArgs e)
        {
            foreach (var tile in VideoList.Where(v => v.ChannelID != SELF_VIEW_CHANNEL_ID))
            {
                var bitrate = VoiceControlModel.GetChannelBitrate(tile.ChannelID);
                tile.Deltaqual = bitrate.deltaqual;
                tile.VSRrcvTime = bitrate.vSRrcvtime;
            }
        }

        #endregion

        protected override void OnDispose()
        {
            statisticsTimer.Stop();
            ScreenChangeButtonViewModel.PropertyChanged -= ScreenChangeButtonViewModel_PropertyChanged;
            VoiceControlModel.PropertyChanged -= VoiceControlModel_PropertyChanged;
            VoiceControlModel.OnMessageReceived -= VoiceControlModel_OnMessageReceived;
            VoiceControlModel.ConnectionQualityStatusChanged -= VoiceControlModel_ConnectionQualityStatusChanged;
            LayoutChangeButtonViewModel.DisposeEvent();
            ScreenONButtonViewModel.DisposeEvent();
            if (videoConferenceView != null)
            {
                videoConferenceView.UserClose();
                videoConferenceView = null;
            }
            base.OnDispose();
        }
    }
}
