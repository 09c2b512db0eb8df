namespace MelviNor.Client.Desktop.Application.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AdjustMicLevel {
            get {
                return ((bool)(this["AdjustMicLevel"]));
            }
            set {
                this["AdjustMicLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutomaticSendCrashLog {
            get {
                return ((bool)(this["AutomaticSendCrashLog"]));
            }
            set {
                this["AutomaticSendCrashLog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BackgroudMaskEnable {
            get {
                return ((bool)(this["BackgroudMaskEnable"]));
            }
            set {
                this["BackgroudMaskEnable"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CallUpgrade {
            get {
                return ((bool)(this["CallUpgrade"]));
            }
            set {
                this["CallUpgrade"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CameraMuteJoin {
            get {
                return ((bool)(this["CameraMuteJoin"]));
            }
            set {
                this["CameraMuteJoin"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public string ConferenceQuality {
            get {
                return ((string)(this["ConferenceQuality"]));
            }
            set {
                this["ConferenceQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentCamera {
            get {
                return ((string)(this["CurrentCamera"]));
            }
            set {
                this["CurrentCamera"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentCameraDSDevicePath {
            get {
                return ((string)(this["CurrentCameraDSDevicePath"]));
            }
            set {
                this["CurrentCameraDSDevicePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentCameraMFDevicePath {
            get {
                return ((string)(this["CurrentCameraMFDevicePath"]));
            }
            set {
                this["CurrentCameraMFDevicePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string CurrentGuidMicrophone {
            get {
                return ((string)(this["CurrentGuidMicrophone"]));
            }
            set {
                this["CurrentGuidMicrophone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string CurrentGuidSpeaker {
            get {
                return ((string)(this["CurrentGuidSpeaker"]));
            }
            set {
                this["CurrentGuidSpeaker"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CurrentNS {
            get {
                return ((int)(this["CurrentNS"]));
            }
            set {
                this["CurrentNS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int DefaultMeetingDuration {
            get {
                return ((int)(this["DefaultMeetingDuration"]));
            }
            set {
                this["DefaultMeetingDuration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DisplayedHints {
            get {
                return ((string)(this["DisplayedHints"]));
            }
            set {
                this["DisplayedHints"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EchoCancel {
            get {
                return ((bool)(this["EchoCancel"]));
            }
            set {
                this["EchoCancel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FileChapterAutoSplitFillMemo {
            get {
                return ((bool)(this["FileChapterAutoSplitFillMemo"]));
            }
            set {
                this["FileChapterAutoSplitFillMemo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FileChapterAutoSplitFillName {
            get {
                return ((bool)(this["FileChapterAutoSplitFillName"]));
            }
            set {
                this["FileChapterAutoSplitFillName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InMeetingIsMenuPinned {
            get {
                return ((bool)(this["InMeetingIsMenuPinned"]));
            }
            set {
                this["InMeetingIsMenuPinned"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsDeviceAutoSetting {
            get {
                return ((bool)(this["IsDeviceAutoSetting"]));
            }
            set {
                this["IsDeviceAutoSetting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsSaveCredential {
            get {
                return ((bool)(this["IsSaveCredential"]));
            }
            set {
                this["IsSaveCredential"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LaserPointerNameTag {
            get {
                return ((bool)(this["LaserPointerNameTag"]));
            }
            set {
                this["LaserPointerNameTag"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TodayOrPast")]
        public string LibraryMeetingListSearchPeriod {
            get {
                return ((string)(this["LibraryMeetingListSearchPeriod"]));
            }
            set {
                this["LibraryMeetingListSearchPeriod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LibraryMeetingListSearchPeriodDates {
            get {
                return ((string)(this["LibraryMeetingListSearchPeriodDates"]));
            }
            set {
                this["LibraryMeetingListSearchPeriodDates"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string LocalRecordFileProhibition {
            get {
                return ((string)(this["LocalRecordFileProhibition"]));
            }
            set {
                this["LocalRecordFileProhibition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string LocalRecordFileProhibitionVideo {
            get {
                return ((string)(this["LocalRecordFileProhibitionVideo"]));
            }
            set {
                this["LocalRecordFileProhibitionVideo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LocalRecordFolderPath {
            get {
                return ((string)(this["LocalRecordFolderPath"]));
            }
            set {
                this["LocalRecordFolderPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LocalRecordFolderPathVideo {
            get {
                return ((string)(this["LocalRecordFolderPathVideo"]));
            }
            set {
                this["LocalRecordFolderPathVideo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Device")]
        public string LocalRecordMode {
            get {
                return ((string)(this["LocalRecordMode"]));
            }
            set {
                this["LocalRecordMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Device")]
        public string LocalRecordModeVideo {
            get {
                return ((string)(this["LocalRecordModeVideo"]));
            }
            set {
                this["LocalRecordModeVideo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LocalRecordVideoControl {
            get {
                return ((string)(this["LocalRecordVideoControl"]));
            }
            set {
                this["LocalRecordVideoControl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection MaskBackgroundImageList {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["MaskBackgroundImageList"]));
            }
            set {
                this["MaskBackgroundImageList"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0")]
        public string MaxProtocolVersion {
            get {
                return ((string)(this["MaxProtocolVersion"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MeetingRoomTabIsDisplayedFirst {
            get {
                return ((bool)(this["MeetingRoomTabIsDisplayedFirst"]));
            }
            set {
                this["MeetingRoomTabIsDisplayedFirst"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MicAgc {
            get {
                return ((bool)(this["MicAgc"]));
            }
            set {
                this["MicAgc"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MicAnalogLevelControl {
            get {
                return ((bool)(this["MicAnalogLevelControl"]));
            }
            set {
                this["MicAnalogLevelControl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MicMuteJoin {
            get {
                return ((bool)(this["MicMuteJoin"]));
            }
            set {
                this["MicMuteJoin"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int MicrophoneVolume {
            get {
                return ((int)(this["MicrophoneVolume"]));
            }
            set {
                this["MicrophoneVolume"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0")]
        public string MinProtocolVersion {
            get {
                return ((string)(this["MinProtocolVersion"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NsEnable")]
        public string NoiseFilterType {
            get {
                return ((string)(this["NoiseFilterType"]));
            }
            set {
                this["NoiseFilterType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NoiseGate2 {
            get {
                return ((bool)(this["NoiseGate2"]));
            }
            set {
                this["NoiseGate2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int NoiseLevel2 {
            get {
                return ((int)(this["NoiseLevel2"]));
            }
            set {
                this["NoiseLevel2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NonNoticeServerVersion {
            get {
                return ((string)(this["NonNoticeServerVersion"]));
            }
            set {
                this["NonNoticeServerVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int ParticipantDisplayLimitV2 {
            get {
                return ((int)(this["ParticipantDisplayLimitV2"]));
            }
            set {
                this["ParticipantDisplayLimitV2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RNNoise {
            get {
                return ((bool)(this["RNNoise"]));
            }
            set {
                this["RNNoise"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string S0 {
            get {
                return ((string)(this["S0"]));
            }
            set {
                this["S0"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string S1 {
            get {
                return ((string)(this["S1"]));
            }
            set {
                this["S1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string S2 {
            get {
                return ((string)(this["S2"]));
            }
            set {
                this["S2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedMaskBackground {
            get {
                return ((string)(this["SelectedMaskBackground"]));
            }
            set {
                this["SelectedMaskBackground"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedMaskBackgroundInVideoDeviceTest {
            get {
                return ((string)(this["SelectedMaskBackgroundInVideoDeviceTest"]));
            }
            set {
                this["SelectedMaskBackgroundInVideoDeviceTest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelfView {
            get {
                return ((string)(this["SelfView"]));
            }
            set {
                this["SelfView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServerName {
            get {
                return ((string)(this["ServerName"]));
            }
            set {
                this["ServerName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowCameraPicture {
            get {
                return ((bool)(this["ShowCameraPicture"]));
            }
            set {
                this["ShowCameraPicture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowChangePageButtonsInDocument {
            get {
                return ((bool)(this["ShowChangePageButtonsInDocument"]));
            }
            set {
                this["ShowChangePageButtonsInDocument"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowMeetingsFromRoomInMeetingList {
            get {
                return ((bool)(this["ShowMeetingsFromRoomInMeetingList"]));
            }
            set {
                this["ShowMeetingsFromRoomInMeetingList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowNewDeviceWindowOnConnect {
            get {
                return ((bool)(this["ShowNewDeviceWindowOnConnect"]));
            }
            set {
                this["ShowNewDeviceWindowOnConnect"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowPreviewWindowWhenJoiningConference {
            get {
                return ((bool)(this["ShowPreviewWindowWhenJoiningConference"]));
            }
            set {
                this["ShowPreviewWindowWhenJoiningConference"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowVideoInformation {
            get {
                return ((bool)(this["ShowVideoInformation"]));
            }
            set {
                this["ShowVideoInformation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowWhiteboadButton {
            get {
                return ((bool)(this["ShowWhiteboadButton"]));
            }
            set {
                this["ShowWhiteboadButton"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int SoftwareRenderingV01 {
            get {
                return ((int)(this["SoftwareRenderingV01"]));
            }
            set {
                this["SoftwareRenderingV01"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SpeakerAgc {
            get {
                return ((bool)(this["SpeakerAgc"]));
            }
            set {
                this["SpeakerAgc"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SpeakerMuteOnJoin {
            get {
                return ((bool)(this["SpeakerMuteOnJoin"]));
            }
            set {
                this["SpeakerMuteOnJoin"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int SpeakerVolume {
            get {
                return ((int)(this["SpeakerVolume"]));
            }
            set {
                this["SpeakerVolume"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SurveyGroupAnswerOpenWithBrowser {
            get {
                return ((bool)(this["SurveyGroupAnswerOpenWithBrowser"]));
            }
            set {
                this["SurveyGroupAnswerOpenWithBrowser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection TenantHistoryList {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["TenantHistoryList"]));
            }
            set {
                this["TenantHistoryList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int TODNormalExit {
            get {
                return ((int)(this["TODNormalExit"]));
            }
            set {
                this["TODNormalExit"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int TonePlayMsec {
            get {
                return ((int)(this["TonePlayMsec"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolbarDockPosition {
            get {
                return ((string)(this["ToolbarDockPosition"]));
            }
            set {
                this["ToolbarDockPosition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolbarMode {
            get {
                return ((string)(this["ToolbarMode"]));
            }
            set {
                this["ToolbarMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolbarOnState {
            get {
                return ((bool)(this["ToolbarOnState"]));
            }
            set {
                this["ToolbarOnState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
            set {
                this["UserName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int VideoLayoutType {
            get {
                return ((int)(this["VideoLayoutType"]));
            }
            set {
                this["VideoLayoutType"] = value;
            }
        }
    }
}
