using System.IO.Pipes;

namespace NamedPipes
{
    /// <summary>
    /// Writes messages to the pipe server of the given name. It connects on the first message,
    /// waiting until the pipe is available, and keeps that connection for the next ones.
    /// </summary>
    internal class NamedPipeStreamClient : NamedPipeStreamBase
    {
        private NamedPipeClientStream _Pipe;

        internal NamedPipeStreamClient(string pipeName) : base(pipeName)
        {
        }

        internal override void SendMessage(byte[] message)
        {
            lock (this)
            {
                if (_Pipe == null)
                {
                    _Pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out);
                    _Pipe.Connect();
                }
                WriteMessage(_Pipe, message);
            }
        }

        internal override void Disconnect()
        {
            lock (this)
            {
                if (_Pipe != null)
                {
                    _Pipe.Dispose();
                    _Pipe = null;
                }
            }
        }
    }
}
