using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.RestApiClient.Implementation
{
    /// <summary>
    /// The client core of the service: the connection state (server, session, proxy credentials),
    /// the events, and the request helpers every call goes through. A request that answers 401
    /// while a user is signed in renews the session once with the stored credentials and is sent
    /// again; when the renewal fails the login is cleared and LogoutEvent is raised.
    /// </summary>
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Taken by LoginCore; no maximum count, so a release after a timed-out wait does not throw.
        /// </summary>
        private readonly SemaphoreSlim semaphoreLockReloginObject = new SemaphoreSlim(1);

        public event EventHandler LogoutEvent;

        public event EventHandler ReloginEvent;

        public event EventHandler<byte[]> ServiceStatus;

        /// <param name="getProxyCredentialsCallback">asked for proxy credentials when a proxy requires authentication</param>
        /// <param name="clientType">sent as the User-Agent of every request</param>
        /// <param name="processorAddressWidth">the process's address width, sent along with the client type</param>
        public RESTAPIService(Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentialsCallback, string clientType, string processorAddressWidth)
        {
            this.getProxyCredentialsCallback = getProxyCredentialsCallback;
            this.clientType = clientType;
            this.processorAddressWidth = processorAddressWidth;
            ClearLoginInfos();
        }

        /// <summary>
        /// A host name is reached over HTTPS; a server given with its scheme (for example
        /// "http://127.0.0.1:8080") is used as it is. Setting it also sets ApiUrl.
        /// </summary>
        public string ServerName
        {
            get { return serverName; }
            set
            {
                serverName = value;
                apiUrl = GetRESTAPIUrl(value);
            }
        }

        public string ApiUrl
        {
            get { return apiUrl; }
        }

        public string UserName { get; private set; }

        public string UserID { get; private set; }

        public string UserEmail { get; private set; }

        public bool IsLogin
        {
            get { return AuthorizationKey.IsRightLogin; }
        }

        public string SessionID
        {
            get { return AuthorizationKey.Key; }
        }

        public ICredentials ProxyCredentials { get; private set; }

        /// <summary>
        /// What the Authorization header is made of: the session, an API key, or nothing.
        /// </summary>
        private IAuthorizationKey AuthorizationKey { get; set; }

        public void SetApiKey(string serverName, string apiKey)
        {
            ServerName = serverName;
            AuthorizationKey = new ApiKey(apiKey);
        }

        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            ClearLoginInfos();
            semaphoreLockReloginObject.Dispose();
        }

        private static string GetRESTAPIUrl(string server)
        {
            string baseUrl = server != null && server.Contains("://") ? server.TrimEnd('/') : "https://" + server;
            return baseUrl + "/api";
        }

        private WebClientEx CreateWebClientEx(IAuthorizationKey authorizationKey, string contentType)
        {
            WebClientEx webClient = new WebClientEx(ProxyCredentials, getProxyCredentialsCallback);
            webClient.Encoding = Encoding.UTF8;
            webClient.Headers[HttpRequestHeader.UserAgent] = string.Format("{0} ({1})", clientType, processorAddressWidth);
            if (contentType != null)
                webClient.Headers[HttpRequestHeader.ContentType] = contentType;
            string authHeader = authorizationKey.GetAuthHeader();
            if (authHeader != null)
                webClient.Headers[HttpRequestHeader.Authorization] = authHeader;
            return webClient;
        }

        /// <summary>
        /// The body of an error response, or null when there is none.
        /// </summary>
        private static byte[] GetBody(WebResponse response)
        {
            if (response == null)
                return null;
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                return body.Length == 0 ? null : body.ToArray();
            }
        }

        /// <summary>
        /// Completes a bare-value task from an AsyncResult: an error faults it, a cancellation
        /// cancels it.
        /// </summary>
        private static void TrySetTaskResult<T>(TaskCompletionSource<T> tcs, AsyncResult<T> result)
        {
            if (result.HasError)
                tcs.TrySetException(result.Exception ?? new APIServiceException(result.ErrorMessage));
            else if (result.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(result.Result);
        }

        /// <summary>
        /// Takes what every response tells besides its own data: renewed proxy credentials and the
        /// service status header.
        /// </summary>
        private void OnResponse(WebClientEx webClient, NFDataCompletedEventArgs args)
        {
            ProxyCredentials = webClient.ProxyCredentials;
            if (args != null && args.ServiceStatus.HasValue)
                EventHandlerHelper.RaiseEvent(ServiceStatus, this, args.ServiceStatusContent);
        }

        /// <summary>
        /// On a 401 while signed in (relogin allowed, no earlier renewal for this request) renews
        /// the session and then calls retry, or, when the renewal fails, clears the login, raises
        /// LogoutEvent and calls fail. Returns false when the error is not such a 401.
        /// </summary>
        private bool ReloginOnUnauthorized(Exception error, bool relogin, int loginTryCount, Action retry, Action<WebException> fail)
        {
            WebException webEx = error as WebException;
            if (webEx == null || webEx.Status != WebExceptionStatus.ProtocolError ||
                ((HttpWebResponse)webEx.Response).StatusCode != HttpStatusCode.Unauthorized ||
                !IsLogin || !relogin || loginTryCount >= MAX_RELOGIN_TRY_COUNT)
            {
                return false;
            }
            this.LoginCore((a) =>
            {
                if (a == null)
                {
                    fail(webEx);
                }
                else if (a.HasError || !a.Result.Activated)
                {
                    ClearLoginInfos();
                    EventHandlerHelper.RaiseEvent(LogoutEvent, this);
                    fail(webEx);
                }
                else
                {
                    retry();
                }
            }, UserName, password, idToken, deviceType, credentialType, false);
            return true;
        }

        /// <summary>
        /// Sends data with the given method; the returned action cancels the request (and a retry
        /// made after a renewed session).
        /// </summary>
        private Action SendDataAsync(Action<NFDataCompletedEventArgs> callback, string url, string method, byte[] data,
            bool relogin, int loginTryCount, bool needAuthorization, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null)
        {
            Uri uri = new Uri(url);
            WebClientEx webClient = CreateWebClientEx(needAuthorization ? AuthorizationKey : new NullKey(), "application/json");
            Action secondTryCancelHandler = null;
            Action cancelHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler != null)
                    secondTryCancelHandler();
            };
            webClient.SendDataAsync((args) =>
            {
                try
                {
                    OnResponse(webClient, args);
                    if (!ReloginOnUnauthorized(args.Error, relogin, loginTryCount,
                            () => secondTryCancelHandler = SendDataAsync(callback, url, method, data, relogin, loginTryCount + 1, needAuthorization, uploadProgressChangedHandler),
                            (webEx) => callback(new NFDataCompletedEventArgs(webEx))))
                    {
                        callback(args);
                    }
                }
                finally
                {
                    webClient.Dispose();
                }
            }, uri, method, data, uploadProgressChangedHandler);
            return cancelHandler;
        }

        private void DownloadDataAsync(Action<NFDataCompletedEventArgs> callback, string url, bool requestType = true, int retryCount = 0, bool needAuthorization = true)
        {
            SendDataAsync(callback, url, GET_METHOD, new byte[0], requestType, retryCount, needAuthorization);
        }

        /// <summary>
        /// requestType: whether a 401 may renew the session (false for calls where a 401 answers
        /// the call itself, like a password change).
        /// </summary>
        private void UploadStringAsync(Action<NFDataCompletedEventArgs> callback, string url, string method, string dataString, bool requestType = true, bool needAuthorization = true)
        {
            SendDataAsync(callback, url, method, Encoding.UTF8.GetBytes(dataString), requestType, 0, needAuthorization);
        }

        /// <summary>
        /// A request without a body, such as DELETE.
        /// </summary>
        private void UploadDataAsync(Action<NFDataCompletedEventArgs> callback, string url, string method)
        {
            SendDataAsync(callback, url, method, new byte[0], true, 0, true);
        }

        /// <summary>
        /// Sends a body-less request that gives up after timeoutMS; the task completes with the
        /// outcome, never faults.
        /// </summary>
        private Task<NFDataCompletedEventArgs> UploadDataTaskWithTimeout(string url, string method, int timeoutMS)
        {
            var tcs = new TaskCompletionSource<NFDataCompletedEventArgs>();
            WebClientEx webClient = CreateWebClientEx(AuthorizationKey, "application/json");
            webClient.SendDataAsyncWithTimeout((args) =>
            {
                try
                {
                    OnResponse(webClient, args);
                    tcs.TrySetResult(args);
                }
                finally
                {
                    webClient.Dispose();
                }
            }, new Uri(url), method, new byte[0], null, timeoutMS);
            return tcs.Task;
        }

        /// <summary>
        /// Raw bytes of a GET, through the plain download of the web client.
        /// </summary>
        private void DownloadDataBytesAsync(Action<DownloadDataCompletedEventArgs> callback, string url)
        {
            WebClientEx webClient = CreateWebClientEx(AuthorizationKey, null);
            webClient.DownloadDataAsync((args) =>
            {
                ProxyCredentials = webClient.ProxyCredentials;
                callback(args);
            }, url);
        }

        private Action DownloadFileAsync(Action<AsyncCompletedEventArgs> callback, string url, string filePath,
            DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, bool requestType = true, int retryCount = 0, bool needAuthorization = true)
        {
            return DownloadFileAsync(callback, new Uri(url), filePath, downloadProgressChangedHandler, requestType, retryCount, needAuthorization);
        }

        /// <summary>
        /// Downloads to filePath; the returned action cancels the download.
        /// </summary>
        private Action DownloadFileAsync(Action<AsyncCompletedEventArgs> callback, Uri uri, string filePath,
            DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, bool requestType = true, int retryCount = 0, bool needAuthorization = true)
        {
            WebClientEx webClient = CreateWebClientEx(needAuthorization ? AuthorizationKey : new NullKey(), null);
            Action secondTryCancelHandler = null;
            Action cancelHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler != null)
                    secondTryCancelHandler();
            };
            webClient.DownloadFileAsync((args) =>
            {
                ProxyCredentials = webClient.ProxyCredentials;
                if (!ReloginOnUnauthorized(args.Error, requestType, retryCount,
                        () => secondTryCancelHandler = DownloadFileAsync(callback, uri, filePath, downloadProgressChangedHandler, requestType, retryCount + 1, needAuthorization),
                        (webEx) => callback(new AsyncCompletedEventArgs(webEx, false, null))))
                {
                    callback(args);
                }
            }, uri, filePath, downloadProgressChangedHandler);
            return cancelHandler;
        }

        /// <summary>
        /// Downloads into the folder filePath under the file name the server gives in its
        /// Content-Disposition header, which fileNameCallback receives.
        /// </summary>
        private Action DownloadFileWithFileName(Action<DownloadDataCompletedEventArgs> callback, Uri url, string filePath,
            DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, bool requestType = true, int retryCount = 0, Action<string> fileNameCallback = null)
        {
            WebClientEx webClient = CreateWebClientEx(AuthorizationKey, null);
            return webClient.DownloadDataAsyncWithFileName((args) =>
            {
                ProxyCredentials = webClient.ProxyCredentials;
                callback(args);
            }, url.AbsoluteUri, filePath, downloadProgressChangedHandler, fileNameCallback);
        }

        /// <summary>
        /// Posts the file at filePath as multipart form data together with the form fields; the
        /// returned action cancels the upload.
        /// </summary>
        private Action PostMultipartFormData(Action<NFDataCompletedEventArgs> callback, string url, string method, string filePath,
            Dictionary<string, string> form, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null,
            bool relogin = true, int loginTryCount = 0, IAuthorizationKey authorizationKey = null)
        {
            string boundary = string.Format("MelviNorBoundary{0}", Environment.TickCount.ToString());
            WebClientEx webClient = CreateWebClientEx(authorizationKey ?? AuthorizationKey, @"multipart/form-data; boundary=" + boundary);
            Action secondTryCancelHandler = null;
            Action cancelHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler != null)
                    secondTryCancelHandler();
                callback(new NFDataCompletedEventArgs(true));
            };
            webClient.PostMultipartFormData((args) =>
            {
                try
                {
                    OnResponse(webClient, args);
                    if (!ReloginOnUnauthorized(args.Error, relogin, loginTryCount,
                            () => secondTryCancelHandler = PostMultipartFormData(callback, url, method, filePath, form, uploadProgressChangedHandler, relogin, loginTryCount + 1, authorizationKey),
                            (webEx) => callback(new NFDataCompletedEventArgs(webEx))))
                    {
                        callback(args);
                    }
                }
                finally
                {
                    webClient.Dispose();
                }
            }, url, boundary, method, filePath, form, uploadProgressChangedHandler);
            return cancelHandler;
        }

        /// <summary>
        /// Posts a file together with its converted version (for example a PDF and its PNG) and an
        /// isSystemFile form field.
        /// </summary>
        private Action PostMultipartFormDataWithConvertedFile(Action<NFDataCompletedEventArgs> callback, string url, string filePath, string convertedFilePath,
            bool isSystemFile, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler)
        {
            string boundary = string.Format("MelviNorBoundary{0}", Environment.TickCount.ToString());
            WebClientEx webClient = CreateWebClientEx(AuthorizationKey, @"multipart/form-data; boundary=" + boundary);
            string systemFileFormData = string.Format("Content-Disposition: form-data; name=\"isSystemFile\"\r\n\r\n{0}", isSystemFile);
            Action uploadCancelHandler = webClient.PostMultipartFormDataWithConvertedFile((args) =>
            {
                try
                {
                    OnResponse(webClient, args);
                    callback(args);
                }
                finally
                {
                    webClient.Dispose();
                }
            }, url, POST_METHOD, boundary, uploadProgressChangedHandler, 0, filePath, convertedFilePath, systemFileFormData);
            return () =>
            {
                uploadCancelHandler();
                callback(new NFDataCompletedEventArgs(true));
            };
        }

        /// <summary>
        /// The completion handler of the calls written with this file: a success body goes through
        /// parse (a null result is a ParseException with the body), a cancelled request gives a
        /// cancelled result, an HTTP error goes first through mapError (when it returns an
        /// exception) and then through the statuses every call shares; anything else is a
        /// ServerErrorException for the URL. id is the ID a 404 reports.
        /// </summary>
        private Action<NFDataCompletedEventArgs> OnCompleted<T>(Action<AsyncResult<T>> callback, string url, Func<string, T> parse, string id,
            Func<HttpStatusCode, WebException, Exception> mapError = null)
        {
            return (args) =>
            {
                try
                {
                    if (args.Cancelled)
                    {
                        callback(new AsyncResult<T>(default(T), true));
                        return;
                    }
                    if (args.Error == null)
                    {
                        string body = Encoding.UTF8.GetString(args.Result);
                        T result = parse(body);
                        if (result == null)
                        {
                            callback(new AsyncResult<T>(new ParseException(body)));
                            return;
                        }
                        callback(new AsyncResult<T>(result, false));
                        return;
                    }
                    WebException webEx = args.Error as WebException;
                    if (webEx != null && webEx.Status == WebExceptionStatus.RequestCanceled)
                    {
                        callback(new AsyncResult<T>(default(T), true));
                        return;
                    }
                    if (webEx != null && webEx.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpStatusCode statusCode = ((HttpWebResponse)webEx.Response).StatusCode;
                        Exception mapped = mapError == null ? null : mapError(statusCode, webEx);
                        if (mapped == null)
                        {
                            switch (statusCode)
                            {
                                case HttpStatusCode.BadRequest:
                                    mapped = new BadRequestException(webEx);
                                    break;
                                case HttpStatusCode.Unauthorized:
                                    mapped = new InvalidSessionException(AuthorizationKey, webEx);
                                    break;
                                case HttpStatusCode.Forbidden:
                                    mapped = new AuthorizationException(webEx);
                                    break;
                                case HttpStatusCode.NotFound:
                                    mapped = id == null ? (Exception)new NotFoundException(webEx) : new InvalidIDException(id, webEx);
                                    break;
                                case HttpStatusCode.Conflict:
                                    mapped = new ConflictException(webEx);
                                    break;
                            }
                        }
                        if (mapped != null)
                        {
                            callback(new AsyncResult<T>(mapped));
                            return;
                        }
                    }
                    callback(new AsyncResult<T>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<T>(new ServerErrorException(url, ex)));
                }
            };
        }

        /// <summary>
        /// A 400 whose body names its cause becomes a BadRequestException carrying it.
        /// </summary>
        private static Exception BadRequestWithCause(HttpStatusCode statusCode, WebException webEx)
        {
            if (statusCode != HttpStatusCode.BadRequest)
                return null;
            byte[] body = GetBody(webEx.Response);
            return body == null ? new BadRequestException(webEx) : new BadRequestException(webEx, ErrorCauseMeta.FromJSON(Encoding.UTF8.GetString(body)));
        }
    }
}
