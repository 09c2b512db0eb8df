using System;

namespace MelviNor.Client.RestApiClient
{
    /// <summary>
    /// Lets callers catch failed service calls apart from other errors; both constructors take a
    /// message, and one also keeps the underlying cause.
    /// </summary>
    public class APIServiceException : Exception
    {

        /// <summary>
        /// Retrieves a constructor of APIServiceException exception.
        /// </summary>
        /// <param name="message">Message to throw.</param>
        /// <param name="innerException">Exception</param>
        public APIServiceException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Retrieves a constructor of APIServiceException exception.
        /// </summary>
        /// <param name="message">Message to throw.</param>
        public APIServiceException(string message) : base(message) { }
    }
}
