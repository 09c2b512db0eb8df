/*
 * Backs a diagnostics panel for a voice and video session. A 200 ms dispatcher timer polls
 * TOVMAdapter for overall and per-stream bitrates, session state, sleep time, limitation and queue
 * figures, and stores them in fields. It then raises one blanket change notification so the bound
 * string properties re-read and format those fields. The timer runs only while VideoStarted is
 * true and InformationWindowVisibility is Visible, and both setters route through SetupTimer.
 * CombinationString dumps the last polled snapshot as text. The tuning sections hold editable
 * encoder and background-masking settings that commands forward to the VideoControlModel given
 * through SetControl.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using VideoInformation;
using System.Windows.Threading;
using MelviNor.Client.UIFramework;
using log4net;
using MelviNor.Client.VoicemeetingManaged;

namespace VideoInformation
{
    public class ViewModel : ModelBase
    {
        /// <summary>
        /// アップロード帯域情報
        /// </summary>
        private TovmBitrate uploadbitrate;
        private bool showVideoInformation = false;
        /// <summary>
        /// Unlike VideoStarted and InformationWindowVisibility, this flag raises its own change
        /// notification and has no effect on the polling timer.
        /// </summary>
        public bool ShowVideoInformation
        {
            get { return this.showVideoInformation; }
            set
            {
                if (this.showVideoInformation != value)
                {
                    this.showVideoInformation = value;
                    OnPropertyChanged("ShowVideoInformation");
                }
            }
        }
#region アップロード帯域情報
        /// <summary>
        /// Shows the high layer's encoded frame size as width x height, e.g. 1280 and 720 give
        /// "1280x720"; if either dimension is zero the result is an empty string. The middle and
        /// low variants below follow the same rule for their layers.
        /// </summary>
        public string EncodedFrameSizeH
        {
            get
            {
                if (uploadbitrate.high_layer_encoded_frame_width == 0 || uploadbitrate.high_layer_encoded_frame_height == 0)
                {
                    return "";
                }
                else
                {
                    return String.Format("{0}x{1}", uploadbitrate.high_layer_encoded_frame_width, uploadbitrate.high_layer_encoded_frame_height);
                }
            }
        }
        public string EncodedFrameSizeM
        {
            get
            {
                if (uploadbitrate.middle_layer_encoded_frame_width == 0 || uploadbitrate.middle_layer_encoded_frame_height == 0)
                {
                    return "";
                }
                else
                {
                    return String.Format("{0}x{1}", uploadbitrate.middle_layer_encoded_frame_width, uploadbitrate.middle_layer_encoded_frame_height);
                }
            }
        }
        public string EncodedFrameSizeL
        {
            get
            {
                if (uploadbitrate.low_layer_encoded_frame_width == 0 || uploadbitrate.low_layer_encoded_frame_height == 0)
                {
                    return "";
                }
                else
                {
                    return String.Format("{0}x{1}", uploadbitrate.low_layer_encoded_frame_width, uploadbitrate.low_layer_encoded_frame_height);
                }
            }
        }
        /// <summary>
        /// Formats the high layer's sent frame rate with two decimals, e.g. 15 becomes "15.00",
        /// under the current culture's decimal separator; zero yields an empty string. The middle
        /// and low variants match this rule.
        /// </summary>
        public string EncodedFrameFpsH
        {
            get
            {
                if (uploadbitrate.senthighlayerfps == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return uploadbitrate.senthighlayerfps.ToString("F2");
                }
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
                else
                {
                    return uploadbitrate.sentmiddlelayerfps.ToString("F2");
                }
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
                else
                {
                    return uploadbitrate.sentlowlayerfps.ToString("F2");
                }
            }
        }
        /// <summary>
        /// Maximum encode cost time of the high layer, shown unformatted and hidden when zero;
        /// GetVideoInformation fills this field from the main stream's data, not from
        /// GetNowBitrate.
        /// </summary>
        public string EncodedFrameMaxCostTimeH
        {
            get
            {
                if (uploadbitrate.high_layer_encoded_frame_max_cost_time == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return uploadbitrate.high_layer_encoded_frame_max_cost_time.ToString();
                }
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
                else
                {
                    return uploadbitrate.middle_layer_encoded_frame_max_cost_time.ToString();
                }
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
                else
                {
                    return uploadbitrate.low_layer_encoded_frame_max_cost_time.ToString();
                }
            }
        }
        /// <summary>
        /// Configured layer bitrate with group separators, e.g. 1500000 becomes "1,500,000" under a
        /// culture that groups with commas, and 5 stays "5"; zero is hidden as an empty string
        /// rather than shown as "0".
        /// </summary>
        public string EncodeBitrateSettingH
        {
            get
            {
                if (uploadbitrate.high_layer_bitrate == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return string.Format("{0:#,0}", uploadbitrate.high_layer_bitrate);
                }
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
                else
                {
                    return string.Format("{0:#,0}", uploadbitrate.middle_layer_bitrate);
                }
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
                else
                {
                    return string.Format("{0:#,0}", uploadbitrate.low_layer_bitrate);
                }
            }
        }
#endregion
        /// <summary>
        /// Number of VideoData slots: slot 0 holds the main stream and slots 1 to 7 hold sub
        /// streams 0 to 6. CombinationString indexes all eight slots by hand, so changing this
        /// constant also means changing that method.
        /// </summary>
        private const int maxsubvideos = 8;
        /// <summary>
        /// Refilled in full on each poll by GetVideoInformation and read by MainRevVideoSize and
        /// CombinationString.
        /// </summary>
        public TovmBitrate[] VideoData = new TovmBitrate[maxsubvideos];
        /// <summary>
        /// The ffff part gives four fractional-second digits; this format stamps RecordedTime at
        /// the end of each poll.
        /// </summary>
        public string DateTimeFormat = "yyyy-MM-dd-HH:mm:ss:ffff";
        public string RecordedTime;

        /// <summary>
        /// Main stream's received size in parentheses, taken from slot 0, e.g. "(640x360)"; unlike
        /// the layer sizes above, zero dimensions are not hidden and show as "(0x0)".
        /// </summary>
        public string MainRevVideoSize
        {
            get { return String.Format("({0}x{1})", VideoData[0].vwidth, VideoData[0].vheight); }
        }

        private bool videoStarted = false;
        /// <summary>
        /// Raises no property notification; a change only re-evaluates whether the polling timer
        /// should run.
        /// </summary>
        public bool VideoStarted
        {
            get { return this.videoStarted; }
            set
            {
                if (this.videoStarted != value)
                {
                    this.videoStarted = value;
                    this.SetupTimer();
                }
            }
        }
        private int subVideoCount = 0;
        /// <summary>
        /// Bounds which sub streams GetSubReceiveRate queries; the setter raises no notification,
        /// and nothing in this class derives it from the polled data.
        /// </summary>
        public int SubVideoCount
        {
            get { return this.subVideoCount; }
            set 
            {
                if (this.subVideoCount != value)
                {
                    this.subVideoCount = value;
                }
            }
        }

        private Visibility informationWindowVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed, so polling stays off until the window becomes Visible while video has
        /// started; Hidden counts the same as Collapsed in SetupTimer.
        /// </summary>
        public Visibility InformationWindowVisibility
        {
            get { return this.informationWindowVisibility; }
            set
            {
                if (this.informationWindowVisibility != value)
                {
                    this.informationWindowVisibility = value;
                    this.SetupTimer();
                }
            }
        }

        /// <summary>
        /// Queried from TOVMAdapter on every read rather than taken from the last poll, so in
        /// CombinationString it can be newer than the other figures.
        /// </summary>
        public string GetMainReceiveRate
        {
            get { return TOVMAdapter.GetMainReceiveRate().ToString(); }
        }

        /// <summary>
        /// Queries the adapter only when callNum is below SubVideoCount and otherwise returns 0
        /// without calling it. With SubVideoCount 2, for example, CombinationString gets live rates
        /// for 0 and 1 and 0 for indices 2 to 6.
        /// </summary>
        public int GetSubReceiveRate(int callNum)
        {
            if (callNum < SubVideoCount)
            {
                return TOVMAdapter.GetSubReceiveRate(callNum);
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Read once in the constructor; polling never refreshes it.
        /// </summary>
        private int cpuscore;
        public string CpuScore
        {
            get { return cpuscore.ToString(); }
        }

        /// <summary>
        /// Replaced on each poll by GetLIMITATION; Limitation and CounterOfCtrlVCQ read its fields.
        /// </summary>
        private TovmVcQty vcQty;
        public string Limitation
        {
            get { return vcQty.last_vcq.ToString(); }
        }
        public int CounterOfCtrlVCQ
        {
            get { return vcQty.counter_ctrl_vcq; }
        }

        /// <summary>
        /// Turns a direction code into a fixed-width send/recv label: 0 both sides, 1 receive only,
        /// 2 send only, 3 neither, with blanks keeping the width so columns line up. While the last
        /// polled state is TOVM_STATE_NONE, or for any other code, it returns "none/none". Both
        /// VideoDirection and AudioDirection use it.
        /// </summary>
        public string dirtostring(int dir)
        {
            if (vState == VoiceMeetingState.TOVM_STATE_NONE)
            {
                return "none/none";
            }
            switch (dir)
            {
                case 0:
                    return "send/recv";
                case 1:
                    return "    /recv";
                case 2:
                    return "send/    ";
                case 3:
                    return "    /    ";
                default:
                    return "none/none";
            }
        }

        /// <summary>
        /// Replaced on each poll by GetHackInfo; its audio and video direction codes feed
        /// dirtostring.
        /// </summary>
        private TovmHackInfo hackinfo;

        public string VideoDirection
        {
            get { return dirtostring(hackinfo.video_direction); }
        }

        public string AudioDirection
        {
            get { return dirtostring(hackinfo.audio_direction); }
        }

        /// <summary>
        /// The path and address properties here are plain storage set from outside, and their
        /// setters raise no notification.
        /// </summary>
        public string ConnectionPath { get; set; }

        private string serverAddr;
        public string ServerAddr
        {
            get { return this.serverAddr; }
            set
            {
                this.serverAddr = value;
            }
        }

        private string proxyAddr;
        public string ProxyAddr
        {
            get { return this.proxyAddr; }
            set
            {
                proxyAddr = value;
            }
        }

        private string tunnelAddr;
        public string TunnelAddr
        {
            get { return this.tunnelAddr; }
            set
            {
                tunnelAddr = value;
            }
        }
        /// <summary>
        /// Scales by 1000 and rounds to one decimal with halves going away from zero, e.g. 0.04567
        /// becomes 45.67 and then "45.7".
        /// </summary>
        public string ARoundTrip
        {
            get { return Math.Round(uploadbitrate.aroundtrip * 1000f, 1, MidpointRounding.AwayFromZero).ToString(); } //小数点第4位を四捨五入して、第3位まで表示
        }
        /// <summary>
        /// Rounded to one decimal without scaling, e.g. 3.14 shows as "3.1"; ALateRate below uses
        /// the same rule.
        /// </summary>
        public string ALossRate
        {
            get { return Math.Round(uploadbitrate.alossrate, 1, MidpointRounding.AwayFromZero).ToString(); } //小数点第2位を四捨五入して、第一位まで表示
        }
        public string ALateRate
        {
            get { return Math.Round(uploadbitrate.alaterate, 1, MidpointRounding.AwayFromZero).ToString(); } //小数点第2位を四捨五入して、第一位まで表示
        }
        public string ALateCount
        {
            get { return uploadbitrate.latecount.ToString(); }
        }
        /// <summary>
        /// The int cast truncates toward zero, e.g. 123.9 shows as "123"; the other bitrate getters
        /// below do the same.
        /// </summary>
        public string AoBitrate
        {
            get { return ((int)uploadbitrate.aobitrate).ToString(); } //切り捨て
        }
        public string AiBitrate
        {
            get { return ((int)uploadbitrate.aibitrate).ToString(); } //切り捨て
        }
        public string VoBitrate
        {
            get { return ((int)uploadbitrate.vobitrate).ToString(); } //切り捨て
        }
        public string ViBitrate
        {
            get { return ((int)uploadbitrate.vibitrate).ToString(); } //切り捨て
        }
        /// <summary>
        /// Unlike ARoundTrip, this truncates after scaling by 1000, e.g. 0.0459 gives 45.9 and then
        /// "45".
        /// </summary>
        public string VRoundtrip
        {
            get { return ((int)(uploadbitrate.vroundtrip * 1000f)).ToString(); } //切り捨て
        }
        /// <summary>
        /// The remaining counters are shown through plain ToString with no special handling of
        /// zero, so zero appears as "0".
        /// </summary>
        public string FFCount
        {
            get { return uploadbitrate.ffcount.ToString(); }
        }
        public string FEC
        {
            get { return uploadbitrate.afec.ToString(); }
        }
        public string PLC
        {
            get { return uploadbitrate.aplc.ToString(); }
        }
        public string PeerCount
        {
            get { return uploadbitrate.peercount.ToString(); }
        }
        public string PeerLoss
        {
            get { return uploadbitrate.peerloss.ToString(); }
        }
        public string SipProxyStep
        {
            get { return uploadbitrate.sipProxyStep.ToString(); }
        }
        private string message;
        public string Message
        {
            get { return this.message; }
            set
            {
                this.message = value;
            }
        }
        public string NetErrCount
        {
            get { return uploadbitrate.neterrorcount.ToString(); }
        }
        /// <summary>
        /// Updated on each poll from GetNowState. Besides feeding State, it decides the none/none
        /// result of dirtostring and whether the sleep-time maximum restarts.
        /// </summary>
        private VoiceMeetingState vState;
        public string State
        {
            get { return vState.ToString(); }
        }
        /// <summary>
        /// Reads the CPU score once and builds the 200 ms Render-priority timer on the constructing
        /// thread's dispatcher, so ticks run on that thread. This DispatcherTimer constructor
        /// starts the timer at once, which is why StopTimer follows. Polling must wait until
        /// SetupTimer sees video started and the window visible.
        /// </summary>
        public ViewModel()
        {
            this.cpuscore = TOVMAdapter.GetCpuScore();
            _stTimer = new DispatcherTimer(
                new TimeSpan(0, 0, 0, 0, 200),
                DispatcherPriority.Render,
                new EventHandler(_stTimer_Elapsed),
                Dispatcher.CurrentDispatcher);
            StopTimer();
        }

        /// <summary>
        /// Started and stopped by SetupTimer, and also paused and resumed by Timer_Tick around each
        /// poll.
        /// </summary>
        DispatcherTimer _stTimer;
        /// <summary>
        /// Target of DrawingFrequency changes and of both apply commands; it is set only through
        /// SetControl, so those paths need SetControl to have been called first.
        /// </summary>
        VideoControlModel _controlModel;
        public void SetControl(VideoControlModel ctrl)
        {
            _controlModel = ctrl;
        }

        /// <summary>
        /// Single decision point for polling: the timer runs only when videoStarted is true and the
        /// window is Visible, and any other combination stops it. Both flag setters call this after
        /// storing their new value, so the check sees the updated state.
        /// </summary>
        void SetupTimer()
        {
            if (this.videoStarted && this.InformationWindowVisibility == Visibility.Visible)
            {
                this.StartTimer();
            }
            else
            {
                this.StopTimer();
            }
        }

        private void _stTimer_Elapsed(object sender, EventArgs e)
        {
            Timer_Tick(sender);
        }

        /// <summary>
        /// The IsEnabled checks make StartTimer and StopTimer harmless to repeat, so SetupTimer can
        /// call them on every flag change.
        /// </summary>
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
        /// 送った最大の値
        /// </summary>
        private uint sleeptime;
        /// <summary>
        /// 送った最新の値
        /// </summary>
        private uint sleeptime_now;
        /// <summary>
        /// 送った最大の値
        /// </summary>
        public uint SleepTime
        {
            get { return this.sleeptime; }
            // Records every value as the latest and keeps the largest seen, e.g. 10, 40, 25 leave
            // SleepTime at 40 and SleepTime_Now at 25. The maximum restarts only when
            // GetVideoInformation sees TOVM_STATE_CREATED and zeroes the field before assigning.
            set
            {
                SleepTime_Now = value;
                if (this.sleeptime < value)
                {
                    this.sleeptime = value;
                }
            }
        }
        /// <summary>
        /// 送った最新の値
        /// </summary>
        public uint SleepTime_Now
        {
            get { return this.sleeptime_now; }
            set
            {
                this.sleeptime_now = value;
            }
        }
        public string SleepTimeStr
        {
            get { return this.sleeptime.ToString(); }
        }
        public string SleepTimeNowStr
        {
            get { return this.sleeptime_now.ToString(); }
        }
        /// <summary>
        /// Stops the timer for the duration of the poll so slow adapter calls cannot let ticks
        /// queue up, and restarts it afterwards so the next interval counts from the end of this
        /// poll. Any exception is swallowed so polling continues, but a throw in one step skips the
        /// later steps for that tick.
        /// </summary>
        private void Timer_Tick(object sender)
        {
            _stTimer.Stop();

            try
            {
                GetVideoInformation();
                GetOrtpQueueInfo();
                GetAecAvailTime();
                GetAecAvailMinTime();
            }
            catch (Exception) { }

            _stTimer.Start();
        }

        /// <summary/>
        /// 通信情報取得
        /// <summary/>
        public void GetVideoInformation()
        {
            // Starts from the overall rates, then fills all eight VideoData slots. The main
            // stream's per-layer fps, cost time and frame sizes overwrite the matching fields of
            // uploadbitrate, so the layer getters show main-stream values.
            TovmBitrate bitrate = TOVMAdapter.GetNowBitrate();
            uploadbitrate = bitrate;
            for (int i = 0; i < maxsubvideos; ++i)
            {
                if (i == 0)
                {
                    VideoData[i] = TOVMAdapter.GetMainBitrate();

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
                }
                else
                {
                    // The adapter numbers sub streams from zero, so slot i holds sub stream i-1.
                    VideoData[i] = TOVMAdapter.GetSubBitrate(i - 1);
                }
            }
            this.vState = TOVMAdapter.GetNowState();
            // Zeroing the maximum before the SleepTime setter runs makes the next read the new
            // maximum, e.g. a stored 50 followed by a read of 10 leaves SleepTime at 10.
            if (vState == VoiceMeetingState.TOVM_STATE_CREATED)
            {
                this.sleeptime = 0;
            }
            this.SleepTime = TOVMAdapter.GetSleepTime();
            this.vcQty = TOVMAdapter.GetLIMITATION();
            this.hackinfo = TOVMAdapter.GetHackInfo();
            
            // The stamp is taken after every read, so it marks when the snapshot finished.
            this.RecordedTime = DateTime.Now.ToString(DateTimeFormat);
            // An empty property name is what WPF bindings take as every property having changed,
            // so one call refreshes all the computed getters instead of naming each one.
            OnPropertyChanged("");
        }

        /// <summary>
        /// 送信側のQueue情報
        /// </summary>
        private void GetOrtpQueueInfo()
        {
            // Builds a fixed-width text table: a header row, then one row per queue numbered from
            // 0 in list order. Header and rows share one format, and each alignment such as {3, 6}
            // right-aligns within that many characters, so the columns line up.
            List<OrtpQueueInfo> queueInfos = TOVMAdapter.GetOrtpQueueInfo();

            StringBuilder sb = new StringBuilder();
            int i = 0;
            sb.AppendLine(string.Format("[{0, 4}]:{1, 4},{2, 4},{3, 6},{4, 10},{5, 10},{6, 14},{7, 14}",
            "ChNo", "fq", "jq", "frame", "frame_time", "comp_time", "comp_time_min", "comp_time_max"));
            foreach (OrtpQueueInfo info in queueInfos)
            {
                sb.AppendLine(string.Format("[{0, 4}]:{1, 4},{2, 4},{3, 6},{4, 10},{5, 10},{6, 14},{7, 14}",
                    i, info.frame_q_num, info.jitter_q_num, info.q_frame_num, info.q_time, info.q_comp_time, info.q_comp_time_min, info.q_comp_time_max));
                i++;
            }
            // The OrtpQueueInfo setter notifies on every poll, even when the text is unchanged.
            this.OrtpQueueInfo = sb.ToString();
        }
        private string ortpQueueInfo = "";
        public string OrtpQueueInfo
        {
            get { return this.ortpQueueInfo; }
            set
            {
                this.ortpQueueInfo = value;
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// AEC利用可能かどうかの取得
        /// </summary>
        private void GetAecAvailTime()
        {
            // -1 from the adapter is shown as "-", and any other value, including 0, as its
            // number. The AecAvailTime setter notifies only when the text actually changes.
            int elepsedTime = TOVMAdapter.GetAecAvailTime();
            if (elepsedTime == -1)
            {
                this.AecAvailTime = "-";
            }
            else
            {
                this.AecAvailTime = elepsedTime.ToString();
            }
        }
        private string aecAvailTime = "";
        public string AecAvailTime
        {
            get { return this.aecAvailTime; }
            set
            {
                if (this.aecAvailTime != value)
                {
                    this.aecAvailTime = value;
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Same -1-to-dash mapping as GetAecAvailTime, applied to the minimum value.
        /// </summary>
        private void GetAecAvailMinTime()
        {
            int minElepsedTime = TOVMAdapter.GetAecAvailMinTime();
            if (minElepsedTime == -1)
            {
                this.AecAvailMinTime = "-";
            }
            else
            {
                this.AecAvailMinTime = minElepsedTime.ToString();
            }
        }
        private string aecAvailMinTime = "";
        public string AecAvailMinTime
        {
            get { return this.aecAvailMinTime; }
            set
            {
                if (this.aecAvailMinTime != value)
                {
                    this.aecAvailMinTime = value;
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// 概要情報でのみ値が設定される項目を取得するためのメソッド
        /// </summary>
        public StringBuilder CombinationString()
        {
            // Reads the last polled snapshot and refreshes nothing except the receive rates, which
            // are fetched live. It returns the builder so the caller can append to it.
            StringBuilder sb = new StringBuilder();

            // AppendLine adds a line break after the given "\n", so the block opens with two line
            // breaks.
            sb.AppendLine("\n");
            sb.AppendLine("Total");
            sb.AppendLine(String.Format("RecordedTime:{0}", this.RecordedTime));
            sb.AppendLine(String.Format("AiBitrate:{0}", this.AiBitrate));
            sb.AppendLine(String.Format("ALateCount:{0}", this.ALateCount));
            sb.AppendLine(String.Format("ALateRate:{0}", this.ALateRate));
            sb.AppendLine(String.Format("ALossRate:{0}", this.ALossRate));
            sb.AppendLine(String.Format("AoBitrate:{0}", this.AoBitrate));
            sb.AppendLine(String.Format("ARoundTrip:{0}", this.ARoundTrip));
            sb.AppendLine(String.Format("AudioDirection:{0}", this.AudioDirection));
            sb.AppendLine(String.Format("FEC:{0}", this.FEC));
            sb.AppendLine(String.Format("FFCount:{0}", this.FFCount));
            sb.AppendLine(String.Format("Limitation:{0}", this.Limitation));
            sb.AppendLine(String.Format("PeerCount:{0}", this.PeerCount));
            sb.AppendLine(String.Format("PeerLoss:{0}", this.PeerLoss));
            sb.AppendLine(String.Format("PLC:{0}", this.PLC));
            sb.AppendLine(String.Format("NetErrCount:{0}", this.NetErrCount));
            sb.AppendLine(String.Format("ViBitrate:{0}", this.ViBitrate));
            sb.AppendLine(String.Format("VideoDirection:{0}", this.VideoDirection));
            sb.AppendLine(String.Format("VRoundtrip:{0}", this.VRoundtrip));
            sb.AppendLine(String.Format("VoBitrate:{0}", this.VoBitrate));
            sb.AppendLine(String.Format("SleepTimeStr:{0}", this.SleepTimeStr));
            sb.AppendLine(String.Format("SleepTimeNowStr:{0}", this.SleepTimeNowStr));
            sb.AppendLine(String.Format("SubVideoCount:{0}", this.SubVideoCount));
            sb.AppendLine("------------------------------");
            // Eight columns: the main receive rate, then sub streams 0 to 6, matching VideoData's
            // slot order; sub streams at or beyond SubVideoCount show 0.
            sb.AppendLine(String.Format("TargetReceiveRate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                 this.GetMainReceiveRate, this.GetSubReceiveRate(0), this.GetSubReceiveRate(1), this.GetSubReceiveRate(2), this.GetSubReceiveRate(3), this.GetSubReceiveRate(4), this.GetSubReceiveRate(5), this.GetSubReceiveRate(6)));
            sb.AppendLine(String.Format("vdecodeerror:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].vdecodeerror, this.VideoData[1].vdecodeerror, this.VideoData[2].vdecodeerror, this.VideoData[3].vdecodeerror,
                this.VideoData[4].vdecodeerror, this.VideoData[5].vdecodeerror, this.VideoData[6].vdecodeerror, this.VideoData[7].vdecodeerror));
            // Each slot's receive time goes through Common.UnixTimeConverter.UnixTimeChange before
            // formatting.
            sb.AppendLine(String.Format("vSRrcvtime:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                Common.UnixTimeConverter.UnixTimeChange(this.VideoData[0].vSRrcvtime), Common.UnixTimeConverter.UnixTimeChange(this.VideoData[1].vSRrcvtime),
                Common.UnixTimeConverter.UnixTimeChange(this.VideoData[2].vSRrcvtime), Common.UnixTimeConverter.UnixTimeChange(this.VideoData[3].vSRrcvtime),
                Common.UnixTimeConverter.UnixTimeChange(this.VideoData[4].vSRrcvtime), Common.UnixTimeConverter.UnixTimeChange(this.VideoData[5].vSRrcvtime),
                Common.UnixTimeConverter.UnixTimeChange(this.VideoData[6].vSRrcvtime), Common.UnixTimeConverter.UnixTimeChange(this.VideoData[7].vSRrcvtime)));
            sb.AppendLine(String.Format("deltaqual:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].deltaqual, this.VideoData[1].deltaqual, this.VideoData[2].deltaqual, this.VideoData[3].deltaqual,
                this.VideoData[4].deltaqual, this.VideoData[5].deltaqual, this.VideoData[6].deltaqual, this.VideoData[7].deltaqual));
            sb.AppendLine(String.Format("sentfps:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].sentfps, this.VideoData[1].sentfps, this.VideoData[2].sentfps, this.VideoData[3].sentfps,
                this.VideoData[4].sentfps, this.VideoData[5].sentfps, this.VideoData[6].sentfps, this.VideoData[7].sentfps));
            sb.AppendLine(String.Format("FFCount:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].ffcount, this.VideoData[1].ffcount, this.VideoData[2].ffcount, this.VideoData[3].ffcount,
                this.VideoData[4].ffcount, this.VideoData[5].ffcount, this.VideoData[6].ffcount, this.VideoData[7].ffcount));
            sb.AppendLine(String.Format("PeerCount:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].peercount, this.VideoData[1].peercount, this.VideoData[2].peercount, this.VideoData[3].peercount,
                this.VideoData[4].peercount, this.VideoData[5].peercount, this.VideoData[6].peercount, this.VideoData[7].peercount));
            sb.AppendLine(String.Format("PeerLoss:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].peerloss, this.VideoData[1].peerloss, this.VideoData[2].peerloss, this.VideoData[3].peerloss,
                this.VideoData[4].peerloss, this.VideoData[5].peerloss, this.VideoData[6].peerloss, this.VideoData[7].peerloss));
            sb.AppendLine(String.Format("NetErrCount:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].neterrorcount, this.VideoData[1].neterrorcount, this.VideoData[2].neterrorcount, this.VideoData[3].neterrorcount,
                this.VideoData[4].neterrorcount, this.VideoData[5].neterrorcount, this.VideoData[6].neterrorcount, this.VideoData[7].neterrorcount));
            sb.AppendLine(String.Format("vlaterate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].vlaterate, this.VideoData[1].vlaterate, this.VideoData[2].vlaterate, this.VideoData[3].vlaterate,
                this.VideoData[4].vlaterate, this.VideoData[5].vlaterate, this.VideoData[6].vlaterate, this.VideoData[7].vlaterate));
            sb.AppendLine(String.Format("vlossrate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].vlossrate, this.VideoData[1].vlossrate, this.VideoData[2].vlossrate, this.VideoData[3].vlossrate,
                this.VideoData[4].vlossrate, this.VideoData[5].vlossrate, this.VideoData[6].vlossrate, this.VideoData[7].vlossrate));
            sb.AppendLine(String.Format("ViBitrate:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].vibitrate, this.VideoData[1].vibitrate, this.VideoData[2].vibitrate, this.VideoData[3].vibitrate,
                this.VideoData[4].vibitrate, this.VideoData[5].vibitrate, this.VideoData[6].vibitrate, this.VideoData[7].vibitrate));
            sb.AppendLine(String.Format("vheight:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].vheight, this.VideoData[1].vheight, this.VideoData[2].vheight, this.VideoData[3].vheight,
                this.VideoData[4].vheight, this.VideoData[5].vheight, this.VideoData[6].vheight, this.VideoData[7].vheight));
            sb.AppendLine(String.Format("vwidth:{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                this.VideoData[0].vwidth, this.VideoData[1].vwidth, this.VideoData[2].vwidth, this.VideoData[3].vwidth,
                this.VideoData[4].vwidth, this.VideoData[5].vwidth, this.VideoData[6].vwidth, this.VideoData[7].vwidth));

            sb.AppendLine();

            return sb;
        }

        #region DrawingFrequencyとActuallyDrawnCountとActuallyDrawnElapsedとActuallyDrawnTotalDrawingTimeとAverageOfFrequency
        private int drawingFrequency = 30;//描画頻度
        /// <summary>
        /// Accepts only 1 to 30 and silently drops anything else, e.g. 0 or 31, with no
        /// notification. An accepted change is pushed to the control model first and then
        /// announced.
        /// </summary>
        public int DrawingFrequency
        {
            get { return this.drawingFrequency; }
            set
            {
                if (drawingFrequency != value)
                {
                    if (value >= 1 && value <= 30)
                    {
                        drawingFrequency = value;
                        this._controlModel.UpdateDrawingFrequency(this.drawingFrequency);
                        base.OnPropertyChanged("DrawingFrequency");
                    }
                }
            }
        }
        /// <summary>
        /// These drawing statistics are set from outside without their own notification; they reach
        /// the view when a poll raises the empty-name notification.
        /// </summary>
        public int ActuallyDrawnCount { get; set; }
        public string ActuallyDrawnElapsed
        {
            get { return this.actuallyDrawnElapsed.ToString("F2"); }
        }
        //実際に描画した時間
        private float actuallyDrawnElapsed = 0;
        /// <summary>
        /// Stored as raw floats and shown by the getters with two decimals, e.g. 3.456 appears as
        /// "3.46".
        /// </summary>
        public void SetActuallyDrawnElapsed(float drawnElapsed)
        {
            this.actuallyDrawnElapsed = drawnElapsed;
        }
        public string ActuallyDrawnTotalDrawingTime
        {
            get { return this.actuallyDrawnTotalDrawingTime.ToString("F2"); }
        }
        //実際に描画した時間をトータルで描画した時間
        private float actuallyDrawnTotalDrawingTime = 0;
        public void SetActuallyDrawingTime(float drawingTime)
        {
            this.actuallyDrawnTotalDrawingTime = drawingTime;
        }
        public long AverageOfFrequency { get; set; }
        #endregion
        #region VP8E_cpuUsed_H,VP8E_cpuUsed_M,VP8E_cpuUsed_L
        /// <summary>
        /// Starting value for all three layers until LoadVP8EncParameters or the setters replace
        /// it.
        /// </summary>
        const int VP8EN_CPUUSED_DEFAULT = -16;
        private string vP8E_cpuUsed_H = VP8EN_CPUUSED_DEFAULT.ToString();
        /// <summary>
        /// Numeric input is normalised through int parsing, e.g. " +05" becomes "5", and notifies
        /// only if the normalised text differs. Text that does not parse is stored as typed and
        /// always notifies, and the apply command sends it unchanged. The M and L properties below
        /// behave the same way.
        /// </summary>
        public string VP8E_CpuUsed_H
        {
            get { return this.vP8E_cpuUsed_H; }
            set
            {
                int intValue;
                if (Int32.TryParse(value, out intValue))
                {
                    string strValue = intValue.ToString();
                    if (vP8E_cpuUsed_H != strValue)
                    {
                        vP8E_cpuUsed_H = strValue;
                        base.OnPropertyChanged("");
                    }
                }
                else
                {
                    vP8E_cpuUsed_H = value;
                    base.OnPropertyChanged("");
                }
            }
        }
        private string vP8E_cpuUsed_M = VP8EN_CPUUSED_DEFAULT.ToString();
        public string VP8E_CpuUsed_M
        {
            get { return this.vP8E_cpuUsed_M; }
            set
            {
                int intValue;
                if (Int32.TryParse(value, out intValue))
                {
                    string strValue = intValue.ToString();
                    if (vP8E_cpuUsed_M != strValue)
                    {
                        vP8E_cpuUsed_M = strValue;
                        base.OnPropertyChanged("");
                    }
                }
                else
                {
                    vP8E_cpuUsed_M = value;
                    base.OnPropertyChanged("");
                }
            }
        }
        private string vP8E_cpuUsed_L = VP8EN_CPUUSED_DEFAULT.ToString();
        public string VP8E_CpuUsed_L
        {
            get { return this.vP8E_cpuUsed_L; }
            set
            {
                int intValue;
                if (Int32.TryParse(value, out intValue))
                {
                    string strValue = intValue.ToString();
                    if (vP8E_cpuUsed_L != strValue)
                    {
                        vP8E_cpuUsed_L = strValue;
                        base.OnPropertyChanged("");
                    }
                }
                else
                {
                    vP8E_cpuUsed_L = value;
                    base.OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Expects comma-separated H,M,L values such as "-16,-8,-4"; items beyond the third are
        /// ignored, and null, blank or fewer than three items change nothing. Items go straight
        /// into the fields, bypassing the setters' parsing, so " 4" keeps its leading space.
        /// </summary>
        public void LoadVP8EncParameters(string cpuuseds)
        {
            if (string.IsNullOrWhiteSpace(cpuuseds) == false)
            {
                string[] array = cpuuseds.Split(',');
                if (array.Length >= 3)
                {
                    this.vP8E_cpuUsed_H = array[0];
                    this.vP8E_cpuUsed_M = array[1];
                    this.vP8E_cpuUsed_L = array[2];
                    base.OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Produces the same H,M,L comma format that LoadVP8EncParameters reads, so the string can
        /// be loaded back.
        /// </summary>
        string CpuUseds
        {
            get { return String.Format("{0},{1},{2}", VP8E_CpuUsed_H, VP8E_CpuUsed_M, VP8E_CpuUsed_L); }
        }
        /// <summary>
        /// Created on first read and reused afterwards; it can always execute and sends the three
        /// current values to the control model as one string.
        /// </summary>
        public ICommand ApplyVP8EnParametersCommand
        {
            get
            {
                if (this.applyVP8EnParametersCommand == null)
                {
                    this.applyVP8EnParametersCommand = new RelayCommand(
                        param =>
                        {
                            this._controlModel.ApplyVP8EncodeParameters(CpuUseds);
                        },
                        param => true
                    );
                }
                return this.applyVP8EnParametersCommand;
            }
        }
        private ICommand applyVP8EnParametersCommand = null;
        #endregion

        #region BgMasking_ThresholdForCam,BgMasking_ThresholdForMask,BgMasking_RGB_Color
        /// <summary>
        /// 参照カメラ フレーム差しきい値デフォルト値 0.010f
        /// </summary>
        private string bgMasking_ThresholdForCam = "0.01";
        /// <summary>
        /// Kept as typed text; only the apply command converts it to a number.
        /// </summary>
        public string BgMasking_ThresholdForCam
        {
            get { return this.bgMasking_ThresholdForCam; }
            set
            {
                if (bgMasking_ThresholdForCam != value)
                {
                    bgMasking_ThresholdForCam = value;
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Parses by the current culture's rules; unparsable text such as "abc" falls back to 0.01,
        /// the same value as the initial text.
        /// </summary>
        private float BgMasking_ThresholdForCam_Float
        {
            get
            {
                float floatValue;
                if (Single.TryParse(BgMasking_ThresholdForCam, out floatValue))
                {
                    return floatValue;
                }
                else
                {
                    return 0.01f;
                }
            }
        }

        /// <summary>
        /// マスク画像 フレーム差しきい値デフォルト値 0.9998f
        /// </summary>
        private string bgMasking_ThresholdForMask = "0.9998";
        public string BgMasking_ThresholdForMask
        {
            get { return this.bgMasking_ThresholdForMask; }
            set
            {
                if (bgMasking_ThresholdForMask != value)
                {
                    bgMasking_ThresholdForMask = value;
                    OnPropertyChanged("");
                }
            }
        }
        /// <summary>
        /// Same fallback rule as the camera threshold, with 0.9998.
        /// </summary>
        private float BgMasking_ThresholdForMask_Float
        {
            get
            {
                float floatValue;
                if (Single.TryParse(BgMasking_ThresholdForMask, out floatValue))
                {
                    return floatValue;
                }
                else
                {
                    return 0.9998f;
                }
            }
        }

        /// <summary>
        /// 背景マスキング背景デフォルト設定値"#b0c4de"
        /// </summary>
        private string bgMasking_RGB_Color = "#b0c4de";
        /// <summary>
        /// Passed to ApplyBgMaskingParameters as text without any validation here.
        /// </summary>
        public string BgMasking_RGB_Color
        {
            get { return this.bgMasking_RGB_Color; }
            set
            {
                if (bgMasking_RGB_Color != value)
                {
                    bgMasking_RGB_Color = value;
                    OnPropertyChanged("");
                }
            }
        }

        /// <summary>
        /// Built lazily like the VP8 command; both thresholds are converted at execution time, so
        /// each run uses the latest text.
        /// </summary>
        public ICommand ApplyBgMaskingParametersCommand
        {
            get
            {
                if (this.applyBgMaskingParametersCommand == null)
                {
                    this.applyBgMaskingParametersCommand = new RelayCommand(
                        param =>
                        {
                            this._controlModel.ApplyBgMaskingParameters(
                                BgMasking_ThresholdForCam_Float,
                                BgMasking_ThresholdForMask_Float,
                                BgMasking_RGB_Color);
                        },
                        param => true
                    );
                }
                return this.applyBgMaskingParametersCommand;
            }
        }
        private ICommand applyBgMaskingParametersCommand = null;
        #endregion
    }
}
