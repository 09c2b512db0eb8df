using System;
using System.ComponentModel;
using System.Net;
using MelviNor.Client.NetworkFramework.EnumTypes;

namespace MelviNor.Client.NetworkFramework
{
    /// <summary>
    /// Completion of a WebClientEx request: the response body and status, the error, or the
    /// cancellation. A response carrying the service-status header also carries that status.
    /// </summary>
    public class NFDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        public byte[] Result { get; private set; }

        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// Null when the response had no (known) service-status header.
        /// </summary>
        public MelviNorServiceStatus? ServiceStatus { get; private set; }

        public byte[] ServiceStatusContent { get; private set; }

        public NFDataCompletedEventArgs(byte[] result, HttpStatusCode statusCode)
            : base(null, false, null)
        {
            Result = result;
            StatusCode = statusCode;
        }

        public NFDataCompletedEventArgs(byte[] result, HttpStatusCode statusCode, MelviNorServiceStatus serviceStatus, byte[] serviceStatusContent)
            : this(result, statusCode)
        {
            ServiceStatus = serviceStatus;
            ServiceStatusContent = serviceStatusContent;
        }

        public NFDataCompletedEventArgs(Exception error)
            : base(error, false, null)
        {
        }

        public NFDataCompletedEventArgs(bool cancelled)
            : base(null, cancelled, null)
        {
        }
    }
}
