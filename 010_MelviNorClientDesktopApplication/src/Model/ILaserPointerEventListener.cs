/*
 * Laser pointer contract: place a pointer at a position on a file page or stop it, receive place
 * and stop notifications, resolve a participant's display name, and check CanLaserPointer.
 */
using System;
using System.Windows;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface ILaserPointerEventListener
    {
        event EventHandler<PlaceLaserPointerNotificationEventArgs> PlaceLaserPointerNotificationReceived;
        event EventHandler<StopLaserPointerNotificationEventArgs> StopLaserPointerNotificationReceived;

        void PlaceLaserPointer(Point position, Guid fileId, Guid pageId);
        void StopLaserPointer(Guid fileId, Guid pageId);

        string GetParticipantDisplayName(Guid participantId);

        bool CanLaserPointer { get; }
    }
}
