/*
 * Sends and receives HTTP data through WebClient and HttpWebRequest on background threads. Results
 * go to caller callbacks, and most methods return an Action that cancels the transfer. Multipart
 * bodies are built in memory by the PostMultipartFormData overloads and then streamed by
 * SendDataAsync with a fixed Content-Length and upload progress events; a file given by path is
 * streamed from disk after the in-memory part instead of being buffered. Each asynchronous path
 * answers an HTTP 407 by asking getProxyCredentialsCallback for new proxy credentials and starting
 * a fresh attempt with the try count raised by one, until the count reaches three. Headers,
 * Encoding and ProxyCredentials are shared by all requests of one instance, and the webClient
 * field holds whichever client or request was created most recently; that object is what the
 * parameterless CancelAsync and Dispose act on.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Net.Http.Headers;
using log4net;
using System.Reflection;
using System.Collections.Generic;
using MelviNor.Client.NetworkFramework.EnumTypes;
using System.Threading;
using MelviNor.Client.NetworkFramework.Sockets;
using System.Threading.Tasks;

namespace MelviNor.Client.NetworkFramework
{
    /// <summary>
    /// WebClient Ex
    /// </summary>
    public class WebClientEx:IDisposable
    {
        /// <summary>
        /// Compared with == against the caller's method, so only the exact upper-case text skips
        /// the request body; a lower-case "get" takes the body-writing branch.
        /// </summary>
        const string GET_METHOD = "GET";

        /// <summary>
        /// GetProxyCredentials answers null once the try count reaches 3. The callback is therefore
        /// asked at counts 0, 1 and 2, and an operation whose credentials keep being refused makes
        /// four requests before the 407 is reported.
        /// </summary>
        private const int MAX_PROXY_AUTHENTICATION_TRY_COUNT = 3;

        private const string CHAT_FILENAME_RESPONSE_PREFIX = "=?utf-8?B?";

        private const int CHAT_FILENAME_NOT_INCLUDED_CHARS_FROM_END = 2;

        /// <summary>
        /// Placeholders are {0} boundary, {1} form field name and {2} file name. The leading CRLF
        /// and dashes close whatever part came before, so consecutive uses separate the two file
        /// parts in SendDataAsyncFormDataWithConvertedFile.
        /// </summary>
        private const string fileHeaderTemplate = "\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n";

        /// <summary>
        /// Field name for the file part in PostMultipartFormData and for both file parts in
        /// SendDataAsyncFormDataWithConvertedFile; PostMultipartFormData_2Files takes its field
        /// names from the caller instead.
        /// </summary>
        private const string fileDataFieldName = "fileData";

        /// <summary>
        /// Called after a 407 with the current ProxyCredentials, whether the proxy offered NTLM,
        /// whether it offered Negotiate, and the try count; a null answer ends the retries. It is
        /// invoked without a null check, so it must be set whenever a 407 arrives below the try
        /// limit.
        /// </summary>
        private readonly Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentialsCallback;

        private readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the WebClient from CreateWebClient or the HttpWebRequest from CreateWebRequest,
        /// whichever was made last. Every operation and retry overwrites it, while the Action each
        /// operation returns stays bound to that operation's own client or request.
        /// </summary>
        private object webClient;

        /// <summary>
        /// Read each time a client or request is created and replaced by RenewProxyCredentials
        /// after a 407. When the retry limit is hit it becomes null, so later operations start
        /// without proxy credentials.
        /// </summary>
        public ICredentials ProxyCredentials { get; set; }

        /// <summary>
        /// Applied to every outgoing request: assigned to each WebClient, and copied key by key
        /// onto each HttpWebRequest in CreateWebRequest.
        /// </summary>
        public WebHeaderCollection Headers { get; set; }

        /// <summary>
        /// Only CreateWebClient uses this, and only when it is non-null; the HttpWebRequest senders
        /// and the multipart builders encode with UTF-8 and ASCII directly.
        /// </summary>
        public Encoding Encoding { get; set; }


        /// <summary>
        /// Web Client Ex
        /// </summary>
        /// <param name="proxyCredentials"></param>
        /// <param name="getProxyCredentialsCallback"></param>
        public WebClientEx(ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentialsCallback)
        {
            // The credentials callback is stored as given. Headers starts empty, and Encoding
            // stays null until a caller sets it.
            this.getProxyCredentialsCallback = getProxyCredentialsCallback;
            this.ProxyCredentials = proxyCredentials;
            Headers = new WebHeaderCollection();
        }


        /// <summary>
        /// Runs only after a 407. It works out which scheme the proxy asked for and lets
        /// RenewProxyCredentials replace ProxyCredentials. It then reports whether usable
        /// credentials now exist, which tells the callers to start a new attempt with tryCount + 1.
        /// </summary>
        private bool UpdateProxyCredentials(WebResponse response, int tryCount = 0)
        {
            bool isNegotiateAuth = false;

            // Negotiate only sets the flag passed to the callback; it leaves the retry limit as it
            // is.
            if (IsNegotiateAuthenticationHeaders(response))
            {
                logger.InfoFormat("WebClient Negotiate Authentication Header");
                isNegotiateAuth = true;
            }

            // The return value only drives logging. The outcome comes from re-reading
            // ProxyCredentials below, which has just been overwritten, possibly with null.
            if (RenewProxyCredentials(CanAutoDomain(response), tryCount, isNegotiateAuth))
            {
                logger.InfoFormat("WebClient assigns value to ProxyCredentials");
            }

            return ProxyCredentials != null;
        }

        /// <summary>
        /// True when the Proxy-Authenticate value begins with NTLM in any case, e.g. "NTLM" or
        /// "ntlm realm". The header value must be present, because StartsWith is called on it
        /// directly.
        /// </summary>
        private bool CanAutoDomain(WebResponse response)
        {
            return response.Headers["Proxy-Authenticate"].StartsWith("NTLM", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Same prefix test as CanAutoDomain, for NEGOTIATE. Only the start of the value counts, so
        /// a combined value such as "Negotiate, NTLM" counts as Negotiate and not as NTLM.
        /// </summary>
        private bool IsNegotiateAuthenticationHeaders(WebResponse response)
        {
            if (response.Headers["Proxy-Authenticate"].StartsWith("NEGOTIATE", StringComparison.CurrentCultureIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Overwrites ProxyCredentials unconditionally, so a null from GetProxyCredentials clears
        /// credentials that were there before.
        /// </summary>
        private bool RenewProxyCredentials(bool autoDomain, int tryCount = 0, bool isNegotiateAuth = false)
        {
            ProxyCredentials = GetProxyCredentials(autoDomain, tryCount, isNegotiateAuth);
            return ProxyCredentials != null;
        }

        private ICredentials GetProxyCredentials(bool autoDomain, int tryCount = 0, bool isNegotiateAuth = false)
        {
            // The limit check comes before the callback. At tryCount 3 the callback is not asked
            // again, and the null ends the retry chain.
            if (tryCount >= MAX_PROXY_AUTHENTICATION_TRY_COUNT)
            {
                return null;
            }
            // The credentials just refused by the proxy are handed to the callback together with
            // both scheme flags and the count.
            return getProxyCredentialsCallback.Invoke(ProxyCredentials, autoDomain, isNegotiateAuth, tryCount);
            
        }

        /// <summary>
        /// Each call builds a new WebClient, records it in the webClient field and applies the
        /// instance's Headers, plus Encoding and ProxyCredentials when they are set. The callers
        /// dispose it: the async methods in their completion handlers, DownloadData through using.
        /// </summary>
        private WebClient CreateWebClient()
        {
            WebClient webClient = new WebClient();
            this.webClient = webClient;
            webClient.Headers = Headers;
            if (Encoding != null)
            {
                webClient.Encoding = Encoding;
            }
            if (ProxyCredentials != null)
            {
                webClient.Proxy.Credentials = ProxyCredentials;
            }
            return webClient;
        }

        /// <summary>
        /// Builds the HttpWebRequest that the background senders write to, records it in the
        /// webClient field, and copies the shared Headers and ProxyCredentials onto it.
        /// </summary>
        private WebRequest CreateWebRequest(Uri uri, int? timeoutMS = null)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            // A null timeoutMS becomes -1, which HttpWebRequest treats as no timeout. A value of
            // 30000 allows 30 seconds each for getting the request stream and the response.
            httpWebRequest.Timeout = timeoutMS.HasValue ? timeoutMS.Value : -1;
            // With write buffering off, the body goes straight to the connection. Callers must set
            // ContentLength before GetRequestStream and then write exactly that many bytes; both
            // body-writing senders here compute the length first.
            httpWebRequest.AllowWriteStreamBuffering = false;
            this.webClient = httpWebRequest;

            // Restricted headers such as User-Agent or Content-Type cannot be set through
            // HttpWebRequest.Headers, so this chain maps each one to its property. The key test is
            // case-sensitive, so "user-agent" falls through to the Headers indexer.
            foreach (string key in Headers.AllKeys)
            {
                string value = Headers[key];
                if ("User-Agent" == key)
                {
                    httpWebRequest.UserAgent = value;
                }
                else if ("Accept" == key)
                {
                    httpWebRequest.Accept = value;
                }
                else if ("Connection" == key)
                {
                    httpWebRequest.Connection = value;
                }
                else if ("Content-Length" == key)
                {
                    // long.Parse throws FormatException for non-numeric text. For bodies they
                    // write, the senders later replace this value with their computed length.
                    httpWebRequest.ContentLength = long.Parse(value);
                }
                else if ("Content-Type" == key)
                {
                    httpWebRequest.ContentType = value;
                }
                else if ("Expect" == key)
                {
                    httpWebRequest.Expect = value;
                }
                else if ("Referer" == key)
                {
                    httpWebRequest.Referer = value;
                }
                else if ("Transfer-Encoding" == key)
                {
                    httpWebRequest.TransferEncoding = value;
                }
                else
                {
                    httpWebRequest.Headers[key] = value;
                }
            }
            // Logging only: the proxy URI is written when this address actually goes through a
            // proxy.
            if (httpWebRequest.Proxy != null && !httpWebRequest.Proxy.IsBypassed(uri))
            {
                logger.DebugFormat("using proxy: {0}", httpWebRequest.Proxy.GetProxy(uri));
            }
            // Credentials are attached only when both a proxy and ProxyCredentials exist.
            // AuthenticationManager.CredentialPolicy is a static setting, so assigning it affects
            // every request in the process, not only this one.
            if (httpWebRequest.Proxy != null && ProxyCredentials != null)
            {
                httpWebRequest.Proxy.Credentials = ProxyCredentials;

                AuthenticationManager.CredentialPolicy = ProxyCredentialsPolicy.GetInstance;

            }
            return httpWebRequest;
        }


        /// <summary>
        /// Wraps the bytes in a stream and names the file part "filename". The stream-based builder
        /// copies the whole stream into its own buffer before it returns, so the using block may
        /// close the stream while the upload continues on a background thread.
        /// </summary>
        private Action PostMultipartFormData(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, byte[] fileBytes, Dictionary<string, string> form, ApiUploadProgressChangedEventHandler apiUploadProgressChangedEventHandler, int proxyTryCount)
        {

            using (MemoryStream stream = new MemoryStream(fileBytes))
            {
                return this.PostMultipartFormData(callback, url, boundary, method, stream, "filename", form, apiUploadProgressChangedEventHandler, proxyTryCount, null);
            }
            
        }

        /// <summary>
        /// Returns fileName with every "&amp;#" replaced by two underscores, e.g. "a&amp;#1.txt"
        /// becomes "a__1.txt". A null name makes Replace throw; the exception is logged and null is
        /// returned.
        /// </summary>
        private string ReplaceCharsToUnderscore(string fileName)
        {
           string prepareHeader = fileName;
           try
           {
                 prepareHeader = fileName.Replace("&#", "__");
           }
           catch(Exception ex)
           {
                logger.ErrorFormat("Failed to replace filename chars with _ \r\n\t\t\t {0} \r\n\t\t\t{1}", ex.Message, ex.StackTrace);
           }
           return prepareHeader;
            
        }

        /// <summary>
        /// Path-based upload. Only the file's leaf name goes into the part header, while the full
        /// path is passed on as filePath, so SendDataAsync streams the file from disk instead of
        /// holding it in memory.
        /// </summary>
        private Action PostMultipartFormData(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, string file, Dictionary<string, string> form, ApiUploadProgressChangedEventHandler apiUploadProgressChangedEventHandler, int proxyTryCount)
        {

           
            // Path.GetFileName drops the directory first, so C:\data\a&#1.txt appears in the
            // header as a__1.txt.
            string prepareHeader = ReplaceCharsToUnderscore(Path.GetFileName(file));

            return this.PostMultipartFormData(callback, url, boundary, method, null, prepareHeader, form, apiUploadProgressChangedEventHandler, proxyTryCount, file);
        }

        /// <summary>
        /// Builds the in-memory start of a multipart body: one part per form entry, then the
        /// opening boundary and header of the file part. With a stream, the file bytes and the
        /// closing boundary are appended here. With a filePath they are left to SendDataAsync,
        /// which also receives boundaryBytes to write after the file.
        /// </summary>
        private Action PostMultipartFormData(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, Stream stream, string fileName, Dictionary<string, string> form, ApiUploadProgressChangedEventHandler apiUploadProgressChangedEventHandler, int proxyTryCount, string filePath=null)
        {
            MemoryStream multipartFormData = new MemoryStream();
            // The boundary is spliced into the format string, so it must contain no braces or
            // string.Format throws. Each field becomes CRLF, dashes and boundary, CRLF, the
            // disposition line, a blank line and the value, and is closed by the boundary that
            // follows.
            string header = "\r\n--" + boundary + "\r\n" + "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            if (form != null)
            {
                foreach (string key in form.Keys)
                {
                    string val = string.Format(header, key, form[key]);
                    byte[] result = Encoding.UTF8.GetBytes(val);
                    multipartFormData.Write(result, 0, result.Length);
                }
            }
            // With boundary "abc" this is "\r\n--abc\r\n", 9 bytes. It closes the previous part,
            // opens the file part, and is used again after the file bytes.
            byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            multipartFormData.Write(boundaryBytes, 0, boundaryBytes.Length);
            // The file part always uses fileDataFieldName; fileName goes into the filename
            // parameter as given.
            string fileHeader = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", fileDataFieldName, fileName);
            byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(fileHeader);
            multipartFormData.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);

            // Only the stream overload has data here. The path overload passes a null stream plus
            // a filePath, and its file bytes and trailing boundary are written later by
            // SendDataAsync, after this buffer.
            if (string.IsNullOrEmpty(filePath) && stream != null)
            {
                byte[] fileBuffer = new byte[1024];
                int numBytes = 0;
                // Copies the stream from its current position in 1 KB reads until Read returns 0,
                // then closes the part with the boundary.
                while ((numBytes = stream.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                {
                    multipartFormData.Write(fileBuffer, 0, numBytes);
                }
                multipartFormData.Write(boundaryBytes, 0, boundaryBytes.Length);
            }
            
            
            // An exact-size copy of the buffer; its length is part of the Content-Length that
            // SendDataAsync sets.
            byte[] mutlipartPostDataByteArray = new byte[multipartFormData.Length];
            multipartFormData.Position = 0;
            multipartFormData.Read(mutlipartPostDataByteArray, 0, mutlipartPostDataByteArray.Length);
            multipartFormData.Close();

            return SendDataAsync(callback,
                new Uri(url),
                method,
                mutlipartPostDataByteArray,
                apiUploadProgressChangedEventHandler,
                proxyTryCount,
                filePath,
                boundaryBytes);
        }


        /// <summary>
        /// GET wrapper. It passes an empty body array, which the GET branch never writes, and
        /// discards the cancel Action, so the parameterless CancelAsync is the only way to stop it,
        /// and only while this request is still the latest.
        /// </summary>
        private void SendDataAsync(Action<NFDataCompletedEventArgs> callback, string url, string method, int proxyTryCount)
        {
            SendDataAsync(callback, url, method, Encoding.UTF8.GetBytes(String.Empty), null, proxyTryCount);
        }

        /// <summary>
        /// Turns url into a Uri on the caller's thread, so a malformed string throws
        /// UriFormatException before any background work starts.
        /// </summary>
        private Action SendDataAsync(Action<NFDataCompletedEventArgs> callback, string url, string method, byte[] data, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler, int proxyTryCount)
        {

            return SendDataAsync(callback, new Uri(url),
                method, data, uploadProgressChangedHandler, proxyTryCount, null, null);
        }

        /// <summary>
        /// Helper for the parameterless CancelAsync when the latest object is a WebClient.
        /// </summary>
        private void CancelAsync(WebClient webClient)
        {
            webClient.CancelAsync();
        }

        /// <summary>
        /// Helper for the parameterless CancelAsync when the latest object is an HttpWebRequest;
        /// Abort makes its pending calls throw.
        /// </summary>
        private void CancelAsync(WebRequest webRequest)
        {
            webRequest.Abort();
        }

        /// <summary>
        /// Core sender. The request is created on the caller's thread; a background thread then
        /// writes data, optionally the file at filePath followed by boundaryBytes, reads the whole
        /// response and passes it to callback. A 407 with renewable credentials starts a complete
        /// new attempt with proxyTryCount + 1 and leaves reporting to that attempt. The returned
        /// Action aborts this request and any retry chained from it.
        /// </summary>
        private Action SendDataAsync(Action<NFDataCompletedEventArgs> callback, Uri uri, string method, byte[] data, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler, int proxyTryCount, string filePath=null, byte[] boundaryBytes = null, int? timeoutMS = null)
        {
            WebRequest webRequest = CreateWebRequest(uri, timeoutMS);

            // secondTryCancelHandler is captured by reference. The worker thread assigns it when
            // it starts a retry, so cancelling afterwards also aborts the newer request, and each
            // retry chains to its successor the same way.
            Action secondTryCancelHandler = null;
            Action firstTryCancelHandler = () =>
            {
                // Abort makes a blocking GetRequestStream, write or GetResponse on the worker
                // thread throw a WebException, which reaches callback through the catch below.
                webRequest.Abort();
                if (secondTryCancelHandler != null) secondTryCancelHandler();
            };

            // One dedicated background thread per attempt. IsBackground stops it from keeping the
            // process alive, and all the blocking I/O below stays off the caller's thread.
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    webRequest.Method = method;
                    // A GET goes straight to GetResponse, with no Content-Length and no body.
                    if (method != GET_METHOD)
                    {
                        FileStream filestream = null;
                        // For a plain send, the body length is just data.Length.
                        long dataLength = data.Length;
                        if (!string.IsNullOrEmpty(filePath))
                        {

                            // FileShare.ReadWrite lets other processes keep the file open for
                            // writing. Its length is read once here and fixed into ContentLength,
                            // so the file must not change size before the upload ends.
                            filestream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            // Worked example: 500 bytes of in-memory form data, a 10,000-byte file
                            // and boundary "abc" (9 boundary bytes) give 10,509, exactly what the
                            // three writes below send.
                            dataLength = data.Length + filestream.Length + boundaryBytes.Length;

                            if (dataLength == 0)
                            {
                                logger.ErrorFormat("SendDataAsync: File Data length is 0");
                                throw new Exception("Binary Data is Empty");
                            }
                        }

                        
                        // Must be set before GetRequestStream, because write buffering is off; the
                        // bytes written below have to add up to this value.
                        webRequest.ContentLength = dataLength;
                        using (Stream requestStream = webRequest.GetRequestStream())
                        {
                            using (Stream stream = new MemoryStream(data))
                            {
                                // Sends in 10 KB chunks with a progress event after each. For
                                // example, 25,000 bytes go out as 10,240, 10,240 and 4,520,
                                // reporting 10,240, 20,480 and 25,000 against dataLength.
                                byte[] fileBuffer = new byte[10 * 1024];
                                long numBytesSentSoFar = 0;
                                int chunkSize = 0;

                                while ((chunkSize = stream.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                                {
                                    numBytesSentSoFar += chunkSize;
                                    requestStream.Write(fileBuffer, 0, chunkSize);
                                    if (uploadProgressChangedHandler != null)
                                    {
                                        uploadProgressChangedHandler(this, new ApiUploadProgressChangedEventArgs(numBytesSentSoFar, dataLength));
                                    }
                                }

                                //Send Files
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    if (filestream != null)
                                    {
                                        while ((chunkSize = filestream.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                                        {
                                            numBytesSentSoFar += chunkSize;
                                            requestStream.Write(fileBuffer, 0, chunkSize);
                                            if (uploadProgressChangedHandler != null)
                                            {
                                                uploadProgressChangedHandler(this, new ApiUploadProgressChangedEventArgs(numBytesSentSoFar, dataLength));
                                            }
                                        }
                                        filestream.Dispose();

                                        // The trailing boundary is counted and reported on its
                                        // own, so the last progress event equals dataLength.
                                        numBytesSentSoFar += boundaryBytes.Length;
                                        requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

                                        if (uploadProgressChangedHandler != null)
                                        {
                                            uploadProgressChangedHandler(this, new ApiUploadProgressChangedEventArgs(numBytesSentSoFar, dataLength));
                                        }
                                    }
                                }


                            }
                        }
                    }

                    // Reached only after the using block has closed the request stream, which
                    // completes the body.
                    using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            // With a known Content-Length, the array is sized up front and filled
                            // by the loop, and any bytes the server leaves out stay zero. With -1,
                            // e.g. a chunked reply, ReadAllBytes drains the stream, so the loop
                            // then reads 0 and stops at once.
                            byte[] responseBytes = response.ContentLength >= 0 ? new byte[response.ContentLength] : ReadAllBytes(responseStream);
                            int bytesLeft = responseBytes.Length;
                            int chunkSize = 0;
                            while (bytesLeft > 0)
                            {
                                int bytesRead = responseStream.Read(responseBytes, chunkSize, bytesLeft);
                                if (bytesRead == 0) break;
                                chunkSize += bytesRead;
                                bytesLeft -= bytesRead;
                            }

                            if (callback != null)
                            {
                                MelviNorServiceStatus tos;
                                // The service status header is matched to MelviNorServiceStatus
                                // ignoring case; Enum.TryParse also accepts numeric text. When the
                                // header is missing or does not parse, the two-argument result is
                                // used.
                                if (!Enum.TryParse(response.Headers["X-MelviNor-Service-Status"], true, out tos))
                                {
                                    callback(new NFDataCompletedEventArgs(responseBytes, response.StatusCode));
                                }
                                else
                                {

                                    callback(new NFDataCompletedEventArgs(responseBytes, response.StatusCode, tos,responseBytes));
                                }
                            }
                            response.Close();
                        }
                    }
                }
                catch (WebException webException)
                {
                    // ProtocolError means the server answered, so Response is an HttpWebResponse.
                    // Only a 407 whose credentials could be renewed starts another attempt; every
                    // other failure goes to callback.
                    if (webException.Status == WebExceptionStatus.ProtocolError
                        && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                        && UpdateProxyCredentials(webException.Response, proxyTryCount))
                    {
                        // The retry runs on its own new thread. This thread ends here without
                        // calling callback, which the retry will call.
                        secondTryCancelHandler = SendDataAsync(callback, uri, method, data, uploadProgressChangedHandler, proxyTryCount + 1, filePath, boundaryBytes, timeoutMS);
                    }
                    else
                    {
                        if (callback != null) callback(new NFDataCompletedEventArgs(webException));
                    }
                }
                catch (Exception ex)
                {
                    // Catches file errors, the empty-data exception and anything thrown by
                    // callback in the success path. An exception from callback is therefore passed
                    // to callback a second time, as an error.
                    if (callback != null) callback(new NFDataCompletedEventArgs(ex));
                }
            })) { IsBackground = true }.Start();

            // Returned at once, before the thread has done anything. Invoking it aborts this
            // request and, through the captured variable, any retry.
            return firstTryCancelHandler;
        }

        /// <summary>
        /// String overload: parses url into a Uri and keeps the given try count.
        /// </summary>
        private Action UploadFileAsync(Action<UploadFileCompletedEventArgs> callback, string url, string method, string fileName, ApiUploadProgressChangedEventHandler progressHandler, int tryCount)
        {
            return UploadFileAsync(callback, new Uri(url), method, fileName, progressHandler, tryCount);
        }

        /// <summary>
        /// WebClient-based upload. The client uploads the file itself, and its completion event
        /// decides, on a thread of its own, between a proxy retry and the caller's callback.
        /// </summary>
        private Action UploadFileAsync(Action<UploadFileCompletedEventArgs> callback, Uri uri, string method, string fileName, ApiUploadProgressChangedEventHandler progressHandler, int proxyTryCount)
        {
            WebClient webClient = CreateWebClient();

            Action secondTryCancelHandler = null;
            Action firstTryCancelHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler != null) secondTryCancelHandler();
            };

            // Subscribed before UploadFileAsync starts, so the completion cannot fire before a
            // handler is attached.
            webClient.UploadFileCompleted += (target, args) =>
            {
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        // Only a WebException can lead to a retry. Any other error, and any
                        // failure other than a renewable 407, reaches callback with the
                        // WebClient's original args.
                        if (args.Error != null && args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;
                            if (webException.Status == WebExceptionStatus.ProtocolError
                                && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                                && UpdateProxyCredentials(((WebException)args.Error).Response, proxyTryCount))
                            {
                                // The new attempt gets a fresh WebClient carrying the renewed
                                // ProxyCredentials. Returning here skips callback, which the retry
                                // will call.
                                secondTryCancelHandler = UploadFileAsync(callback, uri, method, fileName, progressHandler, proxyTryCount + 1);
                                return;
                            }
                        }
                        if (callback != null) callback(args);
                    }
                    finally
                    {
                        // Disposed in every case, including when a retry has started, because the
                        // retry builds its own client.
                        webClient.Dispose();
                    }
                })) { IsBackground = true }.Start();
            };
            if (progressHandler != null)
            {
                webClient.UploadProgressChanged += (s, e) =>
                {
                    // Wraps the WebClient's progress args in ApiUploadProgressChangedEventArgs.
                    // The sender passed on is the WebClient, whereas SendDataAsync passes this
                    // object.
                    progressHandler(s, new ApiUploadProgressChangedEventArgs(e));
                };
            }
            // Starts the upload and returns at once; completion arrives through
            // UploadFileCompleted.
            webClient.UploadFileAsync(uri, method, fileName);
            return firstTryCancelHandler;
        }

        private Action DownloadFileAsync(Action<AsyncCompletedEventArgs> callback, string url, string fileName, DownloadProgressChangedEventHandler apiProgressHandler, int proxyTryCount)
        {
            return DownloadFileAsync(callback, new Uri(url), fileName, apiProgressHandler, proxyTryCount);
        }

        /// <summary>
        /// Same pattern as UploadFileAsync for a download to fileName: a proxy retry on a renewable
        /// 407 with a fresh WebClient, otherwise the WebClient's own completion args go to
        /// callback.
        /// </summary>
        private Action DownloadFileAsync(Action<AsyncCompletedEventArgs> callback, Uri uri, string fileName, DownloadProgressChangedEventHandler progressHandler, int proxyTryCount)
        {
            WebClient webClient = CreateWebClient();

            Action secondTryCancelHandler = null;
            Action firstTryCancleHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler != null) secondTryCancelHandler();
            };

            webClient.DownloadFileCompleted += (target, args) =>
            {
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        if (args.Error != null && args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;
                            if (webException.Status == WebExceptionStatus.ProtocolError
                                && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                                && UpdateProxyCredentials(((WebException)args.Error).Response, proxyTryCount))
                            {
                                // The retry's cancel Action is stored so that the Action returned
                                // below reaches the new download as well.
                                secondTryCancelHandler = DownloadFileAsync(callback, uri, fileName, progressHandler, proxyTryCount + 1);
                                return;
                            }
                        }
                        if (callback != null) callback(args);
                    }
                    finally
                    {
                        webClient.Dispose();
                    }
                })) { IsBackground = true }.Start();
            };
            if (progressHandler != null)
            {
                // The caller's handler is attached directly, so it receives the WebClient's own
                // progress args with the WebClient as sender.
                webClient.DownloadProgressChanged += progressHandler;
            }
            webClient.DownloadFileAsync(uri, fileName);
            return firstTryCancleHandler;
        }

        /// <summary>
        /// Public entry with no progress handler and a try count of 0; it returns the task but no
        /// cancel Action.
        /// </summary>
        public Task<byte[]> DownloadDataAsync(Action<DownloadDataCompletedEventArgs> callback, string uri)
        {
            return DownloadDataAsync(callback, new Uri(uri), null, 0);
        }
            
        /// <summary>
        /// The returned task belongs to this WebClient alone, while the completion handler drives
        /// the retry. After a renewable 407, the new attempt's result reaches the caller only
        /// through callback, not through the task.
        /// </summary>
        private Task<byte[]> DownloadDataAsync(Action<DownloadDataCompletedEventArgs> callback, Uri uri, DownloadProgressChangedEventHandler progressHandler, int proxyTryCount)
        {
            WebClient webClient = CreateWebClient();

            webClient.DownloadDataCompleted += (target, args) =>
            {
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        if (args.Error != null && args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;
                            if (webException.Status == WebExceptionStatus.ProtocolError
                                && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                                && UpdateProxyCredentials(((WebException)args.Error).Response, proxyTryCount))
                            {
                                // The retry's own task is discarded here.
                                DownloadDataAsync(callback, uri, progressHandler, proxyTryCount + 1);
                                return;
                            }
                        }
                        if (callback != null) callback(args);
                    }
                    finally
                    {
                        webClient.Dispose();
                    }
                })) { IsBackground = true }.Start();
            };
            if (progressHandler != null)
            {
                webClient.DownloadProgressChanged += progressHandler;
            }
            return webClient.DownloadDataTaskAsync(uri);
        }

        

        /// <summary>
        /// Used by the public Dispose when the latest object is a WebClient.
        /// </summary>
        private void Dispose(WebClient webClient)
        {
            webClient.Dispose();
        }

        /// <summary>
        /// An HttpWebRequest has nothing to release here, so the public Dispose leaves it as it is.
        /// </summary>
        private void Dispose(WebRequest webRequest)
        {

        }



        /// <summary>
        /// Builds a two-file body entirely in memory: boundary, first file part, boundary, second
        /// file part, boundary, each part named by the caller's form and file names. With boundary
        /// "abc", files of 100 and 200 bytes add 327 bytes to the two part headers. filePath is
        /// null, so SendDataAsync sends only this buffer.
        /// </summary>
        private Action PostMultipartFormData_2Files(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, string formName1, string fileName1, string formName2, string fileName2, byte[] fileBytes1, byte[] fileBytes2, int proxyTryCount)
        {
            MemoryStream multipartFormData = new MemoryStream();
            byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            multipartFormData.Write(boundaryBytes, 0, boundaryBytes.Length);
            string fileHeader = String.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", formName1, fileName1);
            byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(fileHeader);
            multipartFormData.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);
            using (MemoryStream fileStream = new MemoryStream(fileBytes1))
            {
                byte[] fileBuffer = new byte[1024];
                int numBytes = 0;
                while ((numBytes = fileStream.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                {
                    multipartFormData.Write(fileBuffer, 0, numBytes);
                }
                multipartFormData.Write(boundaryBytes, 0, boundaryBytes.Length);
            }
            //Second File
            boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            fileHeader = String.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", formName2, fileName2);
            fileHeaderBytes = Encoding.UTF8.GetBytes(fileHeader);
            multipartFormData.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);
            using (MemoryStream fileStream = new MemoryStream(fileBytes2))
            {
                byte[] fileBuffer = new byte[1024];
                int numBytes = 0;
                while ((numBytes = fileStream.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                {
                    multipartFormData.Write(fileBuffer, 0, numBytes);
                }
                multipartFormData.Write(boundaryBytes, 0, boundaryBytes.Length);
            }
            byte[] mutlipartPostDataByteArray = new byte[multipartFormData.Length];
            multipartFormData.Position = 0;
            multipartFormData.Read(mutlipartPostDataByteArray, 0, mutlipartPostDataByteArray.Length);
            multipartFormData.Close();
            return SendDataAsync(callback, new Uri(url), method, mutlipartPostDataByteArray, null, proxyTryCount, null, boundaryBytes);
        }




        /// <summary>
        /// Downloads into memory. On success it writes the bytes to path plus the file name from
        /// the Content-Disposition header, and reports that name through fileNameCallback before
        /// the write. A failed write turns the args into an error result.
        /// </summary>
        private Action DownloadDataAsyncWithFileName(Action<DownloadDataCompletedEventArgs> callback, Uri uri, string path, DownloadProgressChangedEventHandler progressHandler, int proxyTryCount, Action<string> fileNameCallback= null)
        {

            WebClient webClient = CreateWebClient();
            Action secondTryCancelHandler = null;
            Action firstTryCancelHandler = () =>
            {
                webClient.CancelAsync();
                if (secondTryCancelHandler != null) secondTryCancelHandler();
            };
            webClient.DownloadDataCompleted += (target, args) =>
            {
                new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        if (args.Error != null && args.Error is WebException)
                        {
                            WebException webException = (WebException)args.Error;
                            if (webException.Status == WebExceptionStatus.ProtocolError
                                && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                                && UpdateProxyCredentials(((WebException)args.Error).Response, proxyTryCount))
                            {
                                secondTryCancelHandler = DownloadDataAsyncWithFileName(callback, uri, path, progressHandler, proxyTryCount + 1, fileNameCallback);
                                return;
                            }
                        }
                        else if (!string.IsNullOrEmpty(webClient.ResponseHeaders["Content-Disposition"]))
                        {
                            // Reached when there is no WebException and the response has a
                            // Content-Disposition header. Without that header, nothing is written
                            // to disk and callback gets the bytes alone.
                            ContentDispositionHeaderValue contentDisposition = ContentDispositionHeaderValue.Parse(webClient.ResponseHeaders["Content-Disposition"]);
                            // FileName keeps the quotes of a quoted value, and GetFileNamePart
                            // strips them along with any directory part, so
                            // filename="reports/q1.pdf" yields q1.pdf.
                            string responseFileName = GetFileNamePart(contentDisposition.FileName);
                            // Plain concatenation, so path needs its own trailing separator:
                            // C:\dl\ and q1.pdf give C:\dl\q1.pdf, while C:\dl gives C:\dlq1.pdf.
                            // A header without a filename leaves path unchanged.
                            path += responseFileName;
                            if (fileNameCallback != null)
                                fileNameCallback.Invoke(responseFileName);
                            // fileNameCallback has already run at this point, even if the write
                            // then fails.
                            if (!BytesArrayToFile(path, args.Result))
                            {
                                // The args have no public constructor; the failed write is reported
                                // through the framework's own, as a download error would be.
                                args = (DownloadDataCompletedEventArgs)Activator.CreateInstance(typeof(DownloadDataCompletedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null,
                                    new object[] { null, new IOException("Cannot write the downloaded file " + path), false, args.UserState }, null);
                            }
                        }
                        // After a failed write, callback receives the replacement args, whose
                        // Error is the IOException.
                        if (callback != null) callback(args);
                    }
                    finally
                    {
                        webClient.Dispose();
                    }
                })) { IsBackground = true }.Start();
            };
            if (progressHandler != null)
            {
                webClient.DownloadProgressChanged += progressHandler;
            }
            // The task is not kept. Completion is observed only through DownloadDataCompleted, and
            // the returned Action is the way to cancel.
            webClient.DownloadDataTaskAsync(uri);
            return firstTryCancelHandler;
        }

        /// <summary>
        /// Reduces a header file name to its last segment: it trims surrounding quotes and drops
        /// everything up to the last '/', '\' or ':'. A quoted C:\tmp\a.txt becomes a.txt; null and
        /// empty come back unchanged.
        /// </summary>
        private static string GetFileNamePart(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            fileName = fileName.Trim('"');
            int index = fileName.LastIndexOfAny(new[] { '/', '\\', ':' });
            return index < 0 ? fileName : fileName.Substring(index + 1);
        }

        /// <summary>
        /// Copies the rest of the stream into memory. Used when a response has no known length.
        /// </summary>
        private static byte[] ReadAllBytes(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Creates or truncates fileName and writes all the bytes. Any exception, such as a missing
        /// directory or denied access, is swallowed and reported as false.
        /// </summary>
        private bool BytesArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Streams a multipart body straight from two files on disk, the original and its converted
        /// copy, after a caller-supplied preamble, with progress measured against a precomputed
        /// total. All headers and lengths are worked out before the request stream opens, because
        /// Content-Length must be fixed first. Retry on 407 and result reporting work as in
        /// SendDataAsync.
        /// </summary>
        private Action SendDataAsyncFormDataWithConvertedFile(Action<NFDataCompletedEventArgs> callback, string uri, string method, string boundary, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler, int proxyTryCount, string filePath, string convertedFilePath,string systemFileFormData)
        {
            // No timeout is passed, so this request waits without limit.
            WebRequest webRequest = CreateWebRequest(new Uri(uri));

            Action secondTryCancelHandler = null;
            Action firstTryCancelHandler = () =>
            {               
                webRequest.Abort();
                if (secondTryCancelHandler != null) secondTryCancelHandler();
            };

            new Thread(new ThreadStart(() =>
            {
                try
                {
                    #region getFilesLength

                    // A missing file makes FileInfo.Length throw FileNotFoundException, which the
                    // general catch reports to callback.
                    FileInfo fInfo = new FileInfo(filePath);
                    var fileLength = fInfo.Length;
                    long totalLength;

                    // Only the original file must be non-empty; a zero-length converted file is
                    // still sent.
                    if (fileLength == 0)
                    {
                        logger.ErrorFormat("SendDataAsyncFormDataWithConvertedFile: File Data length is 0");
                        throw new Exception("Binary Data is Empty");
                    }

                    FileInfo newFInfo = new FileInfo(convertedFilePath);
                    var newFileLength = newFInfo.Length;

                    #endregion

                    // The boundary is part of the format string, so braces in it make
                    // string.Format throw. systemFileFormData follows the boundary line after a
                    // single space and is sent exactly as given.
                    string sysHeader = string.Format("\r\n--" + boundary + "\r\n {0}", systemFileFormData);

                    byte[] sysHeaderbytes = Encoding.UTF8.GetBytes(sysHeader);

                    // this is to prepare the original creator format of the file
                    string prepareHeader = ReplaceCharsToUnderscore(filePath);

                    // The filename parameter here is the whole filePath after the &# replacement,
                    // not only its leaf name. Both file parts share fileDataFieldName as their
                    // field name.
                    string header1 = string.Format(fileHeaderTemplate, boundary, fileDataFieldName, prepareHeader);

                    byte[] tempHeaderbytes1 = Encoding.UTF8.GetBytes(header1);

                    // this is to prepare the encoded filename

                    prepareHeader = ReplaceCharsToUnderscore(convertedFilePath);


                    string header2 = string.Format(fileHeaderTemplate, boundary, fileDataFieldName, prepareHeader);

                    byte[] tempHeaderbytes2 = Encoding.UTF8.GetBytes(header2);


                    // Closing boundary written after the converted file. It is counted in
                    // totalLength but never added to sentBytesSoFar.
                    string end = string.Format("\r\n--{0}\r\n", boundary);

                    byte[] endbytes = Encoding.UTF8.GetBytes(end);

                    // The sum of exactly the six pieces written below. For example, files of 1,000
                    // and 800 bytes with headers of 60, 150 and 150 bytes and an 8-byte end give
                    // 2,168.
                    totalLength = fileLength + newFileLength + sysHeaderbytes.Length + tempHeaderbytes1.Length + tempHeaderbytes2.Length + endbytes.Length;

                    webRequest.Method = method;
                    // Set before GetRequestStream, because write buffering is off.
                    webRequest.ContentLength = totalLength;

                    using (Stream requestStream = webRequest.GetRequestStream())
                    {
                        // Progress counts the header bytes as well as file data, so the events
                        // reach totalLength in the end rather than the file sizes alone.
                        long sentBytesSoFar = 0;
                        requestStream.Write(sysHeaderbytes, 0, sysHeaderbytes.Length);
                        sentBytesSoFar += sysHeaderbytes.Length;

                        //Original File
                        requestStream.Write(tempHeaderbytes1, 0, tempHeaderbytes1.Length);
                        sentBytesSoFar += tempHeaderbytes1.Length;
                        using (FileStream fileStreamOutput = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            byte[] fileBuffer = new byte[10 * 1024];
                            int numBytes = 0;
                            while ((numBytes = fileStreamOutput.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                            {
                                sentBytesSoFar += numBytes;
                                requestStream.Write(fileBuffer, 0, numBytes);

                                if (uploadProgressChangedHandler != null)
                                {
                                    uploadProgressChangedHandler(this, new ApiUploadProgressChangedEventArgs(sentBytesSoFar, totalLength));
                                }
                            }
                            fileStreamOutput.Dispose();
                        }

                        //Converted File
                        requestStream.Write(tempHeaderbytes2, 0, tempHeaderbytes2.Length);
                        sentBytesSoFar += tempHeaderbytes2.Length;
                        using (FileStream fileStreamOutput = new FileStream(convertedFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            byte[] fileBuffer = new byte[10 * 1024];
                            int numBytes = 0;
                            while ((numBytes = fileStreamOutput.Read(fileBuffer, 0, fileBuffer.Length)) != 0)
                            {
                                sentBytesSoFar += numBytes;
                                requestStream.Write(fileBuffer, 0, numBytes);

                                if (uploadProgressChangedHandler != null)
                                {
                                    uploadProgressChangedHandler(this, new ApiUploadProgressChangedEventArgs(sentBytesSoFar, totalLength));
                                }
                            }
                            fileStreamOutput.Dispose();
                        }

                        requestStream.Write(endbytes, 0, endbytes.Length);

                        if (uploadProgressChangedHandler != null)
                        {
                            // A final event at the full total, covering the end boundary that the
                            // chunk events never counted.
                            uploadProgressChangedHandler(this, new ApiUploadProgressChangedEventArgs(totalLength, totalLength));
                        }
                    }

                    // Response handling matches SendDataAsync: the full body is read, the service
                    // status header parsed, and callback called once.
                    using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            byte[] responseBytes = response.ContentLength >= 0 ? new byte[response.ContentLength] : ReadAllBytes(responseStream);
                            int bytesLeft = responseBytes.Length;
                            int chunkSize = 0;
                            while (bytesLeft > 0)
                            {
                                int bytesRead = responseStream.Read(responseBytes, chunkSize, bytesLeft);
                                if (bytesRead == 0) break;
                                chunkSize += bytesRead;
                                bytesLeft -= bytesRead;
                            }
                            if (callback != null)
                            {
                                MelviNorServiceStatus tos;
                                if (!Enum.TryParse(response.Headers["X-MelviNor-Service-Status"], true, out tos))
                                {
                                    callback(new NFDataCompletedEventArgs(responseBytes, response.StatusCode));
                                }
                                else
                                {

                                    callback(new NFDataCompletedEventArgs(responseBytes, response.StatusCode, tos, responseBytes));
                                }
                            }
                            response.Close();
                        }
                    }
                }
                catch (WebException webException)
                {
                    // A 407 restarts the whole upload from the start of both files with
                    // proxyTryCount + 1. The count the caller started with counts towards the
                    // limit of 3.
                    if (webException.Status == WebExceptionStatus.ProtocolError
                        && ((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                        && UpdateProxyCredentials(webException.Response, proxyTryCount))
                    {
                        secondTryCancelHandler = SendDataAsyncFormDataWithConvertedFile(callback, uri, method, boundary, uploadProgressChangedHandler, proxyTryCount + 1, filePath, convertedFilePath, systemFileFormData);
                    }
                    else
                    {
                        if (callback != null) callback(new NFDataCompletedEventArgs(webException));
                    }
                }
                catch (Exception ex)
                {
                    if (callback != null) callback(new NFDataCompletedEventArgs(ex));
                }
            })) { IsBackground = true }.Start();

            return firstTryCancelHandler;

        }

        /// <summary>
        /// Acts on whatever the webClient field last received, so with several operations on one
        /// instance only the newest is cancelled. The Actions returned by each operation cancel
        /// their own transfers.
        /// </summary>
        public void CancelAsync()
        {
            if (webClient is WebClient)
            {
                CancelAsync((WebClient)webClient);
            }
            else if (webClient is WebRequest)
            {
                CancelAsync((WebRequest)webClient);
            }
        }

        /// <summary>
        /// Public path-based multipart upload, starting at proxy try count 0.
        /// </summary>
        public Action PostMultipartFormData(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, string file, Dictionary<string, string> form, ApiUploadProgressChangedEventHandler uploadProgressChangedhandler)
        {
            return PostMultipartFormData(callback, url, boundary, method, file, form, uploadProgressChangedhandler, 0);
        }

        /// <summary>
        /// Public upload of in-memory file bytes, whose part is named "filename", starting at try
        /// count 0.
        /// </summary>
        public Action PostMultipartFormData(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, byte[] fileBytes, Dictionary<string, string> form, ApiUploadProgressChangedEventHandler uploadProgressChangedhandler)
        {
            return PostMultipartFormData(callback, url, boundary, method, fileBytes, form, uploadProgressChangedhandler, 0);
        }

        /// <summary>
        /// Public send with no timeout and no file; it returns the cancel Action.
        /// </summary>
        public Action SendDataAsync(Action<NFDataCompletedEventArgs> callback, Uri uri, string method, byte[] data, ApiUploadProgressChangedEventHandler apiProgressHandler)
        {
            return this.SendDataAsync(callback, uri, method, data, apiProgressHandler, 0, null, null, null);
        }

        /// <summary>
        /// Like SendDataAsync, with a limit in milliseconds for getting the request stream and the
        /// response. A null timeout waits without limit, and an expired one reaches callback as a
        /// WebException.
        /// </summary>
        public Action SendDataAsyncWithTimeout(Action<NFDataCompletedEventArgs> callback, Uri uri, string method, byte[] data, ApiUploadProgressChangedEventHandler apiProgressHandler, int? timeoutMS = null)
        {
            return this.SendDataAsync(callback, uri, method, data, apiProgressHandler, 0, null, null, timeoutMS);
        }

       

        /// <summary>
        /// Upload by Uri with the given HTTP method and an optional progress handler; retries start
        /// at try count 0.
        /// </summary>
        public Action UploadFileAsync(
            Action<UploadFileCompletedEventArgs> callback,
            Uri uri,
            string method,
            string fileName,
            ApiUploadProgressChangedEventHandler apiProgressHandler = null)
        {
            return UploadFileAsync(callback, uri, method, fileName, apiProgressHandler, 0);
        }

        /// <summary>
        /// String overload; url is parsed on the caller's thread.
        /// </summary>
        public Action UploadFileAsync(
            Action<UploadFileCompletedEventArgs> callback,
            string url,
            string method,
            string fileName,
            ApiUploadProgressChangedEventHandler apiProgressHandler = null)
        {
            return UploadFileAsync(callback, url, method, fileName, apiProgressHandler, 0);
        }

        /// <summary>
        /// Download by string url to fileName; proxy retries start at 0.
        /// </summary>
        public Action DownloadFileAsync(
            Action<AsyncCompletedEventArgs> callback,
            string url,
            string fileName,
            DownloadProgressChangedEventHandler progressHandler = null)
        {
            return DownloadFileAsync(callback, url, fileName, progressHandler, 0);
        }

        /// <summary>
        /// Download by Uri to fileName; proxy retries start at 0.
        /// </summary>
        public Action DownloadFileAsync(
            Action<AsyncCompletedEventArgs> callback, 
            Uri uri, 
            string fileName,
            DownloadProgressChangedEventHandler progressHandler = null)
        {
            return DownloadFileAsync(callback, uri, fileName, progressHandler, 0);
        }

        /// <summary>
        /// Fire-and-forget GET. The result arrives through callback, and no cancel Action is
        /// returned.
        /// </summary>
        public void GetDataAsync(Action<NFDataCompletedEventArgs> callback, string url)
        {
            SendDataAsync(callback, url, GET_METHOD, 0);
        }

        /// <summary>
        /// Blocking download with its own WebClient, disposed on return. It has no proxy retry, so
        /// a 407 reaches the caller as a WebException. It also replaces the webClient field with
        /// this client.
        /// </summary>
        public byte[] DownloadData(string url)
        {
            using (WebClient webClient = CreateWebClient())
            {
               return webClient.DownloadData(url);
            }
        }

        /// <summary>
        /// Disposes only what the webClient field holds now: a WebClient is disposed, an
        /// HttpWebRequest is left alone, and null is ignored.
        /// </summary>
        public void Dispose()
        {
            if (webClient is WebClient)
            {
                Dispose((WebClient)webClient);
            }
            else if (webClient is WebRequest)
            {
                Dispose((WebRequest)webClient);
            }
        }

        /// <summary>
        /// Public two-file upload, starting at proxy try count 0.
        /// </summary>
        public Action PostMultipartFormData_2Files(Action<NFDataCompletedEventArgs> callback, string url, string boundary, string method, string formName1, string fileName1, string formName2, string fileName2, byte[] fileBytes1, byte[] fileBytes2)
        {
            return PostMultipartFormData_2Files(callback, url, boundary, method, formName1, fileName1, formName2, fileName2, fileBytes1, fileBytes2, 0);
        }

        /// <summary>
        /// Public entry that parses uri on the caller's thread. path is used as-is as the prefix of
        /// the server's file name.
        /// </summary>
        public Action DownloadDataAsyncWithFileName(Action<DownloadDataCompletedEventArgs> callback, string uri, string path, DownloadProgressChangedEventHandler downloadProgressChangedEventHandler = null, Action<string> fileNameCallback= null)
        {
            return DownloadDataAsyncWithFileName(callback, new Uri(uri), path, downloadProgressChangedEventHandler, 0, fileNameCallback);
        }

        /// <summary>
        /// Passes proxyTryCount through unchanged, so a caller starting at 3 or more gets no
        /// credential prompt, and a 407 goes straight to callback.
        /// </summary>
        public Action PostMultipartFormDataWithConvertedFile(Action<NFDataCompletedEventArgs> callback, string uri, string method, string boundary, ApiUploadProgressChangedEventHandler uploadProgressChangedHandler, int proxyTryCount, string filePath, string convertedFilePath, string systemFileFormData)
        {
            return this.SendDataAsyncFormDataWithConvertedFile(callback, uri, method, boundary, uploadProgressChangedHandler, proxyTryCount, filePath, convertedFilePath, systemFileFormData);
        }

        /// <summary>
        /// Get Proxy Host And Port
        /// </summary>
        /// <param name="requestUri"></param>
        /// <returns></returns>
        public static string GetProxyHostAndPort(string requestUri)
        {
            // The request is created only to learn which proxy the default settings choose for
            // this address; nothing is sent.
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(requestUri);
            Uri uri = myHttpWebRequest.RequestUri;
            // The result is a full URI string with scheme, host and port, not a bare host and
            // port. For an address the proxy settings bypass, the request URI itself comes back.
            var host =   myHttpWebRequest.Proxy.GetProxy(uri).ToString();
            return host;
        }

        /// <summary>
        ///  Check  indirect Proxy  
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool NeedsAuthentication(string host, int port, string proxyHost, int proxyPort)
        {
            // Connects to host and port through the HTTP proxy set on the client. An
            // AuthenticationException means true; a successful connect, or any other failure such
            // as an unreachable proxy, means false.
            try
            {
                using (var client = new TcpClient())
                {
                    client.HttpProxyHostname = proxyHost;
                    client.HttpProxyPort = proxyPort;
                    client.Connect(host, port);
                    // The using block disposes the client as the result is returned.
                    return false;
                }
            }
            catch (AuthenticationException)
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
