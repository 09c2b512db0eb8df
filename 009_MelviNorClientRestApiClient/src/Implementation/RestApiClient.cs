/*
 * Wraps the user, password-reset and extended-info REST endpoints in callback methods. Each one
 * builds a URL from apiUrl and hands it, with a completion delegate, to DownloadDataAsync,
 * UploadStringAsync or PostMultipartFormData, then turns the completion args into an AsyncResult.
 * Apart from the cancellation checks in the two thumbnail methods, every delegate works the same
 * way. If there is no error, it decodes and parses the UTF-8 body, or just reports true for
 * writes. A ProtocolError WebException is mapped by HTTP status to a typed exception, anything
 * else becomes ServerErrorException, and exceptions raised along the way are caught and reported
 * the same way. Task-returning overloads bridge to the callback versions through a
 * TaskCompletionSource that completes when the callback fires. The methods read the shared members
 * apiUrl, UserID and AuthorizationKey, and RequestPasswordReset writes ServerName.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.NetworkFramework;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region ServicesAPI

        /// <summary>
        /// Fetches quota for userID, which is inserted into the path without escaping; 403 maps to
        /// AuthorizationException and 404 to InvalidIDException carrying the requested userID.
        /// </summary>
        public void GetUserQuota(Action<AsyncResult<UserQuotaReponseMeta>> callback, string userID)
        {
            string url = string.Format("{0}/users/{1}/quota", apiUrl, userID);
         
            DownloadDataAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        // Decodes the whole response body as UTF-8; a null Result would throw here
                        // and be reported by the catch below as ServerErrorException.
                        string resultString = System.Text.Encoding.UTF8.GetString(args.Result, 0, args.Result.Length);
                        // A null from FromJSON is treated as unparseable and reported as
                        // ParseException carrying the raw body text.
                        UserQuotaReponseMeta userList = UserQuotaReponseMeta.FromJSON(resultString);
                        if (userList == null)
                            callback(new AsyncResult<UserQuotaReponseMeta>(new ParseException(resultString)));
                        else
                            callback(new AsyncResult<UserQuotaReponseMeta>(userList));
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        // Response is cast only after Status is known to be ProtocolError; a null
                        // or differently typed Response makes this line throw, and the outer catch
                        // turns that into ServerErrorException.
                        HttpStatusCode statusCode = ((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode;
                        // Example: a 404 reply yields InvalidIDException(userID), a 401 yields
                        // InvalidSessionException with the current AuthorizationKey, and a 500
                        // falls through to ServerErrorException(url).
                        if (statusCode == HttpStatusCode.Unauthorized)
                            callback(new AsyncResult<UserQuotaReponseMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                        else if (statusCode == HttpStatusCode.Forbidden)
                            callback(new AsyncResult<UserQuotaReponseMeta>(new AuthorizationException(null)));
                        else if (statusCode == HttpStatusCode.NotFound)
                            callback(new AsyncResult<UserQuotaReponseMeta>(new InvalidIDException(userID, args.Error)));
                        else
                            callback(new AsyncResult<UserQuotaReponseMeta>(new ServerErrorException(url, args.Error)));
                    }
                    else
                    {
                        // Errors that are not HTTP status replies, meaning any other WebException
                        // status or any other exception type, are reported against the request
                        // url.
                        callback(new AsyncResult<UserQuotaReponseMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Also catches exceptions thrown by callback itself, in which case callback
                    // runs a second time with a ServerErrorException; the Task wrappers tolerate
                    // this because they use TrySetResult.
                    callback(new AsyncResult<UserQuotaReponseMeta>(new ServerErrorException(url, ex)));
                }
            }, url);
        }

        /// <summary>
        /// Awaits the callback overload through a TaskCompletionSource, so the returned task
        /// completes only when the callback fires; the defaults match the callback overload (page
        /// 1, DEFAULT_PAGE_SIZE).
        /// </summary>
        public async Task<AsyncResult<IEnumerable<UserMeta>>> GetUsers(string query = null, string companyID = null, string departmentID = null
        , int? pageNo = 1
        , int? pageSize = Constants.DEFAULT_PAGE_SIZE)
        {
            var tcs = new TaskCompletionSource<AsyncResult<IEnumerable<UserMeta>>>();
            // TrySetResult rather than SetResult, so a second callback invocation from the catch
            // path is ignored instead of throwing InvalidOperationException.
            GetUsers((result) => tcs.TrySetResult(result), query, companyID, departmentID, pageNo, pageSize);
            return await tcs.Task;              
        }

        /// <summary>
        /// Lists users matching optional filters; only 401 gets a dedicated exception, and every
        /// other HTTP status becomes ServerErrorException.
        /// </summary>
        public void GetUsers(Action<AsyncResult<IEnumerable<UserMeta>>> callback, string query = null, string companyID = null, string departmentID = null
        , int? pageNo = 1
        , int? pageSize = Constants.DEFAULT_PAGE_SIZE)
        {
            StringBuilder urlBuilder = new StringBuilder(apiUrl);
            urlBuilder.Append("/users?");           
                // An empty query is omitted, but companyID and departmentID are only checked for
                // null, so an empty string still adds a parameter such as companyId=& to the URL.
                if (!string.IsNullOrEmpty(query))
                    urlBuilder.Append("query=").Append(Uri.EscapeDataString(query)).Append("&");
                if (companyID != null)
                    urlBuilder.Append("companyId=").Append(Uri.EscapeDataString(companyID)).Append("&");
                if (departmentID != null)
                    urlBuilder.Append("departmentId=").Append(Uri.EscapeDataString(departmentID)).Append("&");

                // Paging is sent only when both values are present. Example: query "ann",
                // companyID "c1" and defaults otherwise give apiUrl +
                // /users?query=ann&companyId=c1&pageNumber=1&pageSize=20; if either page value is
                // null, the URL keeps its trailing ? or &.
                if (pageNo != null && pageSize != null)
                {
                    urlBuilder.Append("pageNumber=").Append(pageNo).Append("&").Append("pageSize=").Append(pageSize);
                }

            string url = urlBuilder.ToString();
          
            DownloadDataAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        string resultString = System.Text.Encoding.UTF8.GetString(args.Result, 0, args.Result.Length);
                        // Parses a JSON array into a list; null means a parse failure, while an
                        // empty list passes through as a successful empty result.
                        List<UserMeta> userList = UserMeta.FromJSONToList(resultString);
                        if (userList == null)
                            callback(new AsyncResult<IEnumerable<UserMeta>>(new ParseException(resultString)));
                        else
                            callback(new AsyncResult<IEnumerable<UserMeta>>(userList));
                    }
                     
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        if (((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode == HttpStatusCode.Unauthorized)
                            callback(new AsyncResult<IEnumerable<UserMeta>>(new InvalidSessionException(AuthorizationKey, args.Error)));
                        else
                            callback(new AsyncResult<IEnumerable<UserMeta>>(new ServerErrorException(url, args.Error)));
                    }
                    else
                    {
                        callback(new AsyncResult<IEnumerable<UserMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<IEnumerable<UserMeta>>(new ServerErrorException(url, ex)));
                }
            }, url);
        }

        /// <summary>
        /// Uses the same filters as GetUsers plus email, against /users/count/, and reduces the
        /// parsed CountMeta to an int through ToInt.
        /// </summary>
        public void GetUserCount(Action<AsyncResult<int>> callback, string query = null, string companyID = null, string departmentID = null, string email = null)
        {
            StringBuilder urlBuilder = new StringBuilder(apiUrl);
            urlBuilder.Append("/users/count/?");
            if (!string.IsNullOrEmpty(query))
                urlBuilder.Append("query=").Append(Uri.EscapeDataString(query)).Append("&");
            if (companyID != null)
                urlBuilder.Append("companyId=").Append(Uri.EscapeDataString(companyID)).Append("&");
            if (departmentID != null)
                urlBuilder.Append("departmentId=").Append(Uri.EscapeDataString(departmentID)).Append("&");
            if (email != null)
                urlBuilder.Append("email=").Append(Uri.EscapeDataString(email));
            
            string url = urlBuilder.ToString();


            DownloadDataAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        string resultString = System.Text.Encoding.UTF8.GetString(args.Result, 0, args.Result.Length);
                        // A null CountMeta becomes ParseException; otherwise ToInt supplies the
                        // value passed to callback.
                        CountMeta countMeta = CountMeta.FromJSON(resultString);
                        if (countMeta == null)
                            callback(new AsyncResult<int>(new ParseException(resultString)));
                        else
                            callback(new AsyncResult<int>(countMeta.ToInt()));
                    }

                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        if (((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode == HttpStatusCode.Unauthorized)
                            callback(new AsyncResult<int>(new InvalidSessionException(AuthorizationKey, args.Error)));
                        else
                            callback(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                    }
                    else
                    {
                        callback(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<int>(new ServerErrorException(url, ex)));
                }
            }, url);
        }

        /// <summary>
        /// Task form of GetUserCount; it completes when the callback overload reports, with
        /// duplicate reports ignored by TrySetResult.
        /// </summary>
        public async Task<AsyncResult<int>> GetUserCount(string query = null, string companyID = null, string departmentID = null, string email = null)
        {
            TaskCompletionSource<AsyncResult<int>> tcs = new TaskCompletionSource<AsyncResult<int>>();
            GetUserCount((result) => tcs.TrySetResult(result), query, companyID, departmentID, email);
            return await tcs.Task;           
        }

        /// <summary>
        /// Returns the TaskCompletionSource task directly instead of awaiting it; callers observe
        /// the same AsyncResult either way.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateUser(Guid userID, ChangeProfileMeta user)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            UpdateUser((result) => tcs.TrySetResult(result), userID, user);
            return tcs.Task;
        }

        /// <summary>
        /// Sends user as JSON with PUT to /users/{userID}; success carries true and the response
        /// body is not read.
        /// </summary>
        public void UpdateUser(Action<AsyncResult<bool>> callback, Guid userID, ChangeProfileMeta user)
        {
            // Serialized before any request starts, so an exception from ToJSON reaches the caller
            // directly rather than through callback.
            string jSONforuser = user.ToJSON();

            string url = string.Format("{0}/users/{1}", apiUrl, userID);

            UploadStringAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        // 409 Conflict is reported as DuplicateEmailException naming user.EMail,
                        // and 404 carries userID converted to text.
                        HttpStatusCode statusCode = ((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode;
                        if (statusCode == HttpStatusCode.Unauthorized)
                            callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                        else if (statusCode == HttpStatusCode.NotFound)
                            callback(new AsyncResult<bool>(new InvalidIDException(userID.ToString(), args.Error)));
                        else if (statusCode == HttpStatusCode.Conflict)
                            callback(new AsyncResult<bool>(new DuplicateEmailException(user.EMail, args.Error)));
                        else
                            callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                    else
                    {
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, PUT_METHOD, jSONforuser);
        }

        /// <summary>
        /// Task form of the thumbnail upload; the Action returned by the callback overload is
        /// discarded here.
        /// </summary>
        public async Task<AsyncResult<Uri>> UploadUserThumnail(string filePath, ApiUploadProgressChangedEventHandler progressChangedHandler = null)
        {
            TaskCompletionSource<AsyncResult<Uri>> tcs = new TaskCompletionSource<AsyncResult<Uri>>();
            UploadUserThumnail((result) => tcs.TrySetResult(result), filePath, progressChangedHandler);
            return await tcs.Task;           
        }

        /// <summary>
        /// Posts the file at filePath as multipart form data to the thumbnail endpoint of the
        /// current UserID, forwards progressChangedHandler unchanged and returns the Action
        /// produced by PostMultipartFormData.
        /// </summary>
        public Action UploadUserThumnail(Action<AsyncResult<Uri>> callback, string filePath, ApiUploadProgressChangedEventHandler progressChangedHandler = null)
        {
            string url = string.Format("{0}/users/{1}/thumbnail", apiUrl, UserID);
            return PostMultipartFormData(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    // Cancelled is checked before Error, so a cancelled upload is reported with a
                    // null Uri and the flag set to true whatever Error holds; the cast fixes the
                    // null to Uri for overload selection.
                    if (args.Cancelled)
                    {
                        callback(new AsyncResult<Uri>((Uri)null, true));
                    }
                    else if (args.Error == null)
                    {
                        string resultString = System.Text.Encoding.UTF8.GetString(args.Result, 0, args.Result.Length);
                        // A null Uri from ToUri becomes ParseException, and an exception raised
                        // while parsing reaches the catch and is reported as ServerErrorException.
                        Uri uri = ThumbnailURIMeta.FromJSON(resultString).ToUri();
                        if (uri == null)
                            callback(new AsyncResult<Uri>(new ParseException(resultString)));
                        else
                            callback(new AsyncResult<Uri>(uri));
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        // 415 Unsupported Media Type maps to UnsupportedFileTypeException naming
                        // filePath, and 404 names UserID.
                        HttpStatusCode statusCode = ((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode;
                        if (statusCode == HttpStatusCode.Unauthorized)
                            callback(new AsyncResult<Uri>(new InvalidSessionException(AuthorizationKey, args.Error)));
                        else if (statusCode == HttpStatusCode.NotFound)
                            callback(new AsyncResult<Uri>(new InvalidIDException(UserID, args.Error)));
                        else if (statusCode == HttpStatusCode.UnsupportedMediaType)
                            callback(new AsyncResult<Uri>(new UnsupportedFileTypeException(filePath, args.Error)));
                        else
                            callback(new AsyncResult<Uri>(new ServerErrorException(url, args.Error)));
                    }
                    else
                    {
                        callback(new AsyncResult<Uri>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<Uri>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, filePath, null, progressChangedHandler);
        }

        /// <summary>
        /// Task form of RemoveUserThumbnail that exposes the full AsyncResult, including the cancel
        /// flag.
        /// </summary>
        public Task<AsyncResult<bool>> RemoveUserThumbnail()
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            RemoveUserThumbnail((result) => tcs.TrySetResult(result));
            return tcs.Task;
        }

        /// <summary>
        /// Bool-only task form; TrySetTaskResult decides how the AsyncResult settles the task.
        /// </summary>
        public Task<bool> RemoveUserThumbnailAsync()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            RemoveUserThumbnail((result) => TrySetTaskResult(tcs, result));
            return tcs.Task;
        }

        /// <summary>
        /// Sends DELETE with an empty string body through UploadStringAsync to the current user's
        /// thumbnail URL.
        /// </summary>
        public void RemoveUserThumbnail(Action<AsyncResult<bool>> callback)
        {
            string url = string.Format("{0}/users/{1}/thumbnail", apiUrl, UserID);
            UploadStringAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {
                        // The same status mapping as the other writes, written as a switch: 401
                        // gives InvalidSessionException, 404 gives InvalidIDException(UserID), and
                        // anything else gives ServerErrorException.
                        switch (((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                                callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                callback(new AsyncResult<bool>(new InvalidIDException(UserID, args.Error)));
                                break;
                            default:
                                callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.RequestCanceled)
                    {
                        // A RequestCanceled WebException is reported as false with the second flag
                        // set to true, the same shape as the cancelled branch of the thumbnail
                        // upload.
                        callback(new AsyncResult<bool>(false, true));
                    }
                    else
                    {
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, DELETE_METHOD, "");
        }

        #endregion

        #region AuthService


        /// <summary>
        /// Task form of RequestPasswordReset; it completes when the callback overload reports.
        /// </summary>
        public Task<AsyncResult<bool>> RequestPasswordReset(string serverName, string userIdentity)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            RequestPasswordReset((result) => tcs.TrySetResult(result), serverName, userIdentity);
            return tcs.Task;
        }

        /// <summary>
        /// Asks for the quota of the current UserID by passing that member to the callback
        /// overload.
        /// </summary>
        public Task<AsyncResult<UserQuotaReponseMeta>> GetUserQuota()
        {
            TaskCompletionSource<AsyncResult<UserQuotaReponseMeta>> tcs = new TaskCompletionSource<AsyncResult<UserQuotaReponseMeta>>();
            GetUserQuota((result) => tcs.TrySetResult(result), UserID);
            return tcs.Task;
        }

        /// <summary>
        /// Posts the user identity as JSON to /resetpassword after storing serverName.
        /// </summary>
        public void RequestPasswordReset(Action<AsyncResult<bool>> callback, string serverName, string userIdentity)
        {
            // ServerName changes as a side effect before the request is even started, and it stays
            // changed if the request later fails.
            ServerName = serverName;
            RequestPasswordResetMeta request = new RequestPasswordResetMeta(userIdentity);
            string jSON = request.ToJSON();
            string url = string.Format("{0}/resetpassword", apiUrl);
            try
            {
                UploadStringAsync(delegate (NFDataCompletedEventArgs args)
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            callback(new AsyncResult<bool>(true));
                        }
                        else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                        {

                            HttpStatusCode statusCode = ((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode;
                            // 403 gives AuthorizationException with no inner error, and 404
                            // reports the identity through InvalidIDException.
                            if (statusCode == HttpStatusCode.Unauthorized)
                                callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                            else if (statusCode == HttpStatusCode.Forbidden)
                                callback(new AsyncResult<bool>(new AuthorizationException(null)));
                            else if (statusCode == HttpStatusCode.NotFound)
                                callback(new AsyncResult<bool>(new InvalidIDException(userIdentity, args.Error)));
                            else
                                callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                        else
                        {
                            callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                    }
                }, url, POST_METHOD, jSON);

            }
            catch (UriFormatException ex)
            {
                // A UriFormatException raised while starting the upload is delivered through
                // callback on a new background thread, so callback does not run on the caller's
                // thread for this failure, and IsBackground keeps that thread from holding the
                // process open.
                new Thread(delegate ()
                {
                    callback(new AsyncResult<bool>(ex));
                })
                { IsBackground = true }.Start();
            }
        }
        #endregion

        #region InvitationService

        /// <summary>
        /// Public Task entry for reading a user's extended info; the callback overload it wraps is
        /// private.
        /// </summary>
        public Task<AsyncResult<UserExtendedInfoMeta>> GetUserExtendedInfo(string userId)
        {
            TaskCompletionSource<AsyncResult<UserExtendedInfoMeta>> tcs = new TaskCompletionSource<AsyncResult<UserExtendedInfoMeta>>();
            GetUserExtendedInfo((result) => tcs.TrySetResult(result), userId);
            return tcs.Task;
        }


        private void GetUserExtendedInfo(Action<AsyncResult<UserExtendedInfoMeta>> callback, string userId)
        {
            // Uri.EscapeDataString throws ArgumentNullException for a null userId, synchronously
            // to the caller; a value such as "a/b" becomes "a%2Fb", keeping it one path segment.
            StringBuilder urlBuilder = new StringBuilder(apiUrl).Append("/users/")
                    .Append(Uri.EscapeDataString(userId)).Append("/ExtendedUserInfo");

            string url = urlBuilder.ToString();

            DownloadDataAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        string resultString = System.Text.Encoding.UTF8.GetString(args.Result, 0, args.Result.Length);
                        // A null result is treated as unparseable and reported as ParseException
                        // with the raw body.
                        UserExtendedInfoMeta userExtendedInfoMeta = UserExtendedInfoMeta.FromJSON(resultString);
                        if (userExtendedInfoMeta == null)
                            callback(new AsyncResult<UserExtendedInfoMeta>(new ParseException(resultString)));
                        else
                            callback(new AsyncResult<UserExtendedInfoMeta>(userExtendedInfoMeta));
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        if (((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode == HttpStatusCode.Unauthorized)
                            callback(new AsyncResult<UserExtendedInfoMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                        else
                            callback(new AsyncResult<UserExtendedInfoMeta>(new ServerErrorException(url, args.Error)));
                    }
                    else
                    {
                        callback(new AsyncResult<UserExtendedInfoMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<UserExtendedInfoMeta>(new ServerErrorException(url, ex)));
                }
            }, url);
        }

        /// <summary>
        /// Task form of the extended-info update; delegateOrganizer defaults to false, which is
        /// still sent in the query.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateUserExtendedInfo(string userId, UserExtendedInfoMeta userExtendedInfoMeta, bool? delegateOrganizer = false)
        {
            TaskCompletionSource<AsyncResult<bool>> tcs = new TaskCompletionSource<AsyncResult<bool>>();
            UpdateUserExtendedInfo((result) => tcs.TrySetResult(result), userId, userExtendedInfoMeta, delegateOrganizer);
            return tcs.Task;
        }

        public void UpdateUserExtendedInfo(Action<AsyncResult<bool>> callback, string userId, UserExtendedInfoMeta userExtendedInfoMeta, bool? delegateOrganizer = false)
        {
            StringBuilder urlBuilder = new StringBuilder(apiUrl).Append("/users/")
                   .Append(Uri.EscapeDataString(userId)).Append("/ExtendedUserInfo");

            // Null omits the parameter entirely; otherwise bool.ToString text is appended, for
            // example ?delegateOrganizer=False with a capital letter.
            if (delegateOrganizer != null)
            {
                urlBuilder.Append("?delegateOrganizer=" + delegateOrganizer.Value.ToString());
            }          
            string url = urlBuilder.ToString();

            // Serialized only after the URL is complete, so a failure here throws to the caller
            // before any PUT is started.
            string jSONforMeta = userExtendedInfoMeta.ToJSON();

            UploadStringAsync(delegate (NFDataCompletedEventArgs args)
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError)
                    {

                        // Unlike the other methods, 403 here wraps the original error inside
                        // AuthorizationException.
                        switch (((HttpWebResponse)(((WebException)args.Error).Response)).StatusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                                callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                callback(new AsyncResult<bool>(new AuthorizationException(args.Error)));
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
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, PUT_METHOD, jSONforMeta);
        }
        #endregion

        /// <summary>
        /// Authorization key sent with the "MelviNor.System " scheme prefix. IsRightLogin is always
        /// false.
        /// </summary>
        public class ApiKey : IAuthorizationKey
        {
            string key;

            public ApiKey(string key)
            {
                this.key = key;
            }

            public string GetAuthHeader()
            {
                return "MelviNor.System " + key;
            }

            public string Key
            {
                get { return key; }
            }

            public bool IsRightLogin => false;
        }

        /// <summary>
        /// Session key sent with the "MelviNor " prefix. isRightLogin defaults to true.
        /// </summary>
        public class SessionKey : IAuthorizationKey
        {
            bool isRightLogin;
            string key;

            public SessionKey(string key, bool isRightLogin = true)
            {
                this.key = key;
                this.isRightLogin = isRightLogin;
            }

            public string GetAuthHeader()
            {
                return "MelviNor " + key;
            }

            public string Key
            {
                get { return key; }
            }

            public bool IsRightLogin => isRightLogin;
        }

        /// <summary>
        /// Uses key itself as the whole header value with no scheme prefix; IsRightLogin is always
        /// false.
        /// </summary>
        public class LoginInfoKey : IAuthorizationKey
        {
            string key;

            public LoginInfoKey(string key)
            {
                this.key = key;
            }

            public string GetAuthHeader()
            {
                return key;
            }

            public string Key
            {
                get { return key; }
            }

            public bool IsRightLogin => false;
        }

        /// <summary>
        /// Supplies null for both the header text and the key, and reports IsRightLogin as false.
        /// </summary>
        public class NullKey : IAuthorizationKey
        {
            public string GetAuthHeader()
            {
                return null;
            }

            public string Key
            {
                get { return null; }
            }

            public bool IsRightLogin => false;
        }

        /// <summary>
        /// Members read from an authorization key: header text, raw key and the IsRightLogin flag;
        /// the four nested key classes above implement it.
        /// </summary>
        public interface IAuthorizationKey
        {
            string GetAuthHeader();
            string Key { get; }
            bool IsRightLogin { get; }
        }      
    }

    /// <summary>
    /// Prefixes the raw response body, so body "oops" gives the message "parse error: oops"; as a
    /// ServerErrorException subtype, it is also caught by handlers for that type.
    /// </summary>
    public class ParseException : ServerErrorException
    {
        public ParseException(string message)
            : base("parse error: " + message)
        {

        }
    }
}
