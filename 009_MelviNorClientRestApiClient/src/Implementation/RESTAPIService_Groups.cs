/*
 * Implements the group calls of the REST client as another part of the partial RESTAPIService
 * class: listing the current user's groups, reading one group, creating a group and updating one.
 * Public methods return Tasks backed by a TaskCompletionSource and delegate to callback overloads.
 * Those overloads build a URL under users/{id}/groups, start a download or upload, and convert its
 * completion into an AsyncResult. Success paths and HTTP protocol errors return early, and every
 * other failure falls through to a single trailing ServerErrorException.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using System.Text;
using System.Collections.Generic;
using MelviNor.Client.NetworkFramework;
using MelviNor.Utilities;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{


    public partial class RESTAPIService : IAPIService
    {

        #region GrouplList

        /// <summary>
        /// Returns the groups of the user held in the UserID property; errors arrive inside the
        /// AsyncResult rather than as a faulted Task.
        /// </summary>
        public Task<AsyncResult<IEnumerable<GroupMeta>>> GetGroups()
        {
            TaskCompletionSource<AsyncResult<IEnumerable<GroupMeta>>> taskCompletionSource = new TaskCompletionSource<AsyncResult<IEnumerable<GroupMeta>>>();
            this.GetGroups((response) => { taskCompletionSource.TrySetResult(response); });
            return taskCompletionSource.Task;
        }

        private void GetGroups(Action<AsyncResult<IEnumerable<GroupMeta>>> callback)
        {
            // UserID is read when the URL is formatted, so changing it later does not affect a
            // request already started; for UserID "u1" the URL is {apiUrl}/users/u1/groups.
            string url = string.Format("{0}/users/{1}/groups", apiUrl, UserID);
            DownloadDataAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string json = Encoding.UTF8.GetString(args.Result);

                            // The body is parsed as a JSON list, and a null from FromJSONToList
                            // becomes ParseException with the raw text.
                            IEnumerable<GroupMeta> response = GroupMeta.FromJSONToList(json);
                            if (response == null)
                            {
                                callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(new ParseException(json)));
                                return;
                            }
                            callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(response, false));
                            // This early return is required because the shared
                            // ServerErrorException call at the end of the try would otherwise also
                            // run.
                            return;
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;

                            // Only ProtocolError responses are classified. A WebException with any
                            // other status, such as a timeout or a cancellation, skips this block
                            // and reaches the trailing ServerErrorException.
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(new InvalidIDException(UserID, e)));
                                        break;
                                    default:
                                        callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                                // Returning here stops the fall-through, so the generic error
                                // below is left for non-HTTP failures and for errors that are not
                                // WebException.
                                return;
                            }
                        }
                        // Reached by errors that are not WebException and by WebExceptions without
                        // an HTTP response; unlike SetFileConfidentiality, these methods have no
                        // separate cancellation result.
                        callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(new ServerErrorException(url, args.Error)));
                    }
                    catch(Exception e)
                    {
                        callback.Invoke(new AsyncResult<IEnumerable<GroupMeta>>(new ServerErrorException(url, e)));
                    }
                }, url, true, 0);
        }
        #endregion

        #region GroupDetail

        /// <summary>
        /// Task wrapper for reading one of the current user's groups by groupID.
        /// </summary>
        public Task<AsyncResult<GroupMeta>> GetGroupDetail(string groupID)
        {
            TaskCompletionSource<AsyncResult<GroupMeta>> taskCompletionSource = new TaskCompletionSource<AsyncResult<GroupMeta>>();
            this.GetGroupDetail((response) => { taskCompletionSource.TrySetResult(response); ; }, groupID);
            return taskCompletionSource.Task;
        }

        private void GetGroupDetail(Action<AsyncResult<GroupMeta>> callback, string groupID)
        {
            // For UserID "u1" and groupID "g2" the URL is {apiUrl}/users/u1/groups/g2; groupID is
            // not escaped.
            string url = string.Format("{0}/users/{1}/groups/{2}", apiUrl, UserID, groupID);
            DownloadDataAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string json = Encoding.UTF8.GetString(args.Result);

                            GroupMeta response = GroupMeta.FromJSON(json);
                            if (response == null)
                            {
                                callback.Invoke(new AsyncResult<GroupMeta>(new ParseException(json)));
                                return;
                            }
                            callback.Invoke(new AsyncResult<GroupMeta>(response, false));
                            return;
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;

                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new InvalidIDException(UserID, e)));
                                        break;
                                    default:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                                return;
                            }
                        }
                        callback.Invoke(new AsyncResult<GroupMeta>(new ServerErrorException(url, args.Error)));
                    }
                    catch(Exception e)
                    {
                        callback.Invoke(new AsyncResult<GroupMeta>(new ServerErrorException(url, e)));
                    }
                }, url, true, 0);
        }
        #endregion

        #region Creaate

        /// <summary>
        /// Creates a group under userID, optionally with initial members, and returns a Task of the
        /// bare GroupMeta. The TrySetTaskResult helper converts the AsyncResult, so how errors
        /// surface on this Task depends on that helper.
        /// </summary>
        public Task<GroupMeta> CreateGroupAsync(string groupName, string userID, List<UserMeta> member = null)
        {

            TaskCompletionSource<GroupMeta> taskCompletionSource = new TaskCompletionSource<GroupMeta>();
            this.CreateGroup((response) => { TrySetTaskResult(taskCompletionSource, response); }, groupName, userID, member);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Shortcut that creates a group for the current UserID; member stays null in the request.
        /// </summary>
        public Task<GroupMeta> CreateGroupAsync(string groupName)
        {

            TaskCompletionSource<GroupMeta> taskCompletionSource = new TaskCompletionSource<GroupMeta>();
            this.CreateGroup((response) => { TrySetTaskResult(taskCompletionSource, response); }, groupName, this.UserID);
            return taskCompletionSource.Task;
        }

        private void CreateGroup(Action<AsyncResult<GroupMeta>> callback, string groupName, string userID, List<UserMeta> member = null)
        {
            // The owner in the URL is the userID argument, so a group can be created under a user
            // other than the UserID property.
            string url = string.Format("{0}/users/{1}/groups", apiUrl, userID);
            // Name and Members are the only fields set on the posted GroupMeta; the server's reply
            // is parsed back into a full GroupMeta.
            string postData = new GroupMeta() { Name = groupName, Members = member}.ToJSON();
            UploadStringAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string json = Encoding.UTF8.GetString(args.Result);

                            GroupMeta response = GroupMeta.FromJSON(json);
                            if (response == null)
                            {
                                callback.Invoke(new AsyncResult<GroupMeta>(new ParseException(json)));
                                return;
                            }
                            callback.Invoke(new AsyncResult<GroupMeta>(response, false));
                            return;
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;

                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new InvalidIDException(UserID, e)));
                                        break;
                                    // 409 Conflict is reported as DuplicatedNameException carrying
                                    // groupName; among the group calls, only creation maps this
                                    // status.
                                    case HttpStatusCode.Conflict:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new DuplicatedNameException(groupName, e)));
                                        break;
                                    default:
                                        callback.Invoke(new AsyncResult<GroupMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                                return;
                            }
                        }
                        callback.Invoke(new AsyncResult<GroupMeta>(new ServerErrorException(url, args.Error)));
                    }
                    catch(Exception e)
                    {
                        callback.Invoke(new AsyncResult<GroupMeta>(new ServerErrorException(url, e)));
                    }
                }, url, POST_METHOD, postData, true);
        }
        #endregion

        #region Update Group
        /// <summary>
        /// Renames a group and reports only success or failure, as a bool AsyncResult, through the
        /// callback overload of UpdateGroup.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateGroup(string groupID, string groupName)
        {
            TaskCompletionSource<AsyncResult<bool>> taskCompletionSource = new TaskCompletionSource<AsyncResult<bool>>();
            // The lambda forwards the callback's AsyncResult unchanged, so the Task completes when
            // the update request completes.
            this.UpdateGroup((response) => { taskCompletionSource.TrySetResult(response); }, groupID, groupName);
            return taskCompletionSource.Task;
        }
        #endregion
    }
}
