/*
 * Sends self-booking participant updates, invitation-mail requests and survey-group create, patch,
 * read, list and delete requests to the REST API, and turns each outcome into an AsyncResult. Each
 * public method creates a TaskCompletionSource, calls a private callback-style overload, and
 * completes the task with whatever AsyncResult that callback receives, so failures arrive as a
 * result holding an exception rather than as a faulted task. The private overloads build the URL
 * from apiUrl, serialize any body to JSON, and hand a completion lambda to UploadStringAsync or
 * DownloadDataAsync. Each lambda either decodes the UTF-8 reply and parses it, or maps a
 * WebException protocol error by HTTP status to a specific exception type; every other failure
 * becomes a ServerErrorException carrying the request URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Utilities;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        /// <summary>
        /// Sends a PATCH carrying both the original and the changed remarks of a self-booked
        /// participant, and passes the remarks parsed from the server's reply to callback.
        /// delegateOrganizer defaults to false rather than null, so the delegateOrganizer query
        /// parameter is appended unless a caller explicitly passes null.
        /// </summary>
        private void PatchSelfBookingMeetingParticipantRemarks(System.Action<AsyncResult<SelfBookingParticipantRemarksMeta>> callback, SelfBookingParticipantRemarksMeta originalSelfBookingParticipantMeta, SelfBookingParticipantRemarksMeta changedSelfBookingParticipantMeta, string meetingId, string selfbookedUserId = null, string userId = null, bool? delegateOrganizer = false)
        {
            // The meeting id is escaped with Uri.EscapeDataString so characters such as '/' or '?'
            // stay inside one path segment; a null meetingId makes it throw ArgumentNullException
            // synchronously, before any request is sent. The URL ends in "?" so query parameters
            // can follow directly.
            StringBuilder url = new StringBuilder(apiUrl).Append("/meetings/")
                .Append(Uri.EscapeDataString(meetingId)).Append("/selfbooking/Participants/Remarks/?");
            // The trailing "&" lets the next parameter follow without checking what came before.
            // Example: meetingId "m1", selfbookedUserId "u7", userId null, delegateOrganizer false
            // yields
            // ".../meetings/m1/selfbooking/Participants/Remarks/?selfbookedUserId=u7&delegateOrganizer=False".
            if (!string.IsNullOrEmpty(selfbookedUserId))
            {
                url.Append("selfbookedUserId=").Append(Uri.EscapeDataString(selfbookedUserId)).Append("&");
            }

            if (!string.IsNullOrEmpty(userId))
            {
                // userid is not followed by "&" itself, so the delegateOrganizer branch inside
                // this block adds its own leading "&".
                url.Append("userid=").Append(Uri.EscapeDataString(userId));
                if (delegateOrganizer != null)
                {
                    // StringBuilder.Append(bool) writes "True" or "False", so the server receives
                    // the capitalised .NET spelling of the flag.
                    url.Append("&delegateOrganizer=").Append(delegateOrganizer.Value);
                }
            }
            else if (delegateOrganizer != null)
            {
                // Reached only when userId is empty; no "&" is added here because the text already
                // ends in "?" or in the "&" left after selfbookedUserId.
                url.Append("delegateOrganizer=").Append(delegateOrganizer.Value);
            }

            // apiRequest is captured by the completion lambda so that every ServerErrorException
            // reports the exact URL that was requested.
            var apiRequest = url.ToString();
            // The body carries both states as Before and After instead of only the changed
            // remarks, so the server receives the original values alongside the new ones.
            var changedSelfBookingParticipantRemarksPatchMeta = new SelfBookingParticipantRemarksPatchMeta()
            {
                Before = originalSelfBookingParticipantMeta,
                After = changedSelfBookingParticipantMeta
            };
            String data = changedSelfBookingParticipantRemarksPatchMeta.ToJSON();

            // The lambda runs when UploadStringAsync completes; args.Error is null on success, in
            // which case args.Result holds the raw response bytes.
            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The reply is decoded as UTF-8 before parsing; a null from FromJSON
                        // counts as an unparseable reply, and the raw text is kept in the
                        // ParseException.
                        var responseString = Encoding.UTF8.GetString(args.Result);
                        var selfBookingParticipantRemarksMeta = SelfBookingParticipantRemarksMeta.FromJSON(responseString);
                        if (selfBookingParticipantRemarksMeta == null)
                        {
                            callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new ParseException(responseString)));
                            return;
                        }

                        callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(selfBookingParticipantRemarksMeta, false));
                    }
                    else
                    {
                        // Only a WebException with ProtocolError status carries an HTTP response
                        // with a status code; timeouts, connection failures and any other
                        // exception type skip the switch and fall through to the
                        // ServerErrorException below.
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                // The status code is read from the response attached to the
                                // protocol error; if this cast or read throws, the outer catch
                                // reports it as a ServerErrorException.
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;

                                // Each mapped status returns at once so the callback is invoked
                                // only once for it; any status not listed, such as 409 or 500,
                                // leaves the switch and is reported by the ServerErrorException
                                // after it.
                                switch (statusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        // A 401 becomes an InvalidSessionException that also
                                        // carries the current AuthorizationKey.
                                        callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }

                        // The general fallback wraps the original error together with the request
                        // URL.
                        callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new ServerErrorException(apiRequest, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Anything thrown while decoding, parsing or inspecting the error is reported
                    // the same way as a transport failure, tagged with the request URL.
                    callback(new AsyncResult<SelfBookingParticipantRemarksMeta>(new ServerErrorException(apiRequest, ex)));
                }
            }, apiRequest, PATCH_METHOD, data, true);
        }
        /// <summary>
        /// Bridges the callback-based overload to a Task. The task is only ever completed through
        /// TrySetResult, so it never faults; callers must look inside the AsyncResult for an
        /// exception. Argument errors thrown while the URL is built, such as a null meetingId,
        /// propagate from this call itself.
        /// </summary>
        public Task<AsyncResult<bool>> CancelSelfBookingMeetingParticipant(string meetingId, string selfbookedUserId = null, string userId = null, bool? delegateOrganizer = false)
        {
            TaskCompletionSource<AsyncResult<bool>> taskResult = new TaskCompletionSource<AsyncResult<bool>>();
            CancelSelfBookingMeetingParticipant(result =>
            {
                // TrySetResult rather than SetResult means a second completion would be ignored
                // instead of throwing InvalidOperationException.
                taskResult.TrySetResult(result);
            }, meetingId, selfbookedUserId, userId, delegateOrganizer);
            return taskResult.Task;
        }
        /// <summary>
        /// Cancels a self-booked participant by sending a PUT to
        /// ".../selfbooking/Participants/cancel/?" with the same query parameters as the remarks
        /// patch. Success is reported as true, and the response body is never read.
        /// </summary>
        private void CancelSelfBookingMeetingParticipant(System.Action<AsyncResult<bool>> callback, string meetingId, string selfbookedUserId = null, string userId = null, bool? delegateOrganizer = false)
        {
            StringBuilder url = new StringBuilder(apiUrl).Append("/meetings/")
                .Append(Uri.EscapeDataString(meetingId)).Append("/selfbooking/Participants/cancel/?");
            // Same query construction as the remarks patch: selfbookedUserId first with a trailing
            // "&", then userid, then delegateOrganizer unless null is passed. Example: userId
            // "a1", delegateOrganizer true gives "?userid=a1&delegateOrganizer=True".
            if (!string.IsNullOrEmpty(selfbookedUserId))
            {
                url.Append("selfbookedUserId=").Append(Uri.EscapeDataString(selfbookedUserId)).Append("&");
            }

            if (!string.IsNullOrEmpty(userId))
            {
                url.Append("userid=").Append(Uri.EscapeDataString(userId));
                if (delegateOrganizer != null)
                {
                    url.Append("&delegateOrganizer=").Append(delegateOrganizer.Value);
                }
            }
            else if (delegateOrganizer != null)
            {
                url.Append("delegateOrganizer=").Append(delegateOrganizer.Value);
            }

            // apiRequest is captured for the error results, as in the remarks patch.
            var apiRequest = url.ToString();
            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // Any successful completion is reported as true, whatever the server
                        // returned.
                        callback.Invoke(new AsyncResult<bool>(true, false));
                    }
                    else
                    {
                        // Error handling mirrors the remarks patch: only protocol errors are
                        // inspected for a status code.
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;

                                // 400, 401, 403 and 404 each map to their own exception; any other
                                // status falls through to ServerErrorException.
                                switch (statusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<bool>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<bool>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }

                        // Non-protocol failures and unmapped statuses end here with the request
                        // URL attached.
                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(apiRequest, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised while handling the completion are reported as
                    // ServerErrorException with the URL.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(apiRequest, ex)));
                }
            }, apiRequest, PUT_METHOD, "", true);
        }
        /// <summary>
        /// Requests an invitation mail for a meeting by passing MEETING_URL_STRING as the first
        /// path segment after apiUrl in SendInvitationMail's URL.
        /// </summary>
        public Task<AsyncResult<bool>> SendMeetingInvitationMail(SendInvitationMailMeta sendInvitationMailMeta, string meetingId)
        {
            TaskCompletionSource<AsyncResult<bool>> taskResult = new TaskCompletionSource<AsyncResult<bool>>();
            SendInvitationMail(result =>
            {
                taskResult.TrySetResult(result);
            }, MEETING_URL_STRING, sendInvitationMailMeta, meetingId);
            return taskResult.Task;
        }
        /// <summary>
        /// Room variant: ROOM_URL_STRING selects the segment, and roomId fills the id slot that the
        /// private method calls meetingId.
        /// </summary>
        public Task<AsyncResult<bool>> SendRoomInvitationMail(SendInvitationMailMeta sendInvitationMailMeta, string roomId)
        {
            TaskCompletionSource<AsyncResult<bool>> taskResult = new TaskCompletionSource<AsyncResult<bool>>();
            SendInvitationMail(result =>
            {
                taskResult.TrySetResult(result);
            }, ROOM_URL_STRING, sendInvitationMailMeta, roomId);
            return taskResult.Task;
        }
        /// <summary>
        /// Posts the serialized SendInvitationMailMeta to
        /// "{apiUrl}/{mailTarget}/{id}/requestinvitationmail" and reports true on success without
        /// reading the reply.
        /// </summary>
        private void SendInvitationMail(System.Action<AsyncResult<bool>> callback, string mailTarget, SendInvitationMailMeta sendInvitationMailMeta, string meetingId)
        {
            // Unlike the self-booking URLs, the id is inserted by string.Format without escaping,
            // so it must already be a valid path segment; string.Format renders a null id as an
            // empty segment.
            string url = string.Format("{0}/{1}/{2}/requestinvitationmail", apiUrl, mailTarget, meetingId);
            String data = sendInvitationMailMeta.ToJSON();

            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // As with cancel, success carries only true; nothing is parsed.
                        callback(new AsyncResult<bool>(true, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;

                                // Only 400, 401 and 403 are mapped here; a 404 falls through and
                                // is reported as ServerErrorException, unlike in the cancel, patch
                                // and read calls.
                                switch (statusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<bool>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(ex)));
                                        return;
                                }
                            }
                        }
                        // The fallback uses url, the formatted request address, as the other
                        // methods do.
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Failures while handling the completion are reported with the same URL.
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, data, true);
        }
        /// <summary>
        /// Creates a survey group under a meeting and resolves with the group parsed from the
        /// server's reply rather than the object passed in.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> CreateSurveyGroup(SurveyGroupMeta surveyGroupMeta, string meetingId)
        {
            TaskCompletionSource<AsyncResult<SurveyGroupMeta>> taskResult = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            CreateSurveyGroup(result =>
            {
                taskResult.TrySetResult(result);
            }, MEETING_URL_STRING, surveyGroupMeta, meetingId);
            return taskResult.Task;
        }
        /// <summary>
        /// Room variant of create; roomId is placed where the private method expects meetingId.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> CreateSurveyGroupForMeetingRoom(SurveyGroupMeta surveyGroupMeta, string roomId)
        {
            TaskCompletionSource<AsyncResult<SurveyGroupMeta>> taskResult = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            CreateSurveyGroup(result =>
            {
                taskResult.TrySetResult(result);
            }, ROOM_URL_STRING, surveyGroupMeta, roomId);
            return taskResult.Task;
        }
        /// <summary>
        /// Posts the serialized group to "{apiUrl}/{surveyTarget}/{id}/surveyGroup"; as with the
        /// invitation mail, the id is not escaped.
        /// </summary>
        private void CreateSurveyGroup(System.Action<AsyncResult<SurveyGroupMeta>> callback, string surveyTarget, SurveyGroupMeta surveyGroupMeta, string meetingId)
        {
            string url = string.Format("{0}/{1}/{2}/surveyGroup", apiUrl, surveyTarget, meetingId);
            String data = surveyGroupMeta.ToJSON();

            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The reply is decoded as UTF-8 and parsed; only a null parse result is
                        // treated as a ParseException.
                        var responseString = Encoding.UTF8.GetString(args.Result);
                        var responseSurveyGroupMeta = SurveyGroupMeta.FromJSON(responseString);
                        if (responseSurveyGroupMeta == null)
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ParseException(responseString)));
                            return;
                        }

                        // The caller receives the server's version of the group.
                        callback(new AsyncResult<SurveyGroupMeta>(responseSurveyGroupMeta, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;
                                // The same status mapping as elsewhere, written as separate if
                                // statements; 404 is not handled, so it reaches the
                                // ServerErrorException below.
                                if (statusCode == HttpStatusCode.BadRequest)
                                {
                                    callback(new AsyncResult<SurveyGroupMeta>(new BadRequestException(ex)));
                                    return;
                                }

                                if (statusCode == HttpStatusCode.Unauthorized)
                                {
                                    callback(new AsyncResult<SurveyGroupMeta>(new InvalidSessionException(AuthorizationKey, ex)));
                                    return;
                                }

                                if (statusCode == HttpStatusCode.Forbidden)
                                {
                                    callback(new AsyncResult<SurveyGroupMeta>(new AuthorizationException(ex)));
                                    return;
                                }
                            }
                        }

                        // Unmapped statuses and non-protocol errors end here with the URL
                        // attached.
                        callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from decoding or parsing are wrapped with the URL as well.
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, data, true);
        }
        /// <summary>
        /// Patches a survey group belonging to a meeting by calling the private overload with
        /// MEETING_URL_STRING.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> PatchSurveyGroupAsync(SurveyGroupMeta originalSurveyGroupMeta, SurveyGroupMeta changedSurveyGroupMeta, string meetingId, string surveyGroupId)
        {
            TaskCompletionSource<AsyncResult<SurveyGroupMeta>> taskResult = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            PatchSurveyGroupAsync(result =>
            {
                taskResult.TrySetResult(result);
            }, MEETING_URL_STRING, originalSurveyGroupMeta, changedSurveyGroupMeta, meetingId, surveyGroupId);
            return taskResult.Task;
        }
        /// <summary>
        /// Room variant of the patch; roomId fills the owner-id slot of the URL.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> PatchSurveyGroupAsyncForMeetingRoom(SurveyGroupMeta originalSurveyGroupMeta, SurveyGroupMeta changedSurveyGroupMeta, string roomId, string surveyGroupId)
        {
            TaskCompletionSource<AsyncResult<SurveyGroupMeta>> taskResult = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            PatchSurveyGroupAsync(result =>
            {
                taskResult.TrySetResult(result);
            }, ROOM_URL_STRING, originalSurveyGroupMeta, changedSurveyGroupMeta, roomId, surveyGroupId);
            return taskResult.Task;
        }
        /// <summary>
        /// Sends a PATCH to "{apiUrl}/{target}/{id}/surveyGroup/{surveyGroupId}" and resolves with
        /// the group returned by the server. Neither id is escaped.
        /// </summary>
        private void PatchSurveyGroupAsync(System.Action<AsyncResult<SurveyGroupMeta>> callback, string surveyGroupTarget, SurveyGroupMeta originalSurveyGroupMeta, SurveyGroupMeta changedSurveyGroupMeta, string meetingId, string surveyGroupId)
        {
            string url = string.Format("{0}/{1}/{2}/surveyGroup/{3}", apiUrl, surveyGroupTarget, meetingId, surveyGroupId);
            // Like the remarks patch, the body pairs the original and changed group as Before and
            // After.
            var surveyGroupPatchMeta = new SurveyGroupPatchMeta()
            {
                Before = originalSurveyGroupMeta,
                After = changedSurveyGroupMeta
            };
            String data = surveyGroupPatchMeta.ToJSON();

            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var responseString = Encoding.UTF8.GetString(args.Result);
                        // A null parse result becomes a ParseException that keeps the raw reply.
                        var surveyGroupMeta = SurveyGroupMeta.FromJSON(responseString);
                        if (surveyGroupMeta == null)
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ParseException(responseString)));
                            return;
                        }

                        callback(new AsyncResult<SurveyGroupMeta>(surveyGroupMeta, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;

                                // Unlike create, this switch also maps 404 to NotFoundException.
                                switch (statusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<SurveyGroupMeta>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<SurveyGroupMeta>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SurveyGroupMeta>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<SurveyGroupMeta>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }

                        // Other statuses and non-protocol failures become ServerErrorException
                        // with the URL.
                        callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised while handling the completion are reported the same way.
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, ex)));
                }
            }, url, PATCH_METHOD, data, true);
        }
        /// <summary>
        /// Reads one survey group by id; edit is added as a query value only when it is not null or
        /// empty.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> GetSurveyGroup(string surveyGroupId, string edit = null)
        {
            TaskCompletionSource<AsyncResult<SurveyGroupMeta>> taskResult = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            GetSurveyGroup(result =>
            {
                taskResult.TrySetResult(result);
            }, surveyGroupId, edit);
            return taskResult.Task;
        }
        private void GetSurveyGroup(System.Action<AsyncResult<SurveyGroupMeta>> callback, string surveyGroupId, string edit)
        {
            StringBuilder resturl = new StringBuilder();
            // This URL has no meeting or room segment, and surveyGroupId is not escaped. Example:
            // surveyGroupId "g5", edit "true" gives "{apiUrl}/surveyGroup/g5?edit=true"; with edit
            // null it is just "{apiUrl}/surveyGroup/g5".
            resturl.AppendFormat("{0}/surveyGroup/{1}", apiUrl, surveyGroupId);
            if (!string.IsNullOrEmpty(edit))
            {
                resturl.AppendFormat("?edit={0}", edit);
            }

            string url = resturl.ToString();
            // The read goes through DownloadDataAsync instead of UploadStringAsync, so no HTTP
            // method or body is passed.
            DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var responseString = Encoding.UTF8.GetString(args.Result);
                        // As in the other handlers, a null parse result means the reply could not
                        // be read as a SurveyGroupMeta.
                        var surveyGroupMeta = SurveyGroupMeta.FromJSON(responseString);
                        if (surveyGroupMeta == null)
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ParseException(responseString)));
                            return;
                        }

                        callback(new AsyncResult<SurveyGroupMeta>(surveyGroupMeta, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;

                                // 400, 401, 403 and 404 are mapped; everything else falls to
                                // ServerErrorException.
                                switch (statusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<SurveyGroupMeta>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<SurveyGroupMeta>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SurveyGroupMeta>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<SurveyGroupMeta>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }

                        callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Decoding or parsing exceptions are wrapped with the URL.
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, ex)));
                }
            }, url, true, 0);
        }
        /// <summary>
        /// Lists survey groups, optionally filtered by meeting, room and state; with no filters the
        /// request is just "{apiUrl}/surveyGroupList".
        /// </summary>
        public Task<AsyncResult<IEnumerable<SurveyGroupMeta>>> GetSurveyGroups(string meetingId = null, string roomId = null, string state = null)
        {
            TaskCompletionSource<AsyncResult<IEnumerable<SurveyGroupMeta>>> taskResult = new TaskCompletionSource<AsyncResult<IEnumerable<SurveyGroupMeta>>>();
            GetSurveyGroups(result =>
            {
                taskResult.TrySetResult(result);
            }, meetingId, roomId, state);
            return taskResult.Task;
        }
        private void GetSurveyGroups(System.Action<AsyncResult<IEnumerable<SurveyGroupMeta>>> callback, string meetingId = null, string roomId = null, string state = null)
        {
            StringBuilder resturl = new StringBuilder();
            resturl.AppendFormat("{0}/surveyGroupList", apiUrl);
            // The first filter present opens the query with "?", and later ones use "&". Example:
            // meetingId null, roomId "r2", state "open" gives
            // "{apiUrl}/surveyGroupList?roomId=r2&state=open". The values are not escaped.
            if (!string.IsNullOrEmpty(meetingId))
            {
                resturl.AppendFormat("?meetingId={0}", meetingId);
            }
            if (!string.IsNullOrEmpty(roomId))
            {
                // roomId needs "&" only if meetingId already opened the query.
                if (!string.IsNullOrEmpty(meetingId))
                {
                    resturl.AppendFormat("&roomId={0}", roomId);
                }
                else
                {
                    resturl.AppendFormat("?roomId={0}", roomId);
                }
            }
            if (!string.IsNullOrEmpty(state))
            {
                // state follows with "&" if either earlier filter was written; otherwise it opens
                // the query itself.
                if (!string.IsNullOrEmpty(meetingId) || !string.IsNullOrEmpty(roomId))
                {
                    resturl.AppendFormat("&state={0}", state);
                }
                else
                {
                    resturl.AppendFormat("?state={0}", state);
                }
            }

            string url = resturl.ToString();
            DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var responseString = Encoding.UTF8.GetString(args.Result);
                        // FromJSONToList parses the whole reply as a list; only a null result
                        // counts as a parse failure.
                        var surveyGroupMetaList = SurveyGroupMeta.FromJSONToList(responseString);
                        if (surveyGroupMetaList == null)
                        {
                            callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new ParseException(responseString)));
                            return;
                        }

                        // The list is handed to the caller as IEnumerable<SurveyGroupMeta>.
                        callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(surveyGroupMetaList, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                var statusCode = ((HttpWebResponse)ex.Response).StatusCode;

                                // Same status mapping as GetSurveyGroup, including 404.
                                switch (statusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }

                        callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions while handling the completion become ServerErrorException with
                    // the URL.
                    callback(new AsyncResult<IEnumerable<SurveyGroupMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, true, 0);
        }
        /// <summary>
        /// Deletes a survey group by id through the callback-based DeleteSurveyGroup, bridging its
        /// result to a Task in the same way as the other public methods.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteSurveyGroupAsync(string surveyGroupId)
        {
            TaskCompletionSource<AsyncResult<bool>> taskResult = new TaskCompletionSource<AsyncResult<bool>>();
            DeleteSurveyGroup(result =>
            {
                taskResult.TrySetResult(result);
            }, surveyGroupId);
            return taskResult.Task;
        }
    }
}
