using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    /// <summary>
    /// The signed-in user's account: favorites, e-mail change, activations, registered devices,
    /// settings and profile; also the video conference profiles and the SSP deletes.
    /// </summary>
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region Favorites

        public Task<AsyncResult<IEnumerable<UserMeta>>> GetFavorites()
        {
            // TrySetResult, not SetResult: a second call of the callback is ignored rather than
            // throwing.
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<UserMeta>>>();
            GetFavorites((s) => task.TrySetResult(s));
            return task.Task;
        }

        /// <summary>
        /// Always the signed-in UserID, unlike the account calls below that take a userId argument.
        /// </summary>
        public void GetFavorites(Action<AsyncResult<IEnumerable<UserMeta>>> callback)
        {
            string url = string.Format("{0}/users/{1}/favorites", apiUrl, UserID);
            DownloadDataAsync(OnCompleted<IEnumerable<UserMeta>>(callback, url, UserMeta.FromJSONToList, UserID), url, true);
        }

        public Task<AsyncResult<bool>> AddFavorite(string id, string userType)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            AddFavorite((s) => task.TrySetResult(s), id, userType);
            return task.Task;
        }

        public Task<bool> AddFavoriteAsync(string id, string userType)
        {
            var task = new TaskCompletionSource<bool>();
            AddFavorite((s) => TrySetTaskResult(task, s), id, userType);
            return task.Task;
        }

        /// <summary>
        /// A guest is added as a contact, any other user as a member user, as group members are.
        /// </summary>
        public void AddFavorite(Action<AsyncResult<bool>> callback, string id, string userType)
        {
            string url = string.Format("{0}/users/{1}/favorites", apiUrl, UserID);
            // Only the exact, case-sensitive "Guest" picks the contact slot. Null or any other
            // value sends id as a member.
            var favorite = userType == "Guest" ? new FavoriteMeta(id, null) : new FavoriteMeta(null, id);
            // The reply body is not read; a completed request yields true.
            UploadStringAsync(OnCompleted(callback, url, body => true, id), url, POST_METHOD, favorite.ToJSON(), true);
        }

        public Task<AsyncResult<bool>> RemoveFavorite(string id, string userType)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            RemoveFavorite((s) => task.TrySetResult(s), id, userType);
            return task.Task;
        }

        public Task<bool> RemoveFavoriteAsync(string id, string userType)
        {
            var task = new TaskCompletionSource<bool>();
            RemoveFavorite((s) => TrySetTaskResult(task, s), id, userType);
            return task.Task;
        }

        public void RemoveFavorite(Action<AsyncResult<bool>> callback, string id, string userType)
        {
            // Unlike AddFavorite, the user type travels in the query string. Both id and userType
            // go into the URL as given.
            string url = string.Format("{0}/users/{1}/favorites/{2}?userType={3}", apiUrl, UserID, id, userType);
            UploadDataAsync(OnCompleted(callback, url, body => true, id), url, DELETE_METHOD);
        }

        #endregion

        #region Activation

        /// <summary>
        /// Sends the new address; the server mails it a code that ConfirmEmailChange takes. 409:
        /// the address belongs to another user.
        /// </summary>
        public Task<AsyncResult<bool>> RequestEmailChange(string userId, string email)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            string url = string.Format("{0}/users/{1}/email", apiUrl, userId);
            // Only 409 becomes DuplicateEmailException; this mapper gives null for every other
            // status.
            UploadStringAsync(OnCompleted<bool>((s) => task.TrySetResult(s), url, body => true, userId,
                (statusCode, webEx) => statusCode == HttpStatusCode.Conflict ? new DuplicateEmailException(email, webEx) : null),
                url, PUT_METHOD, new UpdateEmailMeta { email = email }.ToJSON(), true);
            return task.Task;
        }

        public Task<AsyncResult<bool>> ConfirmEmailChange(string userId, string code)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            string url = string.Format("{0}/users/{1}/email/confirm", apiUrl, userId);
            UploadStringAsync(OnCompleted<bool>((s) => task.TrySetResult(s), url, body => true, userId, BadRequestWithCause),
                url, PUT_METHOD, new ConfirmEmailChangeMeta { code = code }.ToJSON(), true);
            return task.Task;
        }

        public Task<AsyncResult<IEnumerable<ActivationDataByUserIDMeta>>> GetActivationDataByUserId(string userId, int pageNum, int pageSize)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<ActivationDataByUserIDMeta>>>();
            // Page number and size go to the server unchecked.
            string url = string.Format("{0}/users/{1}/activations?pageNumber={2}&pageSize={3}", apiUrl, userId, pageNum, pageSize);
            DownloadDataAsync(OnCompleted<IEnumerable<ActivationDataByUserIDMeta>>((s) => task.TrySetResult(s), url, ActivationDataByUserIDMeta.FromJSONToList, userId), url, true);
            return task.Task;
        }

        public Task<AsyncResult<ActivationEndDateMeta>> GetActivationEndDate(string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<ActivationEndDateMeta>>();
            string url = string.Format("{0}/users/{1}/activations/endDate", apiUrl, userId);
            DownloadDataAsync(OnCompleted<ActivationEndDateMeta>((s) => task.TrySetResult(s), url, ActivationEndDateMeta.FromJSON, userId), url, true);
            return task.Task;
        }

        #endregion

        #region DeviceConfigration

        public Task<AsyncResult<IEnumerable<DeviceRegistrationListMeta>>> GetDeviceRegistrationList(string userId, int pageNum, int pageSize)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<DeviceRegistrationListMeta>>>();
            string url = string.Format("{0}/users/{1}/devices?pageNumber={2}&pageSize={3}", apiUrl, userId, pageNum, pageSize);
            DownloadDataAsync(OnCompleted<IEnumerable<DeviceRegistrationListMeta>>((s) => task.TrySetResult(s), url, DeviceRegistrationListMeta.FromJSONToList, userId), url, true);
            return task.Task;
        }

        /// <summary>
        /// Removes the registrations with the given IDs.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteDevices(string userId, List<string> ids)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            string url = string.Format("{0}/users/{1}/devices", apiUrl, userId);
            // The IDs travel in the body of the DELETE, not in the URL.
            UploadStringAsync(OnCompleted<bool>((s) => task.TrySetResult(s), url, body => true, userId), url, DELETE_METHOD, new DeleteDevicesMeta(ids).ToJSON(), true);
            return task.Task;
        }

        #endregion

        #region Setting

        /// <summary>
        /// Whether the user receives the meeting notes by mail.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateSetting(string userId, bool meetingNoteMail)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            string url = string.Format("{0}/users/{1}/settings", apiUrl, userId);
            // Only the meeting-notes flag is filled in the subscription sent.
            var settings = new UpdateSettingsMeta { userSubscription = new SettingsUserSubscriptionMeta { meetingNotesMail = meetingNoteMail } };
            UploadStringAsync(OnCompleted<bool>((s) => task.TrySetResult(s), url, body => true, userId), url, PUT_METHOD, settings.ToJSON(), true);
            return task.Task;
        }

        /// <summary>
        /// 400: the server refused the profile; its body tells why.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateUserInfo(string userId, UpdateUserInfoMeta userInfo)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            string url = string.Format("{0}/users/{1}/userInfo", apiUrl, userId);
            // On 400 the error body is decoded as UTF-8 JSON and carried in
            // UpdateUserInfoFailedException; other statuses map to null.
            UploadStringAsync(OnCompleted<bool>((s) => task.TrySetResult(s), url, body => true, userId,
                (statusCode, webEx) => statusCode == HttpStatusCode.BadRequest ?
                    new UpdateUserInfoFailedException(webEx, UpdateUserInfoFailedResponseMeta.FromJSON(Encoding.UTF8.GetString(GetBody(webEx.Response)))) : null),
                url, PUT_METHOD, userInfo.ToJSON(), true);
            return task.Task;
        }

        #endregion

        #region vidyo

        /// <summary>
        /// A failure other than an invalid session is asked again, up to
        /// MAX_GETVIDYOPROFILE_RETRY_COUNT times; retryCount counts the tries made.
        /// </summary>
        public void GetVidyoProfile(Action<AsyncResult<IEnumerable<VidyoProfileMeta>>> callback, int retryCount = 0)
        {
            string url = string.Format("{0}/vidyoprofiles", apiUrl);
            DownloadDataAsync(OnCompleted<IEnumerable<VidyoProfileMeta>>((result) =>
            {
                // An InvalidSessionException goes straight to the callback; other errors are asked
                // again at once, with no delay, and the callback sees only the last result.
                // retryCount starts at 0 and retries while below the limit, so a limit of 2 means
                // requests at 0, 1 and 2: three in all.
                if (result.HasError && !(result.Exception is InvalidSessionException) && retryCount < MAX_GETVIDYOPROFILE_RETRY_COUNT)
                    GetVidyoProfile(callback, retryCount + 1);
                else
                    callback(result);
            }, url, VidyoProfileMeta.FromJSONToList, null), url);
        }

        #endregion

        #region SSPRoom

        private void CreateOrUpdateSSPRoomDevices(Action<AsyncResult<IEnumerable<SSPDeviceCreateUpdateResponseMeta>>> callback, string roomId, List<SSPDeviceMeta> sspDevices)
        {
            string url = string.Format("{0}/si/ssp/rooms/{1}/devices", apiUrl, roomId);
            // A 413 means the device list was too large for one request; it surfaces as
            // TooManyRequestException.
            UploadStringAsync(OnCompleted<IEnumerable<SSPDeviceCreateUpdateResponseMeta>>(callback, url, SSPDeviceCreateUpdateResponseMeta.FromJSONToList, roomId,
                (statusCode, webEx) => statusCode == HttpStatusCode.RequestEntityTooLarge ? new TooManyRequestException(webEx) : null),
                url, POST_METHOD, ExtendedBaseMetaData.ToJSON<SSPDeviceMeta>(sspDevices), true);
        }

        public Task<AsyncResult<IEnumerable<SSPRoomDeleteResponseMeta>>> DeleteSSPRooms(List<string> roomIds)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<SSPRoomDeleteResponseMeta>>>();
            string url = string.Format("{0}/si/ssp/rooms", apiUrl);
            // The room IDs travel in the DELETE body, and the reply is parsed as a list.
            UploadStringAsync(OnCompleted<IEnumerable<SSPRoomDeleteResponseMeta>>((s) => task.TrySetResult(s), url, SSPRoomDeleteResponseMeta.FromJSONToList, null),
                url, DELETE_METHOD, new SSPRoomDeleteListMeta(roomIds).ToJSON(), true);
            return task.Task;
        }

        public Task<AsyncResult<IEnumerable<SSPDeviceDeleteResponseMeta>>> DeleteSSPRoomDevices(List<string> deviceIds)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<SSPDeviceDeleteResponseMeta>>>();
            string url = string.Format("{0}/si/ssp/devices", apiUrl);
            // As DeleteSSPRooms, with device IDs in the DELETE body.
            UploadStringAsync(OnCompleted<IEnumerable<SSPDeviceDeleteResponseMeta>>((s) => task.TrySetResult(s), url, SSPDeviceDeleteResponseMeta.FromJSONToList, null),
                url, DELETE_METHOD, new SSPDeviceDeleteListMeta(deviceIds).ToJSON(), true);
            return task.Task;
        }

        #endregion
    }
}
