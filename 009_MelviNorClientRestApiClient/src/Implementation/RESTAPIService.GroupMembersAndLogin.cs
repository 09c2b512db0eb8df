/*
 * Wraps the service's REST endpoints for groups, group membership, login and logout, password
 * changes, device registration and service-agreement acceptance. Most operations come as a pair. A
 * callback method builds a URL from apiUrl and usually the shared UserID, sends the request
 * through UploadStringAsync, UploadDataAsync or a web client, and turns the completion arguments
 * into an AsyncResult. Thin public wrappers bridge that callback to a Task through a
 * TaskCompletionSource. Wrappers returning Task<AsyncResult<T>> pass the whole result on, while
 * those returning Task<T> go through TrySetTaskResult. Login checks the server with GetVersion
 * before calling LoginCore, and both logout paths reset the shared login state once the session
 * delete request has finished.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region - Group Management -
        /// <summary>
        /// Renames a group of the current user with a PUT carrying a GroupMeta body. Success gives
        /// true. A 401 becomes InvalidSessionException with the current AuthorizationKey, a 404
        /// becomes InvalidIDException and a 409 becomes DuplicatedNameException, the last two
        /// naming the group ID. Every other outcome ends as ServerErrorException carrying the URL,
        /// and that includes a cancelled request, since no RequestCanceled branch exists here.
        /// </summary>
        private void UpdateGroup(Action<AsyncResult<Boolean>> callback, String groupID, String groupName)
        {
            // For example, apiUrl "A", UserID "u1" and groupID "g7" give "A/users/u1/groups/g7".
            // The owner is always the signed-in user here.
            var url = String.Format("{0}/users/{1}/groups/{2}", apiUrl, UserID, groupID);
            var metaJSON = new GroupMeta() { ID = groupID, Name = groupName }.ToJSON();

            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError)
                        {
                            // The cast relies on a protocol error carrying an HttpWebResponse. If
                            // the cast throws, the outer catch reports a ServerErrorException
                            // instead.
                            switch (((HttpWebResponse)exception.Response).StatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;

                                case HttpStatusCode.NotFound:
                                    callback(new AsyncResult<bool>(new InvalidIDException(groupID, exception)));
                                    return;

                                case HttpStatusCode.Conflict:
                                    callback(new AsyncResult<bool>(new DuplicatedNameException(groupID, exception)));
                                    return;
                            }
                        }
                    }

                    // Reached by status codes without a case, by WebExceptions of other kinds and
                    // by non-web errors, because every handled case returns before this line.
                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    // Catches exceptions thrown while classifying the error or thrown by the
                    // callback, and reports them through the callback as ServerErrorException.
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, PUT_METHOD, metaJSON);
        }

        /// <summary>
        /// Completes the task with the raw AsyncResult, so failures show up as the result's
        /// exception and the task itself never faults from this path. The group is looked up under
        /// the current UserID.
        /// </summary>
        public Task<AsyncResult<Boolean>> RemoveGroup(String groupID)
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            RemoveGroup((s) =>
            {
                t.TrySetResult(s);
            }, groupID, UserID);
            return t.Task;
        }

        /// <summary>
        /// Lets the caller name the group's owner, and unwraps the AsyncResult into a plain bool
        /// task through TrySetTaskResult.
        /// </summary>
        public Task<bool> RemoveGroupAsync(String groupID, String userID)
        {
            var t = new TaskCompletionSource<Boolean>();
            RemoveGroup((s) => {
                TrySetTaskResult(t, s);
            }, groupID, userID);
            return t.Task;
        }

        public Task<bool> RemoveGroupAsync(String groupID)
        {
            var t = new TaskCompletionSource<Boolean>();
            RemoveGroup((s) =>
            {
                TrySetTaskResult(t, s);
            }, groupID, UserID);
            return t.Task;
        }

        /// <summary>
        /// Deletes a group with a bodyless DELETE to users/{userID}/groups/{groupID}. It maps 401
        /// and 404 the same way as UpdateGroup. Unlike UpdateGroup, a cancelled request is reported
        /// as AsyncResult(false, true) rather than as an exception.
        /// </summary>
        private void RemoveGroup(Action<AsyncResult<Boolean>> callback, String groupID, String userID)
        {
            var url = String.Format("{0}/users/{1}/groups/{2}", apiUrl, userID, groupID);
            UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError)
                        {
                            switch (((HttpWebResponse)exception.Response).StatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;

                                case HttpStatusCode.NotFound:
                                    callback(new AsyncResult<bool>(new InvalidIDException(groupID, exception)));
                                    return;
                            }
                        }
                        else if (exception.Status == WebExceptionStatus.RequestCanceled)
                        {
                            callback(new AsyncResult<bool>(false, true));
                            return;
                        }
                    }

                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, DELETE_METHOD);
        }

        /// <summary>
        /// Adds a member and completes the task with the AsyncResult. On success that result holds
        /// the caller's own UserMeta, now carrying the server-assigned ID.
        /// </summary>
        public Task<AsyncResult<UserMeta>> AddGroupMember(String groupID, UserMeta user)
        {
            var t = new TaskCompletionSource<AsyncResult<UserMeta>>();
            AddGroupMember((s) =>
            {
                t.TrySetResult(s);
            }, groupID, user);
            return t.Task;
        }

        /// <summary>
        /// Exactly one identity field is filled, depending on the member kind. A guest without an
        /// ID is invited by e-mail and guest name, a guest with an ID is sent as melviNorId, and any
        /// other user type is sent as userId. The unused fields stay empty strings, not null.
        /// </summary>
        private void AddGroupMember(Action<AsyncResult<UserMeta>> callback, String groupID, UserMeta user)
        {
            // The group path always uses the signed-in UserID as owner, whatever user is being
            // added.
            var url = String.Format("{0}/users/{1}/groups/{2}", apiUrl, UserID, groupID);
            String eMail = String.Empty;
            String melviNorId = String.Empty;
            String userId = String.Empty;
            String guestName = String.Empty;
            // The comparison with "Guest" is exact and case-sensitive, so any other spelling takes
            // the userId branch.
            if (user.UserType == "Guest")
            {
                if (String.IsNullOrEmpty(user.UserID))
                {
                    eMail = user.EMail;
                    guestName = user.GuestName;
                }
                else
                {
                    melviNorId = user.UserID;
                }
            }
            else
            {
                userId = user.UserID;
            }

            var metaJSON = new GroupMemberMeta(eMail, melviNorId, userId, guestName).ToJSON();

            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response body is decoded as UTF-8 JSON. Its Id overwrites UserID on
                        // the very UserMeta object the caller passed in, so the caller's object
                        // changes and is also returned. If parsing throws, the outer catch reports
                        // ServerErrorException.
                        var resultMeta = IdResultMeta.FromJSON(Encoding.UTF8.GetString(args.Result));
                        user.UserID = resultMeta.Id;
                        callback(new AsyncResult<UserMeta>(user));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError)
                        {
                            switch (((HttpWebResponse)exception.Response).StatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<UserMeta>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;

                                case HttpStatusCode.NotFound:
                                    // The ID in the exception joins the group ID and
                                    // user.ToString() with a slash, so both parts can be seen.
                                    callback(new AsyncResult<UserMeta>(new InvalidIDException($"{groupID}/{user.ToString()}", exception)));
                                    return;
                            }
                        }
                        else if (exception.Status == WebExceptionStatus.RequestCanceled)
                        {
                            // A cancelled add carries a null UserMeta together with the second
                            // flag set, not an exception.
                            callback(new AsyncResult<UserMeta>(null, true));
                            return;
                        }
                    }

                    callback(new AsyncResult<UserMeta>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<UserMeta>(new ServerErrorException(url, x)));
                }
            }, url, POST_METHOD, metaJSON);
        }

        /// <summary>
        /// Removes a member on behalf of the current UserID and completes the task with the
        /// AsyncResult itself.
        /// </summary>
        public Task<AsyncResult<Boolean>> RemoveGroupMember(String groupID, String userID)
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            RemoveGroupMember((s) =>
            {
                t.TrySetResult(s);
            }, groupID, userID, UserID);
            return t.Task;
        }

        public Task<bool> RemoveGroupMemberAsync(String groupID, String userID)
        {
            var t = new TaskCompletionSource<Boolean>();
            RemoveGroupMember((s) =>
            {
                TrySetTaskResult(t, s);
            }, groupID, userID, UserID);
            return t.Task;
        }

        /// <summary>
        /// Lets the caller name the acting user, who goes into the URL path in place of the
        /// signed-in UserID.
        /// </summary>
        public Task<bool> RemoveGroupMemberAsync(String groupID, String userID, String byUserID)
        {
            var t = new TaskCompletionSource<Boolean>();
            RemoveGroupMember((s) =>
            {
                TrySetTaskResult(t, s);
            }, groupID, userID, byUserID);
            return t.Task;
        }

        private void RemoveGroupMember(Action<AsyncResult<Boolean>> callback, String groupID, String userID, String byUserID)
        {
            // For example, byUserID "u1", groupID "g7" and userID "u9" give
            // ".../users/u1/groups/g7/u9". The acting user comes first and the removed member
            // comes last.
            var url = String.Format("{0}/users/{1}/groups/{2}/{3}", apiUrl, byUserID, groupID, userID);
            UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError)
                        {
                            switch (((HttpWebResponse)exception.Response).StatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;

                                case HttpStatusCode.NotFound:
                                    // The InvalidIDException names "group/user", so it does not
                                    // say whether the group or the member was missing.
                                    callback(new AsyncResult<bool>(new InvalidIDException($"{groupID}/{userID}", exception)));
                                    return;
                            }
                        }
                        else if (exception.Status == WebExceptionStatus.RequestCanceled)
                        {
                            callback(new AsyncResult<bool>(false, true));
                            return;
                        }
                    }

                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, DELETE_METHOD);
        }
        #endregion

        #region - Login/Logout -

        /// <summary>
        /// Bridges GetLoginInfo to a task that completes with the AsyncResult.
        /// </summary>
        public Task<AsyncResult<LoginInfoMeta>> FetchLoginInfo(String serverName)
        {
            TaskCompletionSource<AsyncResult<LoginInfoMeta>> tcs = new TaskCompletionSource<AsyncResult<LoginInfoMeta>>();
            GetLoginInfo((result) => {
                tcs.TrySetResult(result);
            }, serverName);
            return tcs.Task;
        }

        /// <summary>
        /// Reads login information from a named server before any session exists. The address comes
        /// from GetRESTAPIUrl(server), not from apiUrl, so it can query a server other than the
        /// current one. The request uses its own web client, made by CreateWebClientEx, with a JSON
        /// content type and a LoginInfoKey instead of the session key.
        /// </summary>
        public void GetLoginInfo(Action<AsyncResult<LoginInfoMeta>> callback, String server)
        {
            String serverAddress = GetRESTAPIUrl(server);
            String url = String.Format("{0}/{1}", serverAddress, "loginInfo");
            String serverInfoFormat = "<SERVER_INFO_FORMAT>";
            String numberOfSections = "<NUMBER_OF_SECTIONS>";
            String sectionSize = "<SECTION_SIZE>";
            // The key is the server name encrypted by AesEncryption.EncryptionString with the
            // three format values above. It depends only on the server argument.
            LoginInfoKey infoKey = new LoginInfoKey(AesEncryption.EncryptionString(server, serverInfoFormat, numberOfSections, sectionSize));
            var webClient = this.CreateWebClientEx(infoKey, "application/json");
            webClient.GetDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        String loginInfoJSONStr = Encoding.UTF8.GetString(args.Result);

                        LoginInfoMeta loginInfoMeta = null;
                        // A parse exception is swallowed here on purpose, so that it ends up in
                        // the null check below instead of in the outer catch.
                        try
                        {
                            loginInfoMeta = LoginInfoMeta.FromJSON(loginInfoJSONStr);
                        }
                        catch (Exception) {  }

                        // A thrown parse and a null parse result both give ParseException holding
                        // the raw response text, so callers can see what the server returned.
                        if (loginInfoMeta == null)
                        {
                            callback(new AsyncResult<LoginInfoMeta>(new ParseException(loginInfoJSONStr)));
                        }
                        else
                        {
                            callback(new AsyncResult<LoginInfoMeta>(loginInfoMeta));
                        }
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ServerProtocolViolation)
                    {
                        // A ServerProtocolViolation is reported as InvalidServerException naming
                        // the server, not as a server error with the URL.
                        callback(new AsyncResult<LoginInfoMeta>(new InvalidServerException(server)));
                    }
                    else
                    {
                        callback(new AsyncResult<LoginInfoMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception)
                {
                    // Covers exceptions from decoding the response bytes and from the callback
                    // itself.
                    callback(new AsyncResult<LoginInfoMeta>(new ServerErrorException(url, args.Error)));
                }
            }, url);
        }

        /// <summary>
        /// Bridges the callback Login to a task that completes with the AsyncResult.
        /// </summary>
        public Task<AsyncResult<ActivationStatusMeta>> Login(String serverName, String userName, String password, String deviceType, String credentialType)
        {
            var tcs = new TaskCompletionSource<AsyncResult<ActivationStatusMeta>>();
            Login((result) =>
            {
                tcs.TrySetResult(result);
            }, serverName, userName, password, deviceType, credentialType);
            return tcs.Task;
        }

        /// <summary>
        /// Unwraps the login result through TrySetTaskResult and passes the optional deviceId on to
        /// Login.
        /// </summary>
        public Task<ActivationStatusMeta> LoginAsync(String serverName, String userName, String password, String deviceType, String credentialType, string deviceId = null)
        {
            var tcs = new TaskCompletionSource<ActivationStatusMeta>();
            Login((s) =>
            {
                TrySetTaskResult(tcs, s);
            }, serverName, userName, password, deviceType, credentialType, deviceId);

            return tcs.Task;
        }

        /// <summary>
        /// Sets ServerName before the awaited GetVersion check, and then signs in through LoginCore
        /// with a null user name and password and the ID token. A protocol-error WebException
        /// inside the version error returns ServerErrorException, and a ParseException returns
        /// InvalidServerException. Version errors of any other kind do not return early, and the
        /// login still goes ahead.
        /// </summary>
        public async Task<AsyncResult<ActivationStatusMeta>> LoginByIdToken(String serverName, String idToken, String deviceType = null, String credentialType = null)
        {
            this.ServerName = serverName;
            var versionResult = await GetVersion();
            if (versionResult.HasError)
            {
                // The WebException is looked for as the InnerException of the version result's
                // exception, not as that exception itself.
                if (versionResult.Exception.InnerException is WebException)
                {
                    if (((WebException)versionResult.Exception.InnerException).Status == WebExceptionStatus.ProtocolError)
                    {
                        return new AsyncResult<ActivationStatusMeta>(new ServerErrorException(serverName));
                    }
                }
                else if (versionResult.Exception is ParseException)
                {
                    return new AsyncResult<ActivationStatusMeta>(new InvalidServerException(serverName));
                }
            }

            var tcs = new TaskCompletionSource<AsyncResult<ActivationStatusMeta>>();
            LoginCore((s) =>
            {
                tcs.TrySetResult(s);
            }, null, null, idToken, deviceType, credentialType);

            return await tcs.Task;
        }

        /// <summary>
        /// Sets ServerName and checks the server through GetVersion first, and only runs LoginCore
        /// once that succeeds. Unlike LoginByIdToken, every version error stops the login. A
        /// protocol error gives ServerErrorException, a ParseException gives
        /// InvalidServerException, and any other error is passed back unchanged.
        /// </summary>
        public void Login(Action<AsyncResult<ActivationStatusMeta>> callback, String serverName, String userName, String password, String deviceType, String credentialType, string deviceId = null)
        {
            this.ServerName = serverName;
            try
            {
                GetVersion(args => {
                    if (!args.HasError)
                    {
                        // Sends String.Empty as the ID token along with the user name, the
                        // password, a true flag and deviceId. LoginByIdToken does the reverse,
                        // passing nulls for the user name and password.
                        LoginCore(callback, userName, password, String.Empty, deviceType, credentialType, true, deviceId);
                    }
                    else if (args.Exception.InnerException is WebException)
                    {
                        if (((WebException)args.Exception.InnerException).Status == WebExceptionStatus.ProtocolError)
                        {
                            callback(new AsyncResult<ActivationStatusMeta>(new ServerErrorException(serverName)));
                        }
                        else
                        {
                            callback(new AsyncResult<ActivationStatusMeta>(args.Exception));
                        }
                    }
                    else if (args.Exception is ParseException)
                    {
                        callback(new AsyncResult<ActivationStatusMeta>(new InvalidServerException(serverName)));
                    }
                    else
                    {
                        callback(new AsyncResult<ActivationStatusMeta>(args.Exception));
                    }
                });
            }
            catch(UriFormatException ex)
            {
                // A UriFormatException thrown while GetVersion is being started is delivered from
                // a new background thread. The callback therefore never runs on the caller's
                // stack, just as on the network path, and IsBackground keeps the thread from
                // holding the process open.
                var t = new System.Threading.Thread(() =>
                {
                    callback(new AsyncResult<ActivationStatusMeta>(ex));
                });
                t.IsBackground = true;
                t.Start();
            }
            
        }

        /// <summary>
        /// Puts the shared state back to logged out. UserID becomes the Guid.Empty string and
        /// AuthorizationKey becomes a NullKey, which makes a later Logout return false at once
        /// without a request. The stored credentials and the guest flag are also reset.
        /// </summary>
        private void ClearLoginInfos()
        {
            UserID = Guid.Empty.ToString();
            AuthorizationKey = new NullKey();
            password = null;
            idToken = null;
            deviceType = null;
            credentialType = null;
            IsGuestLogin = false;
        }

        /// <summary>
        /// Bridges the callback Logout to a task that completes with the AsyncResult.
        /// </summary>
        public Task<AsyncResult<Boolean>> Logout()
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            Logout((s) => {
                t.TrySetResult(s);
            });
            return t.Task;
        }

        public void Logout(Action<AsyncResult<Boolean>> callback)
        {
            // With no SessionKey, for example after ClearLoginInfos, the callback runs at once on
            // the caller's thread with false, and no request is sent.
            if (!(AuthorizationKey is SessionKey))
            {
                var asyncResult = new AsyncResult<bool>(false);
                callback(asyncResult);
                return;
            }

            // Although REST api is used, access token is removed whether the Logout API call succeeded or failed.
            var url = String.Format("{0}/sessions/{1}", apiUrl, AuthorizationKey.Key);
            UploadDataAsync((args) =>
            {
                try
                {
                    // Clearing runs before the outcome is checked, so local state is reset on
                    // success, failure and cancellation alike.
                    ClearLoginInfos();

                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError &&
                            ((HttpWebResponse)exception.Response).StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // A 401 from the server is reported as a plain false, the same value
                            // as having no session at all, rather than as an error.
                            callback(new AsyncResult<bool>(false));
                            return;
                        }
                    }

                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, DELETE_METHOD);
        }
        /// <summary>
        /// Sends the same session DELETE as Logout, but awaits it with a 15000 ms limit and reports
        /// nothing back. ClearLoginInfos runs once the awaited upload returns, whatever its
        /// outcome. Only a timeout is written to the log, and other errors pass silently.
        /// </summary>
        public async Task LogoutWithTimeout()
        {
            if (!(AuthorizationKey is SessionKey))
            {
                return;
            }

            var url = String.Format("{0}/sessions/{1}", apiUrl, AuthorizationKey.Key);
            var timeoutInMilliseconds = 15000;

            var result = await UploadDataTaskWithTimeout(url, DELETE_METHOD, timeoutInMilliseconds);
            ClearLoginInfos();
            // The is check already rules out null, so only WebExceptions reach the timeout test.
            if (result.Error != null && result.Error is WebException)
            {
                var webEx = result.Error as WebException;
                if (webEx.Status.Equals(WebExceptionStatus.Timeout))
                {
                    log.InfoFormat($"LogoutWithTimeout Exception.Status: {webEx.Status}");
                }
            }
        }

        #endregion

        #region - Password Management -
        /// <summary>
        /// Bridges the callback ChangePassword to a task that completes with the AsyncResult.
        /// </summary>
        public Task<AsyncResult<Boolean>> ChangePassword(String oldPassword, String newPassword)
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            ChangePassword((s) =>
            {
                t.TrySetResult(s);
            }, oldPassword, newPassword);
            return t.Task;
        }

        /// <summary>
        /// Sends the old password, the new password and GetDeviceID() as JSON in a PUT to
        /// users/{UserID}/password. Only a 401 gets its own exception, and every other failure
        /// becomes ServerErrorException. This call alone passes a trailing false to
        /// UploadStringAsync.
        /// </summary>
        public void ChangePassword(Action<AsyncResult<Boolean>> callback, String oldPassword, String newPassword)
        {
            var metaJSON = new ChangePasswordMeta(oldPassword, newPassword, GetDeviceID()).ToJSON();

            var url = String.Format("{0}/users/{1}/password", apiUrl, UserID);
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError &&
                            ((HttpWebResponse)exception.Response).StatusCode == HttpStatusCode.Unauthorized)
                        {
                            callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                            return;
                        }
                    }

                    callback(new AsyncResult<Boolean>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, PUT_METHOD, metaJSON, false);
        }
        #endregion

        #region - Device Management -
        /// <summary>
        /// Bridges the callback RegisterDevice to a task that completes with the AsyncResult.
        /// </summary>
        public Task<AsyncResult<Boolean>> RegisterDevice(String registrationKey, String deviceName)
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            RegisterDevice((s) =>
            {
                t.TrySetResult(s);
            }, registrationKey, deviceName);
            return t.Task;
        }

        /// <summary>
        /// Posts the registration key, this device's ID, the device name and the current UserID to
        /// devices/registration. A 400 is reported as a plain false rather than an exception, and a
        /// 406 becomes QuotaLimitException.
        /// </summary>
        public void RegisterDevice(Action<AsyncResult<Boolean>> callback, String registrationKey, String deviceName)
        {
            var metaJSON = new DeviceRegistrationMeta(registrationKey, GetDeviceID(), deviceName, UserID).ToJSON();

            var url = String.Format("{0}/devices/registration", apiUrl);
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        // The error body is read for every WebException before the status is
                        // checked. It is used only for the 406 case, and a null body is allowed.
                        var response = GetBody(exception.Response);
                        if (exception.Status == WebExceptionStatus.ProtocolError)
                        {
                            var statusCode = ((HttpWebResponse)exception.Response).StatusCode;

                            if (statusCode == HttpStatusCode.BadRequest)
                            {
                                callback(new AsyncResult<bool>(false));
                                return;
                            }
                            else if (statusCode == HttpStatusCode.NotAcceptable)
                            {
                                QuotaLimitReponseMeta meta  = null;

                                if (response != null) {
                                    // If the body is not valid quota JSON, the exception reaches
                                    // the outer catch, and the caller gets ServerErrorException
                                    // instead of QuotaLimitException.
                                    meta = QuotaLimitReponseMeta.FromJSON(Encoding.UTF8.GetString(response));
                                }

                                callback(new AsyncResult<bool>(new QuotaLimitException(exception, meta)));
                                return;
                            }
                        }
                    }

                    callback(new AsyncResult<Boolean>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, POST_METHOD, metaJSON);
        }

        /// <summary>
        /// Bridges the callback RequestRegistrationKey to a task that completes with the
        /// AsyncResult.
        /// </summary>
        public Task<AsyncResult<Boolean>> RequestRegistrationKey()
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            RequestRegistrationKey((s) =>
            {
                t.TrySetResult(s);
            });
            return t.Task;
        }

        /// <summary>
        /// Asks the server for a registration key, using the same DeviceRegistrationMeta with a
        /// null key and device name. Success returns only true and no key data. A 406 becomes
        /// NotAcceptableException, and anything else becomes ServerErrorException.
        /// </summary>
        public void RequestRegistrationKey(Action<AsyncResult<Boolean>> callback)
        {
            var metaJSON = new DeviceRegistrationMeta(null, GetDeviceID(), null, UserID).ToJSON();

            var url = String.Format("{0}/devices/registrationKey", apiUrl);
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        var exception = (WebException)args.Error;
                        if (exception.Status == WebExceptionStatus.ProtocolError)
                        {
                            if (((HttpWebResponse)exception.Response).StatusCode == HttpStatusCode.NotAcceptable)
                            {
                                callback(new AsyncResult<bool>(new NotAcceptableException(exception)));
                                return;
                            }
                        }
                    }

                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, POST_METHOD, metaJSON);
        }

        #endregion

        #region - Contract Management -
        /// <summary>
        /// Bridges the callback AcceptServiceAgreement to a task that completes with the
        /// AsyncResult.
        /// </summary>
        public Task<AsyncResult<Boolean>> AcceptServiceAgreement()
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            AcceptServiceAgreement((s) =>
            {
                t.TrySetResult(s);
            });
            return t.Task;
        }

        /// <summary>
        /// Sends a bodyless PUT to users/{UserID}/serviceAgreementAccepted. No status code gets
        /// special handling, so every failure, including 401 and cancellation, is reported as
        /// ServerErrorException with the URL.
        /// </summary>
        public void AcceptServiceAgreement(Action<AsyncResult<Boolean>> callback)
        {
            var url = String.Format("{0}/users/{1}/serviceAgreementAccepted", apiUrl, UserID);
            UploadDataAsync((args) => {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception x)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, x)));
                }
            }, url, PUT_METHOD);
        }
        #endregion
    }
}
