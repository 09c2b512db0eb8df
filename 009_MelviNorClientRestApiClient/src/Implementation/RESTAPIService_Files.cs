/*
 * Implements the file, media-link, page-zoom and file-property calls of the REST client as one
 * part of the partial RESTAPIService class. Each method builds a URL from apiUrl and its IDs, may
 * serialize a metadata object to JSON, and starts an asynchronous download or upload through the
 * shared helpers, passing a completion lambda. That lambda turns the outcome into an AsyncResult:
 * a value or true on success, or an exception chosen from the HTTP status. Any exception thrown
 * inside the lambda is reported as ServerErrorException. Task-returning methods hand the
 * AsyncResult to a TaskCompletionSource, while SetFileConfidentiality and the private overloads
 * invoke a caller-supplied callback.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using System.Text;
using MelviNor.Client.NetworkFramework;
using MelviNor.Utilities;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService
    {
        /// <summary>
        /// Sends a PUT with the confidentiality flag as JSON and reports through callback rather
        /// than a Task: true on success, a cancellation result, or an exception. Every branch calls
        /// Invoke on callback directly, so it must be non-null.
        /// </summary>
        public void SetFileConfidentiality(Action<AsyncResult<bool>> callback, string meetingID,string fileID,bool isConfidential)
        {
            // IDs are inserted as given, without escaping; for example meetingID "m1" and fileID
            // "f7" give {apiUrl}/meetings/m1/files/f7.
            string url = string.Format("{0}/meetings/{1}/files/{2}", apiUrl, meetingID, fileID);
            // The request body is the JSON form of a FileConfidentialityMeta built from the single
            // flag.
            string postdata = new FileConfidentialityMeta(isConfidential).ToJSON();

            UploadStringAsync(
                   (NFDataCompletedEventArgs args) =>
                   {
                       try
                       {
                           // A null Error means the PUT succeeded; the response body is not read,
                           // so the result is simply true.
                           if (args.Error == null)
                           {
                               callback.Invoke(new AsyncResult<bool>(true, false));
                           }
                           else if (args.Error is WebException)
                           {
                               WebException e = (WebException)args.Error;
                               // ProtocolError is the status WebException uses when the server
                               // answered with an HTTP error code, so only in this case is there a
                               // response to inspect.
                               if (e.Status == WebExceptionStatus.ProtocolError)
                               {
                                   // The cast assumes Response is an HttpWebResponse; if it is
                                   // null or another type, the resulting exception lands in the
                                   // catch below and is reported as ServerErrorException.
                                   switch (((HttpWebResponse)e.Response).StatusCode)
                                   {
                                       case HttpStatusCode.Unauthorized:
                                           // 401 becomes InvalidSessionException carrying the
                                           // current AuthorizationKey, so callers can tell an
                                           // authentication failure apart from other errors.
                                           callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, e)));
                                           break;
                                       case HttpStatusCode.NotFound:
                                           // 404 is reported against fileID, not meetingID,
                                           // although both appear in the URL.
                                           callback.Invoke(new AsyncResult<bool>(new InvalidIDException(fileID, e)));
                                           break;
                                       default:
                                           // Any other HTTP status, such as 500, falls back to
                                           // ServerErrorException with the request URL.
                                           callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                           break;
                                   }
                               }
                               else if (e.Status == WebExceptionStatus.RequestCanceled)
                               {
                                   // A cancelled request is not reported as an exception: the
                                   // result is built from false and true instead. Among the
                                   // methods in this file, only this one has a cancellation
                                   // branch.
                                   callback.Invoke(new AsyncResult<bool>(false, true));
                               }
                               else
                               {
                                   // Other transport failures, such as a timeout or a failed
                                   // connection, become ServerErrorException.
                                   callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                               }
                           }
                           else
                           {
                               // Errors that are not WebException at all are wrapped the same way,
                               // so callback receives one of the exception types constructed in
                               // this lambda.
                               callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                           }
                       }
                       catch(Exception e)
                       {
                           // Any exception thrown while classifying the result, including a failed
                           // cast above, is wrapped with the URL so the failure still reaches
                           // callback.
                           callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, e)));
                       }
                   }, url, PUT_METHOD, postdata, true);

                   

        }
        /// <summary>
        /// Fetches the link metadata for a media file. The TaskCompletionSource is only ever
        /// completed with TrySetResult, so errors travel inside the AsyncResult instead of faulting
        /// the Task.
        /// </summary>
        public Task<AsyncResult<MediaFileLinkMeta>> GetMediaFileLinkURL(string fileID)
        {
            // For fileID "f7" the URL is {apiUrl}/mediafiles/f7/url; the ID is not escaped.
            string url = string.Format("{0}/mediafiles/{1}/url", apiUrl, fileID);
            TaskCompletionSource<AsyncResult<MediaFileLinkMeta>> taskCompletionSource = new TaskCompletionSource<AsyncResult<MediaFileLinkMeta>>();
            DownloadDataAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            // The response bytes are decoded as UTF-8 before parsing; an empty
                            // body yields an empty string that is handed to the parser.
                            string json = Encoding.UTF8.GetString(args.Result);
                            MediaFileLinkMeta sessionMeta = MediaFileLinkMeta.FromJSON(json);
                            // A null from FromJSON is turned into ParseException holding the raw
                            // JSON text, so the caller can see what the server actually sent.
                            if (sessionMeta == null)
                            {
                                taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new ParseException(json)));
                                return;
                            }
                            taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(sessionMeta, false));
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        // 404 is reported against fileID, the only ID in this URL.
                                        taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new InvalidIDException(fileID, e)));
                                        break;
                                    default:
                                        taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch(Exception e)
                    {
                        taskCompletionSource.TrySetResult(new AsyncResult<MediaFileLinkMeta>(new ServerErrorException(url, e)));
                    }
                }, url, true, 0);
            // The Task is returned at once and completes later, when the completion lambda sets
            // its result.
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Records an access on a media link with a PUT that passes no body argument; success
        /// yields true without reading the response.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateAccessMediaFileLink(string linkID)
        {
            // For linkID "L1" the URL is {apiUrl}/link/L1/access.
            string url = string.Format("{0}/link/{1}/access", apiUrl, linkID);
            TaskCompletionSource<AsyncResult<bool>> taskCompletionSource = new TaskCompletionSource<AsyncResult<bool>>();
            UploadDataAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            taskCompletionSource.TrySetResult(new AsyncResult<bool>(true, false));
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        taskCompletionSource.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, e)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        // 404 is reported against linkID.
                                        taskCompletionSource.TrySetResult(new AsyncResult<bool>(new InvalidIDException(linkID, e)));
                                        break;
                                    default:
                                        taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch(Exception e)
                    {
                        taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, e)));
                    }
                }, url, PUT_METHOD);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Stores a zoom scale, either for one page or, when pageId is blank, at the top-level zoom
        /// endpoint.
        /// </summary>
        public Task<AsyncResult<bool>> PutPageScale(string pageId, double scale)
        {
            TaskCompletionSource<AsyncResult<bool>> taskCompletionSource = new TaskCompletionSource<AsyncResult<bool>>();

            StringBuilder urlBuilder = new StringBuilder(apiUrl);

            // A null, empty or whitespace-only pageId skips the pages segment, so the PUT goes to
            // {apiUrl}/zoom. Otherwise the ID is percent-escaped; for example "p 1" gives
            // {apiUrl}/pages/p%201/zoom.
            if (!string.IsNullOrWhiteSpace(pageId))
            {
                urlBuilder.Append("/pages/").Append(Uri.EscapeDataString(pageId));
            }
            urlBuilder.Append("/zoom");
            // The scale is sent as given inside PageScaleMeta; there is no range check here, so 0
            // or a negative value reaches the server.
            string postdata = new PageScaleMeta { Scale = scale }.ToJSON();
            string url = urlBuilder.ToString();

            UploadStringAsync(
                   (NFDataCompletedEventArgs args) =>
                   {
                       try
                       {
                           if (args.Error == null)
                           {
                               taskCompletionSource.TrySetResult(new AsyncResult<bool>(true, false));
                           }
                           else if (args.Error is WebException)
                           {
                               WebException e = (WebException)args.Error;
                               if (e.Status == WebExceptionStatus.ProtocolError)
                               {
                                   switch (((HttpWebResponse)e.Response).StatusCode)
                                   {
                                       case HttpStatusCode.Unauthorized:
                                           taskCompletionSource.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                           break;
                                       case HttpStatusCode.NotFound:
                                           // 404 is reported against pageId, which may be null or
                                           // blank when the top-level zoom URL was used.
                                           taskCompletionSource.TrySetResult(new AsyncResult<bool>(new InvalidIDException(pageId, args.Error)));
                                           break;
                                       default:
                                           taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                           break;
                                   }
                               }
                               else
                               {
                                   taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                               }
                           }
                           else
                           {
                               taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                           }
                       }
                       catch(Exception e)
                       {
                           taskCompletionSource.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, e)));
                       }
                   }, url, PUT_METHOD, postdata, true);

            // Returned before the PUT finishes; await it and inspect the AsyncResult for errors.
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Reads a zoom scale using the same URL scheme as PutPageScale and returns only the
        /// number.
        /// </summary>
        public Task<AsyncResult<double>> GetPageScale(string pageId)
        {
            TaskCompletionSource<AsyncResult<double>> taskCompletionSource = new TaskCompletionSource<AsyncResult<double>>();

            StringBuilder urlBuilder = new StringBuilder(apiUrl);

            // Here only a null or empty pageId drops the pages segment. A whitespace-only ID is
            // escaped and kept; for example " " gives {apiUrl}/pages/%20/zoom.
            if (!string.IsNullOrEmpty(pageId))
            {
                urlBuilder.Append("/pages/").Append(Uri.EscapeDataString(pageId));
            }
            urlBuilder.Append("/zoom");
            string url = urlBuilder.ToString();

            DownloadDataAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string json = Encoding.UTF8.GetString(args.Result);
                            PageScaleMeta meta = PageScaleMeta.FromJSON(json);
                            if (meta == null)
                            {
                                taskCompletionSource.TrySetResult(new AsyncResult<double>(new ParseException(json)));
                                return;
                            }
                            // Only Scale is passed on and the rest of PageScaleMeta is discarded;
                            // a body that parses to a scale of 1.5 gives 1.5 as the result value.
                            taskCompletionSource.TrySetResult(new AsyncResult<double>(meta.Scale, false));
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        taskCompletionSource.TrySetResult(new AsyncResult<double>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        taskCompletionSource.TrySetResult(new AsyncResult<double>(new InvalidIDException(pageId, args.Error)));
                                        break;
                                    default:
                                        taskCompletionSource.TrySetResult(new AsyncResult<double>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                taskCompletionSource.TrySetResult(new AsyncResult<double>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            taskCompletionSource.TrySetResult(new AsyncResult<double>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch(Exception e)
                    {
                        taskCompletionSource.TrySetResult(new AsyncResult<double>(new ServerErrorException(url, e)));
                    }
                }, url,true, 0);
            return taskCompletionSource.Task;
        }


        /// <summary>
        /// Task wrapper over the callback overload below: the lambda forwards the AsyncResult into
        /// a TaskCompletionSource, so errors travel inside the result instead of faulting the Task.
        /// </summary>
        public Task<AsyncResult<FilePropertyMeta>> PutFileProperties(string userId, string fileId, FilePropertyMeta filePropertyMeta)
        {
            TaskCompletionSource<AsyncResult<FilePropertyMeta>> taskCompletionSource = new TaskCompletionSource<AsyncResult<FilePropertyMeta>>();
            this.PutFileProperties((response) => { taskCompletionSource.TrySetResult(response); }, userId, fileId, filePropertyMeta);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Writes a user's file properties with a PUT and parses the server's reply into a
        /// FilePropertyMeta.
        /// </summary>
        private void PutFileProperties(Action<AsyncResult<FilePropertyMeta>> callback, string userId, string fileId, FilePropertyMeta filePropertyMeta)
        {
            // For userId "u1" and fileId "f7" the URL is {apiUrl}/users/u1/files/f7/properties,
            // the same URL that GetFileProperties reads.
            string url = string.Format("{0}/users/{1}/files/{2}/properties", apiUrl, userId, fileId);
            // Serialization happens before the request starts and outside the lambda's try, so a
            // null filePropertyMeta throws straight to the caller instead of being reported
            // through callback.
            string postData = filePropertyMeta.ToJSON();

            UploadStringAsync(
                   (NFDataCompletedEventArgs args) =>
                   {
                       try
                       {
                           if (args.Error == null)
                           {
                               // Unlike the other PUTs in this file, the success path reads and
                               // parses the response body, so an unparsable reply turns a
                               // completed write into ParseException.
                               string json = Encoding.UTF8.GetString(args.Result);
                               FilePropertyMeta response = FilePropertyMeta.FromJSON(json);
                               if (response == null)
                               {
                                   callback.Invoke(new AsyncResult<FilePropertyMeta>(new ParseException(json)));
                                   return;
                               }
                               callback.Invoke(new AsyncResult<FilePropertyMeta>(response, false));
                           }
                           else if (args.Error is WebException)
                           {
                               WebException e = (WebException)args.Error;
                               if (e.Status == WebExceptionStatus.ProtocolError)
                               {
                                   switch (((HttpWebResponse)e.Response).StatusCode)
                                   {
                                       case HttpStatusCode.Unauthorized:
                                           callback.Invoke(new AsyncResult<FilePropertyMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                           break;
                                       case HttpStatusCode.NotFound:
                                           callback.Invoke(new AsyncResult<FilePropertyMeta>(new InvalidIDException(fileId, args.Error)));
                                           break;
                                       // 403 gets its own AuthorizationException, separate from
                                       // the InvalidSessionException used for 401; only the
                                       // file-property calls in this file map this status.
                                       case HttpStatusCode.Forbidden:
                                           callback.Invoke(new AsyncResult<FilePropertyMeta>(new AuthorizationException(args.Error)));
                                           break;
                                       default:
                                           callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, args.Error)));
                                           break;
                                   }
                               }
                               else
                               {
                                   callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, args.Error)));
                               }
                           }
                           else
                           {
                               callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, args.Error)));
                           }
                       }
                       catch(Exception e)
                       {
                           callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, e)));
                       }
                   }, url, PUT_METHOD, postData, true);
        }

        /// <summary>
        /// Task wrapper over the private callback overload, following the same pattern as
        /// PutFileProperties.
        /// </summary>
        public Task<AsyncResult<FilePropertyMeta>> GetFileProperties(string userId, string fileId)
        {
            TaskCompletionSource<AsyncResult<FilePropertyMeta>> taskCompletionSource = new TaskCompletionSource<AsyncResult<FilePropertyMeta>>();
            this.GetFileProperties((response) => { taskCompletionSource.TrySetResult(response); }, userId, fileId);
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Reads a user's file properties from the URL shared with the PUT, and maps 401, 403 and
        /// 404 the same way as the write.
        /// </summary>
        private void GetFileProperties(Action<AsyncResult<FilePropertyMeta>> callback, string userId, string fileId)
        {
            string url = string.Format("{0}/users/{1}/files/{2}/properties", apiUrl, userId, fileId);
            DownloadDataAsync(
                (NFDataCompletedEventArgs args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            string json = Encoding.UTF8.GetString(args.Result);
                            FilePropertyMeta response = FilePropertyMeta.FromJSON(json);
                            if (response == null)
                            {
                                callback.Invoke(new AsyncResult<FilePropertyMeta>(new ParseException(json)));
                                return;
                            }
                            callback.Invoke(new AsyncResult<FilePropertyMeta>(response, false));
                        }
                        else if (args.Error is WebException)
                        {
                            WebException e = (WebException)args.Error;
                            if (e.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)e.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<FilePropertyMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<FilePropertyMeta>(new InvalidIDException(fileId, args.Error)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<FilePropertyMeta>(new AuthorizationException(args.Error)));
                                        break;
                                    default:
                                        callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch(Exception e)
                    {
                        callback.Invoke(new AsyncResult<FilePropertyMeta>(new ServerErrorException(url, e)));
                    }
                }, url,true, 0);
        }
    }
}
