/*
 * Guest login failure that carries the error text as Message and the cause in Exception, not
 * InnerException.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class GuestLoginException : Exception
    {
        public Exception Exception { get; private set; }

        public GuestLoginException(Exception exception, string errorMessage) : base(errorMessage)
        {
            this.Exception = exception;
        }
    }
}
