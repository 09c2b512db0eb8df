namespace MelviNor.Client.Desktop.Application.Resources {
    
    
    public partial class Strings {
        
        public static string ECView_IsSetNoiseGate {
            get {
                return ResourceManager.GetString("ECView_IsSetNoiseGate", resourceCulture);
            }
        }

        public static string ECView_MasterSpeakerVolume {
            get {
                return ResourceManager.GetString("ECView_MasterSpeakerVolume", resourceCulture);
            }
        }
        
        public static string ECView_Mic {
            get {
                return ResourceManager.GetString("ECView_Mic", resourceCulture);
            }
        }
        
        public static string ECView_MicIsNotReady {
            get {
                return ResourceManager.GetString("ECView_MicIsNotReady", resourceCulture);
            }
        }
        
        public static string ECView_MicTesting {
            get {
                return ResourceManager.GetString("ECView_MicTesting", resourceCulture);
            }
        }
        
        public static string ECView_NoiseChecking {
            get {
                return ResourceManager.GetString("ECView_NoiseChecking", resourceCulture);
            }
        }
        
        public static string ECView_NoiseGateLable {
            get {
                return ResourceManager.GetString("ECView_NoiseGateLable", resourceCulture);
            }
        }
        
        public static string ECView_NoiseGateSetting {
            get {
                return ResourceManager.GetString("ECView_NoiseGateSetting", resourceCulture);
            }
        }
        
        public static string ECView_NoiseLevel {
            get {
                return ResourceManager.GetString("ECView_NoiseLevel", resourceCulture);
            }
        }
        
        public static string ECView_OrignalVoice {
            get {
                return ResourceManager.GetString("ECView_OrignalVoice", resourceCulture);
            }
        }
        
        public static string ECView_Small {
            get {
                return ResourceManager.GetString("ECView_Small", resourceCulture);
            }
        }
        
        public static string ECView_Speaker {
            get {
                return ResourceManager.GetString("ECView_Speaker", resourceCulture);
            }
        }
        
        public static string ECView_SpeakerInfo {
            get {
                return ResourceManager.GetString("ECView_SpeakerInfo", resourceCulture);
            }
        }
        
        public static string ECView_SpeakerIsNotReady {
            get {
                return ResourceManager.GetString("ECView_SpeakerIsNotReady", resourceCulture);
            }
        }
        
        public static string ECView_SpkTesting {
            get {
                return ResourceManager.GetString("ECView_SpkTesting", resourceCulture);
            }
        }
        
        public static string ECView_Title {
            get {
                return ResourceManager.GetString("ECView_Title", resourceCulture);
            }
        }
        
        public static string ECView_Volume {
            get {
                return ResourceManager.GetString("ECView_Volume", resourceCulture);
            }
        }
        
        public static string ECView_WaitForPlayRecordedVoice {
            get {
                return ResourceManager.GetString("ECView_WaitForPlayRecordedVoice", resourceCulture);
            }
        }
        
        public static string Edit_Link {
            get {
                return ResourceManager.GetString("Edit_Link", resourceCulture);
            }
        }
        
        public static string EMAIL {
            get {
                return ResourceManager.GetString("EMAIL", resourceCulture);
            }
        }
        
        public static string EnterEmailAddressLabelText {
            get {
                return ResourceManager.GetString("EnterEmailAddressLabelText", resourceCulture);
            }
        }
        
        public static string Error_400 {
            get {
                return ResourceManager.GetString("Error_400", resourceCulture);
            }
        }
        
        public static string Error_404 {
            get {
                return ResourceManager.GetString("Error_404", resourceCulture);
            }
        }
        
        public static string ERROR_INCOMPLETE_FIELDS {
            get {
                return ResourceManager.GetString("ERROR_INCOMPLETE_FIELDS", resourceCulture);
            }
        }
        
        public static string ERROR_PASSWORD_NOTMATCHED {
            get {
                return ResourceManager.GetString("ERROR_PASSWORD_NOTMATCHED", resourceCulture);
            }
        }
        
        public static string ERROR_WRONG_OLDPASSWORD {
            get {
                return ResourceManager.GetString("ERROR_WRONG_OLDPASSWORD", resourceCulture);
            }
        }
        
        public static string ExistUpdate {
            get {
                return ResourceManager.GetString("ExistUpdate", resourceCulture);
            }
        }
        
        public static string FacilitatorOffButtonText {
            get {
                return ResourceManager.GetString("FacilitatorOffButtonText", resourceCulture);
            }
        }
        
        public static string FacilitatorOnButtonText {
            get {
                return ResourceManager.GetString("FacilitatorOnButtonText", resourceCulture);
            }
        }
        
        public static string FailedChangeCameraMute {
            get {
                return ResourceManager.GetString("FailedChangeCameraMute", resourceCulture);
            }
        }
        
        public static string FailedChangeCameraPriority {
            get {
                return ResourceManager.GetString("FailedChangeCameraPriority", resourceCulture);
            }
        }
        
        public static string FailedChangeMicMute {
            get {
                return ResourceManager.GetString("FailedChangeMicMute", resourceCulture);
            }
        }
        
        public static string FailedChangeVideoControlMode {
            get {
                return ResourceManager.GetString("FailedChangeVideoControlMode", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_DoesNotExist {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_DoesNotExist", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_FilesAreUsedInMeetings {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_FilesAreUsedInMeetings", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_General {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_General", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_IsNotAllowedByConfiguration {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_IsNotAllowedByConfiguration", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_IsNotOwnerFile {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_IsNotOwnerFile", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_ServerError {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_ServerError", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Cause_UsedInALiveMeeting {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Cause_UsedInALiveMeeting", resourceCulture);
            }
        }
        
        public static string FailedDeleteFile_Dialog {
            get {
                return ResourceManager.GetString("FailedDeleteFile_Dialog", resourceCulture);
            }
        }
        
        public static string FatalError {
            get {
                return ResourceManager.GetString("FatalError", resourceCulture);
            }
        }
        
        public static string File_Error_PathTooLong {
            get {
                return ResourceManager.GetString("File_Error_PathTooLong", resourceCulture);
            }
        }
        
        public static string File_Error_Save {
            get {
                return ResourceManager.GetString("File_Error_Save", resourceCulture);
            }
        }
        
        public static string File_Error_SizeLimit {
            get {
                return ResourceManager.GetString("File_Error_SizeLimit", resourceCulture);
            }
        }
        
        public static string File_Error_UnsupportedExtension {
            get {
                return ResourceManager.GetString("File_Error_UnsupportedExtension", resourceCulture);
            }
        }
        
        public static string File_Error_UploadFailed {
            get {
                return ResourceManager.GetString("File_Error_UploadFailed", resourceCulture);
            }
        }
        
        public static string File_FileOwner {
            get {
                return ResourceManager.GetString("File_FileOwner", resourceCulture);
            }
        }
        
        public static string File_FileSize {
            get {
                return ResourceManager.GetString("File_FileSize", resourceCulture);
            }
        }
        
        public static string File_Not_Found {
            get {
                return ResourceManager.GetString("File_Not_Found", resourceCulture);
            }
        }
        
        public static string FileCategory_Minutes {
            get {
                return ResourceManager.GetString("FileCategory_Minutes", resourceCulture);
            }
        }
        
        public static string FileCategory_Personal {
            get {
                return ResourceManager.GetString("FileCategory_Personal", resourceCulture);
            }
        }
        
        public static string FileCategory_Presenter {
            get {
                return ResourceManager.GetString("FileCategory_Presenter", resourceCulture);
            }
        }
        
        public static string FileChapter_Add_Label {
            get {
                return ResourceManager.GetString("FileChapter_Add_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_Add_Multiple {
            get {
                return ResourceManager.GetString("FileChapter_Add_Multiple", resourceCulture);
            }
        }
        
        public static string FileChapter_Add_Single {
            get {
                return ResourceManager.GetString("FileChapter_Add_Single", resourceCulture);
            }
        }
        
        public static string FileChapter_AddChapterUntilPreviousPage {
            get {
                return ResourceManager.GetString("FileChapter_AddChapterUntilPreviousPage", resourceCulture);
            }
        }
        
        public static string FileChapter_AutoSplit {
            get {
                return ResourceManager.GetString("FileChapter_AutoSplit", resourceCulture);
            }
        }
        
        public static string FileChapter_AutoSplit_Execute {
            get {
                return ResourceManager.GetString("FileChapter_AutoSplit_Execute", resourceCulture);
            }
        }
        
        public static string FileChapter_AutoSplit_Processing {
            get {
                return ResourceManager.GetString("FileChapter_AutoSplit_Processing", resourceCulture);
            }
        }
        
        public static string FileChapter_AutoSplit_RegisterChapterName {
            get {
                return ResourceManager.GetString("FileChapter_AutoSplit_RegisterChapterName", resourceCulture);
            }
        }
        
        public static string FileChapter_AutoSplit_RegisterMemo {
            get {
                return ResourceManager.GetString("FileChapter_AutoSplit_RegisterMemo", resourceCulture);
            }
        }
        
        public static string FileChapter_ClearAll_Confirmation {
            get {
                return ResourceManager.GetString("FileChapter_ClearAll_Confirmation", resourceCulture);
            }
        }
        
        public static string FileChapter_ClearAll_OK_BTN {
            get {
                return ResourceManager.GetString("FileChapter_ClearAll_OK_BTN", resourceCulture);
            }
        }
        
        public static string FileChapter_Edit_Label {
            get {
                return ResourceManager.GetString("FileChapter_Edit_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_EndPage_Label {
            get {
                return ResourceManager.GetString("FileChapter_EndPage_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_Error_AutoSplit_400 {
            get {
                return ResourceManager.GetString("FileChapter_Error_AutoSplit_400", resourceCulture);
            }
        }
        
        public static string FileChapter_Error_AutoSplit_400_FileSizeExceed {
            get {
                return ResourceManager.GetString("FileChapter_Error_AutoSplit_400_FileSizeExceed", resourceCulture);
            }
        }
        
        public static string FileChapter_Error_AutoSplit_400_NoTargetChapters {
            get {
                return ResourceManager.GetString("FileChapter_Error_AutoSplit_400_NoTargetChapters", resourceCulture);
            }
        }
        
        public static string FileChapter_Error_AutoSplit_403_404 {
            get {
                return ResourceManager.GetString("FileChapter_Error_AutoSplit_403_404", resourceCulture);
            }
        }
        
        public static string FileChapter_Label {
            get {
                return ResourceManager.GetString("FileChapter_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_Name_Label {
            get {
                return ResourceManager.GetString("FileChapter_Name_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_NumPagePerChapter {
            get {
                return ResourceManager.GetString("FileChapter_NumPagePerChapter", resourceCulture);
            }
        }
        
        public static string FileChapter_PageRange {
            get {
                return ResourceManager.GetString("FileChapter_PageRange", resourceCulture);
            }
        }
        
        public static string FileChapter_PinChapterList_Tooltip {
            get {
                return ResourceManager.GetString("FileChapter_PinChapterList_Tooltip", resourceCulture);
            }
        }
        
        public static string FileChapter_SetEndPage_Label {
            get {
                return ResourceManager.GetString("FileChapter_SetEndPage_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_SetStartPage_Label {
            get {
                return ResourceManager.GetString("FileChapter_SetStartPage_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_StartPage_Label {
            get {
                return ResourceManager.GetString("FileChapter_StartPage_Label", resourceCulture);
            }
        }
        
        public static string FileChapter_ViewButtonToolTip {
            get {
                return ResourceManager.GetString("FileChapter_ViewButtonToolTip", resourceCulture);
            }
        }
        
        public static string FileListViewFileProhibitionNoneText {
            get {
                return ResourceManager.GetString("FileListViewFileProhibitionNoneText", resourceCulture);
            }
        }
        
        public static string FileProperty_Details {
            get {
                return ResourceManager.GetString("FileProperty_Details", resourceCulture);
            }
        }
        
        public static string FileProperty_Err_FailToRetrieve {
            get {
                return ResourceManager.GetString("FileProperty_Err_FailToRetrieve", resourceCulture);
            }
        }
        
        public static string FileProperty_Err_FailToUpdate {
            get {
                return ResourceManager.GetString("FileProperty_Err_FailToUpdate", resourceCulture);
            }
        }
        
        public static string FileProperty_FileName {
            get {
                return ResourceManager.GetString("FileProperty_FileName", resourceCulture);
            }
        }
        
        public static string FileProperty_ProhibitDownload {
            get {
                return ResourceManager.GetString("FileProperty_ProhibitDownload", resourceCulture);
            }
        }
        
        public static string FileProperty_ProhibitDownload_OriginalFile {
            get {
                return ResourceManager.GetString("FileProperty_ProhibitDownload_OriginalFile", resourceCulture);
            }
        }
        
        public static string FileProperty_ProhibitDownload_PDFWithNotes {
            get {
                return ResourceManager.GetString("FileProperty_ProhibitDownload_PDFWithNotes", resourceCulture);
            }
        }
        
        public static string FileProperty_Update {
            get {
                return ResourceManager.GetString("FileProperty_Update", resourceCulture);
            }
        }
        
        public static string FirstLogin_HeaderTitle {
            get {
                return ResourceManager.GetString("FirstLogin_HeaderTitle", resourceCulture);
            }
        }
        
        public static string FirstLogin_Message {
            get {
                return ResourceManager.GetString("FirstLogin_Message", resourceCulture);
            }
        }
        
        public static string FollowTalkerMode {
            get {
                return ResourceManager.GetString("FollowTalkerMode", resourceCulture);
            }
        }
        
        public static string FollowTalkerModeTooltip {
            get {
                return ResourceManager.GetString("FollowTalkerModeTooltip", resourceCulture);
            }
        }
        
        public static string FontColor {
            get {
                return ResourceManager.GetString("FontColor", resourceCulture);
            }
        }
        
        public static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }
        
        public static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }
        
        public static string ForgotPassword_Body {
            get {
                return ResourceManager.GetString("ForgotPassword_Body", resourceCulture);
            }
        }
        
        public static string ForgotPassword_CheckMailBody {
            get {
                return ResourceManager.GetString("ForgotPassword_CheckMailBody", resourceCulture);
            }
        }
        
        public static string ForgotPassword_CheckMailHeader {
            get {
                return ResourceManager.GetString("ForgotPassword_CheckMailHeader", resourceCulture);
            }
        }
        
        public static string ForgotPassword_Header {
            get {
                return ResourceManager.GetString("ForgotPassword_Header", resourceCulture);
            }
        }
        
        public static string ForgotPassword_ResetMyPassword {
            get {
                return ResourceManager.GetString("ForgotPassword_ResetMyPassword", resourceCulture);
            }
        }
        
        public static string ForgotPassword_UserLabel {
            get {
                return ResourceManager.GetString("ForgotPassword_UserLabel", resourceCulture);
            }
        }
        
        public static string FormalLabelText {
            get {
                return ResourceManager.GetString("FormalLabelText", resourceCulture);
            }
        }
        
        public static string FromBeginning {
            get {
                return ResourceManager.GetString("FromBeginning", resourceCulture);
            }
        }
        
        public static string GET_CAMERA_FAILED {
            get {
                return ResourceManager.GetString("GET_CAMERA_FAILED", resourceCulture);
            }
        }
        
        public static string GoToLoginPage {
            get {
                return ResourceManager.GetString("GoToLoginPage", resourceCulture);
            }
        }
        
        public static string Group_ErrorInAddingNewGroups {
            get {
                return ResourceManager.GetString("Group_ErrorInAddingNewGroups", resourceCulture);
            }
        }
        
        public static string Guest_AccessCode {
            get {
                return ResourceManager.GetString("Guest_AccessCode", resourceCulture);
            }
        }
        
        public static string Guest_DisplayAccessInfo {
            get {
                return ResourceManager.GetString("Guest_DisplayAccessInfo", resourceCulture);
            }
        }
        
        public static string Guest_EmailLabel {
            get {
                return ResourceManager.GetString("Guest_EmailLabel", resourceCulture);
            }
        }
        
        public static string Guest_EmailNoteLabel {
            get {
                return ResourceManager.GetString("Guest_EmailNoteLabel", resourceCulture);
            }
        }
        
        public static string Guest_Error_InvalidAccessCode {
            get {
                return ResourceManager.GetString("Guest_Error_InvalidAccessCode", resourceCulture);
            }
        }
        
        public static string Guest_Error_InvalidEmail {
            get {
                return ResourceManager.GetString("Guest_Error_InvalidEmail", resourceCulture);
            }
        }
        
        public static string Guest_Error_MeetingEnding {
            get {
                return ResourceManager.GetString("Guest_Error_MeetingEnding", resourceCulture);
            }
        }
        
        public static string Guest_FailedAccessToLibrary {
            get {
                return ResourceManager.GetString("Guest_FailedAccessToLibrary", resourceCulture);
            }
        }
        
        public static string Guest_Joining_Meeting_Title {
            get {
                return ResourceManager.GetString("Guest_Joining_Meeting_Title", resourceCulture);
            }
        }
        
        public static string Guest_Login_InvalidAccessCodeOrEmailAddressMessage {
            get {
                return ResourceManager.GetString("Guest_Login_InvalidAccessCodeOrEmailAddressMessage", resourceCulture);
            }
        }
        
        public static string Guest_Login_InvalidAttempt {
            get {
                return ResourceManager.GetString("Guest_Login_InvalidAttempt", resourceCulture);
            }
        }
        
        public static string Guest_Login_Name_Label_ForMeetingKey {
            get {
                return ResourceManager.GetString("Guest_Login_Name_Label_ForMeetingKey", resourceCulture);
            }
        }
        
        public static string Guest_NameLabel {
            get {
                return ResourceManager.GetString("Guest_NameLabel", resourceCulture);
            }
        }
        
        public static string GuestAddFailedMessage {
            get {
                return ResourceManager.GetString("GuestAddFailedMessage", resourceCulture);
            }
        }
        
        public static string GuestEmailLabelText {
            get {
                return ResourceManager.GetString("GuestEmailLabelText", resourceCulture);
            }
        }
        
        public static string GuestJoinRequestRejected {
            get {
                return ResourceManager.GetString("GuestJoinRequestRejected", resourceCulture);
            }
        }
        
        public static string GuestLabelText {
            get {
                return ResourceManager.GetString("GuestLabelText", resourceCulture);
            }
        }
        
        public static string GuestLibrarySetting_Days {
            get {
                return ResourceManager.GetString("GuestLibrarySetting_Days", resourceCulture);
            }
        }
        
        public static string GuestLibrarySetting_EndDate {
            get {
                return ResourceManager.GetString("GuestLibrarySetting_EndDate", resourceCulture);
            }
        }
        
        public static string GuestLibrarySetting_Explanation {
            get {
                return ResourceManager.GetString("GuestLibrarySetting_Explanation", resourceCulture);
            }
        }
        
        public static string GuestLibrarySetting_Label {
            get {
                return ResourceManager.GetString("GuestLibrarySetting_Label", resourceCulture);
            }
        }
        
        public static string GuestNameLabelText {
            get {
                return ResourceManager.GetString("GuestNameLabelText", resourceCulture);
            }
        }
        
        public static string HelpOff {
            get {
                return ResourceManager.GetString("HelpOff", resourceCulture);
            }
        }
        
        public static string HelpOn {
            get {
                return ResourceManager.GetString("HelpOn", resourceCulture);
            }
        }
        
        public static string HelpOnSwitchTooltip {
            get {
                return ResourceManager.GetString("HelpOnSwitchTooltip", resourceCulture);
            }
        }
        
        public static string HideAllHints {
            get {
                return ResourceManager.GetString("HideAllHints", resourceCulture);
            }
        }
        
        public static string High_Pass_Filter {
            get {
                return ResourceManager.GetString("High_Pass_Filter", resourceCulture);
            }
        }
        
        public static string HighReceiveRateTooltip {
            get {
                return ResourceManager.GetString("HighReceiveRateTooltip", resourceCulture);
            }
        }
        
        public static string Hint_DragDropAddParticipant {
            get {
                return ResourceManager.GetString("Hint_DragDropAddParticipant", resourceCulture);
            }
        }
        
        public static string Hint_IECaptureButtonHelp {
            get {
                return ResourceManager.GetString("Hint_IECaptureButtonHelp", resourceCulture);
            }
        }
        
        public static string Hint_MeetingNormalParticipantVideoHelp {
            get {
                return ResourceManager.GetString("Hint_MeetingNormalParticipantVideoHelp", resourceCulture);
            }
        }
        
        public static string Hint_MeetingParticipantButtonHelp {
            get {
                return ResourceManager.GetString("Hint_MeetingParticipantButtonHelp", resourceCulture);
            }
        }
        
        public static string Hint_SpeakerHelp {
            get {
                return ResourceManager.GetString("Hint_SpeakerHelp", resourceCulture);
            }
        }
        
        public static string Hint_StartIEButtonHelp {
            get {
                return ResourceManager.GetString("Hint_StartIEButtonHelp", resourceCulture);
            }
        }
        
        public static string Hint_UseWindowsCommunicationDevice {
            get {
                return ResourceManager.GetString("Hint_UseWindowsCommunicationDevice", resourceCulture);
            }
        }
        
        public static string Hint_WizardNoiseTestHelp {
            get {
                return ResourceManager.GetString("Hint_WizardNoiseTestHelp", resourceCulture);
            }
        }
        
        public static string Hint_WizardVoiceTestHelp {
            get {
                return ResourceManager.GetString("Hint_WizardVoiceTestHelp", resourceCulture);
            }
        }
        
        public static string HoursLabelText {
            get {
                return ResourceManager.GetString("HoursLabelText", resourceCulture);
            }
        }
        
        public static string ImageCountLimitError {
            get {
                return ResourceManager.GetString("ImageCountLimitError", resourceCulture);
            }
        }
        
        public static string ImageSizeLimitError {
            get {
                return ResourceManager.GetString("ImageSizeLimitError", resourceCulture);
            }
        }
        
        public static string ImageUploadFailed {
            get {
                return ResourceManager.GetString("ImageUploadFailed", resourceCulture);
            }
        }
        
        public static string InFormalLabelText {
            get {
                return ResourceManager.GetString("InFormalLabelText", resourceCulture);
            }
        }
        
        public static string InformationMessage_ChangedToNormalMode {
            get {
                return ResourceManager.GetString("InformationMessage_ChangedToNormalMode", resourceCulture);
            }
        }
        
        public static string InformationMessage_ChangedToSeminarMode {
            get {
                return ResourceManager.GetString("InformationMessage_ChangedToSeminarMode", resourceCulture);
            }
        }
        
        public static string InformationMessage_SyncAll {
            get {
                return ResourceManager.GetString("InformationMessage_SyncAll", resourceCulture);
            }
        }
        
        public static string InMeeting_AttachFiles_404_Error {
            get {
                return ResourceManager.GetString("InMeeting_AttachFiles_404_Error", resourceCulture);
            }
        }
        
        public static string InMeeting_AttachFiles_406_Error {
            get {
                return ResourceManager.GetString("InMeeting_AttachFiles_406_Error", resourceCulture);
            }
        }
        
        public static string InstallerDownloadingMessage {
            get {
                return ResourceManager.GetString("InstallerDownloadingMessage", resourceCulture);
            }
        }
        
        public static string InstallerDownloadingTitle {
            get {
                return ResourceManager.GetString("InstallerDownloadingTitle", resourceCulture);
            }
        }
        
        public static string InstantMeetingButtonText {
            get {
                return ResourceManager.GetString("InstantMeetingButtonText", resourceCulture);
            }
        }
        
        public static string InstantMeetingText {
            get {
                return ResourceManager.GetString("InstantMeetingText", resourceCulture);
            }
        }
        
        public static string INVALID_LOGIN_ATTEMPT {
            get {
                return ResourceManager.GetString("INVALID_LOGIN_ATTEMPT", resourceCulture);
            }
        }
        
        public static string INVALID_SERVER_NAME {
            get {
                return ResourceManager.GetString("INVALID_SERVER_NAME", resourceCulture);
            }
        }
        
        public static string INVALID_USER_PASSWORD {
            get {
                return ResourceManager.GetString("INVALID_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string InvalidEmailAddressLabelText {
            get {
                return ResourceManager.GetString("InvalidEmailAddressLabelText", resourceCulture);
            }
        }
        
        public static string InvalidImageFormatError {
            get {
                return ResourceManager.GetString("InvalidImageFormatError", resourceCulture);
            }
        }
        
        public static string InvalidServerName_Or_NetworkProblem {
            get {
                return ResourceManager.GetString("InvalidServerName_Or_NetworkProblem", resourceCulture);
            }
        }
        
        public static string InviteTVConference_Error_Reason_AlreadyConnected {
            get {
                return ResourceManager.GetString("InviteTVConference_Error_Reason_AlreadyConnected", resourceCulture);
            }
        }
        
        public static string InviteTVConference_Error_Reason_LimitOver {
            get {
                return ResourceManager.GetString("InviteTVConference_Error_Reason_LimitOver", resourceCulture);
            }
        }
        
        public static string InviteTVConference_Error_Reason_NoRight {
            get {
                return ResourceManager.GetString("InviteTVConference_Error_Reason_NoRight", resourceCulture);
            }
        }
        
        public static string InviteTVConference_Error_Reason_ServerError {
            get {
                return ResourceManager.GetString("InviteTVConference_Error_Reason_ServerError", resourceCulture);
            }
        }
        
        public static string InviteTVConference_Success_Message {
            get {
                return ResourceManager.GetString("InviteTVConference_Success_Message", resourceCulture);
            }
        }
        
        public static string InviteTVConferenceWindow_Address {
            get {
                return ResourceManager.GetString("InviteTVConferenceWindow_Address", resourceCulture);
            }
        }
        
        public static string InviteTVConferenceWindow_Call {
            get {
                return ResourceManager.GetString("InviteTVConferenceWindow_Call", resourceCulture);
            }
        }
        
        public static string InviteTVConferenceWindow_Name {
            get {
                return ResourceManager.GetString("InviteTVConferenceWindow_Name", resourceCulture);
            }
        }
        
        public static string InviteTVConferenceWindow_Profile {
            get {
                return ResourceManager.GetString("InviteTVConferenceWindow_Profile", resourceCulture);
            }
        }
        
        public static string InviteTVConferenceWindow_Tone {
            get {
                return ResourceManager.GetString("InviteTVConferenceWindow_Tone", resourceCulture);
            }
        }
        
        public static string InviteTVConferenceWindowTitle {
            get {
                return ResourceManager.GetString("InviteTVConferenceWindowTitle", resourceCulture);
            }
        }
        
        public static string IssueGuestLink_BrowserURL_Label {
            get {
                return ResourceManager.GetString("IssueGuestLink_BrowserURL_Label", resourceCulture);
            }
        }
        
        public static string IssueGuestLink_IssueGuestLink_Label {
            get {
                return ResourceManager.GetString("IssueGuestLink_IssueGuestLink_Label", resourceCulture);
            }
        }
        
        public static string IssueGuestLink_IssuingLink_Label {
            get {
                return ResourceManager.GetString("IssueGuestLink_IssuingLink_Label", resourceCulture);
            }
        }
        
        public static string IssueGuestLink_NativeURL_Label {
            get {
                return ResourceManager.GetString("IssueGuestLink_NativeURL_Label", resourceCulture);
            }
        }
        
        public static string JoinButtonText {
            get {
                return ResourceManager.GetString("JoinButtonText", resourceCulture);
            }
        }
        
        public static string Joining_Meeting_Message {
            get {
                return ResourceManager.GetString("Joining_Meeting_Message", resourceCulture);
            }
        }
        
        public static string JoiningConference {
            get {
                return ResourceManager.GetString("JoiningConference", resourceCulture);
            }
        }
        
        public static string JoinMeeting_DualJoin {
            get {
                return ResourceManager.GetString("JoinMeeting_DualJoin", resourceCulture);
            }
        }
        
        public static string JoinMeeting_Error_UsingProtocolHandler {
            get {
                return ResourceManager.GetString("JoinMeeting_Error_UsingProtocolHandler", resourceCulture);
            }
        }
        
        public static string JoinMeeting_GettingMeetings {
            get {
                return ResourceManager.GetString("JoinMeeting_GettingMeetings", resourceCulture);
            }
        }
        
        public static string JoinMeeting_GettingMeetings_Error {
            get {
                return ResourceManager.GetString("JoinMeeting_GettingMeetings_Error", resourceCulture);
            }
        }
        
        public static string JoinMeeting_MultipleJoinSameMeetingVideoDialog {
            get {
                return ResourceManager.GetString("JoinMeeting_MultipleJoinSameMeetingVideoDialog", resourceCulture);
            }
        }
        
        public static string JoinMeeting_MultipleJoinSameMeetingVideoDialog_NotUse {
            get {
                return ResourceManager.GetString("JoinMeeting_MultipleJoinSameMeetingVideoDialog_NotUse", resourceCulture);
            }
        }
        
        public static string JoinMeeting_MultipleJoinSameMeetingVideoDialog_Use {
            get {
                return ResourceManager.GetString("JoinMeeting_MultipleJoinSameMeetingVideoDialog_Use", resourceCulture);
            }
        }
        
        public static string JoinStatus_AlreadyJoined {
            get {
                return ResourceManager.GetString("JoinStatus_AlreadyJoined", resourceCulture);
            }
        }
        
        public static string JoinStatus_DeviceBlocked {
            get {
                return ResourceManager.GetString("JoinStatus_DeviceBlocked", resourceCulture);
            }
        }
        
        public static string JoinStatus_Full {
            get {
                return ResourceManager.GetString("JoinStatus_Full", resourceCulture);
            }
        }
        
        public static string JoinStatus_InvalidMeetingID {
            get {
                return ResourceManager.GetString("JoinStatus_InvalidMeetingID", resourceCulture);
            }
        }
        
        public static string JoinStatus_JoinBlocked {
            get {
                return ResourceManager.GetString("JoinStatus_JoinBlocked", resourceCulture);
            }
        }
        
        public static string JoinStatus_JoinError {
            get {
                return ResourceManager.GetString("JoinStatus_JoinError", resourceCulture);
            }
        }
        
        public static string JoinStatus_JoinRejected {
            get {
                return ResourceManager.GetString("JoinStatus_JoinRejected", resourceCulture);
            }
        }
        
        public static string JoinStatus_MeetingConcurrentConnectionLimitExceeded {
            get {
                return ResourceManager.GetString("JoinStatus_MeetingConcurrentConnectionLimitExceeded", resourceCulture);
            }
        }
        
        public static string JoinStatus_MeetingIsEnding {
            get {
                return ResourceManager.GetString("JoinStatus_MeetingIsEnding", resourceCulture);
            }
        }
        
        public static string JoinStatus_TenantConcurrentConnectionLimitExceeded {
            get {
                return ResourceManager.GetString("JoinStatus_TenantConcurrentConnectionLimitExceeded", resourceCulture);
            }
        }
        
        public static string JoinStatus_WaitingForOrganizerApproval {
            get {
                return ResourceManager.GetString("JoinStatus_WaitingForOrganizerApproval", resourceCulture);
            }
        }
        
        public static string JoinText {
            get {
                return ResourceManager.GetString("JoinText", resourceCulture);
            }
        }
    }
}
