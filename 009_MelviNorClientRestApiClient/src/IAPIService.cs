/*
 * Declares the client's contract for the server's REST API: session state, sign-in and sign-out,
 * and operations on users, groups, meetings, meeting rooms, files, notes, surveys and other
 * resources. Many operations come in up to three shapes: an overload taking an
 * Action<AsyncResult<T>> callback as its first parameter and returning void or an Action, a
 * Task<AsyncResult<T>> overload, and sometimes a Task<T> overload that hands back the bare value.
 * ServerName is the only session property with a setter; the login members take the server name as
 * an argument. The three events carry logout, relogin and service-status notices from the
 * implementation back to whoever holds the instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
    /// <summary>
    /// Extending IDisposable lets a holder put an IAPIService variable in a using block and dispose
    /// it when finished. Optional parameter values declared here are the ones the compiler inserts
    /// for calls made through an IAPIService reference, whatever defaults an implementing class
    /// declares. Changing a default here therefore changes what every such caller sends.
    /// </summary>
    public interface IAPIService : IDisposable
    {
        /// <summary>
        /// Notify caller someone trigger cross platform logout, please log current user out.
        /// </summary>
        event EventHandler LogoutEvent;

        /// <summary>
        /// Notify caller someone trigger cross platform relogin, login again with cached username and password
        /// </summary>
        event EventHandler ReloginEvent;

        /// <summary>
        /// Notify caller service available status, byte contains available status and version
        /// </summary>
        event EventHandler<byte[]> ServiceStatus;

        /// <summary>
        /// This is the only session property with a setter. UserName, UserID, IsLogin, SessionID,
        /// ApiUrl and UserEmail are get-only, so callers can read them but only the implementation
        /// can change them.
        /// </summary>
        string ServerName { get; set; }

        string UserName { get; }

        string UserID { get; }

        /// <summary>
        /// Get-only, so callers read the login state but cannot set it. Login, logout and the
        /// events below are the only members that touch the session.
        /// </summary>
        bool IsLogin { get; }

        string SessionID { get; }

        /// <summary>
        /// Uses System.Net.ICredentials. There is no setter, so any proxy credentials have to be
        /// supplied by the implementation rather than by callers.
        /// </summary>
        ICredentials ProxyCredentials { get; }

        string ApiUrl { get; }

        string UserEmail { get; }

        #region Login, Logout, Authentication

        /// <summary>
        /// Returns void with no callback or Task, so the caller gets no result from it. Like the
        /// login members, it takes the server name as an argument instead of relying on ServerName.
        /// </summary>
        void SetApiKey(string serverName, string apiKey);

        /// <summary>
        /// Takes the server name as an argument rather than reading the ServerName property.
        /// </summary>
        Task<AsyncResult<LoginInfoMeta>> FetchLoginInfo(string serverName);

        /// <summary>
        /// Unlike LoginAsync and the callback overload, this Task overload has no deviceId
        /// parameter.
        /// </summary>
        Task<AsyncResult<ActivationStatusMeta>> Login(string serverName, string userName, string password, string deviceType = null, string credentialType = null);

        /// <summary>
        /// Returns the ActivationStatusMeta bare, with no AsyncResult around it. Unlike the wrapped
        /// overloads, a caller therefore has no wrapper to inspect on failure.
        /// </summary>
        Task<ActivationStatusMeta> LoginAsync(string serverName, string userName, string password, string deviceType = null, string credentialType = null, string deviceId = null);

        /// <summary>
        /// Authenticates with an ID token in place of the user name and password taken by the other
        /// login overloads. The trailing deviceType and credentialType options still default to
        /// null.
        /// </summary>
        Task<AsyncResult<ActivationStatusMeta>> LoginByIdToken(string serverName, string idToken, string deviceType = null, string credentialType = null);

        /// <summary>
        /// The result arrives through the callback. The parameters after the callback match those
        /// of LoginAsync, including deviceId.
        /// </summary>
        void Login(Action<AsyncResult<ActivationStatusMeta>> callback, string serverName, string userName, string password, string deviceType = null, string credentialType = null, string deviceId = null);

        Task<AsyncResult<bool>> Logout();

        void Logout(Action<AsyncResult<bool>> callback);

        /// <summary>
        /// Returns a non-generic Task, so awaiting it yields no success flag, unlike both Logout
        /// overloads.
        /// </summary>
        Task LogoutWithTimeout();

        Task<AsyncResult<bool>> ChangePassword(string oldPassword, string newPassword);

        void ChangePassword(Action<AsyncResult<bool>> callback, string oldPassword, string newPassword);

        Task<AsyncResult<bool>> RegisterDevice(string registrationKey, string deviceName);

        void RegisterDevice(Action<AsyncResult<bool>> callback, string registrationKey, string deviceName);

        /// <summary>
        /// Takes no arguments. RegisterDevice separately takes a registration key and a device
        /// name.
        /// </summary>
        Task<AsyncResult<bool>> RequestRegistrationKey();

        void RequestRegistrationKey(Action<AsyncResult<bool>> callback);



        Task<AsyncResult<bool>> AcceptServiceAgreement();

        void AcceptServiceAgreement(Action<AsyncResult<bool>> callback);

        #endregion

        #region HTTP APIs


        /// <summary>
        /// Returns the bytes directly instead of a Task or callback, so the call cannot return
        /// until the data is in hand and it blocks the calling thread for that time.
        /// </summary>
        byte[] DownloadData(string url);
        #endregion

        #region Configs

        /// <summary>
        /// The keys filter defaults to null. The callback overload below declares the same default.
        /// </summary>
        Task<AsyncResult<IEnumerable<ServerConfigurationMeta>>> GetServerConfigurations(string categoryID, IEnumerable<string> keys = null);

        void GetServerConfigurations(Action<AsyncResult<IEnumerable<ServerConfigurationMeta>>> callback, string categoryID, IEnumerable<string> keys = null);

        /// <summary>
        /// Offered only in callback form and yields plain strings. GetDetailedSupportedFileTypes
        /// has both a Task and a callback form and yields UploadFileTypeMeta items instead.
        /// </summary>
        void GetSupportedFileTypes(Action<AsyncResult<IEnumerable<string>>> callback);

        Task<AsyncResult<IEnumerable<UploadFileTypeMeta>>> GetDetailedSupportedFileTypes();

        void GetDetailedSupportedFileTypes(Action<AsyncResult<IEnumerable<UploadFileTypeMeta>>> callback);

        Task<AsyncResult<VersionMeta>> GetVersion();

        void GetVersion(Action<AsyncResult<VersionMeta>> callback);

        /// <summary>
        /// The serverName overloads of GetVersion take the server as an argument. The other two
        /// take none.
        /// </summary>
        void GetVersion(Action<AsyncResult<VersionMeta>> callback, string serverName);

        Task<AsyncResult<VersionMeta>> GetVersion(string serverName);

        /// <summary>
        /// Takes the version as a string and yields only a bool. The GetVideoConfig overload in the
        /// VideoConfig region takes an int version and yields a VideoConfigMeta, so a call picks
        /// its overload by the type of the version argument.
        /// </summary>
        Task<AsyncResult<bool>> GetVideoConfig(string version);

        #endregion

        #region Users


        /// <summary>
        /// privateValue is a nullable bool defaulting to true, so passing null is a third case
        /// distinct from both true and false.
        /// </summary>
        void GetUser(Action<AsyncResult<UserMeta>> callback, string userID, bool? privateValue = true);

        Task<AsyncResult<UserMeta>> GetUser(string userID, bool? privateValue = true);

        /// <summary>
        /// pageNo and pageSize are nullable with defaults 1 and 20. For example, GetUsers(callback)
        /// through this interface passes query, companyID and departmentID as null, pageNo 1 and
        /// pageSize 20.
        /// </summary>
        void GetUsers(Action<AsyncResult<IEnumerable<UserMeta>>> callback, string query = null, string companyID = null, string departmentID = null, int? pageNo = 1, int? pageSize = 20);

        Task<AsyncResult<IEnumerable<UserMeta>>> GetUsers(string query = null, string companyID = null, string departmentID = null, int? pageNo = 1, int? pageSize = 20);

        /// <summary>
        /// Accepts an email filter that GetUsers does not, and takes no paging arguments.
        /// </summary>
        void GetUserCount(Action<AsyncResult<int>> callback, string query = null, string companyID = null, string departmentID = null, string email = null);

        Task<AsyncResult<int>> GetUserCount(string query = null, string companyID = null, string departmentID = null, string email = null);

        /// <summary>
        /// Takes the user ID as a Guid, while GetUser and most other user members take it as a
        /// string.
        /// </summary>
        void UpdateUser(Action<AsyncResult<bool>> callback, Guid userID, ChangeProfileMeta user);

        Task<AsyncResult<bool>> UpdateUser(Guid userID, ChangeProfileMeta user);

        /// <summary>
        /// Upload user thumbnail with specify filePath and record upload progress in uploadProgressChangedHandler.
        /// 
        /// Return asynchronous task cancellation action, invoke the action to cancel the task.
        /// 
        /// It is necessary to invoke to fetch user information every time changed use thumbnail to reflact
        /// to changed ETag.
        /// </summary>
        Action UploadUserThumnail(Action<AsyncResult<Uri>> callback, string filePath, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null);

        /// <summary>
        /// The Task overload returns no Action, so unlike the callback overload above it gives the
        /// caller nothing to invoke.
        /// </summary>
        Task<AsyncResult<Uri>> UploadUserThumnail(string filePath, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null);

        Task<AsyncResult<bool>> RemoveUserThumbnail();

        /// <summary>
        /// Unlike the AsyncResult overload above, RemoveUserThumbnailAsync hands back a bare bool.
        /// </summary>
        Task<bool> RemoveUserThumbnailAsync();

        void RemoveUserThumbnail(Action<AsyncResult<bool>> callback);

        /// <summary>
        /// Takes the server name as an argument, as the login members do.
        /// </summary>
        Task<AsyncResult<bool>> RequestPasswordReset(string serverName, string userIdentity);

        void RequestPasswordReset(Action<AsyncResult<bool>> callback, string serverName, string userIdentity);

        /// <summary>
        /// The callback overload takes a userID. The Task overload below takes none.
        /// </summary>
        void GetUserQuota(Action<AsyncResult<UserQuotaReponseMeta>> callback, string userID);

        Task<AsyncResult<UserQuotaReponseMeta>> GetUserQuota();

        Task<AsyncResult<UserExtendedInfoMeta>> GetUserExtendedInfo(string userId);

        /// <summary>
        /// delegateOrganizer is a nullable bool defaulting to false. The same parameter recurs on
        /// meeting and self-booking members.
        /// </summary>
        Task<AsyncResult<bool>> UpdateUserExtendedInfo(string userId, UserExtendedInfoMeta userExtendedInfoMeta, bool? delegateOrganizer = false);

        void GetFavorites(Action<AsyncResult<IEnumerable<UserMeta>>> callback);

        Task<AsyncResult<IEnumerable<UserMeta>>> GetFavorites();

        /// <summary>
        /// A favorite is identified by an id together with a userType string. AddFavorite,
        /// RemoveFavorite and their Async variants all take that same pair.
        /// </summary>
        void AddFavorite(Action<AsyncResult<bool>> callback, string id, string userType);

        Task<AsyncResult<bool>> AddFavorite(string id, string userType);

        Task<bool> AddFavoriteAsync(string id, string userType);

        void RemoveFavorite(Action<AsyncResult<bool>> callback, string id, string userType);

        Task<AsyncResult<bool>> RemoveFavorite(string id, string userType);

        Task<bool> RemoveFavoriteAsync(string id, string userType);

        #endregion

        #region Groups

        /// <summary>
        /// Takes no filter or paging arguments.
        /// </summary>
        Task<AsyncResult<IEnumerable<GroupMeta>>> GetGroups();

        Task<AsyncResult<GroupMeta>> GetGroupDetail(string groupID);

        /// <summary>
        /// call api/Users/{userID}/groups
        /// response 
        /// 201:Created - message(empty)
        /// 400:Bad Request - 指定パラメータが未入力です
        /// 401:Unauthorized - (empty)
        /// </summary>
        Task<GroupMeta> CreateGroupAsync(string groupName);

        /// <summary>
        /// call api/Users/{userID}/groups
        /// response 
        /// 201:Created - message(empty)
        /// 400:Bad Request - 指定パラメータが未入力です
        /// 401:Unauthorized - (empty)
        /// </summary>
        Task<GroupMeta> CreateGroupAsync(string groupName, string userID, List<UserMeta> member = null);

        /// <summary>
        /// address 'groups/{groupID}' put
        /// json {group_id,group_name} response 200
        /// </summary>
        Task<AsyncResult<bool>> UpdateGroup(string groupID, string groupName);

        /// <summary>
        /// Call "api/Users/{userID}/groups/{groupID}"
        /// response:
        /// 200:OK - {} (empty json message)
        /// 400:Bad Request - 指定パラメータが未入力です
        /// </summary>
        Task<bool> RemoveGroupAsync(string groupID);

        /// <summary>
        /// Call "api/Users/{userID}/groups/{groupID}"
        /// response:
        /// 200:OK - {} (empty json message)
        /// 400:Bad Request - 指定パラメータが未入力です
        /// 
        /// </summary>
        Task<bool> RemoveGroupAsync(string groupID, string userID);

        /// <summary>
        /// call 'api/Users/{userID}/groups/{groupID}/member'
        /// 
        /// {
        ///     "user_id": "397eed39-e6ac-4c5b-bb8b-93d5b30d7274"
        /// }
        /// response
        /// Response
        /// 201:Created - { "user_id": "397eed39-e6ac-4c5b-bb8b-93d5b30d7274"}
        /// 400:Bad Request - 指定パラメータが未入力です
        /// </summary>
        Task<AsyncResult<UserMeta>> AddGroupMember(string groupID, UserMeta user);

        /// <summary>
        /// Call api/Users/{userID}/groups/{groupID}/member/{memberID}
        /// response:
        /// 
        ///      200: OK - empty message...,
        /// 404: Not Found -{ "error": "unknown"  }
        /// should be 
        /// "message": "指定されたメンバは見つかりません。",
        /// </summary>
        Task<bool> RemoveGroupMemberAsync(string groupID, string userID);

        /// <summary>
        /// Adds a byUserID argument to the two-argument overload documented above.
        /// </summary>
        Task<bool> RemoveGroupMemberAsync(string groupID, string userID, string byUserID);

        /// <summary>
        /// Call api/Users/{userID}/groups/{groupID}
        /// 
        /// response:
        /// 
        /// 200: OK - empty message...,
        /// </summary>
        Task<AsyncResult<bool>> RemoveGroup(string groupID);

        /// <summary>
        ///  Call api/Users/{userID}/groups/{groupID}/member/{memberID}
        /// response:
        /// 
        /// 200: OK - empty message...,
        /// </summary>
        Task<AsyncResult<bool>> RemoveGroupMember(string groupID, string userID);

        #endregion


        #region Meetings

        /// <summary>
        /// Every parameter is optional. For example, GetMeetings() through this interface requests
        /// pageNo 1 and pageSize 20 with ascending true and joinedOnly false, and passes every
        /// filter as null. GetFiles defaults ascending to false instead.
        /// </summary>
        Task<AsyncResult<IEnumerable<MeetingMeta>>> GetMeetings(string query = null, DateTime? startTime = null, DateTime? endTime = null, int pageNo = 1, int pageSize = 20, string fileId = null, bool ascending = true, bool joinedOnly = false, string roomType = null, string roomId = null, List<string> tagIdsList = null, string participantRole = null);

        /// <summary>
        /// Shares the query, time, roomType, roomId, tagIdsList and participantRole filters with
        /// GetMeetings, but has no paging, ordering, fileId or joinedOnly arguments.
        /// </summary>
        Task<AsyncResult<int>> GetMeetingCount(string query = null, DateTime? startTime = null, DateTime? endTime = null, string roomType = null, string roomId = null, List<string> tagIdsList = null, string participantRole = null);

        /// <summary>
        /// Filters by organizerId and selfBookingParticipation, which GetMeetings does not take.
        /// Paging defaults are the same 1 and 20.
        /// </summary>
        Task<AsyncResult<IEnumerable<MeetingMeta>>> GetDepartmentMeetings(DateTime? startTime = null, DateTime? endTime = null, int pageNo = 1, int pageSize = 20, string organizerId = null, string selfBookingParticipation = null);

        Task<AsyncResult<MeetingMeta>> GetMeetingDetails(string meetingID, bool includeEmailEmptyGuest = false, bool? delegateOrganizer = false);

        /// <summary>
        /// Unlike GetMeetingDetails, this overload has no delegateOrganizer argument and returns
        /// the MeetingMeta bare.
        /// </summary>
        Task<MeetingMeta> GetMeetingDetailsAsync(string meetingID, bool includeEmailEmptyGuest = false);

        Task<AsyncResult<MeetingMeta>> CreateMeeting(MeetingMeta meetingMeta, bool? delegateOrganizer = false);


        /// <summary>
        /// Builds the meeting from separate parts, each defaulting to null. The overload above
        /// takes one MeetingMeta and adds delegateOrganizer.
        /// </summary>
        Task<AsyncResult<MeetingMeta>> CreateMeeting(MeetingOrganizerMeta meetingOrganizerMeta = null, MeetingPeriodMeta meetingPeriodMeta = null, MeetingConferenceTypeMeta meetingConferenceType = null, List<MeetingParticipantsMeta> meetingParticipantsMeta = null);

        /// <summary>
        /// Takes both the original and the changed MeetingMeta, so a caller must keep an unedited
        /// copy of what it fetched next to the edited one.
        /// </summary>
        Task<MeetingMeta> PatchMeetingAsync(MeetingMeta original, MeetingMeta changed, string userId = null, bool? delegateOrganizer = false);

        /// <summary>
        /// Each part of the meeting comes as an orig/change pair, and every pair defaults to null.
        /// The meetingId is the only required argument.
        /// </summary>
        Task<MeetingMeta> PatchMeetingAsync(string meetingId, MeetingPeriodMeta origMeetingPeriod = null, MeetingPeriodMeta changeMeetingPeriod = null, MeetingConferenceTypeMeta origMeetingConferenceType = null, MeetingConferenceTypeMeta changeMeetingConferenceType = null, MeetingParticipantsListDisplayMeta origMeetingParticipantsListDisplay = null, MeetingParticipantsListDisplayMeta changeMeetingParticipantsListDisplay = null, List<MeetingParticipantsMeta> origMeetingParticipants = null, List<MeetingParticipantsMeta> changeMeetingParticipants = null);

        /// <summary>
        /// sendNotification has no default, so every caller must choose whether to notify.
        /// </summary>
        Task<bool> DeleteMeetingAsync(string meetingID, bool sendNotification);

        /// <summary>
        /// Adds the acting userId and delegateOrganizer to the overload above.
        /// </summary>
        Task<bool> DeleteMeetingAsync(string meetingID, bool sendNotification, string userId, bool? delegateOrganizer = false);

        Task<bool> DetachFileFromMeetingAsync(string meetingID, string fileId);

        Task<AsyncResult<JoinedParticipantsMeta>> GetMeetingJoinStatus(string meetingID);

        /// <summary>
        /// Returns the result as a plain string. isConfidential defaults to false and shareEnabled
        /// to true, the same defaults AttachFileToMeetingRoom declares.
        /// </summary>
        Task<string> AttachFileToMeeting(string meetingId, string fileId, string categoryMeta, string sourceMeeting = null, string sourceMeetingRoom = null, bool isConfidential = false, bool shareEnabled = true);

        /// <summary>
        /// The AsyncResult form of the meeting patch takes no userId or delegateOrganizer, unlike
        /// PatchMeetingAsync.
        /// </summary>
        Task<AsyncResult<MeetingMeta>> PatchMeeting(MeetingMeta original, MeetingMeta changed);

        /// <summary>
        /// Upload file and attach to a meeting with specific file path and meeting id. 
        /// This function do report continuous progress by specify uploadProgressChangedHandler event handler.
        /// 
        /// Return asynchronous task cancellation action, invoke the action to cancel the task.
        /// </summary>
        Action UploadFileAndAttachToMeetingViaSpecialTokens(Action<AsyncResult<string>> callback, string meetingId,
            string filePath, string tokenId, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isConfidential = false, bool shareEnabled = true);

        /// <summary>
        /// Takes a meeting key and pin and yields a Guid inside the AsyncResult.
        /// </summary>
        Task<AsyncResult<Guid>> AddParticipantsToMeetingByKey(string meetingKey, string pin);

        Task<AsyncResult<MeetingKeyGuestResponseMeta>> AddGuestsToMeetingByKey(MeetingKeyGuestMeta guest);

        #endregion

        #region Files

        /// <summary>
        /// Returns the sequence bare, with no AsyncResult. ascending defaults to false here, so
        /// GetFiles() requests page 1 of 20 with ascending false.
        /// </summary>
        Task<IEnumerable<FileMeta>> GetFiles(
            string query = null,
            DateTime? startCreateTime = null,
            DateTime? endCreateTime = null,
            int pageNo = 1,
            int pageSize = 20,
            bool ascending = false,
            string category = null);

        /// <summary>
        /// force has no default. The overload below adds a userID, and both return a
        /// DeleteFileResultListMeta rather than a bool.
        /// </summary>
        Task<DeleteFileResultListMeta> DeleteFilesAsync(List<string> fileIds, bool force);

        Task<DeleteFileResultListMeta> DeleteFilesAsync(List<string> fileIds, bool force, string userID);

        /// <summary>
        /// Returns a bare int, while the callback overload below delivers it wrapped in an
        /// AsyncResult. Both share the same filter defaults.
        /// </summary>
        Task<int> GetFileCount(string query = null, DateTime? startCreateTime = null,
            DateTime? endCreateTime = null, string category = null);

        void GetFileCount(Action<AsyncResult<int>> callback, string query = null, DateTime? startCreateTime = null,
            DateTime? endCreateTime = null, string category = null);

        void GetFileDetail(Action<AsyncResult<FileMeta>> callback, string fileID);

        Task<AsyncResult<FileMeta>> GetFileDetail(string fileID);

        /// <summary>
        /// Upload file with specify filePath and record upload progress in uploadProgressChangedHandler.
        /// 
        /// Return asynchronous task cancellation action, invoke the action to cancel the task.
        /// </summary>
        Action UploadFile(Action<AsyncResult<string>> callback, string filePath, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isReferenceFile = false, bool isSystemFile = false);

        /// <summary>
        /// Upload file with an converted version to server, converted version can be image, video format.
        /// </summary>
        /// <param name="callback">callback once done.</param>
        /// <param name="filePath">file want to upload.</param>
        /// <param name="convertedFilePath">The converted version that also need to upload, for example PDF to PNG, convertedFilePath can be the 
        /// path of that PNG file.</param>
        /// <param name="isSystemFile">indicate if this file will not display.</param>
        Action UploadWithConvertedFile(Action<AsyncResult<string>> callback, string filePath, string convertedFilePath,
            ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isSystemFile = false);



        /// <summary>
        /// Returns void although it takes a progress handler, so unlike UploadWithConvertedFile the
        /// caller gets no Action back.
        /// </summary>
        void UploadWithConvertedFileByJSON(Action<AsyncResult<string>> callback, UploadFileByJsonMeta uploadFileByJsonMeta, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isReferenceFile = false, bool isSystemFile = false);

        /// <summary>
        /// The userID occupies the third slot, where the shorter UploadFile overload takes the
        /// progress handler. A positional third argument must match the intended overload; named
        /// arguments make the choice explicit.
        /// </summary>
        Action UploadFile(Action<AsyncResult<string>> callback, string filePath, string userID, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isReferenceFile = false, bool isSystemFile = false);

        /// <summary>
        /// Identifies the download by file, meeting and type, with optional export, room and source
        /// ids. Unlike the callback overload below, it takes no local file path.
        /// </summary>
        Task<AsyncResult<bool>> DownloadFile(string fileId, string meetingId, string fileType, string exportId = null, string roomId = null, string sourceFileId = null);

        /// <summary>
        /// Takes a ready Uri and a destination path, and returns an Action as the upload members
        /// do.
        /// </summary>
        Action DownloadFile(
            Action<AsyncResult<bool>> callback,
            Uri uri,
            string filePath,
            DownloadProgressChangedEventHandler downloadProgressChangedHandler = null);

        /// <summary>
        /// Offered only in callback form.
        /// </summary>
        void GetFileConversionStatus(Action<AsyncResult<ConversionStatusMeta>> callback, string fileID);

        Task<AsyncResult<IEnumerable<PageMeta>>> GetPages(string fileID);

        void GetPages(Action<AsyncResult<IEnumerable<PageMeta>>> callback, string fileID);

        /// <summary>
        /// Takes a meeting ID and a file ID, the same arguments as DetachFileFromMeetingAsync, but
        /// reports through a callback.
        /// </summary>
        void RemoveFile(Action<AsyncResult<bool>> callback, string meetingID, string fileID);

        void RemoveMeetingReferencesFromFile(Action<AsyncResult<bool>> callback, string fileID);

        /// <summary>
        /// isConfidential has no default here, while the upload and attach members default it to
        /// false.
        /// </summary>
        void SetFileConfidentiality(Action<AsyncResult<bool>> callback, string meetingID, string fileID, bool isConfidential);

        Task<AsyncResult<DeleteFileResultListMeta>> DeleteFiles(List<string> fileIds, bool force);

        Task<AsyncResult<DeleteFileResultListMeta>> DeleteFiles(List<string> fileIds, bool force, string userID);

        Task<AsyncResult<MediaFileLinkMeta>> GetMediaFileLinkURL(string fileID);

        Task<AsyncResult<bool>> UpdateAccessMediaFileLink(string linkID);

        /// <summary>
        /// The scale is set and read per page as a double. GetPageScale returns it inside an
        /// AsyncResult.
        /// </summary>
        Task<AsyncResult<bool>> PutPageScale(string pageId, double scale);

        Task<AsyncResult<double>> GetPageScale(string pageId);

        /// <summary>
        /// Takes the userId before the fileId and returns the FilePropertyMeta inside the
        /// AsyncResult.
        /// </summary>
        Task<AsyncResult<FilePropertyMeta>> PutFileProperties(string userId, string fileId, FilePropertyMeta filePropertyMeta);

        Task<AsyncResult<FilePropertyMeta>> GetFileProperties(string userId, string fileId);

        #endregion

        #region vidyo

        void GetVidyoLocations(Action<AsyncResult<IEnumerable<VidyoLocationMeta>>> callback);

        /// <summary>
        /// retryCount defaults to 0.
        /// </summary>
        void GetVidyoProfile(Action<AsyncResult<IEnumerable<VidyoProfileMeta>>> callback, int retryCount = 0);


        #endregion

        #region network conference

        /// <summary>
        /// Offered as both a Task and a callback overload with the same meetingID argument.
        /// </summary>
        Task<AsyncResult<MeetingControllerMeta>> ReserveMeetingController(string meetingID);

        void ReserveMeetingController(Action<AsyncResult<MeetingControllerMeta>> callback, string meetingID);

        #endregion

        #region Notes

        Task<AsyncResult<IEnumerable<NoteMeta>>> GetFileNotes(string fileId);

        Task<AsyncResult<IEnumerable<NoteMeta>>> GetMeetingPersonalNotes(string meetingId);

        /// <summary>
        /// Many note members come in pairs, with and without a leading fileId argument. The note
        /// page detail is returned as raw bytes.
        /// </summary>
        Task<AsyncResult<byte[]>> GetNotePageDetail(string fileId, string noteId, string pageId);

        Task<AsyncResult<byte[]>> GetNotePageDetail(string noteId, string pageId);

        Task<AsyncResult<NoteMeta>> CreateNote(string fileId, string name);

        Task<AsyncResult<NoteMeta>> CreateNote(string name);

        /// <summary>
        /// isPersonal has no default. The room variant below takes a roomId in place of the
        /// meetingId.
        /// </summary>
        Task<AsyncResult<NoteMeta>> CreateAndAttachNoteToMeeting(string meetingId, string fileId, string name, bool isPersonal);

        Task<AsyncResult<NoteMeta>> CreateAndAttachNoteToRoom(string roomId, string fileId, string name, bool isPersonal);

        Task<AsyncResult<bool>> UpdateNote(string fileId, string noteId, string name);

        Task<AsyncResult<bool>> UpdateNote(string noteId, string name);

        /// <summary>
        /// meetingId and roomId are both optional, so a page can be added with neither.
        /// </summary>
        Task<AsyncResult<NotePageMeta>> AddNotePage(string noteId, string meetingId = null, string roomId = null);

        /// <summary>
        /// Takes the page's before and after states as strings. It returns a
        /// NotePageDetailPatchResultMeta, while the obsolete PatchNotePageDetail takes no fileId
        /// and returns raw bytes.
        /// </summary>
        Task<AsyncResult<NotePageDetailPatchResultMeta>> PatchNotePageDetailBasedOnFileInfo(
            string fileId, string noteId, string pageId,
            string before, string after, string meetingId = null, string roomId = null);

        Task<AsyncResult<bool>> DeleteNotePageDetail(string fileId, string noteId, string pageId);

        Task<AsyncResult<bool>> DeleteNotePageDetail(string noteId, string pageId);

        /// <summary>
        /// The Obsolete attribute makes every call site compile with a warning that names
        /// PatchNotePageDetailBasedOnFileInfo.
        /// </summary>
        [Obsolete("Use PatchNotePageDetailBasedOnFileInfo")]
        Task<AsyncResult<byte[]>> PatchNotePageDetail(string noteId, string pageId,
            string before, string after, string meetingId = null, string roomId = null);

        /// <summary>
        /// Returns an Action, as UploadFile does. Both overloads take a noteId and filePath, and
        /// only this one also takes a fileId.
        /// </summary>
        Action UploadNoteImage(Action<AsyncResult<ImageMeta>> callback, string fileId, string noteId, string filePath);

        Action UploadNoteImage(Action<AsyncResult<ImageMeta>> callback, string noteId, string filePath);

        Task<AsyncResult<NoteMeta>> CopyNote(string noteId, string name);

        /// <summary>
        /// Takes the destination note first, then the source note and the image to copy.
        /// </summary>
        Task<AsyncResult<bool>> CopyNoteImage(string destinationNoteId, string sourceNoteId, string copiedImageId);

        /// <summary>
        /// Yields only a success flag; no image bytes are part of the result.
        /// </summary>
        Task<AsyncResult<bool>> GetNoteImage(string fileId, string noteId, string imageId);

        Task<AsyncResult<bool>> GetNoteImage(string noteId, string imageId);

        /// <summary>
        /// Unlike most note members, DeleteNote has only the form that takes a fileId.
        /// </summary>
        Task<AsyncResult<bool>> DeleteNote(string fileId, string noteId);

        /// <summary>
        /// Sends the page order as before and after Guid sequences. The result is a
        /// NotePageGuidListMeta.
        /// </summary>
        Task<AsyncResult<NotePageGuidListMeta>> PatchNotePages(string noteId, IEnumerable<Guid> pageListBefore, IEnumerable<Guid> pageListAfter);

        /// <summary>
        /// Yields a Guid, the same type GetExportStatus takes as exportId. DownloadFile also
        /// accepts an optional exportId, as a string.
        /// </summary>
        Task<AsyncResult<Guid>> RequestExportFile(IEnumerable<Guid> noteIds, string sourceMeeting = null, string sourceMeetingRoom = null);

        void RequestExportFile(Action<AsyncResult<Guid>> callback, IEnumerable<Guid> noteIds, string sourceMeeting = null, string sourceMeetingRoom = null);

        Task<AsyncResult<NoteExportStatusMeta>> GetExportStatus(Guid exportId);

        void GetExportStatus(Action<AsyncResult<NoteExportStatusMeta>> callback, Guid exportId);

        #endregion

        #region Guests

        /// <summary>
        /// join defaults to true, newLogin to false and deviceId to null.
        /// </summary>
        Task<AsyncResult<GuestLoginResultMeta>> GuestLogin(
              string guestName,
              string email,
              string accessCode,
              bool join = true,
              bool newLogin = false,
              string deviceId = null);

        /// <summary>
        /// Upload file and attach to a meeting with specific file path and meeting id. 
        /// This function do report continuous progress by specify uploadProgressChangedHandler event handler.
        /// 
        /// Return asynchronous task cancellation action, invoke the action to cancel the task.
        /// </summary>
        Action UploadFileAndAttachToMeeting(Action<AsyncResult<string>> callback, string meetingId, string filePath,
           ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, string apiKey = null);

        Task<AsyncResult<bool>> UpdateGuest(string guestName, string guestEmail, string contactID);

        /// <summary>
        /// AddGuestToMeeting and AddGuestToRoom share the same input and result types and differ
        /// only in the target id.
        /// </summary>
        Task<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> AddGuestToMeeting(GuestAddToMeetingOrRoomMeta info, string meetingId, string userId);

        Task<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> AddGuestToRoom(GuestAddToMeetingOrRoomMeta info, string roomId, string userId);

        Task<AsyncResult<GuestLibraryResponseMeta>> GetGuestLibraryURL(string meetingId, string userId);

        /// <summary>
        /// Yields the same GuestLoginResultMeta type as GuestLogin.
        /// </summary>
        Task<AsyncResult<GuestLoginResultMeta>> GuestEmailValidation(string token, string email);

        Task<AsyncResult<bool>> UpdateGuestName(string guestId, string meetingId, string guestName);

        #endregion

        #region AuditEvents

        /// <summary>
        /// meetingId is a nullable Guid with no default, so callers must pass it, possibly as null.
        /// roomId defaults to null, and the results come back bare.
        /// </summary>
        Task<IEnumerable<AuditEventMeta>> GetAuditEvents(
            Guid? meetingId,
            DateTime? start,
            DateTime? end,
            int pageNo = 1,
            int pageSize = 20,
            Guid? roomId = null);

        /// <summary>
        /// Takes the same filters as GetAuditEvents without paging and returns a bare int.
        /// </summary>
        Task<int> GetAuditEventCount(
            Guid? meetingId,
            DateTime? start,
            DateTime? end,
            Guid? roomId = null);

        #endregion

        #region Client  

        /// <summary>
        /// Returns the DeepZoomLevelStatusMeta bare for one page at the given int level.
        /// </summary>
        Task<DeepZoomLevelStatusMeta> GetDzPagePerLevelStatus(string fileId, string pageId, int level);

        /// <summary>
        /// Uploads a file together with a ClientLogMeta and returns a ClientLogMeta, with no
        /// AsyncResult around it.
        /// </summary>
        Task<ClientLogMeta> SendClientLog(string filePath, ClientLogMeta clientLog, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null);

        #endregion

        #region ImportUser&Room

        /// <summary>
        /// Looks an import up by Guid. ImportCSV below yields a string inside its AsyncResult.
        /// </summary>
        Task<AsyncResult<ImportMeta>> GetImportStatus(Guid id);

        Task<AsyncResult<string>> ImportCSV(string filePath, string importType, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null);

        #endregion

        #region VideoConfig

        /// <summary>
        /// The callback overload of GetVideoConfig: an int version yields a full VideoConfigMeta.
        /// </summary>
        void GetVideoConfig(Action<AsyncResult<VideoConfigMeta>> callback, int version);

        Task<AsyncResult<IEnumerable<VideoRecordProfileMeta>>> GetVideoRecordProfiles();

        #endregion

        #region Message&Notification

        /// <summary>
        /// Default paging is page 1 of 20. The Async variant below returns the list bare.
        /// </summary>
        Task<AsyncResult<IEnumerable<MessageNotificationMeta>>> GetMessagesNotificationList(int pageNo = 1, int pageSize = 20);

        Task<IEnumerable<MessageNotificationMeta>> GetMessagesNotificationListAsync(int pageNo = 1, int pageSize = 20);


        /// <summary>
        /// Get unseen message notification count
        /// </summary>
        Task<AsyncResult<int>> GetUnreadMessageNotificationCount();

        /// <summary>
        /// Returns the unseen count as a bare int. GetMessageNotificationCount carries its count
        /// inside an AsyncResult.
        /// </summary>
        Task<int> GetUnreadMessageNotificationCountAsync();

        /// <summary>
        /// Yields the notification's file as raw bytes.
        /// </summary>
        Task<AsyncResult<byte[]>> GetMessageNotificationFileBytes(string messageID);

        Task<AsyncResult<int>> GetMessageNotificationCount();

        #endregion

        #region CSVUser&RoomExport&Import

        Task<AsyncResult<CSVUserDetailMeta>> GetUserDetails(string inputType, IEnumerable<string> userInputs = null);

        /// <summary>
        /// The type argument is named CSVInputType here and inputType in GetUserDetails, so
        /// named-argument calls must use the name of the overload being called.
        /// </summary>
        Task<CSVUserDetailMeta> GetUserDetailsAsync(string CSVInputType, IEnumerable<string> userInputs = null);

        /// <summary>
        /// The Task form takes no file path. The callback form below adds filePath and a download
        /// progress handler and returns an Action.
        /// </summary>
        Task<AsyncResult<bool>> ExportCSVParticipantList(Guid meetingID, string inputType);

        Action ExportCSVParticipantList(Action<AsyncResult<bool>> callback, Guid meetingID, string filePath,
                                        string CSVInputType, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null);

        /// <summary>
        /// Same pairing as ExportCSVParticipantList, keyed by room Guid instead of meeting Guid.
        /// </summary>
        Task<AsyncResult<bool>> ExportCSVParticipantListFromMeetingRoom(Guid roomId, string inputType);

        Action ExportCSVParticipantListFromMeetingRoom(Action<AsyncResult<bool>> callback, Guid roomId, string filePath,
                                                       string CSVInputType, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null);

        #endregion

        #region MeetingRoom

        Task<AsyncResult<MeetingRoomMeta>> CreateMeetingRoom(MeetingRoomMeta meetingMeta);

        /// <summary>
        /// Each part defaults to null. The overload above takes one MeetingRoomMeta instead.
        /// </summary>
        Task<AsyncResult<MeetingRoomMeta>> CreateMeetingRoom(
           MeetingRoomOwnerMeta meetingRoomOwnerMeta = null,
           MeetingRoomTypeMeta meetingRoomTypeMeta = null,
           MeetingRoomConferenceTypeMeta meetingRoomConferenceTypeMeta = null,
           List<MeetingParticipantsMeta> meetingRoomParticipantsMeta = null);

        /// <summary>
        /// Takes the original and changed room objects, so callers keep an unedited copy next to
        /// the edited one.
        /// </summary>
        Task<AsyncResult<MeetingRoomMeta>> PatchMeetingRoom(MeetingRoomMeta originalMeetingRoomMeta, MeetingRoomMeta changedMeetingRoomMeta, string userId = null);

        Task<MeetingRoomMeta> PatchMeetingRoomAsync(MeetingRoomMeta original, MeetingRoomMeta changed, string userId = null);

        /// <summary>
        /// Each part of the room comes as an orig/change pair defaulting to null, as in
        /// PatchMeetingAsync.
        /// </summary>
        Task<MeetingRoomMeta> PatchMeetingRoomAsync(
            string roomId,
            MeetingRoomConferenceTypeMeta origMeetingRoomConferenceType = null,
            MeetingRoomConferenceTypeMeta changeMeetingRoomConferenceType = null,
            MeetingParticipantsListDisplayMeta origMeetingRoomParticipantsListDisplay = null,
            MeetingParticipantsListDisplayMeta changeMeetingRoomParticipantsListDisplay = null,
            List<MeetingParticipantsMeta> origMeetingRoomParticipants = null, List<MeetingParticipantsMeta> changeMeetingRoomParticipants = null);

        /// <summary>
        /// userId is optional here but required in UpdateMeetingRoomStateAsync. The new state is
        /// returned as a string.
        /// </summary>
        Task<AsyncResult<string>> UpdateMeetingRoomState(string roomID, string userId = null);

        Task<string> UpdateMeetingRoomStateAsync(string roomID, string userId);

        Task<bool> DeleteMeetingRoomAsync(string roomID, string userId);

        Task<AsyncResult<MeetingRoomMeta>> GetMeetingRoomDetails(string roomId, bool includeEmailEmptyGuest = false);

        /// <summary>
        /// The argument is named meetingID although GetMeetingRoomDetails names the same position
        /// roomId. Named-argument calls must use the name of the overload being called.
        /// </summary>
        Task<MeetingRoomMeta> GetMeetingRoomDetailsAsync(string meetingID, bool includeEmailEmptyGuest = false);

        /// <summary>
        /// Defaults are page 1 of 20 with ascending true. state, tagIdsList and participantRole
        /// default to null.
        /// </summary>
        Task<AsyncResult<IEnumerable<MeetingRoomMeta>>> GetMeetingRooms(string query = null, int pageNo = 1, int pageSize = 20,
                                                                          bool ascending = true, string state = null, List<string> tagIdsList = null, string participantRole = null);

        Task<AsyncResult<int>> GetMeetingRoomCount(string query = null, string state = null, List<string> tagIdsList = null, string participantRole = null);

        /// <summary>
        /// force has no default. The result is a list of MeetingMeta, not a room.
        /// </summary>
        Task<AsyncResult<IEnumerable<MeetingMeta>>> ReserveMeetingInMeetingRoom(string roomID, bool force);

        Task<string> AttachFileToMeetingRoom(string roomId, string fileId, string categoryMeta, string sourceMeeting = null, string sourceMeetingRoom = null, bool isConfidential = false, bool shareEnabled = true);

        Task<bool> DetachFileFromMeetingRoom(string roomId, string fileId);

        /// <summary>
        /// Returns the same JoinedParticipantsMeta type as GetMeetingJoinStatus.
        /// </summary>
        Task<AsyncResult<JoinedParticipantsMeta>> GetMeetingRoomJoinStatus(string roomID);

        Task<AsyncResult<bool>> UpdateMeetingRoomOwner(string roomId, string newOwnerId, string userId = null);

        #endregion

        #region Chat

        /// <summary>
        /// Chats are listed per meeting or per room, each with a userID. GetChatMessages then takes
        /// a chatID.
        /// </summary>
        Task<AsyncResult<IEnumerable<ChatMeta>>> GetChats(string meetingID, string userID);

        Task<AsyncResult<IEnumerable<ChatMessageMeta>>> GetChatMessages(string chatID, string userID);

        Task<AsyncResult<IEnumerable<ChatMeta>>> GetChatListForRoom(string roomID, string userID);

        /// <summary>
        /// Returns an Action. chatFileNameCallback is an optional second callback that receives a
        /// string.
        /// </summary>
        Action DownloadChatFile(Action<AsyncResult<bool>> callback, string chatID, string filePath, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, Action<string> chatFileNameCallback = null);

        #endregion

        #region UserDirectory

        /// <summary>
        /// pageNo and pageSize are nullable with defaults 1 and 20, as in GetUsers.
        /// </summary>
        Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryAcquaintanceMember(
            string userId,
            int? pageNo = 1,
            int? pageSize = 20);

        Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryBlockedMember(
            string userId,
            int? pageNo = 1,
            int? pageSize = 20);

        /// <summary>
        /// Unlike the acquaintance and blocked lists, approval requests take no paging arguments.
        /// </summary>
        Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryApprovalRequestMember(string userId);

        Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryMemberWithInvalidUserDirectoryType(
            string userId,
            int? pageNo = 1,
            int? pageSize = 20);

        /// <summary>
        /// Both add members return a string inside the AsyncResult, while EditUserDirectoryMember
        /// and DeleteUserDirectoryMember return only a bool.
        /// </summary>
        Task<AsyncResult<string>> AddUserDirectoryMember(UserDirectoryEditMeta UserDirectoryMemberMeta, string userId);

        Task<AsyncResult<string>> AddUserDirectoryMemberWithInvalidUserDirectoryType(UserDirectoryEditMeta UserDirectoryMemberMeta, string userId);


        Task<AsyncResult<string>> AddBlockedUserDirectoryMember(UserDirectoryEditMeta addBlockedUserDirectoryMemberMeta, string userId);

        Task<AsyncResult<bool>> EditUserDirectoryMember(UserDirectoryEditMeta userDirectoryMemberMeta, string userId);

        Task<AsyncResult<bool>> DeleteUserDirectoryMember(string memberId, string userId);

        Task<AsyncResult<bool>> RejectApprovalRequestUserDirectory(string requestorId, string userId);

        /// <summary>
        /// Each directory list has a matching count member taking only the userId.
        /// </summary>
        Task<AsyncResult<int>> GetUserDirectoryAcquaintanceMembersCount(string userId);

        Task<AsyncResult<int>> GetUserDirectoryBlockedMembersCount(string userId);

        Task<AsyncResult<int>> GetUserDirectoryApprovalRequestCount(string userId);

        Task<AsyncResult<int>> GetUserDirectoryMembersCountWithInvalidUserDirectoryType(string userId);

        #endregion

        #region Activation

        Task<AsyncResult<bool>> UpgradeUserType(string userId, string activationCode);

        Task<AsyncResult<string>> UserRegistrationRequest(string email, string activationCode, string language);

        Task<AsyncResult<bool>> RequestEmailChange(string userId, string email);

        Task<AsyncResult<bool>> ConfirmEmailChange(string userId, string code);

        /// <summary>
        /// pageNum and pageSize have no defaults here, unlike the user and meeting lists.
        /// </summary>
        Task<AsyncResult<IEnumerable<ActivationDataByUserIDMeta>>> GetActivationDataByUserId(string userId, int pageNum, int pageSize);

        Task<AsyncResult<ActivationEndDateMeta>> GetActivationEndDate(string userId);

        #endregion

        #region DeviceConfigration

        /// <summary>
        /// Paging arguments are required, as in GetActivationDataByUserId.
        /// </summary>
        Task<AsyncResult<IEnumerable<DeviceRegistrationListMeta>>> GetDeviceRegistrationList(string userId, int pageNum, int pageSize);

        /// <summary>
        /// Takes the ids as a list and reports only success or failure.
        /// </summary>
        Task<AsyncResult<bool>> DeleteDevices(string userId, List<string> ids);

        #endregion

        #region Setting

        /// <summary>
        /// meetingNoteMail is the only setting this member takes.
        /// </summary>
        Task<AsyncResult<bool>> UpdateSetting(string userId, bool meetingNoteMail);

        Task<AsyncResult<bool>> UpdateUserInfo(string userId, UpdateUserInfoMeta userInfo);

        Task<AsyncResult<SelfManagementPortalMeta>> GetSelfManagementPortalURL(string userId);


        #endregion

        #region FileFootnotes

        /// <summary>
        /// Footnote members come in matching meeting and room sets. Add returns a string and Patch
        /// takes the original and changed objects.
        /// </summary>
        Task<AsyncResult<string>> AddFootnoteForMeetingFile(FootnoteMeta footnoteMeta, string meetingId, string fileId);

        Task<AsyncResult<FootnoteMeta>> PatchFootnoteForMeetingFile(FootnoteMeta originalFootnoteMeta, FootnoteMeta changedFootnoteMeta, string meetingId, string fileId);

        /// <summary>
        /// inAscendingOrder has no default, so each caller must choose an order.
        /// </summary>
        Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFootnotesForMeetingFile(string meetingId, string fileId, bool inAscendingOrder);

        Task<AsyncResult<bool>> DeleteFootnoteForMeetingFile(string meetingId, string fileId, string footnoteId);


        Task<AsyncResult<string>> AddFootnoteForMeetingRoomFile(FootnoteMeta footnoteMeta, string roomId, string fileId);

        Task<AsyncResult<FootnoteMeta>> PatchFootnoteForMeetingRoomFile(FootnoteMeta originalFootnoteMeta, FootnoteMeta changedFootnoteMeta, string roomId, string fileId);

        Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFootnotesForMeetingRoomFile(string roomId, string fileId, bool inAscendingOrder);

        Task<AsyncResult<bool>> DeleteFootnoteForMeetingRoomFile(string roomId, string fileId, string footnoteId);

        #endregion

        #region SSPRoom

        /// <summary>
        /// pageSize defaults to 50 here, not the 20 used by most other lists. includeDevices
        /// defaults to false.
        /// </summary>
        Task<AsyncResult<IEnumerable<SSPRoomMeta>>> GetSSPRooms(string status = null,
                                                                string roomId = null,
                                                                bool includeDevices = false,
                                                                int pageNo = 1,
                                                                int pageSize = 50);

        Task<AsyncResult<int>> GetSSPRoomsCount(string status = null);

        /// <summary>
        /// Creates or updates a batch of rooms and returns one sequence of response metas for the
        /// call.
        /// </summary>
        Task<AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>> CreateOrUpdateSSPRooms(List<SSPRoomMeta> sspRooms);

        Task<AsyncResult<IEnumerable<SSPDeviceCreateUpdateResponseMeta>>> CreateOrUpdateSSPRoomDevices(string roomId, List<SSPDeviceMeta> sspDevices);

        Task<AsyncResult<IEnumerable<SSPRoomDeleteResponseMeta>>> DeleteSSPRooms(List<string> roomIds);

        Task<AsyncResult<IEnumerable<SSPDeviceDeleteResponseMeta>>> DeleteSSPRoomDevices(List<string> deviceIds);

        #endregion

        #region Tags

        /// <summary>
        /// language has an explicit default, so callers may omit it.
        /// </summary>
        Task<AsyncResult<IEnumerable<TagMeta>>> GetTagList(string language = "");

        #endregion

        #region SurveyQuestion

        /// <summary>
        /// sectionId is optional. The other question members take a meetingId and questionId.
        /// </summary>
        Task<AsyncResult<SurveyQuestionMeta>> CreateQuestion(SurveyQuestionMeta surveyQuestionMeta, string meetingId, string sectionId = null);

        Task<AsyncResult<SurveyQuestionMeta>> GetQuestion(string meetingId, string questionId);

        Task<AsyncResult<IEnumerable<SurveyQuestionMeta>>> GetQuestions(string meetingId);

        Task<AsyncResult<bool>> PostQuestionAnswer(SurveyQuestionMeta surveyQuestionMeta, string meetingId, string questionId);

        Task<AsyncResult<SurveyQuestionMeta>> GetQuestionSummary(string meetingId, string questionId);

        Task<AsyncResult<bool>> ExportCSVSurveyAnswer(string meetingId, string questionId);

        /// <summary>
        /// Returns an Action. formatType is optional and defaults to null, as it does in the other
        /// survey export members.
        /// </summary>
        Action ExportCSVSurveyAnswer(Action<AsyncResult<bool>> callback, string meetingId, string questionId, string filePath,
                                     DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, string formatType = null);

        /// <summary>
        /// Despite the Async suffix this returns Task&lt;AsyncResult&lt;bool&gt;&gt;, so the suffix
        /// alone does not tell a caller whether the value comes wrapped.
        /// </summary>
        Task<AsyncResult<bool>> DeleteQuestionAsync(string meetingId, string questionId);

        /// <summary>
        /// Takes no target state; only the meeting and question ids are passed.
        /// </summary>
        Task<AsyncResult<bool>> ChangeAcceptingAnswerStatus(string meetingId, string questionId);

        Task<AsyncResult<bool>> ResetSurveyAnswer(string meetingId, string questionId);

        /// <summary>
        /// Sends the question order as before and after lists, unlike ChangeSectionOrderList, which
        /// takes one list.
        /// </summary>
        Task<AsyncResult<SurveyQuestionGuidListMeta>> ChangeQuestionOrderListAsync(SurveyQuestionGuidListMeta orderListBefore, SurveyQuestionGuidListMeta orderListAfter, string meetingId);

        Task<AsyncResult<SurveyQuestionMeta>> PatchQuestionAsync(SurveyQuestionMeta originalQuestionMeta, SurveyQuestionMeta changedQuestionMeta, string meetingId, string questionId);

        #endregion

        #region SurveyQuestionRoom 

        /// <summary>
        /// The room survey members mirror the meeting ones, with a roomId in place of the
        /// meetingId.
        /// </summary>
        Task<AsyncResult<SurveyQuestionMeta>> CreateQuestionForMeetingRoom(SurveyQuestionMeta surveyQuestionMeta, string roomId, string sectionId = null);

        Task<AsyncResult<SurveyQuestionMeta>> GetQuestionForMeetingRoom(string roomId, string questionId);

        Task<AsyncResult<IEnumerable<SurveyQuestionMeta>>> GetQuestionsForMeetingRoom(string roomId);

        Task<AsyncResult<bool>> PostQuestionAnswerForMeetingRoom(SurveyQuestionMeta surveyQuestionMeta, string roomId, string questionId);

        Task<AsyncResult<SurveyQuestionMeta>> GetQuestionSummaryForMeetingRoom(string roomId, string questionId);

        Task<AsyncResult<bool>> ExportCSVSurveyAnswerForMeetingRoom(string roomId, string questionId);

        Action ExportCSVSurveyAnswerForMeetingRoom(Action<AsyncResult<bool>> callback, string roomId, string questionId, string filePath,
                                                   DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, string formatType = null);

        Task<AsyncResult<bool>> DeleteQuestionAsyncForMeetingRoom(string roomId, string questionId);

        Task<AsyncResult<bool>> ChangeAcceptingAnswerStatusForMeetingRoom(string roomId, string questionId);

        Task<AsyncResult<bool>> ResetSurveyAnswerForMeetingRoom(string roomId, string questionId);

        Task<AsyncResult<SurveyQuestionGuidListMeta>> ChangeQuestionOrderListAsyncForMeetingRoom(SurveyQuestionGuidListMeta orderListBefore, SurveyQuestionGuidListMeta orderListAfter, string roomId);

        Task<AsyncResult<SurveyQuestionMeta>> PatchQuestionAsyncForMeetingRoom(SurveyQuestionMeta originalQuestionMeta, SurveyQuestionMeta changedQuestionMeta, string roomId, string questionId);

        #endregion

        /// <summary>
        /// Sits outside every region and takes a single font string.
        /// </summary>
        Task<AsyncResult<FontInfoMeta>> GetFontInfo(string font);

        #region SurveyGroup

        Task<AsyncResult<SurveyGroupMeta>> CreateSurveyGroup(SurveyGroupMeta surveyGroupMeta, string meetingId);

        Task<AsyncResult<SurveyGroupMeta>> PatchSurveyGroupAsync(SurveyGroupMeta originalSurveyGroupMeta, SurveyGroupMeta changedSurveyGroupMeta, string meetingId, string surveyGroupId);

        /// <summary>
        /// edit is an optional string that defaults to null.
        /// </summary>
        Task<AsyncResult<SurveyGroupMeta>> GetSurveyGroup(string surveyGroupId, string edit = null);

        /// <summary>
        /// All three filters default to null. GetSurveyGroupCount takes the same three.
        /// </summary>
        Task<AsyncResult<IEnumerable<SurveyGroupMeta>>> GetSurveyGroups(string meetingId = null, string roomId = null, string state = null);

        Task<AsyncResult<bool>> DeleteSurveyGroupAsync(string surveyGroupId);

        Task<AsyncResult<bool>> PostSurveyGroupAnswer(SurveyGroupAnswerMeta surveyGroupAnswer, string surveyGroupId);

        Task<AsyncResult<bool>> ResetSurveyGroupAnswer(string surveyGroupId);

        /// <summary>
        /// includeReference is a nullable bool defaulting to false. The same option appears on the
        /// room and section copy members.
        /// </summary>
        Task<AsyncResult<SurveyGroupMeta>> CopySurveyGroup(string targetMeetingId, string sourveySurveyGroupId, bool? includeReference = false);

        Task<AsyncResult<int>> GetSurveyGroupCount(string meetingId = null, string roomId = null, string state = null);

        /// <summary>
        /// Yields SurveyQuestionMeta items, while GetLatestSurveyGroupAnswers yields
        /// SurveyGroupAnswerMeta items.
        /// </summary>
        Task<AsyncResult<IEnumerable<SurveyQuestionMeta>>> GetSurveyGroupAnswer(string surveyGroupId);

        Task<AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>> GetLatestSurveyGroupAnswers(string surveyGroupId);

        Task<AsyncResult<bool>> ExportSurveyGroupAnswer(string surveyGroupId, string formatType = null);

        Action ExportSurveyGroupAnswer(Action<AsyncResult<bool>> callback, string surveyGroupId, string filePath,
                                       DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, string formatType = null);

        #endregion

        #region SurveyGroupRoom

        Task<AsyncResult<SurveyGroupMeta>> CreateSurveyGroupForMeetingRoom(SurveyGroupMeta surveyGroupMeta, string roomId);

        Task<AsyncResult<SurveyGroupMeta>> PatchSurveyGroupAsyncForMeetingRoom(SurveyGroupMeta originalSurveyGroupMeta,
                                                                               SurveyGroupMeta changedSurveyGroupMeta, string roomId, string surveyGroupId);

        Task<AsyncResult<SurveyGroupMeta>> CopySurveyGroupForMeetingRoom(string targetRoomId, string sourveySurveyGroupId, bool? includeReference = false);

        #endregion

        #region SurveySection

        /// <summary>
        /// The group id argument is named surveyGroupdId; named-argument calls must spell it that
        /// way.
        /// </summary>
        Task<AsyncResult<SurveySectionMeta>> CreateSurveySection(SurveySectionMeta surveySectionMeta, string surveyGroupdId);

        Task<AsyncResult<SurveySectionMeta>> PatchSurveySection(SurveySectionMeta originalSurveySectionMeta,
                                                                SurveySectionMeta changedSurveySectionMeta, string surveyGroupId, string sectionId);

        Task<AsyncResult<bool>> DeleteSurveySection(string surveyGroupId, string sectionId);

        /// <summary>
        /// fileId and chapterId are both optional and default to null.
        /// </summary>
        Task<AsyncResult<bool>> AttachReferenceDocumentToSection(string surveyGroupId, string sectionId, string fileId = null, string chapterId = null);

        Task<AsyncResult<bool>> DeleteReferenceDocumentFromSection(string surveyGroupId, string sectionId);

        /// <summary>
        /// Copying a section yields the whole SurveyGroupMeta, not a section.
        /// </summary>
        Task<AsyncResult<SurveyGroupMeta>> CopySurveySection(string surveyGroupId, string sectionId, bool? includeReference = false);

        /// <summary>
        /// quoteFileChapterData defaults to true.
        /// </summary>
        Task<AsyncResult<SurveyGroupMeta>> CreateSurveySectionFromFile(string surveyGroupId, string sectionId, string fileId, bool? quoteFileChapterData = true);

        /// <summary>
        /// Takes one list of section ids plus an optional apiKeyUserId, rather than the before and
        /// after pair used for question order.
        /// </summary>
        Task<AsyncResult<bool>> ChangeSectionOrderList(SectionGuidListMeta sectionIds, string surveyGroupId, string apiKeyUserId = null);

        #endregion

        #region Browser

        /// <summary>
        /// The Obsolete attribute has no message, so call sites compile with a warning that names
        /// no replacement.
        /// </summary>
        [Obsolete]
        Task<AsyncResult<BrowserMeta>> GetBrowserKeyForSurveyGroupAnswer();

        Task<AsyncResult<BrowserMeta>> GetBrowserKeyForSurveyGroup();

        /// <summary>
        /// Takes a page string. The two survey browser-key members take no arguments.
        /// </summary>
        Task<AsyncResult<BrowserMeta>> GetBrowserKeyForTOBPage(string page);

        #endregion

        #region Whiteboard

        /// <summary>
        /// Takes a NoteMeta and yields a FileMeta. The room variant below differs only in taking a
        /// roomId.
        /// </summary>
        Task<AsyncResult<FileMeta>> AddWhiteboardNoteToMeeting(NoteMeta noteMeta, string meetingId);

        Task<AsyncResult<FileMeta>> AddWhiteboardNoteToRoom(NoteMeta noteMeta, string roomId);

        #endregion

        #region Invitation

        /// <summary>
        /// Meeting and room invitations share the same SendInvitationMailMeta input.
        /// </summary>
        Task<AsyncResult<bool>> SendMeetingInvitationMail(SendInvitationMailMeta sendInvitationMailMeta, string meetingId);

        Task<AsyncResult<bool>> SendRoomInvitationMail(SendInvitationMailMeta sendInvitationMailMeta, string roomId);

        #endregion

        #region MeetingKey

        /// <summary>
        /// Takes original and changed MeetingKeyMeta objects. Both patch and detail members yield a
        /// MeetingKeyResponseMeta.
        /// </summary>
        Task<AsyncResult<MeetingKeyResponseMeta>> PatchMeetingKey(MeetingKeyMeta originalMeetingMeta, MeetingKeyMeta changedMeetingMeta, string meetingId);

        Task<AsyncResult<MeetingKeyResponseMeta>> PatchMeetingRoomKey(MeetingKeyMeta originalMeetingRoomMeta, MeetingKeyMeta changedMeetingRoomMeta, string roomId);

        /// <summary>
        /// The argument is named metingId; named-argument calls must spell it that way.
        /// </summary>
        Task<AsyncResult<MeetingKeyResponseMeta>> GetMeetingKeyDetails(string metingId);

        Task<AsyncResult<MeetingKeyResponseMeta>> GetMeetingRoomKeyDetails(string roomId);

        #endregion

        #region Bookmark

        Task<AsyncResult<bool>> AddBookmarkMeeting(BookmarkMeta bookmarkMeta, string meetingId);

        Task<AsyncResult<bool>> AddBookmarkRoom(BookmarkMeta bookmarkMeta, string roomId);

        /// <summary>
        /// The list type comes as a string. The order members below take the same string with
        /// before and after lists.
        /// </summary>
        Task<AsyncResult<IEnumerable<BookmarkMeta>>> GetBookmarkListMeeting(string meetingId, string bookmarkListType);

        Task<AsyncResult<IEnumerable<BookmarkMeta>>> GetBookmarkListRoom(string roomId, string bookmarkListType);

        Task<AsyncResult<bool>> DeleteBookmarkMeeting(string meetingId, string bookmarkId);

        Task<AsyncResult<bool>> DeleteBookmarkRoom(string roomId, string bookmarkId);

        /// <summary>
        /// Returns a BookmarkGuidListMeta. The room variant below mirrors it with a roomId.
        /// </summary>
        Task<AsyncResult<BookmarkGuidListMeta>> ChangeBookmarkOrderListMeeting(
            BookmarkGuidListMeta before, BookmarkGuidListMeta after,
            string meetingId, string bookmarkListType);
        Task<AsyncResult<BookmarkGuidListMeta>> ChangeBookmarkOrderListRoom(
            BookmarkGuidListMeta before, BookmarkGuidListMeta after,
            string roomId, string bookmarkListType);


        #endregion

        #region Thumbnails


        /// <summary>
        /// Every thumbnail member yields only a success flag; no image data is part of the
        /// AsyncResult.
        /// </summary>
        Task<AsyncResult<bool>> GetUserThumbnail();

        Task<AsyncResult<bool>> GetSmallFileThumbnail(string fileId);

        Task<AsyncResult<bool>> GetSmallPresenterWhiteboardThumbnail(Guid meetingGuid);

        /// <summary>
        /// Takes an annotatorId as well as the meeting Guid, unlike the presenter whiteboard
        /// variant above.
        /// </summary>
        Task<AsyncResult<bool>> GetSmallPersonalWhiteboardThumbnail(Guid meetingGuid, string annotatorId);

        Task<AsyncResult<bool>> GetSmallMeetingMinutesThumbnail(Guid meetingGuid);

        Task<AsyncResult<bool>> GetSmallPageThumbnail(string fileId, string pageId);

        #endregion

        #region Self-Booking

        /// <summary>
        /// Takes original and changed setting objects. userId defaults to null and
        /// delegateOrganizer to false on every self-booking member.
        /// </summary>
        Task<AsyncResult<SelfBookingSettingMeta>> CreateOrEditSelfBookingMeetingSetting(SelfBookingSettingMeta originalSelfBookingSettingMeta,
                                                                                        SelfBookingSettingMeta changedSelfBookingSettingMeta, string meetingId, string userId = null, bool? delegateOrganizer = false);

        Task<AsyncResult<SelfBookingSettingMeta>> GetSelfBookingMeetingSetting(string meetingId, string userId = null, bool? delegateOrganizer = false);

        Task<AsyncResult<bool>> DeleteSelfBookingMeetingSetting(string meetingId, string userId = null, bool? delegateOrganizer = false);

        /// <summary>
        /// status is an optional string filter.
        /// </summary>
        Task<AsyncResult<IEnumerable<SelfBookingParticipantMeta>>> GetSelfBookingMeetingParticipants(string meetingId, string status = null, string userId = null, bool? delegateOrganizer = false);

        /// <summary>
        /// selfbookedUserId names the participant and userId the acting user; both default to null.
        /// </summary>
        Task<AsyncResult<SelfBookingParticipantRemarksMeta>> PatchSelfBookingMeetingParticipantRemarks(SelfBookingParticipantRemarksMeta originalSelfBookingParticipantMeta,
                                                                                                       SelfBookingParticipantRemarksMeta changedSelfBookingParticipantMeta, string meetingId, string selfbookedUserId = null, string userId = null,
                                                                                                       bool? delegateOrganizer = false);

        Task<AsyncResult<bool>> CancelSelfBookingMeetingParticipant(string meetingId, string selfbookedUserId = null, string userId = null, bool? delegateOrganizer = false);

        #endregion

        #region AdminConsole

        /// <summary>
        /// Takes no arguments.
        /// </summary>
        Task<AsyncResult<AdminConsoleResponseMeta>> GetAdminConsoleLoginURL();

        #endregion

        #region FileChapter

        /// <summary>
        /// Takes original and changed chapter lists; meetingId is optional. The room variant below
        /// takes a roomId instead.
        /// </summary>
        Task<AsyncResult<List<FileChapterMeta>>> CreateOrEditFileChapters(List<FileChapterMeta> originalFileChapterMeta,
                                                                          List<FileChapterMeta> changedFileChapterMeta, string fileId, string meetingId = null);

        Task<AsyncResult<List<FileChapterMeta>>> CreateOrEditFileChaptersForMeetingRoom(List<FileChapterMeta> originalFileChapterMeta,
                                                                                        List<FileChapterMeta> changedFileChapterMeta, string fileId, string roomId = null);

        /// <summary>
        /// Sends one chapter id list plus optional meetingId and apiKeyUserId, like
        /// ChangeSectionOrderList.
        /// </summary>
        Task<AsyncResult<bool>> ChangeFileChapterOrderList(
            FileChapterGuidListMeta chapterIds, string fileId, string meetingId = null, string apiKeyUserId = null);

        Task<AsyncResult<bool>> ChangeFileChapterOrderListForMeetingRoom(
            FileChapterGuidListMeta chapterIds, string fileId, string roomId = null, string apiKeyUserId = null);

        /// <summary>
        /// apiKeyUserId is optional and defaults to null.
        /// </summary>
        Task<AsyncResult<List<FileChapterMeta>>> GetFileChapters(string fileId, string apiKeyUserId = null);

        /// <summary>
        /// toFillName and toFillMemo both default to true. splittingType is a required string.
        /// </summary>
        Task<AsyncResult<bool>> AutoSplittingFileChapter(string fileId, string splittingType, string meetingId = null,
                                                         bool toFillName = true,
                                                         bool toFillMemo = true);

        Task<AsyncResult<bool>> AutoSplittingFileChapterForMeetingRoom(string fileId, string splittingType, string roomId = null,
                                                                       bool toFillName = true,
                                                                       bool toFillMemo = true);

        #endregion

        #region AdminAPI.AdminUser

        /// <summary>
        /// Returns the AdminAPIUserMeta. EditUser below returns only a bool.
        /// </summary>
        Task<AsyncResult<AdminAPIUserMeta>> CreateUser(AdminAPIUserMeta adminAPIUserMeta);

        Task<AsyncResult<bool>> EditUser(AdminAPIUserMeta adminAPIUserMeta, string userId);

        #endregion

    }
}
