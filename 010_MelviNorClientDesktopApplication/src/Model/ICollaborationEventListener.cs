using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Collaboration mode of a meeting: while it is on, participants other than the presenter may
    /// draw, point and edit whiteboard pages.
    /// </summary>
    internal interface ICollaborationEventListener
    {
        bool CollabMode { get; }
        Task<RequestCollaborateResponseEventArgs> RequestCollaborateAsync(bool collaborate);
        event EventHandler<bool> CollaborateNotificationReceived;
    }
}
