/*
 * Loads the video configuration JSON, from the server merged with a local linphone.conf or from
 * the local file alone, and hands it to VoiceMeeting. It then parses the JSON into the public
 * threshold and bandwidth fields. SetVideoConfigValue is the single place those fields are filled:
 * it caches the parsed meta, sums per-quality send bitrates, copies the receive settings for the
 * "tod" client per quality and panel size, and then picks MaxVideoQuality. A non-null
 * videoconfigMeta marks a successful load and makes GetVideoConfig return early.
 * DisposeVideoConfig clears it so the next call fetches again.
 */
using System;
using System.IO;
using System.Text;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.VoicemeetingManaged;
using MelviNor.Client.UIFramework.Utilities;
using System.Collections.Generic;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    /// <summary>
    /// 서버에서 Video Config 값을 Get하고, Voice Control에 설정해주는 역할
    /// </summary>
    public class VideoConfigModel
    {
        /// <summary>
        /// Repository ConfigModel.VideoMaxTransmit 값으로 MaxVideoQuality를 결정함
        /// </summary>
        public ConnectMode MaxVideoQuality;

        #region video rx/tx
        /// <summary>
        /// index : 영상보내는 화질의 높고 낮음 순서
        /// SEND_RATE_THRESH : 화질별 송신 카메라 레이어 bit_rate 합계
        /// </summary>
        public int L3_RATE_THRESH;
        public int L2_RATE_THRESH;
        public int L1_RATE_THRESH;
        public int L0_RATE_THRESH;
        /// <summary>
        /// One entry per video_conference_quality in the config, holding the sum of the first
        /// `layers` camera bitrates of that quality. Index 0 (VCQ_QTY_DEF_1ST) is compared as the
        /// high threshold and index 1 (VCQ_QTY_DEF_2ND) as the normal one in GetMaxQuality.
        /// </summary>
        public int[] SEND_RATE_THRESH;

        public const int VCQ_QTY_DEF_1ST = 0;
        public const int VCQ_QTY_DEF_2ND = 1;

        #endregion

        #region video rx
        public int L3_RECEIVE_RATE_SETTING;
        public int L2_RECEIVE_RATE_SETTING;
        public int L1_RECEIVE_RATE_SETTING;
        public int L0_RECEIVE_RATE_SETTING;

        #region S Panel Size Settings

        /// <summary>
        /// The S, M and L panel fields are written only by DecideVideoCountAndBandwidth. A quality
        /// and panel pair with no matching "tod" entry keeps its previous value, 0 on a fresh
        /// instance.
        /// </summary>
        public int S_LOW_VIDEO_COUNT;
        public int S_LOW_BANDWIDTH;

        public int S_NORMAL_VIDEO_COUNT;
        public int S_NORMAL_BANDWIDTH;

        public int S_HIGH_VIDEO_COUNT;
        public int S_HIGH_BANDWIDTH;

        #endregion S Panel Size Settings

        #region M Panel Size Settings

        public int M_LOW_VIDEO_COUNT;
        public int M_LOW_BANDWIDTH;

        public int M_NORMAL_VIDEO_COUNT;
        public int M_NORMAL_BANDWIDTH;

        public int M_HIGH_VIDEO_COUNT;
        public int M_HIGH_BANDWIDTH;

        #endregion M Panel Size Settings

        #region L Panel Size Settings

        public int L_LOW_VIDEO_COUNT;
        public int L_LOW_BANDWIDTH;

        public int L_NORMAL_VIDEO_COUNT;
        public int L_NORMAL_BANDWIDTH;

        public int L_HIGH_VIDEO_COUNT;
        public int L_HIGH_BANDWIDTH;

        #endregion L Panel Size Settings
        #endregion


        #region Class Members
        /// <summary>
        /// Passed to the server request as the config version.
        /// </summary>
        const int VIDEO_CONFIG_VERSION = 1;
        const string VIDEO_QUALITY_LOW = "low";
        const string VIDEO_QUALITY_NORMAL = "normal";
        const string VIDEO_QUALITY_HIGH = "high";
        const string VIDEO_PANEL_SIZE_S = "S";
        const string VIDEO_PANEL_SIZE_M = "M";
        const string VIDEO_PANEL_SIZE_L = "L";
        /// <summary>
        /// Only receive_rate entries whose client_type equals this string exactly are applied.
        /// </summary>
        const string CLIENT_TYPE = "tod";
        /// <summary>
        /// Relative paths, appended directly to App.CurrentExecutingDirectory.
        /// </summary>
        const string CONFIG_DIR = "\\share\\linphone\\linphone.conf";
        const string CONFIG_DIR_SERVER = "\\share\\linphone\\linphone_server.conf";
        private VoiceMeeting voiceMeeting;
        private Model.Repository.IRepository repository;
        /// <summary>
        /// The JSON text last handed to SetVideoConfigValue, after any merge with the local file.
        /// </summary>
        private string videoConfig;

        /// <summary>
        /// Set on a successful parse and cleared on a parse failure or by DisposeVideoConfig;
        /// GetVideoConfig treats non-null as already loaded.
        /// </summary>
        private VideoConfigMeta videoconfigMeta;
        #endregion
        #region Constructors

        public VideoConfigModel(VoiceMeeting voiceMeeting, Model.Repository.IRepository repository)
        {
            this.voiceMeeting = voiceMeeting;
            this.repository = repository;
        }


        /// <summary>
        /// Reads the local linphone.conf, so it throws if that file cannot be opened. How the local
        /// and server values are combined is decided by VideoConfigMeta.MergedMeta.
        /// </summary>
        public string MergeConfigFile(string serverConfig)
        {
            VideoConfigMeta local = VideoConfigMeta.FromJSON(ReadLocalVideoConfig());
            VideoConfigMeta server = VideoConfigMeta.FromJSON(serverConfig);

            return VideoConfigMeta.MergedMeta(local, server).ToJSON();
        }

        /// <summary>
        /// Returns true at once when a config is already cached. Otherwise it issues the request,
        /// and the callback merges, parses and applies the result. The return value is whatever
        /// videoconfigMeta holds when the request call returns, so it is true only if the callback
        /// has already stored a parsed config by then.
        /// </summary>
        public bool GetVideoConfig()
        {
            try
            {
                if (videoconfigMeta != null)
                {
                    return true;
                }
                repository.ApiService.GetVideoConfig(delegate (AsyncResult<VideoConfigMeta> args)
                {
                    if (args.HasError)
                    {
                        App.logger.Error("Get video config failed, Exception:{0}" + args.Exception.ToString());
                    }
                    else
                    {
                        videoConfig = MergeConfigFile(args.Result.ToJSON());
                        SetVideoConfigValue();
                    }
                }, VIDEO_CONFIG_VERSION);
                if (videoconfigMeta == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                App.logger.Error("Get video config failed, Exception:{0}" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Applies linphone.conf alone, without the server. If the file is missing it only logs,
        /// and the fields and cache keep their current values.
        /// </summary>
        public void SetLocalConfig()
        {
            if (!File.Exists(App.CurrentExecutingDirectory + CONFIG_DIR))
            {
                App.logger.Error("There is no video config file in the specified location");
                return;
            }

            videoConfig = ReadLocalVideoConfig();
            SetVideoConfigValue();
        }

        private string ReadLocalVideoConfig()
        {
            string jsonString = null;
            // The file is read as UTF-8 text into one string; a missing or unreadable file throws
            // to the caller.
            using (StreamReader sr = new StreamReader(App.CurrentExecutingDirectory + CONFIG_DIR, Encoding.GetEncoding("UTF-8")))
            {
                jsonString = sr.ReadToEnd();
            }

            return jsonString;
        }
        /// <summary>
        /// Same read as ReadLocalVideoConfig, but from linphone_server.conf.
        /// </summary>
        private string ReadServerVideoConfigForTest()
        {
            string jsonString = null;
            using (StreamReader sr = new StreamReader(App.CurrentExecutingDirectory + CONFIG_DIR_SERVER, Encoding.GetEncoding("UTF-8")))
            {
                jsonString = sr.ReadToEnd();
            }

            return jsonString;
        }
        /// <summary>
        /// Parses videoConfig, passes it to VoiceMeeting, and then fills the public fields in
        /// order. VoiceMeeting receives the JSON before any field is parsed, so a later exception
        /// leaves the engine configured while videoconfigMeta is reset to null. Fields assigned
        /// before the failing step keep their new values.
        /// </summary>
        private void SetVideoConfigValue()
        {
            try
            {
                videoconfigMeta = VideoConfigMeta.FromJSON(videoConfig);
                if (videoconfigMeta == null)
                {
                    App.logger.InfoFormat("Video Config FromJSON ParseException");
                    return;
                }

                voiceMeeting.SetVideoConfig(videoConfig);

                // Set threshold of quality
                L3_RATE_THRESH = int.Parse(videoconfigMeta.videoconfig.L3_RATE_THRESH);
                L2_RATE_THRESH = int.Parse(videoconfigMeta.videoconfig.L2_RATE_THRESH);
                L1_RATE_THRESH = int.Parse(videoconfigMeta.videoconfig.L1_RATE_THRESH);
                L0_RATE_THRESH = int.Parse(videoconfigMeta.videoconfig.L0_RATE_THRESH);
                int vCQualityCnt = videoconfigMeta.videoconfig.video_conference_quality.Count;
                SEND_RATE_THRESH = new int[vCQualityCnt];
                // Example: qualities [layers 2, bit_rate {300,500,900}] and [layers 1, bit_rate
                // {200}] give SEND_RATE_THRESH {800, 200}. Bitrates beyond `layers` are ignored,
                // and a bit_rate array shorter than `layers` throws.
                for (int i = 0; i < vCQualityCnt; i++)
                {
                    SEND_RATE_THRESH[i] = 0;
                    for (int j = 0; j < videoconfigMeta.videoconfig.video_conference_quality[i].video.Tx_video.camera.layers; j++)
                    {
                        SEND_RATE_THRESH[i] += videoconfigMeta.videoconfig.video_conference_quality[i].video.Tx_video.camera.bit_rate[j];
                    }
                }

                L3_RECEIVE_RATE_SETTING = int.Parse(videoconfigMeta.videoconfig.L3_RECEIVE_RATE_SETTING);
                L2_RECEIVE_RATE_SETTING = int.Parse(videoconfigMeta.videoconfig.L2_RECEIVE_RATE_SETTING);
                L1_RECEIVE_RATE_SETTING = int.Parse(videoconfigMeta.videoconfig.L1_RECEIVE_RATE_SETTING);
                L0_RECEIVE_RATE_SETTING = int.Parse(videoconfigMeta.videoconfig.L0_RECEIVE_RATE_SETTING);

                App.logger.InfoFormat("[{0}][SetVideoConfigValue] RATE_THRESH={1}/{2}/{3}/{4}",
                                        WinApi.ThreadId,
                                        L3_RATE_THRESH,
                                        L2_RATE_THRESH,
                                        L1_RATE_THRESH,
                                        L0_RATE_THRESH);

                // Must run after the thresholds, and GetMaxQuality last, because GetMaxQuality
                // reads SEND_RATE_THRESH.
                ReceiveRateConverter(videoconfigMeta.videoconfig.receive_rate);

                GetMaxQuality();
            }
            catch (Exception e)
            {
                // A failure anywhere above, including fewer than two qualities in GetMaxQuality,
                // marks the config as not loaded, so GetVideoConfig will request it again.
                videoconfigMeta = null;
                App.logger.InfoFormat("Video Config parse Exception:{0}", e.Message);
            }
        }

        /// <summary>
        /// A null or empty list leaves every panel field unchanged. When several "tod" entries
        /// share the same quality and panel size, the last one in the list wins.
        /// </summary>
        private void ReceiveRateConverter(System.Collections.Generic.List<Receive_rate> receiveRates)
        {
            if (receiveRates != null && receiveRates.Count > 0)
            {
                foreach(Receive_rate receiveRate in receiveRates)
                {
                    if(receiveRate.client_type == CLIENT_TYPE)
                    {
                        DecideVideoCountAndBandwidth(receiveRate.panel_size, receiveRate);
                    }
                }
            }
        }

        /// <summary>
        /// Quality and panel size match the constants case-sensitively; any other value is skipped
        /// and no field is written.
        /// </summary>
        private void DecideVideoCountAndBandwidth(string panelSize, Receive_rate receiveRate)
        {
            switch (receiveRate.quality)
            {
                case VIDEO_QUALITY_LOW:
                    switch (panelSize)
                    {
                        case VIDEO_PANEL_SIZE_S:
                            S_LOW_VIDEO_COUNT = receiveRate.max_screen_number;
                            S_LOW_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        case VIDEO_PANEL_SIZE_M:
                            M_LOW_VIDEO_COUNT = receiveRate.max_screen_number;
                            M_LOW_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        case VIDEO_PANEL_SIZE_L:
                            L_LOW_VIDEO_COUNT = receiveRate.max_screen_number;
                            L_LOW_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        default:
                            break;
                    }
                    break;
                case VIDEO_QUALITY_NORMAL:
                    switch (panelSize)
                    {
                        case VIDEO_PANEL_SIZE_S:
                            S_NORMAL_VIDEO_COUNT = receiveRate.max_screen_number;
                            S_NORMAL_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        case VIDEO_PANEL_SIZE_M:
                            M_NORMAL_VIDEO_COUNT = receiveRate.max_screen_number;
                            M_NORMAL_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        case VIDEO_PANEL_SIZE_L:
                            L_NORMAL_VIDEO_COUNT = receiveRate.max_screen_number;
                            L_NORMAL_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        default:
                            break;
                    }
                    break;
                case VIDEO_QUALITY_HIGH:
                    switch (panelSize)
                    {
                        case VIDEO_PANEL_SIZE_S:
                            S_HIGH_VIDEO_COUNT = receiveRate.max_screen_number;
                            S_HIGH_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        case VIDEO_PANEL_SIZE_M:
                            M_HIGH_VIDEO_COUNT = receiveRate.max_screen_number;
                            M_HIGH_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        case VIDEO_PANEL_SIZE_L:
                            L_HIGH_VIDEO_COUNT = receiveRate.max_screen_number;
                            L_HIGH_BANDWIDTH = receiveRate.max_bitrate;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// VideoMaxTransmit 0 means no cap and gives HIGH. Otherwise it is compared with the summed
        /// send rates. Example: with SEND_RATE_THRESH {1500, 800}, 2000 gives HIGH, 1000 gives
        /// NORMAL and 500 gives LOW. Both comparisons and the log line index entries 0 and 1, so
        /// the config must define at least two qualities.
        /// </summary>
        private void GetMaxQuality()
        {
            if (repository.ConfigModel.VideoMaxTransmit == 0)
            {
                MaxVideoQuality = ConnectMode.TOVM_CONNECTMODE_HIGH;
            }
            else if (repository.ConfigModel.VideoMaxTransmit >= SEND_RATE_THRESH[VCQ_QTY_DEF_1ST])
            {
                MaxVideoQuality = ConnectMode.TOVM_CONNECTMODE_HIGH;
            }
            else if (repository.ConfigModel.VideoMaxTransmit >= SEND_RATE_THRESH[VCQ_QTY_DEF_2ND])
            {
                MaxVideoQuality = ConnectMode.TOVM_CONNECTMODE_NORMAL;
            }
            else
            {
                MaxVideoQuality = ConnectMode.TOVM_CONNECTMODE_LOW;
            }
            App.logger.InfoFormat("[{0}][GetMaxQuality] MaxVideoQuality={1} VideoMaxTransmit={2} ThreshOfQuality High={3}, Normal={4}",
                WinApi.ThreadId, MaxVideoQuality, repository.ConfigModel.VideoMaxTransmit, SEND_RATE_THRESH[0], SEND_RATE_THRESH[1]);
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Only drops the cached meta so the next GetVideoConfig fetches again; the threshold and
        /// bandwidth fields keep their last values.
        /// </summary>
        public void DisposeVideoConfig()
        {
            if (videoconfigMeta != null)
            {
                videoconfigMeta = null;
            }
        }
        #endregion Methods


    }
}
