/*
 * Sends REST requests for bookmark deletion and reordering, browser keys, chat lists, chat
 * messages, chat file downloads and client logs. Most public methods return a Task. Each creates a
 * TaskCompletionSource and hands a completion lambda to a private overload with the same name,
 * which does the real work. That overload builds the URL from apiUrl, the ids and the current
 * UserID, then starts the request through UploadStringAsync, DownloadDataAsync or
 * DownloadFileWithFileName. When the request completes, success decodes the UTF-8 JSON body into a
 * meta object. An HTTP protocol error with a known status code becomes a typed exception. Any
 * other error, or an exception thrown while mapping, becomes a ServerErrorException that carries
 * the request URL.
 */
namespace MelviNor.Client.RestApiClient.Implementation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using MelviNor.Client.NetworkFramework;
    using MelviNor.Client.RestApiClient.MetaData;

    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region 북마크 목록 DELETE
        /// <summary>
        /// Deletes one bookmark by sending DELETE to base/[MEETING_URL_STRING/meetingId/ or
        /// ROOM_URL_STRING/roomId/]BOOKMARK/bookmarkId. For example, meetingId "m1" and bookmarkId
        /// "b1" produce base/MEETING_URL_STRING/m1/BOOKMARK/b1. With both ids null or empty, the
        /// bookmark segment sits directly under apiUrl. The result carries true on success; the
        /// response body is never read.
        /// </summary>
        private void DeleteBookmark(Action<AsyncResult<bool>> callback, string bookmarkId, string meetingId = null, string roomId = null)
        {
            StringBuilder urlBuilder = new StringBuilder();
            // The trailing slash lets each later segment append without a leading slash of its
            // own, so the parts join with exactly one separator.
            urlBuilder.AppendFormat("{0}/", this.apiUrl);
            // The meeting id is checked first, so when both ids are given the room id is ignored.
            if (!string.IsNullOrEmpty(meetingId))
            {
                urlBuilder.AppendFormat("{0}/{1}/", MEETING_URL_STRING, meetingId);
            }
            else if (!string.IsNullOrEmpty(roomId))
            {
                urlBuilder.AppendFormat("{0}/{1}/", ROOM_URL_STRING, roomId);
            }

            urlBuilder.AppendFormat("{0}/{1}", BOOKMARK, bookmarkId);
            string requestUrl = urlBuilder.ToString();

            // The request body is an empty string because the delete is identified entirely by the
            // URL.
            UploadStringAsync(
                callback: new Action<NFDataCompletedEventArgs>(args =>
                {
                    // The try keeps any exception raised while mapping the outcome from escaping
                    // the completion handler. One example is a failed cast of exception.Response.
                    // Such an exception is reported through the callback as a
                    // ServerErrorException.
                    try
                    {
                        if (args.Error == null)
                        {
                            // A successful DELETE needs no payload, so the result is simply true,
                            // marked as not cancelled.
                            callback(new AsyncResult<bool>(result: true, cancelled: false));
                        }
                        else if (args.Error is WebException exception)
                        {
                            // Only ProtocolError means the server answered with an HTTP status.
                            // Other statuses, such as a timeout or a connection failure, have no
                            // status code to switch on and fall through to the generic error
                            // below.
                            if (exception.Status == WebExceptionStatus.ProtocolError)
                            {
                                // The response is cast to HttpWebResponse to read the status code.
                                // If the cast fails, the catch block reports a
                                // ServerErrorException instead.
                                switch (((HttpWebResponse)exception.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<bool>(new BadRequestException(exception)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, exception)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(exception)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        // A 404 is reported against the bookmark id, telling the
                                        // caller which id the server did not recognise.
                                        callback(new AsyncResult<bool>(new InvalidIDException(bookmarkId, exception)));
                                        return;
                                }
                            }

                            // Reached for protocol errors whose status code is not one of the four
                            // cases above, such as 500, and for non-protocol WebExceptions.
                            callback(new AsyncResult<bool>(new ServerErrorException(requestUrl, exception)));
                        }
                        else
                        {
                            // Errors that are not WebExceptions are wrapped with the request URL,
                            // so the caller can see which call failed.
                            callback(new AsyncResult<bool>(new ServerErrorException(requestUrl, args.Error)));
                        }
                    }
                    catch (Exception exception)
                    {
                        // Covers exceptions raised while classifying the error, for example when
                        // reading the response status.
                        callback(new AsyncResult<bool>(new ServerErrorException(requestUrl, exception)));
                    }
                }),
                url: requestUrl,
                method: DELETE_METHOD,
                dataString: "",
                requestType: true);
        }

    #endregion

        #region 북마크 목록 Patch
        /// <summary>
        /// Reorders a meeting's bookmark list and exposes the callback result as a Task. The task
        /// completes with whatever AsyncResult the private method reports, whether success or
        /// error.
        /// </summary>
        public Task<AsyncResult<BookmarkGuidListMeta>> ChangeBookmarkOrderListMeeting(BookmarkGuidListMeta before, BookmarkGuidListMeta after, string meetingId, string bookmarkListType)
        {
            var task = new TaskCompletionSource<AsyncResult<BookmarkGuidListMeta>>();
            ChangeBookmarkOrderList(
                callback: new Action<AsyncResult<BookmarkGuidListMeta>>(result =>
                {
                    // TrySetResult is used so that a second callback invocation, if one happens,
                    // is ignored instead of throwing InvalidOperationException.
                    task.TrySetResult(result);
                }),
                before: before,
                after: after,
                bookmarkListType: bookmarkListType,
                meetingId: meetingId);

            return task.Task;
        }

        /// <summary>
        /// Room variant of the reorder call. Its arguments are positional, so null must fill the
        /// meetingId slot for roomId to land in the last parameter.
        /// </summary>
        public Task<AsyncResult<BookmarkGuidListMeta>> ChangeBookmarkOrderListRoom(BookmarkGuidListMeta before, BookmarkGuidListMeta after, string roomId, string bookmarkListType)
        {
            var task = new TaskCompletionSource<AsyncResult<BookmarkGuidListMeta>>();
            // meetingId is passed as null, so the URL builder takes the room branch. A non-empty
            // meetingId would override roomId.
            this.ChangeBookmarkOrderList(
                new Action<AsyncResult<BookmarkGuidListMeta>>(result =>
                {
                    task.TrySetResult(result);
                }),
                before,
                after,
                bookmarkListType,
                null,
                roomId);

            return task.Task;
        }

        /// <summary>
        /// Sends a PATCH to base/[meeting or room segment]/BOOKMARK/bookmarkListType/order. The
        /// body holds the list order before and after the change. The server's reply is parsed as
        /// the resulting BookmarkGuidListMeta and passed to the callback.
        /// </summary>
        private void ChangeBookmarkOrderList(Action<AsyncResult<BookmarkGuidListMeta>> callback, BookmarkGuidListMeta before, BookmarkGuidListMeta after, string bookmarkListType, string meetingId = null, string roomId = null)
        {
            StringBuilder urlBuilder = new StringBuilder();
            urlBuilder.AppendFormat("{0}/", this.apiUrl);
            // The same precedence applies as for deletion: a non-empty meetingId wins over roomId.
            if (!string.IsNullOrEmpty(meetingId))
            {
                urlBuilder.AppendFormat("{0}/{1}/", MEETING_URL_STRING, meetingId);
            }
            else if (!string.IsNullOrEmpty(roomId))
            {
                urlBuilder.AppendFormat("{0}/{1}/", ROOM_URL_STRING, roomId);
            }

            // For example, roomId "r1" and bookmarkListType "t" give
            // base/ROOM_URL_STRING/r1/BOOKMARK/t/order. The list type is inserted without
            // escaping.
            urlBuilder.AppendFormat("{0}/{1}/order", BOOKMARK, bookmarkListType);
            string requestUrl = urlBuilder.ToString();
            // Both orderings are wrapped in one object, which is serialised with ToJSON when the
            // request starts and sent as the PATCH body.
            var bookmarkPatchChangeListOrderMeta = new BookmarkPatchListOrderMeta
            {
                Before = before,
                After = after
            };
            UploadStringAsync(
                callback: new Action<NFDataCompletedEventArgs>(args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            // The raw response bytes are decoded as UTF-8 before JSON parsing.
                            string resultJSONString = Encoding.UTF8.GetString(args.Result);
                            BookmarkGuidListMeta resultMeta = BookmarkGuidListMeta.FromJSON(resultJSONString);

                            // A null parse result is reported as a ParseException carrying the raw
                            // text, so the caller can inspect what the server returned.
                            if (resultMeta == null)
                            {
                                callback(new AsyncResult<BookmarkGuidListMeta>(new ParseException(resultJSONString)));
                                return;
                            }

                            callback(new AsyncResult<BookmarkGuidListMeta>(resultMeta, false));
                            return;
                        }
                        else if (args.Error is WebException exception)
                        {
                            if (exception.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)exception.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<BookmarkGuidListMeta>(new BadRequestException(exception)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<BookmarkGuidListMeta>(new InvalidSessionException(this.AuthorizationKey, exception)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<BookmarkGuidListMeta>(new AuthorizationException(exception)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        // Here a 404 becomes a NotFoundException, whereas deletion
                                        // reports an InvalidIDException naming the bookmark id.
                                        callback(new AsyncResult<BookmarkGuidListMeta>(new NotFoundException(exception)));
                                        return;
                                }
                            }
                        }
                        // Only error paths reach this point, because the success branch returns.
                        // It covers non-protocol WebExceptions and status codes not handled by the
                        // switch, and passes the original args.Error.
                        callback(new AsyncResult<BookmarkGuidListMeta>(new ServerErrorException(requestUrl, args.Error)));
                    }
                    catch (Exception exception)
                    {
                        callback(new AsyncResult<BookmarkGuidListMeta>(new ServerErrorException(requestUrl, exception)));
                    }
                }),
                url: requestUrl,
                method: PATCH_METHOD,
                dataString: bookmarkPatchChangeListOrderMeta.ToJSON(),
                requestType: true);
        }
        #endregion

        #region 브라우저
        /// <summary>
        /// Requests a browser key for the fixed page BrowserPage_SurveyAnswer and returns the
        /// callback result as a Task.
        /// </summary>
        public Task<AsyncResult<BrowserMeta>> GetBrowserKeyForSurveyGroupAnswer()
        {
            var task = new TaskCompletionSource<AsyncResult<BrowserMeta>>();
            this.GetBrowserKey(
                new Action<AsyncResult<BrowserMeta>>(result =>
                {
                    task.TrySetResult(result);
                }),
                BrowserPage_SurveyAnswer);
            return task.Task;
        }

        /// <summary>
        /// Same as the survey-answer request, but for the fixed page BrowserPage_ViewSurveyList.
        /// </summary>
        public Task<AsyncResult<BrowserMeta>> GetBrowserKeyForSurveyGroup()
        {
            var task = new TaskCompletionSource<AsyncResult<BrowserMeta>>();
            this.GetBrowserKey(
                new Action<AsyncResult<BrowserMeta>>(result =>
                {
                    task.TrySetResult(result);
                }),
                BrowserPage_ViewSurveyList);
            return task.Task;
        }

        /// <summary>
        /// Lets the caller name any page. The string is placed into the URL as given, so it must
        /// already be valid as a path segment.
        /// </summary>
        public Task<AsyncResult<BrowserMeta>> GetBrowserKeyForTOBPage(string page)
        {
            var task = new TaskCompletionSource<AsyncResult<BrowserMeta>>();
            this.GetBrowserKey(
                new Action<AsyncResult<BrowserMeta>>(result =>
                {
                    task.TrySetResult(result);
                }),
                page);
            return task.Task;
        }

        /// <summary>
        /// Sends a GET to base/users/UserID/BrowserKey/page, always for the user stored on this
        /// instance, and parses the reply into a BrowserMeta.
        /// </summary>
        private void GetBrowserKey(Action<AsyncResult<BrowserMeta>> callback, string page)
        {
            StringBuilder urlBuilder = new StringBuilder();
            // For example, UserID "u1" and page "p" give base/users/u1/BrowserKey/p.
            urlBuilder.AppendFormat("{0}/users/{1}/BrowserKey/{2}", this.apiUrl, this.UserID, page);
            string requestUrl = urlBuilder.ToString();
            
            this.DownloadDataAsync(
                callback: new Action<NFDataCompletedEventArgs>(args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string resultJSONString = Encoding.UTF8.GetString(args.Result);
                            // The parsed BrowserMeta is handed straight to the callback as a
                            // successful result.
                            BrowserMeta resultMeta = BrowserMeta.FromJSON(resultJSONString);
                            callback(new AsyncResult<BrowserMeta>(resultMeta, false));
                            return;
                        }
                        else if (args.Error is WebException exception)
                        {
                            if (exception.Status == WebExceptionStatus.ProtocolError)
                            {
                                // Only 401 and 403 get dedicated exceptions here. Every other
                                // status, including 404, becomes a ServerErrorException.
                                switch (((HttpWebResponse)exception.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<BrowserMeta>(new InvalidSessionException(this.AuthorizationKey, exception)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<BrowserMeta>(new AuthorizationException(exception)));
                                        return;
                                }
                            }
                        }
                        // Reached for any error that the switch does not return on, with the
                        // original error attached.
                        callback(new AsyncResult<BrowserMeta>(new ServerErrorException(requestUrl, args.Error)));
                    }
                    catch (Exception exception)
                    {
                        callback(new AsyncResult<BrowserMeta>(new ServerErrorException(requestUrl, exception)));
                    }
                }),
                url: requestUrl,
                requestType: true,
                retryCount: 0);
        }
        #endregion

        #region CHAT
        /// <summary>
        /// Fetches a user's chats in a meeting as a Task. The result holds a filtered sequence of
        /// ChatMeta.
        /// </summary>
        public Task<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>> GetChats(string meetingID, string userID)
        {
            var task = new TaskCompletionSource<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>>();

            this.GetChats(
                new Action<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>>(result =>
                {
                    task.TrySetResult(result);
                }),
                meetingID,
                userID);

            return task.Task;
        }

        /// <summary>
        /// Sends a GET to base/meetings/meetingID/chats/users/userID and parses the reply as a JSON
        /// list of ChatMeta.
        /// </summary>
        private void GetChats(Action<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>> callback, string meetingID, string userID)
        {
            // Only null falls back to the instance's UserID. An empty string is kept and produces
            // a URL ending in users/ with no id.
            userID = userID ?? this.UserID;
            string requestUrl = string.Format("{0}/meetings/{1}/chats/users/{2}", this.apiUrl, meetingID, userID);

            this.DownloadDataAsync(
                 callback: new Action<NFDataCompletedEventArgs>(args =>
                 {
                     try
                     {
                         if (args.Error == null)
                         {
                             string resultJSONString = Encoding.UTF8.GetString(args.Result);
                             // FromJSONToList is expected to return null when the text cannot be
                             // parsed. That null is checked next.
                             List<ChatMeta> meetingsMeta = ChatMeta.FromJSONToList(resultJSONString);

                             // A null list is reported as a ParseException with the raw text,
                             // rather than as an empty result.
                             if (meetingsMeta == null)
                             {
                                 callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new ParseException(resultJSONString)));
                                 return;
                             }

                             // Null entries are dropped. The query is deferred LINQ, so the filter
                             // runs over the same list each time the caller enumerates it.
                             IEnumerable<ChatMeta> resultMeta = from meeting in meetingsMeta where meeting != null select meeting;
                             callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(resultMeta, false));
                             return;
                         }
                         else if (args.Error is WebException exception)
                         {
                             if (exception.Status == WebExceptionStatus.ProtocolError)
                             {
                                 switch (((HttpWebResponse)exception.Response).StatusCode)
                                 {
                                     case HttpStatusCode.Unauthorized:
                                         // args.Error is the same object as exception here,
                                         // because the pattern match bound it.
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                         return;
                                     case HttpStatusCode.Forbidden:
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new AuthorizationException(exception)));
                                         return;
                                     case HttpStatusCode.NotFound:
                                         // A 404 is reported against this.UserID.
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new InvalidIDException(this.UserID, args.Error)));
                                         return;
                                 }
                             }
                         }
                         // Covers non-protocol failures and unlisted status codes, such as 400 or
                         // 500, as ServerErrorException.
                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new ServerErrorException(requestUrl, args.Error)));
                     }
                     catch (Exception exception)
                     {
                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new ServerErrorException(requestUrl, exception)));
                     }
                 }),
                 url: requestUrl,
                 requestType: true,
                 retryCount: 0);
        }

        /// <summary>
        /// Fetches the messages of one chat as a Task. The result holds a filtered sequence of
        /// ChatMessageMeta.
        /// </summary>
        public Task<AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>> GetChatMessages(string chatID, string userID)
        {
            var task = new TaskCompletionSource<AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>>();

            this.GetChatMessages(
                new Action<AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>>(result =>
                {
                    task.TrySetResult(result);
                }),
                chatID,
                userID);

            return task.Task;
        }

        /// <summary>
        /// Sends a GET to base/chats/chatID/users/userID and parses the reply as a JSON list of
        /// ChatMessageMeta. Its error mapping matches GetChats.
        /// </summary>
        private void GetChatMessages(Action<AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>> callback, string chatID, string userID)
        {
            // A null userID is replaced by the instance's UserID, while an empty string passes
            // through unchanged.
            userID = userID ?? this.UserID;
            string requestUrl = string.Format("{0}/chats/{1}/users/{2}", this.apiUrl, chatID, userID);

            this.DownloadDataAsync(
                 callback: new Action<NFDataCompletedEventArgs>(args =>
                 {
                     try
                     {
                         if (args.Error == null)
                         {
                             string resultJSONString = Encoding.UTF8.GetString(args.Result);
                             // Messages are parsed with the ChatMessageMeta list parser. A null
                             // result means the body could not be read as a list.
                             List<ChatMessageMeta> meetingsMeta = ChatMessageMeta.FromJSONToList(resultJSONString);

                             if (meetingsMeta == null)
                             {
                                 callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(new ParseException(resultJSONString)));
                                 return;
                             }

                             // Null messages are filtered lazily, as in GetChats. Enumerating the
                             // result more than once re-runs the filter over the same list.
                             IEnumerable<ChatMessageMeta> resultMeta = from meeting in meetingsMeta where meeting != null select meeting;
                             callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(resultMeta, false));
                             return;
                         }
                         else if (args.Error is WebException exception)
                         {
                             if (exception.Status == WebExceptionStatus.ProtocolError)
                             {
                                 switch (((HttpWebResponse)exception.Response).StatusCode)
                                 {
                                     case HttpStatusCode.Unauthorized:
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                         return;
                                     case HttpStatusCode.Forbidden:
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(new AuthorizationException(exception)));
                                         return;
                                     case HttpStatusCode.NotFound:
                                         // As in GetChats, a 404 names this.UserID in the
                                         // InvalidIDException.
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(new InvalidIDException(this.UserID, args.Error)));
                                         return;
                                 }
                             }
                         }
                         // Any unmatched error is wrapped with the request URL.
                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(new ServerErrorException(requestUrl, args.Error)));
                     }
                     catch (Exception exception)
                     {
                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMessageMeta>>(new ServerErrorException(requestUrl, exception)));
                     }
                 }),
                 url: requestUrl,
                 requestType: true,
                 retryCount: 0);
        }

        /// <summary>
        /// Fetches the chats that belong to a meeting room, rather than a meeting, as a Task.
        /// </summary>
        public Task<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>> GetChatListForRoom(string roomID, string userID)
        {
            var task = new TaskCompletionSource<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>>();

            this.GetChatListForRoom(
                new Action<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>>(result =>
                {
                    task.TrySetResult(result);
                }),
                roomID,
                userID);

            return task.Task;
        }

        /// <summary>
        /// Sends a GET to base/meetingrooms/roomID/chats/users/userID. Parsing, null filtering and
        /// error mapping are the same as in GetChats.
        /// </summary>
        private void GetChatListForRoom(Action<AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>> callback, string roomID, string userID)
        {
            // A null userID defaults to the current UserID. The room id is used as given.
            userID = userID ?? this.UserID;
            string requestUrl = string.Format("{0}/meetingrooms/{1}/chats/users/{2}", this.apiUrl, roomID, userID);

            this.DownloadDataAsync(
                 callback: new Action<NFDataCompletedEventArgs>(args =>
                 {
                     try
                     {
                         if (args.Error == null)
                         {
                             string resultJSONString = Encoding.UTF8.GetString(args.Result);
                             List<ChatMeta> meetingsMeta = ChatMeta.FromJSONToList(resultJSONString);

                             if (meetingsMeta == null)
                             {
                                 callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new ParseException(resultJSONString)));
                                 return;
                             }

                             // Null chat entries are removed by a deferred query over the parsed
                             // list.
                             IEnumerable<ChatMeta> resultMeta = from meeting in meetingsMeta where meeting != null select meeting;
                             callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(resultMeta, false));
                             return;
                         }
                         else if (args.Error is WebException exception)
                         {
                             if (exception.Status == WebExceptionStatus.ProtocolError)
                             {
                                 switch (((HttpWebResponse)exception.Response).StatusCode)
                                 {
                                     case HttpStatusCode.Unauthorized:
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                         return;
                                     case HttpStatusCode.Forbidden:
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new AuthorizationException(exception)));
                                         return;
                                     case HttpStatusCode.NotFound:
                                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new InvalidIDException(this.UserID, args.Error)));
                                         return;
                                 }
                             }
                         }
                         // Unmatched statuses and non-HTTP failures end here as
                         // ServerErrorException.
                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new ServerErrorException(requestUrl, args.Error)));
                     }
                     catch (Exception exception)
                     {
                         callback(new AsyncResult<System.Collections.Generic.IEnumerable<ChatMeta>>(new ServerErrorException(requestUrl, exception)));
                     }
                 }),
                 url: requestUrl,
                 requestType: true,
                 retryCount: 0);
        }


        /// <summary>
        /// Downloads a chat's file to filePath and reports through the callback instead of a Task.
        /// It returns the Action produced by DownloadFileWithFileName unchanged. Progress and
        /// file-name callbacks are passed straight through.
        /// </summary>
        public Action DownloadChatFile(Action<AsyncResult<bool>> callback, string chatID, string filePath, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, Action<string> fileNameCallback = null)
        {
            // The URL always uses this instance's UserID. new Uri throws synchronously to the
            // caller if the combined string is not a valid absolute URI, before any download
            // starts.
            Uri requestUri = new Uri(string.Format("{0}/chats/{1}/users/{2}/bytes", this.apiUrl, chatID, this.UserID));

            return this.DownloadFileWithFileName(
                callback: new Action<DownloadDataCompletedEventArgs>(args =>
                {
                    try
                    {
                        // Cancellation is checked first, so a cancelled download reports false
                        // with cancelled true and is never classified as an error.
                        if (args.Cancelled)
                        {
                            callback(new AsyncResult<bool>(false, true));
                            return;
                        }
                        else if (args.Error == null)
                        {
                            // Success reports true. Any file name is delivered separately through
                            // fileNameCallback.
                            callback(new AsyncResult<bool>(true, false));
                            return;
                        }
                        else if (args.Error is WebException exception)
                        {
                            if (exception.Status == WebExceptionStatus.ProtocolError)
                            {
                                // Only 401 and 404 are mapped for downloads. A 403 or any other
                                // status becomes a ServerErrorException.
                                switch (((HttpWebResponse)exception.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, exception)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new NotFoundException(exception)));
                                        return;
                                }
                            }
                        }

                        // The absolute form of the URI identifies the failed request in the
                        // exception.
                        callback(new AsyncResult<bool>(new ServerErrorException(requestUri.AbsoluteUri, args.Error)));
                    }
                    catch (Exception exception)
                    {
                        callback(new AsyncResult<bool>(new ServerErrorException(requestUri.AbsoluteUri, exception)));
                    }
                }),
                url: requestUri,
                filePath: filePath,
                downloadProgressChangedHandler: downloadProgressChangedHandler,
                requestType: true,
                retryCount: 0,
                fileNameCallback: fileNameCallback);
        }
        #endregion

        /// <summary>
        /// Uploads a client log file and returns a Task of ClientLogMeta rather than an
        /// AsyncResult. Each callback result goes to TrySetTaskResult, which decides how the task
        /// completes.
        /// </summary>
        public Task<ClientLogMeta> SendClientLog(string filePath, ClientLogMeta clientLog, ApiUploadProgressChangedEventHandler progressChangedHandler = null)
        {
            var task = new TaskCompletionSource<ClientLogMeta>();
            this.SendClientLog(
                result =>
                {
                    // The completion goes through TrySetTaskResult instead of TrySetResult because
                    // the task's type is ClientLogMeta, not the callback's result type.
                    TrySetTaskResult(task, result);
                },
                filePath,
                clientLog,
                progressChangedHandler);
            return task.Task;
        }
    }
}
