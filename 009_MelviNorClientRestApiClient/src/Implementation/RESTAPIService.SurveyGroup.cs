/*
 * Wraps the survey-group endpoints of the REST API: deleting a group, posting, resetting, reading
 * and exporting answers, copying a group into a meeting or room, counting groups and creating
 * questions. Each operation has a private worker that builds a URL from apiUrl, starts an
 * UploadStringAsync, DownloadDataAsync or DownloadFileWithFileName request, and turns the
 * completion arguments into an AsyncResult passed to a callback. Most public overloads adapt these
 * callbacks to Tasks through a TaskCompletionSource, so a request failure arrives as an error
 * inside AsyncResult rather than as a faulted task. HTTP protocol errors map to typed exceptions,
 * and each operation maps its own set of status codes. Every other failure becomes a
 * ServerErrorException that carries the requested URL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;
using System.Threading.Tasks;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService
    {
        #region Delete SurveyGroup
        /// <summary>
        /// Sends DELETE with an empty body to {apiUrl}/surveyGroup/{id} and reports true on success
        /// without reading the response body. Only 400, 401 and 403 have their own exception types
        /// here, so a 404 falls through to ServerErrorException.
        /// </summary>
        private void DeleteSurveyGroup(Action<AsyncResult<bool>> callback, string surveyGroupId)
        {
            var URL = $"{apiUrl}/surveyGroup/{surveyGroupId}";

            // The lambda runs when the request completes, and it captures URL so every error path
            // can report the exact address that was used.
            this.UploadStringAsync(args =>
            {
                try
                {
                    // A null Error means the transfer completed without a failure status. Each
                    // branch below ends with exactly one callback call, unless the callback itself
                    // throws.
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException) args.Error;
                        // Only ProtocolError carries an HTTP response with a status code.
                        // Timeouts, name-resolution failures and connection failures skip the
                        // switch and are reported as server errors.
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // If Response is null or is not an HttpWebResponse, this cast or
                            // member access throws, and the catch below turns that into a
                            // ServerErrorException for the same URL.
                            switch (((System.Net.HttpWebResponse) error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<bool>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<bool>(new AuthorizationException(error)));
                                    return;
                            }
                        }
                        // Reached for a protocol error whose status matches none of the three
                        // cases, and for a WebException that is not a protocol error.
                        callback(new AsyncResult<bool>(new ServerErrorException(URL, error)));
                    }
                    else
                    {
                        callback(new AsyncResult<bool>(new ServerErrorException(URL, args.Error)));
                    }
                }
                catch (System.Exception e)
                {
                    // Catches anything thrown while the result is classified, including an
                    // exception thrown by the callback itself. In that case the callback is called
                    // a second time, with a ServerErrorException.
                    callback(new AsyncResult<bool>(new ServerErrorException(URL, e)));
                }
            }, URL, DELETE_METHOD, "");
        }
        #endregion
        #region Post SurveyGroupAnswer
        /// <summary>
        /// The task completes only when the worker's callback fires, and it never faults. An
        /// exception raised while the request is built, for example from a null meta, escapes this
        /// call synchronously instead.
        /// </summary>
        public Task<AsyncResult<Boolean>> PostSurveyGroupAnswer(SurveyGroupAnswerMeta surveyGroupAnswerMeta, string surveyGroupId)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<Boolean>>();
            PostSurveyGroupAnswer( AsyncResult =>
            {
                // TrySetResult keeps only the first result, so a second callback from the worker's
                // catch block leaves the task unchanged.
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, surveyGroupAnswerMeta, surveyGroupId);

            return asyncCompletionSource.Task;
        }

        private void PostSurveyGroupAnswer(Action<AsyncResult<Boolean>> callback, SurveyGroupAnswerMeta surveyGroupAnswerMeta, string surveyGroupId)
        {
            // Posts to {apiUrl}/surveyGroup/{id}/answer. Only the Questions collection of the meta
            // is serialized as the body, so no other field of SurveyGroupAnswerMeta is sent.
            var URL = $"{apiUrl}/surveyGroup/{surveyGroupId}/answer";
            var reqData = surveyGroupAnswerMeta.Questions.ToJSON<SurveyQuestionMeta>();

            this.UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        // Returning here keeps the success path away from the shared
                        // ServerErrorException call after the if/else chain.
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<bool>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<bool>(new AuthorizationException(error)));
                                    return;
                                // A 404 is reported as an InvalidIDException for the survey group
                                // id that was placed in the URL.
                                case System.Net.HttpStatusCode.NotFound: //404
                                    callback(new AsyncResult<bool>(new InvalidIDException(surveyGroupId, error)));
                                    return;
                                case System.Net.HttpStatusCode.NotAcceptable: //406
                                    callback(new AsyncResult<bool>(new NotAcceptableException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Conflict: //409
                                    callback(new AsyncResult<bool>(new ConflictException(error)));
                                    return;
                                // A 413 response is mapped to DuplicatedNameException with the
                                // name "Number", so callers that match on exception type receive
                                // that type for 413.
                                case System.Net.HttpStatusCode.RequestEntityTooLarge: //413
                                    callback(new AsyncResult<bool>(new DuplicatedNameException("Number", error)));
                                    return;
                            }
                        }
                    }
                    // Shared fallback for errors that are not WebExceptions, for WebExceptions
                    // that are not protocol errors, and for status codes with no case above, each
                    // passed on with its original error.
                    callback(new AsyncResult<bool>(new ServerErrorException(URL, args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(URL, e)));
                }
            }, URL, POST_METHOD, reqData);
        }
        #endregion
        #region Reset SurveyGroupAnswer
        /// <summary>
        /// Uses the same Task adapter as PostSurveyGroupAnswer and resolves once the reset request
        /// completes.
        /// </summary>
        public Task<AsyncResult<Boolean>> ResetSurveyGroupAnswer(string surveyGroupId)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<Boolean>>();
            ResetSurveyGroupAnswer(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, surveyGroupId);

            return asyncCompletionSource.Task;
        }
        private void ResetSurveyGroupAnswer(Action<AsyncResult<bool>> callback, string surveyGroupId)
        {
            // Uses POST with an empty body on the /answer/reset path, and success depends only on
            // the absence of an error.
            var URL = $"{apiUrl}/surveyGroup/{surveyGroupId}/answer/reset";

            this.UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // Maps 400, 401, 403 and 404 as posting answers does, but not 406, 409
                            // or 413, which therefore end up as ServerErrorException.
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<bool>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<bool>(new AuthorizationException(error)));
                                    return;
                                case System.Net.HttpStatusCode.NotFound: //404
                                    callback(new AsyncResult<bool>(new InvalidIDException(surveyGroupId, error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<bool>(new ServerErrorException(URL, args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(URL, e)));
                }
            }, URL, POST_METHOD, "");

        }
        #endregion
        #region Copy SurveyGroup
        //모임에 설문 그룹을 등록함
        public Task<AsyncResult<SurveyGroupMeta>> CopySurveyGroup(string targetMeetingId, string sourceSurveyGroupId, bool? includeReference = false)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            CopySurveyGroup(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, MEETING_URL_STRING, targetMeetingId, sourceSurveyGroupId, includeReference);

            return asyncCompletionSource.Task;
        }
        /// <summary>
        /// Works like CopySurveyGroup, except that ROOM_URL_STRING selects the path segment, so
        /// targetRoomId fills the slot the meeting id uses there.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> CopySurveyGroupForMeetingRoom(string targetRoomId, string sourceSurveyGroupId, bool? includeReference = false)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            CopySurveyGroup(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, ROOM_URL_STRING, targetRoomId, sourceSurveyGroupId, includeReference);

            return asyncCompletionSource.Task;
        }
        /// <summary>
        /// Builds {apiUrl}/{targetUrl}/{targetGuid}/SourcesurveyGroup/{sourceId}/copy/? and posts
        /// an empty body. The server's reply is parsed as the SurveyGroupMeta of the copy.
        /// </summary>
        private void CopySurveyGroup(Action<AsyncResult<SurveyGroupMeta>> callback, string targetUrl, string targetGuid, string sourceSurveyGroupId, bool? includeReference = false)
        {
            var URL = new System.Text.StringBuilder(apiUrl)
                .AppendFormat("/{0}/{1}/SourcesurveyGroup/{2}/copy/?", targetUrl, targetGuid, sourceSurveyGroupId);
            // The '?' is always appended, so when includeReference is null the URL ends in
            // "copy/?". The default false formats as "copy/?includeReference=False", and true
            // gives "includeReference=True".
            if (includeReference.HasValue)
            {
                URL.AppendFormat("includeReference={0}",includeReference);
            }
            var tmpStr = URL.ToString();
            this.UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response arrives as raw bytes and is decoded as UTF-8 before JSON
                        // parsing.
                        var jsonStr = System.Text.Encoding.UTF8.GetString(args.Result);
                        var surveyGroupMeta = SurveyGroupMeta.FromJSON(jsonStr);
                        // A null result from FromJSON counts as an unparseable body and is
                        // reported as a ParseException that carries the raw JSON text.
                        if (surveyGroupMeta == null)
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ParseException(jsonStr)));
                        }
                        else
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(surveyGroupMeta));
                        }
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<SurveyGroupMeta>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<SurveyGroupMeta>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<SurveyGroupMeta>(new AuthorizationException(error)));
                                    return;
                                // A 404 is attributed to the source survey group id, not to the
                                // target meeting or room id.
                                case System.Net.HttpStatusCode.NotFound: //404
                                    callback(new AsyncResult<SurveyGroupMeta>(new InvalidIDException(sourceSurveyGroupId, error)));
                                    return;
                            }
                        }
                    }
                    // URL is not changed after the request starts, so rebuilding its text here
                    // yields the same address that was requested.
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(URL.ToString(), args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(URL.ToString(), e)));
                }
            }, URL.ToString(), POST_METHOD, "");


        }
        #endregion
        #region Count SurveyGroup
        /// <summary>
        /// All three filters are optional, and a null or empty value is left out of the query
        /// string entirely.
        /// </summary>
        public Task<AsyncResult<int>> GetSurveyGroupCount(string meetingId = null, string roomId = null, string state = null)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<int>>();
            GetSurveyGroupCount(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, meetingId, roomId, state);

            return asyncCompletionSource.Task;
        }
        private void GetSurveyGroupCount(Action<AsyncResult<int>> callback, string meetingId = null, string roomId = null, string state = null)
        {
            System.Text.StringBuilder URL = new System.Text.StringBuilder();
            // Each later parameter checks the earlier ones to decide whether the '?' is already
            // written. For example, meetingId "m1", roomId null and state "open" give
            // {apiUrl}/surveyGroupList/count?meetingId=m1&state=open, and state alone gives
            // ?state=open.
            URL.AppendFormat("{0}/surveyGroupList/count", apiUrl);
            if (!string.IsNullOrEmpty(meetingId))
            {
                URL.AppendFormat("?meetingId={0}", meetingId);
            }
            if (!string.IsNullOrEmpty(roomId))
            {
                // roomId gets '&' only when meetingId was added first; otherwise roomId starts the
                // query.
                if (!string.IsNullOrEmpty(meetingId))
                {
                    URL.AppendFormat("&roomId={0}", roomId);
                }
                else
                {
                    URL.AppendFormat("?roomId={0}", roomId);
                }
            }
            if (!string.IsNullOrEmpty(state))
            {
                // state follows '&' if either earlier filter was written, which keeps exactly one
                // '?' in the URL.
                if(!string.IsNullOrEmpty(meetingId) || !string.IsNullOrEmpty(roomId))
                {
                    URL.AppendFormat("&state={0}", state);
                } 
                else
                {
                    URL.AppendFormat("?state={0}", state);
                }
            }
            var tmpStr = URL.ToString();
            this.DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var jsonStr = System.Text.Encoding.UTF8.GetString(args.Result);
                        // The body is parsed into a CountMeta and reduced to an int through ToInt,
                        // and a null parse result becomes a ParseException.
                        var response = CountMeta.FromJSON(jsonStr);
                        if (response == null)
                        {
                            callback(new AsyncResult<int>(new ParseException(jsonStr)));
                        }
                        else
                        {
                            callback(new AsyncResult<int>(response.ToInt()));
                        }
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<int>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<int>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<int>(new AuthorizationException(error)));
                                    return;
                                case System.Net.HttpStatusCode.NotFound: //404
                                    // Here a 404 becomes a generic NotFoundException, because the
                                    // URL holds only optional filters and no single id to blame.
                                    callback(new AsyncResult<int>(new NotFoundException(error)));
                                    return;
                            }
                        }
                    }
                    // Error paths report tmpStr, the exact URL string that was requested.
                    callback(new AsyncResult<int>(new ServerErrorException(tmpStr, args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<int>(new ServerErrorException(tmpStr, e)));
                }
            }, tmpStr, true);
        }
        #endregion
        #region Get SurveyGroupAnswer
        public Task<AsyncResult<IEnumerable<SurveyQuestionMeta>>> GetSurveyGroupAnswer(string surveyGroupId)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<IEnumerable<SurveyQuestionMeta>>>();
            GetSurveyGroupAnswer(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, surveyGroupId);

            return asyncCompletionSource.Task;
        }
        private void GetSurveyGroupAnswer(Action<AsyncResult<IEnumerable<SurveyQuestionMeta>>> callback, string surveyGroupId)
        {
            System.Text.StringBuilder URL = new System.Text.StringBuilder();
            // Reads {apiUrl}/surveyGroup/{id}/myanswer, and the reply is parsed into a list of
            // SurveyQuestionMeta.
            URL.AppendFormat("{0}/surveyGroup/{1}/myanswer", apiUrl, surveyGroupId);
            var tmpStr = URL.ToString();
            this.DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var jsonStr = System.Text.Encoding.UTF8.GetString(args.Result);
                        var EntityMetas = SurveyQuestionMeta.FromJSONToList(jsonStr);
                        // A null list signals a parse failure, and any non-null list, even an
                        // empty one, is returned as success.
                        if (EntityMetas == null)
                        {
                            callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new ParseException(jsonStr)));
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(EntityMetas));
                        }
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // Only 400, 401 and 403 are mapped here, so a 404 for an unknown group
                            // ends up as ServerErrorException.
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new AuthorizationException(error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new ServerErrorException(tmpStr, args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<IEnumerable<SurveyQuestionMeta>>(new ServerErrorException(tmpStr, e)));
                }
            }, tmpStr, true);
        }
        #endregion
        #region Get SurveyGroupAnswerMeta
        public Task<AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>> GetLatestSurveyGroupAnswers(string surveyGroupId)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>>();
            GetLatestSurveyGroupAnswers(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, surveyGroupId);

            return asyncCompletionSource.Task;
        }
        private void GetLatestSurveyGroupAnswers(Action<AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>> callback, string surveyGroupId)
        {
            System.Text.StringBuilder URL = new System.Text.StringBuilder();
            // Reads {apiUrl}/surveyGroup/{id}/answers/details, and the reply is parsed into
            // SurveyGroupAnswerMeta entries with the same null-means-parse-failure rule.
            URL.AppendFormat("{0}/surveyGroup/{1}/answers/details", apiUrl, surveyGroupId);
            var tmpStr = URL.ToString();
            this.DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        var jsonStr = System.Text.Encoding.UTF8.GetString(args.Result);
                        var EntityMetas = SurveyGroupAnswerMeta.FromJSONToList(jsonStr);
                        if (EntityMetas == null)
                        {
                            callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(new ParseException(jsonStr)));
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(EntityMetas));
                        }
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // Uses the same status mapping as GetSurveyGroupAnswer, so 404 has no
                            // case of its own.
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(new AuthorizationException(error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(new ServerErrorException(tmpStr, args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<IEnumerable<SurveyGroupAnswerMeta>>(new ServerErrorException(tmpStr, e)));
                }
            }, tmpStr, true);
        }

        /// <summary>
        /// 설문그룹 응답 엑셀 다운로드
        /// </summary>
        public Task<AsyncResult<bool>> ExportSurveyGroupAnswer( string surveyGroupId, string formatType = null)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<bool>>();
            // This overload passes the fixed path "sample" and no progress handler, and resolves
            // to true once the download reports completion.
            ExportSurveyGroupAnswer(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, surveyGroupId, "sample", formatType: formatType);

            return asyncCompletionSource.Task;
        }
        /// <summary>
        /// Returns the Action produced by DownloadFileWithFileName directly, so the caller receives
        /// it before the download finishes. The callback reports only success or failure, not the
        /// file contents.
        /// </summary>
        public Action ExportSurveyGroupAnswer(Action<AsyncResult<bool>> callback, string surveyGroupId, string filePath, System.Net.DownloadProgressChangedEventHandler downloadProgressChangedHandler = null, string formatType = null)
        {
            System.Text.StringBuilder URL = new System.Text.StringBuilder();
            URL.AppendFormat("{0}/surveygroup/{1}/answer", apiUrl, surveyGroupId);
            if (!string.IsNullOrEmpty(formatType))
            {
                // The format query is added only for a non-empty formatType. For example, "xlsx"
                // gives {apiUrl}/surveygroup/{id}/answer?format=xlsx.
                URL.AppendFormat("?format={0}", formatType);
            }
            var tmpStr = URL.ToString();
            // new Uri throws UriFormatException synchronously for a malformed address, before any
            // request is started or any callback can fire.
            var uri = new Uri(tmpStr);
            return this.DownloadFileWithFileName(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is System.Net.WebException)
                    {
                        var error = (System.Net.WebException)args.Error;
                        if (error.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            switch (((System.Net.HttpWebResponse)error.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest: //400
                                    callback(new AsyncResult<bool>(new BadRequestException(error)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized: //401
                                    callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, error)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden: //403
                                    callback(new AsyncResult<bool>(new AuthorizationException(error)));
                                    return;
                                case System.Net.HttpStatusCode.NotFound: //404
                                    callback(new AsyncResult<bool>(new InvalidIDException(surveyGroupId, error)));
                                    return;
                            }
                        }
                    }
                    // Errors report uri.AbsoluteUri, which is the form of tmpStr that Uri produces
                    // and may differ from it in escaping.
                    callback(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, args.Error)));
                }
                catch (System.Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, e)));
                }
            }, uri, filePath, downloadProgressChangedHandler, true);
        }

        #endregion
        #region Create SurveyQuestion
        public Task<AsyncResult<SurveyQuestionMeta>> CreateQuestion(SurveyQuestionMeta surveyQuestionMeta, string meetingId, string sectionId = null)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();
            // Routes to the shared CreateQuestion worker with MEETING_URL_STRING, so meetingId
            // fills the container slot, and sectionId may stay null.
            CreateQuestion(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, MEETING_URL_STRING, surveyQuestionMeta, meetingId, sectionId);

            return asyncCompletionSource.Task;
        }

        public Task<AsyncResult<SurveyQuestionMeta>> CreateQuestionForMeetingRoom(SurveyQuestionMeta surveyQuestionMeta, string roomId, string sectionId = null)
        {
            var asyncCompletionSource = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();
            // Like CreateQuestion, but ROOM_URL_STRING puts roomId in the container slot.
            CreateQuestion(AsyncResult =>
            {
                asyncCompletionSource.TrySetResult(AsyncResult);
            }, ROOM_URL_STRING, surveyQuestionMeta, roomId, sectionId);

            return asyncCompletionSource.Task;
        }

        #endregion

    }
}
