/*
 * Wraps the survey-question endpoints of the REST API for two kinds of target: meetings and
 * meeting rooms. Each public Task method creates a TaskCompletionSource and hands its TrySetResult
 * to a private worker that takes a callback, passing MEETING_URL_STRING or ROOM_URL_STRING as
 * surveyTarget so one worker serves both targets. A worker builds a URL under apiUrl and starts
 * the request through UploadStringAsync, DownloadDataAsync or DownloadFileWithFileName. Its
 * completion lambda turns the outcome into an AsyncResult: the parsed value or true on success,
 * ParseException when JSON parsing yields null, typed exceptions for selected HTTP status codes,
 * and ServerErrorException for everything else. The export methods hard-code the "meetings" and
 * "meetingrooms" segments instead of using surveyTarget, and return an Action to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Web;
using System.IO;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.NetworkFramework;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        #region Methods

        /// <summary>
        /// POSTs a new question to the questions collection of one meeting or room and reports the
        /// question returned by the server through callback. Only statuses 400, 401 and 403 get
        /// their own exception types; any other failure, including non-HTTP errors, becomes
        /// ServerErrorException carrying the URL.
        /// </summary>
        private void CreateQuestion(Action<AsyncResult<SurveyQuestionMeta>> callback, string surveyTarget, SurveyQuestionMeta surveyQuestionMeta, string meetingId, string sectionId)
        {
            var stringBuilder = new StringBuilder();
            // With surveyTarget set to MEETING_URL_STRING and meetingId "m1", the base becomes
            // "{apiUrl}/{MEETING_URL_STRING}/m1/questions"; the ids are inserted as given, with no
            // escaping in this code.
            stringBuilder.AppendFormat("{0}/{1}/{2}/questions", apiUrl, surveyTarget, meetingId);
            // Only a sectionId with visible characters adds the query string. Null, empty or
            // whitespace-only values leave the bare collection URL, so the question is posted
            // without a section.
            if (!string.IsNullOrWhiteSpace(sectionId))
            {
                stringBuilder.AppendFormat("?sectionId={0}", sectionId);
            }
            var url = stringBuilder.ToString();

            // The question is serialized before the request starts, so changes made to
            // surveyQuestionMeta after this call are not sent.
            var jsonString = surveyQuestionMeta.ToJSON();

            // Completion handler. Each branch below invokes callback and then either returns or
            // reaches the end of the handler, which is what completes the Task in the public
            // wrappers.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response bytes are decoded as UTF-8 before parsing. A null from
                        // FromJSON counts as a parse failure, and the raw text is stored in
                        // ParseException so the caller can inspect what the server sent.
                        var json = Encoding.UTF8.GetString(args.Result);
                        SurveyQuestionMeta result = SurveyQuestionMeta.FromJSON(json);

                        if (result == null)
                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ParseException(json)));
                        else
                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(result));
                    }
                    else
                    {
                        // Only a WebException with ProtocolError status carries an HTTP response.
                        // Timeouts, connection failures and other errors skip the status mapping
                        // and fall through to the ServerErrorException below.
                        if (args.Error is WebException)
                        {
                            var webException = (WebException)args.Error;
                            if (webException.Status == WebExceptionStatus.ProtocolError)
                            {
                                // The cast assumes an HttpWebResponse. If Response is null,
                                // reading StatusCode throws NullReferenceException; if it is some
                                // other type, the cast throws InvalidCastException. The catch
                                // below reports either one as ServerErrorException.
                                var statusCode = ((HttpWebResponse)webException.Response).StatusCode;
                                if (statusCode == HttpStatusCode.BadRequest)
                                {
                                    callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new BadRequestException(webException)));
                                    // Each mapped status returns right after invoking callback, so
                                    // the ServerErrorException fallback at the end is not sent as
                                    // a second result.
                                    return;
                                }
                                if (statusCode == HttpStatusCode.Unauthorized)
                                {
                                    // AuthorizationKey is read when the response arrives, not when
                                    // the request was sent. If the key changes in between, the
                                    // exception carries the newer value.
                                    callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new InvalidSessionException(AuthorizationKey, webException)));
                                    return;
                                }
                                if (statusCode == HttpStatusCode.Forbidden)
                                {
                                    callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new AuthorizationException(webException)));
                                    return;
                                }
                            }
                        }
                        // Reached for every status not matched above, such as 404 or 500, and for
                        // non-protocol errors. It carries the request URL for diagnosis.
                        callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown while handling the result, from decoding, parsing or the
                    // cast, are turned into ServerErrorException so that the callback still
                    // receives an outcome.
                    callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ServerErrorException(url, ex)));
                }
            },
            url, POST_METHOD, jsonString, true);
        }

        #endregion

        #region Implementation of IAPIService
        #region Question Answer
        /// <summary>
        /// Submits answers for a question in a meeting. The Task completes when the worker invokes
        /// the callback, and its value is true once the server accepts the POST.
        /// </summary>
        public Task<AsyncResult<bool>> PostQuestionAnswer(SurveyQuestionMeta surveyQuestionMeta, string meetingId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();

            // TrySetResult is used, so a later second invocation of the callback leaves the
            // already completed Task unchanged instead of throwing.
            PostQuestionAnswer(s => tcs.TrySetResult(s), MEETING_URL_STRING, surveyQuestionMeta, meetingId, questionId);

            return tcs.Task;
        }

        /// <summary>
        /// Room form of the answer submission. roomId fills the worker's meetingId slot, and
        /// ROOM_URL_STRING selects the room path segment.
        /// </summary>
        public Task<AsyncResult<bool>> PostQuestionAnswerForMeetingRoom(SurveyQuestionMeta surveyQuestionMeta, string roomId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();

            PostQuestionAnswer(s => tcs.TrySetResult(s), ROOM_URL_STRING, surveyQuestionMeta, roomId, questionId);

            return tcs.Task;
        }
        
        /// <summary>
        /// POSTs only the answer list of the question to ".../questions/{questionId}/answer".
        /// Success is reported as true without reading the response body. This worker maps seven
        /// distinct HTTP statuses, more than any other method in the class.
        /// </summary>
        private void PostQuestionAnswer(Action<AsyncResult<bool>> callback, string surveyTarget, SurveyQuestionMeta surveyQuestionMeta, string meetingId, string questionId)
        {
            var url = string.Format("{0}/{1}/{2}/questions/{3}/answer", apiUrl, surveyTarget, meetingId, questionId);
            
            // Only surveyQuestionMeta.Answers is serialized, as a SurveyOptionAnswerMeta
            // collection; the question's other fields never reach the server.
            var jsonString = ExtendedBaseMetaData.ToJSON<SurveyOptionAnswerMeta>(surveyQuestionMeta.Answers);
            
            UploadStringAsync(
                (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            // Any body the server returns on success is ignored.
                            callback.Invoke(new AsyncResult<bool>(true));
                        }
                        else
                        {
                            if (args.Error is WebException)
                            {
                                var webException = (WebException)args.Error;
                                if (webException.Status == WebExceptionStatus.ProtocolError)
                                {
                                    // The same cast assumption as in CreateQuestion applies. A
                                    // non-HTTP response object ends in the catch block and is
                                    // reported as ServerErrorException.
                                    switch(((HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case HttpStatusCode.BadRequest:
                                            callback.Invoke(new AsyncResult<bool>(new BadRequestException(webException)));
                                            return;
                                        case HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;
                                        case HttpStatusCode.Forbidden:
                                            callback.Invoke(new AsyncResult<bool>(new AuthorizationException(webException)));
                                            return;
                                        // A 404 is reported as InvalidIDException naming
                                        // questionId, even though meetingId is also part of the
                                        // URL.
                                        case HttpStatusCode.NotFound:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidIDException(questionId, webException)));
                                            return;
                                        case HttpStatusCode.NotAcceptable:
                                            callback.Invoke(new AsyncResult<bool>(new NotAcceptableException(webException)));
                                            return;
                                        // 406 and 409 get their own exception types here. The
                                        // other workers in this class do not map them, so those
                                        // statuses become ServerErrorException there.
                                        case HttpStatusCode.Conflict:
                                            callback.Invoke(new AsyncResult<bool>(new ConflictException(webException)));
                                            return;
                                        // Callers that want to react to a 413 must look for
                                        // DuplicatedNameException labelled "Number", because that
                                        // is the type this code maps the status to.
                                        case HttpStatusCode.RequestEntityTooLarge:
                                            callback.Invoke(new AsyncResult<bool>(new DuplicatedNameException("Number", webException)));
                                            return;
                                    }
                                }
                            }
                            // Statuses without a case above, such as 500, fall out of the switch
                            // and land here.
                            callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                    }
                }, url, POST_METHOD, jsonString, true);
        } 
        #endregion

        #region Get Survey Question Mata
        /// <summary>
        /// Fetches the summary of one meeting question and completes with the parsed
        /// SurveyQuestionMeta or an exception result.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionMeta>> GetQuestionSummary(string meetingId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();

            GetQuestionSummary(s => tcs.TrySetResult(s), MEETING_URL_STRING, meetingId, questionId);

            return tcs.Task;
        }

        /// <summary>
        /// Room form. Named arguments show that roomId is passed into the worker's meetingId
        /// parameter.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionMeta>> GetQuestionSummaryForMeetingRoom(string roomId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();

            GetQuestionSummary(s => tcs.TrySetResult(s), surveyTarget: ROOM_URL_STRING, meetingId: roomId, questionId: questionId);

            return tcs.Task;
        }

        /// <summary>
        /// GETs ".../questions/{questionId}/summary" and parses the body as a single
        /// SurveyQuestionMeta. Only 400 and 401 are mapped here; 403 and 404 arrive as
        /// ServerErrorException, unlike in GetQuestion.
        /// </summary>
        private void GetQuestionSummary(Action<AsyncResult<SurveyQuestionMeta>> callback, string surveyTarget, string meetingId, string questionId)
        {
            var url = string.Format("{0}/{1}/{2}/questions/{3}/summary", apiUrl, surveyTarget, meetingId, questionId);

            // Starts the GET with the URL and the arguments true and 0; the completion lambda
            // below receives the downloaded bytes or an error.
            DownloadDataAsync(
                (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            var json = Encoding.UTF8.GetString(args.Result);
                            SurveyQuestionMeta result = SurveyQuestionMeta.FromJSON(json);

                            // A null parse result becomes ParseException holding the raw JSON
                            // text, so a malformed summary is not passed on as a value.
                            if (result == null)
                                callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ParseException(json)));
                            else
                                callback.Invoke(new AsyncResult<SurveyQuestionMeta>(result));
                        }
                        else
                        {
                            if (args.Error is WebException)
                            {
                                var webException = (WebException)args.Error;
                                if (webException.Status == WebExceptionStatus.ProtocolError)
                                {
                                    switch(((HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case HttpStatusCode.BadRequest:
                                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new BadRequestException(webException)));
                                            return;
                                        case HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;
                                    }
                                }
                            }
                            // Because this switch has only two cases, any other HTTP error, 403
                            // and 404 included, is reported with the URL as ServerErrorException.
                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ServerErrorException(url, ex)));
                    }
                }, url, true, 0);
        }

        /// <summary>
        /// Fetches one question of a meeting by id.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionMeta>> GetQuestion(string meetingId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();

            GetQuestion(s => tcs.TrySetResult(s), MEETING_URL_STRING, meetingId, questionId);

            return tcs.Task;
        }

        /// <summary>
        /// Room form. roomId again fills the worker's meetingId slot.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionMeta>> GetQuestionForMeetingRoom(string roomId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();

            GetQuestion(s => tcs.TrySetResult(s), ROOM_URL_STRING, roomId, questionId);

            return tcs.Task;
        }

        /// <summary>
        /// GETs ".../questions/{questionId}" and parses a single SurveyQuestionMeta. Compared with
        /// GetQuestionSummary, it also maps 403 to AuthorizationException and 404 to
        /// InvalidIDException naming questionId.
        /// </summary>
        private void GetQuestion(Action<AsyncResult<SurveyQuestionMeta>> callback, string surveyTarget, string meetingId, string questionId)
        {
            var url = string.Format("{0}/{1}/{2}/questions/{3}", apiUrl, surveyTarget, meetingId, questionId);
            
            DownloadDataAsync(
                (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            var json = Encoding.UTF8.GetString(args.Result);
                            // The parse step mirrors CreateQuestion: decode as UTF-8, then treat
                            // null as a failure to parse.
                            SurveyQuestionMeta result = SurveyQuestionMeta.FromJSON(json);

                            if (result == null)
                                callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ParseException(json)));
                            else
                                callback.Invoke(new AsyncResult<SurveyQuestionMeta>(result));
                        }
                        else
                        {
                            if (args.Error is WebException)
                            {
                                var webException = (WebException)args.Error;
                                if (webException.Status == WebExceptionStatus.ProtocolError)
                                {
                                    switch(((HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case HttpStatusCode.BadRequest:
                                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new BadRequestException(webException)));
                                            return;
                                        case HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;
                                        case HttpStatusCode.Forbidden:
                                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new AuthorizationException(webException)));
                                            return;
                                        case HttpStatusCode.NotFound:
                                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new InvalidIDException(questionId, webException)));
                                            return;
                                    }
                                }
                            }
                            // Any status not listed, such as 409 or 500, and any non-protocol
                            // error end here.
                            callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        callback.Invoke(new AsyncResult<SurveyQuestionMeta>(new ServerErrorException(url, ex)));
                    }
                }, url, true, 0);
        }

        /// <summary>
        /// Lists every question of a meeting as an IEnumerable.
        /// </summary>
        public Task<AsyncResult<IEnumerable<SurveyQuestionMeta>>> GetQuestions(string meetingId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<IEnumerable<SurveyQuestionMeta>>>();

            GetQuestions(s => tcs.TrySetResult(s), MEETING_URL_STRING, meetingId);

            return tcs.Task;
        }

        /// <summary>
        /// Room form of the listing.
        /// </summary>
        public Task<AsyncResult<IEnumerable<SurveyQuestionMeta>>> GetQuestionsForMeetingRoom(string roomId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<IEnumerable<SurveyQuestionMeta>>>();

            GetQuestions(s => tcs.TrySetResult(s), ROOM_URL_STRING, roomId);

            return tcs.Task;
        }

        /// <summary>
        /// GETs the questions collection and parses it with FromJSONToList. 400, 401 and 403 are
        /// mapped; a 404 is not, so an unknown meeting or room surfaces as ServerErrorException.
        /// </summary>
        private void GetQuestions(Action<AsyncResult<IEnumerable<SurveyQuestionMeta>>> callback, string surveyTarget, string meetingId)
        {
            var url = string.Format("{0}/{1}/{2}/questions", apiUrl, surveyTarget, meetingId);
            
            DownloadDataAsync(
                (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            var json = Encoding.UTF8.GetString(args.Result);
                            List<SurveyQuestionMeta> result = SurveyQuestionMeta.FromJSONToList(json);

                            // Only a null list counts as a parse failure. An empty list is
                            // delivered as a successful, empty result.
                            if (result == null)
                                callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new ParseException(json)));
                            else
                                callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(result));
                        }
                        else
                        {
                            if (args.Error is WebException)
                            {
                                var webException = (WebException)args.Error;
                                if (webException.Status == WebExceptionStatus.ProtocolError)
                                {
                                    switch(((HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case HttpStatusCode.BadRequest:
                                            callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new BadRequestException(webException)));
                                            return;
                                        case HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;
                                        case HttpStatusCode.Forbidden:
                                            callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new AuthorizationException(webException)));
                                            return;
                                    }
                                }
                            }
                            // Fallback for unmapped statuses and non-HTTP errors, carrying the
                            // collection URL.
                            callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        callback.Invoke(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new ServerErrorException(url, ex)));
                    }
                }, url, true, 0);
        }

        /// <summary>
        /// Task form of the meeting export. It passes the literal "sample" as filePath, with no
        /// progress handler and no format, and it discards the Action returned by the worker.
        /// </summary>
        public Task<AsyncResult<bool>> ExportCSVSurveyAnswer(string meetingId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();

            // Because the returned Action is dropped, callers of this form have no handle through
            // which to act on the running download.
            this.ExportCSVSurveyAnswer(s => tcs.TrySetResult(s), meetingId, questionId, "sample");

            return tcs.Task;
        }

        /// <summary>
        /// Downloads the answers of a meeting question to filePath through DownloadFileWithFileName
        /// and returns the Action that call produces. The "meetings" path segment is written out
        /// here instead of coming from a surveyTarget parameter.
        /// </summary>
        public Action ExportCSVSurveyAnswer(Action<AsyncResult<bool>> callback, string meetingId, string questionId, string filePath, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, string formatType = null)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("{0}/meetings/{1}/questions/{2}/answer", apiUrl, meetingId, questionId);
            // The check is IsNullOrEmpty, not IsNullOrWhiteSpace, so a whitespace-only formatType
            // is still appended. For example, formatType "xlsx" gives
            // ".../questions/q1/answer?format=xlsx".
            if (!string.IsNullOrEmpty(formatType))
            {
                stringBuilder.AppendFormat("?format={0}", formatType);
            }
            // The Uri constructor throws UriFormatException for a malformed address. That happens
            // before the download starts and outside the try block, so it reaches the caller
            // directly instead of the callback.
            var uri = new Uri(stringBuilder.ToString());
            return this.DownloadFileWithFileName(
                (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            // Success is reported without this handler inspecting the downloaded
                            // file.
                            callback.Invoke(new AsyncResult<bool>(true));
                        }
                        else
                        {
                            if (args.Error is WebException)
                            {
                                var webException = (WebException)args.Error;
                                if (webException.Status == WebExceptionStatus.ProtocolError)
                                {
                                    // The mapping matches GetQuestion: 400, 401, 403, and 404
                                    // attributed to questionId.
                                    switch(((HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case HttpStatusCode.BadRequest:
                                            callback.Invoke(new AsyncResult<bool>(new BadRequestException(webException)));
                                            return;
                                        case HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;
                                        case HttpStatusCode.Forbidden:
                                            callback.Invoke(new AsyncResult<bool>(new AuthorizationException(webException)));
                                            return;
                                        case HttpStatusCode.NotFound:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidIDException(questionId, webException)));
                                            return;
                                    }
                                }
                            }
                            // The error reports uri.AbsoluteUri, the normalized form of the Uri,
                            // which may differ in escaping from the string that was built above.
                            callback.Invoke(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions raised inside this handler, including a failed cast of the
                        // response, are passed to the callback as ServerErrorException.
                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, ex)));
                    }
                }, uri, filePath, downloadProgressChangedHandler, true, 0);
        }

        /// <summary>
        /// Task form of the room export, with the same literal "sample" filePath. The cancel Action
        /// returned by the worker is discarded.
        /// </summary>
        public Task<AsyncResult<bool>> ExportCSVSurveyAnswerForMeetingRoom(string roomId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();

            this.ExportCSVSurveyAnswerForMeetingRoom(s => tcs.TrySetResult(s), roomId, questionId, "sample");

            return tcs.Task;
        }

        /// <summary>
        /// Exports CSV from a meeting room
        /// </summary>
        /// <param name="roomId">Meeting room ID</param>
        /// <param name="questionId">Question ID</param>
        /// <param name="filePath">Path to export file</param>
        /// <param name="downloadProgressChangedHandler">Progress handler</param>
        /// <param name="formatType">Export format (xlsx or csv), if not specified the default type is csv</param>
        /// <returns>Action to cancel the current process</returns>
        public Action ExportCSVSurveyAnswerForMeetingRoom(Action<AsyncResult<bool>> callback, string roomId, string questionId, string filePath, DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, string formatType = null)
        {
            // The URL is built exactly as in the meeting export, except that the fixed segment is
            // "meetingrooms" and the id is roomId.
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("{0}/meetingrooms/{1}/questions/{2}/answer", apiUrl, roomId, questionId);
            // As in the meeting export, only a null or empty formatType omits the format query.
            if (!string.IsNullOrEmpty(formatType))
            {
                stringBuilder.AppendFormat("?format={0}", formatType);
            }
            // A malformed address throws here, synchronously and before the download, so it is
            // never reported through the callback.
            var uri = new Uri(stringBuilder.ToString());
            return this.DownloadFileWithFileName(
                (args) =>
                {
                    try
                    {
                        if (args.Error == null)
                        {
                            callback.Invoke(new AsyncResult<bool>(true));
                        }
                        else
                        {
                            if (args.Error is WebException)
                            {
                                var webException = (WebException)args.Error;
                                if (webException.Status == WebExceptionStatus.ProtocolError)
                                {
                                    // Same four mapped statuses as the meeting export. A 404 names
                                    // questionId, not roomId.
                                    switch(((HttpWebResponse)webException.Response).StatusCode)
                                    {
                                        case HttpStatusCode.BadRequest:
                                            callback.Invoke(new AsyncResult<bool>(new BadRequestException(webException)));
                                            return;
                                        case HttpStatusCode.Unauthorized:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                            return;
                                        case HttpStatusCode.Forbidden:
                                            callback.Invoke(new AsyncResult<bool>(new AuthorizationException(webException)));
                                            return;
                                        case HttpStatusCode.NotFound:
                                            callback.Invoke(new AsyncResult<bool>(new InvalidIDException(questionId, webException)));
                                            return;
                                    }
                                }
                            }
                            // Unmapped statuses and non-HTTP errors are reported with the
                            // normalized AbsoluteUri.
                            callback.Invoke(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, args.Error)));
                        }
                    }
                    catch (Exception ex)
                    {
                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, ex)));
                    }
                }, uri, filePath, downloadProgressChangedHandler, true, 0);
        }
        #endregion

        #region Delete Survey Question Meta
        /// <summary>
        /// Deletes a meeting question. The Task completes with true once the server reports no
        /// error.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteQuestionAsync(string meetingId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();

            DeleteQuestion(s => tcs.TrySetResult(s), surveyTarget: MEETING_URL_STRING, meetingId: meetingId, questionId: questionId);

            return tcs.Task;
        }

        /// <summary>
        /// Room form of the delete. roomId fills the worker's meetingId slot.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteQuestionAsyncForMeetingRoom(string roomId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();

            DeleteQuestion(s => tcs.TrySetResult(s), ROOM_URL_STRING, roomId, questionId);

            return tcs.Task;
        }

        /// <summary>
        /// Deletes a question by sending DELETE_METHOD through UploadStringAsync with an empty body
        /// to ".../questions/{questionId}". Success is reported as true, and 400, 401, 403 and 404
        /// are mapped like in GetQuestion.
        /// </summary>
        private void DeleteQuestion(Action<AsyncResult<bool>> callback, string surveyTarget, string meetingId, string questionId)
        {
            var url = string.Format("{0}/{1}/{2}/questions/{3}", apiUrl, surveyTarget, meetingId, questionId);

            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // No response body is read on success.
                        callback.Invoke(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var webException = (WebException)args.Error;
                            if (webException.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch(((HttpWebResponse)webException.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback.Invoke(new AsyncResult<bool>(new BadRequestException(webException)));
                                        return;
                                    case HttpStatusCode.Unauthorized:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, webException)));
                                        return;
                                    case HttpStatusCode.Forbidden:
                                        callback.Invoke(new AsyncResult<bool>(new AuthorizationException(webException)));
                                        return;
                                    // A 404 is reported as InvalidIDException naming questionId,
                                    // so callers can tell an unknown question from other failures.
                                    case HttpStatusCode.NotFound:
                                        callback.Invoke(new AsyncResult<bool>(new InvalidIDException(questionId, webException)));
                                        return;
                                }
                            }
                        }
                        // Any other HTTP status or non-HTTP error is reported as
                        // ServerErrorException with the delete URL.
                        callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised while handling the result, such as a failed response cast,
                    // still reach the callback as ServerErrorException.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            },
            url, DELETE_METHOD, "", true);
        } 
        #endregion
        #endregion
    }
}
