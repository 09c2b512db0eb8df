/*
 * Implements the meeting-room, user-portal, thumbnail and user-directory calls of the REST client.
 * Each callback-style method builds a URL from apiUrl and its IDs, starts a request through one of
 * the shared transfer helpers (DownloadDataAsync, UploadStringAsync, UploadDataAsync or
 * DownloadFileAsync), and turns the completion args into an AsyncResult passed to the caller's
 * callback. That result holds either the parsed value, a ParseException, an exception chosen by
 * HTTP status, or a ServerErrorException for anything else. The Task-returning overloads wrap the
 * callback versions in a TaskCompletionSource; several set the AsyncResult itself as the task
 * result, so failures arrive as values rather than as faulted tasks. The methods share no state of
 * their own beyond reading apiUrl, UserID, SessionID and AuthorizationKey.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Utilities;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.NetworkFramework;

namespace MelviNor.Client.RestApiClient.Implementation
{
	public partial class RESTAPIService : IAPIService, IDisposable
	{
		/// <summary>
		/// Asks the server to reserve roomID for the current user and reports the meetings the
		/// server returns. force is written into the query through bool formatting, so it arrives
		/// as "True" or "False".
		/// </summary>
		private void ReserveMeetingInMeetingRoom(Action <AsyncResult<IEnumerable<MeetingMeta>>> callback, string roomID, bool force)
		{
			// For roomID "R1" and force false this yields
			// "{apiUrl}/meetingrooms/R1/reserve?userId={UserID}&force=False"; roomID is inserted
			// as given, without escaping.
			string url = string.Format("{0}/meetingrooms/{1}/reserve?userId={2}&force={3}", this.apiUrl, roomID, this.UserID, force);

			this.DownloadDataAsync((args) =>
			{
				try
				{
					if (args.Error == null)
					{
						// The response body is decoded as UTF-8 before it is parsed as JSON.
						string result = UTF8Encoding.UTF8.GetString(args.Result);

						List<MeetingMeta> retVal = MeetingMeta.FromJSONToList(result);
						// A null list is how FromJSONToList signals unparseable text here, so the
						// raw body goes into ParseException for diagnosis.
						if (retVal == null)
						{
							callback(new AsyncResult<IEnumerable<MeetingMeta>>(new ParseException(result)));
							return;
						}

						// Null entries are dropped. Where is lazy, so the filtering runs when the
						// caller enumerates the result, not inside this handler.
						IEnumerable < MeetingMeta > retVal_final = retVal.Where(meeting => meeting != null);

						callback(new AsyncResult<IEnumerable<MeetingMeta>>(retVal_final));
						return;
					}
					else if (args.Error is WebException)
					{
						WebException webEx = (WebException)args.Error;
						// Only ProtocolError means the server sent an HTTP response with a status
						// code; timeouts, connection and name-resolution failures skip the switch
						// and reach the generic fallback below.
						if (webEx.Status == WebExceptionStatus.ProtocolError)
						{
							// If Response is not an HttpWebResponse, this cast throws, and the
							// catch block reports that as a ServerErrorException.
							HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;
							switch (httpCode)
							{
								case HttpStatusCode.Unauthorized:
									// A 401 is reported as an invalid session tied to the current
									// AuthorizationKey, so callers can tell an expired login apart
									// from other errors.
									callback(new AsyncResult<IEnumerable<MeetingMeta>>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
									return;

								case HttpStatusCode.Forbidden:
									callback(new AsyncResult<IEnumerable<MeetingMeta>>(new AuthorizationException(webEx)));
									return;

								case HttpStatusCode.NotFound:
									callback(new AsyncResult<IEnumerable<MeetingMeta>>(new InvalidIDException(this.UserID, args.Error)));
									return;

								// A 409 carries a JSON list of the meetings that clash with the
								// reservation. That list is attached to the exception so the
								// caller can show what blocks the room.
								case HttpStatusCode.Conflict:
									string result = "";
									// The cast assumes the response stream is a MemoryStream; the
									// bytes are copied into a new stream before being read. Any
									// other stream type makes the cast throw and ends in the catch
									// block.
									using (MemoryStream memStream = new MemoryStream(((MemoryStream)webEx.Response.GetResponseStream()).ToArray()))
									using (StreamReader str = new StreamReader(memStream))
									{
										result = str.ReadToEnd();
									}

									// The parsed list is passed on as-is, so it may be null when
									// the conflict body cannot be parsed.
									List<MeetingMeta> retVal=MeetingMeta.FromJSONToList(result);

										callback(new AsyncResult<IEnumerable<MeetingMeta>>(new ConflictedMeetingRoomScheduleException(webEx, retVal)));

									return;

								// A 412 body is read straight from the response stream and parsed
								// as a list of double-booking failures for DoubleBookingException.
								case HttpStatusCode.PreconditionFailed:

									var doubleBookingResponseList = DoubleBookingFailedResponseMeta.FromJSONToList(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
										callback(new AsyncResult<IEnumerable<MeetingMeta>>(new DoubleBookingException(webEx,doubleBookingResponseList)));
									return;
							}
						}
					}
					// Reached by any unmatched status, any non-protocol WebException and any
					// non-WebException error.
					callback(new AsyncResult<IEnumerable<MeetingMeta>>(new ServerErrorException(url, args.Error)));
				}
				catch (Exception e)
				{
					// Any exception thrown inside the try block is caught here and reported as a
					// ServerErrorException. This includes parse failures, failed casts and
					// exceptions raised by the callback itself.
					callback(new AsyncResult<IEnumerable<MeetingMeta>>(new ServerErrorException(url, e)));
				}
			}, url, true, 0);
		}

        /// <summary>
        /// Task form of the attach call. It passes null for apiKey and forwards the other
        /// arguments, so the task completes when the callback fires.
        /// </summary>
        public Task<string> AttachFileToMeetingRoom(string roomId, string fileId, string categoryMeta, string sourceMeeting = null, string sourceMeetingRoom = null, bool isConfidential = false, bool shareEnabled = true)
        {
            var TCS = new TaskCompletionSource<string>();
            this.AttachFileToMeetingRoom((s) => { TrySetTaskResult<string>(TCS, s); }, roomId, fileId, categoryMeta, sourceMeeting, null, sourceMeetingRoom, isConfidential, shareEnabled);
            return TCS.Task;
        }

        /// <summary>
        /// Links an existing file to a meeting room by sending a PUT whose JSON body describes how
        /// the file is attached. On success it reports the FileID from the server's FileMeta.
        /// </summary>
        public void AttachFileToMeetingRoom(Action<AsyncResult<string>> callback, string roomId, string fileId, string categoryMeta, string sourceMeeting, string apiKey = null, string sourceMeetingRoom = null, bool isConfidential = false, bool shareEnabled = true)
		{
			string url = string.Format("{0}/meetingrooms/{1}/files/{2}", this.apiUrl, roomId, fileId);
            // IsPersonal is always false here, because a file attached to a room is shared rather
            // than personal; the source meeting and room are optional provenance fields.
            var meta = new AttachFileMeta() { Category = categoryMeta, IsConfidential = isConfidential, ShareEnabled = shareEnabled, IsPersonal = false, SourceMeeting = sourceMeeting, SourceMeetingRoom = sourceMeetingRoom };

            var attachFileMetaJson = meta.ToJSON();

			this.UploadStringAsync((args) =>
			{
				try
				{
					if (args.Error == null)
					{
						// If FromJSON returns null, reading FileID throws, and the catch turns
						// that into a ServerErrorException instead of a ParseException.
						FileMeta retVal = FileMeta.FromJSON(UTF8Encoding.UTF8.GetString(args.Result));
						callback(new AsyncResult<string>(retVal.FileID));

						return;
					}
					else if (args.Error is WebException)
					{
						WebException webEx = (WebException)args.Error;

						if (webEx.Status == WebExceptionStatus.ProtocolError)
						{
							HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;
							switch (httpCode)
							{
								case HttpStatusCode.Unauthorized:
									callback(new AsyncResult<string>(new InvalidSessionException(this.AuthorizationKey, webEx)));
									return;

								case HttpStatusCode.Forbidden:
									callback(new AsyncResult<string>(new AuthorizationException(webEx)));
									return;

								case HttpStatusCode.NotFound:
									// A 404 is reported against fileId, because the file is the
									// resource being linked.
									callback(new AsyncResult<string>(new InvalidIDException(fileId, webEx)));
									return;

								case HttpStatusCode.BadRequest:
									// Unlike the other handlers, this BadRequestException carries
									// no inner WebException.
									callback(new AsyncResult<string>(new BadRequestException()));
									return;

								// A 406 means the file could not be linked. The server explains
								// why in a JSON body, and that body is parsed into
								// FileAccessException.
								case HttpStatusCode.NotAcceptable:

									var linkFailedResult = AccessFileFailedResponseMeta.FromJSON(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
									callback(new AsyncResult<string>(new FileAccessException(webEx, linkFailedResult)));
									return;
							}
						}
					}

					callback(new AsyncResult<string>(new ServerErrorException(url, args.Error)));
				}
				catch (Exception e)
				{
					callback(new AsyncResult<string>(new ServerErrorException(url, e)));
				}
			}, url, PUT_METHOD,
			attachFileMetaJson, true);
		}

		/// <summary>
		/// Task form of the detach call. The task result is a plain bool, with the callback's
		/// AsyncResult passed through TrySetTaskResult.
		/// </summary>
		public Task<bool> DetachFileFromMeetingRoom(string roomId, string fileId)
        {
            var TCS = new TaskCompletionSource<bool>();
            this.DetachFileFromMeetingRoom((s)=>{ TrySetTaskResult<bool>(TCS, s); }, roomId, fileId);
            return TCS.Task;
        }

        /// <summary>
        /// Removes a file from a room by sending a DELETE to the same URL the attach call uses with
        /// PUT. Any successful completion is reported as true, and the response body is ignored.
        /// </summary>
        public void DetachFileFromMeetingRoom(Action<AsyncResult<bool>> callback, string roomId, string fileId)
		{
			string url = string.Format("{0}/meetingrooms/{1}/files/{2}", this.apiUrl, roomId, fileId);

            this.UploadDataAsync((args) =>
			{
				try
				{
					if (args.Error == null)
					{
						callback(new AsyncResult<bool>(true));
						return;
					}
					else if (args.Error is WebException)
					{
						WebException webEx = (WebException)args.Error;

						if (webEx.Status == WebExceptionStatus.ProtocolError)
						{
							HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;
							switch (httpCode)
							{
								case HttpStatusCode.Unauthorized:
									callback(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, webEx)));
									return;

								case HttpStatusCode.NotFound:
									// A 404 is reported against fileId.
									callback(new AsyncResult<bool>(new InvalidIDException(fileId, webEx)));
									return;

								case HttpStatusCode.Forbidden:
									callback(new AsyncResult<bool>(new AuthorizationException(webEx)));
									return;
							}
						}
					}
					// Any error not handled above, WebException or not, reaches this fallback.
					callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
				}
				catch(Exception e)
				{
					// Exceptions thrown while mapping the error, or by the callback, are reported
					// as ServerErrorException for the URL.
					callback(new AsyncResult<bool>(new ServerErrorException(url, e)));
				}
			}, url, DELETE_METHOD);
		}

		/// <summary>
		/// Returns the AsyncResult as the task result, so the task itself completes successfully
		/// even when the request failed; callers must inspect the AsyncResult.
		/// </summary>
		public Task<AsyncResult<JoinedParticipantsMeta>> GetMeetingRoomJoinStatus(string roomID)
        {
            var TCS = new TaskCompletionSource<AsyncResult<JoinedParticipantsMeta>>();
            GetMeetingRoomJoinStatus((s) =>
            {
                if (TCS != null)
                    TCS.TrySetResult(s);
            }, roomID);
            return TCS.Task;
        }

        /// <summary>
        /// Fetches which participants have joined the room, as seen by the current user, and
        /// reports a ParseException when the body cannot be parsed.
        /// </summary>
        private void GetMeetingRoomJoinStatus(Action<AsyncResult<JoinedParticipantsMeta>> callback, string roomID)
		{
			string url = string.Format("{0}/meetingrooms/{1}/joinstatus?userId={2}", this.apiUrl, roomID, this.UserID);

			this.DownloadDataAsync((args) =>
			{
				try
				{
					if (args.Error == null)
					{
						string result = UTF8Encoding.UTF8.GetString(args.Result);
						JoinedParticipantsMeta retVal = JoinedParticipantsMeta.FromJSON(result);
						if (retVal == null)
						{
							callback(new AsyncResult<JoinedParticipantsMeta>(new ParseException(result)));
							return;
						}

						callback(new AsyncResult<JoinedParticipantsMeta>(retVal));
						return;
					}
					else if (args.Error is WebException)
					{
						WebException webEx = (WebException)args.Error;
						if (webEx.Status == WebExceptionStatus.ProtocolError)
						{
							HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;
							switch (httpCode)
							{
								// Of the three meeting-room reads and writes above, this is the
								// one that maps 400 to BadRequestException with the WebException
								// inside.
								case HttpStatusCode.BadRequest:
									callback(new AsyncResult<JoinedParticipantsMeta>(new BadRequestException(webEx)));
									return;

								case HttpStatusCode.Unauthorized:
									callback(new AsyncResult<JoinedParticipantsMeta>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
									return;

								case HttpStatusCode.Forbidden:
									callback(new AsyncResult<JoinedParticipantsMeta>(new AuthorizationException(webEx)));
									return;

								case HttpStatusCode.NotFound:
									// A 404 is reported against roomID.
									callback(new AsyncResult<JoinedParticipantsMeta>(new InvalidIDException(roomID, args.Error)));
									return;
							}
						}
					}
					callback(new AsyncResult<JoinedParticipantsMeta>(new ServerErrorException(url, args.Error)));
				}
				catch (Exception e)
				{
					callback(new AsyncResult<JoinedParticipantsMeta>(new ServerErrorException(url, e)));
				}
			}, url, true, 0);
		}

        /// <summary>
        /// Task wrapper whose result is the AsyncResult, so an error is a value on a completed
        /// task.
        /// </summary>
        public Task<AsyncResult<bool>> UpdateMeetingRoomOwner(string roomId, string newOwnerId, string userId = null)
        {
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.UpdateMeetingRoomOwner((s) => { TCS.TrySetResult(s); }, roomId, newOwnerId, userId);
            return TCS.Task;
        }

        /// <summary>
        /// Hands room ownership to newOwnerId by sending a PUT with no body. Success is reported as
        /// true.
        /// </summary>
        public void UpdateMeetingRoomOwner(Action<AsyncResult<bool>> callback, string roomId, string newOwnerId, string userId = null)
        {
            // The path ends with a slash before any query. With userId "u7" the URL becomes
            // "{apiUrl}/meetingrooms/{roomId}/newowner/{newOwnerId}/?userId=u7"; with a null
            // userId no query is added.
            var url = string.Format("{0}/meetingrooms/{1}/newowner/{2}/", this.apiUrl, roomId, newOwnerId);
            if (userId != null)
                url += "?userId=" + userId;

            UploadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webEx = (WebException)args.Error;
                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;
                            switch (httpCode)
                            {
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<bool>(new BadRequestException(webEx)));
                                    return;

                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, webEx)));
                                    return;

                                case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<bool>(new AuthorizationException(webEx)));
                                    return;

                                // Here a 404 maps to NotFoundException rather than
                                // InvalidIDException, because the path holds two IDs and either
                                // could be the missing one.
                                case HttpStatusCode.NotFound:
                                    callback(new AsyncResult<bool>(new NotFoundException(webEx)));
                                    return;

                                // A 406 carries a JSON reason for the refused ownership change. It
                                // is read the same MemoryStream way as the reservation conflict,
                                // so a different stream type ends in the catch block.
                                case HttpStatusCode.NotAcceptable:
                                    string result = "";
                                    using (MemoryStream memStream = new MemoryStream(((MemoryStream)webEx.Response.GetResponseStream()).ToArray()))
                                    using (StreamReader str = new StreamReader(memStream))
                                    {
                                        result = str.ReadToEnd();
                                    }
                                    UpdateRoomOwnerFailedResponseMeta updateRoomOwnerFailedResponseMeta = UpdateRoomOwnerFailedResponseMeta.FromJSON(result);
                                    callback(new AsyncResult<bool>(new UpdateRoomOwnerFailedException(webEx, updateRoomOwnerFailedResponseMeta)));
                                    return;
                            }
                        }
                    }

                    callback(new AsyncResult<bool>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, e)));
                }
            }, url, PUT_METHOD);
        }

        /// <summary>
        /// Task wrapper for the portal lookup; failures come back as an AsyncResult value.
        /// </summary>
        public Task<AsyncResult<SelfManagementPortalMeta>> GetSelfManagementPortalURL(string userId)
        {
            var TCS = new TaskCompletionSource<AsyncResult<SelfManagementPortalMeta>>();
            this.GetSelfManagementPortalURL((s) => { TCS.TrySetResult(s); }, userId);
            return TCS.Task;
        }

        /// <summary>
        /// Fetches the self-management portal details for userId, which may differ from the
        /// logged-in UserID.
        /// </summary>
        public void GetSelfManagementPortalURL(Action<AsyncResult<SelfManagementPortalMeta>> callback, string userId)
        {
            var url = string.Format("{0}/users/{1}/SelfManagementPortal", this.apiUrl, userId);

            DownloadDataAsync((args) =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string result = UTF8Encoding.UTF8.GetString(args.Result);
                        SelfManagementPortalMeta retVal = SelfManagementPortalMeta.FromJSON(result);
                        if (retVal == null)
                        {
                            callback(new AsyncResult<SelfManagementPortalMeta>(new ParseException(result)));
                            return;
                        }

                        callback(new AsyncResult<SelfManagementPortalMeta>(retVal));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webEx = (WebException)args.Error;

                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;

                            switch (httpCode)
                            {
                                // Only 401 and 404 get specific exceptions; every other status
                                // becomes a ServerErrorException.
                                case (HttpStatusCode.Unauthorized):
                                    callback(new AsyncResult<SelfManagementPortalMeta>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                    return;

                                case HttpStatusCode.NotFound:
                                    callback(new AsyncResult<SelfManagementPortalMeta>(new InvalidIDException(userId, args.Error)));
                                    return;
                            }
                        }
                    }
                    callback(new AsyncResult<SelfManagementPortalMeta>(new ServerErrorException(url, args.Error)));
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<SelfManagementPortalMeta>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);
        }

        /// <summary>
        /// Downloads the current user's thumbnail. The session ID travels in the query string, and
        /// the file goes to the path "sample". The Action returned by DownloadThumbnail is
        /// discarded, so the caller gets only the task.
        /// </summary>
        public Task<AsyncResult<bool>> GetUserThumbnail()
        {
            var thumbnailUrl = string.Format("{0}/users/{1}/thumbnail?sessionid={2}", this.apiUrl, this.UserID, this.SessionID);
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.DownloadThumbnail((s) => { TCS.TrySetResult(s); }, new Uri(thumbnailUrl), "sample");
            return TCS.Task;
        }

        /// <summary>
        /// Same pattern as the user thumbnail, for the small thumbnail of a file identified by
        /// fileId.
        /// </summary>
        public Task<AsyncResult<bool>> GetSmallFileThumbnail(string fileId)
        {
            var thumbnailUrl = string.Format("{0}/files/{1}/thumbnail/small?sessionid={2}", this.apiUrl, fileId, this.SessionID);
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.DownloadThumbnail((s) => { TCS.TrySetResult(s); }, new Uri(thumbnailUrl), "sample");
            return TCS.Task;
        }

        /// <summary>
        /// Small thumbnail of the presenter whiteboard of a meeting owned by the current user;
        /// meetingGuid is formatted with Guid's default format.
        /// </summary>
        public Task<AsyncResult<bool>> GetSmallPresenterWhiteboardThumbnail(Guid meetingGuid)
        {
            var thumbnailUrl = string.Format("{0}/users/{1}/meetings/{2}/whiteboards/presenter/thumbnail/small?sessionid={3}", this.apiUrl, this.UserID, meetingGuid, this.SessionID);
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.DownloadThumbnail((s) => { TCS.TrySetResult(s); }, new Uri(thumbnailUrl), "sample");
            return TCS.Task;
        }

        /// <summary>
        /// Small thumbnail of one annotator's whiteboard, with annotatorId taking the place of
        /// "presenter" in the path.
        /// </summary>
        public Task<AsyncResult<bool>> GetSmallPersonalWhiteboardThumbnail(Guid meetingGuid, string annotatorId)
        {
            var thumbnailUrl = string.Format("{0}/users/{1}/meetings/{2}/whiteboards/{3}/thumbnail/small?sessionid={4}", this.apiUrl, this.UserID, meetingGuid, annotatorId, this.SessionID);
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.DownloadThumbnail((s) => { TCS.TrySetResult(s); }, new Uri(thumbnailUrl), "sample");
            return TCS.Task;
        }

        /// <summary>
        /// Small thumbnail of a meeting's minutes.
        /// </summary>
        public Task<AsyncResult<bool>> GetSmallMeetingMinutesThumbnail(Guid meetingGuid)
        {
            var thumbnailUrl = string.Format("{0}/users/{1}/meetings/{2}/minutes/thumbnail/small?sessionid={3}", this.apiUrl, this.UserID, meetingGuid, this.SessionID);
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.DownloadThumbnail((s) => { TCS.TrySetResult(s); }, new Uri(thumbnailUrl), "sample");
            return TCS.Task;
        }

        /// <summary>
        /// Small thumbnail of one page of a file.
        /// </summary>
        public Task<AsyncResult<bool>> GetSmallPageThumbnail(string fileId, string pageId)
        {
            var thumbnailUrl = string.Format("{0}/files/{1}/pages/{2}/thumbnail/small?sessionid={3}", this.apiUrl, fileId, pageId, this.SessionID);
            var TCS = new TaskCompletionSource<AsyncResult<bool>>();
            this.DownloadThumbnail((s) => { TCS.TrySetResult(s); }, new Uri(thumbnailUrl), "sample");
            return TCS.Task;
        }

        /// <summary>
        /// Downloads uri into filePath and reports true on success. It returns the Action produced
        /// by DownloadFileAsync to the caller unchanged.
        /// </summary>
        public Action DownloadThumbnail(Action<AsyncResult<bool>> callback, Uri uri, string filePath)
        {
            return this.DownloadFileAsync((AsyncCompletedEventArgs args) =>
            {
                try
                {
                    // Cancellation is checked before Error, so a cancelled download is reported
                    // through the two-argument AsyncResult constructor and is never mapped to an
                    // exception.
                    if (args.Cancelled)
                    {
                        callback(new AsyncResult<bool>(false, true));
                        return;
                    }

                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (args.Error is WebException)
                    {
                        WebException webEx = (WebException)args.Error;
                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode httpCode = ((HttpWebResponse)webEx.Response).StatusCode;
                            switch (httpCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<bool>(new InvalidSessionException(this.AuthorizationKey, webEx)));
                                    return;

                                case HttpStatusCode.NotFound:
                                    callback(new AsyncResult<bool>(new NotFoundException(webEx)));
                                    return;
                            }
                        }
                    }

                    // The fallback uses uri.AbsoluteUri because this method receives a Uri rather
                    // than building a string URL.
                    callback(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, args.Error)));
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(uri.AbsoluteUri, e)));
                }
            }, uri, filePath, null, true, 0);
        }

        public Task<AsyncResult<string>> AddUserDirectoryMember(UserDirectoryEditMeta UserDirectoryMemberMeta, string userId)
        {
            var TCS = new TaskCompletionSource<AsyncResult<string>>();
            this.AddUserDirectoryMember((s) => { TCS.TrySetResult(s); }, UserDirectoryMemberMeta, userId, UserDirectoryMemberActionType.@default.ToString());
            return TCS.Task;
        }

        public Task<AsyncResult<string>> AddBlockedUserDirectoryMember(UserDirectoryEditMeta addBlockedUserDirectoryMemberMeta, string userId)
        {
            var TCS = new TaskCompletionSource<AsyncResult<string>>();
            // Same request, with action type "blocked".
            this.AddUserDirectoryMember((s) => { TCS.TrySetResult(s); }, addBlockedUserDirectoryMemberMeta, userId, UserDirectoryMemberActionType.blocked.ToString());
            return TCS.Task;
        }

        public Task<AsyncResult<string>> AddUserDirectoryMemberWithInvalidUserDirectoryType(UserDirectoryEditMeta UserDirectoryMemberMeta, string userId)
        {
            var TCS = new TaskCompletionSource<AsyncResult<string>>();
            // Same request, with action type "dummy", the enum member name as written.
            this.AddUserDirectoryMember((s) => { TCS.TrySetResult(s); }, UserDirectoryMemberMeta, userId, UserDirectoryMemberActionType.dummy.ToString());
            return TCS.Task;
        }
	}
}
