using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    /// <summary>
    /// Meetings: the list, count and details, create, patch and delete, attached files, join
    /// status and the meeting key. The URLs follow the meeting room calls, with "meetings" in
    /// place of "meetingrooms".
    /// </summary>
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region Meetings

        /// <summary>
        /// The list sorts ascending by default, 20 to a page starting at page 1.
        /// </summary>
        public Task<AsyncResult<IEnumerable<MeetingMeta>>> GetMeetings(string query = null, DateTime? startTime = null, DateTime? endTime = null, int pageNo = 1, int pageSize = 20, string fileId = null, bool ascending = true, bool joinedOnly = false, string roomType = null, string roomId = null, List<string> tagIdsList = null, string participantRole = null)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<MeetingMeta>>>();
            GetMeetings((s) => task.TrySetResult(s), query, startTime, endTime, pageNo, pageSize, fileId, ascending, joinedOnly, roomType, roomId, tagIdsList, participantRole);
            return task.Task;
        }

        /// <summary>
        /// Times are sent as ticks of their UTC value, as the audit event calls send them. Null
        /// entries of the parsed list are dropped.
        /// </summary>
        private void GetMeetings(Action<AsyncResult<IEnumerable<MeetingMeta>>> callback, string query, DateTime? startTime, DateTime? endTime, int pageNo, int pageSize, string fileId, bool ascending, bool joinedOnly, string roomType, string roomId, List<string> tagIdsList, string participantRole)
        {
            StringBuilder sb = new StringBuilder(apiUrl).Append("/meetings?");
            AppendMeetingFilters(sb, query, startTime, endTime, roomType, roomId, tagIdsList, participantRole);
            // Paging and joinedOnly always follow the filters, so the userId written first stays
            // right after "?".
            sb.Append("&pageNumber=").Append(pageNo).Append("&pageSize=").Append(pageSize)
                .Append("&ascending=").Append(ascending).Append("&joinedOnly=").Append(joinedOnly);
            // Unlike the other filter values, fileId is escaped; a null or empty fileId adds
            // nothing.
            if (!string.IsNullOrEmpty(fileId))
                sb.Append("&fileId=").Append(Uri.EscapeDataString(fileId));
            string url = sb.ToString();
            // A null list stays null through "?.". Where is deferred, so the null filter runs
            // again each time the result is enumerated.
            DownloadDataAsync(OnCompleted<IEnumerable<MeetingMeta>>(callback, url,
                body => MeetingMeta.FromJSONToList(body)?.Where(meeting => meeting != null), UserID), url, true);
        }

        /// <summary>
        /// No fileId or joinedOnly is sent, so the count matches GetMeetings only when those are
        /// left at their defaults.
        /// </summary>
        public Task<AsyncResult<int>> GetMeetingCount(string query = null, DateTime? startTime = null, DateTime? endTime = null, string roomType = null, string roomId = null, List<string> tagIdsList = null, string participantRole = null)
        {
            var task = new TaskCompletionSource<AsyncResult<int>>();
            StringBuilder sb = new StringBuilder(apiUrl).Append("/meetings/count?");
            AppendMeetingFilters(sb, query, startTime, endTime, roomType, roomId, tagIdsList, participantRole);
            string url = sb.ToString();
            DownloadDataAsync(OnCompleted<int>((s) => task.TrySetResult(s), url, body => CountMeta.FromJSON(body).ToInt(), UserID), url, true);
            return task.Task;
        }

        /// <summary>
        /// The filters GetMeetings and GetMeetingCount share; userId always comes first, so every
        /// later part starts with "&amp;".
        /// </summary>
        private void AppendMeetingFilters(StringBuilder sb, string query, DateTime? startTime, DateTime? endTime, string roomType, string roomId, List<string> tagIdsList, string participantRole)
        {
            AppendListFilters(sb, query, startTime, endTime);
            if (!string.IsNullOrEmpty(roomType))
                sb.Append("&roomType=").Append(roomType);
            if (!string.IsNullOrEmpty(roomId))
                sb.Append("&roomId=").Append(roomId);
            // An empty list adds nothing; tags t1 and t2 give "&tagIds=t1 t2", joined by a space.
            if (tagIdsList != null && tagIdsList.Any())
                sb.Append("&tagIds=").Append(string.Join(" ", tagIdsList));
            if (!string.IsNullOrEmpty(participantRole))
                sb.Append("&participantRole=").Append(participantRole);
        }

        /// <summary>
        /// The signed-in user, the search text and the time window of a list or count.
        /// </summary>
        private void AppendListFilters(StringBuilder sb, string query, DateTime? startTime, DateTime? endTime)
        {
            // UserID must be set, because Uri.EscapeDataString throws ArgumentNullException on
            // null.
            sb.Append("userId=").Append(Uri.EscapeDataString(UserID));
            if (!string.IsNullOrEmpty(query))
                sb.Append("&query=").Append(Uri.EscapeDataString(query));
            AppendTime(sb, "start", startTime);
            AppendTime(sb, "end", endTime);
        }

        private static void AppendTime(StringBuilder sb, string name, DateTime? time)
        {
            // A Utc value is kept as it is, while Local or Unspecified values are taken as local
            // time and converted. One hour adds 36,000,000,000 ticks.
            if (time != null)
                sb.Append("&").Append(name).Append("=").Append(TimeZone.CurrentTimeZone.ToUniversalTime(time.Value).Ticks);
        }

        /// <summary>
        /// The meetings of the signed-in user's department.
        /// </summary>
        public Task<AsyncResult<IEnumerable<MeetingMeta>>> GetDepartmentMeetings(DateTime? startTime = null, DateTime? endTime = null, int pageNo = 1, int pageSize = 20, string organizerId = null, string selfBookingParticipation = null)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<MeetingMeta>>>();
            // Here the user sits in the path, so no userId query is sent, and the paging comes
            // first.
            StringBuilder sb = new StringBuilder(apiUrl).Append("/users/").Append(Uri.EscapeDataString(UserID))
                .Append("/department/meetings?pageNumber=").Append(pageNo).Append("&pageSize=").Append(pageSize);
            AppendTime(sb, "start", startTime);
            AppendTime(sb, "end", endTime);
            if (!string.IsNullOrEmpty(organizerId))
                sb.Append("&organizerId=").Append(organizerId);
            if (!string.IsNullOrEmpty(selfBookingParticipation))
                sb.Append("&selfBookingParticipation=").Append(selfBookingParticipation);
            string url = sb.ToString();
            DownloadDataAsync(OnCompleted<IEnumerable<MeetingMeta>>((s) => task.TrySetResult(s), url,
                body => MeetingMeta.FromJSONToList(body)?.Where(meeting => meeting != null), UserID), url, true);
            return task.Task;
        }

        public Task<AsyncResult<MeetingMeta>> GetMeetingDetails(string meetingID, bool includeEmailEmptyGuest = false, bool? delegateOrganizer = false)
        {
            // delegateOrganizer defaults to false, so "&delegateOrganizer=False" is sent unless
            // null is passed.
            var task = new TaskCompletionSource<AsyncResult<MeetingMeta>>();
            GetMeetingDetails((s) => task.TrySetResult(s), meetingID, includeEmailEmptyGuest, delegateOrganizer);
            return task.Task;
        }

        public Task<MeetingMeta> GetMeetingDetailsAsync(string meetingID, bool includeEmailEmptyGuest = false)
        {
            var task = new TaskCompletionSource<MeetingMeta>();
            // This form always sends "&delegateOrganizer=False".
            GetMeetingDetails((s) => TrySetTaskResult(task, s), meetingID, includeEmailEmptyGuest, false);
            return task.Task;
        }

        /// <summary>
        /// The guest flag is added only when true, delegateOrganizer only when not null.
        /// </summary>
        private void GetMeetingDetails(Action<AsyncResult<MeetingMeta>> callback, string meetingID, bool includeEmailEmptyGuest, bool? delegateOrganizer)
        {
            StringBuilder sb = new StringBuilder(string.Format("{0}/meetings/{1}?userId={2}", apiUrl, meetingID, UserID));
            // When present, the flag always reads "&IncludeEmailEmptyGuest=True".
            if (includeEmailEmptyGuest)
                sb.Append("&IncludeEmailEmptyGuest=" + includeEmailEmptyGuest.ToString());
            if (delegateOrganizer != null)
                sb.Append("&delegateOrganizer=" + delegateOrganizer.Value.ToString());
            string url = sb.ToString();
            DownloadDataAsync(OnCompleted(callback, url, MeetingMeta.FromJSON, meetingID), url, true);
        }

        public Task<AsyncResult<MeetingMeta>> CreateMeeting(MeetingMeta meetingMeta, bool? delegateOrganizer = false)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingMeta>>();
            string url = string.Format("{0}/meetings", apiUrl);
            // With the default, the URL ends in "?delegateOrganizer=False"; null leaves the query
            // out.
            if (delegateOrganizer != null)
                url += "?delegateOrganizer=" + delegateOrganizer.Value.ToString();
            CreateMeeting((s) => { tcs.TrySetResult(s); }, url, meetingMeta.ToJSON());
            return tcs.Task;
        }

        /// <summary>
        /// Builds the body from the parts the caller supplies, as the meeting room overload does:
        /// the first non-null part creates the details, each later one fills its own field.
        /// </summary>
        public Task<AsyncResult<MeetingMeta>> CreateMeeting(MeetingOrganizerMeta meetingOrganizerMeta = null, MeetingPeriodMeta meetingPeriodMeta = null, MeetingConferenceTypeMeta meetingConferenceType = null, List<MeetingParticipantsMeta> meetingParticipantsMeta = null)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingMeta>>();
            // A new meeting has no list display part, so null goes in its place.
            MeetingDetailsMeta meetingDetailsMeta = ToMeetingDetails(meetingPeriodMeta, meetingConferenceType, null, meetingParticipantsMeta);
            if (meetingOrganizerMeta != null)
            {
                // An organizer alone still creates the details.
                meetingDetailsMeta = meetingDetailsMeta ?? new MeetingDetailsMeta();
                meetingDetailsMeta.OrganizerID = meetingOrganizerMeta.OrganizerID;
            }
            CreateMeeting((s) => { tcs.TrySetResult(s); }, string.Format("{0}/meetings", apiUrl), meetingDetailsMeta.ToJSON());
            return tcs.Task;
        }

        /// <summary>
        /// Maps as a patch does, except that a 404 (like a 406) describes files the new meeting
        /// refers to.
        /// </summary>
        private void CreateMeeting(Action<AsyncResult<MeetingMeta>> callback, string url, string requestBody)
        {
            // A 404 is mapped as a 406, so its body is read as the list of files that cannot be
            // used.
            UploadStringAsync(OnCompleted(callback, url, MeetingMeta.FromJSON, null,
                (statusCode, webEx) => MapMeetingError(statusCode == HttpStatusCode.NotFound ? HttpStatusCode.NotAcceptable : statusCode, webEx)),
                url, POST_METHOD, requestBody, true);
        }

        /// <summary>
        /// The details one side of a patch (or a new meeting) is made of: null when every part is
        /// null, the parts copied in the order period, conference type, list display, participants.
        /// </summary>
        private static MeetingDetailsMeta ToMeetingDetails(MeetingPeriodMeta period, MeetingConferenceTypeMeta conferenceType,
            MeetingParticipantsListDisplayMeta participantsListDisplay, List<MeetingParticipantsMeta> participants)
        {
            // Null means that side names nothing, so a side with no parts is sent as null.
            MeetingDetailsMeta details = null;
            if (period != null)
            {
                details = new MeetingDetailsMeta();
                details.StartTime = period.StartTime;
                details.EndTime = period.EndTime;
            }
            if (conferenceType != null)
            {
                details = details ?? new MeetingDetailsMeta();
                details.Type = conferenceType.Type;
            }
            if (participantsListDisplay != null)
            {
                details = details ?? new MeetingDetailsMeta();
                details.ParticipantsListDisplay = participantsListDisplay.ParticipantsListDisplay;
            }
            if (participants != null)
            {
                details = details ?? new MeetingDetailsMeta();
                // The list is copied, so later adds or removes on the caller's list don't reach
                // the details; the elements themselves are shared.
                details.Participants = new List<MeetingParticipantsMeta>(participants);
            }
            return details;
        }

        public Task<AsyncResult<MeetingMeta>> PatchMeeting(MeetingMeta original, MeetingMeta changed)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingMeta>>();
            // No userId and no delegateOrganizer are passed, so the URL carries no query.
            PatchMeeting((s) => { tcs.TrySetResult(s); }, original, changed, null, null);
            return tcs.Task;
        }

        public Task<MeetingMeta> PatchMeetingAsync(MeetingMeta original, MeetingMeta changed, string userId = null, bool? delegateOrganizer = false)
        {
            var tcs = new TaskCompletionSource<MeetingMeta>();
            PatchMeeting((s) => { TrySetTaskResult(tcs, s); }, original, changed, userId, delegateOrganizer);
            return tcs.Task;
        }

        /// <summary>
        /// The meeting ID in the URL comes from the changed meeting; both whole meetings are sent.
        /// </summary>
        private void PatchMeeting(Action<AsyncResult<MeetingMeta>> callback, MeetingMeta original, MeetingMeta changed, string userId, bool? delegateOrganizer)
        {
            // The original's MeetingID is never read.
            StringBuilder sb = new StringBuilder(string.Format("{0}/meetings/{1}", apiUrl, changed.MeetingID));
            if (userId != null)
                sb.Append("?userId=").Append(userId);
            // "?" starts the query when there is no userId. With userId null and the default
            // false, the URL ends in "?delegateOrganizer=False".
            if (delegateOrganizer != null)
                sb.Append(userId != null ? "&" : "?").Append("delegateOrganizer=").Append(delegateOrganizer.Value.ToString());
            var patch = new MeetingPatchMeta { Before = original, After = changed };
            PatchMeeting(callback, sb.ToString(), changed.MeetingID, patch.ToJSON());
        }

        public Task<MeetingMeta> PatchMeetingAsync(string meetingId, MeetingPeriodMeta origMeetingPeriod = null, MeetingPeriodMeta changeMeetingPeriod = null, MeetingConferenceTypeMeta origMeetingConferenceType = null, MeetingConferenceTypeMeta changeMeetingConferenceType = null, MeetingParticipantsListDisplayMeta origMeetingParticipantsListDisplay = null, MeetingParticipantsListDisplayMeta changeMeetingParticipantsListDisplay = null, List<MeetingParticipantsMeta> origMeetingParticipants = null, List<MeetingParticipantsMeta> changeMeetingParticipants = null)
        {
            var tcs = new TaskCompletionSource<MeetingMeta>();
            // A side whose parts are all null is sent as null.
            var patch = new MeetingPatchDetailsMeta
            {
                Before = ToMeetingDetails(origMeetingPeriod, origMeetingConferenceType, origMeetingParticipantsListDisplay, origMeetingParticipants),
                After = ToMeetingDetails(changeMeetingPeriod, changeMeetingConferenceType, changeMeetingParticipantsListDisplay, changeMeetingParticipants)
            };
            // This form sends no userId or delegateOrganizer.
            PatchMeeting((s) => { TrySetTaskResult(tcs, s); }, string.Format("{0}/meetings/{1}", apiUrl, meetingId), meetingId, patch.ToJSON());
            return tcs.Task;
        }

        /// <summary>
        /// 409 (common): the before side no longer matches the meeting on the server.
        /// </summary>
        private void PatchMeeting(Action<AsyncResult<MeetingMeta>> callback, string url, string meetingId, string requestBody)
        {
            // Unlike a create, a 404 here is not remapped.
            UploadStringAsync(OnCompleted(callback, url, MeetingMeta.FromJSON, meetingId, MapMeetingError), url, PATCH_METHOD, requestBody, true);
        }

        /// <summary>
        /// The statuses a meeting create or patch answers with beyond the common ones: 400 with
        /// its cause, 413, 411 (unknown tag), 406 (files that cannot be used, described in the
        /// body), 412 (participants booked elsewhere at that time, listed in the body).
        /// </summary>
        private static Exception MapMeetingError(HttpStatusCode statusCode, WebException webEx)
        {
            switch (statusCode)
            {
                case HttpStatusCode.RequestEntityTooLarge:
                    // 413 is mapped to TooManyRequestException.
                    return new TooManyRequestException(webEx);
                case HttpStatusCode.LengthRequired:
                    return new TagNotExistException(webEx);
                case HttpStatusCode.NotAcceptable:
                    return new FileAccessException(webEx, AccessFilesFailedResponseMeta.FromJSON(Encoding.UTF8.GetString(GetBody(webEx.Response))));
                case HttpStatusCode.PreconditionFailed:
                    // A missing body is read as empty bytes before the list is parsed.
                    return new DoubleBookingException(webEx, DoubleBookingFailedResponseMeta.FromJSONToList(Encoding.UTF8.GetString(GetBody(webEx.Response) ?? new byte[0])));
            }
            // Any other status, 400 included, goes to BadRequestWithCause.
            return BadRequestWithCause(statusCode, webEx);
        }

        public Task<bool> DeleteMeetingAsync(string meetingID, bool sendNotification)
        {
            var task = new TaskCompletionSource<bool>();
            // The URL carries no query here, not even userId.
            DeleteMeeting((s) => TrySetTaskResult(task, s), string.Format("{0}/meetings/{1}", apiUrl, meetingID), meetingID, sendNotification);
            return task.Task;
        }

        public Task<bool> DeleteMeetingAsync(string meetingID, bool sendNotification, string userId, bool? delegateOrganizer = false)
        {
            var task = new TaskCompletionSource<bool>();
            // A null userId formats as empty, giving "?userId=&delegateOrganizer=False" with the
            // default.
            string url = string.Format("{0}/meetings/{1}?userId={2}", apiUrl, meetingID, userId);
            if (delegateOrganizer != null)
                url += "&delegateOrganizer=" + delegateOrganizer.Value.ToString();
            DeleteMeeting((s) => TrySetTaskResult(task, s), url, meetingID, sendNotification);
            return task.Task;
        }

        /// <summary>
        /// The DELETE carries whether the participants are notified.
        /// </summary>
        private void DeleteMeeting(Action<AsyncResult<bool>> callback, string url, string meetingID, bool sendNotification)
        {
            // Whether the participants are notified travels in the DELETE body, not in the query.
            UploadStringAsync(OnCompleted(callback, url, body => true, meetingID), url, DELETE_METHOD, new DeleteMeetingMeta(sendNotification).ToJSON(), true);
        }

        public Task<bool> DetachFileFromMeetingAsync(string meetingID, string fileId)
        {
            var task = new TaskCompletionSource<bool>();
            RemoveFile((s) => TrySetTaskResult(task, s), meetingID, fileId);
            return task.Task;
        }

        /// <summary>
        /// Detaches the file from the meeting; the file stays in the library.
        /// </summary>
        public void RemoveFile(Action<AsyncResult<bool>> callback, string meetingID, string fileID)
        {
            string url = string.Format("{0}/meetings/{1}/files/{2}", apiUrl, meetingID, fileID);
            // A DELETE with no body; fileID is what the result refers to.
            UploadDataAsync(OnCompleted(callback, url, body => true, fileID), url, DELETE_METHOD);
        }

        public Task<AsyncResult<JoinedParticipantsMeta>> GetMeetingJoinStatus(string meetingID)
        {
            var task = new TaskCompletionSource<AsyncResult<JoinedParticipantsMeta>>();
            string url = string.Format("{0}/meetings/{1}/joinstatus?userId={2}", apiUrl, meetingID, UserID);
            DownloadDataAsync(OnCompleted<JoinedParticipantsMeta>((s) => task.TrySetResult(s), url, JoinedParticipantsMeta.FromJSON, meetingID), url, true);
            return task.Task;
        }

        /// <summary>
        /// Attaches a library file to the meeting with a PUT of its category and sharing flags;
        /// completes with the file ID the server returns.
        /// </summary>
        public Task<string> AttachFileToMeeting(string meetingId, string fileId, string categoryMeta, string sourceMeeting = null, string sourceMeetingRoom = null, bool isConfidential = false, bool shareEnabled = true)
        {
            var task = new TaskCompletionSource<string>();
            string url = string.Format("{0}/meetings/{1}/files/{2}", apiUrl, meetingId, fileId);
            // IsPersonal is always false for a file attached this way.
            var meta = new AttachFileMeta() { Category = categoryMeta, IsConfidential = isConfidential, ShareEnabled = shareEnabled, IsPersonal = false, SourceMeeting = sourceMeeting, SourceMeetingRoom = sourceMeetingRoom };
            // Only 406 gets its own exception, and its body is read as a single-file
            // AccessFileFailedResponseMeta, not the list that meeting create and patch use.
            UploadStringAsync(OnCompleted<string>((s) => TrySetTaskResult(task, s), url, body => FileMeta.FromJSON(body).FileID, fileId, (statusCode, webEx) =>
                statusCode == HttpStatusCode.NotAcceptable ? new FileAccessException(webEx, AccessFileFailedResponseMeta.FromJSON(Encoding.UTF8.GetString(GetBody(webEx.Response)))) : null),
                url, PUT_METHOD, meta.ToJSON(), true);
            return task.Task;
        }

        #endregion

        #region MeetingKey

        /// <summary>
        /// Joins the signed-in user to the meeting the key and PIN open; completes with its ID.
        /// </summary>
        public Task<AsyncResult<Guid>> AddParticipantsToMeetingByKey(string meetingKey, string pin)
        {
            var task = new TaskCompletionSource<AsyncResult<Guid>>();
            string url = string.Format("{0}/meetingKey/participants?userId={1}", apiUrl, UserID);
            // Guid.Parse throws on a MeetingId that is null or not a GUID.
            UploadStringAsync(OnCompleted<Guid>((s) => task.TrySetResult(s), url, body => Guid.Parse(MeetingKeyParticipantResponseMeta.FromJSON(body).MeetingId), null,
                (statusCode, webEx) => statusCode == HttpStatusCode.RequestEntityTooLarge ? new TooManyRequestException(webEx) : null),
                url, POST_METHOD, new MeetingKeyParticipantMeta(meetingKey, pin).ToJSON(), true);
            return task.Task;
        }

        /// <summary>
        /// A guest joins with the meeting key; no one is signed in, so no authorization is sent.
        /// </summary>
        public Task<AsyncResult<MeetingKeyGuestResponseMeta>> AddGuestsToMeetingByKey(MeetingKeyGuestMeta guest)
        {
            var task = new TaskCompletionSource<AsyncResult<MeetingKeyGuestResponseMeta>>();
            string url = string.Format("{0}/meetingKey/guests", apiUrl);
            // needAuthorization: false sends the request with no authorization; 413 is mapped as
            // in the member join.
            UploadStringAsync(OnCompleted<MeetingKeyGuestResponseMeta>((s) => task.TrySetResult(s), url, MeetingKeyGuestResponseMeta.FromJSON, null,
                (statusCode, webEx) => statusCode == HttpStatusCode.RequestEntityTooLarge ? new TooManyRequestException(webEx) : null),
                url, POST_METHOD, guest.ToJSON(), true, needAuthorization: false);
            return task.Task;
        }

        public Task<AsyncResult<MeetingKeyResponseMeta>> GetMeetingKeyDetails(string metingId)
        {
            var task = new TaskCompletionSource<AsyncResult<MeetingKeyResponseMeta>>();
            string url = string.Format("{0}/meetings/{1}/meetingKey", apiUrl, metingId);
            DownloadDataAsync(OnCompleted<MeetingKeyResponseMeta>((s) => task.TrySetResult(s), url, MeetingKeyResponseMeta.FromJSON, metingId), url, true);
            return task.Task;
        }

        public Task<AsyncResult<MeetingKeyResponseMeta>> PatchMeetingKey(MeetingKeyMeta originalMeetingMeta, MeetingKeyMeta changedMeetingMeta, string meetingId)
        {
            var task = new TaskCompletionSource<AsyncResult<MeetingKeyResponseMeta>>();
            string url = string.Format("{0}/meetings/{1}/meetingKey", apiUrl, meetingId);
            // The meeting ID in the URL comes from the argument, not from either key meta.
            var patchKeyMeta = new MeetingKeyPatchMeta { Before = originalMeetingMeta, After = changedMeetingMeta };
            UploadStringAsync(OnCompleted<MeetingKeyResponseMeta>((s) => task.TrySetResult(s), url, MeetingKeyResponseMeta.FromJSON, meetingId), url, PATCH_METHOD, patchKeyMeta.ToJSON(), true);
            return task.Task;
        }

        #endregion
    }
}
