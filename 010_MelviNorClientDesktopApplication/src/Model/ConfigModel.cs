/*
 * Keeps the desktop client's typed copy of server-side settings. It asks IAPIService for several
 * named categories of key/value pairs and for the list of supported file types, then turns each
 * string value into a property. GetServerConfigurations starts seven fetch methods at once. Each
 * one either hands its list to an Update… method or parses it inline, and skips all of its work
 * when the response reports HasError. Parsing goes through the AtoI/AtoL/AtoD/AtoB helpers, which
 * swallow any parse exception and return a caller-given fallback. Enum-like settings are matched
 * by stripping spaces and comparing lowercase or uppercase text against enum member names. The
 * file-type fetch also builds file-dialog filter strings from the extension list.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;

    using log4net;

    using MelviNor.Client.Desktop.Application.Helper;
    using MelviNor.Client.Desktop.Application.Model.Data;
    using MelviNor.Client.RestApiClient;
    using MelviNor.Client.RestApiClient.MetaData;
    using MelviNor.Client.UIFramework;

    /// <summary>
    /// An instance holds no server values until the Get… methods have run. Until then, every
    /// property not set in the constructor sits at its type default: false, 0, null or the first
    /// enum member. Only MeetingDataStorageRule, IsVideoConferenceSupported and
    /// IsTenantUserDirectoryEnabled raise OnPropertyChanged. The other properties are plain values
    /// that callers read after a fetch has completed.
    /// </summary>
    public class ConfigModel : ModelBase
    {
        public const int WAIT_FROM_EDIT_DONE_TIME_TO_SYNC = 15;

        // Categories
        private const string CATEGORY_PUBLIC = "CTG_PUBLIC";
        /// <summary>
        /// Each category string selects which list the server returns for one
        /// GetServerConfigurations call. Each Update… method searches only the list it was given. A
        /// key therefore has to be looked up in the method that fetches the category carrying it,
        /// or it is silently never found.
        /// </summary>
        private const string CATEGORY_DEFAULT = "CTG_DEFAULT";

        // Configuration Categories
        private const string CTG_CONFERENCE_CONFIG = "CTG_CONFERENCE_CONFIG";
        private const string CATEGORY_TOC = "CTG_TOC";
        private const string CATEGORY_MEETING = "CTG_MEETING";

        // Keys - Public
        private const string LANGUAGES = "LANGUAGES";

        /// <summary>
        /// UpdateDefaultConfig removes spaces and lowercases the server value before comparing it
        /// with these three strings. They must stay lowercase and free of spaces, or no server
        /// value can ever match them. For example, "System Of Record" becomes "systemofrecord" and
        /// selects SystemOfRecord.
        /// </summary>
        private const string MEETING_DATA_STORAGE_RULE = "MEETING_DATA_STORAGE_RULE";
        private const string MEETING_DATA_STORAGE_RULE_MANUAL = "manual";
        private const string MEETING_DATA_STORAGE_RULE_RECORD = "systemofrecord";
        private const string MEETING_DATA_STORAGE_RULE_CLEAN = "cleansystem";

        private const string FILE_MAX_PAGES = "FILE_MAX_PAGES";
        private const string TENANT_LOGO_LARGE = "TENANT_LOGO_LARGE";
        private const string RESOURCE_QUOTA_MEETING_MAX_CONCURRENT_CONNECTION = "RESOURCE_QUOTA_MEETING_MAX_CONCURRENT_CONNECTION";
        private const string RESOURCE_QUOTA_CHECK_MEETING_PARTICIPANTS_STRICTLY = "RESOURCE_QUOTA_CHECK_MEETING_PARTICIPANTS_STRICTLY";
        private const string USER_PROFILE_EDITABLE = "USER_PROFILE_EDITABLE";
        private const string DEFAULT_MEETING_TYPE = "DEFAULT_MEETING_TYPE";
        private const string ENABLE_FILE_SHARE_CONTROL = "ENABLE_FILE_SHARE_CONTROL";
        private const string ENABLE_UPLOAD_REFERENCE_FILE = "ENABLE_UPLOAD_REFERENCE_FILE";
        private const string NOT_ALLOWED_REFERENCE = "NOT_ALLOWED_REFERENCE";

        private const string ENABLE_SEARCH_USERNAME = "ENABLE_SEARCH_USERNAME";
        private const string DEFAULT_PARTICIPANT_LIST_DISPLAY = "DEFAULT_PARTICIPANT_LIST_DISPLAY";
        private const string PARTICIPANTS_LIST_DISPLAY_CONTROL = "PARTICIPANTS_LIST_DISPLAY_CONTROL";
        private const string CHAT_ENABLE = "CHAT_ENABLE";

        private const string USE_USER_DIRECTORY = "USE_USER_DIRECTORY";

        private const string ENABLE_SYSTEM_DOCUMENT = "ENABLE_SYSTEM_DOCUMENT";

        private const string ENABLE_SYSTEM_DOCUMENT_UPLOAD = "ENABLE_SYSTEM_DOCUMENT_UPLOAD";

        private const string MAX_FOOTNOTE_PER_FILE_PER_MEETING = "MAX_FOOTNOTE_PER_FILE_PER_MEETING";
        private const string ALLOW_FOOTNOTE_FORMATTING = "ALLOW_FOOTNOTE_FORMATTING";
        private const string LIMITED_USER_CAN_EDIT_MEETING = "LIMITED_USER_CAN_EDIT_MEETING";

        private const string CHAT_EXPORT_ENABLE = "CHAT_EXPORT_ENABLE";

        // Keys - Conference
        private const string VIDEO_CONFERENCE_CONTROL_MODE_ENABLE = "VIDEO_CONFERENCE_CONTROL_MODE_ENABLE";
        private const string MULTIMEDIA_CONFERENCE_TYPE = "MULTIMEDIA_CONFERENCE_TYPE";
        private const string VIDYO_ENABLED = "VIDYO_ENABLED";
        private const string VIDYO_HOST = "VIDYO_HOST";
        private const string VIDYO_SSL = "VIDYO_SSL";
        private const string ENABLE_VIDYO_GATEWAY = "ENABLE_VIDYO_GATEWAY";
        private const string VIDYO_DEFAULT_LOCATION = "VIDYO_DEFAULT_LOCATION";
        private const string VIDYO_MAX_RECEIVE = "VIDYO_MAX_RECEIVE";
        private const string VIDYO_MAX_TRANSMIT = "VIDYO_MAX_TRANSMIT";
        /// <summary>
        /// The lookup uses the string value, not the constant's name. The server key for
        /// VIDEO_MAX_RECEIVE is "MAX_RECEIVE", and the same holds for VIDEO_MAX_TRANSMIT and
        /// "MAX_TRANSMIT".
        /// </summary>
        private const string VIDEO_MAX_RECEIVE = "MAX_RECEIVE";
        private const string VIDEO_MAX_TRANSMIT = "MAX_TRANSMIT";
        private const string ENABLE_APP_SHARING = "ENABLE_APP_SHARING";

        private const string ENABLE_SCREENSHARE_WITH_VIDEO = "ENABLE_SCREENSHARE_WITH_VIDEO";
        private const string ENABLE_SELECT_FAVORITE_USER = "ENABLE_SELECT_FAVORITE_USER";
        private const string ENABLE_LINK = "ENABLE_LINK";
        private const string ENABLE_PHOTOSHOOT_AT_REMOTE_SIDE = "ENABLE_PHOTOSHOOT_AT_REMOTE_SIDE";
        private const string ENABLE_VIDEO_AUTO_SWITCHING = "ENABLE_VIDEO_AUTO_SWITCHING";

        private const string UPLOAD_FILESIZE_LIMIT = "UPLOAD_FILESIZE_LIMIT";
        private const string MAX_GUEST_USER_PER_MEETING = "MAX_GUEST_USER_PER_MEETING";
        private const string MEETING_MAXDURATION = "MEETING_MAXDURATION";
        private const string FREEMODE_CONTROL_ENABLE = "FREEMODE_CONTROL_ENABLE";
        private const string PROTOCOL_VERSION = "PROTOCOL_VERSION";
        private const string AUTHORIZATION_DELEGATE_SERVICES = "AUTHORIZATION_DELEGATE_SERVICES";

        // CTG_TOC
        private const string ENABLE_CLIENT_LOG = "ENABLE_CLIENT_LOG";
        /// <summary>
        /// This key is grouped under CTG_TOC here, but GetMultimediaConferenceServerConfigurations
        /// searches for it in the CTG_CONFERENCE_CONFIG response. It is not looked up in
        /// UpdateClientConfig.
        /// </summary>
        private const string MAX_VIDEO_COUNT_PER_USER = "MAX_VIDEO_COUNT_PER_USER";
        private const string ENABLE_SYSTEM_MESSAGE = "ENABLE_SYSTEM_MESSAGE";
        private const string ENABLE_PARTICIPANTS_CSV = "ENABLE_PARTICIPANTS_CSV";
        private const string ENABLE_MEETING_ROOM = "ENABLE_MEETING_ROOM";
        private const string ENABLE_USERGUIDE_BUTTON = "ENABLE_USERGUIDE_BUTTON";
        private const string ENABLE_NOTE_EDIT_AT_LIBRARY = "ENABLE_NOTE_EDIT_AT_LIBRARY";
        private const string ENABLE_MEETING_OBSOLETE = "ENABLE_MEETING_OBSOLETE";
        private const string ENABLE_EXTERNAL_VIEWER = "ENABLE_EXTERNAL_VIEWER";
        private const string ENABLE_ISSUE_GUESTLINK = "ENABLE_ISSUE_GUESTLINK";
        private const string ENABLE_SELF_MANAGEMENT_PORTAL = "ENABLE_SELF_MANAGEMENT_PORTAL";
        private const string CREATE_PERSONAL_CHAT_AT_ONCE = "CREATE_PERSONAL_CHAT_AT_ONCE";
        private const string MIC_CAMERA_ALWAYS_ON_AT_DESIGNATE_MODE = "MIC_CAMERA_ALWAYS_ON_AT_DESIGNATE_MODE";
        private const string STREAMING_FORMAT_FOR_WINDOWS = "STREAMING_FORMAT_FOR_WINDOWS";
        private const string BULK_MEETING_SCHEDULE = "BULK_MEETING_SCHEDULE";
        private const string ENABLE_ADMIN_CONSOLE_LINK = "ENABLE_ADMIN_CONSOLE_LINK";
        private const string FILE_PROPERTY_SETTING = "FILE_PROPERTY_SETTING";
        private const string FILE_CHAPTER = "FILE_CHAPTER";
        private const string ENABLE_SPLIT_VIEW = "ENABLE_SPLIT_VIEW";
        private const string MC_CONNECTION_TYPE_WIN = "MC_CONNECTION_TYPE_WIN";
        private const string ENABLE_WEBCAPTURE = "ENABLE_WEBCAPTURE";
        private const string ENABLE_ICALENDAR_SETTING = "ENABLE_ICALENDAR_SETTING";
        private const string AUTO_CRASH_LOG_SEND = "AUTO_CRASH_LOG_SEND";
        private const string AUTO_SPLITTING_FILECHAPTER = "AUTO_SPLITTING_FILECHAPTER";
        private const string ENABLE_SURVEYGROUP_ANSWER_CONFIRM = "ENABLE_SURVEYGROUP_ANSWER_CONFIRM";
        private const string ENABLE_UPLOAD_CONVERTEDFILE = "ENABLE_UPLOAD_CONVERTEDFILE";

        private const string PROFILE_PAGE_FOR_WIN = "PROFILE_PAGE_FOR_WIN";

        // CTG_MEETING
        private const string DEFAULT_CHAT_CONTROL = "DEFAULT_CHAT_CONTROL";

        private const string DEFAULT_VIDEO_SCREEN_SIZE = "DEFAULT_VIDEO_SCREEN_SIZE";
        private const string DEFAULT_CONFERENCE_JOIN_CONTROL = "DEFAULT_CONFERENCE_JOIN_CONTROL";
        private const string ENABLE_MEETING_SCREEN_CONTROL = "ENABLE_MEETING_SCREEN_CONTROL";
        private const string ALLOW_CONFERENCE_FORCE_JOIN = "ALLOW_CONFERENCE_FORCE_JOIN";
        private const string ENABLE_MEETING_SCREEN_CONTROL_IN_MEETING = "ENABLE_MEETING_SCREEN_CONTROL_IN_MEETING";
        private const string ALLOW_TO_HAVE_LIMIT_USER_ONLY_MEETING = "ALLOW_TO_HAVE_LIMIT_USER_ONLY_MEETING";
        private const string ENABLE_TAG = "ENABLE_TAG";
        private const string MAX_CLIENT_PER_USER = "MAX_CLIENT_PER_USER";
        private const string ENABLE_DESKTOP_CAPTURE_AT_REMOTE_SIDE = "ENABLE_DESKTOP_CAPTURE_AT_REMOTE_SIDE";
        private const string ENABLE_SURVEY = "ENABLE_SURVEY";
        private const string ENABLE_LIBRARY_FOR_GUEST = "ENABLE_LIBRARY_FOR_GUEST";
        private const string GUEST_INVITATION_WITHOUT_EMAIL = "GUEST_INVITATION_WITHOUT_EMAIL";
        private const string ENABLE_SURVEY_GROUP = "ENABLE_SURVEY_GROUP";
        private const string ALLOW_JOIN_MEETING_BY_KEY = "ALLOW_JOIN_MEETING_BY_KEY";
        private const string MAX_NUMBER_OF_KEYGUEST = "MAX_NUMBER_OF_KEYGUEST";
        private const string DEFAULT_CLIENT_TYPE_FOR_MEETINGKEY = "DEFAULT_CLIENT_TYPE_FOR_MEETINGKEY";
        private const string ENABLE_BOOKMARK = "ENABLE_BOOKMARK";
        private const string MAX_GUEST_SELFBOOKING_CAPACITY = "MAX_GUEST_SELFBOOKING_CAPACITY";

        #region default value

        /// <summary>
        /// Some values below are passed as the fallback to AtoI, AtoB, AtoL or AtoD. Those apply
        /// only when a key is present but its text fails to parse. When the key is missing, the
        /// property keeps its constructor value or type default. The exceptions are the places that
        /// assign a constant directly, such as web capture.
        /// </summary>
        private const long DEFAULT_UPLOAD_FILESIZE_LIMIT = 104857600;
        private const int DEFAULT_MAX_GUEST_USER_PER_MEETING = 0;
        private const int DEFAULT_FILE_MAX_PAGES = 300;
        /// <summary>
        /// TenantLogo starts with this resource path and keeps it unless TENANT_LOGO_LARGE arrives
        /// with text that is not blank.
        /// </summary>
        private const string DEFAULT_LOGO_PATH = "/MelviNor;component/Resources/MelviNorLogo.png";
        private const int DEFAULT_VIDYO_MAX_RECEIVE = 2000;
        private const int DEFAULT_VIDYO_MAX_TRANSMIT = 1000;
        private const int DEFAULT_VIDEO_MAX_RECEIVE = 500;
        private const int DEFAULT_VIDEO_MAX_TRANSMIT = 500;
        private const int DEFAULT_MEETING_MAXDURATION = 600;
        /// <summary>
        /// Used only when PROTOCOL_VERSION is present but unparseable. With the key absent,
        /// ProtocolVersion stays 0.
        /// </summary>
        private const double DEFAULT_PROTOCOL_VERSION = 11;
        private const bool DEFAULT_VIDEO_CONFERENCE_CONTROL_MODE_ENABLE = false;
        private const bool DEFAULT_ENABLE_FILE_SHARE_CONTROL = false;
        private const bool DEFAULT_ENABLE_UPLOAD_REFERENCE_FILE = false;

        // TOC
        private const int DEFAULT_MAX_VIDEO_COUNT_PER_USER = 4;
        private const bool DEFAULT_ENABLE_SYSTEM_MESSAGE = false;
        private const bool DEFAULT_ENABLE_SEARCH_USERNAME = false;
        private const bool DEFAULT_ENABLE_PARTICIPANTS_CSV = false;
        private const bool DEFAULT_ENABLE_MEETING_ROOM = false;
        private const bool DEFAULT_PARTICIPANTS_LIST_DISPLAY_CONTROL = false;
        private const bool DEFAULT_PARTICIPANT_LIST_DISPLAY_VALUE = true;
        private const bool DEFAULT_ENABLE_USERGUIDE_BUTTON = false;
        private const bool DEFAULT_CHAT_ENABLE = false;
        private const bool DEFAULT_ENABLE_SCREENSHARE_WITH_VIDEO = false;
        private const bool DEFAULT_ENABLE_NOTE_EDIT_AT_LIBRARY = false;
        private const bool DEFAULT_ENABLE_MEETING_OBSOLETE = false;
        private const bool DEFAULT_ENABLE_EXTERNAL_VIEWER = false;
        private const bool DEFAULT_ENABLE_ISSUE_GUESTLINK = false;

        // TOC MEETING
        private const bool DEFAULT_ENABLE_MEETING_SCREEN_CONTROL = false;
        private const bool DEFAULT_ALLOW_FORCE_JOIN_CONFERENCE = false;
        private const bool DEFAULT_ENABLE_MEETING_SCREEN_CONTROL_IN_MEETING = false;
        private const bool DEFAULT_ENABLE_TENANT_USER_DIRECTORY = false;
        /// <summary>
        /// As an example of the fallback rule, suppose ALLOW_TO_HAVE_LIMIT_USER_ONLY_MEETING is
        /// missing: the property stays false even though this constant is true. If the key arrives
        /// as "yes", bool.Parse throws, so the property becomes true from this constant.
        /// </summary>
        private const bool DEFAULT_ALLOW_TO_HAVE_LIMIT_USER_ONLY_MEETING = true;
        private const bool DEFAULT_ENABLE_SELF_MANAGEMENT_PORTAL = false;

        private const bool DEFAULT_ENABLE_SYSTEM_DOCUMENT = false;
        private const bool DEFAULT_ENABLE_SELECT_FAVORITE_USER = false;
        private const bool DEFAULT_ENABLE_LINK = false;

        private const bool DEFAULT_ALLOW_FOOTNOTE_FORMATTING = false;

        private const bool DEFAULT_ENABLE_PHOTOSHOOT_AT_REMOTE_SIDE = false;
        private const bool DEFAULT_ENABLE_TAG = false;
        private const int DEFAULT_MAX_CLIENT_PER_USER = 1;
        private const bool DEFAULT_ENABLE_DESKTOP_CAPTURE_AT_REMOTE_SIDE = false;

        // TOC_CLIENT
        private const bool DEFAULT_CREATE_PERSONAL_CHAT_AT_ONCE = false;
        private const bool DEFAULT_ENABLE_SURVEY = false;
        private const bool DEFAULT_ENABLE_VIDEO_AUTO_SWITCHING = false;

        private const bool DEFAULT_LIMITED_USER_CAN_EDIT_MEETING = true;

        private const bool DEFAULT_MIC_CAMERA_ALWAYS_ON_AT_DESIGNATE_MODE = false;

        private const bool DEFAULT_ENABLE_LIBRARY_FOR_GUEST = false;

        private const bool DEFAULT_CHAT_EXPORT_ENABLE = false;

        private const int DEFAULT_GUEST_INVITATION_WITHOUT_EMAIL = 0;

        private const bool DEFAULT_ENABLE_SURVEY_GROUP = false;

        private const bool DEFAULT_ALLOW_JOIN_MEETING_BY_KEY = false;

        private const int DEFAULT_MAX_NUMBER_OF_KEYGUEST = 1;

        private const bool DEFAULT_ENABLE_BOOKMARK = false;

        private const bool DEFAULT_BULK_MEETING_SCHEDULE = false;
        private const int DEFAULT_MAX_GUEST_SELFBOOKING_CAPACITY = 0;

        private const bool DEFAULT_ENABLE_ADMIN_CONSOLE_LINK = false;

        private const bool DEFAULT_FILE_PROPERTY_SETTING = false;

        private const bool DEFAULT_FILE_CHAPTER = false;

        private const bool DEFAULT_ENABLE_SPLIT_VIEW = false;

        /// <summary>
        /// UpdateClientConfig uses this both as the parse fallback and as the value when
        /// ENABLE_WEBCAPTURE is absent. So IsEnableWebCapture is true unless the server explicitly
        /// sends a false value.
        /// </summary>
        private const bool DEFAULT_ENABLE_WEBCAPTURE = true;

        private const bool DEFAULT_ENABLE_ICALENDAR_SETTING = false;

        private const bool DEFAULT_AUTO_SPLITTING_FILECHAPTER = false;

        private const bool DEFAULT_ENABLE_SURVEYGROUP_ANSWER_CONFIRM = false;

        private const bool DEFAULT_ENABLE_UPLOAD_CONVERTEDFILE = false;
        #endregion

        /// <summary>
        /// Every server read in this class goes through this service. Each call returns a response
        /// whose HasError flag decides whether its Result is used at all.
        /// </summary>
        private readonly IAPIService apiService;

        /// <summary>
        /// The same collection instance is kept for the model's lifetime. UpdatePublicConfig clears
        /// and refills it in place, so anything bound to it sees collection-change events instead
        /// of a new object.
        /// </summary>
        public ObservableCollection<CultureInfo> AvailableLanguages { get; private set; }

        /// <summary>
        /// Replaced by a new list on every public-category fetch that succeeds. Callers holding the
        /// old list reference do not see the new entries.
        /// </summary>
        public List<string> AuthorizationDelegateServices { get; private set; }

        public MeetingType DefaultMeetingType { get; private set; }

        internal ConferenceType MeetingConferenceType;

        /// <summary>
        /// Null until GetMultimediaConferenceServerConfigurations starts. That method assigns an
        /// empty list before awaiting, so a failed fetch leaves this empty rather than null.
        /// </summary>
        internal List<ConferenceType> MultimediaConferenceTypes;

        /// <summary>
        /// The setter raises notifications for both this property and IsLibraryFeatureSupported,
        /// because the latter is computed from this value. It raises them on every assignment, even
        /// when the value does not change.
        /// </summary>
        public MeetingDataStorageRules MeetingDataStorageRule
        {
            get
            {
                return this.meetingDataStorageRule;
            }

            private set
            {
                this.meetingDataStorageRule = value;
                this.OnPropertyChanged("MeetingDataStorageRule");
                this.OnPropertyChanged("IsLibraryFeatureSupported");
            }
        }

        public int FileMaxPages { get; private set; }

        public bool UserProfileEditable { get; private set; }

        /// <summary>
        /// Returns true for SystemOfRecord and Manual and false for CleanSystem. It has no backing
        /// field, so it is recomputed on each read.
        /// </summary>
        public bool IsLibraryFeatureSupported
        {
            get
            {
                switch (this.MeetingDataStorageRule)
                {
                    case MeetingDataStorageRules.SystemOfRecord:
                    case MeetingDataStorageRules.Manual:
                        return true;
                    case MeetingDataStorageRules.CleanSystem:
                        return false;
                    default:
                        // Reached only if the enum holds a value outside its three named members.
                        // The value is logged as fatal and the library feature is still reported
                        // as supported.
                        logger.FatalFormat("Unknown MeetingDataStorageRule: {0}", this.MeetingDataStorageRule.ToString());
                        return true;
                }
            }
        }

        public string TenantLogo { get; private set; }

        /// <summary>
        /// The constructor sets -1, and AtoI also returns -1 for an unparseable value. So -1 is the
        /// value this model uses when no numeric limit was read.
        /// </summary>
        public int MaxMeetingCurrentConnections { get; private set; }

        public bool IsCheckMeetingParticipantsStrictly { get; private set; }

        public bool ClientLogEnabled { get; private set; }

        public bool IsParticipantsCSVEnabled { get; private set; }

        public bool MeetingRoomEnabled { get; private set; }

        public bool IsUserGuideButtonEnabled { get; private set; }
        public bool IsNoteEditAtLibraryEnabled { get; private set; }
        public bool IsExternalFileViewEnabled { get; private set; }
        public bool IsIssueGuestLinkEnabled { get; private set; }
        public bool IsSelfManagementPortalEnabled { get; private set; }
        public bool CreatePersonalChatAtOnceEnabled { get; private set; }

        public bool MicCameraAlwaysOnAtDesignateMode { get; private set; }

        #region 가용이유에의해 스트리밍 방식 디폴트 값을 Screen Share로 제공 하기위한 설정사항으로 변경이 필요한 사항임
        /// <summary>
        /// UpdateClientConfig assigns this on every successful client-category fetch. HLS is chosen
        /// only for a matching value; anything else, including a missing key, gives SS.
        /// </summary>
        public StreamingFormat StreamingFormat { get; private set; }

        // For Upload
        public long UploadFileSizeLimit { get; private set; }

        private bool _IsVideoConferenceSupported;

        /// <summary>
        /// This is the only public setter among the settings. It raises a change notification only
        /// when the value actually differs, so repeating the same value is silent.
        /// </summary>
        public bool IsVideoConferenceSupported
        {
            get
            {
                return _IsVideoConferenceSupported;
            }
            set
            {
                if (_IsVideoConferenceSupported != value)
                {
                    _IsVideoConferenceSupported = value;
                    this.OnPropertyChanged("IsVideoConferenceSupported");
                }
            }
        }

        public bool IsBulkMeetingScheduleAllowed { get; private set; }
        public bool IsAdminConsoleLinkEnabled { get; private set; }
        public bool IsFilePropertySettingEnabled { get; private set; }
        public bool IsFileChapterEnabled { get; private set; }
        public bool IsEnabledSplitView { get; private set; }
        public bool IsEnableWebCapture { get; private set; }
        /// <summary>
        /// Resolved in UpdateClientConfig: TCP for a matching value or a missing key, and WSS for
        /// any other text.
        /// </summary>
        public MCConnectionType MCConnectionType { get; private set; }

        public bool IsEnableICalendarSetting { get; private set; }
        public AutoCrashLogSendType AutoCrashLogSendType { get; private set; }
        public bool IsAutoSplittingFileChapter { get; private set; }
        public bool IsEnabledSurveyGroupAnswerConfirm { get; private set; }
        public bool IsEnabledUploadConvertedFile { get; private set; }
        public ProfilePageDisplay ProfilePageDisplay { get; private set; }
        #endregion
        public int GuestUserLimit { get; private set; }
        public int MeetingMaxDuration { get; private set; }
        public bool FreeModelControlEnabled { get; private set; }
        public double ProtocolVersion { get; private set; }
        public bool VideoConferenceControlModeEnable { get; private set; }

        public int MaxVideoCountPerUser { get; private set; }

        /// <summary>
        /// Declared as double but filled through AtoI. For example, "1500.5" fails int.Parse and
        /// yields the fallback 500, not 1500.5. VideoMaxTransmit works the same way.
        /// </summary>
        public double VideoMaxReceive { get; private set; }

        public double VideoMaxTransmit { get; private set; }

        public bool EnableScreenshareWithVideo { get; private set; }
        public bool EnableSelectFavoriteUser { get; private set; }
        public bool EnablePhotoshootATRemoteSide { get; private set; }
        public bool EnableVideoAutoSwitching { get; private set; }
        public bool EnableLink { get; private set; }
        public bool IsMeetingObsoleteEnabled { get; private set; }
        /// <summary>
        /// Unlike StreamingFormat, this keeps its previous value when DEFAULT_CHAT_CONTROL is
        /// missing from the meeting response. VideoScreenSizeValue and VideoConferenceActionValue
        /// behave the same.
        /// </summary>
        public ChatControlAction ChatControlValue { get; private set; }
        public VideoScreenSizeList VideoScreenSizeValue { get; private set; }
        public VideoConferenceActions VideoConferenceActionValue { get; private set; }
        public bool IsMeetingScreenControlEnabled { get; private set; }
        public bool IsConferenceForceJoinAllowed { get; private set; }
        public bool IsMeetingScreenControlInMeetingEnabled { get; private set; }
        public bool IsAllowToHaveLimitUserOnlyMeeting { get; private set; }
        public bool IsEnableTag { get; private set; }
        public int MaxClientPerUser { get; private set; }
        public bool EnableDesktopCaptureAtRemoteSide { get; private set; }
        public bool EnableSurvey { get; private set; }
        public bool IsLimitedUserCanEditMeeting { get; private set; } // 공유내용 수정 사용자 제한 여부
        public bool EnableGuestLibrarySetting { get; private set; } // 손님 라이브러리 활성화 설정값
        public bool IsChatExportEnabled { get; private set; }
        public GuestInvitationWithoutEmail GuestInvitationWithoutEmail { get; private set; }
        public bool EnableSurveyGroup { get; private set; }
        public bool AllowJoinMeetingByKey { get; private set; }
        public int MaxNumberOfKeyGuest { get; private set; }
        public ClientTypeMeetingKey ClientTypeMeetingKey { get; private set; }
        public bool EnableBookmark { get; private set; }
        public int MaxGuestSelfBookingCapacity { get; private set; }

        /// <summary>
        /// SupportedFileExtension holds the full file-dialog filter string built in
        /// GetSupportedFileList. SupportedFileExtensions holds the bare extensions, without dots,
        /// in server order.
        /// </summary>
        public string SupportedFileExtension { get; private set; }
        public List<string> SupportedFileExtensions { get; private set; }
        public bool IsFileShareEnable { get; private set; }
        public bool IsReferenceFileUploadEnabled { get; private set; }

        /// <summary>
        /// The raw NOT_ALLOWED_REFERENCE text as received. It is overwritten only when that key
        /// exists, so it can outlive a later fetch that lacks the key.
        /// </summary>
        public string UnsupportedReferenceFileExtension { get; private set; }
        public List<string> UnsupportedReferenceFileExtensions { get; private set; }

        /// <summary>
        /// Backing field for IsTenantUserDirectoryEnabled. It exists so that the setter can raise a
        /// change notification.
        /// </summary>
        private bool isTenantUserDirectoryEnabled;
        public bool IsEnableMessageNotification { get; private set; }
        public bool IsEnableSearchUserName { get; private set; }
        public bool IsParticipantListDisplay { get; private set; }
        public bool IsParticipantListDisplayControl { get; private set; }
        /// <summary>
        /// Replaced entry by entry by GetVideoRecordProfiles. This is a plain List, so a refill
        /// raises no change events.
        /// </summary>
        public List<VideoRecordProfile> VideoRecordProfiles { get; private set; }

        public bool IsChatEnabled { get; private set; }

        public bool IsEnabledSystemDocument { get; private set; }

        public bool IsEnabledSystemDocumentUpload { get; private set; }

        public int MaxFootnotePerFilePerMeeting { get; private set; }

        public bool IsFootnoteFormattingAllowed { get; private set; }

        /// <summary>
        /// The filter string for system documents. It is built like SupportedFileExtension but
        /// leaves out video extensions; its list form holds the same extensions without the "*."
        /// prefix.
        /// </summary>
        public string SupportedSystemDocumentExtension { get; private set; }

        public List<string> SupportedSystemDocumentExtensionList { get; private set; }

        public bool IsTenantUserDirectoryEnabled
        {
            get
            {
                return this.isTenantUserDirectoryEnabled;
            }

            private set
            {
                this.isTenantUserDirectoryEnabled = value;
                this.OnPropertyChanged("IsTenantUserDirectoryEnabled");
            }
        }

        /// <summary>
        /// A standard dialog filter in "label|pattern" form that accepts every file. Nothing in
        /// this class reassigns it.
        /// </summary>
        public string ReferenceFileFilter = "All files (*.*)|*.*";

        /// <summary>
        /// Seeds the values that callers may read before any fetch completes. These include empty
        /// strings and lists for the extension data, Manual storage, the page and upload fallbacks,
        /// the built-in logo, -1 connections and an Informal meeting type.
        /// </summary>
        public ConfigModel(IAPIService apiService)
        {
            this.apiService = apiService;

            this.UploadFileSizeLimit = DEFAULT_UPLOAD_FILESIZE_LIMIT;
            this.SupportedFileExtension = string.Empty;
            this.SupportedFileExtensions = new List<string>();
            this.UnsupportedReferenceFileExtension = string.Empty;
            this.UnsupportedReferenceFileExtensions = new List<string>();
            this.SupportedSystemDocumentExtension = string.Empty;
            this.SupportedSystemDocumentExtensionList = new List<string>();
            // Assigned through the property, so the two change notifications fire here too, before
            // any listener can have subscribed.
            this.MeetingDataStorageRule = ConfigModel.MeetingDataStorageRules.Manual;
            this.FileMaxPages = DEFAULT_FILE_MAX_PAGES;
            this.TenantLogo = DEFAULT_LOGO_PATH;
            this.ExtensionCategoryPairs = new List<KeyValuePair<string, string>>();
            this.AvailableLanguages = new ObservableCollection<CultureInfo>();
            this.AuthorizationDelegateServices = new List<string> { };
            this.MaxMeetingCurrentConnections = -1;
            this.IsCheckMeetingParticipantsStrictly = false;
            this.DefaultMeetingType = MeetingType.Informal;
            VideoRecordProfiles = new List<VideoRecordProfile>();
        }

        /// <summary>
        /// The seven methods start together, and nothing orders them. Each one writes a separate
        /// set of properties, so the order in which they finish does not change the final values.
        /// CTG_CONFERENCE_CONFIG is requested twice, once by each conference method. If any method
        /// throws, for example on an unknown language code, the awaited task rethrows after all
        /// seven have finished.
        /// </summary>
        public async Task GetServerConfigurations()
        {
            await Task.WhenAll(this.GetDefaultServerConfigurations(),
                    this.GetConferenceServerConfigurations(),
                    this.GetMultimediaConferenceServerConfigurations(),
                    this.GetClientServerConfigurations(),
                    this.GetMeetingServerConfigurations(),
                    this.GetSupportedFileList(),
                    this.GetPublicServerConfigurations());
        }

        /// <summary>
        /// Public so it can also be called on its own. A response with HasError leaves languages,
        /// protocol version and delegate services as they were.
        /// </summary>
        public async Task GetPublicServerConfigurations()
        {
            var configValues = await this.apiService.GetServerConfigurations(CATEGORY_PUBLIC);
            if (!configValues.HasError)
            {
                this.UpdatePublicConfig(configValues.Result);
            }
        }

        /// <summary>
        /// Not part of GetServerConfigurations, so callers must invoke it separately.
        /// </summary>
        public async Task GetVideoRecordProfiles()
        {
            var response = await this.apiService.GetVideoRecordProfiles();
            if (!response.HasError)
            {
                // The clear happens only after a successful response, so a failed request keeps
                // the previous profiles instead of emptying the list.
                VideoRecordProfiles.Clear();

                foreach (var vr in response.Result)
                {
                    VideoRecordProfiles.Add(new VideoRecordProfile
                    {
                        Pofile = vr.Profile,
                        Description = vr.Description,
                    });
                }
            }
        }

        private async Task GetDefaultServerConfigurations()
        {
            var configValues = await this.apiService.GetServerConfigurations(CATEGORY_DEFAULT);
            if (!configValues.HasError)
            {
                this.UpdateDefaultConfig(configValues.Result);
            }
        }

        /// <summary>
        /// Reads only VIDEO_CONFERENCE_CONTROL_MODE_ENABLE from the conference category. The rest
        /// of that response is parsed again by GetMultimediaConferenceServerConfigurations from its
        /// own request.
        /// </summary>
        private async Task GetConferenceServerConfigurations()
        {
            var configValues = await this.apiService.GetServerConfigurations(CTG_CONFERENCE_CONFIG);
            if (!configValues.HasError)
            {
                // Keys are matched with ordinal, case-sensitive string equality. If the server
                // sends the same key twice, FirstOrDefault takes the first occurrence.
                var enableVideo = configValues.Result.FirstOrDefault(search => search.Key.Equals(VIDEO_CONFERENCE_CONTROL_MODE_ENABLE));
                if (enableVideo != null)
                {
                    this.VideoConferenceControlModeEnable = this.AtoB(enableVideo.Value, DEFAULT_VIDEO_CONFERENCE_CONTROL_MODE_ENABLE);
                }
            }
        }

        private async Task GetMultimediaConferenceServerConfigurations()
        {
            this.MultimediaConferenceTypes = new List<ConferenceType>();

            var configValues = await this.apiService.GetServerConfigurations(CTG_CONFERENCE_CONFIG);
            if (!configValues.HasError)
            {
                var multimediaConferenceTypes = configValues.Result.FirstOrDefault(search => search.Key.Equals(MULTIMEDIA_CONFERENCE_TYPE));
                if (multimediaConferenceTypes != null)
                {
                    // Worked example: "voice;foo;VOICE" splits into three entries and parses
                    // case-insensitively to Voice, Unknown and Voice. Unknown entries are dropped
                    // and Distinct removes the repeat, leaving just Voice. An empty entry from
                    // ";;" also parses to Unknown and is dropped.
                    var conferenceTypes = multimediaConferenceTypes.Value.Split(';');
                    this.MultimediaConferenceTypes = conferenceTypes.Select(v =>
                    {
                            ConferenceType conferenceType;
                        return Enum.TryParse(v, true, out conferenceType) ? conferenceType : ConferenceType.Unknown;
                    }).Where(t => t != ConferenceType.Unknown).Distinct().ToList();

                    // IsVideoConferenceSupported becomes true only when Voice is among the parsed
                    // types. When MULTIMEDIA_CONFERENCE_TYPE is absent, this property is not
                    // touched at all.
                    this.IsVideoConferenceSupported = this.MultimediaConferenceTypes.Contains(ConferenceType.Voice);
                }

                var maxVideoCountPerUser = configValues.Result.FirstOrDefault(search => search.Key.Equals(MAX_VIDEO_COUNT_PER_USER));
                if (maxVideoCountPerUser != null)
                {
                    this.MaxVideoCountPerUser = this.AtoI(maxVideoCountPerUser.Value, DEFAULT_MAX_VIDEO_COUNT_PER_USER);
                }

                var maxReceive = configValues.Result.FirstOrDefault(search => search.Key.Equals(VIDEO_MAX_RECEIVE));
                if (maxReceive != null)
                {
                    // AtoI is used for a double property. So the fallback 500 also applies to any
                    // fractional or out-of-range text; a missing key leaves 0.
                    this.VideoMaxReceive = this.AtoI(maxReceive.Value, DEFAULT_VIDEO_MAX_RECEIVE);
                }

                var maxTransmit = configValues.Result.FirstOrDefault(search => search.Key.Equals(VIDEO_MAX_TRANSMIT));
                if (maxTransmit != null)
                {
                    this.VideoMaxTransmit = this.AtoI(maxTransmit.Value, DEFAULT_VIDEO_MAX_TRANSMIT);
                }

                var enableScreenShareWithVideo = configValues.Result.FirstOrDefault(search => search.Key.Equals(ENABLE_SCREENSHARE_WITH_VIDEO));
                if (enableScreenShareWithVideo != null)
                {
                    this.EnableScreenshareWithVideo = this.AtoB(enableScreenShareWithVideo.Value, DEFAULT_ENABLE_SCREENSHARE_WITH_VIDEO);
                }

                var enableSelectFavoriteUser = configValues.Result.FirstOrDefault(search => search.Key.Equals(ENABLE_SELECT_FAVORITE_USER));
                if (enableSelectFavoriteUser != null)
                {
                    this.EnableSelectFavoriteUser = this.AtoB(enableSelectFavoriteUser.Value, DEFAULT_ENABLE_SELECT_FAVORITE_USER);
                }
                var enablePhotoshootATRemoteSide = configValues.Result.FirstOrDefault(search => search.Key.Equals(ENABLE_PHOTOSHOOT_AT_REMOTE_SIDE));
                if (enablePhotoshootATRemoteSide != null)
                {
                    this.EnablePhotoshootATRemoteSide = this.AtoB(enablePhotoshootATRemoteSide.Value, DEFAULT_ENABLE_PHOTOSHOOT_AT_REMOTE_SIDE);
                }
                var enableVideoAutoSwitching = configValues.Result.FirstOrDefault(search => search.Key.Equals(ENABLE_VIDEO_AUTO_SWITCHING));
                if (enableVideoAutoSwitching != null)
                {
                    this.EnableVideoAutoSwitching = this.AtoB(enableVideoAutoSwitching.Value, DEFAULT_ENABLE_VIDEO_AUTO_SWITCHING);
                }
            }
        }

        /// <summary>
        /// Fetches the CTG_TOC category and hands the whole list to UpdateClientConfig. An error
        /// response skips every client setting, including the ones that would otherwise be reset to
        /// defaults.
        /// </summary>
        private async Task GetClientServerConfigurations()
        {
            var configValues = await this.apiService.GetServerConfigurations(CATEGORY_TOC);
            if (!configValues.HasError)
            {
                this.UpdateClientConfig(configValues.Result);
            }
        }

        private async Task GetMeetingServerConfigurations()
        {
            var configValues = await this.apiService.GetServerConfigurations(CATEGORY_MEETING);
            if (!configValues.HasError)
            {
                // ToList takes a snapshot of the result, so each FirstOrDefault in
                // UpdateMeetingConfig scans the same materialized list.
                this.UpdateMeetingConfig(configValues.Result.ToList());
            }
        }

        public List<KeyValuePair<string, string>> ExtensionCategoryPairs { get; private set; }
        public string ImageFilter { get; private set; }

        /// <summary>
        /// Builds three views of one server list of extensions. The first is a flat list of every
        /// extension. The second is a per-category dictionary used to build file-dialog filters.
        /// The third is a separate list and filter for system documents that skips the Video
        /// category. Filters use the dialog format of label and pattern pairs joined by "|", with
        /// patterns joined by ";".
        /// </summary>
        private async Task GetSupportedFileList()
        {
            var files = await this.apiService.GetDetailedSupportedFileTypes();
            if (!files.HasError)
            {
                // Only SupportedFileExtensions is cleared here.
                // SupportedSystemDocumentExtensionList and ExtensionCategoryPairs keep their
                // earlier entries and are appended to on each call.
                this.SupportedFileExtensions.Clear();

                var sb = new StringBuilder();
                // Keyed by the localized label for Document, Video and Image, and by the raw
                // category text for anything else. So unknown categories appear in the dialog
                // under the server's own name.
                var extensionCategory = new Dictionary<string, List<string>>();
                // Collects patterns for the system-document "all supported" entry. Every category
                // except Video contributes to it.
                var sbForSystemDoc = new StringBuilder();
                foreach (var extension in files.Result.ToList())
                {
                    var extStr = extension.extension;
                    var extCategory = extension.extensionCategory;

                    this.SupportedFileExtensions.Add(extStr);

                    switch (extCategory)
                    {
                        case "Document":
                            if (!extensionCategory.ContainsKey(MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_DocumentFiles))
                            {
                                extensionCategory.Add(MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_DocumentFiles, new List<string>());
                            }
                            extensionCategory[MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_DocumentFiles].Add(extStr);

                            this.SupportedSystemDocumentExtensionList.Add(extStr);

                            // The first pattern gets "*." and later ones get ";*.". For example,
                            // pdf then png gives "*.pdf;*.png".
                            sbForSystemDoc.Append(sbForSystemDoc.Length == 0 ? "*." : ";*.");
                            sbForSystemDoc.Append(extStr);
                            break;
                        case "Video":
                            if (!extensionCategory.ContainsKey(MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_VideoFiles))
                            {
                                extensionCategory.Add(MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_VideoFiles, new List<string>());
                            }
                            extensionCategory[MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_VideoFiles].Add(extStr);
                            break;
                        case "Image":
                            if (!extensionCategory.ContainsKey(MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_ImageFiles))
                            {
                                extensionCategory.Add(MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_ImageFiles, new List<string>());
                            }
                            extensionCategory[MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_ImageFiles].Add(extStr);

                            this.SupportedSystemDocumentExtensionList.Add(extStr);

                            sbForSystemDoc.Append(sbForSystemDoc.Length == 0 ? "*." : ";*.");
                            sbForSystemDoc.Append(extStr);
                            break;
                        // Categories other than Document, Video and Image are still counted as
                        // system-document types, just like Document and Image.
                        default:
                            if (!extensionCategory.ContainsKey(extCategory))
                            {
                                extensionCategory.Add(extCategory, new List<string>());
                            }
                            extensionCategory[extCategory].Add(extStr);

                            this.SupportedSystemDocumentExtensionList.Add(extStr);

                            sbForSystemDoc.Append(sbForSystemDoc.Length == 0 ? "*." : ";*.");
                            sbForSystemDoc.Append(extStr);
                            break;
                    }

                    // Every extension goes into the "all supported" pattern, whatever its
                    // category. Video is therefore included here but excluded from sbForSystemDoc.
                    sb.Append(sb.Length == 0 ? "*." : ";*.");
                    sb.Append(extStr);

                    // Records each extension with its raw server category, not the localized
                    // label. Duplicate extensions from the server produce duplicate pairs.
                    this.ExtensionCategoryPairs.Add(new KeyValuePair<string, string>(extStr, extCategory));
                }

                var supportedExtensionList = new StringBuilder();
                // Worked trace with pdf (Document), png (Image) and mp4 (Video): the first entry
                // is "label (*.*)|*.pdf;*.png;*.mp4". The system-document first entry is "label
                // (*.*)|*.pdf;*.png".
                supportedExtensionList.Append(string.Format("{0} (*.*)|{1}", MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_AllSupportedFileTypes, sb));
                var supportedExtensionListForSystemDoc = new StringBuilder();
                supportedExtensionListForSystemDoc.Append(string.Format("{0} (*.*)|{1}", MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_AllSupportedFileTypes, sbForSystemDoc));

                // Keys come in the order the dictionary enumerates them. Each category adds a
                // "label (patterns)|patterns" pair. Continuing the trace, the Image key adds
                // "ImageLabel (*.png)|*.png".
                foreach (var key in extensionCategory.Keys)
                {
                    var sbCh = new StringBuilder();
                    foreach (var ext in extensionCategory[key])
                    {
                        sbCh.Append(sbCh.Length == 0 ? "*." : ";*.");
                        sbCh.Append(ext);
                    }

                    supportedExtensionList.Append("|");
                    var formatConfig = string.Format("{0} ({1})|{1}", key, sbCh);
                    supportedExtensionList.Append(formatConfig);

                    // ImageFilter gets just the image pair, such as "ImageLabel (*.png)|*.png". If
                    // the server lists no Image extension, ImageFilter keeps its previous value,
                    // which is null before any successful call.
                    if (key == MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_ImageFiles)
                    {
                        this.ImageFilter = formatConfig;
                    }

                    // Both the localized video label and a raw "Video" key are kept out of the
                    // system-document filter. The general filter still receives them.
                    if (key != MelviNor.Client.Desktop.Application.Resources.Strings.AddContents_VideoFiles && key != "Video")
                    {
                        supportedExtensionListForSystemDoc.Append("|");
                        var formatConfigForSystemDoc = string.Format("{0} ({1})|{1}", key, sbCh);
                        supportedExtensionListForSystemDoc.Append(formatConfigForSystemDoc);
                    }
                }

                // Both strings are assigned only at the end. Readers never see a half-built
                // filter, though they may see the previous one while the request is pending.
                this.SupportedFileExtension = supportedExtensionList.ToString();
                this.SupportedSystemDocumentExtension = supportedExtensionListForSystemDoc.ToString();
            }
        }

        /// <summary>
        /// Any exception, including null input (ArgumentNullException), non-numeric text
        /// (FormatException) or a value past int range, returns defaultValue. For example,
        /// "2147483648" overflows and gives the fallback. int.Parse here uses the current culture.
        /// </summary>
        private int AtoI(string sNum, int defaultValue)
        {
            int num;
            try
            {
                num = int.Parse(sNum);
            }
            catch (Exception)
            {
                num = defaultValue;
            }

            return num;
        }

        /// <summary>
        /// Uses a dot as the decimal separator on every machine. Any exception returns the fallback.
        /// </summary>
        private double AtoD(string sNum, double defaulValue)
        {
            // Example: "11.5" parses to 11.5 even where the current culture uses a comma as its
            // decimal separator.
            double num;
            try
            {
                num = double.Parse(sNum, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                num = defaulValue;
            }

            return num;
        }

        /// <summary>
        /// bool.Parse accepts only "true" or "false" in any letter case, with surrounding
        /// whitespace allowed. So "1", "yes" or null all fall back to defaultValue.
        /// </summary>
        private bool AtoB(string sNum, bool defaultValue)
        {
            bool num;
            try
            {
                num = bool.Parse(sNum);
            }
            catch (Exception)
            {
                num = defaultValue;
            }

            return num;
        }

        /// <summary>
        /// Same fallback pattern as AtoI but with long range. UploadFileSizeLimit uses it so that
        /// values above int range still parse.
        /// </summary>
        private long AtoL(string sNum, long defaultValue)
        {
            long num;
            try
            {
                num = long.Parse(sNum);
            }
            catch (Exception)
            {
                num = defaultValue;
            }

            return num;
        }

        /// <summary>
        /// Reads the public category: the language list, the protocol version and the delegate
        /// service names. Only AuthorizationDelegateServices is reset when its key is missing.
        /// </summary>
        private void UpdatePublicConfig(IEnumerable<ServerConfigurationMeta> configValues)
        {
            var languages = configValues.FirstOrDefault(search => search.Key.Equals(LANGUAGES));
            if (languages != null)
            {
                // Example: "ko, en-US" becomes "ko,en-us" and yields two cultures. An empty entry,
                // as from "a,,b", gives "" and so the invariant culture.
                var l = languages.Value.Replace(" ", "").ToLower().Split(',');
                this.AvailableLanguages.Clear();
                foreach (var s in l)
                {
                    // An unrecognised name makes the CultureInfo constructor throw. The exception
                    // is not caught here, so the collection is left cleared and partly filled, and
                    // the exception propagates out of GetPublicServerConfigurations.
                    this.AvailableLanguages.Add(new CultureInfo(s));
                }
            }

            var protocol = configValues.FirstOrDefault(search => search.Key.Equals(PROTOCOL_VERSION));
            if (protocol != null)
            {
                // Parsed with the invariant culture through AtoD. Unparseable text gives 11.
                this.ProtocolVersion = this.AtoD(protocol.Value, DEFAULT_PROTOCOL_VERSION);
            }

            var authorizationDelegateServices = configValues.FirstOrDefault(search => search.Key.Equals(AUTHORIZATION_DELEGATE_SERVICES));
            if (authorizationDelegateServices != null)
            {
                // Example: "a;b" gives ["a","b"]. An empty value gives a list holding one empty
                // string, because Split on "" returns a single element.
                this.AuthorizationDelegateServices = authorizationDelegateServices.Value.Split(';').ToList();
            }
            else
            {
                this.AuthorizationDelegateServices = new List<string>();
            }
        }

        /// <summary>
        /// Reads the CTG_DEFAULT category. Each key is independent: a missing key leaves its
        /// property unchanged, and a present but malformed key uses the fallback passed to the
        /// parse helper.
        /// </summary>
        private void UpdateDefaultConfig(IEnumerable<ServerConfigurationMeta> configValues)
        {
            var uploadFileLimit = configValues.FirstOrDefault(search => search.Key.Equals(UPLOAD_FILESIZE_LIMIT));
            if (uploadFileLimit != null)
            {
                this.UploadFileSizeLimit = this.AtoL(uploadFileLimit.Value, DEFAULT_UPLOAD_FILESIZE_LIMIT);
            }

            var storageRule = configValues.FirstOrDefault(search => search.Key.Equals(MEETING_DATA_STORAGE_RULE));
            string convertedRule;
            if (storageRule != null)
            {
                // Spaces are removed and the text lowercased before comparing, so "Clean System"
                // matches "cleansystem". Text matching none of the three constants leaves the rule
                // as it was, which is Manual from the constructor.
                convertedRule = storageRule.Value.Replace(" ", "").ToLower();

                if (convertedRule.Equals(MEETING_DATA_STORAGE_RULE_RECORD))
                {
                    this.MeetingDataStorageRule = MeetingDataStorageRules.SystemOfRecord;
                }
                else if (convertedRule.Equals(MEETING_DATA_STORAGE_RULE_CLEAN))
                {
                    this.MeetingDataStorageRule = MeetingDataStorageRules.CleanSystem;
                }
                else if (convertedRule.Equals(MEETING_DATA_STORAGE_RULE_MANUAL))
                {
                    this.MeetingDataStorageRule = MeetingDataStorageRules.Manual;
                }
            }

            var fileMaxPages = configValues.FirstOrDefault(search => search.Key.Equals(FILE_MAX_PAGES));
            if (fileMaxPages != null)
            {
                this.FileMaxPages = this.AtoI(fileMaxPages.Value, DEFAULT_FILE_MAX_PAGES);
            }

            var tenantLogo = configValues.FirstOrDefault(search => search.Key.Equals(TENANT_LOGO_LARGE));
            // Blank or whitespace-only values are ignored, so the built-in logo path stays in
            // place.
            if (tenantLogo != null && !string.IsNullOrWhiteSpace(tenantLogo.Value))
            {
                this.TenantLogo = tenantLogo.Value;
            }

            var maxMeetingConnections = configValues.FirstOrDefault(search => search.Key.Equals(RESOURCE_QUOTA_MEETING_MAX_CONCURRENT_CONNECTION));
            if (maxMeetingConnections != null)
            {
                // A present but unparseable value resets the limit to -1, the same value the
                // constructor sets.
                this.MaxMeetingCurrentConnections = this.AtoI(maxMeetingConnections.Value, -1);
            }

            var checksMeetingParticipantsStrictly = configValues.FirstOrDefault(search => search.Key.Equals(RESOURCE_QUOTA_CHECK_MEETING_PARTICIPANTS_STRICTLY));
            if (checksMeetingParticipantsStrictly != null)
            {
                this.IsCheckMeetingParticipantsStrictly = this.AtoB(checksMeetingParticipantsStrictly.Value, false);
            }

            var userProfileEditable = configValues.FirstOrDefault(search => search.Key.Equals(USER_PROFILE_EDITABLE));
            bool boolValue;
            // Uses TryParse instead of AtoB. An unparseable value keeps the previous
            // UserProfileEditable instead of switching to a fixed fallback.
            if (userProfileEditable != null && bool.TryParse(userProfileEditable.Value, out boolValue))
            {
                this.UserProfileEditable = boolValue;
            }

            var defaultMeetingType = configValues.FirstOrDefault(search => search.Key.Equals(DEFAULT_MEETING_TYPE));
            if (defaultMeetingType != null)
            {
                // Whatever RestApiHelper.ToMeetingType returns is stored as is.
                this.DefaultMeetingType = RestApiHelper.ToMeetingType(defaultMeetingType.Value);
            }

            var enableFileShareControl = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_FILE_SHARE_CONTROL));
            if (enableFileShareControl != null)
            {
                this.IsFileShareEnable = this.AtoB(enableFileShareControl.Value, DEFAULT_ENABLE_FILE_SHARE_CONTROL);
            }

            var enableUploadReferenceFileInMeeting = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_UPLOAD_REFERENCE_FILE));
            if (enableUploadReferenceFileInMeeting != null)
            {
                // The not-allowed extension list is rebuilt only when this flag parses to true.
                // When it is false or the key is absent, UnsupportedReferenceFileExtensions keeps
                // its earlier contents.
                this.IsReferenceFileUploadEnabled = this.AtoB(enableUploadReferenceFileInMeeting.Value, DEFAULT_ENABLE_UPLOAD_REFERENCE_FILE);
                if (this.IsReferenceFileUploadEnabled)
                {
                    this.GetReferenceFileExtensionNotAllowed(configValues);
                }
            }

            var enableSearchUserName = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SEARCH_USERNAME));
            if (enableSearchUserName != null)
            {
                this.IsEnableSearchUserName = this.AtoB(enableSearchUserName.Value, DEFAULT_ENABLE_SEARCH_USERNAME);
            }
            var isParticipantListDisplay = configValues.FirstOrDefault(search => search.Key.Equals(DEFAULT_PARTICIPANT_LIST_DISPLAY));
            if (isParticipantListDisplay != null)
            {
                this.IsParticipantListDisplay = this.AtoB(isParticipantListDisplay.Value, DEFAULT_PARTICIPANT_LIST_DISPLAY_VALUE);
            }

            var isParticipantListDisplayControl = configValues.FirstOrDefault(search => search.Key.Equals(PARTICIPANTS_LIST_DISPLAY_CONTROL));
            if (isParticipantListDisplayControl != null)
            {
                this.IsParticipantListDisplayControl = this.AtoB(isParticipantListDisplayControl.Value, DEFAULT_PARTICIPANTS_LIST_DISPLAY_CONTROL);
            }

            var chatEnable = configValues.FirstOrDefault(search => search.Key.Equals(CHAT_ENABLE));
            if (chatEnable != null)
            {
                this.IsChatEnabled = this.AtoB(chatEnable.Value, DEFAULT_CHAT_ENABLE);
            }

            var directoryEnable = configValues.FirstOrDefault(search => search.Key.Equals(USE_USER_DIRECTORY));
            if (directoryEnable != null)
            {
                // Assigned through the property, so a change notification is raised even when the
                // value stays the same.
                this.IsTenantUserDirectoryEnabled = this.AtoB(directoryEnable.Value, DEFAULT_ENABLE_TENANT_USER_DIRECTORY);
            }

            var enableSystemDocument = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SYSTEM_DOCUMENT));
            if (enableSystemDocument != null)
            {
                this.IsEnabledSystemDocument = this.AtoB(enableSystemDocument.Value, DEFAULT_ENABLE_SYSTEM_DOCUMENT);
            }

            var enableSystemDocumentUpload = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SYSTEM_DOCUMENT_UPLOAD));
            if (enableSystemDocumentUpload != null)
            {
                this.IsEnabledSystemDocumentUpload = this.AtoB(enableSystemDocumentUpload.Value, false);
            }

            var maxFootnotePerFilePerMeeting = configValues.FirstOrDefault(search => search.Key.Equals(MAX_FOOTNOTE_PER_FILE_PER_MEETING));
            if (maxFootnotePerFilePerMeeting != null)
            {
                this.MaxFootnotePerFilePerMeeting = this.AtoI(maxFootnotePerFilePerMeeting.Value, 0);
            }

            var allowFootnoteFormatting = configValues.FirstOrDefault(search => search.Key.Equals(ALLOW_FOOTNOTE_FORMATTING));
            if (allowFootnoteFormatting != null)
            {
                this.IsFootnoteFormattingAllowed = this.AtoB(allowFootnoteFormatting.Value, DEFAULT_ALLOW_FOOTNOTE_FORMATTING);
            }

            var IsLimitedUserCanEditMeeting = configValues.FirstOrDefault(search => search.Key.Equals(LIMITED_USER_CAN_EDIT_MEETING));
            if (IsLimitedUserCanEditMeeting != null)
            {
                this.IsLimitedUserCanEditMeeting = this.AtoB(IsLimitedUserCanEditMeeting.Value, DEFAULT_LIMITED_USER_CAN_EDIT_MEETING);
            }

            var IsChatExportEnabled = configValues.FirstOrDefault(search => search.Key.Equals(CHAT_EXPORT_ENABLE));
            if (IsChatExportEnabled != null)
            {
                this.IsChatExportEnabled = this.AtoB(IsChatExportEnabled.Value, DEFAULT_CHAT_EXPORT_ENABLE);
            }
        }

        /// <summary>
        /// Reads the CTG_TOC category. Five settings are fully decided on every run, whether or not
        /// their key is present: StreamingFormat, IsEnableWebCapture, MCConnectionType,
        /// AutoCrashLogSendType and ProfilePageDisplay. All other flags keep their previous value
        /// when their key is missing.
        /// </summary>
        private void UpdateClientConfig(IEnumerable<ServerConfigurationMeta> configValues)
        {
            var clientLog = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_CLIENT_LOG));
            if (clientLog != null)
            {
                this.ClientLogEnabled = this.AtoB(clientLog.Value, false);
            }

            var systemMessage = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SYSTEM_MESSAGE));
            if (systemMessage != null)
            {
                this.IsEnableMessageNotification = this.AtoB(systemMessage.Value, false);
            }

            var csv = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_PARTICIPANTS_CSV));
            if (csv != null)
            {
                this.IsParticipantsCSVEnabled = this.AtoB(csv.Value, false);
            }

            var meetingRoom = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_MEETING_ROOM));
            if (meetingRoom != null)
            {
                this.MeetingRoomEnabled = this.AtoB(meetingRoom.Value, false);
            }

            var userGuideButton = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_USERGUIDE_BUTTON));
            if (userGuideButton != null)
            {
                this.IsUserGuideButtonEnabled = this.AtoB(userGuideButton.Value, false);
            }
            var noteEditAtLibrary = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_NOTE_EDIT_AT_LIBRARY));
            if (noteEditAtLibrary != null)
            {
                this.IsNoteEditAtLibraryEnabled = this.AtoB(noteEditAtLibrary.Value, false);
            }
            var externalViewer = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_EXTERNAL_VIEWER));
            if (externalViewer != null)
            {
                this.IsExternalFileViewEnabled = this.AtoB(externalViewer.Value, false);
            }
            var issueGuestLink = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_ISSUE_GUESTLINK));
            if (issueGuestLink != null)
            {
                this.IsIssueGuestLinkEnabled = this.AtoB(issueGuestLink.Value, false);
            }
            var selfManagementPortal = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SELF_MANAGEMENT_PORTAL));
            if (selfManagementPortal != null)
            {
                this.IsSelfManagementPortalEnabled = this.AtoB(selfManagementPortal.Value, false);
            }
            var createPersonalChatAtOnce = configValues.FirstOrDefault(search => search.Key.Equals(CREATE_PERSONAL_CHAT_AT_ONCE));
            if (createPersonalChatAtOnce != null)
            {
                this.CreatePersonalChatAtOnceEnabled = this.AtoB(createPersonalChatAtOnce.Value, false);
            }
            var micCameraAlwaysOnAtDesignateMode = configValues.FirstOrDefault(search => search.Key.Equals(MIC_CAMERA_ALWAYS_ON_AT_DESIGNATE_MODE));
            if (micCameraAlwaysOnAtDesignateMode != null)
            {
                MicCameraAlwaysOnAtDesignateMode = this.AtoB(micCameraAlwaysOnAtDesignateMode.Value, false);
            }

            var streamingFormat = configValues.FirstOrDefault(search => search.Key.Equals(STREAMING_FORMAT_FOR_WINDOWS));
            if (streamingFormat != null)
            {
                // Matching uses the enum member's name. " H LS " becomes "hls" and equals
                // HLS.ToString().ToLower(). Renaming the enum member would change which server
                // text is accepted.
                if (streamingFormat.Value.Replace(" ", "").ToLower().Equals(Model.StreamingFormat.HLS.ToString().ToLower()))
                {
                    this.StreamingFormat = StreamingFormat.HLS;
                }
                else
                {
                    this.StreamingFormat = StreamingFormat.SS;
                }
            }
            else
            {
                this.StreamingFormat = StreamingFormat.SS;
            }

            var bulkMSchedule = configValues.FirstOrDefault(search => search.Key.Equals(BULK_MEETING_SCHEDULE));
            if (bulkMSchedule != null)
            {
                this.IsBulkMeetingScheduleAllowed = this.AtoB(bulkMSchedule.Value, false);
            }

            var adminConsoleLink = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_ADMIN_CONSOLE_LINK));
            if (adminConsoleLink != null)
            {
                this.IsAdminConsoleLinkEnabled = this.AtoB(adminConsoleLink.Value, false);
            }

            var filePropertySetting = configValues.FirstOrDefault(search => search.Key.Equals(FILE_PROPERTY_SETTING));
            if (filePropertySetting != null)
            {
                this.IsFilePropertySettingEnabled = this.AtoB(filePropertySetting.Value, false);
            }

            var fileChapter = configValues.FirstOrDefault(search => search.Key.Equals(FILE_CHAPTER));
            if (fileChapter != null)
            {
                this.IsFileChapterEnabled = this.AtoB(fileChapter.Value, false);
            }

            var isEnabledSplitView = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SPLIT_VIEW));
            if (isEnabledSplitView != null)
            {
                this.IsEnabledSplitView = this.AtoB(isEnabledSplitView.Value, false);
            }
            var IsEnableWebCapture = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_WEBCAPTURE));
            if (IsEnableWebCapture != null)
            {
                this.IsEnableWebCapture = this.AtoB(IsEnableWebCapture.Value, DEFAULT_ENABLE_WEBCAPTURE);
            }
            else
            {
                this.IsEnableWebCapture = DEFAULT_ENABLE_WEBCAPTURE;
            }

            var mcConnectionType = configValues.FirstOrDefault(search => search.Key.Equals(MC_CONNECTION_TYPE_WIN));
            if (mcConnectionType != null)
            {
                // Compared in upper case after removing spaces, so "tcp" and "T CP" both give TCP.
                // Any other present value, including an empty string, gives WSS.
                if (mcConnectionType.Value.Replace(" ", "").ToUpper().Equals(Model.MCConnectionType.TCP.ToString().ToUpper()))
                {
                    this.MCConnectionType = MCConnectionType.TCP;
                }
                else
                {
                    this.MCConnectionType = MCConnectionType.WSS;
                }
            }
            else
            {
                this.MCConnectionType = MCConnectionType.TCP;
            }

            var IsEnableICalendarSetting = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_ICALENDAR_SETTING));
            if (IsEnableICalendarSetting != null)
            {
                this.IsEnableICalendarSetting = this.AtoB(IsEnableICalendarSetting.Value, DEFAULT_ENABLE_ICALENDAR_SETTING);
            }

            var AutoCrashLogSend = configValues.FirstOrDefault(search => search.Key.Equals(AUTO_CRASH_LOG_SEND));
            if (AutoCrashLogSend != null)
            {
                // Example: "Auto Send" becomes "AUTOSEND" and matches AutoSend. "ask_user" keeps
                // its underscore, matches neither name and falls to Disable.
                var convertedSetting = AutoCrashLogSend.Value.Replace(" ", "").ToUpper();
                if (convertedSetting.Equals(Model.AutoCrashLogSendType.AutoSend.ToString().ToUpper()))
                {
                    this.AutoCrashLogSendType = AutoCrashLogSendType.AutoSend;
                }
                else if (convertedSetting.Equals(Model.AutoCrashLogSendType.AskUser.ToString().ToUpper()))
                {
                    this.AutoCrashLogSendType = AutoCrashLogSendType.AskUser;
                }
                else
                {
                    this.AutoCrashLogSendType = AutoCrashLogSendType.Disable;
                }
            }
            else
            {
                this.AutoCrashLogSendType = AutoCrashLogSendType.Disable;
            }

            var isAutoSplittingFileChapter = configValues.FirstOrDefault(search => search.Key.Equals(AUTO_SPLITTING_FILECHAPTER));
            if (isAutoSplittingFileChapter != null)
            {
                this.IsAutoSplittingFileChapter = this.AtoB(isAutoSplittingFileChapter.Value, DEFAULT_AUTO_SPLITTING_FILECHAPTER);
            }
            var isEnabledSurveyGroupAnswerConfirm = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SURVEYGROUP_ANSWER_CONFIRM));
            if (isEnabledSurveyGroupAnswerConfirm != null)
            {
                this.IsEnabledSurveyGroupAnswerConfirm = this.AtoB(isEnabledSurveyGroupAnswerConfirm.Value, DEFAULT_ENABLE_SURVEYGROUP_ANSWER_CONFIRM);
            }

            var isEnabledUploadConvertedFile = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_UPLOAD_CONVERTEDFILE));
            if (isEnabledUploadConvertedFile != null)
            {
                this.IsEnabledUploadConvertedFile = this.AtoB(isEnabledUploadConvertedFile.Value, DEFAULT_ENABLE_UPLOAD_CONVERTEDFILE);
            }

            var profilePageDisplay = configValues.FirstOrDefault(search => search.Key.Equals(PROFILE_PAGE_FOR_WIN));
            if (profilePageDisplay != null)
            {
                // Only text equal to the External member name, ignoring case and spaces, selects
                // External. Every other value, and a missing key, selects Internal.
                if (profilePageDisplay.Value.Replace(" ", "").ToLower().Equals(Model.ProfilePageDisplay.External.ToString().ToLower()))
                {
                    this.ProfilePageDisplay = ProfilePageDisplay.External;
                }
                else
                {
                    this.ProfilePageDisplay = ProfilePageDisplay.Internal;
                }
            }
            else
            {
                this.ProfilePageDisplay = ProfilePageDisplay.Internal;
            }
        }

        /// <summary>
        /// Reads the CTG_MEETING category. Mapping settings such as chat, screen size and join
        /// action each have a catch-all branch for unknown text, but keep their previous value when
        /// the key is absent. GuestInvitationWithoutEmail is the one mapping that is also reset
        /// when the key is missing.
        /// </summary>
        private void UpdateMeetingConfig(IEnumerable<ServerConfigurationMeta> configValues)
        {
            var guestLimit = configValues.FirstOrDefault(search => search.Key.Equals(MAX_GUEST_USER_PER_MEETING));
            if (guestLimit != null)
            {
                this.GuestUserLimit = this.AtoI(guestLimit.Value, DEFAULT_MAX_GUEST_USER_PER_MEETING);
            }

            var duration = configValues.FirstOrDefault(search => search.Key.Equals(MEETING_MAXDURATION));
            if (duration != null)
            {
                this.MeetingMaxDuration = this.AtoI(duration.Value, DEFAULT_MEETING_MAXDURATION);
            }

            var freeModeControlEnabled = configValues.FirstOrDefault(search => search.Key.Equals(FREEMODE_CONTROL_ENABLE));
            if (freeModeControlEnabled != null)
            {
                this.FreeModelControlEnabled = this.AtoB(freeModeControlEnabled.Value, false);
            }

            var isMeetingObsoleteEnabled = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_MEETING_OBSOLETE));
            if (isMeetingObsoleteEnabled != null)
            {
                this.IsMeetingObsoleteEnabled = this.AtoB(isMeetingObsoleteEnabled.Value, DEFAULT_ENABLE_MEETING_OBSOLETE);
            }

            var chatControl = configValues.FirstOrDefault(search => search.Key.Equals(DEFAULT_CHAT_CONTROL));
            if (chatControl != null)
            {
                // Only "on", in any case and with spaces removed, selects On. Any other text, such
                // as "enabled", selects Off.
                if (chatControl.Value.Replace(" ", "").ToLower().Equals(ChatControlAction.On.ToString().ToLower()))
                {
                    this.ChatControlValue = ChatControlAction.On;
                }
                else
                {
                    this.ChatControlValue = ChatControlAction.Off;
                }
            }

            var videoScreen = configValues.FirstOrDefault(search => search.Key.Equals(DEFAULT_VIDEO_SCREEN_SIZE));
            if (videoScreen != null)
            {
                var videoScreenSize = videoScreen.Value.Replace(" ", "").ToLower();
                // The names Large, Medium and MenuOnly are checked in that order. Unrecognised
                // text falls to Small, so a typo on the server silently gives the small size.
                if (videoScreenSize.Equals(VideoScreenSizeList.Large.ToString().ToLower()))
                {
                    this.VideoScreenSizeValue = VideoScreenSizeList.Large;
                }
                else if (videoScreenSize.Equals(VideoScreenSizeList.Medium.ToString().ToLower()))
                {
                    this.VideoScreenSizeValue = VideoScreenSizeList.Medium;
                }
                else if (videoScreenSize.Equals(VideoScreenSizeList.MenuOnly.ToString().ToLower()))
                {
                    this.VideoScreenSizeValue = VideoScreenSizeList.MenuOnly;
                }
                else
                {
                    this.VideoScreenSizeValue = VideoScreenSizeList.Small;
                }
            }

            var videoConferenceActionValue = configValues.FirstOrDefault(search => search.Key.Equals(DEFAULT_CONFERENCE_JOIN_CONTROL));
            if (videoConferenceActionValue != null)
            {
                var videoConference = videoConferenceActionValue.Value.Replace(" ", "").ToLower();
                // Confirm and Join are matched by name. Any other text, including an empty value,
                // selects Leave.
                if (videoConference.Equals(VideoConferenceActions.Confirm.ToString().ToLower()))
                {
                    this.VideoConferenceActionValue = VideoConferenceActions.Confirm;
                }
                else if (videoConference.Equals(VideoConferenceActions.Join.ToString().ToLower()))
                {
                    this.VideoConferenceActionValue = VideoConferenceActions.Join;
                }
                else
                {
                    this.VideoConferenceActionValue = VideoConferenceActions.Leave;
                }
            }

            var meetingScreenControl = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_MEETING_SCREEN_CONTROL));
            if (meetingScreenControl != null)
            {
                this.IsMeetingScreenControlEnabled = this.AtoB(meetingScreenControl.Value, DEFAULT_ENABLE_MEETING_SCREEN_CONTROL);
            }

            var allowForceJoinConference = configValues.FirstOrDefault(search => search.Key.Equals(ALLOW_CONFERENCE_FORCE_JOIN));
            if (allowForceJoinConference != null)
            {
                this.IsConferenceForceJoinAllowed = this.AtoB(allowForceJoinConference.Value, DEFAULT_ALLOW_FORCE_JOIN_CONFERENCE);
            }

            var isMeetingScreenControlInMeetingEnabled = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_MEETING_SCREEN_CONTROL_IN_MEETING));
            if (isMeetingScreenControlInMeetingEnabled != null)
            {
                this.IsMeetingScreenControlInMeetingEnabled = this.AtoB(isMeetingScreenControlInMeetingEnabled.Value, DEFAULT_ENABLE_MEETING_SCREEN_CONTROL_IN_MEETING);
            }

            var allowToHaveLimitUserOnlyMeeting = configValues.FirstOrDefault(search => search.Key.Equals(ALLOW_TO_HAVE_LIMIT_USER_ONLY_MEETING));
            if (allowToHaveLimitUserOnlyMeeting != null)
            {
                this.IsAllowToHaveLimitUserOnlyMeeting = this.AtoB(allowToHaveLimitUserOnlyMeeting.Value, DEFAULT_ALLOW_TO_HAVE_LIMIT_USER_ONLY_MEETING);
            }

            var enableLink = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_LINK));
            if (enableLink != null)
            {
                this.EnableLink = this.AtoB(enableLink.Value, DEFAULT_ENABLE_LINK);
            }

            var enableTag = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_TAG));
            if (enableTag != null)
            {
                this.IsEnableTag = this.AtoB(enableTag.Value, DEFAULT_ENABLE_TAG);
            }

            var maxClientPerUser = configValues.FirstOrDefault(search => search.Key.Equals(MAX_CLIENT_PER_USER));
            if (maxClientPerUser != null)
            {
                this.MaxClientPerUser = this.AtoI(maxClientPerUser.Value, DEFAULT_MAX_CLIENT_PER_USER);
            }

            var enableDesktopCaptureAtRemoteSide = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_DESKTOP_CAPTURE_AT_REMOTE_SIDE));
            if (enableDesktopCaptureAtRemoteSide != null)
            {
                this.EnableDesktopCaptureAtRemoteSide = this.AtoB(enableDesktopCaptureAtRemoteSide.Value, DEFAULT_ENABLE_DESKTOP_CAPTURE_AT_REMOTE_SIDE);
            }

            var enableSurvey = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SURVEY));
            if (enableSurvey != null)
            {
                this.EnableSurvey = this.AtoB(enableSurvey.Value, DEFAULT_ENABLE_SURVEY);
            }

            var enableLibraryForGuest = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_LIBRARY_FOR_GUEST));
            if (enableLibraryForGuest != null)
            {
                this.EnableGuestLibrarySetting = this.AtoB(enableLibraryForGuest.Value, DEFAULT_ENABLE_LIBRARY_FOR_GUEST);
            }

            var guestInvitationWithoutEmail = configValues.FirstOrDefault(search => search.Key.Equals(GUEST_INVITATION_WITHOUT_EMAIL));
            if (guestInvitationWithoutEmail != null)
            {
                // The number decides the mode: "1" gives AllowedWithValidation and "2" gives
                // AllowedWithoutValidation. Any other number, or unparseable text that AtoI turns
                // into 0, gives NotAllowed.
                switch (this.AtoI(guestInvitationWithoutEmail.Value, DEFAULT_GUEST_INVITATION_WITHOUT_EMAIL))
                {
                    case 1:
                        this.GuestInvitationWithoutEmail = GuestInvitationWithoutEmail.AllowedWithValidation;
                        break;
                    case 2:
                        this.GuestInvitationWithoutEmail = GuestInvitationWithoutEmail.AllowedWithoutValidation;
                        break;
                    default:
                        this.GuestInvitationWithoutEmail = GuestInvitationWithoutEmail.NotAllowed;
                        break;
                }
            }
            else
            {
                this.GuestInvitationWithoutEmail = GuestInvitationWithoutEmail.NotAllowed;
            }

            var enableSurveyGroup = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_SURVEY_GROUP));
            if (enableSurveyGroup != null)
            {
                this.EnableSurveyGroup = this.AtoB(enableSurveyGroup.Value, DEFAULT_ENABLE_SURVEY_GROUP);
            }

            var allowJoinMeetingByKey = configValues.FirstOrDefault(search => search.Key.Equals(ALLOW_JOIN_MEETING_BY_KEY));
            if (allowJoinMeetingByKey != null)
            {
                this.AllowJoinMeetingByKey = this.AtoB(allowJoinMeetingByKey.Value, DEFAULT_ALLOW_JOIN_MEETING_BY_KEY);
            }

            var maxNumberOfKeyGuest = configValues.FirstOrDefault(search => search.Key.Equals(MAX_NUMBER_OF_KEYGUEST));
            if (maxNumberOfKeyGuest != null)
            {
                this.MaxNumberOfKeyGuest = this.AtoI(maxNumberOfKeyGuest.Value, DEFAULT_MAX_NUMBER_OF_KEYGUEST);
            }

            var defaultClientTypeForMeetingKey = configValues.FirstOrDefault(search => search.Key.Equals(DEFAULT_CLIENT_TYPE_FOR_MEETINGKEY));
            if (defaultClientTypeForMeetingKey != null)
            {
                ClientTypeMeetingKey enumType;
                // Enum.TryParse ignores case and also accepts numeric text, so "all" and a number
                // both parse. Text that fails selects All.
                if (Enum.TryParse<ClientTypeMeetingKey>(defaultClientTypeForMeetingKey.Value, true, out enumType))
                {
                    this.ClientTypeMeetingKey = enumType;
                }
                else
                {
                    this.ClientTypeMeetingKey = ClientTypeMeetingKey.All;
                }
            }

            var enableBookmark = configValues.FirstOrDefault(search => search.Key.Equals(ENABLE_BOOKMARK));
            if (enableBookmark != null)
            {
                this.EnableBookmark = this.AtoB(enableBookmark.Value, DEFAULT_ENABLE_BOOKMARK);
            }

            var maxGuestSelfBookingCapacity = configValues.FirstOrDefault(search => search.Key.Equals(MAX_GUEST_SELFBOOKING_CAPACITY));
            if (maxGuestSelfBookingCapacity != null)
            {
                this.MaxGuestSelfBookingCapacity = this.AtoI(maxGuestSelfBookingCapacity.Value, DEFAULT_MAX_GUEST_SELFBOOKING_CAPACITY);
            }
        }

        /// <summary>
        /// Rebuilds UnsupportedReferenceFileExtensions from NOT_ALLOWED_REFERENCE. Entries come
        /// from a ";"-separated list of dotted extensions. The special keyword entry becomes one
        /// empty string in the list.
        /// </summary>
        private void GetReferenceFileExtensionNotAllowed(IEnumerable<ServerConfigurationMeta> configValues)
        {
            var fileExtensionSplitOption = new char[] { ';' };
            // Compared after the first character of each entry has been removed. So the server
            // text must carry one leading character, normally a dot, before this word.
            var noFileExtensionKeyWord = "NO_FILE_EXTENSION";

            // Cleared before the lookup, so entries from an earlier call never survive. The raw
            // UnsupportedReferenceFileExtension text is only replaced further down.
            this.UnsupportedReferenceFileExtensions.Clear();
            var unsupportedFileExtensions = configValues.FirstOrDefault(search => search.Key.Equals(NOT_ALLOWED_REFERENCE));
            if (unsupportedFileExtensions == null)
            {
                this.UnsupportedReferenceFileExtensions.Add(fileExtensionSplitOption.ToString());  //지원하지 않는 파일 형식(확장자)가 없으면, 모든 형식 허용.
                return;
            }

            this.UnsupportedReferenceFileExtension = unsupportedFileExtensions.Value;
            // RemoveEmptyEntries ensures each entry has at least one character, so Remove(0, 1)
            // cannot throw. Worked example: ".bat;.exe;;.NO_FILE_EXTENSION" gives ["bat", "exe",
            // "NO_FILE_EXTENSION"].
            var convertedUnsppportExtenstionList = unsupportedFileExtensions.Value.Split(fileExtensionSplitOption, StringSplitOptions.RemoveEmptyEntries)
                                                .Select(fExtension => fExtension.Remove(0, 1)).ToList();  //기존의 서버 형식 ".bat;.exe"에서 맨 앞의 '.'을 제거한 확장자 리스트을 생성함.
            // Reached when the value is empty or holds only separators, such as ";;". Then no
            // entries survive the split.
            if (convertedUnsppportExtenstionList.Count() == 0)
            {
                this.UnsupportedReferenceFileExtensions.Add(fileExtensionSplitOption.ToString());
                return;
            }

            // Ordinary extensions are added in server order, and repeats are kept. Continuing the
            // example, the list becomes ["bat", "exe"] at this point.
            foreach (var extension in convertedUnsppportExtenstionList.Where(fileExt => fileExt != noFileExtensionKeyWord).ToList())
            {
                this.UnsupportedReferenceFileExtensions.Add(extension);
            }
            // However many times the keyword appears, a single empty string is appended after the
            // ordinary extensions. The example therefore ends as ["bat", "exe", ""].
            if (convertedUnsppportExtenstionList.Any(fileExt => fileExt == noFileExtensionKeyWord))
            {
                this.UnsupportedReferenceFileExtensions.Add("");
            }
        }

        /// <summary>
        /// A static log4net logger named after the declaring type, which is ConfigModel. It is used
        /// by IsLibraryFeatureSupported for unknown rule values.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts as the enum's first member, SystemOfRecord, until the constructor assigns Manual
        /// through the property.
        /// </summary>
        private MeetingDataStorageRules meetingDataStorageRule;

        /// <summary>
        /// The three values are matched from server text in UpdateDefaultConfig and read by
        /// IsLibraryFeatureSupported. Adding a member without updating that switch routes it to the
        /// fatal-log branch.
        /// </summary>
        public enum MeetingDataStorageRules
        {
            SystemOfRecord,
            CleanSystem,
            Manual
        }
    }
}
