/*
 * Wraps a set of REST calls (video config and record profiles, per-user message notifications and
 * counts, message downloads, user registration, guest login and guest updates). Each call builds a
 * URL from apiUrl, and usually UserID, then starts an asynchronous download or upload through
 * shared helpers and turns the completion arguments into an AsyncResult. Errors follow one shape
 * throughout: a WebException with a protocol error is mapped by HTTP status to a specific
 * exception, while everything else, including anything thrown inside a handler, becomes a
 * ServerErrorException. Public methods either take a callback or return a Task backed by a
 * TaskCompletionSource, often by wrapping a private callback overload. GuestLogin writes UserName,
 * UserID, AuthorizationKey and IsGuestLogin, which later user-scoped calls read when they build
 * URLs and error reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Log4NetLogger = log4net.ILog ;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;




using System.Xml.Serialization;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, System.IDisposable
    {
        #region Assets APIs

        /// <summary>
        /// 取得 video config
        /// </summary>   
        public void GetVideoConfig(
            System.Action<AsyncResult<MetaData.VideoConfigMeta>> callback
            , int version)
        {
            // The version goes into the query string as is; for version 3 the request is
            // {apiUrl}/videoconfig?version=3.
            string url = $"{apiUrl}/videoconfig?version={version}";

            // The lambda runs when the download completes, so GetVideoConfig returns at once and
            // the result reaches the caller only through callback; the trailing true sits where
            // the message calls pass needAuthorization: true by name.
            DownloadDataAsync(
                args =>
                {
                    // Decoding, parsing and status inspection all sit inside the try, so an
                    // exception thrown by any of them is reported through the same callback
                    // instead of escaping the completion handler.
                    try
                    {
                        // A null args.Error is the success signal, and args.Result is read only in
                        // this branch.
                        if (args.Error == null)
                        {
                            // The response bytes are decoded as UTF-8 before they reach the JSON
                            // parser.
                            string body = System.Text.Encoding.UTF8.GetString(args.Result);

                            MetaData.VideoConfigMeta result =
                                MetaData.VideoConfigMeta.FromJSON(body);

                            callback.Invoke(new AsyncResult<VideoConfigMeta>(result, false));
                            return;
                        }

                        // Only a WebException can carry an HTTP status; any other error type goes
                        // straight to the generic report below.
                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException webException =
                                (System.Net.WebException)args.Error;
                            // The response is cast to HttpWebResponse only after ProtocolError is
                            // confirmed. A 401 is reported as InvalidSessionException carrying the
                            // current AuthorizationKey.
                            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError &&
                                ((System.Net.HttpWebResponse)webException.Response).StatusCode ==
                                System.Net.HttpStatusCode.Unauthorized)
                            {
                                callback.Invoke(new AsyncResult<VideoConfigMeta>(
                                    new InvalidSessionException(AuthorizationKey, args.Error)));
                                return;
                            }

                        }

                        // Reached by non-protocol network failures and by any status other than
                        // 401; the url is attached to the exception.
                        callback.Invoke(
                            new AsyncResult<VideoConfigMeta>(
                                new ServerErrorException(url, args.Error)));
                    }
                    catch (System.Exception exception)
                    {
                        // Covers exceptions raised inside this handler, for example by decoding or
                        // parsing, and reports them with the same url.
                        callback.Invoke(new AsyncResult<VideoConfigMeta>(
                                            new ServerErrorException(url, exception)));
                    }
                }
                , url
                , true
            );
        }

        

        /// <summary>
        /// 取得 video record profile
        /// </summary>   
        public System.Threading.Tasks.Task<AsyncResult<IEnumerable<MetaData.VideoRecordProfileMeta>>>
            GetVideoRecordProfiles()
        {
            // Fetches the profiles from {apiUrl}/VideoRecordProfiles; unlike GetVideoConfig, it
            // returns a task instead of taking a callback.
            string url = $"{apiUrl}/VideoRecordProfiles";

            // The completion source lets the callback-style download be awaited. Every branch uses
            // TrySetResult, so a second completion attempt is ignored instead of throwing.
            var tcs =
                new System.Threading.Tasks.TaskCompletionSource<AsyncResult<
                    IEnumerable<MetaData.VideoRecordProfileMeta>>>();

            DownloadDataAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string body = System.Text.Encoding.UTF8.GetString(args.Result);

                            // The body is parsed as a list of profiles and handed out as an
                            // IEnumerable.
                            List<MetaData.VideoRecordProfileMeta> result =
                                MetaData.VideoRecordProfileMeta.FromJSONToList(body);

                            tcs.TrySetResult(
                                new AsyncResult<IEnumerable<VideoRecordProfileMeta>>(result,
                                                                                     false));
                            return;
                        }

                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException webException =
                                (System.Net.WebException)args.Error;
                            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError &&
                                ((System.Net.HttpWebResponse)webException.Response).StatusCode ==
                                System.Net.HttpStatusCode.Unauthorized)
                            {
                                // Same 401 handling as GetVideoConfig, but the result goes into
                                // the task instead of a callback.
                                tcs.TrySetResult(
                                    new AsyncResult<IEnumerable<VideoRecordProfileMeta>>(
                                        new InvalidSessionException(AuthorizationKey,
                                                                    args.Error)));
                                return;
                            }
                        }

                        tcs.TrySetResult(
                            new AsyncResult<IEnumerable<VideoRecordProfileMeta>>(
                                new ServerErrorException(url, args.Error)));
                    }
                    catch (System.Exception exception)
                    {
                        tcs.TrySetResult(
                            new AsyncResult<IEnumerable<VideoRecordProfileMeta>>(
                                new ServerErrorException(url, exception)));
                    }
                }
                , url
                , true
            );

            // The task is returned before the download finishes. It is completed only through
            // TrySetResult, so errors arrive inside the AsyncResult and the task is never faulted
            // by this code.
            return tcs.Task;
        }
        #endregion

        #region Messages APIs

        /// <summary>
        /// Task form that keeps the AsyncResult wrapper, so the caller inspects it for errors
        /// instead of catching exceptions; pageNo and pageSize pass through unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>>
            GetMessagesNotificationList(int pageNo = 1, int pageSize = 20)
        {
            // The callback forwards the AsyncResult, errors included, straight into the task.
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>>();
            var callback = new System.Action<AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>>(
                s => { taskCompletionSource.TrySetResult(s); });
            GetMessagesNotificationList(callback, pageNo, pageSize);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Variant whose task carries the bare sequence; each AsyncResult is handed with the
        /// completion source to TrySetTaskResult, which decides how the task completes.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>
            GetMessagesNotificationListAsync(int pageNo = 1, int pageSize = 20)
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>();
            var callback =
                new System.Action<AsyncResult<System.Collections.Generic
                .IEnumerable<MessageNotificationMeta>>>(
                s =>
                {
                    TrySetTaskResult(taskCompletionSource, s);
                });
            GetMessagesNotificationList(callback, pageNo, pageSize);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Shared worker behind both task forms; the outcome is reported through callback from the
        /// download's completion handler.
        /// </summary>
        private void GetMessagesNotificationList(System.Action<AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>> callback, int pageNo = 1, int pageSize = 20)
        {
            // UserID is read when the URL is built, so it must already be set, for example by
            // GuestLogin. With pageNo 2 and pageSize 20 the query is ?pageNumber=2&pageSize=20.
            var url = $@"{apiUrl}/users/{UserID}/messages?pageNumber={pageNo}&pageSize={pageSize}";

            DownloadDataAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            var body = System.Text.Encoding.UTF8.GetString(args.Result);

                            var result = MetaData.MessageNotificationMeta.FromJSONToList(body);
                            // A null from the parser counts as malformed content and becomes a
                            // ParseException carrying the raw body, kept apart from transport
                            // errors.
                            if (result == null)
                            {
                                callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(new ParseException(body)));
                                return;
                            }

                            callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(result, false));
                            return;
                        }

                        if (args.Error is System.Net.WebException)
                        {
                            var webException = (System.Net.WebException)args.Error;
                            // Status mapping for the message calls: 401 becomes
                            // InvalidSessionException with the session key, 403 becomes
                            // AuthorizationException, and 404 becomes InvalidIDException naming
                            // UserID. Other statuses drop through to ServerErrorException.
                            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                if (((System.Net.HttpWebResponse)webException.Response).StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                {
                                    callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                    return;
                                }
                                else if (((System.Net.HttpWebResponse)webException.Response).StatusCode == System.Net.HttpStatusCode.Forbidden)
                                {
                                    callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(new AuthorizationException(args.Error)));
                                    return;
                                }
                                else if (((System.Net.HttpWebResponse)webException.Response).StatusCode == System.Net.HttpStatusCode.NotFound)
                                {
                                    callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(new InvalidIDException(UserID, args.Error)));
                                    return;
                                }


                            }
                        }
                        // Reached by non-WebException errors, non-protocol failures and any
                        // unmapped status.
                        callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(new ServerErrorException(url, args.Error)));
                    }
                    catch (System.Exception exception)
                    {
                        callback.Invoke(new AsyncResult<System.Collections.Generic.IEnumerable<MelviNor.Client.RestApiClient.MetaData.MessageNotificationMeta>>(new ServerErrorException(url, exception)));
                    }
                }, url
                , needAuthorization: true);
        }



        /// <summary>
        /// Returns a task completed with the unread count wrapped in AsyncResult, by way of the
        /// callback overload below.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<int>> GetUnreadMessageNotificationCount()
        {
            var taskCompletionSource =
                new System.Threading.Tasks.TaskCompletionSource<AsyncResult<int>>();
            var callback = new System.Action<AsyncResult<int>>(
                s =>
                {
                    taskCompletionSource
                        .TrySetResult(s);
                });
            GetUnreadMessageNotificationCount(callback);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Unwrapping variant: TrySetTaskResult receives the AsyncResult and decides how the plain
        /// int task completes.
        /// </summary>
        public System.Threading.Tasks.Task<int> GetUnreadMessageNotificationCountAsync()
        {
            var taskCompletionSource =
                new System.Threading.Tasks.TaskCompletionSource<int>();
            var callback = new System.Action<AsyncResult<int>>(
                s =>
                {
                    TrySetTaskResult(taskCompletionSource,
                                     s);
                });
            GetUnreadMessageNotificationCount(callback);
            return taskCompletionSource.Task;
        }

        private void GetUnreadMessageNotificationCount(
            System.Action<AsyncResult<int>> callback)
        {
            // The endpoint answers with a count object rather than a bare number, which is why
            // CountMeta is parsed below.
            var url = $@"{apiUrl}/users/{UserID}/messages/unreadcount";

            DownloadDataAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string body = System.Text
                                                .Encoding.UTF8
                                                .GetString(args.Result);

                            MetaData.CountMeta result =
                                MetaData.CountMeta
                                        .FromJSON(body);
                            // A null CountMeta becomes a ParseException with the raw body, so a
                            // malformed response is never reported as a count of zero.
                            if (result == null)
                            {
                                callback.Invoke(
                                    new AsyncResult<int>(
                                        new ParseException(body)));
                                return;
                            }

                            // Only TotalCount from the parsed CountMeta reaches the caller; any
                            // other fields in the response are dropped.
                            callback.Invoke(
                                new AsyncResult<int>(result.TotalCount,
                                                     false));
                            return;
                        }

                        if (args.Error is System.Net.WebException)
                        {
                            System.Net.WebException webException =
                                (System.Net.WebException)args.Error;
                            // 401 maps to InvalidSessionException, 403 to AuthorizationException
                            // and 404 to InvalidIDException naming the user, matching the message
                            // list call.
                            if (webException.Status ==
                                System.Net.WebExceptionStatus.ProtocolError &&
                                ((System.Net
                                  .HttpWebResponse)webException.Response)
                                  .StatusCode ==
                                System.Net.HttpStatusCode.Unauthorized)
                            {
                                callback.Invoke(
                                    new AsyncResult<int>(
                                        new InvalidSessionException(
                                            AuthorizationKey,
                                            args.Error)));
                                return;
                            }
                            else if (((System.Net.HttpWebResponse)webException.Response).StatusCode ==
                                     System.Net.HttpStatusCode.Forbidden)
                            {
                                callback.Invoke(
                                    new AsyncResult<int>(
                                        new AuthorizationException(args.Error)));
                                return;
                            }
                            else if (((System.Net.HttpWebResponse)webException.Response).StatusCode ==
                                     System.Net.HttpStatusCode.NotFound)
                            {
                                callback.Invoke(
                                    new AsyncResult<int>(
                                        new InvalidIDException(
                                            UserID, args.Error)));
                                return;
                            }
                        }

                        callback.Invoke(
                            new AsyncResult<int>(
                                new ServerErrorException(url,
                                                         args.Error)));
                    }
                    catch (System.Exception exception)
                    {
                        callback.Invoke(
                            new AsyncResult<int>(
                                new ServerErrorException(url,
                                                         exception)));
                    }
                }, url
                , needAuthorization: true);
        }

        /// <summary>
        /// Total message count, wrapped in a task in the same AsyncResult form as the unread count.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<int>> GetMessageNotificationCount()
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<AsyncResult<int>>();
            var callback = new System.Action<AsyncResult<int>>(
                s => { taskCompletionSource.TrySetResult(s); });

            GetMessageNotificationCount(callback);

            return taskCompletionSource.Task;
        }

        private void GetMessageNotificationCount(System.Action<AsyncResult<int>> callback)
        {
            // Same flow and status mapping as the unread count; only the /messages/count endpoint
            // differs.
            var url = $@"{apiUrl}/users/{UserID}/messages/count";

            DownloadDataAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            var body = System.Text.Encoding.UTF8.GetString(args.Result);

                            var result = MetaData.CountMeta.FromJSON(body);
                            if (result == null)
                            {
                                callback.Invoke(new AsyncResult<int>(new ParseException(body)));
                                return;
                            }
                            
                            callback.Invoke(new AsyncResult<int>(result.TotalCount, false));
                            return;
                        }

                        if (args.Error is System.Net.WebException)
                        {
                            var webException = (System.Net.WebException)args.Error;
                            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError &&
                                ((System.Net.HttpWebResponse)webException.Response).StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                callback.Invoke(new AsyncResult<int>(
                                    new InvalidSessionException(AuthorizationKey, args.Error)));
                                return;
                            }
                            else if (((System.Net.HttpWebResponse)webException.Response).StatusCode ==
                                     System.Net.HttpStatusCode.Forbidden)
                            {
                                callback.Invoke(new AsyncResult<int>(
                                    new AuthorizationException(args.Error)));
                                return;
                            }
                            else if (((System.Net.HttpWebResponse)webException.Response).StatusCode ==
                                     System.Net.HttpStatusCode.NotFound)
                            {
                                callback.Invoke(new AsyncResult<int>(
                                    new InvalidIDException(UserID, args.Error)));
                                return;
                            }
                        }

                        callback.Invoke(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                    }
                    catch (System.Exception exception)
                    {
                        callback.Invoke(new AsyncResult<int>(new ServerErrorException(url, exception)));
                    }
                }
                , url
                , needAuthorization: true
                );
        }

        /// <summary>
        /// Fetches one message as raw bytes. Unlike the JSON calls, nothing is decoded or parsed,
        /// so the payload is handed back as downloaded.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<byte[]>> GetMessageNotificationFileBytes(System.String messageID)
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<AsyncResult<byte[]>>();

            var url = $@"{apiUrl}/users/{UserID}/messages/{messageID}";

            // Uses the byte-download helper with no authorization argument, unlike the other
            // message calls in this file.
            DownloadDataBytesAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            taskCompletionSource.TrySetResult(new AsyncResult<byte[]>(args.Result, false));
                            return;
                        }

                        if (args.Error is System.Net.WebException)
                        {
                            var webException = (System.Net.WebException)args.Error;
                            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                // Here 404 is reported with messageID rather than UserID, because
                                // the missing resource is the message; protocol statuses outside
                                // the three cases fall out of the switch to the generic error.
                                switch (((System.Net.HttpWebResponse)webException.Response).StatusCode)
                                {
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        taskCompletionSource.TrySetResult(new AsyncResult<byte[]>(
                                            new InvalidSessionException(AuthorizationKey, args.Error)));
                                        return;
                                    case System.Net.HttpStatusCode.NotFound:
                                        taskCompletionSource.TrySetResult(new AsyncResult<byte[]>(
                                            new InvalidIDException(messageID,
                                                                   args.Error)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        taskCompletionSource.TrySetResult(new AsyncResult<byte[]>(
                                                                              new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }


                        taskCompletionSource.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, args.Error)));

                    }
                    catch (System.Exception exception)
                    {
                        taskCompletionSource.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, exception)));
                    }


                }
                , url
                );

            return taskCompletionSource.Task;
        }



        /// <summary>
        /// Downloads the same message resource to disk instead of memory and reports only success
        /// or failure as a bool; the Action that DownloadFileAsync returns is passed straight back
        /// to the caller.
        /// </summary>
        public System.Action GetMessageNotificationFile(
            System.Action<AsyncResult<System.Boolean>> callback
            , System.String messageID)
        {
            var notificationsUrl = $@"{apiUrl}/users/{UserID}/messages/{messageID}";

            // BaseDirectory is concatenated without adding a separator, so this relies on it
            // ending with one. A messageID of 42 gives {BaseDirectory}MessageNotification\42.html.
            var downloadToPath =
                $"{AppDomain.CurrentDomain.BaseDirectory}MessageNotification\\{messageID}.html" ;

            return DownloadFileAsync(
                args =>
                {
                    try
                    {
                        // Cancellation is checked before Error, so a cancelled download is
                        // reported as cancelled with value false rather than as a failure.
                        if (args.Cancelled)
                        {
                            callback.Invoke(new AsyncResult<bool>(false
                                                                  , cancelled: true));
                            return;
                        }

                        if (args.Error == null)
                        {
                            // Success carries true; the file itself is not read here and is only
                            // left at downloadToPath.
                            callback.Invoke(new AsyncResult<bool>(true, false));
                            return;
                        }

                        if (args.Error is System.Net.WebException)
                        {
                            var webException = (System.Net.WebException) args.Error;
                            if (webException.Status ==
                                System.Net.WebExceptionStatus.ProtocolError)
                            {
                                switch (((System.Net.HttpWebResponse) webException.Response)
                                    .StatusCode)
                                {
                                    // Same mapping as the byte download, with 404 naming
                                    // messageID.
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<bool>(
                                            new InvalidSessionException(AuthorizationKey,
                                                                        webException)));
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(
                                                            new AuthorizationException(args.Error)));
                                        return;
                                    case System.Net.HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<bool>(
                                            new InvalidIDException(messageID,
                                                                   args.Error)));
                                        return;
                                }
                            }
                        }
                        
                        // Generic failures in this method carry messageID in place of the URL.
                        callback.Invoke(
                            new AsyncResult<bool>(new ServerErrorException(messageID, args.Error)));
                    }                    
                    catch(System.Exception exception)
                    {
                        callback.Invoke(
                            new AsyncResult<bool>(new ServerErrorException(messageID, exception)));
                    }
                }
                , notificationsUrl
                , downloadToPath
                , needAuthorization: true
                );  
        }

        #endregion
        

        #region UserRegistration (v3.x)
        /// <summary>
        /// Task wrapper over the callback overload; on success the string is the state value from
        /// the server's response.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<string>> UserRegistrationRequest(
            string email, string activationCode, string language) {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<AsyncResult<string>>();
            var callback = new System.Action<AsyncResult<string>>
                (
                 s =>
                 { taskCompletionSource.TrySetResult(s); });

            UserRegistrationRequest(callback, email, activationCode, language);

            return taskCompletionSource.Task;
        }

        private void UserRegistrationRequest(
            System.Action<AsyncResult<System.String>> callback, string email, string activationCode, string language)
        {
            // POSTs to {apiUrl}/users/RegistrationRequest with needAuthorization set to true.
            string url = string.Format(@"{0}/users/RegistrationRequest", apiUrl);

            // The three arguments go into the JSON body without any checks here, and the body is
            // serialized once before the request starts.
            var body = new MetaData.UserRegistrationRequestMeta()
            {
                email = email,
                activationCode = activationCode,
                language = language
            }.ToJSON();

            UploadStringAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string strBody = System.Text.Encoding.UTF8.GetString(args.Result);
                            var resultMeta = MetaData.UserRegistrationResponseMeta.FromJSON(strBody);

                            if(resultMeta == null)
                            {
                                callback.Invoke(new AsyncResult<string>(new ParseException(strBody)));
                                return;
                            }

                            // resultMeta.state is the only value returned on success; no return is
                            // needed because the error path lives in the else branch.
                            callback.Invoke(new AsyncResult<string>(resultMeta.state, false));
                        }
                        else
                        {
                            if (args.Error is System.Net.WebException)
                            {
                                var webException = (System.Net.WebException)args.Error;
                                // The error response body is read before the status check, but
                                // only the 403 branch uses it.
                                var errorBody = GetBody(webException.Response);
                                if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                                {
                                    var responseStatus = ((System.Net.HttpWebResponse)webException.Response).StatusCode;

                                    switch (responseStatus)
                                    {
                                        case System.Net.HttpStatusCode.NotFound:
                                            // 404 becomes NotFoundException here rather than
                                            // InvalidIDException, since no id argument is
                                            // involved.
                                            callback.Invoke(new AsyncResult<string>(new NotFoundException(webException)));
                                            return;

                                        case System.Net.HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<string>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;

                                        case System.Net.HttpStatusCode.Forbidden:
                                            // On 403, a body, if present, is parsed into a detail
                                            // object for UserRegistrationInvalidException. With no
                                            // body, errorMeta stays null and the exception is
                                            // built without details.
                                            MetaData.UserRegistrationInvalidReponseMeta errorMeta = null;
                                            if (errorBody != null)
                                                errorMeta =
                                                MetaData.UserRegistrationInvalidReponseMeta.FromJSON(System.Text.Encoding.UTF8.GetString(errorBody));
                                            callback.Invoke(new AsyncResult<string>(new UserRegistrationInvalidException(webException, errorMeta)));
                                            return;
                                    }
                                }
                            }
                            // Non-WebException errors, non-protocol failures and statuses other
                            // than 401, 403 and 404 arrive here.
                            callback.Invoke(new AsyncResult<string>(new ServerErrorException(url, args.Error)));

                        }
                    }
                    catch (System.Exception exception)
                    {
                        callback.Invoke(new AsyncResult<string>(new ServerErrorException(url, exception)));
                    }
                }
                , url
                , POST_METHOD
                , body
                , needAuthorization: true);

        }
        #endregion


        #region New Connectivity Apis
        /// <summary>
        /// Starts a guest session and, on success, switches this service's identity (user, session
        /// key and guest flag) to the guest.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>> GuestLogin(System.String guestName, System.String email, System.String accessCode, bool join = true, bool newLogin = false, string deviceId = null)
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>>();

            // GetVersion is waited on synchronously through .Result, so the calling thread blocks
            // until it finishes. A version failure ends the login before any request is sent and
            // returns an already completed task holding that exception.
            var versionResult = GetVersion().Result;

            if (versionResult.HasError)
            {
                taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(versionResult.Exception));
                return taskCompletionSource.Task;
            }

            // machineID stays null unless an old per-machine device id exists, in which case that
            // value is sent in the request body.
            string machineID = null;
            if (MelviNor.Client.Utilities.Registration.OldDeviceId.Exists())
            { 
                machineID = MelviNor.Client.Utilities.Registration.OldDeviceId.GetPerMachine();
            }

            // A caller-supplied deviceId is used as given; null, empty or whitespace falls back to
            // GetDeviceID().
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                deviceId = GetDeviceID();
            }

            // The JSON body carries the guest name, email, access code, the optional old machineID
            // and the chosen deviceId.
            var body = new MelviNor.Client.RestApiClient.MetaData.GuestLoginRequestMeta(guestName, email, accessCode, machineID, deviceId).ToJSON();
            var urlStringBuilder = new System.Text.StringBuilder();
            urlStringBuilder.AppendFormat(@"{0}/guestsessions", apiUrl);
            // Query selection: newLogin true gives ?join=v2 whatever join is. join false with
            // newLogin false gives ?join=False, because the bool is formatted with its ToString.
            // join true with newLogin false adds no query at all.
            if (!join && !newLogin)
            {
                urlStringBuilder.AppendFormat("?join={0}", join);
            }
            else if (newLogin)
            {
                urlStringBuilder.AppendFormat("?join=v2");
            }
            var url = urlStringBuilder.ToString();
            // needAuthorization is false here, as the session key only comes back from this call.
            UploadStringAsync(args => 
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The old device id configuration is cleared as soon as the server accepts
                        // the login, before the response is parsed, so it is gone even if parsing
                        // then fails.
                        MelviNor.Client.Utilities.Registration.OldDeviceId.ClearConfigs();

                        var resultBody = System.Text.Encoding.UTF8.GetString(args.Result);

                        var resultMeta = MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta.FromJSON(resultBody);

                        // These assignments replace the service's current identity. They run
                        // before TrySetResult so that a caller continuing after the task already
                        // sees the new UserID and key.
                        UserName = guestName;

                        // If FromJSON returns null, this dereference throws and the catch reports
                        // a ServerErrorException; UserName has already been replaced by then.
                        UserID = resultMeta.GuestId;
                        // The session id from the response becomes the AuthorizationKey that later
                        // calls send and that InvalidSessionException reports.
                        AuthorizationKey = new SessionKey(resultMeta.SessionId, true);
                        IsGuestLogin = true;

                        taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(resultMeta, false));
                    }
                    else
                    {
                        if (args.Error is System.Net.WebException)
                        {
                            var webException = (System.Net.WebException)args.Error;
                            GetBody(webException.Response);

                            // Login maps more statuses than the other calls: 401 to
                            // LoginException, 409 to DeviceLockedException, 406 to
                            // QuotaLimitException without details, 503 to
                            // NoAvaliableMeetingControllerException, 403 to
                            // AuthorizationException, 412 to PreconditionFailedException and 423
                            // to InvalidLoginAttemptException.
                            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                            {
                                var responseStatus = ((System.Net.HttpWebResponse)webException.Response).StatusCode;

                                if (responseStatus == System.Net.HttpStatusCode.Unauthorized)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new LoginException(webException)));
                                    return;
                                }
                                else if (responseStatus == System.Net.HttpStatusCode.Conflict)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new DeviceLockedException(webException)));
                                    return;
                                }
                                else if (responseStatus == System.Net.HttpStatusCode.NotAcceptable)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new QuotaLimitException(webException, null)));
                                    return;
                                }
                                else if (responseStatus == System.Net.HttpStatusCode.ServiceUnavailable)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new NoAvaliableMeetingControllerException(webException)));
                                    return;
                                }
                                else if (responseStatus == System.Net.HttpStatusCode.Forbidden)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new AuthorizationException(webException)));
                                    return;
                                }
                                else if (responseStatus == System.Net.HttpStatusCode.PreconditionFailed)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new PreconditionFailedException(webException)));
                                    return;
                                }
                                else if ((int)responseStatus == 423)
                                {
                                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new InvalidLoginAttemptException(webException)));
                                    return;
                                }
                            }
                        }

                        // Any other failure, including a status outside the list above, is
                        // reported with the url.
                        taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (System.Exception exception)
                {
                    taskCompletionSource.TrySetResult(new AsyncResult<MelviNor.Client.RestApiClient.MetaData.GuestLoginResultMeta>(new ServerErrorException(url, exception)));
                }
            }, url, POST_METHOD, body, needAuthorization: false);

             // The task completes later from the upload handler, unless the version check has
             // already completed it.
             return taskCompletionSource.Task;
        }

        /// <summary>
        /// Thin forwarder to UploadFile, passing null and false for the extra arguments; meetingId,
        /// filePath, the progress handler and apiKey go through unchanged.
        /// </summary>
        public System.Action UploadFileAndAttachToMeeting(System.Action<AsyncResult<System.String>> callback, System.String meetingId, System.String filePath, NetworkFramework.ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, string apiKey = null)
        {
            return UploadFile(callback, meetingId, null, filePath, uploadProgressChangedHandler, false, apiKey, false);
        }

        #endregion



        #region Update guestName and guestEmail

        /// <summary>
        /// Task wrapper; a true value means the server accepted the update.
        /// </summary>
        public System.Threading.Tasks.Task<AsyncResult<bool>> UpdateGuest(System.String guestName, System.String guestEmail, System.String contactID)
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<AsyncResult<bool>>();
            var callback = new System.Action<AsyncResult<bool>>(
                s => { taskCompletionSource.TrySetResult(s); });

            UpdateGuest(callback, guestName, guestEmail, contactID);

            return taskCompletionSource.Task;
        }

        private void UpdateGuest(System.Action<AsyncResult<bool>> callback, System.String guestName, System.String guestEmail, System.String contactID)
        {
            // PUTs to {apiUrl}/users/{UserID}/contacts/{contactID}, so the contact is addressed
            // under the current user; the name and email form the JSON body.
            string url = string.Format(@"{0}/users/{1}/contacts/{2}", apiUrl, UserID, contactID);

            var body = new MelviNor.Client.RestApiClient.MetaData.GuestMeta(guestName, guestEmail).ToJSON();

            UploadStringAsync(
                args =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            // Any successful response counts as success, and the response body is
                            // not read.
                            callback.Invoke(new AsyncResult<bool>(true, false));

                        }
                        else
                        {
                            if (args.Error is System.Net.WebException)
                            {
                                var webException = (System.Net.WebException)args.Error;
                                if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                                {
                                    // 401 maps to InvalidSessionException, 404 to
                                    // InvalidIDException and 409 to DuplicatedNameException; the
                                    // last two name guestName rather than contactID.
                                    switch (((System.Net.HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case System.Net.HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;

                                        case System.Net.HttpStatusCode.NotFound:
                                            {
                                                callback.Invoke(new AsyncResult<bool>(new InvalidIDException(guestName, webException)));
                                                return;
                                            }
                                        case System.Net.HttpStatusCode.Conflict:
                                            {
                                                callback.Invoke(new AsyncResult<bool>(new DuplicatedNameException(guestName, webException)));
                                                return;
                                            }

                                    }
                                }
                            }

                            // Unmapped statuses and non-protocol failures are reported with the
                            // url.
                            callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (System.Exception exception)
                    {
                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, exception)));
                    }
                }
                , url
                , PUT_METHOD
                , body
                , needAuthorization: true
                );
        }

        #endregion
    }
}
