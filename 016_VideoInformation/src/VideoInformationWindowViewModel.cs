/*
 * Backs a WPF diagnostics window that shows live audio and video statistics read from TOVMAdapter,
 * and lets the user edit encoder, background-masking and audio-filter parameters. A
 * DispatcherTimer polls the adapter every 200 ms, but only while VideoStarted is true and
 * InformationWindowVisibility is Visible. Each tick copies snapshots into fields such as
 * uploadbitrate and VideoData, then raises change notifications for the derived string properties,
 * which only format the latest snapshot. The apply and reset commands and the DrawingFrequency
 * setter forward to the VideoControlModel given through SetControl. CombinationString renders the
 * same snapshot as a plain-text report.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelviNor.Client.UIFramework;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.VoicemeetingManaged;
using VideoInformation.Common;

namespace VideoInformation
{
    /// <summary>
    /// State lives in plain fields that the timer refreshes on the dispatcher of the constructing
    /// thread; ModelBase supplies the SetProperty and OnPropertyChanged calls that keep bindings
    /// current.
    /// </summary>
    public class VideoInformationWindowViewModel : ModelBase
    {
        /// <summary>
        /// Latest snapshot from GetNowBitrate. GetVideoInformation overwrites its per-layer encoded
        /// fps, max cost time and frame size with the main channel's values. Every property in the
        /// UploadBitrate region reads this field.
        /// </summary>
        TovmBitrate uploadbitrate;
        bool showVideoInformation;

        public bool ShowVideoInformation
        {
            get { return showVideoInformation; }
            set { SetProperty(ref showVideoInformation, value); }
        }
        /// <summary>
        /// One main receive slot plus seven sub slots: index 0 is filled from GetMainBitrate, and
        /// indices 1 to 7 from GetSubBitrate(0) to GetSubBitrate(6).
        /// </summary>
        const int maxsubvideos = 8;

        /// <summary>
        /// Public so callers can read per-channel values; CombinationString indexes all eight slots
        /// by constant index, so it depends on maxsubvideos staying at 8.
        /// </summary>
        public TovmBitrate[] VideoData = new TovmBitrate[maxsubvideos];

        TovmHackInfo hackinfo;

        /// <summary>
        /// Read once in the constructor and never refreshed, so CpuScore shows the same value for
        /// the life of the object.
        /// </summary>
        int cpuscore;

        /// <summary>
        /// Pattern used for RecordedTime; the ffff part prints ten-thousandths of a second, and
        /// colons separate every time unit after the date.
        /// </summary>
        public string DateTimeFormat = "yyyy-MM-dd-HH:mm:ss:ffff";

        /// <summary>
        /// Stamped at the end of each GetVideoInformation, so it marks when the latest snapshot was
        /// completed; CombinationString reports it.
        /// </summary>
        public string RecordedTime;

        TovmVcQty vcQty;

        bool videoStarted;

        /// <summary>
        /// Limits which sub channels GetSubReceiveRate will query; it is set from outside.
        /// </summary>
        int subVideoCount;

        string serverAddr;
        string proxyAddr;

        string tunnelAddr;


        /// <summary>
        /// Starts Collapsed, so polling cannot begin until the window is made Visible.
        /// </summary>
        System.Windows.Visibility informationWindowVisibility
            = System.Windows.Visibility.Collapsed;


        /// <summary>
        /// Last state from GetNowState; dirtostring and GetVideoInformation both branch on it.
        /// </summary>
        VoiceMeetingState vstate;

        /// <summary>
        /// Drives polling; SetupTimer decides whether it runs.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _stTimer;

        /// <summary>
        /// Sets up the CPU score, the noise-suppression labels, default audio filter settings and a
        /// stopped polling timer.
        /// </summary>
        public VideoInformationWindowViewModel()
        {
            var st = TOVMAdapter.GetCpuScore();
            cpuscore = st;

            CreateNSItems();

            // Going through the property setter also stores a clone as
            // lastAppliedAudioFilterSettings, so hiding the window before any apply restores these
            // defaults.
            this.AudioFilterSettings = new AudioFilterSettings();
            // This four-argument DispatcherTimer constructor starts the timer at once, which is
            // why StopTimer follows; without it polling would begin before video starts or the
            // window is shown. Ticks run on the dispatcher current when the view model is
            // constructed.
            _stTimer = new System.Windows.Threading.DispatcherTimer(
                new System.TimeSpan(0, 0, 0, 0, 200),
                System.Windows.Threading.DispatcherPriority.Render,
                _stTimer_Elapsed,
                System.Windows.Threading.Dispatcher.CurrentDispatcher);
            StopTimer();
        }

        /// <summary>
        /// Receives apply and reset requests and drawing-frequency changes; it stays null until
        /// SetControl runs.
        /// </summary>
        VideoControlModel _controlModel;

        /// <summary>
        /// Has to run before DrawingFrequency is changed or any apply or reset command executes,
        /// because those use _controlModel directly.
        /// </summary>
        public void SetControl(VideoControlModel ctrl)
        {
            _controlModel = ctrl;
        }

        /// <summary>
        /// Raises a notification for every property derived from uploadbitrate, because the
        /// snapshot is replaced on each tick. A new property that reads uploadbitrate has to be
        /// added here, or its binding will not refresh.
        /// </summary>
        void OnUploadBitrateChanged()
        {
            OnPropertyChanged("EncodedFrameSizeH");
            OnPropertyChanged("EncodedFrameSizeM");
            OnPropertyChanged("EncodedFrameSizeL");

            OnPropertyChanged("EncodedFrameFpsH");
            OnPropertyChanged("EncodedFrameFpsM");
            OnPropertyChanged("EncodedFrameFpsL");

            OnPropertyChanged("EncodedFrameMaxCostTimeH");
            OnPropertyChanged("EncodedFrameMaxCostTimeM");
            OnPropertyChanged("EncodedFrameMaxCostTimeL");

            OnPropertyChanged("EncodeBitrateSettingH");
            OnPropertyChanged("EncodeBitrateSettingM");
            OnPropertyChanged("EncodeBitrateSettingL");

            OnPropertyChanged("ARoundTrip");
            OnPropertyChanged("ALossRate");
            OnPropertyChanged("ALateRate");
            OnPropertyChanged("ALateCount");
            OnPropertyChanged("AoBitrate");
            OnPropertyChanged("AiBitrate");

            OnPropertyChanged("VoBitrate");
            OnPropertyChanged("ViBitrate");
            OnPropertyChanged("VRoundtrip");

            OnPropertyChanged("FFCount");
            OnPropertyChanged("FEC");
            OnPropertyChanged("PLC");

            OnPropertyChanged("PeerCount");
            OnPropertyChanged("PeerLoss");

            OnPropertyChanged("SipProxyStep");
            OnPropertyChanged("NetErrCount");
        }

        #region UploadBitrate

        /// <summary>
        /// Shows width x height, such as 1280x720. If either dimension is 0, the layer is treated
        /// as not encoded and an empty string is returned. The M and L variants follow the same
        /// rule.
        /// </summary>
        public string EncodedFrameSizeH
        {
            get
            {
                if (uploadbitrate.high_layer_encoded_frame_width == 0 ||
                    uploadbitrate.high_layer_encoded_frame_height == 0)
                {
                    return "";
                }
                return string.Format("{0}x{1}",
                    uploadbitrate.high_layer_encoded_frame_width,
                    uploadbitrate.high_layer_encoded_frame_height);
            }
        }

        public string EncodedFrameSizeM
        {
            get
            {
                if (uploadbitrate.middle_layer_encoded_frame_width == 0 ||
                    uploadbitrate.middle_layer_encoded_frame_height == 0)
                {
                    return "";
                }
                return string.Format("{0}x{1}",
                    uploadbitrate.middle_layer_encoded_frame_width,
                    uploadbitrate.middle_layer_encoded_frame_height);
            }
        }

        public string EncodedFrameSizeL
        {
            get
            {
                if (uploadbitrate.low_layer_encoded_frame_width == 0 ||
                    uploadbitrate.low_layer_encoded_frame_height == 0)
                {
                    return "";
                }
                return string.Format("{0}x{1}",
                    uploadbitrate.low_layer_encoded_frame_width,
                    uploadbitrate.low_layer_encoded_frame_height);
            }
        }

        /// <summary>
        /// F2 always prints two decimals: 29.97 stays 29.97 and 30 becomes 30.00. A zero rate shows
        /// blank instead of 0.00. The M and L variants match.
        /// </summary>
        public string EncodedFrameFpsH
        {
            get
            {
                if (uploadbitrate.senthighlayerfps == 0)
                {
                    return string.Empty;
                }
                return uploadbitrate.senthighlayerfps.ToString("F2");
            }
        }

        public string EncodedFrameFpsM
        {
            get
            {
                if (uploadbitrate.sentmiddlelayerfps == 0)
                {
                    return string.Empty;
                }
                return uploadbitrate.sentmiddlelayerfps.ToString("F2");
            }
        }

        public string EncodedFrameFpsL
        {
            get
            {
                if (uploadbitrate.sentlowlayerfps == 0)
                {
                    return string.Empty;
                }
                return uploadbitrate.sentlowlayerfps.ToString("F2");
            }
        }

        /// <summary>
        /// Zero shows blank; any other value prints as the raw number, without scaling or rounding.
        /// The M and L variants match.
        /// </summary>
        public string EncodedFrameMaxCostTimeH
        {
            get
            {
                if (uploadbitrate.high_layer_encoded_frame_max_cost_time == 0)
                {
                    return string.Empty;
                }
                return uploadbitrate.high_layer_encoded_frame_max_cost_time.ToString();
            }
        }

        public string EncodedFrameMaxCostTimeM
        {
            get
            {
                if (uploadbitrate.middle_layer_encoded_frame_max_cost_time == 0)
                {
                    return string.Empty;
                }
                return uploadbitrate.middle_layer_encoded_frame_max_cost_time.ToString();
            }
        }

        public string EncodedFrameMaxCostTimeL
        {
            get
            {
                if (uploadbitrate.low_layer_encoded_frame_max_cost_time == 0)
                {
                    return string.Empty;
                }
                return uploadbitrate.low_layer_encoded_frame_max_cost_time.ToString();
            }
        }

        /// <summary>
        /// The #,0 format inserts the current culture's group separator, so 1500000 shows as
        /// 1,500,000 in an English culture, while 0 shows blank. The M and L variants match.
        /// </summary>
        public string EncodeBitrateSettingH
        {
            get
            {
                if (uploadbitrate.high_layer_bitrate == 0)
                {
                    return string.Empty;
                }
                return string.Format("{0:#,0}", uploadbitrate.high_layer_bitrate);
            }
        }

        public string EncodeBitrateSettingM
        {
            get
            {
                if (uploadbitrate.middle_layer_bitrate == 0)
                {
                    return string.Empty;
                }
                return string.Format("{0:#,0}", uploadbitrate.middle_layer_bitrate);
            }
        }

        public string EncodeBitrateSettingL
        {
            get
            {
                if (uploadbitrate.low_layer_bitrate == 0)
                {
                    return string.Empty;
                }
                return string.Format("{0:#,0}", uploadbitrate.low_layer_bitrate);
            }
        }

        /// <summary>
        /// Scales by 1000 and rounds to one decimal, with midpoints going away from zero, so 0.0426
        /// becomes 42.6. Unlike VRoundtrip it keeps a decimal, and a zero still prints as 0.
        /// </summary>
        public string ARoundTrip
        {
            get
            {
                return Math.Round(uploadbitrate.aroundtrip * 1000, 1, MidpointRounding.AwayFromZero).ToString();
            }
        }

        /// <summary>
        /// Rounded to one decimal with midpoints away from zero: 0.25 becomes 0.3, where the
        /// default to-even rounding would give 0.2.
        /// </summary>
        public string ALossRate
        {
            get
            {
                return Math.Round(uploadbitrate.alossrate, 1, MidpointRounding.AwayFromZero).ToString();
            }
        }

        /// <summary>
        /// Uses the same one-decimal, away-from-zero rounding as ALossRate.
        /// </summary>
        public string ALateRate
        {
            get
            {
                return Math.Round(uploadbitrate.alaterate, 1, MidpointRounding.AwayFromZero).ToString();
            }
        }

        public string ALateCount
        {
            get
            {
                return uploadbitrate.latecount.ToString();
            }
        }

        /// <summary>
        /// The int cast drops any fractional part instead of rounding, so a value of 123.9 would
        /// show as 123; AiBitrate, VoBitrate and ViBitrate behave the same.
        /// </summary>
        public string AoBitrate
        {
            get
            {
                return ((int)uploadbitrate.aobitrate).ToString();
            }
        }

        public string AiBitrate
        {
            get
            {
                return ((int)uploadbitrate.aibitrate).ToString();
            }
        }

        public string VoBitrate
        {
            get
            {
                return ((int)uploadbitrate.vobitrate).ToString();
            }
        }

        public string ViBitrate
        {
            get
            {
                return ((int)uploadbitrate.vibitrate).ToString();
            }
        }

        /// <summary>
        /// Scaled by 1000 and then truncated by the int cast, so 0.0426 shows as 42 where
        /// ARoundTrip would show 42.6.
        /// </summary>
        public string VRoundtrip
        {
            get
            {
                return ((int)(uploadbitrate.vroundtrip * 1000)).ToString();
            }
        }

        public string FFCount
        {
            get
            {
                return uploadbitrate.ffcount.ToString();
            }
        }
        public string FEC
        {
            get
            {
                return uploadbitrate.afec.ToString();
            }
        }
        public string PLC
        {
            get
            {
                return uploadbitrate.aplc.ToString();
            }
        }

        public string PeerCount
        {
            get
            {
                return uploadbitrate.peercount.ToString();
            }
        }

        public string PeerLoss
        {
            get
            {
                return uploadbitrate.peerloss.ToString();
            }
        }

        public string SipProxyStep
        {
            get
            {
                return uploadbitrate.sipProxyStep.ToString();
            }
        }

        public string NetErrCount
        {
            get
            {
                return uploadbitrate.neterrorcount.ToString();
            }
        }

        /// <summary>
        /// Reads slot 0, the main receive channel, and wraps the size in parentheses, such as
        /// (640x360). Unlike EncodedFrameSizeH it prints zeros instead of blanking them.
        /// GetVideoInformation raises its notification itself, not through OnUploadBitrateChanged.
        /// </summary>
        public string MainRevVideoSize
        {
            get
            {
                return string.Format("({0}x{1})", VideoData[0].vwidth, VideoData[0].vheight);
            }
        }
        #endregion


        /// <summary>
        /// The setter also notifies VideoDirection and AudioDirection, because both are formatted
        /// from hackinfo.
        /// </summary>
        public TovmHackInfo Hackinfo
        {
            get
            {
                return hackinfo;
            }
            set
            {
                SetProperty(ref hackinfo, value);
                OnPropertyChanged("VideoDirection");
                OnPropertyChanged("AudioDirection");
            }
        }

        /// <summary>
        /// The text also depends on vState; GetVideoInformation sets vState before Hackinfo, so the
        /// direction text is formatted for the current state.
        /// </summary>
        public string VideoDirection
        {
            get
            {
                return dirtostring(hackinfo.video_direction);
            }
        }

        public string AudioDirection
        {
            get
            {
                return dirtostring(hackinfo.audio_direction);
            }
        }

        /// <summary>
        /// The setter notifies Limitation and CounterOfCtrlVCQ, the two properties that read this
        /// snapshot.
        /// </summary>
        public TovmVcQty VCQty
        {
            get { return vcQty; }
            set
            {
                SetProperty(ref vcQty, value);
                OnPropertyChanged("Limitation");
                OnPropertyChanged("CounterOfCtrlVCQ");

            }
        }
        public string Limitation
        {
            get
            {
                var vque = VCQty;
                return vque.last_vcq.ToString();
            }
        }

        public int CounterOfCtrlVCQ
        {
            get
            {
                return VCQty.counter_ctrl_vcq;
            }
        }

        /// <summary>
        /// The timer is reconsidered only on an actual change; this setter and
        /// InformationWindowVisibility's are the two places that call SetupTimer.
        /// </summary>
        public bool VideoStarted
        {
            get { return videoStarted; }
            set
            {
                if (videoStarted != value)
                {
                    videoStarted = value;
                    SetupTimer();
                }
            }
        }

        /// <summary>
        /// No change notification is raised here. The value only bounds GetSubReceiveRate and is
        /// printed by CombinationString.
        /// </summary>
        public int SubVideoCount
        {
            get { return subVideoCount; }
            set
            {
                if (subVideoCount != value)
                {
                    subVideoCount = value;
                }
            }
        }

        /// <summary>
        /// Setting Hidden, but not Collapsed, discards unapplied edits by restoring the last
        /// applied audio filter settings. The AudioFilterSettings setter then clones that object
        /// back into lastAppliedAudioFilterSettings, so the edited object and the baseline stay
        /// separate. Collapsed only stops the timer.
        /// </summary>
        public Visibility InformationWindowVisibility
        {
            get { return informationWindowVisibility; }
            set
            {
                if (informationWindowVisibility != value)
                {
                    informationWindowVisibility = value;
                    SetupTimer();
                    if (value == Visibility.Hidden)
                    {
                        this.AudioFilterSettings = lastAppliedAudioFilterSettings;
                    }
                }
            }
        }

        /// <summary>
        /// Calls the adapter on every read instead of using the polled snapshot.
        /// </summary>
        public string GetMainReceiveRate
        {
            get
            {
                return TOVMAdapter.GetMainReceiveRate().ToString();
            }
        }

        /// <summary>
        /// Returns 0 for channels at or beyond SubVideoCount without calling the adapter. With
        /// SubVideoCount 3, callNum 0 to 2 query the adapter, and 3 or more give 0.
        /// </summary>
        public int GetSubReceiveRate(int callNum)
        {
            if (callNum < SubVideoCount)
            {
                return TOVMAdapter.GetSubReceiveRate(callNum);
            }
            return 0;
        }

        public string CpuScore
        {
            get
            {
                return cpuscore.ToString();
            }
        }

        /// <summary>
        /// In the created state, both halves print none/none regardless of dir. Otherwise an absent
        /// send or recv half is padded with four spaces, which keeps each result nine characters
        /// wide so columns line up. An unrecognised value also gives none/none.
        /// </summary>
        public string dirtostring(int dir)
        {
            if (vState == VoiceMeetingState.TOVM_STATE_CREATED)
                return "none/none";
            switch (dir)
            {
                case (int)StreamDirection.TOVM_DIRECTION_SENDRECV:
                    return "send/recv";
                case (int)StreamDirection.TOVM_DIRECTOIN_RECVONLY:
                    return "    /recv";
                case (int)StreamDirection.TOVM_DIRECTION_SENDONLY:
                    return "send/    ";
                case (int)StreamDirection.TOVM_DIRECTION_INACTIVE:
                    return "    /    ";
                default:
                    return "none/none";
            }

        }

        /// <summary>
        /// Plain auto-property; setting it raises no change notification.
        /// </summary>
        public string ConnectionPath
        {
            get;
            set;
        }

        public string ServerAddr
        {
            get { return serverAddr; }
            set
            {
                SetProperty(ref serverAddr, value);
            }
        }

        public string ProxyAddr
        {
            get { return proxyAddr; }
            set
            {
                SetProperty(ref proxyAddr, value);
            }
        }

        public string TunnelAddr
        {
            get { return tunnelAddr; }
            set
            {
                SetProperty(ref tunnelAddr, value);
            }
        }

        /// <summary>
        /// The setter also notifies State, which is this value's text form.
        /// </summary>
        public VoiceMeetingState vState
        {
            get
            {
                return vstate;
            }
            set
            {
                SetProperty(ref vstate, value);
                OnPropertyChanged("State");
            }
        }

        public string State
        {
            get
            {
                return vState.ToString();
            }
        }

        /// <summary>
        /// Forwards to Timer_Tick, which owns the stop, poll and restart sequence.
        /// </summary>
        private void _stTimer_Elapsed(object sender, EventArgs e)
        {
            Timer_Tick(sender);
        }

        /// <summary>
        /// Polling runs only when video has started and the window is Visible; Hidden and Collapsed
        /// both stop it.
        /// </summary>
        private void SetupTimer()
        {
            if (videoStarted && InformationWindowVisibility == Visibility.Visible)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }
        }

        private void StartTimer()
        {
            if (!_stTimer.IsEnabled)
            {
                _stTimer.Start();
            }
        }

        private void StopTimer()
        {
            if (_stTimer.IsEnabled)
            {
                _stTimer.Stop();
            }
        }

        /// <summary>
        /// Largest sleep time seen since the last reset; GetVideoInformation clears it while the
        /// state is created.
        /// </summary>
        uint sleeptime = 0;

        /// <summary>
        /// Get Sleep Time
        /// </summary>
        public uint SleepTime
        {
            get
            {
                return sleeptime;
            }
            // Every write becomes the current value, but the stored maximum only rises. With
            // sleeptime at 40, writing 12 leaves SleepTime at 40 and SleepTime_Now at 12; writing
            // 55 raises both to 55.
            set
            {
                SleepTime_Now = value;
                if (sleeptime < value)
                {
                    sleeptime = value;
                }
            }
        }

        uint sleeptime_now = 0;

        /// <summary>
        /// Get Now Sleep Time
        /// </summary>
        public uint SleepTime_Now
        {
            get
            {
                return sleeptime_now;
            }
            set
            {
                sleeptime_now = value;
            }
        }

        /// <summary>
        /// Neither this nor SleepTimeNowStr raises a change notification; CombinationString reads
        /// both.
        /// </summary>
        public string SleepTimeStr
        {
            get
            {
                return sleeptime.ToString();
            }
        }

        public string SleepTimeNowStr
        {
            get
            {
                return sleeptime_now.ToString();
            }
        }

        /// <summary>
        /// Counts ticks so that the heavier AEC and Opus reports refresh once every five ticks,
        /// about once a second at the 200 ms interval plus the time each tick takes.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Stops the timer during the work and restarts it afterwards, so the next 200 ms interval
        /// begins only after this tick's adapter calls finish. Any exception is swallowed: a
        /// failing call abandons the rest of that tick's polls, but polling continues.
        /// </summary>
        private void Timer_Tick(object sender)
        {
            _stTimer.Stop();

            try
            {
                count++;
                GetVideoInformation();
                GetOrtpQueueInfo();
                GetAecAvailTime();
                GetAecAvailMinTime();
                // When count reaches 5, both reports refresh and the counter restarts. The
                // increment happens before any adapter call, so a tick that throws still advances
                // it.
                if (count == 5)
                {
                    GetWebrtcAecRunningInfo();
                    GetOpusEncRunningInfo();
                    count = 0;
                }
            }
            catch (Exception)
            {

            }

            _stTimer.Start();
        }

        /// <summary>
        /// Order matters here: uploadbitrate and VideoData are complete before
        /// OnUploadBitrateChanged notifies, and vState is set before Hackinfo so the direction
        /// strings use the current state.
        /// </summary>
        public void GetVideoInformation()
        {
            var upload = TOVMAdapter.GetNowBitrate();
            uploadbitrate = upload;

            for (int i = 0; i < maxsubvideos; i++)
            {
                // Slot 0 is the main channel. Its per-layer encoded fps, max cost time and frame
                // size replace those in the GetNowBitrate snapshot, so the UploadBitrate
                // properties show the GetMainBitrate layer values.
                if (i == 0)
                {
                    VideoData[i] = TOVMAdapter.GetMainBitrate();
                    OnPropertyChanged("MainRevVideoSize");

                    uploadbitrate.senthighlayerfps = VideoData[i].senthighlayerfps;
                    uploadbitrate.sentmiddlelayerfps = VideoData[i].sentmiddlelayerfps;
                    uploadbitrate.sentlowlayerfps = VideoData[i].sentlowlayerfps;
                    uploadbitrate.high_layer_encoded_frame_max_cost_time = VideoData[i].high_layer_encoded_frame_max_cost_time;
                    uploadbitrate.middle_layer_encoded_frame_max_cost_time = VideoData[i].middle_layer_encoded_frame_max_cost_time;
                    uploadbitrate.low_layer_encoded_frame_max_cost_time = VideoData[i].low_layer_encoded_frame_max_cost_time;
                    uploadbitrate.high_layer_encoded_frame_width = VideoData[i].high_layer_encoded_frame_width;
                    uploadbitrate.high_layer_encoded_frame_height = VideoData[i].high_layer_encoded_frame_height;
                    uploadbitrate.middle_layer_encoded_frame_width = VideoData[i].middle_layer_encoded_frame_width;
                    uploadbitrate.middle_layer_encoded_frame_height = VideoData[i].middle_layer_encoded_frame_height;
                    uploadbitrate.low_layer_encoded_frame_width = VideoData[i].low_layer_encoded_frame_width;
                    uploadbitrate.low_layer_encoded_frame_height = VideoData[i].low_layer_encoded_frame_height;
                    continue;
                }
                // Slot i holds sub channel i - 1, so slot 1 is sub 0 and slot 7 is sub 6.
                VideoData[i] = TOVMAdapter.GetSubBitrate(i - 1);
            }
            OnUploadBitrateChanged();

            vState = TOVMAdapter.GetNowState();
            // In the created state the maximum is cleared first, so the SleepTime setter restarts
            // tracking from the next reading: a stored 40 and a new 12 leave 12 instead of 40.
            if (vState == VoiceMeetingState.TOVM_STATE_CREATED)
            {
                sleeptime = 0;
            }
            SleepTime = TOVMAdapter.GetSleepTime();

            VCQty = TOVMAdapter.GetLIMITATION();

            Hackinfo = TOVMAdapter.GetHackInfo();

            RecordedTime = DateTime.Now.ToString(DateTimeFormat);
        }

        /// <summary>
        /// Builds a fixed-width table with a header row, then one row per returned entry, numbered
        /// from 0 in the ChNo column. Positive widths right-align, so 7 in the {0, 4} cell prints
        /// as three spaces followed by 7.
        /// </summary>
        private void GetOrtpQueueInfo()
        {
            var info = TOVMAdapter.GetOrtpQueueInfo();
            StringBuilder sb = new StringBuilder();
            int i = 0;
            sb.AppendLine(string.Format("[{0, 4}]:{1, 4},{2, 4},{3, 6},{4, 10},{5, 10},{6, 14},{7, 14}",
                "ChNo", "fq", "jq", "frame", "frame_time", "comp_time", "comp_time_min", "comp_time_max"));
            foreach (var item in info)
            {
                sb.AppendLine(string.Format("[{0, 4}]:{1, 4},{2, 4},{3, 6},{4, 10},{5, 10},{6, 14},{7, 14}",
                    i, item.frame_q_num, item.jitter_q_num, item.q_frame_num, item.q_time,
                    item.q_comp_time, item.q_comp_time_min, item.q_comp_time_max));
                ++i;
            }
            this.OrtpQueueInfo = sb.ToString();
        }

        string ortpQueueInfo = "";
        /// <summary>
        /// Unlike AecAvailTime, this setter notifies even when the text has not changed, so
        /// bindings refresh on every tick.
        /// </summary>
        public string OrtpQueueInfo
        {
            get { return ortpQueueInfo; }
            set
            {
                ortpQueueInfo = value;
                OnPropertyChanged("OrtpQueueInfo");
            }
        }

        string webrtcAecRunningInfo = "";
        /// <summary>
        /// Refreshed only on every fifth tick, and empty until the first of those.
        /// </summary>
        public string WebrtcAecRunningInfo
        {
            get { return webrtcAecRunningInfo; }
            set
            {
                webrtcAecRunningInfo = value;
                OnPropertyChanged("WebrtcAecRunningInfo");
            }
        }

        string opusEncRunningInfo = "";
        /// <summary>
        /// Refreshed on the same fifth-tick schedule as WebrtcAecRunningInfo, and empty until then.
        /// </summary>
        public string OpusEncRunningInfo
        {
            get { return opusEncRunningInfo; }
            set
            {
                opusEncRunningInfo = value;
                OnPropertyChanged("OpusEncRunningInfo");
            }
        }

        /// <summary>
        /// Renders a four-row table from one ftm pattern: a header, then min, avg and max rows.
        /// Cells with no statistic of that kind get a blank; the ticker count and cap_delay.count
        /// appear only in the avg row, under ticker_ticks and call_apm_count.
        /// </summary>
        private void GetWebrtcAecRunningInfo()
        {
            var info = TOVMAdapter.GetWebRTCAECRunningInfo();
            StringBuilder sb = new StringBuilder();
            var ftm = "{0,5} {1,12}, {2,14}, {3,5}, {4,8}, {5,9}, {6,12}, {7,9}, {8,10}";
            sb.AppendLine(string.Format(ftm,
                "  ",
                "ticker_ticks", "call_apm_count", "cap_q", "render_q", "cap_delay", "render_delay", "DC_off_in", "DC_off_out"));
            sb.AppendLine(string.Format(ftm,
                "min:",
                " ", " ", " ", " ", info.cap_delay.min, info.render_delay.min, " ", " "));
            sb.AppendLine(string.Format(ftm,
                "avg:",
                info.audio_ticker_ticks, info.cap_delay.count, info.cap_q.avg, info.render_q.avg,
                info.cap_delay.avg, info.render_delay.avg, info.dc_offest_in.avg, info.dc_offset_out.avg));
            sb.AppendLine(string.Format(ftm,
                "max:",
                " ", " ", info.cap_q.max, info.render_q.max, info.cap_delay.max, info.render_delay.max, " ", " "));
            this.WebrtcAecRunningInfo = sb.ToString();
        }

        /// <summary>
        /// Writes one line holding the positive and negative clip counts and their maxima, plus
        /// diff_count, each right-aligned to three characters.
        /// </summary>
        private void GetOpusEncRunningInfo()
        {
            var info = TOVMAdapter.GetOpusEncRunningInfo();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("正({0,3} 回,Max {1,3} サンプル), 負({2,3} 回,Max {3,3} サンプル), Large diff {4,3} 回",
                info.posi_clipped_count, info.posi_clipped_max,
                info.nega_clipped_count, info.nega_clipped_max,
                info.diff_count));
            this.OpusEncRunningInfo = sb.ToString();
        }

        string aecAvailTime = "";
        /// <summary>
        /// The adapter's -1 is shown as a dash, and any other value prints as a number.
        /// </summary>
        private void GetAecAvailTime()
        {
            var val = TOVMAdapter.GetAecAvailTime();
            if (val == -1)
            {
                this.AecAvailTime = "-";
            }
            else
            {
                this.AecAvailTime = val.ToString();
            }
        }

        /// <summary>
        /// Notifies only on a real change, so identical readings on successive ticks do not trigger
        /// binding updates.
        /// </summary>
        public string AecAvailTime
        {
            get { return aecAvailTime; }
            set
            {
                if (aecAvailTime != value)
                {
                    aecAvailTime = value;
                    OnPropertyChanged("AecAvailTime");
                }
            }
        }

        string aecAvailMinTime = "";
        /// <summary>
        /// Applies the same -1 to dash rule as GetAecAvailTime.
        /// </summary>
        private void GetAecAvailMinTime()
        {
            var val = TOVMAdapter.GetAecAvailMinTime();
            if (val == -1)
            {
                this.AecAvailMinTime = "-";
            }
            else
            {
                this.AecAvailMinTime = val.ToString();
            }
        }

        /// <summary>
        /// Like AecAvailTime, notifies only when the text actually changes.
        /// </summary>
        public string AecAvailMinTime
        {
            get { return aecAvailMinTime; }
            set
            {
                if (aecAvailMinTime != value)
                {
                    aecAvailMinTime = value;
                    OnPropertyChanged("AecAvailMinTime");
                }
            }
        }

        /// <summary>
        /// Builds a plain-text report from the values left by the latest tick. Only
        /// GetMainReceiveRate and GetSubReceiveRate query the adapter at call time. The report is a
        /// block of name:value lines, a separator, then rows of eight comma-separated values.
        /// </summary>
        public StringBuilder CombinationString()//QOS取得
        {
            StringBuilder sb = new System.Text.StringBuilder();

            // AppendLine adds a line terminator after the string's own line feed, so the report
            // opens with blank lines before the Total heading.
            sb.AppendLine("\n");
            sb.AppendLine("Total");
            sb.AppendLine(string.Format("RecordedTime:{0}", this.RecordedTime));
            sb.AppendLine(string.Format("AiBitrate:{0}", this.AiBitrate));
            sb.AppendLine(string.Format("ALateCount:{0}", this.ALateCount));
            sb.AppendLine(string.Format("ALateRate:{0}", this.ALateRate));
            sb.AppendLine(string.Format("ALossRate:{0}", this.ALossRate));
            sb.AppendLine(string.Format("AoBitrate:{0}", this.AoBitrate));
            sb.AppendLine(string.Format("ARoundTrip:{0}", this.ARoundTrip));
            sb.AppendLine(string.Format("AudioDirection:{0}", this.AudioDirection));
            sb.AppendLine(string.Format("FEC:{0}", this.FEC));
            sb.AppendLine(string.Format("FFCount:{0}", this.FFCount));
            sb.AppendLine(string.Format("Limitation:{0}", this.Limitation));
            sb.AppendLine(string.Format("PeerCount:{0}", this.PeerCount));
            sb.AppendLine(string.Format("PeerLoss:{0}", this.PeerLoss));
            sb.AppendLine(string.Format("PLC:{0}", this.PLC));
            sb.AppendLine(string.Format("NetErrCount:{0}", this.NetErrCount));
            sb.AppendLine(string.Format("ViBitrate:{0}", this.ViBitrate));
            sb.AppendLine(string.Format("VideoDirection:{0}", this.VideoDirection));
            sb.AppendLine(string.Format("VRoundtrip:{0}", this.VRoundtrip));

            sb.AppendLine(string.Format("VoBitrate:{0}", this.VoBitrate));
            sb.AppendLine(string.Format("SleepTimeStr:{0}", this.SleepTimeStr));
            sb.AppendLine(string.Format("SleepTimeNowStr:{0}", this.SleepTimeNowStr));
            sb.AppendLine(string.Format("SubVideoCount:{0}", this.SubVideoCount));

            sb.AppendLine("------------------------------");
            // The main rate comes first, then sub channels 0 to 6; channels at or beyond
            // SubVideoCount print 0.
            sb.AppendLine(string.Format("TargetReceiveRate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", this.GetMainReceiveRate,
                this.GetSubReceiveRate(0).ToString(),
                this.GetSubReceiveRate(1).ToString(),
                this.GetSubReceiveRate(2).ToString(),
                this.GetSubReceiveRate(3).ToString(),
                this.GetSubReceiveRate(4).ToString(),
                this.GetSubReceiveRate(5).ToString(),
                this.GetSubReceiveRate(6).ToString()));

            // Each per-channel row follows VideoData order: the first value is the main channel,
            // and the next seven are sub channels 0 to 6.
            sb.AppendLine(string.Format("vdecodeerror:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].vdecodeerror, VideoData[1].vdecodeerror, VideoData[2].vdecodeerror,
                VideoData[3].vdecodeerror, VideoData[4].vdecodeerror, VideoData[5].vdecodeerror, VideoData[6].vdecodeerror, VideoData[7].vdecodeerror));
            sb.AppendLine(string.Format("vSRrcvtime:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", UnixTimeConverter.UnixTimeChange(VideoData[0].vSRrcvtime), UnixTimeConverter.UnixTimeChange(VideoData[1].vSRrcvtime), UnixTimeConverter.UnixTimeChange(VideoData[2].vSRrcvtime),
                UnixTimeConverter.UnixTimeChange(VideoData[3].vSRrcvtime), UnixTimeConverter.UnixTimeChange(VideoData[4].vSRrcvtime), UnixTimeConverter.UnixTimeChange(VideoData[5].vSRrcvtime), UnixTimeConverter.UnixTimeChange(VideoData[6].vSRrcvtime), UnixTimeConverter.UnixTimeChange(VideoData[7].vSRrcvtime)));
            sb.AppendLine(string.Format("deltaqual:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].deltaqual, VideoData[1].deltaqual, VideoData[2].deltaqual,
                VideoData[3].deltaqual, VideoData[4].deltaqual, VideoData[5].deltaqual, VideoData[6].deltaqual, VideoData[7].deltaqual));
            sb.AppendLine(string.Format("sentfps:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].sentfps, VideoData[1].sentfps, VideoData[2].sentfps,
                VideoData[3].sentfps, VideoData[4].sentfps, VideoData[5].sentfps, VideoData[6].sentfps, VideoData[7].sentfps));
            sb.AppendLine(string.Format("FFCount:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].ffcount, VideoData[1].ffcount, VideoData[2].ffcount,
                VideoData[3].ffcount, VideoData[4].ffcount, VideoData[5].ffcount, VideoData[6].ffcount, VideoData[7].ffcount));
            sb.AppendLine(string.Format("PeerCount:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].peercount, VideoData[1].peercount, VideoData[2].peercount,
                VideoData[3].peercount, VideoData[4].peercount, VideoData[5].peercount, VideoData[6].peercount, VideoData[7].peercount));
            sb.AppendLine(string.Format("PeerLoss:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].peerloss, VideoData[1].peerloss, VideoData[2].peerloss,
                VideoData[3].peerloss, VideoData[4].peerloss, VideoData[5].peerloss, VideoData[6].peerloss, VideoData[7].peerloss));
            sb.AppendLine(string.Format("NetErrCount:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].neterrorcount, VideoData[1].neterrorcount, VideoData[2].neterrorcount,
                VideoData[3].neterrorcount, VideoData[4].neterrorcount, VideoData[5].neterrorcount, VideoData[6].neterrorcount, VideoData[7].neterrorcount));
            sb.AppendLine(string.Format("vlaterate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].vlaterate, VideoData[1].vlaterate, VideoData[2].vlaterate,
                VideoData[3].vlaterate, VideoData[4].vlaterate, VideoData[5].vlaterate, VideoData[6].vlaterate, VideoData[7].vlaterate));
            sb.AppendLine(string.Format("vlossrate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].vlossrate, VideoData[1].vlossrate, VideoData[2].vlossrate,
                VideoData[3].vlossrate, VideoData[4].vlossrate, VideoData[5].vlossrate, VideoData[6].vlossrate, VideoData[7].vlossrate));
            sb.AppendLine(string.Format("ViBitrate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].vibitrate, VideoData[1].vibitrate, VideoData[2].vibitrate,
                VideoData[3].vibitrate, VideoData[4].vibitrate, VideoData[5].vibitrate, VideoData[6].vibitrate, VideoData[7].vibitrate));
            sb.AppendLine(string.Format("vheight:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].vheight, VideoData[1].vheight, VideoData[2].vheight,
                VideoData[3].vheight, VideoData[4].vheight, VideoData[5].vheight, VideoData[6].vheight, VideoData[7].vheight));
            sb.AppendLine(string.Format("vwidth:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", VideoData[0].vwidth, VideoData[1].vwidth, VideoData[2].vwidth,
                VideoData[3].vwidth, VideoData[4].vwidth, VideoData[5].vwidth, VideoData[6].vwidth, VideoData[7].vwidth));
            sb.AppendLine();

            return sb;
        }

        /// <summary>
        /// Starts at 30, the top of the range the setter accepts.
        /// </summary>
        int drawingFrequency = 30;

        public int DrawingFrequency
        {
            get { return drawingFrequency; }
            // Repeats and values outside 1 to 30 are ignored without notice, so 15 is applied
            // while 0 or 31 keep the old value. An accepted value reaches the control model before
            // the change is announced.
            set
            {
                if (drawingFrequency != value && value >= 1 && value <= 30)
                {
                    drawingFrequency = value;
                    _controlModel.UpdateDrawingFrequency(drawingFrequency);
                    base.OnPropertyChanged("DrawingFrequency");
                }
            }
        }

        public int ActuallyDrawnCount { get; set; }

        float actuallyDrawnElapsed = (float)0.0;

        /// <summary>
        /// Two-decimal text of the last value passed to SetActuallyDrawnElapsed. That method raises
        /// no notification, so a view sees the new value only when it reads again.
        /// </summary>
        public string ActuallyDrawnElapsed
        {
            get { return actuallyDrawnElapsed.ToString("F2"); }
        }

        public void SetActuallyDrawnElapsed(float drawnElapsed)
        {
            actuallyDrawnElapsed = drawnElapsed;
        }

        float actuallyDrawnTotalDrawingTime = (float)0.0;

        /// <summary>
        /// Two-decimal text of the value from SetActuallyDrawingTime, which also raises no
        /// notification.
        /// </summary>
        public string ActuallyDrawnTotalDrawingTime
        {
            get { return actuallyDrawnTotalDrawingTime.ToString("F2"); }
        }

        public void SetActuallyDrawingTime(float drawingTime)
        {
            actuallyDrawnTotalDrawingTime = drawingTime;
        }

        /// <summary>
        /// フレームが描画された間隔のミリ秒数
        /// 前回描画したフレームから、次にフレームが描画されるまでの待機時間
        /// </summary>
        public long AverageOfFrequency { get; set; }

        #region VP8EnParameters

        /// <summary>
        /// Starting value for all three cpu-used fields until LoadVP8EncParameters or the user
        /// changes them.
        /// </summary>
        const int VP8EN_CPUUSED_DEFAULT = -16;

        string vP8E_cpuUsed_H = VP8EN_CPUUSED_DEFAULT.ToString();
        public string VP8E_CpuUsed_H
        {
            get { return vP8E_cpuUsed_H; }
            // Integer input is stored in normalized form, so +05 becomes 5, and a notification
            // fires only if that text differs. Non-numeric text is stored as typed and always
            // notified, so CpuUseds can carry text that is not a number. The M and L setters
            // follow the same rules.
            set
            {
                int intval;
                if (int.TryParse(value, out intval))
                {
                    var strval = intval.ToString();
                    if (vP8E_cpuUsed_H != strval)
                    {
                        vP8E_cpuUsed_H = strval;
                        base.OnPropertyChanged("VP8E_CpuUsed_H");
                    }
                }
                else
                {
                    vP8E_cpuUsed_H = value;
                    base.OnPropertyChanged("VP8E_CpuUsed_H");
                }
            }
        }

        string vP8E_cpuUsed_M = VP8EN_CPUUSED_DEFAULT.ToString();
        public string VP8E_CpuUsed_M
        {
            get { return vP8E_cpuUsed_M; }
            set
            {
                int intval;
                if (int.TryParse(value, out intval))
                {
                    var strval = intval.ToString();
                    if (vP8E_cpuUsed_M != strval)
                    {
                        vP8E_cpuUsed_M = strval;
                        base.OnPropertyChanged("VP8E_CpuUsed_M");
                    }
                }
                else
                {
                    vP8E_cpuUsed_M = value;
                    base.OnPropertyChanged("VP8E_CpuUsed_M");
                }
            }
        }

        string vP8E_cpuUsed_L = VP8EN_CPUUSED_DEFAULT.ToString();
        public string VP8E_CpuUsed_L
        {
            get { return vP8E_cpuUsed_L; }
            set
            {
                int intval;
                if (int.TryParse(value, out intval))
                {
                    var strval = intval.ToString();
                    if (vP8E_cpuUsed_L != strval)
                    {
                        vP8E_cpuUsed_L = strval;
                        base.OnPropertyChanged("VP8E_CpuUsed_L");
                    }
                }
                else
                {
                    vP8E_cpuUsed_L = value;
                    base.OnPropertyChanged("VP8E_CpuUsed_L");
                }
            }
        }

        /// <summary>
        /// Null, empty or whitespace input keeps the current values. Otherwise the comma-separated
        /// list needs at least three parts; H, M and L take the first three as given, without the
        /// setters' parsing, and extras are ignored. For -8,-10,-12, H becomes -8, M -10 and L -12;
        /// a two-part string changes nothing.
        /// </summary>
        public void LoadVP8EncParameters(string cpuuseds)
        {
            if (String.IsNullOrWhiteSpace(cpuuseds))
            {
                // 未設定
                return;
            }

            string[] elems = cpuuseds.Split(new char[] { ',' });
            if (elems.Length >= 3)
            {
                vP8E_cpuUsed_H = elems[0];
                vP8E_cpuUsed_M = elems[1];
                vP8E_cpuUsed_L = elems[2];

                base.OnPropertyChanged("VP8E_CpuUsed_H");
                base.OnPropertyChanged("VP8E_CpuUsed_M");
                base.OnPropertyChanged("VP8E_CpuUsed_L");
            }
        }

        /// <summary>
        /// Joins the values as H,M,L, the layout LoadVP8EncParameters reads, so values without
        /// commas load back unchanged.
        /// </summary>
        private string CpuUseds
        {
            get
            {
                return String.Format("{0},{1},{2}", VP8E_CpuUsed_H, VP8E_CpuUsed_M, VP8E_CpuUsed_L);
            }
        }

        ICommand applyVP8EnParametersCommand = null;
        /// <summary>
        /// Created once on first read; CanExecute always returns true, and CpuUseds is read at
        /// execution time.
        /// </summary>
        public ICommand ApplyVP8EnParametersCommand
        {
            get
            {
                if (applyVP8EnParametersCommand == null)
                {
                    applyVP8EnParametersCommand = new RelayCommand(
                        param =>
                        {
                            _controlModel.ApplyVP8EncodeParameters(CpuUseds);
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return applyVP8EnParametersCommand;
            }
        }

        #endregion

        #region BgMaskingParameters

        /// <summary>
        /// Kept as text for editing; BgMasking_ThresholdForCam_Float converts it when the apply
        /// command runs.
        /// </summary>
        string bgMasking_ThresholdForCam = "0.01";
        public string BgMasking_ThresholdForCam
        {
            get { return bgMasking_ThresholdForCam; }
            set
            {
                if (bgMasking_ThresholdForCam != value)
                {
                    bgMasking_ThresholdForCam = value;
                    OnPropertyChanged("BgMasking_ThresholdForCam");
                }
            }
        }

        /// <summary>
        /// float.TryParse uses the current culture. Text that does not parse falls back to 0.01,
        /// the same as the initial text, so the control model always receives a number.
        /// </summary>
        private float BgMasking_ThresholdForCam_Float
        {
            get
            {
                float f;
                if (float.TryParse(BgMasking_ThresholdForCam, out f))
                {
                    return f;
                }
                return 0.01f;
            }
        }

        /// <summary>
        /// Kept as text for editing; BgMasking_ThresholdForMask_Float converts it when applied.
        /// </summary>
        string bgMasking_ThresholdForMask = "0.9998";
        public string BgMasking_ThresholdForMask
        {
            get { return bgMasking_ThresholdForMask; }
            set
            {
                if (bgMasking_ThresholdForMask != value)
                {
                    bgMasking_ThresholdForMask = value;
                    OnPropertyChanged("BgMasking_ThresholdForMask");
                }
            }
        }

        /// <summary>
        /// Unparseable text falls back to 0.9998, matching the initial text, under the same
        /// current-culture parsing as the camera threshold.
        /// </summary>
        private float BgMasking_ThresholdForMask_Float
        {
            get
            {
                float f;
                if (float.TryParse(BgMasking_ThresholdForMask, out f))
                {
                    return f;
                }
                return 0.9998f;
            }
        }


        /// <summary>
        /// Passed to the control model as typed; no format check happens here.
        /// </summary>
        string bgMasking_RGB_Color = "#b0c4de"; // ブルーに設定しておく
        public string BgMasking_RGB_Color
        {
            get { return bgMasking_RGB_Color; }
            set
            {
                if (bgMasking_RGB_Color != value)
                {
                    bgMasking_RGB_Color = value;
                    OnPropertyChanged("BgMasking_RGB_Color");
                }
            }
        }

        ICommand applyBgMaskingParametersCommand = null;
        /// <summary>
        /// Reads both thresholds through their parsing properties at execution time, so invalid
        /// text reaches the control model as the defaults.
        /// </summary>
        public ICommand ApplyBgMaskingParametersCommand
        {
            get
            {
                if (applyBgMaskingParametersCommand == null)
                {
                    applyBgMaskingParametersCommand = new RelayCommand(
                        param =>
                        {
                            _controlModel.ApplyBgMaskingParameters(
                                BgMasking_ThresholdForCam_Float,
                                BgMasking_ThresholdForMask_Float,
                                BgMasking_RGB_Color);
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return applyBgMaskingParametersCommand;
            }
        }

        #endregion

        #region AudioFilter

        /// <summary>
        /// The object the view edits; changes reach the control model only through
        /// ApplyAudioFilterSettingsCommand.
        /// </summary>
        AudioFilterSettings audioFilterSettings;

        public AudioFilterSettings AudioFilterSettings
        {
            get { return audioFilterSettings; }
            // Every non-null assignment also stores a clone as the last applied baseline, so later
            // edits to the bound object leave that baseline alone. A null assignment leaves the
            // baseline unchanged.
            set
            {
                SetProperty(ref audioFilterSettings, value);
                if (value != null)
                {
                    lastAppliedAudioFilterSettings = value.Clone();
                }
            }
        }

        /// <summary>
        /// Maps each noise-suppression level to the label the view shows; it is built once, in the
        /// constructor.
        /// </summary>
        public Dictionary<NoiseSuppressionLevel, string> NSItems { get; set; }

        private void CreateNSItems()
        {
            NSItems = new Dictionary<NoiseSuppressionLevel, string>();
            NSItems.Add(NoiseSuppressionLevel.kLow, "Low");
            NSItems.Add(NoiseSuppressionLevel.kModerate, "Moderate");
            NSItems.Add(NoiseSuppressionLevel.kHigh, "High");
            NSItems.Add(NoiseSuppressionLevel.kVeryHigh, "VeryHigh");
            NSItems.Add(NoiseSuppressionLevel.kOff, "Off");
        }

        /// <summary>
        /// Baseline that the window restores when it becomes Hidden; the AudioFilterSettings setter
        /// and the apply command both set it.
        /// </summary>
        AudioFilterSettings lastAppliedAudioFilterSettings;

        ICommand applyAudioFilterSettingsCommand = null;
        public ICommand ApplyAudioFilterSettingsCommand
        {
            get
            {
                if (applyAudioFilterSettingsCommand == null)
                {
                    // Sends a clone, so further edits do not change what the control model
                    // received, and keeps that same clone as the new baseline.
                    applyAudioFilterSettingsCommand = new RelayCommand(
                        param =>
                        {
                            var setting = this.AudioFilterSettings.Clone();
                            _controlModel.ApplyAudioFilterSettings(setting);
                            lastAppliedAudioFilterSettings = setting;
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return applyAudioFilterSettingsCommand;
            }
        }

        ICommand resetAudioFilterSettingsCommand = null;
        public ICommand ResetAudioFilterSettingsCommand
        {
            get
            {
                if (resetAudioFilterSettingsCommand == null)
                {
                    // Only asks the control model to reset. Neither AudioFilterSettings nor the
                    // baseline changes here, so the view keeps showing the old values until new
                    // settings are assigned.
                    resetAudioFilterSettingsCommand = new RelayCommand(
                        param =>
                        {
                            _controlModel.ResetAudioFilterSettings();
                        },
                        param =>
                        {
                            return true;
                        });
                }
                return resetAudioFilterSettingsCommand;
            }
        }

        #endregion
    }
}
