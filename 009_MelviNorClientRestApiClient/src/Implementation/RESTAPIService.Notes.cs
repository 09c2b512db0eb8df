/*
 * Wraps the note and note-page REST endpoints as task-returning calls. Each public method builds a
 * request URL from apiUrl, percent-escaped path segments and the current UserID. It then hands
 * that URL, with an HTTP method and an optional JSON body, to one of the class's callback-based
 * transfer helpers, and bridges the callback into a Task through a TaskCompletionSource.
 * Successful responses are decoded as UTF-8 JSON into NoteMeta, NotePageMeta or patch-result
 * objects, returned as raw bytes, or reduced to true. Failures never fault the task: they arrive
 * as an AsyncResult holding an exception chosen from the HTTP status, with ServerErrorException as
 * the catch-all. The shorter overloads forward to the longer ones with a null fileId, which drops
 * the /files/ segment from the path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using MelviNor.Client.RestApiClient.MetaData;
using System.Runtime.Serialization.Json;
using MelviNor.Client.NetworkFramework;

namespace MelviNor.Client.RestApiClient.Implementation {
    public partial class RESTAPIService : IAPIService, IDisposable {

        #region OkojoNote_Rest_API

        #region 01.회의록>개인메모 노트 리스트 조회
        /// <summary>
        /// 회의록>개인메모 노트 리스트 조회
        /// </summary>
        /// <returns></returns>
        public Task<AsyncResult<IEnumerable<NoteMeta>>> GetMeetingPersonalNotes(string meetingId) {
            // The completion source is the only link between the transfer callback and the caller,
            // and the returned task stays pending until the callback sets a result. TrySetResult
            // is used because it ignores any later attempt to set a result, where SetResult would
            // throw.
            var completionTask = new TaskCompletionSource<AsyncResult<IEnumerable<NoteMeta>>>();

            // Every id goes through Uri.EscapeDataString so that '/', '?' or '&' inside an id
            // cannot split the path or query. For example, meetingId "a/b" becomes "a%2Fb". A null
            // meetingId or UserID makes EscapeDataString throw ArgumentNullException here,
            // synchronously, before any task exists.
            var urlSB = new StringBuilder(apiUrl)
                            .Append("/meetings/").Append(Uri.EscapeDataString(meetingId))
                            .Append("/personalNotes")
                            .Append("?userId=").Append(Uri.EscapeDataString(UserID));
            // A random value in the r parameter gives each request a URL that almost never
            // repeats, so a response cached under an earlier identical URL is not reused.
            urlSB.Append("&r=" + (new Random()).Next().ToString());

            string url = urlSB.ToString();

            // The lambda runs when the download helper reports completion, with args.Result
            // holding the body and args.Error the failure. Every path through it, including the
            // catch, ends in exactly one TrySetResult.
            this.DownloadDataAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // A null list is treated as an unreadable body and reported as a
                        // ParseException carrying the raw JSON, so the caller can inspect what the
                        // server sent. An empty but non-null list is still a success.
                        List<NoteMeta> note = NoteMeta.FromJSONToList(json);
                        if (note == null) {
                            completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ParseException(json)));
                        }
                        else {
                            completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(note));
                        }
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        // Only ProtocolError means the server answered with an error status, so
                        // only here is the status code examined. Connection, name-resolution and
                        // timeout failures fall through to the final else.
                        WebException webEx = ((WebException)args.Error);
                        // The casts assume the response is an HttpWebResponse. If it is not, or
                        // Response is null, the resulting exception is caught below and reported
                        // as ServerErrorException.
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                // A 401 means the session was rejected, and AuthorizationKey is
                                // attached so the caller can tell which key was refused.
                                completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is reported against meetingId, the only caller-supplied id
                                // in this path.
                                completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new InvalidIDException(meetingId, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                // A 403 maps to AuthorizationException, which carries only the
                                // underlying error and no id.
                                completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new AuthorizationException(args.Error)));
                                break;
                            default:
                                // Any other HTTP status becomes ServerErrorException with the full
                                // URL, random parameter included, for diagnosis.
                                completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        // A non-HTTP failure, such as a network or timeout error, also becomes
                        // ServerErrorException with the URL and the original error.
                        completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception e) {
                    // This catch covers UTF-8 decoding, JSON parsing and the response casts, so an
                    // exception inside the callback still completes the task instead of leaving it
                    // pending.
                    completionTask.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);

            // The task is returned at once, and the request completes later through the callback.
            return completionTask.Task;
        }
        #endregion

        #region 02.노트>노트 페이지 단일 조회
        /// <summary>
        /// 노트>노트 페이지 단일 조회
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="noteId"></param>
        /// <param name="pageId"></param>
        /// <returns></returns>
        public Task<AsyncResult<byte[]>> GetNotePageDetail(string fileId, string noteId, string pageId) {
            // The same completion-source bridge as above, but the result is the page body as raw
            // bytes.
            var completionTask = new TaskCompletionSource<AsyncResult<byte[]>>();

            var urlSB = new StringBuilder(apiUrl);
            
            // fileId is optional. With fileId "f1", noteId "n1" and pageId "p1" the path is apiUrl
            // + "/files/f1/notes/n1/p1?userId=…". With fileId null or empty it becomes apiUrl +
            // "/notes/n1/p1?userId=…". noteId and pageId have no such guard, so a null value
            // throws from EscapeDataString.
            if (!string.IsNullOrEmpty(fileId))
            {
                urlSB.Append("/files/").Append(Uri.EscapeDataString(fileId));
            }

            urlSB.Append("/notes/").Append(Uri.EscapeDataString(noteId))
                .Append("/").Append(Uri.EscapeDataString(pageId))
                .Append("?userId=").Append(Uri.EscapeDataString(UserID));
            // The random r parameter makes repeated reads of the same page use distinct URLs.
            urlSB.Append("&r=" + (new Random()).Next().ToString());

            string url = urlSB.ToString();

            // The byte-oriented download helper is used and its result is passed through without
            // decoding or parsing, so there is no ParseException path for this call.
            this.DownloadDataBytesAsync(args => {
                try {
                    if (args.Error == null) {
                        // Success hands args.Result to the caller exactly as the helper delivered
                        // it.
                        completionTask.TrySetResult(new AsyncResult<byte[]>(args.Result));
                        return;
                    } else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<byte[]>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is reported against noteId even when fileId was part of
                                // the path.
                                completionTask.TrySetResult(new AsyncResult<byte[]>(new InvalidIDException(noteId, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                completionTask.TrySetResult(new AsyncResult<byte[]>(new AuthorizationException(args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, args.Error)));
                    }

                } catch (Exception e) {
                    // Any exception thrown while mapping the error, such as a failed cast of the
                    // response, ends up here.
                    completionTask.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, e)));
                }
            }, url);

            return completionTask.Task;
        }

        /// <summary>
        /// This forwards a null fileId, so the request addresses the page by note and page id only.
        /// </summary>
        public Task<AsyncResult<byte[]>> GetNotePageDetail(string noteId, string pageId) {
            return GetNotePageDetail(null, noteId, pageId);
        }

        #endregion

        #region 05.노트>파일 노트 생성
        /// <summary>
        /// 파일 노트 생성
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Task<AsyncResult<NoteMeta>> CreateNote(string fileId, string name) {
            // Creates a note under a file by POSTing JSON, and returns the note the server echoes
            // back.
            var completionTask = new TaskCompletionSource<AsyncResult<NoteMeta>>();

            // Unlike the GET calls, no random r parameter is added. fileId is required here and is
            // escaped without a null check.
            var urlSB = new StringBuilder(apiUrl)
                            .Append("/files/").Append(Uri.EscapeDataString(fileId))
                            .Append("/notes").Append("?userId=").Append(Uri.EscapeDataString(UserID));

            string url = urlSB.ToString();
            // fileId is sent both in the path and in the JSON body. Only Name and FileId are set
            // on the request object.
            NoteMeta param = new NoteMeta() {
                Name = name,
                FileId = fileId
            };

            // UploadStringAsync sends the serialized body with POST_METHOD, and the response body
            // is expected to describe the created note.
            this.UploadStringAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // FromJSON returning null is reported as a ParseException holding the raw
                        // response text.
                        NoteMeta note = NoteMeta.FromJSON(json);
                        if (note == null) {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ParseException(json)));
                        }
                        else {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(note));
                        }
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        // Only 401 and 404 get their own exceptions here. A 403 falls to the
                        // default and becomes ServerErrorException.
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is attributed to fileId, the only id in this path.
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidIDException(fileId, args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception e) {
                    completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, e)));
                }
            }, url, POST_METHOD, param.ToJSON(), true);

            return completionTask.Task;
        }
        #endregion

        #region 07.노트>개인노트 생성
        /// <summary>
        /// 개인노트 생성
        /// </summary>
        /// <returns></returns>
        public Task<AsyncResult<NoteMeta>> CreateNote(string name) {
            // Creates a note that is not tied to a file, meeting or room.
            var completionTask = new TaskCompletionSource<AsyncResult<NoteMeta>>();

            // The path is just apiUrl + "/notes?userId=…" because the note has no parent resource.
            var urlSB = new StringBuilder(apiUrl)
                            .Append("/notes").Append("?userId=").Append(Uri.EscapeDataString(UserID));

            string url = urlSB.ToString();
            // Only Name is set, and the other NoteMeta properties are left unassigned before
            // serialization.
            NoteMeta param = new NoteMeta() {
                Name = name
            };

            this.UploadStringAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        NoteMeta note = NoteMeta.FromJSON(json);
                        if (note == null) {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ParseException(json)));
                        }
                        else {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(note));
                        }
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError
                    && ((HttpWebResponse)((WebException)args.Error).Response).StatusCode == HttpStatusCode.Unauthorized) {
                        // Only a 401 is singled out for this call. Every other HTTP status,
                        // including 403 and 404, becomes ServerErrorException.
                        completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                    }
                    else {
                        // This branch also receives protocol errors whose status is not 401,
                        // because the status test is folded into the else-if condition.
                        completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception e) {
                    completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, e)));
                }
            }, url, POST_METHOD, param.ToJSON(), true);

            return completionTask.Task;
        }
        #endregion

        #region 09.회의록>회의 및 회의실 노트 생성
        /// <summary>
        /// 회의 노트 생성
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Task<AsyncResult<NoteMeta>> CreateAndAttachNoteToMeeting(string meetingId, string fileId, string name, bool isPersonal) {
            // Creates a note attached to both a meeting and a file in one POST.
            var completionTask = new TaskCompletionSource<AsyncResult<NoteMeta>>();

            // The file is nested under the meeting: meetingId "m1" and fileId "f1" give apiUrl +
            // "/meetings/m1/files/f1/notes?userId=…". Both ids are required and escaped without
            // null checks.
            var urlSB = new StringBuilder(apiUrl)
                            .Append("/meetings/").Append(Uri.EscapeDataString(meetingId))
                            .Append("/files/").Append(Uri.EscapeDataString(fileId))
                            .Append("/notes?userId=").Append(Uri.EscapeDataString(UserID));

            string url = urlSB.ToString();
            // IsPersonal travels only in the JSON body, not in the URL, together with Name and
            // FileId.
            NoteMeta param = new NoteMeta() {
                Name = name,
                IsPersonal = isPersonal,
                FileId = fileId
            };

            this.UploadStringAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // The response is parsed as a single NoteMeta, and null is reported as
                        // ParseException.
                        NoteMeta note = NoteMeta.FromJSON(json);
                        if (note == null) {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ParseException(json)));
                        }
                        else {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(note));
                        }
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is reported against fileId, not meetingId.
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidIDException(fileId, args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception e) {
                    completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, e)));
                }
            }, url, POST_METHOD, param.ToJSON(), true);

            return completionTask.Task;
        }
        #endregion

        #region 회의실 노트 생성
        /// <summary>
        /// Mirrors CreateAndAttachNoteToMeeting but scopes the note to a meeting room instead of a
        /// meeting. It sends the same body and uses the same status mapping.
        /// </summary>
        public Task<AsyncResult<NoteMeta>> CreateAndAttachNoteToRoom(string roomId, string fileId, string name, bool isPersonal) {
            var completionTask = new TaskCompletionSource<AsyncResult<NoteMeta>>();

            // string.Format produces the same shape as the StringBuilder calls elsewhere: roomId
            // "r1" and fileId "f1" give apiUrl + "/meetingrooms/r1/files/f1/notes?userId=…".
            var url = string.Format("{0}/meetingrooms/{1}/files/{2}/notes?userId={3}",
                apiUrl, Uri.EscapeDataString(roomId), Uri.EscapeDataString(fileId), Uri.EscapeDataString(UserID));

            // The body matches the meeting variant, with the room id appearing only in the path.
            NoteMeta param = new NoteMeta() {
                Name = name,
                IsPersonal = isPersonal,
                FileId = fileId
            };

            this.UploadStringAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        NoteMeta note = NoteMeta.FromJSON(json);
                        if (note == null) {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ParseException(json)));
                        }
                        else {
                            completionTask.TrySetResult(new AsyncResult<NoteMeta>(note));
                        }
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is attributed to fileId here as well, not to roomId.
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new InvalidIDException(fileId, args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception e) {
                    completionTask.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, e)));
                }
            }, url, POST_METHOD, param.ToJSON(), true);

            return completionTask.Task;
        }
        #endregion

        #region 11.노트>노트 수정(이름 수정)
        /// <summary>
        /// 노트 수정(이름 수정)
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="noteId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Task<AsyncResult<bool>> UpdateNote(string fileId, string noteId, string name) {
            // Renames a note with PUT and reports only success or failure.
            var completionTask = new TaskCompletionSource<AsyncResult<bool>>();

            var urlSB = new StringBuilder(apiUrl);
            
            // fileId is optional in the path. When it is null or empty the URL is apiUrl +
            // "/notes/{noteId}?userId=…".
            if (!string.IsNullOrEmpty(fileId))
            {
                urlSB.Append("/files/").Append(Uri.EscapeDataString(fileId));
            }

            urlSB.Append("/notes/").Append(Uri.EscapeDataString(noteId))
                .Append("?userId=").Append(Uri.EscapeDataString(UserID));

            string url = urlSB.ToString();
            // The body repeats noteId and fileId alongside the new Name. When called through the
            // two-argument overload, FileId is null in the body.
            NoteMeta param = new NoteMeta() {
                Name = name,
                FileId = fileId,
                NoteId = noteId
            };

            // UploadStringAsync sends the JSON with PUT_METHOD. Any non-error completion yields
            // true, and the response body is not read.
            this.UploadStringAsync(args => {
                try {
                    if (args.Error == null) {
                        completionTask.TrySetResult(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is reported against noteId, the resource being renamed.
                                completionTask.TrySetResult(new AsyncResult<bool>(new InvalidIDException(noteId, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                completionTask.TrySetResult(new AsyncResult<bool>(new AuthorizationException(args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception e) {
                    completionTask.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, e)));
                }
            }, url, PUT_METHOD, param.ToJSON(), true);

            return completionTask.Task;
        }
        #endregion
        
        /// <summary>
        /// This forwards a null fileId, so the URL omits the /files/ segment and the body carries a
        /// null FileId.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateNote(string noteId, string name) {
            return UpdateNote(null, noteId, name);
        }
        #region 13.노트>노트 페이지 추가
        /// <summary>
        /// 노트 페이지 추가
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public Task<AsyncResult<NotePageMeta>> AddNotePage(string noteId, string meetingId = null, string roomId = null) {
            // Appends a new page to a note by POSTing without a body, and returns the server's
            // description of the new page.
            var completionTask = new TaskCompletionSource<AsyncResult<NotePageMeta>>();

            // noteId is required and escaped without a null check, and the base URL is apiUrl +
            // "/notes/{noteId}?userId=…".
            var urlSB = new StringBuilder(apiUrl)
                            .Append("/notes/").Append(Uri.EscapeDataString(noteId))
                            .Append("?userId=").Append(Uri.EscapeDataString(UserID));

            // meetingid and roomid are optional lowercase query parameters, and both are added
            // when both are given. noteId "n1" with meetingId "m1" gives apiUrl +
            // "/notes/n1?userId=…&meetingid=m1".
            if (!string.IsNullOrEmpty(meetingId)) {
                urlSB.Append("&meetingid=").Append(Uri.EscapeDataString(meetingId));
            }

            if (!string.IsNullOrEmpty(roomId)) {
                urlSB.Append("&roomid=").Append(Uri.EscapeDataString(roomId));
            }

            string url = urlSB.ToString();
            
            // UploadDataAsync is called with only the URL and POST_METHOD, so no request body is
            // passed. The reply is parsed as a NotePageMeta.
            this.UploadDataAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // A null parse result is reported as ParseException with the raw response
                        // text.
                        NotePageMeta page = NotePageMeta.FromJSON(json);
                        if (page == null) {
                            completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new ParseException(json)));
                        }
                        else {
                            completionTask.TrySetResult(new AsyncResult<NotePageMeta>(page));
                        }
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            //402 Payment Required
                            case HttpStatusCode.PaymentRequired:
                                // A 402 is folded into ServerErrorException, the same as the
                                // default case. Callers can tell it apart only by inspecting the
                                // inner WebException.
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new ServerErrorException(url, args.Error)));
                                break;
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new InvalidIDException(noteId, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new AuthorizationException(args.Error)));
                                break;
                            case HttpStatusCode.RequestEntityTooLarge:
                                // A 413 maps to PageCountLimitOverException, the only
                                // status-specific exception for this call beyond the shared ones.
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new PageCountLimitOverException(args.Error)));
                                break;
                            case HttpStatusCode.BadRequest:
                                // BadRequestException is built without args.Error, so the
                                // WebException for a 400 is not passed on to the caller.
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new BadRequestException()));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new ServerErrorException(url, args.Error)));
                    }
                } catch (Exception e) {
                    // The catch also covers a null or non-HTTP response object in the casts above.
                    completionTask.TrySetResult(new AsyncResult<NotePageMeta>(new ServerErrorException(url, e)));
                }
            }, url, POST_METHOD);

            return completionTask.Task;
        }
        #endregion

        #region PATCH
        #region 15.노트>노트 페이지 상세수정(변화량)
        /// <summary>
        /// 15.노트>노트 페이지 상세수정(변화량)
        /// - 변화량만 담을 경우
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="noteId"></param>
        /// <param name="pageId"></param>
        /// <returns></returns>
        public Task<AsyncResult<NotePageDetailPatchResultMeta>> PatchNotePageDetailBasedOnFileInfo(
            string fileId, string noteId, string pageId, string before, string after, string meetingId = null, string roomId = null) {
            // Sends a before/after change for one page with PATCH, and returns the server's patch
            // result.
            var completionTask = new TaskCompletionSource<AsyncResult<NotePageDetailPatchResultMeta>>();

            // The URL has the same shape as GetNotePageDetail: the file prefix is optional, and
            // noteId and pageId are required.
            var urlSB = new StringBuilder(apiUrl);
            
            if (!string.IsNullOrEmpty(fileId))
            {
                urlSB.Append("/files/").Append(Uri.EscapeDataString(fileId));
            }

            urlSB.Append("/notes/").Append(Uri.EscapeDataString(noteId))
                .Append("/").Append(Uri.EscapeDataString(pageId))
                .Append("?userId=").Append(Uri.EscapeDataString(UserID));

            // The optional meetingid and roomid query parameters follow the same rule as in
            // AddNotePage, and neither, one or both may be appended.
            if (!string.IsNullOrEmpty(meetingId)) {
                urlSB.Append("&meetingid=").Append(Uri.EscapeDataString(meetingId));
            }

            if (!string.IsNullOrEmpty(roomId)) {
                urlSB.Append("&roomid=").Append(Uri.EscapeDataString(roomId));
            }

            string url = urlSB.ToString();
            // Before and After are carried as opaque strings, and the request object is serialized
            // once before the upload starts.
            NotePageDetailPatchMeta param = new NotePageDetailPatchMeta() {
                Before = before,
                After = after
            };
            string paramString = param.ToJSON();

            // UploadStringAsync sends the JSON with PATCH_METHOD, and the reply body is decoded as
            // UTF-8.
            this.UploadStringAsync(args => {
                try {
                    if (args.Error == null) {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // Whatever NotePageDetailPatchResultMeta.FromJSON returns is delivered as
                        // the result, because this call has no ParseException branch.
                        completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(NotePageDetailPatchResultMeta.FromJSON(json)));
                        return;
                    } else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is reported against fileId, so when the file prefix was
                                // omitted the exception receives a null or empty id.
                                completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(new InvalidIDException(fileId, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(new AuthorizationException(args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(new ServerErrorException(url, args.Error)));
                    }
                } catch (Exception e) {
                    // A parse failure that throws inside FromJSON arrives here and is reported as
                    // ServerErrorException with the URL.
                    completionTask.TrySetResult(new AsyncResult<NotePageDetailPatchResultMeta>(new ServerErrorException(url, e)));
                }
            }, url, PATCH_METHOD, paramString, true);

            return completionTask.Task;
        }
        #endregion
        #endregion

        #region DELETE
        #region 19.노트>노트 페이지 상세 삭제
        /// <summary>
        /// 노트 페이지 상세 삭제
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="noteId"></param>
        /// <param name="pageId"></param>
        /// <returns></returns>
        public Task<AsyncResult<bool>> DeleteNotePageDetail(string fileId, string noteId, string pageId) {
            // Deletes one page of a note and reports only success or failure.
            var completionTask = new TaskCompletionSource<AsyncResult<bool>>();

            var urlSB = new StringBuilder(apiUrl);
            
            // fileId is optional, and the remaining path is identical to the one GetNotePageDetail
            // reads from.
            if (!string.IsNullOrEmpty(fileId))
            {
                urlSB.Append("/files/").Append(Uri.EscapeDataString(fileId));
            }

            urlSB.Append("/notes/").Append(Uri.EscapeDataString(noteId))
                    .Append("/").Append(Uri.EscapeDataString(pageId))
                    .Append("?userId=").Append(Uri.EscapeDataString(UserID));

            string url = urlSB.ToString();

            // UploadDataAsync is called with DELETE_METHOD and no body. Any non-error completion
            // yields true, and the response content is ignored.
            this.UploadDataAsync(args => {
                try {
                    if (args.Error == null) {
                        completionTask.TrySetResult(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException && ((WebException)args.Error).Status == WebExceptionStatus.ProtocolError) {
                        WebException webEx = ((WebException)args.Error);
                        switch (((HttpWebResponse)webEx.Response).StatusCode) {
                            case HttpStatusCode.Unauthorized:
                                completionTask.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                break;
                            case HttpStatusCode.NotFound:
                                // A 404 is attributed to noteId, even though the missing resource
                                // could be the page.
                                completionTask.TrySetResult(new AsyncResult<bool>(new InvalidIDException(noteId, args.Error)));
                                break;
                            case HttpStatusCode.Forbidden:
                                completionTask.TrySetResult(new AsyncResult<bool>(new AuthorizationException(args.Error)));
                                break;
                            default:
                                completionTask.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                                break;
                        }
                    }
                    else {
                        completionTask.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                } catch (Exception e) {
                    completionTask.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, e)));
                }
            }, url, DELETE_METHOD);

            return completionTask.Task;
        }
        
        /// <summary>
        /// This forwards a null fileId, so the delete addresses the page by note and page id only.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteNotePageDetail(string noteId, string pageId) {
            return DeleteNotePageDetail(null, noteId, pageId);
        }
        #endregion
        #endregion
        #endregion
    }
}
