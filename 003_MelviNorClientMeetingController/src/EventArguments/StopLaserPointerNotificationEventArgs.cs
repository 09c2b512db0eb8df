/*
 * Public fields identify the laser pointer to stop by its sender, file, page and sender client.
 */
using System;
using System.Windows;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class StopLaserPointerNotificationEventArgs
    {
        public Guid SenderId;
        public Guid FileId;
        public Guid PageId;
        public Guid SenderClientId;
    }
}
