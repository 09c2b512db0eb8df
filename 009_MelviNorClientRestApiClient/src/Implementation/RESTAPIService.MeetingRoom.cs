/*
 * Creates and patches meeting rooms through the REST API under apiUrl/meetingrooms, and updates a
 * meeting room key. Each public method creates a TaskCompletionSource, passes a completion
 * callback to a private callback-based overload, and returns the task. The private overloads build
 * the URL and a JSON body, then call UploadStringAsync with POST or PATCH. When the request
 * finishes, a completion lambda turns the outcome into an AsyncResult. A successful body is
 * decoded as UTF-8 and parsed into a MeetingRoomMeta. HTTP protocol errors are mapped by status
 * code to specific exception types, and all other failures, including anything thrown while
 * handling the response, become ServerErrorException. The only instance state read here is apiUrl
 * and AuthorizationKey.
 */
using System;
using System.Collections.Generic;
using System.Net;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.NetworkFramework;
using System.Threading.Tasks;

namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {

        #region Public methods for MeetingRoom
        /// <summary>
        /// The returned task always completes with an AsyncResult, whether the request succeeded or
        /// failed, so callers inspect the result instead of catching a faulted task. TrySetResult
        /// ignores a second completion: if the callback throws inside the handler's try block, the
        /// catch block calls it again, and that second call does nothing.
        /// </summary>
        public Task<AsyncResult<MeetingRoomMeta>> CreateMeetingRoom(MeetingRoomMeta roomMeta)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingRoomMeta>>();
            CreateMeetingRoom((s) => { tcs.TrySetResult(s); }, roomMeta);
            return tcs.Task;
        }

        /// <summary>
        /// Builds the room from separate optional parts. Any of them may be null. If all four are
        /// null, the request is still sent, with an empty details object as its body (see the
        /// private overload below).
        /// </summary>
        public Task<AsyncResult<MeetingRoomMeta>> CreateMeetingRoom(MeetingRoomOwnerMeta meetingRoomOwnerMeta = null, 
            MeetingRoomTypeMeta meetingRoomTypeMeta = null, 
            MeetingRoomConferenceTypeMeta meetingRoomConferenceTypeMeta = null, 
            List<MeetingParticipantsMeta> meetingRoomParticipantsMeta = null)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingRoomMeta>>();
            CreateMeetingRoom((s) => { tcs.TrySetResult(s); }, meetingRoomOwnerMeta, meetingRoomTypeMeta, meetingRoomConferenceTypeMeta, meetingRoomParticipantsMeta);
            return tcs.Task;
        }

        /// <summary>
        /// Posts a complete MeetingRoomMeta as the request body. roomMeta is serialized with ToJSON
        /// before any request starts, so a null roomMeta throws here, synchronously, out of the
        /// public wrapper, instead of being reported through the callback.
        /// </summary>
        private void CreateMeetingRoom(Action<AsyncResult<MeetingRoomMeta>> callback, MeetingRoomMeta roomMeta)
        {
            string url = $"{this.apiUrl}/meetingrooms";
            string requestBody = roomMeta.ToJSON();
            // This lambda runs when the upload finishes. Each branch below ends by calling
            // callback with either a parsed room or an exception wrapped in AsyncResult.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // args.Result holds the raw response bytes, which are read as UTF-8 text
                        // before JSON parsing.
                        string responseString = System.Text.Encoding.UTF8.GetString(args.Result);
                        MeetingRoomMeta newMeeting = MeetingRoomMeta.FromJSON(responseString);
                        // FromJSON returning null means the body could not be turned into a room.
                        // The raw text is kept in the ParseException so the unexpected payload can
                        // be inspected.
                        if (newMeeting == null)
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ParseException(responseString)));
                            return;
                        }
                        callback(new AsyncResult<MeetingRoomMeta>(newMeeting, false));
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webException = (WebException)args.Error;
                        // Only a ProtocolError status means the server actually answered with an
                        // HTTP status. Timeouts, connection failures and similar errors have no
                        // such response, so they skip the cast below and go to the else branch.
                        if (webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            // The response is cast to HttpWebResponse to read its status code. For
                            // example, a 403 reply reaches the Forbidden case and becomes an
                            // AuthorizationException.
                            HttpStatusCode responseStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
                            switch (responseStatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    // A 401 reply means the session was rejected. The current
                                    // AuthorizationKey is passed along so the caller can tell
                                    // which key failed.
                                    callback(new AsyncResult<MeetingRoomMeta>(new InvalidSessionException(this.AuthorizationKey, webException)));
                                    break;
                                case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingRoomMeta>(new AuthorizationException(webException)));
                                    break;
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<MeetingRoomMeta>(new BadRequestException(webException)));
                                    break;
                                case HttpStatusCode.RequestEntityTooLarge:
                                    // A 413 reply is mapped to TooManyRequestException, which is
                                    // constructed with null rather than with webException.
                                    callback(new AsyncResult<MeetingRoomMeta>(new TooManyRequestException(null)));
                                    break;
                                case HttpStatusCode.NotFound:
                                    // For a 404 reply, the whole error body is read and parsed as
                                    // AccessFilesFailedResponseMeta. If reading or parsing throws,
                                    // the outer catch reports a ServerErrorException instead of a
                                    // FileAccessException.
                                    AccessFilesFailedResponseMeta response = AccessFilesFailedResponseMeta.FromJSON(new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd());
                                    callback(new AsyncResult<MeetingRoomMeta>(new FileAccessException(webException, response)));
                                    break;

                                case HttpStatusCode.NotAcceptable:
                                    // A 406 reply is handled exactly like a 404: its body is
                                    // parsed and a FileAccessException is built from it.
                                    AccessFilesFailedResponseMeta exceptionDescription = AccessFilesFailedResponseMeta.FromJSON(new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd());
                                    callback(new AsyncResult<MeetingRoomMeta>(new FileAccessException(webException, exceptionDescription)));
                                    break;                                

                                // 402 and 405 share one branch. It yields the same exception type
                                // as the default case; it passes webException directly, which here
                                // is the same object as args.Error.
                                case HttpStatusCode.PaymentRequired:
                                case HttpStatusCode.MethodNotAllowed:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, webException)));
                                    break;

                                case HttpStatusCode.LengthRequired:
                                    // A 411 reply becomes a TagNotExistException.
                                    callback(new AsyncResult<MeetingRoomMeta>(new TagNotExistException(webException)));
                                    break;

                                default:
                                    // Any status not listed above, such as 409 or 500, becomes a
                                    // ServerErrorException that records the request URL.
                                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                                    break;
                            }
                        }
                        else
                        {
                            // The error was a WebException without an HTTP status, for example a
                            // timeout or a failed connection.
                            callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    else
                    {
                        // The error was not a WebException at all. It is still wrapped with the
                        // URL, so callers only ever receive AsyncResult failures.
                        callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    // Anything thrown while handling the response lands here: UTF-8 decoding, JSON
                    // parsing, reading the error stream, or the callback itself. It is reported as
                    // a ServerErrorException with the URL.
                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, requestBody, true);
        }

        /// <summary>
        /// Builds a MeetingRoomDetailsMeta from the optional parts. Each non-null argument creates
        /// the details object if it does not exist yet, then sets one field. For example, passing
        /// only meetingRoomTypeMeta produces details whose Type is set and whose other fields keep
        /// their defaults.
        /// </summary>
        private void CreateMeetingRoom(Action<AsyncResult<MeetingRoomMeta>> callback, 
            MeetingRoomOwnerMeta meetingRoomOwnerMeta = null, 
            MeetingRoomTypeMeta meetingRoomTypeMeta = null,
            MeetingRoomConferenceTypeMeta meetingRoomConferenceTypeMeta = null,
            List<MeetingParticipantsMeta> meetingRoomParticipantsMeta = null)
        {
            string url = $"{this.apiUrl}/meetingrooms";
            MeetingRoomDetailsMeta meetingRoomDetailsMeta = null;
            if (meetingRoomOwnerMeta != null)
            {
                meetingRoomDetailsMeta = new MeetingRoomDetailsMeta();
                // Only OwnerID is copied from the owner object. Nothing else on it reaches the
                // request.
                meetingRoomDetailsMeta.OwnerID = meetingRoomOwnerMeta.OwnerID;
            }
            if(meetingRoomTypeMeta != null)
            {
                meetingRoomDetailsMeta = meetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                meetingRoomDetailsMeta.Type = meetingRoomTypeMeta.Type;
            }
            if(meetingRoomConferenceTypeMeta != null)
            {
                meetingRoomDetailsMeta = meetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                meetingRoomDetailsMeta.MeetingType = meetingRoomConferenceTypeMeta.MeetingType;
            }
            if(meetingRoomParticipantsMeta != null)
            {
                meetingRoomDetailsMeta = meetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                // A new list receives the caller's participants, so the details object does not
                // share the caller's list instance. The participant objects themselves are the
                // same references.
                meetingRoomDetailsMeta.Participants = new List<MeetingParticipantsMeta>();
                meetingRoomDetailsMeta.Participants.AddRange(meetingRoomParticipantsMeta);
            }
           
            // If every argument was null, an empty details object is created here, so the POST
            // always carries a serialized body.
            meetingRoomDetailsMeta = meetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
            string requestBody = meetingRoomDetailsMeta.ToJSON();
            
            // The completion handling matches the full-meta overload, but fewer statuses get their
            // own case. Here 405, 406 and 411 fall through to the default ServerErrorException.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string responseString = System.Text.Encoding.UTF8.GetString(args.Result);
                        MeetingRoomMeta newMeeting = MeetingRoomMeta.FromJSON(responseString);
                        if (newMeeting == null)
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ParseException(responseString)));
                            return;
                        }
                        callback(new AsyncResult<MeetingRoomMeta>(newMeeting, false));
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webException = (WebException)args.Error;
                        if (webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode responseStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
                            switch (responseStatusCode)
                            {
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<MeetingRoomMeta>(new BadRequestException(webException)));
                                    break;
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<MeetingRoomMeta>(new InvalidSessionException(this.AuthorizationKey, webException)));
                                    break;
                                case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingRoomMeta>(new AuthorizationException(webException)));
                                    break;
                                case HttpStatusCode.NotFound:
                                    AccessFilesFailedResponseMeta response = AccessFilesFailedResponseMeta.FromJSON(new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd());
                                    callback(new AsyncResult<MeetingRoomMeta>(new FileAccessException(webException, response)));
                                    break;
                                case HttpStatusCode.RequestEntityTooLarge:
                                    callback(new AsyncResult<MeetingRoomMeta>(new TooManyRequestException(null)));
                                    break;

								// A 402 reply yields the same exception type as the default case.
								// The only difference is that webException is passed instead of
								// args.Error, and both refer to the same object here.
								case HttpStatusCode.PaymentRequired:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, webException)));
                                    break;

                                default:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                                    break;
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    else
                    {
                        callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, requestBody, true);
        }

        /// <summary>
        /// Patches a room by sending whole before and after snapshots. The outcome is returned as
        /// an AsyncResult rather than as a faulted task.
        /// </summary>
        public Task<AsyncResult<MeetingRoomMeta>> PatchMeetingRoom(MeetingRoomMeta originalMeetingRoomMeta, MeetingRoomMeta changedMeetingRoomMeta, string userId = null)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingRoomMeta>>();
            PatchMeetingRoom((s) => { tcs.TrySetResult(s); }, originalMeetingRoomMeta, changedMeetingRoomMeta, userId);
            return tcs.Task;
        }
        /// <summary>
        /// Same request as PatchMeetingRoom, but the task is typed to MeetingRoomMeta. Each
        /// AsyncResult is handed to TrySetTaskResult together with the task source, and that method
        /// decides how the task completes.
        /// </summary>
        public Task<MeetingRoomMeta> PatchMeetingRoomAsync(MeetingRoomMeta originalMeetingRoomMeta, MeetingRoomMeta changedMeetingRoomMeta, string userId = null)
        {
            var tcs = new TaskCompletionSource<MeetingRoomMeta>();
            PatchMeetingRoom((s) => { TrySetTaskResult<MeetingRoomMeta>(tcs, s); }, originalMeetingRoomMeta, changedMeetingRoomMeta, userId);
            return tcs.Task;
        }

        /// <summary>
        /// Patches selected detail fields of the room identified by roomId. Each field has an
        /// original and a changed argument. Leaving one null omits that field from the
        /// corresponding Before or After side of the patch.
        /// </summary>
        public Task<MeetingRoomMeta> PatchMeetingRoomAsync(string roomId, MeetingRoomConferenceTypeMeta origMeetingRoomConferenceType = null,
                                                                     MeetingRoomConferenceTypeMeta changeMeetingRoomConferenceType = null,
                                                                     MeetingParticipantsListDisplayMeta origMeetingRoomParticipantsListDisplay = null,
                                                                     MeetingParticipantsListDisplayMeta changeMeetingRoomParticipantsListDisplay = null,
                                                                     List<MeetingParticipantsMeta> origMeetingRoomParticipants = null,
                                                                     List<MeetingParticipantsMeta> changeMeetingRoomParticipants = null)
        {
            var tcs = new TaskCompletionSource<MeetingRoomMeta>();
            PatchMeetingRoom((s) => { TrySetTaskResult<MeetingRoomMeta>(tcs, s); }, roomId, origMeetingRoomConferenceType, changeMeetingRoomConferenceType, origMeetingRoomParticipantsListDisplay, changeMeetingRoomParticipantsListDisplay, origMeetingRoomParticipants, changeMeetingRoomParticipants);
            return tcs.Task;
        }
        
        /// <summary>
        /// The URL uses RoomID from changedMeetingRoomMeta, so that argument must be non-null and
        /// carry the room's id. originalMeetingRoomMeta is only serialized into Before and may be
        /// null.
        /// </summary>
        private void PatchMeetingRoom(Action<AsyncResult<MeetingRoomMeta>> callback, MeetingRoomMeta originalMeetingRoomMeta, MeetingRoomMeta changedMeetingRoomMeta, string userId = null)
        {
            string url = $"{this.apiUrl}/meetingrooms/{changedMeetingRoomMeta.RoomID}";
            if (userId != null)
            {
                // userId is appended verbatim as the only query parameter. For example, "u1" gives
                // .../meetingrooms/{RoomID}?userId=u1.
                url = url + "?userId=" + userId;
            }
            
            // Both snapshots go into a single MeetingRoomPatchMeta, serialized as Before and After
            // in one JSON body.
            var patch = new MeetingRoomPatchMeta();
            patch.Before = originalMeetingRoomMeta;
            patch.After = changedMeetingRoomMeta;
            
            string requestBody = patch.ToJSON();
            
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string responseString = System.Text.Encoding.UTF8.GetString(args.Result);
                        MeetingRoomMeta updateMeetingMeta = MeetingRoomMeta.FromJSON(responseString);
                        if (updateMeetingMeta == null)
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ParseException(responseString)));
                            return;
                        }
                        callback(new AsyncResult<MeetingRoomMeta>(updateMeetingMeta, false));
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webException = (WebException)args.Error;
                        if (webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode responseStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
                            switch (responseStatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<MeetingRoomMeta>(new InvalidSessionException(this.AuthorizationKey, webException)));
                                    break;
                                case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingRoomMeta>(new AuthorizationException(webException)));
                                    break;
                                case HttpStatusCode.NotFound:
                                    // The 404 body is read once into a string so it can be both
                                    // shape-checked and parsed from the same text.
                                    string responseBody = new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd();
                                    // This checks shape only, not validity. A body that starts
                                    // with { and ends with }, or starts with [ and ends with ],
                                    // counts as JSON. For example, {"error":"x"} passes, while
                                    // "Not Found", an empty body, or a body with leading
                                    // whitespace fails.
                                    bool hasJSONStructure = ((responseBody.StartsWith("{") && responseBody.EndsWith("}")) || (responseBody.StartsWith("[") && responseBody.EndsWith("]")));
                                    if (hasJSONStructure)
                                    {
                                        AccessFilesFailedResponseMeta response = AccessFilesFailedResponseMeta.FromJSON(responseBody);
                                        FileAccessException accessFilesFailedException = new FileAccessException(webException, response);
                                        // When the body looks like JSON, the InvalidIDException
                                        // carries the parsed server description.
                                        callback(new AsyncResult<MeetingRoomMeta>(new InvalidIDException(webException, response)));
                                    }
                                    else
                                    {
                                        // When the body does not look like JSON, the
                                        // InvalidIDException is built from the room id that was
                                        // requested.
                                        callback(new AsyncResult<MeetingRoomMeta>(new InvalidIDException(changedMeetingRoomMeta.RoomID, webException)));
                                    }
                                    break;
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<MeetingRoomMeta>(new BadRequestException(webException)));
                                    break;
                                case HttpStatusCode.RequestEntityTooLarge:
                                    // Unlike the create methods, the 413 mapping here passes
                                    // webException to TooManyRequestException.
                                    callback(new AsyncResult<MeetingRoomMeta>(new TooManyRequestException(webException)));
                                    break;
                                // Only the two patch overloads map 409 to ConflictException. The
                                // create methods send 409 to their default case.
                                case HttpStatusCode.Conflict:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ConflictException(webException)));
                                    break;
                                case HttpStatusCode.NotAcceptable:
                                    // A 406 reply is parsed into a FileAccessException, the same
                                    // way the full-meta create overload does it.
                                    AccessFilesFailedResponseMeta exceptionDescription = AccessFilesFailedResponseMeta.FromJSON(new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd());
                                    callback(new AsyncResult<MeetingRoomMeta>(new FileAccessException(webException, exceptionDescription)));
                                    break;
                                case HttpStatusCode.LengthRequired:
                                    // A 411 reply becomes a TagNotExistException, matching the
                                    // full-meta create overload.
                                    callback(new AsyncResult<MeetingRoomMeta>(new TagNotExistException(webException)));
                                    break;
                                default:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                                    break;
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    else
                    {
                        callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, ex)));
                }
            }, url, PATCH_METHOD, requestBody, true);
        }

        /// <summary>
        /// Builds two separate MeetingRoomDetailsMeta objects, one for Before and one for After.
        /// Each side stays null unless at least one of its three arguments is non-null, and no
        /// empty object is forced as it is on create. For example, passing only
        /// changeMeetingRoomConferenceType gives Before null and an After with only MeetingType
        /// set.
        /// </summary>
        private void PatchMeetingRoom(Action<AsyncResult<MeetingRoomMeta>> callback, string roomId, MeetingRoomConferenceTypeMeta origMeetingRoomConferenceType = null, 
                                                                                                    MeetingRoomConferenceTypeMeta changeMeetingRoomConferenceType = null,
                                                                                                    MeetingParticipantsListDisplayMeta origMeetingRoomParticipantsListDisplay = null,
                                                                                                    MeetingParticipantsListDisplayMeta changeMeetingRoomParticipantsListDisplay = null,
                                                                                                    List<MeetingParticipantsMeta> origMeetingRoomParticipants = null,
                                                                                                    List<MeetingParticipantsMeta> changeMeetingRoomParticipants = null)
        {
            // roomId is inserted into the path as given.
            string url = $"{this.apiUrl}/meetingrooms/{roomId}";

            MeetingRoomDetailsMeta origMeetingRoomDetailsMeta = null;

            if (origMeetingRoomConferenceType != null)
            {
                origMeetingRoomDetailsMeta = origMeetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                origMeetingRoomDetailsMeta.MeetingType = origMeetingRoomConferenceType.MeetingType;
            }
            if (origMeetingRoomParticipantsListDisplay != null)
            {
                origMeetingRoomDetailsMeta = origMeetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                origMeetingRoomDetailsMeta.ParticipantsListDisplay = origMeetingRoomParticipantsListDisplay.ParticipantsListDisplay;
            }
            if (origMeetingRoomParticipants != null)
            {
                origMeetingRoomDetailsMeta = origMeetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                // A new list holds the original participants, so the details object does not share
                // the caller's list.
                origMeetingRoomDetailsMeta.Participants = new List<MeetingParticipantsMeta>();
                origMeetingRoomDetailsMeta.Participants.AddRange(origMeetingRoomParticipants);
            }

            MeetingRoomDetailsMeta changeMeetingRoomDetailsMeta = null;
            if (changeMeetingRoomConferenceType != null)
            {
                changeMeetingRoomDetailsMeta = changeMeetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                changeMeetingRoomDetailsMeta.MeetingType = changeMeetingRoomConferenceType.MeetingType;
            }
            if (changeMeetingRoomParticipantsListDisplay != null)
            {
                changeMeetingRoomDetailsMeta = changeMeetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                changeMeetingRoomDetailsMeta.ParticipantsListDisplay = changeMeetingRoomParticipantsListDisplay.ParticipantsListDisplay;
            }
            if(changeMeetingRoomParticipants != null)
            {
                changeMeetingRoomDetailsMeta = changeMeetingRoomDetailsMeta ?? new MeetingRoomDetailsMeta();
                // A new list holds the changed participants, for the same reason as on the
                // original side.
                changeMeetingRoomDetailsMeta.Participants = new List<MeetingParticipantsMeta>();
                changeMeetingRoomDetailsMeta.Participants.AddRange(changeMeetingRoomParticipants);
            }

            // The patch is serialized and sent even if both sides are null.
            MeetingRoomPatchDetailsMeta patch = new MeetingRoomPatchDetailsMeta();
            patch.Before = origMeetingRoomDetailsMeta;
            patch.After = changeMeetingRoomDetailsMeta;

            string requestBody = patch.ToJSON();

            // The completion handling mirrors the snapshot-based patch. Here 406 and 411 have no
            // case of their own and reach the default ServerErrorException.
            UploadStringAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string responseString = System.Text.Encoding.UTF8.GetString(args.Result);
                        MeetingRoomMeta updateMeetingMeta = MeetingRoomMeta.FromJSON(responseString);
                        if (updateMeetingMeta == null)
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ParseException(responseString)));
                            return;
                        }
                        callback(new AsyncResult<MeetingRoomMeta>(updateMeetingMeta, false));
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webException = (WebException)args.Error;
                        if (webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode responseStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
                            switch (responseStatusCode)
                            {
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<MeetingRoomMeta>(new BadRequestException(webException)));
                                    break;
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<MeetingRoomMeta>(new InvalidSessionException(this.AuthorizationKey, webException)));
                                    break;
                                case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingRoomMeta>(new AuthorizationException(webException)));
                                    break;
                                case HttpStatusCode.NotFound:
                                    string responseBody = new System.IO.StreamReader(webException.Response.GetResponseStream()).ReadToEnd();
                                    // This is the same shape-only JSON check as in the
                                    // snapshot-based patch. A body that fails it leads to an
                                    // InvalidIDException built from roomId.
                                    bool hasJSONStructure = ((responseBody.StartsWith("{") && responseBody.EndsWith("}")) || (responseBody.StartsWith("[") && responseBody.EndsWith("]")));
                                    if (hasJSONStructure)
                                    {
                                        AccessFilesFailedResponseMeta response = AccessFilesFailedResponseMeta.FromJSON(responseBody);
                                        FileAccessException accessFilesFailedException = new FileAccessException(webException, response);
                                        callback(new AsyncResult<MeetingRoomMeta>(new InvalidIDException(webException, response)));
                                    }
                                    else
                                    {
                                        // Without a JSON-shaped body, the requested roomId is the
                                        // only identifying detail put into the exception.
                                        callback(new AsyncResult<MeetingRoomMeta>(new InvalidIDException(roomId, webException)));
                                    }
                                    break;
                                case HttpStatusCode.Conflict:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ConflictException(webException)));
                                    break;
                                case HttpStatusCode.RequestEntityTooLarge:
                                    callback(new AsyncResult<MeetingRoomMeta>(new TooManyRequestException(webException)));
                                    break;
                                default:
                                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                                    break;
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                    else
                    {
                        callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, args.Error)));
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<MeetingRoomMeta>(new ServerErrorException(url, ex)));
                }
            }, url, PATCH_METHOD, requestBody, true);
        }      

        /// <summary>
        /// Patches a meeting room key using original and changed MeetingKeyMeta values, with the
        /// room given separately by roomId. The task completes with an AsyncResult of
        /// MeetingKeyResponseMeta through the same TaskCompletionSource pattern as the other
        /// wrappers.
        /// </summary>
        public Task<AsyncResult<MeetingKeyResponseMeta>> PatchMeetingRoomKey(MeetingKeyMeta originalMeetingRoomMeta, MeetingKeyMeta changedMeetingRoomMeta, string roomId)
        {
            var tcs = new TaskCompletionSource<AsyncResult<MeetingKeyResponseMeta>>();
            PatchMeetingRoomKey((s) => { tcs.TrySetResult(s); }, originalMeetingRoomMeta, changedMeetingRoomMeta, roomId);
            return tcs.Task;
        }
        #endregion
    }
}
