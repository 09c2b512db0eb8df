using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// StartLocalRecordResponseEventArgs
    /// </summary>
    public class StartLocalRecordResponseEventArgs : EventArgs
    {
        /// <summary>
        /// StartLocalRecordResponseEventArgs
        /// </summary>
        /// <param name="isSuccessful"></param>
        /// <param name="accessToken"></param>
        public StartLocalRecordResponseEventArgs(bool isSuccessful, Guid accessToken)
        {
            // AccessToken is stored whether or not IsSuccessful is true, so check the flag before
            // using the token.
            IsSuccessful = isSuccessful;
            AccessToken = accessToken;
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }

        /// <summary>
        /// AccessToken
        /// </summary>
        public Guid AccessToken { get; private set; }
    }
}
