namespace MelviNor.Client.Desktop.Application.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelviNor.Client.Desktop.Application.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About_Abseil_License {
            get {
                return ResourceManager.GetString("About_Abseil_License", resourceCulture);
            }
        }
        
        public static string About_Antlr3_License {
            get {
                return ResourceManager.GetString("About_Antlr3_License", resourceCulture);
            }
        }
        
        public static string About_Copyright1 {
            get {
                return ResourceManager.GetString("About_Copyright1", resourceCulture);
            }
        }
        
        public static string About_Copyright2 {
            get {
                return ResourceManager.GetString("About_Copyright2", resourceCulture);
            }
        }
        
        public static string About_Extended_WPF_Toolkit_License {
            get {
                return ResourceManager.GetString("About_Extended_WPF_Toolkit_License", resourceCulture);
            }
        }
        
        public static string About_HLS_JS_License {
            get {
                return ResourceManager.GetString("About_HLS_JS_License", resourceCulture);
            }
        }
        
        public static string About_libSRTP_License {
            get {
                return ResourceManager.GetString("About_libSRTP_License", resourceCulture);
            }
        }
        
        public static string About_libvpx_License {
            get {
                return ResourceManager.GetString("About_libvpx_License", resourceCulture);
            }
        }
        
        public static string About_LibYuv_License {
            get {
                return ResourceManager.GetString("About_LibYuv_License", resourceCulture);
            }
        }
        
        public static string About_Live_Charts_License {
            get {
                return ResourceManager.GetString("About_Live_Charts_License", resourceCulture);
            }
        }
        
        public static string About_MaterialIconGoogle_License {
            get {
                return ResourceManager.GetString("About_MaterialIconGoogle_License", resourceCulture);
            }
        }
        
        public static string About_MemoryTributary_License {
            get {
                return ResourceManager.GetString("About_MemoryTributary_License", resourceCulture);
            }
        }
        
        public static string About_ncnn_License {
            get {
                return ResourceManager.GetString("About_ncnn_License", resourceCulture);
            }
        }
        
        public static string About_ncnn_portrait_segmentation_License {
            get {
                return ResourceManager.GetString("About_ncnn_portrait_segmentation_License", resourceCulture);
            }
        }
        
        public static string About_Ookii_Dialogs_License {
            get {
                return ResourceManager.GetString("About_Ookii_Dialogs_License", resourceCulture);
            }
        }
        
        public static string About_OpenSSL_License {
            get {
                return ResourceManager.GetString("About_OpenSSL_License", resourceCulture);
            }
        }
        
        public static string About_OpenSSL_License2 {
            get {
                return ResourceManager.GetString("About_OpenSSL_License2", resourceCulture);
            }
        }
        
        public static string About_Opus_License {
            get {
                return ResourceManager.GetString("About_Opus_License", resourceCulture);
            }
        }
        
        public static string About_PFFFT_License {
            get {
                return ResourceManager.GetString("About_PFFFT_License", resourceCulture);
            }
        }
        
        public static string About_Protocol_Buffers_Licence {
            get {
                return ResourceManager.GetString("About_Protocol_Buffers_Licence", resourceCulture);
            }
        }
        
        public static string About_Silverlight_Licence {
            get {
                return ResourceManager.GetString("About_Silverlight_Licence", resourceCulture);
            }
        }
        
        public static string About_Slogan {
            get {
                return ResourceManager.GetString("About_Slogan", resourceCulture);
            }
        }
        
        public static string About_SpeexDSP_License {
            get {
                return ResourceManager.GetString("About_SpeexDSP_License", resourceCulture);
            }
        }
        
        public static string About_Version {
            get {
                return ResourceManager.GetString("About_Version", resourceCulture);
            }
        }
        
        public static string About_Vidyo_License {
            get {
                return ResourceManager.GetString("About_Vidyo_License", resourceCulture);
            }
        }
        
        public static string About_VirtualizingWrapPanel_License {
            get {
                return ResourceManager.GetString("About_VirtualizingWrapPanel_License", resourceCulture);
            }
        }
        
        public static string About_WarningLabel {
            get {
                return ResourceManager.GetString("About_WarningLabel", resourceCulture);
            }
        }
        
        public static string About_WebRTC_License {
            get {
                return ResourceManager.GetString("About_WebRTC_License", resourceCulture);
            }
        }
        
        public static string About_WebView2_License {
            get {
                return ResourceManager.GetString("About_WebView2_License", resourceCulture);
            }
        }
        
        public static string About_Winpthread_License {
            get {
                return ResourceManager.GetString("About_Winpthread_License", resourceCulture);
            }
        }
        
        public static string About_WPF_License {
            get {
                return ResourceManager.GetString("About_WPF_License", resourceCulture);
            }
        }
        
        public static string ACCESSCODE {
            get {
                return ResourceManager.GetString("ACCESSCODE", resourceCulture);
            }
        }
        
        public static string Account_Options_ICalendarSetting {
            get {
                return ResourceManager.GetString("Account_Options_ICalendarSetting", resourceCulture);
            }
        }
        
        public static string Account_Options_SubscribeMeetingNotesMail {
            get {
                return ResourceManager.GetString("Account_Options_SubscribeMeetingNotesMail", resourceCulture);
            }
        }
        
        public static string ActivityLog_NoLogs {
            get {
                return ResourceManager.GetString("ActivityLog_NoLogs", resourceCulture);
            }
        }
        
        public static string ActivityLogButtonText {
            get {
                return ResourceManager.GetString("ActivityLogButtonText", resourceCulture);
            }
        }
        
        public static string ActualSizeDisplay_Button {
            get {
                return ResourceManager.GetString("ActualSizeDisplay_Button", resourceCulture);
            }
        }
        
        public static string ActualSizeSetFailed {
            get {
                return ResourceManager.GetString("ActualSizeSetFailed", resourceCulture);
            }
        }
        
        public static string ActualSizeSeting_Input {
            get {
                return ResourceManager.GetString("ActualSizeSeting_Input", resourceCulture);
            }
        }
        
        public static string ActualSizeSeting_Lable {
            get {
                return ResourceManager.GetString("ActualSizeSeting_Lable", resourceCulture);
            }
        }
        
        public static string Add_Page_Indicate_Title {
            get {
                return ResourceManager.GetString("Add_Page_Indicate_Title", resourceCulture);
            }
        }
        
        public static string AddButtonText {
            get {
                return ResourceManager.GetString("AddButtonText", resourceCulture);
            }
        }
        
        public static string AddContents_AllSupportedFileTypes {
            get {
                return ResourceManager.GetString("AddContents_AllSupportedFileTypes", resourceCulture);
            }
        }
        
        public static string AddContents_DocumentFiles {
            get {
                return ResourceManager.GetString("AddContents_DocumentFiles", resourceCulture);
            }
        }
        
        public static string AddContents_ImageFiles {
            get {
                return ResourceManager.GetString("AddContents_ImageFiles", resourceCulture);
            }
        }
        
        public static string AddContents_MeetingDate {
            get {
                return ResourceManager.GetString("AddContents_MeetingDate", resourceCulture);
            }
        }
        
        public static string AddContents_MeetingTitle {
            get {
                return ResourceManager.GetString("AddContents_MeetingTitle", resourceCulture);
            }
        }
        
        public static string AddContents_PreparingText {
            get {
                return ResourceManager.GetString("AddContents_PreparingText", resourceCulture);
            }
        }
        
        public static string AddContents_UploadedAtText {
            get {
                return ResourceManager.GetString("AddContents_UploadedAtText", resourceCulture);
            }
        }
        
        public static string AddContents_UploadingText {
            get {
                return ResourceManager.GetString("AddContents_UploadingText", resourceCulture);
            }
        }
        
        public static string AddContents_VideoFiles {
            get {
                return ResourceManager.GetString("AddContents_VideoFiles", resourceCulture);
            }
        }
        
        public static string AddedParticipantDialogButtonText {
            get {
                return ResourceManager.GetString("AddedParticipantDialogButtonText", resourceCulture);
            }
        }
        
        public static string AddGuest_AddedLabel {
            get {
                return ResourceManager.GetString("AddGuest_AddedLabel", resourceCulture);
            }
        }
        
        public static string AddGuest_ParticipantLimitError {
            get {
                return ResourceManager.GetString("AddGuest_ParticipantLimitError", resourceCulture);
            }
        }
        
        public static string AddGuestButtonText {
            get {
                return ResourceManager.GetString("AddGuestButtonText", resourceCulture);
            }
        }
        
        public static string AddGuestLabelText {
            get {
                return ResourceManager.GetString("AddGuestLabelText", resourceCulture);
            }
        }
        
        public static string AddGuestToGroupLimitExceeded {
            get {
                return ResourceManager.GetString("AddGuestToGroupLimitExceeded", resourceCulture);
            }
        }
        
        public static string AddGuestUserLimitGeneralError {
            get {
                return ResourceManager.GetString("AddGuestUserLimitGeneralError", resourceCulture);
            }
        }
        
        public static string AddGuestUserSelectAllLimitGeneralError {
            get {
                return ResourceManager.GetString("AddGuestUserSelectAllLimitGeneralError", resourceCulture);
            }
        }
        
        public static string AddParticipantButtonText {
            get {
                return ResourceManager.GetString("AddParticipantButtonText", resourceCulture);
            }
        }
        
        public static string AddTVConferenceButtonText {
            get {
                return ResourceManager.GetString("AddTVConferenceButtonText", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_Ask {
            get {
                return ResourceManager.GetString("AddWhiteboard_Ask", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_Details {
            get {
                return ResourceManager.GetString("AddWhiteboard_Details", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_MaxPage {
            get {
                return ResourceManager.GetString("AddWhiteboard_MaxPage", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_Message_Added {
            get {
                return ResourceManager.GetString("AddWhiteboard_Message_Added", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_Message_Error {
            get {
                return ResourceManager.GetString("AddWhiteboard_Message_Error", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_Name {
            get {
                return ResourceManager.GetString("AddWhiteboard_Name", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_NoName {
            get {
                return ResourceManager.GetString("AddWhiteboard_NoName", resourceCulture);
            }
        }
        
        public static string AddWhiteboard_PageNumber {
            get {
                return ResourceManager.GetString("AddWhiteboard_PageNumber", resourceCulture);
            }
        }
        
        public static string AllParticipantDialogButtonText {
            get {
                return ResourceManager.GetString("AllParticipantDialogButtonText", resourceCulture);
            }
        }
        
        public static string AlreadyRegisteredEmailAddressLabelText {
            get {
                return ResourceManager.GetString("AlreadyRegisteredEmailAddressLabelText", resourceCulture);
            }
        }
        
        public static string AppAudioCaptureFailed {
            get {
                return ResourceManager.GetString("AppAudioCaptureFailed", resourceCulture);
            }
        }
        
        public static string AppointmentDetailView_AddParticipant {
            get {
                return ResourceManager.GetString("AppointmentDetailView_AddParticipant", resourceCulture);
            }
        }
        
        public static string AppointmentDetailView_MultipleMeeting_Schedule {
            get {
                return ResourceManager.GetString("AppointmentDetailView_MultipleMeeting_Schedule", resourceCulture);
            }
        }
        
        public static string AppointmentDetailView_MultipleMeeting_ScheduleSetting {
            get {
                return ResourceManager.GetString("AppointmentDetailView_MultipleMeeting_ScheduleSetting", resourceCulture);
            }
        }
        
        public static string AppointmentDetailView_MultipleMeeting_TitleNumbering {
            get {
                return ResourceManager.GetString("AppointmentDetailView_MultipleMeeting_TitleNumbering", resourceCulture);
            }
        }
        
        public static string AppointmentDetailView_ParticipantAddToGroup {
            get {
                return ResourceManager.GetString("AppointmentDetailView_ParticipantAddToGroup", resourceCulture);
            }
        }
        
        public static string Appshare_Button_Desktop {
            get {
                return ResourceManager.GetString("Appshare_Button_Desktop", resourceCulture);
            }
        }
        
        public static string Appshare_Button_MainDesktop {
            get {
                return ResourceManager.GetString("Appshare_Button_MainDesktop", resourceCulture);
            }
        }
        
        public static string Appshare_Button_OtherDesktop {
            get {
                return ResourceManager.GetString("Appshare_Button_OtherDesktop", resourceCulture);
            }
        }
        
        public static string Appshare_Button_SecondaryDesktop {
            get {
                return ResourceManager.GetString("Appshare_Button_SecondaryDesktop", resourceCulture);
            }
        }
        
        public static string Appshare_Button_ShareSelected {
            get {
                return ResourceManager.GetString("Appshare_Button_ShareSelected", resourceCulture);
            }
        }
        
        public static string Appshare_Desktop {
            get {
                return ResourceManager.GetString("Appshare_Desktop", resourceCulture);
            }
        }
        
        public static string AppShare_Lable_Send_Audio {
            get {
                return ResourceManager.GetString("AppShare_Lable_Send_Audio", resourceCulture);
            }
        }
        
        public static string AppShare_Lable1 {
            get {
                return ResourceManager.GetString("AppShare_Lable1", resourceCulture);
            }
        }
        
        public static string AppShare_Lable2 {
            get {
                return ResourceManager.GetString("AppShare_Lable2", resourceCulture);
            }
        }
        
        public static string AppShare_Lable3 {
            get {
                return ResourceManager.GetString("AppShare_Lable3", resourceCulture);
            }
        }
        
        public static string Appshare_MainDesktop {
            get {
                return ResourceManager.GetString("Appshare_MainDesktop", resourceCulture);
            }
        }
        
        public static string Appshare_OtherDesktop {
            get {
                return ResourceManager.GetString("Appshare_OtherDesktop", resourceCulture);
            }
        }
        
        public static string Appshare_SecondaryDesktop {
            get {
                return ResourceManager.GetString("Appshare_SecondaryDesktop", resourceCulture);
            }
        }
        
        public static string AppShareFailed {
            get {
                return ResourceManager.GetString("AppShareFailed", resourceCulture);
            }
        }
        
        public static string AskUpdateMessage {
            get {
                return ResourceManager.GetString("AskUpdateMessage", resourceCulture);
            }
        }
        
        public static string AskUpdateMessage_Downgrade {
            get {
                return ResourceManager.GetString("AskUpdateMessage_Downgrade", resourceCulture);
            }
        }
        
        public static string AskUpdateTitle {
            get {
                return ResourceManager.GetString("AskUpdateTitle", resourceCulture);
            }
        }
        
        public static string AttachFile_404_Error_Message_Header {
            get {
                return ResourceManager.GetString("AttachFile_404_Error_Message_Header", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_FileNotFound {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_FileNotFound", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_MeetingDoesNotExist {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_MeetingDoesNotExist", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_Message_Header {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_Message_Header", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_Message_Header_MeetingRoom {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_Message_Header_MeetingRoom", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_UserDoesNotHaveAccess {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_UserDoesNotHaveAccess", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_UserIsNotFileOwner {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_UserIsNotFileOwner", resourceCulture);
            }
        }
        
        public static string AttachFile_406_Error_UserIsNotParticipant {
            get {
                return ResourceManager.GetString("AttachFile_406_Error_UserIsNotParticipant", resourceCulture);
            }
        }
        
        public static string Audio_Test_Wizard {
            get {
                return ResourceManager.GetString("Audio_Test_Wizard", resourceCulture);
            }
        }
        
        public static string Auto_Gain_Contol {
            get {
                return ResourceManager.GetString("Auto_Gain_Contol", resourceCulture);
            }
        }
        
        public static string BackButtonText {
            get {
                return ResourceManager.GetString("BackButtonText", resourceCulture);
            }
        }
        
        public static string BackgroundColor {
            get {
                return ResourceManager.GetString("BackgroundColor", resourceCulture);
            }
        }
        
        public static string bgMask {
            get {
                return ResourceManager.GetString("bgMask", resourceCulture);
            }
        }
        
        public static string bgMask_Setting {
            get {
                return ResourceManager.GetString("bgMask_Setting", resourceCulture);
            }
        }
        
        public static string Bookmark_AddToBookmark {
            get {
                return ResourceManager.GetString("Bookmark_AddToBookmark", resourceCulture);
            }
        }
        
        public static string Bookmark_AskDelete {
            get {
                return ResourceManager.GetString("Bookmark_AskDelete", resourceCulture);
            }
        }
        
        public static string Bookmark_Err_Add {
            get {
                return ResourceManager.GetString("Bookmark_Err_Add", resourceCulture);
            }
        }
        
        public static string Bookmark_Err_Delete {
            get {
                return ResourceManager.GetString("Bookmark_Err_Delete", resourceCulture);
            }
        }
        
        public static string Bookmark_Err_Get {
            get {
                return ResourceManager.GetString("Bookmark_Err_Get", resourceCulture);
            }
        }
        
        public static string Bookmark_Err_Sort {
            get {
                return ResourceManager.GetString("Bookmark_Err_Sort", resourceCulture);
            }
        }
        
        public static string Bookmark_Label {
            get {
                return ResourceManager.GetString("Bookmark_Label", resourceCulture);
            }
        }
        
        public static string Bookmark_List {
            get {
                return ResourceManager.GetString("Bookmark_List", resourceCulture);
            }
        }
        
        public static string Bookmark_Memo_Label {
            get {
                return ResourceManager.GetString("Bookmark_Memo_Label", resourceCulture);
            }
        }
        
        public static string Bookmark_Reorder {
            get {
                return ResourceManager.GetString("Bookmark_Reorder", resourceCulture);
            }
        }
        
        public static string Bookmark_Type {
            get {
                return ResourceManager.GetString("Bookmark_Type", resourceCulture);
            }
        }
        
        public static string Bookmark_Type_Meeting {
            get {
                return ResourceManager.GetString("Bookmark_Type_Meeting", resourceCulture);
            }
        }
        
        public static string Bookmark_Type_Personal {
            get {
                return ResourceManager.GetString("Bookmark_Type_Personal", resourceCulture);
            }
        }
        
        public static string ButtonContent_Agenda {
            get {
                return ResourceManager.GetString("ButtonContent_Agenda", resourceCulture);
            }
        }
        
        public static string ButtonContent_AppShare {
            get {
                return ResourceManager.GetString("ButtonContent_AppShare", resourceCulture);
            }
        }
        
        public static string ButtonContent_BackToMeeting {
            get {
                return ResourceManager.GetString("ButtonContent_BackToMeeting", resourceCulture);
            }
        }
        
        public static string ButtonContent_Close {
            get {
                return ResourceManager.GetString("ButtonContent_Close", resourceCulture);
            }
        }
        
        public static string ButtonContent_Collabo {
            get {
                return ResourceManager.GetString("ButtonContent_Collabo", resourceCulture);
            }
        }
        
        public static string ButtonContent_Conferencing {
            get {
                return ResourceManager.GetString("ButtonContent_Conferencing", resourceCulture);
            }
        }
        
        public static string ButtonContent_ConfirmEndMeeting {
            get {
                return ResourceManager.GetString("ButtonContent_ConfirmEndMeeting", resourceCulture);
            }
        }
        
        public static string ButtonContent_DoNotSendMail {
            get {
                return ResourceManager.GetString("ButtonContent_DoNotSendMail", resourceCulture);
            }
        }
        
        public static string ButtonContent_EndAndDeleteMeeting {
            get {
                return ResourceManager.GetString("ButtonContent_EndAndDeleteMeeting", resourceCulture);
            }
        }
        
        public static string ButtonContent_EndMeeting {
            get {
                return ResourceManager.GetString("ButtonContent_EndMeeting", resourceCulture);
            }
        }
        
        public static string ButtonContent_FreezePane {
            get {
                return ResourceManager.GetString("ButtonContent_FreezePane", resourceCulture);
            }
        }
        
        public static string ButtonContent_Leave {
            get {
                return ResourceManager.GetString("ButtonContent_Leave", resourceCulture);
            }
        }
        
        public static string ButtonContent_LeaveAndCloseMeeting {
            get {
                return ResourceManager.GetString("ButtonContent_LeaveAndCloseMeeting", resourceCulture);
            }
        }
        
        public static string ButtonContent_LeaveConfirm {
            get {
                return ResourceManager.GetString("ButtonContent_LeaveConfirm", resourceCulture);
            }
        }
        
        public static string ButtonContent_LeaveMeOnly {
            get {
                return ResourceManager.GetString("ButtonContent_LeaveMeOnly", resourceCulture);
            }
        }
        
        public static string ButtonContent_MeetingFileNavigation {
            get {
                return ResourceManager.GetString("ButtonContent_MeetingFileNavigation", resourceCulture);
            }
        }
        
        public static string ButtonContent_Notes {
            get {
                return ResourceManager.GetString("ButtonContent_Notes", resourceCulture);
            }
        }
        
        public static string ButtonContent_OtherOptions {
            get {
                return ResourceManager.GetString("ButtonContent_OtherOptions", resourceCulture);
            }
        }
        
        public static string ButtonContent_Others {
            get {
                return ResourceManager.GetString("ButtonContent_Others", resourceCulture);
            }
        }
        
        public static string ButtonContent_PageGuide {
            get {
                return ResourceManager.GetString("ButtonContent_PageGuide", resourceCulture);
            }
        }
        
        public static string ButtonContent_Participant {
            get {
                return ResourceManager.GetString("ButtonContent_Participant", resourceCulture);
            }
        }
        
        public static string ButtonContent_PrivateNote {
            get {
                return ResourceManager.GetString("ButtonContent_PrivateNote", resourceCulture);
            }
        }
        
        public static string ButtonContent_Quit {
            get {
                return ResourceManager.GetString("ButtonContent_Quit", resourceCulture);
            }
        }
        
        public static string ButtonContent_ResendMail {
            get {
                return ResourceManager.GetString("ButtonContent_ResendMail", resourceCulture);
            }
        }
        
        public static string ButtonContent_Seminar {
            get {
                return ResourceManager.GetString("ButtonContent_Seminar", resourceCulture);
            }
        }
        
        public static string ButtonContent_SendMail {
            get {
                return ResourceManager.GetString("ButtonContent_SendMail", resourceCulture);
            }
        }
        
        public static string ButtonContent_ShareNote {
            get {
                return ResourceManager.GetString("ButtonContent_ShareNote", resourceCulture);
            }
        }
        
        public static string ButtonContent_Sync {
            get {
                return ResourceManager.GetString("ButtonContent_Sync", resourceCulture);
            }
        }
        
        public static string ButtonContent_SyncAll {
            get {
                return ResourceManager.GetString("ButtonContent_SyncAll", resourceCulture);
            }
        }
        
        public static string ButtonContent_Toolbar {
            get {
                return ResourceManager.GetString("ButtonContent_Toolbar", resourceCulture);
            }
        }
        
        public static string Camera_Image_ClientMuted {
            get {
                return ResourceManager.GetString("Camera_Image_ClientMuted", resourceCulture);
            }
        }
        
        public static string Camera_Image_Started {
            get {
                return ResourceManager.GetString("Camera_Image_Started", resourceCulture);
            }
        }
        
        public static string Camera_Image_Stopped {
            get {
                return ResourceManager.GetString("Camera_Image_Stopped", resourceCulture);
            }
        }
        
        public static string CameraButton_Tooltip {
            get {
                return ResourceManager.GetString("CameraButton_Tooltip", resourceCulture);
            }
        }
        
        public static string CameraMuteJoin {
            get {
                return ResourceManager.GetString("CameraMuteJoin", resourceCulture);
            }
        }
        
        public static string CameraStartCapturingFailed {
            get {
                return ResourceManager.GetString("CameraStartCapturingFailed", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancelButtonText {
            get {
                return ResourceManager.GetString("CancelButtonText", resourceCulture);
            }
        }
        
        public static string Canceling {
            get {
                return ResourceManager.GetString("Canceling", resourceCulture);
            }
        }
        
        public static string CancelText {
            get {
                return ResourceManager.GetString("CancelText", resourceCulture);
            }
        }
        
        public static string Cannot_Set_Link {
            get {
                return ResourceManager.GetString("Cannot_Set_Link", resourceCulture);
            }
        }
        
        public static string CertificationFailed {
            get {
                return ResourceManager.GetString("CertificationFailed", resourceCulture);
            }
        }
        
        public static string ChangeConferencingPanelButton_Tooltip {
            get {
                return ResourceManager.GetString("ChangeConferencingPanelButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ChangePassword_ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword_ChangePassword", resourceCulture);
            }
        }
        
        public static string ChangePassword_NewPassword {
            get {
                return ResourceManager.GetString("ChangePassword_NewPassword", resourceCulture);
            }
        }
        
        public static string ChangePassword_OldPassword {
            get {
                return ResourceManager.GetString("ChangePassword_OldPassword", resourceCulture);
            }
        }
        
        public static string ChangePassword_PasswordLengthError {
            get {
                return ResourceManager.GetString("ChangePassword_PasswordLengthError", resourceCulture);
            }
        }
        
        public static string ChangePassword_RetypeNewPassword {
            get {
                return ResourceManager.GetString("ChangePassword_RetypeNewPassword", resourceCulture);
            }
        }
        
        public static string ChangePassword_SamePasswordError {
            get {
                return ResourceManager.GetString("ChangePassword_SamePasswordError", resourceCulture);
            }
        }
        
        public static string ChangePassword_Updating {
            get {
                return ResourceManager.GetString("ChangePassword_Updating", resourceCulture);
            }
        }
        
        public static string ChangeSelfViewSizeButton_Tooltip {
            get {
                return ResourceManager.GetString("ChangeSelfViewSizeButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ChangeSpeakerLayoutButton_Tooltip {
            get {
                return ResourceManager.GetString("ChangeSpeakerLayoutButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ChangeVidyoPanelSizeButton_Tooltip {
            get {
                return ResourceManager.GetString("ChangeVidyoPanelSizeButton_Tooltip", resourceCulture);
            }
        }
        
        public static string Chat_Button_IndividualCreate {
            get {
                return ResourceManager.GetString("Chat_Button_IndividualCreate", resourceCulture);
            }
        }
        
        public static string Chat_Button_Send {
            get {
                return ResourceManager.GetString("Chat_Button_Send", resourceCulture);
            }
        }
        
        public static string Chat_Label_All {
            get {
                return ResourceManager.GetString("Chat_Label_All", resourceCulture);
            }
        }
        
        public static string Chat_Menu_Label {
            get {
                return ResourceManager.GetString("Chat_Menu_Label", resourceCulture);
            }
        }
        
        public static string Chat_NonExistentUser {
            get {
                return ResourceManager.GetString("Chat_NonExistentUser", resourceCulture);
            }
        }
        
        public static string Chat_TextBoxWatermark_NotAllowedToSend {
            get {
                return ResourceManager.GetString("Chat_TextBoxWatermark_NotAllowedToSend", resourceCulture);
            }
        }
        
        public static string Chat_TextBoxWatermark_TypeHere {
            get {
                return ResourceManager.GetString("Chat_TextBoxWatermark_TypeHere", resourceCulture);
            }
        }
        
        public static string Chat_Tooltip_ChatExternal {
            get {
                return ResourceManager.GetString("Chat_Tooltip_ChatExternal", resourceCulture);
            }
        }
        
        public static string Chat_UnreadMessageIndicator {
            get {
                return ResourceManager.GetString("Chat_UnreadMessageIndicator", resourceCulture);
            }
        }
        
        public static string ChatOption_Button_CreateBulkIndividualChat {
            get {
                return ResourceManager.GetString("ChatOption_Button_CreateBulkIndividualChat", resourceCulture);
            }
        }
        
        public static string ChatOption_Button_SendPermission_ForChats {
            get {
                return ResourceManager.GetString("ChatOption_Button_SendPermission_ForChats", resourceCulture);
            }
        }
        
        public static string ChatOption_CB_AllowCreate {
            get {
                return ResourceManager.GetString("ChatOption_CB_AllowCreate", resourceCulture);
            }
        }
        
        public static string ChatOption_CB_AllowSend {
            get {
                return ResourceManager.GetString("ChatOption_CB_AllowSend", resourceCulture);
            }
        }
        
        public static string ChatOption_CB_CreateOnlyForFacilitator {
            get {
                return ResourceManager.GetString("ChatOption_CB_CreateOnlyForFacilitator", resourceCulture);
            }
        }
        
        public static string ChatOption_CB_NotAllowedToCreate {
            get {
                return ResourceManager.GetString("ChatOption_CB_NotAllowedToCreate", resourceCulture);
            }
        }
        
        public static string ChatOption_CB_NotAllowedToSend {
            get {
                return ResourceManager.GetString("ChatOption_CB_NotAllowedToSend", resourceCulture);
            }
        }
        
        public static string ChatOption_CB_SendOnlyForFacilitator {
            get {
                return ResourceManager.GetString("ChatOption_CB_SendOnlyForFacilitator", resourceCulture);
            }
        }
        
        public static string ChatOption_Dialog_ConfirmCreateAllIndividualChat {
            get {
                return ResourceManager.GetString("ChatOption_Dialog_ConfirmCreateAllIndividualChat", resourceCulture);
            }
        }
        
        public static string ChatOption_Label {
            get {
                return ResourceManager.GetString("ChatOption_Label", resourceCulture);
            }
        }
        
        public static string ChatOption_Label_AllowCreate {
            get {
                return ResourceManager.GetString("ChatOption_Label_AllowCreate", resourceCulture);
            }
        }
        
        public static string ChatOption_Label_AllowSendMessage {
            get {
                return ResourceManager.GetString("ChatOption_Label_AllowSendMessage", resourceCulture);
            }
        }
        
        public static string ClientLog_AutomaticSendNextTime {
            get {
                return ResourceManager.GetString("ClientLog_AutomaticSendNextTime", resourceCulture);
            }
        }
        
        public static string ClientLog_CrashedLastUse_SendLog {
            get {
                return ResourceManager.GetString("ClientLog_CrashedLastUse_SendLog", resourceCulture);
            }
        }
        
        public static string ClientLog_Label_DontSend {
            get {
                return ResourceManager.GetString("ClientLog_Label_DontSend", resourceCulture);
            }
        }
        
        public static string ClientLog_Label_Send {
            get {
                return ResourceManager.GetString("ClientLog_Label_Send", resourceCulture);
            }
        }
        
        public static string ClientLogButtonSend {
            get {
                return ResourceManager.GetString("ClientLogButtonSend", resourceCulture);
            }
        }
        
        public static string ClientLogDescription {
            get {
                return ResourceManager.GetString("ClientLogDescription", resourceCulture);
            }
        }
    }
}
