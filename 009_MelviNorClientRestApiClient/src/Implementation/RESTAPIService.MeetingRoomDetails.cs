/*
 * Wraps the meeting-room REST endpoints. These cover patching and reading a room's key, setting a
 * room's state, deleting a room, reading one room, listing a page of rooms, counting rooms and
 * reserving a meeting in a room. Private workers build each URL from apiUrl, path segments and
 * query parameters, then pass a completion lambda to UploadStringAsync, UploadDataAsync or
 * DownloadDataAsync. On success the lambda decodes the UTF-8 body through the matching Meta type's
 * FromJSON; on failure it maps HTTP status codes from a protocol-error WebException to typed
 * exceptions, and both outcomes reach the caller's callback as an AsyncResult. Public wrappers
 * bridge the callback to a Task through TaskCompletionSource, either returning the AsyncResult
 * itself or handing it to TrySetTaskResult. The shared inputs are instance members such as apiUrl,
 * UserID and AuthorizationKey.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.NetworkFramework;

using System.Net;
using System.Runtime;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        /// <summary>
        /// Sends a PATCH whose body holds both the previous and the new key, so the server receives
        /// the pair in one request. Status 400 maps to BadRequestException, 401 to
        /// InvalidSessionException carrying the current AuthorizationKey, and 403 to
        /// AuthorizationException. Everything else becomes ServerErrorException tagged with the
        /// URL.
        /// </summary>
        private void PatchMeetingRoomKey(Action<AsyncResult<MeetingKeyResponseMeta>> callback, MeetingKeyMeta originalMeetingRoomKeyMeta, MeetingKeyMeta changedMeetingRoomKeyMeta, string roomId)
        {
            // roomId is inserted without escaping, so roomId "r1" targets
            // "{apiUrl}/meetingrooms/r1/meetingKey".
            String url = String.Format("{0}/meetingrooms/{1}/meetingKey", this.apiUrl, roomId);

            MeetingKeyPatchMeta patchKeyMeta = new MeetingKeyPatchMeta
            {
                Before = originalMeetingRoomKeyMeta,
                After = changedMeetingRoomKeyMeta
            };

            // The body is the JSON form of the Before/After pair built just above.
            String body = patchKeyMeta.ToJSON();

            UploadStringAsync((args) =>
            {
                try
                {
                    // A null Error marks success; the bytes are decoded as UTF-8 and the FromJSON
                    // result is passed on without a null check, so whatever FromJSON returns
                    // reaches the caller as a success.
                    if (args.Error == null)
                    {
                        Byte[] data;
                        data = args.Result;
                        String response = Encoding.UTF8.GetString(data);
                        MeetingKeyResponseMeta originalAddedKeyMeta = MeetingKeyResponseMeta.FromJSON(response);

                        callback(new AsyncResult<MeetingKeyResponseMeta>(originalAddedKeyMeta));
                        return;
                    }

                    // Only a WebException whose Status is ProtocolError carries an HTTP response
                    // code worth mapping; other statuses such as timeouts or connection failures
                    // skip the switch.
                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;

                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // A null Response makes the StatusCode read throw, and a response that
                            // is not an HttpWebResponse makes the cast throw; either exception
                            // lands in the catch below and is reported as ServerErrorException.
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<MeetingKeyResponseMeta>(new BadRequestException(webEx)));
                                    return;

                                case System.Net.HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<MeetingKeyResponseMeta>(new InvalidSessionException(AuthorizationKey, webEx)));
                                    return;

                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingKeyResponseMeta>(new AuthorizationException(webEx)));
                                    return;
                            }
                        }
                    }

                    // Status codes not listed in the switch, non-protocol WebExceptions and
                    // non-web errors all end here, wrapped together with the URL so the failing
                    // request can be identified.
                    callback(new AsyncResult<MeetingKeyResponseMeta>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    // Catches anything thrown inside the handler, including decoding, parsing, the
                    // casts above and the callback itself; in that last case the callback is
                    // invoked a second time, now with ServerErrorException.
                    callback(new AsyncResult<MeetingKeyResponseMeta>(new ServerErrorException(url, ex)));
                }
            }, url, PATCH_METHOD, body, true);
        }

        /// <summary>
        /// Returns the AsyncResult itself, so an error arrives as a completed task holding an
        /// exception object rather than as a faulted task; TrySetResult lets only the first
        /// completion take effect.
        /// </summary>
        public Task<AsyncResult<string>> UpdateMeetingRoomState(string roomID, string userId = null)
        {
            TaskCompletionSource<AsyncResult<string>> task = new TaskCompletionSource<AsyncResult<string>>();

            this.UpdateMeetingRoomState((s) => task.TrySetResult(s), roomID, userId);

            return task.Task;
        }

        /// <summary>
        /// Issues the same request, but each AsyncResult goes through TrySetTaskResult, which
        /// decides how the Task&lt;string&gt; completes from it.
        /// </summary>
        public Task<string> UpdateMeetingRoomStateAsync(string roomID, string userId = null)
        {
            TaskCompletionSource<string> task = new TaskCompletionSource<string>();

            this.UpdateMeetingRoomState((s) => TrySetTaskResult(task, s), roomID, userId);

            return task.Task;
        }

        /// <summary>
        /// Sends a PUT with no body to the room's state path; on success the caller receives only
        /// the RoomState string taken from MeetingRoomStateMeta.
        /// </summary>
        private void UpdateMeetingRoomState(Action<AsyncResult<string>> callback, string roomId, string userId)
        {
            // userId is not escaped, and a null userId formats as an empty value, giving
            // "{apiUrl}/meetingrooms/r1/state?userId=" for room "r1".
            string url = String.Format("{0}/meetingrooms/{1}/state?userId={2}", this.apiUrl, roomId, userId);

            UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        String response = Encoding.UTF8.GetString(args.Result);
                        // If FromJSON returns null, reading RoomState throws, and the catch
                        // reports ServerErrorException instead of a state.
                        MeetingRoomStateMeta roomState = MeetingRoomStateMeta.FromJSON(response);

                        callback(new AsyncResult<String>(roomState.RoomState));
                        return;
                    }

                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;

                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<String>(new InvalidSessionException(AuthorizationKey, webEx)));
                                    return;

                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<String>(new AuthorizationException(webEx)));
                                    return;

                                // A 404 is reported against userId, not roomId, so this
                                // InvalidIDException names the user id that was sent, which is
                                // null when it was omitted.
                                case System.Net.HttpStatusCode.NotFound:
                                    callback(new AsyncResult<String>(new InvalidIDException(userId, webEx)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<String>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<String>(new ServerErrorException(url, ex)));
                }

            }, url, PUT_METHOD);
        }
        /// <summary>
        /// The Task&lt;bool&gt; is completed through TrySetTaskResult; the worker only ever
        /// produces true or an exception, never false.
        /// </summary>
        public Task<bool> DeleteMeetingRoomAsync(string roomID, string userId)
        {
            TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();

            this.DeleteMeetingRoom((s) => TrySetTaskResult(task, s), roomID, userId);

            return task.Task;
        }

        /// <summary>
        /// Sends a DELETE on the room resource scoped by userId; the response body is ignored, and
        /// any call with a null Error counts as success.
        /// </summary>
        private void DeleteMeetingRoom(Action<AsyncResult<bool>> callback, string roomID, string userId)
        {
            string url = String.Format("{0}/meetingrooms/{1}?userId={2}", this.apiUrl, roomID, userId);

            UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }

                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;
                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                // A 402 breaks out of the switch without a callback and drops to
                                // the WebException fallback below, so it is reported as
                                // ServerErrorException.
                                case System.Net.HttpStatusCode.PaymentRequired:
                                    break;

                                case System.Net.HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webEx)));
                                    return;

                                case System.Net.HttpStatusCode.NotFound:
                                    callback(new AsyncResult<bool>(new InvalidIDException(roomID, webEx)));
                                    return;

                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<bool>(new AuthorizationException(webEx)));
                                    return;

                                // Of the operations in this class, only this one maps 409, turning
                                // it into ConflictException.
                                case System.Net.HttpStatusCode.Conflict:
                                    callback(new AsyncResult<bool>(new ConflictException(webEx)));
                                    return;
                            }

                        }
                        // Only WebException errors reach a callback in this branch. A
                        // non-WebException error falls past the if block and is reported as
                        // ServerErrorException below.
                        callback(new AsyncResult<bool>(new ServerErrorException(url, webEx)));
                        return;
                    }
                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, DELETE_METHOD);
        }

        /// <summary>
        /// includeEmailEmptyGuest defaults to false; like UpdateMeetingRoomState, this form hands
        /// back the AsyncResult unwrapped for the caller to inspect.
        /// </summary>
        public Task<AsyncResult<MeetingRoomMeta>> GetMeetingRoomDetails(string roomId, bool includeEmailEmptyGuest = false)
        {
            TaskCompletionSource<AsyncResult<MeetingRoomMeta>> task = new TaskCompletionSource<AsyncResult<MeetingRoomMeta>>();

            this.GetMeetingRoomDetails((s) => task.TrySetResult(s), roomId, includeEmailEmptyGuest);

            return task.Task;
        }

        /// <summary>
        /// This form has the same inputs as the one above but completes a
        /// Task&lt;MeetingRoomMeta&gt; through TrySetTaskResult instead of exposing the
        /// AsyncResult.
        /// </summary>
        public Task<MeetingRoomMeta> GetMeetingRoomDetailsAsync(string roomId, bool includeEmailEmptyGuest = false)
        {
            TaskCompletionSource<MeetingRoomMeta> task = new TaskCompletionSource<MeetingRoomMeta>();

            this.GetMeetingRoomDetails((s) => TrySetTaskResult(task, s), roomId, includeEmailEmptyGuest);

            return task.Task;
        }

        /// <summary>
        /// Fetches one room for the current UserID with a GET; a null parse result is turned into
        /// ParseException carrying the raw body.
        /// </summary>
        private void GetMeetingRoomDetails(Action<AsyncResult<MeetingRoomMeta>> callback, string roomId, bool includeEmailEmptyGuest = false)
        {
            StringBuilder _url = new StringBuilder(
                String.Format("{0}/meetingrooms/{1}?userId={2}", this.apiUrl , roomId, UserID)
                );
            // The flag is appended only when true, and bool.ToString yields "True", so the URL
            // ends "?userId=U&IncludeEmailEmptyGuest=True"; when false the parameter is absent
            // rather than sent as False.
            if (includeEmailEmptyGuest)
            {
                _url.Append("&IncludeEmailEmptyGuest=" + includeEmailEmptyGuest.ToString());
            }

            String url = _url.ToString();

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var raw = Encoding.UTF8.GetString(args.Result);
                        MeetingRoomMeta meetingRoom = MeetingRoomMeta.FromJSON(raw);

                        // A null from FromJSON is treated as a body that does not match the room
                        // shape, and the raw text is kept in the exception for diagnosis.
                        if (meetingRoom == null)
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ParseException(raw)));
                            return;
                        }

                        callback(new AsyncResult<MeetingRoomMeta>(meetingRoom));
                        return;
                    }

                    //Handle Errors here
                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;
                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.Unauthorized:
                                    // args.Error is the same object as webEx here; it is paired
                                    // with the AuthorizationKey that was sent.
                                    callback(new AsyncResult<MeetingRoomMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                    return;

                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingRoomMeta>(new AuthorizationException(webEx)));
                                    return;

                                case System.Net.HttpStatusCode.NotFound:
                                    // A 404 names the requested roomId.
                                    callback(new AsyncResult<MeetingRoomMeta>(new InvalidIDException(roomId, args.Error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, ex)));
                }
            }, url, true);
        }

        /// <summary>
        /// Callers receive the AsyncResult directly and must check it for an exception themselves.
        /// </summary>
        public Task<AsyncResult<MeetingKeyResponseMeta>> GetMeetingRoomKeyDetails(string roomId)
        {
            TaskCompletionSource<AsyncResult<MeetingKeyResponseMeta>> task = new TaskCompletionSource<AsyncResult<MeetingKeyResponseMeta>>();

            this.GetMeetingRoomKeyDetails((s) => task.TrySetResult(s), roomId);

            return task.Task;
        }

        /// <summary>
        /// Reads the key from the same path that PatchMeetingRoomKey writes to. Errors map as in
        /// GetMeetingRoomDetails: 401, 403, and 404 by roomId. There is no null check after
        /// parsing, so a null key is delivered as a success.
        /// </summary>
        private void GetMeetingRoomKeyDetails(Action<AsyncResult<MeetingKeyResponseMeta>> callback, string roomId)
        {
            string url = String.Format("{0}/meetingrooms/{1}/meetingKey", this.apiUrl, roomId);

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var raw = Encoding.UTF8.GetString(args.Result);
                        MeetingKeyResponseMeta meetingRoomKey = MeetingKeyResponseMeta.FromJSON(raw);

                        callback(new AsyncResult<MeetingKeyResponseMeta>(meetingRoomKey));
                        return;
                    }

                    //Handle Errors here
                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;
                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<MeetingKeyResponseMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                    return;

                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingKeyResponseMeta>(new AuthorizationException(webEx)));
                                    return;

                                case System.Net.HttpStatusCode.NotFound:
                                    callback(new AsyncResult<MeetingKeyResponseMeta>(new InvalidIDException(roomId, args.Error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<MeetingKeyResponseMeta>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<MeetingKeyResponseMeta>(new ServerErrorException(url, ex)));
                }
            }, url, true);
        }
        /// <summary>
        /// Paging defaults to page 1 of 20 items in ascending order; a pageSize of -1 leaves the
        /// page-size parameter out of the request.
        /// </summary>
        public Task<AsyncResult<IEnumerable<MeetingRoomMeta>>> GetMeetingRooms(string query = null, int pageNo = 1, int pageSize = 20, bool ascending = true, string state = null, List<string> tagIdsList = null, string participantRole = null)
        {
            TaskCompletionSource<AsyncResult<IEnumerable<MeetingRoomMeta>>> task = new TaskCompletionSource<AsyncResult<IEnumerable<MeetingRoomMeta>>>();
            this.GetMeetingRooms((s) => task.TrySetResult(s), query, pageNo, pageSize, ascending, state, tagIdsList, participantRole);
            return task.Task;
        }

        /// <summary>
        /// Builds the list query step by step from the filters and passes the parsed, null-filtered
        /// list to the callback.
        /// </summary>
        private void GetMeetingRooms(Action<AsyncResult<IEnumerable<MeetingRoomMeta>>> callback, string query = null, int pageNo = 1, int pageSize = 20, bool ascending = true, string state = null, List<string> tagIdsList = null, string participantRole = null)
        {
            StringBuilder sb = new StringBuilder(apiUrl);
            // userId always comes first and is escaped; every segment before pageNumber ends with
            // "&", so pageNumber can be appended without a separator.
            sb.Append("/meetingrooms/?")
                .Append("userId=").Append(Uri.EscapeDataString(UserID)).Append("&");
            if (!string.IsNullOrEmpty(query))
            {
                sb.Append("query=").Append(Uri.EscapeDataString(query)).Append("&");
            }
            sb.Append("pageNumber=").Append(pageNo);
            // -1 is the only value that drops pageSize; 0 and other negative numbers are still
            // sent as they are.
            if (pageSize != -1)
            {
                sb.Append("&pageSize=").Append(pageSize);
            }
            // bool.ToString yields "True" or "False" with a capital letter.
            sb.Append("&ascending=").Append(ascending);

            // state is appended even when null or empty, producing "&state=" with no value, and
            // unlike query it is not escaped.
            sb.Append("&state=").Append(state);

            // Tag ids are joined with single spaces and are not escaped, so ["t1","t2"] becomes
            // "&tagIds=t1 t2"; a null or empty list adds nothing.
            if (tagIdsList != null && tagIdsList.Any())
            {
                string tagIdsListString = string.Join(" ", tagIdsList);
                sb.Append("&tagIds=" + tagIdsListString);
            }

            if (!string.IsNullOrEmpty(participantRole))
            {
                sb.Append("&participantRole=" + participantRole);
            }


            // For example, query "a b", pageNo 2 and the other defaults give
            // "{apiUrl}/meetingrooms/?userId=U&query=a%20b&pageNumber=2&pageSize=20&ascending=True&state=".
            string url = sb.ToString();

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var raw = Encoding.UTF8.GetString(args.Result);
                        // A null list means the body did not parse as a room array; that case is
                        // reported as ParseException below.
                        List<MeetingRoomMeta> meetingRoomMetaList = MeetingRoomMeta.FromJSONToList(raw);

                        //Check if Response is not of the expected format.
                        if (meetingRoomMetaList == null)
                        {
                            callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(new ParseException(raw)));
                            return;
                        }

                        // Null entries in the parsed list are dropped. Where is deferred, so the
                        // filter runs each time the caller enumerates the sequence.
                        IEnumerable<MeetingRoomMeta> filteredMeetingRoomMetaList = meetingRoomMetaList.Where(meeting => meeting != null);

                        callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(filteredMeetingRoomMetaList));
                        return;
                    }

                    //Handle Errors here
                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;
                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                    return;

                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(new AuthorizationException(webEx)));
                                    return;

                                case System.Net.HttpStatusCode.NotFound:
                                    // The list is scoped to the current user, so a 404 is reported
                                    // against UserID.
                                    callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(new InvalidIDException(UserID, args.Error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<IEnumerable<MeetingRoomMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, true);
        }

        /// <summary>
        /// Takes the same filters as GetMeetingRooms without paging or ordering, so a count can
        /// match a listing built from the same arguments.
        /// </summary>
        public Task<AsyncResult<int>> GetMeetingRoomCount(string query = null, string state = null, List<string> tagIdsList = null, string participantRole = null)
        {
            TaskCompletionSource<AsyncResult<int>> task = new TaskCompletionSource<AsyncResult<int>>();
            this.GetMeetingRoomCount((s) => task.TrySetResult(s), query, state, tagIdsList, participantRole);
            return task.Task;
        }

        /// <summary>
        /// Query, userId and state segments end with "&amp;", tagIds does not, and participantRole
        /// starts with one. So query null, state "open", tags ["t1"] and role "host" give
        /// "{apiUrl}/meetingrooms/count?userId=U&amp;state=open&amp;tagIds=t1&amp;participantRole=host",
        /// while setting only state leaves a trailing "&amp;".
        /// </summary>
        private void GetMeetingRoomCount(Action<AsyncResult<int>> callback, string query = null, string state = null, List<string> tagIdsList = null, string participantRole = null)
        {
            StringBuilder sb = new StringBuilder(apiUrl);
            sb.Append("/meetingrooms/count?");
            sb.Append("userId=").Append(Uri.EscapeDataString(UserID)).Append("&");
            if (!string.IsNullOrEmpty(query))
            {
                sb.Append("query=").Append(Uri.EscapeDataString(query)).Append("&");
            }
            // Unlike GetMeetingRooms, state is left out entirely when null or empty.
            if (!string.IsNullOrEmpty(state))
            {
                sb.Append("state=").Append(state).Append("&");
            }
            if (tagIdsList != null && tagIdsList.Any())
            {
                string tagIdsListString = string.Join(" ", tagIdsList);
                sb.Append("tagIds=" + tagIdsListString);
            }

            if (!string.IsNullOrEmpty(participantRole))
            {
                sb.Append("&participantRole=" + participantRole);
            }

            string url = sb.ToString();

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var raw = Encoding.UTF8.GetString(args.Result);
                        // A null CountMeta becomes ParseException; otherwise ToInt supplies the
                        // integer result.
                        CountMeta count = CountMeta.FromJSON(raw);

                        if (count == null)
                        {
                            callback(new AsyncResult<int>(new ParseException(raw)));
                            return;
                        }

                        callback(new AsyncResult<int>(count.ToInt()));
                        return;
                    }

                    //Handle Errors here
                    if (args.Error is System.Net.WebException)
                    {
                        System.Net.WebException webEx = (System.Net.WebException)args.Error;
                        if (webEx.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<int>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                    return;

                                // A 403 maps to InvalidIDException naming UserID rather than to
                                // AuthorizationException; there is no 404 case, so a 404 falls
                                // through to ServerErrorException.
                                case System.Net.HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<int>(new InvalidIDException(UserID, args.Error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<int>(new ServerErrorException(url, ex)));
                }
            }, url, true);
        }
        /// <summary>
        /// Passes the room id and force flag to the callback-based overload and returns its
        /// AsyncResult, a sequence of MeetingMeta, without unwrapping it.
        /// </summary>
        public Task<AsyncResult<IEnumerable<MeetingMeta>>> ReserveMeetingInMeetingRoom(string roomID, bool force)
        {
            TaskCompletionSource<AsyncResult<IEnumerable<MeetingMeta>>> task = new TaskCompletionSource<AsyncResult<IEnumerable<MeetingMeta>>>();

            this.ReserveMeetingInMeetingRoom((s) => task.TrySetResult(s), roomID, force);

            return task.Task;
        }
    }
}
