/*
 * Describes a media navigation step: which operation to apply, to which file by Guid, and at what
 * TimeSpan position. All three values are set together in the constructor.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class MediaNavigateNotificationEventArgs : EventArgs
    {
        public MediaNavigateNotificationEventArgs(MediaOperation operation,Guid fileId,TimeSpan position)
        {
            Operation = operation;
            FileId = fileId;
            Position = position;
        }
        public MediaOperation Operation { get; private set; }
        public Guid FileId { get; private set; }

        public TimeSpan Position { get; private set; }
    }
}
