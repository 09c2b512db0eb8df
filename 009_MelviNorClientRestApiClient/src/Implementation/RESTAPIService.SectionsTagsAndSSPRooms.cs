/*
 * Wraps REST endpoints for survey sections, tags and SSP rooms as pairs of methods: a public one
 * that returns a Task and a private, callback-based one that builds the URL, sends the request
 * through the class's UploadStringAsync or DownloadDataAsync helpers and turns the outcome into an
 * AsyncResult. Each public method completes its Task only through TrySetResult, so failures arrive
 * inside the AsyncResult rather than as a faulted Task. The private methods switch HTTP protocol
 * errors on status code into specific exceptions. Other transport errors and exceptions raised
 * while handling the response become ServerErrorException, and an unparseable body becomes
 * ParseException. Every URL starts from the instance's apiUrl, and 401 responses carry its
 * AuthorizationKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Utilities;
using log4net;
using System.Text;
using MelviNor.Client.RestApiClient;


namespace MelviNor.Client.RestApiClient.Implementation
{
    public partial class RESTAPIService : IAPIService, IDisposable
    {
        //DocumentServices
        public Task<AsyncResult<Boolean>> DeleteReferenceDocumentFromSection(String surveyGroupId, String sectionId)
        {
            // The TaskCompletionSource bridges the callback-style overload to a Task: the Task
            // returned below stays pending until the callback fires with a success or a wrapped
            // error.
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            DeleteReferenceDocumentFromSection(s =>
            {
                // TrySetResult rather than SetResult: if the callback runs a second time, the
                // later result is ignored instead of throwing InvalidOperationException. This can
                // happen when the first callback invocation throws inside the handler's try and
                // the catch block calls it again.
                t.TrySetResult(s);
            }, surveyGroupId, sectionId);
            return t.Task;
        }

        /// <summary>
        /// Sends a DELETE for the section's references and reports true on success. On failure it
        /// reports one of the mapped exceptions, always through the callback and never by throwing
        /// from the response handler.
        /// </summary>
        private void DeleteReferenceDocumentFromSection(Action<AsyncResult<Boolean>> callback, String surveyGroupId, String sectionId)
        {
            // Both ids are percent-escaped before they go into the path, so a section id such as
            // "a b" becomes "a%20b" and cannot add extra path segments.
            String url = String.Format("{0}/surveyGroup/{1}/sections/{2}/references", this.apiUrl,
                                        Uri.EscapeDataString(surveyGroupId),
                                        Uri.EscapeDataString(sectionId));

            // The request goes out as DELETE_METHOD with an empty string body. The lambda runs
            // later, when the helper reports completion through args.
            this.UploadStringAsync(args =>
            {
                try
                {
                    // A null Error is treated as success. The response body is not read at all, so
                    // any content the server returns is ignored.
                    if (args.Error == null)
                    {
                        callback(new AsyncResult<bool>(true));
                    }
                    else
                    {
                        // Only a WebException can carry an HTTP status. Any other error type falls
                        // through to the generic ServerErrorException branch further down.
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            // ProtocolError means the server answered with a non-success status.
                            // Connection or timeout failures have other Status values and take the
                            // else branch.
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                // The response is cast to HttpWebResponse to read the status code.
                                // Only 400, 401 and 403 get their own exception types here.
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<Boolean>(new BadRequestException(ex)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<Boolean>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<Boolean>(new AuthorizationException(ex)));
                                        break;
                                    default:
                                        // Any other status code, for example a 404 or 500, is
                                        // reported as a ServerErrorException that includes the
                                        // request URL.
                                        callback(new AsyncResult<Boolean>(new ServerErrorException(url, ex)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<Boolean>(new ServerErrorException(url, ex)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<Boolean>(new ServerErrorException(url, args.Error)));
                        }

                    }
                }
                catch (Exception ex)
                {
                    // This catch covers exceptions thrown while mapping the error, such as a
                    // failed cast of ex.Response, and turns them into a ServerErrorException as
                    // well.
                    callback(new AsyncResult<Boolean>(new ServerErrorException(url, ex)));
                }

            }, url, DELETE_METHOD, "", true);
        }
        /// <summary>
        /// includeReference defaults to false, so it is sent unless a caller explicitly passes
        /// null. Passing null leaves the query parameter out altogether.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> CopySurveySection(string surveyGroupId, string sectionId, bool? includeReference = false)
        {
            var t = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            CopySurveySection(s =>
            {
                t.TrySetResult(s);
            }, surveyGroupId, sectionId, includeReference);
            return t.Task;
        }

        /// <summary>
        /// POSTs a copy request for the source section and parses the response body as the updated
        /// SurveyGroupMeta.
        /// </summary>
        private void CopySurveySection(Action<AsyncResult<SurveyGroupMeta>> callback,
                                                string surveyGroupId, string sectionId,
                                                bool? includeReference = false)
        {
            // The trailing "/copy/?" is always appended, so the URL ends in a bare "?" when
            // includeReference is null.
            var urlBuilder = new System.Text.StringBuilder(apiUrl)
                                                .Append("/surveyGroup/").Append(Uri.EscapeDataString(surveyGroupId))
                                                .Append("/sourceSection/").Append(Uri.EscapeDataString(sectionId))
                                                .Append("/copy/?");
            if (includeReference != null)
            {
                // A boxed bool formats as "True" or "False". For example, includeReference = true
                // yields ".../copy/?includeReference=True".
                urlBuilder.AppendFormat("includeReference={0}", includeReference);
            }
            String url = urlBuilder.ToString();

            this.UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        // The response arrives as bytes and is decoded as UTF-8 before it is
                        // handed to the JSON parser.
                        string json = Encoding.UTF8.GetString(args.Result);
                        var meta = SurveyGroupMeta.FromJSON(json);
                        // A null from FromJSON is the signal that parsing failed. The raw JSON
                        // text goes into the ParseException so the caller can inspect what the
                        // server sent back.
                        if (meta == null)
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ParseException(json)));
                        }
                        else
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(meta));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<SurveyGroupMeta>(new BadRequestException(ex)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<SurveyGroupMeta>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SurveyGroupMeta>(new AuthorizationException(ex)));
                                        break;
                                    // Unlike the delete call, this mapping also singles out 404
                                    // and reports it as NotFoundException.
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<SurveyGroupMeta>(new NotFoundException(ex)));
                                        break;
                                    default:
                                        // args.Error is the same object as ex at this point, so
                                        // passing either one produces the same
                                        // ServerErrorException.
                                        callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, "", true);
        }

        /// <summary>
        /// quoteFileChapterData defaults to true. As with the copy call, passing null drops the
        /// parameter from the query.
        /// </summary>
        public Task<AsyncResult<SurveyGroupMeta>> CreateSurveySectionFromFile(string surveyGroupId, string sectionId,
                                                                                   string fileId, bool? quoteFileChapterData = true)
        {
            var t = new TaskCompletionSource<AsyncResult<SurveyGroupMeta>>();
            CreateSurveySectionFromFile(s =>
            {
                t.TrySetResult(s);
            }, surveyGroupId, sectionId, fileId, quoteFileChapterData);
            return t.Task;
        }

        /// <summary>
        /// POSTs a request that builds a section from a file in the context of a source section. It
        /// returns the parsed SurveyGroupMeta, or a ParseException when the body cannot be parsed.
        /// </summary>
        private void CreateSurveySectionFromFile(Action<AsyncResult<SurveyGroupMeta>> callback,
                                                        string surveyGroupId, string sectionId,
                                                        string fileId, bool? quoteFileChapterData = true)
        {
            // surveyGroupId, sectionId and fileId are each escaped separately. The URL always ends
            // in "/section/?", whether or not a query parameter follows.
            var urlBuilder = new System.Text.StringBuilder(apiUrl)
                                                .Append("/surveyGroup/").Append(Uri.EscapeDataString(surveyGroupId))
                                                .Append("/sourceSection/").Append(Uri.EscapeDataString(sectionId))
                                                .Append("/files/").Append(Uri.EscapeDataString(fileId))
                                                .Append("/section/?");
            if (quoteFileChapterData != null)
            {
                // With the default value the query becomes "quoteFileChapterData=True".
                urlBuilder.AppendFormat("quoteFileChapterData={0}", quoteFileChapterData);
            }
            String url = urlBuilder.ToString();

            this.UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        var meta = SurveyGroupMeta.FromJSON(json);
                        if (meta == null)
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ParseException(json)));
                        }
                        else
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(meta));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                // This mapping covers 400, 401 and 403 only. A 404 here falls to
                                // the default branch and is reported as a ServerErrorException.
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<SurveyGroupMeta>(new BadRequestException(ex)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<SurveyGroupMeta>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<SurveyGroupMeta>(new AuthorizationException(ex)));
                                        break;
                                    default:
                                        callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<SurveyGroupMeta>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, "", true);
        }

        /// <summary>
        /// Sends a new section order for the survey group. apiKeyUserId is optional and, when
        /// given, is forwarded as a userId query parameter.
        /// </summary>
        public Task<AsyncResult<Boolean>> ChangeSectionOrderList(SectionGuidListMeta sectionIds, string surveyGroupId, string apiKeyUserId = null)
        {
            var t = new TaskCompletionSource<AsyncResult<Boolean>>();
            ChangeSectionOrderList(s =>
            {
                t.TrySetResult(s);
            }, sectionIds, surveyGroupId, apiKeyUserId);
            return t.Task;
        }

        /// <summary>
        /// POSTs the serialized id list and reports true on any success response. The response body
        /// is not parsed.
        /// </summary>
        private void ChangeSectionOrderList(Action<AsyncResult<Boolean>> callback,
                                            SectionGuidListMeta sectionIds, string surveyGroupId,
                                            string apiKeyUserId = null)
        {
            // This path uses "surveygroup" in lower case, while the other section methods in this
            // file use "surveyGroup".
            var builder = new StringBuilder(apiUrl)
                                        .Append("/surveygroup/").Append(Uri.EscapeDataString(surveyGroupId))
                                        .Append("/sections/order");

            // The userId parameter is added only for a non-empty value. For example, apiKeyUserId
            // "u1" gives ".../sections/order?userId=u1", while null or "" gives no query at all.
            if (!string.IsNullOrEmpty(apiKeyUserId))
                builder.Append("?userId=").Append(Uri.EscapeDataString(apiKeyUserId));

            String url = builder.ToString();
            // sectionIds is serialized here, before the request and outside any try block. A null
            // list therefore throws straight out of the caller's call instead of reaching the
            // callback.
            String payLoad = sectionIds.ToJSON();
            this.UploadStringAsync(args =>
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
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.BadRequest:
                                        callback(new AsyncResult<Boolean>(new BadRequestException(ex)));
                                        break;
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<Boolean>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<Boolean>(new AuthorizationException(ex)));
                                        break;
                                    case HttpStatusCode.NotFound:
                                        callback(new AsyncResult<Boolean>(new NotFoundException(ex)));
                                        break;
                                    default:
                                        callback(new AsyncResult<Boolean>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<Boolean>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<Boolean>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<Boolean>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, payLoad, true);
        }




        /// <summary>
        /// Fetches the tag list. language defaults to the empty string, which still sends the
        /// parameter with an empty value.
        /// </summary>
        public Task<AsyncResult<IEnumerable<TagMeta>>> GetTagList(string language = "")
        {
            var t = new TaskCompletionSource<AsyncResult<IEnumerable<TagMeta>>>();
            GetTagList(s =>
            {
                t.TrySetResult(s);
            }, language);
            return t.Task;
        }

        private void GetTagList(Action<AsyncResult<IEnumerable<TagMeta>>> callback, string language = "")
        {
            // language is placed into the query as given. For example, "" yields
            // "{apiUrl}/tags?language=" and "en" yields "{apiUrl}/tags?language=en".
            String url = string.Format("{0}/tags?language={1}", this.apiUrl, language);

            // This is a download rather than an upload, so no method or body is supplied. The
            // response bytes come back in args.Result.
            this.DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // FromJSONToList returns null on a parse failure, and that null is turned
                        // into a ParseException below. Any non-null list, including an empty one,
                        // counts as success.
                        var metaList = TagMeta.FromJSONToList(json);

                        if (metaList == null)
                        {
                            callback(new AsyncResult<IEnumerable<TagMeta>>(new ParseException(json)));
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<TagMeta>>(metaList));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                // Only 401 gets a dedicated exception for this call. Every other
                                // status, including 403, becomes a ServerErrorException.
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<TagMeta>>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    default:
                                        callback(new AsyncResult<IEnumerable<TagMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<TagMeta>>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<TagMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<IEnumerable<TagMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, true, 0);
        }

        /// <summary>
        /// Returns one page of SSP rooms, filtered by status and roomId when they are supplied.
        /// Paging defaults to page 1 with 50 rooms per page.
        /// </summary>
        public Task<AsyncResult<IEnumerable<SSPRoomMeta>>> GetSSPRooms(string status = null, string roomId = null, bool includeDevices = false, int pageNo = 1, int pageSize = 50)
        {
            var t = new TaskCompletionSource<AsyncResult<IEnumerable<SSPRoomMeta>>>();
            GetSSPRooms(s =>
            {
                t.TrySetResult(s);
            }, status, roomId, includeDevices, pageNo, pageSize);
            return t.Task;
        }

        /// <summary>
        /// Parameter order here is status, roomId, includeDevices, pageNo, pageSize, and the public
        /// wrapper passes its arguments in exactly that order.
        /// </summary>
        private void GetSSPRooms(Action<AsyncResult<IEnumerable<SSPRoomMeta>>> callback, string status, string roomId, bool includeDevices, int pageNo, int pageSize)
        {
            // String.Format writes null as an empty string. With all defaults the query is
            // "?status=&roomID=&pagesize=50&pagenumber=1&includeDevices=False". Note that pageSize
            // fills slot {3} and pageNo fills slot {4}, so the format arguments do not follow the
            // parameter order.
            String url = string.Format("{0}/si/ssp/rooms?status={1}&roomID={2}&pagesize={3}&pagenumber={4}&includeDevices={5}",
                                            this.apiUrl, status, roomId, pageSize, pageNo, includeDevices);

            this.DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // The body is parsed as a list of SSPRoomMeta. A null result means the
                        // JSON could not be read.
                        var metaList = SSPRoomMeta.FromJSONToList(json);

                        if (metaList == null)
                        {
                            callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new ParseException(json)));
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(metaList));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                // 401 and 403 are mapped to session and authorization errors. Any
                                // other protocol status is reported with the request URL.
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new AuthorizationException(ex)));
                                        break;
                                    default:
                                        callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<IEnumerable<SSPRoomMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, true, 0);
        }

        /// <summary>
        /// Returns the number of SSP rooms, optionally filtered by status. A null status is sent as
        /// an empty "status=" value.
        /// </summary>
        public Task<AsyncResult<int>> GetSSPRoomsCount(string status = null)
        {
            var t = new TaskCompletionSource<AsyncResult<int>>();
            GetSSPRoomsCount(s =>
            {
                t.TrySetResult(s);
            }, status);
            return t.Task;
        }

        /// <summary>
        /// GETs the count endpoint and reduces the parsed CountMeta to a plain int for the caller.
        /// </summary>
        private void GetSSPRoomsCount(Action<AsyncResult<int>> callback, string status)
        {
            String url = string.Format("{0}/si/ssp/rooms/count?status={1}",
                                            this.apiUrl, status);

            this.DownloadDataAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // The count arrives as a JSON object rather than a bare number. It is
                        // parsed into CountMeta first and then converted with ToInt.
                        var meta = CountMeta.FromJSON(json);

                        if (meta == null)
                        {
                            callback(new AsyncResult<int>(new ParseException(json)));
                        }
                        else
                        {
                            // The int goes to the caller only when CountMeta parsed. A body that
                            // fails to parse yields a ParseException, never a default 0.
                            callback(new AsyncResult<int>(meta.ToInt()));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        // This branch passes args.Error instead of ex, but both
                                        // refer to the same WebException, so the result matches
                                        // the other methods.
                                        callback(new AsyncResult<int>(new InvalidSessionException(this.AuthorizationKey, args.Error)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<int>(new AuthorizationException(ex)));
                                        break;
                                    default:
                                        callback(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<int>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<int>(new ServerErrorException(url, ex)));
                }
            }, url, true, 0);
        }

        /// <summary>
        /// Sends a batch of SSP rooms for creation or update and returns the server's per-room
        /// responses as a list.
        /// </summary>
        public Task<AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>> CreateOrUpdateSSPRooms(List<SSPRoomMeta> sspRooms)
        {
            var t = new TaskCompletionSource<AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>>();
            CreateOrUpdateSSPRooms(s => { t.TrySetResult(s); }, sspRooms);
            return t.Task;
        }
        /// <summary>
        /// The whole list travels in one POST body. The server's reply is parsed as a list of
        /// SSPRoomCreateUpdateResponseMeta.
        /// </summary>
        private void CreateOrUpdateSSPRooms(Action<AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>> callback, List<SSPRoomMeta> sspRooms)
        {
            // Serialization happens before the request, outside the handler's try, so an exception
            // from ToJSON reaches the caller directly rather than arriving as an AsyncResult.
            var payLoad = ExtendedBaseMetaData.ToJSON<SSPRoomMeta>(sspRooms);
            // The rooms endpoint takes no query string. Create and update share this single POST
            // URL.
            String url = string.Format("{0}/si/ssp/rooms", this.apiUrl);
            this.UploadStringAsync(args =>
            {
                try
                {
                    if (args.Error == null)
                    {
                        string json = Encoding.UTF8.GetString(args.Result);
                        // The generic FromJSONToList on BaseMetaData parses the reply. A null
                        // return is treated as a parse failure, the same as for the typed list
                        // parsers above.
                        var metaList = BaseMetaData.FromJSONToList<SSPRoomCreateUpdateResponseMeta>(json);
                        if (metaList == null)
                        {
                            callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new ParseException(json)));
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(metaList));
                        }
                    }
                    else
                    {
                        if (args.Error is WebException)
                        {
                            var ex = (WebException)args.Error;
                            if (ex.Status == WebExceptionStatus.ProtocolError)
                            {
                                switch (((HttpWebResponse)ex.Response).StatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new InvalidSessionException(this.AuthorizationKey, ex)));
                                        break;
                                    case HttpStatusCode.Forbidden:
                                        callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new AuthorizationException(ex)));
                                        break;
                                    // A 413 status, returned when the request body is too large,
                                    // is the one status this method reports as
                                    // TooManyRequestException. That gives callers a distinct
                                    // signal to send the rooms in smaller batches.
                                    case HttpStatusCode.RequestEntityTooLarge:
                                        callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new TooManyRequestException(ex)));
                                        break;
                                    default:
                                        callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new ServerErrorException(url, args.Error)));
                                        break;
                                }
                            }
                            else
                            {
                                callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new ServerErrorException(url, args.Error)));
                            }
                        }
                        else
                        {
                            callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new ServerErrorException(url, args.Error)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    callback(new AsyncResult<IEnumerable<SSPRoomCreateUpdateResponseMeta>>(new ServerErrorException(url, ex)));
                }
            }, url, POST_METHOD, payLoad, true);
        }

        /// <summary>
        /// Forwards roomId and sspDevices to the callback-based overload and exposes its result as
        /// a Task, following the same TaskCompletionSource pattern as the other wrappers.
        /// </summary>
        public Task<AsyncResult<IEnumerable<SSPDeviceCreateUpdateResponseMeta>>> CreateOrUpdateSSPRoomDevices(String roomId, List<SSPDeviceMeta> sspDevices)
        {
            var t = new TaskCompletionSource<AsyncResult<IEnumerable<SSPDeviceCreateUpdateResponseMeta>>>();
            // As elsewhere, TrySetResult keeps a repeated callback from throwing once the Task has
            // already been completed.
            CreateOrUpdateSSPRoomDevices(s => { t.TrySetResult(s); }, roomId, sspDevices);
            return t.Task;
        }
    }
}
