/*
 * Sends changes to survey questions and sections over a REST API and reports each outcome as an
 * AsyncResult instead of throwing. Each public method creates a TaskCompletionSource, passes its
 * TrySetResult to a private overload that takes a callback, and returns the task, which completes
 * only when that callback runs. Each private overload builds a URL from apiUrl plus a meeting,
 * room or survey group path, serializes any request body with ToJSON, and calls UploadStringAsync
 * with an HTTP method constant. Its completion handler turns the outcome into a result: no error
 * gives true or a parsed meta, selected HTTP status codes give typed exceptions, and any other
 * failure, including one thrown while handling, gives a ServerErrorException carrying the URL.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        /// <summary>
        /// Meeting variant: the path uses MEETING_URL_STRING with the meeting id. The returned task
        /// carries either true or the failure's exception inside the AsyncResult.
        /// </summary>
        public Task<AsyncResult<bool>> ChangeAcceptingAnswerStatus( string meetingId, string questionId )
        {
            // The TaskCompletionSource turns the callback-style private overload into an awaitable
            // Task. TrySetResult returns false instead of throwing if the task was already
            // completed, so a repeated callback invocation is harmless.
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            ChangeAcceptingAnswerStatus( s => tcs.TrySetResult( s ), MEETING_URL_STRING, meetingId, questionId );
            return tcs.Task;
        }

        /// <summary>
        /// Room variant of ChangeAcceptingAnswerStatus: the request is the same, but
        /// ROOM_URL_STRING selects the room path and roomId takes the place of the meeting id.
        /// </summary>
        public Task<AsyncResult<bool>> ChangeAcceptingAnswerStatusForMeetingRoom( string roomId, string questionId )
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            ChangeAcceptingAnswerStatus( s => tcs.TrySetResult( s ), ROOM_URL_STRING, roomId, questionId );
            return tcs.Task;
        }

        /// <summary>
        /// Sends a PUT with an empty body to the question's acceptanswerstatus resource.
        /// surveyTarget is the meeting or room path segment chosen by the public caller. On success
        /// the result is true, and the response is not parsed.
        /// </summary>
        private void ChangeAcceptingAnswerStatus( Action<AsyncResult<bool>> callback, String surveyTarget, string meetingId, string questionId )
        {
            // Example: apiUrl A, surveyTarget T, meetingId M and questionId Q give
            // "A/T/M/questions/Q/acceptanswerstatus". Both ids are inserted as given, with no
            // escaping, unlike the section methods further down.
            String url = String.Format( "{0}/{1}/{2}/questions/{3}/acceptanswerstatus", apiUrl, surveyTarget, meetingId, questionId );
            UploadStringAsync( args =>
                {
                    // The try covers the whole handler, so an exception raised while classifying
                    // the result, such as from the HttpWebResponse cast below, is still reported
                    // through the callback as a ServerErrorException.
                    try
                    {
                        // Success case when no error
                        if ( args.Error == null )
                        {
                            System.Diagnostics.Debug.WriteLine( $"DATA : {args.Result}" );
                            System.Diagnostics.Debug.WriteLine( "-WHITE- Accepting Answer Updated Successfully" );
                            // Success depends only on args.Error being null. Each branch returns
                            // right after invoking the callback, so the callback runs once per
                            // response.
                            callback.Invoke( new AsyncResult<bool>( true ) );
                            return;
                        }
                        // Exception case where status is protocol error.
                        if ( args.Error is System.Net.WebException )
                        {
                            // The cast is safe here because the type test just above has already
                            // matched.
                            var exception = (System.Net.WebException)args.Error;
                            // ProtocolError means the server replied with an error status. Other
                            // web failures, such as a failed connection, skip the switch and reach
                            // the generic server-error report below.
                            if ( exception.Status == System.Net.WebExceptionStatus.ProtocolError )
                            {
                                // Handle http 400, 401, 403, and 404 responses.
                                switch ( ( (System.Net.HttpWebResponse)exception.Response ).StatusCode )
                                {
                                    // Only 400, 401, 403 and 404 are mapped. Any other status code
                                    // leaves the switch without a callback and falls through to
                                    // the ServerErrorException below.
                                    case System.Net.HttpStatusCode.BadRequest:
                                        System.Diagnostics.Debug.WriteLine( "-RED- Accepting Answer Update : Bad Request" );
                                        callback.Invoke( new AsyncResult<bool>( new BadRequestException( exception ) ) );
                                        return;
                                    case System.Net.HttpStatusCode.Unauthorized:
                                        System.Diagnostics.Debug.WriteLine( $"-RED- Accepting Answer Update : UnAuthorized" );
                                        // A 401 is treated as an invalid session, and the
                                        // AuthorizationKey in use is kept alongside the web
                                        // exception so callers can tell which key was rejected.
                                        callback.Invoke( new AsyncResult<bool>( new InvalidSessionException( AuthorizationKey, exception ) ) );
                                        return;
                                    case System.Net.HttpStatusCode.Forbidden:
                                        System.Diagnostics.Debug.WriteLine( "--RED-- Accepting Answer Update : Forbidden" );
                                        // A 403 is reported as an authorization failure and
                                        // carries only the web exception.
                                        callback.Invoke( new AsyncResult<bool>( new AuthorizationException( exception ) ) );
                                        return;
                                    case System.Net.HttpStatusCode.NotFound:
                                        System.Diagnostics.Debug.WriteLine( "--RED-- Accepting Answer Update : Not Found" );
                                        // A 404 is reported as InvalidIDException naming
                                        // questionId, even though the meeting or room id is also
                                        // part of the path.
                                        callback.Invoke( new AsyncResult<bool>( new InvalidIDException( questionId, exception ) ) );
                                        return;
                                }
                            }
                        }
                        // Exception from network or other reason.
                        System.Diagnostics.Debug.WriteLine( "--RED-- Accepting Answer Update : Server Error" );
                        // Reached for errors that are not WebException, for web failures that are
                        // not protocol errors, and for status codes not listed above. It wraps
                        // args.Error together with the request URL.
                        callback.Invoke( new AsyncResult<bool>( new ServerErrorException( url, args.Error ) ) );
                    }
                    catch ( System.Exception ex )
                    {
                        System.Diagnostics.Debug.WriteLine( "--RED-- Accepting Answer Update : Server Error 2" );
                        // In this path the caught handling exception is wrapped, not args.Error.
                        callback.Invoke( new AsyncResult<bool>( new ServerErrorException( url, ex ) ) );
                    }
                }, url, PUT_METHOD, "", true );
        }
        
        /// <summary>
        /// Meeting variant of resetting a question's answers. It completes with true once the
        /// server accepts the reset.
        /// </summary>
        public Task<AsyncResult<bool>> ResetSurveyAnswer( string meetingId, string questionId )
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            ResetSurveyAnswer( s => tcs.TrySetResult( s ), MEETING_URL_STRING, meetingId, questionId );
            return tcs.Task;
        }

        /// <summary>
        /// Room variant of ResetSurveyAnswer, using ROOM_URL_STRING and the room id.
        /// </summary>
        public Task<AsyncResult<bool>> ResetSurveyAnswerForMeetingRoom( string roomId, string questionId )
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            ResetSurveyAnswer( s => tcs.TrySetResult( s ), ROOM_URL_STRING, roomId, questionId );
            return tcs.Task;
        }

        /// <summary>
        /// Same flow as ChangeAcceptingAnswerStatus, but it sends a POST with an empty body to the
        /// question's answer/reset resource. The same four status codes are mapped, and 404 again
        /// names questionId.
        /// </summary>
        private void ResetSurveyAnswer( Action<AsyncResult<bool>> callback, String surveyTarget, string meetingId, string questionId )
        {
            // Example: apiUrl A, target T, id M and question Q give
            // "A/T/M/questions/Q/answer/reset". The ids are not escaped.
            String url = String.Format("{0}/{1}/{2}/questions/{3}/answer/reset", apiUrl, surveyTarget, meetingId, questionId);
            UploadStringAsync(args =>
            {
                try
                {
                    // Success case when no error
                    if (args.Error == null)
                    {
                        System.Diagnostics.Debug.WriteLine($"DATA : {args.Result}");
                        System.Diagnostics.Debug.WriteLine("--WHITE-- Answer Reset Success");
                        // The response body is written to the debug output only; the result is
                        // simply true.
                        callback.Invoke(new AsyncResult<bool>(true));
                        return;
                    }
                    // Exception case where status is protocol error.
                    if (args.Error is System.Net.WebException)
                    {
                        var exception = (System.Net.WebException)args.Error;
                        if (exception.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // Handle http 400, 401, 403, and 404 responses.
                            switch (((System.Net.HttpWebResponse)exception.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine("-RED- Answer Reset : Bad Request");
                                    callback.Invoke(new AsyncResult<bool>(new BadRequestException(exception)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- Answer Reset : UnAuthorized");
                                    // As in the other handlers, a 401 keeps the current
                                    // AuthorizationKey in the InvalidSessionException.
                                    callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine("--RED-- Answer Reset : Forbidden");
                                    callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exception)));
                                    return;
                                case System.Net.HttpStatusCode.NotFound:
                                    System.Diagnostics.Debug.WriteLine("--RED-- Answer Reset : Not Found");
                                    // A 404 is attributed to the question id rather than to the
                                    // meeting or room.
                                    callback.Invoke(new AsyncResult<bool>(new InvalidIDException(questionId, exception)));
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
                    System.Diagnostics.Debug.WriteLine("--RED-- Answer Reset : Server Error");
                    // Covers non-web errors, non-protocol web failures and status codes outside
                    // the four handled cases.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("--RED-- Answer Reset : Server Error 2");
                    // Reports exceptions thrown inside the handler itself, wrapped with the URL.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, "", true);
        }

        /// <summary>
        /// Sends the question order before and after a change for a meeting. The task resolves to
        /// the order list the server returns.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionGuidListMeta>> ChangeQuestionOrderListAsync(SurveyQuestionGuidListMeta orderListBefore, SurveyQuestionGuidListMeta orderListAfter, string meetingId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionGuidListMeta>>();
            ChangeQuestionOrderListAsync(s => tcs.TrySetResult(s), MEETING_URL_STRING, orderListBefore, orderListAfter, meetingId);
            return tcs.Task;
        }

        /// <summary>
        /// Room variant of ChangeQuestionOrderListAsync, using ROOM_URL_STRING and roomId.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionGuidListMeta>> ChangeQuestionOrderListAsyncForMeetingRoom(SurveyQuestionGuidListMeta orderListBefore, SurveyQuestionGuidListMeta orderListAfter, string roomId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionGuidListMeta>>();
            ChangeQuestionOrderListAsync(s => tcs.TrySetResult(s), ROOM_URL_STRING, orderListBefore, orderListAfter, roomId);
            return tcs.Task;
        }

        /// <summary>
        /// PATCH to the questions/order resource. Unlike the reset and status calls, success
        /// requires the response body to parse as a SurveyQuestionGuidListMeta; otherwise the
        /// caller gets a ParseException.
        /// </summary>
        private void ChangeQuestionOrderListAsync(Action<AsyncResult<SurveyQuestionGuidListMeta>> callback, String surveyTarget, SurveyQuestionGuidListMeta orderListBefore, SurveyQuestionGuidListMeta orderListAfter, string meetingId)
        {
            // Example: apiUrl A, target T, id M give "A/T/M/questions/order". The id is not
            // escaped.
            var url = $"{apiUrl}/{surveyTarget}/{meetingId}/questions/order";
            // The body carries the earlier order under Before and the requested order under After,
            // both in one request.
            SurveyPatchListOrderMeta patchListOrderMeta = new SurveyPatchListOrderMeta
            {
                Before = orderListBefore,
                After = orderListAfter
            };
            // The body string is produced here, before the request starts, so later changes to the
            // passed lists do not alter what is sent.
            String requestBodyString = patchListOrderMeta.ToJSON();
            UploadStringAsync( args =>
            {
                try
                {
                    // Success case when no error
                    if ( args.Error == null )
                    {
                        System.Diagnostics.Debug.WriteLine($"DATA : {args.Result}");
                        // The response bytes are decoded as UTF-8 before JSON parsing, so
                        // args.Result is expected to be the raw response body.
                        var response = System.Text.Encoding.UTF8.GetString( args.Result );
                        SurveyQuestionGuidListMeta meta = SurveyQuestionGuidListMeta.FromJSON(response);
                        // A null from FromJSON is treated as a parse failure. The raw response
                        // text is passed into ParseException so the unparsable reply can be
                        // inspected.
                        if (null == meta)
                        {
                            System.Diagnostics.Debug.WriteLine("-RED- ChangeQuestionOrderGuidListAsync  : Parse Exception");
                            callback.Invoke(new AsyncResult<SurveyQuestionGuidListMeta>(new ParseException(response)));
                            return;
                        }
                        System.Diagnostics.Debug.WriteLine("-WHITE- ChangeQuestionOrderList Success");
                        // Only a parsed, non-null list reaches the success result.
                        callback.Invoke(new AsyncResult<SurveyQuestionGuidListMeta>(meta));
                        return;
                    }
                    // Exception case where status is protocol error.
                    if ( args.Error is System.Net.WebException )
                    {
                        var exception = ( System.Net.WebException )args.Error;
                        if ( exception.Status == System.Net.WebExceptionStatus.ProtocolError )
                        {
                            // Handle http 400, 401, 403, and 404 responses.
                            switch ( ( ( System.Net.HttpWebResponse )exception.Response ).StatusCode )
                            {
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine( "-RED- ChangeQuestionOrderList : Bad Request" );
                                    callback.Invoke( new AsyncResult<SurveyQuestionGuidListMeta>( new BadRequestException( exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- ChangeQuestionOrderList : UnAuthorized");
                                    callback.Invoke( new AsyncResult<SurveyQuestionGuidListMeta>( new InvalidSessionException( AuthorizationKey, exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine( "--RED-- ChangeQuestionOrderList : Forbidden" );
                                    callback.Invoke( new AsyncResult<SurveyQuestionGuidListMeta>( new AuthorizationException( exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.NotFound:
                                    System.Diagnostics.Debug.WriteLine( "--RED-- ChangeQuestionOrderList : Not found" );
                                    // Here a 404 maps to NotFoundException, which takes no id,
                                    // unlike the question reset and status calls that use
                                    // InvalidIDException.
                                    callback.Invoke( new AsyncResult<SurveyQuestionGuidListMeta>( new NotFoundException( exception ) ) );
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
					System.Diagnostics.Debug.WriteLine( "--RED-- ChangeQuestionOrderList : Server Error" );
                    // Unlisted status codes and all non-protocol failures end here, wrapped with
                    // the URL.
                    callback.Invoke( new AsyncResult<SurveyQuestionGuidListMeta>( new ServerErrorException( url, args.Error ) ) );
                }
                catch ( Exception ex )
                {
					System.Diagnostics.Debug.WriteLine( "--RED-- ChangeQuestionOrderList : Server Error2" );
                    // Handles exceptions thrown during decoding, parsing or classification,
                    // including any from FromJSON.
                    callback.Invoke( new AsyncResult<SurveyQuestionGuidListMeta>( new ServerErrorException( url, ex ) ) );
                }
            }, url, PATCH_METHOD, requestBodyString, true );
        }
            
        /// <summary>
        /// Meeting variant of patching one question. It sends the original and changed question and
        /// resolves to the question as returned by the server.
        /// </summary>
        public Task<AsyncResult<SurveyQuestionMeta>> PatchQuestionAsync(SurveyQuestionMeta originalQuestionMeta, SurveyQuestionMeta changedQuestionMeta, string meetingId, string questionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();
            PatchQuestionAsync( r => tcs.TrySetResult( r ), MEETING_URL_STRING, originalQuestionMeta, changedQuestionMeta, meetingId, questionId );
            return tcs.Task;
        }

		/// <summary>
		/// Room variant of PatchQuestionAsync, using ROOM_URL_STRING and roomId.
		/// </summary>
		public Task<AsyncResult<SurveyQuestionMeta>> PatchQuestionAsyncForMeetingRoom(SurveyQuestionMeta originalQuestionMeta, SurveyQuestionMeta changedQuestionMeta, string roomId, string questionId)
		{
			var tcs = new TaskCompletionSource<AsyncResult<SurveyQuestionMeta>>();
			PatchQuestionAsync(r => tcs.TrySetResult(r), ROOM_URL_STRING, originalQuestionMeta, changedQuestionMeta, roomId, questionId);
			return tcs.Task;
		}

        /// <summary>
        /// PATCH to the question's own resource with a SurveyPatchMeta body. On success the
        /// response is parsed into a SurveyQuestionMeta, and a null parse becomes ParseException.
        /// </summary>
        private void PatchQuestionAsync(Action<AsyncResult<SurveyQuestionMeta>> callback, String surveyTarget, SurveyQuestionMeta originalQuestionMeta, SurveyQuestionMeta changedQuestionMeta, string meetingId, string questionId )
        {
            // Example: apiUrl A, target T, id M, question Q give "A/T/M/questions/Q". Neither id
            // is escaped.
            var url = $"{apiUrl}/{surveyTarget}/{meetingId}/questions/{questionId}";
            // Before holds the question as the caller last had it and After the edited version, so
            // both states go to the server in one body.
            SurveyPatchMeta patchMeta = new SurveyPatchMeta()
            {
                Before = originalQuestionMeta,
                After = changedQuestionMeta
            };
            // Serialized once, before the upload begins.
            String requestBodyString = patchMeta.ToJSON();

            UploadStringAsync( args =>
            {
                try
                {
                    // Success case when no error
                    if ( args.Error == null )
                    {
                        System.Diagnostics.Debug.WriteLine($"DATA : {args.Result}");
                        // Decoded as UTF-8 text before parsing, as in the order-list call.
                        var response = System.Text.Encoding.UTF8.GetString( args.Result );
                        SurveyQuestionMeta meta = SurveyQuestionMeta.FromJSON( response );
                        // A null parse result is reported with the raw text, not treated as
                        // success.
                        if ( null == meta )
                        {
                            System.Diagnostics.Debug.WriteLine("-RED- PatchQuestionAsync  : Parse Exception");
                            callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new ParseException( response ) ) );
                            return;
                        }
						System.Diagnostics.Debug.WriteLine("-WHITE- Question Updated Successfully");
                        callback.Invoke( new AsyncResult<SurveyQuestionMeta>( meta ) );
                        return;
                    }
                    // Exception case where status is protocol error.
                    if ( args.Error is System.Net.WebException )
                    {
                        var exception = ( System.Net.WebException )args.Error;
                        if ( exception.Status == System.Net.WebExceptionStatus.ProtocolError )
                        {
                            // Handle http 400, 401, 403, and 404 responses.
                            switch ( ( ( System.Net.HttpWebResponse )exception.Response ).StatusCode )
                            {
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine( "-RED- PatchQuestionAsync : Bad Request" );
                                    callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new BadRequestException( exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- PatchQuestionAsync : UnAuthorized");
                                    callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new InvalidSessionException( AuthorizationKey, exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine( "--RED-- PatchQuestionAsync : Forbidden" );
                                    callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new AuthorizationException( exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.NotFound:
                                    System.Diagnostics.Debug.WriteLine( "--RED-- PatchQuestionAsync : Not found" );
                                    // A 404 for a question patch is reported as NotFoundException
                                    // without naming the question.
                                    callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new NotFoundException( exception ) ) );
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
                    System.Diagnostics.Debug.WriteLine("--RED-- Question Updated Failure");
                    System.Diagnostics.Debug.WriteLine( "--RED-- PatchQuestionAsync : Server Error" );
                    // Reached for anything not handled above, wrapped with the URL.
                    callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new ServerErrorException( url, args.Error ) ) );
                }
                catch ( Exception ex )
                {
                    System.Diagnostics.Debug.WriteLine("--RED-- PatchQuestionAsync : Server Error2");
                    // Exceptions from parsing or from the response cast end here.
                    callback.Invoke( new AsyncResult<SurveyQuestionMeta>( new ServerErrorException( url, ex ) ) );
                }
            }, url, PATCH_METHOD, requestBodyString, true );
        }

        /// <summary>
        /// Creates a section under a survey group and resolves to the section as returned by the
        /// server. The parameter name surveyGroupdId is passed through as the group id.
        /// </summary>
        public Task<AsyncResult<SurveySectionMeta>> CreateSurveySection(SurveySectionMeta surveySectionMeta, string surveyGroupdId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveySectionMeta>>();
            CreateSurveySection(r => tcs.TrySetResult(r), surveySectionMeta, surveyGroupdId);
            return tcs.Task;
        }

        /// <summary>
        /// POST of the section's JSON to the group's sections collection. The response must parse
        /// as a SurveySectionMeta, or the result is a ParseException.
        /// </summary>
        private void CreateSurveySection(Action<AsyncResult<SurveySectionMeta>> callback, SurveySectionMeta surveySectionMeta, string surveyGroupId)
        {
            // The group id is URI-escaped, so characters such as spaces or slashes cannot change
            // the path. For example, "a b" becomes "a%20b".
            var url = $"{apiUrl}/surveyGroup/{Uri.EscapeDataString(surveyGroupId)}/sections";
            // The new section is sent whole, not as a before/after pair like the patch calls.
            String requestBodyString = surveySectionMeta.ToJSON();

            UploadStringAsync( args =>
            {
                try
                {
                    // Success case when no error
                    if ( args.Error == null )
                    {
                        System.Diagnostics.Debug.WriteLine($"DATA : {args.Result}");
                        var response = System.Text.Encoding.UTF8.GetString( args.Result );
                        SurveySectionMeta meta = SurveySectionMeta.FromJSON( response );
                        // A null parse result is reported as ParseException with the raw response.
                        if ( null == meta )
                        {
                            System.Diagnostics.Debug.WriteLine("-RED- CreateSurveySection  : Parse Exception");
                            callback.Invoke( new AsyncResult<SurveySectionMeta>( new ParseException( response ) ) );
                            return;
                        }
						System.Diagnostics.Debug.WriteLine("-TEST- CreateSurveySection Success");
                        callback.Invoke( new AsyncResult<SurveySectionMeta>( meta ) );
                        return;
                    }
                    // Exception case where status is protocol error.
                    if ( args.Error is System.Net.WebException )
                    {
                        var exception = ( System.Net.WebException )args.Error;
                        if ( exception.Status == System.Net.WebExceptionStatus.ProtocolError )
                        {
                            // Handle http 400, 401, and 403 responses.
                            switch ( ( ( System.Net.HttpWebResponse )exception.Response ).StatusCode )
                            {
                                // Only 400, 401 and 403 are mapped in this method. A 404 leaves
                                // the switch and is reported as ServerErrorException.
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine( "-RED- CreateSurveySection : Bad Request" );
                                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new BadRequestException( exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- CreateSurveySection : UnAuthorized");
                                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new InvalidSessionException( AuthorizationKey, exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine( "--RED-- CreateSurveySection : Forbidden" );
                                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new AuthorizationException( exception ) ) );
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
                    System.Diagnostics.Debug.WriteLine( "--RED-- CreateSurveySection : Server Error" );
                    // Wraps args.Error with the URL for every case not returned above.
                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new ServerErrorException( url, args.Error ) ) );
                }
                catch ( Exception ex )
                {
                    System.Diagnostics.Debug.WriteLine( "--RED-- CreateSurveySection : Server Error2" );
                    // Exceptions thrown while decoding or parsing the reply end here.
                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new ServerErrorException( url, ex ) ) );
                }
            }, url, POST_METHOD, requestBodyString, true );
        }

        /// <summary>
        /// Patches one section of a survey group from its original and changed versions and
        /// resolves to the updated section.
        /// </summary>
        public Task<AsyncResult<SurveySectionMeta>> PatchSurveySection(SurveySectionMeta originalSurveySectionMeta, SurveySectionMeta changedSurveySectionMeta, string surveyGroupId, string sectionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<SurveySectionMeta>>();
            PatchSurveySection(r => tcs.TrySetResult(r), originalSurveySectionMeta, changedSurveySectionMeta, surveyGroupId, sectionId);
            return tcs.Task;
        }

        /// <summary>
        /// PATCH with a SurveySectionPatchMeta body to the section's resource. Unlike the other
        /// handlers, this success path writes no debug line, but it still requires a parsable
        /// response.
        /// </summary>
        private void PatchSurveySection(Action<AsyncResult<SurveySectionMeta>> callback, SurveySectionMeta originalSurveySectionMeta, SurveySectionMeta changedSurveySectionMeta, string surveyGroupId, string sectionId)
        {
            // Both ids are URI-escaped. For example, group "g 1" and section "s/2" give
            // "A/surveyGroup/g%201/sections/s%2F2".
            var url = $"{apiUrl}/surveyGroup/{Uri.EscapeDataString(surveyGroupId)}/sections/{Uri.EscapeDataString(sectionId)}";
            SurveySectionPatchMeta patchMeta = new SurveySectionPatchMeta()
            {
                Before = originalSurveySectionMeta,
                After = changedSurveySectionMeta
            };
            // Before and After are serialized together into one body here, before the request
            // starts.
            String requestBodyString = patchMeta.ToJSON();

            UploadStringAsync( args =>
            {
                try
                {
                    // Success case when no error
                    if ( args.Error == null )
                    {
                        var response = System.Text.Encoding.UTF8.GetString( args.Result );
                        SurveySectionMeta meta = SurveySectionMeta.FromJSON( response );
                        // A reply that does not parse to a section becomes ParseException carrying
                        // the text.
                        if ( null == meta )
                        {
                            System.Diagnostics.Debug.WriteLine( "-RED- PatchSurveySection  : Parse Exception" );
                            callback.Invoke( new AsyncResult<SurveySectionMeta>( new ParseException( response ) ) );
                            return;
                        }
                        callback.Invoke( new AsyncResult<SurveySectionMeta>( meta ) );
                        return;
                    }
                    // Exception case where status is protocol error.
                    if ( args.Error is System.Net.WebException )
                    {
                        var exception = ( System.Net.WebException )args.Error;
                        if ( exception.Status == System.Net.WebExceptionStatus.ProtocolError )
                        {
                            // Handle http 400, 401, and 403 responses.
                            switch ( ( ( System.Net.HttpWebResponse )exception.Response ).StatusCode )
                            {
                                // The same three status codes as CreateSurveySection are mapped. A
                                // 404 is reported as a server error.
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine( "-RED- PatchSurveySection : Bad Request" );
                                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new BadRequestException( exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- PatchSurveySection : UnAuthorized");
                                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new InvalidSessionException( AuthorizationKey, exception ) ) );
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine( "--RED-- PatchSurveySection : Forbidden" );
                                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new AuthorizationException( exception ) ) );
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
                    System.Diagnostics.Debug.WriteLine("--RED-- Section Patch Failed");
                    System.Diagnostics.Debug.WriteLine( "--RED-- PatchSurveySection : Server Error" );
                    // Catches every failure not mapped above.
                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new ServerErrorException( url, args.Error ) ) );
                }
                catch ( Exception ex )
                {
                    System.Diagnostics.Debug.WriteLine( "--RED-- PatchSurveySection : Server Error2" );
                    // Covers exceptions raised while handling the reply.
                    callback.Invoke( new AsyncResult<SurveySectionMeta>( new ServerErrorException( url, ex ) ) );
                }
            }, url, PATCH_METHOD, requestBodyString, true );
        }

        /// <summary>
        /// Deletes a section from a survey group and resolves to true on success.
        /// </summary>
        public Task<AsyncResult<bool>> DeleteSurveySection(string surveyGroupId, string sectionId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            DeleteSurveySection(r => tcs.TrySetResult(r), surveyGroupId, sectionId );
            return tcs.Task;
        }

        /// <summary>
        /// Sends a DELETE with an empty body. Any reply without an error counts as success, and the
        /// body is not read.
        /// </summary>
        private void DeleteSurveySection(Action<AsyncResult<bool>> callback, string surveyGroupId, string sectionId)
        {
            // Both ids are escaped, as in PatchSurveySection, giving "A/surveyGroup/G/sections/S".
            var url = String.Format("{0}/surveyGroup/{1}/sections/{2}", apiUrl, Uri.EscapeDataString(surveyGroupId), Uri.EscapeDataString(sectionId));
            UploadStringAsync(args =>
            {
                try
                {
                    // Success case when no error
                    if (args.Error == null)
                    {
                        System.Diagnostics.Debug.WriteLine("--WHITE-- Section Delete Success");
                        callback.Invoke(new AsyncResult<bool>(true));
                        return;
                    }
                    // Exception case where status is protocol error.
                    if (args.Error is System.Net.WebException)
                    {
                        var exception = (System.Net.WebException)args.Error;
                        if (exception.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // Handle http 400, 401, and 403 responses.
                            switch (((System.Net.HttpWebResponse)exception.Response).StatusCode)
                            {
                                // Only 400, 401 and 403 are mapped. A 404 for a missing section
                                // reaches the ServerErrorException path.
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine("-RED- DeleteSurveySection : Bad Request");
                                    callback.Invoke(new AsyncResult<bool>(new BadRequestException(exception)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- DeleteSurveySection : UnAuthorized");
                                    callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine("--RED-- DeleteSurveySection : Forbidden");
                                    callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exception)));
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
                    System.Diagnostics.Debug.WriteLine("--RED-- Section Delete Fail");
                    // Non-protocol failures and unlisted status codes are logged here before being
                    // wrapped.
                    System.Diagnostics.Debug.WriteLine("--RED-- DeleteSurveySection : Server Error");
                    // The error is wrapped here as it was reported in args.Error.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                       System.Diagnostics.Debug.WriteLine("--RED-- DeleteSurveySection : Server Error2");
                       // Exceptions from the handler itself are wrapped with the URL in the same
                       // way.
                       callback.Invoke( new AsyncResult<bool>( new ServerErrorException( url, ex ) ) );
                }
            }, url, DELETE_METHOD, "", true );
        }

        /// <summary>
        /// Attaches a reference to a section. fileId and chapterId are both optional and default to
        /// null; only those that are set go into the query string.
        /// </summary>
        public Task<AsyncResult<bool>> AttachReferenceDocumentToSection(string surveyGroupId, string sectionId, string fileId = null, string chapterId = null)
        {
            var tcs = new TaskCompletionSource<AsyncResult<bool>>();
            AttachReferenceDocumentToSection(r => tcs.TrySetResult(r), surveyGroupId, sectionId, fileId, chapterId );
            return tcs.Task;
        }

        /// <summary>
        /// Sends a PUT with an empty body, so the reference is identified only by the query
        /// parameters.
        /// </summary>
        private void AttachReferenceDocumentToSection(Action<AsyncResult<bool>> callback, string surveyGroupId, string sectionId, string fileId = null, string chapterId = null)
        {
            // The fixed part always ends with "/references/?", so the query string starts right
            // after it even when no parameter follows.
            StringBuilder sb = new StringBuilder(apiUrl)
                .Append("/surveyGroup/").Append(Uri.EscapeDataString(surveyGroupId))
                .Append("/sections/").Append(Uri.EscapeDataString(sectionId))
                .Append("/references/?");
            // Null and empty fileId are treated alike and omitted.
            if (!string.IsNullOrEmpty(fileId))
            {
                sb.Append("fileId=").Append(Uri.EscapeDataString(fileId));
            }
            if (!string.IsNullOrEmpty(chapterId))
            {
                // The ampersand is added only when fileId was written, so the query never begins
                // with "&". For example, fileId "f" with chapterId "c" gives
                // "?fileId=f&chapterId=c", chapterId alone gives "?chapterId=c", and neither
                // leaves the URL ending in "?".
                var separator = !string.IsNullOrEmpty(fileId) ? "&chapterId=" : "chapterId=";
                sb.Append(separator).Append(Uri.EscapeDataString(chapterId));
            }

            // The URL is built once, so the error results below carry the same URL that was
            // requested.
            var url = sb.ToString();
            UploadStringAsync(args =>
            {
                try
                {
                    // Success case when no error
                    if (args.Error == null)
                    {
                        System.Diagnostics.Debug.WriteLine("--WHITE-- AttachDocument Success");
                        // Success is any reply without an error. The response is not inspected.
                        callback.Invoke(new AsyncResult<bool>(true));
                        return;
                    }
                    // Exception case where status is protocol error.
                    if (args.Error is System.Net.WebException)
                    {
                        var exception = (System.Net.WebException)args.Error;
                        if (exception.Status == System.Net.WebExceptionStatus.ProtocolError)
                        {
                            // Handle http 400, 401, 403, and 404 responses.
                            switch (((System.Net.HttpWebResponse)exception.Response).StatusCode)
                            {
                                case System.Net.HttpStatusCode.BadRequest:
                                    System.Diagnostics.Debug.WriteLine("-RED- AttachDocument : Bad Request");
                                    callback.Invoke(new AsyncResult<bool>(new BadRequestException(exception)));
                                    return;
                                case System.Net.HttpStatusCode.Unauthorized:
                                    System.Diagnostics.Debug.WriteLine($"-RED- AttachDocument : UnAuthorized");
                                    callback.Invoke(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, exception)));
                                    return;
                                case System.Net.HttpStatusCode.Forbidden:
                                    System.Diagnostics.Debug.WriteLine("--RED-- AttachDocument : Forbidden");
                                    callback.Invoke(new AsyncResult<bool>(new AuthorizationException(exception)));
                                    return;
                                case System.Net.HttpStatusCode.NotFound:
                                    System.Diagnostics.Debug.WriteLine("--RED-- AttachDocument : Not Found");
                                    // A 404 here maps to NotFoundException, which names neither
                                    // the file nor the chapter.
                                    callback.Invoke(new AsyncResult<bool>(new NotFoundException(exception)));
                                    return;
                            }
                        }
                    }
                    // Exception from network or other reason.
                    System.Diagnostics.Debug.WriteLine("--RED-- AttachDocument : Server Error");
                    // All unmapped errors are reported as ServerErrorException with the full URL,
                    // query string included.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("--RED-- AttachDocument : Server Error2");
                    // Exceptions thrown inside the handler are reported the same way.
                    callback.Invoke(new AsyncResult<bool>(new ServerErrorException(url, ex)));
                }
            }, url, PUT_METHOD, "", true);
        }
    }
}
