/*
 * Sends the client's guest, meeting-controller, note-export and file-note requests to a REST API
 * and turns each reply into an AsyncResult. Most public methods create a TaskCompletionSource and
 * hand a private or public callback overload a lambda that completes it. Each overload builds a
 * URL from apiUrl, sends it through UploadStringAsync or DownloadDataAsync, and in the completion
 * handler either parses the UTF-8 body or maps HTTP status codes to typed exceptions. Everything
 * else ends as a ServerErrorException. Guest email validation writes UserID and AuthorizationKey,
 * which the other requests later read for error reporting and for the file-notes query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Utilities;
using System.Text;
using System.Net;
using System.Web;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient.Implementation
{
    /// <summary>
    /// Implements the API Service based on a RESTful model.
    /// </summary>
    public partial class RESTAPIService : IAPIService
    {
		#region Guest
        /// <summary>
		/// Adds the Guest To Meeting.
		/// </summary>
		/// <returns>The result of adding the guest to the meeting.</returns>
        /// <param name="info">Meeting Information.</param>
        /// <param name="meetingId">Meeting id.</param>
        /// <param name="userId">The guest's userId</param>
		public Task<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> AddGuestToMeeting(GuestAddToMeetingOrRoomMeta info, string meetingId, string userId)
		{
			// The task stays pending until the shared helper calls the callback. TrySetResult
			// ignores any later completion, so a second callback invocation cannot throw here.
			TaskCompletionSource<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> completionSource = new TaskCompletionSource<AsyncResult<GuestAddToMeetingOrRoomResultMeta>>();
            // Passing null for the room id makes the helper build the meeting URL.
            AddGuestToMeetingOrRoom( s => { completionSource.TrySetResult(s); }, info, meetingId, null, userId);
			return completionSource.Task;
		}
        /// <summary>
        /// Adds the Guest To MeetingRoom.
        /// </summary>
        /// <returns>The result of adding the guest to the meeting room.</returns>
        /// <param name="info">MeetingRoom Information.</param>
        /// <param name="roomId">MeetingRoom id.</param>
        ///<param name="userId">The guest's userId</param>
        public Task<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> AddGuestToRoom(GuestAddToMeetingOrRoomMeta info, string roomId, string userId)
        {
			TaskCompletionSource<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> completionSource = new TaskCompletionSource<AsyncResult<GuestAddToMeetingOrRoomResultMeta>>();
            // Passing null for the meeting id makes the helper build the room URL.
            AddGuestToMeetingOrRoom( s => { completionSource.TrySetResult(s); }, info, null, roomId, userId);
			return completionSource.Task;
        }
        /// <summary>
        /// Posts the guest JSON to either the meeting or the room guest endpoint and reports
        /// exactly one AsyncResult through the callback. It reports a parsed result, a typed
        /// exception for known HTTP errors, or a ServerErrorException for the rest.
        /// </summary>
        private void AddGuestToMeetingOrRoom(Action<AsyncResult<GuestAddToMeetingOrRoomResultMeta>> callback, GuestAddToMeetingOrRoomMeta info, string meetingId, string roomId, string userId)
        {
			// The body is serialized before the URL is chosen, so a failure in ToJSON is thrown
			// synchronously to the public caller rather than reported through the callback.
			string bodyString = info.ToJSON();
            // If neither id is given, url stays empty and the request is sent to an empty address.
            string url = "";
            if (!string.IsNullOrEmpty(meetingId))
            {
                url = string.Format("{0}/meetings/{1}/guest?userId={2}", apiUrl, meetingId, userId);
            }
            // This check runs after the meeting check and overwrites its URL, so when both ids are
            // present the room endpoint wins.
            if (!string.IsNullOrEmpty(roomId))
            {
                url = string.Format("{0}/meetingrooms/{1}/guest?userId={2}", apiUrl, roomId, userId);
            }

            // Uses POST_METHOD with the JSON body. The whole handler sits inside try/catch so that
            // any failure while decoding, parsing or mapping still reaches the callback as a
            // ServerErrorException.
            UploadStringAsync((UploadStringCompleted) =>
            {
                try
                {
                    if (UploadStringCompleted.Error == null)
                    {
                        // The response arrives as bytes and is decoded as UTF-8 before JSON
                        // parsing.
                        string data = Encoding.UTF8.GetString(UploadStringCompleted.Result);
                        var meetingResult = GuestAddToMeetingOrRoomResultMeta.FromJSON(data);
                        // A null parse result is reported as ParseException carrying the raw text,
                        // so the caller can tell a malformed reply apart from a transport failure.
                        if (meetingResult == null)
                        {
                            callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new ParseException(data)));
                            return;
                        }
                        callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(meetingResult));
                        return;
                    }
                    else if (UploadStringCompleted.Error is WebException)
                    {
                        WebException we = (WebException)UploadStringCompleted.Error;
                        // Only ProtocolError guarantees an HTTP response to cast. Timeouts and
                        // connection failures skip the switch and fall through to the generic
                        // ServerErrorException below.
                        if (we.Status == WebExceptionStatus.ProtocolError)
                        {
                            switch (((HttpWebResponse)we.Response).StatusCode)
                            {
                                // 402 is deliberately matched and then broken out of, so it ends
                                // in the same ServerErrorException as any unlisted status.
                                case HttpStatusCode.PaymentRequired:
                                    break;
                                case HttpStatusCode.BadRequest:
                                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new BadRequestException(we)));
                                    return;
                                case HttpStatusCode.Unauthorized:
                                    // The current AuthorizationKey is attached so the caller can
                                    // see which session the server rejected.
                                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new InvalidSessionException(AuthorizationKey, we)));
                                    return;
                                case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new AuthorizationException(we)));
                                    return;
                                case HttpStatusCode.NotFound:
                                    // The meetingId argument is reported as the invalid id. For a
                                    // room request it is null.
                                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new InvalidIDException(meetingId, we)));
                                    return;
                                case HttpStatusCode.Conflict:
                                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new ConflictException(we)));
                                    return;
                                // Status 413 is reported as TooManyRequestException, built from
                                // the original error.
                                case HttpStatusCode.RequestEntityTooLarge:
                                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new TooManyRequestException(UploadStringCompleted.Error)));
                                    return;
                            }
                        }
                    }

                    // Reached by unmapped status codes, by 402 and by non-web errors. For example,
                    // a 500 reply or a DNS failure both arrive here with the URL that was tried.
                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new ServerErrorException(url, UploadStringCompleted.Error)));
                }
                catch (Exception e)
                {
                    // Catches failures inside the handler itself, such as an invalid cast or an
                    // exception thrown by FromJSON.
                    callback(new AsyncResult<GuestAddToMeetingOrRoomResultMeta>(new ServerErrorException(url, e)));
                }
            }, url, POST_METHOD, bodyString, true);
        }
        
        /// <summary>
        /// Gets the guest library URL.
        /// </summary>
        /// <returns>The guest library URL.</returns>
        /// <param name="meetingId">Meeting identifier.</param>
        /// <param name="userId">User identifier.</param>
        public Task<AsyncResult<GuestLibraryResponseMeta>> GetGuestLibraryURL(string meetingId, string userId)
        {
            TaskCompletionSource<AsyncResult<GuestLibraryResponseMeta>> completionSource = new TaskCompletionSource<AsyncResult<GuestLibraryResponseMeta>>();
            // Wraps the callback overload so awaiting callers get one AsyncResult per request.
            GetGuestLibrayURL((s) => { completionSource.TrySetResult(s); }, meetingId, userId);
            return completionSource.Task;
        }

        /// <summary>
        /// Gets the guest library URL.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="meetingId">Meeting identifier.</param>
        /// <param name="userId">User identifier.</param>
        private void GetGuestLibrayURL(Action<AsyncResult<GuestLibraryResponseMeta>> callback, string meetingId, string userId)
        {
            // The meeting id and user id are placed into the path as given, without escaping.
            var url = string.Format("{0}/meetings/{1}/guest/{2}/guestLibrary", this.apiUrl, meetingId, userId);

            // A download (read) request. Unlike the other parsers in this file, the parse result
            // is handed to the callback without a null check, so a null parse comes back as a
            // successful result holding null.
            DownloadDataAsync(downloadStringCompletedEventArgs =>
            {
                try
                {
                    if (downloadStringCompletedEventArgs.Error == null)
                    {
                        string data = Encoding.UTF8.GetString(downloadStringCompletedEventArgs.Result);

                        var encoder = GuestLibraryResponseMeta.FromJSON(data);
                        callback(new AsyncResult<GuestLibraryResponseMeta>(encoder));

                        return;
                    }
                    else if (downloadStringCompletedEventArgs.Error is WebException)
                    {
                        WebException we = (WebException)downloadStringCompletedEventArgs.Error;
                        if (we.Status == WebExceptionStatus.ProtocolError)
                        {
                            // Only 401 and 404 get their own exceptions here. Any other protocol
                            // status falls through to ServerErrorException.
                            switch (((HttpWebResponse)we.Response).StatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    callback(new AsyncResult<GuestLibraryResponseMeta>(new InvalidSessionException(AuthorizationKey, we)));
                                    return;
                                case HttpStatusCode.NotFound:
                                    // A 404 is attributed to the user id, not the meeting id.
                                    callback(new AsyncResult<GuestLibraryResponseMeta>(new InvalidIDException(userId, we)));
                                    return;
                            }
                        }
                    }

                    callback(new AsyncResult<GuestLibraryResponseMeta>(new ServerErrorException(url, downloadStringCompletedEventArgs.Error)));
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<GuestLibraryResponseMeta>(new ServerErrorException(url, e)));
                }
            }, url, true, 0);
        }
        /// <summary>
        /// Updates the guest name.
        /// </summary>
        /// <returns>Whether the guest name was updated.</returns>
        /// <param name="guestId">Guest identifier.</param>
        /// <param name="meetingId">Meeting identifier.</param>
        /// <param name="guestName">Guest name.</param>
        public Task<AsyncResult<bool>> UpdateGuestName(string guestId, string meetingId, string guestName)
        {
            TaskCompletionSource<AsyncResult<bool>> completionSource = new TaskCompletionSource<AsyncResult<bool>>();
            UpdateGuestName((s) => { completionSource.TrySetResult(s); }, guestId, meetingId, guestName);
            return completionSource.Task;
        }

        /// <summary>
        /// Updates the guest name.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="guestId">Guest identifier.</param>
        /// <param name="meetingId">Meeting identifier.</param>
        /// <param name="guestName">Guest name.</param>
        private void UpdateGuestName(Action<AsyncResult<bool>> callback, string guestId, string meetingId, string guestName)
        {
            // Sends a PUT to the guestName resource of the given guest inside the given meeting.
            // The new name travels as the JSON body built from GuestNameMeta.
            var url = string.Format("{0}/meetings/{1}/guest/{2}/guestName", this.apiUrl, meetingId, guestId);
            var reqMeta = new GuestNameMeta(guestName);
            var data = reqMeta.ToJSON();

            UploadStringAsync(uploadStringCompletedEventArgs =>
            {
                try
                {
                    // Success is decided only by the absence of an error. The response body is
                    // never read, so the result is always true on success.
                    if (uploadStringCompletedEventArgs.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                        return;
                    }
                    else if (uploadStringCompletedEventArgs.Error is WebException)
                    {
                        WebException we = (WebException)uploadStringCompletedEventArgs.Error;
                        // Short-circuit evaluation means the response is cast only after
                        // ProtocolError is confirmed. Only 401 is mapped; every other status
                        // becomes ServerErrorException.
                        if (we.Status == WebExceptionStatus.ProtocolError &&
                            ((HttpWebResponse)we.Response).StatusCode == HttpStatusCode.Unauthorized)
                        {
                            callback(new AsyncResult<bool>(new InvalidSessionException(AuthorizationKey, we)));
                            return;
                        }
                    }

                    callback(new AsyncResult<bool>(new ServerErrorException(url, uploadStringCompletedEventArgs.Error)));
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<bool>(new ServerErrorException(url, e)));
                }
            }, url, PUT_METHOD, data, true);
        }

        /// <summary>
        /// Awaitable form of the email validation. When it succeeds, it also leaves this service
        /// logged in as the returned guest.
        /// </summary>
        public Task<AsyncResult<GuestLoginResultMeta>> GuestEmailValidation(string token, string email)
        {
            TaskCompletionSource<AsyncResult<GuestLoginResultMeta>> taskCompletionSource = new TaskCompletionSource<AsyncResult<GuestLoginResultMeta>>();

            GuestEmailValidation((s) => { taskCompletionSource.TrySetResult(s); }, token, email);

            return taskCompletionSource.Task;
        }

        private void GuestEmailValidation(Action<AsyncResult<GuestLoginResultMeta>> callback, string token, string email)
        {
            // The token and email travel in the JSON body, not in the URL.
            var url = string.Format("{0}/guest/emailValidation", apiUrl);

            var reqMeta = new GuestEmailValidationRequestMeta(token, email);
            var data = reqMeta.ToJSON();

            UploadStringAsync(uploadStringCompletedEventArgs =>
            {
                try
                {
                    if (uploadStringCompletedEventArgs.Error == null)
                    {
                        // The parse result is used without a null check. If it is null, reading
                        // GuestId throws, and the catch below reports a ServerErrorException
                        // instead of a ParseException.
                        GuestLoginResultMeta result = GuestLoginResultMeta.FromJSON(Encoding.UTF8.GetString(uploadStringCompletedEventArgs.Result));

                        // Set values
                        UserID = result.GuestId;
                        // Replaces the session key that later requests and error reports use. It
                        // is set before the callback runs, so a caller that continues after
                        // awaiting the task already uses the guest session.
                        AuthorizationKey = new SessionKey(result.SessionId, true);

                        callback(new AsyncResult<GuestLoginResultMeta>(result));

                        return;
                    }
                    else if (uploadStringCompletedEventArgs.Error is WebException)
                    {
                        WebException we = (WebException)uploadStringCompletedEventArgs.Error;

                        if (we.Status == WebExceptionStatus.ProtocolError)
                        {
                            // The status is read once and compared in an if-chain. Here 401 means
                            // the login failed (LoginException), not that a session expired as in
                            // the other methods.
                            HttpStatusCode responseCode = ((HttpWebResponse)we.Response).StatusCode;
                            if (responseCode == HttpStatusCode.Unauthorized)
                            {
                                callback(new AsyncResult<GuestLoginResultMeta>(new LoginException(we)));
                                return;
                            }
                            else if (responseCode == HttpStatusCode.Forbidden)
                            {
                                callback(new AsyncResult<GuestLoginResultMeta>(new AuthorizationException(we)));
                                return;
                            }
                            else if (responseCode == (HttpStatusCode)423)
                            {
                                // A 423 reply, which HTTP names Locked, is cast from its integer
                                // value and reported as InvalidLoginAttemptException.
                                callback(new AsyncResult<GuestLoginResultMeta>(new InvalidLoginAttemptException(we)));
                                return;
                            }
                        }
                    }

                    // Unmapped statuses and non-web errors end here. UserID and AuthorizationKey
                    // are left untouched on every failure path.
                    callback(new AsyncResult<GuestLoginResultMeta>(new ServerErrorException(url, uploadStringCompletedEventArgs.Error)));
                }
                catch (Exception e)
                {
                    callback(new AsyncResult<GuestLoginResultMeta>(new ServerErrorException(url, e)));
                }
            }, url, PUT_METHOD, data, true);
        }
		#endregion

		#region Meeting Controller

        /// <summary>
        /// Awaitable wrapper around the callback overload below. It completes once with the
        /// controller metadata or an error.
        /// </summary>
        public Task<AsyncResult<MeetingControllerMeta>> ReserveMeetingController(string meetingID)
        {
            TaskCompletionSource<AsyncResult<MeetingControllerMeta>> completionSource = new TaskCompletionSource<AsyncResult<MeetingControllerMeta>>();
            ReserveMeetingController((s) => { completionSource.TrySetResult(s); }, meetingID);

            return completionSource.Task;
        }

		public void ReserveMeetingController(Action<AsyncResult<MeetingControllerMeta>> callback, string meetingID)
		{
            // The meeting id is the only path segment after meetingcontrollers, and it is not
            // escaped.
            var url = string.Format("{0}/meetingcontrollers/{1}", apiUrl, meetingID);

            // Issued as a download request. The reply JSON is parsed into MeetingControllerMeta,
            // and a null parse becomes ParseException.
            DownloadDataAsync(downloadStringCompletedEventArgs =>
			{
				try
				{
                    if (downloadStringCompletedEventArgs.Error == null)
					{
						string data = Encoding.UTF8.GetString(downloadStringCompletedEventArgs.Result);

                        var meetingControllerResult = MeetingControllerMeta.FromJSON(data);

                        if (meetingControllerResult == null)
						{
                            callback(new AsyncResult<MeetingControllerMeta>(new ParseException(data)));

							return;
						}

                        callback(new AsyncResult<MeetingControllerMeta>(meetingControllerResult));

						return;
					}
					else if (downloadStringCompletedEventArgs.Error is WebException)
					{
                        WebException we = (WebException)downloadStringCompletedEventArgs.Error;
						if (we.Status == WebExceptionStatus.ProtocolError)
						{
							switch (((HttpWebResponse)we.Response).StatusCode)
							{
							case HttpStatusCode.Unauthorized:
                                    // The exception is built from the original error object, which
                                    // in this branch is the same WebException as we.
                                    callback(new AsyncResult<MeetingControllerMeta>(new InvalidSessionException(AuthorizationKey, downloadStringCompletedEventArgs.Error)));
                                    return;
							case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<MeetingControllerMeta>(new AuthorizationException(downloadStringCompletedEventArgs.Error)));
									return;
                            // 406 gets its own NotAcceptableException so callers can tell it apart
                            // from a general server failure.
                            case HttpStatusCode.NotAcceptable:
                                    callback(new AsyncResult<MeetingControllerMeta>(new NotAcceptableException(we)));
                                    return;
							}
						}
					}

                    callback(new AsyncResult<MeetingControllerMeta>(new ServerErrorException(url, downloadStringCompletedEventArgs.Error)));
				}
				catch (Exception e)
				{
                    callback(new AsyncResult<MeetingControllerMeta>(new ServerErrorException(url, e)));
				}
            }, url, true, 0);
		}

		#endregion

		#region Export
		/// <summary>
		/// Awaitable wrapper. The resulting Guid is the export id that GetExportStatus later polls.
		/// </summary>
		public Task<AsyncResult<Guid>> RequestExportFile(IEnumerable<Guid> noteIds, string sourceMeeting = null, string sourceMeetingRoom = null)
        {
            TaskCompletionSource<AsyncResult<Guid>> completionSource = new TaskCompletionSource<AsyncResult<Guid>>();
            RequestExportFile((s) => { completionSource.TrySetResult(s); }, noteIds, sourceMeeting, sourceMeetingRoom);
            return completionSource.Task;
        }

        /// <summary>
        /// Requests the export file.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="noteIds">Note ids.</param>
        /// <param name="sourceMeeting">Source meeting.</param>
        /// <param name="sourceMeetingRoom">Source meeting room.</param>
        public void RequestExportFile(Action<AsyncResult<Guid>> callback, IEnumerable<Guid> noteIds, string sourceMeeting = null, string sourceMeetingRoom = null)
		{
            // Builds the export URL by hand. The note ids go into the query string, and the POST
            // body sent below is an empty string.
            StringBuilder sb = new StringBuilder();
            sb.Append(this.apiUrl).Append("/export?");
            // Each note id becomes a repeated "noteid=" parameter ending in "&", so the URL keeps
            // a trailing "&" when no source is given. For two ids and sourceMeeting "m1" the URL
            // is ".../export?noteid=<a>&noteid=<b>&sourceMeeting=m1". With no note ids and no
            // source, the query is empty.
            foreach (Guid noteId in noteIds)
            {
                sb.Append("noteid=").Append(noteId).Append("&");
            }
            // The source meeting value is appended as given, without URL escaping.
            if (!string.IsNullOrEmpty(sourceMeeting))
            {
                sb.Append("sourceMeeting=").Append(sourceMeeting);
            }
            // sourceMeetingRoom is used only when no sourceMeeting was given, so the two are never
            // sent together. With sourceMeeting "m1" and sourceMeetingRoom "r1", only
            // sourceMeeting=m1 appears.
            if (!string.IsNullOrEmpty(sourceMeetingRoom) && string.IsNullOrEmpty(sourceMeeting))
            {
                sb.Append("sourceMeetingRoom=").Append(sourceMeetingRoom);
            }
            var url = sb.ToString();
            UploadStringAsync(uploadStringCompletedEventArgs =>
			{
				try
				{
					if (uploadStringCompletedEventArgs.Error == null)
					{
						string data = Encoding.UTF8.GetString(uploadStringCompletedEventArgs.Result);
                        // The reply only carries an export id. A null parse is reported as
                        // ParseException with the raw body.
                        var exportReqMeta = RequestNoteExportResponse.FromJSON(data);

                        if (exportReqMeta == null)
						{
                            callback(new AsyncResult<Guid>(new ParseException(data)));
							return;
						}

                        // ExportId is turned into a Guid. If it is not valid GUID text, the
                        // constructor throws, and the catch reports a ServerErrorException.
                        callback(new AsyncResult<Guid>(new Guid(exportReqMeta.ExportId)));
                        return;
					}
					else if (uploadStringCompletedEventArgs.Error is WebException)
					{
						WebException we = (WebException)uploadStringCompletedEventArgs.Error;
						if (we.Status == WebExceptionStatus.ProtocolError)
						{
                            // The status is read once into a local so the switch and the 406 body
                            // read share the same response.
                            HttpStatusCode statusCode = ((HttpWebResponse)we.Response).StatusCode;
                            switch (statusCode)
							{
							case HttpStatusCode.Unauthorized:
                                callback(new AsyncResult<Guid>(new InvalidSessionException(AuthorizationKey, we)));
								return;
							case HttpStatusCode.Forbidden:
                                callback(new AsyncResult<Guid>(new AuthorizationException(we)));
								return;
							case HttpStatusCode.NotFound:
								// A 404 is attributed to the current UserID, not to any of the
								// note ids.
								callback(new AsyncResult<Guid>(new InvalidIDException(this.UserID, we)));
								return;
                            case HttpStatusCode.NotAcceptable:
                                // On 406 the error response body is read and parsed into
                                // AccessFileFailedResponseMeta, so FileAccessException carries the
                                // server's details. If reading or parsing throws, the outer catch
                                // reports a ServerErrorException instead.
                                var accessFileFailedResponse = AccessFileFailedResponseMeta.FromJSON(new StreamReader(we.Response.GetResponseStream()).ReadToEnd());
                                callback(new AsyncResult<Guid>(new FileAccessException(we, accessFileFailedResponse)));
                                return;
							}
						}
					}

                    // Covers unmapped statuses and non-web errors, with the constructed URL
                    // included for diagnosis.
                    callback(new AsyncResult<Guid>(new ServerErrorException(url, uploadStringCompletedEventArgs.Error)));
				}
				catch (Exception e)
				{
                    callback(new AsyncResult<Guid>(new ServerErrorException(url, e)));
				}
            }, url, POST_METHOD, "", true);
		}

        /// <summary>
        /// Awaitable wrapper for a single status query about one export job, identified by the id
        /// from RequestExportFile.
        /// </summary>
        public Task<AsyncResult<NoteExportStatusMeta>> GetExportStatus(Guid exportId)
		{
            TaskCompletionSource<AsyncResult<NoteExportStatusMeta>> completionSource = new TaskCompletionSource<AsyncResult<NoteExportStatusMeta>>();
            GetExportStatus((s) => { completionSource.TrySetResult(s); }, exportId);
            return completionSource.Task;
		}

        public void GetExportStatus(Action<AsyncResult<NoteExportStatusMeta>> callback, Guid exportId)
        {
            // The Guid is formatted with its default string form as the last path segment.
            var url = string.Format("{0}/export/{1}", apiUrl, exportId);

            DownloadDataAsync(downloadStringCompletedEventArgs =>
			{
                try
				{
                    if (downloadStringCompletedEventArgs.Error == null)
					{
                        string data = Encoding.UTF8.GetString(downloadStringCompletedEventArgs.Result);
                        NoteExportStatusMeta status = null;

						// Parse exceptions are swallowed, so both a thrown parse and a null result
						// are reported the same way, as ParseException with the raw text.
						try
						{
                            status = NoteExportStatusMeta.FromJSON(data);
						}
                        catch (Exception)
						{
						}

                        if (status == null)
						{
                            callback(new AsyncResult<NoteExportStatusMeta>(new ParseException(data)));

							return;
						}

                        callback(new AsyncResult<NoteExportStatusMeta>(status));
						return;
					}
					else if (downloadStringCompletedEventArgs.Error is WebException)
					{
                        WebException we = (WebException)downloadStringCompletedEventArgs.Error;
						if (we.Status == WebExceptionStatus.ProtocolError)
						{
							switch (((HttpWebResponse)we.Response).StatusCode)
							{
							case HttpStatusCode.Unauthorized:
                                    // This method reads the session key through
                                    // this.AuthorizationKey, which is the same property the other
                                    // handlers use.
                                    callback(new AsyncResult<NoteExportStatusMeta>(new InvalidSessionException(this.AuthorizationKey, we)));
									return;
							case HttpStatusCode.Forbidden:
                                    callback(new AsyncResult<NoteExportStatusMeta>(new AuthorizationException(we)));
									return;
							case HttpStatusCode.NotFound:
                                    callback(new AsyncResult<NoteExportStatusMeta>(new InvalidIDException(exportId.ToString(), we)));
									return;
							}
						}
					}

                    // Unmapped protocol statuses and non-web errors end here as
                    // ServerErrorException.
                    callback(new AsyncResult<NoteExportStatusMeta>(new ServerErrorException(url, downloadStringCompletedEventArgs.Error)));
				}
                catch (Exception)
				{
                    // The outer catch discards the caught exception and wraps the download error
                    // instead. On the success path that error is null.
                    callback(new AsyncResult<NoteExportStatusMeta>(new ServerErrorException(url, downloadStringCompletedEventArgs.Error)));
				}

			}, url, true, 0);
		}
		#endregion

        #region File related
        /// <summary>
        /// Unlike the other methods, it has no callback overload: the handler completes the
        /// TaskCompletionSource directly and the task is returned at the end.
        /// </summary>
        public Task<AsyncResult<IEnumerable<NoteMeta>>> GetFileNotes(string fileId)
        {
            TaskCompletionSource<AsyncResult<IEnumerable<NoteMeta>>> completionSource = new TaskCompletionSource<AsyncResult<IEnumerable<NoteMeta>>>();
            // If UserID is null, Uri.EscapeDataString throws ArgumentNullException right here,
            // synchronously, before any request is sent and without returning a task.
            var url = new StringBuilder(this.apiUrl).
                Append("/files/").Append(Uri.EscapeDataString(fileId)). // Escape the file id here so we don't have to escape every time when call this method.
                Append("/notes").
                Append("?userId=").Append(Uri.EscapeDataString(this.UserID));
            // A new random integer is appended on every call, so two consecutive requests for the
            // same file almost always have different URLs.
            url.Append("&r=" + new Random().Next());

            string builtUrl = url.ToString();
            // builtUrl is captured so that error reports carry the exact URL requested, including
            // its random suffix.
            DownloadDataAsync(downloadStringCompletedEventArgs =>
            {
                try
                {
                    if (downloadStringCompletedEventArgs.Error == null)
                    {
                        string data = Encoding.UTF8.GetString(downloadStringCompletedEventArgs.Result);
                        // The body is expected to be a JSON list of notes. A null list becomes
                        // ParseException, while an empty list is returned as a success.
                        var results = NoteMeta.FromJSONToList(data);
                        if (results == null)
                        {
                            completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ParseException(data)));
                            return;
                        }
                        completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(results));
                        return;
                    }
                    else if (downloadStringCompletedEventArgs.Error is WebException)
                    {
                        WebException we = (WebException)downloadStringCompletedEventArgs.Error;
                        if (we.Status == WebExceptionStatus.ProtocolError)
                        {
                            switch (((HttpWebResponse)we.Response).StatusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new InvalidSessionException(AuthorizationKey, downloadStringCompletedEventArgs.Error)));
                                    return;
                                case HttpStatusCode.NotFound:
                                    // A 404 is attributed to the file id as the caller passed it,
                                    // before escaping.
                                    completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new InvalidIDException(fileId, downloadStringCompletedEventArgs.Error)));
                                    return;
                                case HttpStatusCode.Forbidden:
                                    completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new AuthorizationException(downloadStringCompletedEventArgs.Error)));
                                    return;
                            }
                        }
                    }
                    // Every status not handled above, and every non-web error, completes the task
                    // with a ServerErrorException.
                    completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ServerErrorException(builtUrl, downloadStringCompletedEventArgs.Error)));
                }
                catch (Exception e)
                {
                    completionSource.TrySetResult(new AsyncResult<IEnumerable<NoteMeta>>(new ServerErrorException(builtUrl, e)));
                }
            }, builtUrl, true, 0);
            // The task is returned right after the download starts and completes when the handler
            // calls TrySetResult.
            return completionSource.Task;
        }
        #endregion
    }
}
