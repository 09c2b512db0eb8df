/*
 * Copies bytes in one direction, from an input socket to an output socket, with a single pooled
 * SocketAsyncEventArgs that alternates between receiving and sending. Start posts a receive on
 * input. Each completed receive is sent to output with the buffer narrowed to the bytes read, and
 * each completed send posts the next receive, so only one operation is outstanding at a time. A
 * zero-byte read, a socket error or a disconnected peer closes both sockets, returns the args to
 * the shared pool and raises Closed. Relaying the other direction takes a second instance with the
 * sockets swapped.
 */
using log4net;
using System;
using System.Net;
using System.Reflection;
using System.Net.Sockets;

namespace MelviNor.Client.NetworkFramework.Sockets
{
    /// <summary>
    /// 由TCPListner->Client->SocketTunnel->HttpClient构成的一个连接双向通道
    /// 
    /// eventArgsPool取标准的SocketAsyncEventArgs使用后返回，会导致Buffer被清空
    /// 因此eventArgsPool取出的SocketAsyncEventArgs要清空缓冲区，然后使用
    /// </summary>
    public class SocketTunnel
    {
        /// <summary>
        /// 连接通道关闭事件
        /// </summary>
        public event EventHandler Closed;

        #region private fields
        private readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private readonly Socket input;
        private readonly Socket output;
        private readonly EndPoint from;
        private readonly EndPoint to;

        private const int BUFFER_SIZE = 8 * 1024;// 8K

        /// <summary>
        /// A process-wide singleton, so args returned by one tunnel's Close may be reused by
        /// another tunnel's Start.
        /// </summary>
        private readonly SocketAsyncEventArgsPool eventArgsPool = SocketAsyncEventArgsPool.GetInstance();
        #endregion

        /// <summary>
        /// 使用input & output构造通道
        /// </summary>
        /// <param name="input">输入，客户端连接</param>
        /// <param name="output">输出，远程连接</param>
        public SocketTunnel(Socket input, Socket output)
        {
            this.input = input;
            this.from = input.LocalEndPoint;
            this.output = output;
            this.to = output.RemoteEndPoint;
        }

        /// <summary>
        /// 启动接收客户端请求数据
        /// </summary>
        public void Start()
        {
            Start(input, output);
        }

        /// <summary>
        /// 启动接收请求数据
        /// </summary>
        /// <param name="input">输入</param>
        /// <param name="output">输出</param>
        private void Start(Socket input, Socket output)
        {
            logger.DebugFormat("Tunnel [{0}->{1}]: start receive data", from, to);
            var eventArgs = eventArgsPool.Pop();
            // Fresh args from the pool have no buffer and get one of BUFFER_SIZE bytes; reused
            // args keep their existing buffer and window.
            if (eventArgs.Buffer == null)
            {
                byte[] buffer = new byte[BUFFER_SIZE];
                eventArgs.SetBuffer(buffer, 0, buffer.Length);
            }
            // The socket pair travels with the args, so the shared handler knows which side to
            // read and which to write.
            eventArgs.UserToken = new Token(input, output);

            // The handler is subscribed per Start and removed in Close before pooling, so reused
            // args never call back into a closed tunnel.
            eventArgs.Completed += ClientReceive_Completed;
            // False means the receive finished synchronously; Completed will not fire, so the
            // result is handled inline.
            if (!input.ReceiveAsync(eventArgs))
            {
                ProcessReceive(eventArgs);
            }
        }

        /// <summary>
        /// 从socket读取到数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClientReceive_Completed(object sender, SocketAsyncEventArgs e)
        {
            // One handler serves both halves of the loop; LastOperation tells whether input was
            // just read or output just written.
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Receive:
                    ProcessReceive(e);
                    break;
                case SocketAsyncOperation.Send:
                    ProcessSend(e);
                    break;
                default:
                    Close(e);
                    logger.ErrorFormat("Tunnel [{0}->{1}]: The last operation completed on the socket was not a receive or send", from, to);
                    throw new ArgumentException("The last operation completed on the socket was not a receive or send");
            }
        }

        /// <summary>
        /// 关闭通道
        /// </summary>
        /// <param name="args"></param>
        private void Close(SocketAsyncEventArgs args)
        {
            try
            {
                // If UserToken is not a Token, the resulting exception is logged and Closed is not
                // raised.
                Token token = args.UserToken as Token;
                Close(token.Input);
                Close(token.Output);

                args.UserToken = null;
                args.AcceptSocket = null;
                // revoke event to input socket
                args.Completed -= ClientReceive_Completed;

                // The args are pooled only after the token is cleared and the handler removed, so
                // the next user starts with no stale sockets.
                eventArgsPool.Push(args);
            }
            catch (Exception e)
            {
                logger.Error("Close()", e);
                return;
            }

            EventHandler handler = Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 处理接收到的数据
        /// </summary>
        /// <param name="e"></param>
        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            var token = e.UserToken as Token;
            // Zero bytes with Success means the input peer finished sending, which ends the tunnel
            // just as an error does.
            if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
            {
                if (!token.Output.Connected)
                {
                    Close(e);
                    return;
                }
                // Narrows the window to the bytes just read; for example, 300 bytes in the
                // 8192-byte buffer sends only those 300.
                e.SetBuffer(e.Offset, e.BytesTransferred);
                bool willRaiseEvent = false;
                try
                {
                    willRaiseEvent = token.Output.SendAsync(e);
                }
                catch(ObjectDisposedException)
                {
                    return;
                }
                catch(Exception ex)
                {
                    logger.ErrorFormat("Tunnel [{0}->{1}]: MessageProxy#ProcessReceive() {2}", from, to, ex);
                    return;
                }
                if (!willRaiseEvent)
                {
                    ProcessSend(e);
                }
            }
            else
            {
                logger.DebugFormat("Tunnel [{0}->{1}]: Socket error: {2}", from, to, e.SocketError);
                Close(e);
            }
        }

        /// <summary>
        /// 处理发送的数据
        /// </summary>
        /// <param name="e"></param>
        private void ProcessSend(SocketAsyncEventArgs e)
        {

            Token token = e.UserToken as Token;
            if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
            {
                // Reopens the window to the whole buffer, for example offset 0 and count 8192, so
                // the next receive can fill it again.
                e.SetBuffer(e.Offset, e.Buffer.Length);
                bool willRaiseEvent = false;
                if (!token.Input.Connected)
                {
                    Close(e);
                    return;
                }
                try
                {
                    willRaiseEvent = token.Input.ReceiveAsync(e);
                }
                catch(ObjectDisposedException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("Tunnel [{0}->{1}]: MessageProxy#ProcessSend() {2}", from, to, ex);
                    return;
                }
                if (!willRaiseEvent)
                {
                    // A synchronous receive is queued to the thread pool instead of being
                    // processed inline, so a long run of synchronous completions does not keep
                    // deepening this call stack.
                    System.Threading.ThreadPool.QueueUserWorkItem(state => ProcessReceive(e));
                }
            }
            else
            {
                logger.DebugFormat("Tunnel [{0}->{1}]: Socket error: {2}", this.from, this.to, e.SocketError);
                Close(e);
                return;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        private void Close(Socket socket)
        {
            if (socket == null)
                return;

            // Shutdown can throw, for example on a socket that is no longer connected; that is
            // only logged, so Close still runs.
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception ex)
            {
                logger.DebugFormat("Tunnel [{0}->{1}]: {2}", from, to, ex);
            }
            socket.Close();
            socket = null;
            logger.DebugFormat("Tunnel [{0}->{1}]: Close socket done.", from, to);
        }

        private class Token
        {
            public Socket Input { get; private set; }
            public Socket Output { get; private set; }

            public Token(Socket input, Socket output)
            {
                Input = input;
                Output = output;
            }
        }
    }
}
