/*
 * Carries framed messages between the client and a meeting controller over one of two transports:
 * a raw TCP socket, optionally through an authenticating HTTP proxy, or a ClientWebSocket reached
 * through a proxy URL. Connect or ConnectToWebSocket must succeed before Join or Send; the
 * isClientWebSocketConnected flag then routes each Join, Send and Disconnect to the matching path.
 * Incoming TCP bytes go through a MessageBuffer that yields ClientMessage objects, while WebSocket
 * messages are decoded one whole message at a time; both paths raise MessageReceived. Send
 * failures and receive errors report to the owning MeetingControllerClient and end in a disconnect
 * that calls the onDisconnect callback stored at connect time.
 */
using log4net;
using ProtoBuf.Message;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework;
using System.IO;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.NetworkFramework.Sockets;
using MelviNor.Utilities;
using Stream = System.IO.Stream;

namespace MelviNor.Client.MeetingController
{
    /// <summary>
    /// Holds one connection at a time; the socket and the ClientWebSocket fields are replaced on
    /// each connect rather than pooled.
    /// </summary>
    internal class MessageClient
    {
        /// <summary>
        /// Raised once per decoded message on both transports, on whatever thread completed the
        /// receive.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        /// <summary>
        /// Raised only when a TCP receive completes asynchronously through ArgsOnCompleted, before
        /// its bytes are parsed; synchronous completions in StartReceive skip it.
        /// </summary>
        public event EventHandler DataReceiving;
        private Socket socket;
        private ClientWebSocket clientWebSocket;
        /// <summary>
        /// A 64 KiB buffer shared by every TCP receive, so its bytes must be parsed before the next
        /// ReceiveAsync is started.
        /// </summary>
        private readonly byte[] fixReceiveBuffer;
        /// <summary>
        /// A 1 MiB buffer for each WebSocket read; longer messages take several reads and are
        /// joined in a MemoryStream.
        /// </summary>
        private readonly byte[] webSocketFixReceiveBuffer;
        /// <summary>
        /// Passed to PackData and to MessageBuffer.AddBuffer on the TCP path only;
        /// ConnectToWebSocket uses its own sessionKey argument for the opening packet and does not
        /// store it here.
        /// </summary>
        private byte[] sessionKey = null;
        /// <summary>
        /// Set only after the WebSocket handshake leaves the socket Open; while true, Join, Send
        /// and Disconnect use the WebSocket path.
        /// </summary>
        private bool isClientWebSocketConnected = false;
        /// <summary>
        /// Called after a disconnect completes; assigned only once a connect attempt has succeeded.
        /// </summary>
        private Action onDisconnect;
        /// <summary>
        /// One instance serves every TCP receive, so bytes of a message split across two receives
        /// are handed to the same buffer in arrival order.
        /// </summary>
        private readonly MessageBuffer messageBuffer;
        /// <summary>
        /// Serialises DisconnectWebSocket, which the receive loop, send failures and callers can
        /// all start at once.
        /// </summary>
        private readonly SemaphoreSlim semaphoreLockDisconnectObject = new SemaphoreSlim(1);
        /// <summary>
        /// Keeps SendObjectToWebSocket calls from overlapping, because a ClientWebSocket allows
        /// only one outstanding send.
        /// </summary>
        private readonly SemaphoreSlim semaphoreLockSendObject = new SemaphoreSlim(1);
        private MeetingControllerClient meetingControllerClient;
        /// <summary>
        /// While true, a disconnect with no socket or WebSocket returns quietly instead of throwing
        /// or logging an error; both connect methods clear it.
        /// </summary>
        private bool isReconnect;
        private ILog logger;

        /// <summary>
        /// Only allocates buffers and stores dependencies; no network activity happens until a
        /// connect method is called.
        /// </summary>
        public MessageClient(ILog logger, MeetingControllerClient meetingControllerClient, bool isReconnect = false)
        {
            this.fixReceiveBuffer = new byte[65536];
            this.webSocketFixReceiveBuffer = new byte[1048576];
            this.messageBuffer = new MessageBuffer();
            this.isReconnect = isReconnect;
            this.meetingControllerClient = meetingControllerClient;
            this.logger = logger;
        }

        /// <summary>
        /// Returns false when the socket is not connected after up to three attempts; on success it
        /// stores onDisconnect and starts the receive loop. Exceptions other than the proxy
        /// AuthenticationException propagate to the caller.
        /// </summary>
        public bool Connect(string server, int port, byte[] sessionKey, ICredentials credentials, Func<ICredentials, bool, bool, int, ICredentials> getCredentials, Action onDisconnect)
        {
            this.sessionKey = sessionKey;

            NetworkFramework.Sockets.TcpClient tcpClient = new NetworkFramework.Sockets.TcpClient();
            // The target as an https URI, used for the proxy lookup and as the URI passed to the
            // credential lookup.
            var uriTestCase = new Uri(string.Format("https://{0}:{1}/", server, port));

            var uri = new Uri(WebClientEx.GetProxyHostAndPort(uriTestCase.AbsoluteUri));

            NetworkFramework.Sockets.AuthenticationException authenticationException;
            int retryCount = 0;
            ICredentials networkCredential = null;

            // Retries only after a proxy authentication failure. Example: attempt 1 throws,
            // getCredentials is asked with retryCount 0 and retryCount becomes 1; attempt 2 uses
            // the returned credentials; a third failure ends the loop with retryCount 3.
            do
            {
                authenticationException = null;

                if (retryCount > 0)
                {
                    // From the second attempt on, the credentials from the last getCredentials
                    // call replace the caller's, even when that call returned null.
                    credentials = networkCredential;
                }

                if (credentials != null)
                {
                    tcpClient = this.UpdateInternalProxyCredentials(tcpClient, credentials, uriTestCase);
                }

                if (server.ToLower() != uri.Host.ToLower() || port != uri.Port)
                {
                    tcpClient.HttpProxyHostname = uri.Host;
                    tcpClient.HttpProxyPort = uri.Port;
                }

                try
                {
                    tcpClient.Connect(server, port);
                }
                catch (MelviNor.Client.NetworkFramework.Sockets.AuthenticationException exception)
                {
                    authenticationException = exception;
                    // True when any challenge header offers NEGOTIATE; the second flag passed
                    // below is true only when the first header's method is NTLM.
                    bool isNTLM = authenticationException.AuthenticationHeaders.Any(h => h.Method.ToUpper() == "NEGOTIATE");
                    networkCredential = getCredentials(null, authenticationException.AuthenticationHeaders[0].Method.ToUpper() == "NTLM", isNTLM, retryCount);
                }
                retryCount++;

                logger.InfoFormat("retryCount: {0}", retryCount);

            } while (authenticationException != null && retryCount < 3);

            // The socket is taken even after a failed attempt, so the Connected check below
            // decides the result.
            this.socket = tcpClient.Client;
            this.isReconnect = false;

            if (this.socket.Connected == false)
            {
                return false;
            }
            this.onDisconnect = onDisconnect;
            // A single SocketAsyncEventArgs is reused for every receive on this connection; only
            // receive completions are routed to ArgsOnCompleted.
            var args = new SocketAsyncEventArgs();
            args.Completed += this.ArgsOnCompleted;

            this.StartReceive(args);

            return true;
        }

        /// <summary>
        /// Copies the credential for the target URI into both the ProxyCredentials object and the
        /// separate user, password and domain properties of the same TcpClient, then returns that
        /// client.
        /// </summary>
        private NetworkFramework.Sockets.TcpClient UpdateInternalProxyCredentials(NetworkFramework.Sockets.TcpClient tcpClient, ICredentials credentials, Uri mcUri)
        {
            NetworkCredential networkCredential = credentials.GetCredential(mcUri, string.Empty);

            tcpClient.ProxyCredentials = networkCredential;

            tcpClient.HttpProxyUsername = networkCredential.UserName;
            tcpClient.HttpProxyPassword = networkCredential.Password;
            tcpClient.HttpProxyDomain = networkCredential.Domain;

            return tcpClient;
        }

        /// <summary>
        /// The WebSocket path returns at once because DisconnectWebSocket runs asynchronously and
        /// calls onDisconnect itself.
        /// </summary>
        public void Disconnect()
        {
            if (this.isClientWebSocketConnected)
            {
                this.DisconnectWebSocket();
                return;
            }
            // With no socket, a reconnect in progress makes this a no-op; otherwise calling
            // Disconnect before Connect throws.
            if (this.socket == null)
            {
                if (isReconnect)
                {
                    return;
                }
                throw new InvalidOperationException("socket is not connected");
            }

            try
            {
                // Shutdown errors are logged or ignored so that Close, Dispose and the
                // onDisconnect callback still run.
                this.socket.Shutdown(SocketShutdown.Both);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception exception)
            {
                this.logger.Debug(exception);
            }

            this.socket.Close();
            this.socket.Dispose();

            this.onDisconnect();
        }

        /// <summary>
        /// Receive completions feed the parser; a send that moved zero bytes is taken as a dead
        /// connection; any other operation type throws.
        /// </summary>
        private void ArgsOnCompleted(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Receive:
                    this.RaiseDataReceive();
                    this.ProcessReceive(e);
                    break;
                case SocketAsyncOperation.Send:    
                    if (e.BytesTransferred > 0)
                    {
                        break;
                    }
                    else
                    {
                        this.logger.Info("ArgsOnCompleted e.BytesTransferred <= 0, Try disconnect form MC");
                        this.Disconnect();
                    }
                    break;
                case SocketAsyncOperation.Disconnect:
                    // Network disconnected.
                    break;
                default:
                    throw new ArgumentException("");
            }
        }

        /// <summary>
        /// Resets the buffer window to the full 64 KiB on every call. When ReceiveAsync returns
        /// false the operation finished synchronously and Completed will not fire, so
        /// ProcessReceive is called directly here.
        /// </summary>
        private void StartReceive(SocketAsyncEventArgs e)
        {
            e.SetBuffer(this.fixReceiveBuffer, 0, this.fixReceiveBuffer.Length);

            try
            { 
                if(!this.socket.ReceiveAsync(e))
                {
                    this.ProcessReceive(e);
                }
            }
            catch(ObjectDisposedException)
            {
                //  This exception occurs if the client terminates while still receiving data.
            }
        }

        /// <summary>
        /// Parses one completed receive and then starts the next; the next receive begins only
        /// after all messages in this chunk have been raised, which keeps the shared buffer intact
        /// while it is read.
        /// </summary>
        private void ProcessReceive(SocketAsyncEventArgs e)
        {   
            if (e.SocketError != SocketError.Success)
            {
                this.Disconnect();
                return;
            }

            // A successful receive with zero bytes is the peer's orderly close.
            if (e.BytesTransferred <= 0)
            {
                // Zero bytes: the server has closed the connection.
                this.Disconnect();
                return;
            }

            try
            {
                // AddBuffer may yield no message for a partial chunk or several for a chunk that
                // holds more than one.
                foreach (var message in this.messageBuffer.AddBuffer(this.fixReceiveBuffer, e.BytesTransferred, sessionKey))
                {
                    this.OnMessageReceive(message);
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception.Message, exception);
                // NotSupported, Argument and NotImplemented exceptions are logged and receiving
                // goes on; any other parse error disconnects and stops the loop.
                if(exception is NotSupportedException || exception is ArgumentException || exception is NotImplementedException)
                { }
                else
                {
                    logger.Warn("[ProcessReceive] Try disconnect from MC");
                    this.Disconnect();
                    return;
                }
            }

            this.StartReceive(e);
        }

        private void OnMessageReceive(ClientMessage message)
        {
            this.MessageReceived?.Invoke(this, new MessageReceivedEventArgs(message));
        }

        private void RaiseDataReceive()
        {
            this.DataReceiving.Raise(this);
        }

        /// <summary>
        /// On the TCP path the join packet is packed with the meeting id and the 16-byte Guid key
        /// and sent straight through Send(byte[]), so it bypasses the IsJoining check in
        /// Send(object).
        /// </summary>
        public void Join(JoinData data, Guid encryptionKey)
        {
            if (isClientWebSocketConnected)
            {
                SendObjectToWebSocket(data);
                return;
            }
            var meetingId = DataConvertHelper.ToGuid(data.MeetingId);

            var message = new ClientMessage(data, DataType.Join);

            var packedData = message.PackJoinData(meetingId, encryptionKey.ToByteArray());

            this.Send(packedData);
        }

        /// <summary>
        /// Objects are dropped with a debug log while the controller is joining. On TCP the
        /// ProtoBuf data type is looked up from the object's CLR type and the message is packed
        /// with the session key.
        /// </summary>
        public void Send(object data)
        {
            if(this.meetingControllerClient.IsJoining)
            {
                this.logger.DebugFormat("skip send {0}", data.GetType());
                return;
            }
            
            if (this.isClientWebSocketConnected)
            {
                SendObjectToWebSocket(data);
                return;
            }

            var type = ProtoBufMessageUtility.GetDataType(data.GetType());
            var message = new ClientMessage(data, type);
            
            try
            {
                this.Send(message.PackData(this.sessionKey));
            }
            catch (ObjectDisposedException)
            {
                this.meetingControllerClient.OnSocketSendAsyncFailedOrPingTimeOut();
                this.meetingControllerClient.Disconnect();
            }
            catch (Exception exception)
            {
                logger.Error(exception.Message, exception);
                logger.Warn("[MessageClient Send] Try disconnect from MC");
                this.meetingControllerClient.OnSocketSendAsyncFailedOrPingTimeOut();
                this.meetingControllerClient.Disconnect();
            }
        }

        /// <summary>
        /// Each send gets its own SocketAsyncEventArgs, so several sends can be in flight while the
        /// receive args stay untouched.
        /// </summary>
        private void Send(byte[] data)
        {
            var args = new SocketAsyncEventArgs();
            args.Completed += this.IOCompleted;
            
            args.SetBuffer(data, 0, data.Length);

            // A false return means the send finished synchronously and Completed will not be
            // raised, so the handler is invoked by hand.
            if (this.socket.SendAsync(args) == false)
            {
                this.IOCompleted(this, args);
            }
        }

        /// <summary>
        /// Only the socket error is checked here; the number of bytes sent is not inspected.
        /// </summary>
        private void IOCompleted(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError != SocketError.Success)
            {
                this.meetingControllerClient.OnSocketSendAsyncFailedOrPingTimeOut();
                this.meetingControllerClient.Disconnect();
            }
        }


        /// <summary>
        /// Connects to proxyURL rather than server and port, which are only sent inside the opening
        /// packet. Returns false when the socket ends Closed or is not Open after the opening
        /// packet; on success it starts the receive loop without awaiting it.
        /// </summary>
        public async Task<bool> ConnectToWebSocket(string server, int port, byte[] sessionKey, ICredentials credentials, Func<ICredentials, bool, bool, int, ICredentials> getCredentials, Action onDisconnect, string proxyURL, byte[] meetingId, byte[] encryptionkey)
        {
            var uriTestCase = new Uri(string.Format("https://{0}:{1}/", server, port));

            // The request is never sent; it only supplies the system default proxy for the
            // WebSocket options.
            var myWebRequest = (HttpWebRequest)WebRequest.Create(uriTestCase.AbsoluteUri);
            WebException webProxyAuthenticateException = null;

            int retryCount = 0;
            ICredentials networkCredential = null;
            do
            {
                webProxyAuthenticateException = null;

                // A fresh ClientWebSocket per attempt, because an instance cannot be connected
                // again after ConnectAsync has been called on it.
                this.clientWebSocket = new ClientWebSocket();
                this.clientWebSocket.Options.KeepAliveInterval = TimeSpan.FromMinutes(10);

                if (retryCount > 0)
                {
                    logger.InfoFormat("MessageClient, ConnectWS, credentials get from networkCredential");
                    credentials = networkCredential;
                }

                this.clientWebSocket.Options.Credentials = credentials;
                this.clientWebSocket.Options.Proxy = myWebRequest.Proxy;
                clientWebSocket.Options.Proxy.Credentials = credentials;

                try
                {
                    logger.InfoFormat("MessageClient: WebSocket connecting");
                    await this.clientWebSocket.ConnectAsync(new Uri(proxyURL), CancellationToken.None);
                    logger.InfoFormat("MessageClient: WebSocket connected");
                }
                catch (WebSocketException ex)
                {
                    logger.ErrorFormat("MessageClient: WebSocketException WSErrorCode: {0} \r\n\t\t\tErrorCode: {1} \r\n\t\t\tNativeErrorCode: {2} \r\n\t\t\t", ex.WebSocketErrorCode, ex.ErrorCode, ex.NativeErrorCode);
                    if(ex.InnerException is WebException)
                    {
                        WebException webException = ex.InnerException as WebException;
                        logger.ErrorFormat("MessageClient: WebException: status: {0}", webException.Status);
                        if(webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpWebResponse httpWebResponse = webException.Response as HttpWebResponse;
                            HttpStatusCode statusCode = httpWebResponse.StatusCode;
                            // Only a 407 response with a Proxy-Authenticate header sets
                            // webProxyAuthenticateException and so causes another attempt; any
                            // other failure is logged and ends the loop.
                            if(statusCode == HttpStatusCode.ProxyAuthenticationRequired)
                            {
                                webProxyAuthenticateException = webException;

                                string proxyAuthenticate = httpWebResponse.Headers.Get("Proxy-Authenticate");
                                logger.ErrorFormat("MessageClient: WebException: ProxyAuthenticationRequired: value: {0}", proxyAuthenticate);
                                // The scheme is read from the start of the header value without
                                // regard to case, so "Negotiate abc" sets isNegotiateAuth.
                                bool isNegotiateAuth = proxyAuthenticate.StartsWith("NEGOTIATE", StringComparison.CurrentCultureIgnoreCase);
                                bool isNTLMAuth = proxyAuthenticate.StartsWith("NTLM", StringComparison.CurrentCultureIgnoreCase);
                                logger.ErrorFormat("MessageClient: WebException: ProxyAuthenticationRequired: isNegotiateAuth: {0}, isNTLMAuth: {1}", isNegotiateAuth, isNTLMAuth);
                                
                                foreach(var prop in httpWebResponse.Headers)
                                    logger.InfoFormat("MessageClient, ConnectWS, webResponseHeaders: {0}", prop);

                                networkCredential = getCredentials(null, isNTLMAuth, isNegotiateAuth, retryCount);
                            }
                            else
                                logger.ErrorFormat("MessageClient: WebException: {0}", statusCode);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("MessageClient: Exception in ConnectToWebSocket: {0} \r\n\t\t\t ※{1} \r\n\t\t\t ※{2} \r\n\t\t\t ※{3}", ex.Message, ex.InnerException, ex.GetType(), ex.StackTrace);
                }

                retryCount++;
                logger.InfoFormat("retryCount: {0}", retryCount);

            } while (webProxyAuthenticateException != null && retryCount < 3);

            this.isReconnect = false;

            if (this.clientWebSocket.State == WebSocketState.Closed)
            {
                return false;
            }
            this.onDisconnect = onDisconnect;

            string address = server + ":" + port.ToString();
            byte[] addressBytes = Encoding.ASCII.GetBytes(address);
            
            // The opening packet has a 56-byte header followed by the ASCII "server:port". Byte 0
            // is 1, bytes 4 to 7 hold the total size in machine byte order, and 16-byte slots at
            // offsets 8, 24 and 40 take meetingId, encryptionkey and sessionKey. Example:
            // "host:443" is 8 bytes, so size is 64.
            int size = 56 + addressBytes.Length;
            byte[] send = new byte[size];

            send[0] = 1;
            byte[] sizeBytes = BitConverter.GetBytes(size);
            for (int i = 0; i < sizeBytes.Length; i++)
            {
                send[4 + i] = sizeBytes[i];
            }
            
            for (int i = 0; i < meetingId.Length; i++)
            {
                send[8 + i] = meetingId[i];
            }
            
            for (int i = 0; i < encryptionkey.Length; i++)
            {
                send[24 + i] = encryptionkey[i];
            }
            
            for (int i = 0; i < sessionKey.Length; i++)
            {
                send[40 + i] = sessionKey[i];
            }
            
            for (int i = 0; i < addressBytes.Length; i++)
            {
                send[56 + i] = addressBytes[i];
            }
            // A state other than Open makes SendDataToWebSocket start a disconnect instead of
            // sending, which the check below then turns into a false result.
            await this.SendDataToWebSocket(send);

            logger.InfoFormat("MessageClient: WebSocket.State: {0}", this.clientWebSocket.State);

            if (this.clientWebSocket.State != WebSocketState.Open)
            {
                return false;
            }

            // Set before the receive loop starts, so later Join and Send calls go over the
            // WebSocket.
            this.isClientWebSocketConnected = true;
            WSReceiveMessage();

            return true;
        }

        /// <summary>
        /// Runs as async void, so callers do not wait for it and its exceptions are caught here.
        /// The first caller to take the semaphore closes and nulls the socket; later callers find
        /// null and return.
        /// </summary>
        public async void DisconnectWebSocket()
        {
            logger.InfoFormat("MessageClient: DisconnectWebSocket");

            await this.semaphoreLockDisconnectObject.WaitAsync();
            try
            {
                if (this.clientWebSocket == null)
                {
                    if (isReconnect)
                    {
                        return;
                    }
                    logger.ErrorFormat("web socket is not connected");
                    return;
                }

                try
                {
                    // Sends a close frame without waiting for the server's reply; a generic
                    // failure is logged and disposal still goes ahead.
                    await clientWebSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "TOD Disconnect", CancellationToken.None);
                }
                catch (ObjectDisposedException e)
                {
                    logger.ErrorFormat("MessageClient: Disposed Exception in DisconnectWebSocket: {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", e.Message, e.InnerException, e.StackTrace);
                    // A socket that is already disposed returns here without disposing, clearing
                    // the field or calling onDisconnect.
                    return;
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("MessageClient: Exception in DisconnectWebSocket: {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", e.Message, e.InnerException, e.StackTrace);
                }

                clientWebSocket.Dispose();
                clientWebSocket = null;

                this.onDisconnect();
            }
            catch(Exception e)
            {
                logger.ErrorFormat("MessageClient: Exception2 in DisconnectWebSocket: {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", e.Message, e.InnerException, e.StackTrace);
            }
            finally
            {
                this.semaphoreLockDisconnectObject.Release();
            }
        }

        /// <summary>
        /// Lets ConnectToWebSocket start the receive loop without awaiting it;
        /// WebSocketReceiveMessage catches its own errors.
        /// </summary>
        private async void WSReceiveMessage()
        {
            await WebSocketReceiveMessage();
        }

        /// <summary>
        /// Reads whole messages while the socket is Open. The MemoryStream is emptied before each
        /// message and filled frame by frame until EndOfMessage; for example a 2.5 MiB message
        /// takes at least three reads of up to 1 MiB each.
        /// </summary>
        private async Task WebSocketReceiveMessage()
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    while (clientWebSocket.State == WebSocketState.Open)
                    {
                        System.Array.Clear(ms.ToArray(), 0, (int)ms.Length);
                        ms.Seek(0, SeekOrigin.Begin);
                        ms.Position = 0;
                        ms.SetLength(0);
                        WebSocketReceiveResult result;
                        do
                        {
                            ArraySegment<Byte> receiveMessageBuffer = new ArraySegment<Byte>(this.webSocketFixReceiveBuffer, 0, this.webSocketFixReceiveBuffer.Length);
                            result = await clientWebSocket.ReceiveAsync(receiveMessageBuffer, CancellationToken.None);
                            ms.Write(receiveMessageBuffer.Array, receiveMessageBuffer.Offset, result.Count);
                        } while (result.EndOfMessage == false);

                        // Only binary messages are decoded; text messages are read and then
                        // discarded.
                        if (result.MessageType == WebSocketMessageType.Binary)
                        {
                            try
                            {
                                ClientMessage messageResponse = new ClientMessage();
                                var isSuccess = messageResponse.ConvertWebSocketResponse(ms.ToArray());
                                // A message that fails to decode or has type None is logged and
                                // skipped, and the loop goes on to the next message.
                                if (isSuccess == false)
                                {
                                    logger.ErrorFormat("MessageClient: Received Message Failed to create");
                                    continue;
                                }
                                if (messageResponse.Type == DataType.None)
                                {
                                    logger.ErrorFormat("MessageClient: Received Message None");
                                    continue;
                                }
                                this.WebSocketResponseReceive(messageResponse);
                            }
                            catch (Exception ex)
                            {
                                logger.ErrorFormat("MessageClient: WebSocketReceiveMessage conversion Exception Type: {0}: {1} \r\n\t\t\t {2} \r\n\t\t\t {3}", ex.GetType(), ex.Message, ex.InnerException, ex.StackTrace);
                            }
                        }
                        // When the server's close frame arrives, the client disconnects unless the
                        // socket is already Closed, and the loop ends.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            if (clientWebSocket.State != WebSocketState.Closed)
                            {
                                this.DisconnectWebSocket();
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                this.meetingControllerClient.OnSocketSendAsyncFailedOrPingTimeOut();
                this.DisconnectWebSocket();
                logger.ErrorFormat("MessageClient: WebSocketReceiveMessage Exception Type: {0}: {1} \r\n\t\t\t {2} \r\n\t\t\t {3}", exc.GetType(), exc.Message, exc.InnerException, exc.StackTrace);
            }
        }

        private void WebSocketResponseReceive(ClientMessage message)
        {
            if (this.MessageReceived != null)
                this.MessageReceived(this, new MessageReceivedEventArgs(message));
        }

        /// <summary>
        /// Runs as async void, so the caller cannot observe failures; serialisation or send errors
        /// are logged here. Returns without sending when no WebSocket exists.
        /// </summary>
        public async void SendObjectToWebSocket(object data)
        {
            if (this.clientWebSocket == null)
            {
                return;
            }

            await this.semaphoreLockSendObject.WaitAsync();
            try
            {
                var type = ProtoBufMessageUtility.GetDataType(data.GetType());
                var message = new ClientMessage(data, type);
                await this.SendDataToWebSocket(message.WebSocketPayload());
            }
            catch(Exception e)
            {
                logger.ErrorFormat("MessageClient: Send Object Exception, {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", e.Message, e.InnerException, e.StackTrace);
            }
            finally
            {
                this.semaphoreLockSendObject.Release();
            }
        }

        /// <summary>
        /// Each array goes out as one complete binary message. A socket that is not Open starts a
        /// disconnect instead, and a failed send is reported to the controller before
        /// disconnecting.
        /// </summary>
        private async Task SendDataToWebSocket(byte[] data)
        {
            if (this.clientWebSocket == null)
            {
                return;
            }

            if(clientWebSocket.State != WebSocketState.Open)
            {
                Console.WriteLine("ClientWebSocket state: " + clientWebSocket.State.ToString());
                logger.InfoFormat("MessageClient: SendDataToWebSocket ClientWebSocket state: " + clientWebSocket.State.ToString());
                DisconnectWebSocket();
                return;
            }
            try
            {
                var arraySegment = new ArraySegment<byte>(data);
                await this.clientWebSocket.SendAsync(arraySegment, WebSocketMessageType.Binary, true, CancellationToken.None);
                Console.WriteLine("ClientWebSocket state: " + clientWebSocket.State.ToString());
            }
            catch (Exception e)
            {
                this.meetingControllerClient.OnSocketSendAsyncFailedOrPingTimeOut();
                this.DisconnectWebSocket();
                logger.ErrorFormat("MessageClient:  Send Exception, {0} \r\n\t\t\t {1} \r\n\t\t\t {2}", e.Message, e.InnerException, e.StackTrace);
            }
        }
    }
}
