using System;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipes
{
    /// <summary>
    /// The server's end of one accepted client: reads the client's messages on a background
    /// thread and raises each as MessageReceived, and writes messages back to that client.
    /// </summary>
    internal class NamedPipeStreamConnection : NamedPipeStreamBase
    {
        private readonly NamedPipeServerStream _Pipe;
        private Thread _Reader;
        private static log4net.ILog logger = log4net.LogManager.GetLogger(
                      System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        internal NamedPipeStreamConnection(NamedPipeServerStream pipe, string pipeName) : base(pipeName)
        {
            _Pipe = pipe;
        }

        internal bool IsConnected
        {
            get { return _Pipe.IsConnected; }
        }

        protected override void Listen()
        {
            lock (_Pipe)
            {
                if (_Reader == null)
                {
                    _Reader = new Thread(ReadMessages) { IsBackground = true, Name = PipeName };
                    _Reader.Start();
                }
            }
        }

        private void ReadMessages()
        {
            while (true)
            {
                byte[] message;
                try
                {
                    message = ReadMessage(_Pipe);
                }
                catch (Exception ex)
                {
                    // Disconnect closes the pipe under a blocked read; either way this client is gone.
                    logger.Debug(ex);
                    message = null;
                }
                if (message == null)
                {
                    return;
                }

                try
                {
                    OnMessageReceived(new MessageEventArgs(message));
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
            }
        }

        internal override void SendMessage(byte[] message)
        {
            lock (_Pipe)
            {
                WriteMessage(_Pipe, message);
            }
        }

        internal override void Disconnect()
        {
            _Pipe.Dispose();
        }
    }
}
