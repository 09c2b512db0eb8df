/*
 * Wraps REST endpoints for admin user management, the admin console login link, audit events and
 * meeting or room bookmarks, each as a pair of methods. The public method creates a
 * TaskCompletionSource, passes a lambda that completes it, and returns its Task. The callback
 * method builds a URL from apiUrl and calls UploadStringAsync or DownloadDataAsync. Its completion
 * handler either decodes the UTF-8 JSON body or maps the failure to a typed exception, and always
 * reports through an AsyncResult. The URL, UserID and AuthorizationKey are captured into those
 * exceptions so the caller can tell which request and session failed.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Net;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.NetworkFramework;
namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        /// <summary>
        /// Path segment placed between the optional meeting or room prefix and the list type in
        /// every bookmark URL built here.
        /// </summary>
        private const string BOOKMARK = "bookmark";
		private const string BrowserPage_SurveyAnswer = "SurveyAnswer";
        private const string BrowserPage_ViewSurveyList = "ViewSurveyList";
        /// <summary>
        /// Segments used by AddBookmark and GetBookmarkList when a meeting or room id is given,
        /// e.g. "meetings/{id}/" or "meetingrooms/{id}/".
        /// </summary>
        private const string MEETING_URL_STRING = "meetings";
        private const string ROOM_URL_STRING = "meetingrooms";
        private const int MAX_GETVIDYOPROFILE_RETRY_COUNT = 3;
        private const int MAX_UPLOAD_FILE_NUM = 4;
        private const int MAX_FILE_CONVERSION_STATUS_NUM = 1;

        private bool isDisposed = false;

        private const int MAX_PROXY_AUTHENTICATION_TRY_COUNT = 3;
        private const int MAX_RELOGIN_TRY_COUNT = 1;
        /// <summary>
        /// Public so callers of GetAuditEvents can see the page size used when they pass none.
        /// </summary>
        public const int DEFAULT_PAGE_SIZE = 20;
        /// <summary>
        /// Verb strings handed to UploadStringAsync; in the methods here every upload passes
        /// POST_METHOD, including EditUser.
        /// </summary>
        private const string POST_METHOD = "POST";
        private const string GET_METHOD = "GET";
        private const string PUT_METHOD = "PUT";
        private const string DELETE_METHOD = "DELETE";
        private const string PATCH_METHOD = "PATCH";
        /// <summary>
        /// Base prefix for every URL below; the formats add their own "/" after it, so
        /// "{apiUrl}/admin/users" assumes apiUrl has no trailing slash.
        /// </summary>
        private string apiUrl;
        private string password;
        private string idToken;
        private string deviceType;
        private string credentialType;
        /// <summary>
        /// Takes the current credentials, two flags and an int, and returns the credentials to use;
        /// readonly, so it is fixed once the instance is built.
        /// </summary>
        private readonly Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentialsCallback;
        private bool IsGuestLogin;
        private string serverName;
        private readonly string clientType;
        private readonly string processorAddressWidth;
        private Nullable<DateTime> firstReLoginRequest;
        private bool newSessionIDCreated;

        /// <summary>
        /// Completes the task with TrySetResult, so the returned Task succeeds even when the
        /// request fails: errors travel inside the AsyncResult. If the callback is ever invoked
        /// twice, the second result is ignored instead of throwing.
        /// </summary>
        public Task<AsyncResult<AdminAPIUserMeta>> CreateUser(AdminAPIUserMeta adminAPIUserMeta)
        {
            TaskCompletionSource<AsyncResult<AdminAPIUserMeta>> tcs = new TaskCompletionSource<AsyncResult<AdminAPIUserMeta>>();
            CreateUser(s => { tcs.TrySetResult(s); }, adminAPIUserMeta);
            return tcs.Task;
        }
        /// <summary>
        /// POSTs the serialized user to {apiUrl}/admin/users and returns the user meta parsed from
        /// the response body.
        /// </summary>
        private void CreateUser(Action<AsyncResult<AdminAPIUserMeta>> callback, AdminAPIUserMeta adminAPIUserMeta)
        {
            // Built before the upload and captured by the handler so every ServerErrorException
            // below can name the failing URL.
            string url = string.Format("{0}/admin/users", apiUrl);
            // Serialized on the calling thread, so a null adminAPIUserMeta throws out of the
            // public method before any Task is returned.
            string requestBody = adminAPIUserMeta.ToJSON();
            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response bytes are treated as UTF-8 text regardless of any charset
                        // the server sends.
                        string json = Encoding.UTF8.GetString(args.Result);
                        AdminAPIUserMeta meta = AdminAPIUserMeta.FromJSON(json);
                        // A null parse result is reported as a ParseException that carries the raw
                        // JSON, rather than handing the caller a null user.
                        if (meta == null)
                        {
                            callback(new AsyncResult<AdminAPIUserMeta>(new ParseException(json)));
                            return;
                        }
                        callback(new AsyncResult<AdminAPIUserMeta>(meta));
                    }
                    else
                    {
                        // Only a WebException with ProtocolError status has an HTTP response to
                        // read; timeouts, DNS or connection failures and any other exception type
                        // fall through to ServerErrorException.
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                // The cast assumes an HTTP response; if it fails, the
                                // InvalidCastException is caught below and reported as a
                                // ServerErrorException.
                                HttpStatusCode code = ((HttpWebResponse)e.Response).StatusCode;
                                switch (code)
                                {
                                    // A 413 from this endpoint is surfaced as
                                    // ExceedsLicenseNumberException, not as a size error.
                                    case HttpStatusCode.RequestEntityTooLarge:
                                        callback(new AsyncResult<AdminAPIUserMeta>(new ExceedsLicenseNumberException(e)));
                                        break;
                                    case HttpStatusCode.BadRequest:
                                        // For a 400 the error body is read and parsed into
                                        // AdminAPIFailedResponseMeta so the caller gets the
                                        // server's failure details; the using block disposes the
                                        // reader and its response stream.
                                        AdminAPIFailedResponseMeta responseMeta = null;
                                        using (StreamReader streamReader = new StreamReader(e.Response.GetResponseStream()))
                                            responseMeta = AdminAPIFailedResponseMeta.FromJSON(streamReader.ReadToEnd());
                                        callback(new AsyncResult<AdminAPIUserMeta>(new AdminAPIFailedException(e, responseMeta)));
                                        break;
                                    // A 401 carries the AuthorizationKey held at the time the
                                    // response is handled, so the caller can see which session was
                                    // rejected.
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<AdminAPIUserMeta>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<AdminAPIUserMeta>(new AuthorizationException(e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<AdminAPIUserMeta>(new NotFoundException(e)));
                                        break;
                                    // Any other status, such as 500 or 409, becomes a generic
                                    // ServerErrorException with the URL.
                                    default:
                                        callback(new AsyncResult<AdminAPIUserMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<AdminAPIUserMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<AdminAPIUserMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<AdminAPIUserMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, requestBody, true);
        }
        /// <summary>
        /// Resolves to an AsyncResult holding true when the edit succeeded; as with CreateUser,
        /// failures come back inside the result, not as a faulted Task.
        /// </summary>
        public Task<AsyncResult<bool>> EditUser(AdminAPIUserMeta adminAPIUserMeta, string userId)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            EditUser(s => { tcs.TrySetResult(s); }, adminAPIUserMeta, userId);
            return tcs.Task;
        }
        /// <summary>
        /// Sends the serialized user to {apiUrl}/admin/users/{userId} using POST_METHOD; userId is
        /// inserted as given, without URL encoding.
        /// </summary>
        private void EditUser(Action<AsyncResult<bool>> callback, AdminAPIUserMeta adminAPIUserMeta, string userId)
        {
            string url = string.Format("{0}/admin/users/{1}", apiUrl, userId);
            string requestBody = adminAPIUserMeta.ToJSON();
            UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // The parsed user is used only as a check that the body is valid; its
                        // contents are not returned.
                        AdminAPIUserMeta meta = AdminAPIUserMeta.FromJSON(json);
                        if (meta == null)
                        {
                            callback(new AsyncResult<bool>(new ParseException(json)));
                            return;
                        }
                        // True is reported only after the response body has parsed into a user
                        // meta; an unparsable 2xx body gives a ParseException instead.
                        callback(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode code = ((HttpWebResponse)e.Response).StatusCode;
                                switch (code)
                                {
                                    // Same status mapping as CreateUser: 413, 400 with parsed
                                    // body, 401, 403 and 404 each get their own exception type.
                                    case HttpStatusCode.RequestEntityTooLarge:
                                        callback(new AsyncResult<bool>(new ExceedsLicenseNumberException(e)));
                                        break;
                                    case HttpStatusCode.BadRequest:
                                        AdminAPIFailedResponseMeta responseMeta = null;
                                        using (StreamReader streamReader = new StreamReader(e.Response.GetResponseStream()))
                                            responseMeta = AdminAPIFailedResponseMeta.FromJSON(streamReader.ReadToEnd());
                                        callback(new AsyncResult<bool>(new AdminAPIFailedException(e, responseMeta)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new NotFoundException(e)));
                                        break;
                                    default:
                                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, requestBody, true);
        }

        /// <summary>
        /// Resolves to the AsyncResult from the callback method; the returned Task does not fault
        /// on request errors.
        /// </summary>
        public Task<AsyncResult<AdminConsoleResponseMeta>> GetAdminConsoleLoginURL()
        {
            TaskCompletionSource<AsyncResult<AdminConsoleResponseMeta>> tcs = new TaskCompletionSource<AsyncResult<AdminConsoleResponseMeta>>();
            GetAdminConsoleLoginURL(s => { tcs.TrySetResult(s); });
            return tcs.Task;

        }
        /// <summary>
        /// Downloads {apiUrl}/AdminConsole/Login and parses the body into an
        /// AdminConsoleResponseMeta.
        /// </summary>
        private void GetAdminConsoleLoginURL(Action<AsyncResult<AdminConsoleResponseMeta>> callback)
        {
            string url = string.Format("{0}/AdminConsole/Login", apiUrl);
            DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // Unlike the other handlers here, the parse result is not checked for
                        // null, so whatever FromJSON returns is passed on as a success value.
                        callback(new AsyncResult<AdminConsoleResponseMeta>(AdminConsoleResponseMeta.FromJSON(json)));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode code = ((HttpWebResponse)e.Response).StatusCode;
                                // Only 401 and 403 get their own exception types; a 404 or any
                                // other status becomes a ServerErrorException.
                                switch (code)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<AdminConsoleResponseMeta>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<AdminConsoleResponseMeta>(new AuthorizationException(e)));
                                        break;
                                    default:
                                        callback(new AsyncResult<AdminConsoleResponseMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<AdminConsoleResponseMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<AdminConsoleResponseMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception exception)
                {
                    callback(new AsyncResult<AdminConsoleResponseMeta>(new ServerErrorException(url, exception)));
                }
            }, url, true);
        }
        /// <summary>
        /// Returns a bare int rather than an AsyncResult; the AsyncResult is handed to
        /// TrySetTaskResult to complete the task.
        /// </summary>
        public Task<Int32> GetAuditEventCount(Nullable<Guid> meetingId = null, Nullable<DateTime> start = null, Nullable<DateTime> end = null, Nullable<Guid> roomId = null)
        {
            TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
            GetAuditEventCount(s => { TrySetTaskResult<Int32>(tcs, s); }, meetingId, start, end, roomId);
            return tcs.Task;
        }
        /// <summary>
        /// Builds
        /// {apiUrl}/auditevents[/meetings/{m}][/meetingrooms/{r}]/count?userid={UserID}&amp;[start=..&amp;][end=..&amp;]
        /// and returns the TotalCount from the response. E.g. meetingId M, no room, no dates gives
        /// "{apiUrl}/auditevents/meetings/M/count?userid=U&amp;".
        /// </summary>
        public void GetAuditEventCount(Action<AsyncResult<Int32>> callback,
     Nullable<Guid> meetingId = null, Nullable<DateTime> start = null, Nullable<DateTime> end = null,
     Nullable<Guid> roomId = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}/auditevents", apiUrl);

            // The meeting and room filters are independent: when both are given, both segments
            // appear, meeting first.
            if (meetingId != null)
            {
                sb.AppendFormat("/meetings/{0}", meetingId);
            }

            if (roomId != null)
            {
                sb.AppendFormat("/meetingrooms/{0}", roomId);
            }


            // "/count" follows the optional filters, so it is always the last path segment before
            // the query.
            sb.Append("/count");
            // Every query parameter is written with a trailing "&", so the URL ends with "&" even
            // when no dates are added.
            sb.AppendFormat("?userid={0}&", UserID);

            if (start != null)
            {
                // Start and end are treated as times in the machine's local zone and converted to
                // UTC before being sent.
                DateTime start_UTC = TimeZone.CurrentTimeZone.ToUniversalTime(start.Value);
                // Sent as DateTime ticks, 100-nanosecond units since DateTime.MinValue; one day
                // after MinValue is 864000000000.
                sb.Append("start=").Append(start_UTC.Ticks).Append("&");
            }

            if (end != null)
            {
                DateTime end_UTC = TimeZone.CurrentTimeZone.ToUniversalTime(end.Value);
                sb.Append("end=").Append(end_UTC.Ticks).Append("&");
            }
            string url = sb.ToString();

            DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        String str = Encoding.UTF8.GetString(args.Result);
                        CountMeta result = CountMeta.FromJSON(str);
                        // A body that does not parse into a CountMeta is reported as a
                        // ParseException holding the raw text.
                        if (result == null)
                        {
                            callback(new AsyncResult<Int32>(new ParseException(str)));
                            return;
                        }
                        // Only TotalCount is passed on; any other fields of the CountMeta are
                        // dropped.
                        callback(new AsyncResult<Int32>(result.TotalCount));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<Int32>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    // A 404 is reported as an InvalidIDException naming UserID,
                                    // not the meeting or room id used in the path.
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<Int32>(new InvalidIDException(UserID, e)));
                                        break;
                                    default:
                                        callback(new AsyncResult<Int32>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                                return;
                            }
                            else
                            {
                                callback(new AsyncResult<Int32>(new ServerErrorException(url, args.Error)));
                                return;
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<Int32>(new ServerErrorException(url, args.Error)));
                            return;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception while decoding, parsing or inside the callback ends up here as
                    // a ServerErrorException with the URL.
                    callback(new AsyncResult<Int32>(new ServerErrorException(url.ToString(), exception)));
                }

            }, url, true);
        }
        /// <summary>
        /// Same wrapping as GetAuditEventCount: resolves to the list itself, completed through
        /// TrySetTaskResult.
        /// </summary>
        public Task<IEnumerable<AuditEventMeta>> GetAuditEvents(Nullable<Guid> meetingId = null,
      Nullable<DateTime> start = null, Nullable<DateTime> end = null, int pageNo = 1, int pageSize = DEFAULT_PAGE_SIZE, Nullable<Guid> roomId = null)
        {
            TaskCompletionSource<IEnumerable<AuditEventMeta>> tcs = new TaskCompletionSource<IEnumerable<AuditEventMeta>>();
            GetAuditEvents(s => { TrySetTaskResult<IEnumerable<AuditEventMeta>>(tcs, s); }, meetingId, start, end, pageNo, pageSize, roomId);
            return tcs.Task;
        }
        /// <summary>
        /// Builds the same path as the count call without "/count" and adds paging. E.g. pageNo 2
        /// with the default size gives "?userid=U&amp;pageNumber=2&amp;pageSize=20&amp;"; pageNo
        /// and pageSize are sent as given, without range checks.
        /// </summary>
        public void GetAuditEvents(Action<AsyncResult<IEnumerable<AuditEventMeta>>> callback,
    Nullable<Guid> meetingId = null, Nullable<DateTime> start = null, Nullable<DateTime> end = null,
    int pageNo = 1, int pageSize = DEFAULT_PAGE_SIZE, Nullable<Guid> roomId = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}/auditevents", apiUrl);

            if (meetingId != null)
            {
                sb.AppendFormat("/meetings/{0}", meetingId);
            }

            if (roomId != null)
            {
                sb.AppendFormat("/meetingrooms/{0}", roomId);
            }
            // Paging comes before the optional dates, so the query order is userid, pageNumber,
            // pageSize, start, end.
            sb.AppendFormat("?userid={0}&pageNumber={1}&pageSize={2}&", UserID, pageNo, pageSize);
            if (start != null)
            {
                // Same local-to-UTC conversion and tick encoding as the count request, so both
                // calls filter on the same time window for the same inputs.
                DateTime start_UTC = TimeZone.CurrentTimeZone.ToUniversalTime(start.Value);
                sb.Append("start=").Append(start_UTC.Ticks).Append("&");
            }

            if (end != null)
            {
                DateTime end_UTC = TimeZone.CurrentTimeZone.ToUniversalTime(end.Value);
                sb.Append("end=").Append(end_UTC.Ticks).Append("&");
            }
            string url = sb.ToString();

            DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        String str = Encoding.UTF8.GetString(args.Result);
                        // FromJSONToList returning null is the only parse failure detected; an
                        // empty list is passed on as a success.
                        var result =AuditEventMeta.FromJSONToList(str);
                        if (result == null)
                        {
                            callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new ParseException(str)));
                            return;
                        }
                        callback(new AsyncResult<IEnumerable<AuditEventMeta>>(result));
                        
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    // As in the count call, a 404 is attributed to UserID via
                                    // InvalidIDException.
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new InvalidIDException(UserID, e)));
                                        break;
                                    default:
                                        callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                                return;
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new ServerErrorException(url, args.Error)));
                                return;
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new ServerErrorException(url, args.Error)));
                            return;
                        }
                    }
                }
                catch (Exception exception)
                {
                    callback(new AsyncResult<IEnumerable<AuditEventMeta>>(new ServerErrorException(url.ToString(), exception)));
                }

            }, url, true);
        }
        /// <summary>
        /// Bookmarks a meeting by passing meetingId and leaving roomId at its default of null.
        /// </summary>
        public Task<AsyncResult<bool>> AddBookmarkMeeting(BookmarkMeta bookmarkMeta, string meetingId)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            AddBookmark(s => { tcs.TrySetResult(s); }, bookmarkMeta, meetingId);
            return tcs.Task;
        }
        /// <summary>
        /// Passes null for meetingId so the room branch in AddBookmark is the one taken.
        /// </summary>
        public Task<AsyncResult<bool>> AddBookmarkRoom(BookmarkMeta bookmarkMeta, string roomId)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            AddBookmark(s => { tcs.TrySetResult(s); }, bookmarkMeta, null, roomId);
            return tcs.Task;
        }
        /// <summary>
        /// POSTs the bookmark to {apiUrl}/[meetings/{id}/ |
        /// meetingrooms/{id}/]bookmark/{BookmarkListType}. When both ids are set, only the meeting
        /// is used; when neither is, the URL is "{apiUrl}/bookmark/{type}".
        /// </summary>
        private void AddBookmark(Action<AsyncResult<bool>> callback, BookmarkMeta bookmarkMeta, string meetingId = null, string roomId = null)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0}/", apiUrl);

            // IsNullOrEmpty means an empty id is treated the same as a missing one, so "" never
            // produces an empty path segment.
            if (!string.IsNullOrEmpty(meetingId))
            {
                sb.AppendFormat("{0}/{1}/", MEETING_URL_STRING, meetingId);
            }
            else if (!string.IsNullOrEmpty(roomId))
            {
                sb.AppendFormat("{0}/{1}/", ROOM_URL_STRING, roomId);
            }

            // The list type is taken from the meta itself, so the same meta decides both the URL
            // and the body.
            sb.AppendFormat("{0}/{1}", BOOKMARK, bookmarkMeta.BookmarkListType);

            string url = sb.ToString();

            string requestBody = bookmarkMeta.ToJSON();

            UploadStringAsync(args =>
            {
                try
                {
                    // Success needs only an error-free completion; the response body is not read
                    // or checked.
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    // Unlike the admin calls, a 400 here is reported without
                                    // reading the error body.
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<bool>(new BadRequestException(e)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new NotFoundException(e)));
                                        break;
                                    default:
                                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, requestBody, true);
        }
        /// <summary>
        /// The public order is (meetingId, bookmarkListType), but GetBookmarkList takes the list
        /// type first, so the arguments are swapped when passed on.
        /// </summary>
        public Task<AsyncResult<IEnumerable<BookmarkMeta>>> GetBookmarkListMeeting(string meetingId, string bookmarkListType)
        {
            TaskCompletionSource<AsyncResult<IEnumerable< BookmarkMeta>>> tcs = new TaskCompletionSource<AsyncResult<IEnumerable<BookmarkMeta>>>();
            GetBookmarkList(s => { tcs.TrySetResult(s); }, bookmarkListType, meetingId);
            return tcs.Task;
        }
        /// <summary>
        /// Passes null for meetingId so GetBookmarkList takes the room branch.
        /// </summary>
        public Task<AsyncResult<IEnumerable<BookmarkMeta>>> GetBookmarkListRoom(string roomId, string bookmarkListType)
        {
            TaskCompletionSource<AsyncResult<IEnumerable<BookmarkMeta>>> tcs = new TaskCompletionSource<AsyncResult<IEnumerable<BookmarkMeta>>>();
            GetBookmarkList(s => { tcs.TrySetResult(s); }, bookmarkListType,null, roomId);
            return tcs.Task;
        }
        /// <summary>
        /// Downloads the bookmark list from the same URL shape AddBookmark posts to, so a list type
        /// added there can be read back here.
        /// </summary>
        private void GetBookmarkList(Action<AsyncResult<IEnumerable<BookmarkMeta>>> callback, string bookmarkListType, string meetingId = null, string roomId = null)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0}/", apiUrl);

            if (!string.IsNullOrEmpty(meetingId))
            {
                sb.AppendFormat("{0}/{1}/", MEETING_URL_STRING, meetingId);
            }
            else if (!string.IsNullOrEmpty(roomId))
            {
                sb.AppendFormat("{0}/{1}/", ROOM_URL_STRING, roomId);
            }

            sb.AppendFormat("{0}/{1}", BOOKMARK, bookmarkListType);

            string url = sb.ToString();
            DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // A null list from FromJSONToList is reported as a ParseException with the
                        // raw JSON.
                        List<BookmarkMeta> result = BookmarkMeta.FromJSONToList(json);
                        if (result == null)
                        {
                            callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new ParseException(json)));
                            return;
                        }
                        callback(new AsyncResult<IEnumerable<BookmarkMeta>>(result));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                // There is no NotFound case here: a 404 falls to the default
                                // branch and becomes a ServerErrorException.
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new BadRequestException(e)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new AuthorizationException(e)));
                                        break;
                                    default:
                                        callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<IEnumerable<BookmarkMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, true);
        }
        /// <summary>
        /// Passes bookmarkId first and meetingId second, leaving roomId at its default.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteBookmarkMeeting(string meetingId, string bookmarkId)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            DeleteBookmark(s => { tcs.TrySetResult(s); }, bookmarkId, meetingId);
            return tcs.Task;
        }
        /// <summary>
        /// Passes null for meetingId and the room id as the fourth argument, mirroring the room
        /// variants of add and list.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteBookmarkRoom(string roomId, string bookmarkId)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            DeleteBookmark(s => { tcs.TrySetResult(s); }, bookmarkId, null, roomId);
            return tcs.Task;
        }
    }
}
