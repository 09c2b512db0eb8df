/*
 * Maps JSON payloads of the REST client to plain objects with public fields, and provides one
 * helper that turns a list back into JSON. Every class except the static helper derives from
 * BaseMetaData and names its JSON keys through DataMember attributes. Many classes add static
 * FromJSON wrappers, and some add FromJSONToList wrappers, that pass the text to the generic
 * BaseMetaData.FromJSON<T>. Videoconfig is the root of a nested tree: it holds lists of Vp8param,
 * Receive_rate and Video_conference_quality, the last leading down through Video, Tx_video, Camera
 * and Vp8enc, plus two jitter parameter objects. GuestLoginRequestMeta, VidyoLocationMeta,
 * VidyoProfileMeta and FileListMeta also offer constructors for building instances in code, and no
 * state is shared between the types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// Every member of this contract is optional, so a payload may omit any key; the string, list
    /// and object fields then stay null, and readers must check them before use. Almost all scalar
    /// settings are carried as strings, even ones that look numeric such as mtu or
    /// audio_upload_bandwidth, so any arithmetic needs the caller to parse them first.
    /// </summary>
    [DataContract(Name = "videoconfig")]
    public class Videoconfig : BaseMetaData
    {
        [DataMember(Name = "audio_dsound", IsRequired = false)]
        public string audio_dsound;

        [DataMember(Name = "audio_jitter", IsRequired = false)]
        public string audio_jitter;

        [DataMember(Name = "audio_codec", IsRequired = false)]
        public string audio_codec;

        [DataMember(Name = "audio_clock", IsRequired = false)]
        public string audio_clock;

        [DataMember(Name = "audio_recv_fmtp", IsRequired = false)]
        public string audio_recv_fmtp;

        [DataMember(Name = "audio_recv_wait_time", IsRequired = false)]
        public string audio_recv_wait_time;

        [DataMember(Name = "ds_write_buff_thresh", IsRequired = false)]
        public string ds_write_buff_thresh;

        [DataMember(Name = "wa_write_buff_thresh", IsRequired = false)]
        public string wa_write_buff_thresh;

        [DataMember(Name = "speaker_endpoint_buffer_size", IsRequired = false)]
        public string speaker_endpoint_buffer_size;

        [DataMember(Name = "video_jitter", IsRequired = false)]
        public string video_jitter;

        [DataMember(Name = "rtp_encryption_mandatory", IsRequired = false)]
        public string rtp_encryption_mandatory;

        [DataMember(Name = "audio_upload_bandwidth", IsRequired = false)]
        public string audio_upload_bandwidth;

        [DataMember(Name = "capture_mode", IsRequired = false)]
        public string capture_mode;

        [DataMember(Name = "freeze_on_error", IsRequired = false)]
        public string freeze_on_error;

        [DataMember(Name = "mtu", IsRequired = false)]
        public string mtu;

        [DataMember(Name = "multi", IsRequired = false)]
        public string multi;

        [DataMember(Name = "gnack", IsRequired = false)]
        public string gnack;

        [DataMember(Name = "simul", IsRequired = false)]
        public string simul;

        [DataMember(Name = "spx", IsRequired = false)]
        public string spx;

        [DataMember(Name = "spxr", IsRequired = false)]
        public string spxr;

        [DataMember(Name = "noactive", IsRequired = false)]
        public string noactive;

        [DataMember(Name = "loss", IsRequired = false)]
        public string loss;

        [DataMember(Name = "use_webrtc_agc", IsRequired = false)]
        public string use_webrtc_agc;


        /// <summary>
        /// Holds zero or more Vp8param entries, each giving integer bitrate bounds, a frame size, a
        /// frame rate and a cpu value.
        /// </summary>
        [DataMember(Name = "vp8param", IsRequired = false)]
        public List<Vp8param> vp8param;

        /// <summary>
        /// The L3 to L0 groups of RATE_THRESH, RECEIVE_RATE_SETTING and RATE_SET keep the
        /// upper-case spelling given in their Name arguments; DataContract member names match
        /// case-sensitively, so a payload using other casing leaves these fields null.
        /// </summary>
        [DataMember(Name = "L3_RATE_THRESH", IsRequired = false)]
        public string L3_RATE_THRESH;

        [DataMember(Name = "L2_RATE_THRESH", IsRequired = false)]
        public string L2_RATE_THRESH;

        [DataMember(Name = "L1_RATE_THRESH", IsRequired = false)]
        public string L1_RATE_THRESH;

        [DataMember(Name = "L0_RATE_THRESH", IsRequired = false)]
        public string L0_RATE_THRESH;

        [DataMember(Name = "L3_RECEIVE_RATE_SETTING", IsRequired = false)]
        public string L3_RECEIVE_RATE_SETTING;

        [DataMember(Name = "L2_RECEIVE_RATE_SETTING", IsRequired = false)]
        public string L2_RECEIVE_RATE_SETTING;

        [DataMember(Name = "L1_RECEIVE_RATE_SETTING", IsRequired = false)]
        public string L1_RECEIVE_RATE_SETTING;

        [DataMember(Name = "L0_RECEIVE_RATE_SETTING", IsRequired = false)]
        public string L0_RECEIVE_RATE_SETTING;

        [DataMember(Name = "L3_RATE_SET", IsRequired = false)]
        public string L3_RATE_SET;

        [DataMember(Name = "L2_RATE_SET", IsRequired = false)]
        public string L2_RATE_SET;

        [DataMember(Name = "L1_RATE_SET", IsRequired = false)]
        public string L1_RATE_SET;

        [DataMember(Name = "L0_RATE_SET", IsRequired = false)]
        public string L0_RATE_SET;



        /// <summary>
        /// Each Receive_rate row pairs panel_size, quality and client_type strings with integer
        /// max_bitrate and max_screen_number limits.
        /// </summary>
        [DataMember(Name = "receive_rate", IsRequired = false)]
        public List<Receive_rate> receive_rate;

        [DataMember(Name = "audio_fixed_band", IsRequired = false)]
        public string audio_fixed_band;

        [DataMember(Name = "audio_fixed_bitrate", IsRequired = false)]
        public string audio_fixed_bitrate;

        [DataMember(Name = "audio_opus_app", IsRequired = false)]
        public string audio_opus_app;

        [DataMember(Name = "poweraccel", IsRequired = false)]
        public string poweraccel;

        /// <summary>
        /// The DataMember Name fixes the key, so renaming the field is harmless, but editing the
        /// Name string breaks binding to payloads that use the spelling "parames".
        /// </summary>
        [DataMember(Name = "video_jitter_parames", IsRequired = false)]
        public Video_jitter_parames video_jitter_parames;

        [DataMember(Name = "audio_jitter_parames", IsRequired = false)]
        public Audio_jitter_parames audio_jitter_parames;

        [DataMember(Name = "vp9", IsRequired = false)]
        public string vp9;
        [DataMember(Name = "video_jitterTO", IsRequired = false)]
        public string video_jitterTO;
        [DataMember(Name = "video_mfcapture_priority", IsRequired = false)]
        public string video_mfcapture_priority;


        /// <summary>
        /// Root of the deepest branch: each entry's integer quality goes with a Video object whose
        /// Tx_video holds separate Camera settings for camera and screen_share.
        /// </summary>
        [DataMember(Name = "video_conference_quality", IsRequired = false)]
        public List<Video_conference_quality> video_conference_quality;

    }

    [DataContract(Name = "vp8param")]
    public class Vp8param : BaseMetaData
    {
        /// <summary>
        /// Integer members missing from the payload keep the default 0, so a zero min_bitrate or
        /// max_bitrate cannot be told apart from an absent key.
        /// </summary>
        [DataMember(Name = "min_bitrate", IsRequired = false)]
        public int min_bitrate;


        [DataMember(Name = "max_bitrate", IsRequired = false)]
        public int max_bitrate;


        [DataMember(Name = "vsizew", IsRequired = false)]
        public int vsizew;


        [DataMember(Name = "vsizeh", IsRequired = false)]
        public int vsizeh;


        [DataMember(Name = "frame_rate", IsRequired = false)]
        public int frame_rate;

        [DataMember(Name = "cpu", IsRequired = false)]
        public int cpu;
    }



    /// <summary>
    /// The contract name is capitalised unlike its siblings, but the JSON keys come from the
    /// DataMember names, so rows bind by panel_size, quality and the other lowercase keys.
    /// </summary>
    [DataContract(Name = "Receive_rate")]
    public class Receive_rate : BaseMetaData
    {
        [DataMember(Name = "panel_size", IsRequired = false)]
        public string panel_size;

        [DataMember(Name = "quality", IsRequired = false)]
        public string quality;

        [DataMember(Name = "max_bitrate", IsRequired = false)]
        public int max_bitrate;

        [DataMember(Name = "max_screen_number", IsRequired = false)]
        public int max_screen_number;

        [DataMember(Name = "client_type", IsRequired = false)]
        public string client_type;
    }

    /// <summary>
    /// Here quality is an integer, whereas Receive_rate.quality is a string, so values cannot be
    /// copied between the two without conversion.
    /// </summary>
    [DataContract(Name = "video_conference_quality")]
    public class Video_conference_quality : BaseMetaData
	{
		[DataMember(Name = "quality", IsRequired = false)]
		public int quality;
		
		[DataMember(Name = "video", IsRequired = false)]
		public Video video;
    }

    /// <summary>
    /// Wraps a single Tx_video object, which stays null when the Tx_video key is missing.
    /// </summary>
    [DataContract(Name = "video")]
    public class Video : BaseMetaData
    {
        [DataMember(Name = "Tx_video", IsRequired = false)]
        public Tx_video Tx_video;
    }

    /// <summary>
    /// Both members reuse the Camera contract, so camera and screen_share accept the same set of
    /// keys.
    /// </summary>
    [DataContract(Name = "Tx_video")]
    public class Tx_video : BaseMetaData
    {
        [DataMember(Name = "camera", IsRequired = false)]
        public Camera camera;

        [DataMember(Name = "screen_share", IsRequired = false)]
        public Camera screen_share;
    }

    /// <summary>
    /// resolution_denominator, bit_rate and frame_rate are lists that sit beside a single layers
    /// count; nothing in this class ties their lengths to layers.
    /// </summary>
    [DataContract(Name = "camera")]
    public class Camera : BaseMetaData
    {
        [DataMember(Name = "layers", IsRequired = false)]
        public int layers;

        [DataMember(Name = "resolution_base", IsRequired = false)]
        public string resolution_base;

        [DataMember(Name = "resolution_denominator", IsRequired = false)]
        public List<int> resolution_denominator;

        [DataMember(Name = "bit_rate", IsRequired = false)]
        public List<int> bit_rate;

        /// <summary>
        /// Uses List&lt;float&gt;, so fractional rates such as 7.5 are kept, unlike the integer
        /// Vp8param.frame_rate.
        /// </summary>
        [DataMember(Name = "frame_rate", IsRequired = false)]
        public List<float> frame_rate;

        [DataMember(Name = "vp8enc", IsRequired = false)]
        public Vp8enc vp8enc;
    }

    /// <summary>
    /// qmin, qmax and keyframe_interval are each lists of integers and are read together under a
    /// Camera's vp8enc key.
    /// </summary>
    [DataContract(Name = "vp8enc")]
    public class Vp8enc : BaseMetaData
    {
        [DataMember(Name = "qmin", IsRequired = false)]
        public List<int> qmin;

        [DataMember(Name = "qmax", IsRequired = false)]
        public List<int> qmax;


        [DataMember(Name = "keyframe_interval", IsRequired = false)]
        public List<int> keyframe_interval;
    }


    /// <summary>
    /// jitter_frames, min_time and max_time default to 0 when absent, and this class sets no
    /// ordering between min_time and max_time.
    /// </summary>
    [DataContract(Name = "video_jitter_parames")]
    public class Video_jitter_parames : BaseMetaData
	{
		[DataMember(Name = "jitter_frames", IsRequired = false)]
		public int jitter_frames;

		[DataMember(Name = "min_time", IsRequired = false)]
		public int min_time;

		[DataMember(Name = "max_time", IsRequired = false)]
		public int max_time;
    }

    /// <summary>
    /// Every member is an integer except silent_thresh, which is a float, so fractional thresholds
    /// below one are kept rather than truncated.
    /// </summary>
    [DataContract(Name = "audio_jitter_parames")]
    public class Audio_jitter_parames : BaseMetaData
    {
        [DataMember(Name = "all_delete_time", IsRequired = false)]
        public int all_delete_time;


        [DataMember(Name = "min_size", IsRequired = false)]
        public int min_size;


        [DataMember(Name = "survey_time", IsRequired = false)]
        public int survey_time;


        [DataMember(Name = "discard_times", IsRequired = false)]
        public int discard_times;


        [DataMember(Name = "max_discard_time", IsRequired = false)]
        public int max_discard_time;

        
        [DataMember(Name = "silent_thresh", IsRequired = false)]
        public float silent_thresh;

        
        [DataMember(Name = "partial_delete_thresh", IsRequired = false)]
        public int partial_delete_thresh;
    }

    /// <summary>
    /// Profile and Description are both required, so under a DataContract serializer a JSON object
    /// lacking either key fails to deserialize instead of yielding null fields.
    /// </summary>
    [DataContract]
    public class VideoRecordProfileMeta: BaseMetaData
    {
        [DataMember(Name = "profile", IsRequired = true)]
        public string Profile;

        [DataMember(Name = "description", IsRequired = true)]
        public string Description;

        public static VideoRecordProfileMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<VideoRecordProfileMeta>(jsonString);
        }

        public static List<VideoRecordProfileMeta> FromJSONToList(string jsonString)
        {
            // Null or empty text returns a fresh empty list without calling the parser;
            // whitespace-only text passes this test and goes on to BaseMetaData.FromJSON.
            if (String.IsNullOrEmpty(jsonString))
                return new List<VideoRecordProfileMeta>();
            return BaseMetaData.FromJSON<List<VideoRecordProfileMeta>>(jsonString);
        }

        
    }


    /// <summary>
    /// Has no access modifier, so the class is internal to this assembly; every member is optional,
    /// so the booleans read as false when their keys are missing.
    /// </summary>
    [DataContract]
    class AttachFileMeta : BaseMetaData
    {
        [DataMember(Name = "isConfidential", IsRequired = false)]
        public bool IsConfidential;


        [DataMember(Name = "shareEnabled", IsRequired = false)]
        public bool ShareEnabled;

        [DataMember(Name = "sourceMeeting", IsRequired = false)]
        public string SourceMeeting;


        [DataMember(Name = "sourceMeetingRoom", IsRequired = false)]
        public string SourceMeetingRoom;


        [DataMember(Name = "category", IsRequired = false)]
        public string Category;


        [DataMember(Name = "isPersonal", IsRequired = false)]
        public bool IsPersonal;

    }

    /// <summary>
    /// The only constructor takes all five values, and there is no parameterless one; DataContract
    /// serializers create objects without running constructors, so FromJSON can still build
    /// instances.
    /// </summary>
    [DataContract]
    public class GuestLoginRequestMeta : BaseMetaData
    {
        [DataMember(Name = "guestName", IsRequired = false)]
        public String GuestName;

        [DataMember(Name = "email", IsRequired = false)]
        public String Email;

        /// <summary>
        /// accessCode, oldDeviceId and deviceId are required, while guestName and email may be left
        /// out of an incoming payload.
        /// </summary>
        [DataMember(Name = "accessCode", IsRequired = true)]
        public String AccessCode;

        [DataMember(Name = "oldDeviceId", IsRequired = true)]
        public String OldDeviceId;

        [DataMember(Name = "deviceId", IsRequired = true)]
        public String DeviceId;

        /// <summary>
        /// Arguments are stored exactly as given with no null checks, so a null accessCode or
        /// deviceId reaches the serializer unchanged.
        /// </summary>
        public GuestLoginRequestMeta(string guestName, string email, string accessCode, string oldDeviceId, string deviceId)
        {
            GuestName = guestName;
            Email = email;
            AccessCode = accessCode;
            OldDeviceId = oldDeviceId;
            DeviceId = deviceId;
        }

        public static GuestLoginRequestMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<GuestLoginRequestMeta>(jsonString);
        }
    }

    /// <summary>
    /// sessionId, guestId and meetingId are the only required keys; the rest, including the nested
    /// meetingList and requiredSteps, stay null when absent, and IsMeetingRoom falls back to false.
    /// </summary>
    [DataContract]
    public class GuestLoginResultMeta : BaseMetaData
    {
        [DataMember(Name = "sessionId", IsRequired = true)]
        public string SessionId;

        [DataMember(Name = "guestId", IsRequired = true)]
        public string GuestId;

        [DataMember(Name = "meetingId", IsRequired = true)]
        public string MeetingId;

        [DataMember(Name = "roomId", IsRequired = false)]
        public string RoomId;

        [DataMember(Name = "meetingServerName", IsRequired = false)]
        public string MeetingServerName;

        [DataMember(Name = "meetingServerPort", IsRequired = false)]
        public string MeetingServerPort;

        [DataMember(Name = "encryptionKey", IsRequired = false)]
        public string EncryptionKey;

        [DataMember(Name = "meetingList", IsRequired = false)]
        public List<MeetingMeta> MeetingList;

        [DataMember(Name = "isMeetingRoom", IsRequired = false)]
        public bool IsMeetingRoom;

        [DataMember(Name = "token", IsRequired = false)]
        public string Token;

        [DataMember(Name = "requiredSteps", IsRequired = false)]
        public GuestLoginRequiredStepsMeta RequiredSteps;

        public static GuestLoginResultMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<GuestLoginResultMeta>(jsonString);
        }
    }

    /// <summary>
    /// All five keys are required, so a reply lacking any one of them makes deserialization fail
    /// rather than return a partly filled object. Port is a string here and must be parsed before
    /// any numeric use.
    /// </summary>
    [DataContract]
    public class MeetingControllerMeta : BaseMetaData
    {
        [DataMember(Name = "mcHost", IsRequired = true)]
        public String Host;

        [DataMember(Name = "mcPort", IsRequired = true)]
        public String Port;

        [DataMember(Name = "meetingId", IsRequired = true)]
        public String MeetingId;

        [DataMember(Name = "encryptionKey", IsRequired = true)]
        public String EncryptionKey;

        [DataMember(Name = "proxyUrl", IsRequired = true)]
        public String ProxyUrl;


        public static MeetingControllerMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<MeetingControllerMeta>(jsonString);
        }
    }


    [DataContract]
    public class NotePageDetailPatchResultMeta : BaseMetaData
    {
        [DataMember(Name = "merged", IsRequired = true)]
        public String Merged;

        public static NotePageDetailPatchResultMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<NotePageDetailPatchResultMeta>(jsonString);
        }
    }


    /// <summary>
    /// Defines no FromJSON of its own; both before and after are required string members.
    /// </summary>
    [DataContract]
    public class NotePageDetailPatchMeta : BaseMetaData
    {
        [DataMember(Name = "before", IsRequired = true)]
        public String Before;

        [DataMember(Name = "after", IsRequired = true)]
        public string After;
    }


    /// <summary>
    /// Carries two MeetingMeta snapshots under the before and after keys, and, like
    /// NotePageDetailPatchMeta, has no parser of its own.
    /// </summary>
    [DataContract]
    public class MeetingPatchMeta : BaseMetaData
    {
        [DataMember(Name = "before", IsRequired = true)]
        public MeetingMeta Before;

        [DataMember(Name = "after", IsRequired = true)]
        public MeetingMeta After;
    }


    [DataContract]
    public class ImageMeta : BaseMetaData
    {
        [DataMember(Name = "imageId", IsRequired = true)]
        public String ImageId;


        public static ImageMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<ImageMeta>(jsonString);
        }
    }


    /// <summary>
    /// All four members are required, so a status reply missing generatedPageNum or totalPageNum
    /// fails to parse; a caller that derives progress from them, for example 3 of 10 pages giving
    /// 30 percent, must handle a totalPageNum of 0 itself.
    /// </summary>
    [DataContract]
    public class NoteExportStatusMeta : BaseMetaData
    {
        [DataMember(Name = "status", IsRequired = true)]
        public String Status;

        [DataMember(Name = "generatedPageNum", IsRequired = true)]
        public int GeneratedPageNum;

        [DataMember(Name = "totalPageNum", IsRequired = true)]
        public int TotalPageNum;

        [DataMember(Name = "downloadUrl", IsRequired = true)]
        public String DownloadUrl;

        public NoteExportStatusMeta()
        {
            
        }

        public static NoteExportStatusMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<NoteExportStatusMeta>(jsonString);
        }
    }

    [DataContract]
    public class NotePageMeta : BaseMetaData
    {
        [DataMember(Name = "pageGuid", IsRequired = true)]
        public String PageGuid;


        public static NotePageMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<NotePageMeta>(jsonString);
        }
    }

    /// <summary>
    /// Every member is optional. IsPersonal and FileSize fall back to false and 0 when missing,
    /// while the nullable dates and pageCount stay null, which lets callers tell an absent page
    /// count from a real zero.
    /// </summary>
    [DataContract]
    public class NoteMeta : BaseMetaData
    {
        [DataMember(Name = "noteId", IsRequired = false)]
        public string NoteId;

        [DataMember(Name = "fileId", IsRequired = false)]
        public string FileId;

        [DataMember(Name = "name", IsRequired = false)]
        public string Name;

        [DataMember(Name = "ownerId", IsRequired = false)]
        public string OwnerId;

        [DataMember(Name = "createDate", IsRequired = false)]
        public DateTime? CreateDate;

        [DataMember(Name = "modifyDate", IsRequired = false)]
        public DateTime? ModifyDate;

        [DataMember(Name = "isPersonal", IsRequired = false)]
        public Boolean IsPersonal;

        [DataMember(Name = "fileSize", IsRequired = false)]
        public Int64 FileSize;

        //Owner info is usually sent together with NoteMeta
        [DataMember(Name = "ownerFirstName", IsRequired = false)]
        public String OwnerFirstName;

        [DataMember(Name = "ownerLastName", IsRequired = false)]
        public String OwnerLastName;

        [DataMember(Name = "pageCount", IsRequired = false)]
        public int? pageCount;


        /// <summary>
        /// Null is already the default for DateTime? fields, and DataContract deserialization skips
        /// constructors, so these assignments matter only for instances created in code.
        /// </summary>
        public NoteMeta()
        {
            CreateDate = null;
            ModifyDate = null;
        }


        public static NoteMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<NoteMeta>(jsonString);
        }
        /// <summary>
        /// Same empty-input rule as the other list parsers: null or empty text returns a new empty
        /// list, and any other text goes to BaseMetaData.FromJSON.
        /// </summary>
        public static List<NoteMeta> FromJSONToList(string jsonString)
        {
            if (String.IsNullOrEmpty(jsonString))
                return new List<NoteMeta>();
            return BaseMetaData.FromJSON<List<NoteMeta>>(jsonString);
        }
    }

    [DataContract]
    public class RequestNoteExportResponse : BaseMetaData
    {
        /// <summary>
        /// The DataMember sets no IsRequired, so exportId is optional, and ExportId stays null when
        /// the reply omits it.
        /// </summary>
        [DataMember(Name = "exportId")]
        public String ExportId;

        public RequestNoteExportResponse()
        {
            
        }

        public static RequestNoteExportResponse FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<RequestNoteExportResponse>(jsonString);
        }
    }

    [DataContract]
    public class VidyoLocationMeta : BaseMetaData
    {
        /// <summary>
        /// Every key of this contract is required when it is parsed.
        /// </summary>
        [DataMember(Name = "locationName", IsRequired = true)]
        public string LocationName;

        [DataMember(Name = "locationId", IsRequired = true)]
        public string LocationId;

        [DataMember(Name = "proxyId", IsRequired = true)]
        public string ProxyId;

        [DataMember(Name = "proxyAddress", IsRequired = true)]
        public string ProxyAddress;

        public static VidyoLocationMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<VidyoLocationMeta>(jsonString);
        }

        public static List<VidyoLocationMeta> FromJSONToList(string jsonString)
        {
            if (String.IsNullOrEmpty(jsonString))
                return new List<VidyoLocationMeta>();
            return BaseMetaData.FromJSON<List<VidyoLocationMeta>>(jsonString);
        }

        /// <summary>
        /// Takes locationId before locationName, the reverse of the field declaration order, so
        /// positional calls must follow the parameter list.
        /// </summary>
        public VidyoLocationMeta(string locationId, string locationName, string proxyId, string proxyAddress)
        {
            LocationId = locationId;
            LocationName = locationName;
            ProxyId = proxyId;
            ProxyAddress = proxyAddress;
        }
    }

    [DataContract]
    public class VidyoProfileMeta : BaseMetaData
    {
        /// <summary>
        /// Has the same two required keys as VideoRecordProfileMeta, and adds a constructor and a
        /// copy method.
        /// </summary>
        [DataMember(Name = "profile", IsRequired = true)]
        public string Profile;

        [DataMember(Name = "description", IsRequired = true)]
        public string Description;

        public static VidyoProfileMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<VidyoProfileMeta>(jsonString);
        }

        public static List<VidyoProfileMeta> FromJSONToList(string jsonString)
        {
            if (String.IsNullOrEmpty(jsonString))
                return new List<VidyoProfileMeta>();
            return BaseMetaData.FromJSON<List<VidyoProfileMeta>>(jsonString);
        }

        public VidyoProfileMeta(string profile, string description)
        {
            Profile = profile;
            Description = description;
        }

        /// <summary>
        /// Returns a new VidyoProfileMeta built from the current Profile and Description; both
        /// objects refer to the same immutable strings.
        /// </summary>
        public VidyoProfileMeta ToVidyoProfile(int index)
        {
            return new VidyoProfileMeta(Profile, Description);
        }
    }

    /// <summary>
    /// No member sets IsRequired, so each key is optional. A missing deleted key reads as false,
    /// which looks the same as an explicit false, and a missing causes key leaves Causes null.
    /// </summary>
    [DataContract]
    public class DeleteFileResultMeta : BaseMetaData
    {
        [DataMember(Name ="fileId")]
        public string FileId;

        [DataMember(Name = "deleted")]
        public bool Deleted;

        [DataMember(Name = "causes")]
        public List<string> Causes;
    }

    [DataContract]
    public class DeleteFileResultListMeta : BaseMetaData
    {
        /// <summary>
        /// Holds the per-file outcomes under the results key, with one DeleteFileResultMeta for
        /// each element of the array.
        /// </summary>
        [DataMember(Name ="results")]
        public List<DeleteFileResultMeta> Results;
        public static DeleteFileResultListMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<DeleteFileResultListMeta>(jsonString);
        }
    }

    [DataContract]
    public class FileListMeta : BaseMetaData
    {
        /// <summary>
        /// The fileIds key is required, and the constructor below ensures Files is never left null.
        /// </summary>
        [DataMember(Name = "fileIds", IsRequired = true)]
        public List<string> Files;
        public FileListMeta(List<string> files)
        {
            // Starts from an empty list, so a null argument still serializes as an empty array
            // rather than null.
            Files = new List<string>();
            if (files != null)
            {
                // Stores the caller's list by reference without copying it, so later changes to
                // that list appear when this object is serialized.
                Files = files;
            }
        }
    }

    [DataContract]
    public class UserQuotaReponseMeta : BaseMetaData
    {
        /// <summary>
        /// The device counts are int, while the disk-space values below are Int64, so they can
        /// exceed the int limit of about 2.1 billion.
        /// </summary>
        [DataMember(Name ="registeredDevices")]
        public int RegisteredDevices;

        [DataMember(Name ="userMaxDevices")]
        public int UserMaxDevices;

        [DataMember(Name ="usedDiskSpace")]
        public Int64 UsedDiskSpace;

        [DataMember(Name ="userMaxDiskSpace")]
        public Int64 UserMaxDiskSpace;

        public static UserQuotaReponseMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<UserQuotaReponseMeta>(jsonString);
        }
    }

    [DataContract]
    public class AgendaMeta : BaseMetaData
    {
        /// <summary>
        /// Eight keys are required and only fileName and uploadRequest are optional, so an agenda
        /// item without fileId or presenterId fails to deserialize.
        /// </summary>
        [DataMember(Name = "agendaId", IsRequired = true)]
        public String AgendaID;

        [DataMember(Name = "title", IsRequired = true)]
        public String Title;

        [DataMember(Name = "description", IsRequired = true)]
        public String Description;

        [DataMember(Name = "duration", IsRequired = true)]
        public int Duration;

        [DataMember(Name = "presenterId", IsRequired = true)]
        public String PresenterID;

        [DataMember(Name = "presenterFirstName", IsRequired = true)]
        public String PresenterFirstName;

        [DataMember(Name = "presenterLastName", IsRequired = true)]
        public String PresenterLastName;

        [DataMember(Name = "fileId", IsRequired = true)]
        public String FileID;

        [DataMember(Name = "fileName", IsRequired = false)]
        public String FileName;

        [DataMember(Name = "uploadRequest", IsRequired = false)]
        public Boolean UploadRequest;

    }

    /// <summary>
    /// Holds extension methods, which is why the class is static.
    /// </summary>
    public static class ExtendedBaseMetaData
    {
        /// <summary>
        /// Produces a JSON array string from any list; for example, a List&lt;string&gt; holding
        /// "a" and "b" yields ["a","b"]. Calling it on a null list throws a NullReferenceException
        /// at GetType, before any serializer is created.
        /// </summary>
        public static String ToJSON<T>(this List<T> objList)
        {
            // Uses the list's runtime type, so a List<NoteMeta> writes each element with the keys
            // named by NoteMeta's DataMember attributes, such as noteId and fileId.
            var serializerObj = new System.Runtime.Serialization.Json.DataContractJsonSerializer(objList.GetType());
            using (var memStream = new System.IO.MemoryStream())
            {
                serializerObj.WriteObject(memStream, objList);
                // WriteObject leaves the position at the end of the written data; without this
                // rewind ReadToEnd would return an empty string.
                memStream.Position = 0;
                // The reader decodes as UTF-8, the encoding the JSON serializer writes. Disposing
                // the reader also closes memStream, and the outer using then disposes it again,
                // which MemoryStream tolerates.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(memStream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }

}
