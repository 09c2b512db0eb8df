/*
 * Implements the login request and several read-only server queries of the REST client. LoginCore
 * posts credentials to the sessions endpoint and stores the session key, user fields and
 * credentials on the service. A relogin semaphore plus the firstReLoginRequest and
 * newSessionIDCreated fields make parallel session renewals share one successful login for ten
 * seconds. PostMultipartFormData_2Files uploads two files and, on a 401, renews the session
 * through LoginCore with the stored credentials before calling itself again. Each query builds a
 * URL, downloads asynchronously, parses JSON on success and maps HTTP statuses to exception types
 * inside an AsyncResult. The Task overloads wrap the callback overloads with a
 * TaskCompletionSource.
 */
namespace MelviNor.Client.RestApiClient.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using log4net;
    using MelviNor.Client.NetworkFramework;
    using MelviNor.Client.NetworkFramework.EnumTypes;
    using MelviNor.Client.RestApiClient.MetaData;
    using MelviNor.Client.Utilities;
    using MelviNor.Client.Utilities.Registration;

    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region Code Review Äderungen

        #region RESTAPIClient
        /// <summary>
        /// Returns the identifier from DeviceId.GetDeviceId; LoginCore calls it only when the
        /// caller passes no deviceId.
        /// </summary>
        private string GetDeviceID()
        {
            return DeviceId.GetDeviceId();
        }

        /// <summary>
        /// Posts a login to {apiUrl}/sessions and reports the activation status through callback. A
        /// relogin value of false marks a session renewal, which is how the 401 handler of
        /// PostMultipartFormData_2Files calls it with the stored credentials, and only such calls
        /// raise ReloginEvent on success. Calls are serialized by semaphoreLockReloginObject, which
        /// each early exit releases before calling back. The callback gets null for a guest
        /// renewal, Activated true when a recent renewal already created a session, or an
        /// AsyncResult with the server's ActivationStatus or an exception.
        /// </summary>
        private void  LoginCore(
            Action<AsyncResult<ActivationStatusMeta>> callback,
         string userName,
         string password,
         string idToken,
         string deviceType,
         string credentialType,
         bool relogin = true,
         string deviceId = null)
        {
            // Blocks for at most 11000 ms on the relogin semaphore, so parallel renewals run one
            // after another and each sees the session state the previous one left behind.
            semaphoreLockReloginObject.Wait(11000);

            // A guest who is already logged in is not renewed. The callback receives null, and the
            // upload's 401 handler treats that as a failed renewal and reports the original error.
            if (IsGuestLogin && IsLogin && !relogin)
            {
                log.Warn("RESTAPI Guest Re-Login not implemented. No Action.");
                this.semaphoreLockReloginObject.Release();
                callback(null);
                return;
            }

            // Only the first Relogin Request should increase the CloudServer Session IDCounter!
            if (IsLogin && !relogin && !firstReLoginRequest.HasValue)
            {
                // The first renewal while logged in opens a window: its start time is recorded,
                // and newSessionIDCreated stays false until the POST below succeeds.
                newSessionIDCreated = false;
                firstReLoginRequest = DateTime.Now;
            }
            else
            {
                // Every other call arrives here, normal logins included. For example, renewal A
                // starts at t=0 and succeeds, which sets newSessionIDCreated. Renewal B, triggered
                // by a parallel 401, was waiting on the semaphore and enters at t=4. It finds 4 <
                // 10 with the flag set and returns Activated true without contacting the server. A
                // call at t=12 closes the window and performs a full login.
                if (firstReLoginRequest.HasValue)
                {
                    if (((DateTime.Now - firstReLoginRequest.Value).TotalSeconds < 10) &&
                        newSessionIDCreated)
                    {
                        // The semaphore is released before the callback, so callback code runs
                        // outside the lock.
                        this.semaphoreLockReloginObject.Release();
                        callback(new AsyncResult<ActivationStatusMeta>(
                           new ActivationStatusMeta
                           {
                               Activated = true
                           }, false));
                        return;
                    }
                    else
                    {
                        // The window has expired or produced no session. The window is cleared,
                        // and this call goes on to a real login without opening a new one.
                        firstReLoginRequest = null;
                    }
                }
            }

            // A renewal with no session, an empty-Guid UserID and no stored password has nothing
            // to log in with, so it fails at once with LoginException. this.password is the value
            // kept from the previous login and is checked before the assignment below replaces it.
            if (!IsLogin && !relogin &&
                    UserID.Equals(Guid.Empty.ToString()) &&
                    string.IsNullOrEmpty(this.password))
            {
                this.semaphoreLockReloginObject.Release();
                callback(
                    new AsyncResult<ActivationStatusMeta>(
                        new LoginException(new Exception("Re-Login Fails."))
                        ));
                return;
            }

            // The credentials are kept in fields so later renewals, such as the one in
            // PostMultipartFormData_2Files, can resend them. They are stored before the request is
            // sent, whatever its outcome.
            this.password = password;

            this.idToken = idToken;

            this.deviceType = deviceType;

            this.credentialType = credentialType;

            // A legacy device id stored per machine is sent along with the current one. It is
            // removed only after a response without error.
            String oldDeviceId = null;
            if (OldDeviceId.Exists())
                oldDeviceId = OldDeviceId.GetPerMachine();

            // A caller-supplied deviceId takes precedence over the one read from DeviceId.
            if (deviceId == null)
                deviceId = GetDeviceID();

            // Generate JSON String
            string json = new LoginRequestMeta(userName, password, idToken, oldDeviceId, deviceId,
                deviceType, credentialType).ToJSON();

            // The login endpoint is relative to apiUrl, the base address of the configured server.
            string url = String.Format("{0}/sessions", apiUrl);
            // The lambda handles the completed POST. Its outcome decides the session fields, the
            // semaphore release and the single result passed to callback.
            UploadStringAsync(
                 (args) =>
                {
                    try
                    {
                        // On error this releases for every login. The success path releases
                        // separately after the session key
                        // is stored.
                        if (args.Error != null)
                        {
                            // On error the lock is freed before the status is evaluated, so the
                            // error callbacks below also run outside the lock.
                            this.semaphoreLockReloginObject.Release();
                        }
                        // Without Error -> Login Done, parse result    
                        if (args.Error == null)
                        {
                            // Remove Legacy Deviceid
                            OldDeviceId.ClearConfigs();
                            // The response body is decoded as UTF-8 before it is parsed as JSON.
                            string body = Encoding.UTF8.GetString(args.Result);
                            // Parse result with JSON
                            LoginResponseMeta result = LoginResponseMeta.FromJSON(body);
                            // A response without a SessionID counts as unparseable and is reported
                            // as a ParseException carrying the raw body.
                            if (result.SessionID != null)
                            {
                                // UserName takes the argument only once a session exists, so a
                                // failed login leaves the previous name in place.
                                UserName = userName;
                                // Store the useer id
                                UserID = result.UserId;
                                // Store the authentication token
                                AuthorizationKey = new SessionKey(result.SessionID, true);
                                // Only renewals raise ReloginEvent; a first login does not.
                                if (!relogin)
                                {
                                    EventHandlerHelper.RaiseEvent(ReloginEvent, this);
                                }
                                // The flag is set before Release. A renewal waiting on the
                                // semaphore therefore sees it and, inside the 10-second window,
                                // skips its own POST.
                                this.newSessionIDCreated = true;
                                this.semaphoreLockReloginObject.Release();
                                callback(new AsyncResult<ActivationStatusMeta>(
                                    result.ActivationStatus));
                            }
                            else
                            {
                                // Releasing here and at the success branch covers both outcomes of
                                // a response without transport error.
                                this.semaphoreLockReloginObject.Release();
                                callback(new AsyncResult<ActivationStatusMeta>(
                                    new ParseException(body)));
                            }
                        } // With error, evaluate the status code
                        else if (args.Error is WebException)
                        {
                            // A failed login clears the flag, so later calls inside the window
                            // make their own attempt instead of reporting Activated true.
                            this.newSessionIDCreated = false;
                            WebException webEx = (WebException)args.Error;
                            // The error body is read once, before the status is known. It may be
                            // null, and the 406 and 403 branches check for that before parsing.
                            byte[] body = GetBody(webEx.Response);
                            // ProtocolError means the server answered with an HTTP status, so
                            // Response is an HttpWebResponse whose status code selects the
                            // exception type.
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode status = ((HttpWebResponse)webEx.Response).StatusCode;
                                // 401 Unauthorized
                                if (status == HttpStatusCode.Unauthorized)
                                {
                                    // 401 means the credentials were rejected and is reported as
                                    // LoginException wrapping the WebException.
                                    callback(
                                        new AsyncResult<ActivationStatusMeta>(
                                            new LoginException(webEx)));
                                }
                                else if (status == HttpStatusCode.Conflict)
                                {
                                    // On 409 Conflict, UserID is set to the user name before
                                    // DeviceLockedException is reported. Afterwards UserID holds
                                    // that name rather than an id from the server.
                                    UserID = userName;
                                    callback(
                                        new AsyncResult<ActivationStatusMeta>(
                                            new DeviceLockedException(webEx)));
                                }
                                else if (status == HttpStatusCode.NotAcceptable)
                                {
                                    // Returns info about how much free space the user has in ServerResponse
                                        QuotaLimitReponseMeta resp = null;
                                        // Quota details are parsed only when there is a body;
                                        // otherwise QuotaLimitException receives null.
                                        if(body!= null)
                                            resp = QuotaLimitReponseMeta.FromJSON(Encoding.UTF8.GetString(body));

                                    callback(
                                        new AsyncResult<ActivationStatusMeta>(
                                            new QuotaLimitException(webEx, resp)));
                                }
                                else if (status == HttpStatusCode.Forbidden)
                                {
                                    // 403 Forbidden becomes NeedUserCreationException with the
                                    // parsed body, or with null when there is none.
                                    NeedUserCreationReponseMeta resp = null;
                                    if (body != null)
                                        resp = NeedUserCreationReponseMeta.FromJSON(Encoding.UTF8.GetString(body));

                                    callback(
                                        new AsyncResult<ActivationStatusMeta>(
                                            new NeedUserCreationException(webEx, resp)));
                                }
                                // 423 Locked
                                else if ((int)status == 423)
                                {
                                    // Status 423 is reported as InvalidLoginAttemptException.
                                    callback(
                                        new AsyncResult<ActivationStatusMeta>(
                                            new InvalidLoginAttemptException(webEx)));
                                }
                                else
                                {
                                    // Any other HTTP status becomes a ServerErrorException naming
                                    // the sessions URL.
                                    callback(
                                        new AsyncResult<ActivationStatusMeta>(
                                            new ServerErrorException(url, args.Error)));
                                }
                            }
                            else
                            {
                                // A WebException without an HTTP answer, such as a timeout or
                                // connection failure, is reported as a server error.
                                callback(
                                    new AsyncResult<ActivationStatusMeta>(
                                        new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            // An error that is not a WebException is passed on inside a
                            // ServerErrorException.
                            callback(
                                new AsyncResult<ActivationStatusMeta>(
                                    new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception thrown while handling the response, for example from JSON
                        // parsing or the HttpWebResponse cast, is reported as a
                        // ServerErrorException for the same URL.
                        callback(
                            new AsyncResult<ActivationStatusMeta>(
                                new ServerErrorException(url, e)));
                    }
                }, url, POST_METHOD, json, relogin);
        }
        #endregion


        /// <summary>
        /// Uploads two byte arrays as named file parts in one multipart/form-data request and
        /// returns an Action that cancels it. On a 401 while logged in, it renews the session
        /// through LoginCore and calls itself with loginTryCount + 1. For example, with
        /// MAX_RELOGIN_TRY_COUNT of 2, uploads run with counts 0, 1 and 2, and the third 401 is
        /// reported. Each attempt creates and disposes its own WebClientEx.
        /// </summary>
        private Action PostMultipartFormData_2Files(Action<NFDataCompletedEventArgs> callback, string url, string method, string

            formName1, string fileName1, string formName2, string fileName2, byte[] fileBytes1, byte[] fileBytes2,

            bool relogin = true, int loginTryCount = 0)
        {
            // The boundary changes with Environment.TickCount. After about 24.9 days of uptime
            // TickCount turns negative, for example "MelviNorBoundary-5123", which is still valid
            // boundary text.
            string boundary = string.Format("MelviNorBoundary{0}", Environment.TickCount.ToString());
            // The Content-Type header names the boundary, and the same boundary string is passed
            // to the upload call below so the part separators match it.
            string contentType = @"multipart/form-data; boundary=" + boundary;
            // The client is built with the AuthorizationKey current at call time. A retry calls
            // this method again and so picks up the key stored by the renewal.
            WebClientEx webClient = CreateWebClientEx(AuthorizationKey, contentType);
            // The cancel handler captures this variable. It is assigned once a retry has started,
            // so cancelling after a renewal also stops the retried upload.
            Action secondTryCancelHandler = null;
            // Cancelling stops this client, forwards to the retry if there is one, and reports a
            // cancelled result through NFDataCompletedEventArgs(true).
            Action cancelHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler!=null)
                    secondTryCancelHandler();
                callback(new NFDataCompletedEventArgs(true));
            };
            webClient.PostMultipartFormData_2Files((args) =>
                {
                    try
                    {
                        // Only WebExceptions are examined for a 401. Successes and other errors go
                        // to the callback unchanged.
                        if (args.Error != null && args.Error is WebException)
                        {
                            WebException webEx = (WebException)args.Error;
                            // ProtocolError means an HTTP status is available. A renewal is
                            // attempted only on 401 with a logged-in session, relogin true and
                            // tries left.
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                // 401 Unauthorized -> Relogin if needed
                                if (((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.Unauthorized &&
                                    IsLogin &&
                                    relogin &&
                                    loginTryCount < MAX_RELOGIN_TRY_COUNT)
                                {
                                    // Create a new session and re-upload
                                    this.LoginCore((a) =>
                                    {
                                        // LoginCore passes null for a guest session; the upload
                                        // then fails with the original 401.
                                        if (a == null && callback != null)
                                        {
                                            log.Info("RESTAPIService PostMultipartFormData_2Files Unauthorized ActivationStatus is null");
                                            
                                                callback(new NFDataCompletedEventArgs(webEx));
                                        }
                                        else if (a.HasError || !a.Result.Activated)
                                        {
                                       
                                            // A renewal that fails or returns a non-activated
                                            // account logs the user out. Login data is cleared and
                                            // LogoutEvent is raised before the caller sees the
                                            // 401.
                                            ClearLoginInfos();
                                            EventHandlerHelper.RaiseEvent(LogoutEvent, this);
                                            if (callback != null)
                                            {
                                                callback(new NFDataCompletedEventArgs(webEx));
                                            }
                                        }
                                        else
                                        {
                                            // The retry reports to the same callback. Its cancel
                                            // Action is stored so the outer cancelHandler reaches
                                            // it.
                                            secondTryCancelHandler = PostMultipartFormData_2Files(callback, url, method,
                                                                    formName1, fileName1, formName2, fileName2, fileBytes1, fileBytes2, relogin, loginTryCount + 1);
                                        }
                                    }, UserName, password, idToken, deviceType, credentialType, false);
                                    // Returning skips the error callback below. The finally block
                                    // still disposes this first client, and the retry uses a
                                    // client of its own.
                                    return;
                                }
                            }
                            if (callback != null)
                            {
                                callback(new NFDataCompletedEventArgs(webEx));
                            }
                        }
                        else if (callback != null)
                        {
                            callback(args);
                        }
                    }
                    finally
                    {
                        // Disposing in finally frees the client after every outcome, including
                        // when the callback throws.
                        webClient.Dispose();
                    }
                }, url, boundary, method, formName1, fileName1, formName2, fileName2, fileBytes1, fileBytes2);
            // The cancel handler is returned at once while the upload runs asynchronously.
            return cancelHandler;
        }

        

        /// <summary>
        /// Downloads a file synchrnously from the server
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public byte[] DownloadData(string url)
        {
            // Downloads synchronously with the current session key, and the using block disposes
            // the client. Errors from the client propagate to the caller as exceptions rather than
            // being mapped to AsyncResult types.
            using (WebClientEx webClient = CreateWebClientEx(AuthorizationKey, "application/json"))
            {
                return webClient.DownloadData(url);
            }
        }



        /// <summary>
        /// Gets the list of accessible server configuration values for the current user
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        public Task<AsyncResult<IEnumerable<ServerConfigurationMeta>>> GetServerConfigurations(string 

            categoryID, IEnumerable<string> keys = null)
        {
            // The task completes when the callback overload reports; TrySetResult ignores any
            // later report.
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<ServerConfigurationMeta>>>();

            GetServerConfigurations((s) =>
            {
                task.TrySetResult(s);
            }, categoryID, keys);

            return task.Task;
        }

        /// <summary>
        /// Gets the list of accessible server configuration values for the current user
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="categoryID"></param>
        /// <param name="keys"></param>
        public void GetServerConfigurations(
            Action<AsyncResult<IEnumerable<ServerConfigurationMeta>>> callback,
            string categoryID, IEnumerable<string> keys = null)
            {
            // For example, categoryID "ui" with keys "a" and "b c" yields
            // "{apiUrl}/configurations?categoryId=ui&keys=a+b%20c". Each value is escaped, and
            // keys are joined with '+'. A null categoryID makes Uri.EscapeDataString throw
            // ArgumentNullException before any request.
            string url = String.Format("{0}/configurations?categoryId={1}", apiUrl, Uri.EscapeDataString(categoryID));
            if (keys != null)
            {
                StringBuilder keyQuery = new StringBuilder("&keys=");
                // The counter makes sure the '+' separator goes only between keys, never before
                // the first one.
                int i = 0;
                foreach (string key in keys)
                {
                    if (i > 0)
                    {
                        keyQuery.Append("+");
                    }
                    keyQuery.Append(Uri.EscapeDataString(key));
                    i++;
                }
                // Null keys add no parameter, while an empty sequence still appends "&keys=" with
                // no values.
                url += keyQuery != null ? keyQuery.ToString() : null;
            }

            DownloadDataAsync(
               (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string body = Encoding.UTF8.GetString(args.Result);
                            // A body that does not parse to a list is reported as ParseException
                            // with the raw text.
                            var resultList = ServerConfigurationMeta.FromJSONToList(body);
                            if (resultList != null)
                            {
                                callback(new AsyncResult<IEnumerable<ServerConfigurationMeta>>(resultList));
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<ServerConfigurationMeta>>(
                                    new ParseException(body)));
                            }
                        }
                        else if (args.Error is WebException)
                        {
                            WebException webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode status = ((HttpWebResponse)webEx.Response).StatusCode;
                                // 401 Unauthorized
                                if (status == HttpStatusCode.Unauthorized)
                                {
                                    // 401 means the session is no longer accepted and is reported
                                    // with the AuthorizationKey in use at that moment.
                                    callback(
                                        new AsyncResult<IEnumerable<ServerConfigurationMeta>>(
                                            new InvalidSessionException(AuthorizationKey, args.Error)));
                                }
                                // 404 Not Found
                                else if (status == HttpStatusCode.NotFound)
                                {
                                    // 404 is reported as InvalidIDException naming the requested
                                    // category.
                                    callback(
                                        new AsyncResult<IEnumerable<ServerConfigurationMeta>>(
                                            new InvalidIDException(categoryID, args.Error)));
                                }
                                else
                                {
                                    callback(
                                        new AsyncResult<IEnumerable<ServerConfigurationMeta>>(
                                            new ServerErrorException(url, args.Error)));
                                }
                            }
                            else
                            {
                                callback(
                                    new AsyncResult<IEnumerable<ServerConfigurationMeta>>(new ServerErrorException(url, 

                                        args.Error)));
                            }
                        }
                        else
                        {
                            callback(
                                new AsyncResult<IEnumerable<ServerConfigurationMeta>>(new ServerErrorException(url, 

                                    args.Error)));
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions during parsing or the status cast become a
                        // ServerErrorException for the built URL.
                        callback(
                            new AsyncResult<IEnumerable<ServerConfigurationMeta>>(new ServerErrorException(url, 

                                e)));
                    }
                }, url);
        }


        /// <summary>
        /// Gets the file extentions of supported document uploads
        /// </summary>
        /// <param name="callback"></param>
        public void GetSupportedFileTypes(
          Action<AsyncResult<IEnumerable<string>>> callback)
        {
            // Queries the same endpoint as GetDetailedSupportedFileTypes but keeps only the
            // extensions.
            string url = String.Format("{0}/configurations/filetypes", apiUrl);
            DownloadDataAsync(
                (args) =>
                {
                    try
                    {
                        // Without Error -> parse result
                        if (args.Error == null)
                        {
                            string body = Encoding.UTF8.GetString(args.Result);
                            // Parse result with JSON
                            IEnumerable<UploadFileTypeMeta> result = 

                                UploadFileTypeMeta.FromJSONToList(body);

                            if (result != null)
                            {
                                // For example, entries "pdf" and "Docx" become "PDF" and "DOCX".
                                // ToList runs the projection inside the try, so a null extension
                                // throws here and is reported through the catch as a
                                // ServerErrorException.
                                var resultList = result.Select(x => x.extension.ToUpper()).ToList();

                                callback(new AsyncResult<IEnumerable<string>>(resultList));
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<string>>(
                                    new ParseException(body)));
                            }
                        } // With error, evaluate the status code
                        else if (args.Error is WebException)
                        {
                            WebException webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode status = ((HttpWebResponse)webEx.Response).StatusCode;
                                // 401 Unauthorized
                                if (status == HttpStatusCode.Unauthorized)
                                {
                                    // Only 401 gets its own exception here; every other failure is
                                    // reported as a server error.
                                    callback(
                                        new AsyncResult<IEnumerable<string>>(
                                            new InvalidSessionException(AuthorizationKey, args.Error)));
                                }
                                else
                                {
                                    callback(
                                        new AsyncResult<IEnumerable<string>>(
                                            new ServerErrorException(url, args.Error)));
                                }
                            }
                            else
                            {
                                callback(
                                    new AsyncResult<IEnumerable<string>>(
                                        new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(
                                new AsyncResult<IEnumerable<string>>(
                                    new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception e)
                    {
                        callback(
                            new AsyncResult<IEnumerable<string>>(
                                new ServerErrorException(url, e)));
                    }
                }, url);

        }

        /// <summary>
        /// Gets file extentions with dilivery type information of supported document uploads
        /// </summary>
        /// <returns></returns>
        public Task<AsyncResult<IEnumerable<UploadFileTypeMeta>>> GetDetailedSupportedFileTypes()
        {
            // The task completes with the first result the callback overload reports.
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<UploadFileTypeMeta>>>();

            GetDetailedSupportedFileTypes((s) =>
            {
                task.TrySetResult(s);
            });

            return task.Task;
        }

        /// <summary>
        /// Returns the full UploadFileTypeMeta entries from the file-type endpoint unchanged.
        /// Errors are mapped the same way as in GetSupportedFileTypes.
        /// </summary>
        public void GetDetailedSupportedFileTypes(
          Action<AsyncResult<IEnumerable<UploadFileTypeMeta>>> callback)
        {
            string url = String.Format("{0}/configurations/filetypes", apiUrl);
            DownloadDataAsync(
                (args) =>
                {
                    try
                    {
                        // Without Error -> parse result
                        if (args.Error == null)
                        {
                            string body = Encoding.UTF8.GetString(args.Result);
                            // Parse result with JSON
                            IEnumerable<UploadFileTypeMeta> resultList =

                                UploadFileTypeMeta.FromJSONToList(body);

                            // A null parse result is reported as ParseException with the raw body.
                            if (resultList != null)
                            {
                                callback(new AsyncResult<IEnumerable<UploadFileTypeMeta>>(resultList));
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<UploadFileTypeMeta>>(
                                    new ParseException(body)));
                            }
                        } // With error, evaluate the status code
                        else if (args.Error is WebException)
                        {
                            WebException webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode status = ((HttpWebResponse)webEx.Response).StatusCode;
                                // 401 Unauthorized
                                if (status == HttpStatusCode.Unauthorized)
                                {
                                    callback(
                                        new AsyncResult<IEnumerable<UploadFileTypeMeta>>(
                                            new InvalidSessionException(AuthorizationKey, args.Error)));
                                }
                                else
                                {
                                    callback(
                                        new AsyncResult<IEnumerable<UploadFileTypeMeta>>(
                                            new ServerErrorException(url, args.Error)));
                                }
                            }
                            else
                            {
                                callback(
                                    new AsyncResult<IEnumerable<UploadFileTypeMeta>>(
                                        new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(
                                new AsyncResult<IEnumerable<UploadFileTypeMeta>>(
                                    new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception e)
                    {
                        callback(
                            new AsyncResult<IEnumerable<UploadFileTypeMeta>>(
                                new ServerErrorException(url, e)));
                    }
                }, url);

        }

        // Gets the version of the REST API and the user interface
        // This also checks if there is a valid service installation
        public Task<AsyncResult<VersionMeta>> GetVersion()
        {
            // The task variant for the configured ServerName.
            var task = new TaskCompletionSource<AsyncResult<VersionMeta>>();

            GetVersion((s) =>
            {
                task.TrySetResult(s);
            });

            return task.Task;
        }

        /// <summary>
        /// Gets the version of the REST API and the user interface
        /// This also checks if there is a valid service installation
        /// </summary>
        /// <param name="callback"></param>
        public void GetVersion(
            Action<AsyncResult<VersionMeta>> callback)
        {
            // Delegates to the overload that takes a server, using the configured ServerName.
            GetVersion(callback, ServerName);
        }

        /// <summary>
        /// Gets the version of the REST API and the user interface
        /// This also checks if there is a valid service installation
        /// </summary>
        public Task<AsyncResult<VersionMeta>> GetVersion(string serverName)
        {
            // The task variant for an explicit server name, completed by the callback overload.
            var task = new TaskCompletionSource<AsyncResult<VersionMeta>>();

            GetVersion((s) =>
            {
                task.TrySetResult(s);
            }, serverName);

            return task.Task;
        }

        /// <summary>
        /// Gets the version of the REST API and the user interface
        /// This also checks if there is a valid service installation
        /// </summary>
        /// <param name="callback"></param>
        public void GetVersion(
            Action<AsyncResult<VersionMeta>> callback, string server)
        {
            // The URL comes from GetRESTAPIUrl(server) rather than apiUrl, so any server name can
            // be checked for a valid installation before it is configured.
            string api = GetRESTAPIUrl(server);
            string url = String.Format("{0}/version", api);
            DownloadDataAsync(
                (args) =>
                {
                    try
                    {
                        // Without Error -> parse result
                        if (args.Error == null)
                        {
                            string body = Encoding.UTF8.GetString(args.Result);
                            // Parse result with JSON
                            VersionMeta result = null;
                            // Parse exceptions are swallowed, so a malformed body ends up as
                            // ParseException with the body, just like a null result.
                            try
                            {
                                result = VersionMeta.FromJSON(body);
                            }
                            catch (Exception)
                            { }
                            if (result != null)
                            {
                                callback(new AsyncResult<VersionMeta>(result));
                            }
                            else
                            {
                                callback(new AsyncResult<VersionMeta>(
                                    new ParseException(body)));
                            }
                        } // With error, evaluate the status code
                        else if (args.Error is WebException)
                        {
                            WebException webEx = (WebException)args.Error;
                            // ServerProtocolViolation means the answer was not valid HTTP and is
                            // reported as InvalidServerException naming the server. HTTP status
                            // codes are not distinguished here and, like other failures, become
                            // ServerErrorException.
                            if (webEx.Status == WebExceptionStatus.ServerProtocolViolation)
                            {
                                callback(
                                    new AsyncResult<VersionMeta>(
                                        new InvalidServerException(server)));
                            }
                            else
                            {
                                callback(
                                    new AsyncResult<VersionMeta>(
                                        new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(
                                new AsyncResult<VersionMeta>(
                                    new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception)
                    {
                        callback(
                            new AsyncResult<VersionMeta>(
                                new ServerErrorException(url, args.Error)));
                    }
                }, url);
        }

        /// <summary>
        /// Gets Video Config
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public Task<AsyncResult<Boolean>> GetVideoConfig(string version)
        {
            // The task variant discards the cancel Action returned by the callback overload, so
            // this form cannot be cancelled.
            var task = new TaskCompletionSource<AsyncResult<Boolean>>();

            GetVideoConfig((s) =>
            {
                task.TrySetResult(s);
            }, version);

            return task.Task;
        }


        /// <summary>
        /// Gets Video Config
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public Action GetVideoConfig(
             Action<AsyncResult<Boolean>> callback, string version)
        {
            // The version is escaped into the query string. Parsing the URL into a Uri throws
            // UriFormatException before any request if the result is not an absolute URI.
            string url = String.Format("{0}/videoconfig?version={1}", apiUrl, Uri.EscapeDataString(version));
            var uri = new Uri(url);
            // The Action produced by DownloadFileAsync is handed back to the caller. The callback
            // reports only whether the download succeeded; no content is read here.
            return DownloadFileAsync((args) =>
            {
                try
                {
                    // Cancellation is checked before errors and is reported as false with the
                    // second constructor argument set to true.
                    if (args.Cancelled)
                    {
                        callback(new AsyncResult<bool>(false, true));
                    }
                    else if (args.Error == null)
                    {
                        callback(new AsyncResult<Boolean>(true));
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webEx = (WebException)args.Error;
                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode status = ((HttpWebResponse)webEx.Response).StatusCode;
                            // Statuses 401, 415 and 406 all map to InvalidSessionException. Any
                            // other status leaves the switch and reaches the ServerErrorException
                            // below.
                            switch (status)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<Boolean>(new InvalidSessionException(AuthorizationKey, webEx)));
                                    return;
                                case HttpStatusCode.UnsupportedMediaType:
                                    callback(new AsyncResult<Boolean>(new InvalidSessionException(AuthorizationKey, webEx)));
                                    return;
                                case HttpStatusCode.NotAcceptable:
                                    callback(new AsyncResult<Boolean>(new InvalidSessionException(AuthorizationKey, webEx)));
                                    return;
                            }
                        }
                        // Errors name uri.AbsoluteUri, the normalized form of the built URL.
                        callback(new AsyncResult<Boolean>(new ServerErrorException(uri.AbsoluteUri, args.Error)));
                    }
                    else
                    {
                        callback(new AsyncResult<Boolean>(new ServerErrorException(uri.AbsoluteUri, args.Error)));
                    }
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<Boolean>(new ServerErrorException(uri.AbsoluteUri, e)));
                }
            }, uri, "sample", null);
        }

        /// <summary>
        /// Gets Information about the User and some settings (if designated by current user)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="callback"></param>
        public void GetUser(
           Action<AsyncResult<UserMeta>> callback,
            string userID, bool? privateValue = true)
        {
            // A null privateValue becomes false; an omitted argument stays true. For example,
            // userID "42" with the default gives "{apiUrl}/users/42?private=True", because
            // String.Format writes booleans as True or False. The userID is inserted as given.
            privateValue = privateValue.HasValue ? privateValue : false;
            string url = String.Format("{0}/users/{1}?private={2}", apiUrl, userID, privateValue);
            DownloadDataAsync(
                (args) =>
                {
                        // Only Parse JSON to UserMeta if no errors
                        // otherwise populate the error
                        try
                    {
                        if (args.Error == null)
                        {
                            string body = Encoding.UTF8.GetString(args.Result);
                            var result = UserMeta.FromJSON(body);
                            if (result != null)
                            {
                                // Any successful fetch overwrites UserEmail with the fetched
                                // user's address, whichever userID was requested.
                                UserEmail = result.EMail;
                                callback(new AsyncResult<UserMeta>(result));
                            }
                            else
                            {
                                callback(new AsyncResult<UserMeta>(
                                    new ParseException(body)));
                            }
                        }
                        else if (args.Error is WebException)
                        {
                            WebException webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                HttpStatusCode status = ((HttpWebResponse)webEx.Response).StatusCode;
                                // 401 Unauthorized
                                if (status == HttpStatusCode.Unauthorized)
                                {
                                    // 401 is reported with the AuthorizationKey in use when the
                                    // response is handled.
                                    callback(new AsyncResult<UserMeta>(
                                        new InvalidSessionException(AuthorizationKey, args.Error)));
                                }
                                else if (status == HttpStatusCode.NotFound)
                                {
                                    // 404 becomes InvalidIDException naming the requested user ID.
                                    callback(new AsyncResult<UserMeta>(
                                        new InvalidIDException(userID, args.Error)));
                                }
                                else
                                {
                                    callback(new AsyncResult<UserMeta>(
                                        new ServerErrorException(url, args.Error)));
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<UserMeta>(
                                    new ServerErrorException(url, args.Error)));
                            }
                        }
                        else {
                            callback(new AsyncResult<UserMeta>(
                                new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions during parsing or status handling become a
                        // ServerErrorException for the user URL.
                        callback(new AsyncResult<UserMeta>(
                            new ServerErrorException(url, e)));
                    }
                }, url);
        }

        /// <summary>
        /// Gets Information about the User and some settings (if designated by current user)
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Task<AsyncResult<UserMeta>> GetUser(string userID, bool? privateValue = true)
        {
            // The task completes with the callback overload's result; privateValue is passed
            // through unchanged.
            var task = new TaskCompletionSource<AsyncResult<UserMeta>>();

            GetUser((s) =>
            {
                task.TrySetResult(s);
            }, userID, privateValue);

            return task.Task;
        }
        #endregion

    }
}
