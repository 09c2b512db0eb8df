/*
 * Builds REST requests for file chapters, automatic chapter splitting, font information, and
 * meeting self-booking settings and participants, then turns each response into an AsyncResult.
 * Each public method creates a TaskCompletionSource, calls a private overload whose callback
 * completes that task, and returns the task. The private overload builds the URL from apiUrl plus
 * escaped path and query values and hands it to a shared transfer helper: DownloadDataAsync,
 * UploadDataAsync or UploadStringAsync. In the completion handler it either parses the UTF-8 JSON
 * body into a meta object or maps the failure to a typed exception. Failures reach the caller as
 * an AsyncResult that carries an exception, so callers inspect the result after awaiting instead
 * of wrapping the await in try/catch.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        //Get FileChapters
        private void GetFileChapters(Action<AsyncResult<List<FileChapterMeta>>> callback, string fileId, string apiKeyUserId = null)
        {
            // Fetches one file's chapter list. fileId is percent-escaped so characters such as
            // spaces or slashes stay inside one path segment; for example, fileId "a b" gives
            // {apiUrl}/files/a%20b/chapters.
            StringBuilder requestUrl = new StringBuilder(apiUrl).Append("/files/").Append(Uri.EscapeDataString(fileId)).Append("/chapters");
            // A null or empty apiKeyUserId leaves the URL without a query string. Otherwise
            // ?userId=<escaped id> is the only query parameter, so it can safely open with '?'.
            if (!string.IsNullOrEmpty(apiKeyUserId))
            {
                requestUrl.Append("?userId=").Append(Uri.EscapeDataString(apiKeyUserId));
            }

            // The finished URL is kept in a local so every error path below can report the exact
            // request that failed through ServerErrorException.
            string url = requestUrl.ToString();

            // This handler runs when the download completes. In the code below, args.Error being
            // null is treated as success, and args.Result then holds the raw response bytes.
            DownloadDataAsync((args) =>
            {
                // The whole handler is wrapped so that decoding, parsing or casting failures still
                // end in a callback with a ServerErrorException. If the callback itself throws,
                // the catch calls it a second time; the Task wrappers tolerate this because
                // TrySetResult ignores a second result.
                try
                {
                    if (args.Error == null)
                    {
                        //解析 response
                        string jsonString = Encoding.UTF8.GetString(args.Result);

                        // FromJSONToList returns null for a body it cannot read. A non-null list
                        // counts as success, even when it is empty.
                        List<FileChapterMeta> fileChapters = FileChapterMeta.FromJSONToList(jsonString);
                        if (null == fileChapters)
                        {
                            //解析 response 失敗
                            var parseException = new ParseException(jsonString);
                            // The raw JSON text is stored on the ParseException so the caller can
                            // see the body that failed to parse.
                            callback(new AsyncResult<List<FileChapterMeta>>(parseException));
                        }
                        else
                        {
                            // The parsed list is passed to the callback as is, wrapped in a
                            // successful AsyncResult.
                            callback(new AsyncResult<List<FileChapterMeta>>(fileChapters));
                        }
                    }
                    else
                    {
                        // Only a WebException can carry an HTTP status. Any other error type goes
                        // to ServerErrorException, as does a WebException without a protocol
                        // status, such as a timeout or a name-resolution failure.
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;

                            // ProtocolError means the server answered with a non-success status.
                            // webException.Response is then cast to HttpWebResponse, and its
                            // StatusCode picks the exception type below.
                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;

                                // Mapping for this endpoint: 400 becomes BadRequestException, 401
                                // becomes InvalidSessionException, and 403 becomes
                                // AuthorizationException. Every other status, 404 included,
                                // becomes ServerErrorException with the URL.
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new BadRequestException(webException)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        // AuthorizationKey is read when the handler runs, not when
                                        // the URL was built, so the exception records the key in
                                        // use at the moment of failure.
                                        callback(new AsyncResult<List<FileChapterMeta>>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new AuthorizationException(webException)));
                                        break;
                                    default:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<List<FileChapterMeta>>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<List<FileChapterMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<List<FileChapterMeta>>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);
        }

        /// <summary>
        /// Asks the server to split a file into chapters automatically, scoped to a meeting. It
        /// passes MEETING_URL_STRING so the private overload sends the optional id under the
        /// meetingId query name.
        /// </summary>
        public Task<AsyncResult<bool>> AutoSplittingFileChapter(string fileId, string splittingType, string meetingId = null, bool toFillName = true, bool toFillMemo = true)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();

            // The callback only forwards the AsyncResult into the task. TrySetResult is used so a
            // repeated callback cannot throw.
            AutoSplittingFileChapter((s) =>
            {
                tcs.TrySetResult(s);
            },
                fileId, splittingType, MEETING_URL_STRING, meetingId, toFillName, toFillMemo);

            // The task is returned at once and completes only when the callback above runs.
            return tcs.Task;
        }

        /// <summary>
        /// Same request as the meeting variant, but ROOM_URL_STRING makes the overload send the id
        /// as roomId. A null or empty roomId sends neither parameter.
        /// </summary>
        public Task<AsyncResult<bool>> AutoSplittingFileChapterForMeetingRoom(string fileId, string splittingType, string roomId = null, bool toFillName = true, bool toFillMemo = true)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();

            AutoSplittingFileChapter((s) =>
            {
                tcs.TrySetResult(s);
            },
                fileId, splittingType, ROOM_URL_STRING, roomId, toFillName, toFillMemo);

            return tcs.Task;
        }

        //AutoSplittingFileChapter
        private void AutoSplittingFileChapter(Action<AsyncResult<bool>> callback, string fileId, string splittingType, string fileChapterTarget, string meetingOrRoomId = null, bool toFillName = true, bool toFillMemo = true)
        {
            // Builds the auto-splitting URL with three fixed query parameters;
            // StringBuilder.Append on a bool writes True or False. Example: fileId "f 1",
            // splittingType "x", toFillName true and toFillMemo false give
            // {apiUrl}/files/f%201/autoSplittingChapters?splittingType=x&FillChapterName=True&FillMemo=False.
            StringBuilder requestUrl = new StringBuilder(apiUrl).Append("/files/").Append(Uri.EscapeDataString(fileId)).Append("/autoSplittingChapters")
                .Append("?splittingType=").Append(splittingType).Append("&FillChapterName=").Append(toFillName).Append("&FillMemo=").Append(toFillMemo);

            // fileChapterTarget picks the query name that carries the id. With meetingOrRoomId
            // "m1" and MEETING_URL_STRING, the example above gains &meetingId=m1. An empty id, or
            // a target matching neither constant, adds nothing.
            if (!string.IsNullOrEmpty(meetingOrRoomId) && fileChapterTarget.Equals(MEETING_URL_STRING))
            {
                requestUrl.Append("&meetingId=").Append(Uri.EscapeDataString(meetingOrRoomId));
            }
            else if (!string.IsNullOrEmpty(meetingOrRoomId) && fileChapterTarget.Equals(ROOM_URL_STRING))
            {
                requestUrl.Append("&roomId=").Append(Uri.EscapeDataString(meetingOrRoomId));
            }

            string url = requestUrl.ToString();

            // The request is sent with PUT_METHOD. The response body is not read on success, so
            // success is decided only by the absence of an error.
            UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // In this method true is the only success value. Failures never yield
                        // false; they yield an AsyncResult carrying an exception.
                        callback(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;

                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;
                                // The status code is read once into a local because the 400 branch
                                // also needs the response object for its body.
                                HttpStatusCode statusCode = response.StatusCode;

                                switch (statusCode)
                                {
                                    // Unlike the other handlers here, this one reads the error
                                    // body for 400. The bytes from GetBody are decoded as UTF-8
                                    // and parsed into ErrorCauseMeta, which is attached to the
                                    // BadRequestException.
                                    case HttpStatusCode.BadRequest:
                                        var body = GetBody(webException.Response);
                                        // When GetBody returns null there is nothing to parse, so
                                        // the exception is built without an ErrorCauseMeta.
                                        if (null != body)
                                        {
                                            var jsonString = Encoding.UTF8.GetString(body);
                                            ErrorCauseMeta errorCauseMeta = ErrorCauseMeta.FromJSON(jsonString);
                                            callback(new AsyncResult<bool>(new BadRequestException(webException, errorCauseMeta)));
                                        }
                                        else
                                        {
                                            callback(new AsyncResult<bool>(new BadRequestException(webException)));
                                        }
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(webException)));
                                        break;
                                    // 404 maps to NotFoundException here, while GetFileChapters
                                    // folds 404 into ServerErrorException.
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new NotFoundException(webException)));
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
                catch (Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, e)));
                }
            },
            url, PUT_METHOD);
        }

        /// <summary>
        /// Fetches font information, optionally for one named font. The task yields a FontInfoMeta,
        /// a ParseException, or a mapped error.
        /// </summary>
        public Task<AsyncResult<FontInfoMeta>> GetFontInfo(string font)
        {
            TaskCompletionSource<AsyncResult<FontInfoMeta>> tcs = new TaskCompletionSource<AsyncResult<FontInfoMeta>>();

            GetFontInfo((s) =>
            {
                tcs.TrySetResult(s);
            }, font);

            return tcs.Task;
        }

        //GetFontInfo
        private void GetFontInfo(Action<AsyncResult<FontInfoMeta>> callback, string font)
        {
            var builder = new StringBuilder();
            // The base URL is {apiUrl}/fontInfo with no path segment for the font.
            builder.AppendFormat("{0}/fontInfo", apiUrl);

            // A null, empty or whitespace-only font sends the bare /fontInfo request with no query
            // string.
            if (!string.IsNullOrWhiteSpace(font))
            {
                // Example: font "Arial" gives {apiUrl}/fontInfo?font=Arial.
                builder.AppendFormat("?font={0}", font);
            }

            string url = builder.ToString();

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        //解析 response
                        string jsonString = Encoding.UTF8.GetString(args.Result);

                        // A null from FontInfoMeta.FromJSON means the body could not be read as
                        // font information. It becomes a ParseException carrying the text.
                        FontInfoMeta fontInfo = FontInfoMeta.FromJSON(jsonString);
                        if (null == fontInfo)
                        {
                            //解析 response 失敗
                            var parseException = new ParseException(jsonString);
                            callback(new AsyncResult<FontInfoMeta>(parseException));
                        }
                        else
                        {
                            callback(new AsyncResult<FontInfoMeta>(fontInfo));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;
                            var body = GetBody(webException.Response);

                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;

                                // Font errors map differently from the other endpoints. 401
                                // becomes InvalidSessionException and 404 becomes
                                // InvalidFontException; every other status, 400 and 403 included,
                                // becomes ServerErrorException.
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<FontInfoMeta>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<FontInfoMeta>(new InvalidFontException(webException)));
                                        break;
                                    default:
                                        callback(new AsyncResult<FontInfoMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<FontInfoMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<FontInfoMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<FontInfoMeta>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);
        }

        /// <summary>
        /// Creates or edits a meeting's self-booking settings by sending the original and the
        /// changed settings together. The task yields the settings object the server returns.
        /// </summary>
        public Task<AsyncResult<SelfBookingSettingMeta>> CreateOrEditSelfBookingMeetingSetting(SelfBookingSettingMeta originalSelfBookingSettingMeta,
            SelfBookingSettingMeta changedSelfBookingSettingMeta, string meetingId, string userId = null, bool? delegateOrganizer = false)
        {
            TaskCompletionSource<AsyncResult<SelfBookingSettingMeta>> tcs = new TaskCompletionSource<AsyncResult<SelfBookingSettingMeta>>();

            CreateOrEditSelfBookingMeetingSetting((s) =>
            {
                tcs.TrySetResult(s);
            }, originalSelfBookingSettingMeta, changedSelfBookingSettingMeta, meetingId, userId, delegateOrganizer);

            return tcs.Task;
        }

        //CreateOrEditSelfBookingMeetingSetting
        private void CreateOrEditSelfBookingMeetingSetting(Action<AsyncResult<SelfBookingSettingMeta>> callback, SelfBookingSettingMeta originalSelfBookingSettingMeta,
            SelfBookingSettingMeta changedSelfBookingSettingMeta, string meetingId, string userId = null, bool? delegateOrganizer = false)
        {
            // The query string depends on two optional values. userId "u1" with the default
            // delegateOrganizer of false gives ?userid=u1&delegateOrganizer=False, and userId null
            // gives ?delegateOrganizer=False. Only an explicit null delegateOrganizer drops that
            // parameter; if userId is also absent, the URL ends at /settings/.
            StringBuilder requestUrl = new StringBuilder(apiUrl).Append("/meetings/").Append(Uri.EscapeDataString(meetingId)).Append("/selfbooking/settings/");
            if (!string.IsNullOrEmpty(userId))
            {
                requestUrl.Append("?userid=").Append(Uri.EscapeDataString(userId));
                // delegateOrganizer joins with '&' here because userid has already opened the
                // query string.
                if (delegateOrganizer != null)
                {
                    requestUrl.Append("&delegateOrganizer=").Append(delegateOrganizer.Value);
                }
            }
            else if (delegateOrganizer != null)
            {
                // Without userid, delegateOrganizer has to open the query string itself with '?'.
                requestUrl.Append("?delegateOrganizer=").Append(delegateOrganizer.Value);
            }

            string url = requestUrl.ToString();

            // The body is a Before/After pair serialized to a JSON string before the request
            // starts. Later changes to either meta object therefore do not change what is sent.
            SelfBookingSettingPatchMeta patchMeta = new SelfBookingSettingPatchMeta { Before = originalSelfBookingSettingMeta, After = changedSelfBookingSettingMeta };
            string requestJsonString = patchMeta.ToJSON();

            // Sent with PATCH_METHOD and the JSON text as the body. On success the response body
            // is expected to hold the resulting settings.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        //解析 response
                        string jsonString = Encoding.UTF8.GetString(args.Result);

                        // The response is parsed as a single SelfBookingSettingMeta. A null result
                        // means it could not be read and becomes a ParseException.
                        SelfBookingSettingMeta aactivityType = SelfBookingSettingMeta.FromJSON(jsonString);
                        if (null == aactivityType)
                        {
                            //解析 response 失敗
                            var parseException = new ParseException(jsonString);
                            callback(new AsyncResult<SelfBookingSettingMeta>(parseException));
                        }
                        else
                        {
                            // The caller receives the settings the server sent back, not the
                            // locally changed copy passed in.
                            callback(new AsyncResult<SelfBookingSettingMeta>(aactivityType));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;

                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;

                                // This endpoint maps 400, 401, 403 and 404 to their own exceptions
                                // and maps 413 (RequestEntityTooLarge) to TooManyRequestException.
                                // Other statuses become ServerErrorException.
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new BadRequestException(webException)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new AuthorizationException(webException)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new NotFoundException(webException)));
                                        break;
                                    case HttpStatusCode.RequestEntityTooLarge:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new TooManyRequestException(webException)));
                                        break;
                                    default:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, e)));
                }
            }, url, PATCH_METHOD, requestJsonString, true);
        }

        //GetSelfBookingMeetingSetting
        public Task<AsyncResult<SelfBookingSettingMeta>> GetSelfBookingMeetingSetting(string meetingId, string userId = null, bool? delegateOrganizer = false)
        {
            // Reads the current self-booking settings of a meeting. The task yields the settings,
            // a ParseException, or a mapped error.
            TaskCompletionSource<AsyncResult<SelfBookingSettingMeta>> tcs = new TaskCompletionSource<AsyncResult<SelfBookingSettingMeta>>();

            GetSelfBookingMeetingSetting((s) =>
            {
                tcs.TrySetResult(s);
            }, meetingId, userId, delegateOrganizer);

            return tcs.Task;
        }

        /// <summary>
        /// Private callback form of the read. It builds the same URL as the create-or-edit and
        /// delete calls, so the three requests differ only in method and body.
        /// </summary>
        private void GetSelfBookingMeetingSetting(Action<AsyncResult<SelfBookingSettingMeta>> callback, string meetingId, string userId = null, bool? delegateOrganizer = false)
        {
            // The query rules match the create-or-edit request: userid first when present, then
            // delegateOrganizer unless it is null.
            StringBuilder requestUrl = new StringBuilder(apiUrl).Append("/meetings/").Append(Uri.EscapeDataString(meetingId)).Append("/selfbooking/settings/");
            if (!string.IsNullOrEmpty(userId))
            {
                requestUrl.Append("?userid=").Append(Uri.EscapeDataString(userId));
                if (delegateOrganizer != null)
                {
                    requestUrl.Append("&delegateOrganizer=").Append(delegateOrganizer.Value);
                }
            } else if (delegateOrganizer != null)
            {
                requestUrl.Append("?delegateOrganizer=").Append(delegateOrganizer.Value);
            }

            string url = requestUrl.ToString();

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        //解析 response
                        string jsonString = Encoding.UTF8.GetString(args.Result);

                        // A null parse result becomes a ParseException holding the raw JSON; a
                        // non-null result is passed on as the settings.
                        SelfBookingSettingMeta activityTypes = SelfBookingSettingMeta.FromJSON(jsonString);
                        if (null == activityTypes)
                        {
                            //解析 response 失敗
                            var parseException = new ParseException(jsonString);
                            callback(new AsyncResult<SelfBookingSettingMeta>(parseException));
                        }
                        else
                        {
                            callback(new AsyncResult<SelfBookingSettingMeta>(activityTypes));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;

                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;

                                // This read has no 400 case. 401, 403 and 404 get their own
                                // exceptions, and anything else becomes a ServerErrorException.
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new AuthorizationException(webException)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new NotFoundException(webException)));
                                        break;
                                    default:
                                        callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<SelfBookingSettingMeta>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);
        }

        //DeleteSelfBookingMeetingSetting
        public Task<AsyncResult<bool>> DeleteSelfBookingMeetingSetting(string meetingId, string userId = null, bool? delegateOrganizer = false)
        {
            // Deletes a meeting's self-booking settings. The task yields true on success, or an
            // AsyncResult carrying the mapped error.
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();

            DeleteSelfBookingMeetingSetting((s) =>
            {
                tcs.TrySetResult(s);
            }, meetingId, userId, delegateOrganizer);

            return tcs.Task;
        }

        private void DeleteSelfBookingMeetingSetting(Action<AsyncResult<bool>> callback, string meetingId, string userId = null, bool? delegateOrganizer = false)
        {
            // Same settings URL and query rules as the read and create-or-edit calls.
            StringBuilder requestUrl = new StringBuilder(apiUrl).Append("/meetings/").Append(Uri.EscapeDataString(meetingId)).Append("/selfbooking/settings/");
            if (!string.IsNullOrEmpty(userId))
            {
                requestUrl.Append("?userid=").Append(Uri.EscapeDataString(userId));
                if (delegateOrganizer != null)
                {
                    requestUrl.Append("&delegateOrganizer=").Append(delegateOrganizer.Value);
                }
            }
            else if (delegateOrganizer != null)
            {
                requestUrl.Append("?delegateOrganizer=").Append(delegateOrganizer.Value);
            }

            string url = requestUrl.ToString();

            // The delete goes through the string-upload helper with DELETE_METHOD and an empty
            // string as the body. Any response without an error counts as success, and its body is
            // ignored.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;

                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;

                                // 401, 403 and 404 map to their own exceptions. Every other
                                // status, 400 included, becomes ServerErrorException.
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(webException)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new NotFoundException(webException)));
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
                catch (Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, e)));
                }
            }, url, DELETE_METHOD, "", true);
        }

        /// <summary>
        /// Lists the participants who self-booked a meeting, optionally filtered by status. The
        /// task yields them as an IEnumerable backed by the parsed list.
        /// </summary>
        public Task<AsyncResult<IEnumerable<SelfBookingParticipantMeta>>> GetSelfBookingMeetingParticipants(string meetingId, string status = null
            , string userId = null, bool? delegateOrganizer = false)
        {
            TaskCompletionSource<AsyncResult<IEnumerable<SelfBookingParticipantMeta>>> tcs = new TaskCompletionSource<AsyncResult<IEnumerable<SelfBookingParticipantMeta>>>();

            GetSelfBookingMeetingParticipants((s) =>
            {
                tcs.TrySetResult(s);
            }, meetingId, status, userId, delegateOrganizer);

            return tcs.Task;
        }

        private void GetSelfBookingMeetingParticipants(Action<AsyncResult<IEnumerable<SelfBookingParticipantMeta>>> callback, string meetingId, string status = null
            , string userId = null, bool? delegateOrganizer = false)
        {
            // The path already ends with '?', so the parameters below add no leading '?'. When
            // status is given it is written with a trailing '&' so a following parameter can join
            // it.
            StringBuilder requestUrl = new StringBuilder(apiUrl).Append("/meetings/").Append(Uri.EscapeDataString(meetingId)).Append("/selfbooking/Participants/?");

            if (!string.IsNullOrEmpty(status))
            {
                requestUrl.Append("Status=").Append(Uri.EscapeDataString(status)).Append("&");
            }
            if (!string.IsNullOrEmpty(userId))
            {
                requestUrl.Append("userid=").Append(Uri.EscapeDataString(userId));
                // userid comes before delegateOrganizer, so delegateOrganizer is joined with '&'.
                if (delegateOrganizer != null)
                {
                    requestUrl.Append("&delegateOrganizer=").Append(delegateOrganizer.Value);
                }
            }
            else if (delegateOrganizer != null)
            {
                // Example: status "a", no userId and delegateOrganizer false give
                // .../Participants/?Status=a&delegateOrganizer=False. With neither status nor
                // userId the URL is .../Participants/?delegateOrganizer=False.
                requestUrl.Append("delegateOrganizer=").Append(delegateOrganizer.Value);
            }

            string url = requestUrl.ToString();

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        //解析 response
                        string jsonString = Encoding.UTF8.GetString(args.Result);

                        // The body is parsed into a List<SelfBookingParticipantMeta> and handed
                        // out as IEnumerable. A null from the parser becomes a ParseException.
                        List<SelfBookingParticipantMeta> selfBookingMeetingParticipantMetas = SelfBookingParticipantMeta.FromJSONToList(jsonString);
                        if (null == selfBookingMeetingParticipantMetas)
                        {
                            //解析 response 失敗
                            var parseException = new ParseException(jsonString);
                            callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(parseException));
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(selfBookingMeetingParticipantMetas));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;

                            if (WebExceptionStatus.ProtocolError == webException.Status)
                            {
                                //Https protocol error
                                HttpWebResponse response = (HttpWebResponse)webException.Response;

                                // 401, 403 and 404 map to their own exceptions; everything else
                                // becomes ServerErrorException.
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new InvalidSessionException(AuthorizationKey, webException)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new AuthorizationException(webException)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new NotFoundException(webException)));
                                        break;
                                    default:
                                        callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<IEnumerable<SelfBookingParticipantMeta>>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);
        }

        //PatchSelfBookingMeetingParticipantRemarks
        public Task<AsyncResult<SelfBookingParticipantRemarksMeta>> PatchSelfBookingMeetingParticipantRemarks(SelfBookingParticipantRemarksMeta originalSelfBookingParticipantMeta,
            SelfBookingParticipantRemarksMeta changedSelfBookingParticipantMeta, string meetingId, string selfbookedUserId = null, string userId = null, bool? delegateOrganizer = false)
        {
            // Updates a participant's remarks by passing the original and changed remarks along
            // with the meeting id, the self-booked user's id and the same userId and
            // delegateOrganizer options used by the settings calls.
            TaskCompletionSource<AsyncResult<SelfBookingParticipantRemarksMeta>> tcs = new TaskCompletionSource<AsyncResult<SelfBookingParticipantRemarksMeta>>();

            PatchSelfBookingMeetingParticipantRemarks((s) =>
            {
                tcs.TrySetResult(s);
            }, originalSelfBookingParticipantMeta, changedSelfBookingParticipantMeta, meetingId, selfbookedUserId, userId, delegateOrganizer);

            // As with the other wrappers, callers await this task and then inspect the AsyncResult
            // for either the updated remarks or an exception.
            return tcs.Task;
        }
    }
}
