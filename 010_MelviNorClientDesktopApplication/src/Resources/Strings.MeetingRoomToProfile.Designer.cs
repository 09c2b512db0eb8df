namespace MelviNor.Client.Desktop.Application.Resources
{
    public partial class Strings
    {
        public static string MeetingRoom_ReservingMeeting_RetrievingData
        {
            get
            {
                return ResourceManager.GetString("MeetingRoom_ReservingMeeting_RetrievingData", resourceCulture);
            }
        }

        public static string MeetingRoom_Search
        {
            get
            {
                return ResourceManager.GetString("MeetingRoom_Search", resourceCulture);
            }
        }

        public static string MeetingRoom_ShortCutNameFormat
        {
            get
            {
                return ResourceManager.GetString("MeetingRoom_ShortCutNameFormat", resourceCulture);
            }
        }

        public static string MeetingRoom_ToolTip_Back
        {
            get
            {
                return ResourceManager.GetString("MeetingRoom_ToolTip_Back", resourceCulture);
            }
        }

        public static string MeetingSaveFileUploadOngoingDialogText
        {
            get
            {
                return ResourceManager.GetString("MeetingSaveFileUploadOngoingDialogText", resourceCulture);
            }
        }

        public static string MeetingSaveJoinedDialogText
        {
            get
            {
                return ResourceManager.GetString("MeetingSaveJoinedDialogText", resourceCulture);
            }
        }

        public static string MeetingSaveJoinedUnauthorizedDialogText
        {
            get
            {
                return ResourceManager.GetString("MeetingSaveJoinedUnauthorizedDialogText", resourceCulture);
            }
        }

        public static string MeetingSaveStartedDialogText
        {
            get
            {
                return ResourceManager.GetString("MeetingSaveStartedDialogText", resourceCulture);
            }
        }

        public static string MeetingSaveTooManyParticipants
        {
            get
            {
                return ResourceManager.GetString("MeetingSaveTooManyParticipants", resourceCulture);
            }
        }

        public static string MeetingSendMailDialogText
        {
            get
            {
                return ResourceManager.GetString("MeetingSendMailDialogText", resourceCulture);
            }
        }

        public static string MeetingSendMailOnNoChangeDialogText
        {
            get
            {
                return ResourceManager.GetString("MeetingSendMailOnNoChangeDialogText", resourceCulture);
            }
        }

        public static string MeetingStartTimeLabelText
        {
            get
            {
                return ResourceManager.GetString("MeetingStartTimeLabelText", resourceCulture);
            }
        }

        public static string MeetingTitleGuideLabelText
        {
            get
            {
                return ResourceManager.GetString("MeetingTitleGuideLabelText", resourceCulture);
            }
        }

        public static string MeetingTitleLabelText
        {
            get
            {
                return ResourceManager.GetString("MeetingTitleLabelText", resourceCulture);
            }
        }

        public static string MeetingTypeLabelText
        {
            get
            {
                return ResourceManager.GetString("MeetingTypeLabelText", resourceCulture);
            }
        }

        public static string MeetingView_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MeetingView_DisplayName", resourceCulture);
            }
        }

        public static string Menu
        {
            get
            {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }

        public static string Menu_PresenterCanStart
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterCanStart", resourceCulture);
            }
        }

        public static string Menu_PresenterOffline
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterOffline", resourceCulture);
            }
        }

        public static string Menu_PresenterPresent
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterPresent", resourceCulture);
            }
        }

        public static string Menu_PresenterPresenting
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterPresenting", resourceCulture);
            }
        }

        public static string Menu_PresenterRaiseHand
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterRaiseHand", resourceCulture);
            }
        }

        public static string Menu_PresenterRaisingHand
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterRaisingHand", resourceCulture);
            }
        }

        public static string Menu_PresenterWaiting
        {
            get
            {
                return ResourceManager.GetString("Menu_PresenterWaiting", resourceCulture);
            }
        }

        public static string MessageNotification_Column_DateTime
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_Column_DateTime", resourceCulture);
            }
        }

        public static string MessageNotification_Column_Title
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_Column_Title", resourceCulture);
            }
        }

        public static string MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList", resourceCulture);
            }
        }

        public static string MessageNotification_ErrMsg_FailedToOpenLink
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_ErrMsg_FailedToOpenLink", resourceCulture);
            }
        }

        public static string MessageNotification_Label
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_Label", resourceCulture);
            }
        }

        public static string MessageNotification_NewLabel
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_NewLabel", resourceCulture);
            }
        }

        public static string MessageNotification_NoMessageAvailable
        {
            get
            {
                return ResourceManager.GetString("MessageNotification_NoMessageAvailable", resourceCulture);
            }
        }

        public static string Mic_Level_Auto_Contol
        {
            get
            {
                return ResourceManager.GetString("Mic_Level_Auto_Contol", resourceCulture);
            }
        }

        public static string MicButton_Tooltip
        {
            get
            {
                return ResourceManager.GetString("MicButton_Tooltip", resourceCulture);
            }
        }

        public static string MicMute
        {
            get
            {
                return ResourceManager.GetString("MicMute", resourceCulture);
            }
        }

        public static string MicMuteJoin
        {
            get
            {
                return ResourceManager.GetString("MicMuteJoin", resourceCulture);
            }
        }

        public static string MicrophoneDeny
        {
            get
            {
                return ResourceManager.GetString("MicrophoneDeny", resourceCulture);
            }
        }

        public static string MicrophoneDeviceWasReset
        {
            get
            {
                return ResourceManager.GetString("MicrophoneDeviceWasReset", resourceCulture);
            }
        }

        public static string MicrophoneIsNotWorking
        {
            get
            {
                return ResourceManager.GetString("MicrophoneIsNotWorking", resourceCulture);
            }
        }

        public static string MicSpeaker_Manual_Setting
        {
            get
            {
                return ResourceManager.GetString("MicSpeaker_Manual_Setting", resourceCulture);
            }
        }

        public static string MicVolume
        {
            get
            {
                return ResourceManager.GetString("MicVolume", resourceCulture);
            }
        }

        public static string MicVolume_Tooltip
        {
            get
            {
                return ResourceManager.GetString("MicVolume_Tooltip", resourceCulture);
            }
        }

        public static string Month_Day_Formats
        {
            get
            {
                return ResourceManager.GetString("Month_Day_Formats", resourceCulture);
            }
        }

        public static string Month_Formats
        {
            get
            {
                return ResourceManager.GetString("Month_Formats", resourceCulture);
            }
        }

        public static string MultipleJoin_VideoConferenceChangedToOff
        {
            get
            {
                return ResourceManager.GetString("MultipleJoin_VideoConferenceChangedToOff", resourceCulture);
            }
        }

        public static string MultipleJoin_VideoConferenceChangedToOn
        {
            get
            {
                return ResourceManager.GetString("MultipleJoin_VideoConferenceChangedToOn", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_AddParenthesis
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_AddParenthesis", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Biweekly
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Biweekly", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_CloseDialog
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_CloseDialog", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Create_Label
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Create_Label", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_CreatingProgress
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_CreatingProgress", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_DayOfWeek
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_DayOfWeek", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Duration
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Duration", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Edit_Date
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Edit_Date", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_403
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_403", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_404_406
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_404_406", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_413
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_413", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_415
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_415", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_DateLabel
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_DateLabel", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_ListLabel
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_ListLabel", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_MsgLabel
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_MsgLabel", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_Others
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_Others", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_SchedExist
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_SchedExist", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Err_Title
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Err_Title", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_List
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_List", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Period
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Period", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Recurring
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Recurring", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_RestartCounting
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_RestartCounting", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_SelectDate
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_SelectDate", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_StartNum
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_StartNum", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_TotalMeeting
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_TotalMeeting", resourceCulture);
            }
        }

        public static string MultipleMeetingCreateSchedule_Weekly
        {
            get
            {
                return ResourceManager.GetString("MultipleMeetingCreateSchedule_Weekly", resourceCulture);
            }
        }

        public static string MuteAllButton_Tooltip
        {
            get
            {
                return ResourceManager.GetString("MuteAllButton_Tooltip", resourceCulture);
            }
        }

        public static string MuteAllConfirmMessage
        {
            get
            {
                return ResourceManager.GetString("MuteAllConfirmMessage", resourceCulture);
            }
        }

        public static string NAME
        {
            get
            {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }

        public static string NewGroup
        {
            get
            {
                return ResourceManager.GetString("NewGroup", resourceCulture);
            }
        }

        public static string NewMeetingText
        {
            get
            {
                return ResourceManager.GetString("NewMeetingText", resourceCulture);
            }
        }

        public static string NextButtonText
        {
            get
            {
                return ResourceManager.GetString("NextButtonText", resourceCulture);
            }
        }

        public static string NO
        {
            get
            {
                return ResourceManager.GetString("NO", resourceCulture);
            }
        }

        public static string NO_PAGES
        {
            get
            {
                return ResourceManager.GetString("NO_PAGES", resourceCulture);
            }
        }

        public static string Noise_Filter
        {
            get
            {
                return ResourceManager.GetString("Noise_Filter", resourceCulture);
            }
        }

        public static string Noise_Filter_None
        {
            get
            {
                return ResourceManager.GetString("Noise_Filter_None", resourceCulture);
            }
        }

        public static string Noise_Supressor
        {
            get
            {
                return ResourceManager.GetString("Noise_Supressor", resourceCulture);
            }
        }

        public static string NoMeetingControllersAvailable
        {
            get
            {
                return ResourceManager.GetString("NoMeetingControllersAvailable", resourceCulture);
            }
        }

        public static string NoMeetingsText
        {
            get
            {
                return ResourceManager.GetString("NoMeetingsText", resourceCulture);
            }
        }

        public static string NoSearchMeetingsText
        {
            get
            {
                return ResourceManager.GetString("NoSearchMeetingsText", resourceCulture);
            }
        }

        public static string Note_CreateFailed
        {
            get
            {
                return ResourceManager.GetString("Note_CreateFailed", resourceCulture);
            }
        }

        public static string Note_Load_Details_Failed
        {
            get
            {
                return ResourceManager.GetString("Note_Load_Details_Failed", resourceCulture);
            }
        }

        public static string Note_Save_Details_Failed
        {
            get
            {
                return ResourceManager.GetString("Note_Save_Details_Failed", resourceCulture);
            }
        }

        public static string NoteListLoadFailed
        {
            get
            {
                return ResourceManager.GetString("NoteListLoadFailed", resourceCulture);
            }
        }

        public static string NotesEdit_ConfirmDeleteNote
        {
            get
            {
                return ResourceManager.GetString("NotesEdit_ConfirmDeleteNote", resourceCulture);
            }
        }

        public static string NotesEdit_DeleteNoteFailed
        {
            get
            {
                return ResourceManager.GetString("NotesEdit_DeleteNoteFailed", resourceCulture);
            }
        }

        public static string NotesEdit_InputNewNoteName
        {
            get
            {
                return ResourceManager.GetString("NotesEdit_InputNewNoteName", resourceCulture);
            }
        }

        public static string NotesEdit_InputNoteName
        {
            get
            {
                return ResourceManager.GetString("NotesEdit_InputNoteName", resourceCulture);
            }
        }

        public static string NotesEdit_RenameNoteFailed
        {
            get
            {
                return ResourceManager.GetString("NotesEdit_RenameNoteFailed", resourceCulture);
            }
        }

        public static string Notification_GuestAcceptButtonText
        {
            get
            {
                return ResourceManager.GetString("Notification_GuestAcceptButtonText", resourceCulture);
            }
        }

        public static string Notification_GuestKickConfirmation
        {
            get
            {
                return ResourceManager.GetString("Notification_GuestKickConfirmation", resourceCulture);
            }
        }

        public static string Notification_GuestMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_GuestMessage", resourceCulture);
            }
        }

        public static string Notification_GuestName
        {
            get
            {
                return ResourceManager.GetString("Notification_GuestName", resourceCulture);
            }
        }

        public static string Notification_GuestRejectButtonText
        {
            get
            {
                return ResourceManager.GetString("Notification_GuestRejectButtonText", resourceCulture);
            }
        }

        public static string Notification_MuteAllMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_MuteAllMessage", resourceCulture);
            }
        }

        public static string Notification_NotConnectedCameraMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_NotConnectedCameraMessage", resourceCulture);
            }
        }

        public static string Notification_NotConnectedMicMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_NotConnectedMicMessage", resourceCulture);
            }
        }

        public static string Notification_NotConnectedSpeakerMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_NotConnectedSpeakerMessage", resourceCulture);
            }
        }

        public static string Notification_PresentingMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_PresentingMessage", resourceCulture);
            }
        }

        public static string Notification_RaiseHandRequestMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_RaiseHandRequestMessage", resourceCulture);
            }
        }

        public static string Notification_ScreenCaptureTaken
        {
            get
            {
                return ResourceManager.GetString("Notification_ScreenCaptureTaken", resourceCulture);
            }
        }

        public static string Notification_SetProfilePictureFailed_Message
        {
            get
            {
                return ResourceManager.GetString("Notification_SetProfilePictureFailed_Message", resourceCulture);
            }
        }

        public static string Notification_SpeakingMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_SpeakingMessage", resourceCulture);
            }
        }

        public static string Notification_StartReconnectMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_StartReconnectMessage", resourceCulture);
            }
        }

        public static string Notification_SystemMicMutedMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_SystemMicMutedMessage", resourceCulture);
            }
        }

        public static string Notification_SystemMicUnMutedMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_SystemMicUnMutedMessage", resourceCulture);
            }
        }

        public static string Notification_SystemSpeakerMutedMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_SystemSpeakerMutedMessage", resourceCulture);
            }
        }

        public static string Notification_SystemSpeakerUnMutedMessage
        {
            get
            {
                return ResourceManager.GetString("Notification_SystemSpeakerUnMutedMessage", resourceCulture);
            }
        }

        public static string OK_Button
        {
            get
            {
                return ResourceManager.GetString("OK_Button", resourceCulture);
            }
        }

        public static string OKButtonText
        {
            get
            {
                return ResourceManager.GetString("OKButtonText", resourceCulture);
            }
        }

        public static string OpenPrivacyWindow
        {
            get
            {
                return ResourceManager.GetString("OpenPrivacyWindow", resourceCulture);
            }
        }

        public static string OverlapButton_ActualSizeDisplay
        {
            get
            {
                return ResourceManager.GetString("OverlapButton_ActualSizeDisplay", resourceCulture);
            }
        }

        public static string OverlapButton_FirstPosition
        {
            get
            {
                return ResourceManager.GetString("OverlapButton_FirstPosition", resourceCulture);
            }
        }

        public static string OverlapButton_ReturnBack
        {
            get
            {
                return ResourceManager.GetString("OverlapButton_ReturnBack", resourceCulture);
            }
        }

        public static string OverlapButton_SwitchFootnote
        {
            get
            {
                return ResourceManager.GetString("OverlapButton_SwitchFootnote", resourceCulture);
            }
        }

        public static string OverlapButton_SwitchShareNote
        {
            get
            {
                return ResourceManager.GetString("OverlapButton_SwitchShareNote", resourceCulture);
            }
        }

        public static string ParticipantListDisplay_Label
        {
            get
            {
                return ResourceManager.GetString("ParticipantListDisplay_Label", resourceCulture);
            }
        }

        public static string ParticipantListViewColumnHeader_Company
        {
            get
            {
                return ResourceManager.GetString("ParticipantListViewColumnHeader_Company", resourceCulture);
            }
        }

        public static string ParticipantListViewColumnHeader_Department
        {
            get
            {
                return ResourceManager.GetString("ParticipantListViewColumnHeader_Department", resourceCulture);
            }
        }

        public static string ParticipantListViewColumnHeader_Email
        {
            get
            {
                return ResourceManager.GetString("ParticipantListViewColumnHeader_Email", resourceCulture);
            }
        }

        public static string ParticipantListViewColumnHeader_Name
        {
            get
            {
                return ResourceManager.GetString("ParticipantListViewColumnHeader_Name", resourceCulture);
            }
        }

        public static string ParticipantListViewColumnHeader_UserRole
        {
            get
            {
                return ResourceManager.GetString("ParticipantListViewColumnHeader_UserRole", resourceCulture);
            }
        }

        public static string ParticipantsLabelText
        {
            get
            {
                return ResourceManager.GetString("ParticipantsLabelText", resourceCulture);
            }
        }

        public static string ParticipantsList_ErrorOnDeletingGroup
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_ErrorOnDeletingGroup", resourceCulture);
            }
        }

        public static string ParticipantsList_ErrorOnLoadingUsers
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_ErrorOnLoadingUsers", resourceCulture);
            }
        }

        public static string ParticipantsList_ErrorOnPatchingParticipants
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_ErrorOnPatchingParticipants", resourceCulture);
            }
        }

        public static string ParticipantsList_JoinedParticipantsCount
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_JoinedParticipantsCount", resourceCulture);
            }
        }

        public static string ParticipantsList_ParticipantsLabel
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_ParticipantsLabel", resourceCulture);
            }
        }

        public static string ParticipantsList_PreparingMessage
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_PreparingMessage", resourceCulture);
            }
        }

        public static string ParticipantsList_SearchParticipants
        {
            get
            {
                return ResourceManager.GetString("ParticipantsList_SearchParticipants", resourceCulture);
            }
        }

        public static string PEN
        {
            get
            {
                return ResourceManager.GetString("PEN", resourceCulture);
            }
        }

        public static string PeopleView_AddingUsers
        {
            get
            {
                return ResourceManager.GetString("PeopleView_AddingUsers", resourceCulture);
            }
        }

        public static string PeopleView_AddNewGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_AddNewGroup", resourceCulture);
            }
        }

        public static string PeopleView_Confirm_Delete_Group_Message
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Confirm_Delete_Group_Message", resourceCulture);
            }
        }

        public static string PeopleView_DuplicateErrorOnUpdatingGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_DuplicateErrorOnUpdatingGroup", resourceCulture);
            }
        }

        public static string PeopleView_DuplicateErrorOnUpdatingGuest
        {
            get
            {
                return ResourceManager.GetString("PeopleView_DuplicateErrorOnUpdatingGuest", resourceCulture);
            }
        }

        public static string PeopleView_ErrorOnUpdatingGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_ErrorOnUpdatingGroup", resourceCulture);
            }
        }

        public static string PeopleView_ErrorOnUpdatingGuest
        {
            get
            {
                return ResourceManager.GetString("PeopleView_ErrorOnUpdatingGuest", resourceCulture);
            }
        }

        public static string PeopleView_Favorites
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Favorites", resourceCulture);
            }
        }

        public static string PeopleView_Group_AddToGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Group_AddToGroup", resourceCulture);
            }
        }

        public static string PeopleView_Group_DefaultName
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Group_DefaultName", resourceCulture);
            }
        }

        public static string PeopleView_Group_ErrorinAddingGuest
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Group_ErrorinAddingGuest", resourceCulture);
            }
        }

        public static string PeopleView_Group_ErrorinAddingUser
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Group_ErrorinAddingUser", resourceCulture);
            }
        }

        public static string PeopleView_Group_ErrorinRemovingUser
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Group_ErrorinRemovingUser", resourceCulture);
            }
        }

        public static string PeopleView_Group_RemovingUsers
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Group_RemovingUsers", resourceCulture);
            }
        }

        public static string PeopleView_Groups
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Groups", resourceCulture);
            }
        }

        public static string PeopleView_Menu_All
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Menu_All", resourceCulture);
            }
        }

        public static string PeopleView_Menu_MyCompany
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Menu_MyCompany", resourceCulture);
            }
        }

        public static string PeopleView_Menu_MyDepartment
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Menu_MyDepartment", resourceCulture);
            }
        }

        public static string PeopleView_Option_AddFavorite
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_AddFavorite", resourceCulture);
            }
        }

        public static string PeopleView_Option_AddNewGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_AddNewGroup", resourceCulture);
            }
        }

        public static string PeopleView_Option_CreateMeeting
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_CreateMeeting", resourceCulture);
            }
        }

        public static string PeopleView_Option_Deselect
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_Deselect", resourceCulture);
            }
        }

        public static string PeopleView_Option_RemoveFromFavorite
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_RemoveFromFavorite", resourceCulture);
            }
        }

        public static string PeopleView_Option_RemoveFromList
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_RemoveFromList", resourceCulture);
            }
        }

        public static string PeopleView_Option_RemoveFromThisGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_RemoveFromThisGroup", resourceCulture);
            }
        }

        public static string PeopleView_Option_SelectAll
        {
            get
            {
                return ResourceManager.GetString("PeopleView_Option_SelectAll", resourceCulture);
            }
        }

        public static string PeopleView_SearchUsers
        {
            get
            {
                return ResourceManager.GetString("PeopleView_SearchUsers", resourceCulture);
            }
        }

        public static string PeopleView_SelectGroup
        {
            get
            {
                return ResourceManager.GetString("PeopleView_SelectGroup", resourceCulture);
            }
        }

        public static string PhotoShoot_Request_Success
        {
            get
            {
                return ResourceManager.GetString("PhotoShoot_Request_Success", resourceCulture);
            }
        }

        public static string PhotoShootFailed
        {
            get
            {
                return ResourceManager.GetString("PhotoShootFailed", resourceCulture);
            }
        }

        public static string PhotoShootFailedCameraOff
        {
            get
            {
                return ResourceManager.GetString("PhotoShootFailedCameraOff", resourceCulture);
            }
        }

        public static string PhotoShootFailedGuest
        {
            get
            {
                return ResourceManager.GetString("PhotoShootFailedGuest", resourceCulture);
            }
        }

        public static string PhotoShootFailedNoConferencing
        {
            get
            {
                return ResourceManager.GetString("PhotoShootFailedNoConferencing", resourceCulture);
            }
        }

        public static string PhotoShootFailedProcessing
        {
            get
            {
                return ResourceManager.GetString("PhotoShootFailedProcessing", resourceCulture);
            }
        }

        public static string PhotoShootFailedUpload
        {
            get
            {
                return ResourceManager.GetString("PhotoShootFailedUpload", resourceCulture);
            }
        }

        public static string PhotoShootSuccess
        {
            get
            {
                return ResourceManager.GetString("PhotoShootSuccess", resourceCulture);
            }
        }

        public static string PlaceHolderSearchMeetingText
        {
            get
            {
                return ResourceManager.GetString("PlaceHolderSearchMeetingText", resourceCulture);
            }
        }

        public static string PLEASE_WAIT
        {
            get
            {
                return ResourceManager.GetString("PLEASE_WAIT", resourceCulture);
            }
        }

        public static string PopOutParticipantListTooltip
        {
            get
            {
                return ResourceManager.GetString("PopOutParticipantListTooltip", resourceCulture);
            }
        }

        public static string PresenterAlways
        {
            get
            {
                return ResourceManager.GetString("PresenterAlways", resourceCulture);
            }
        }

        public static string PresenterButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("PresenterButtonTooltip", resourceCulture);
            }
        }

        public static string PreviousButtonText
        {
            get
            {
                return ResourceManager.GetString("PreviousButtonText", resourceCulture);
            }
        }

        public static string PROFILE
        {
            get
            {
                return ResourceManager.GetString("PROFILE", resourceCulture);
            }
        }

        public static string Profile_BlankFirstName
        {
            get
            {
                return ResourceManager.GetString("Profile_BlankFirstName", resourceCulture);
            }
        }

        public static string Profile_BlankLastName
        {
            get
            {
                return ResourceManager.GetString("Profile_BlankLastName", resourceCulture);
            }
        }

        public static string Profile_ChangePassword
        {
            get
            {
                return ResourceManager.GetString("Profile_ChangePassword", resourceCulture);
            }
        }

        public static string Profile_ChangeProfPic
        {
            get
            {
                return ResourceManager.GetString("Profile_ChangeProfPic", resourceCulture);
            }
        }

        public static string PROFILE_CLICK_NEW_PICTURE
        {
            get
            {
                return ResourceManager.GetString("PROFILE_CLICK_NEW_PICTURE", resourceCulture);
            }
        }

        public static string Profile_ClickToEdit
        {
            get
            {
                return ResourceManager.GetString("Profile_ClickToEdit", resourceCulture);
            }
        }

        public static string Profile_Company
        {
            get
            {
                return ResourceManager.GetString("Profile_Company", resourceCulture);
            }
        }

        public static string Profile_Department
        {
            get
            {
                return ResourceManager.GetString("Profile_Department", resourceCulture);
            }
        }

        public static string Profile_DuplicateEmailAddress
        {
            get
            {
                return ResourceManager.GetString("Profile_DuplicateEmailAddress", resourceCulture);
            }
        }

        public static string Profile_Edit
        {
            get
            {
                return ResourceManager.GetString("Profile_Edit", resourceCulture);
            }
        }

        public static string Profile_Email
        {
            get
            {
                return ResourceManager.GetString("Profile_Email", resourceCulture);
            }
        }

        public static string Profile_EmailAlreadyExists
        {
            get
            {
                return ResourceManager.GetString("Profile_EmailAlreadyExists", resourceCulture);
            }
        }

        public static string Profile_FirstName
        {
            get
            {
                return ResourceManager.GetString("Profile_FirstName", resourceCulture);
            }
        }

        public static string Profile_InvalidEmailAddress
        {
            get
            {
                return ResourceManager.GetString("Profile_InvalidEmailAddress", resourceCulture);
            }
        }

        public static string Profile_InvalidFirstNameKanaChar
        {
            get
            {
                return ResourceManager.GetString("Profile_InvalidFirstNameKanaChar", resourceCulture);
            }
        }

        public static string Profile_InvalidFirstNameKanaLengthError
        {
            get
            {
                return ResourceManager.GetString("Profile_InvalidFirstNameKanaLengthError", resourceCulture);
            }
        }

        public static string Profile_InvalidFirstNameLengthError
        {
            get
            {
                return ResourceManager.GetString("Profile_InvalidFirstNameLengthError", resourceCulture);
            }
        }
    }
}
