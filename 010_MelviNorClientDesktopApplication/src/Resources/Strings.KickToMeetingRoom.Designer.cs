namespace MelviNor.Client.Desktop.Application.Resources {
    using System;
    
    
    public partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to You were kicked by the organizer.
        /// </summary>
        public static string KickMessage_KickedByOrganizer {
            get {
                return ResourceManager.GetString("KickMessage_KickedByOrganizer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You were kicked by the server.
        /// </summary>
        public static string KickMessage_KickedByServer {
            get {
                return ResourceManager.GetString("KickMessage_KickedByServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (default) {0}.
        /// </summary>
        public static string Label_DefaultAudioDevice {
            get {
                return ResourceManager.GetString("Label_DefaultAudioDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;{0}&quot; Edit.
        /// </summary>
        public static string Label_EditMeeting {
            get {
                return ResourceManager.GetString("Label_EditMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to the Library.
        /// </summary>
        public static string Label_JumpTo {
            get {
                return ResourceManager.GetString("Label_JumpTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start recording video.
        /// </summary>
        public static string Lable_StartVideoRecord {
            get {
                return ResourceManager.GetString("Lable_StartVideoRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop recording video.
        /// </summary>
        public static string Lable_StopVideoRecord {
            get {
                return ResourceManager.GetString("Lable_StopVideoRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last year.
        /// </summary>
        public static string Last1Year {
            get {
                return ResourceManager.GetString("Last1Year", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last 30 days.
        /// </summary>
        public static string Last30Days {
            get {
                return ResourceManager.GetString("Last30Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last 7 days.
        /// </summary>
        public static string Last7Days {
            get {
                return ResourceManager.GetString("Last7Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next time.
        /// </summary>
        public static string LaterButtonText {
            get {
                return ResourceManager.GetString("LaterButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string Library_SearchFiles {
            get {
                return ResourceManager.GetString("Library_SearchFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detach.
        /// </summary>
        public static string LibraryTab_Detaching {
            get {
                return ResourceManager.GetString("LibraryTab_Detaching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detaching failed.
        /// </summary>
        public static string LibraryTab_FailedDetaching {
            get {
                return ResourceManager.GetString("LibraryTab_FailedDetaching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit Setting Mode.
        /// </summary>
        public static string Link_Close_Setting_Mode {
            get {
                return ResourceManager.GetString("Link_Close_Setting_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing completed. Go to [Library] tab, and then select [Confirm editing completed].
        /// </summary>
        public static string Link_Completed {
            get {
                return ResourceManager.GetString("Link_Completed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading properties of the destination file…accessing the server for information.
        /// </summary>
        public static string Link_Destination_File_Loading {
            get {
                return ResourceManager.GetString("Link_Destination_File_Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing.
        /// </summary>
        public static string Link_Editing {
            get {
                return ResourceManager.GetString("Link_Editing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing failed, or you do not have permissions. Please refer to the logs.
        /// </summary>
        public static string Link_Failed {
            get {
                return ResourceManager.GetString("Link_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing canceled.
        /// </summary>
        public static string Link_Removed {
            get {
                return ResourceManager.GetString("Link_Removed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Meeting Documents.
        /// </summary>
        public static string LocalRecord_AddMeetingDocuments {
            get {
                return ResourceManager.GetString("LocalRecord_AddMeetingDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voice Only.
        /// </summary>
        public static string LocalRecord_AudioOnly {
            get {
                return ResourceManager.GetString("LocalRecord_AudioOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voice and Video.
        /// </summary>
        public static string LocalRecord_Both {
            get {
                return ResourceManager.GetString("LocalRecord_Both", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file is confidential, or export is forbidden. It cannot be added to Meeting Documents. &lt;br/&gt;Do you want to save your recording in your device?.
        /// </summary>
        public static string LocalRecord_ConfidentialFile {
            get {
                return ResourceManager.GetString("LocalRecord_ConfidentialFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string LocalRecord_Error {
            get {
                return ResourceManager.GetString("LocalRecord_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The recording could not be added in Meeting Documents.Do you want to export the recording?.
        /// </summary>
        public static string LocalRecord_ExportForbiddenFile {
            get {
                return ResourceManager.GetString("LocalRecord_ExportForbiddenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting Documents.
        /// </summary>
        public static string LocalRecord_MeetingDocument {
            get {
                return ResourceManager.GetString("LocalRecord_MeetingDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file is added to Meeting Documents. &lt;br/&gt;To open it, go back to Home and select Meeting Documents.
        /// </summary>
        public static string LocalRecord_NormalFile {
            get {
                return ResourceManager.GetString("LocalRecord_NormalFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No video frame was recorded.
        /// </summary>
        public static string LocalRecord_NoVideFrameRecorded {
            get {
                return ResourceManager.GetString("LocalRecord_NoVideFrameRecorded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your recording was stopped.
        /// </summary>
        public static string LocalRecord_RecordingStopped {
            get {
                return ResourceManager.GetString("LocalRecord_RecordingStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save in Device.
        /// </summary>
        public static string LocalRecord_SaveInDevice {
            get {
                return ResourceManager.GetString("LocalRecord_SaveInDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the type of recording.
        /// </summary>
        public static string LocalRecord_SelectTypeOfRecording {
            get {
                return ResourceManager.GetString("LocalRecord_SelectTypeOfRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Voice Recording.
        /// </summary>
        public static string LocalRecord_Start {
            get {
                return ResourceManager.GetString("LocalRecord_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a problem with your device. Recording was not started.
        /// </summary>
        public static string LocalRecord_StartFail {
            get {
                return ResourceManager.GetString("LocalRecord_StartFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Video Recording.
        /// </summary>
        public static string LocalRecord_StartVideo {
            get {
                return ResourceManager.GetString("LocalRecord_StartVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop Voice Recording.
        /// </summary>
        public static string LocalRecord_Stop {
            get {
                return ResourceManager.GetString("LocalRecord_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop Video Recording.
        /// </summary>
        public static string LocalRecord_StopVideo {
            get {
                return ResourceManager.GetString("LocalRecord_StopVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Recording.
        /// </summary>
        public static string LocalRecord_Video {
            get {
                return ResourceManager.GetString("LocalRecord_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to record the video.
        /// </summary>
        public static string LocalRecord_Video_Error {
            get {
                return ResourceManager.GetString("LocalRecord_Video_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to record the video.
        /// </summary>
        public static string LocalRecord_Video_StartFail {
            get {
                return ResourceManager.GetString("LocalRecord_Video_StartFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Conference.
        /// </summary>
        public static string LocalRecord_VideoConference {
            get {
                return ResourceManager.GetString("LocalRecord_VideoConference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In the next step, you can select the video resolution.
        ///
        ///We recommend a video resolution of 720p (1280x720 pixels) or later. &lt;br/&gt;Go back and change settings if necessary.
        /// </summary>
        public static string LocalRecord_VideoSelectionLabel {
            get {
                return ResourceManager.GetString("LocalRecord_VideoSelectionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The video recording is uploaded to the server to be processed.
        /// </summary>
        public static string LocalRecord_VideoUploaded {
            get {
                return ResourceManager.GetString("LocalRecord_VideoUploaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log me in next time.
        /// </summary>
        public static string Log_me_in_next_time {
            get {
                return ResourceManager.GetString("Log_me_in_next_time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign Out.
        /// </summary>
        public static string LOG_OUT {
            get {
                return ResourceManager.GetString("LOG_OUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing in….
        /// </summary>
        public static string LOGGING_IN {
            get {
                return ResourceManager.GetString("LOGGING_IN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing out…please wait a moment.
        /// </summary>
        public static string LOGGING_OUT {
            get {
                return ResourceManager.GetString("LOGGING_OUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign In.
        /// </summary>
        public static string LOGIN {
            get {
                return ResourceManager.GetString("LOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Different Guest Account.
        /// </summary>
        public static string Login_ChangeGuest {
            get {
                return ResourceManager.GetString("Login_ChangeGuest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Server.
        /// </summary>
        public static string Login_ChangeServer {
            get {
                return ResourceManager.GetString("Login_ChangeServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Different Account.
        /// </summary>
        public static string Login_ChangeUser {
            get {
                return ResourceManager.GetString("Login_ChangeUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID or Email Address.
        /// </summary>
        public static string Login_IdLabel {
            get {
                return ResourceManager.GetString("Login_IdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can only enter up to 10 letters.
        /// </summary>
        public static string Login_MeetingKey_Guest_Error400 {
            get {
                return ResourceManager.GetString("Login_MeetingKey_Guest_Error400", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Guest.
        /// </summary>
        public static string Login_MeetingKey_UserType_Guest {
            get {
                return ResourceManager.GetString("Login_MeetingKey_UserType_Guest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registered User.
        /// </summary>
        public static string Login_MeetingKey_UserType_RegisteredUser_Label {
            get {
                return ResourceManager.GetString("Login_MeetingKey_UserType_RegisteredUser_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string Login_MeetingKey_UserType_User {
            get {
                return ResourceManager.GetString("Login_MeetingKey_UserType_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back to Other Supported Service.
        /// </summary>
        public static string Login_OtherServices {
            get {
                return ResourceManager.GetString("Login_OtherServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string Login_PasswordLabel {
            get {
                return ResourceManager.GetString("Login_PasswordLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Don&apos;t Log Me Out.
        /// </summary>
        public static string Login_remember_me {
            get {
                return ResourceManager.GetString("Login_remember_me", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in.
        /// </summary>
        public static string Login_SubmitButtonText {
            get {
                return ResourceManager.GetString("Login_SubmitButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login failed.
        /// </summary>
        public static string LoginFailed {
            get {
                return ResourceManager.GetString("LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slow download.
        /// </summary>
        public static string LowReceiveRateTooltip {
            get {
                return ResourceManager.GetString("LowReceiveRateTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait. The person who created the meeting will join soon.
        /// </summary>
        public static string Main_WaitingViewJoinedParticipants {
            get {
                return ResourceManager.GetString("Main_WaitingViewJoinedParticipants", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait. The person who created the meeting will join soon.
        /// </summary>
        public static string Main_WaitingViewOrganizer {
            get {
                return ResourceManager.GetString("Main_WaitingViewOrganizer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to What&apos;s New.
        /// </summary>
        public static string MainMenuTitle_About {
            get {
                return ResourceManager.GetString("MainMenuTitle_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Admin Console.
        /// </summary>
        public static string MainMenuTitle_AdminConsoleLink {
            get {
                return ResourceManager.GetString("MainMenuTitle_AdminConsoleLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not authorized.
        /// </summary>
        public static string MainMenuTitle_AdminConsoleLink_Err_403 {
            get {
                return ResourceManager.GetString("MainMenuTitle_AdminConsoleLink_Err_403", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library.
        /// </summary>
        public static string MainMenuTitle_Contents {
            get {
                return ResourceManager.GetString("MainMenuTitle_Contents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign Out.
        /// </summary>
        public static string MainMenuTitle_Logout {
            get {
                return ResourceManager.GetString("MainMenuTitle_Logout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meetings.
        /// </summary>
        public static string MainMenuTitle_Meetings {
            get {
                return ResourceManager.GetString("MainMenuTitle_Meetings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact List.
        /// </summary>
        public static string MainMenuTitle_People {
            get {
                return ResourceManager.GetString("MainMenuTitle_People", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string MainMenuTitle_Setting {
            get {
                return ResourceManager.GetString("MainMenuTitle_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom background image failed to reproduce.
        /// </summary>
        public static string MaskBackground_ImgError {
            get {
                return ResourceManager.GetString("MaskBackground_ImgError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total number of pixels have exceeded {0} pixels. &lt;br/&gt;Reduce the number of pixels and try again.
        /// </summary>
        public static string MaxNoteImagePixelSizeFromLocal {
            get {
                return ResourceManager.GetString("MaxNoteImagePixelSizeFromLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum number of participants has been exceeded, so the stream video cannot be rewatched..
        /// </summary>
        public static string MaxVideoCountMessage {
            get {
                return ResourceManager.GetString("MaxVideoCountMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized licence notice of the mbed TLS library.
        /// </summary>
        public static string mbedtls_Licence {
            get {
                return ResourceManager.GetString("mbedtls_Licence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Meeting.
        /// </summary>
        public static string Meeting_CopyToCreateMultipleMeeting {
            get {
                return ResourceManager.GetString("Meeting_CopyToCreateMultipleMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete failed.
        /// </summary>
        public static string Meeting_Edit_DeleteFailed {
            get {
                return ResourceManager.GetString("Meeting_Edit_DeleteFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of concurrent connections.
        /// </summary>
        public static string Meeting_Maximum_Concurrent_Connections_Label {
            get {
                return ResourceManager.GetString("Meeting_Maximum_Concurrent_Connections_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot remove the file while uploading.
        /// </summary>
        public static string Meeting_Ongoing_DeleteFile {
            get {
                return ResourceManager.GetString("Meeting_Ongoing_DeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot remove participant while uploading.
        /// </summary>
        public static string Meeting_Ongoing_RemoveParticipant {
            get {
                return ResourceManager.GetString("Meeting_Ongoing_RemoveParticipant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Join Meeting Again.
        /// </summary>
        public static string Meeting_ReJoin {
            get {
                return ResourceManager.GetString("Meeting_ReJoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded files will not be saved in server. Continue?.
        /// </summary>
        public static string Meeting_ReJoin_WarningForLeave {
            get {
                return ResourceManager.GetString("Meeting_ReJoin_WarningForLeave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you leave the Meeting Room, the meeting will close.
        ///
        ///&lt;br/&gt;Close meeting and leave?.
        /// </summary>
        public static string MeetingBackDialogText {
            get {
                return ResourceManager.GetString("MeetingBackDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview.
        /// </summary>
        public static string MeetingContent_Preview {
            get {
                return ResourceManager.GetString("MeetingContent_Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Name.
        /// </summary>
        public static string MeetingContentFileListViewColumnHeader_FileName {
            get {
                return ResourceManager.GetString("MeetingContentFileListViewColumnHeader_FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Owner.
        /// </summary>
        public static string MeetingContentFileListViewColumnHeader_FileOwner {
            get {
                return ResourceManager.GetString("MeetingContentFileListViewColumnHeader_FileOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Prohibition.
        /// </summary>
        public static string MeetingContentFileListViewColumnHeader_FileProhibition {
            get {
                return ResourceManager.GetString("MeetingContentFileListViewColumnHeader_FileProhibition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Size.
        /// </summary>
        public static string MeetingContentFileListViewColumnHeader_FileSize {
            get {
                return ResourceManager.GetString("MeetingContentFileListViewColumnHeader_FileSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload Date.
        /// </summary>
        public static string MeetingContentFileListViewColumnHeader_UploadDate {
            get {
                return ResourceManager.GetString("MeetingContentFileListViewColumnHeader_UploadDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your file was not uploaded to Library, because the process of uploading files is still ongoing.&lt;br/&gt;Please try again after it is completed..
        /// </summary>
        public static string MeetingCopyFileUploadOngoingDialogText {
            get {
                return ResourceManager.GetString("MeetingCopyFileUploadOngoingDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create &quot;{0}&quot;.
        /// </summary>
        public static string MeetingCopyLabelText {
            get {
                return ResourceManager.GetString("MeetingCopyLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The meeting date you selected is before the current date. &lt;br/&gt;Please set another date which is from today..
        /// </summary>
        public static string MeetingDateInvalidDialogText {
            get {
                return ResourceManager.GetString("MeetingDateInvalidDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The meeting will be closed. Continue?.
        /// </summary>
        public static string MeetingDeleteDialogText {
            get {
                return ResourceManager.GetString("MeetingDeleteDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This meeting is already closed by another user.&lt;br/&gt;You can refresh the meeting list..
        /// </summary>
        public static string MeetingDeleteJoinedDialogText {
            get {
                return ResourceManager.GetString("MeetingDeleteJoinedDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This meeting have been scheduled. You can refresh the meeting list..
        /// </summary>
        public static string MeetingDeleteStartedDialogText {
            get {
                return ResourceManager.GetString("MeetingDeleteStartedDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Narrow down the list of participants who receive email notification. Leave this blank to notify all participants..
        /// </summary>
        public static string MeetingDescriptionGuideLabelText {
            get {
                return ResourceManager.GetString("MeetingDescriptionGuideLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comments to Participants.
        /// </summary>
        public static string MeetingDescriptionLabelText {
            get {
                return ResourceManager.GetString("MeetingDescriptionLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You do not have permission view this meeting.&lt;br/&gt;Contact your administrator..
        /// </summary>
        public static string MeetingDetailNotFoundDialogText {
            get {
                return ResourceManager.GetString("MeetingDetailNotFoundDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting data retrieval failed..
        /// </summary>
        public static string MeetingDetailsGetFailed {
            get {
                return ResourceManager.GetString("MeetingDetailsGetFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The time allowed for the meeting has been exceeded, so the meeting will be closed..
        /// </summary>
        public static string MeetingDurationExceededDialogText {
            get {
                return ResourceManager.GetString("MeetingDurationExceededDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This meeting is closed.
        /// </summary>
        public static string MeetingEndedMessage {
            get {
                return ResourceManager.GetString("MeetingEndedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Time.
        /// </summary>
        public static string MeetingEndTimeLabelText {
            get {
                return ResourceManager.GetString("MeetingEndTimeLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facilitator.
        /// </summary>
        public static string MeetingFacilitatorLabelText {
            get {
                return ResourceManager.GetString("MeetingFacilitatorLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set files as confidential.
        /// </summary>
        public static string MeetingFileConversionErrorSetConfidentialDialogText {
            get {
                return ResourceManager.GetString("MeetingFileConversionErrorSetConfidentialDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set files that cannot be shared.
        /// </summary>
        public static string MeetingFileConversionErrorSetShareForbiddenDialogText {
            get {
                return ResourceManager.GetString("MeetingFileConversionErrorSetShareForbiddenDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploading failed.
        /// </summary>
        public static string MeetingFileFileUploadFailedDialogText {
            get {
                return ResourceManager.GetString("MeetingFileFileUploadFailedDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set files as confidential.
        /// </summary>
        public static string MeetingFileUploadSetConfidentialDialogText {
            get {
                return ResourceManager.GetString("MeetingFileUploadSetConfidentialDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set files that cannot be shared.
        /// </summary>
        public static string MeetingFileUploadSetShareForbiddenDialogText {
            get {
                return ResourceManager.GetString("MeetingFileUploadSetShareForbiddenDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum file size has been exceeded. The maximum file size is {0}GB.
        /// </summary>
        public static string MeetingFileUploadSizeExceededDialogText {
            get {
                return ResourceManager.GetString("MeetingFileUploadSizeExceededDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Files in a format we do not support cannot be added to the meeting..
        /// </summary>
        public static string MeetingFileUploadUnsupportedDialogText {
            get {
                return ResourceManager.GetString("MeetingFileUploadUnsupportedDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Until uploading is completed, it is not able to join the meeting..
        /// </summary>
        public static string MeetingJoinFileUploadOngoingDialogText {
            get {
                return ResourceManager.GetString("MeetingJoinFileUploadOngoingDialogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About Meeting.
        /// </summary>
        public static string MeetingKey_About {
            get {
                return ResourceManager.GetString("MeetingKey_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client type.
        /// </summary>
        public static string MeetingKey_ClientType {
            get {
                return ResourceManager.GetString("MeetingKey_ClientType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string MeetingKey_ClientType_All {
            get {
                return ResourceManager.GetString("MeetingKey_ClientType_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to App.
        /// </summary>
        public static string MeetingKey_ClientType_App {
            get {
                return ResourceManager.GetString("MeetingKey_ClientType_App", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browser.
        /// </summary>
        public static string MeetingKey_ClientType_Browser {
            get {
                return ResourceManager.GetString("MeetingKey_ClientType_Browser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting Details View.
        /// </summary>
        public static string MeetingKey_Detailed_View {
            get {
                return ResourceManager.GetString("MeetingKey_Detailed_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to save the meeting?.
        /// </summary>
        public static string MeetingKey_Dialog_AskSaveMeeting {
            get {
                return ResourceManager.GetString("MeetingKey_Dialog_AskSaveMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string MeetingKey_Error {
            get {
                return ResourceManager.GetString("MeetingKey_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I have an existing account.
        /// </summary>
        public static string MeetingKey_ExistingAcount {
            get {
                return ResourceManager.GetString("MeetingKey_ExistingAcount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Guest.
        /// </summary>
        public static string MeetingKey_GuestAccount {
            get {
                return ResourceManager.GetString("MeetingKey_GuestAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Issue URL.
        /// </summary>
        public static string MeetingKey_Issue_URL {
            get {
                return ResourceManager.GetString("MeetingKey_Issue_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Join by URL.
        /// </summary>
        public static string MeetingKey_JoinByURL {
            get {
                return ResourceManager.GetString("MeetingKey_JoinByURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        public static string MeetingKey_Label_Apply {
            get {
                return ResourceManager.GetString("MeetingKey_Label_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting will be turned off..Are you sure you want to do that?.
        /// </summary>
        public static string MeetingKey_Off_Confirmation {
            get {
                return ResourceManager.GetString("MeetingKey_Off_Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your text contains more than 30 letters.&lt;br/&gt;Please reduce the number of letters to 30 or less..
        /// </summary>
        public static string MeetingKey_Participant_Error400 {
            get {
                return ResourceManager.GetString("MeetingKey_Participant_Error400", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot add more than 100 participants..
        /// </summary>
        public static string MeetingKey_Participant_Error413 {
            get {
                return ResourceManager.GetString("MeetingKey_Participant_Error413", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Participant.
        /// </summary>
        public static string MeetingKey_Person {
            get {
                return ResourceManager.GetString("MeetingKey_Person", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Settings.
        /// </summary>
        public static string MeetingKey_SaveSettings {
            get {
                return ResourceManager.GetString("MeetingKey_SaveSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Code.
        /// </summary>
        public static string MeetingKey_Security_Code {
            get {
                return ResourceManager.GetString("MeetingKey_Security_Code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anyone who has the URL can join the meeting without requiring a security code..
        /// </summary>
        public static string MeetingKey_SecurityCode_Note {
            get {
                return ResourceManager.GetString("MeetingKey_SecurityCode_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow without Security Code.
        /// </summary>
        public static string MeetingKey_Set_Security_Code {
            get {
                return ResourceManager.GetString("MeetingKey_Set_Security_Code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Simple Meeting Join Page View.
        /// </summary>
        public static string MeetingKey_SimpleView {
            get {
                return ResourceManager.GetString("MeetingKey_SimpleView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting Key.
        /// </summary>
        public static string MeetingKey_Title {
            get {
                return ResourceManager.GetString("MeetingKey_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand to view descriptirons.
        /// </summary>
        public static string MeetingKey_Tooltip_About {
            get {
                return ResourceManager.GetString("MeetingKey_Tooltip_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL.
        /// </summary>
        public static string MeetingKey_URL {
            get {
                return ResourceManager.GetString("MeetingKey_URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL Settings.
        /// </summary>
        public static string MeetingKey_URLSetting {
            get {
                return ResourceManager.GetString("MeetingKey_URLSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User type.
        /// </summary>
        public static string MeetingKey_UserType_Label {
            get {
                return ResourceManager.GetString("MeetingKey_UserType_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Mode.
        /// </summary>
        public static string MeetingList_DeleteMode {
            get {
                return ResourceManager.GetString("MeetingList_DeleteMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Delete Mode.
        /// </summary>
        public static string MeetingList_EndDeleteMode {
            get {
                return ResourceManager.GetString("MeetingList_EndDeleteMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Multiple Meeting.
        /// </summary>
        public static string MeetingList_MultipleMeeting_Create {
            get {
                return ResourceManager.GetString("MeetingList_MultipleMeeting_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are Your Sure You Want to Delete This Meeting?.
        /// </summary>
        public static string MeetingListDialogTitle {
            get {
                return ResourceManager.GetString("MeetingListDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organizer.
        /// </summary>
        public static string MeetingOrganizerLabelText {
            get {
                return ResourceManager.GetString("MeetingOrganizerLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Participant.
        /// </summary>
        public static string MeetingParticipantLabelText {
            get {
                return ResourceManager.GetString("MeetingParticipantLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save this Meeting Room to change the owner of this Meeting Room..
        /// </summary>
        public static string MeetingRoom_AskSaveRoomChangeOwner {
            get {
                return ResourceManager.GetString("MeetingRoom_AskSaveRoomChangeOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule a Meeting &gt;.
        /// </summary>
        public static string MeetingRoom_Btn_ScheduleAMeeting {
            get {
                return ResourceManager.GetString("MeetingRoom_Btn_ScheduleAMeeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Meeting List.
        /// </summary>
        public static string MeetingRoom_Btn_ViewMeetingList {
            get {
                return ResourceManager.GetString("MeetingRoom_Btn_ViewMeetingList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to close this? Joined participants will be forced to exit.
        /// </summary>
        public static string MeetingRoom_ChangeState_ToClose {
            get {
                return ResourceManager.GetString("MeetingRoom_ChangeState_ToClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed.
        /// </summary>
        public static string MeetingRoom_CreationFailed {
            get {
                return ResourceManager.GetString("MeetingRoom_CreationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string MeetingRoom_Delete {
            get {
                return ResourceManager.GetString("MeetingRoom_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string MeetingRoom_DescriptionLabel {
            get {
                return ResourceManager.GetString("MeetingRoom_DescriptionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Meeting Room may have been deleted.
        /// </summary>
        public static string MeetingRoom_DetailsNotFound {
            get {
                return ResourceManager.GetString("MeetingRoom_DetailsNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating Your Meeting Room .
        /// </summary>
        public static string MeetingRoom_Dialog_CreatingRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_Dialog_CreatingRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string MeetingRoom_Dialog_Delete {
            get {
                return ResourceManager.GetString("MeetingRoom_Dialog_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating Your Meeting Room.
        /// </summary>
        public static string MeetingRoom_Dialog_RoomUpdate {
            get {
                return ResourceManager.GetString("MeetingRoom_Dialog_RoomUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changing the Meeting Room state to &quot;{0}&quot;.
        /// </summary>
        public static string MeetingRoom_Dialog_RoomUpdate_State {
            get {
                return ResourceManager.GetString("MeetingRoom_Dialog_RoomUpdate_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Changes.
        /// </summary>
        public static string MeetingRoom_Dialog_ToSaveRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_Dialog_ToSaveRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please contact the page.
        /// </summary>
        public static string MeetingRoom_Err_ChangeOwner_400 {
            get {
                return ResourceManager.GetString("MeetingRoom_Err_ChangeOwner_400", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please contact the page. The user ID of the current room owner may not be registered..
        /// </summary>
        public static string MeetingRoom_Err_ChangeOwner_404 {
            get {
                return ResourceManager.GetString("MeetingRoom_Err_ChangeOwner_404", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can only change the owner of a room that can be accessed..
        /// </summary>
        public static string MeetingRoom_Err_ChangeOwner_406_UserNoAccess {
            get {
                return ResourceManager.GetString("MeetingRoom_Err_ChangeOwner_406_UserNoAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can only change the owner of a room that is joinable..
        /// </summary>
        public static string MeetingRoom_Err_ChangeOwner_406_UserNotParticipant {
            get {
                return ResourceManager.GetString("MeetingRoom_Err_ChangeOwner_406_UserNotParticipant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can only change the owner of rooms registered as an Owner..
        /// </summary>
        public static string MeetingRoom_Err_ChangeOwner_406_UserNotRoomOwner {
            get {
                return ResourceManager.GetString("MeetingRoom_Err_ChangeOwner_406_UserNotRoomOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add file.
        /// </summary>
        public static string MeetingRoom_Error_FileFailedUpload {
            get {
                return ResourceManager.GetString("MeetingRoom_Error_FileFailedUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot save because there are still file conversion in progress.
        /// </summary>
        public static string MeetingRoom_Error_Save_CurrentlyUploading {
            get {
                return ResourceManager.GetString("MeetingRoom_Error_Save_CurrentlyUploading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot add any more users who can view this. The maximum number of users who can view this is {0}..
        /// </summary>
        public static string MeetingRoom_Error_Save_TooManyUsers {
            get {
                return ResourceManager.GetString("MeetingRoom_Error_Save_TooManyUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are not authorized to save this Meeting room..
        /// </summary>
        public static string MeetingRoom_Error_Save_Unauthorized {
            get {
                return ResourceManager.GetString("MeetingRoom_Error_Save_Unauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This room cannot be deleted..
        /// </summary>
        public static string MeetingRoom_Error_UnableToDelete {
            get {
                return ResourceManager.GetString("MeetingRoom_Error_UnableToDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add.
        /// </summary>
        public static string MeetingRoom_FailedToAttachFile {
            get {
                return ResourceManager.GetString("MeetingRoom_FailedToAttachFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Join Meeting Room Failed.
        /// </summary>
        public static string MeetingRoom_FailedToJoin {
            get {
                return ResourceManager.GetString("MeetingRoom_FailedToJoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display files in Library.
        /// </summary>
        public static string MeetingRoom_InSetting_DisplayFirst {
            get {
                return ResourceManager.GetString("MeetingRoom_InSetting_DisplayFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Joining Your Meeting Room.
        /// </summary>
        public static string MeetingRoom_JoiningRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_JoiningRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meeting Room.
        /// </summary>
        public static string MeetingRoom_Label {
            get {
                return ResourceManager.GetString("MeetingRoom_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change owner.
        /// </summary>
        public static string MeetingRoom_Label_ChangeOwner {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_ChangeOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closed.
        /// </summary>
        public static string MeetingRoom_Label_Closed {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closed.
        /// </summary>
        public static string MeetingRoom_Label_Closed_Status {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Closed_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Meeting Room.
        /// </summary>
        public static string MeetingRoom_Label_CreateRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_CreateRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create shortcut.
        /// </summary>
        public static string MeetingRoom_Label_CreateShortcut {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_CreateShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write a description for this room.
        /// </summary>
        public static string MeetingRoom_Label_Description_Watermark {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Description_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show files without notes.
        /// </summary>
        public static string MeetingRoom_Label_ExcludeNotes {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_ExcludeNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show files with notes.
        /// </summary>
        public static string MeetingRoom_Label_IncludeNotes {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_IncludeNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Library.
        /// </summary>
        public static string MeetingRoom_Label_InLibraryTab {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_InLibraryTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Meeting Rooms on server.
        /// </summary>
        public static string MeetingRoom_Label_ListEmpty {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_ListEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple Use.
        /// </summary>
        public static string MeetingRoom_Label_Multiple {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Multiple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name (Enter a user ID).
        /// </summary>
        public static string MeetingRoom_Label_Name_Watermark {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Name_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Meeting Room.
        /// </summary>
        public static string MeetingRoom_Label_NewMeetingRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_NewMeetingRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New owner.
        /// </summary>
        public static string MeetingRoom_Label_NewOwner {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_NewOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No meeting in the next 24 hours.
        /// </summary>
        public static string MeetingRoom_Label_NoScheduleInList {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_NoScheduleInList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string MeetingRoom_Label_Open {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignored Closed Meeting Rooms.
        /// </summary>
        public static string MeetingRoom_Label_ShowClosedRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_ShowClosedRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignored close room.
        /// </summary>
        public static string MeetingRoom_Label_ShowOpenRoom {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_ShowOpenRoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single Use.
        /// </summary>
        public static string MeetingRoom_Label_Single {
            get {
                return ResourceManager.GetString("MeetingRoom_Label_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot remove the file while uploading.
        /// </summary>
        public static string MeetingRoom_Ongoing_DeleteFile {
            get {
                return ResourceManager.GetString("MeetingRoom_Ongoing_DeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot remove participant while uploading.
        /// </summary>
        public static string MeetingRoom_Ongoing_RemoveParticipant {
            get {
                return ResourceManager.GetString("MeetingRoom_Ongoing_RemoveParticipant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to location.assign(&quot;melvinor://join/{0}&quot;).
        /// </summary>
        public static string MeetingRoom_ProtocolHandlerFormat {
            get {
                return ResourceManager.GetString("MeetingRoom_ProtocolHandlerFormat", resourceCulture);
            }
        }
    }
}
