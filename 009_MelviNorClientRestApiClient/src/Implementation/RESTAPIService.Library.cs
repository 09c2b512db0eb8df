using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    /// <summary>
    /// The file library: list, count and details, upload and download, pages and conversion
    /// status, delete, the footnotes of meeting and room files, and the CSV import.
    /// </summary>
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region Files

        public Task<IEnumerable<FileMeta>> GetFiles(string query = null, DateTime? startCreateTime = null, DateTime? endCreateTime = null, int pageNo = 1, int pageSize = 20, bool ascending = false, string category = null)
        {
            var task = new TaskCompletionSource<IEnumerable<FileMeta>>();
            // The "?" ends the base, so the first filter written after it must carry no "&";
            // AppendListFilters writes userId first for exactly that reason.
            StringBuilder sb = new StringBuilder(apiUrl).Append("/files?");
            // The filters must come straight after "?", before the paging, because only userId is
            // written without a leading "&".
            AppendFileFilters(sb, query, startCreateTime, endCreateTime, category);
            // Pages count from 1, as the default shows. The list sorts descending unless asked
            // otherwise, unlike GetMeetings, whose default is ascending.
            sb.Append("&pageNumber=").Append(pageNo).Append("&pageSize=").Append(pageSize).Append("&ascending=").Append(ascending);
            string url = sb.ToString();
            DownloadDataAsync(OnCompleted<IEnumerable<FileMeta>>((s) => TrySetTaskResult(task, s), url, FileMeta.FromJSONToList, UserID), url, true);
            return task.Task;
        }

        public Task<int> GetFileCount(string query = null, DateTime? startCreateTime = null, DateTime? endCreateTime = null, string category = null)
        {
            var task = new TaskCompletionSource<int>();
            // The count comes back as a bare int; the overload below delivers the AsyncResult to a
            // callback instead.
            GetFileCount((s) => TrySetTaskResult(task, s), query, startCreateTime, endCreateTime, category);
            return task.Task;
        }

        /// <summary>
        /// Takes the filters of GetFiles, so the count matches the listed pages.
        /// </summary>
        public void GetFileCount(Action<AsyncResult<int>> callback, string query = null, DateTime? startCreateTime = null, DateTime? endCreateTime = null, string category = null)
        {
            StringBuilder sb = new StringBuilder(apiUrl).Append("/files/count?");
            AppendFileFilters(sb, query, startCreateTime, endCreateTime, category);
            string url = sb.ToString();
            // The body is a CountMeta and is turned into an int. No paging is sent, so the count
            // covers every page.
            DownloadDataAsync(OnCompleted(callback, url, body => CountMeta.FromJSON(body).ToInt(), UserID), url, true);
        }

        private void AppendFileFilters(StringBuilder sb, string query, DateTime? startCreateTime, DateTime? endCreateTime, string category)
        {
            AppendListFilters(sb, query, startCreateTime, endCreateTime);
            // A null or empty category adds nothing, so the list and the count then span every
            // category.
            if (!string.IsNullOrEmpty(category))
                sb.Append("&category=").Append(category);
        }

        public Task<AsyncResult<FileMeta>> GetFileDetail(string fileID)
        {
            var task = new TaskCompletionSource<AsyncResult<FileMeta>>();
            // This form completes with the AsyncResult itself; the forms returning a bare value go
            // through TrySetTaskResult instead.
            GetFileDetail((s) => task.TrySetResult(s), fileID);
            return task.Task;
        }

        public void GetFileDetail(Action<AsyncResult<FileMeta>> callback, string fileID)
        {
            string url = string.Format("{0}/files/{1}", apiUrl, fileID);
            DownloadDataAsync(OnCompleted(callback, url, FileMeta.FromJSON, fileID), url, true);
        }

        public Task<AsyncResult<DeleteFileResultListMeta>> DeleteFiles(List<string> fileIds, bool force)
        {
            // Deletes on behalf of the signed-in user.
            return DeleteFiles(fileIds, force, UserID);
        }

        public Task<AsyncResult<DeleteFileResultListMeta>> DeleteFiles(List<string> fileIds, bool force, string userID)
        {
            var task = new TaskCompletionSource<AsyncResult<DeleteFileResultListMeta>>();
            DeleteFiles((s) => task.TrySetResult(s), fileIds, force, userID);
            return task.Task;
        }

        public Task<DeleteFileResultListMeta> DeleteFilesAsync(List<string> fileIds, bool force)
        {
            return DeleteFilesAsync(fileIds, force, UserID);
        }

        public Task<DeleteFileResultListMeta> DeleteFilesAsync(List<string> fileIds, bool force, string userID)
        {
            var task = new TaskCompletionSource<DeleteFileResultListMeta>();
            // Unlike DeleteFiles, this form completes with the bare result list through
            // TrySetTaskResult.
            DeleteFiles((s) => TrySetTaskResult(task, s), fileIds, force, userID);
            return task.Task;
        }

        /// <summary>
        /// One DELETE for all files; the result tells per file whether it was deleted and why not.
        /// Without force, files attached to meetings are refused with 409.
        /// </summary>
        private void DeleteFiles(Action<AsyncResult<DeleteFileResultListMeta>> callback, List<string> fileIds, bool force, string userID)
        {
            // bool formats as "True" or "False", so force true gives "&force=True".
            string url = string.Format("{0}/files?userId={1}&force={2}", apiUrl, userID, force);
            // Only 409 gets its own exception; for any other status the mapper yields null. The
            // file IDs travel as a FileListMeta in the body of the DELETE.
            UploadStringAsync(OnCompleted(callback, url, DeleteFileResultListMeta.FromJSON, userID,
                (statusCode, webEx) => statusCode == HttpStatusCode.Conflict ? new FilesAreUsedInMeetingsException(webEx) : null),
                url, DELETE_METHOD, new FileListMeta(fileIds).ToJSON(), true);
        }

        public Action UploadFile(Action<AsyncResult<string>> callback, string filePath, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isReferenceFile = false, bool isSystemFile = false)
        {
            // The meetingId is null and the userID is null, so the file goes into the signed-in
            // user's library.
            return UploadFile(callback, null, null, filePath, uploadProgressChangedHandler, isReferenceFile, null, isSystemFile);
        }

        public Action UploadFile(Action<AsyncResult<string>> callback, string filePath, string userID, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isReferenceFile = false, bool isSystemFile = false)
        {
            return UploadFile(callback, null, userID, filePath, uploadProgressChangedHandler, isReferenceFile, null, isSystemFile);
        }

        /// <summary>
        /// Uploads into the library of userID (the signed-in user when null), or into the meeting
        /// when meetingId is given; an apiKey, when given, authorizes the upload instead of the
        /// session. Completes with the ID of the new file.
        /// </summary>
        private Action UploadFile(Action<AsyncResult<string>> callback, string meetingId, string userID, string filePath, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler,
            bool isReferenceFile, string apiKey, bool isSystemFile, IAuthorizationKey authorizationKey = null, Dictionary<string, string> form = null)
        {
            // When meetingId is given, userID is ignored, because the meeting URL carries no
            // userId.
            string url = meetingId != null ?
                string.Format("{0}/meetings/{1}/files", apiUrl, meetingId) :
                string.Format("{0}/files?userId={1}", apiUrl, userID ?? UserID);
            // A form passed in is changed in place. Dictionary.Add throws ArgumentException if it
            // already holds "isReferenceFile" or "isSystemFile".
            form = form ?? new Dictionary<string, string>();
            form.Add("isReferenceFile", isReferenceFile.ToString());
            form.Add("isSystemFile", isSystemFile.ToString());
            // The flag is true only when no authorizationKey is given. An authorizationKey wins
            // over apiKey, and with neither, no key is passed.
            return PostMultipartFormData(OnUploaded(callback, url, filePath), url, POST_METHOD, filePath, form, uploadProgressChangedHandler,
                authorizationKey == null, 0, authorizationKey ?? (apiKey != null ? new ApiKey(apiKey) : null));
        }

        /// <summary>
        /// The completion of an upload: the new file's ID, or 413 (file too large), 415 (file type
        /// not supported), 406 (extension not allowed).
        /// </summary>
        private Action<NFDataCompletedEventArgs> OnUploaded(Action<AsyncResult<string>> callback, string url, string filePath)
        {
            // Only the FileID of the returned FileMeta is kept. Every status other than the three
            // below yields null from the mapper.
            return OnCompleted(callback, url, body => FileMeta.FromJSON(body).FileID, null, (statusCode, webEx) =>
            {
                switch (statusCode)
                {
                    case HttpStatusCode.RequestEntityTooLarge:
                        return new FileSizeTooLargeException(filePath, webEx);
                    case HttpStatusCode.UnsupportedMediaType:
                        return new UnsupportedFileTypeException(filePath, webEx);
                    case HttpStatusCode.NotAcceptable:
                        // Unlike the other two, this exception does not name the file.
                        return new FileExtensionNotAllowedException(webEx);
                }
                return null;
            });
        }

        /// <summary>
        /// Uploads with the token that grants the upload into this meeting, in place of the
        /// session.
        /// </summary>
        public Action UploadFileAndAttachToMeetingViaSpecialTokens(Action<AsyncResult<string>> callback, string meetingId, string filePath, string tokenId,
            ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isConfidential = false, bool shareEnabled = true)
        {
            // UploadFile adds isReferenceFile=False and isSystemFile=False to this same form.
            var form = new Dictionary<string, string>
            {
                { "isConfidential", isConfidential.ToString() },
                { "shareEnabled", shareEnabled.ToString() }
            };
            // Because a key is passed, the upload runs without the session's authorization. The
            // meetingId sends it to the meeting's files URL.
            return UploadFile(callback, meetingId, null, filePath, uploadProgressChangedHandler, false, null, false, new SessionKey(tokenId, false), form);
        }

        public Action UploadWithConvertedFile(Action<AsyncResult<string>> callback, string filePath, string convertedFilePath,
            ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isSystemFile = false)
        {
            // The converted pair always goes into the signed-in user's library.
            string url = string.Format("{0}/files/converted?userId={1}", apiUrl, UserID);
            return PostMultipartFormDataWithConvertedFile(OnUploaded(callback, url, filePath), url, filePath, convertedFilePath, isSystemFile, uploadProgressChangedHandler);
        }

        /// <summary>
        /// The file (and its converted version) travel base64-encoded in a JSON body.
        /// </summary>
        public void UploadWithConvertedFileByJSON(Action<AsyncResult<string>> callback, UploadFileByJsonMeta uploadFileByJsonMeta,
            ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null, bool isReferenceFile = false, bool isSystemFile = false)
        {
            // Here the flags ride in the query, not as form fields; false gives
            // "isReferenceFile=False".
            string url = string.Format("{0}/files/json?userId={1}&isReferenceFile={2}&isSystemFile={3}", apiUrl, UserID, isReferenceFile, isSystemFile);
            // The body is the UTF-8 bytes of the JSON. The FileName only names the file in the
            // upload exceptions.
            SendDataAsync(OnUploaded(callback, url, uploadFileByJsonMeta.FileName), url, POST_METHOD, Encoding.UTF8.GetBytes(uploadFileByJsonMeta.ToJSON()),
                true, 0, true, uploadProgressChangedHandler);
        }

        /// <summary>
        /// Like the other task forms of a download, this fetches into the fixed path "sample" and
        /// tells only whether the download worked.
        /// </summary>
        public Task<AsyncResult<bool>> DownloadFile(string fileId, string meetingId, string fileType, string exportId = null, string roomId = null, string sourceFileId = null)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            // meetingId and fileType are always written; a null one formats as empty, as in
            // "meetingId=&fileType=pdf".
            StringBuilder sb = new StringBuilder(string.Format("{0}/files/{1}/bytes?meetingId={2}&fileType={3}", apiUrl, fileId, meetingId, fileType));
            // These three are left out only when null; an empty string still adds the parameter
            // with no value.
            if (exportId != null)
                sb.Append("&exportId=").Append(exportId);
            if (roomId != null)
                sb.Append("&roomId=").Append(roomId);
            if (sourceFileId != null)
                sb.Append("&sourceFileId=").Append(sourceFileId);
            DownloadFile((s) => task.TrySetResult(s), new Uri(sb.ToString()), "sample");
            return task.Task;
        }

        /// <summary>
        /// Downloads the file at uri (a file's Uri) to filePath; the returned action cancels the
        /// download, which completes with false and the cancelled flag.
        /// </summary>
        public Action DownloadFile(Action<AsyncResult<bool>> callback, Uri uri, string filePath, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null)
        {
            // Any completion that reaches success yields true; the body itself is ignored.
            Action<NFDataCompletedEventArgs> completed = OnCompleted(callback, uri.AbsoluteUri, body => true, null);
            // Cancelled is checked before Error, so a cancelled download reports as cancelled even
            // when it also carries an error. A finished download is passed on as an empty 200
            // body, so OnCompleted treats it as success.
            return DownloadFileAsync((AsyncCompletedEventArgs args) => completed(
                args.Cancelled ? new NFDataCompletedEventArgs(true) :
                args.Error != null ? new NFDataCompletedEventArgs(args.Error) :
                new NFDataCompletedEventArgs(new byte[0], HttpStatusCode.OK)), uri, filePath, downloadProgressChangedHandler, true, 0);
        }

        public void GetFileConversionStatus(Action<AsyncResult<ConversionStatusMeta>> callback, string fileID)
        {
            string url = string.Format("{0}/files/{1}/conversionStatus", apiUrl, fileID);
            DownloadDataAsync(OnCompleted(callback, url, ConversionStatusMeta.FromJSON, fileID), url, true);
        }

        public Task<AsyncResult<IEnumerable<PageMeta>>> GetPages(string fileID)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<PageMeta>>>();
            GetPages((s) => task.TrySetResult(s), fileID);
            return task.Task;
        }

        public void GetPages(Action<AsyncResult<IEnumerable<PageMeta>>> callback, string fileID)
        {
            string url = string.Format("{0}/files/{1}/pages", apiUrl, fileID);
            DownloadDataAsync(OnCompleted<IEnumerable<PageMeta>>(callback, url, PageMeta.FromJSONToList, fileID), url, true);
        }

        /// <summary>
        /// Detaches the file from every meeting that refers to it.
        /// </summary>
        public void RemoveMeetingReferencesFromFile(Action<AsyncResult<bool>> callback, string fileID)
        {
            string url = string.Format("{0}/files/{1}/meetings", apiUrl, fileID);
            // A DELETE with no body; fileID is what the result refers to.
            UploadDataAsync(OnCompleted(callback, url, body => true, fileID), url, DELETE_METHOD);
        }

        #endregion

        #region FileFootnotes

        /// <summary>
        /// The public footnote calls differ only in the target, and the target picks the URL
        /// segment.
        /// </summary>
        public Task<AsyncResult<string>> AddFootnoteForMeetingFile(FootnoteMeta footnoteMeta, string meetingId, string fileId)
        {
            return AddFootnote(footnoteMeta, FootnoteMeta.FootnoteTarget.Meeting, meetingId, fileId);
        }

        public Task<AsyncResult<string>> AddFootnoteForMeetingRoomFile(FootnoteMeta footnoteMeta, string roomId, string fileId)
        {
            return AddFootnote(footnoteMeta, FootnoteMeta.FootnoteTarget.Room, roomId, fileId);
        }

        public Task<AsyncResult<FootnoteMeta>> PatchFootnoteForMeetingFile(FootnoteMeta originalFootnoteMeta, FootnoteMeta changedFootnoteMeta, string meetingId, string fileId)
        {
            return PatchFootnote(originalFootnoteMeta, changedFootnoteMeta, FootnoteMeta.FootnoteTarget.Meeting, meetingId, fileId);
        }

        public Task<AsyncResult<FootnoteMeta>> PatchFootnoteForMeetingRoomFile(FootnoteMeta originalFootnoteMeta, FootnoteMeta changedFootnoteMeta, string roomId, string fileId)
        {
            return PatchFootnote(originalFootnoteMeta, changedFootnoteMeta, FootnoteMeta.FootnoteTarget.Room, roomId, fileId);
        }

        public Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFootnotesForMeetingFile(string meetingId, string fileId, bool inAscendingOrder)
        {
            return GetFootnotes(FootnoteMeta.FootnoteTarget.Meeting, meetingId, fileId, inAscendingOrder);
        }

        public Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFootnotesForMeetingRoomFile(string roomId, string fileId, bool inAscendingOrder)
        {
            return GetFootnotes(FootnoteMeta.FootnoteTarget.Room, roomId, fileId, inAscendingOrder);
        }

        public Task<AsyncResult<bool>> DeleteFootnoteForMeetingFile(string meetingId, string fileId, string footnoteId)
        {
            return DeleteFootnote(FootnoteMeta.FootnoteTarget.Meeting, meetingId, fileId, footnoteId);
        }

        public Task<AsyncResult<bool>> DeleteFootnoteForMeetingRoomFile(string roomId, string fileId, string footnoteId)
        {
            return DeleteFootnote(FootnoteMeta.FootnoteTarget.Room, roomId, fileId, footnoteId);
        }

        /// <summary>
        /// apiUrl/{meetings|meetingrooms}/{id}/files/{fileId}/footnotes
        /// </summary>
        private string GetFootnotesUrl(FootnoteMeta.FootnoteTarget target, string meetingOrRoomId, string fileId)
        {
            // Any target other than Room maps to the meetings segment.
            return string.Format("{0}/{1}/{2}/files/{3}/footnotes", apiUrl,
                target == FootnoteMeta.FootnoteTarget.Room ? ROOM_URL_STRING : MEETING_URL_STRING, meetingOrRoomId, fileId);
        }

        /// <summary>
        /// Completes with the ID the server gives the new footnote.
        /// </summary>
        private Task<AsyncResult<string>> AddFootnote(FootnoteMeta footnoteMeta, FootnoteMeta.FootnoteTarget target, string meetingOrRoomId, string fileId)
        {
            var task = new TaskCompletionSource<AsyncResult<string>>();
            string url = GetFootnotesUrl(target, meetingOrRoomId, fileId);
            // Only the footnoteId of the parsed reply is kept; the result refers to the file.
            UploadStringAsync(OnCompleted<string>((s) => task.TrySetResult(s), url, body => FootnoteMeta.FromJSON(body).footnoteId, fileId), url, POST_METHOD, footnoteMeta.ToJSON(), true);
            return task.Task;
        }

        private Task<AsyncResult<FootnoteMeta>> PatchFootnote(FootnoteMeta originalFootnoteMeta, FootnoteMeta changedFootnoteMeta, FootnoteMeta.FootnoteTarget target, string meetingOrRoomId, string fileId)
        {
            var task = new TaskCompletionSource<AsyncResult<FootnoteMeta>>();
            // The footnote ID in the URL comes from the changed footnote, so it must be set there.
            // The original's ID is not used.
            string url = GetFootnotesUrl(target, meetingOrRoomId, fileId) + "/" + changedFootnoteMeta.footnoteId;
            // Both whole footnotes are sent as Before and After.
            var patch = new FootnotePatchMeta { Before = originalFootnoteMeta, After = changedFootnoteMeta };
            UploadStringAsync(OnCompleted<FootnoteMeta>((s) => task.TrySetResult(s), url, FootnoteMeta.FromJSON, changedFootnoteMeta.footnoteId), url, PATCH_METHOD, patch.ToJSON(), true);
            return task.Task;
        }

        private Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFootnotes(FootnoteMeta.FootnoteTarget target, string meetingOrRoomId, string fileId, bool inAscendingOrder)
        {
            var task = new TaskCompletionSource<AsyncResult<IEnumerable<FootnoteMeta>>>();
            // This gives "?ascending=True" or "?ascending=False".
            string url = GetFootnotesUrl(target, meetingOrRoomId, fileId) + "?ascending=" + inAscendingOrder;
            DownloadDataAsync(OnCompleted<IEnumerable<FootnoteMeta>>((s) => task.TrySetResult(s), url, FootnoteMeta.FromJSONToList, fileId), url, true);
            return task.Task;
        }

        private Task<AsyncResult<bool>> DeleteFootnote(FootnoteMeta.FootnoteTarget target, string meetingOrRoomId, string fileId, string footnoteId)
        {
            var task = new TaskCompletionSource<AsyncResult<bool>>();
            string url = GetFootnotesUrl(target, meetingOrRoomId, fileId) + "/" + footnoteId;
            UploadDataAsync(OnCompleted<bool>((s) => task.TrySetResult(s), url, body => true, footnoteId), url, DELETE_METHOD);
            return task.Task;
        }

        #endregion

        #region ImportUser&Room

        /// <summary>
        /// Uploads the CSV; the import runs on the server, and the ID returned here asks for its
        /// status with GetImportStatus.
        /// </summary>
        public Task<AsyncResult<string>> ImportCSV(string filePath, string importType, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler = null)
        {
            var task = new TaskCompletionSource<AsyncResult<string>>();
            string url = string.Format("{0}/import?importType={1}", apiUrl, importType);
            // No form fields are sent besides the file. Only 415 gets its own exception, and the
            // result is the import's Id.
            PostMultipartFormData(OnCompleted<string>((s) => task.TrySetResult(s), url, body => ImportMeta.FromJSON(body).Id, null,
                (statusCode, webEx) => statusCode == HttpStatusCode.UnsupportedMediaType ? new UnsupportedFileTypeException(filePath, webEx) : null),
                url, POST_METHOD, filePath, null, uploadProgressChangedHandler);
            return task.Task;
        }

        public Task<AsyncResult<ImportMeta>> GetImportStatus(Guid id)
        {
            var task = new TaskCompletionSource<AsyncResult<ImportMeta>>();
            // The Guid formats as 32 hex digits with hyphens.
            string url = string.Format("{0}/import/{1}", apiUrl, id);
            DownloadDataAsync(OnCompleted<ImportMeta>((s) => task.TrySetResult(s), url, ImportMeta.FromJSON, id.ToString()), url, true);
            return task.Task;
        }

        #endregion
    }
}
