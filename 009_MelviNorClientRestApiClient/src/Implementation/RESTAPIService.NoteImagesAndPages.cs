/*
 * Wraps the service's note-image, note-copy, note-delete, page-patch, whiteboard-note and location
 * endpoints into client calls. Each method builds a URL from apiUrl with IDs escaped by
 * Uri.EscapeDataString, then hands it with a method constant and a body to one of the class's
 * transport helpers (UploadStringAsync, UploadDataAsync, PostMultipartFormData,
 * PostMultipartFormData_2Files or DownloadDataAsync). The completion handler turns the outcome
 * into an AsyncResult. Task-returning methods complete a TaskCompletionSource, and callback-style
 * methods call the caller's delegate. Failures follow one mapping: an HTTP protocol error's status
 * code picks a typed exception, and anything else becomes a ServerErrorException carrying the URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;
using System.Text;
using System.IO;
using System.Threading.Tasks;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        /// <summary>
        /// Get the note image
        /// </summary>
        /// <param name="fileId">specified file ID</param>
        /// <param name="noteId">specified note ID</param>
        /// <param name="imageId">specified image ID</param>
        /// <returns>AsyncResult</returns>
        public Task<AsyncResult<bool>> GetNoteImage(string fileId, string noteId, string imageId)
        {
            // The task is completed only from the transport callback below, so the caller's await
            // ends when the request finishes; TrySetResult keeps a second completion from
            // throwing.
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            var sb = new StringBuilder(this.apiUrl);
            // Each ID is percent-escaped before joining, so an ID such as "a b" becomes "a%20b"
            // and a "/" inside an ID cannot add a path segment; e.g. fileId f1, noteId n1, imageId
            // i1 gives {apiUrl}/files/f1/notes/n1/images/i1.
            sb.Append("/files/").Append(Uri.EscapeDataString(fileId)).Append("/notes/").Append(Uri.EscapeDataString(noteId)).Append("/images/").Append(Uri.EscapeDataString(imageId));
            var url = sb.ToString();

            // The request goes through the string-upload helper with GET_METHOD and an empty body;
            // the handler reads only args.Error, so success carries no image data.
            this.UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // A missing error counts as success; the result is the constant true and
                        // the response body is not read.
                        tcs.TrySetResult(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        // Only a WebException can carry an HTTP status; any other error type skips
                        // the mapping and falls through to the generic server error below.
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            // ProtocolError means the server answered with an error status, so
                            // webEx.Response is expected to hold the HttpWebResponse that the cast
                            // on the next line reads.
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    // A 401 is reported together with the current
                                    // AuthorizationKey, so the caller can tell which session was
                                    // rejected.
                                    case HttpStatusCode.Unauthorized:
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    // A 404 reports noteId as the bad ID, even though fileId or
                                    // imageId may be the one the server did not find.
                                    case HttpStatusCode.NotFound:
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        tcs.TrySetResult(new AsyncResult<bool>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        // Reached for non-web errors, non-protocol web errors such as timeouts,
                        // and any status not matched above, e.g. 500.
                        tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown while mapping is also wrapped as a server error, e.g. a
                    // failed cast of the response. The task therefore still completes and does not
                    // hang.
                    tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, GET_METHOD, string.Empty);

            // The task is returned before the request finishes. Request failures arrive inside the
            // AsyncResult, not as a faulted task.
            return tcs.Task;
        }


        /// <summary>
        /// Get the specified note image. Unrelated to the file ID.
        /// </summary>
        /// <param name="noteId">specified note ID</param>
        /// <param name="imageId">specified image ID</param>
        /// <returns>AsyncResult</returns>
        public Task<AsyncResult<bool>> GetNoteImage(string noteId, string imageId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            var sb = new StringBuilder(this.apiUrl);
            // Same as the overload above without the files segment: noteId n1, imageId i1 gives
            // {apiUrl}/notes/n1/images/i1.
            sb.Append("/notes/").Append(Uri.EscapeDataString(noteId)).Append("/images/").Append(Uri.EscapeDataString(imageId));
            var url = sb.ToString();

            this.UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // Success again yields only true; the body is not exposed.
                        tcs.TrySetResult(new AsyncResult<bool>(true) );
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {

                                    case HttpStatusCode.Unauthorized:
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        // With no file segment in this URL, a 404 is still
                                        // reported against noteId.
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        tcs.TrySetResult(new AsyncResult<bool>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        // Statuses other than 401, 404 and 403 end up here as server errors, as in
                        // the overload above.
                        tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, GET_METHOD, string.Empty);

            return tcs.Task;
        }

        /// <summary>
        /// Upload the additional note image
        /// </summary>
        /// <param name="callback">Callback of REST API</param>
        /// <param name="fileId">specified file ID</param>
        /// <param name="noteId">specified note ID</param>
        /// <param name="filePath">the path of uploading image</param>
        /// <returns>Cancel action of request</returns>
        public Action UploadNoteImage(Action<AsyncResult<ImageMeta>> callback, string fileId, string noteId, string filePath)
        {
            // The files segment is optional: a null or empty fileId drops it, which is how the
            // three-argument overload targets a note by itself.
            var sb = new StringBuilder(this.apiUrl);
            if (!string.IsNullOrEmpty(fileId))
            {
                sb.Append("/files/").Append(Uri.EscapeDataString(fileId));
            }
            // userId is sent as a query parameter taken from this.UserID. Example: fileId f1,
            // noteId n1 and user u1 give {apiUrl}/files/f1/notes/n1/images?userId=u1, and with no
            // fileId {apiUrl}/notes/n1/images?userId=u1.
            sb.Append("/notes/").Append(Uri.EscapeDataString(noteId)).Append("/images?userId=").Append(Uri.EscapeDataString(this.UserID));
            var url = sb.ToString();

            // The value PostMultipartFormData returns is passed straight back to the caller; the
            // file at filePath is handed to that helper for the multipart body.
            return this.PostMultipartFormData((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response bytes are decoded as UTF-8 before JSON parsing; args.Result
                        // is read only when there is no error.
                        var resultString = Encoding.UTF8.GetString(args.Result);
                        var result = ImageMeta.FromJSON(resultString);
                        // A null parse result means the body was not a usable ImageMeta, and the
                        // raw text is kept in the ParseException for diagnosis.
                        if (result == null)
                        {
                            callback(new AsyncResult<ImageMeta>(new ParseException(resultString)));
                        }
                        else
                        {
                            callback(new AsyncResult<ImageMeta>(result));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        // Unlike the task-based methods, results go straight to
                                        // the caller's delegate, which runs on whatever thread the
                                        // transport helper invokes this handler on.
                                        callback(new AsyncResult<ImageMeta>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<ImageMeta>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<ImageMeta>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        // Unmapped statuses and non-web errors go to the callback as a server
                        // error that names the URL.
                        callback(new AsyncResult<ImageMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // The try also covers the callback invocations above, so an exception thrown
                    // by the caller's own callback lands here and the callback is called again,
                    // this time with a ServerErrorException.
                    callback(new AsyncResult<ImageMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, filePath, null);
        }


        /// <summary>
        /// Upload the additional note image, unrelated to the file ID
        /// </summary>
        /// <param name="callback">Callback of REST API</param>
        /// <param name="noteId">specified note ID</param>
        /// <param name="filePath">the path of uploading image</param>
        /// <returns>Cancel action of request</returns>
        public Action UploadNoteImage(Action<AsyncResult<ImageMeta>> callback, string noteId, string filePath)
        {

            // Passing null as fileId makes the four-argument overload skip the files segment.
            return this.UploadNoteImage(callback, null, noteId, filePath);
        }

        /// <summary>
        /// Copy the specified note, unrelated to the file ID
        /// </summary>
        /// <param name="noteId">Source note ID</param>
        /// <param name="name">New note name</param>
        /// <returns>NoteMeta with the copied note ID</returns>
        public Task<AsyncResult<NoteMeta>> CopyNote(string noteId, string name)
        {
            var tcs = new TaskCompletionSource<AsyncResult<NoteMeta>>();
            var sb = new StringBuilder(this.apiUrl);
            // Example: noteId n1 and user u1 give {apiUrl}/notes/n1/copy?userId=u1.
            sb.Append("/notes/").Append(Uri.EscapeDataString(noteId)).Append("/copy").Append("?userId=").Append(Uri.EscapeDataString(this.UserID));
            var url = sb.ToString();

            // The POST body is a NoteMeta carrying the new name and the source note ID, serialized
            // by ToJSON when the request is issued.
            var jsonPost = new NoteMeta
            {
                Name = name,
                NoteId = noteId
            };
            this.UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var resultString = Encoding.UTF8.GetString(args.Result);
                        // The response is parsed as NoteMeta; per the summary it carries the ID of
                        // the new copy.
                        var result = NoteMeta.FromJSON(resultString);
                        if (result == null)
                        {
                            // An unparseable response is reported as a ParseException, not as
                            // success with a null value.
                            tcs.TrySetResult(new AsyncResult<NoteMeta>(new ParseException(resultString)));
                        }
                        else
                        {
                            tcs.TrySetResult(new AsyncResult<NoteMeta>(result));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        tcs.TrySetResult(new AsyncResult<NoteMeta>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        // A 404 is reported against the source noteId passed in.
                                        tcs.TrySetResult(new AsyncResult<NoteMeta>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        tcs.TrySetResult(new AsyncResult<NoteMeta>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        tcs.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(new AsyncResult<NoteMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, jsonPost.ToJSON());

            return tcs.Task;
        }

        /// <summary>
        /// Copy the specified images, unrelated to the file ID
        /// </summary>
        /// <param name="destinationNoteId">Destination note ID</param>
        /// <param name="sourceNoteId">Source note ID</param>
        /// <param name="copiedImageId">Copied image ID</param>
        /// <returns>Result</returns>
        public Task<AsyncResult<bool>> CopyNoteImage(string destinationNoteId, string sourceNoteId, string copiedImageId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            var sb = new StringBuilder(this.apiUrl);
            // The destination note is in the path and the source note in the query. Example:
            // destination d1, image i1, source s1 and user u1 give
            // {apiUrl}/notes/d1/images/i1?sourceNoteId=s1&userId=u1.
            sb.Append("/notes/").Append(Uri.EscapeDataString(destinationNoteId)).Append("/images/").Append(Uri.EscapeDataString(copiedImageId)).Append("?sourceNoteId=").Append(Uri.EscapeDataString(sourceNoteId)).Append("&userId=").Append(Uri.EscapeDataString(this.UserID));
            var url = sb.ToString();

            // POST with an empty body; the handler reports only success or failure.
            this.UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        tcs.TrySetResult(new AsyncResult<bool>(true) );
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        // The 404 blames sourceNoteId, not destinationNoteId,
                                        // although either may be the missing note.
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidIDException(sourceNoteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        tcs.TrySetResult(new AsyncResult<bool>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, string.Empty);

            return tcs.Task;
        }

        /// <summary>
        /// Delete the specified note
        /// </summary>
        /// <param name="fileId">specified file ID</param>
        /// <param name="noteId">specified note ID</param>
        /// <returns>Result</returns>
        public Task<AsyncResult<bool>> DeleteNote(string fileId, string noteId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            // This URL is built with string.Format, and fileId and noteId go in as given, with no
            // Uri.EscapeDataString step as in the other methods.
            var url = string.Format("{0}/files/{1}/notes/{2}", this.apiUrl, fileId, noteId);

            // The data-upload helper is called with DELETE_METHOD and, unlike the other calls
            // here, no body argument.
            this.UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // Any non-error completion counts as a successful delete; the response
                        // body is ignored.
                        tcs.TrySetResult(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        tcs.TrySetResult(new AsyncResult<bool>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        tcs.TrySetResult(new AsyncResult<bool>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, DELETE_METHOD);

            return tcs.Task;
        }

        /// <summary>
        /// Update page order list of the specified note
        /// </summary>
        /// <param name="noteId">specified note ID, unrelated to file ID</param>
        /// <param name="pageListBefore">page order list before updating</param>
        /// <param name="pageListAfter">page order list after updating</param>
        /// <returns>new page order list</returns>
        public Task<AsyncResult<NotePageGuidListMeta>> PatchNotePages(string noteId, IEnumerable<Guid> pageListBefore, IEnumerable<Guid> pageListAfter)
        {
            var tcs = new TaskCompletionSource<AsyncResult<NotePageGuidListMeta>>();
            var sb = new StringBuilder(this.apiUrl);
            // Example: noteId n1 and user u1 give {apiUrl}/notes/n1?userId=u1.
            sb.Append("/notes/").Append(Uri.EscapeDataString(noteId)).Append("?userId=").Append(Uri.EscapeDataString(this.UserID));
            var url = sb.ToString();

            // Both orders are sent as string GUID lists. This lets the server compare the client's
            // view before the change with the new order. Each sequence is enumerated once here,
            // and a null sequence would throw before any request is made.
            var jsonPatch = new PatchNotePagesMeta
            {
                Before = new NotePageGuidListMeta { PageGuids = pageListBefore.Select(p => p.ToString()).ToList() },
                After = new NotePageGuidListMeta { PageGuids = pageListAfter.Select(p => p.ToString()).ToList() }
            };
            // PATCH_METHOD is passed to the string-upload helper, and the body is the JSON of the
            // before/after pair.
            this.UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var resultString = System.Text.Encoding.UTF8.GetString(args.Result);
                        // Unlike CopyNote there is no null check: whatever
                        // NotePageGuidListMeta.FromJSON returns, including null, is delivered as
                        // the successful result.
                        tcs.TrySetResult(new AsyncResult<NotePageGuidListMeta>(NotePageGuidListMeta.FromJSON(resultString)));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        tcs.TrySetResult(new AsyncResult<NotePageGuidListMeta>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        tcs.TrySetResult(new AsyncResult<NotePageGuidListMeta>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        tcs.TrySetResult(new AsyncResult<NotePageGuidListMeta>(new AuthorizationException(args.Error)));
                                        return;
                                }
                            }
                        }
                        tcs.TrySetResult(new AsyncResult<NotePageGuidListMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(new AsyncResult<NotePageGuidListMeta>(new ServerErrorException(url, ex)));
                }
            }, url, PATCH_METHOD, jsonPatch.ToJSON());

            return tcs.Task;
        }

        /// <summary>
        /// Update the specified page scribble
        /// </summary>
        /// <param name="noteId">specified note ID, unrelated to file ID</param>
        /// <param name="pageId">specified page ID</param>
        /// <param name="before">scribble before updating in serialization format</param>
        /// <param name="after">scribble after updating in serialization format</param>
        /// <param name="meetingId">Meeting ID (optional)</param>
        /// <param name="roomId">Room ID (optional)</param>
        public Task<AsyncResult<byte[]>> PatchNotePageDetail(string noteId, string pageId, string before, string after, string meetingId = null, string roomId = null)
        {
            var tcs = new TaskCompletionSource<AsyncResult<byte[]>>();
            var sb = new StringBuilder(this.apiUrl);
            // The page ID is the path segment right after the note, e.g. {apiUrl}/notes/n1/p1.
            sb.Append("/notes/").Append(Uri.EscapeDataString(noteId)).Append("/").Append(Uri.EscapeDataString(pageId));

            // meetingId and roomId are each optional. The first one present opens the query with
            // "?" and a second one joins with "&".
            if (!string.IsNullOrEmpty(meetingId))
            {
                sb.Append("?meetingId=").Append(Uri.EscapeDataString(meetingId));
            }
            if (!string.IsNullOrEmpty(roomId))
            {
                // Examples: meetingId m1 and roomId r1 give ?meetingId=m1&roomId=r1, only r1 gives
                // ?roomId=r1, and neither adds no query at all.
                sb.Append(string.IsNullOrEmpty(meetingId) ? "?roomId=" : "&roomId=").Append(Uri.EscapeDataString(roomId));
            }

            var url = sb.ToString();

            //NOTE: The contents of "before" and "after" may be null.
            //For ensuring REST API terminates without the response, null contents are replaced with "".
            byte[] beforeBytes = null;
            // StreamWriter writes nothing for a null string, so a null "before" becomes an empty
            // byte array; otherwise the text is encoded with the writer's default UTF-8 encoding.
            using (MemoryStream beforeStream = new MemoryStream())
            {
                StreamWriter beforeStreamWriter = new StreamWriter(beforeStream);
                beforeStreamWriter.Write(before);
                beforeStreamWriter.Flush();
                beforeStream.Position = 0;
                // ToArray copies the whole buffer whatever the stream's position, so the bytes are
                // taken right after the flush, before the using block disposes the stream.
                beforeBytes = beforeStream.ToArray();
            }
            byte[] afterBytes = null;
            // The same conversion for "after": null gives zero bytes, and any other string gives
            // its UTF-8 bytes.
            using (MemoryStream afterStream = new MemoryStream())
            {
                StreamWriter afterStreamWriter = new StreamWriter(afterStream);
                afterStreamWriter.Write(after);
                afterStreamWriter.Flush();
                afterStream.Position = 0;
                afterBytes = afterStream.ToArray();
            }

            // Both byte arrays go into one multipart POST as two file parts, named before and
            // after, with file names before.txt and after.txt.
            this.PostMultipartFormData_2Files((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The raw response bytes are returned unchanged; interpreting them is left
                        // to the caller.
                        tcs.TrySetResult(new AsyncResult<byte[]>(args.Result));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                // The status is switched on as an int so that codes with no
                                // HttpStatusCode case used here, such as 423, can be matched.
                                switch ((int)((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    case 402: // PAYMENT REQUIRED
                                        // A 402 only leaves the switch, so it falls through to the
                                        // generic ServerErrorException below, the same as an
                                        // unlisted status.
                                        break;
                                    case 400: // BADREQUEST
                                        // A 400 produces a BadRequestException without the
                                        // original WebException attached.
                                        tcs.TrySetResult(new AsyncResult<byte[]>(new BadRequestException()));
                                        return;
                                    case 401: // Unauthorized.
                                        tcs.TrySetResult(new AsyncResult<byte[]>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        return;
                                    case 404: // Note Not Found.
                                        tcs.TrySetResult(new AsyncResult<byte[]>(new InvalidIDException(noteId, args.Error)));
                                        return;
                                    case 403: // Forbidden.
                                        tcs.TrySetResult(new AsyncResult<byte[]>(new AuthorizationException(args.Error)));
                                        return;
                                    case 423: // LOCKED
                                        // A 423 from the server is reported to the caller as
                                        // TooManyRequestException.
                                        tcs.TrySetResult(new AsyncResult<byte[]>(new TooManyRequestException(args.Error)));
                                        return;
                                }
                            }
                        }
                        tcs.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(new AsyncResult<byte[]>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, "before", "before.txt", "after", "after.txt", beforeBytes, afterBytes);

            return tcs.Task;
        }



        /// <summary>
        /// Add white board note to meeting
        /// </summary>
        /// <param name="noteMeta">White board note meta</param>
        /// <param name="meetingId">meeting ID</param>
        /// <returns>file meta</returns>
        public Task<AsyncResult<FileMeta>> AddWhiteboardNoteToMeeting(NoteMeta noteMeta, string meetingId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<FileMeta>>();
            // The callback-based AddWhiteboardNote is adapted to a task: the first result it
            // delivers completes tcs, and TrySetResult ignores any later one.
            this.AddWhiteboardNote((s) =>
            {
                tcs.TrySetResult(s);
            }, MEETING_URL_STRING, noteMeta, meetingId);
            return tcs.Task;
        }



        /// <summary>
        /// Add white board note to room
        /// </summary>
        /// <param name="noteMeta">White board note meta</param>
        /// <param name="roomId">room ID</param>
        /// <returns>file meta</returns>
        public Task<AsyncResult<FileMeta>> AddWhiteboardNoteToRoom(NoteMeta noteMeta, string roomId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<FileMeta>>();
            this.AddWhiteboardNote((s) =>
            {
                tcs.TrySetResult(s);
            }, ROOM_URL_STRING, noteMeta, roomId);
            return tcs.Task;
        }

        /// <summary>
        /// Shared by the meeting and room variants: noteTarget picks the collection segment, and
        /// the last argument is that meeting's or room's ID, whatever the parameter name says.
        /// </summary>
        private void AddWhiteboardNote(Action<AsyncResult<FileMeta>> callback, string noteTarget, NoteMeta noteMeta, string meetingId)
        {
            // The ID is placed with string.Format and not escaped. Example: target T and ID x1
            // give {apiUrl}/T/x1/notes.
            var url = string.Format("{0}/{1}/{2}/notes", this.apiUrl, noteTarget, meetingId);

            // The note metadata is serialized to JSON once, before the request is sent, and
            // becomes the POST body.
            var jsonPost = noteMeta.ToJSON();
            this.UploadStringAsync((args) =>
            {

                try
                {
                    if (args.Error == null)
                    {
                        // The response is parsed as FileMeta and delivered without a null check,
                        // so a parse that returns null yields a successful result holding null.
                        var result = FileMeta.FromJSON(Encoding.UTF8.GetString(args.Result));
                        callback(new AsyncResult<FileMeta>(result));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)webEx.Response).StatusCode)
                                {
                                    // This endpoint maps 400 as well, keeping the WebException as
                                    // the inner error; there is no 404 case, so a missing meeting
                                    // or room becomes a server error.
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<FileMeta>(new BadRequestException(webEx)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<FileMeta>(new InvalidSessionException(this.AuthorizationKey, webEx)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<FileMeta>(new AuthorizationException(webEx)));
                                        return;
                                }
                            }
                        }
                        callback(new AsyncResult<FileMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown by the callback itself, or by parsing, is caught here
                    // and passed to the callback again as a ServerErrorException.
                    callback(new AsyncResult<FileMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, jsonPost);
        }




        /// <summary>
        /// Get Vidyo locations
        /// </summary>
        /// <param name="callback">Callback of REST API</param>
        public void GetVidyoLocations(Action<AsyncResult<IEnumerable<VidyoLocationMeta>>> callback)
        {
            // The location list takes no parameters, and this is the one call here that uses the
            // download helper.
            var url = string.Format("{0}/vidyolocations", this.apiUrl);
            this.DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The JSON array is parsed into a list, which is then copied element by
                        // element below.
                        var result = VidyoLocationMeta.FromJSONToList(Encoding.UTF8.GetString(args.Result));

                        // Create new object because BANANA overrides ProxyId when returning API result.
                        List<VidyoLocationMeta> newLocationMeta = new List<VidyoLocationMeta>();
                        foreach (var location in result)
                        {
                            // Each copy is built from the four fields read from the parsed item:
                            // LocationId, LocationName, ProxyId and ProxyAddress.
                            newLocationMeta.Add(new VidyoLocationMeta(location.LocationId, location.LocationName, location.ProxyId, location.ProxyAddress));
                        }

                        callback(new AsyncResult<IEnumerable<VidyoLocationMeta>>(newLocationMeta));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webEx = (WebException)args.Error;
                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                            {
                                // Only 401 gets its own exception type here; every other status,
                                // including 403 and 404, is reported as a server error.
                                if (((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    callback(new AsyncResult<IEnumerable<VidyoLocationMeta>>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                    return;
                                }
                            }
                        }
                        callback(new AsyncResult<IEnumerable<VidyoLocationMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Parse failures, such as a null list making the foreach throw, are delivered
                    // to the callback as a ServerErrorException naming the URL.
                    callback(new AsyncResult<IEnumerable<VidyoLocationMeta>>(new ServerErrorException(url, ex)));
                }
            }, url);
        }
    }
}
