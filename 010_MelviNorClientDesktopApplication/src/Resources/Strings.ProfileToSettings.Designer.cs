namespace MelviNor.Client.Desktop.Application.Resources {
    public partial class Strings {

        public static string Profile_InvalidImageFormat {
            get {
                return ResourceManager.GetString("Profile_InvalidImageFormat", resourceCulture);
            }
        }
        
        public static string Profile_InvalidLastNameKanaChar {
            get {
                return ResourceManager.GetString("Profile_InvalidLastNameKanaChar", resourceCulture);
            }
        }
        
        public static string Profile_InvalidLastNameKanaLengthError {
            get {
                return ResourceManager.GetString("Profile_InvalidLastNameKanaLengthError", resourceCulture);
            }
        }
        
        public static string Profile_InvalidLastNameLengthError {
            get {
                return ResourceManager.GetString("Profile_InvalidLastNameLengthError", resourceCulture);
            }
        }
        
        public static string Profile_InvalidPasswordFormat {
            get {
                return ResourceManager.GetString("Profile_InvalidPasswordFormat", resourceCulture);
            }
        }
        
        public static string Profile_InvalidPasswordLengthError {
            get {
                return ResourceManager.GetString("Profile_InvalidPasswordLengthError", resourceCulture);
            }
        }
        
        public static string Profile_JobTitle {
            get {
                return ResourceManager.GetString("Profile_JobTitle", resourceCulture);
            }
        }
        
        public static string Profile_Kana {
            get {
                return ResourceManager.GetString("Profile_Kana", resourceCulture);
            }
        }
        
        public static string Profile_Language {
            get {
                return ResourceManager.GetString("Profile_Language", resourceCulture);
            }
        }
        
        public static string Profile_LastName {
            get {
                return ResourceManager.GetString("Profile_LastName", resourceCulture);
            }
        }
        
        public static string Profile_LimitedUser {
            get {
                return ResourceManager.GetString("Profile_LimitedUser", resourceCulture);
            }
        }
        
        public static string Profile_Password {
            get {
                return ResourceManager.GetString("Profile_Password", resourceCulture);
            }
        }
        
        public static string Profile_Position {
            get {
                return ResourceManager.GetString("Profile_Position", resourceCulture);
            }
        }
        
        public static string Profile_RegisteredDevices {
            get {
                return ResourceManager.GetString("Profile_RegisteredDevices", resourceCulture);
            }
        }
        
        public static string Profile_ResetProfPic {
            get {
                return ResourceManager.GetString("Profile_ResetProfPic", resourceCulture);
            }
        }
        
        public static string Profile_UsedDiskSpace {
            get {
                return ResourceManager.GetString("Profile_UsedDiskSpace", resourceCulture);
            }
        }
        
        public static string PROGRESS {
            get {
                return ResourceManager.GetString("PROGRESS", resourceCulture);
            }
        }
        
        public static string ProxyCredentialsWindowTitle {
            get {
                return ResourceManager.GetString("ProxyCredentialsWindowTitle", resourceCulture);
            }
        }
        
        public static string ProxyLoginTitle {
            get {
                return ResourceManager.GetString("ProxyLoginTitle", resourceCulture);
            }
        }
        
        public static string QualityIndicator_AppShare {
            get {
                return ResourceManager.GetString("QualityIndicator_AppShare", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Audio {
            get {
                return ResourceManager.GetString("QualityIndicator_Audio", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Delayed {
            get {
                return ResourceManager.GetString("QualityIndicator_Delayed", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Framerate {
            get {
                return ResourceManager.GetString("QualityIndicator_Framerate", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Quality {
            get {
                return ResourceManager.GetString("QualityIndicator_Quality", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Receiving {
            get {
                return ResourceManager.GetString("QualityIndicator_Receiving", resourceCulture);
            }
        }
        
        public static string QualityIndicator_ReceivingPoor {
            get {
                return ResourceManager.GetString("QualityIndicator_ReceivingPoor", resourceCulture);
            }
        }
        
        public static string QualityIndicator_ReceivingPoorAndDelayed {
            get {
                return ResourceManager.GetString("QualityIndicator_ReceivingPoorAndDelayed", resourceCulture);
            }
        }
        
        public static string QualityIndicator_ReceivingSendingPoor {
            get {
                return ResourceManager.GetString("QualityIndicator_ReceivingSendingPoor", resourceCulture);
            }
        }
        
        public static string QualityIndicator_ReceivingSendingPoorAndDelayed {
            get {
                return ResourceManager.GetString("QualityIndicator_ReceivingSendingPoorAndDelayed", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Resolution {
            get {
                return ResourceManager.GetString("QualityIndicator_Resolution", resourceCulture);
            }
        }
        
        public static string QualityIndicator_SendingPoor {
            get {
                return ResourceManager.GetString("QualityIndicator_SendingPoor", resourceCulture);
            }
        }
        
        public static string QualityIndicator_SendingPoorAndDelayed {
            get {
                return ResourceManager.GetString("QualityIndicator_SendingPoorAndDelayed", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Signal {
            get {
                return ResourceManager.GetString("QualityIndicator_Signal", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Speed {
            get {
                return ResourceManager.GetString("QualityIndicator_Speed", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Total {
            get {
                return ResourceManager.GetString("QualityIndicator_Total", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Transmitting {
            get {
                return ResourceManager.GetString("QualityIndicator_Transmitting", resourceCulture);
            }
        }
        
        public static string QualityIndicator_Video {
            get {
                return ResourceManager.GetString("QualityIndicator_Video", resourceCulture);
            }
        }
        
        public static string RefreshButtonText {
            get {
                return ResourceManager.GetString("RefreshButtonText", resourceCulture);
            }
        }
        
        public static string Registration_Buttons_Activate_Login {
            get {
                return ResourceManager.GetString("Registration_Buttons_Activate_Login", resourceCulture);
            }
        }
        
        public static string Registration_Buttons_Back_To_Login {
            get {
                return ResourceManager.GetString("Registration_Buttons_Back_To_Login", resourceCulture);
            }
        }
        
        public static string Registration_Buttons_Back_To_Registration {
            get {
                return ResourceManager.GetString("Registration_Buttons_Back_To_Registration", resourceCulture);
            }
        }
        
        public static string Registration_Buttons_Continue {
            get {
                return ResourceManager.GetString("Registration_Buttons_Continue", resourceCulture);
            }
        }
        
        public static string Registration_Buttons_InputCode {
            get {
                return ResourceManager.GetString("Registration_Buttons_InputCode", resourceCulture);
            }
        }
        
        public static string Registration_Buttons_RequestCode {
            get {
                return ResourceManager.GetString("Registration_Buttons_RequestCode", resourceCulture);
            }
        }
        
        public static string Registration_Header {
            get {
                return ResourceManager.GetString("Registration_Header", resourceCulture);
            }
        }
        
        public static string Registration_Message_Failed {
            get {
                return ResourceManager.GetString("Registration_Message_Failed", resourceCulture);
            }
        }
        
        public static string Registration_Message_InputKey_From_Admin {
            get {
                return ResourceManager.GetString("Registration_Message_InputKey_From_Admin", resourceCulture);
            }
        }
        
        public static string Registration_Message_InputKey_From_Mail {
            get {
                return ResourceManager.GetString("Registration_Message_InputKey_From_Mail", resourceCulture);
            }
        }
        
        public static string Registration_Message_Required {
            get {
                return ResourceManager.GetString("Registration_Message_Required", resourceCulture);
            }
        }
        
        public static string Registration_Message_Success {
            get {
                return ResourceManager.GetString("Registration_Message_Success", resourceCulture);
            }
        }
        
        public static string Registration_Note {
            get {
                return ResourceManager.GetString("Registration_Note", resourceCulture);
            }
        }
        
        public static string Registration_Title_Failed {
            get {
                return ResourceManager.GetString("Registration_Title_Failed", resourceCulture);
            }
        }
        
        public static string Registration_Title_Required {
            get {
                return ResourceManager.GetString("Registration_Title_Required", resourceCulture);
            }
        }
        
        public static string Registration_Title_Success {
            get {
                return ResourceManager.GetString("Registration_Title_Success", resourceCulture);
            }
        }
        
        public static string RememberMe {
            get {
                return ResourceManager.GetString("RememberMe", resourceCulture);
            }
        }
        
        public static string Remove_Link {
            get {
                return ResourceManager.GetString("Remove_Link", resourceCulture);
            }
        }
        
        public static string RemoveButtonText {
            get {
                return ResourceManager.GetString("RemoveButtonText", resourceCulture);
            }
        }
        
        public static string RenameButtonText {
            get {
                return ResourceManager.GetString("RenameButtonText", resourceCulture);
            }
        }
        
        public static string ReorderButtonText {
            get {
                return ResourceManager.GetString("ReorderButtonText", resourceCulture);
            }
        }
        
        public static string ResendMailDialog_NotSend_Meeting_Message {
            get {
                return ResourceManager.GetString("ResendMailDialog_NotSend_Meeting_Message", resourceCulture);
            }
        }
        
        public static string ResendMailDialog_NotSend_Room_Message {
            get {
                return ResourceManager.GetString("ResendMailDialog_NotSend_Room_Message", resourceCulture);
            }
        }
        
        public static string ResendMailDialog_Resend_Button {
            get {
                return ResourceManager.GetString("ResendMailDialog_Resend_Button", resourceCulture);
            }
        }
        
        public static string ResendMailDialog_Resend_Message {
            get {
                return ResourceManager.GetString("ResendMailDialog_Resend_Message", resourceCulture);
            }
        }
        
        public static string Reset_Setting {
            get {
                return ResourceManager.GetString("Reset_Setting", resourceCulture);
            }
        }
        
        public static string RetrievingData {
            get {
                return ResourceManager.GetString("RetrievingData", resourceCulture);
            }
        }
        
        public static string rnnoise_Licence {
            get {
                return ResourceManager.GetString("rnnoise_Licence", resourceCulture);
            }
        }
        
        public static string SameAsFacilitator {
            get {
                return ResourceManager.GetString("SameAsFacilitator", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveButtonText {
            get {
                return ResourceManager.GetString("SaveButtonText", resourceCulture);
            }
        }
        
        public static string SaveImageFileFailed {
            get {
                return ResourceManager.GetString("SaveImageFileFailed", resourceCulture);
            }
        }
        
        public static string SavingData {
            get {
                return ResourceManager.GetString("SavingData", resourceCulture);
            }
        }
        
        public static string ScreenCapture_Capture {
            get {
                return ResourceManager.GetString("ScreenCapture_Capture", resourceCulture);
            }
        }
        
        public static string ScreenCapture_CaptureInfoMessage {
            get {
                return ResourceManager.GetString("ScreenCapture_CaptureInfoMessage", resourceCulture);
            }
        }
        
        public static string ScreenCapture_DesktopCaptureLabel {
            get {
                return ResourceManager.GetString("ScreenCapture_DesktopCaptureLabel", resourceCulture);
            }
        }
        
        public static string ScreenCapture_DesktopCaptureTitle {
            get {
                return ResourceManager.GetString("ScreenCapture_DesktopCaptureTitle", resourceCulture);
            }
        }
        
        public static string ScreenCapture_IECapturing {
            get {
                return ResourceManager.GetString("ScreenCapture_IECapturing", resourceCulture);
            }
        }
        
        public static string ScreencaptureButtonTooltip {
            get {
                return ResourceManager.GetString("ScreencaptureButtonTooltip", resourceCulture);
            }
        }
        
        public static string ScreenCaptureRemindText {
            get {
                return ResourceManager.GetString("ScreenCaptureRemindText", resourceCulture);
            }
        }
        
        public static string Search_LibraryPeriod_AllDate {
            get {
                return ResourceManager.GetString("Search_LibraryPeriod_AllDate", resourceCulture);
            }
        }
        
        public static string Search_LibraryPeriod_SpecificPeriod {
            get {
                return ResourceManager.GetString("Search_LibraryPeriod_SpecificPeriod", resourceCulture);
            }
        }
        
        public static string Search_LibraryPeriod_TodayOrPast {
            get {
                return ResourceManager.GetString("Search_LibraryPeriod_TodayOrPast", resourceCulture);
            }
        }
        
        public static string SEARCH_NOTE {
            get {
                return ResourceManager.GetString("SEARCH_NOTE", resourceCulture);
            }
        }
        
        public static string SearchMeetingDialogText {
            get {
                return ResourceManager.GetString("SearchMeetingDialogText", resourceCulture);
            }
        }
        
        public static string SearchPanel_Button_Label_Search {
            get {
                return ResourceManager.GetString("SearchPanel_Button_Label_Search", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_AllPeriod {
            get {
                return ResourceManager.GetString("SearchPanel_Label_AllPeriod", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_EndDate {
            get {
                return ResourceManager.GetString("SearchPanel_Label_EndDate", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_Keyword {
            get {
                return ResourceManager.GetString("SearchPanel_Label_Keyword", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_Period {
            get {
                return ResourceManager.GetString("SearchPanel_Label_Period", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchDisplayToolTip {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchDisplayToolTip", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchHint {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchHint", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchPeriod {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchPeriod", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchPeriod_LastMonth {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchPeriod_LastMonth", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchPeriod_LastWeek {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchPeriod_LastWeek", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchPeriod_Today {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchPeriod_Today", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_SearchPeriod_TodayOrLater {
            get {
                return ResourceManager.GetString("SearchPanel_Label_SearchPeriod_TodayOrLater", resourceCulture);
            }
        }
        
        public static string SearchPanel_Label_StartDate {
            get {
                return ResourceManager.GetString("SearchPanel_Label_StartDate", resourceCulture);
            }
        }
        
        public static string SearchResultLabelText {
            get {
                return ResourceManager.GetString("SearchResultLabelText", resourceCulture);
            }
        }
        
        public static string SECOND {
            get {
                return ResourceManager.GetString("SECOND", resourceCulture);
            }
        }
        
        public static string SelectConferenceType_Vidyo {
            get {
                return ResourceManager.GetString("SelectConferenceType_Vidyo", resourceCulture);
            }
        }
        
        public static string SelectConferenceType_Voice {
            get {
                return ResourceManager.GetString("SelectConferenceType_Voice", resourceCulture);
            }
        }
        
        public static string SelectFileButtonText {
            get {
                return ResourceManager.GetString("SelectFileButtonText", resourceCulture);
            }
        }
        
        public static string SelectGuestAutoJoin {
            get {
                return ResourceManager.GetString("SelectGuestAutoJoin", resourceCulture);
            }
        }
        
        public static string SelfBooking_AskDelete {
            get {
                return ResourceManager.GetString("SelfBooking_AskDelete", resourceCulture);
            }
        }
        
        public static string SelfBooking_AskSaveMeeting {
            get {
                return ResourceManager.GetString("SelfBooking_AskSaveMeeting", resourceCulture);
            }
        }
        
        public static string SelfBooking_BookedNotifMail {
            get {
                return ResourceManager.GetString("SelfBooking_BookedNotifMail", resourceCulture);
            }
        }
        
        public static string SelfBooking_CancellationDate {
            get {
                return ResourceManager.GetString("SelfBooking_CancellationDate", resourceCulture);
            }
        }
        
        public static string SelfBooking_DoNotSend {
            get {
                return ResourceManager.GetString("SelfBooking_DoNotSend", resourceCulture);
            }
        }
        
        public static string SelfBooking_Err_CancelDateLaterThanMeetingStart {
            get {
                return ResourceManager.GetString("SelfBooking_Err_CancelDateLaterThanMeetingStart", resourceCulture);
            }
        }
        
        public static string SelfBooking_Err_CancelDateLessThanEnd {
            get {
                return ResourceManager.GetString("SelfBooking_Err_CancelDateLessThanEnd", resourceCulture);
            }
        }
        
        public static string SelfBooking_Err_EndLaterThanMeetingStart {
            get {
                return ResourceManager.GetString("SelfBooking_Err_EndLaterThanMeetingStart", resourceCulture);
            }
        }
        
        public static string SelfBooking_Err_EndLessThanStart {
            get {
                return ResourceManager.GetString("SelfBooking_Err_EndLessThanStart", resourceCulture);
            }
        }
        
        public static string SelfBooking_Err_StartLaterThanMeetingStart {
            get {
                return ResourceManager.GetString("SelfBooking_Err_StartLaterThanMeetingStart", resourceCulture);
            }
        }
        
        public static string SelfBooking_FailedSave {
            get {
                return ResourceManager.GetString("SelfBooking_FailedSave", resourceCulture);
            }
        }
        
        public static string SelfBooking_GuestCapacity {
            get {
                return ResourceManager.GetString("SelfBooking_GuestCapacity", resourceCulture);
            }
        }
        
        public static string SelfBooking_Label {
            get {
                return ResourceManager.GetString("SelfBooking_Label", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Booked {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Booked", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_AccessCode {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_AccessCode", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_Email {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_Email", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_Kana {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_Kana", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_Name {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_Name", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_PhoneNo {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_PhoneNo", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_Remarks1 {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_Remarks1", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Dlg_Remarks2 {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Dlg_Remarks2", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_List_Email {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_List_Email", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_List_Kana {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_List_Kana", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_List_Name {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_List_Name", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_List_Status {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_List_Status", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Prebooked {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Prebooked", resourceCulture);
            }
        }
        
        public static string SelfBooking_Pariticipant_Status {
            get {
                return ResourceManager.GetString("SelfBooking_Pariticipant_Status", resourceCulture);
            }
        }
        
        public static string SelfBooking_ParticipantCountNote {
            get {
                return ResourceManager.GetString("SelfBooking_ParticipantCountNote", resourceCulture);
            }
        }
        
        public static string SelfBooking_Participants {
            get {
                return ResourceManager.GetString("SelfBooking_Participants", resourceCulture);
            }
        }
        
        public static string SelfBooking_SameBookingEndDate {
            get {
                return ResourceManager.GetString("SelfBooking_SameBookingEndDate", resourceCulture);
            }
        }
        
        public static string SelfBooking_Schedule {
            get {
                return ResourceManager.GetString("SelfBooking_Schedule", resourceCulture);
            }
        }
        
        public static string SelfBooking_SendFacilitator {
            get {
                return ResourceManager.GetString("SelfBooking_SendFacilitator", resourceCulture);
            }
        }
        
        public static string SelfBooking_SendOrganizer {
            get {
                return ResourceManager.GetString("SelfBooking_SendOrganizer", resourceCulture);
            }
        }
        
        public static string SelfBooking_Setting {
            get {
                return ResourceManager.GetString("SelfBooking_Setting", resourceCulture);
            }
        }
        
        public static string SelfBooking_URL {
            get {
                return ResourceManager.GetString("SelfBooking_URL", resourceCulture);
            }
        }
        
        public static string SelfManagementPortal_Label {
            get {
                return ResourceManager.GetString("SelfManagementPortal_Label", resourceCulture);
            }
        }
        
        public static string SelfManagementPortal_Link {
            get {
                return ResourceManager.GetString("SelfManagementPortal_Link", resourceCulture);
            }
        }
        
        public static string SendMailLabelText {
            get {
                return ResourceManager.GetString("SendMailLabelText", resourceCulture);
            }
        }
        
        public static string ServerCameraMuteAllTooltip {
            get {
                return ResourceManager.GetString("ServerCameraMuteAllTooltip", resourceCulture);
            }
        }
        
        public static string ServerMuteAllTooltip {
            get {
                return ResourceManager.GetString("ServerMuteAllTooltip", resourceCulture);
            }
        }
        
        public static string ServerName {
            get {
                return ResourceManager.GetString("ServerName", resourceCulture);
            }
        }
        
        public static string Set_This_Page {
            get {
                return ResourceManager.GetString("Set_This_Page", resourceCulture);
            }
        }
        
        public static string SetConfidentialText {
            get {
                return ResourceManager.GetString("SetConfidentialText", resourceCulture);
            }
        }
        
        public static string SetNoneText {
            get {
                return ResourceManager.GetString("SetNoneText", resourceCulture);
            }
        }
        
        public static string SetShareForbiddenText {
            get {
                return ResourceManager.GetString("SetShareForbiddenText", resourceCulture);
            }
        }
        
        public static string Setting_Apply {
            get {
                return ResourceManager.GetString("Setting_Apply", resourceCulture);
            }
        }
        
        public static string Setting_Cancel {
            get {
                return ResourceManager.GetString("Setting_Cancel", resourceCulture);
            }
        }
        
        public static string Setting_InMeetingHeader {
            get {
                return ResourceManager.GetString("Setting_InMeetingHeader", resourceCulture);
            }
        }
        
        public static string Setting_InMeetingLaserPointerNameTag {
            get {
                return ResourceManager.GetString("Setting_InMeetingLaserPointerNameTag", resourceCulture);
            }
        }
        
        public static string Setting_OtherSettings {
            get {
                return ResourceManager.GetString("Setting_OtherSettings", resourceCulture);
            }
        }
        
        public static string Setting_ShowChatNotification {
            get {
                return ResourceManager.GetString("Setting_ShowChatNotification", resourceCulture);
            }
        }
        
        public static string Setting_ShowWhiteboadButton {
            get {
                return ResourceManager.GetString("Setting_ShowWhiteboadButton", resourceCulture);
            }
        }
        
        public static string Setting_SpecialSettings {
            get {
                return ResourceManager.GetString("Setting_SpecialSettings", resourceCulture);
            }
        }
        
        public static string SettingButton_Tooltip {
            get {
                return ResourceManager.GetString("SettingButton_Tooltip", resourceCulture);
            }
        }
        
        public static string SettingFailed {
            get {
                return ResourceManager.GetString("SettingFailed", resourceCulture);
            }
        }
        
        public static string Settings_Address {
            get {
                return ResourceManager.GetString("Settings_Address", resourceCulture);
            }
        }
        
        public static string Settings_AlwaysUseVidyoProxy {
            get {
                return ResourceManager.GetString("Settings_AlwaysUseVidyoProxy", resourceCulture);
            }
        }
        
        public static string Settings_AutoSetting {
            get {
                return ResourceManager.GetString("Settings_AutoSetting", resourceCulture);
            }
        }
        
        public static string Settings_DefaultMeetingDuration_Button {
            get {
                return ResourceManager.GetString("Settings_DefaultMeetingDuration_Button", resourceCulture);
            }
        }
        
        public static string Settings_DefaultMeetingDuration_Label {
            get {
                return ResourceManager.GetString("Settings_DefaultMeetingDuration_Label", resourceCulture);
            }
        }
        
        public static string Settings_DefaultMeetingDuration_Minute_Label {
            get {
                return ResourceManager.GetString("Settings_DefaultMeetingDuration_Minute_Label", resourceCulture);
            }
        }
        
        public static string Settings_Device_Audio {
            get {
                return ResourceManager.GetString("Settings_Device_Audio", resourceCulture);
            }
        }
        
        public static string Settings_Device_AudioTestWizard {
            get {
                return ResourceManager.GetString("Settings_Device_AudioTestWizard", resourceCulture);
            }
        }
        
        public static string Settings_Device_AutoAdjustMic {
            get {
                return ResourceManager.GetString("Settings_Device_AutoAdjustMic", resourceCulture);
            }
        }
        
        public static string Settings_Device_AutoAdjustMic_Tooltip {
            get {
                return ResourceManager.GetString("Settings_Device_AutoAdjustMic_Tooltip", resourceCulture);
            }
        }
        
        public static string Settings_Device_AutoAdjustMic_Vidyo {
            get {
                return ResourceManager.GetString("Settings_Device_AutoAdjustMic_Vidyo", resourceCulture);
            }
        }
        
        public static string Settings_Device_Camera {
            get {
                return ResourceManager.GetString("Settings_Device_Camera", resourceCulture);
            }
        }
        
        public static string Settings_Device_CameraSetting {
            get {
                return ResourceManager.GetString("Settings_Device_CameraSetting", resourceCulture);
            }
        }
        
        public static string Settings_Device_EchoCancel {
            get {
                return ResourceManager.GetString("Settings_Device_EchoCancel", resourceCulture);
            }
        }
        
        public static string Settings_Device_Microphone {
            get {
                return ResourceManager.GetString("Settings_Device_Microphone", resourceCulture);
            }
        }
        
        public static string Settings_Device_Speaker {
            get {
                return ResourceManager.GetString("Settings_Device_Speaker", resourceCulture);
            }
        }
        
        public static string Settings_Device_SpeakerAgc {
            get {
                return ResourceManager.GetString("Settings_Device_SpeakerAgc", resourceCulture);
            }
        }
        
        public static string Settings_Device_SpeakerAgc_Tooltip {
            get {
                return ResourceManager.GetString("Settings_Device_SpeakerAgc_Tooltip", resourceCulture);
            }
        }
        
        public static string Settings_Device_Video {
            get {
                return ResourceManager.GetString("Settings_Device_Video", resourceCulture);
            }
        }
        
        public static string Settings_ManualSetting {
            get {
                return ResourceManager.GetString("Settings_ManualSetting", resourceCulture);
            }
        }
        
        public static string Settings_Meeting_NoBackgroundColorPrivateNote {
            get {
                return ResourceManager.GetString("Settings_Meeting_NoBackgroundColorPrivateNote", resourceCulture);
            }
        }
        
        public static string Settings_Meeting_PinMenu {
            get {
                return ResourceManager.GetString("Settings_Meeting_PinMenu", resourceCulture);
            }
        }
        
        public static string Settings_Meeting_ShowChangePageButton {
            get {
                return ResourceManager.GetString("Settings_Meeting_ShowChangePageButton", resourceCulture);
            }
        }
        
        public static string Settings_Option_DisplayLimit {
            get {
                return ResourceManager.GetString("Settings_Option_DisplayLimit", resourceCulture);
            }
        }
        
        public static string Settings_Options {
            get {
                return ResourceManager.GetString("Settings_Options", resourceCulture);
            }
        }
        
        public static string Settings_Port {
            get {
                return ResourceManager.GetString("Settings_Port", resourceCulture);
            }
        }
        
        public static string Settings_SendLogsWhenCrashes {
            get {
                return ResourceManager.GetString("Settings_SendLogsWhenCrashes", resourceCulture);
            }
        }
        
        public static string Settings_ShowMeetingsFromRoom {
            get {
                return ResourceManager.GetString("Settings_ShowMeetingsFromRoom", resourceCulture);
            }
        }
        
        public static string Settings_ShowNewDeviceFoundWindow {
            get {
                return ResourceManager.GetString("Settings_ShowNewDeviceFoundWindow", resourceCulture);
            }
        }
        
        public static string Settings_ShowVidAudWindowWhenJoiningConference {
            get {
                return ResourceManager.GetString("Settings_ShowVidAudWindowWhenJoiningConference", resourceCulture);
            }
        }
        
        public static string Settings_ShowVideoRecord {
            get {
                return ResourceManager.GetString("Settings_ShowVideoRecord", resourceCulture);
            }
        }
        
        public static string Settings_SurveyGroupAnswer_OpenWithBrowser {
            get {
                return ResourceManager.GetString("Settings_SurveyGroupAnswer_OpenWithBrowser", resourceCulture);
            }
        }
        
        public static string Settings_Tooltip_SoftwarerRendering_NonFullScreen_SurveyAnswer {
            get {
                return ResourceManager.GetString("Settings_Tooltip_SoftwarerRendering_NonFullScreen_SurveyAnswer", resourceCulture);
            }
        }
        
        public static string Settings_Tooltip_SurveyAnswer_SoftwareRenderingOn {
            get {
                return ResourceManager.GetString("Settings_Tooltip_SurveyAnswer_SoftwareRenderingOn", resourceCulture);
            }
        }
        
        public static string Settings_UseDevicePowerPoint {
            get {
                return ResourceManager.GetString("Settings_UseDevicePowerPoint", resourceCulture);
            }
        }
        
        public static string Settings_UseFfManualSetting {
            get {
                return ResourceManager.GetString("Settings_UseFfManualSetting", resourceCulture);
            }
        }
        
        public static string Settings_UseTONetworkSetting {
            get {
                return ResourceManager.GetString("Settings_UseTONetworkSetting", resourceCulture);
            }
        }
        
        public static string Settings_VideoAudio_AdvancedAudioSettings_Label {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_AdvancedAudioSettings_Label", resourceCulture);
            }
        }
        
        public static string Settings_VideoAudio_BgMask_Label {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_BgMask_Label", resourceCulture);
            }
        }
        
        public static string Settings_VideoAudio_JoiningVidConference {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_JoiningVidConference", resourceCulture);
            }
        }
        
        public static string Settings_VideoAudio_NotSendingVid {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_NotSendingVid", resourceCulture);
            }
        }
        
        public static string Settings_VideoAudio_OSSetting {
            get {
                return ResourceManager.GetString("Settings_VideoAudio_OSSetting", resourceCulture);
            }
        }
    }
}
