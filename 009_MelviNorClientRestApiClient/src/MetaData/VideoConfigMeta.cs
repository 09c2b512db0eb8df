/*
 * Holds the client's media configuration under the required videoconfig member and merges a newly
 * received configuration into an existing one. MergedMeta overwrites each setting of the old
 * object with the new value when one is present and otherwise keeps the old value. It then hands
 * the quality list to MergeVideoConferenceQuality, which fills gaps in the server's entries from
 * local entries of the same quality. The old object is changed in place and returned, so callers
 * holding it see the merged values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class VideoConfigMeta : BaseMetaData
    {
        [DataMember(Name = "videoconfig", IsRequired = true)]
        public Videoconfig videoconfig;

        public static VideoConfigMeta FromJSON(string jsonString)
        {
            return FromJSON<VideoConfigMeta>(jsonString);
        }

        /// <summary>
        /// Both arguments and their videoconfig must be non-null, because every line dereferences
        /// them; a null throws NullReferenceException at the first assignment.
        /// </summary>
        public static VideoConfigMeta MergedMeta(VideoConfigMeta oldMeta, VideoConfigMeta newMeta)
        {
            // Each setting uses ??, so only a null in newMeta keeps the old value. For example, if
            // newMeta carries gnack but not mtu, the result has the new gnack and the old mtu. Any
            // non-null value, whatever it is, replaces the old one.
            oldMeta.videoconfig.audio_clock = newMeta.videoconfig.audio_clock ?? oldMeta.videoconfig.audio_clock;
            oldMeta.videoconfig.audio_codec = newMeta.videoconfig.audio_codec ?? oldMeta.videoconfig.audio_codec;
            oldMeta.videoconfig.audio_fixed_band = newMeta.videoconfig.audio_fixed_band ?? oldMeta.videoconfig.audio_fixed_band;
            oldMeta.videoconfig.audio_fixed_bitrate = newMeta.videoconfig.audio_fixed_bitrate ?? oldMeta.videoconfig.audio_fixed_bitrate;
            oldMeta.videoconfig.audio_jitter = newMeta.videoconfig.audio_jitter ?? oldMeta.videoconfig.audio_jitter;
            oldMeta.videoconfig.audio_dsound = newMeta.videoconfig.audio_dsound ?? oldMeta.videoconfig.audio_dsound;
            oldMeta.videoconfig.audio_opus_app = newMeta.videoconfig.audio_opus_app ?? oldMeta.videoconfig.audio_opus_app;
            oldMeta.videoconfig.audio_recv_fmtp = newMeta.videoconfig.audio_recv_fmtp ?? oldMeta.videoconfig.audio_recv_fmtp;
            oldMeta.videoconfig.audio_recv_wait_time = newMeta.videoconfig.audio_recv_wait_time ?? oldMeta.videoconfig.audio_recv_wait_time;
            oldMeta.videoconfig.ds_write_buff_thresh = newMeta.videoconfig.ds_write_buff_thresh ?? oldMeta.videoconfig.ds_write_buff_thresh;
            oldMeta.videoconfig.wa_write_buff_thresh = newMeta.videoconfig.wa_write_buff_thresh ?? oldMeta.videoconfig.wa_write_buff_thresh;
            oldMeta.videoconfig.speaker_endpoint_buffer_size = newMeta.videoconfig.speaker_endpoint_buffer_size ?? oldMeta.videoconfig.speaker_endpoint_buffer_size;
            oldMeta.videoconfig.audio_upload_bandwidth = newMeta.videoconfig.audio_upload_bandwidth ?? oldMeta.videoconfig.audio_upload_bandwidth;
            oldMeta.videoconfig.capture_mode = newMeta.videoconfig.capture_mode ?? oldMeta.videoconfig.capture_mode;
            oldMeta.videoconfig.freeze_on_error = newMeta.videoconfig.freeze_on_error ?? oldMeta.videoconfig.freeze_on_error;
            oldMeta.videoconfig.gnack = newMeta.videoconfig.gnack ?? oldMeta.videoconfig.gnack;
            oldMeta.videoconfig.L0_RATE_SET = newMeta.videoconfig.L0_RATE_SET ?? oldMeta.videoconfig.L0_RATE_SET;
            oldMeta.videoconfig.L0_RATE_THRESH = newMeta.videoconfig.L0_RATE_THRESH ?? oldMeta.videoconfig.L0_RATE_THRESH;
            oldMeta.videoconfig.L0_RECEIVE_RATE_SETTING = newMeta.videoconfig.L0_RECEIVE_RATE_SETTING ?? oldMeta.videoconfig.L0_RECEIVE_RATE_SETTING;
            oldMeta.videoconfig.L1_RATE_SET = newMeta.videoconfig.L1_RATE_SET ?? oldMeta.videoconfig.L1_RATE_SET;
            oldMeta.videoconfig.L1_RATE_THRESH = newMeta.videoconfig.L1_RATE_THRESH ?? oldMeta.videoconfig.L1_RATE_THRESH;
            oldMeta.videoconfig.L1_RECEIVE_RATE_SETTING = newMeta.videoconfig.L1_RECEIVE_RATE_SETTING ?? oldMeta.videoconfig.L1_RECEIVE_RATE_SETTING;
            oldMeta.videoconfig.L2_RATE_SET = newMeta.videoconfig.L2_RATE_SET ?? oldMeta.videoconfig.L2_RATE_SET;
            oldMeta.videoconfig.L2_RATE_THRESH = newMeta.videoconfig.L2_RATE_THRESH ?? oldMeta.videoconfig.L2_RATE_THRESH;
            oldMeta.videoconfig.L2_RECEIVE_RATE_SETTING = newMeta.videoconfig.L2_RECEIVE_RATE_SETTING ?? oldMeta.videoconfig.L2_RECEIVE_RATE_SETTING;
            oldMeta.videoconfig.L3_RATE_SET = newMeta.videoconfig.L3_RATE_SET ?? oldMeta.videoconfig.L3_RATE_SET;
            oldMeta.videoconfig.L3_RATE_THRESH = newMeta.videoconfig.L3_RATE_THRESH ?? oldMeta.videoconfig.L3_RATE_THRESH;
            oldMeta.videoconfig.L3_RECEIVE_RATE_SETTING = newMeta.videoconfig.L3_RECEIVE_RATE_SETTING ?? oldMeta.videoconfig.L3_RECEIVE_RATE_SETTING;
            oldMeta.videoconfig.loss = newMeta.videoconfig.loss ?? oldMeta.videoconfig.loss;
            oldMeta.videoconfig.mtu = newMeta.videoconfig.mtu ?? oldMeta.videoconfig.mtu;
            oldMeta.videoconfig.multi = newMeta.videoconfig.multi ?? oldMeta.videoconfig.multi;
            oldMeta.videoconfig.noactive = newMeta.videoconfig.noactive ?? oldMeta.videoconfig.noactive;
            oldMeta.videoconfig.poweraccel = newMeta.videoconfig.poweraccel ?? oldMeta.videoconfig.poweraccel;
            oldMeta.videoconfig.video_jitter_parames = newMeta.videoconfig.video_jitter_parames ?? oldMeta.videoconfig.video_jitter_parames;
            oldMeta.videoconfig.audio_jitter_parames = newMeta.videoconfig.audio_jitter_parames ?? oldMeta.videoconfig.audio_jitter_parames;
            oldMeta.videoconfig.rtp_encryption_mandatory = newMeta.videoconfig.rtp_encryption_mandatory ?? oldMeta.videoconfig.rtp_encryption_mandatory;
            oldMeta.videoconfig.simul = newMeta.videoconfig.simul ?? oldMeta.videoconfig.simul;
            oldMeta.videoconfig.spx = newMeta.videoconfig.spx ?? oldMeta.videoconfig.spx;
            oldMeta.videoconfig.spxr = newMeta.videoconfig.spxr ?? oldMeta.videoconfig.spxr;
            oldMeta.videoconfig.use_webrtc_agc = newMeta.videoconfig.use_webrtc_agc ?? oldMeta.videoconfig.use_webrtc_agc;
            oldMeta.videoconfig.video_jitter = newMeta.videoconfig.video_jitter ?? oldMeta.videoconfig.video_jitter;
            oldMeta.videoconfig.vp8param = newMeta.videoconfig.vp8param ?? oldMeta.videoconfig.vp8param;
            oldMeta.videoconfig.receive_rate = newMeta.videoconfig.receive_rate ?? oldMeta.videoconfig.receive_rate;
            oldMeta.videoconfig.vp9 = newMeta.videoconfig.vp9 ?? oldMeta.videoconfig.vp9;
            oldMeta.videoconfig.video_jitterTO = newMeta.videoconfig.video_jitterTO ?? oldMeta.videoconfig.video_jitterTO;
            oldMeta.videoconfig.video_mfcapture_priority = newMeta.videoconfig.video_mfcapture_priority ?? oldMeta.videoconfig.video_mfcapture_priority;            
            // The quality list goes through the helper rather than ??, because ?? would let an
            // empty server list replace the local one and would not fill missing camera or screen
            // share entries.
            oldMeta.videoconfig.video_conference_quality = MergeVideoConferenceQuality(oldMeta.videoconfig.video_conference_quality, newMeta.videoconfig.video_conference_quality);
            // Returns the same object passed as oldMeta, not a copy.
            return oldMeta;
        }

        /// <summary>
        /// Merges the video conference quality settings received from the server with the local ones.
        /// Camera and screen share values the server leaves empty fall back to the local values of the same quality.
        /// If the server sends nothing, or merging fails, the local list is kept.
        /// </summary>
        private static List<Video_conference_quality> MergeVideoConferenceQuality(List<Video_conference_quality> locallist, List<Video_conference_quality> serverlist)
        {
            if (serverlist == null)
            {
                return locallist;
            }
            if (serverlist.Count == 0)
            {
                return locallist;
            }
            // The try covers lookups that find nothing. If no local entry shares item.quality,
            // FirstOrDefault returns null and reading .video throws. The same happens for a null
            // locallist or a server item without video or Tx_video, and then the local list is
            // returned instead.
            try
            {
                // Server entries are modified in place, so newMeta's own list receives the filled
                // values. Entries handled before an exception keep what was copied into them, even
                // though the local list is returned.
                foreach (var item in serverlist)
                {
                    // Example: a server entry with quality Q, a null camera and a set screen_share
                    // takes camera from the first local entry whose quality equals Q and keeps its
                    // own screen_share. Only null triggers the fallback.
                    if (item.video.Tx_video.camera == null)
                    {
                        // When the local list holds duplicate qualities, the first match supplies
                        // the value.
                        item.video.Tx_video.camera = locallist.FirstOrDefault(x => x.quality == item.quality).video.Tx_video.camera;
                    }
                    if (item.video.Tx_video.screen_share == null)
                    {
                        item.video.Tx_video.screen_share = locallist.FirstOrDefault(x => x.quality == item.quality).video.Tx_video.screen_share;
                    }
                }
                // On success the server list is returned; an entry with no local counterpart gets
                // through only when its camera and screen_share were both already set.
                return serverlist;
            }
            catch (System.Exception)
            {
                return locallist;
            }
        }
    }
}
