/*
 * Wraps the service's REST endpoints for uploading a client log, fetching and exporting CSV
 * participant lists, polling a DeepZoom level's conversion status, and creating, reordering and
 * reading file chapters. Each operation builds its URL from apiUrl and instance state such as
 * UserID, AuthorizationKey and SessionID, then starts an asynchronous transfer through a shared
 * helper (PostMultipartFormData, DownloadDataAsync, DownloadFileAsync or UploadStringAsync). The
 * completion handler decodes the UTF-8 JSON reply, or maps a WebException protocol status code to
 * a typed exception, and wraps the outcome in AsyncResult. Public Task-returning methods adapt
 * these callbacks through a TaskCompletionSource, so most of them carry failures inside the
 * AsyncResult instead of faulting the Task. Meeting and meeting-room variants share one private
 * implementation, and the MEETING_URL_STRING or ROOM_URL_STRING target decides which query
 * parameter names the owner.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using System.Web;
using System.Collections.Generic;

using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        /// <summary>
        /// Uploads the file at filePath as multipart form data together with the log fields, and
        /// reports through the callback either the server's parsed ClientLogMeta or a typed
        /// exception. The optional progress handler is passed straight to PostMultipartFormData.
        /// </summary>
        public void SendClientLog(Action<AsyncResult<ClientLogMeta>> callback, string filePath, ClientLogMeta clientLog, Client.NetworkFramework.ApiUploadProgressChangedEventHandler progressChangedHandler = null)
        {
            // The URL carries the log's own DeviceType unencoded, while the dictionary below adds
            // a separate deviceType entry built from this client; both reach
            // PostMultipartFormData.
            string url = $"{apiUrl}/clientLog?deviceType={clientLog.DeviceType}";

            // パラメータ付加
            var queries = new Dictionary<string, string>();
            // IssueOccurred is nullable, and when it is null the key is left out entirely; when
            // present, DateTime.ToString() uses the current culture, so the text format depends on
            // the machine's settings.
            if (clientLog.IssueOccurred != null)
                queries.Add("issueOccurred", ((DateTime)clientLog.IssueOccurred).ToString());
            // issueDetail is always added and is URL-encoded here, before it is handed to the
            // upload helper.
            queries.Add("issueDetail", HttpUtility.UrlEncode(clientLog.IssueDetail));
            // The value takes the form "{clientType} {OS version string}/{ProductVersion}".
            // Assembly.GetCallingAssembly() resolves to the assembly whose method called
            // SendClientLog, so the version sent is read from that caller's file. Unlike
            // issueDetail, this value is not URL-encoded.
            queries.Add("deviceType", $"{clientType} {Environment.OSVersion.ToString()}/{FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location).ProductVersion}");
            // sendType is only sent when set. Dictionary keys must be unique, and the four keys
            // added here are distinct, so Add cannot throw for a duplicate.
            if (clientLog.SendType != null)
                queries.Add("sendType", HttpUtility.UrlEncode(clientLog.SendType));

            // The completion handler checks cancellation first, then success, then maps errors,
            // and every branch ends in exactly one callback invocation.
            PostMultipartFormData((args) =>
            {
                try
                {
                    // A cancelled upload skips parsing and error mapping, and the callback gets an
                    // AsyncResult built from a null Exception.
                    if (args.Cancelled) { callback(new AsyncResult<ClientLogMeta>((Exception)null)); return; }
                    if (args.Error == null)
                    {
                        // The response body is raw bytes and is decoded as UTF-8 before it is
                        // parsed. If FromJSON returns null, the raw text is kept inside the
                        // ParseException.
                        string result = Encoding.UTF8.GetString(args.Result);
                        var data = ClientLogMeta.FromJSON(result);
                        if (data != null)
                            callback(new AsyncResult<ClientLogMeta>(data));
                        else
                            callback(new AsyncResult<ClientLogMeta>(new ParseException(result))); // 戻ってきた値の解析失敗
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException ex = (WebException)args.Error;
                            // Only ProtocolError means the server answered with an error status.
                            // Timeouts, name-resolution or connection failures skip the mapping
                            // and end as ServerErrorException below.
                            if (ex.Status == WebExceptionStatus.ProtocolError) // 400,401 系エラー
                            {
                                // For a protocol error, Response holds the server's reply. If the
                                // cast failed, the exception would be caught below and reported as
                                // ServerErrorException.
                                HttpStatusCode errorCode = ((HttpWebResponse)ex.Response).StatusCode;
                                // 401 becomes InvalidSessionException carrying AuthorizationKey,
                                // 404 becomes InvalidIDException carrying UserID, and 415 becomes
                                // UnsupportedFileTypeException carrying the uploaded path. Any
                                // other status, such as 400 or 500, falls through to
                                // ServerErrorException.
                                switch (errorCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<ClientLogMeta>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<ClientLogMeta>(new InvalidIDException(UserID, ex)));
                                        return;
                                    case HttpStatusCode.UnsupportedMediaType:
                                        callback(new AsyncResult<ClientLogMeta>(new UnsupportedFileTypeException(filePath, ex)));
                                        return;
                                }
                            }
                        }
                        // This is the fallback for any unmapped error. The URL is attached so that
                        // the failing endpoint can be identified.
                        callback(new AsyncResult<ClientLogMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Failures while decoding or parsing are reported through the callback rather
                    // than escaping the transfer's completion handler.
                    callback(new AsyncResult<ClientLogMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, filePath, queries, progressChangedHandler);
        }

        /// <summary>
        /// CSVの参加者リスト取得 (非同期版)
        /// </summary>
        /// <returns>CSVの参加者リスト (JSON)</returns>
        public Task<AsyncResult<CSVUserDetailMeta>> GetUserDetails(string inputType, IEnumerable<string> userInputs = null)
        {
            // The AsyncResult is set as the task's result, so HTTP and parse failures arrive
            // inside it and this Task does not fault from the callback path.
            TaskCompletionSource<AsyncResult<CSVUserDetailMeta>> task =
                new TaskCompletionSource<AsyncResult<CSVUserDetailMeta>>();
			GetUserDetails(r => task.TrySetResult(r), inputType, userInputs);
            return task.Task;
        }

        /// <summary>
        /// CSVの参加者リスト取得 (タスク版)
        /// </summary>
        /// <returns>CSVの参加者リスト (JSON)</returns>
        public Task<CSVUserDetailMeta> GetUserDetailsAsync(string inputType, IEnumerable<string> userInputs = null)
        {
            TaskCompletionSource<CSVUserDetailMeta> task =
                new TaskCompletionSource<CSVUserDetailMeta>();
			// Unlike the overload above, each AsyncResult is passed to TrySetTaskResult, which
			// decides how the plain CSVUserDetailMeta task completes.
			GetUserDetails(r => TrySetTaskResult(task, r), inputType, userInputs);
            return task.Task;
        }

        /// <summary>
        /// CSVの参加者リスト取得
        /// </summary>
        /// <param name="userInputs">
        /// URLによる入力
        /// ファイルによる入力 使用しない
        /// 文字列bodyによる入力
        /// </param>
        private void GetUserDetails(Action<AsyncResult<CSVUserDetailMeta>> callback, string inputType, IEnumerable<string> userInputs = null)
        {
            // UserID is placed in the path. With inputs ["a b", "c"], the loop below appends
            // "&inputs=a+b&inputs=c", because HttpUtility.UrlEncode turns a space into '+'.
            string url = $"{apiUrl}/users/{UserID}/list?inputType={inputType}";

            // A null list adds no inputs parameter at all. An empty but non-null list still
            // appends a bare "&inputs=" with no value.
            if (userInputs != null)
            {
                // URL生成
                StringBuilder sb = new StringBuilder("&inputs=");
                var index = 0;
                foreach (var input in userInputs)
                {
                    // The StringBuilder already starts with the first "&inputs=", so the prefix is
                    // only repeated from the second element onward; this keeps exactly one prefix
                    // per value.
                    if (index > 0)
                        sb.Append("&inputs=");
                    sb.Append(HttpUtility.UrlEncode(input));
                    index++;
                }
                url += sb;
            }

            // The GET reply is a JSON document, decoded as UTF-8 and parsed into
            // CSVUserDetailMeta. This handler has no cancellation branch.
            DownloadDataAsync((args) => {
                try
                {
                    if (args.Error == null)
                    {
                        string result = Encoding.UTF8.GetString(args.Result);
                        var userdetailsData = CSVUserDetailMeta.FromJSON(result);
                        if (userdetailsData != null)
                            callback(new AsyncResult<CSVUserDetailMeta>(userdetailsData));
                        else
                            callback(new AsyncResult<CSVUserDetailMeta>(new ParseException(result)));  // 戻ってきた値の解析失敗
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)  // 400,401 系エラー
                            {
                                HttpStatusCode errorCode = ((HttpWebResponse)ex.Response).StatusCode;
                                // Here 401, 403 and 400 are mapped. A 404 is not in the list, so
                                // it ends as ServerErrorException.
                                if (errorCode == HttpStatusCode.Unauthorized)
                                {
                                    // args.Error is the same object as ex, so the inner exception
                                    // matches what the other branches pass.
                                    callback(new AsyncResult<CSVUserDetailMeta>(new InvalidSessionException(AuthorizationKey, args.Error)));
                                    return;
                                }
                                else if (errorCode == HttpStatusCode.Forbidden)
                                {
                                    callback(new AsyncResult<CSVUserDetailMeta>(new AuthorizationException(args.Error)));
                                    return;
                                }
                                else if (errorCode == HttpStatusCode.BadRequest)
                                {
                                    callback(new AsyncResult<CSVUserDetailMeta>(new BadRequestException(ex)));
                                    return;
                                }
                            }
                        }
                        callback(new AsyncResult<CSVUserDetailMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<CSVUserDetailMeta>(new ServerErrorException(url, ex)));
                }
            }, url);
        }

        #region CSV参加者リスト書き出し

        /// <summary>
        /// CSV参加者リスト書き出し 完了に対するコールバックを非同期で処理できるようにしたメソッド
        /// </summary>
        /// <param name="meetingID"></param>
        /// <param name="inputType"></param>
        /// <returns>取得状態</returns>
        public Task<AsyncResult<bool>> ExportCSVParticipantList(Guid meetingID, string inputType)
        {
            // The AsyncResult is stored as the task's result, so failures do not fault the Task.
            // The Action returned by the callback overload is discarded, so a transfer started
            // here cannot be aborted.
            TaskCompletionSource<AsyncResult<bool>> task =
                new TaskCompletionSource<AsyncResult<bool>>();

			// The destination path is the fixed string "sample", so the exported file is written
			// there and the caller cannot choose its location.
			ExportCSVParticipantList(r => task.TrySetResult(r), meetingID, "sample", inputType);

            return task.Task;
        }

        /// <summary>
        /// CSV参加者リスト書き出し
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="meetingID"></param>
        /// <param name="CSVInputType"></param>
        /// <param name="downloadProgressChangedHandler"></param>
        /// <returns>
        /// Action：通信を中断する場合にはこのActionを呼び出す
        /// </returns>
        public Action ExportCSVParticipantList(Action<AsyncResult<bool>> callback, Guid meetingID, string filePath, string CSVInputType, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null)
        {
            // Guid.ToString() gives the hyphenated 36-character form in the path. UserID and
            // CSVInputType are placed into the query unencoded.
            string url = string.Format("{0}/meetings/{1}/participants?userid={2}&inputType={3}", apiUrl, meetingID.ToString(), UserID, CSVInputType);
            // The Action returned by DownloadFileAsync is handed back to the caller, and invoking
            // it aborts the download.
            return DownloadFileAsync((args) =>
            {
                try
                {
                    // Cancellation is checked before the error, so a cancelled download never
                    // reaches the status-code mapping and reports (false, true).
                    if (args.Cancelled) { callback(new AsyncResult<bool>(false, true)); return; }
                    if (args.Error == null)
                    {//download success
                        // Success only means the transfer to filePath completed without error; the
                        // downloaded content is not read or validated here.
                        callback(new AsyncResult<bool>(true, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)  // 400,401 系エラー
                            {
                                HttpStatusCode errorCode = ((HttpWebResponse)ex.Response).StatusCode;
                                // 400 becomes BadRequestException, 401 becomes
                                // InvalidSessionException with AuthorizationKey, 403 becomes
                                // AuthorizationException, and 404 becomes InvalidIDException
                                // carrying the meeting id. Every other status falls through to
                                // ServerErrorException.
                                switch (errorCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<bool>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new InvalidIDException(meetingID.ToString(), ex)));
                                        return;
                                }
                            }
                        }
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, filePath, downloadProgressChangedHandler);
        }


        /// <summary>
        /// CSV参加者リスト書き出し 完了に対するコールバックを非同期で処理できるようにしたメソッド
        /// </summary>
        /// <param name="roomId"></param>
        /// <param name="inputType"></param>
        /// <returns>取得状態</returns>
        public Task<AsyncResult<bool>> ExportCSVParticipantListFromMeetingRoom(Guid roomId, string inputType)
        {
            // This is the same Task adaptation as the meeting export: the destination is "sample"
            // and the cancel Action is dropped.
            TaskCompletionSource<AsyncResult<bool>> task =
                new TaskCompletionSource<AsyncResult<bool>>();

            ExportCSVParticipantListFromMeetingRoom(r => task.TrySetResult(r), roomId, "sample", inputType);

            return task.Task;
        }

        /// <summary>
        /// CSV参加者リスト書き出し
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="roomId"></param>
        /// <param name="CSVInputType"></param>
        /// <param name="downloadProgressChangedHandler"></param>
        /// <returns>
        /// Action：通信を中断する場合にはこのActionを呼び出す
        /// </returns>
        public Action ExportCSVParticipantListFromMeetingRoom(Action<AsyncResult<bool>> callback, Guid roomId, string filePath, string CSVInputType, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null)
        {
            // This differs from the meeting export only in the /meetingrooms/ path segment and in
            // the id reported on 404.
            string url = string.Format("{0}/meetingrooms/{1}/participants?userid={2}&inputType={3}", apiUrl, roomId.ToString(), UserID, CSVInputType);
            // The returned Action lets the caller stop this room export mid-transfer.
            return DownloadFileAsync((args) =>
            {
                try
                {
                    // A cancelled transfer reports (false, true) and does not look at args.Error.
                    if (args.Cancelled) { callback(new AsyncResult<bool>(false, true)); return; }
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true, false));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)  // 400,401 系エラー
                            {
                                // The status mapping matches the meeting export, except that
                                // NotFound carries the room id in InvalidIDException.
                                HttpStatusCode errorCode = ((HttpWebResponse)ex.Response).StatusCode;
                                switch (errorCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<bool>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new InvalidIDException(roomId.ToString(), ex)));
                                        return;
                                }
                            }
                        }
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, filePath, downloadProgressChangedHandler);
        }

        #endregion

        #region DeepZoom

        /// <summary>
        /// ページの状態を取得する。
        /// 状態の取得に成功すると、その時点での状態の情報が非同期で返却される。
        /// </summary>
        /// <param name="fileId">参照するファイルの登録時に発行されたID</param>
        /// <param name="pageId">参照するパーツのID</param>
        /// <param name="level">参照するパーツのレベル</param>
        /// <returns>取得状態(取得成功または取得失敗の通知)</returns>
        public Task<DeepZoomLevelStatusMeta> GetDzPagePerLevelStatus(string fileId, string pageId, int level)
        {
            // Unlike the other wrappers here, this Task completes with the bare
            // DeepZoomLevelStatusMeta and faults on failure instead of returning an AsyncResult.
            TaskCompletionSource<DeepZoomLevelStatusMeta> task =
                new TaskCompletionSource<DeepZoomLevelStatusMeta>();

            // The session is identified by the sessionid query parameter rather than by UserID.
            // The level integer is formatted straight into the path.
            string url = $"{apiUrl}/files/{fileId}/pages/{pageId}/levels/{level}/conversionStatus?sessionid={this.SessionID}";
            DownloadDataAsync((args) =>
            {
                try
                {

                    // Transport and HTTP errors are passed to the task unchanged, with no mapping
                    // to the typed exceptions the other methods use.
                    if (args.Error != null)
                    {
                        task.TrySetException(args.Error);
                        return;
                    }
                    string result = Encoding.UTF8.GetString(args.Result);
                    var deepZoomLevelStatusData = DeepZoomLevelStatusMeta.FromJSON(result);
                    // When parsing fails, TrySetException completes the task first. The
                    // TrySetResult call on the next line then has no effect, because a
                    // TaskCompletionSource accepts only the first completion.
                    if (deepZoomLevelStatusData == null)
                        task.TrySetException(new ParseException(result));   // 戻ってきた値の解析失敗
                    task.TrySetResult(deepZoomLevelStatusData);
                }
                catch (Exception e)
                {
                    // Any exception thrown while decoding or parsing faults the task instead of
                    // escaping the download helper's completion handler.
                    task.TrySetException(e);
                }
            }, url);
            return task.Task;
        }
        #endregion

        #region CreateOrEditFileChapters
        /// <summary>
        /// 編集した章立て情報の送信
        /// </summary>
        /// <param name="originalFileChapterMeta">章立て情報のリスト 編集操作を行う前の章立て情報</param>
        /// <param name="changedFileChapterMeta">章立て情報のリスト 編集操作を行った後の章立て情報</param>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// 送信したファイルに含まれる、最新の章立て情報のリスト
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない or 章立て情報が不正
        /// StatusCodeが403: 指定したファイルIDの所属する会議について保存権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        public Task<AsyncResult<List<FileChapterMeta>>> CreateOrEditFileChapters(
            List<FileChapterMeta> originalFileChapterMeta,
            List<FileChapterMeta> changedFileChapterMeta,
            string fileId,
            string meetingId = null)
        {
            // Failures are carried inside the AsyncResult, so awaiting this Task does not throw
            // for HTTP errors.
            TaskCompletionSource<AsyncResult<List<FileChapterMeta>>> task =
                new TaskCompletionSource<AsyncResult<List<FileChapterMeta>>>();
			// MEETING_URL_STRING selects the meetingId query parameter in the shared
			// implementation.
			CreateOrEditFileChapters(r => task.TrySetResult(r), MEETING_URL_STRING, originalFileChapterMeta, changedFileChapterMeta, fileId, meetingId);
            return task.Task;
        }

        /// <summary>
        /// [MeetingRoom]編集した章立て情報の送信
        /// </summary>
        /// <param name="originalFileChapterMeta">章立て情報のリスト 編集操作を行う前の章立て情報</param>
        /// <param name="changedFileChapterMeta">章立て情報のリスト 編集操作を行った後の章立て情報</param>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// 送信したファイルに含まれる、最新の章立て情報のリスト
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない or 章立て情報が不正
        /// StatusCodeが403: 指定したファイルIDの所属する会議について保存権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        public Task<AsyncResult<List<FileChapterMeta>>> CreateOrEditFileChaptersForMeetingRoom(
            List<FileChapterMeta> originalFileChapterMeta,
            List<FileChapterMeta> changedFileChapterMeta,
            string fileId,
            string roomId = null)
        {
            // This has the same adaptation as the meeting variant, with failures inside the
            // AsyncResult.
            TaskCompletionSource<AsyncResult<List<FileChapterMeta>>> task =
                new TaskCompletionSource<AsyncResult<List<FileChapterMeta>>>();
            // ROOM_URL_STRING makes the shared implementation send roomId=, so the value passed in
            // the meetingId slot is the room id.
            CreateOrEditFileChapters(r => task.TrySetResult(r), ROOM_URL_STRING, originalFileChapterMeta, changedFileChapterMeta, fileId, roomId);
            return task.Task;
        }

        /// <summary>
        /// [Meeting/MeetingRoom]編集した章立て情報の送信
        /// </summary>
        /// <param name="fileChapterTarget">送信先の指定で"meetings"と"meetingrooms"のいずれかを指定</param>
        /// <param name="originalFileChapterMeta">章立て情報のリスト 編集操作を行う前の章立て情報</param>
        /// <param name="changedFileChapterMeta">章立て情報のリスト 編集操作を行った後の章立て情報</param>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// 送信したファイルに含まれる、最新の章立て情報のリスト
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない or 章立て情報が不正
        /// StatusCodeが403: 指定したファイルIDの所属する会議について保存権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        private void CreateOrEditFileChapters(Action<AsyncResult<List<FileChapterMeta>>> callback,
            string fileChapterTarget,
            List<FileChapterMeta> originalFileChapterMeta,
            List<FileChapterMeta> changedFileChapterMeta,
            string fileId,
            string meetingId = null)
        {
            // Uri.EscapeDataString escapes reserved characters, so a fileId of "a/b" becomes
            // "a%2Fb". A null fileId throws ArgumentNullException synchronously, before any
            // request starts.
            StringBuilder urlBuilder = new StringBuilder(apiUrl)
                .Append("/files/").Append(Uri.EscapeDataString(fileId)).Append("/chapters/?");

            // With no meetingId, neither branch runs and the URL ends in "/chapters/?" with an
            // empty query. The target is compared with Equals, so it must match one of the two
            // constants exactly.
            if (!string.IsNullOrEmpty(meetingId) && fileChapterTarget.Equals(MEETING_URL_STRING))
            {
                //Meeting の場合: /files/{fileId}/chapters/?meetingId={meetingId}
                urlBuilder.Append("meetingId=").Append(Uri.EscapeDataString(meetingId));
            }
            else if (!string.IsNullOrEmpty(meetingId) && fileChapterTarget.Equals(ROOM_URL_STRING))
            {
                //MeetingRoom の場合: /files/{fileId}/chapters/?roomId={meetingId}
                urlBuilder.Append("roomId=").Append(Uri.EscapeDataString(meetingId));
            }

            string url = urlBuilder.ToString();
            // The PATCH body carries both lists, the state before editing and the state after, in
            // a single FileChapterPatchMeta serialized to JSON.
            FileChapterPatchMeta fileChapterPatchMeta = new FileChapterPatchMeta()
            {
                Before = originalFileChapterMeta,
                After = changedFileChapterMeta
            };
            string data = fileChapterPatchMeta.ToJSON();

            // The JSON string is sent with PATCH_METHOD, and the reply is expected to be the full
            // resulting chapter list.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string result = Encoding.UTF8.GetString(args.Result);
                        // FromJSONToList returning null is treated as a parse failure, and the raw
                        // reply text is kept inside the ParseException.
                        var responseData = FileChapterMeta.FromJSONToList(result);
                        if (responseData != null)
                            callback(new AsyncResult<List<FileChapterMeta>>(responseData));
                        else
                            callback(new AsyncResult<List<FileChapterMeta>>(new ParseException(result)));  // 戻ってきた値の解析失敗
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            WebException ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)  // 400,401,403,404 系エラー
                            {
                                HttpStatusCode errorCode = ((HttpWebResponse)ex.Response).StatusCode;
                                // 400, 401 and 403 map as in the exports. 404 becomes
                                // NotFoundException rather than InvalidIDException, and any other
                                // status falls through to ServerErrorException.
                                switch (errorCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<List<FileChapterMeta>>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }
                        callback(new AsyncResult<List<FileChapterMeta>>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<List<FileChapterMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, PATCH_METHOD, data);
        }

        /// <summary>
        /// [Meeting]章立て情報の順序の送信
        /// </summary>
        /// <param name="chapterIds">章IDリスト(順序リスト)章を入れ替えた章順序(-1では先頭に、添字3, 1では添字1にある章の後に添字3にある章を挿入する)</param>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない or 章IDリスト（順序リスト）入力値が不正
        /// StatusCodeが403: 指定したファイルIDの所属する会議について保存権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        public Task<AsyncResult<bool>> ChangeFileChapterOrderList(FileChapterGuidListMeta chapterIds,
            string fileId,
            string meetingId = null,
            string apiKeyUserId = null)
        {
            // MEETING_URL_STRING selects meetingId=. Failures come back inside the AsyncResult
            // rather than faulting the Task.
            TaskCompletionSource<AsyncResult<bool>> task =
                new TaskCompletionSource<AsyncResult<bool>>();
			ChangeFileChapterOrderList(r => task.TrySetResult(r), MEETING_URL_STRING, chapterIds, fileId, meetingId, apiKeyUserId);
            return task.Task;
        }

        /// <summary>
        /// [MeetingRoom]章立て情報の順序の送信
        /// </summary>
        /// <param name="chapterIds">章IDリスト(順序リスト)章を入れ替えた章順序(-1では先頭に、添字3, 1では添字1にある章の後に添字3にある章を挿入する)</param>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない or 章IDリスト（順序リスト）入力値が不正
        /// StatusCodeが403: 指定したファイルIDの所属する会議について保存権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        public Task<AsyncResult<bool>> ChangeFileChapterOrderListForMeetingRoom(FileChapterGuidListMeta chapterIds,
            string fileId,
            string meetingId = null,
            string apiKeyUserId = null)
        {
            // For rooms, the value passed as meetingId is sent as roomId= by the shared
            // implementation.
            TaskCompletionSource<AsyncResult<bool>> task =
                new TaskCompletionSource<AsyncResult<bool>>();
            ChangeFileChapterOrderList(r => task.TrySetResult(r), ROOM_URL_STRING, chapterIds, fileId, meetingId, apiKeyUserId);
            return task.Task;
        }

        /// <summary>
        /// [Meeting/MeetingRoom]章立て情報の順序の送信
        /// </summary>
        /// <param name="fileChapterTarget">送信先の指定で"meetings"と"meetingrooms"のいずれかを指定</param>
        /// <param name="chapterIds">章IDリスト(順序リスト)章を入れ替えた章順序(-1では先頭に、添字3, 1では添字1にある章の後に添字3にある章を挿入する)</param>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない or 章IDリスト（順序リスト）入力値が不正
        /// StatusCodeが403: 指定したファイルIDの所属する会議について保存権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        private void ChangeFileChapterOrderList(Action<AsyncResult<bool>> callback,
            string fileChapterTarget,
            FileChapterGuidListMeta chapterIds,
            string fileId,
            string meetingId = null,
            string apiKeyUserId = null)
        {
            // The URL starts as "/files/{escaped fileId}/chapters/order/?", and the owner and user
            // parameters below are appended directly after the '?'.
            StringBuilder urlBuilder = new StringBuilder(apiUrl)
                .Append("/files/").Append(Uri.EscapeDataString(fileId)).Append("/chapters/order/?");

            // A missing meetingId adds no owner parameter, in which case the user id below becomes
            // the first query parameter.
            if (!string.IsNullOrEmpty(meetingId) && fileChapterTarget.Equals(MEETING_URL_STRING))
            {
                //Meeting の場合: /files/{fileId}/chapters/order/?meetingId={meetingId}
                urlBuilder.Append("meetingId=").Append(Uri.EscapeDataString(meetingId));
            }
            else if (!string.IsNullOrEmpty(meetingId) && fileChapterTarget.Equals(ROOM_URL_STRING))
            {
                //MeetingRoom の場合: /files/{fileId}/chapters/order/?roomId={meetingId}
                urlBuilder.Append("roomId=").Append(Uri.EscapeDataString(meetingId));
            }

            // The separator depends only on whether meetingId is non-empty. For example, meetingId
            // "m1" and apiKeyUserId "u1" on the meeting target give "?meetingId=m1&userId=u1",
            // while no meetingId gives "?userid=u1". The key's letter case differs between the two
            // forms.
            if (!string.IsNullOrEmpty(apiKeyUserId))
            {
                // meeting時は?クエリ書式1つめのパラメータに&が使われる為、userIdの場合のみ書式が分かれる
                var useridKey = !string.IsNullOrEmpty(meetingId) ? "&userId=" : "userid=";
                urlBuilder.Append(useridKey).Append(Uri.EscapeDataString(apiKeyUserId));
            }
            string url = urlBuilder.ToString();
            // The body is the serialized chapter id list in its new order.
            string data = chapterIds.ToJSON();

            // The request uses POST_METHOD. On success the reply body is not read, and the
            // callback only reports true.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else 
                    {
                        if (args.Error is WebException)
                        {
                            WebException ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)  // 400,401,403,404 系エラー
                            {
                                HttpStatusCode errorCode = ((HttpWebResponse)ex.Response).StatusCode;
                                // The mapping is the same as for chapter edits: 400, 401, 403 and
                                // 404 become typed exceptions, and anything else falls through to
                                // ServerErrorException.
                                switch (errorCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<bool>(new BadRequestException(ex)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, ex)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<bool>(new AuthorizationException(ex)));
                                        return;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<bool>(new NotFoundException(ex)));
                                        return;
                                }
                            }
                        }
                        callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown while the completion is handled are reported through the
                    // callback as ServerErrorException with this URL.
                    callback(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, data);
        }
        #endregion

        #region GetFileChapters
        /// <summary>
        /// 章立て情報の取得
        /// </summary>
        /// <param name="fileId">章立てを保存したファイルID</param>
        /// <returns>
        /// 指定したファイルIDの、最新の章立て情報のリスト
        /// StatusCodeが400: クエリパラメータ「fileId」が指定されていない
        /// StatusCodeが403: 指定したファイルIDの所属する会議について参照権限がない
        /// StatusCodeが404: 指定した会議IDに与えられた権限rwのAPIキーが存在しない or
        ///                  会議のメタ情報に与えられた権限rwのAPIキーが存在しない or
        ///                  指定したファイルが存在しない
        /// </returns>
        public Task<AsyncResult<List<FileChapterMeta>>> GetFileChapters(string fileId, string apiKeyUserId = null)
        {
            // The result is set from the callback overload, so a failed fetch arrives inside the
            // AsyncResult instead of faulting the Task.
            TaskCompletionSource<AsyncResult<List<FileChapterMeta>>> task =
                new TaskCompletionSource<AsyncResult<List<FileChapterMeta>>>();
            // apiKeyUserId is passed through unchanged, and the private overload decides how it
            // appears in the request.
            GetFileChapters(r => task.TrySetResult(r), fileId, apiKeyUserId);
            return task.Task;
        }
        #endregion
    }
}
