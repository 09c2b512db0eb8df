using System.ComponentModel;
using System.Net;

namespace MelviNor.Client.NetworkFramework
{
    /// <summary>
    /// Upload progress of a WebClientEx request: bytes sent so far out of the bytes to send.
    /// </summary>
    public class ApiUploadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public long BytesSent { get; private set; }

        public long TotalBytesToSend { get; private set; }

        public ApiUploadProgressChangedEventArgs(long bytesSent, long totalBytesToSend)
            : base(totalBytesToSend > 0 ? (int)(bytesSent * 100 / totalBytesToSend) : 0, null)
        {
            BytesSent = bytesSent;
            TotalBytesToSend = totalBytesToSend;
        }

        public ApiUploadProgressChangedEventArgs(UploadProgressChangedEventArgs e)
            : this(e.BytesSent, e.TotalBytesToSend)
        {
        }
    }

    public delegate void ApiUploadProgressChangedEventHandler(object sender, ApiUploadProgressChangedEventArgs e);
}
