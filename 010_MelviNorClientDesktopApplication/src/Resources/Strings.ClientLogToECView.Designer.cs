// Strings properties for keys of Strings.resx that the code reads and no other Strings*.Designer.cs declares
// (the keys between ClientLogDescription and ECView_IsSetNoiseGate).
namespace MelviNor.Client.Desktop.Application.Resources {
    
    
    public partial class Strings {
        
        public static string ClientLogErrorTime {
            get {
                return ResourceManager.GetString("ClientLogErrorTime", resourceCulture);
            }
        }
        
        public static string ClientLogLogsSentInformation {
            get {
                return ResourceManager.GetString("ClientLogLogsSentInformation", resourceCulture);
            }
        }
        
        public static string ClientLogSendingLogs {
            get {
                return ResourceManager.GetString("ClientLogSendingLogs", resourceCulture);
            }
        }
        
        public static string Confirm_NominatePresenterWithFile {
            get {
                return ResourceManager.GetString("Confirm_NominatePresenterWithFile", resourceCulture);
            }
        }
        
        public static string CONNECTION_FAILURE {
            get {
                return ResourceManager.GetString("CONNECTION_FAILURE", resourceCulture);
            }
        }
        
        public static string Content_AllContents {
            get {
                return ResourceManager.GetString("Content_AllContents", resourceCulture);
            }
        }
        
        public static string Content_Export {
            get {
                return ResourceManager.GetString("Content_Export", resourceCulture);
            }
        }
        
        public static string Content_WaitMigrate {
            get {
                return ResourceManager.GetString("Content_WaitMigrate", resourceCulture);
            }
        }
        
        public static string CopyImageFileFailed {
            get {
                return ResourceManager.GetString("CopyImageFileFailed", resourceCulture);
            }
        }
        
        public static string Create_NotePage_ErrorMessage {
            get {
                return ResourceManager.GetString("Create_NotePage_ErrorMessage", resourceCulture);
            }
        }
        
        public static string Create_NotePage_ErrorMessage_PageLimit {
            get {
                return ResourceManager.GetString("Create_NotePage_ErrorMessage_PageLimit", resourceCulture);
            }
        }
        
        public static string CSVParticipant_CSV_DefaultFileName {
            get {
                return ResourceManager.GetString("CSVParticipant_CSV_DefaultFileName", resourceCulture);
            }
        }
        
        public static string CSVParticipant_ErrMsg_CSV_Error {
            get {
                return ResourceManager.GetString("CSVParticipant_ErrMsg_CSV_Error", resourceCulture);
            }
        }
        
        public static string CSVParticipant_ErrMsg_NotAllowedUsername {
            get {
                return ResourceManager.GetString("CSVParticipant_ErrMsg_NotAllowedUsername", resourceCulture);
            }
        }
        
        public static string CSVParticipant_Exporting_Message {
            get {
                return ResourceManager.GetString("CSVParticipant_Exporting_Message", resourceCulture);
            }
        }
        
        public static string DeleteButtonText {
            get {
                return ResourceManager.GetString("DeleteButtonText", resourceCulture);
            }
        }
        
        public static string Deleting {
            get {
                return ResourceManager.GetString("Deleting", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_Android {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_Android", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_RemoteCapture {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_RemoteCapture", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_RemoteCapture_Failed {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_RemoteCapture_Failed", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_RemoteCapture_Failed_OtherUploading {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_RemoteCapture_Failed_OtherUploading", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_RemoteCapture_Failed_Upload {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_RemoteCapture_Failed_Upload", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_RemoteCapture_Success {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_RemoteCapture_Success", resourceCulture);
            }
        }
        
        public static string DesktopCapture_OngoingMeeting_RequestCancelled {
            get {
                return ResourceManager.GetString("DesktopCapture_OngoingMeeting_RequestCancelled", resourceCulture);
            }
        }
        
        public static string DetachFileFromMeeting_ConfirmationMessage {
            get {
                return ResourceManager.GetString("DetachFileFromMeeting_ConfirmationMessage", resourceCulture);
            }
        }
        
        public static string DeviceManagement_ErrorMessageLockedDevice {
            get {
                return ResourceManager.GetString("DeviceManagement_ErrorMessageLockedDevice", resourceCulture);
            }
        }
        
        public static string DeviceManagement_OnLoginTenantDeviceLimitExceeded {
            get {
                return ResourceManager.GetString("DeviceManagement_OnLoginTenantDeviceLimitExceeded", resourceCulture);
            }
        }
        
        public static string DeviceManagement_OnLoginUserDeviceLimitExceeded {
            get {
                return ResourceManager.GetString("DeviceManagement_OnLoginUserDeviceLimitExceeded", resourceCulture);
            }
        }
        
        public static string DeviceNotOptimisationMessage {
            get {
                return ResourceManager.GetString("DeviceNotOptimisationMessage", resourceCulture);
            }
        }
        
        public static string DiaglogProtocolHandlerRequestGuest {
            get {
                return ResourceManager.GetString("DiaglogProtocolHandlerRequestGuest", resourceCulture);
            }
        }
        
        public static string DiaglogProtocolHandlerServerDifferent {
            get {
                return ResourceManager.GetString("DiaglogProtocolHandlerServerDifferent", resourceCulture);
            }
        }
        
        public static string Dialog_AnExportInProcessMessage {
            get {
                return ResourceManager.GetString("Dialog_AnExportInProcessMessage", resourceCulture);
            }
        }
        
        public static string Dialog_AskSendDeleteMail {
            get {
                return ResourceManager.GetString("Dialog_AskSendDeleteMail", resourceCulture);
            }
        }
        
        public static string Dialog_AskSendMail {
            get {
                return ResourceManager.GetString("Dialog_AskSendMail", resourceCulture);
            }
        }
        
        public static string Dialog_ButtonContent_YesCloseMelviNor {
            get {
                return ResourceManager.GetString("Dialog_ButtonContent_YesCloseMelviNor", resourceCulture);
            }
        }
        
        public static string Dialog_ExportsInProcessMessage {
            get {
                return ResourceManager.GetString("Dialog_ExportsInProcessMessage", resourceCulture);
            }
        }
        
        public static string Dialog_MeetingCreate {
            get {
                return ResourceManager.GetString("Dialog_MeetingCreate", resourceCulture);
            }
        }
        
        public static string Dialog_MeetingDelete {
            get {
                return ResourceManager.GetString("Dialog_MeetingDelete", resourceCulture);
            }
        }
        
        public static string Dialog_MeetingLoad {
            get {
                return ResourceManager.GetString("Dialog_MeetingLoad", resourceCulture);
            }
        }
        
        public static string Dialog_MeetingSearch {
            get {
                return ResourceManager.GetString("Dialog_MeetingSearch", resourceCulture);
            }
        }
        
        public static string Dialog_MeetingStatus {
            get {
                return ResourceManager.GetString("Dialog_MeetingStatus", resourceCulture);
            }
        }
        
        public static string Dialog_MeetingUpdate {
            get {
                return ResourceManager.GetString("Dialog_MeetingUpdate", resourceCulture);
            }
        }
        
        public static string Dialog_QuitAndSaveMeetingMessage {
            get {
                return ResourceManager.GetString("Dialog_QuitAndSaveMeetingMessage", resourceCulture);
            }
        }
        
        public static string Dialog_QuitMessage {
            get {
                return ResourceManager.GetString("Dialog_QuitMessage", resourceCulture);
            }
        }
        
        public static string Dialog_QuitTitle {
            get {
                return ResourceManager.GetString("Dialog_QuitTitle", resourceCulture);
            }
        }
        
        public static string Dialog_ResendingMail {
            get {
                return ResourceManager.GetString("Dialog_ResendingMail", resourceCulture);
            }
        }
        
        public static string DialogButtonClose {
            get {
                return ResourceManager.GetString("DialogButtonClose", resourceCulture);
            }
        }
        
        public static string DialogButtonUpgrade {
            get {
                return ResourceManager.GetString("DialogButtonUpgrade", resourceCulture);
            }
        }
        
        public static string DialogTitle_SelectMeetingFileFromLibrary_Document {
            get {
                return ResourceManager.GetString("DialogTitle_SelectMeetingFileFromLibrary_Document", resourceCulture);
            }
        }
        
        public static string DialogTitle_SelectMeetingFileFromLibrary_Reference {
            get {
                return ResourceManager.GetString("DialogTitle_SelectMeetingFileFromLibrary_Reference", resourceCulture);
            }
        }
        
        public static string DoNotExistUpdate {
            get {
                return ResourceManager.GetString("DoNotExistUpdate", resourceCulture);
            }
        }
        
        public static string DoubleLoginLabel {
            get {
                return ResourceManager.GetString("DoubleLoginLabel", resourceCulture);
            }
        }
        
        public static string DOWNLOAD_FILE_FILTER {
            get {
                return ResourceManager.GetString("DOWNLOAD_FILE_FILTER", resourceCulture);
            }
        }
        
        public static string ECView_CancelWizard {
            get {
                return ResourceManager.GetString("ECView_CancelWizard", resourceCulture);
            }
        }
        
        public static string ECView_CountForPlayRecordedVoiceLeftTime {
            get {
                return ResourceManager.GetString("ECView_CountForPlayRecordedVoiceLeftTime", resourceCulture);
            }
        }
        
        public static string ECView_CountForRecordLeftTime {
            get {
                return ResourceManager.GetString("ECView_CountForRecordLeftTime", resourceCulture);
            }
        }
        
        public static string ECView_CountForRecordStart {
            get {
                return ResourceManager.GetString("ECView_CountForRecordStart", resourceCulture);
            }
        }
    }
}
