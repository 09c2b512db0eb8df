using System;
using System.IO.Pipes;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NamedPipes.Tests")]

namespace NamedPipes
{
    /// <summary>
    /// What every pipe end shares: its pipe name, the MessageReceived event, and how one message
    /// travels on a pipe, as its length in four bytes followed by its bytes, in a single write.
    /// </summary>
    internal abstract class NamedPipeStreamBase : IDisposable
    {
        private MessageEventHandler _MessageReceived;
        private readonly object _HandlersLock = new object();

        internal NamedPipeStreamBase(string pipeName)
        {
            PipeName = pipeName;
        }

        internal string PipeName { get; private set; }

        /// <summary>
        /// Attaching a handler starts the listening of an end that reads, so no message is raised
        /// before someone listens.
        /// </summary>
        internal event MessageEventHandler MessageReceived
        {
            add
            {
                lock (_HandlersLock)
                {
                    _MessageReceived += value;
                }
                Listen();
            }
            remove
            {
                lock (_HandlersLock)
                {
                    _MessageReceived -= value;
                }
            }
        }

        protected virtual void Listen()
        {
        }

        protected void OnMessageReceived(MessageEventArgs args)
        {
            MessageEventHandler handler = _MessageReceived;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal abstract void SendMessage(byte[] message);

        internal abstract void Disconnect();

        protected static void WriteMessage(PipeStream pipe, byte[] message)
        {
            byte[] buffer = new byte[4 + message.Length];
            BitConverter.GetBytes(message.Length).CopyTo(buffer, 0);
            message.CopyTo(buffer, 4);
            pipe.Write(buffer, 0, buffer.Length);
            pipe.Flush();
        }

        /// <summary>
        /// Returns null once the other end has closed the pipe.
        /// </summary>
        protected static byte[] ReadMessage(PipeStream pipe)
        {
            byte[] length = ReadBytes(pipe, 4);
            if (length == null)
            {
                return null;
            }
            return ReadBytes(pipe, BitConverter.ToInt32(length, 0));
        }

        private static byte[] ReadBytes(PipeStream pipe, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = pipe.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Disconnect();
            }
        }
    }
}
