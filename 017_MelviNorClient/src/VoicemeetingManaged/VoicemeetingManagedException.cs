/*
 * Defines two exception types, each with the three usual constructors that pass straight to
 * Exception. One is for failures while creating VoiceTsdk resources; the other is for calls made
 * in the wrong state.
 */
using System;

namespace MelviNor.Client.VoicemeetingManaged
{
    /// <summary>
    /// 创建VoiceTsdk资源时的异常
    /// </summary>
    public class VoicemeetingCreateResourceException : Exception
    {
        public VoicemeetingCreateResourceException() : base()
        {
        }

        public VoicemeetingCreateResourceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its type and stack trace stay visible
        /// to whoever catches this one.
        /// </summary>
        public VoicemeetingCreateResourceException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// 在错误状态时调用异常
    /// </summary>
    public class VoicemeetingStateErrorException : Exception
    {
        public VoicemeetingStateErrorException() : base()
        {
        }

        public VoicemeetingStateErrorException(string message) : base(message)
        {
        }

        public VoicemeetingStateErrorException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
