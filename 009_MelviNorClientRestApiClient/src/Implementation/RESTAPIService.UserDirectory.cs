/*
 * Wraps the REST calls for a user's directory of members: listing members by category or pending
 * approval, counting them, adding, editing and deleting members, rejecting approval requests, and
 * upgrading the user type. Each public method creates a TaskCompletionSource and passes a callback
 * to a private overload. That overload builds a URL under apiUrl/users/{userId}, serializes any
 * JSON body and starts DownloadDataAsync or UploadStringAsync. The completion lambda turns the
 * outcome into an AsyncResult, so failures come back as result values rather than thrown
 * exceptions. HTTP protocol errors are mapped by status code to typed exceptions, and anything
 * else, including exceptions raised inside the lambda, becomes a ServerErrorException that carries
 * the URL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService
    {
        /// <summary>
        /// POSTs the edit data to the category-specific path and, on success, yields the memberGuid
        /// of the member the server returns. For example, userId "u1" and type "blocked" post to
        /// {apiUrl}/users/u1/userdirectories/blocked.
        /// </summary>
        private void AddUserDirectoryMember(Action<AsyncResult<string>> callback, UserDirectoryEditMeta UserDirectoryEditMeta, string userId, string userDirectoryMemberActionType)
        {
            // The body is serialized before the request starts, so later changes to the meta
            // object do not affect what is sent.
            string inputValues = UserDirectoryEditMeta.ToJSON();
            string url = $"{this.apiUrl}/users/{userId}/userdirectories/{userDirectoryMemberActionType}";

            // The lambda runs when the upload completes. The surrounding try makes sure that parse
            // failures, bad casts and similar exceptions still reach the callback, as a
            // ServerErrorException.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response bytes are decoded as UTF-8 before parsing. A null parse
                        // result is reported as a ParseException that holds the raw text.
                        string json = Encoding.UTF8.GetString(args.Result);
                        UserDirectoryMemberMeta meta = UserDirectoryMemberMeta.FromJSON(json);
                        if (meta == null)
                        {
                            callback.Invoke(new AsyncResult<String>(new ParseException(json)));
                            return;
                        }
                        callback.Invoke(new AsyncResult<String>(meta.memberGuid));
                    }
                    else
                    {
                        // Only a WebException whose status is ProtocolError carries an HTTP
                        // response with a status code. Timeouts, name resolution failures and
                        // other error types skip the switch and reach the generic
                        // ServerErrorException below.
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    // A 402 Payment Required breaks out of the switch and is
                                    // reported through the generic ServerErrorException at the
                                    // end, the same as any status code not listed here.
                                    case System.Net.HttpStatusCode.PaymentRequired:
                                        break;
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<String>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        // A 401 is reported as an invalid session and carries the
                                        // AuthorizationKey that was current when the callback ran.
                                        callback.Invoke(new AsyncResult<String>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<String>(new AuthorizationException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Conflict:
                                        // For a 409 the error body is needed. The response stream
                                        // is cast to MemoryStream, and its bytes are copied into a
                                        // new stream and read as text. If the stream is not a
                                        // MemoryStream, the cast throws and the catch below
                                        // reports a ServerErrorException instead.
                                        string json = "";
                                        using (System.IO.MemoryStream s = new System.IO.MemoryStream(
                                           ((System.IO.MemoryStream)exc.Response.GetResponseStream()).ToArray()))
                                            using (System.IO.StreamReader sr = new System.IO.StreamReader(s))
                                            {
                                                json = sr.ReadToEnd();
                                            }

                                        // The parsed conflict details are attached to the
                                        // exception as returned by FromJSON. This step has no null
                                        // check, so callers should be ready for missing details.
                                        AddUserDirectoryConflictResponseMeta addUserDirectoryConflictResponseMeta = AddUserDirectoryConflictResponseMeta.FromJSON(json);
                                        callback.Invoke(new AsyncResult<String>(new AddUserDirectoryConflictException(exc, addUserDirectoryConflictResponseMeta)));
                                        return;
                                }
                            }
                        }

                        // This is the fallback for non-Web errors, non-protocol Web errors and
                        // unlisted status codes. The request URL is included to help locate the
                        // failing call.
                        callback.Invoke(new AsyncResult<String>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    // Any exception thrown while handling the response, including inside the
                    // Conflict branch, ends up here, so the callback is still invoked.
                    callback.Invoke(new AsyncResult<String>(new ServerErrorException(url, x)));
                }
            }, url, POST_METHOD, inputValues, true);
        }
        /// <summary>
        /// Lists members in the "default" category. The @ only escapes the C# keyword, so ToString
        /// yields "default" as the path segment.
        /// </summary>
        public Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryAcquaintanceMember(string userId, int? pageNo = 1, int? pageSize = 20)
        {
            // The callback completes the task with TrySetResult, so the task finishes when the
            // request does. Errors arrive inside the AsyncResult, not as a faulted task.
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>>();
            GetUserDirectoryMembers(s => task.TrySetResult(s), userId, UserDirectoryMemberActionType.@default.ToString(), pageNo, pageSize);
            return task.Task;
        }

        /// <summary>
        /// Same request as the acquaintance list, but with the "blocked" category segment.
        /// </summary>
        public Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryBlockedMember(string userId, int? pageNo = 1, int? pageSize = 20)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>>();
            GetUserDirectoryMembers(s => task.TrySetResult(s), userId, UserDirectoryMemberActionType.blocked.ToString(), pageNo, pageSize);
            return task.Task;
        }
        /// <summary>
        /// Same request, using the dummy member of UserDirectoryMemberActionType as the category
        /// segment.
        /// </summary>
        public Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryMemberWithInvalidUserDirectoryType(string userId, int? pageNo = 1, int? pageSize = 20)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>>();
            GetUserDirectoryMembers(s => task.TrySetResult(s), userId, UserDirectoryMemberActionType.dummy.ToString(), pageNo, pageSize);
            return task.Task;
        }
        /// <summary>
        /// Issues a GET for one page of members in the given category and returns them as an
        /// IEnumerable.
        /// </summary>
        private void GetUserDirectoryMembers(Action<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> callback, string userId, string userDirectoryMemberActionType, int? pageNo = 1, int? pageSize = 20)
        {
            // Example: userId "u1", type "blocked", page 2 and size 20 give
            // {apiUrl}/users/u1/userdirectories/blocked?pageNumber=2&pageSize=20. A null pageNo or
            // pageSize interpolates as an empty value, as in "pageNumber=&pageSize=20".
            string url = $"{this.apiUrl}/users/{userId}/userdirectories/{userDirectoryMemberActionType}?pageNumber={pageNo}&pageSize={pageSize}";

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // Only a null list counts as a parse failure. A non-null list, even an
                        // empty one, is passed back as success.
                        List<UserDirectoryMemberMeta> members = UserDirectoryMemberMeta.FromJSONToList(json);
                        if (members == null)
                        {
                            callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new ParseException(json)));
                            return;
                        }
                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(members));

                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    // Read requests map only 400, 401 and 403. Every other status,
                                    // including 404, falls through to ServerErrorException.
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new AuthorizationException(exc)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new ServerErrorException(url, x)));
                }
            }, url, true, 0);
        }
        /// <summary>
        /// Lists the members with pending approval requests. This endpoint takes no paging
        /// parameters, so the whole list comes back in one response.
        /// </summary>
        public Task<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> GetUserDirectoryApprovalRequestMember(string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>>();
            GetUserDirectoryApprovalRequestMember(s => task.TrySetResult(s), userId);
            return task.Task;
        }
        private void GetUserDirectoryApprovalRequestMember(Action<AsyncResult<IEnumerable<UserDirectoryMemberMeta>>> callback, string userId)
        {
            // The path uses the fixed segment "approvalList" instead of a category name. Its count
            // counterpart uses "approval/count".
            string url = $"{this.apiUrl}/users/{userId}/userdirectories/approvalList";

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        List<UserDirectoryMemberMeta> members = UserDirectoryMemberMeta.FromJSONToList(json);
                        if (members == null)
                        {
                            callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new ParseException(json)));
                            return;
                        }
                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(members));

                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new AuthorizationException(exc)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<IEnumerable<UserDirectoryMemberMeta>>(new ServerErrorException(url, x)));
                }
            }, url, true, 0);
        }
        /// <summary>
        /// Updates an existing directory entry. The result is true on success; the response body is
        /// not read.
        /// </summary>
        public Task<AsyncResult<bool>> EditUserDirectoryMember(UserDirectoryEditMeta UserDirectoryMemberMeta, string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            EditUserDirectoryMember(s => task.TrySetResult(s), UserDirectoryMemberMeta, userId);
            return task.Task;
        }
        private void EditUserDirectoryMember(Action<AsyncResult<bool>> callback, UserDirectoryEditMeta UserDirectoryMemberMeta, string userId)
        {
            // Edit and delete share this URL and differ only in HTTP method: PUT here, DELETE in
            // DeleteUserDirectoryMember.
            string url = $"{this.apiUrl}/users/{userId}/userdirectories";
            string inputValues = UserDirectoryMemberMeta.ToJSON();
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback.Invoke(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<bool>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                    // A 406 Not Acceptable is grouped with 401 and reported as an
                                    // invalid session.
                                    case System.Net.HttpStatusCode.NotAcceptable:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.NotFound:
                                        // A 404 is reported as an invalid ID built from the
                                        // memberGuid in the edit data, which identifies the entry
                                        // that was not found.
                                        callback.Invoke(new AsyncResult<bool>(new InvalidIDException(UserDirectoryMemberMeta.memberGuid, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Conflict:
                                        // Unlike AddUserDirectoryMember, a 409 here does not read
                                        // the response body. It only wraps the WebException.
                                        callback.Invoke(new AsyncResult<bool>(new ConflictException(exc)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, PUT_METHOD, inputValues, true);
        }

        public Task<AsyncResult<bool>> DeleteUserDirectoryMember(string memberId, string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            DeleteUserDirectoryMember(s => task.TrySetResult(s), memberId, userId);
            return task.Task;
        }
        /// <summary>
        /// Removes a member by sending a DELETE whose JSON body holds the member's GUID, not by
        /// putting the ID in the path.
        /// </summary>
        private void DeleteUserDirectoryMember(Action<AsyncResult<bool>> callback, string memberId, string userId)
        {
            string url = $"{this.apiUrl}/users/{userId}/userdirectories";
            UserDirectoryMemberGuidMeta memberGuid = new UserDirectoryMemberGuidMeta
            {
                memberGuid = memberId,
            };
            string inputValues = memberGuid.ToJSON();
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback.Invoke(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<bool>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.NotFound:
                                        // A 404 is reported as an invalid ID that holds the
                                        // memberId the caller passed in.
                                        callback.Invoke(new AsyncResult<bool>(new InvalidIDException(memberId, exc)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, DELETE_METHOD, inputValues, true);
        }
        public Task<AsyncResult<bool>> RejectApprovalRequestUserDirectory(string requestorId, string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            RejectApprovalRequestUserDirectory(s => task.TrySetResult(s), requestorId, userId);
            return task.Task;
        }
        /// <summary>
        /// Rejects a pending approval request by sending a DELETE to the "reject" path, with the
        /// requester's user ID in the JSON body. Success is reported as true without reading the
        /// response.
        /// </summary>
        private void RejectApprovalRequestUserDirectory(Action<AsyncResult<bool>> callback, string requestorId, string userId)
        {
            string url = $"{this.apiUrl}/users/{userId}/userdirectories/reject";
            UserDirectoryRequesterUserIdMeta requesterUserId = new UserDirectoryRequesterUserIdMeta
            {
                requesterUserId = requestorId,
            };
            string inputValues = requesterUserId.ToJSON();
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback.Invoke(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<bool>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exc)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, DELETE_METHOD, inputValues, true);
        }
        /// <summary>
        /// All three public count methods route through the same private method and differ only in
        /// the category segment, despite that method's acquaintance-specific name.
        /// </summary>
        public Task<AsyncResult<int>> GetUserDirectoryAcquaintanceMembersCount(string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<int>>();
            GetUserDirectoryAcquaintanceMembersCount(s => task.TrySetResult(s), userId, UserDirectoryMemberActionType.@default.ToString());
            return task.Task;
        }
        public Task<AsyncResult<int>> GetUserDirectoryBlockedMembersCount(string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<int>>();
            // Sends the "blocked" segment, so the count covers blocked members and not
            // acquaintances.
            GetUserDirectoryAcquaintanceMembersCount(s => task.TrySetResult(s), userId, UserDirectoryMemberActionType.blocked.ToString());
            return task.Task;
        }
        public Task<AsyncResult<int>> GetUserDirectoryMembersCountWithInvalidUserDirectoryType(string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<int>>();
            // Sends the dummy enum member as the category segment of the count path.
            GetUserDirectoryAcquaintanceMembersCount(s => task.TrySetResult(s), userId, UserDirectoryMemberActionType.dummy.ToString());
            return task.Task;
        }
        private void GetUserDirectoryAcquaintanceMembersCount(Action<AsyncResult<int>> callback, string userId, string userDirectoryMemberActionType)
        {
            // Example: userId "u1" with "default" gives
            // {apiUrl}/users/u1/userdirectories/default/count.
            string url = $"{this.apiUrl}/users/{userId}/userdirectories/{userDirectoryMemberActionType}/count";

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // The body is parsed into a CountMeta and converted with ToInt. A null
                        // parse result becomes a ParseException that holds the raw text.
                        CountMeta count = CountMeta.FromJSON(json);
                        if (count == null)
                        {
                            callback.Invoke(new AsyncResult<int>(new ParseException(json)));
                            return;
                        }
                        callback.Invoke(new AsyncResult<int>(count.ToInt()));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<int>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        {
                                            callback.Invoke(new AsyncResult<int>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                            return;
                                        }
                                    case System.Net.HttpStatusCode.Forbidden:
                                        // For counts, a 403 is reported as an invalid ID built
                                        // from this service's UserID member, not from the userId
                                        // argument used in the URL.
                                        callback.Invoke(new AsyncResult<int>(new InvalidIDException(UserID, args.Error)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<int>(new ServerErrorException(url, x)));
                }
            }, url, true, 0);
        }
        /// <summary>
        /// Returns the number of pending approval requests for the user, with the same error
        /// mapping as the category counts.
        /// </summary>
        public Task<AsyncResult<int>> GetUserDirectoryApprovalRequestCount(string userId)
        {
            var task = new TaskCompletionSource<AsyncResult<int>>();
            GetUserDirectoryApprovalRequestCount(s => task.TrySetResult(s), userId);
            return task.Task;
        }
        private void GetUserDirectoryApprovalRequestCount(Action<AsyncResult<int>> callback, string userId)
        {
            // The path is "approval/count", not "approvalList/count", so it does not mirror the
            // list path.
            string url = $"{this.apiUrl}/users/{userId}/userdirectories/approval/count";

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        CountMeta count = CountMeta.FromJSON(json);
                        if (count == null)
                        {
                            callback.Invoke(new AsyncResult<int>(new ParseException(json)));
                            return;
                        }
                        callback.Invoke(new AsyncResult<int>(count.ToInt()));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<int>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        {
                                            callback.Invoke(new AsyncResult<int>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                            return;
                                        }
                                    case System.Net.HttpStatusCode.Forbidden:
                                        // As with the category counts, a 403 maps to
                                        // InvalidIDException carrying UserID instead of the
                                        // requested userId.
                                        callback.Invoke(new AsyncResult<int>(new InvalidIDException(UserID, args.Error)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<int>(new ServerErrorException(url, x)));
                }
            }, url, true, 0);
        }
        public Task<AsyncResult<bool>> UpgradeUserType(string userId, string activationCode)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            UpgradeUserType(s => task.TrySetResult(s), userId, activationCode);
            return task.Task;
        }
        /// <summary>
        /// POSTs the activation code to the user's upgrade path. Success is reported as true, and
        /// the response body is not read.
        /// </summary>
        private void UpgradeUserType(Action<AsyncResult<bool>> callback, string userId, string activationCode)
        {
            string url = $"{this.apiUrl}/users/{userId}/upgrade";
            UpgradeUserTypeMeta upgradeUserTypeMeta = new UpgradeUserTypeMeta
            {
                activationCode = activationCode
            };
            string inputValues = upgradeUserTypeMeta.ToJSON();

            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback.Invoke(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException exc = (System.Net.WebException)args.Error;

                            if (exc.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse)exc.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<bool>(new BadRequestException(exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                    // As in EditUserDirectoryMember, a 406 Not Acceptable is
                                    // treated the same as 401 and reported as an invalid session.
                                    case System.Net.HttpStatusCode.NotAcceptable:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exc)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exc)));
                                        return;
                                }
                            }
                        }

                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, POST_METHOD, inputValues, true);
        }
    }
}
