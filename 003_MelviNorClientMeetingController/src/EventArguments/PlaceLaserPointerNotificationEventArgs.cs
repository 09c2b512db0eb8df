/*
 * Public mutable fields hold a laser pointer's position and its sender, file and page IDs.
 */
using System;
using System.Windows;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class PlaceLaserPointerNotificationEventArgs
    {
        public Point Position;
        public Guid SenderId;
        public Guid FileId;
        public Guid PageId;
        public Guid SenderClientId;
    }
}
